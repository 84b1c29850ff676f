/*
 * Each frame resets the object's up axis to world up, undoing any tilt.
 */
using UnityEngine;

public class KeepLookingUp : MonoBehaviour {

	void Update () {
        transform.up = Vector3.up;
    }
}
