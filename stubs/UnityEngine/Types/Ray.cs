// Stand-in for the Unity engine (UnityEngine): Ray (an origin and a unit direction) and
// RaycastHit (what a Physics raycast struck, and how far away).
using System;

namespace UnityEngine
{
	public struct Ray
	{
		Vector3 m_Origin;
		Vector3 m_Direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			m_Origin = origin;
			m_Direction = direction.normalized;
		}

		public Vector3 origin
		{
			get { return m_Origin; }
			set { m_Origin = value; }
		}

		public Vector3 direction
		{
			get { return m_Direction; }
			set { m_Direction = value.normalized; }
		}

		public override string ToString()
		{
			return "Origin: " + m_Origin + ", Dir: " + m_Direction;
		}
	}

	public struct RaycastHit
	{
		internal Collider m_Collider;
		internal float m_Distance;

		public Collider collider
		{
			get { return m_Collider; }
		}

		public float distance
		{
			get { return m_Distance; }
			set { m_Distance = value; }
		}

	}
}
