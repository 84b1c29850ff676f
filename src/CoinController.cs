using UnityEngine;

/// <summary>
/// A coin on the track. It is collected when the eye on its side reaches it: their boxes overlap
/// in x and z, the eye's box being GameManager.playerSize wide.
/// </summary>
public class CoinController : MonoBehaviour {

	[HideInInspector]
	public Transform currentCharacter;

	private BoxCollider box;

	void Awake () {
		box = GetComponent<BoxCollider>();
	}

	void Update () {
		if (GameManager.gameState != GameState.InGame || currentCharacter == null) {
			return;
		}

		Vector3 coinCenter = transform.position;
		Vector3 coinSize = transform.lossyScale;
		if (box != null) {
			coinCenter = box.bounds.center;
			coinSize = box.bounds.size;
		}

		Vector3 characterPos = currentCharacter.position;
		float reachX = (GameManager.playerSize + coinSize.x) * 0.5f;
		float reachZ = (GameManager.playerSize + coinSize.z) * 0.5f;

		if (Mathf.Abs(characterPos.x - coinCenter.x) < reachX && Mathf.Abs(characterPos.z - coinCenter.z) < reachZ) {
			GameManager.coins++;
			GetComponent<MovableObjectController>().ReturnToPool();
		}
	}
}
