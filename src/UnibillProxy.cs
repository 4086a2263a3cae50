/*
 * Connects the Unibill store to the game. Start subscribes the handlers before calling Initialise,
 * and PurchaseItem tells the UI a purchase began before starting it. The completion handler turns
 * a known item id into rewards.
 */
using UnityEngine;

public class UnibillProxy : MonoBehaviour {
	public static UnibillProxy Instance;
	
	public UnibillProxy() {
		Instance = this;
	}
	
	void Start () {
		Unibiller.onBillerReady += HandleonBillerReady;
		Unibiller.onPurchaseCompleteEvent += HandleonPurchaseCompleteEvent;
		Unibiller.onPurchaseFailed += HandleonPurchaseFailed;
		Unibiller.onPurchaseCancelled += HandleonPurchaseCancelled;
		Unibiller.Initialise();
	}
	
	void HandleonPurchaseCancelled (PurchasableItem obj)
	{
		UIController.Instance.PurchaseCancelled ();
	}

	void HandleonPurchaseFailed (PurchasableItem obj)
	{
		UIController.Instance.PurchaseFailed ();
	}
	
	public void PurchaseItem(string itemID) {
		Debug.Log("Purchasing: " + itemID);
		UIController.Instance.PurchaseStart ();
		Unibiller.initiatePurchase(itemID, string.Empty);
	}
	
	public void RestorePurchases() {
		Unibiller.restoreTransactions();
	}
	
	void HandleonPurchaseCompleteEvent (PurchaseEvent obj)
	{
		// The reward is an int array of gold, cash and a membership flag, where 1 grants
		// membership. Any known purchase also turns ads off, while an unknown id changes nothing
		// and sends no notice to the UI.
		if (Purchase.PurchasableItems.Contains(obj.PurchasedItem.Id)) {
			int[] reward = (int[])Purchase.PurchasableItems[obj.PurchasedItem.Id];
			GameState.AddGold (reward[0]);
			GameState.AddCash (reward[1]);
			if (reward[2] == 1) {
				GameState.IsMember = true;
			}
			GameState.EnableAds = false;
			UIController.Instance.PurchaseSucceeded ();
		}
	}
	
	void HandleonBillerReady (UnibillState obj)
	{
		if (obj == UnibillState.CRITICAL_ERROR) {
			Debug.Log("Unibill error: " + Unibiller.Errors);
		} else {
			Debug.Log("Unibill is ready!");
		}
	}
}
