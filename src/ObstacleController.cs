/*
 * Sets up and runs one pooled obstacle: it sizes mesh and colliders from
 * GameManager.obstacleSizes, adds one to the score once it passes scoreCounter, and returns to the
 * pool through MovableObjectController once it passes obstacleReturner. Die hides the mesh and
 * spawns a short-lived particle burst once per use.
 */
using UnityEngine;

public class ObstacleController : MonoBehaviour {
    
    public ObstacleSize size;
    
    public bool isRight;
    
    [HideInInspector]
    public bool isDead;

    public Transform mesh;
    public Transform partCollider;

    //Destroy Variables
    public GameObject deathPartSystemsParent;
    EllipsoidParticleEmitter[] deathPartSystems;
    bool didKickOffParticles;

    public Transform obstacleReturner;
    bool removedFromPool;

    public Transform scoreCounter;
    bool scoreCounted;
    public bool shouldScore;   

    public GameLayout gameLayout;


	void OnEnable () {
        mesh.GetComponent<Renderer>().enabled = true;
        isDead = false;
        didKickOffParticles = false;
        // True while the obstacle is out of the pool, so the return in Update runs once per use.
        removedFromPool = true;
        scoreCounted = false;
    }

    public void InitMeshAndColliders () {
        Vector3 s = GameManager.obstacleSizes[(int)size];
        transform.GetComponent<BoxCollider>().size = s;
        mesh.localScale = s;
        mesh.localScale += Vector3.right*0.02f;
        partCollider.LookAt(transform.position + GameManager.OffsetFromHeight(-100), Vector3.left);
        // The particle collider is scaled from the obstacle width: a size of (2, 1, 0.5) gives
        // (0.7, 1.6, 1).
        s.y = s.x * 0.8f;
        s.x = 0.7f;
        s.z = 1;
        partCollider.localScale = s;
    }

    void Awake () {
        InitMeshAndColliders();
    }
    void Update () {
        if (!scoreCounted && shouldScore) {
            if (transform.position.z >= scoreCounter.position.z) {
                // Marked counted even outside play or in the tutorial, so the obstacle cannot
                // score later in the same use.
                scoreCounted = true;
                if (GameManager.gameState == GameState.InGame && !gameLayout.isTutorial) {
                    GameManager.score++;
                }
            }
        }
        if (removedFromPool) {                
            if (transform.position.z >= obstacleReturner.position.z) {
                removedFromPool = false;
                GetComponent<MovableObjectController>().ReturnToPool ();
            }
        }
    }
    public void Die () {
        KickOffDeathParticles();
        mesh.GetComponent<Renderer>().enabled = false;
        isDead = true;
    }

    void KickOffDeathParticles () {
        if (didKickOffParticles) {
            return;
        }

        didKickOffParticles = true;
        GameObject g = Instantiate(deathPartSystemsParent, transform.position, Quaternion.identity) as GameObject;
        for (int i=0; i<g.transform.childCount; i++) {
            EllipsoidParticleEmitter deathPartSystem = g.transform.GetChild(i).GetComponent<EllipsoidParticleEmitter>();
            // Keeps each emitter's x speed but points it left for a right obstacle and right
            // otherwise.
            deathPartSystem.worldVelocity = isRight ? Vector3.left * Mathf.Abs(deathPartSystem.worldVelocity.x) : Vector3.right * Mathf.Abs(deathPartSystem.worldVelocity.x);

            deathPartSystem.Emit();
            Particle[] partsArray = deathPartSystem.particles;
            for(int j = 0; j < partsArray.Length; j++) {
                // Each particle gets a grey of 70% to 100% brightness at full alpha; the edited
                // array is then assigned back to the emitter.
                Color c = Color.white * Random.Range(0.7f , 1f);
                c.a = 1;
                partsArray[j].color = c;
            }
            deathPartSystem.particles = partsArray;
        }
        Destroy(g, 2);
    }
}
