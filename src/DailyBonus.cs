/*
 * Shows the daily reward panel. Start sets the reward text for the current day and colours each
 * day's sprite as claimed, current or upcoming. Click records the current day in DailyID, adds
 * that day's coins through MainMenu and closes the panel.
 */
using System.Collections.Generic;
using UnityEngine;

public class DailyBonus : MonoBehaviour {
	[SerializeField] private UILabel _TxtGetCoin;

	/// <summary>
	/// Indexed by CountDaily, so CountDaily 2 pays 75 coins. Its five entries limit CountDaily to 0
	/// to 4.
	/// </summary>
	int[] CoinDaily = new int[5]{25,50,75,100,150};
	
	[SerializeField] private List<UISprite> _SpriteDay;
	
	void Start () {
		_TxtGetCoin.text = CoinDaily[Func.instance.CountDaily] + " Coins";
		for (int i = 0; i < _SpriteDay.Count; i++) {
			// Earlier days that are in DailyID are dimmed and have their first child shown with a
			// scale tween. Earlier days that are not in DailyID are left unchanged.
			if (i < Func.instance.CountDaily) {
				if (Func.instance.DailyID.Contains(i)) {
					_SpriteDay[i].color = new Color32(0,0,0,200);
					_SpriteDay[i].transform.parent.GetChild(0).gameObject.SetActive(true);
					_SpriteDay[i].transform.parent.GetChild(0).GetComponent<TweenScale>().PlayForward();
				}
			}
			else if (i == Func.instance.CountDaily) {
				_SpriteDay[i].color = Color.black;
				_SpriteDay[i].transform.parent.GetChild(2).GetComponent<UILabel>().color = Color.yellow;
				_SpriteDay[i].transform.parent.GetChild(3).GetComponent<UILabel>().color = Color.yellow;
			}
			else {
				_SpriteDay[i].color = new Color32(0,0,0,200);
				_SpriteDay[i].transform.parent.GetChild(2).GetComponent<UILabel>().color = Color.black;
				_SpriteDay[i].transform.parent.GetChild(3).GetComponent<UILabel>().color = Color.black;
			}
		}
	}

	public void Click() {
		var _daily = Func.instance.DailyID;
		// The list is written back through the DailyID property after the current day is added.
		_daily.Add(Func.instance.CountDaily);
		Func.instance.DailyID = _daily;
		MainMenu._instance.SetCoin(CoinDaily[Func.instance.CountDaily]);
		MainMenu._instance._UnActiveDailyBonus();
	}

}
