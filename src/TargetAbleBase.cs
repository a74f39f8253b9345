using UnityEngine;

/// <summary>
/// Something the player's auto-targeting can pick: enemies' stand-ins such as the trial tower AI,
/// portals, lifts, black portals and their triggers, and the damageable stage objects.
/// IsTargetAble says whether it may be picked at all, IsAttackAble whether the player attacks it
/// once there (a portal or a lift is only walked to), and GetMyType what kind it is.
/// </summary>
public abstract class TargetAbleBase : MonoBehaviour
{
	public enum E_TargetType
	{
		Enemy,
		Obstacle,
		Portal,
		Elevator,
		BlackPortal,
		BlackPortalTrigger,
	}

	private Transform m_CachedTransform;

	/// <summary>
	/// The object's transform, looked up once.
	/// </summary>
	public Transform CachedTransform
	{
		get
		{
			if (m_CachedTransform == null)
			{
				m_CachedTransform = transform;
			}
			return m_CachedTransform;
		}
	}

	/// <summary>
	/// The kind of target, for those outside the class (GetMyType is protected).
	/// </summary>
	public E_TargetType TargetType
	{
		get { return GetMyType(); }
	}

	public abstract bool IsTargetAble();

	public abstract bool IsAttackAble();

	protected abstract E_TargetType GetMyType();
}
