/*
 * Scales each child pupil by its distance from a target that eases toward the store target in
 * store and game-over states, and toward the shared in-game target otherwise.
 */
using UnityEngine;

public class RobotEyeController : MonoBehaviour {

	public EyeController eyeController;
	Transform[] pupils;
	Vector3 pupilTargetPos;

	public float bigScale;
	public float medScale;
	public float smallScale;

	public float bigScaleSqrDistance = 0.2f;

	// Cache
	GameState _gameState;

	void Start () {
		// Cache pupils
		pupils = new Transform[transform.childCount];
		for(int i = 0; i < transform.childCount; i++) {
			pupils[i] = transform.GetChild(i);
		}

		pupilTargetPos = Vector3.zero;
	}

	void Update () {

		_gameState = GameManager.gameState;

		if(_gameState == GameState.CharacterStoreButtonsAppear || 
		   _gameState == GameState.InCharacterStore || 
		   _gameState == GameState.GameOverButtonsAppear || 
		   _gameState == GameState.InGameOver) {
			pupilTargetPos = Vector3.Lerp(pupilTargetPos, eyeController.pupilTargetPosInStore, Time.deltaTime * 5f);
		}
		else {
			pupilTargetPos = Vector3.Lerp(pupilTargetPos, EyeController.pupilTargetPosInGame, Time.deltaTime * 5f);
		}

		for(int i = 0; i < pupils.Length; i++) {
			float sqrDist = (pupils[i].localPosition - pupilTargetPos).sqrMagnitude;
			if(sqrDist < bigScaleSqrDistance) {
				pupils[i].localScale = Vector3.one * bigScale;
			}
			else if(sqrDist < bigScaleSqrDistance * 4f) {
				pupils[i].localScale = Vector3.one * medScale;
			}
			else {
				pupils[i].localScale = Vector3.one * smallScale;
			}
		}
	}
}
