using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The game keeps statics (GameManager, HUDController, TutorialController, LocalizationManager, the stand-ins):
// tests share them, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts each test on a fresh game, as a new process would, with its own PlayerPrefs folder.</summary>
static class Fresh
{
	public static StringWriter Log;
	// The game's statics as a new process has them, taken before the first game runs.
	static Dictionary<FieldInfo, object> initial;

	/// <summary>prefs: key and value pairs (int or string) saved before the game starts.</summary>
	public static GameHost Game(params object[] prefs)
	{
		if (initial == null)
		{
			initial = new Dictionary<FieldInfo, object>();
			foreach (Type t in typeof(GameManager).Assembly.GetTypes())
				if (!t.IsGenericTypeDefinition && !t.Name.Contains('<'))
					foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (!f.IsLiteral && !f.IsInitOnly)
							initial[f] = f.GetValue(null);
		}
		foreach (var (f, v) in initial)
			f.SetValue(null, v is Array a ? a.Clone() : v is ICollection ? Activator.CreateInstance(v.GetType(), v) : v);
		string dir = Path.Combine(Path.GetTempPath(), "eyes-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		Application.persistentDataPath = dir;
		PlayerPrefs.Reload();
		for (int i = 0; i < prefs.Length; i += 2)
		{
			if (prefs[i + 1] is string s)
				PlayerPrefs.SetString((string)prefs[i], s);
			else
				PlayerPrefs.SetInt((string)prefs[i], (int)prefs[i + 1]);
		}
		Log = new StringWriter();
		return GameHost.Start(dir, Log);
	}

	/// <summary>A player who has done the tutorial.</summary>
	public static GameHost Played(params object[] prefs)
	{
		object[] all = { "DidPlayTutorialFirstTime", 1, "ShouldPlayTutorial", 0 };
		return Game(all.Concat(prefs).ToArray());
	}

	/// <summary>Plays frames until the condition holds; false when it didn't within the time.</summary>
	public static bool Until(this GameHost game, Func<bool> condition, float seconds = 30f, bool dodge = false)
	{
		for (int i = (int)(seconds / Engine.FrameTime); i > 0; i--)
		{
			if (condition())
				return true;
			if (dodge)
				game.Dodge();
			game.Frame();
		}
		return condition();
	}

	/// <summary>A finger for each eye whose centre lane has an obstacle coming: the eye moves out of its way.</summary>
	public static void Dodge(this GameHost game)
	{
		float size = GameManager.playerSize;
		var touches = new List<Touch>();
		for (int i = 0; i < 2; i++)
		{
			PlayerController p = game.Players[i];
			float x = (p.isLeft ? -1 : 1) * (GameManager.borderSize + size * 0.5f);
			Vector3 from = new Vector3(x, -0.1f, p.transform.position.z + size * 0.5f);
			if (Physics.Raycast(from, Vector3.back, out RaycastHit hit, size * 3f, 1 << LayerMask.NameToLayer("Obstacle"))
				&& !hit.transform.GetComponent<ObstacleController>().isDead)
				touches.Add(new Touch { position = new Vector2(Screen.width * (p.isLeft ? 0.25f : 0.75f), Screen.height / 2f), fingerId = i, phase = TouchPhase.Stationary });
		}
		Input.SetTouches(touches.ToArray());
	}

	public static bool Is(GameState state) => GameManager.gameState == state;

	/// <summary>Waits for the menu, taps the button and waits for the eyes to be in play.</summary>
	public static void Play(this GameHost game, string button = "Play")
	{
		Assert.True(game.Until(() => game.Button(button) != null && (Is(GameState.InMainMenu) || Is(GameState.InGameOver))));
		game.Tap(button);
		Assert.True(game.Until(() => Is(GameState.InGame)));
	}

	/// <summary>From a menu: Play, dodge until the score reaches the given points, then let the eyes be pushed to game over.</summary>
	public static void Round(this GameHost game, int points = 0, string button = "Play")
	{
		game.Play(button);
		Assert.True(game.Until(() => GameManager.score >= points, 60f, dodge: true));
		Input.SetTouches();
		Assert.True(game.Until(() => Is(GameState.InGameOver), 60f));
	}
}
