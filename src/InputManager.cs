/*
 * Turns raw input into shared game input each frame, based on GameManager.gameState. In menu
 * states it raycasts touches or the mouse at menu buttons, flags the ButtonController it hits, and
 * builds clamped gyro values in static fields that MenuController reads. In play states it sets
 * GameManager.isPlayerActive for the left and right screen halves. On the macOS editor and player,
 * mouse and keyboard replace touch.
 */
using UnityEngine;

public class InputManager : MonoBehaviour {

    public LayerMask menuMask;
    public LayerMask groundPlaneMask;
    
    /// <summary>
    /// Static so any script can read them; Awake zeroes both, and they change only in menu states,
    /// keeping their last values during play.
    /// </summary>
    public static Vector2 gyroRotationRate;
    public static Vector2 gyroAcceleration;

    private GameState gameState;
    private float acc;

    void Awake () {
        gyroRotationRate = Vector2.zero;
        gyroAcceleration = Vector2.zero;
    }
    
	// Update is called once per frame
	void Update () {
        gameState = GameManager.gameState;

        switch (gameState) {

            case GameState.InMainMenu:
            case GameState.InCharacterStore:
            case GameState.InCoinStore:
            case GameState.InGameOver:
            GetMenuTouches ();

            // The unbiased rate is added each frame without deltaTime scaling, and the running sum
            // is clamped to [-1, 1]; 0.9 plus a reading of 0.3 gives 1.
            gyroRotationRate.x = Mathf.Clamp(gyroRotationRate.x + Input.gyro.rotationRateUnbiased.x, -1, 1);
            gyroRotationRate.y = Mathf.Clamp(gyroRotationRate.y + Input.gyro.rotationRateUnbiased.y, -1, 1);

            // Takes whichever of z and x user acceleration has the larger magnitude, keeping its
            // sign, so -0.4 on z beats 0.2 on x.
            acc = Mathf.Abs(Input.gyro.userAcceleration.z) > Mathf.Abs(Input.gyro.userAcceleration.x) ? Input.gyro.userAcceleration.z : Input.gyro.userAcceleration.x;
            // Eases toward that value by 5 × deltaTime per frame, smoothing spikes, then clamps to
            // [-1, 1].
            gyroAcceleration.y = Mathf.Clamp(Mathf.Lerp(gyroAcceleration.y, acc, Time.deltaTime * 5), -1, 1);

            break;

            case GameState.InGameIdleAfterDeath:
            case GameState.InGame:
            GetInGameTouches ();
            break;

            default:
            break;
        }
	}

    private void GetMenuTouches () {
        if (Application.platform != RuntimePlatform.OSXEditor && Application.platform != RuntimePlatform.OSXPlayer ) {
            if (Input.touchCount > 0) {
                foreach (Touch touch in Input.touches) {
                    Ray ray = Camera.main.ScreenPointToRay(touch.position);
                    RaycastHit hit;
                    // The return value is ignored; when nothing on menuMask lies within 100 units,
                    // hit.transform stays null and no button is flagged.
                    Physics.Raycast(ray, out hit, 100, menuMask);

                    ButtonController button = null;
                    if (hit.transform != null) {
                        button = hit.transform.GetComponent<ButtonController>();
                    }
                    if (button != null) {
                        if (touch.phase == TouchPhase.Ended) {
                            button.didFinishTouch = true;
                        }
                        // Set on every frame the touch stays over the button, while didFinishTouch
                        // is set only in the frame the touch ends.
                        button.buttonIsPressed = true;
                    }
                }
            }
        } else {
            if (Input.GetMouseButtonDown(0) || Input.GetMouseButton(0)) {
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                RaycastHit hit;
                Physics.Raycast(ray, out hit, 100, menuMask);
                ButtonController button = null;
                if (hit.transform != null) {
                    button = hit.transform.GetComponent<ButtonController>();
                }
                if (button != null) {
                    button.buttonIsPressed = true;
                }
            } else if (Input.GetMouseButtonUp(0)) {
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                RaycastHit hit;
                Physics.Raycast(ray, out hit, 100, menuMask);
                ButtonController button = null;
                if (hit.transform != null) {
                    button = hit.transform.GetComponent<ButtonController>();
                }
                if (button != null) {
                    button.didFinishTouch = true;
                }
            }
        }
    }   
    
    private void GetInGameTouches () {
        // Cleared first so a side counts as active only while something holds it this frame.
        GameManager.isPlayerActive[0] = GameManager.isPlayerActive[1] = false;
        if (Application.platform != RuntimePlatform.OSXEditor && Application.platform != RuntimePlatform.OSXPlayer ) {
            if (Input.touchCount > 0) {
                foreach (Touch touch in Input.touches) {
                    // Screen.width/2 is integer division: on a 1080-pixel screen x below 540
                    // drives player 0, the rest player 1, and touches on both halves set both.
                    if (touch.position.x < Screen.width/2) {
                        GameManager.isPlayerActive[0] = true;
                    } else {
                        GameManager.isPlayerActive[1] = true;
                    }
                }
            }
        } else {
            if (Input.GetMouseButton(0)) {
                if (Input.mousePosition.x < Screen.width/2) {
                    GameManager.isPlayerActive[0] = true;
                } else {
                    GameManager.isPlayerActive[1] = true;
                }
            }

            if (Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow)) {
                GameManager.isPlayerActive[1] = true;
            }
            if (Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow)) {
                GameManager.isPlayerActive[0] = true;
            }
        }
    }
    
}
