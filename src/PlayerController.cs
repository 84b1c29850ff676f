/*
 * Moves one of the two player blocks through the game's phases: each LateUpdate reads
 * GameManager.gameState, picks a PlayerState, and UpdatePosition then moves the block toward one
 * of three cached positions. Index 0 is the hidden spot, index 1 sits beside the centre border,
 * and index 2 sits against the outer frame edge. During play, raycasts stop the block at obstacles
 * ahead of it or beside it, and being pinned by an obstacle against a border calls EndGame, which
 * hides the visuals, spawns particles and schedules the disappear phase. InitPositionsAndScale
 * computes the positions from the sizes that InitStats stores, so InitStats has to run first for
 * them to be nonzero.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour {

	public bool isLeft;

	[HideInInspector]
	public float loseTime = 1f;

	public PlayerState playerState;

	/// <summary>
	/// The three target positions (hidden, passive and active), rebuilt by InitPositionsAndScale.
	/// </summary>
	Vector3[] playerPositions;

	float moveSpeed = 15f;
	float appearSpeed = 15f;

	public Transform _eye;
	public Transform _eyeSpring;
	public Transform _mesh;
	public GameObject deathPartSystemsParent;

	float playersNeutralzOffset;
	Vector2 frameSize;
	float borderSize;
	float playerSize;
	/// <summary>
	/// SmoothDamp reads and updates this velocity across frames while the block is hiding.
	/// </summary>
	Vector3 _hideShowVelocity;

	[HideInInspector]
	public bool isTouchingObstacle;

	public AudioSource fxAudio;

	public AudioSource frictionAudio;

	public AudioClip playerDeathAudioClip;

	public TutorialController tutorialController;

	public bool isInNeutralPosition;

	public bool debugDontCheckForObstacles;

	float defaultFrictionAudioVolume;

	// Internal state
	bool didResetPlayerAfterLastGameOver;
	/// <summary>
	/// Set by EndGame; it keeps LateUpdate from refreshing the state and stops obstacle handling
	/// until GameOverButtonsAppear clears it.
	/// </summary>
	bool didProcessGameOver;

	// Cache
	GameState _gameState;

	void Start () {
		playerState = PlayerState.hidden;
		defaultFrictionAudioVolume = frictionAudio.volume;

		InitPlayerComponents();
		InitPositionsAndScale();

		// The debug skip only takes effect in the macOS editor and is forced off everywhere else.
		debugDontCheckForObstacles = debugDontCheckForObstacles && Application.platform == RuntimePlatform.OSXEditor;
	}

	void LateUpdate () {

		_gameState = GameManager.gameState;

		if (_gameState == GameState.PreGamePlayersAppear) {
			playerState = PlayerState.isAppearing;
		}
		else if (_gameState == GameState.InGame) {

			if(!didProcessGameOver) {
				// Slot 0 of isPlayerActive belongs to the left player and slot 1 to the right;
				// active sends the block to the outer edge, passive sends it to the centre.
				playerState = GameManager.isPlayerActive[isLeft?0:1] ? PlayerState.active : PlayerState.passive;
				didResetPlayerAfterLastGameOver = false;
			}

			// Clamps z below the top of the frame; for example, a frame height of 20 and a
			// playerSize of 1 give a maximum z of 10 - 1.495 = 8.505.
			if(transform.position.z > frameSize.y * 0.5f - (playerSize * 1.495f)) {
				Vector3 playerPos = transform.position;
				playerPos.z = frameSize.y * 0.5f - (playerSize * 1.495f);
				transform.position = playerPos;
			}

		}
		else if (_gameState == GameState.PostGamePlayersDisappear) {
			playerState = PlayerState.isHiding;
		}
		else if (_gameState == GameState.GameOverButtonsAppear) {

			if(!didResetPlayerAfterLastGameOver) {
				_mesh.gameObject.SetActive(true);
				_eye.gameObject.SetActive(true);
				if(_eyeSpring != null) {
					_eyeSpring.gameObject.SetActive(true);
				}
				isTouchingObstacle = false;
				didResetPlayerAfterLastGameOver = true;
			}

			didProcessGameOver = false;
			playerState = PlayerState.hidden;

		}
		else if (_gameState == GameState.InGameOver) {
			playerState = PlayerState.hidden;
		}

		UpdatePosition();
	}

	void UpdatePosition () {
		Vector3 playerPos = transform.position;

		if(playerState == PlayerState.isHiding) {
			playerPos = Vector3.SmoothDamp(playerPos, playerPositions[0], ref _hideShowVelocity, appearSpeed * Time.deltaTime) ;

			// Once y drops below 30% of the hidden spot's y, the block snaps there, the game moves
			// to PostGameBordersResize and the block becomes hidden; the local cache is updated so
			// the rest of this frame sees the new state.
			if(playerPos.y < playerPositions[0].y * 0.3f) {
				playerPos = playerPositions[0];
				
				GameManager.ChangeState(GameState.PostGameBordersResize);
				_gameState = GameState.PostGameBordersResize;
				playerState = PlayerState.hidden;
			}

			KeepFrictionPaused();
		}
		else if (playerState == PlayerState.isAppearing) {
			playerPos = Vector3.Lerp(playerPos, playerPositions[1], appearSpeed * Time.deltaTime);

			// Appearing ends once y is within 0.01 of the passive position; the game then switches
			// to InGame and the block starts passive.
			if(playerPos.y > playerPositions[1].y - 0.01f) {
				playerPos = playerPositions[1];
				
				GameManager.ChangeState(GameState.InGame);
				playerState = PlayerState.passive;
			}
		}
		else if (playerState == PlayerState.passive) {
			// The passive block snaps within 0.1 and the active one within 0.02; the friction
			// sound plays only while the block rests at its target.
			if(Mathf.Abs(playerPos.x - playerPositions[1].x) < 0.1f) {
				playerPos.x = playerPositions[1].x;
				KeepFrictionPlaying();
			}
			else {
				playerPos.x = Mathf.Lerp(playerPos.x, playerPositions[1].x, moveSpeed * Time.deltaTime);
				KeepFrictionPaused();
			}

			// The side check may replace x with a stopping point in front of an obstacle.
			playerPos.x = CheckObstacleCollisionFromSides(playerPos);
		}
		else if (playerState == PlayerState.active) {
			if(Mathf.Abs(playerPos.x - playerPositions[2].x) < 0.02f) {
				playerPos.x = playerPositions[2].x;
				KeepFrictionPlaying();
			}
			else {
				playerPos.x = Mathf.Lerp(playerPos.x, playerPositions[2].x, moveSpeed * Time.deltaTime);
				KeepFrictionPaused();
			}
			playerPos.x = CheckObstacleCollisionFromSides(playerPos);
		}
		else if(playerState == PlayerState.hidden) {
			playerPos = playerPositions[0];
			KeepFrictionPaused();
		}

		// Obstacle contact and recovery apply only during play and during the idle time after a
		// death.
		if (_gameState == GameState.InGame || 
		    _gameState == GameState.InGameIdleAfterDeath) {

			playerPos.y = 0f;

			// This ray starts at the front edge, slightly below centre, and casts backward over
			// 1.2 player sizes; with a playerSize of 1 it reaches 0.7 behind the centre.
			Ray ray = new Ray(transform.position + Vector3.forward * playerSize * 0.5f + Vector3.down * 0.1f, Vector3.back);
			RaycastHit _hit = new RaycastHit();

			if(!debugDontCheckForObstacles && Physics.Raycast(ray, out _hit, playerSize * 1.2f, (1 << LayerMask.NameToLayer("Obstacle")))) {
				// In energy-full mode, a touched obstacle is destroyed instead of pushing the
				// player.
				if(GameManager.energyFullMode) {
					_hit.transform.GetComponent<ObstacleController>().Die();
					fxAudio.PlayOneShot(playerDeathAudioClip);
				}
				else if(!didProcessGameOver && !_hit.transform.GetComponent<ObstacleController>().isDead) {
					isTouchingObstacle = true;
					isInNeutralPosition = false;
					playerPos.z = _hit.point.z + playerSize * 0.5f;
				}
			}
			else {
				isTouchingObstacle = false;
				
				// While z is more than 0.1 past the neutral offset, it returns at max(5, distance)
				// units per second: 2 away gives Min(-5,-2) = -5, and 8 away gives -8.
				if(playersNeutralzOffset - transform.position.z < -0.1f) {
					playerPos.z += Mathf.Min(-5f, playersNeutralzOffset - transform.position.z) * Time.deltaTime;
				}
				else {
					playerPos.z = playersNeutralzOffset;
					// Neutral means being at the neutral z and within 0.1 of the passive x.
					isInNeutralPosition = Mathf.Abs(playerPos.x - playerPositions[1].x) < 0.1f;
				}
			}

			// An obstacle-pinned block with a border within 0.6 sizes ahead ends the game.
			if(!didProcessGameOver && isTouchingObstacle) {
				ray = new Ray(transform.position + Vector3.down * 0.1f, Vector3.forward);

				if(Physics.Raycast(ray, playerSize * 0.6f, (1 << LayerMask.NameToLayer("Border")))) {
					EndGame();
				}
			}
		}

		transform.position = playerPos;
	}

	void OnCollisionEnter(Collision col) {
		// Wall collision
		if(col.gameObject.layer == LayerMask.NameToLayer("Border")) {
			EndGame();
		}
	}

	/// <summary>
	/// Returns the x at which to stop if an obstacle lies between the block and its target x, and
	/// otherwise returns pos.x unchanged. isPlayerRight is true when the target lies to the left
	/// (left player active or right player passive), which sets the ray direction.
	/// </summary>
	float CheckObstacleCollisionFromSides(Vector3 pos) {
		bool willHit = false;
		bool isPlayerRight = (isLeft && playerState == PlayerState.active) || (!isLeft && playerState == PlayerState.passive);

		Vector3 frontRayStartPos = transform.position + Vector3.forward * playerSize * 0.5f + Vector3.down * 0.1f;
		Vector3 backRayStartPos = transform.position - Vector3.forward * playerSize * 0.5f + Vector3.down * 0.1f;

		Vector3 ray1Dir;

		float traceLength = 0f;
		if(playerState == PlayerState.active) {
			// The trace only reaches the target x, so obstacles beyond the target are ignored.
			traceLength = Mathf.Abs(frontRayStartPos.x - playerPositions[2].x);
		}
		else {
			traceLength = Mathf.Abs(frontRayStartPos.x - playerPositions[1].x);
		}

		RaycastHit _hit = new RaycastHit();

		if(isPlayerRight) {
			ray1Dir = Vector3.left;

			// Raycasting from front and back because if only front was doing one pixel of returnal in back made box unplayble in really close range. Front should be enough for tile size 16
			if(Physics.Raycast(frontRayStartPos, ray1Dir, out _hit, traceLength, (1 << LayerMask.NameToLayer("Obstacle"))) ||
			   Physics.Raycast(backRayStartPos, ray1Dir, out _hit, traceLength, (1 << LayerMask.NameToLayer("Obstacle")))) {

				willHit = true;
			}

		}
		else {
			ray1Dir = Vector3.right;

			if(Physics.Raycast(frontRayStartPos, ray1Dir, out _hit, traceLength, (1 << LayerMask.NameToLayer("Obstacle"))) ||
			   Physics.Raycast(backRayStartPos, ray1Dir, out _hit, traceLength, (1 << LayerMask.NameToLayer("Obstacle")))) {
				
				willHit = true;
			}
		}
	
		// _hit comes from whichever raycast succeeded and is used only when willHit is true.
		// Moving left with a hit at x = -2 and a size of 1 gives a stop at -2 + 0.5 + 0.01 =
		// -1.49.
		float hitPoint = 0f;
		if(isPlayerRight) {
			hitPoint = _hit.point.x + playerSize * 0.5f + 0.01f;
		}
		else {
			hitPoint = _hit.point.x - playerSize * 0.5f + 0.01f;
		}
		
		if(willHit) {
			return hitPoint;
		}

		return pos.x;
	}

	/// <summary>
	/// Hides the visuals, gives the menu to the other side, plays the death sound, freezes player
	/// state through didProcessGameOver and enters InGameIdleAfterDeath. After
	/// GameManager.idleTimeAfterDeath seconds, it triggers the disappear phase through Invoke by
	/// method name.
	/// </summary>
	void EndGame() {

		_mesh.gameObject.SetActive(false);
		_eye.gameObject.SetActive(false);

		if(_eyeSpring != null) {
			_eyeSpring.gameObject.SetActive(false);
		}

		GameManager.rightMenuActive = !isLeft;

		fxAudio.PlayOneShot(playerDeathAudioClip);

		didProcessGameOver = true;
		isInNeutralPosition = false;

		KickOffDeathParticles();

		GameManager.ChangeState(GameState.InGameIdleAfterDeath);
		Invoke("ChangeStateToPlayersDisappear", GameManager.idleTimeAfterDeath);
	}

	void KickOffDeathParticles () {

		bool particlesShouldGoLeft = false;
		// The particles fly toward the wider part of the player's half: the left player past -W/4
		// sends them outward to the left, and the right player past W/4 sends them left toward the
		// centre.
		if((isLeft && transform.position.x > -GameManager.frameSize.x * 0.25f) || (!isLeft && transform.position.x > GameManager.frameSize.x * 0.25f)) {
			particlesShouldGoLeft = true;
		}

		GameObject _deathParticles = (GameObject)Instantiate(deathPartSystemsParent, transform.position, Quaternion.identity);
		for(int i = 0; i < _deathParticles.transform.childCount; i++) {

			EllipsoidParticleEmitter _ps = _deathParticles.transform.GetChild(i).GetComponent<EllipsoidParticleEmitter>();

			// Keeps each emitter's horizontal speed but flips it to the chosen side; y and z
			// velocity become zero.
			_ps.worldVelocity = particlesShouldGoLeft ? Vector3.left * Mathf.Abs(_ps.worldVelocity.x) : Vector3.right * Mathf.Abs(_ps.worldVelocity.x);
			_ps.Emit();

			Particle[] _particles = _ps.particles;
			for(int j = 0; j < _particles.Length; j++) {
				// Multiplying white by the factor also scales alpha, so alpha is reset to 1 to
				// keep only the brightness variation between 0.7 and 1.
				Color _color = Color.white * Random.Range(0.7f, 1f);
				_color.a = 1f;
				_particles[j].color = _color;
			}

			_ps.particles = _particles;
		}
		
		// The particle holder is destroyed after 4 seconds.
		Destroy(_deathParticles, 4f);
	}

	void StaphDeathParticles () {

	}

	void KeepFrictionPlaying () {
		// Friction is kept silent during the post-death idle and while the tutorial is paused.
		if(_gameState == GameState.InGameIdleAfterDeath || tutorialController.isTutorialPaused) {
			KeepFrictionPaused();
			return ;
		}

		if(!frictionAudio.isPlaying) {
			frictionAudio.Play();
		}

		// The volume eases back to the level captured in Start at a rate of 10 × deltaTime.
		frictionAudio.volume = Mathf.Lerp(frictionAudio.volume, defaultFrictionAudioVolume, Time.deltaTime * 10f);
	}

	void KeepFrictionPaused () {
		if(frictionAudio.isPlaying) {
			// Fades out first and pauses only once the volume drops below 0.01.
			frictionAudio.volume = Mathf.Lerp(frictionAudio.volume, 0f, Time.deltaTime * 10f);

			if(frictionAudio.volume < 0.01f) {
				frictionAudio.Pause();
			}
		}
	}

	/// <summary>
	/// Called only through Invoke by name from EndGame, so its name has to match that string.
	/// </summary>
	void ChangeStateToPlayersDisappear () {
		GameManager.ChangeState(GameState.PostGamePlayersDisappear);
	}
	
	/// <summary>
	/// Only stores the values; InitPositionsAndScale has to run afterwards for the positions and
	/// scale to use them.
	/// </summary>
	public void InitStats (float _appearSpeed, float _moveSpeed, float _zOffset, Vector2 _frameSize, float _borderSize, float _playerSize, float _loseTime) {
		appearSpeed = _appearSpeed;
		moveSpeed = _moveSpeed;
		playersNeutralzOffset = _zOffset;
		frameSize = _frameSize;
		borderSize = _borderSize;
		playerSize = _playerSize;
		loseTime = _loseTime;
	}
	
	public void InitPlayerComponents () {
		_eye.localScale = Vector3.one;
		// The eye's first child carries the EyeController that needs to know the side.
		_eye.GetChild(0).GetComponent<EyeController>().isLeft = isLeft;
	}

	public void InitPositionsAndScale () {

		// init positions
		Vector3 zPos = Vector3.forward * playersNeutralzOffset;
		
		// All three entries start at the neutral z; index 0 is then fully replaced. With a
		// borderSize of 0.5, a playerSize of 1 and a frame width of 10, the left player gets a
		// passive x of -1 and an active x of -5 + 0.5 + 0.5 = -4.
		playerPositions = new Vector3[3] {zPos, zPos, zPos};
		playerPositions[0] = GameManager.OffsetFromHeight(GameManager.gameDepth) + Vector3.right * playerSize * (isLeft ? -1f : 1f);
		playerPositions[1].y = playerPositions[2].y = 0f;
		
		if(isLeft) {
			playerPositions[1].x = -borderSize - playerSize * 0.5f;
			playerPositions[2].x = -frameSize.x * 0.5f + borderSize + playerSize * 0.5f;
		}
		else {
			playerPositions[1].x = borderSize + playerSize * 0.5f;
			playerPositions[2].x = frameSize.x * 0.5f - borderSize - playerSize * 0.5f;
		}

		transform.position = playerPositions[0];

		// init scale
		transform.FindChild("PlayerVisual").localScale = Vector3.one * playerSize;


		if(_eyeSpring != null) {
			// The spring is sized at 0.3 of the player size.
			_eyeSpring.localScale = Vector3.one * 0.3f * playerSize;
		}

	}

}
