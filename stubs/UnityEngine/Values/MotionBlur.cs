// Stand-in for the Unity engine's standard-assets MotionBlur image effect: nothing is drawn; whether it
// is on is Behaviour.enabled.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	public class MotionBlur : MonoBehaviour { }
}
