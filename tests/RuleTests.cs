/*
 * Focused checks on single game rules: each test boots a scene through Game or Played, then calls
 * game methods directly or sets static fields of GameManager and the ad classes, and asserts the
 * resulting state, saved PlayerPrefs and texts. Gift is the helper for the game-over gift: it
 * hides every gift, lets the layout choose one, waits out the gift delay and returns the index
 * shown. Several tests set counters and saved values step by step and rely on what earlier steps
 * left, so the order of steps inside a test matters.
 */
using System;
using System.IO;
using System.Linq;
using Heyzap;
using UnityEngine;
using Xunit;
using static Fresh;

/// <summary>The rules the jobs rest on, each group through the game's own code in a loaded scene.</summary>
public class RuleTests
{
	[Fact]
	public void BackPopsTheStateStackAndAStartedRoundClearsIt()
	{
		GameManager gm = Game().GameManager;
		// Each ButtonsAppear state entered is stacked; Back from the coin store plays
		// MenuButtonsDisappear and then returns to the game-over state beneath it.
		GameManager.ChangeState(GameState.GameOverButtonsAppear);
		GameManager.ChangeState(GameState.CoinStoreButtonsAppear);
		gm.OnClickBack();
		Assert.Equal(GameState.MenuButtonsDisappear, GameManager.gameState);
		Assert.Equal(GameState.GameOverButtonsAppear, MenuController.stateAfterDisappearing);
		// With the stack empty, Back falls to the main menu.
		gm.OnClickBack();
		Assert.Equal(GameState.MainManuButtonsAppear, MenuController.stateAfterDisappearing);
		GameManager.ChangeState(GameState.CharacterStoreButtonsAppear);
		// Entering PreGameBordersResize clears the stack, so Back no longer leads to the character
		// store opened before it.
		GameManager.ChangeState(GameState.PreGameBordersResize);
		gm.OnClickBack();
		Assert.Equal(GameState.MainManuButtonsAppear, MenuController.stateAfterDisappearing);
	}

	/// <summary>Which gift the game-over menu shows, after its delay; -1 for none.</summary>
	static int Gift(GameHost game)
	{
		GameOverLayout over = game.GameOverLayout;
		// Every gift is hidden first, so the only one found active afterwards is the one this call
		// chose.
		foreach (GiftButtonController g in over.gifts)
			g.gameObject.SetActive(false);
		bool shows = over.ShowGiftButton();
		game.Wait(over.giftDelay + 0.1f);
		int shown = Array.FindIndex(over.gifts, g => g.gameObject.activeSelf);
		// The bool from ShowGiftButton must agree with whether any gift became visible.
		Assert.Equal(shows, shown >= 0);
		return shown;
	}

	[Fact]
	public void GameOverShowsOneGiftByItsRules()
	{
		GameHost game = Played("Coins", 40);
		GameManager.best = 5;
		GameManager.score = 6;
		// Score 6 over a best of 5 is a new best and gives gift 0.
		Assert.Equal(0, Gift(game));
		GameManager.score = 5;
		// Without a new best the game-over counter decides: 1 gives none, 2 gives the random gift
		// 1 and marks it given, 6 gives none.
		GameManager.s_gameOverCounter = 1;
		Assert.Equal(-1, Gift(game));
		GameManager.s_gameOverCounter = 2;
		Assert.Equal(1, Gift(game));
		Assert.Equal(1, PlayerPrefs.GetInt("DidGiveRandomGiftFirstTime"));
		GameManager.s_gameOverCounter = 6;
		Assert.Equal(-1, Gift(game));
		GameManager.s_gameOverCounter = 7;
		// At counter 7 nothing shows until a rewarded video has been fetched; then gift 3 shows.
		Assert.Equal(-1, Gift(game));
		HZIncentivizedAd.Fetch();
		Assert.Equal(3, Gift(game));
		PlayerPrefs.SetInt("Coins", SceneBuilder.CharacterPrices[4]);
		GameManager.s_gameOverCounter = 9;
		// With exactly character 4's price in coins and counter 9, gift 2 offers an eye whose
		// index lies in 1..4.
		Assert.Equal(2, Gift(game));
		int eye = game.GameOverLayout.gifts[2].GetComponent<GiftEyeController>().eyeIndex;
		Assert.InRange(eye, 1, 4);
	}

	[Fact]
	public void BuyingTheOfferedEyeShowsTheCoinsLeftInTheBox()
	{
		GameHost game = Played();
		game.Round();
		// Seven coins over character 4's price make the eye offer affordable.
		PlayerPrefs.SetInt("Coins", SceneBuilder.CharacterPrices[4] + 7);
		GameManager.s_gameOverCounter = 9;
		Assert.Equal(2, Gift(game));
		Assert.True(game.Until(() => game.GameOverLayout.gifts[2].transform.localPosition.y > -1, 3f));
		game.Tap("GiftEye");
		game.Wait(1f);
		// A second after the gift is tapped, gifts[6] holds the eye on offer; buying it selects
		// that eye and the coin box must show the lowered saved total.
		int eye = game.GameOverLayout.gifts[6].GetComponent<GiftEyeController>().eyeIndex;
		Assert.True(game.Tap("BuyThisEye"));
		Assert.Equal(eye, PlayerPrefs.GetInt("SelectedPlayerVisual"));
		Assert.Equal(PlayerPrefs.GetInt("Coins").ToString(), game.GameOverLayout.coinController.coinsText.text);
		Assert.NotEqual(SceneBuilder.CharacterPrices[4] + 7, PlayerPrefs.GetInt("Coins"));
	}

	[Fact]
	public void GameColoursKeepTheSidesApart()
	{
		GameHost game = Game();
		game.Wait(0.1f);
		GameManager gm = game.GameManager;
		// Redraws the right side's colour 300 times; each time the left index stays, the right one
		// changes, and the two stay at least 2 apart.
		for (int i = 0; i < 300; i++)
		{
			int left = gm.colIndexes[0], right = gm.colIndexes[1];
			gm.CalculateGameColors(GameSide.Right);
			int[] c = gm.colIndexes;
			Assert.Equal(left, c[0]);
			Assert.NotEqual(right, c[1]);
			Assert.True(Math.Abs(c[0] - c[1]) >= 2);
			// Left 3 with right 5, or left 10 with right 7, is refused even though those are 2 and
			// 3 apart.
			Assert.DoesNotContain((c[0], c[1]), new[] { (3, 5), (5, 3), (10, 7), (7, 10) });
			Assert.True(gm.gameColors[c[1]] == gm.meshMaterials[1].color);
			Assert.True(gm.meshMaterials[1].color == gm.meshMaterials[4].color);
			Assert.True(gm.meshMaterials[1].color == gm.meshMaterials[3].GetColor("_FillColor"));
		}
	}

	[Fact]
	public void AnOfferedSpringEyeTakesBackOnlyItsOwnJoint()
	{
		GameHost game = Played();
		game.Round();
		GiftEyeController offer = game.GameOverLayout.gifts[6].GetComponent<GiftEyeController>();
		// Offering eye 8 and then eye 5, showing and hiding the offer each time, must leave
		// PlayerEyeJoint 0 under the first child of EyeVisual 8 only.
		foreach (int eye in new[] { 8, 5 })
		{
			offer.eyeIndex = eye;
			offer.gameObject.SetActive(true);
			offer.gameObject.SetActive(false);
		}
		Assert.All(offer.visualPool.transforms, v => Assert.Equal(v.name == "EyeVisual 8", v.GetChild(0).FindChild("PlayerEyeJoint 0") != null));
	}

	[Fact]
	public void StoreProductsAreParsedAndShortEntriesSkipped()
	{
		GameManager gm = Game().GameManager;
		// Entries split at ';' into id, coins, price and symbol at '@': "a" saves 200, 1.99 and
		// "$"; "b" with an empty price saves 0; "short" and the empty entry are skipped; "x1000"
		// reads as 1000.
		gm.RequestProductsCallback("a@200 Coins@1.99@$;b@600@@;short@5@1;;c@x1000@4.99@EUR", InAppCallBackResult.Success);
		Assert.Equal(200, PlayerPrefs.GetInt("aCoins"));
		Assert.Equal(1.99f, PlayerPrefs.GetFloat("aPrice"));
		Assert.Equal("$", PlayerPrefs.GetString("aSymbol"));
		Assert.Equal(600, PlayerPrefs.GetInt("bCoins"));
		Assert.Equal(0f, PlayerPrefs.GetFloat("bPrice", -1));
		Assert.False(PlayerPrefs.HasKey("shortCoins"));
		Assert.Equal(1000, PlayerPrefs.GetInt("cCoins"));
		gm.RequestProductsCallback("d@1@1@$", InAppCallBackResult.FailedToPurchase);
		// A failed result saves nothing.
		Assert.False(PlayerPrefs.HasKey("dCoins"));
	}

	[Fact]
	public void GiftedCoinsAreSavedAndShown()
	{
		GameHost game = Played("Coins", 3);
		GameOverLayout over = game.GameOverLayout;
		over.GiftSomeCoins(25);
		// 3 saved coins plus a gift of 25 make 28, and the text reads "25 COINS!".
		Assert.Equal(28, PlayerPrefs.GetInt("Coins"));
		Assert.Equal("25 COINS!", over.giftCoinsText.text);
		Assert.True(over.gifts[5].gameObject.activeSelf);
		Assert.True(over.didGiveGift);
		// An amount of 0 gives one of possibleCoinGifts instead, found as the rise over 28.
		over.GiftSomeCoins(0);
		int given = PlayerPrefs.GetInt("Coins") - 28;
		Assert.Contains(given, over.possibleCoinGifts);
		Assert.Equal(PlayerPrefs.GetInt("Coins").ToString(), over.coinController.coinsText.text);
	}

	[Fact]
	public void ACharacterCostsItsPriceOnceAndTooFewCoinsChangeNothing()
	{
		// One coin short of character 3's price: the unlock fails and nothing changes.
		GameHost game = Played("Coins", SceneBuilder.CharacterPrices[3] - 1);
		CharacterStoreLayout store = game.CharacterStoreLayout;
		int coins = PlayerPrefs.GetInt("Coins");
		store.UnlockCharacter(3, true);
		Assert.Equal(coins, PlayerPrefs.GetInt("Coins"));
		Assert.Equal(0, PlayerPrefs.GetInt("VisualUnlocked3"));
		Assert.Equal(0, PlayerPrefs.GetInt("SelectedPlayerVisual"));
		// Unlocking 1 without selecting charges its price and keeps selection 0; unlocking it
		// again with selection charges nothing more and selects it.
		store.UnlockCharacter(1, false);
		Assert.Equal(coins - SceneBuilder.CharacterPrices[1], PlayerPrefs.GetInt("Coins"));
		Assert.Equal(0, PlayerPrefs.GetInt("SelectedPlayerVisual"));
		store.UnlockCharacter(1, true);
		Assert.Equal(coins - SceneBuilder.CharacterPrices[1], PlayerPrefs.GetInt("Coins"));
		Assert.Equal(1, PlayerPrefs.GetInt("SelectedPlayerVisual"));
		store.UnlockCharacter(0, true);
		Assert.Equal(0, PlayerPrefs.GetInt("SelectedPlayerVisual"));
	}

	[Fact]
	public void ObstaclesSpawnOnTheirSideAndTheBestMarkBesideASmallOne()
	{
		GameHost game = Played("BestScore", 6);
		game.Play();
		GameLayout layout = game.GameLayout;
		Assert.True(game.Until(() =>
		{
			foreach (ObstacleController o in Engine.AllObjects.SelectMany(g => g.GetComponents<ObstacleController>()))
				if (o.gameObject.activeInHierarchy && o.transform.parent == layout.obstacleParent.transform)
					Assert.Equal(o.GetComponent<MovableObjectController>().myPool == layout.obstaclesPoolRight, o.transform.position.x > 0);
			foreach (CoinController c in Engine.AllObjects.SelectMany(g => g.GetComponents<CoinController>()))
				if (c.gameObject.activeInHierarchy && c.currentCharacter != null)
					Assert.Equal(c.currentCharacter.position.x > 0, c.transform.position.x > 0);
			return layout.bestScoreMark1.localPosition.z != 40f;
		}, 60f, dodge: true));
		ObstacleController marked = Engine.AllObjects.SelectMany(g => g.GetComponents<ObstacleController>())
			.Where(o => o.gameObject.activeInHierarchy && o.GetComponent<MovableObjectController>().myPool == layout.obstaclesPoolLeft).OrderBy(o => o.transform.position.z).First();
		Assert.NotEqual(ObstacleSize.Big, marked.size);
		// The mark lies half a spawn interval before it: with playerSize 1 and spawnInEvery 4 that
		// is 2 units in z, checked to two decimals.
		Assert.Equal(marked.transform.position.z - GameManager.playerSize * layout.spawnInEvery / 2, layout.bestScoreMark1.position.z, 2);
	}

	[Fact]
	public void TheBarFillsOnlyAfterTheDelayAndAMovedEyeDrainsIt()
	{
		GameHost game = Played();
		game.Play();
		GameLayout layout = game.GameLayout;
		// For the first 1.5 s of play the bar stays empty; later, dodging fills it past 0.2.
		game.Wait(1.5f);
		Assert.Equal(0f, layout.energyFill);
		Assert.True(game.Until(() => layout.energyFill > 0.2f, 20f, dodge: true));
		float fill = layout.energyFill;
		// Holding the left half for 0.3 s must lower the fill.
		game.Hold("left", 0.3f);
		Assert.True(layout.energyFill < fill);
		game.Frame();
		layout.energyFill = 1f;
		game.Frame();
		Assert.True(GameManager.energyFullMode);
		// Energy mode ends after energyFullModeTime and a cool-down follows, which must end within
		// energyFullModeCoolDownTime plus 3 s.
		game.Wait(layout.energyFullModeTime + 0.1f);
		Assert.False(GameManager.energyFullMode);
		Assert.True(GameManager.energyModeIsCoolingDown);
		Assert.True(game.Until(() => !GameManager.energyModeIsCoolingDown, layout.energyFullModeCoolDownTime + 3f, dodge: true));
	}

	[Fact]
	public void TutorialPhasesRunInOrderAndADeathEndsTheTutorial()
	{
		GameHost game = Game();
		TutorialController tutorial = game.TutorialController;
		game.Wait(0.1f);
		// Phases are started by hand: after two the tutorial is still up, the third shows the
		// energy bar and the fourth swaps it for the "LET'S GO!" text.
		tutorial.StartNewPhase();
		tutorial.StartNewPhase();
		Assert.True(tutorial.gameObject.activeSelf);
		tutorial.StartNewPhase();
		Assert.True(tutorial.isEnergyBarActive);
		tutorial.StartNewPhase();
		Assert.False(tutorial.isEnergyBarActive);
		Assert.True(tutorial.isLetsGoActive);
		// That text stays for preTextTimer plus letsGoTextTimer, and the tutorial object hides
		// within another second.
		game.Wait(tutorial.preTextTimer + tutorial.letsGoTextTimer + 0.1f);
		Assert.False(tutorial.isLetsGoActive);
		game.Wait(1f);
		Assert.False(tutorial.gameObject.activeSelf);

		game.Play();
		Assert.True(game.GameLayout.isTutorial);
		// Ending player 1's game during the tutorial stops it at the next frame without saving
		// DidPlayTutorialFirstTime.
		game.Players[1].SendMessage("EndGame");
		game.Frame();
		Assert.False(game.GameLayout.isTutorial);
		Assert.False(tutorial.playingTutorial);
		Assert.Equal(0, PlayerPrefs.GetInt("DidPlayTutorialFirstTime"));
	}

	[Fact]
	public void ARegionWithATableKeepsItsLanguage()
	{
		string dir = Path.Combine(AppContext.BaseDirectory, "Resources", "Languages");
		// A temporary zz table is written where Resources.Load looks for Languages/zz; the finally
		// block deletes it so other tests see no such region.
		File.WriteAllText(Path.Combine(dir, "zz.json"), "{\"best\": \"be\\\\st\", \"OMG! Share\": \"OMG! Keep Case\"}");
		try
		{
			GameHost game = Game("RegionName", "zz");
			var table = LocalizationManager.Instance.LanguageDictionary();
			Assert.Equal("zz", PlayerPrefs.GetString("RegionName"));
			Assert.True(LocalizationManager.Instance.UseDefaultFont);
			Assert.Equal("BEST", table["BEST"]);
			// "OMG! Share" is found under "OMG! SHARE", its value keeping its case.
			Assert.Equal("OMG! Keep Case", table["OMG! SHARE"]);
			// GetBuiltinResource keeps one Font per name, so Assert.Same can compare the HUD
			// material and the label font with this one.
			Font arial = (Font)Resources.GetBuiltinResource(typeof(Font), "Arial.ttf");
			Assert.Same(arial.material, game.HUDController.textsToLocalize[0].GetComponent<MeshRenderer>().sharedMaterial);
			Assert.Same(arial, game.TutorialController.tutorialLabels[0].font);
		}
		finally
		{
			File.Delete(Path.Combine(dir, "zz.json"));
		}
	}

	[Fact]
	public void SoundGoesOffAfterItsDelayAndComesBackAtOnce()
	{
		GameHost game = Game("SoundEnabled", 0);
		Assert.Equal(0f, AudioListener.volume);
		// Without a button the toggle changes nothing; with one, sound comes on at once at volume
		// 1 and the button's sound plays.
		game.GameManager.ToggleMuteStatus(null);
		Assert.Equal(0, PlayerPrefs.GetInt("SoundEnabled"));
		ButtonController button = game.Buttons.First(b => b.name == "Sound");
		game.GameManager.ToggleMuteStatus(button);
		Assert.Equal(1, PlayerPrefs.GetInt("SoundEnabled"));
		Assert.Equal(1f, AudioListener.volume);
		Assert.True(button.GetComponent<AudioSource>().isPlaying);
		// Switching off is delayed: the saved value is still 1 right after, and 0 with volume 0
		// after 0.15 s.
		game.GameManager.ToggleMuteStatus(button);
		Assert.Equal(1, PlayerPrefs.GetInt("SoundEnabled"));
		game.Wait(0.15f);
		Assert.Equal(0, PlayerPrefs.GetInt("SoundEnabled"));
		Assert.Equal(0f, AudioListener.volume);
	}

	[Fact]
	public void ATapBesideTheButtonsPressesNothing()
	{
		GameHost game = Game();
		Assert.True(game.Until(() => Is(GameState.InMainMenu)));
		Vector2 corner = new Vector2(5, 5);
		// A touch that begins and ends at (5, 5), near a screen corner, must press nothing: no
		// button sound, no state change and no URL.
		Input.SetTouches(new Touch { position = corner, phase = TouchPhase.Began });
		game.Frame();
		Input.SetTouches(new Touch { position = corner, phase = TouchPhase.Ended });
		game.Frame();
		game.Wait(1f);
		Assert.DoesNotContain(game.Buttons, b => b.GetComponent<AudioSource>().isPlaying);
		Assert.Equal(GameState.InMainMenu, GameManager.gameState);
		Assert.Empty(Application.openedUrls);
	}
}
