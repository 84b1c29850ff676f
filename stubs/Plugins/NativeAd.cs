// Stand-in for the Audience Network SDK's NativeAd (namespace AudienceNetwork): only what
// src/AudienceNetwork uses. There is no native side here, so main-thread work runs at once.
using System;

namespace AudienceNetwork {

	public class NativeAd {
		public FBNativeAdBridgeCallback NativeAdWillLogImpression;

		public void executeOnMainThread(Action action) {
			action();
		}
	}
}
