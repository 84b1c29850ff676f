using UnityEngine;

#if UNITY_IPHONE
public enum InAppCallBackResult{
	DidReceiveProducts,
	DidPurchase,
	DidRestore,
	FailedToPurchase,
	FailedToRestore,
	DidCancel
}
#endif
