/*
 * Runs the game's state machine and shared settings from one MonoBehaviour. Gameplay code reads
 * static fields that InitStaticVariables scales from inspector values by the screen aspect, and
 * PlayerPrefs persists coins, best score, sound and store data. Menu buttons set
 * MenuController.stateAfterDisappearing and switch to MenuButtonsDisappear. ChangeState banks
 * coins and schedules ads on game over, and a stack of menu states drives the back button. Update
 * acts on the current state each frame: it ramps obstacle speed, recolors every few points and
 * toggles motion blur. CalculateGameColors picks palette indexes that the apply methods copy into
 * the material arrays.
 */
using System.IO;
using UnityEngine;
using System.Collections;
using UnityStandardAssets.ImageEffects;
using System;
using System.Text.RegularExpressions;
using System.Collections.Generic;

public class GameManager : MonoBehaviour {
	
	/// <summary>
	/// Written only by ChangeState, so every transition runs its stack and game-over bookkeeping
	/// first.
	/// </summary>
	private static GameState _gameState;

	[Tooltip("Maintain ORDER!: left, right, menu, playerLeft, playerRight")]
	public Material[] meshMaterials;
	public Material[] spriteMaterials;
	public Material[] particleMaterials;
	public Material[] textMaterials;
	public Material[] eyeMasks;
	public Color[] gameColors;
	/// <summary>
	/// Index 0 is the left side, 1 the right side and 2 the menu. Start replaces the array with a
	/// new int[3], so values set in the inspector are discarded.
	/// </summary>
	public int[] colIndexes;
	public Camera[] cameras;
	public LayerMask gamePlane;
	public InputManager inputController;
	public GameLayout gameLayout;
	public GameOverLayout gameOverLayout;
	public CharacterStoreLayout characterStoreLayout;
	[HideInInspector]
	public float _offsetAroundY;
	/// <summary>
	/// x is targetGameWidth and y is twice Camera.main's orthographic size, both set in
	/// InitFrameSize.
	/// </summary>
	public static Vector2 frameSize;
	public static float playerSize;
	public static float borderSize;
	public static float initialObstacleSpeed;
	/// <summary>
	/// Base speed without the energy boost. Update ramps it during play and resets it to
	/// initialObstacleSpeed around each game.
	/// </summary>
	private static float _obstacleSpeed;
	/// <summary>
	/// Chooses which side's color the menu copies: index 0 when true, index 1 when false.
	/// </summary>
	public static bool rightMenuActive;
	public static int score;
	public static int best;
	public static int coins;
	public static Vector3[] obstacleSizes;
	public static float angleAroundY = 30f;
	public static float idleTimeAfterDeath = 1f;
	public static float gameDepth = -100f;
	public static float obstacleTutorialSpeed = 15f;
	public static float energyFullModeSpeedBoost = 10f;
	public static float loseTime = 0.1f;
	public static bool[] isPlayerActive;
	/// <summary>
	/// Starts true so the first PreGameBordersResize keeps the current score. Game-over processing
	/// sets it false, so the next game resets score and coins once.
	/// </summary>
	private static bool didInitGame = true;
	private static bool didProcessGameOver = false;
	/// <summary>
	/// While either cooldown flag is set, Update stops accelerating obstacles.
	/// </summary>
	public static bool energyFullMode= false, energyModeIsCoolingDown = false, exitingEnergyModeCoolDown = false;
	private bool didChangeColorAfterGameOver = false;
	private bool didSetMenuColorsFirstTime = false;
	public AudioSource fxAudio;
	public AudioClip coinsPurchaseSound;
	public CoinStoreLayout coinStore;
	public float delayForOpenUrl;

	public static UnityEngine.Events.UnityEvent inAppPurchaseComplete;
	/// <summary>
	/// Holds only menu-screen states. Gameplay states clear it, and OnClickBack pops from it.
	/// </summary>
	private static Stack<GameState> gameStateStack;

	// SETTERS
	public float minEyeRotTimeSetter = 0.5f;
	public float maxEyeRotTimeSetter = 2f;
	public float minEyeRotAngleSetter = 20f;
	public float maxEyeRotAngleSetter = 60f;
	/// <summary>
	/// When zero or more, CalculateGameColors uses this palette index for both sides and skips the
	/// random choice.
	/// </summary>
	public int selectColorIndex = -1;
	public float angleAroundYSetter = 30f;
	public float targetGameWidth = 26f;
	public float playerSizeSetter = 5f;
	public float borderSizeSetter = 1f;
	public float idleTimeAfterDeathSetter = 1f;
	/// <summary>
	/// Divided by the aspect-based divisor in InitStaticVariables before use, like the player,
	/// border and tutorial sizes and speeds.
	/// </summary>
	public float initialObstacleSpeedSetter = 20f;
	public float energyFullModeSpeedBoostSetter = 10f;
	/// <summary>
	/// Speed units added to the base obstacle speed per second of play, scaled by Time.deltaTime.
	/// </summary>
	public float obtaclesAcceleration = 0.1f, obtaclesDeceleration = -1f;
	public float tutorialObstacleSpeedSetter = 15f;
	public float loseTimeSetter = 0.1f;
	public int startingCoinsInEditor = 1000;
	public float colorChangeSpeed = 2f;
	/// <summary>
	/// A color change fires when score is a positive multiple of this value. It must stay above
	/// zero, because Update takes score modulo it.
	/// </summary>
	public int changeColorInEvery = 20;
	/// <summary>
	/// Latch that keeps a color change from repeating every frame while the score stays on the same
	/// multiple.
	/// </summary>
	private bool isChangingColor = false;
	public static int s_gameOverCounter = 0;
	public static int s_adDisplayFrequency = 4; //NOTE: Every 4th gOver

	public HUDController hudController;
	public MotionBlur motionBlur;

	//For sharing
	private int fbShareReward = 20;
    /// <summary>
    /// Path of the last saved screenshot, rewritten on each share.
    /// </summary>
    private string imgPath;

    public static float minEyeRotTime = 0.5f;
	public static float maxEyeRotTime = 2f;
	public static float minEyeRotAngle = 20f;
	public static float maxEyeRotAngle = 60f;

	public static GameState gameState{
		get { return _gameState;}
	}
	/// <summary>
	/// Reads include the energy boost while energyFullMode is on, and writes set only the base. For
	/// example, base 20 with boost 10 reads as 30.
	/// </summary>
	public static float obstacleSpeed
	{
		get
		{
			if(energyFullMode)
			{
				return _obstacleSpeed + energyFullModeSpeedBoost;
			}
			else
			{
				return _obstacleSpeed;
			}
		}
		set
		{
			_obstacleSpeed = value;
		}
	}

	/// <summary>
	/// Order matters: the stack must exist before ChangeState pushes into it, and InitObstacleSizes
	/// needs the frameSize, playerSize and borderSize set by the two calls before it.
	/// </summary>
	void Awake(){
		Application.targetFrameRate = 60;
		gameStateStack = new Stack<GameState> ();
		ChangeState (GameState.MainManuButtonsAppear);
		StartingTests ();
		InitFrameSize();
		InitStaticVariables();
		InitObstacleSizes();
		InitCharacters();
		// Store setup is deferred three seconds, so purchases before then use whatever coin
		// amounts were already in PlayerPrefs.
		Invoke ("InitInApps", 3f);
		FacebookManager.Initialize (null);
		ApplyMuteStatus ();
		LocalizationManager.Instance.LanguageDictionary ();
	}

	private void StartingTests(){
	}

	// Use this for initialization
	void Start () {
		// A random choice of which side's color the menu shows this session.
		rightMenuActive = UnityEngine.Random.value > 0.5f;
		isPlayerActive = new bool[2];
		Input.gyro.enabled = true;
		colIndexes = new int[3];

		Invoke ("AuthenticatePlayer", 1f);
		// Runs before any menu color is set, so the menu side is kept off palette indexes 0 and 1.
		CalculateGameColors (GameSide.Both);
	}

	private void AuthenticatePlayer(){
		SocialBinding.AuthenticatePlayer ();
	}

	void Update(){
		// Re-copies the menu color every frame while menu buttons appear, so it follows any change
		// to the game colors.
		if (_gameState == GameState.MainManuButtonsAppear || _gameState == GameState.GameOverButtonsAppear) {
			SetmenuColors ();
		} else if (_gameState == GameState.MenuButtonsDisappear) {
			// Recolors only the menu side, and only once per transition into a game.
			// PostGameBordersResize clears the flag again.
			if (MenuController.stateAfterDisappearing == GameState.PreGameBordersResize && !didChangeColorAfterGameOver) {
				GameSide side = rightMenuActive ? GameSide.Right : GameSide.Left;
				CalculateGameColors (side);
				didChangeColorAfterGameOver = true;
			}
			gameOverLayout.keepSameGiftButton = true;
		} else if (_gameState == GameState.PreGameBordersResize) {
			// Keeps the base speed pinned to the initial value for every frame of the border
			// resize.
			_obstacleSpeed = initialObstacleSpeed;
		} else if (_gameState == GameState.InGame) {
			gameOverLayout.keepSameGiftButton = false;
			// Acceleration pauses during energy cooldown and in the tutorial, so the base speed
			// holds its value.
			if(energyModeIsCoolingDown || exitingEnergyModeCoolDown)
			{

			}
			else if (!gameLayout.isTutorial) {
				// With acceleration 0.1, the base speed grows by about 0.1 per second of play,
				// whatever the frame rate.
				_obstacleSpeed += obtaclesAcceleration * Time.deltaTime;
			} 

			// With changeColorInEvery 20: score 0 is skipped, score 20 recolors once and sets the
			// latch, and score 21 clears the latch for score 40.
			if(score % changeColorInEvery == 0)
			{
				if(score > 0 && isChangingColor == false)
				{
					CalculateGameColors (GameSide.Both, false);
					isChangingColor = true;
				}
			}
			else
			{
				isChangingColor = false;
			}

            //Blur the camera when in energy mode
            motionBlur.enabled = energyFullMode;
        }
		else if (_gameState == GameState.InGameIdleAfterDeath) {
            //Remove blur after death.
            motionBlur.enabled = false;
		} else if(_gameState == GameState.PostGameBordersResize){
			didChangeColorAfterGameOver = false;
			_obstacleSpeed = initialObstacleSpeed;
		}
	}


    /// <summary>
    /// Resets the game over counter.
    /// </summary>
    public static void ResetGameOverCounter()
    {
        s_gameOverCounter = 0;
    }

    /// <summary>
    /// States for menu screens push onto the stack. States that start or end a game clear it. The
    /// new state is stored last, after the bookkeeping.
    /// </summary>
    public static void ChangeState(GameState newState){
		switch(newState)
		{
		case GameState.MainManuButtonsAppear:
			gameStateStack.Push (newState);
			break;
		case GameState.PreGameBordersResize:
			gameStateStack.Clear ();
			// Resets score and coins only when a game over has happened since the last start,
			// which is tracked by didInitGame.
			if(didInitGame == false)
			{
				score = 0;
				coins = 0;
				didProcessGameOver = false;
				didInitGame = true;
			}

			break;
		case GameState.PostGamePlayersDisappear:
			gameStateStack.Clear ();
			break;
		case GameState.PostGameBordersResize:
			gameStateStack.Clear ();
			// Guarded so that one game over banks coins and advances the ad counter exactly once.
			if(didProcessGameOver == false)
			{
				didProcessGameOver = true;
				// Adds the coins earned this run to the saved total.
				PlayerPrefs.SetInt ("Coins", PlayerPrefs.GetInt ("Coins", 0) + coins);
				didInitGame = false;
                s_gameOverCounter++;
                // With a frequency of 4: counter 2, 6 and so on prefetches a rewarded ad; counter
                // 3, 7 and so on fetches an interstitial; counter 4, 8 and so on shows one. The
                // last two also require that ads are not removed, and showing also requires that
                // no rewarded video was shown last time.
                if (s_gameOverCounter % s_adDisplayFrequency == (s_adDisplayFrequency - 2)
                    && !HeyzapManager.CheckRewardedAdAvailable())
                {
                    HeyzapManager.FetchRewarded();
                }
                if (s_gameOverCounter % s_adDisplayFrequency == (s_adDisplayFrequency - 1)
                    && PlayerPrefs.GetInt("AdsRemoved",0) == 0
                    && !Heyzap.HZInterstitialAd.IsAvailable())
                {
                    Heyzap.HZInterstitialAd.Fetch();
                }
                if (s_gameOverCounter % s_adDisplayFrequency == 0
                    && PlayerPrefs.GetInt("DidShowRewardedVideoLastTime", 0) == 0
                    && PlayerPrefs.GetInt("AdsRemoved", 0) == 0
                    && Heyzap.HZInterstitialAd.IsAvailable())
                {
                    Heyzap.HZInterstitialAd.Show();
                }
			}
			break;
		case GameState.GameOverButtonsAppear:
			gameStateStack.Push (newState);
			break;
		case GameState.CharacterStoreButtonsAppear:
			gameStateStack.Push (newState);
			break;
		case GameState.CoinStoreButtonsAppear:
			gameStateStack.Push (newState);
			break;
		}

		_gameState = newState;
	}

	/// <summary>
	/// Copies inspector values into the statics. Sizes and speeds are divided by aspect times
	/// 1.779; with aspect 0.75 the divisor is about 1.334, so playerSizeSetter 5 becomes about
	/// 3.75.
	/// </summary>
	private void InitStaticVariables(){
		angleAroundY = angleAroundYSetter;
		playerSize = playerSizeSetter / (Camera.main.aspect * 1.779f);
		borderSize = borderSizeSetter / (Camera.main.aspect * 1.779f);
		idleTimeAfterDeath = idleTimeAfterDeathSetter;
		initialObstacleSpeed = initialObstacleSpeedSetter / (Camera.main.aspect * 1.779f);
		_obstacleSpeed = initialObstacleSpeed;
		energyFullModeSpeedBoost = energyFullModeSpeedBoostSetter;
		obstacleTutorialSpeed = tutorialObstacleSpeedSetter / (Camera.main.aspect * 1.779f);
		loseTime = loseTimeSetter;
		minEyeRotTime = minEyeRotTimeSetter;
		maxEyeRotTime = maxEyeRotTimeSetter;
		minEyeRotAngle = minEyeRotAngleSetter;
		maxEyeRotAngle = maxEyeRotAngleSetter;

		best = PlayerPrefs.GetInt ("BestScore", 0);
		
		// Created here, so listeners can subscribe only after Awake has run.
		inAppPurchaseComplete = new UnityEngine.Events.UnityEvent ();
	}

	/// <summary>
	/// Builds three obstacle shapes, all as deep as -gameDepth: a player-sized cube, half the
	/// usable half-width, and that half-width minus a player. With frame width 26, border 1 and
	/// player 5, the x sizes are 5, 5.5 and 6.
	/// </summary>
	private static void InitObstacleSizes(){
		obstacleSizes = new Vector3[3];
		obstacleSizes[0] = Vector3.one * playerSize;
		obstacleSizes[0].y = -gameDepth;
		obstacleSizes[1] = obstacleSizes[2] = obstacleSizes[0];
		obstacleSizes [1].x = (frameSize.x * 0.5f - borderSize * 2f)  * 0.5f;
		obstacleSizes [2].x = (frameSize.x * 0.5f - borderSize * 2f) - playerSize;
	}

	/// <summary>
	/// Seeds character prices and names on first launch only, detected by a missing VisualPrice0.
	/// characterNames must be at least as long as characterPrices.
	/// </summary>
	private void InitCharacters(){
		if (PlayerPrefs.GetInt("VisualPrice0", -1) == -1) {
			for (int i = 0; i < characterStoreLayout.characterPrices.Length; i++) {
				PlayerPrefs.SetInt ("VisualPrice" + i, characterStoreLayout.characterPrices [i]);
				PlayerPrefs.SetString ("VisualName" + i, characterStoreLayout.characterNames [i]);
			}

		}
	}

	/// <summary>
	/// Stores default coin amounts per product so purchases credit coins before the store replies.
	/// RequestProductsCallback then overwrites them with store data.
	/// </summary>
	public void InitInApps(){
		PlayerPrefs.SetInt ("com.telbetor.eyescube.pointsset1Coins",200);
		PlayerPrefs.SetInt ("com.telbetor.eyescube.pointsset2Coins",600);
		PlayerPrefs.SetInt ("com.telbetor.eyescube.pointsset3Coins",1000);
		PlayerPrefs.SetInt ("com.telbetor.eyescube.pointsset4Coins",2000);
		PlayerPrefs.SetInt ("com.telbetor.eyescube.pointsset5Coins",6000);

		RequestProducts ();
	}

	/// <summary>
	/// Joins product ids with ';', leaving a trailing separator, which the callback's field check
	/// skips as an empty entry.
	/// </summary>
	void RequestProducts(){
		string ids = string.Empty;
		for (int i = 0; i < coinStore.productIds.Length; i++) {
			ids += coinStore.productIds [i] + ";";
		}
		InAppManager.RequestProducts (ids, RequestProductsCallback);
	}

	public void RequestProductsCallback(string ids, InAppCallBackResult result){
		if (result == InAppCallBackResult.Success && ids != null) {
			string[] strings = ids.Split (new char[]{ ';' });
			for (int i = 0; i < strings.Length; i++) {
				string[] info = strings [i].Split (new char[]{ '@' });
				if (info.Length < 4) {
					continue;
				}
				int coins = 0;
				string input = Regex.Match (info [1], @"\d+").Value;
				int.TryParse (input, out coins);

				float price = 0f;
				float.TryParse (info [2], out price);

				PlayerPrefs.SetInt (info [0] + "Coins", coins);
				PlayerPrefs.SetFloat (info [0] + "Price", price);
				PlayerPrefs.SetString (info [0] + "Symbol", info [3]);
				
			}
		}
	}

	/// <summary>
	/// Splits a height into a horizontal offset rotated by angleAroundY. With angle 30 and height
	/// 2, the result is about (1, 2, 1.732).
	/// </summary>
	public static Vector3 OffsetFromHeight(float height){
		return new Vector3 (height * Mathf.Sin (angleAroundY * Mathf.Deg2Rad), height, height * Mathf.Cos (angleAroundY * Mathf.Deg2Rad));
	}

	public static Vector3 OffsetFromHeightWithZeroHeight(float height){
		return new Vector3 (height * Mathf.Sin (angleAroundY * Mathf.Deg2Rad), 0, height * Mathf.Cos (angleAroundY * Mathf.Deg2Rad));
	}

	/// <summary>
	/// The top of the stack is the current screen. Popping it and then the previous state lets
	/// ChangeState push the previous state again when it is entered. With one entry or none, the
	/// back button returns to the main menu.
	/// </summary>
	public void OnClickBack(){
		GameState gState;
		if (gameStateStack.Count > 1) {
			gameStateStack.Pop ();
			gState = gameStateStack.Pop ();
		} else {
			gState = GameState.MainManuButtonsAppear;
		}
		MenuController.stateAfterDisappearing = gState;
		ChangeState (GameState.MenuButtonsDisappear);
	}

	public void OnClickPlay(){
		MenuController.stateAfterDisappearing = GameState.PreGameBordersResize;
		ChangeState (GameState.MenuButtonsDisappear);
	}

	public void OnClickAgain(){
		MenuController.stateAfterDisappearing = GameState.PreGameBordersResize;
		ChangeState (GameState.MenuButtonsDisappear);
	}

    /// <summary>
    /// Creates the share text.
    /// </summary>
    /// <returns>The share text.</returns>
    /// <param name="score">Score.</param>
    private string createShareText(string score) {
        string kShareText = "OMG! I've scored -1 points in #EyesCube game! Can you beat my score?".ToUpper();
        Dictionary<string, string> localDict = LocalizationManager.Instance.LanguageDictionary();
        string shareString = "OMG! I've scored " + score + " points in #EyesCube game! Can you beat my score?";
        if (localDict.ContainsKey(kShareText)) {
            shareString = localDict[kShareText].Replace("-1",score);
        }

        return shareString;
    }

    /// <summary>
    /// Uses the sheet share dialog, while OnClickShare uses the native one. Both take a screenshot
    /// first.
    /// </summary>
    public void OnClickShareSheet(int rewardCoins = 20){
        StartCoroutine (SaveScreenshotAndShare (rewardCoins, true));
	}
	
	public void OnClickShare(int rewardCoins = 20){
        StartCoroutine (SaveScreenshotAndShare (rewardCoins, false));
	}

	public void OnClickCharacterStore(){
		MenuController.stateAfterDisappearing = GameState.CharacterStoreButtonsAppear;
		ChangeState (GameState.MenuButtonsDisappear);
	}

	public void OnClickCoinStore(){
		MenuController.stateAfterDisappearing = GameState.CoinStoreButtonsAppear;
		ChangeState (GameState.MenuButtonsDisappear);
	}

	public void OnClickLeaderboard(){
		SocialBinding.ShowLeaderboard (SocialBinding.gpgsLeaderboardId);
	}
	
	public void OnClickOpenUrl(string url){
		// Started by name, so StopCoroutine("DelayedOpenUrl") could cancel it.
		StartCoroutine ("DelayedOpenUrl", url);
	}

	public void OnClickOpenFB(){
		string url;
		// Uses the app link when the FBApplicationPresent flag is 1, and the web page otherwise.
		if (PlayerPrefs.GetInt ("FBApplicationPresent", 0) == 1) {
			url = "fb://profile/000000000000000";
		} else {
			url = "https://www.facebook.com/telbetorgames";
		}
		StartCoroutine ("DelayedOpenUrl", url);
	}

	public void OnClickShowRewardedAd(){
        Debug.Log("OnClickShowRewarded");
		HeyzapManager.ShowRewardedAd ();
	}

	IEnumerator DelayedOpenUrl(string url){
		yield return new WaitForSeconds (delayForOpenUrl);
		Application.OpenURL (url);
	}

	public void OnClickPlayTutorial(){
		// The tutorial flag is saved before starting a normal play transition.
		PlayerPrefs.SetInt ("ShouldPlayTutorial", 1);
		OnClickPlay ();
	}

	public void PurchaseInApp(string id){
		InAppManager.PurchaseInApp (id, null);
	}
	
	public void RestorePurchases(){
		InAppManager.RestoreInApps (null);
	}

	public void OnClickMore(){

	}

	public void OnClickHome(){
		MenuController.stateAfterDisappearing = GameState.MainManuButtonsAppear;
		ChangeState (GameState.MenuButtonsDisappear);
	}

    /// <summary>
    /// Saves the screenshot and share.
    /// </summary>
    /// <param name="rewardCoins">Coins rewarded for sharing.</param>
    /// <param name="isSheetShare">Whether to share through the share sheet.</param>
    IEnumerator SaveScreenshotAndShare(int rewardCoins, bool isSheetShare)
    {
        yield return new WaitForEndOfFrame();
        Texture2D screenTexture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        screenTexture.ReadPixels(new Rect(0f, 0f, Screen.width, Screen.height), 0, 0);
        screenTexture.Apply();

        byte[] dataToSave = screenTexture.EncodeToJPG();
        Destroy(screenTexture);

        imgPath = System.IO.Path.Combine(Application.persistentDataPath, "tmpscr.jpg");
        File.WriteAllBytes(imgPath, dataToSave);

        fbShareReward = rewardCoins;
        string shareText = createShareText(score.ToString());
        FacebookManager.ShareSheet("market://details?id=com.telbetor.eyescube", shareText, isSheetShare ? ShareDialogMode.Sheet : ShareDialogMode.Native, responseCallback: null, imagesPath: imgPath);
    }

    /// <summary>
    /// Unmuting applies at once so the button's own sound can play. Muting is delayed 0.1 seconds,
    /// and the pending invoke is cancelled first, so repeated taps schedule only one toggle.
    /// </summary>
    public void ToggleMuteStatus(ButtonController controller){
		if (controller == null) {
			return;
		}
		int mute = PlayerPrefs.GetInt ("SoundEnabled", 1);
		if (mute == 0) {
			mute = 1;
			AudioListener.volume = 1f;
			if(controller.GetComponent<AudioSource>()){
				controller.GetComponent<AudioSource> ().Play ();
			}
			PlayerPrefs.SetInt ("SoundEnabled", mute);
		}
		else{
			CancelInvoke ("ToggleMuteAfterDelay");
			Invoke ("ToggleMuteAfterDelay", 0.1f);
		}
	}

	public void ApplyMuteStatus(){
		int mute = PlayerPrefs.GetInt ("SoundEnabled", 1);
		if (mute == 1) {
			AudioListener.volume = 1f;
		} else {
			AudioListener.volume = 0f;
		}
	}

	/// <summary>
	/// Flips whatever value is saved when it runs, rather than the value seen at the time of the
	/// tap.
	/// </summary>
	private void ToggleMuteAfterDelay(){
		int mute = PlayerPrefs.GetInt ("SoundEnabled", 1);
		if (mute == 0) {
			mute = 1;
			AudioListener.volume = 1f;
		} else {
			mute = 0;
			AudioListener.volume = 0f;
		}
		PlayerPrefs.SetInt ("SoundEnabled", mute);
	}



	/// <summary>
	/// The remove-ads product sets the AdsRemoved flag. Any other id credits the coin amount stored
	/// for it, which is 0 for an unknown id. Listeners are notified in both cases.
	/// </summary>
	void InappPurchaseCompleted(string inappId){
		if (inappId == null) {
			return;
		}
		if (inappId == "com.telbetor.eyescube.removeads") {
			PlayerPrefs.SetInt ("AdsRemoved", 1);
			inAppPurchaseComplete.Invoke ();
		} else {
			int coinsToPlayer = PlayerPrefs.GetInt (inappId + "Coins", 0);
			print ("Coins to add: " + coinsToPlayer);
			PlayerPrefs.SetInt ("Coins", PlayerPrefs.GetInt ("Coins", 0) + coinsToPlayer);
			PlayerPrefs.Save ();
			fxAudio.PlayOneShot (coinsPurchaseSound);
			// Cuts the purchase sound off after 0.65 seconds.
			Invoke ("StopPurchaiseSound", 0.65f);
			inAppPurchaseComplete.Invoke ();
		}
	}

	/// <summary>
	/// Pays the reward amount saved by the last share.
	/// </summary>
	private void FBShareResult(){
		if (fbShareReward > 0) {
			gameOverLayout.GiftSomeCoins (fbShareReward);
			Debug.Log ("Did reward coins!");
		}
	}

	/// <summary>
	/// Retries until the pair is acceptable. The indexes must differ by at least 2, must not be the
	/// pairs {3,5} or {7,10}, and the changed side must differ from its previous index. With Both,
	/// that check applies to the right side. gameColors needs enough entries for a valid pair, or
	/// the loop never ends.
	/// </summary>
	public void CalculateGameColors(GameSide gameSide, bool applyImmediately = true){
		int menuColorIndex = rightMenuActive ? 0 : 1;
		int[] lastIndexes = new int[2];
		lastIndexes [0] = colIndexes [0];
		lastIndexes [1] = colIndexes [1];
		bool isLeft = gameSide == GameSide.Left;
		do{
			// break leaves the do-while without testing its condition, so a forced index is used
			// as is.
			if(selectColorIndex > -1)
			{
				colIndexes[0] = colIndexes[1] = selectColorIndex;
				break;
			}

			UnityEngine.Random.seed += 1;
			if(isLeft || gameSide == GameSide.Both){
				colIndexes [0] = UnityEngine.Random.Range (0, gameColors.Length);
			}
			if(!isLeft || gameSide == GameSide.Both){
				colIndexes [1] = UnityEngine.Random.Range (0, gameColors.Length);
			}

			//random color might be 0 or 1, which are RED and GREEN - restricted for menu
			while(didSetMenuColorsFirstTime == false && (colIndexes[menuColorIndex] == 0 || colIndexes[menuColorIndex] == 1)){
				colIndexes[menuColorIndex] = UnityEngine.Random.Range (2, gameColors.Length);
			}
		}while(Mathf.Abs(colIndexes[0] - colIndexes[1]) < 2 || (colIndexes[0] == 3 && colIndexes[1] == 5) || (colIndexes[0] == 5 && colIndexes[1] == 3)
			|| (colIndexes[0] == 10 && colIndexes[1] == 7) || (colIndexes[0] == 7 && colIndexes[1] == 10)
			|| (isLeft && lastIndexes[0] == colIndexes[0]) || (!isLeft && lastIndexes[1] == colIndexes[1]));

		didSetMenuColorsFirstTime = true;
		if (applyImmediately) {
			ApplyGameColorsImmediately ();
		} else {
			StartCoroutine("ApplyGameColorsCoroutine");
		}
	}

	/// <summary>
	/// Particles are 0.2 lighter and sprites and text 0.2 darker than the base color. Player
	/// materials 3 and 4 take their own side's color and are filled with the opposite side's color.
	/// </summary>
	private void ApplyGameColorsImmediately(){
		for(int i = 0; i < 2; i++){
			Color newColor = gameColors[colIndexes[i]];
			meshMaterials[i].color = newColor;
			eyeMasks[i].color = newColor;					
			particleMaterials[i].color = gameColors[colIndexes[i]] + new Color(0.2f,0.2f,0.2f,0f);
			Color color = gameColors[colIndexes[i]] - new Color(0.2f,0.2f,0.2f,0f);
			spriteMaterials[i].color = color;
			textMaterials[i].color = color;
		}
		meshMaterials[3].color = meshMaterials [0].color;
		meshMaterials[4].color = meshMaterials [1].color;
		meshMaterials [3].SetColor ("_FillColor", meshMaterials [1].color);
		meshMaterials [4].SetColor ("_FillColor", meshMaterials [0].color);
		if (hudController) { 
            hudController.UpdateTextColors(); 
        }
    }

	/// <summary>
	/// Each frame, every color moves deltaTime times colorChangeSpeed of the remaining gap; at 60
	/// fps with speed 2, that is about 3.3%. The loop ends when both mesh colors equal their
	/// targets. The menu material is left to SetmenuColors.
	/// </summary>
	private IEnumerator ApplyGameColorsCoroutine(){
		while(meshMaterials[0].color != gameColors[colIndexes[0]] || meshMaterials[1].color != gameColors[colIndexes[1]]){
			for(int i = 0; i < 2; i++){
				Color targetColor = Color.Lerp (meshMaterials [i].color, gameColors [colIndexes [i]], Time.deltaTime * colorChangeSpeed);
				meshMaterials[i].color = targetColor;
				eyeMasks[i].color = targetColor;					
				particleMaterials[i].color = targetColor + new Color(0.2f,0.2f,0.2f,0f);
				Color color = targetColor - new Color(0.2f,0.2f,0.2f,0f);
				spriteMaterials[i].color = color;
				textMaterials[i].color = color;
			}
			meshMaterials[3].color = meshMaterials [0].color;
			meshMaterials[4].color = meshMaterials [1].color;
			meshMaterials [3].SetColor ("_FillColor", meshMaterials [1].color);
			meshMaterials [4].SetColor ("_FillColor", meshMaterials [0].color);
			if (hudController) { hudController.UpdateTextColors (); }
			yield return new WaitForEndOfFrame ();
		}

	}

	void StopPurchaiseSound(){
		if (fxAudio.isPlaying) {
			fxAudio.Stop ();
		}
	}

	/// <summary>
	/// Copies the menu side's index into slot 2 and styles the menu materials the same way as the
	/// side materials.
	/// </summary>
	private void SetmenuColors(){
			colIndexes[2] = colIndexes[rightMenuActive ? 0 : 1];
			Color newColor = gameColors[colIndexes[2]];
			meshMaterials[2].color = newColor;
			eyeMasks[2].color = newColor;
			Color color = gameColors[colIndexes[2]] - new Color(0.2f,0.2f,0.2f,0f);
			spriteMaterials[2].color = color;
			textMaterials[2].color = color;
		if (hudController) { hudController.UpdateTextColors (); }
	}

	/// <summary>
	/// Sets each camera's orthographic size so the visible width equals targetGameWidth: width 26
	/// at aspect 0.5 gives size 26. frameSize.y reads Camera.main, so it matches only when
	/// Camera.main is one of cameras.
	/// </summary>
	void InitFrameSize(){
		for (int i = 0; i < cameras.Length; i++) {
			cameras[i].orthographicSize = targetGameWidth / Camera.main.aspect / 2f;
		}
		frameSize = Vector2.zero;
		frameSize.x = targetGameWidth;
		frameSize.y = 2 * Camera.main.orthographicSize;
	}
}
