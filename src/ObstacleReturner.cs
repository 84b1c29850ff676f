/*
 * Places a wide trigger beyond the frame's far edge and sends obstacles entering it back to their
 * pool.
 */
using UnityEngine;

public class ObstacleReturner : MonoBehaviour {

    public LayerMask obstaclesLayer;

	void Start () {
        Vector3 pos = transform.position;
        // With frame size (10, 20) and z scale 2, it sits at z 12 and is 30 wide.
        pos.z = GameManager.frameSize.y*0.5f + transform.localScale.z;
        transform.position = pos;

        pos = transform.localScale;
        pos.x = GameManager.frameSize.x*3;
        transform.localScale = pos;
	}

    void OnTriggerEnter (Collider col) {
        if (LayerMask.LayerToName(col.gameObject.layer) == "Obstacle") {
            if (col.transform.GetComponent<MovableObjectController>() != null) {
                col.transform.GetComponent<MovableObjectController>().ReturnToPool ();
            }
        }
    }
}
