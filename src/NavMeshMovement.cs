/*
 * Gives the offset toward a target as the first leg of a NavMesh path over the Walkable area only,
 * so callers can steer around obstacles. When no path with two or more corners exists, it falls
 * back to the straight offset from this transform. One path object is reused for every query.
 */
using UnityEngine;

public class NavMeshMovement : MonoBehaviour
{
	private NavMeshPath path;

	private Transform myTransform;

	private void Awake()
	{
		myTransform = transform;

		path = new NavMeshPath();
	}

	private bool findPath(Vector3 targetPosition, out Vector3 distance)
	{
		Vector3 vec2 = Vector2.zero;

		distance = Vector3.zero;

		if (NavMesh.CalculatePath(myTransform.position, targetPosition, 1 << NavMesh.GetAreaFromName("Walkable"), path))
		{
			if (path.corners.Length > 1)
			{
				vec2 = path.corners[0];
				targetPosition = path.corners[1];

                distance = targetPosition - vec2;

				return true;
			}
		}

		return false;
	}

	public Vector3 GetTargetDistance(Vector3 targetPosition)
	{
		Vector3 distance;

		if (!findPath(targetPosition, out distance))
		{
			Vector3 currPosition = myTransform.position;

			distance = targetPosition - currPosition;
		}

		return distance;
	}
}
