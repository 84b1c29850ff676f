/*
 * Sets the renderer's sorting layer by name and its sorting order once at Start.
 */
using UnityEngine;

[RequireComponent (typeof (Renderer))]
public class SetRenderLayer : MonoBehaviour {

	public int sortingOrder = 150;
	public string renderLayerName = "Default";

	void Start () {
		transform.GetComponent<Renderer>().sortingLayerName = renderLayerName;
		transform.GetComponent<Renderer>().sortingOrder = sortingOrder;
	}
}
