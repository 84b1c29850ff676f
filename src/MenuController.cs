/*
 * Slides a menu between its authored local position and a hidden one, driven by
 * GameManager.gameState: in appearState it moves in and switches to stateAfterAppearing, there it
 * tilts with InputManager's gyro rate, and in MenuButtonsDisappear it moves out and switches to
 * stateAfterDisappearing. It also fades, starts and delays stopping the menu music. Each Update
 * ends by moving toward targetPosition at speed units per second.
 */
using UnityEngine;

public class MenuController : MonoBehaviour {
    
    [Tooltip("Sequence: right, left")]
    public Transform menu;
    
    float hiddenYpos = -100f;
    public float speed = 200f;
    public float maxMusicVolume = 1;

    Vector3 originalPosition;
    Vector3 hiddenPosition;
    Vector3 targetPosition;

    public GameState appearState, stateAfterAppearing;
    /// <summary>
    /// Static, so one value is shared by all menus; when it is PreGameBordersResize, music fades
    /// and is stopped after hiding.
    /// </summary>
    public static GameState stateAfterDisappearing;

    bool menuActive;
    bool isFirstWoopSound = true;
    GameState gameState;

    public AudioSource fxAudio;
    public AudioClip enterManuAudioClip;
    public AudioSource menuMusic;

	void Awake () {
        hiddenYpos = GameManager.gameDepth * 0.5f;
        originalPosition = transform.localPosition;
        // The hidden offset is h = half the game depth upward plus h split along x and z by
        // angleAroundY; at 0 degrees it is (0, h, h).
        hiddenPosition = transform.localPosition + new Vector3(hiddenYpos * Mathf.Sin(GameManager.angleAroundY*Mathf.Deg2Rad), hiddenYpos, hiddenYpos * Mathf.Cos(GameManager.angleAroundY*Mathf.Deg2Rad));

        DeactivateMenu();

        ResizeMenuForSomeDevices();

        // Clamped because it is used as an AudioSource volume target.
        maxMusicVolume = Mathf.Clamp01(maxMusicVolume);
	}
    public bool shouldGetDisabledOnDeactivation;
	void Update () {
        gameState = GameManager.gameState;

        if (gameState == appearState) {
            targetPosition = originalPosition;

            if (!menuActive) {
                ActivateMenu();
            }

            if (!musicIsPaused) {
                // Fades in at 0.1 × deltaTime per frame, while a paused state fades out 20 times
                // faster.
                menuMusic.volume = Mathf.Lerp(menuMusic.volume, maxMusicVolume, Time.deltaTime * 0.1f);                
            } else {
                menuMusic.volume = Mathf.Lerp(menuMusic.volume, 0, Time.deltaTime * 2f);
            }
                        
            // Appearing ends once local y passes the target y minus 1; buttons then stop reporting
            // that they are appearing.
            if (transform.localPosition.y > targetPosition.y - 1) {
                GameManager.ChangeState(stateAfterAppearing);
                foreach (ButtonController button in transform.GetComponentsInChildren<ButtonController>()) {
                    button.buttonIsAppearing = false;
                }
            } else {
                foreach (ButtonController button in transform.GetComponentsInChildren<ButtonController>()) {
                    button.buttonIsAppearing = true;
                }
            }

        } else if (gameState == stateAfterAppearing) {

            Vector3 eulers = transform.eulerAngles;
            
            if (!musicIsPaused) {
                menuMusic.volume = maxMusicVolume;
            } else {
                menuMusic.volume = Mathf.Lerp(menuMusic.volume, 0, Time.deltaTime * 2f);
            }
            
            // Gyro y is treated as radians and scaled by 0.005, so the clamped maximum of 1 tilts
            // the menu by about 0.29 degrees.
            eulers.z = InputManager.gyroRotationRate.y * Mathf.Rad2Deg * 0.005f;
            transform.eulerAngles = eulers;

        } else if (menuActive && gameState == GameState.MenuButtonsDisappear) {

            targetPosition = hiddenPosition;

            if (stateAfterDisappearing == GameState.PreGameBordersResize) {
                menuMusic.volume = Mathf.Lerp(menuMusic.volume, 0, Time.deltaTime);
            }

            // Finishes once local y drops below half the hidden y; DeactivateMenu then snaps the
            // menu to the hidden position.
            if (transform.localPosition.y < targetPosition.y * 0.5f) {
                GameManager.ChangeState(stateAfterDisappearing);
                DeactivateMenu();
            }

        } else if (stateAfterDisappearing == GameState.PreGameBordersResize) {
            menuMusic.volume = Mathf.Lerp(menuMusic.volume, 0, Time.deltaTime);
        }
        
        transform.localPosition = Vector3.MoveTowards(transform.localPosition, targetPosition, speed * Time.deltaTime);

    }

    void ActivateMenu () {
        menu.gameObject.SetActive(true);
        transform.localPosition = hiddenPosition;
        menuActive = true;

        // Cancels a stop scheduled by DeactivateMenu, so music keeps playing if the menu returns
        // within 1.5 seconds.
        CancelInvoke("StopMusic");
        if (!menuMusic.isPlaying) {
            menuMusic.volume = 0;
            menuMusic.Play();
        }

        // Only the first activation can skip the entry sound, and only when
        // shouldSkipFirstWoopSound is set.
        if (!isFirstWoopSound || !shouldSkipFirstWoopSound) {
            fxAudio.PlayOneShot(enterManuAudioClip);
        }

        if (isFirstWoopSound) {
            isFirstWoopSound = false;
        }
    }
    void DeactivateMenu () {
        if (shouldGetDisabledOnDeactivation) {
            menu.gameObject.SetActive(false);
        }
        transform.localPosition = targetPosition = hiddenPosition;
        menuActive = false;

        if (stateAfterDisappearing == GameState.PreGameBordersResize) {
            Invoke("StopMusic", 1.5f);
        }
    }
    void StopMusic () {
        menuMusic.Stop();
    }
    bool musicIsPaused;
    public bool shouldSkipFirstWoopSound;
    public void PauseMusic () {
        musicIsPaused = true;
    }
    public void UnpauseMusic () {
        musicIsPaused = false;
    }

    void ResizeMenuForSomeDevices () {
        // Scale is divided by aspect × 1.779, as GameManager divides the game's sizes, so a 9:16
        // portrait screen (aspect about 0.5625) keeps roughly its size.
        transform.localScale /= Camera.main.aspect * 1.779f;
    }
}
