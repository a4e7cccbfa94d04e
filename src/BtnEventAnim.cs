/*
 * Swaps a button's look between a clicked and an unclicked state. Start caches each sprite's base
 * name with the "Toi" suffix removed, plus the original label colors. Click appends "Sang" to each
 * cached name and turns labels white; UnClick appends "Toi" and restores the cached colors. Start
 * must run before either method, because both read the caches it fills.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BtnEventAnim : MonoBehaviour
{
	private string NameSprite;

	private string _NameSpriteChild;

	[SerializeField]
	private Sprite spriteClick;

	[SerializeField]
	private Sprite spriteUnClick;

	[SerializeField]
	private UISprite _SpriteChild;

	private UISprite _Sprite;

	private UI2DSprite _uI2DSprite;

	[SerializeField]
	private UILabel _TxtButton;

	private Color32 _Color;

	[SerializeField]
	private List<UISprite> _UiSpriteChild;

	/// <summary>
	/// One stripped name per entry of _UiSpriteChild, in the same order, so index i in Click and
	/// UnClick refers to the same child sprite.
	/// </summary>
	private List<string> _StringNameChangeSprite = new List<string>();

	[SerializeField]
	private List<UILabel> _TxtChild;

	/// <summary>
	/// Default label colors in the same order as _TxtChild; UnClick reads _ColorTxtDF[j], so both
	/// lists must stay the same length after Start.
	/// </summary>
	private List<Color32> _ColorTxtDF = new List<Color32>();

	private void Start()
	{
		_Sprite = GetComponent<UISprite>();
		_uI2DSprite = GetComponent<UI2DSprite>();
		if (_TxtButton != null)
		{
			_Color = _TxtButton.color;
		}
		if (_Sprite != null)
		{
			// Stripping the suffix leaves a base name that either suffix can be appended to, so
			// "btnToi" becomes "btn", then "btnSang" on click and "btnToi" again on unclick.
			NameSprite = _Sprite.spriteName.Replace("Toi", string.Empty);
		}
		if (_SpriteChild != null)
		{
			_NameSpriteChild = _SpriteChild.spriteName.Replace("Toi", string.Empty);
		}
		foreach (UISprite uiSpriteChild in _UiSpriteChild)
		{
			_StringNameChangeSprite.Add(uiSpriteChild.spriteName.Replace("Toi", string.Empty));
		}
		foreach (UILabel txtChild in _TxtChild)
		{
			_ColorTxtDF.Add(txtChild.color);
		}
	}

	public void Click()
	{
		if (_Sprite != null)
		{
			_Sprite.spriteName = NameSprite + "Sang";
		}
		if (_SpriteChild != null)
		{
			_SpriteChild.spriteName = _NameSpriteChild + "Sang";
		}
		if (_uI2DSprite != null)
		{
			_uI2DSprite.sprite2D = spriteClick;
		}
		if (_TxtButton != null)
		{
			_TxtButton.color = Color.white;
		}
		for (int i = 0; i < _UiSpriteChild.Count; i++)
		{
			_UiSpriteChild[i].spriteName = _StringNameChangeSprite[i] + "Sang";
		}
		for (int j = 0; j < _TxtChild.Count; j++)
		{
			_TxtChild[j].color = Color.white;
		}
	}

	public void UnClick()
	{
		if (_Sprite != null)
		{
			_Sprite.spriteName = NameSprite + "Toi";
		}
		if (_SpriteChild != null)
		{
			_SpriteChild.spriteName = _NameSpriteChild + "Toi";
		}
		if (_uI2DSprite != null)
		{
			_uI2DSprite.sprite2D = spriteUnClick;
		}
		if (_TxtButton != null)
		{
			_TxtButton.color = _Color;
		}
		for (int i = 0; i < _UiSpriteChild.Count; i++)
		{
			_UiSpriteChild[i].spriteName = _StringNameChangeSprite[i] + "Toi";
		}
		for (int j = 0; j < _TxtChild.Count; j++)
		{
			_TxtChild[j].color = _ColorTxtDF[j];
		}
	}
}
