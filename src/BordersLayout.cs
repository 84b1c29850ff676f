/*
 * Slides two mirrored sets of four border walls (right-menu and left-menu) between full-screen,
 * half-screen and off-screen layouts as GameManager moves through its pre-game and post-game
 * states. Awake copies the frame, border and player sizes from GameManager, precomputes every
 * target position and scales the wall meshes. Start snaps to the full layout of whichever menu is
 * active. Update then animates toward the half layout before play and back to the full layout
 * after it, and calls GameManager.ChangeState itself once the walls arrive. Every array is indexed
 * Top, Bottom, Left, Right and needs at least four entries.
 */
using UnityEngine;

public class BordersLayout : MonoBehaviour {
	[Tooltip("Sequence: Top, Bottom, Left, Right")]
	public Transform[] bordersRight;
	[Tooltip("Sequence: Top, Bottom, Left, Right")]
	public Transform[] bordersLeft;
	Vector3[] halfScreenRightPositions, halfScreenLeftPositions, fullScreenPositions, offScreenRightPositions, offScreenLeftPositions;
	public float halfBorderAnimSpeed = 20;
	public float fullBorderAnimSpeed = 20;
	Vector2 frameSize;
	float borderSize, playerSize;
	GameState gameState;

	void Awake() {
		frameSize = GameManager.frameSize;
		borderSize = GameManager.borderSize;
		playerSize = GameManager.playerSize;
		FindBorderPositions();
		ScaleBorders();
	}

	void Start() {
		InstantlyActivateFullBorder(GameManager.rightMenuActive);
	}

	void Update() {
		gameState = GameManager.gameState;

		// Both pre-game states keep easing toward the half layout, so the walls keep settling
		// after the state has moved on to PreGamePlayersAppear.
		if(gameState == GameState.PreGameBordersResize || gameState == GameState.PreGamePlayersAppear) {
			for(int i = 0; i < 4; i++) {
				// Lerp with a per-frame factor covers a fixed fraction of the remaining gap each
				// frame, so the walls never land exactly; the 0.2 tolerance below ends the resize.
				bordersRight[i].position = Vector3.Lerp(bordersRight[i].position, halfScreenRightPositions[i], halfBorderAnimSpeed * Time.deltaTime);
				bordersLeft[i].position = Vector3.Lerp(bordersLeft[i].position, halfScreenLeftPositions[i], halfBorderAnimSpeed * Time.deltaTime);
			}

			if(gameState == GameState.PreGameBordersResize) {
				// One of these two walls already sits at its target, because Start placed it at
				// the full layout. Only the set that was off-screen must slide in: for a 10-wide
				// frame, the left set's left wall moves from -15 toward -5.
				if(bordersRight[3].position.x < frameSize.x * 0.5f + 0.2f) {
					if(bordersLeft[2].position.x > -frameSize.x * 0.5f - 0.2f) {
						GameManager.ChangeState(GameState.PreGamePlayersAppear);
					}
				}
			}
		}
		else if(gameState == GameState.PostGameBordersResize) {
			// MoveTowards moves at a constant speed and stops exactly on target, unlike the Lerp
			// above.
			GraduallyActivateFullBorder(GameManager.rightMenuActive);

			// The check passes when the right set's left wall reaches -frame/2 or the left set's
			// right wall reaches +frame/2, whichever set is expanding. The walls are then snapped
			// so no leftover gap remains.
			if(bordersRight[2].position.x < fullScreenPositions[2].x + 0.01f || bordersLeft[3].position.x > fullScreenPositions[3].x - 0.01f) {
				InstantlyActivateFullBorder(GameManager.rightMenuActive);
				GameManager.ChangeState(GameState.GameOverButtonsAppear);
			}
		}
	}

	public void GraduallyActivateFullBorder(bool right) {
		for(int i = 0; i < 4; i++) {
			bordersRight[i].position = Vector3.MoveTowards(bordersRight[i].position, right?fullScreenPositions[i]:offScreenRightPositions[i], fullBorderAnimSpeed * Time.deltaTime);
			bordersLeft[i].position = Vector3.MoveTowards(bordersLeft[i].position, right?offScreenLeftPositions[i]:fullScreenPositions[i], fullBorderAnimSpeed * Time.deltaTime);
		}
	}

	public void InstantlyActivateFullBorder(bool right) {
		for(int i = 0; i < 4; i++) {
			bordersRight[i].position = right?fullScreenPositions[i]:offScreenRightPositions[i];
			bordersLeft[i].position = right?offScreenLeftPositions[i]:fullScreenPositions[i];
		}
	}

	void FindBorderPositions() {
		// Full layout: the top wall sits half a player above the frame edge, leaving room for the
		// player strip. With a 10x16 frame and playerSize 1, top z = 8.5, bottom z = -8, and the
		// walls are at x = -5 and 5.
		fullScreenPositions = new Vector3[] {
			new Vector3(0, 0, frameSize.y * 0.5f + playerSize * 0.5f),
			new Vector3(0, 0, -frameSize.y * 0.5f),
			new Vector3(-frameSize.x * 0.5f, 0, 0),
			new Vector3(frameSize.x * 0.5f, 0, 0)
		};

		// The full layout shifted left by one frame width (top x = -10, walls at -15 and -5), so
		// the set waits just outside the visible frame.
		offScreenLeftPositions = new Vector3[] {
			new Vector3(-frameSize.x, 0, frameSize.y * 0.5f + playerSize * 0.5f),
			new Vector3(-frameSize.x, 0, -frameSize.y * 0.5f),
			new Vector3(-frameSize.x * 1.5f, 0, 0),
			new Vector3(-frameSize.x * 0.5f, 0, 0)
		};

		offScreenRightPositions = new Vector3[] {
			new Vector3(frameSize.x, 0, frameSize.y * 0.5f + playerSize * 0.5f),
			new Vector3(frameSize.x, 0, -frameSize.y * 0.5f),
			new Vector3(frameSize.x * 0.5f, 0, 0),
			new Vector3(frameSize.x * 1.5f, 0, 0)
		};

		// Half layouts split the screen at x = 0. The top drops to the frame edge (z = 8 in the
		// example) instead of leaving the player strip.
		halfScreenLeftPositions = new Vector3[] {
			new Vector3(-frameSize.x * 0.5f, 0, frameSize.y * 0.5f),
			new Vector3(-frameSize.x * 0.5f, 0, -frameSize.y * 0.5f),
			new Vector3(-frameSize.x * 0.5f, 0, 0),
			new Vector3(0, 0, 0)
		};

		halfScreenRightPositions = new Vector3[] {
			new Vector3(frameSize.x * 0.5f, 0, frameSize.y * 0.5f),
			new Vector3(frameSize.x * 0.5f, 0, -frameSize.y * 0.5f),
			new Vector3(0, 0, 0),
			new Vector3(frameSize.x * 0.5f, 0, 0)
		};
	}

	void ScaleBorders() {
		// Every border needs a child 0, and the top border also needs a child 1. The local scales
		// are set per axis, so any other axes keep the scale found on the right set.
		Vector3 borderContentScale = bordersRight[0].GetChild(0).localScale;
		// Scale the top borders to fit the playerSize and screen frameSize respectively
		borderContentScale.z = playerSize; borderContentScale.x = frameSize.x;
		bordersRight[0].GetChild(0).localScale = bordersLeft[0].GetChild(0).localScale = borderContentScale;
		borderContentScale.y = 1f;
		bordersRight[0].GetChild(1).localScale = bordersLeft[0].GetChild(1).localScale = borderContentScale;

		// Scale the bottom borders to the border thickness and the screen frameSize respectively
		borderContentScale = bordersRight[1].GetChild(0).localScale;
		borderContentScale.z = borderSize; borderContentScale.x = frameSize.x;
		bordersRight[1].GetChild(0).localScale = bordersLeft[1].GetChild(0).localScale = borderContentScale;

		// Scale the left right borders to the extreme left or right walls
		borderContentScale = bordersRight[2].GetChild(0).localScale;
		// The side walls span the frame height minus one border thickness.
		borderContentScale.z = borderSize; borderContentScale.x = frameSize.y - borderSize;
		bordersRight[2].GetChild(0).localScale = bordersLeft[3].GetChild(0).localScale = bordersRight[3].GetChild(0).localScale = bordersLeft[2].GetChild(0).localScale = borderContentScale;

		// The loop counts use the right set, so each left border must have at least as many
		// children as its right counterpart.
		for(int i = 0; i < bordersRight.Length; i++) {
			for(int k = 0; k < bordersRight[i].childCount; k++) {
				// reposition walls so that they are halfbordersize away from the edge of the screen
				borderContentScale = bordersRight[i].GetChild(k).localPosition;
				borderContentScale.z = bordersRight[i].GetChild(k).localScale.z * 0.5f;
				bordersRight[i].GetChild(k).localPosition = borderContentScale;

				borderContentScale = bordersLeft[i].GetChild(k).localPosition;
				borderContentScale.z = bordersLeft[i].GetChild(k).localScale.z * 0.5f;
				bordersLeft[i].GetChild(k).localPosition = borderContentScale;
			}
		}
	}
}
