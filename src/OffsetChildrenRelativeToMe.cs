/*
 * At start, shifts each child of parent by GameManager.OffsetFromHeightWithZeroHeight of its
 * height above this object.
 */
using UnityEngine;

public class OffsetChildrenRelativeToMe : MonoBehaviour {

    public Transform parent;

	// Use this for initialization
	void Start () {
	    for (int i=0; i<parent.childCount; i++) {
            Vector3 pos = parent.GetChild(i).position - transform.position;
            parent.GetChild(i).position += GameManager.OffsetFromHeightWithZeroHeight(pos.y);
        }
	}
}
