/*
 * Creates the whole scene in code and keeps the main components in public fields, so GameHost,
 * which derives from this class, can read the layout, players, menus and every button. Build is
 * the single entry point and its order matters: GameManager, the "Sounds" holder and the
 * death-particle template are made first, because the helpers read their materials, audio sources
 * and template while wiring players, pools and menus. Pools and spare visuals are parked at
 * negative y and deactivated. Every button created along the way is appended to Buttons.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

/// <summary>
/// Builds the game's scene in code, wiring every inspector field the way the scene file would.
/// Art and sounds are blank placeholders; the characters' names and prices are placeholder data.
/// </summary>
public class SceneBuilder
{
	/// <summary>
	/// The masks are built from these as 1 &lt;&lt; layer: the menu mask is 1 &lt;&lt; 10 = 1024
	/// and the obstacle mask is 1 &lt;&lt; 8 = 256. GameHost.Start names the three layers.
	/// </summary>
	public const int ObstacleLayer = 8, BorderLayer = 9, MenuLayer = 10;
	public const int Characters = 24;
	/// <summary>
	/// Index 0 is "Basic"; every other index i is "Character i", for example "Character 7".
	/// </summary>
	public static readonly string[] CharacterNames = Enumerable.Range(0, Characters).Select(i => i == 0 ? "Basic" : "Character " + i).ToArray();
	/// <summary>
	/// Index 0 is free and each other index costs 50 + 50 * i, so character 1 costs 100 and
	/// character 23 costs 1200.
	/// </summary>
	public static readonly int[] CharacterPrices = Enumerable.Range(0, Characters).Select(i => i == 0 ? 0 : 50 + 50 * i).ToArray();

	public GameManager GameManager;
	public GameLayout GameLayout;
	public GameOverLayout GameOverLayout;
	public HUDController HUDController;
	public TutorialController TutorialController;
	public CharacterStoreLayout CharacterStoreLayout;
	public CoinStoreLayout CoinStoreLayout;
	public EnergyBarController EnergyBar;
	public InputManager InputManager;
	public BordersLayout BordersLayout;
	public HeyzapManager HeyzapManager;
	public Camera Camera;
	public PlayerController[] Players;
	public MenuController MainMenu, GameOverMenu, CharacterStoreMenu, CoinStoreMenu;
	/// <summary>
	/// The list is in creation order and keeps repeated names ("Back", "Home", "Sound",
	/// "CharacterStore" and others appear in several menus), so a lookup by name has to filter on
	/// active objects as well.
	/// </summary>
	public readonly List<ButtonController> Buttons = new List<ButtonController>();

	/// <summary>
	/// Set at the start of Build. Sound parents new sources here, and Menu finds "MenuMusic" here
	/// by name.
	/// </summary>
	Transform sounds;
	/// <summary>
	/// Must be created before Player and ObstaclePool run, because both store this reference in
	/// their components.
	/// </summary>
	GameObject deathParticles;

	/// <summary>
	/// With worldPositionStays false, the given coordinates stay local to the parent. Without a
	/// parent, the local position is the world position.
	/// </summary>
	static GameObject Go(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
	{
		GameObject g = new GameObject(name);
		if (parent != null)
			g.transform.SetParent(parent, false);
		g.transform.localPosition = new Vector3(x, y, z);
		return g;
	}

	static GameObject Go(string name, Transform parent, Vector3 p) => Go(name, parent, p.x, p.y, p.z);

	/// <summary>
	/// The text sits at y 0 and is placed by x and z only, because the orthographic camera is
	/// turned 90° about x and looks straight down the y axis onto the XZ plane.
	/// </summary>
	static TextMesh Text3D(string name, Transform parent, string text, float x = 0, float z = 0)
	{
		GameObject g = Go(name, parent, x, 0, z);
		g.AddComponent<MeshRenderer>();
		TextMesh t = g.AddComponent<TextMesh>();
		t.text = text;
		t.fontSize = 40;
		return t;
	}

	static Text UIText(string name, Transform parent, string text)
	{
		Text t = Go(name, parent).AddComponent<Text>();
		t.text = text;
		return t;
	}

	static Animation Anim(string name, Transform parent) => Go(name, parent).AddComponent<Animation>();

	static Material[] Mats(int n) => Enumerable.Range(0, n).Select(i => new Material()).ToArray();

	/// <summary>
	/// Lays out a four-column grid: x is -9, -3, 3 or 9, and each row of four steps 4 down in z
	/// from top. For i = 5 with top 16: x = -9 + 1 * 6 = -3 and z = 16 - 1 * 4 = 12. For i = 6 with
	/// top -6: x = 3 and z = -10.
	/// </summary>
	static Vector3 Cell(int i, float top = 16) => new Vector3(-9 + i % 4 * 6, 0, top - i / 4 * 4);

	AudioSource Sound(string name) => Go(name, sounds).AddComponent<AudioSource>();

	/// <summary>A menu button on the menu layer: its box, tap sound, content and action.</summary>
	ButtonController Button(string name, Transform parent, Vector3 p, Action<ButtonController> act, bool inApp = false)
	{
		// The box is 4 across and 2 deep in the XZ plane. It sits on the menu layer so the input
		// manager's menuMask can hit it.
		GameObject g = Go(name, parent, p);
		g.layer = MenuLayer;
		g.AddComponent<BoxCollider>().size = new Vector3(4, 1, 2);
		g.AddComponent<AudioSource>();
		ButtonController b = g.AddComponent<ButtonController>();
		// The visible text is the button's own name.
		b.buttonContent = Text3D("Content", g.transform, name).transform;
		b.isInAppPurchaseButton = inApp;
		b.action = new UnityEvent();
		// The listener captures b, so the action receives the very button that was tapped.
		b.action.AddListener(() => act(b));
		Buttons.Add(b);
		return b;
	}

	MenuController Menu(string name, GameState appear, GameState after)
	{
		// The content child starts inactive. The menu is shown through the GameManager when
		// appearState comes up, and it then moves to stateAfterAppearing.
		MenuController m = Go(name).AddComponent<MenuController>();
		m.menu = Go("Content", m.transform).transform;
		m.menu.gameObject.SetActive(false);
		m.appearState = appear;
		m.stateAfterAppearing = after;
		m.shouldGetDisabledOnDeactivation = true;
		// Requires GameManager.fxAudio and the sounds holder to exist already. Without "MenuMusic"
		// under sounds, Find returns null and the GetComponent call throws.
		m.fxAudio = GameManager.fxAudio;
		m.enterManuAudioClip = new AudioClip();
		m.menuMusic = sounds.Find("MenuMusic").GetComponent<AudioSource>();
		return m;
	}

	void SoundButton(Transform parent, Vector3 p)
	{
		// The toggle is passed the button itself. The tracker follows the "SoundEnabled" pref and
		// switches between the two sprite children under the content.
		ButtonController b = Button("Sound", parent, p, GameManager.ToggleMuteStatus);
		PlayerPrefBoolSpriteTracker t = b.gameObject.AddComponent<PlayerPrefBoolSpriteTracker>();
		t.trackerPref = "SoundEnabled";
		t.onSpirte = Go("SoundOn", b.buttonContent);
		t.onSpirte.AddComponent<SpriteRenderer>();
		t.offSpirte = Go("SoundOff", b.buttonContent);
		t.offSpirte.AddComponent<SpriteRenderer>();
	}

	/// <summary>
	/// One character's eye: "EyeVisual c" whose child 0 holds the EyeController (and for character 8 the
	/// SpringEyeController with "PlayerEyeJoint 0" as its second child); a few characters get the visual scripts.
	/// </summary>
	GameObject EyeVisual(int c, Transform parent)
	{
		GameObject v = Go("EyeVisual " + c, parent);
		GameObject eyeGo = Go("Eye", v.transform);
		EyeController eye = eyeGo.AddComponent<EyeController>();
		Transform mask = Go("EyeMask", eyeGo.transform).transform;
		eye.eyeMaskAnimators = new[] { Go("EyeCutOut", mask).AddComponent<Animator>(), Go("EyeCutOutShell", mask).AddComponent<Animator>() };
		GameObject pupil = Go("Pupil", mask);
		// spriteMaterials holds three entries (Mats(3)), so index 2 is the last one. Build creates
		// the materials before any EyeVisual call.
		pupil.AddComponent<SpriteRenderer>().sharedMaterial = GameManager.spriteMaterials[2];
		eye.pupils = new[] { pupil.transform };
		// Only characters 3 to 8 get an extra part: brows, lashes, rainbow rings, robot pupils, a
		// sprite animation or a spring.
		if (c == 3)
			eye.eyeBrows = Anim("EyeBrows", mask);
		else if (c == 4)
			eye.eyeLashes = Anim("EyeLashes", mask);
		else if (c == 5)
		{
			RainbowEyeController r = Go("Rings", mask).AddComponent<RainbowEyeController>();
			// Needs gameColors to be set, and Build assigns them before the first visual is made.
			r.rainbowColors = GameManager.gameColors;
			r.colorTransforms = Enumerable.Range(0, 4).Select(i => Go("Ring " + i, r.transform).AddComponent<SpriteRenderer>().transform).ToArray();
		}
		else if (c == 6)
		{
			RobotEyeController r = Go("RobotPupils", mask).AddComponent<RobotEyeController>();
			r.eyeController = eye;
			r.bigScale = 1f; r.medScale = 0.7f; r.smallScale = 0.4f;
			// Three pupils at x -0.3, 0 and 0.3.
			for (int i = 0; i < 3; i++)
				Go("RobotPupil " + i, r.transform, -0.3f + 0.3f * i, 0, 0);
		}
		else if (c == 7)
		{
			GameObject s = Go("Sprite", mask);
			SpriteRenderer sr = s.AddComponent<SpriteRenderer>();
			SpriteAnimator a = s.AddComponent<SpriteAnimator>();
			a.spriteRenderer = sr;
			a.sprites = new[] { new Sprite(), new Sprite(), new Sprite() };
			a.animInterval = 0.2f;
		}
		else if (c == 8)
		{
			eye.shouldSpinPupilOccasionally = true;
			SpringEyeController spring = eyeGo.AddComponent<SpringEyeController>();
			GameObject joint = Go("PlayerEyeJoint 0", eyeGo.transform);
			joint.AddComponent<Rigidbody>().isKinematic = true;
			joint.AddComponent<SpringEyeBaseJoint>().target = eyeGo.transform;
			// Three kinematic spiral links under the joint, at z 0, -0.3 and -0.6.
			spring.spiralJoints = Enumerable.Range(0, 3).Select(i =>
			{
				Rigidbody rb = Go("Spiral " + i, joint.transform, 0, 0, -0.3f * i).AddComponent<Rigidbody>();
				rb.isKinematic = true;
				return rb;
			}).ToArray();
		}
		return v;
	}

	/// <summary>The template Instantiate copies for deaths: emitters, each with a flying bit.</summary>
	GameObject DeathParticles()
	{
		// Parked at y -1000, away from the play plane near y 0.
		GameObject t = Go("DeathParticles", null, 0, -1000, 0);
		for (int i = 0; i < 2; i++)
		{
			GameObject e = Go("Emitter " + i, t.transform);
			EllipsoidParticleEmitter em = e.AddComponent<EllipsoidParticleEmitter>();
			em.worldVelocity = new Vector3(5, 0, 0);
			// With emit off, the emitters stay quiet until the game turns them on for a death.
			em.emit = false;
			GameObject bit = Go("Bit", e.transform);
			bit.AddComponent<Rigidbody>();
			bit.AddComponent<ParticleController>();
		}
		return t;
	}

	PlayerController Player(string name, bool left)
	{
		// The player starts at y -100 and has a kinematic body.
		GameObject g = Go(name, null, 0, -100, 0);
		PlayerController p = g.AddComponent<PlayerController>();
		p.isLeft = left;
		g.AddComponent<Rigidbody>().isKinematic = true;
		GameObject visual = Go("PlayerVisual", g.transform);
		// This box under "PlayerVisual" is the collider that GameHost.Ahead takes as the eye's
		// bounds.
		visual.AddComponent<BoxCollider>();
		// An empty slot. Build later reparents the player's first eye visual into
		// "PlayerVisual/PlayerEye", so these names have to match that path.
		Go("PlayerEye", visual.transform);
		GameObject mesh = Go("Mesh", visual.transform);
		// Body materials are 3 for the left player and 4 for the right, the same pair that Build
		// puts in the layout's myBodyMaterials.
		mesh.AddComponent<MeshRenderer>().sharedMaterial = GameManager.meshMaterials[left ? 3 : 4];
		p._mesh = mesh.transform;
		p.deathPartSystemsParent = deathParticles;
		p.fxAudio = Sound(name + "Fx");
		p.frictionAudio = Sound(name + "Friction");
		p.frictionAudio.volume = 0.5f;
		p.playerDeathAudioClip = new AudioClip();
		return p;
	}

	Transform[] BorderSet(string side, Transform parent)
	{
		Transform set = Go("Borders" + side, parent).transform;
		// Each side gets walls named Top, Bottom, Left and Right, all on the border layer. The
		// Left set uses mesh material 0 and the Right set material 1.
		return new[] { "Top", "Bottom", "Left", "Right" }.Select((n, i) =>
		{
			GameObject b = Go(n, set);
			b.layer = BorderLayer;
			GameObject wall = Go("Wall", b.transform);
			wall.layer = BorderLayer;
			wall.AddComponent<MeshRenderer>().sharedMaterial = GameManager.meshMaterials[side == "Left" ? 0 : 1];
			// Only the top wall (index 0) gets a collider and a "Shade" child.
			if (i == 0)
			{
				// Rotation turns no collider here: the top wall's box lies just inside the frame top.
				wall.AddComponent<BoxCollider>().center = new Vector3(0, 0, -1);
				Go("Shade", b.transform).layer = BorderLayer;
			}
			return b.transform;
		}).ToArray();
	}

	PoolController ObstaclePool(string name, bool right, Transform returner, Transform scoreCounter)
	{
		PoolController pool = Go(name, null, 0, -1000, 0).AddComponent<PoolController>();
		int k = 0;
		// Four Small, three Big and three VeryBig make ten obstacles per pool. k runs 0 to 9
		// across the sizes, so names stay unique, for example "Obstacle Big 4".
		foreach (ObstacleSize size in new[] { ObstacleSize.Small, ObstacleSize.Big, ObstacleSize.VeryBig })
			for (int i = 0; i < (size == ObstacleSize.Small ? 4 : 3); i++)
			{
				GameObject g = Go("Obstacle " + size + " " + k++, pool.transform);
				g.layer = ObstacleLayer;
				g.AddComponent<BoxCollider>();
				ObstacleController o = g.AddComponent<ObstacleController>();
				o.size = size;
				o.isRight = right;
				o.mesh = Go("Mesh", g.transform).transform;
				// Right obstacles use material 1 and left ones material 0, matching the border
				// sets and track tiles of each side.
				o.mesh.gameObject.AddComponent<MeshRenderer>().sharedMaterial = GameManager.meshMaterials[right ? 1 : 0];
				o.partCollider = Go("PartCollider", g.transform).transform;
				o.deathPartSystemsParent = deathParticles;
				o.obstacleReturner = returner;
				o.scoreCounter = scoreCounter;
				// Only the left pool's obstacles are set to score.
				o.shouldScore = !right;
				o.gameLayout = GameLayout;
				MovableObjectController m = g.AddComponent<MovableObjectController>();
				m.myPool = pool;
				m.disappearSpeed = 100;
				// Each obstacle starts inactive and refers to its own pool through myPool.
				g.SetActive(false);
			}
		return pool;
	}

	PoolController CoinPool()
	{
		PoolController pool = Go("CoinPool", null, 0, -1000, 0).AddComponent<PoolController>();
		// Fifteen coins, each tagged "Coin", scaled by 2, with a trigger box and a kinematic body
		// so contacts register as triggers.
		for (int i = 0; i < 15; i++)
		{
			GameObject g = Go("Coin " + i, pool.transform);
			g.tag = "Coin";
			g.transform.localScale = Vector3.one * 2;
			g.AddComponent<BoxCollider>().isTrigger = true;
			g.AddComponent<Rigidbody>().isKinematic = true;
			g.AddComponent<CoinController>();
			g.AddComponent<MeshRenderer>().sharedMaterial = GameManager.meshMaterials[2];
			MovableObjectController m = g.AddComponent<MovableObjectController>();
			m.myPool = pool;
			m.disappearSpeed = 100;
			g.SetActive(false);
		}
		return pool;
	}

	Transform Mark(string name, Transform parent, float x, bool best)
	{
		// Marks stand at z 40. A best mark reads "Best" and gets a second "Best" label as a child,
		// while a score mark starts at "5".
		TextMesh t = Text3D(name, parent, best ? "Best" : "5", x, 40);
		t.gameObject.AddComponent<KeepLookingUp>();
		if (best)
			Text3D("Label", t.transform, "Best");
		return t.transform;
	}

	/// <summary>A game-over gift: child 0 is its button; gifts 0 and 3 carry a UI Text under their label.</summary>
	GiftButtonController Gift(int index, Transform parent, string button, string label, Action<ButtonController> act)
	{
		GameObject g = Go("Gift " + index, parent);
		GiftButtonController gift = g.AddComponent<GiftButtonController>();
		gift.didDeactivate = new UnityEvent();
		Button(button, g.transform, Cell(index, -6), act);
		// The label sits 2 below its button in z. Gifts 0 to 3 have the button at z -6 and the
		// label at -8, and gifts 4 to 6 have them at -10 and -12. Gifts 0 and 3 leave this
		// TextMesh empty and put the text in a UI Text child.
		TextMesh t = Text3D("Label", g.transform, index == 0 || index == 3 ? "" : label, Cell(index, -6).x, -8 - index / 4 * 4);
		if (index == 0 || index == 3)
			UIText("Text", t.transform, label);
		return gift;
	}

	void GiftEye(GiftButtonController gift, PoolController pool, Transform hidden, bool playSound)
	{
		// The controller goes on the gift root, which is where GameHost looks for it. It needs
		// CharacterStoreLayout and the layout's characterAudioController, so Build calls this only
		// after the store and the layout are built.
		GiftEyeController e = gift.gameObject.AddComponent<GiftEyeController>();
		e.visualPool = pool;
		e.characterStore = CharacterStoreLayout;
		e.eyeContainer = Go("EyeContainer", gift.transform, 0, 0, -2).transform;
		e.eyeNameText = UIText("EyeName", gift.transform, "");
		e.eyePriceText = Text3D("EyePrice", gift.transform, "", 6, -2);
		e.characterAudio = GameLayout.characterAudioController;
		e.shouldPlayEyeSound = playSound;
		e.hiddenEyePos = hidden;
	}

	public void Build()
	{
		// Built first: Menu, Player, EyeVisual, the pools and GiftEye all read this manager's
		// materials, colours or audio.
		GameObject gmGo = Go("GameManager");
		GameManager gm = GameManager = gmGo.AddComponent<GameManager>();
		sounds = Go("Sounds").transform;
		// Later wiring finds these four sources by name, so renaming one makes that lookup fail.
		foreach (string s in new[] { "MenuMusic", "InGameMusic", "EnergySliding", "AudioFX" })
			Sound(s);

		GameObject cam = Go("Main Camera", null, 0, 50, 0);
		// The tag is what lets Camera.main return this camera, which GameHost.Tap uses to turn a
		// button's box into a screen point.
		cam.tag = "MainCamera";
		cam.transform.eulerAngles = new Vector3(90, 0, 0);
		Camera = cam.AddComponent<Camera>();
		Camera.orthographic = true;
		gm.cameras = new[] { Camera };
		gm.motionBlur = cam.AddComponent<MotionBlur>();
		gm.motionBlur.enabled = false;
		GameObject light = Go("Light", null, 0, 30, 0);
		light.transform.eulerAngles = new Vector3(50, 30, 0);
		light.AddComponent<LightController>();

		// Mesh material indices: 0 and 1 for the left and right sides, 2 for coins, the HUD
		// background and the energy fill, and 3 and 4 for the two player bodies.
		gm.meshMaterials = Mats(5);
		gm.spriteMaterials = Mats(3);
		gm.textMaterials = Mats(3);
		gm.eyeMasks = Mats(3);
		gm.particleMaterials = Mats(2);
		gm.gameColors = new[] {
			new Color(0.9f, 0.2f, 0.2f), new Color(0.2f, 0.8f, 0.3f), new Color(0.2f, 0.4f, 0.9f), new Color(0.95f, 0.8f, 0.2f),
			new Color(0.95f, 0.5f, 0.1f), new Color(0.6f, 0.3f, 0.8f), new Color(0.2f, 0.8f, 0.8f), new Color(0.95f, 0.5f, 0.7f),
			new Color(0.1f, 0.5f, 0.5f), new Color(0.6f, 0.4f, 0.2f), new Color(0.5f, 0.5f, 0.55f) };
		gm.colIndexes = new int[3];
		gm.fxAudio = sounds.Find("AudioFX").GetComponent<AudioSource>();
		gm.coinsPurchaseSound = new AudioClip();
		gm.delayForOpenUrl = 0.5f;
		gm.gamePlane = 1;

		InputManager = gm.inputController = Go("InputManager").AddComponent<InputManager>();
		InputManager.menuMask = 1 << MenuLayer;
		// Bit 0 is the Default layer, where the track and other unlayered objects sit.
		InputManager.groundPlaneMask = 1;
		HeyzapManager = Go("Ads").AddComponent<HeyzapManager>();
		deathParticles = DeathParticles();

		// The game: layout, borders, players and their visual pools, obstacles, coins and track marks.
		GameLayout gl = GameLayout = gm.gameLayout = Go("GameLayout").AddComponent<GameLayout>();
		BordersLayout = gl.bordersLayout = Go("Borders").AddComponent<BordersLayout>();
		BordersLayout.bordersRight = BorderSet("Right", BordersLayout.transform);
		BordersLayout.bordersLeft = BorderSet("Left", BordersLayout.transform);
		// Index 0 is the left player and index 1 the right, and the same array is shared with the
		// visual pool and the tutorial.
		Players = gl.players = new[] { Player("PlayerLeft", true), Player("PlayerRight", false) };

		CharacterAudioController characterAudio = gl.characterAudioController = Go("CharacterAudio").AddComponent<CharacterAudioController>();
		characterAudio.defaultCharacterSounds = Enumerable.Range(0, Characters).Select(i => new AudioClip { name = "Character " + i }).ToArray();

		PlayerVisualPoolController visuals = gl.playerVisualPoolController = Go("PlayerVisualPool", null, 0, -1000, 0).AddComponent<PlayerVisualPoolController>();
		visuals.players = Players;
		visuals.springJointsContainers = new Transform[2];
		// Each player gets a full set of 24 visuals under "Visuals i". Visual 0 is moved into that
		// player's eye slot and becomes its _eye, while the other 23 stay in the parked pool.
		for (int i = 0; i < 2; i++)
		{
			Transform holder = Go("Visuals " + i, visuals.transform).transform;
			visuals.springJointsContainers[i] = Go("SpringJoints " + i).transform;
			for (int c = 0; c < Characters; c++)
				EyeVisual(c, holder);
			Transform eye = holder.Find("EyeVisual 0");
			eye.SetParent(Players[i].transform.Find("PlayerVisual/PlayerEye"), false);
			eye.localPosition = Vector3.zero;
			Players[i]._eye = eye;
		}

		GameObject returner = Go("ObstacleReturner");
		returner.transform.localScale = new Vector3(1, 1, 10);
		returner.AddComponent<BoxCollider>().isTrigger = true;
		// The returner is a trigger stretched 10 along z, and its mask is 1 << 8 = 256, the
		// obstacle layer.
		returner.AddComponent<ObstacleReturner>().obstaclesLayer = 1 << ObstacleLayer;
		GameObject counter = Go("ScoreCounter");
		counter.transform.localScale = new Vector3(1, 1, 2);
		counter.AddComponent<BoxCollider>().isTrigger = true;
		counter.AddComponent<ScoreCounter>().gameLayout = gl;

		// The left pool passes isRight false and the right pool true. Both share one returner and
		// one score counter.
		gl.obstaclesPoolLeft = ObstaclePool("ObstaclesLeft", false, returner.transform, counter.transform);
		gl.obstaclesPoolRight = ObstaclePool("ObstaclesRight", true, returner.transform, counter.transform);
		gl.coinsPool = CoinPool();
		gl.coinSpawnTimeRange = new[] { 2f, 4f };
		gl.movableObjectsLayers = 1 << ObstacleLayer;
		gl.myBodyMaterials = new[] { gm.meshMaterials[3], gm.meshMaterials[4] };
		gl.inGameMusic = sounds.Find("InGameMusic").GetComponent<AudioSource>();
		gl.energySlidingPlayer = sounds.Find("EnergySliding").GetComponent<AudioSource>();
		gl.audioFXPlayer = sounds.Find("AudioFX").GetComponent<AudioSource>();
		gl.energyFullAudioClip = new AudioClip();

		GameObject parent = Go("ObstacleParent");
		// Obstacles and coins are moved under this kinematic parent, which is where GameHost.Ahead
		// searches for them. The four marks are children too, at x ±6.5, so they move with it.
		ObstacleParentController op = gl.obstacleParent = parent.AddComponent<ObstacleParentController>();
		Rigidbody prb = parent.AddComponent<Rigidbody>();
		prb.isKinematic = true;
		op._rigidbody = prb;
		op.gameLayout = gl;
		gl.bestScoreMark1 = Mark("BestScoreMark1", parent.transform, -6.5f, true);
		gl.bestScoreMark2 = Mark("BestScoreMark2", parent.transform, 6.5f, true);
		gl.scoreMark1 = Mark("ScoreMark1", parent.transform, -6.5f, false);
		gl.scoreMark2 = Mark("ScoreMark2", parent.transform, 6.5f, false);

		GameObject track = Go("Track", null, 0, -1, 0);
		OffsetChildrenRelativeToMe offset = track.AddComponent<OffsetChildrenRelativeToMe>();
		offset.parent = Go("Tiles", track.transform).transform;
		for (int i = 0; i < 2; i++)
		{
			// Two tiles at x -6.5 and 6.5 (i * 13 - 6.5), with materials 0 and 1 for the left and
			// right halves, drawn behind other sprites at sorting order -10.
			MeshRenderer tile = Go("Tile " + i, offset.parent, i * 13 - 6.5f, -1, 0).AddComponent<MeshRenderer>();
			tile.sharedMaterial = gm.meshMaterials[i];
			tile.gameObject.AddComponent<SetRenderLayer>().sortingOrder = -10;
		}

		// HUD, energy bar and tutorial.
		HUDController hud = HUDController = gl.hudController = gm.hudController = Go("HUD").AddComponent<HUDController>();
		hud.gameHudParent = Go("GameHud", hud.transform).transform;
		Go("Background", hud.gameHudParent).AddComponent<MeshRenderer>().sharedMaterial = gm.meshMaterials[2];
		// Labels at x -9, -3, 3 and 9. textTypes below is a parallel array, so Coins is Left,
		// Score is Right, and Best and Boost are Both.
		hud.textsToLocalize = new[] { "Coins", "Score", "Best", "Boost" }.Select((t, i) => Text3D(t, hud.gameHudParent, t, -9 + 6 * i)).ToArray();
		hud.textTypes = new[] { GameSide.Left, GameSide.Right, GameSide.Both, GameSide.Both };
		hud.coinsNumber = Text3D("CoinsNumber", hud.gameHudParent, "0", -9, -1);
		hud.scoreNumber = Text3D("ScoreNumber", hud.gameHudParent, "0", -3, -1);
		hud.hudTextsDefaultSize = 40;
		hud.hudTextIpadOffsets = new Vector3[0];

		EnergyBar = gl.energyBar = Go("EnergyBar", hud.gameHudParent, 6, 0, -1).AddComponent<EnergyBarController>();
		EnergyBar.fill = Go("Fill", EnergyBar.transform).transform;
		EnergyBar.fill.gameObject.AddComponent<MeshRenderer>().sharedMaterial = gm.meshMaterials[2];

		// The same tutorial controller is given to the layout, the obstacle parent and each player
		// below.
		TutorialController tut = TutorialController = gl.tutorialController = op.tutorialController = Go("Tutorial").AddComponent<TutorialController>();
		tut.players = Players;
		// Serialized off: left on, both eyes resting in their slots would unpause the first tutorial phases.
		tut.isEnergyBarActive = false;
		foreach (PlayerController p in Players)
			p.tutorialController = tut;
		tut.animationsLeft = new[] { Anim("HandLeft", tut.transform), Anim("PromptLeft", tut.transform) };
		tut.animationsRight = new[] { Anim("HandRight", tut.transform), Anim("PromptRight", tut.transform) };
		// The labels sit under the prompt animations, with index 0 for the left and 1 for the
		// right, which is the order GameHost reads them in.
		tut.tutorialLabels = new[] { tut.animationsLeft[1], tut.animationsRight[1] }.Select(a =>
		{
			Text t = UIText("Label", a.transform, "Tap and Hold");
			t.gameObject.AddComponent<InitTutorialTextGraphics>();
			return t;
		}).ToArray();
		tut.energyBar = Anim("EnergyBarHint", tut.transform);
		tut.energyBarTextMesh = UIText("Text", tut.energyBar.transform, "Keep eyes together to boost");
		tut.letsGo = Anim("LetsGo", tut.transform);
		tut.letsGoTextMesh = Text3D("Text", tut.letsGo.transform, "Let's go!");
		tut.muteOnPause = new[] { gl.inGameMusic };

		// The store, with the character arrays as serialized on both components.
		CharacterStoreController storeData = Go("CharacterStoreController").AddComponent<CharacterStoreController>();
		storeData.characterNames = CharacterNames;
		storeData.characterPrices = CharacterPrices;

		// Menus: main, game over, character store, coin store.
		MainMenu = Menu("MainMenu", GameState.MainManuButtonsAppear, GameState.InMainMenu);
		Transform main = MainMenu.menu;
		Text3D("Title", main, "Eyes", 0, 20).gameObject.AddComponent<SetMenuColorOnTextMesh>().menuTextsMaterial = gm.textMaterials[2];
		MaterialAnimator ma = main.gameObject.AddComponent<MaterialAnimator>();
		ma.gameManager = gm;
		ma.destMats = new[] { new Material() };
		ma.targetColors = new[] { Color.white, Color.black, Color.gray, Color.yellow };
		// Eight buttons in cells 0 to 7 fill two rows, at z 16 and z 12.
		Button("Play", main, Cell(0), b => gm.OnClickPlay());
		Button("PlayTutorial", main, Cell(1), b => gm.OnClickPlayTutorial());
		Button("CharacterStore", main, Cell(2), b => gm.OnClickCharacterStore());
		Button("CoinStore", main, Cell(3), b => gm.OnClickCoinStore());
		Button("Leaderboard", main, Cell(4), b => gm.OnClickLeaderboard());
		SoundButton(main, Cell(5));
		Button("OpenUrl", main, Cell(6), b => gm.OnClickOpenUrl("https://example.com/"));
		Button("OpenFB", main, Cell(7), b => gm.OnClickOpenFB());

		CharacterStoreMenu = Menu("CharacterStoreMenu", GameState.CharacterStoreButtonsAppear, GameState.InCharacterStore);
		CharacterStoreLayout store = CharacterStoreLayout = gm.characterStoreLayout = CharacterStoreMenu.menu.gameObject.AddComponent<CharacterStoreLayout>();
		storeData.storeLayouts = new[] { store };
		store.characterNames = CharacterNames;
		store.characterPrices = CharacterPrices;
		store.characterAudio = characterAudio;
		store.storeEyes = new EyeController[Characters];
		Button("Back", store.transform, Cell(0), b => gm.OnClickBack());
		Button("Home", store.transform, Cell(1), b => gm.OnClickHome());
		for (int i = 0; i < Characters; i++)
		{
			// c is copied because the for variable is shared by all iterations: a lambda capturing
			// i would see its final value, 24, on every tap.
			int c = i;
			// Characters occupy cells 2 to 25. The last one lands at x -3, z 16 - 6 * 4 = -8.
			ButtonController pick = Button("Character" + c, store.transform, Cell(c + 2), b => store.UnlockCharacter(c, true));
			store.storeEyes[c] = EyeVisual(c, pick.buttonContent).transform.GetChild(0).GetComponent<EyeController>();
		}

		CoinStoreMenu = Menu("CoinStoreMenu", GameState.CoinStoreButtonsAppear, GameState.InCoinStore);
		CoinStoreLayout coins = CoinStoreLayout = gm.coinStore = CoinStoreMenu.menu.gameObject.AddComponent<CoinStoreLayout>();
		Button("Back", coins.transform, Cell(0), b => gm.OnClickBack());
		coins.coinsTexts = new TextMesh[5];
		coins.priceTexts = new TextMesh[5];
		for (int i = 0; i < 5; i++)
		{
			// The product id comes from the layout's own productIds and is copied to a local so
			// each pack's lambda keeps its own id. The five packs fill cells 1 to 5.
			string id = coins.productIds[i];
			ButtonController pack = Button("Pack" + (i + 1), coins.transform, Cell(i + 1), b => gm.PurchaseInApp(id), true);
			coins.coinsTexts[i] = Text3D("Coins", pack.buttonContent, "");
			coins.priceTexts[i] = Text3D("Price", pack.buttonContent, "");
		}
		Button("RemoveAds", coins.transform, Cell(6), b => gm.PurchaseInApp("com.telbetor.eyescube.removeads"), true);
		Button("Restore", coins.transform, Cell(7), b => gm.RestorePurchases(), true);

		GameOverMenu = Menu("GameOverMenu", GameState.GameOverButtonsAppear, GameState.InGameOver);
		Transform over = GameOverMenu.menu;
		GameOverLayout go = GameOverLayout = gm.gameOverLayout = over.gameObject.AddComponent<GameOverLayout>();
		go.gameOverScoreNumber = Text3D("Score", over, "0", -4, 20);
		go.gameOverScoreNumberBG = Text3D("ScoreBG", over, "0", -4, 20);
		go.gameOverBestNumber = Text3D("Best", over, "Best: 0", 4, 20);
		go.gameOverBestNumberBG = Text3D("BestBG", over, "Best: 0", 4, 20);
		go.coinController = Go("CoinsBox", over, 9, 0, 20).AddComponent<CoinsBoxController>();
		go.coinController.coinsText = Text3D("Text", go.coinController.transform, "0");
		go.coinControllerOld = Go("CoinsBoxOld", over, 9, 0, 18).AddComponent<CoinsBoxControllerOld>();
		go.coinControllerOld.coinsText = Text3D("Text", go.coinControllerOld.transform, "0");
		go.giftCoinsImmediateText = Text3D("GiftCoinsImmediate", over, "", 0, 17);
		go.positionWithGift = new Vector3(0, 0, 1);
		go.positionNoGift = Vector3.zero;
		go.possibleCoinGifts = new[] { 10, 20, 30 };
		go.fxAudio = gm.fxAudio;
		go.giftCoinsAudio = new AudioClip();
		// Game-over buttons use a grid starting at z 14, above the gift grid at z -6.
		Button("Again", over, Cell(0, 14), b => gm.OnClickAgain());
		Button("Home", over, Cell(1, 14), b => gm.OnClickHome());
		Button("CharacterStore", over, Cell(2, 14), b => gm.OnClickCharacterStore());
		Button("CoinStore", over, Cell(3, 14), b => gm.OnClickCoinStore());
		Button("Leaderboard", over, Cell(4, 14), b => gm.OnClickLeaderboard());
		Button("Share", over, Cell(5, 14), b => gm.OnClickShare(20));
		Button("ShareSheet", over, Cell(6, 14), b => gm.OnClickShareSheet(20));
		SoundButton(over, Cell(7, 14));

		PoolController giftPool = Go("GiftEyePool", null, 0, -1000, 0).AddComponent<PoolController>();
		// Two hidden visuals for each character 1 to 23, 46 in all. Character 0 is not included.
		for (int c = 1; c < Characters; c++)
			for (int k = 0; k < 2; k++)
				EyeVisual(c, giftPool.transform).SetActive(false);
		Transform hiddenEye = Go("HiddenEyePos", null, 0, -1000, 0).transform;
		// The lambdas below capture the gifts array, so they read the entries as filled by the
		// time a button is tapped.
		GiftButtonController[] gifts = go.gifts = new GiftButtonController[7];
		gifts[0] = Gift(0, over, "GiftCoins", "Free 20 coins!", b => go.GiftSomeCoins(20));
		gifts[1] = Gift(1, over, "RandomGift", "Random gift!", b => go.GiftSomeCoins(-1));
		gifts[2] = Gift(2, over, "GiftEye", "Unlock", b => { go.GiftEye(); gifts[2].DeactivateButton(); });
		GiftEye(gifts[2], giftPool, hiddenEye, false);
		gifts[3] = Gift(3, over, "RewardedAd", "Watch a video for 30 coins", b => gm.OnClickShowRewardedAd());
		gifts[4] = Gift(4, over, "ShareGift", "Share for 20 coins", b => gm.OnClickShare(20));
		gifts[5] = Gift(5, over, "GiftOk", "", b => gifts[5].DeactivateButton());
		// The game-over layout writes the coin gift amount into gift 5's label. GameHost uses gift
		// 5's active state to decide whether to show that text.
		go.giftCoinsText = gifts[5].transform.Find("Label").GetComponent<TextMesh>();
		gifts[6] = Gift(6, over, "BuyThisEye", "Buy!", b => { gifts[6].GetComponent<GiftEyeController>().BuyThisEye(); go.UpdateCoins(); });
		// Gifts 2 and 6 are the only eye gifts, and only gift 6 plays the character sound when its
		// eye is shown.
		GiftEye(gifts[6], giftPool, hiddenEye, true);
		// Every gift starts hidden.
		foreach (GiftButtonController g in gifts)
			g.gameObject.SetActive(false);
	}
}
