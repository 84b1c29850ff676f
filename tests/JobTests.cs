/*
 * Seventeen end-to-end tests that each boot the game through GameHost and drive it with taps,
 * touches, waits and whole rounds, then check saved PlayerPrefs, on-screen texts and counters that
 * the engine and service classes keep. Game and Played from Fresh supply the host. A key and value
 * passed to them is a saved setting the test starts from, as the later checks on it show. Until is
 * asserted true, so each wait on a state or value must come true within its time limit, optionally
 * while dodging. Several tests end by requiring Engine.ExceptionCount to be zero, so an exception
 * inside game code fails them even when the visible checks pass.
 */
using System.IO;
using System.Linq;
using Heyzap;
using UnityEngine;
using Xunit;
using static Fresh;

/// <summary>One short test a job of jobs.md, played through the host as `dotnet run --project example` plays it.</summary>
public class JobTests
{
	/// <summary>
	/// Id of the first coin pack; the pack's coin count is saved under this id followed by "Coins",
	/// which Job01 reads and Job09 expects among the pending purchases.
	/// </summary>
	const string Pack1 = "com.telbetor.eyescube.pointsset1";

	[Fact]
	public void Job01_StartBootsIntoTheMainMenu()
	{
		GameHost game = Game();
		Assert.True(game.Until(() => Is(GameState.InMainMenu)));
		// Takes the colour index of side 0 while the right menu is active and of side 1 otherwise,
		// and requires it to be above 1.
		int menuSide = GameManager.rightMenuActive ? 0 : 1;
		Assert.True(game.GameManager.colIndexes[menuSide] > 1);
		Assert.Equal("Character 5", PlayerPrefs.GetString("VisualName5"));
		Assert.Equal(SceneBuilder.CharacterPrices[5], PlayerPrefs.GetInt("VisualPrice5"));
		// The pack's coin count is absent at boot and is 200 after 3.1 s, so the product data
		// arrive only after a delay.
		Assert.False(PlayerPrefs.HasKey(Pack1 + "Coins"));
		game.Wait(3.1f);
		Assert.Equal(200, PlayerPrefs.GetInt(Pack1 + "Coins"));
		Assert.True(HZBannerAd.isShowing);
		Assert.True(SocialBinding.signedIn);
		Assert.Equal("BEST", LocalizationManager.Instance.LanguageDictionary()["BEST"]);
		Assert.Equal(0, Engine.ExceptionCount);
	}

	[Fact]
	public void Job02_PlayARoundToGameOverAndAgain()
	{
		GameHost game = Played();
		// The round must score at least 3, and that score must be saved as best, reported to the
		// leaderboard and shown on both game-over texts.
		game.Round(points: 3);
		int score = GameManager.score;
		Assert.True(score >= 3);
		Assert.Equal(score, PlayerPrefs.GetInt("BestScore"));
		Assert.Equal(score, SocialBinding.scores[SocialBinding.gpgsLeaderboardId]);
		Assert.Equal("BEST: " + score, game.GameOverLayout.gameOverBestNumber.text);
		Assert.Equal(score.ToString(), game.GameOverLayout.gameOverScoreNumber.text);
		game.Tap("Again");
		Assert.True(game.Until(() => Is(GameState.InGame)));
		Assert.Equal(0, GameManager.score);
		Assert.Equal(0, Engine.ExceptionCount);
	}

	[Fact]
	public void Job03_TheFirstRoundRunsTheTutorial()
	{
		GameHost game = Game();
		TutorialController tutorial = game.TutorialController;
		Assert.True(game.Until(() => Is(GameState.InMainMenu)));
		game.Play();
		Assert.True(game.GameLayout.isTutorial);
		var prompts = new System.Collections.Generic.HashSet<string>();
		bool boostPrompt = false;
		Assert.True(game.Until(() =>
		{
			// The player does what the prompt says: holds on "Tap and Hold", lets go on "Release"; from the
			// boost phase on, obstacles come as in play and the player dodges them.
			int phase = game.GameLayout.tutorialPhaseCount * game.GameLayout.tutorialPhaseObstacleCount;
			// With, say, 2 phases of 3 obstacles, phase is 6: the finger moves to the left half
			// from the 8th spawned obstacle on, and the player dodges from the 13th.
			if (game.GameLayout.spawnedObstCounter > 2 * phase)
				game.Dodge();
			else if (tutorial.isTutorialPaused)
			{
				prompts.Add(tutorial.tutorialLabels[0].text);
				bool left = game.GameLayout.spawnedObstCounter >= 2 + phase;
				Vector2 finger = new Vector2(Screen.width * (left ? 0.25f : 0.75f), Screen.height / 2f);
				// An empty touch array lifts every finger, which is how the test answers a
				// "Release" prompt.
				Input.SetTouches(tutorial.holdTapMode ? new[] { new Touch { position = finger } } : new Touch[0]);
			}
			// The boost prompt shows only for a while, so it is latched over every polled frame
			// rather than checked at the end.
			boostPrompt |= tutorial.isEnergyBarActive;
			return !game.GameLayout.isTutorial;
		}, 120f));
		Assert.Contains("TAP AND HOLD", prompts);
		Assert.Contains("RELEASE", prompts);
		Assert.True(boostPrompt);
		Assert.Equal("KEEP EYES TOGETHER TO BOOST", tutorial.energyBarTextMesh.text);
		Assert.Equal("LET'S GO!", tutorial.letsGoTextMesh.text);
		// The flag is saved only when the tutorial runs to its end; a death leaves it at 0, as
		// RuleTests checks.
		Assert.Equal(1, PlayerPrefs.GetInt("DidPlayTutorialFirstTime"));
		Assert.True(Is(GameState.InGame));
		Assert.Equal(0, Engine.ExceptionCount);
	}

	[Fact]
	public void Job04_CoinsCollectedInPlayAreSavedAtGameOver()
	{
		GameHost game = Played("Coins", 7);
		game.Play();
		Assert.True(game.Until(() => GameManager.coins > 0, 90f, dodge: true));
		Assert.True(game.Until(() => game.HUDController.coinsNumber.text == GameManager.coins.ToString(), 1f));
		// Lifting every finger lets the round end; the saved total must be the starting 7 plus the
		// round's coins, e.g. 7 + 3 = 10.
		Input.SetTouches();
		Assert.True(game.Until(() => Is(GameState.InGameOver), 60f));
		Assert.Equal(7 + GameManager.coins, PlayerPrefs.GetInt("Coins"));
	}

	[Fact]
	public void Job05_EyesKeptTogetherFillTheBarIntoEnergyMode()
	{
		GameHost game = Played();
		game.Play();
		float speed = GameManager.obstacleSpeed;
		// The OR accepts a run in which the bar has already tipped into energy mode.
		Assert.True(game.Until(() => game.GameLayout.energyFill > 0.2f, 10f, dodge: true) || GameManager.energyFullMode);
		Assert.Equal(game.GameLayout.energyFill, game.EnergyBar.fill.localScale.x, 3);
		// A forced full bar turns energy mode on at the next frame, and the frame after adds
		// motion blur and raises the obstacle speed by at least the boost.
		game.GameLayout.energyFill = 1f;
		game.Frame();
		Assert.True(GameManager.energyFullMode);
		game.Frame();
		Assert.True(game.GameManager.motionBlur.enabled);
		Assert.True(GameManager.obstacleSpeed >= speed + GameManager.energyFullModeSpeedBoost);
		Assert.Equal(-1, game.Players[0]._eye.GetComponentInChildren<EyeController>().eyeMaskAnimators[0].GetInteger("EyeIsOpen"));
		// In energy mode an obstacle that reaches an eye bursts instead of pushing it.
		Assert.True(game.Until(() => Engine.AllObjects.SelectMany(o => o.GetComponents<ObstacleController>()).Any(o => o.isDead), 3f));
		Assert.True(game.Until(() => GameManager.energyModeIsCoolingDown, 4f));
		Assert.False(GameManager.energyFullMode);
		Assert.Equal(0, Engine.ExceptionCount);
	}

	[Fact]
	public void Job06_MarksLieAcrossTheTrackAndColoursChange()
	{
		GameHost game = Played("BestScore", 7);
		game.Play();
		// Starting from a best of 7 puts a best mark on the track; score marks show multiples of
		// five from 10 up, e.g. 10, 15, 20.
		Assert.True(game.Until(() => GameManager.score >= 10, 60f, dodge: true));
		int mark = int.Parse(game.GameLayout.scoreMark1.GetComponent<TextMesh>().text);
		Assert.True(mark >= 10 && mark % 5 == 0);
		Assert.NotEqual(40f, game.GameLayout.bestScoreMark1.localPosition.z, 1);
		// Cloned so the indexes seen at score 10 survive later changes to the array.
		int[] colours = (int[])game.GameManager.colIndexes.Clone();
		Assert.True(game.Until(() => GameManager.score >= 20, 60f, dodge: true));
		game.Wait(0.1f);
		Assert.NotEqual(colours[1], game.GameManager.colIndexes[1]);
		// The eyes' materials follow the sides as the colours change gradually.
		Material[] m = game.GameManager.meshMaterials;
		Assert.True(game.Until(() => m[1].color == game.GameManager.gameColors[game.GameManager.colIndexes[1]], 10f, dodge: true));
		// Materials 1, 3 and 4 share the right side's colour, material 3 through its "_FillColor"
		// property.
		Assert.True(m[4].color == m[1].color && m[3].GetColor("_FillColor") == m[1].color);
	}

	[Fact]
	public void Job07_ANewBestGivesFreeCoins()
	{
		GameHost game = Played("Coins", 10);
		game.Round(points: 1);
		GameOverLayout over = game.GameOverLayout;
		// The gift is tapped only once its button exists and the first gift has risen above y =
		// -1.
		Assert.True(game.Until(() => game.Button("GiftCoins") != null && over.gifts[0].transform.localPosition.y > -1, 3f));
		game.Tap("GiftCoins");
		Assert.True(over.gifts[5].gameObject.activeSelf);
		int saved = PlayerPrefs.GetInt("Coins");
		Assert.True(saved > 10 + GameManager.coins);
		// The gift is what was saved beyond the starting 10 and the round's coins: 45 saved with 5
		// round coins reads "30 COINS!".
		Assert.Equal((saved - 10 - GameManager.coins) + " COINS!", over.giftCoinsText.text);
		Assert.Equal(saved.ToString(), over.coinController.coinsText.text);
	}

	[Fact]
	public void Job08_CharacterStoreUnlocksAndSelectsForTheNextRound()
	{
		GameHost game = Played("Coins", 1000);
		Assert.True(game.Until(() => Is(GameState.InMainMenu)));
		game.Tap("CharacterStore");
		Assert.True(game.Until(() => Is(GameState.InCharacterStore)));
		int coins = PlayerPrefs.GetInt("Coins");
		game.Tap("Character3");
		// Buying deducts the price once, marks the character unlocked and selects it; both players
		// wear it in the next round.
		Assert.Equal(coins - SceneBuilder.CharacterPrices[3], PlayerPrefs.GetInt("Coins"));
		Assert.Equal(1, PlayerPrefs.GetInt("VisualUnlocked3"));
		Assert.Equal(3, PlayerPrefs.GetInt("SelectedPlayerVisual"));
		game.Tap("Back");
		game.Round();
		Assert.Equal("EyeVisual 3", game.Players[0]._eye.name);
		Assert.Equal("EyeVisual 3", game.Players[1]._eye.name);
	}

	[Fact]
	public void Job09_CoinStorePurchasesCompleteOnlyWhenPaid()
	{
		GameHost game = Played("Coins", 5);
		game.Wait(3.1f);
		game.Tap("CoinStore");
		Assert.True(game.Until(() => Is(GameState.InCoinStore)));
		Assert.Equal("200", game.CoinStoreLayout.coinsTexts[0].text);
		// Before payment, neither the pack nor Restore changes the coins, and the pack stays
		// pending.
		game.Tap("Pack1");
		game.Tap("Restore");
		Assert.Equal(5, PlayerPrefs.GetInt("Coins"));
		Assert.Contains(Pack1, InAppManager.pending);
		InAppManager.paidForTests = true;
		game.Tap("Pack1");
		// Once paid, the pack adds its 200 coins to the starting 5.
		Assert.Equal(205, PlayerPrefs.GetInt("Coins"));
		game.Tap("RemoveAds");
		game.Frame();
		Assert.Equal(1, PlayerPrefs.GetInt("AdsRemoved"));
		Assert.False(HZBannerAd.isShowing);
	}

	[Fact]
	public void Job10_BackFollowsTheStateStackAndHomeReturns()
	{
		GameHost game = Played();
		game.Round();
		game.Tap("CoinStore");
		Assert.True(game.Until(() => Is(GameState.InCoinStore)));
		// Back returns to the state the coin store was opened from, here game over, while Home
		// leads to the main menu.
		game.Tap("Back");
		Assert.True(game.Until(() => Is(GameState.InGameOver)));
		game.Tap("Home");
		Assert.True(game.Until(() => Is(GameState.InMainMenu)));
		game.Tap("CharacterStore");
		Assert.True(game.Until(() => Is(GameState.InCharacterStore)));
		game.Tap("Back");
		Assert.True(game.Until(() => Is(GameState.InMainMenu)));
	}

	[Fact]
	public void Job11_SoundButtonSwitchesTheSavedSetting()
	{
		GameHost game = Game();
		Assert.True(game.Until(() => Is(GameState.InMainMenu)));
		game.Tap("Sound");
		// Switching sound off takes effect only after a short delay, hence the wait; switching it
		// back on is checked at once.
		game.Wait(0.2f);
		Assert.Equal(0, PlayerPrefs.GetInt("SoundEnabled"));
		Assert.Equal(0f, AudioListener.volume);
		ButtonController sound = game.Button("Sound");
		PlayerPrefBoolSpriteTracker tracker = sound.GetComponentInChildren<PlayerPrefBoolSpriteTracker>();
		Assert.False(tracker.onSpirte.activeSelf);
		Assert.True(tracker.offSpirte.activeSelf);
		game.Tap("Sound");
		Assert.Equal(1, PlayerPrefs.GetInt("SoundEnabled"));
		Assert.Equal(1f, AudioListener.volume);
		Assert.True(tracker.onSpirte.activeSelf);
	}

	[Fact]
	public void Job12_ShareSendsAScreenshotAndTheScoreAndRewards()
	{
		GameHost game = Played();
		game.Round(points: 2);
		int coins = PlayerPrefs.GetInt("Coins");
		game.Tap("Share");
		game.Wait(0.1f);
		byte[] jpeg = File.ReadAllBytes(Path.Combine(Application.persistentDataPath, "tmpscr.jpg"));
		// 0xFF 0xD8 is the JPEG start-of-image marker, so the screenshot file is a real JPEG.
		Assert.Equal(new byte[] { 0xFF, 0xD8 }, jpeg.Take(2));
		Assert.Equal(Path.Combine(Application.persistentDataPath, "tmpscr.jpg"), FacebookManager.lastImagePath);
		Assert.Contains("scored " + GameManager.score + " points", FacebookManager.lastText);
		// Sharing rewards 20 coins and shows gift 5, the coin gift.
		Assert.Equal(coins + 20, PlayerPrefs.GetInt("Coins"));
		Assert.True(game.GameOverLayout.gifts[5].gameObject.activeSelf);
	}

	[Fact]
	public void Job13_LeaderboardShowsTheReportedBest()
	{
		GameHost game = Played("BestScore", 40);
		game.Round();
		game.Tap("Leaderboard");
		// The board is shown once and holds the saved best of 40.
		Assert.Equal(1, SocialBinding.shownCount);
		Assert.Equal(40, SocialBinding.scores[SocialBinding.gpgsLeaderboardId]);
	}

	[Fact]
	public void Job14_LinksOpenAfterTheDelay()
	{
		GameHost game = Game("FBApplicationPresent", 1);
		Assert.True(game.Until(() => Is(GameState.InMainMenu)));
		game.Tap("OpenFB");
		// No URL opens at the tap itself, only after delayForOpenUrl; the second link adds a
		// second URL.
		Assert.Empty(Application.openedUrls);
		game.Wait(game.GameManager.delayForOpenUrl);
		Assert.Equal("fb://profile/000000000000000", Application.openedUrls.Single());
		game.Tap("OpenUrl");
		game.Wait(game.GameManager.delayForOpenUrl);
		Assert.Equal(2, Application.openedUrls.Count);
	}

	[Fact]
	public void Job15_EveryFourthGameOverShowsTheFetchedInterstitial()
	{
		GameHost game = Played();
		// From counter 2 the first game over only fetches an interstitial and the next one shows
		// it, with the banner still up.
		GameManager.s_gameOverCounter = 2;
		game.Round();
		Assert.Equal(1, HZInterstitialAd.fetchCount);
		Assert.Equal(0, HZInterstitialAd.shownCount);
		game.Round(button: "Again");
		Assert.Equal(1, HZInterstitialAd.shownCount);
		Assert.True(HZBannerAd.isShowing);
		// With ads removed the rewarded video is still fetched on its slot of the cycle.
		PlayerPrefs.SetInt("AdsRemoved", 1);
		GameManager.s_gameOverCounter = 1;
		game.Round(button: "Again");
		Assert.True(HZIncentivizedAd.IsAvailable());
	}

	[Fact]
	public void Job16_AnUnknownRegionFallsBackToEnglish()
	{
		GameHost game = Game("RegionName", "xx");
		// An unknown region is replaced by "en", which keeps the localized font.
		Assert.Equal("en", PlayerPrefs.GetString("RegionName"));
		Assert.False(LocalizationManager.Instance.UseDefaultFont);
		game.Wait(0.2f);
		Assert.Equal("LET'S GO!", game.TutorialController.letsGoTextMesh.text);
		// The scene loaded again in the same run: its new HUD is localized and coloured too.
		game = GameHost.Start(Application.persistentDataPath, Fresh.Log);
		game.Wait(0.2f);
		Assert.Equal("COINS", game.HUDController.textsToLocalize[0].text);
		Assert.Equal(0, Engine.ExceptionCount);
	}

	[Fact]
	public void Job17_EveryComponentRunsThroughASessionWithoutException()
	{
		GameHost game = Played("Coins", 2000);
		foreach (string line in File.ReadAllLines("session.txt"))
			game.Execute(line);
		// Each concrete MonoBehaviour subclass of the game's assembly must have at least one
		// instance among Engine.AllObjects after the session.
		var classes = typeof(GameManager).Assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(MonoBehaviour)) && !t.IsAbstract);
		var present = Engine.AllObjects.SelectMany(o => o.GetComponents<MonoBehaviour>()).Select(c => c.GetType()).ToHashSet();
		Assert.DoesNotContain(classes, t => !present.Contains(t));
		Assert.Equal(0, Engine.ExceptionCount);
		SetMenuColorOnTextMesh title = Engine.AllObjects.Select(o => o.GetComponent<SetMenuColorOnTextMesh>()).First(c => c != null);
		Assert.True(title.GetComponent<TextMesh>().color == title.menuTextsMaterial.color);
	}
}
