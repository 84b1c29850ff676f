using UnityEngine;

/// <summary>
/// The in-game boost bar. GameLayout writes energyFill every frame; the fill's x scale follows it.
/// </summary>
public class EnergyBarController : MonoBehaviour {

	[Range(0f,1f)]public float energyFill;
	public Transform fill;

	void LateUpdate () {
		Vector3 scale = fill.localScale;
		scale.x = energyFill;
		fill.localScale = scale;
	}
}
