// Stand-in for the Unity engine (UnityEngine): Rigidbody. Nothing is simulated: it keeps its
// settings and velocities. Forces change the velocity by Unity's ForceMode rules (a Force acts for
// one physics step); a kinematic body has none. MovePosition places the transform.
using System;

namespace UnityEngine
{
	public class Rigidbody : Component
	{
		internal Vector3 m_Velocity;
		internal Vector3 m_AngularVelocity;
		internal bool m_IsKinematic;
		internal float m_Mass = 1f;

		public Vector3 velocity
		{
			get { return m_Velocity; }
			set { m_Velocity = value; }
		}

		public Vector3 angularVelocity
		{
			get { return m_AngularVelocity; }
			set { m_AngularVelocity = value; }
		}

		public bool isKinematic
		{
			get { return m_IsKinematic; }
			set
			{
				m_IsKinematic = value;
				if (value)
				{
					m_Velocity = Vector3.zero;
					m_AngularVelocity = Vector3.zero;
				}
			}
		}

		static Vector3 Change(Vector3 amount, ForceMode mode, float mass)
		{
			switch (mode)
			{
				case ForceMode.Force:
					return amount * (Time.fixedDeltaTime / mass);
				case ForceMode.Acceleration:
					return amount * Time.fixedDeltaTime;
				case ForceMode.Impulse:
					return amount / mass;
				default:
					return amount;
			}
		}

		public void AddForce(Vector3 force)
		{
			AddForce(force, ForceMode.Force);
		}

		public void AddForce(Vector3 force, ForceMode mode)
		{
			if (!m_IsKinematic)
			{
				m_Velocity += Change(force, mode, m_Mass);
			}
		}

		public void AddTorque(Vector3 torque, ForceMode mode)
		{
			if (!m_IsKinematic)
			{
				m_AngularVelocity += Change(torque, mode, m_Mass);
			}
		}

		public void MovePosition(Vector3 position)
		{
			transform.position = position;
		}
	}
}
