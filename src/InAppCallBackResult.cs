/*
 * Lists the outcomes an in-app purchase callback can report.
 */
using UnityEngine;

public enum InAppCallBackResult{
	DidReceiveProducts,
	DidPurchase,
	DidRestore,
	FailedToPurchase,
	FailedToRestore,
	DidCancel,
	Success
}
