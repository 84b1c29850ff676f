// Stand-in for the Unity engine's Camera: nothing renders. An orthographic camera looking straight down
// (-y) from its position: screen x (0..Screen.width) runs along world x, screen y (0..Screen.height) along
// world z, over orthographicSize * aspect either side in x and orthographicSize either side in z.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public bool orthographic { get; set; } = true;
		public float orthographicSize { get; set; } = 5f;
		public float aspect => Screen.width / (float)Screen.height;

		/// <summary>The first enabled Camera on an active object tagged "MainCamera", or null.</summary>
		public static Camera main
		{
			get
			{
				foreach (Camera cam in Engine.cameras)
					if (!cam.destroyed && cam.isActiveAndEnabled && cam.gameObject.tag == "MainCamera")
						return cam;
				return null;
			}
		}

		/// <summary>A ray straight down from the camera's height over the world point under that screen point.</summary>
		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 cam = transform.position;
			float worldX = cam.x + (position.x / Screen.width * 2f - 1f) * orthographicSize * aspect;
			float worldZ = cam.z + (position.y / Screen.height * 2f - 1f) * orthographicSize;
			return new Ray(new Vector3(worldX, cam.y, worldZ), Vector3.down);
		}

		/// <summary>The screen point over that world point; z is the depth below the camera.</summary>
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 cam = transform.position;
			float x = ((position.x - cam.x) / (orthographicSize * aspect) + 1f) * 0.5f * Screen.width;
			float y = ((position.z - cam.z) / orthographicSize + 1f) * 0.5f * Screen.height;
			return new Vector3(x, y, cam.y - position.y);
		}
	}
}
