// Stand-in for the Heyzap ads SDK (namespace Heyzap): no ad network is reached. An ad is available once
// fetched after the SDK was started, and showing it uses it up; a shown rewarded ad reports its states to the
// display listener as the SDK does. The banner keeps whether it shows. Nothing is paid.
using UnityEngine;

namespace Heyzap {

	public static class HeyzapAds {
		public static bool started;

		public static void Start(string publisherId, int flags) {
			started = true;
			Debug.Log("[ads] started");
		}
	}

	public static class HZInterstitialAd {
		public static bool available;
		public static int fetchCount;
		public static int shownCount;

		public static void Fetch() {
			fetchCount++;
			if (!HeyzapAds.started) {
				Debug.Log("[ads] interstitial fetch: SDK not started");
				return;
			}
			available = true;
			Debug.Log("[ads] interstitial fetched");
		}

		public static bool IsAvailable() {
			return available;
		}

		public static void Show() {
			if (!available) {
				Debug.Log("[ads] interstitial show: none available");
				return;
			}
			available = false;
			shownCount++;
			Debug.Log("[ads] interstitial shown");
		}
	}

	public static class HZIncentivizedAd {
		public delegate void AdDisplayListener(string state, string tag);

		public static bool available;
		public static int fetchCount;
		public static int shownCount;
		public static AdDisplayListener listener;

		public static void Fetch() {
			fetchCount++;
			if (!HeyzapAds.started) {
				Debug.Log("[ads] rewarded fetch: SDK not started");
				return;
			}
			available = true;
			Debug.Log("[ads] rewarded fetched");
		}

		public static bool IsAvailable() {
			return available;
		}

		public static void SetDisplayListener(AdDisplayListener displayListener) {
			listener = displayListener;
		}

		public static void Show() {
			if (!available) {
				Debug.Log("[ads] rewarded show: none available");
				return;
			}
			available = false;
			shownCount++;
			Debug.Log("[ads] rewarded video shown and watched");
			if (listener != null) {
				listener("audio_starting", "default");
				listener("audio_finished", "default");
				listener("incentivized_result_complete", "default");
			}
		}
	}

	public class HZBannerShowOptions {
		public string Position;
	}

	public static class HZBannerAd {
		public static bool isShowing;

		public static void ShowWithOptions(HZBannerShowOptions options) {
			isShowing = true;
			Debug.Log("[ads] banner shown at " + (options != null ? options.Position : "bottom"));
		}

		public static void Hide() {
			isShowing = false;
			Debug.Log("[ads] banner hidden");
		}
	}
}
