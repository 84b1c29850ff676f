/*
 * Decides which gift button, if any, to offer when the game-over panel appears, and handles the
 * coins or eye the player gets from it. On each enable, ShowGiftButton picks an index into gifts
 * from the game-over counter, the high score, PlayerPrefs counters, the coins the player holds and
 * ad availability, then schedules ActivateGift after giftDelay. The chosen GiftButtonController
 * slides in, and its handlers call back into GiftSomeCoins or GiftEye. Those methods deactivate
 * the offer and show the result button. Coins are stored in PlayerPrefs under "Coins", and every
 * coin display is refreshed through UpdateCoins. Awake localizes the gift texts for this instance.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class GameOverLayout : MonoBehaviour {

    public CoinsBoxController coinController;
    public CoinsBoxControllerOld coinControllerOld;

    /// <summary>
    /// The code reaches gifts by fixed index: 0 for a new high score, 1 for the random gift, 2 for
    /// the eye offer, 3 when a rewarded ad can play, 5 for the coins result and 6 for the eye
    /// result. The array therefore needs at least seven entries, and slots 2 and 6 need a
    /// GiftEyeController.
    /// </summary>
    public GiftButtonController[] gifts;
    /// <summary>
    /// Must hold at least one value whenever GiftSomeCoins is called without a positive amount,
    /// because one entry is drawn at random.
    /// </summary>
    public int[] possibleCoinGifts;

    public TextMesh giftCoinsText;
    public TextMesh giftCoinsImmediateText;

    public Vector3 positionWithGift;
    public Vector3 positionNoGift;

    /// <summary>
    /// When true, ShowGiftButton keeps giftIndex and didGiveGift from the previous game over
    /// instead of resetting them, so the same offer can come back.
    /// </summary>
    public bool keepSameGiftButton;
    public bool didGiveGift;

    public int countForRandomGift = 15;
    public int countForUnlockGift = 3;
    public int countForRewardedVideoGift = 4;
    public int countForShareScoreGift = 12;

    /// <summary>
    /// -1 means no gift is chosen, and ShowGiftButton then returns false without scheduling
    /// anything.
    /// </summary>
    private int giftIndex = -1;

    private GameState gameState;

    private bool didInitCoins;
    private int unlockGameOverCount;

    private bool giftWillShow;

    public float giftDelay = 0.5f;

    private bool languageApplied;

    public AudioSource fxAudio;
    public AudioClip giftCoinsAudio;

    public int eyeToUnlock = -1;

    public TextMesh gameOverScoreNumber;
    public TextMesh gameOverScoreNumberBG;
    public TextMesh gameOverBestNumber;
    public TextMesh gameOverBestNumberBG;

    /// <summary>
    /// Lets the rewarded-video slot replace the eye offer only when an eye was already unlockable
    /// at the previous game over.
    /// </summary>
    private bool eyeWasUnlockableLastTime;

    void Awake() {
        // The flag is per instance, so each new instance localizes its gift texts again in its own
        // Awake.
        if (!languageApplied) {
            Font arial                                          = Resources.GetBuiltinResource(typeof(Font), "Arial.ttf") as Font;
            Dictionary<string, string>  languageDictionary      = LocalizationManager.Instance.LanguageDictionary();
            bool                        useDefaultFont          = LocalizationManager.Instance.UseDefaultFont;
            float                       defaultFontScale        = LocalizationManager.Instance.DefaultFontScale;

            for (int g = 0; g < gifts.Length; ++g) {
                GiftButtonController gift   = gifts[g];
                TextMesh[] giftTextMeshes   = gift.GetComponentsInChildren<TextMesh>(true);

                for (int t = 0; t < giftTextMeshes.Length; ++t) {
                    // A child UI Text, when present, supplies the source text instead of the
                    // TextMesh, and the translation is written back there.
                    string processedText        = giftTextMeshes[t].text.ToUpper();
                    string exclamations         = string.Empty;
                    bool isInUIText             = false;

                    if (giftTextMeshes[t].GetComponentsInChildren<Text>(true).Length > 0) {
                        processedText   = giftTextMeshes[t].GetComponentsInChildren<Text>(true)[0].text.ToUpper();
                        isInUIText      = true;
                    }
                    // An empty text is looked up as "SCORE".
                    if (processedText == string.Empty)
                        processedText   = "SCORE";
                    // The last three or one characters are removed and appended again after
                    // translation. For example, "FREE COINS!" is looked up as "FREE COINS" and
                    // comes back as the translation plus "!".
                    if (processedText.Contains("!!!")) {
                        processedText   = processedText.Substring(0, processedText.Length - 3);
                        exclamations    = "!!!";
                    }
                    else if (processedText.Contains("!")) {
                        processedText   = processedText.Substring(0, processedText.Length - 1);
                        exclamations    = "!";
                    }

                    // The amounts 25, 20 and 30 are looked up under the "50" form of the key and
                    // then restored in the translation. For example, "DOUBLE 25" is looked up as
                    // "DOUBLE 50", and each "50" in the result becomes "25".
                    string scoreNumber = string.Empty;
                    if (processedText.Contains("25")) {
                        processedText   = processedText.Replace("25", "50");
                        scoreNumber     = "25";
                    }
                    if (processedText.Contains("20")) {
                        processedText   = processedText.Replace("20", "50");
                        scoreNumber     = "20";
                    }
                    if (processedText.Contains("30")) {
                        processedText   = processedText.Replace("30", "50");
                        scoreNumber     = "30";
                    }

                    // Keys missing from the dictionary leave the text unchanged, including its
                    // font.
                    if (languageDictionary.ContainsKey(processedText)) {
                        string endText = languageDictionary[processedText];
                        if (scoreNumber != string.Empty)
                            endText = endText.Replace("50", scoreNumber);

                        endText += exclamations;
                        if (isInUIText) {
                            giftTextMeshes[t].GetComponentsInChildren<Text>(true)[0].text = endText;
                            // The existing size is multiplied by the scale and truncated. A size
                            // of 30 with scale 0.8 gives 24.
                            if (useDefaultFont) {
                                giftTextMeshes[t].GetComponentsInChildren<Text>(true)[0].font   = arial;
                                giftTextMeshes[t].GetComponentsInChildren<Text>(true)[0].fontSize = (int)(defaultFontScale * giftTextMeshes[t].GetComponentsInChildren<Text>(true)[0].fontSize);
                            }
                        }
                        else {
                            giftTextMeshes[t].text = endText;
                            if (useDefaultFont) {
                                // A TextMesh renders with its MeshRenderer's material, so the
                                // built-in Arial material is assigned along with clearing the
                                // font.
                                giftTextMeshes[t].font = null;
                                giftTextMeshes[t].fontSize = (int)(defaultFontScale * giftTextMeshes[t].fontSize);
                                giftTextMeshes[t].GetComponent<MeshRenderer>().material = arial.material;
                            }
                        }
                    }
                }
            }
            unlockGameOverCount = 2;

            if (useDefaultFont) {
                giftCoinsText.font = null;
                giftCoinsText.fontSize = (int)(defaultFontScale * giftCoinsText.fontSize);
                giftCoinsText.GetComponent<MeshRenderer>().material = arial.material;
            }

            languageApplied = true;
        }
    }


    void OnEnable() {
        // Cleared so Update refreshes the coin boxes once after this panel is shown.
        didInitCoins = false;

        // Runs before ProcessHighScore, while best still holds the old record, so the score > best
        // test inside can detect a new high score.
        giftWillShow = ShowGiftButton();
        if (giftWillShow)
            transform.localPosition = positionWithGift;
        else
            transform.localPosition = positionNoGift;

        ProcessHighScore();

        Dictionary<string, string> languageDictionary = LocalizationManager.Instance.LanguageDictionary();


        gameOverScoreNumberBG.text = gameOverScoreNumber.text
                                   = GameManager.score.ToString();
        gameOverBestNumberBG.text = gameOverBestNumber.text
                                   = string.Format("{0}: {1}", (languageDictionary.ContainsKey("BEST")) ? languageDictionary["BEST"] : "Best", GameManager.best);

        // Every button starts hidden. The chosen one is brought back by the ActivateGift call that
        // ShowGiftButton scheduled.
        foreach (GiftButtonController gift in gifts)
            gift.gameObject.SetActive(false);
    }

    void OnDisable() {
        foreach (GiftButtonController gift in gifts)
            gift.gameObject.SetActive(false);
        giftWillShow = false;   
    }

    void Update() {
        gameState = GameManager.gameState;
        // Polled each frame because the game state may reach InGameOver after this panel is
        // enabled. The coin update then runs once per enable.
        if (gameState == GameState.InGameOver && !didInitCoins) {
            UpdateCoins();
            didInitCoins = true;
        }
    }

    void ProcessHighScore() {
        // A new record is written to PlayerPrefs under "BestScore". The best score is reported to
        // the leaderboard every time, even without a new record.
        if (GameManager.score > GameManager.best) {
            GameManager.best = GameManager.score;
            PlayerPrefs.SetInt("BestScore", GameManager.best);
        }
        SocialBinding.ReportScore(GameManager.best, SocialBinding.gpgsLeaderboardId);
    }

    public void UpdateCoins() {
        if (coinController != null)
            coinController.UpdateCoins(PlayerPrefs.GetInt("Coins", 0));
        if (coinControllerOld != null)
            coinControllerOld.UpdateCoins(PlayerPrefs.GetInt("Coins", 0));
    }

    public bool ShowGiftButton() {
        // Only the macOS editor counts here. In it, the rewarded gift is offered even when no ad
        // is loaded.
        bool isEditor = Application.platform == RuntimePlatform.OSXEditor;

        if (!keepSameGiftButton) {
            giftIndex = -1;

            didGiveGift = false;
            // This is the game over just before each frequency boundary. With a frequency of 5,
            // that is counters 3, 8 and 13. The skip counter then cycles 1, 2, 0.
            if (GameManager.s_gameOverCounter % GameManager.s_adDisplayFrequency == GameManager.s_adDisplayFrequency - 2) {
                int rncounter = PlayerPrefs.GetInt("RandomGiftSkipCounter", 0);
                PlayerPrefs.SetInt("RandomGiftSkipCounter", (rncounter + 1) % 3);
                PlayerPrefs.SetInt("DidShowRewardedVideoLastTime", 0);
            }
        }
        if (!didGiveGift) {
            eyeToUnlock = GetEyeToUnlock();
            // GetEyeToUnlock returns -1 or an index of at least 1, so this branch runs only when
            // the player can afford a locked eye.
            if (eyeToUnlock > 0) {
                if (!keepSameGiftButton)
                    unlockGameOverCount++;
                // At the last game over of each cycle (counter 4, 9, … with a frequency of 5), the
                // rewarded video replaces the eye offer if an eye was also unlockable last time.
                // Without an ad, the eye offer is kept.
                if (GameManager.s_gameOverCounter % GameManager.s_adDisplayFrequency == GameManager.s_adDisplayFrequency - 1
                    && eyeWasUnlockableLastTime) {
                    if (HeyzapManager.CheckRewardedAdAvailable() || isEditor) {
                        giftIndex = 3;
                    }
                    else {
                        giftIndex = 2;
                        gifts[giftIndex].GetComponent<GiftEyeController>().eyeIndex = eyeToUnlock;
                    }
                }
                else {
                    giftIndex = 2;
                    gifts[giftIndex].GetComponent<GiftEyeController>().eyeIndex = eyeToUnlock;
                }
                eyeWasUnlockableLastTime = true;
            }
            else {
                if (GameManager.score > GameManager.best || giftIndex == 0) //New highscore or free offer was already given in the highscore
                    giftIndex = 0;
                else if ((
                        GameManager.s_gameOverCounter % GameManager.s_adDisplayFrequency == GameManager.s_adDisplayFrequency - 2
                        && PlayerPrefs.GetInt("DidGiveRandomGiftFirstTime", 0) == 1
                        && PlayerPrefs.GetInt("RandomGiftSkipCounter", 0) == 2)
                    || (PlayerPrefs.GetInt("DidGiveRandomGiftFirstTime", 0) == 0
                        && GameManager.s_gameOverCounter == 2))
                {
                    // The random gift appears at the second game over until it has been given
                    // once. After that it appears only at the pre-boundary slot when the skip
                    // counter reads 2, which is every third cycle. Marking the first gift also
                    // resets the skip counter to 0.
                    giftIndex = 1;
                    if (PlayerPrefs.GetInt("DidGiveRandomGiftFirstTime", 0) == 0) {
                        PlayerPrefs.SetInt("DidGiveRandomGiftFirstTime", 1);
                        PlayerPrefs.SetInt("RandomGiftSkipCounter", 0);
                    }
                }
                else if (GameManager.s_gameOverCounter % GameManager.s_adDisplayFrequency == GameManager.s_adDisplayFrequency - 1) {
                    if (HeyzapManager.CheckRewardedAdAvailable()
                        || isEditor) {
                        giftIndex = 3;
                    }
                }
                // Also cleared when an earlier gift blocks this block from running at all, because
                // the assignment sits inside the no-eye branch.
                eyeWasUnlockableLastTime = false;
            }
        }

        // A kept high-score button shown again has its child AudioSource disabled, so only a fresh
        // high-score offer turns its sound on.
        if (giftIndex == 0) {
            if (keepSameGiftButton)
                gifts[giftIndex].transform.GetChild(0).GetComponent<AudioSource>().enabled = false;
            else
                gifts[giftIndex].transform.GetChild(0).GetComponent<AudioSource>().enabled = true;
        }

        // Invoke calls ActivateGift by name, so renaming that method would silently stop the
        // button from appearing.
        if (giftIndex > -1) {
            Invoke("ActivateGift", giftDelay);
            return true;
        }
        return false;
    }

    void ActivateGift() {
        // Reads giftIndex at call time, so it must still be valid after the delay.
        gifts[giftIndex].ActivateButton();

        giftWillShow = false;
        if (LocalizationManager.Instance.UseDefaultFont) {
            GameManager gameManager = FindObjectOfType<GameManager>();
            for (int i = 0; i < gifts.Length; ++i) {
                TextMesh[] giftTextMeshes = gifts[i].GetComponentsInChildren<TextMesh>(true);
                for (int m = 0; m < giftTextMeshes.Length; ++m) {
                    // Buttons 0 and 3 take their color from their first UI Text's material, so
                    // they need such a child. All other texts use GameManager.textMaterials[2].
                    if (i == 0 || i == 3) {
                        giftTextMeshes[m].color = gifts[i].GetComponentsInChildren<Text>(true)[0].material.color;
                    }
                    else {
                        giftTextMeshes[m].color = gameManager.textMaterials[2].color;
                    }
                }
            }
            giftCoinsText.color = gameManager.textMaterials[2].color;
        }
    }

    public void GiftSomeCoins(int numOfcoins = -1) {
        didGiveGift = true;
        int coins   = numOfcoins;
        // Zero or a negative amount, including the default -1, draws from possibleCoinGifts.
        // Random.Range with ints excludes the upper bound, so every entry can be chosen.
        if (coins <= 0) {
            coins = possibleCoinGifts[Random.Range(0, possibleCoinGifts.Length)];
            
        }
        // Saved right away so the reward persists even if the app closes.
        PlayerPrefs.SetInt("Coins", PlayerPrefs.GetInt("Coins", 0) + coins);
        PlayerPrefs.Save();
        UpdateCoins();
        for (int i = 0; i < gifts.Length; ++i)
            gifts[i].DeactivateButton();
        fxAudio.PlayOneShot(giftCoinsAudio);
        Dictionary<string, string> languageDictionary = LocalizationManager.Instance.LanguageDictionary();
        giftCoinsText.text = coins.ToString() + string.Format(" {0}!", 
                                                              (languageDictionary.ContainsKey("COINS")) ? languageDictionary["COINS"] : "Coins");
        // Every offer slides out, and button 5 then shows the amount awarded, for example "30
        // COINS!".
        gifts[5].ActivateButton();
        // Reset so that, even with keepSameGiftButton, the claimed offer is not shown again.
        giftIndex = -1;
    }

    public void GiftEye() {
        didGiveGift = true;
        giftIndex = -1;
        // The eye result button needs its index before it is enabled, because GiftEyeController
        // loads its visual in OnEnable.
        gifts[6].GetComponent<GiftEyeController>().eyeIndex = eyeToUnlock;
        unlockGameOverCount = 0;
        Invoke("ActivateEyeButton", 0.2f);
    }

    void ActivateEyeButton() {
        gifts[6].ActivateButton();

    }

    int GetEyeToUnlock() {
        List<int> availableVisuals = new List<int>();
        int coins = PlayerPrefs.GetInt("Coins", 0);

        // Scans indices 1 to 23, skipping 20 and 23. A visual qualifies if the coins held cover
        // its price (1000 when unset) and it is still locked. For example, with 500 coins, a
        // locked visual priced at 400 qualifies.
        for (int i = 0; i < 24; ++i) {
            if (i == 0 || i == 20 || i == 23)
                continue;
            if (coins >= PlayerPrefs.GetInt("VisualPrice" + i.ToString(), 1000)
                && PlayerPrefs.GetInt("VisualUnlocked" + i.ToString(), 0) == 0)
                availableVisuals.Add(i);
        }
        // One qualifying index is picked at random. -1 means none qualify.
        if (availableVisuals.Count > 0)
            return availableVisuals[Random.Range(0, availableVisuals.Count)];
        return -1;
    }
}
