/*
 * Drives one row of the daily-mission or achievement list. SetData fills in the goal text,
 * progress and reward, and marks the row as daily (MissionType) or achievement (Achivement).
 * SetTiendo then chooses which of three state objects is shown. TakeGift pays the reward; for an
 * achievement it advances the step index and either marks the achievement complete or loads the
 * next step into the same row.
 */
using SimpleJSON;
using UnityEngine;

public class BtnMission : MonoBehaviour
{
	[SerializeField]
	private UILabel _TxtMuctieu;

	[SerializeField]
	private UILabel _TxtTiendo;

	[SerializeField]
	private GameObject _CanGet;

	[SerializeField]
	private GameObject _UnCanGet;

	[SerializeField]
	private GameObject _ShowIf1;

	[SerializeField]
	private UI2DSprite _ImgFill;

	public MissionType _type;

	public Achivement _typeA;

	/// <summary>
	/// Holds the target value, not the current progress; SetTiendo divides by it.
	/// </summary>
	public float _tiendo;

	public float _LevelNeed;

	private int CoinReward;

	private bool _isDailyMission;

	private UIGrid _Grid;

	public void TakeGift()
	{
		MainMenu._instance.SetCoin(CoinReward);
		Mision._instance.TakeCoin(CoinReward + " Coins");
		MainMenu._instance._PlaySoundButton();
		if (_isDailyMission)
		{
			Func.instance.SetComplete(_type);
			_CanGet.SetActive(false);
			_UnCanGet.SetActive(true);
		}
		else
		{
			// Raises the stored step index by one before that step's data is read.
			Func.instance.IDAchivementNow(_typeA, Func.instance.IDAchivementNow(_typeA) + 1);
			JSONNode dataAchivement = Func.instance.GetDataAchivement(_typeA, Func.instance.IDAchivementNow(_typeA));
			// If the new index is past the entry's Max, no step remains, so the achievement is
			// marked complete.
			if (Func.instance.IDAchivementNow(_typeA) > dataAchivement["Max"].AsInt)
			{
				Func.instance.SetCompleteAchivement(_typeA);
				SetTiendo(Func.instance.TiendoAchivement(_typeA));
			}
			else
			{
				// Passes the negated current progress to the setter, then reads the progress back
				// as the new row's starting value.
				Func.instance.TiendoAchivement(_typeA, -Func.instance.TiendoAchivement(_typeA));
				string muctieu = dataAchivement["Text"];
				float tiendohientai = Func.instance.TiendoAchivement(_typeA);
				float tiendocuoi = dataAchivement["End"];
				float fillImage = tiendohientai / tiendocuoi;
				int coinReward = dataAchivement["Reward"];
				SetData(muctieu, tiendohientai, tiendocuoi, fillImage, _typeA, coinReward, false);
				if (_typeA == Achivement.PassThreeStage)
				{
					_LevelNeed = dataAchivement["LevelNeed"].AsFloat;
				}
			}
		}
	}

	public void SetData(string muctieu, float tiendohientai, float tiendocuoi, float fillImage, MissionType type, int coinReward, bool mission = true, UIGrid uIGrid = null)
	{
		_TxtMuctieu.text = muctieu;
		_TxtTiendo.text = tiendohientai + "/" + tiendocuoi;
		_tiendo = tiendocuoi;
		_ImgFill.fillAmount = fillImage;
		_type = type;
		CoinReward = coinReward;
		_isDailyMission = mission;
		SetTiendo(tiendohientai);
		_Grid = uIGrid;
	}

	public void SetData(string muctieu, float tiendohientai, float tiendocuoi, float fillImage, Achivement type, int coinReward, bool mission = true)
	{
		_TxtMuctieu.text = muctieu;
		_TxtTiendo.text = tiendohientai + "/" + tiendocuoi;
		_tiendo = tiendocuoi;
		_ImgFill.fillAmount = fillImage;
		_typeA = type;
		CoinReward = coinReward;
		SetTiendo(tiendohientai);
		_isDailyMission = mission;
	}

	public void SetTiendo(float tiendohientai)
	{
		_TxtTiendo.text = string.Concat(tiendohientai, "/", _tiendo);
		_ImgFill.fillAmount = tiendohientai / _tiendo;
		// Progress at or above the target shows the claim object.
		if (tiendohientai >= _tiendo)
		{
			_CanGet.SetActive(true);
			_UnCanGet.SetActive(false);
			_ShowIf1.SetActive(false);
		}
		// This check can override the previous one, because a reached target that is already
		// claimed also lands here. For example, 5 of 5 on a completed daily mission is not 0, so
		// only _ShowIf1 stays active.
		if (tiendohientai < _tiendo || (Func.instance.CheckComplete(_type) && _isDailyMission) || (Func.instance.CheckCompleteAchivement(_typeA) && !_isDailyMission))
		{
			// Zero progress shows the not-claimable object; any other value that reaches this
			// branch shows _ShowIf1.
			if (tiendohientai == 0f)
			{
				_CanGet.SetActive(false);
				_UnCanGet.SetActive(true);
				_ShowIf1.SetActive(false);
			}
			else
			{
				_CanGet.SetActive(false);
				_UnCanGet.SetActive(false);
				_ShowIf1.SetActive(true);
			}
		}
	}
}
