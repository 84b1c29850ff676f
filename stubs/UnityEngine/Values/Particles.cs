// Stand-in for the Unity engine's legacy particles (EllipsoidParticleEmitter, Particle): nothing is drawn
// or simulated; Emit adds particles at the emitter with its worldVelocity, kept as values.
namespace UnityEngine
{
	public struct Particle
	{
		public Vector3 position { get; set; }
		public Vector3 velocity { get; set; }
		public Color color { get; set; }
		public float size { get; set; }
		public float energy { get; set; }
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

		public int particleCount => current.Length;

		/// <summary>Adds between minEmission and maxEmission particles (both included).</summary>
		public void Emit()
		{
			int min = Mathf.RoundToInt(minEmission), max = Mathf.RoundToInt(maxEmission);
			int count = max > min ? Random.Range(min, max + 1) : min;
			Particle[] next = new Particle[current.Length + count];
			current.CopyTo(next, 0);
			for (int i = current.Length; i < next.Length; i++)
				next[i] = new Particle { position = transform.position, velocity = worldVelocity, color = Color.white, size = 1f, energy = 1f };
			current = next;
		}

		public void ClearParticles() { current = new Particle[0]; }
	}
}
