// Stand-in for the Unity engine's legacy particles (EllipsoidParticleEmitter, Particle): nothing is drawn
// or simulated; Emit adds white particles, kept as values.
namespace UnityEngine
{
	public struct Particle
	{
		public Color color { get; set; }
	}

	public class EllipsoidParticleEmitter : Component
	{
		private Particle[] current = new Particle[0];

		public bool emit { get; set; } = true;
		public float minEmission { get; set; } = 10f;
		public float maxEmission { get; set; } = 10f;
		public Vector3 worldVelocity { get; set; }

		/// <summary>A copy of the live particles; setting replaces them with a copy of the array.</summary>
		public Particle[] particles
		{
			get { return (Particle[])current.Clone(); }
			set { current = (Particle[])value.Clone(); }
		}

		/// <summary>Adds between minEmission and maxEmission particles (both included).</summary>
		public void Emit()
		{
			int min = Mathf.RoundToInt(minEmission), max = Mathf.RoundToInt(maxEmission);
			int count = max > min ? Random.Range(min, max + 1) : min;
			Particle[] next = new Particle[current.Length + count];
			current.CopyTo(next, 0);
			for (int i = current.Length; i < next.Length; i++)
				next[i] = new Particle { color = Color.white };
			current = next;
		}
	}
}
