// Stand-in for FingerGestures (FingerGestures.SwipeDirection, GetSwipeDirection): names the direction
// of a swipe vector. Of the four directions, the one the vector points most along wins when the cosine
// between them reaches 1 - tolerance; otherwise the swipe has no direction.
using UnityEngine;

public class FingerGestures
{
	public enum SwipeDirection
	{
		None = 0,
		Right = 1,
		Left = 2,
		Up = 4,
		Down = 8,
	}

	/// <summary>
	/// Any non-zero vector gets the direction it points most along.
	/// </summary>
	public static SwipeDirection GetSwipeDirection(Vector2 dir)
	{
		return GetSwipeDirection(dir, 1f);
	}

	public static SwipeDirection GetSwipeDirection(Vector2 dir, float tolerance)
	{
		if (dir.sqrMagnitude <= 0f)
		{
			return SwipeDirection.None;
		}

		Vector2 unit = dir.normalized;
		float minDot = Mathf.Clamp01(1f - tolerance);

		SwipeDirection best = SwipeDirection.None;
		float bestDot = float.MinValue;
		check(unit.x, SwipeDirection.Right, ref best, ref bestDot);
		check(-unit.x, SwipeDirection.Left, ref best, ref bestDot);
		check(unit.y, SwipeDirection.Up, ref best, ref bestDot);
		check(-unit.y, SwipeDirection.Down, ref best, ref bestDot);

		return bestDot >= minDot ? best : SwipeDirection.None;
	}

	private static void check(float dot, SwipeDirection direction, ref SwipeDirection best, ref float bestDot)
	{
		if (dot > bestDot)
		{
			best = direction;
			bestDot = dot;
		}
	}
}
