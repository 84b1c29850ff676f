/*
 * Hides this object's Text on the second Update by disabling it, leaving it enabled for the first
 * frame only.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class InitTutorialTextGraphics : MonoBehaviour {
    private int frameCount;
    private bool didMyJob;

    void Update () {
        if (!didMyJob) {
            if (frameCount > 0) {
                GetComponent<Text>().enabled = false;
                didMyJob = true;
            }
            ++frameCount;
        }
    }
}
