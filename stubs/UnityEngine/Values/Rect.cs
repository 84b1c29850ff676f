// Stand-in for the Unity engine's Rect: a size in screen pixels (the position is not kept).
namespace UnityEngine
{
	public struct Rect
	{
		public float width { get; set; }
		public float height { get; set; }

		public Rect(float x, float y, float width, float height)
		{
			this.width = width; this.height = height;
		}
	}
}
