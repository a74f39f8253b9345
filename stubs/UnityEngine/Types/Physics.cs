// Stand-in for the Unity engine (UnityEngine): Physics queries, answered from the world bounds (or
// sphere) of the enabled colliders on active objects of the scene. Nothing is simulated;
// IgnoreCollision only records the pair.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Physics
	{
		const int AllLayers = ~0;

		static readonly HashSet<KeyValuePair<int, int>> s_Ignored = new HashSet<KeyValuePair<int, int>>();

		static List<Collider> ActiveColliders(int layerMask)
		{
			List<Collider> result = new List<Collider>();
			foreach (Object o in Object.FindObjectsOfType(typeof(Collider)))
			{
				Collider c = (Collider)o;
				if (c.m_Enabled && (layerMask & (1 << c.gameObject.layer)) != 0)
				{
					result.Add(c);
				}
			}
			return result;
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius)
		{
			return OverlapSphere(position, radius, AllLayers);
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
		{
			List<Collider> hits = new List<Collider>();
			foreach (Collider c in ActiveColliders(layerMask))
			{
				if (c.OverlapsSphere(position, radius))
				{
					hits.Add(c);
				}
			}
			return hits.ToArray();
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
		}

		// The nearest collider the ray enters within maxDistance.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			if (ray.direction.sqrMagnitude == 0f)
			{
				return false;
			}
			bool found = false;
			foreach (Collider c in ActiveColliders(layerMask))
			{
				float d;
				if (c.Raycast(ray, out d) && d <= maxDistance && (!found || d < hitInfo.m_Distance))
				{
					found = true;
					hitInfo.m_Collider = c;
					hitInfo.m_Distance = d;
				}
			}
			return found;
		}

		public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore)
		{
			if (collider1 == null || collider2 == null)
			{
				return;
			}
			int a = Math.Min(collider1.GetInstanceID(), collider2.GetInstanceID());
			int b = Math.Max(collider1.GetInstanceID(), collider2.GetInstanceID());
			KeyValuePair<int, int> pair = new KeyValuePair<int, int>(a, b);
			if (ignore)
			{
				s_Ignored.Add(pair);
			}
			else
			{
				s_Ignored.Remove(pair);
			}
		}
	}
}
