// Stand-in for the in-app billing plug-in (InAppManager): no store is reachable here. Product requests get no
// answer, purchases stay pending and complete nothing (unpaid), restore restores nothing. Only a test may set
// paidForTests; a purchase then completes at once and is reported to the game as the plug-in does, by
// SendMessage("InappPurchaseCompleted", id) on the GameManager's object.
using System.Collections.Generic;
using UnityEngine;

public static class InAppManager {
	public delegate void InAppCallback(string data, InAppCallBackResult result);

	public static List<string> pending = new List<string>();
	public static bool paidForTests;

	public static void RequestProducts(string ids, InAppCallback callback) {
		Debug.Log("[billing] products requested: " + ids + " (no store, no answer)");
	}

	public static void PurchaseInApp(string id, InAppCallback callback) {
		if (!paidForTests) {
			pending.Add(id);
			Debug.Log("[billing] purchase " + id + ": pending, not paid");
			return;
		}
		Debug.Log("[billing] purchase " + id + ": paid");
		if (callback != null) {
			callback(id, InAppCallBackResult.DidPurchase);
		}
		GameManager gameManager = Object.FindObjectOfType<GameManager>();
		if (gameManager != null) {
			gameManager.gameObject.SendMessage("InappPurchaseCompleted", id);
		}
	}

	public static void RestoreInApps(InAppCallback callback) {
		Debug.Log("[billing] restore: nothing to restore");
	}

	public static void CancelAllTransactions() {
		if (pending.Count > 0) {
			Debug.Log("[billing] cancelled: " + string.Join(", ", pending));
			pending.Clear();
		}
	}
}
