// Stand-in for the Unity engine (UnityEngine): CharacterController, an upright capsule moved by
// Move. There is no scene geometry, so the ground is the plane y = 0: a move that would take the
// capsule's foot below it stops on it, and then the controller is grounded. Nothing else blocks.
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
			t.position = target;
			m_IsGrounded = flags == CollisionFlags.Below;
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

		internal override Bounds WorldBounds()
		{
			float d = m_Radius * 2f;
			return BoxBounds(m_Center, new Vector3(d, Math.Max(m_Height, d), d));
		}
	}
}
