// Stand-in for the Unity engine's Quaternion: a real rotation (Unity's Z, then X, then Y Euler order,
// left-handed) that rotates vectors; one made from Euler angles keeps those angles as its eulerAngles.
using System;
using System.Globalization;

namespace UnityEngine
{
	public struct Quaternion
	{
		public float x, y, z, w;
		// The Euler angles this rotation was made from, returned as given by eulerAngles.
		private Vector3 euler;
		private bool hasEuler;

		public Quaternion(float x, float y, float z, float w)
		{
			this.x = x; this.y = y; this.z = z; this.w = w;
			euler = Vector3.zero;
			hasEuler = false;
		}

		public static Quaternion identity => Euler(0f, 0f, 0f);

		public static Quaternion Euler(Vector3 e) => Euler(e.x, e.y, e.z);

		public static Quaternion Euler(float x, float y, float z)
		{
			float hx = x * Mathf.Deg2Rad * 0.5f, hy = y * Mathf.Deg2Rad * 0.5f, hz = z * Mathf.Deg2Rad * 0.5f;
			float cx = (float)Math.Cos(hx), sx = (float)Math.Sin(hx);
			float cy = (float)Math.Cos(hy), sy = (float)Math.Sin(hy);
			float cz = (float)Math.Cos(hz), sz = (float)Math.Sin(hz);
			// Ry * Rx * Rz
			Quaternion q = new Quaternion(
				sx * cy * cz + cx * sy * sz,
				cx * sy * cz - sx * cy * sz,
				cx * cy * sz - sx * sy * cz,
				cx * cy * cz + sx * sy * sz);
			q.euler = new Vector3(x, y, z);
			q.hasEuler = true;
			return q;
		}

		public Vector3 eulerAngles
		{
			// Unity always derives eulerAngles from the rotation, in 0..360. Here a rotation made
			// by Euler returns the angles it was given, so Euler(-90, 0, 0).eulerAngles is (-90,
			// 0, 0) here but (270, 0, 0) in Unity.
			get { return hasEuler ? euler : ToEuler(); }
			set { this = Euler(value); }
		}

		// Angles in 0..360 from the rotation matrix, for rotations not made from Euler angles.
		private Vector3 ToEuler()
		{
			float m12 = 2f * (y * z - w * x);
			float ex, ey, ez;
			if (Math.Abs(m12) < 0.99999f)
			{
				ex = (float)Math.Asin(-m12);
				ey = (float)Math.Atan2(2f * (x * z + w * y), 1f - 2f * (x * x + y * y));
				ez = (float)Math.Atan2(2f * (x * y + w * z), 1f - 2f * (x * x + z * z));
			}
			else
			{
				ex = m12 < 0f ? (float)Math.PI * 0.5f : -(float)Math.PI * 0.5f;
				ey = (float)Math.Atan2(-2f * (x * z - w * y), 1f - 2f * (y * y + z * z));
				ez = 0f;
			}
			return new Vector3(Mathf.Repeat(ex * Mathf.Rad2Deg, 360f), Mathf.Repeat(ey * Mathf.Rad2Deg, 360f), Mathf.Repeat(ez * Mathf.Rad2Deg, 360f));
		}

		public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
		{
			if (forward.sqrMagnitude < 1e-10f)
				return identity;
			Vector3 f = forward.normalized;
			Vector3 r = Vector3.Cross(upwards, f);
			if (r.sqrMagnitude < 1e-10f)
				r = Vector3.Cross(Math.Abs(f.z) < 0.9f ? Vector3.forward : Vector3.right, f);
			r.Normalize();
			Vector3 u = Vector3.Cross(f, r);
			// Matrix with columns r, u, f to quaternion.
			float trace = r.x + u.y + f.z;
			if (trace > 0f)
			{
				float s = (float)Math.Sqrt(trace + 1f) * 2f;
				return new Quaternion((u.z - f.y) / s, (f.x - r.z) / s, (r.y - u.x) / s, 0.25f * s);
			}
			if (r.x > u.y && r.x > f.z)
			{
				float s = (float)Math.Sqrt(1f + r.x - u.y - f.z) * 2f;
				return new Quaternion(0.25f * s, (u.x + r.y) / s, (f.x + r.z) / s, (u.z - f.y) / s);
			}
			if (u.y > f.z)
			{
				float s = (float)Math.Sqrt(1f + u.y - r.x - f.z) * 2f;
				return new Quaternion((u.x + r.y) / s, 0.25f * s, (f.y + u.z) / s, (f.x - r.z) / s);
			}
			float t = (float)Math.Sqrt(1f + f.z - r.x - u.y) * 2f;
			return new Quaternion((f.x + r.z) / t, (f.y + u.z) / t, 0.25f * t, (r.y - u.x) / t);
		}

		public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
			a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
			a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
			a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
			a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			Vector3 qv = new Vector3(q.x, q.y, q.z);
			Vector3 t = 2f * Vector3.Cross(qv, v);
			return v + q.w * t + Vector3.Cross(qv, t);
		}

		public override bool Equals(object other) => other is Quaternion q && x.Equals(q.x) && y.Equals(q.y) && z.Equals(q.z) && w.Equals(q.w);
		public override int GetHashCode() => HashCode.Combine(x, y, z, w);
		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F5}, {1:F5}, {2:F5}, {3:F5})", x, y, z, w);
	}
}
