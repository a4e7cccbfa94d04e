/*
 * Shows one knife entry in the shop grid and tracks whether it is locked. SetData runs first to
 * bind the id, owning shop and sprite base name, and picks the locked or plain sprite from the
 * owned-weapon list. Click equips an unlocked knife and passes it to the shop's info panel.
 * SetUnlock and Setlock change the lock state afterwards.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BtnKnifeInShop : MonoBehaviour
{
	public int ID;

	[SerializeField]
	private UISprite _SpriteSelect;

	[SerializeField]
	private UISprite _SpriteKnife;

	[SerializeField]
	private UIDragScrollView _dragScrollView;

	private ShopKnife _shopKnife;

	[SerializeField]
	private List<Material> _Material;

	[SerializeField]
	private UILabel _TxtVip;

	private bool _Lock = true;

	private string _stringSpriteLock;

	private string _stringSpriteUnlock;

	private string _NameSprite;

	[HideInInspector]
	public bool _IsVip;

	/// <summary>
	/// Returns element 1 when locked and element 0 otherwise, so _Material needs at least two
	/// entries.
	/// </summary>
	public Material _Mate
	{
		get
		{
			if (_Lock)
			{
				return _Material[1];
			}
			return _Material[0];
		}
	}

	public void SetData(int id, ShopKnife shopKnife, string nameSprite, UIScrollView uIScrollView)
	{
		ID = id;
		_shopKnife = shopKnife;
		// A knife is locked when its id is absent from Func.instance.Weapon.
		_Lock = !Func.instance.Weapon.Contains(id);
		_NameSprite = nameSprite;
		if (_Lock)
		{
			_SpriteKnife.spriteName = _NameSprite + "Lock";
		}
		else
		{
			_SpriteKnife.spriteName = _NameSprite;
		}
		_SpriteKnife.MakePixelPerfect();
		// MakePixelPerfect first sets the sprite to its native size, and the 0.4 scale is then
		// applied to that size.
		_SpriteKnife.transform.localScale = Vector3.one * 0.4f;
		_dragScrollView.scrollView = uIScrollView;
		if (_IsVip && !Func.instance.Weapon.Contains(ID))
		{
			_TxtVip.gameObject.SetActive(true);
		}
	}

	public void Click()
	{
		// A locked knife is not equipped, but the info panel below still opens for it.
		if (!_Lock)
		{
			Func.instance.CurrentWeapon = ID;
			ShowSpriteSelect(true);
		}
		_shopKnife.ShowInform(_SpriteKnife.spriteName, ID, this);
		base.transform.localScale = Vector3.one * 1.1f;
	}

	public void ShowSpriteSelect(bool active)
	{
		_SpriteSelect.gameObject.SetActive(active);
		if (active)
		{
			base.transform.localScale = Vector3.one * 1.1f;
		}
		else
		{
			base.transform.localScale = Vector3.one;
		}
	}

	public void SetUnlock()
	{
		_SpriteKnife.spriteName = _NameSprite;
		_Lock = false;
		if (_IsVip)
		{
			_TxtVip.gameObject.SetActive(false);
		}
	}

	public void Setlock()
	{
		_SpriteKnife.spriteName = _NameSprite + "Lock";
		_Lock = true;
		if (_IsVip)
		{
			_TxtVip.gameObject.SetActive(true);
		}
	}
}
