// Stand-in for the Unity engine (UnityEngine): Collider and its shapes. Nothing collides; a
// collider keeps its settings and has world bounds (its shape placed by its Transform), which the
// Physics stand-in queries. A bare Collider (one added where the shape is unknown) is a unit box.
using System;

namespace UnityEngine
{
	public class Collider : Component
	{
		internal bool m_Enabled = true;
		internal bool m_IsTrigger;
		// Counts the times it left the physics scene (switched off, or its object switched off), so that
		// coming back within one frame meets what it overlaps anew (Physics.SendTriggers).
		internal int m_Leaves;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled && !value)
				{
					m_Leaves++;
				}
				m_Enabled = value;
			}
		}

		public bool isTrigger
		{
			get { return m_IsTrigger; }
			set { m_IsTrigger = value; }
		}

		public Bounds bounds
		{
			get { return WorldBounds(); }
		}

		internal virtual Bounds WorldBounds()
		{
			return BoxBounds(Vector3.zero, Vector3.one);
		}

		// The world box around a local box (centre, size) placed by the Transform.
		internal Bounds BoxBounds(Vector3 center, Vector3 size)
		{
			Transform t = transform;
			Vector3 e = size * 0.5f;
			Bounds b = new Bounds(t.TransformPoint(center - e), Vector3.zero);
			for (int i = 1; i < 8; i++)
			{
				Vector3 corner = new Vector3((i & 1) != 0 ? e.x : -e.x, (i & 2) != 0 ? e.y : -e.y, (i & 4) != 0 ? e.z : -e.z);
				b.Encapsulate(t.TransformPoint(center + corner));
			}
			return b;
		}

		internal virtual bool OverlapsSphere(Vector3 position, float radius)
		{
			return WorldBounds().SqrDistance(position) <= radius * radius;
		}

		// A ray that starts inside the collider does not hit it, as in Unity.
		internal virtual bool Raycast(Ray ray, out float distance)
		{
			Bounds b = WorldBounds();
			if (b.SqrDistance(ray.origin) == 0f)
			{
				distance = 0f;
				return false;
			}
			return b.IntersectRay(ray, out distance);
		}

		internal static float MaxAbs(Vector3 v)
		{
			return Math.Max(Math.Abs(v.x), Math.Max(Math.Abs(v.y), Math.Abs(v.z)));
		}
	}

	public class BoxCollider : Collider
	{
		internal Vector3 m_Center = Vector3.zero;
		internal Vector3 m_Size = Vector3.one;

		public Vector3 center
		{
			get { return m_Center; }
			set { m_Center = value; }
		}

		public Vector3 size
		{
			get { return m_Size; }
			set { m_Size = value; }
		}

		internal override Bounds WorldBounds()
		{
			return BoxBounds(m_Center, m_Size);
		}
	}

	public class SphereCollider : Collider
	{
		internal Vector3 m_Center = Vector3.zero;
		internal float m_Radius = 0.5f;

		public Vector3 center
		{
			get { return m_Center; }
			set { m_Center = value; }
		}

		public float radius
		{
			get { return m_Radius; }
			set { m_Radius = value; }
		}

		float WorldRadius()
		{
			return m_Radius * MaxAbs(transform.lossyScale);
		}

		internal override Bounds WorldBounds()
		{
			float r = WorldRadius();
			return new Bounds(transform.TransformPoint(m_Center), new Vector3(r, r, r) * 2f);
		}

		internal override bool OverlapsSphere(Vector3 position, float radius)
		{
			float reach = WorldRadius() + radius;
			return (transform.TransformPoint(m_Center) - position).sqrMagnitude <= reach * reach;
		}

		internal override bool Raycast(Ray ray, out float distance)
		{
			distance = 0f;
			Vector3 toCenter = transform.TransformPoint(m_Center) - ray.origin;
			float r = WorldRadius();
			float c = toCenter.sqrMagnitude - r * r;
			if (c <= 0f)
			{
				return false;
			}
			float b = Vector3.Dot(toCenter, ray.direction);
			float disc = b * b - c;
			if (b < 0f || disc < 0f)
			{
				return false;
			}
			distance = b - (float)Math.Sqrt(disc);
			return true;
		}
	}

	public class CapsuleCollider : Collider
	{
		internal Vector3 m_Center = Vector3.zero;
		internal float m_Radius = 0.5f;
		internal float m_Height = 2f;

		public float radius
		{
			get { return m_Radius; }
			set { m_Radius = value; }
		}

		// Upright capsule: its box is 2r wide and as tall as the capsule (at least 2r).
		internal override Bounds WorldBounds()
		{
			float d = m_Radius * 2f;
			return BoxBounds(m_Center, new Vector3(d, Math.Max(m_Height, d), d));
		}
	}
}
