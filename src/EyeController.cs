/*
 * Drives one character eye each frame from the global GameManager state. In store and game-over
 * states the pupils wander to random targets. In pre-game and in-game states the eye opens or
 * closes with energyFullMode and the pupils follow player activity. Eye-mask Animators get integer
 * parameters (EyeIsOpen, Preview, Blink), and the timed ones are cleared later through Invoke,
 * while lash and brow Animation components play named clips alongside. pupilTargetPosInGame is
 * static, so all instances share one in-game target.
 */
using UnityEngine;
using UnityEngine.UI;

public class EyeController : MonoBehaviour
{
    public Transform[] pupils;
	public Animation eyeLashes;
	public Animation eyeBrows;
	[Tooltip("Should be 2 objects under Me > EyeMask > EyeCoutOut & EyeCutOutShell")]
	public Animator[] eyeMaskAnimators;
	/// <summary>
	/// PreviewTheEye ignores calls made within previewAnimTime seconds of the last accepted call.
	/// </summary>
	private float lastPreviewAnimTime;
	private float previewAnimTime = 1f;
	public float pupilMovementRadius = 0.6f;
	public bool shouldBlink = true;
	public static Vector3 pupilTargetPosInGame;
	[HideInInspector]
	public Vector3 pupilTargetPosInStore;
	/// <summary>
	/// Despite the name, this angle is applied to the pupils' local Z rotation.
	/// </summary>
	private float pupilTargetRotYAngle;
	private float _movementTimer;
	private float _blinkTimer;
	public bool shouldSpinPupilOccasionally;
	public bool shouldSpinPupilConstantly;
	/// <summary>
	/// Last seen active flag of this eye's player; a change triggers a new spin target in
	/// RotateEyesInGame.
	/// </summary>
	private bool previousState = false;
    private GameState _gameState;
	private bool[] _isPlayerActive;
	public bool isLeft;
	private int myPlayerIndex;
	/// <summary>
	/// Lets OpenTheEye and CloseTheEye fire once per change of energyFullMode instead of every
	/// frame.
	/// </summary>
	private bool eyesAreOpenInGame = false;

	void OnEnable()
	{
        eyesAreOpenInGame = false;
		_gameState = GameManager.gameState;
		// Flattens the lashes to zero height when enabled while store buttons are appearing.
		if(eyeLashes != null && _gameState == GameState.CharacterStoreButtonsAppear) 
		{
			Vector3 s = eyeLashes.transform.localScale;
			s.y = 0f;
			eyeLashes.transform.localScale = s;
		}
	}
	void OnDisable()
	{
		eyesAreOpenInGame = false;
	}
	void Start ()
	{
		if(!isLeft)
		{
			// myPlayerIndex stays 0 for the left eye; Start must run before Update indexes
			// _isPlayerActive with it.
			myPlayerIndex = 1;
		}
		_isPlayerActive = new bool[2];
		_movementTimer = 0f;
		// A random first delay of 0 to 40 seconds means separate instances do not blink in step.
		_blinkTimer = Random.Range(0f, 40f);
	}
	void Update ()
	{
        _gameState = GameManager.gameState;
		// Takes GameManager's array each frame, replacing the one made in Start; RotateEyesInGame
		// reads indexes 0 and 1.
		_isPlayerActive = GameManager.isPlayerActive;
		if (_gameState == GameState.CharacterStoreButtonsAppear || _gameState == GameState.InCharacterStore || _gameState == GameState.InGameOver) 
		{
			RotateEyesRandomly();
			eyesAreOpenInGame = false;
		}
		else if (_gameState == GameState.PreGamePlayersAppear || _gameState == GameState.InGame) 
		{
			// Example: energy mode off and eye not yet open calls OpenTheEye once; when energy
			// mode turns on, CloseTheEye runs once.
			if(!GameManager.energyFullMode && eyesAreOpenInGame == false)
			{
				OpenTheEye();
				eyesAreOpenInGame = true;
			}
			else if(GameManager.energyFullMode && eyesAreOpenInGame == true)
			{
				CloseTheEye();
				eyesAreOpenInGame = false;
			}
			RotateEyesInGame();
		} 
		else if (_gameState == GameState.PostGameBordersResize || _gameState == GameState.InGameIdleAfterDeath || _gameState == GameState.InMainMenu) 
		{
			eyesAreOpenInGame = false;
		} 

		if(shouldBlink)
		{
			// The timer keeps running even when BlinkEye returns early in energy mode, so a
			// skipped blink waits a full new interval.
			if (_blinkTimer < 0f) 
			{
				BlinkEye();
				if (_gameState == GameState.InCharacterStore) 
				{
					_blinkTimer = Random.Range (20f, 40f);
				} 
				else 
				{
					_blinkTimer = Random.Range (10f, 20f);
				}
			} 
			_blinkTimer -= Time.deltaTime;
		}

		if(shouldSpinPupilConstantly) 
		{
			for(int i = 0; i < pupils.Length; i++)
			{
				// Spins at 360 degrees per second about local Z, independent of the target-based
				// spin.
				pupils[i].localEulerAngles -= 360.0f * Time.deltaTime * Vector3.forward;
			}
		}
	}
	void RotateEyesRandomly()
	{
		if(_movementTimer < 0f) 
		{
			// insideUnitCircle is a Vector2, so the target's z is 0.
			pupilTargetPosInStore = Random.insideUnitCircle * pupilMovementRadius;
			pupilTargetRotYAngle += Random.Range(-90f, 90f);
			// C# remainder keeps the sign, so the angle stays within -360 to 360, e.g. -400
			// becomes -40.
			pupilTargetRotYAngle %= 360f;
			_movementTimer = Random.Range(GameManager.minEyeRotTime, GameManager.maxEyeRotTime);
		}
		_movementTimer -= Time.deltaTime;
		for (int i = 0; i < pupils.Length; i++)
		{
			// Later pupils move less: index 0 at full offset, 1 at 0.7, 2 at 0.4. At 60 fps each
			// frame closes 25% of the remaining distance.
			pupils[i].localPosition = Vector3.Lerp(pupils[i].localPosition, pupilTargetPosInStore * (1f - i * 0.3f), Time.deltaTime * 15f);
			if(shouldSpinPupilOccasionally)
			{
				Vector3 temp = pupils[i].localEulerAngles;
				temp.z = Mathf.LerpAngle(temp.z, pupilTargetRotYAngle, Time.deltaTime * 15f);
				pupils[i].localEulerAngles = temp;
			}
		}
	}
	void RotateEyesInGame() 
	{
		// Setting the timer to -1 makes the left eye pick a fresh random target on its next pass.
		if(previousState != _isPlayerActive[myPlayerIndex])
		{
            _movementTimer = -1f;
			previousState = _isPlayerActive[myPlayerIndex];
			pupilTargetRotYAngle += Random.Range(-90f, 90f);
			pupilTargetRotYAngle %= 360f;
		}
		// When both players match and are idle, or in pre-game, the left eye targets +X and the
		// right eye -X.
		if(_isPlayerActive[0] == _isPlayerActive[1] && (!_isPlayerActive[0] || _gameState == GameState.PreGamePlayersAppear)) 
		{
			if(isLeft) 
			{
				pupilTargetPosInGame = Vector3.right * pupilMovementRadius;
			} 
			else 
			{
				pupilTargetPosInGame = Vector3.left * pupilMovementRadius;
			}
            _movementTimer = -1f;
		}
        else
        {
			if(isLeft)
			{
				if(_movementTimer < 0f) 
				{
					pupilTargetPosInGame = Random.insideUnitCircle * pupilMovementRadius;
					// Keeps the target in the lower half of the circle.
					pupilTargetPosInGame.y = -Mathf.Abs(pupilTargetPosInGame.y);
					
					pupilTargetRotYAngle += Random.Range(-90f, 90f);
					pupilTargetRotYAngle %= 360f;
					_movementTimer = Random.Range(GameManager.minEyeRotTime, GameManager.maxEyeRotTime);
				}
				else
				{
					// Here the timer counts down only on frames that pick no target.
					_movementTimer -= Time.deltaTime;
				}
			}
        }
		for (int i = 0; i < pupils.Length; i++)
		{
			pupils[i].localPosition = Vector3.Lerp(pupils[i].localPosition, pupilTargetPosInGame * (1f - i * 0.3f), Time.deltaTime * 15f);
			if(shouldSpinPupilOccasionally)
			{
				Vector3 temp = pupils[i].localEulerAngles;
				temp.z = Mathf.LerpAngle(temp.z, pupilTargetRotYAngle, Time.deltaTime * 15f);
				pupils[i].localEulerAngles = temp;
			}
		}
	}
	public void OpenTheEye() 
	{
		for(int i = 0; i < eyeMaskAnimators.Length; i++) 
		{
			eyeMaskAnimators[i].SetInteger("EyeIsOpen", 2);
		}
		if(eyeLashes != null) 
		{
			// Rewinds and sets forward speed; CloseTheEye plays the same clip backward from its
			// end.
			eyeLashes["EyeLashesOpen"].speed = 1f;
			eyeLashes["EyeLashesOpen"].normalizedTime = 0f;
			eyeLashes.Play("EyeLashesOpen");
		}
		if(eyeBrows != null)
		{
			eyeBrows.Play("EyeBrowsOpen");
		}
		if(_gameState == GameState.InCharacterStore)
		{
			SpringEyeController _spring = transform.GetComponent<SpringEyeController>();
			if(_spring != null)
			{
                _spring.ActivateSpring();
			}
		}
	}
	public void CloseTheEye() 
	{
		// No closing at all while the saved visual index is 8.
		if(PlayerPrefs.GetInt("SelectedPlayerVisual", 0) == 8) 
		{
			return;
		}
		for(int i = 0; i < eyeMaskAnimators.Length; i++) 
		{
			eyeMaskAnimators[i].SetInteger("EyeIsOpen", -1);
		}
		if(eyeLashes != null) 
		{
			eyeLashes["EyeLashesOpen"].speed = -1f;
			eyeLashes["EyeLashesOpen"].normalizedTime = 1f;
			eyeLashes.Play("EyeLashesOpen");	
		}
	}
	public void PreviewTheEye() 
	{
		// Example: after a preview at 5.0 s, calls before 6.0 s return at once.
		if(Time.timeSinceLevelLoad < (lastPreviewAnimTime + previewAnimTime))
		{
			return;
		}
		lastPreviewAnimTime = Time.timeSinceLevelLoad;
		for(int i = 0; i < eyeMaskAnimators.Length; i++) 
		{
			eyeMaskAnimators[i].SetInteger("Preview", 2);
		}
		if(eyeLashes != null && _gameState == GameState.InCharacterStore) 
		{
			eyeLashes.Play("EyeLashesPreview");
		}
		if(eyeBrows != null && _gameState == GameState.InCharacterStore) 
		{
			eyeBrows.Play("EyeBrowsPreview");
		}
		SpringEyeController _spring = transform.GetComponent<SpringEyeController>();
		if(_spring != null)
		{
            _spring.ActivateSpring();
            // The spring resets after 0.4 s, later than the Preview parameter's 0.2 s.
            Invoke("ResetSpringPreview", 0.4f);
		}
		Invoke ("ResetPreview", 0.2f);
	}
	void ResetPreview() 
	{
		for(int i = 0; i < eyeMaskAnimators.Length; i++) 
		{
			eyeMaskAnimators[i].SetInteger("Preview", 0);
		}
	}
	void ResetSpringPreview() 
	{
		SpringEyeController _spring = transform.GetComponent<SpringEyeController>();
		if(_spring != null)
		{
            _spring.DeactivateSpring();
		}
	}
	public void BlinkEye() 
	{
		// No blinking during energy mode or its cooldown.
		if(GameManager.energyFullMode == true || GameManager.energyModeIsCoolingDown == true)
			return;
		for(int i = 0; i < eyeMaskAnimators.Length; i++) 
		{
			eyeMaskAnimators[i].SetInteger("Blink", 2);
		}

		if(eyeLashes != null) 
		{
			// In the store, lashes blink only if the VisualUnlocked4 preference is nonzero.
			if(_gameState != GameState.InCharacterStore || PlayerPrefs.GetInt("VisualUnlocked4", 0) != 0)
				eyeLashes.Play("EyeLashesBlink");
		}
		// Blink stays at 2 for 0.05 s before ResetBlink clears it.
		Invoke ("ResetBlink", 0.05f);
	}
	void ResetBlink() 
	{
		for(int i = 0; i < eyeMaskAnimators.Length; i++)
		{
			eyeMaskAnimators[i].SetInteger("Blink", 0);
		}
	}
}
