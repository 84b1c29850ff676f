/*
 * Keeps a rigidbody on a target by moving it there in FixedUpdate and in Update.
 */
using UnityEngine;

public class SpringEyeBaseJoint : MonoBehaviour {

	public Transform target;
	Rigidbody _r;

	/// <summary>
	/// Snaps to the target on enable so the body starts there.
	/// </summary>
	void OnEnable () {
		transform.position = target.position;
	}

	void Start () {
		_r = GetComponent<Rigidbody>();
	}

	void FixedUpdate () {
		_r.MovePosition(target.position);
	}

	void Update () {
		_r.MovePosition(target.position);

		// If the body sinks below the target, it is lifted to 0.1 above it.
		if(transform.position.y < target.position.y) {
			transform.position = target.position + Vector3.up * 0.1f;
		}
	}
}
