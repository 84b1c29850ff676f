/*
 * Lets a pooled object leave when the game ends and hands it back to its PoolController: after a
 * small random delay it jumps once by a height offset, then returns returnDelay seconds later.
 * Coins touching an obstacle go back at once.
 */
using UnityEngine;

public class MovableObjectController : MonoBehaviour {

    GameState gameState;
    bool didStartDisappearing;
    float disappearDelay;
    float returnDelayTimer;
    
    public float returnDelay = 0.5f;

    public PoolController myPool;

    public float disappearSpeed;

    Vector3 disappearVelocity;

	/// <summary>
	/// Resets per-use state, since pooled objects are re-enabled rather than created.
	/// </summary>
	void OnEnable () {
        gameState = GameManager.gameState;
        didStartDisappearing = false;
        // A 0 to 0.1 second delay so objects do not all jump in the same frame.
        disappearDelay = Random.value * 0.1f;
        disappearVelocity = GameManager.OffsetFromHeight(-disappearSpeed);
        returnDelayTimer = 0;
    }
    
	void Update () {
        gameState = GameManager.gameState;
        
        if (gameState == GameState.PostGamePlayersDisappear || gameState == GameState.PostGameBordersResize || gameState == GameState.InGameOver) {
            if (!didStartDisappearing) {
                if (disappearDelay < 0) {
                    // One move, not a per-frame velocity; with returnDelay 0.5 the object is
                    // pooled about 0.5 seconds later.
                    transform.position += disappearVelocity;
                    didStartDisappearing = true;
                } else {
                    disappearDelay -= Time.deltaTime;
                }
            }
        }


        if (didStartDisappearing) {
            if (returnDelayTimer > returnDelay) {
                ReturnToPool ();
            } else {
                returnDelayTimer += Time.deltaTime;
            }
        }
	}
    void OnTriggerEnter (Collider col) {
        if (LayerMask.LayerToName(col.gameObject.layer) == "Obstacle") {
            if (transform.tag == "Coin") {
                ReturnToPool ();
            }
        }
    }
    void OnTriggerStay (Collider col) {
        if (LayerMask.LayerToName(col.gameObject.layer) == "Obstacle") {
            if (transform.tag == "Coin") {
                ReturnToPool ();
            }
        }
    }
    public void ReturnToPool () {
        // The high-score text is detached, parked at z -50 and disabled so it is not pooled with
        // this object.
        Transform highScoreText = transform.FindChild("HighScoreTexts");
        if (highScoreText != null) {
            highScoreText.position = new Vector3(0,0,-50);
            highScoreText.gameObject.SetActive(false);
            highScoreText.parent = null;
        }
        myPool.AddTransform(transform);
    }
}
