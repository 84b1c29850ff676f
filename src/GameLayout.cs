/*
 * Runs one round of play each frame from the shared GameManager state. It spawns obstacle pairs
 * from the left and right pools whenever the moving obstacle parent has travelled another spacing
 * step, drops coins on a random timer, and steps a scripted tutorial through its phases. It also
 * fills and drains an energy bar that triggers a timed full mode and then a cooldown, places
 * best-score and periodic score marks, and fades the music. The energy and mode flags live on
 * GameManager and are flipped both here and by delayed Invoke calls. Start must build the spawn
 * table before Update spawns anything.
 */
using UnityEngine;

public class GameLayout : MonoBehaviour {

	public BordersLayout bordersLayout;
	public PlayerController[] players;
	public ObstacleParentController obstacleParent;

	private float playerSize = 5;
	private float borderSize = 1;
	private Vector2 frameSize;
	public float PlayerZOffset = 10;
	public float objectsAppearSpeed = 15;
	public float playerMoveSpeed = 15;

	public PoolController obstaclesPoolRight;
	public PoolController obstaclesPoolLeft;
	public PoolController coinsPool;
	/// <summary>
	/// Twelve spawn points in four groups of three obstacle sizes, indexed by yOffset (0 right
	/// pool, 6 left pool) + xOffset (0 middle, 3 not middle) + size. For example, left pool, not
	/// middle, size 2 gives 6+3+2 = 11.
	/// </summary>
	private Vector3[] spawnPositions;
	/// <summary>
	/// A spawn step is due once the obstacle parent's z passes
	/// spawnInEvery*playerSize*spawnedObstCounter; with 4 and 5 that is every 20 units.
	/// </summary>
	public int spawnInEvery = 4;
	private float coinSpawnTimer;
	/// <summary>
	/// Read as [min, max] seconds, so it needs at least two entries.
	/// </summary>
	public float[] coinSpawnTimeRange;

	public HUDController hudController;

	/// <summary>
	/// Counts spawn steps in the round; it is compared with GameManager.best and also drives the
	/// score-mark text.
	/// </summary>
	public int spawnedObstCounter = 0;

	private GameState gameState;

	private bool didInitVisuals = false;

	/// <summary>
	/// Spawns whose isRight equals this flag are pushed back half a spacing step, so the two sides
	/// are staggered.
	/// </summary>
	[HideInInspector]public bool addHalfOffsetToLeft;

	public PlayerVisualPoolController playerVisualPoolController;

	public LayerMask movableObjectsLayers;

	public int tutorialPhaseCount = 2;
	public int tutorialPhaseObstacleCount = 2;
	[HideInInspector]public bool isTutorial;

	public TutorialController tutorialController;

	public Transform bestScoreMark1;
	public Transform bestScoreMark2;
	public Transform scoreMark1;
	public Transform scoreMark2;
	public int markScoreInEvery = 5;

	public Material[] myBodyMaterials;

	public AudioSource inGameMusic;
	public CharacterAudioController characterAudioController;

	[Range(0f,1f)]public float energyFill;
	public float fillSpeed = 0.4f;
	public float deflateSpeed = 0.8f;
	public float boostActivateDelay = 3f;
	public float energyFullModeTime = 3f;

	public float energyFullModeCoolDownTime = 3f;

	public EnergyBarController energyBar;

	/// <summary>
	/// Outside the tutorial the bar only fills once this is set, which happens boostActivateDelay
	/// seconds after InitVisuals.
	/// </summary>
	private bool boostActivated = false;

	/// <summary>
	/// Set when a left spawn has just placed a mark; while it is true, the next right-pool obstacle
	/// is skipped. Left is always spawned before right in a step, so the skip hits the same step.
	/// </summary>
	private bool isMarking = false;

	/// <summary>
	/// Counts energy-bar tutorial steps taken while the bar was not full, which pushes back the end
	/// of that phase.
	/// </summary>
	private int energybarTutorialObstacleOffset = 0;

	public AudioSource energySlidingPlayer;
	public AudioSource audioFXPlayer;

	public AudioClip energyFullAudioClip;

	// Use this for initialization
	void Start () {

		frameSize = GameManager.frameSize;

		playerSize = GameManager.playerSize;
		borderSize = GameManager.borderSize;

		// Runs after the sizes are copied, because every spawn point is computed from them.
		InitObstaclePositions ();

		for (int i = 0; i < players.Length; i++) {
			players [i].InitStats (objectsAppearSpeed, playerMoveSpeed, PlayerZOffset, frameSize, borderSize, playerSize, GameManager.loseTime);
		}

		// The first coin arrives within 0–2 seconds.
		coinSpawnTimer = Random.value * 2;

		addHalfOffsetToLeft = true;

		// With the default font, each best mark loses its own TextMesh and renderer and its child
		// shows the localized word, falling back to "Best" when the key is missing. Otherwise the
		// child is destroyed and the mark keeps its own text.
		var allMarks = new TextMesh[]{ bestScoreMark1.GetComponent<TextMesh> (), bestScoreMark2.GetComponent<TextMesh> () };

		if(LocalizationManager.Instance.UseDefaultFont){
			var keys = LocalizationManager.Instance.LanguageDictionary ();
			string toWrite = "Best";
			if(keys.ContainsKey("BEST")){
				toWrite = keys ["BEST"];
			}
			for (int i = 0; i < allMarks.Length; i++) {
				Destroy (allMarks [i].GetComponent<TextMesh>());
				Destroy (allMarks [i].GetComponent<MeshRenderer>());

				allMarks [i].transform.GetChild (0).GetComponent<TextMesh> ().text = toWrite;
			}
		} else {
			for (int i = 0; i < allMarks.Length; i++) {
				Destroy (allMarks [i].transform.GetChild (0).gameObject);
			}
		}

		boostActivated = false;
	}
	
	// Update is called once per frame
	void Update () {

		gameState = GameManager.gameState;

		switch (gameState)
		{
		case GameState.PreGameBordersResize:
			// didInitVisuals is cleared only in PostGamePlayersDisappear, so visuals and the
			// tutorial set up once per round. InitTutorial is called only in this state.
			if(!didInitVisuals){
				InitVisuals ();
				InitTutorial ();
				didEndGame = false;
			}

			if(!inGameMusic.isPlaying){
				inGameMusic.Play ();
			}
			// Lerp by deltaTime each frame closes a fraction of the gap, so the volume approaches
			// 1 gradually rather than reaching it.
			inGameMusic.volume = Mathf.Lerp (inGameMusic.volume,1f,Time.deltaTime);

			break;
		case GameState.PreGamePlayersAppear:
			if(!didInitVisuals){
				InitVisuals ();
			}

			if(!hudController.IsGameHudActive()){
				hudController.ActivateGameHud ();
			}
			inGameMusic.volume = Mathf.Lerp (inGameMusic.volume,1f,Time.deltaTime);

			// Falls into the InGame logic so spawning and the energy bar already run while the
			// players appear.
			goto case GameState.InGame;
		case GameState.InGame:

			if(!isTutorial){
				coinSpawnTimer -= Time.deltaTime;

				if (coinSpawnTimer < 0) {
					SpawnObstacle ((Random.value > 0.5f), (Random.value > 0.5f),true);
					coinSpawnTimer = Random.Range (coinSpawnTimeRange [0], coinSpawnTimeRange [1]);

					// Coins come twice as fast while the energy cooldown is running.
					if(GameManager.exitingEnergyModeCoolDown || GameManager.energyModeIsCoolingDown){
						coinSpawnTimer *= 0.5f;
					}
				}
			} else {
				// With the defaults (2, 2), this runs while fewer than 10 steps have been taken.
				// It casts 10 units toward the incoming obstacles on the Obstacle layer, from
				// players[1] for the first 6 steps and players[0] afterwards, and pauses the
				// tutorial while something is in range.
				if (spawnedObstCounter < 2 * tutorialPhaseCount * tutorialPhaseObstacleCount + 2) {
					
					RaycastHit hit;
					bool rayHitNonMovableObject = false;
					if(spawnedObstCounter < tutorialPhaseCount * tutorialPhaseObstacleCount + 2){
						rayHitNonMovableObject = Physics.Raycast(players[1].transform.position-Vector3.up * 0.1f,Vector3.back,out hit,10f,1 << LayerMask.NameToLayer("Obstacle"));
					}else{
						rayHitNonMovableObject = Physics.Raycast(players[0].transform.position-Vector3.up * 0.1f,Vector3.back,out hit,10f,1 << LayerMask.NameToLayer("Obstacle"));
					}
					tutorialController.isTutorialPaused = rayHitNonMovableObject;
				}
			}

			// Example: spawnInEvery 4, playerSize 5, counter 3 means a step fires once z exceeds
			// 60. The counter rises by one per step, so at most one step happens per frame.
			if (obstacleParent.transform.position.z > spawnInEvery * playerSize * spawnedObstCounter) {

				if(isTutorial){
					// With the defaults, phases start at counters 0, 5 and 9.
					if(spawnedObstCounter == 0 
						|| spawnedObstCounter == tutorialPhaseCount * tutorialPhaseObstacleCount + 1
						|| spawnedObstCounter == 2 * tutorialPhaseCount * tutorialPhaseObstacleCount + 1){

						tutorialController.StartNewPhase ();
					}

					// Counters 0–3 spawn only from the right pool and counters 4–7 only from the
					// left. The middle flag alternates every tutorialPhaseObstacleCount steps:
					// counters 0,1 give true and 2,3 give false. holdTapMode uses counter-1 with
					// truncating division, so counters 0–2 give true and 3 gives false.
					if(spawnedObstCounter < tutorialPhaseCount * tutorialPhaseObstacleCount){
						bool isRight = (((spawnedObstCounter) / tutorialPhaseObstacleCount) % 2) == 0;
						tutorialController.holdTapMode = (((spawnedObstCounter-1) / tutorialPhaseObstacleCount) % 2) == 0;
						SpawnObstacle (true, isRight,false);
					}else if(spawnedObstCounter < 2 * tutorialPhaseCount * tutorialPhaseObstacleCount){
						bool isRight = (((spawnedObstCounter) / tutorialPhaseObstacleCount) % 2) == 0;
						tutorialController.holdTapMode = (((spawnedObstCounter-1) / tutorialPhaseObstacleCount) % 2) == 0;
						SpawnObstacle (false, isRight,false);
					}else{
						
						// While the bar is not full, both sides spawn off-middle. Once it is full
						// they are mostly middle (80%), and the next phase starts after counter
						// exceeds 12 + offset with the defaults.
						if(tutorialController.isEnergyBarActive){
							if(energyFill < 1){
								SpawnObstacle (false, false,false);
								SpawnObstacle (true, false,false);
								energybarTutorialObstacleOffset ++;
							}else{
								SpawnObstacle (false, (Random.value > 0.2f),false);
								SpawnObstacle (true, (Random.value > 0.2f),false);
								if(spawnedObstCounter > 3 * tutorialPhaseCount * tutorialPhaseObstacleCount + energybarTutorialObstacleOffset){
									tutorialController.StartNewPhase ();
								}
							}
						}else if (!tutorialController.isLetsGoActive) {
							// Leaves the tutorial by resetting the parent and counter and spawning
							// a pair at once. The increment below makes that pair step 0.
							// Completion is recorded only here.
							isTutorial = false;

							energybarTutorialObstacleOffset = 0;

							obstacleParent.transform.position = Vector3.zero;
							spawnedObstCounter = 0;

							SpawnObstacle (false, (Random.value > 0.5f),false);
							SpawnObstacle (true, (Random.value > 0.5f),false);

							PlayerPrefs.SetInt ("DidPlayTutorialFirstTime", 1);

							tutorialController.EndTutorial ();
						}
					}
				}else{
					SpawnObstacle (false, (Random.value > 0.5f),false);
					SpawnObstacle (true, (Random.value > 0.5f),false);
				}
				spawnedObstCounter++;
			}

			// The cooldown drains the bar at deflateSpeed. The first frame it dips below zero
			// schedules the cooldown's end once, guarded by exitingEnergyModeCoolDown. In the
			// tutorial, the bar fills only when both players are neutral during the energy phase.
			// In play it fills only when both are passive and the boost is active. Any other case
			// drains it at fillSpeed.
			if(!GameManager.energyFullMode){
				if(GameManager.energyModeIsCoolingDown){
					energyFill -= deflateSpeed * Time.deltaTime;

					if(energyFill < 0f && !GameManager.exitingEnergyModeCoolDown){
						GameManager.exitingEnergyModeCoolDown = true;
						Invoke ("ExitEnergyCoolDown", energyFullModeCoolDownTime);
					}
				} else if (isTutorial && players[0].isInNeutralPosition && players[1].isInNeutralPosition) {

					if(tutorialController.isEnergyBarActive){
						energyFill += fillSpeed * Time.deltaTime;
						tutorialController.isTutorialPaused = false;
					}

				} else if(!isTutorial && players[0].playerState == PlayerState.passive && players[1].playerState == PlayerState.passive){
					if(!GameManager.energyModeIsCoolingDown && boostActivated){
						energyFill += fillSpeed * Time.deltaTime;
					}
				} else{
					energyFill -= fillSpeed * Time.deltaTime;

					if(isTutorial && tutorialController.isEnergyBarActive){
						tutorialController.isTutorialPaused = true;
					}
				}
			}

			// Clamping after every adjustment makes the exact comparison with 1f below reachable.
			energyFill = Mathf.Clamp01(energyFill);

			energyBar.energyFill = energyFill;

			if(!GameManager.energyFullMode && energyFill == 1f){
				// EnterEnergyFullMode does nothing unless the state is InGame, but the exit is
				// scheduled either way.
				EnterEnergyFullMode ();
				Invoke ("ExitEnergyFullMode", energyFullModeTime);
			}

			inGameMusic.volume = Mathf.Lerp (inGameMusic.volume,1f,Time.deltaTime);
			break;

		case GameState.InGameIdleAfterDeath:
			// A death ends the tutorial early and lines the counter up with the score.
			if(isTutorial){
				isTutorial = false;
				tutorialController.EndTutorial ();

				spawnedObstCounter = GameManager.score;
			}

			energyFill -= deflateSpeed * Time.deltaTime;
			energyFill = Mathf.Clamp01(energyFill);

			energyBar.energyFill = energyFill;
			// Runs once per death, ending full mode and the cooldown at once instead of waiting
			// for the pending Invokes.
			if(!didEndGame){
				ExitEnergyFullMode ();
				ExitEnergyCoolDown ();
				didEndGame = true;
			}

			inGameMusic.volume = Mathf.Lerp (inGameMusic.volume,0f,Time.deltaTime * 1.5f);
			break;

		case GameState.PostGamePlayersDisappear:
			if(hudController.IsGameHudActive()){
				hudController.DeactivateHud ();

				// Hiding the HUD doubles as a once-per-round guard for this reset.
				spawnedObstCounter = 0;
			}

			energyFill -= deflateSpeed * Time.deltaTime;
			energyFill = Mathf.Clamp01(energyFill);

			energyBar.energyFill = energyFill;
			didInitVisuals = false;

			inGameMusic.volume = Mathf.Lerp (inGameMusic.volume,0f,Time.deltaTime * 1.5f);
			break;

		case GameState.GameOverButtonsAppear:
			inGameMusic.volume = Mathf.Lerp (inGameMusic.volume,0f,Time.deltaTime * 1.5f);
			break;
		case GameState.InGameOver:
			inGameMusic.volume = Mathf.Lerp (inGameMusic.volume,0f,Time.deltaTime * 1.5f);

			// Stops playback once the fade is nearly silent.
			if(inGameMusic.volume < 0.01f){
				inGameMusic.Stop ();
			}
			break;
		case GameState.MenuButtonsDisappear:
			spawnedObstCounter = 0;
			break;
		}

	}

	private void InitTutorial(){
		// Plays until it has been completed once, or whenever ShouldPlayTutorial is set (default
		// 1). That flag is cleared right away, so a request plays only one round. A tutorial cut
		// short by death does not mark completion.
		if(PlayerPrefs.GetInt("DidPlayTutorialFirstTime",0) == 0 || PlayerPrefs.GetInt("ShouldPlayTutorial",1) == 1){
			isTutorial = true;
			addHalfOffsetToLeft = true;

			tutorialController.playingTutorial = true;
			tutorialController.gameObject.SetActive (true);

			PlayerPrefs.SetInt ("ShouldPlayTutorial", 0);
		}
	}

	private void ActivateBoost(){
		boostActivated = true;
	}

	private bool didEndGame = false;

	/// <summary>
	/// Parks all four marks at local z 40 until a spawn moves them. It restarts the boost delay so
	/// the bar cannot fill at the very start of a round.
	/// </summary>
	private void InitVisuals(){

		playerVisualPoolController.SetCurrentVisuals ();
		Invoke ("PlayCharacterSound", .5f);

		didInitVisuals = true;

		Vector3 tempPos;

		tempPos = bestScoreMark1.localPosition;
		bestScoreMark1.localPosition = new Vector3(tempPos.x,tempPos.y,40);
		tempPos = bestScoreMark2.localPosition;
		bestScoreMark2.localPosition = new Vector3(tempPos.x,tempPos.y,40);

		tempPos = scoreMark1.localPosition;
		scoreMark1.localPosition = new Vector3(tempPos.x,tempPos.y,40);
		tempPos = scoreMark2.localPosition;
		scoreMark2.localPosition = new Vector3(tempPos.x,tempPos.y,40);

		boostActivated = false;

		Invoke ("ActivateBoost", boostActivateDelay);
	}

	/// <summary>
	/// Every point shares z = (-frameSize.y - 4*playerSize)/2, for example -60 with a frame height
	/// of 100 and playerSize 5. Only x varies by group and obstacle width.
	/// </summary>
	private void InitObstaclePositions(){
		Vector3[] obstacleSizes = GameManager.obstacleSizes;

		float height = 0;

		spawnPositions = new Vector3[]{
			//left
			new Vector3(borderSize + obstacleSizes[0].x * 0.5f, height,(-frameSize.y - playerSize * 4) * 0.5f),
			new Vector3(borderSize + obstacleSizes[1].x * 0.5f, height,(-frameSize.y - playerSize * 4) * 0.5f),
			new Vector3(borderSize + obstacleSizes[2].x * 0.5f, height,(-frameSize.y - playerSize * 4) * 0.5f),
			//center
			new Vector3(-borderSize + (frameSize.x - obstacleSizes[0].x) * 0.5f, height, (-frameSize.y - playerSize * 4) * 0.5f),
			new Vector3(-borderSize + (frameSize.x - obstacleSizes[1].x) * 0.5f, height, (-frameSize.y - playerSize * 4) * 0.5f),
			new Vector3(-borderSize + (frameSize.x - obstacleSizes[2].x) * 0.5f, height, (-frameSize.y - playerSize * 4) * 0.5f),
			//right
			new Vector3(-borderSize - obstacleSizes[0].x * 0.5f, height, (-frameSize.y - playerSize * 4) * 0.5f),
			new Vector3(-borderSize - obstacleSizes[1].x * 0.5f, height, (-frameSize.y - playerSize * 4) * 0.5f),
			new Vector3(-borderSize - obstacleSizes[2].x * 0.5f, height, (-frameSize.y - playerSize * 4) * 0.5f),
			//right center
			new Vector3(borderSize - (frameSize.x - obstacleSizes[0].x) * 0.5f, height, (-frameSize.y - playerSize * 4) * 0.5f),
			new Vector3(borderSize - (frameSize.x - obstacleSizes[1].x) * 0.5f, height, (-frameSize.y - playerSize * 4) * 0.5f),
			new Vector3(borderSize - (frameSize.x - obstacleSizes[2].x) * 0.5f, height, (-frameSize.y - playerSize * 4) * 0.5f)
		};
	}

	/// <summary>
	/// isRight picks the pool and which player a coin tracks, isMiddle picks the spawn group, and
	/// isCoin draws from the coin pool instead.
	/// </summary>
	private void SpawnObstacle(bool isRight, bool isMiddle, bool isCoin = false){
		Transform spawnedObstacle;

		bool offsetTutorialLeft = isRight == addHalfOffsetToLeft && (!isTutorial || tutorialController.isEnergyBarActive);

		if (isCoin) {
			spawnedObstacle = coinsPool.GetRandomTransform ();
		} else {

			if(isRight && isMarking){
				return;
			}

			PoolController currentPool = isRight ? obstaclesPoolRight : obstaclesPoolLeft;
			spawnedObstacle = currentPool.GetRandomTransform ();

			//Check if it's the first obstacle in a new score and make sure it isn't a big obstacle
			if (!isRight && GameManager.score > 0 && GameManager.best == spawnedObstCounter) {
				while(spawnedObstacle.GetComponent<ObstacleController>().size == ObstacleSize.Big){
					spawnedObstacle.GetComponent<MovableObjectController>().ReturnToPool();
					spawnedObstacle = obstaclesPoolLeft.GetRandomTransform ();
				}

				isMiddle = false;
			}

		}

		if (spawnedObstacle == null) {
			return;
		}

		int yOffset = 0;
		int xOffset = 0;
		int typeIndex = 0;

		if (isRight) {
			yOffset = 0;
		} else {
			yOffset = 6;
		}

		if (isMiddle) {
			xOffset = 0;
		   } else {
			xOffset = 3;
		}

		if (isCoin) {
			typeIndex = 0;
		} else {
			typeIndex = (int)spawnedObstacle.GetComponent<ObstacleController> ().size;
			// The obstacle is flagged right when exactly one of isRight and isMiddle is true; the
			// same test picks the 0.01 x nudge below.
			spawnedObstacle.GetComponent<ObstacleController>().isRight = !(isRight == isMiddle);
		}

		Vector3 spawnPosition = spawnPositions [yOffset + xOffset + typeIndex];

		if (isMiddle != isRight) {
			spawnPosition += Vector3.right * 0.01f;
		} else {
			spawnPosition += Vector3.left * 0.01f;
		}

		if (offsetTutorialLeft) {
			// This uses integer division: spawnInEvery 4 gives 2*5 = 10 units, and an odd value
			// such as 5 also gives 2.
			spawnPosition += Vector3.back * (spawnInEvery/2) * playerSize;
		}

		// Snaps to the playerSize grid relative to the parent. With parent z 62 and playerSize 5,
		// 62 % 5 = 2, so the point moves back 3 and ends at base - 65 in local space after
		// parenting.
		spawnPosition = spawnPosition + Vector3.back * (playerSize - (obstacleParent.transform.position.z % playerSize));

		if (isCoin) {
			// If the next obstacle step is already due, the coin moves two player sizes further
			// back.
			if(obstacleParent.transform.position.z > spawnInEvery * playerSize * (spawnedObstCounter + 1)){
				spawnPosition += Vector3.back * playerSize * 2;
			}

			spawnedObstacle.GetComponent<CoinController> ().currentCharacter = isRight ? players [1].transform : players [0].transform;
		}

		spawnedObstacle.position = spawnPosition;

		// Marks come only from left, non-coin spawns outside the tutorial, placed half a spacing
		// step behind the obstacle.
		if(!isRight){
			if (!isCoin) {
				if(!isTutorial){
					//spawn mark line under obstacle when score is fresh and current obstacle is a mark
					if(GameManager.score > 0 && GameManager.best == spawnedObstCounter){
						var tempMarkPos = spawnedObstacle.position;
						tempMarkPos.z -= playerSize*spawnInEvery/2;

						tempMarkPos.x = bestScoreMark1.position.x;
						bestScoreMark1.position = tempMarkPos;

						tempMarkPos.x = bestScoreMark2.position.x;
						bestScoreMark2.position = tempMarkPos;

						isMarking = true;
					}
					//every five or whatever obstacles of a new score mark the new score points number
					else if(spawnedObstCounter > 0 && spawnedObstCounter % markScoreInEvery == markScoreInEvery-1){
						var tempMarkPos = spawnedObstacle.position;
						tempMarkPos.z -= playerSize*spawnInEvery/2;

						tempMarkPos.x = scoreMark1.position.x;
						scoreMark1.position = tempMarkPos;

						tempMarkPos.x = scoreMark2.position.x;
						scoreMark2.position = tempMarkPos;

						var scoreMarkText = (spawnedObstCounter+1).ToString();

						scoreMark2.GetComponent<TextMesh> ().text = scoreMarkText;
						scoreMark1.GetComponent<TextMesh> ().text = scoreMarkText;

						isMarking = true;
					}else{
						isMarking = false;
					}
				}
			}
		}

		// Parenting keeps the world position, and from then on the object moves with
		// obstacleParent.
		spawnedObstacle.SetParent (obstacleParent.transform);
		spawnedObstacle.gameObject.SetActive (true);
	}

	private void PlayCharacterSound(){
		characterAudioController.PlayCharacterSound (PlayerPrefs.GetInt ("SelectedPlayerVisual", 0));
	}

	private void EnterEnergyFullMode(){
		if (GameManager.gameState != GameState.InGame) {
			return;
		}

		GameManager.energyFullMode = true;
		audioFXPlayer.PlayOneShot (energyFullAudioClip);
		energySlidingPlayer.Play ();
	}

	private void ExitEnergyFullMode(){
		// Halving the timer brings the next coin sooner. Update then drains the bar during the
		// cooldown until ExitEnergyCoolDown runs.
		coinSpawnTimer *= 0.5f;

		GameManager.energyModeIsCoolingDown = true;
		GameManager.energyFullMode = false;
		energySlidingPlayer.Stop ();
	}

	private void ExitEnergyCoolDown(){
		// Clearing both flags lets the bar fill again and re-arms the below-zero check in Update.
		GameManager.energyModeIsCoolingDown = false;
		GameManager.exitingEnergyModeCoolDown = false;
	}
}
