/*
 * Stretches a trigger strip across the left half of the frame, just past its top edge, and adds a
 * point whenever an Obstacle-tagged collider enters during InGame.
 */
using UnityEngine;

public class ScoreCounter : MonoBehaviour {

	public GameLayout gameLayout;

	void Start () {
		Vector3 pos = transform.position;
		pos.x = -GameManager.frameSize.x * 0.25f;
		// The strip sits at x = -W/4 with width W/2, so it covers the left half of the frame.
		pos.z = GameManager.frameSize.y * 0.5f + transform.localScale.z * 0.25f;
		transform.position = pos;

		// set scale based on frame size
		Vector3 scale = transform.localScale;
		scale.x = GameManager.frameSize.x * 0.5f;
		
		transform.localScale = scale;
	}
	
	void OnTriggerEnter (Collider col) {
		if(col.tag == "Obstacle" && GameManager.gameState == GameState.InGame) {
			GameManager.score++;
		}
	}
}
