// Stand-in for the Unity engine (UnityEngine): CharacterController, an upright capsule moved by
// Move. There is no scene geometry, so the ground is the plane y = 0: a move that would take the
// capsule's foot below it stops on it, and then the controller is grounded. A move across that would
// take it into a solid collider (a wall, another body) stops there, as Unity's does, sliding along it.
using System;

namespace UnityEngine
{
	[Flags]
	public enum CollisionFlags
	{
		None = 0,
		Sides = 1,
		Above = 2,
		Below = 4
	}

	public class CharacterController : Collider
	{
		internal Vector3 m_Center = Vector3.zero;
		internal float m_Radius = 0.5f;
		internal float m_Height = 2f;
		internal bool m_IsGrounded;
		internal Vector3 m_Velocity;

		public bool isGrounded
		{
			get { return m_IsGrounded; }
		}

		// The speed of the last move (its displacement over that frame's time).
		public Vector3 velocity
		{
			get { return m_Velocity; }
		}

		public CollisionFlags Move(Vector3 motion)
		{
			if (!m_Enabled || !gameObject.activeInHierarchy)
			{
				Debug.LogError("CharacterController.Move called on inactive controller");
				return CollisionFlags.None;
			}
			Transform t = transform;
			Vector3 start = t.position;
			Vector3 target = start + motion;
			CollisionFlags flags = CollisionFlags.None;
			float foot = FootOffset();
			if (motion.y <= 0f && target.y + foot <= 0f)
			{
				target.y = -foot;
				flags = CollisionFlags.Below;
			}
			Vector3 m = target - start;
			if (Physics.Enters(this, m))
			{
				// It slides along what it meets: each part of the move across that enters nothing is kept.
				if (Physics.Enters(this, new Vector3(m.x, m.y, 0f)))
				{
					target.x = start.x;
				}
				if (Physics.Enters(this, new Vector3(target.x - start.x, m.y, m.z)))
				{
					target.z = start.z;
				}
				flags |= CollisionFlags.Sides;
			}
			t.position = target;
			m_IsGrounded = (flags & CollisionFlags.Below) != 0;
			float dt = Time.deltaTime;
			m_Velocity = dt > 0f ? (target - start) / dt : Vector3.zero;
			return flags;
		}

		// How far the capsule's lowest point lies from the transform's position, upward positive.
		float FootOffset()
		{
			Vector3 scale = transform.lossyScale;
			float half = Math.Max(m_Height * 0.5f, m_Radius);
			return (m_Center.y - half) * Math.Abs(scale.y);
		}

		// An upright capsule: turning it about its up axis leaves its box as it is.
		internal override Bounds WorldBounds()
		{
			Vector3 scale = transform.lossyScale;
			float d = m_Radius * 2f * Math.Max(Math.Abs(scale.x), Math.Abs(scale.z));
			return new Bounds(transform.TransformPoint(m_Center), new Vector3(d, Math.Max(m_Height * Math.Abs(scale.y), d), d));
		}
	}
}
