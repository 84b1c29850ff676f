/*
 * Slides a gift button between its local origin and a hidden offset below the view. The button's
 * state moves from Appearing to Visible, or from Disappearing to Hidden, with Update stepping it
 * each frame.
 */
using UnityEngine;
using UnityEngine.Events;

public class GiftButtonController : MonoBehaviour {

    public float speed = 200;

    private enum GiftButtonState { Appearing, Visible, Disappearing, Hidden }
    /// <summary>
    /// Reset to Hidden when disabled, so a re-enabled button only moves after ActivateButton or
    /// DeactivateButton.
    /// </summary>
    private GiftButtonState curState;

    private Vector3 visiblePosition;
    private Vector3 hiddenPosition;

    public UnityEvent didDeactivate;

    void Awake() {
        visiblePosition = Vector3.zero;
        hiddenPosition = GameManager.OffsetFromHeight(-50);
    }

    void OnDisable() {
        curState = GiftButtonState.Hidden;
    }

    void Update() {
        if (curState == GiftButtonState.Appearing) {
            // Visible begins once y is within 1 unit of the target. Until then, child buttons are
            // flagged as appearing.
            if (transform.localPosition.y > visiblePosition.y - 1) {
                curState = GiftButtonState.Visible;
                foreach (ButtonController button in transform.GetComponentsInChildren<ButtonController>())
                    button.buttonIsAppearing = false;
            }
            else {
                foreach (ButtonController button in transform.GetComponentsInChildren<ButtonController>())
                    button.buttonIsAppearing = true;
            }
            transform.localPosition = Vector3.MoveTowards(transform.localPosition, visiblePosition, speed * Time.deltaTime);
        }
        else if (curState == GiftButtonState.Disappearing) {
            // Within 10 units of the hidden y, HideButton fires didDeactivate and disables the
            // object.
            if (transform.localPosition.y < hiddenPosition.y + 10) {
                curState = GiftButtonState.Hidden;
                HideButton();
            }
            transform.localPosition = Vector3.MoveTowards(transform.localPosition, hiddenPosition, speed * Time.deltaTime);
        }
    }

    public void ActivateButton() {
        gameObject.SetActive(true);
        curState = GiftButtonState.Appearing;
        // Snaps to the hidden spot first, so each activation slides in from the same place.
        transform.localPosition = hiddenPosition;
    }

    public void DeactivateButton() {
        curState = GiftButtonState.Disappearing;
        // Snaps to the visible spot, so the slide out starts from the shown position.
        transform.localPosition = visiblePosition;
    }

    void HideButton() {
        didDeactivate.Invoke();
        curState = GiftButtonState.Hidden;
        gameObject.SetActive(false);
    }
}
