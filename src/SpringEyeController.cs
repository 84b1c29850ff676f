/*
 * Switches a chain of rigidbody joints between a kinematic rest pose and live physics according to
 * game state. While kinematic, Update activates the spring in the pregame, in-game and game-over
 * states once the eye is above y = -3. In the character store it activates only after a setup
 * frame and when "VisualUnlocked8" is 1. While live, it returns to kinematic in either
 * border-resize state, and DeactivateSpring lays the joints back out.
 */
using UnityEngine;

[RequireComponent (typeof (EyeController))]
public class SpringEyeController : MonoBehaviour {

	public Rigidbody[] spiralJoints;

	float yOffsetBetweenJoints = -0.3f;

	/// <summary>
	/// True after DeactivateSpring and false after ActivateSpring.
	/// </summary>
	bool isKinematic = true;

	// Internal state
	bool didSetStoreEyePosition;

	// Cache
	GameState _gameState;

	void OnEnable () {

		if(GameManager.gameState == GameState.InGame) {
			if(transform.position.y > -3) {
				ActivateSpring();
			}
		}
	}

	void OnDisable () {
		DeactivateSpring();
	}

	void Update () {
		_gameState = GameManager.gameState;

		if(isKinematic) {
			if(_gameState == GameState.CharacterStoreButtonsAppear) {
				// The first store frame hides the joints and moves them below the eye; later
				// frames may activate them.
				if(!didSetStoreEyePosition) {
					for(int i = 0; i < spiralJoints.Length; i++) {
						spiralJoints[i].gameObject.SetActive(false);
						spiralJoints[i].transform.position = transform.position + GameManager.OffsetFromHeight(-3f);
					}
					didSetStoreEyePosition = true;
				}
				else if(transform.position.y > -3 && PlayerPrefs.GetInt("VisualUnlocked8", 0) == 1) {
					ActivateSpring();
				}
			}
			else if(_gameState == GameState.PreGamePlayersAppear || 
			        _gameState == GameState.InGame || 
			        _gameState == GameState.InGameOver) {
				if(transform.position.y > -3) {
					ActivateSpring();
				}
			}
			else {
				// Leaving the store clears the flag so the next visit repeats the setup.
				didSetStoreEyePosition = false;
			}
		}
		else if(_gameState == GameState.PreGameBordersResize || _gameState == GameState.PostGameBordersResize) {
			DeactivateSpring();
		}
	}

	public void ActivateSpring () {
		isKinematic = false;

		for(int i = 0; i < spiralJoints.Length; i++) {
			spiralJoints[i].isKinematic = false;
			// Also reactivates joints that the store setup hid.
			spiralJoints[i].gameObject.SetActive(true);
		}
	}

	public void DeactivateSpring () {
		isKinematic = true;

		for(int i = 0; i < spiralJoints.Length; i++) {
			spiralJoints[i].isKinematic = true;
		}

		didSetStoreEyePosition = false;

		// Requires at least one joint. When the parent has an Animation, the reset waits for the
		// clip's length through Invoke by name.
		Animation anim = spiralJoints[0].transform.parent.GetComponent<Animation>();
		if(anim != null) {
			anim.Play();
			Invoke("ResetSpring", anim.clip.length);
		}
		else {
			ResetSpring();
		}
	}

	void ResetSpring () {
		for(int i = 0; i < spiralJoints.Length; i++) {
			// Joint i goes to local z = -0.3 × i, so joint 3 sits at -0.9.
			spiralJoints[i].transform.localPosition = Vector3.forward * yOffsetBetweenJoints * i;
			spiralJoints[i].transform.localRotation = Quaternion.identity;
		}
	}
}
