/*
 * Wraps the Heyzap SDK for banners, interstitials and rewarded videos, and gates most ads on the
 * "AdsRemoved" PlayerPrefs flag. Start initializes the SDK and registers a display listener. That
 * listener mutes audio and freezes time while an ad plays, and awards 30 coins through
 * GameOverLayout when a rewarded video completes. The static methods can be called from anywhere
 * and share one bannerVisible flag.
 */
using UnityEngine;

public class HeyzapManager : MonoBehaviour {
    private static bool bannerVisible = false;

    void Awake() {
        ShowCrossPromo();
    }

    void Start () {
        Heyzap.HeyzapAds.Start("YOUR_HEYZAP_PUBLISHER_ID", 1);

        // The listener receives ad states as strings. Only the three handled values have any
        // effect.
        Heyzap.HZIncentivizedAd.SetDisplayListener((string adState, string adTag) => {
            Debug.Log("INCENTIVIZED: " + adState + " Tag : " + adTag);
            if (adState == "audio_starting") {
                PauseSound();
            } else if (adState == "audio_finished") {
                ResumeSound();
            } else if (adState == "incentivized_result_complete") {
                // A completed rewarded video is passed on as "1", which RewardedAdShowResult
                // treats as success.
                RewardedAdShowResult("1");
            }
        });

        ShowBannerAd();
	}

    void ShowCrossPromo() {
        if (PlayerPrefs.GetInt("AdsRemoved", 0) == 1)
            return;

        // On Android, calls a ShowCrossPromo method on the current Unity activity through the Java
        // bridge. Other platforms do nothing.
        if (Application.platform == RuntimePlatform.Android) {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            jo.Call("ShowCrossPromo");
        }
    }

    void Update() {
        // Polled so a banner already on screen is hidden once ads are removed during play.
        if (PlayerPrefs.GetInt("AdsRemoved", 0) == 1
            && bannerVisible)
            HideBannerAd();
    }

    void PauseSound() {
        AudioListener.volume = 0.0F;
        // A time scale of 0 also stops gameplay until ResumeSound restores it to 1.
        Time.timeScale = 0;
    }

    void ResumeSound() {
        // Volume is restored only when sound is enabled in PlayerPrefs, and time resumes either
        // way.
        if (PlayerPrefs.GetInt("SoundEnabled", 1) == 1)
            AudioListener.volume = 1;
        Time.timeScale = 1;
    }

    public static void ShowBannerAd() {
        if (PlayerPrefs.GetInt("AdsRemoved", 0) == 1)
            return;
        bannerVisible = true;
        Heyzap.HZBannerAd.ShowWithOptions(new Heyzap.HZBannerShowOptions { Position = "bottom" });
    }

    public static void HideBannerAd() {
        bannerVisible = false;
        Heyzap.HZBannerAd.Hide();
    }

    public static void ShowInterstitial() {
        if (PlayerPrefs.GetInt("AdsRemoved", 0) == 1)
            return;
        if (CheckInterstitialAvailable())
            Heyzap.HZInterstitialAd.Show();
        else
            FetchInterstitial();
    }

    public static void ShowRewardedAd() {
        Debug.Log("CheckingRewarded");
        if (CheckRewardedAdAvailable()) {
            // Marks that a rewarded video was shown. GameOverLayout clears this flag again. This
            // path is not gated by "AdsRemoved".
            PlayerPrefs.SetInt("DidShowRewardedVideoLastTime", 1);
            Heyzap.HZIncentivizedAd.Show();
        }
        else {
            Debug.Log("NoRewardedAvailable");
            // When no ad is ready, one is fetched so a later call can show it.
            FetchRewarded();
        }
    }

    public static bool CheckInterstitialAvailable() {
        return Heyzap.HZInterstitialAd.IsAvailable();
    }

    public static bool CheckRewardedAdAvailable() {
        return Heyzap.HZIncentivizedAd.IsAvailable();
    }

    public static void FetchInterstitial() {
        if (PlayerPrefs.GetInt("AdsRemoved", 0) == 1)
            return;
        Heyzap.HZInterstitialAd.Fetch();
    }

    public static void FetchRewarded() {
        Heyzap.HZIncentivizedAd.Fetch();
    }

   
    private void InterstitialFetchResult(string result) {
        Debug.Log("Interstitial Fetch Result " + result);
    }

    private void RewrardedFetchResult(string result) {
        Debug.Log("Rewarded Fetch Result " + result);
    }

    private void InterstitialShowResult(string result) {
        Debug.Log("Interstitial Show Result " + result);
    }

    private void RewardedAdShowResult(string result) {
        Debug.Log("Rewarded Show Result " + result);
        if (result == "1") {
            // Needs an active GameOverLayout to receive the coins.
            FindObjectOfType<GameOverLayout>().GiftSomeCoins(30);
        }
    }
}
