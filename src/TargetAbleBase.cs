using UnityEngine;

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

	public Transform CachedTransform { get { return transform; } }

	public abstract bool IsTargetAble();

	public abstract bool IsAttackAble();

	protected abstract E_TargetType GetMyType();
}
