/*
 * Relays impression callbacks from the Android ad SDK's Java ImpressionListener to a managed
 * NativeAd, raising its NativeAdWillLogImpression event on the main thread, and reports a fixed
 * SDK build string.
 */
using UnityEngine;
using UnityEngine.UI;

namespace AudienceNetwork {
  internal class NativeAdBridgeImpressionListenerProxy : AndroidJavaProxy {
    private NativeAd nativeAd;
    private AndroidJavaObject bridgedNativeAd;

    public NativeAdBridgeImpressionListenerProxy (NativeAd nativeAd, AndroidJavaObject bridgedNativeAd) : base("com.facebook.ads.ImpressionListener") {
      this.nativeAd = nativeAd;
      this.bridgedNativeAd = bridgedNativeAd;
    }

    /// <summary>
    /// AndroidJavaProxy dispatches Java interface calls to this method by name, on a Java thread,
    /// so the event is queued onto the main thread instead of being raised here.
    /// </summary>
    private void onLoggingImpression(AndroidJavaObject ad) {
      nativeAd.executeOnMainThread(() => {
        if (nativeAd.NativeAdWillLogImpression != null)
          nativeAd.NativeAdWillLogImpression();
      });
    }
  }

  // Facebook Audience Network SDK version.
  public class SdkVersion {
    public static string Build { get { return "4.11.0"; } }
  }
}
