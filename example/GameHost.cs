using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// Drives the game: builds and loads the scene, plays frames of 1/60 s, puts fingers on the screen
/// and reads the state back. The example program and the tests both use it.
/// </summary>
public class GameHost : SceneBuilder
{
	public const string Usage = "commands: tap NAME | hold left|right|both SECONDS | wait SECONDS | show | quit";

	public TextWriter Output;
	GameState lastState;

	public static GameHost Start(string dataFolder = null, TextWriter output = null)
	{
		if (dataFolder != null)
			Application.persistentDataPath = dataFolder;
		Engine.Reset();
		Screen.width = 1080;
		Screen.height = 1920;
		LayerMask.SetLayerName(ObstacleLayer, "Obstacle");
		LayerMask.SetLayerName(BorderLayer, "Border");
		LayerMask.SetLayerName(MenuLayer, "Menu");
		GameHost host = new GameHost { Output = output ?? Console.Out };
		Engine.Log = host.Log;
		host.Build();
		Engine.Load();
		host.lastState = GameManager.gameState;
		host.Log("state: " + host.lastState);
		return host;
	}

	public void Log(string line) => Output.WriteLine(string.Format(CultureInfo.InvariantCulture, "[{0:0.00}s] {1}", Time.time, line));

	/// <summary>One frame; prints the game state when it changed.</summary>
	public void Frame()
	{
		Engine.Frame();
		if (GameManager.gameState != lastState)
		{
			lastState = GameManager.gameState;
			Log("state: " + lastState);
		}
	}

	static int Frames(float seconds) => Math.Max(1, (int)Math.Round(seconds / Engine.FrameTime));

	public void Wait(float seconds)
	{
		Input.SetTouches();
		for (int i = Frames(seconds); i > 0; i--)
			Frame();
	}

	/// <summary>The shown button of that name: active, and the highest one when several share it.</summary>
	public ButtonController Button(string name) =>
		Buttons.Where(b => b != null && b.name == name && b.gameObject.activeInHierarchy).OrderByDescending(b => b.transform.position.y).FirstOrDefault();

	/// <summary>A finger down over the button's box for a frame, lifted the next, then a frame with no touch.</summary>
	public bool Tap(string name)
	{
		ButtonController b = Button(name);
		if (b == null)
		{
			Log("no button shown: " + name);
			return false;
		}
		Vector3 p = Camera.main.WorldToScreenPoint(b.GetComponent<Collider>().bounds.center);
		Input.SetTouches(new Touch { position = p, phase = TouchPhase.Began });
		Frame();
		Input.SetTouches(new Touch { position = p, phase = TouchPhase.Ended });
		Frame();
		Wait(Engine.FrameTime);
		return true;
	}

	/// <summary>Fingers on the left and/or right quarter of the screen for that much game time.</summary>
	public void Hold(string side, float seconds)
	{
		Vector2[] points = new[] { 0.25f, 0.75f }.Where((x, i) => side == "both" || side == (i == 0 ? "left" : "right"))
			.Select(x => new Vector2(Screen.width * x, Screen.height / 2f)).ToArray();
		for (int f = 0, n = Frames(seconds); f < n; f++)
		{
			Input.SetTouches(points.Select((p, i) => new Touch { position = p, fingerId = i, phase = f == 0 ? TouchPhase.Began : TouchPhase.Stationary }).ToArray());
			Frame();
		}
		Input.SetTouches();
	}

	static bool Shown(Animation a) => a.isPlaying && a[a.lastPlayed].speed > 0;

	public string Show()
	{
		CultureInfo inv = CultureInfo.InvariantCulture;
		string unlocked = string.Join(",", Enumerable.Range(0, Characters).Where(i => i == 0 || PlayerPrefs.GetInt("VisualUnlocked" + i, 0) != 0));
		string text = string.Format(inv, "state: {0}  score: {1}  best: {2}  coins: {3}  saved coins: {4}  energy: {5:0.00}{6}  character: {7} (unlocked {8})  sound: {9}",
			GameManager.gameState, GameManager.score, GameManager.best, GameManager.coins, PlayerPrefs.GetInt("Coins", 0), GameLayout.energyFill,
			GameManager.energyFullMode ? " boost" : GameManager.energyModeIsCoolingDown ? " cooling" : "",
			PlayerPrefs.GetInt("SelectedPlayerVisual", 0), unlocked, (PlayerPrefs.GetInt("SoundEnabled", 1) == 1 ? "on" : "off") + " (volume " + AudioListener.volume + ")");
		text += "\nbuttons: " + string.Join(" ", Buttons.Where(b => b != null && b.gameObject.activeInHierarchy).Select(b => b.name));
		if (GameManager.gameState == GameState.InGame)
		{
			text += string.Format(inv, "\nhud: {0} {1}  {2} {3}\ntrack: eyes {4} at x {5:0.0} and {6:0.0}, best mark z {7:0.0}, score mark \"{8}\" z {9:0.0}, colours {10} {11}",
				HUDController.textsToLocalize[0].text, HUDController.coinsNumber.text, HUDController.textsToLocalize[1].text, HUDController.scoreNumber.text,
				Players[0]._eye.name, Players[0].transform.position.x, Players[1].transform.position.x, GameLayout.bestScoreMark1.position.z,
				GameLayout.scoreMark1.GetComponent<TextMesh>().text, GameLayout.scoreMark1.position.z, GameManager.colIndexes[0], GameManager.colIndexes[1]);
			text += Ahead(Players[0]) + Ahead(Players[1]);
		}
		TutorialController t = TutorialController;
		if (t.playingTutorial)
			text += "\ntutorial: " + (Shown(t.letsGo) ? t.letsGoTextMesh.text : Shown(t.energyBar) ? t.energyBarTextMesh.text
				: Shown(t.animationsRight[0]) ? "right: " + t.tutorialLabels[1].text : Shown(t.animationsLeft[0]) ? "left: " + t.tutorialLabels[0].text : "-")
				.Replace("\n", " ") + (t.isTutorialPaused ? " (waiting)" : "");
		if (GameOverLayout.isActiveAndEnabled)
			text += "\ngame over: " + GameOverLayout.gameOverScoreNumber.text + "  " + GameOverLayout.gameOverBestNumber.text
				+ "  coins box: " + GameOverLayout.coinController.coinsText.text
				+ (GameOverLayout.gifts[5].gameObject.activeSelf ? "  gift: " + GameOverLayout.giftCoinsText.text : "")
				+ string.Concat(GameOverLayout.gifts.Where(g => g.gameObject.activeSelf && g.GetComponent<GiftEyeController>() != null)
					.Select(g => "  offer: " + g.GetComponent<GiftEyeController>().eyeNameText.text + ", " + g.GetComponent<GiftEyeController>().eyePriceText.text));
		if (CoinStoreLayout.isActiveAndEnabled)
			text += "\npacks: " + string.Join("  ", CoinStoreLayout.coinsTexts.Select((m, i) => ("Pack" + (i + 1) + " " + m.text + " coins " + CoinStoreLayout.priceTexts[i].text).Trim()));
		return text;
	}

	/// <summary>
	/// What lies on the track ahead of an eye, on its half, up to the far edge of the frame, nearest first: each
	/// obstacle not burst and each coin with its lane (the centre slot or the wall) and the gap from the eye's
	/// front to it (0 once alongside), an obstacle with its size across and along the track.
	/// </summary>
	string Ahead(PlayerController eye)
	{
		Bounds e = eye.GetComponentInChildren<Collider>().bounds;
		float centre = GameManager.borderSize + GameManager.playerSize * 0.5f, wall = GameManager.frameSize.x * 0.5f - centre;
		Transform track = GameLayout.obstacleParent.transform;
		var things = track.GetComponentsInChildren<ObstacleController>().Where(o => !o.isDead).Select(o => (box: o.GetComponent<Collider>().bounds, coin: false))
			.Concat(track.GetComponentsInChildren<CoinController>().Select(c => (box: c.GetComponent<Collider>().bounds, coin: true)))
			.Where(t => t.box.center.x < 0 == eye.isLeft && t.box.max.z > -GameManager.frameSize.y * 0.5f && t.box.min.z < e.max.z)
			.OrderByDescending(t => t.box.max.z)
			.Select(t => string.Format(CultureInfo.InvariantCulture, "{0} {1} {2:0.0}{3}", t.coin ? "coin" : "obstacle",
				Math.Abs(Math.Abs(t.box.center.x) - centre) < Math.Abs(Math.Abs(t.box.center.x) - wall) ? "centre" : "wall", Math.Max(0, e.min.z - t.box.max.z),
				t.coin ? "" : string.Format(CultureInfo.InvariantCulture, " size {0:0.0}x{1:0.0}", t.box.size.x, t.box.size.z))).ToList();
		return "\nahead " + (eye.isLeft ? "left" : "right") + ": " + (things.Count > 0 ? string.Join(", ", things) : "clear");
	}

	/// <summary>Runs one command line; false on quit.</summary>
	public bool Execute(string line)
	{
		string[] w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		float f = 0;
		bool num = w.Length > 1 && float.TryParse(w[w.Length - 1], NumberStyles.Float, CultureInfo.InvariantCulture, out f) && f >= 0;
		if (w.Length == 0 || w[0].StartsWith("#"))
			return true;
		if (w[0] == "quit" && w.Length == 1)
			return false;
		if (w[0] == "show" && w.Length == 1)
			Output.WriteLine(Show());
		else if (w[0] == "tap" && w.Length == 2)
			Tap(w[1]);
		else if (w[0] == "wait" && w.Length == 2 && num)
			Wait(f);
		else if (w[0] == "hold" && w.Length == 3 && num && (w[1] == "left" || w[1] == "right" || w[1] == "both"))
			Hold(w[1], f);
		else
			Output.WriteLine(Usage);
		return true;
	}
}
