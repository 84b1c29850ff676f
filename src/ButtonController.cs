/*
 * Animates a button's content vertically toward a pressed, appearing or resting height, and fires
 * its UnityEvent once per finished touch. buttonIsPressed must be set again every frame before
 * LateUpdate, which clears it.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ButtonController : MonoBehaviour {
	public bool buttonIsAppearing;
	[HideInInspector] public bool buttonIsPressed, didFinishTouch;
	public UnityEvent action;
	Vector3 originalPosition, appearPosition, activePosition, targetPosition;
	[Tooltip("Default: false. By default all buttons cancel any purchase process. Mark true if you want to purchase in-app with this button.")]
	public bool isInAppPurchaseButton;
	public float appearOffset = 1f, buttonPressOffset = 1f, animSpeed = 10, maxSpeed = 60;
	[Tooltip("Default: true. Only the character store buttons do not twerk after appearing (except the chosen one)")]
	public bool shouldTwerkAfterAppearing = true;
	public Transform buttonContent;
	Vector3 speed;
	AudioSource _tapSound;

	// Use this for initialization
	void Start () {
		targetPosition = originalPosition = buttonContent.localPosition;
		appearPosition = originalPosition + GameManager.OffsetFromHeight(appearOffset);
		activePosition = originalPosition + GameManager.OffsetFromHeight(buttonPressOffset);
		_tapSound = transform.GetComponent<AudioSource>();
		action.AddListener(PlayTapSound);
	}
	
	// Update is called once per frame
	void Update () {
		if(buttonIsPressed) {
			targetPosition = activePosition;
		}
		else {
			// At rest the button drifts with the gyro's y acceleration, at twice the press offset.
			if(buttonIsAppearing && shouldTwerkAfterAppearing)
				targetPosition = appearPosition;
			else
				targetPosition = originalPosition + Vector3.up * InputManager.gyroAcceleration.y * buttonPressOffset * 2;
		}
		
		// Animation stops only when both the speed and the distance to target are tiny (squared
		// length under 0.001), so a settled button costs nothing.
		if(speed.sqrMagnitude > 0.001f || (buttonContent.localPosition - targetPosition).sqrMagnitude > 0.001f) {
			// The rate is randomised by ±30% each frame, so buttons moving together drift slightly
			// out of step.
			speed.y = Mathf.SmoothStep(speed.y, targetPosition.y - buttonContent.localPosition.y, animSpeed * Random.Range(0.7f, 1.3f) * Time.deltaTime);
			// The speed is clamped to ±maxSpeed per second, scaled by frame time.
			speed.y = Mathf.Min(speed.y, maxSpeed * Time.deltaTime);
			speed.y = Mathf.Max(speed.y, -maxSpeed * Time.deltaTime);
			speed = GameManager.OffsetFromHeight(speed.y);
			buttonContent.localPosition += speed;
		}
	}

	/// <summary>
	/// LateUpdate runs after every Update, so a touch finished this frame triggers its action once
	/// and then the flags reset.
	/// </summary>
	void LateUpdate() {
		if(didFinishTouch) {
			// Ordinary buttons abort any in-progress purchase before their action runs.
			if(!isInAppPurchaseButton)
				InAppManager.CancelAllTransactions();
			action.Invoke();
			didFinishTouch = false;
		}
		buttonIsPressed = false;
	}

	void PlayTapSound() {
		_tapSound.Play();
	}
}
