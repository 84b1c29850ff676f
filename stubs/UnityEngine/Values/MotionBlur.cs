// Stand-in for the Unity engine's standard-assets MotionBlur image effect: nothing is drawn; whether it
// is on is Behaviour.enabled, and its settings are kept as values.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	public class MotionBlur : MonoBehaviour
	{
		[Range(0.0f, 0.92f)]
		public float blurAmount = 0.8f;
		public bool extraBlur = false;
	}
}
