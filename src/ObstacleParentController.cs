/*
 * Moves the obstacles' parent along z in LateUpdate, after other scripts' Update, at
 * GameManager.obstacleSpeed, or at the tutorial speed in the tutorial unless energyFullMode is on.
 * It pins x and often y, resets z to 0 after a game, and clears rotation each frame.
 */
using UnityEngine;

public class ObstacleParentController : MonoBehaviour {

    public TutorialController tutorialController;
    public GameLayout gameLayout;

    [HideInInspector]
    public Rigidbody _rigidbody;
	
    GameState gameState;
    Vector3 _pos;
   

	// Use this for initialization
	void Start () {
        
	}
	void LateUpdate () {
        gameState = GameManager.gameState;


        _pos = transform.position;

        switch (gameState) {
            case GameState.PreGamePlayersAppear:
            case GameState.InGame:
            _pos.x = 0;
            _pos.y = 0;

            if (gameLayout.isTutorial && !GameManager.energyFullMode) {
                if (!tutorialController.isTutorialPaused) {
                    // No movement while the tutorial is paused; speeds are per second through
                    // smoothDeltaTime.
                    _pos.z += GameManager.obstacleTutorialSpeed * Time.smoothDeltaTime;
                }
            } else {
                _pos.z += GameManager.obstacleSpeed * Time.smoothDeltaTime;
            }

            break;

            case GameState.InGameIdleAfterDeath:
            // After a death z is held where it is.
            _pos.x = 0;
            break;

            case GameState.PostGameBordersResize:
            _pos = transform.position;
            _pos.z = 0;
            break;

            case GameState.InGameOver:
            _pos = transform.position;
            _pos.z = 0;
            break;

            default:
            _pos.x = 0;
            break;
        }
        
        transform.position = _pos;
        transform.eulerAngles = Vector3.zero;
	}
}
