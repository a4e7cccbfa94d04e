/*
 * Builds the mission panel's daily-mission and achievement buttons from progress stored on
 * Func.instance, then keeps that stored progress and the matching button in step when the public
 * Set and Reset methods are called. Start publishes the static instance and creates daily missions
 * before achievements. Progress itself lives in Func.instance, and each button only mirrors it
 * through SetTiendo. TakeCoin shows a reward panel that hides itself three seconds later.
 */
using System.Collections.Generic;
using System.Linq;
using SimpleJSON;
using UnityEngine;


public class Mision : MonoBehaviour
{
	#region variables

	/// <summary>
	/// Assigned in Start, so it is null until this component has started.
	/// </summary>
	public static Mision _instance;

	[SerializeField]
	BtnMission _btnMisisonPrefabs;

	[Space(30)]
	[Header("Daily Mission")]
	[SerializeField]
	UIGrid _ParentDailyMission;

	/// <summary>
	/// Starts with whatever the inspector holds, and CreateDailyMission appends to it.
	/// </summary>
	[SerializeField]
	List<MissionType> _AllMissionDaily;

	List<BtnMission> _AllBtnMissonDaily = new List<BtnMission>();


	[Space(30)]
	[Header("Achivement")]
	[SerializeField]
	UIGrid _ParentAchivemnt;

	[SerializeField]
	List<Achivement> _AllAchivement;

	List<BtnMission> _AllBtnAchivement = new List<BtnMission>();


	[SerializeField]
	GameObject _PnlTakeCoin;

	[SerializeField]
	ParticleSystem _EffectTakeCoin;

	[SerializeField]
	UILabel _TxtTakeCoin;

	#endregion




	// Use this for initialization
	void Start()
	{
		_instance = this;
		CreateDailyMission();
		CreateAchivement();
	}


	#region Achivement

	void CreateAchivement()
	{
		// Adds the name of every Achivement value missing from the stored list and writes the list
		// back, so each enum value has an entry.
		List<string> _AllAchivementNow = Func.instance.Achivemnt;
		List<Achivement> _AllAchivementListEnum = System.Enum.GetValues(typeof(Achivement)).Cast<Achivement>().ToList();
		foreach (Achivement _achivement in _AllAchivementListEnum)
		{
			if (!_AllAchivementNow.Contains(_achivement.ToString()))
			{
				_AllAchivementNow.Add(_achivement.ToString());
			}
		}
		Func.instance.Achivemnt = _AllAchivementNow;

		foreach (Achivement _typeA in _AllAchivementListEnum)
		{
			_AllAchivement.Add(_typeA);
			BtnMission _btn = Instantiate(_btnMisisonPrefabs, _ParentAchivemnt.transform);
			JSONNode _iDataMisison = Func.instance.GetDataAchivement(_typeA, Func.instance.IDAchivementNow(_typeA));
			// A completed achievement shows the data one ID below the current one instead.
			if (Func.instance.CheckCompleteAchivement(_typeA))
			{
				_iDataMisison = Func.instance.GetDataAchivement(_typeA, Func.instance.IDAchivementNow(_typeA) - 1);
			}
			string _name = _iDataMisison["Text"];
			float _tiendo = Func.instance.TiendoAchivement(_typeA);
			float _end = _iDataMisison["End"];
			float _percent = _tiendo / _end;

			int _Reward = _iDataMisison["Reward"];
			_btn.SetData(_name, _tiendo, _end, _percent, _typeA, _Reward, false);

			// Only PassThreeStage buttons record the level they require.
			if (_typeA == Achivement.PassThreeStage)
			{
				_btn._LevelNeed = _iDataMisison["LevelNeed"].AsFloat;
			}
			_AllBtnAchivement.Add(_btn);
		}
		_ParentAchivemnt.enabled = true;
	}

	public void SetCountAchivement(Achivement type, float amount, int levelneed = 0, bool isThreeStage = false)
	{
		if (_AllAchivement.Contains(type))
		{
			BtnMission _btnMisison = null;
			foreach (BtnMission _btn in _AllBtnAchivement)
			{
				if (_btn._typeA == type)
				{
					_btnMisison = _btn;
					break;
				}
			}
			// PassThreeStage counts only for the button's own level; with LevelNeed 5, a call with
			// levelneed 3 is ignored.
			if (type == Achivement.PassThreeStage && levelneed != _btnMisison._LevelNeed)
			{
				return;
			}
			// This type is skipped only when the level differs and isThreeStage is false; either
			// condition alone lets it count.
			if (type == Achivement.PassThreeStageNoUseContinue && levelneed != _btnMisison._LevelNeed && !isThreeStage)
			{
				return;
			}
			// ResetIf1TurnAchivement zeroes progress by passing the negated value, so this
			// argument acts as an increment.
			Func.instance.TiendoAchivement(type, amount);
			_btnMisison.SetTiendo(Func.instance.TiendoAchivement(type));
		}
	}

	public void ResetIf1TurnAchivement(Achivement type, int levelneed = 0)
	{
		if (_AllAchivement.Contains(type))
		{
			foreach (BtnMission _btn in _AllBtnAchivement)
			{
				if (_btn._typeA == type)
				{
					// Progress is cleared only when the stored value has dropped below what the
					// button shows; stored 2 against a shown 3 resets it to 0.
					if (Func.instance.TiendoAchivement(type) < _btn._tiendo)
					{
						Func.instance.TiendoAchivement(type, -Func.instance.TiendoAchivement(type));
						_btn.SetTiendo(Func.instance.TiendoAchivement(type));
					}
					break;
				}
			}
		}
	}

	#endregion

	#region Daily Mission
	void CreateDailyMission()
	{
		// One stored entry or fewer counts as no missions picked yet, since the ID list is read
		// from index 1 below.
		if (Func.instance.MissionDaily.Count <= 1)
		{
			List<string> _AllMissionDailyNow = Func.instance.MissionDaily;

			List<MissionType> _AllMissionDailyListEnum = System.Enum.GetValues(typeof(MissionType)).Cast<MissionType>().ToList();

			// Draws random types until three distinct ones are picked, so MissionType needs at
			// least three values for the loop to end.
			while (_AllMissionDaily.Count < 3)
			{
				MissionType _typeM = _AllMissionDailyListEnum[UnityEngine.Random.Range(0, _AllMissionDailyListEnum.Count)];
				if (!_AllMissionDaily.Contains(_typeM))
				{
					_AllMissionDaily.Add(_typeM);
					_AllMissionDailyNow.Add(_typeM.ToString());
					// Each pick is written back at once, keeping names and IDs the same length.
					Func.instance.MissionDaily = _AllMissionDailyNow;

					List<int> _iD = Func.instance.IDMissionDaily;
					// The integer overload excludes the upper bound, so the ID is 1 to 4.
					_iD.Add(UnityEngine.Random.Range(1, 5));
					Func.instance.IDMissionDaily = _iD;
				}
			}
		}
		else
		{
			List<MissionType> _AllMissionDailyListEnum = System.Enum.GetValues(typeof(MissionType)).Cast<MissionType>().ToList();
			for (int i = 0; i < Func.instance.MissionDaily.Count; i++)
			{
				foreach (MissionType _typeM in _AllMissionDailyListEnum)
				{
					// Stored names keep their order, and any name that matches no MissionType
					// value is skipped.
					if (Func.instance.MissionDaily[i] == _typeM.ToString())
					{
						_AllMissionDaily.Add(_typeM);
					}
				}
			}
		}


		for (int i = 0; i < _AllMissionDaily.Count; i++)
		{
			BtnMission _btn = Instantiate(_btnMisisonPrefabs, _ParentDailyMission.transform);
			// IDs are offset by one: mission 0 uses IDMissionDaily[1].
			JSONNode _iDataMisison = Func.instance.GetDataMisison(_AllMissionDaily[i], Func.instance.IDMissionDaily[i + 1]);
			float _end = _iDataMisison["End"].AsFloat;
			// The high-score mission's target is the current best score.
			if (_AllMissionDaily[i] == MissionType.PassHighScore)
			{
				_end = Func.instance.ScoreBest;
			}
			_btn.SetData(_iDataMisison["Text"], Func.instance.GetCountMissionDaily(_AllMissionDaily[i]), _end, Func.instance.GetCountMissionDaily(_AllMissionDaily[i]) / _end, _AllMissionDaily[i], _iDataMisison["Reward"].AsInt, true, _ParentDailyMission);

			_AllBtnMissonDaily.Add(_btn);
		}

		_ParentDailyMission.enabled = true;

	}

	public void SetCountMission(MissionType type, float amount)
	{
		// Calls for types not picked today are ignored.
		if (_AllMissionDaily.Contains(type))
		{
			BtnMission _btnMisison = null;
			foreach (BtnMission _btn in _AllBtnMissonDaily)
			{
				if (_btn._type == type)
				{
					_btnMisison = _btn;
					break;
				}
			}
			// Passed as a change, as ResetIf1Turn shows by adding the negated count to reach zero.
			Func.instance.SetCountMissionDaily(type, amount);
			_btnMisison.SetTiendo(Func.instance.GetCountMissionDaily(type));
		}
	}

	public void ResetIf1Turn(MissionType type)
	{
		if (_AllMissionDaily.Contains(type))
		{
			foreach (BtnMission _btn in _AllBtnMissonDaily)
			{
				if (_btn._type == type)
				{
					if (Func.instance.GetCountMissionDaily(type) < _btn._tiendo)
					{
						Func.instance.SetCountMissionDaily(type, -Func.instance.GetCountMissionDaily(type));
						_btn.SetTiendo(Func.instance.GetCountMissionDaily(type));
					}
					break;
				}
			}
		}
	}

	#endregion


	#region Common

	public void TakeCoin(string _txtTakeCoin)
	{
		_TxtTakeCoin.text = _txtTakeCoin;
		_EffectTakeCoin.Play();
		_PnlTakeCoin.SetActive(true);
		// Invoke finds the method by its name string, so renaming Enable would leave the panel
		// open.
		Invoke("Enable", 3f);
	}

	void Enable()
	{
		_PnlTakeCoin.SetActive(false);
	}
	#endregion
}
