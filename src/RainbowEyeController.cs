/*
 * Animates stacked sprite rings that grow toward maxScale. When a ring and its neighbour are both
 * full, the neighbour restarts one step below the ring after it and gets the next colour, so the
 * colours keep cycling outward.
 */
using UnityEngine;

public class RainbowEyeController : MonoBehaviour {

	public Color[] rainbowColors;
	public Transform[] colorTransforms;
	SpriteRenderer[] colorRenderers;
	float[] colorTransformScales;
	int count;
	float scaleDelta;
	int colorIndex;

	public float maxScale = 1f;
	public float animSpeed = 1f;

	public int maxSortingOrder = 20;
	public int sortingOrderDelta = 10;

	void OnEnable () {
		count = colorTransforms.Length;
		colorTransformScales = new float[count];
		colorRenderers = new SpriteRenderer[count];
		// With 5 rings, scaleDelta is 0.25, giving start scales of 0, 0.25, 0.5, 0.75 and 1.
		scaleDelta = 1f / (count - 1);

		for(int i = 0; i < count; i++) {
			colorTransformScales[i] = i * scaleDelta;
			colorRenderers[i] = colorTransforms[i].GetComponent<SpriteRenderer>();
			colorRenderers[i].color = rainbowColors[Random.Range(0, rainbowColors.Length)];

			// The colour index steps by 3 through the palette and wraps.
			colorIndex = (colorIndex + 3) % rainbowColors.Length;
		}
	}

	void Update () {
		int nextIndex = 0;
		int afterNextIndex = 0;

		for (int i = 0; i < count; i++) {
			nextIndex = i + 1;
			if(nextIndex >= count) nextIndex = 0;

			afterNextIndex = nextIndex + 1;
			if(afterNextIndex >= count) afterNextIndex = 0;

			colorTransformScales[i] = Mathf.Min(maxScale, colorTransformScales[i] + animSpeed * Time.deltaTime);

			// Bigger rings get lower sorting orders, so smaller rings draw on top; for example, 20
			// - (int)(10 × 0.5) = 15.
			colorRenderers[i].sortingOrder = maxSortingOrder - (int)(sortingOrderDelta * colorTransformScales[i]);
			
			if(colorTransformScales[i] == maxScale && colorTransformScales[nextIndex] == maxScale) {

				// The restarted ring's scale is floored at 0.
				colorTransformScales[nextIndex] = Mathf.Max(0, colorTransformScales[afterNextIndex] - scaleDelta);

				colorRenderers[nextIndex].color = rainbowColors[colorIndex];
				colorIndex = (colorIndex + 3) % rainbowColors.Length;
			}

		}

		for(int i = 0; i < count; i++) {
			colorTransforms[i].localScale = Vector3.one * colorTransformScales[i];
		}
	}
}
