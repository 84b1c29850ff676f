/*
 * Cycles a SpriteRenderer through sprites, one frame per animInterval of elapsed time.
 */
using UnityEngine;

public class SpriteAnimator : MonoBehaviour {

	public Sprite[] sprites;
	public float animInterval = 1f;
	public SpriteRenderer spriteRenderer;

	float animTimer;
	int index;

	void Update () {

		if(animTimer >= animInterval) {
			index = (index + 1) % sprites.Length;
			spriteRenderer.sprite = sprites[index];
			// Subtracting rather than resetting keeps the leftover time, and at most one frame
			// advances per Update.
			animTimer -= animInterval;
		}

		animTimer += Time.deltaTime;
	}
}
