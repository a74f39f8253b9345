// Stand-in for the Unity engine (UnityEngine): Bounds, an axis-aligned box given by centre and size,
// with the distance and ray tests that the Physics stand-in answers from.
using System;

namespace UnityEngine
{
	public struct Bounds
	{
		Vector3 m_Center;
		Vector3 m_Extents;

		public Bounds(Vector3 center, Vector3 size)
		{
			m_Center = center;
			m_Extents = size * 0.5f;
		}

		public Vector3 center
		{
			get { return m_Center; }
			set { m_Center = value; }
		}

		public Vector3 min
		{
			get { return m_Center - m_Extents; }
		}

		public Vector3 max
		{
			get { return m_Center + m_Extents; }
		}

		public void Encapsulate(Vector3 point)
		{
			Vector3 lo = Vector3Min(min, point);
			Vector3 hi = Vector3Max(max, point);
			m_Center = (lo + hi) * 0.5f;
			m_Extents = (hi - lo) * 0.5f;
		}

		// Squared distance from the point to the box (0 inside).
		public float SqrDistance(Vector3 point)
		{
			Vector3 lo = min;
			Vector3 hi = max;
			float dx = Math.Max(Math.Max(lo.x - point.x, 0f), point.x - hi.x);
			float dy = Math.Max(Math.Max(lo.y - point.y, 0f), point.y - hi.y);
			float dz = Math.Max(Math.Max(lo.z - point.z, 0f), point.z - hi.z);
			return dx * dx + dy * dy + dz * dz;
		}

		// Slab test; distance is where the ray enters the box (0 when it starts inside).
		public bool IntersectRay(Ray ray, out float distance)
		{
			distance = 0f;
			float tMin = float.NegativeInfinity;
			float tMax = float.PositiveInfinity;
			Vector3 lo = min;
			Vector3 hi = max;
			for (int axis = 0; axis < 3; axis++)
			{
				float o = ray.origin[axis];
				float d = ray.direction[axis];
				if (Math.Abs(d) < 1e-12f)
				{
					if (o < lo[axis] || o > hi[axis])
					{
						return false;
					}
					continue;
				}
				float t1 = (lo[axis] - o) / d;
				float t2 = (hi[axis] - o) / d;
				if (t1 > t2)
				{
					float swap = t1;
					t1 = t2;
					t2 = swap;
				}
				tMin = Math.Max(tMin, t1);
				tMax = Math.Min(tMax, t2);
				if (tMin > tMax)
				{
					return false;
				}
			}
			if (tMax < 0f)
			{
				return false;
			}
			distance = Math.Max(tMin, 0f);
			return true;
		}

		static Vector3 Vector3Min(Vector3 a, Vector3 b)
		{
			return new Vector3(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Min(a.z, b.z));
		}

		static Vector3 Vector3Max(Vector3 a, Vector3 b)
		{
			return new Vector3(Math.Max(a.x, b.x), Math.Max(a.y, b.y), Math.Max(a.z, b.z));
		}

		public override string ToString()
		{
			return "Center: " + m_Center + ", Extents: " + m_Extents;
		}
	}
}
