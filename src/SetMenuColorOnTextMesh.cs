/*
 * Copies the menu material's colour onto this TextMesh every frame.
 */
using UnityEngine;

public class SetMenuColorOnTextMesh : MonoBehaviour {

	public Material menuTextsMaterial;

	void Update () {
		transform.GetComponent<TextMesh>().color = menuTextsMaterial.color;
	}
}
