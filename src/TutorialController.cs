/*
 * Runs a phased tutorial overlay. StartNewPhase moves through phases 0 to 3, which show the
 * right-side hints, the left-side hints, the energy-bar hint and a "let's go" fade. LateUpdate
 * watches isTutorialPaused and plays the current phase's in or out animation when it changes. It
 * also fades the listed audio sources while paused and counts down the phase 2 and phase 3 timers
 * until EndTutorial resets to phase -1. The object switches itself off soon after it starts, and
 * again one second after it ends. StartNewPhase switches it back on.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialController : MonoBehaviour {
    /// <summary>
    /// -1 means no phase is active; the first StartNewPhase makes it 0. Values above 3 only log an
    /// error in StartAnimations and EndAnimations.
    /// </summary>
    private int currentPhase = -1;
    public PlayerController[] players;

    public Animation[] animationsLeft;
    public Animation[] animationsRight;
    public Animation energyBar;
    public Animation letsGo;

    public Text[] tutorialLabels;

    public bool playingTutorial = false;

    /// <summary>
    /// A negative speed plays a clip backwards; AnimateElementsOut uses it for every element except
    /// index 1.
    /// </summary>
    public float fadeOutAnimSpeed = -2f;

    public bool isEnergyBarActive = true;
    public bool isLetsGoActive = true;
    public bool isTutorialPaused = false;
    /// <summary>
    /// Holds last frame's pause flag so LateUpdate can react only on the frame the flag changes.
    /// </summary>
    private bool wasTutorialPaused = false;
    public bool holdTapMode = false;

    public float preTextTimer = 1f;
    /// <summary>
    /// The initial* fields are overwritten in Start with the inspector values, and StartNewPhase
    /// restores the timers from them.
    /// </summary>
    private float initialPreTextTimer = 2f;
    public float energyBarTextTimer = 2f;
    public float letsGoTextTimer = 2f;
    private float initialEnergyBarTextTimer = 2f;
    private float initialLetsGoTextTimer = 2f;
    private bool didStartEnergyBarAnimation = false;

    public Text energyBarTextMesh;
    public TextMesh letsGoTextMesh;

    public AudioSource[] muteOnPause;
    private float[] defaultVolumes;
    
    /// <summary>
    /// Per instance, so each new tutorial's own labels get the font swap and scale once.
    /// </summary>
    private bool languageApplied = false;

    void Awake() {
        if (!languageApplied) {
            // Awake runs the swap once; the languageApplied flag stops a repeat on this instance.
            Font defaultFont = Resources.GetBuiltinResource(typeof(Font), "Arial.ttf") as Font;
            if (LocalizationManager.Instance.UseDefaultFont) {
                float newFontScale = LocalizationManager.Instance.DefaultFontScale;

                for (int i = 0; i < tutorialLabels.Length; i ++) {
                    Text label = tutorialLabels[i];
                    label.font = defaultFont;
                    // The cast truncates; for example 35 * 0.9 = 31.5 becomes 31.
                    label.fontSize = (int)(label.fontSize * newFontScale);
                }

                // ENERGY BAR TEXT
                energyBarTextMesh.font = defaultFont;
                energyBarTextMesh.fontSize = (int)(energyBarTextMesh.fontSize * newFontScale);
            }
            languageApplied = true;
        }
    }

    void Start () {
        initialEnergyBarTextTimer = energyBarTextTimer;
        initialLetsGoTextTimer = letsGoTextTimer;
        initialPreTextTimer = preTextTimer;

        var LanguageDictionary = LocalizationManager.Instance.LanguageDictionary();
        // When a key is missing, the text keeps its authored value.
        if(LanguageDictionary.ContainsKey("LET'S GO!")){
            letsGoTextMesh.text = LanguageDictionary["LET'S GO!"];
        }

        if(LanguageDictionary.ContainsKey("KEEP EYES TOGETHER TO BOOST")){
            energyBarTextMesh.text = LanguageDictionary["KEEP EYES TOGETHER TO BOOST"];
        }

        // Captured once here as the volumes a tutorial pause eases back to; a change made afterwards
        // is not recorded.
        defaultVolumes = new float[muteOnPause.Length];
		for(int i = 0; i < muteOnPause.Length; ++i){
			defaultVolumes[i] = muteOnPause[i].volume;
		}

        // Labels start out showing the tap-and-hold text.
        SetTutorialMode(true);
    }

    int frameCountAfterStart = 0;
    bool didDisableAfterGameStart = false;
    void LateUpdate() {
        if (!didDisableAfterGameStart) {
            // The count passes 1 on the third LateUpdate, and the object is deactivated then. The
            // flag keeps this to once per instance.
            if (frameCountAfterStart > 1) {
                gameObject.SetActive(false);
                didDisableAfterGameStart = true;
            }
            frameCountAfterStart++;
        }

        // On entering pause, the labels follow holdTapMode and the current phase animates in. On
        // leaving pause, it animates out.
        if (isTutorialPaused && !wasTutorialPaused) {
            SetTutorialMode(holdTapMode);
            StartAnimations();
        } else if (!isTutorialPaused && wasTutorialPaused) {
            EndAnimations();
        }

        if(playingTutorial){
            if(isTutorialPaused){
                for(int i = 0; i < muteOnPause.Length; ++i){
    				// Eases toward silence each frame; at 5 per second the volume falls to about a
    				// third after roughly a fifth of a second. The resume branch eases back to the
    				// stored default volumes.
    				muteOnPause[i].volume = Mathf.Lerp(muteOnPause[i].volume, 0, Time.deltaTime * 5);
    			}
            }else{
                for(int i = 0; i < muteOnPause.Length; ++i){
    				// Mathf.Lerp clamps its t to 1, so a frame longer than 0.2 s jumps straight to
    				// the target volume.
    				muteOnPause[i].volume = Mathf.Lerp(muteOnPause[i].volume, defaultVolumes[i], Time.deltaTime * 5);
    			}
            }
        }

        // The neutral-position check runs only on the frame the timer drops below zero. Setting it
        // to 0 afterwards makes the > 0 guard skip this block from then on.
        if (currentPhase == 2 && energyBarTextTimer > 0) {
            energyBarTextTimer -= Time.deltaTime;
            if (energyBarTextTimer < 0 && players[0].isInNeutralPosition && players[1].isInNeutralPosition) {
                EndAnimations();
                energyBarTextTimer = 0;
            }
        }
        // With the default 1 s and 2 s timers, the fade-in starts about 1 s into phase 3 and
        // EndTutorial runs about 2 s later.
        if (currentPhase == 3 && isLetsGoActive) {
            if (preTextTimer > 0) {
                preTextTimer -= Time.deltaTime;
            } else {
                // Exact float equality holds only on the first counting frame, because the timer
                // is assigned straight from the stored initial value until then.
                if (letsGoTextTimer == initialLetsGoTextTimer) {
                    StartAnimations();
                }

                letsGoTextTimer -= Time.deltaTime;
                if (letsGoTextTimer <= 0) {
                    EndTutorial();
                }
            }
        }

        // Must stay last so that next frame's edge checks compare against this frame's flag.
        wasTutorialPaused = isTutorialPaused;
    }

    /// <summary>
    /// The out animation for phase 2 has to run before the increment, because EndAnimations
    /// branches on currentPhase. The timers are reset afterwards for the new phase.
    /// </summary>
    public void StartNewPhase() {
        gameObject.SetActive(true);
        if (currentPhase == 2) {
            EndAnimations();
        }
 
        currentPhase++;

        isLetsGoActive = true;
        preTextTimer = initialPreTextTimer;
        letsGoTextTimer = initialLetsGoTextTimer;
        energyBarTextTimer = initialEnergyBarTextTimer;

        // Phase 2 shows the energy bar at once, while phase 3 waits for LateUpdate's pre-text
        // timer. Phases 0 and 1 start nothing here; their hints appear when the pause flag turns
        // true.
        if (currentPhase == 2) {
            isTutorialPaused = false;
            isEnergyBarActive = true;
            StartAnimations();
        } else if (currentPhase == 3) {
            isTutorialPaused = false;
            isEnergyBarActive = false;
            isLetsGoActive = true;
        }
    }

    /// <summary>
    /// EndAnimations must run while currentPhase still holds the ending phase. The one-second delay
    /// before deactivating leaves time for that out animation to play.
    /// </summary>
    public void EndTutorial() {
        isTutorialPaused = false;
        isLetsGoActive = false;
        isEnergyBarActive = false;
        playingTutorial = false;
        EndAnimations();
        currentPhase = -1;
        didStartEnergyBarAnimation = false;
        Invoke("DisableMe", 1f);
    }

    void StartAnimations() {
        if (currentPhase == -1) {
        } else if (currentPhase == 0) {
            AnimateElementsIn(GameSide.Right);
        } else if (currentPhase == 1) {
            AnimateElementsIn(GameSide.Left);
        } else if (currentPhase == 2) {
            // Plays on the first entry to phase 2, and again after the text timer has run out.
            if (energyBarTextTimer <= 0 || !didStartEnergyBarAnimation) {
                energyBar["TapHold"].speed = 1;
                energyBar.Play("TapHold");
                didStartEnergyBarAnimation = true;
            }
        } else if (currentPhase == 3) {
            letsGo["FadeIn"].speed = 1;
            letsGo.Play("FadeIn");
        } else {
            Debug.LogError("Phase out of range!");
        }
    }

    void EndAnimations() {
        if (currentPhase == -1) {
        } else if (currentPhase == 0) {
            AnimateElementsOut(GameSide.Right);
        } else if (currentPhase == 1) {
            AnimateElementsOut(GameSide.Left);
        } else if (currentPhase == 2) {
            // Before the text timer runs out, ending phase 2 leaves the energy bar as it is.
            if (energyBarTextTimer <= 0) {
                energyBar["TapHold"].speed = -1;
                energyBar.Play("TapHold");
            }
        } else if (currentPhase == 3) {
            // Speed -1 runs the same FadeIn clip backwards as a fade-out.
            letsGo["FadeIn"].speed = -1;
            letsGo.Play("FadeIn");
        } else {
            Debug.LogError("Phase out of range!");
        }
    }

    void AnimateElementsIn(GameSide side) {
        // Only Left and Right continue, using the inspector array; Both and Neither return with
        // nothing played.
        Animation[] animations = new Animation[2];
        if (side == GameSide.Left) {
            animations = animationsLeft;
        } else if (side == GameSide.Right) {
            animations = animationsRight;
        } else {
            return;
        }

        // Reading index 1 requires each side's array to have at least two entries. ClampForever
        // keeps that element on its last frame.
        if (animations[1] != null) {
            animations[1].wrapMode = WrapMode.ClampForever;
        }
        foreach (Animation anim in animations) {
            if (anim == null) {
               continue;
            }
			string animName = "TapHold";
			if(!holdTapMode){
				animName = "Release";
			}
            anim[animName].speed = 1f;
            anim.Play(animName);
        }
    }

    void AnimateElementsOut(GameSide side) {
        Animation[] animations = new Animation[2];
        if (side == GameSide.Left) {
            animations = animationsLeft;
        } else if (side == GameSide.Right) {
            animations = animationsRight;
        } else {
            return;
        }

        if (animations[1] != null) {
            // Once lets this element stop after its out play instead of holding the clamped pose.
            animations[1].wrapMode = WrapMode.Once;
        }
        for (int i = 0; i < animations.Length; i++) {
            if (animations[i] == null) {
               continue;
            }
			string animName = "TapHold";
			if(!holdTapMode){
				animName = "Release";
			}
			
            // Both branches start from the clip's end (normalizedTime 1). Index 1 plays forward
            // from there, and the others run backwards at fadeOutAnimSpeed, which is twice normal
            // speed at the default -2.
            if (i == 1) {
                animations[i][animName].speed = 1;
            } else {
                animations[i][animName].speed = fadeOutAnimSpeed;
            }
            animations[i][animName].normalizedTime = 1;
            animations[i].Play(animName);
        }
    }

    /// <summary>
    /// Every label gets the same text, with built-in English fallbacks when a key is missing.
    /// </summary>
    public void SetTutorialMode(bool holdTap) {
		var LanguageDictionary = LocalizationManager.Instance.LanguageDictionary();
		string tapAndHoldLabel = LanguageDictionary.ContainsKey("TAP AND HOLD") ? LanguageDictionary["TAP AND HOLD"] : "Tap and\nHold";
		string releaseLabel = LanguageDictionary.ContainsKey("RELEASE") ? LanguageDictionary["RELEASE"] : "Release";
        foreach (Text label in tutorialLabels) {
            label.text = holdTap ? tapAndHoldLabel : releaseLabel;
        }
    }

    /// <summary>
    /// EndTutorial calls this through Invoke by its string name, so renaming it breaks that call.
    /// </summary>
    void DisableMe() {
        gameObject.SetActive(false);
    }
}
/// <summary>
/// Only Left and Right are handled by the element animation methods.
/// </summary>
public enum GameSide {
    Left,
    Right,
    Both,
    Neither
}
