/*
 * Keeps reusable objects as children of this transform. Taking an object activates it and
 * unparents it so it leaves the pool, and AddTransform moves an object to the pool, reparents it
 * and, by default, deactivates it.
 */
using UnityEngine;
using System.Collections.Generic;

public class PoolController : MonoBehaviour {

	private Transform[] _transforms;

	public bool shouldKeepChildrenDisabled = true;

	/// <summary>
	/// This is a snapshot taken in Awake and is not updated as children leave or return.
	/// </summary>
	public Transform[] transforms {
		get {
			return _transforms;
		}
	}

	public void Awake () {
		_transforms = new Transform[transform.childCount];
		for(int i = 0; i < transform.childCount; i++) {
			_transforms[i] = transform.GetChild(i);
		}

	}

	public Transform GetRandomTransform () {

		if(transform.childCount > 0) {

			// The integer Random.Range excludes its upper bound, so every child index can be
			// chosen.
			Transform _transform = transform.GetChild(Random.Range(0, transform.childCount));
			_transform.gameObject.SetActive(true);
			_transform.parent = null;
			return _transform;
		}

		return null;
	}

	/// <summary>
	/// Picks at random among children that share the exact name, and returns null when none match.
	/// </summary>
	public Transform GetTransformWithName (string name) {
		
		List<int> itemIndexList = new List<int>();
		for(int i = 0; i < transform.childCount; i++) {
			if(transform.GetChild(i).name == name) {
				itemIndexList.Add(i);
			}
		}
		
		Transform selectedItem = null;
		if(itemIndexList.Count > 0) {
			selectedItem = transform.GetChild(itemIndexList[Random.Range(0, itemIndexList.Count)]);
		}
		
		if(selectedItem != null) {
			selectedItem.gameObject.SetActive(true);
			selectedItem.parent = null;
		}

		return selectedItem;
	}

	public void AddTransform (Transform _transform) {
		
		_transform.position = transform.position;
		_transform.SetParent(transform);
		
		if(shouldKeepChildrenDisabled) {
			_transform.gameObject.SetActive(false);
		}
	}
	
}
