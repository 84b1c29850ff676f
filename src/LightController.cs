/*
 * At start, mirrors the light's yaw when GameManager.angleAroundY is negative, so 30 becomes -30.
 */
using UnityEngine;

public class LightController : MonoBehaviour {

    // Use this for initialization
    void Start () {
        Vector3 eulers = transform.eulerAngles;
        if (GameManager.angleAroundY < 0) {
            eulers.y *= -1;
        }
        transform.eulerAngles = eulers;
    }
}
