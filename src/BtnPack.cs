/*
 * Sells a knife pack through an in-app purchase and unlocks its knives when the purchase succeeds.
 * Start hides the button if the pack ID is already stored in Func.instance.Pack. Click maps ID to
 * a product string and registers Unlock as the purchase callback.
 */
using System.Collections.Generic;
using LormeTix.Bridge;
using UnityEngine;

public class BtnPack : MonoBehaviour
{
	public int ID;

	private Collider _thisCollider;

	private void Start()
	{
		_thisCollider = GetComponent<Collider>();
		if (Func.instance.Pack.Contains(ID))
		{
			base.transform.GetChild(0).gameObject.SetActive(false);
			_thisCollider.enabled = false;
			base.gameObject.SetActive(false);
		}
	}

	public void Click()
	{
		UnityStringEvent unityStringEvent = new UnityStringEvent();
		unityStringEvent.AddListener(delegate
		{
			Unlock();
		});
		string productId = "default";
		// An ID outside 1 to 4 keeps the "default" product string.
		switch (ID)
		{
		case 1:
			productId = "knife_pack_1_099";
			break;
		case 2:
			productId = "knife_pack_2_199";
			break;
		case 3:
			productId = "knife_pack_3_299";
			break;
		case 4:
			productId = "knife_pack_4_499";
			break;
		}
		BridgeController.instance.PurchaseProduct(productId, unityStringEvent);
	}

	private void Unlock()
	{
		// Unlocks each knife in the pack, then records the pack so that Start hides this button on
		// later loads.
		List<int> list = Func.instance.AllKnifePackShop(ID);
		foreach (int item in list)
		{
			ShopKnife._instance.UnlockWithID(item);
		}
		List<int> pack = Func.instance.Pack;
		pack.Add(ID);
		// Writes the list back through the property setter instead of relying only on the in-place
		// Add.
		Func.instance.Pack = pack;
		base.transform.GetChild(0).gameObject.SetActive(false);
		_thisCollider.enabled = false;
		base.gameObject.SetActive(false);
	}
}
