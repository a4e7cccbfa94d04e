/*
 * Buys a coin bundle through an in-app purchase, crediting the serialized Coin amount only from
 * the callback the purchase invokes. An ID outside 1 to 3 sends the "default" product string.
 */
using UnityEngine;

public class BtnShopCoin : MonoBehaviour
{
	public int ID;

	[SerializeField]
	private int Coin;

	public void Click()
	{
		MainMenu._instance._PlaySoundButton();
		string productId = "default";
		switch (ID)
		{
		case 1:
			productId = "coin_1500_099";
			break;
		case 2:
			productId = "coin_5400_299";
			break;
		case 3:
			productId = "coin_8000_499";
			break;
		}
		UnityStringEvent unityStringEvent = new UnityStringEvent();
		unityStringEvent.AddListener(delegate
		{
			MainMenu._instance.SetCoin(Coin);
		});
		LormeTix.Bridge.BridgeController.instance.PurchaseProduct(productId, unityStringEvent);
	}
}
