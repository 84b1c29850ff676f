/*
 * Declares the contracts for an ad bridge: a settings interface, callback delegates for
 * interstitial, native and banner-view ad events, and the banner size choices. The public
 * callbacks take nothing or an error string. The internal callbacks have the same shapes with an
 * int uniqueId in front.
 */
using UnityEngine;

namespace AudienceNetwork
{
    interface IAdSettingsBridge
    {
        void addTestDevice(string deviceID);
        void setUrlPrefix(string urlPrefix);
    }

    public delegate void FBInterstitialAdBridgeCallback();

    public delegate void FBInterstitialAdBridgeErrorCallback(string error);

    public delegate void FBNativeAdHandlerValidationCallback(bool success);

    public delegate void FBAdViewBridgeCallback();

    public delegate void FBNativeAdBridgeCallback();

    public delegate void FBNativeAdBridgeErrorCallback(string error);

    public delegate void FBAdViewBridgeErrorCallback(string error);


    /// <summary>
    /// Internal variants: the same signatures as the public callbacks above, with the int uniqueId
    /// always as the first argument.
    /// </summary>
    internal delegate void FBInterstitialAdBridgeExternalCallback(int uniqueId);

    internal delegate void FBInterstitialAdBridgeErrorExternalCallback(int uniqueId, string error);

    internal delegate void FBAdViewBridgeExternalCallback(int uniqueId);

    internal delegate void FBNativeAdBridgeExternalCallback(int uniqueId);

    internal delegate void FBNativeAdBridgeErrorExternalCallback(int uniqueId, string error);

    internal delegate void FBAdViewBridgeErrorExternalCallback(int uniqueId, string error);

    public enum AdSize
    {
        BANNER_HEIGHT_50,
        BANNER_HEIGHT_90,
        RECTANGLE_HEIGHT_250
    }
}
