// Stand-in for the Unity engine (UnityEngine): Physics queries, answered from the world bounds (or
// sphere) of the enabled colliders on active objects of the scene. Nothing is simulated but the
// trigger messages: after the fixed steps of a frame, a trigger collider whose bounds come to meet
// another collider's, one of the two moving (a Rigidbody on it or above it, or a
// CharacterController), sends OnTriggerEnter to both objects, and OnTriggerExit when they part; a
// collider switched off and on again (or its object) since the last frame parts and meets anew.
// A CharacterController's move stops at a solid collider that it would enter (Enters); IgnoreCollision
// records a pair that neither sends triggers nor blocks. A collider under an NGUI camera is a UI's touch
// collider: in Unity the UI stands in a place of its own, where no body or query of the world meets it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Physics
	{
		const int AllLayers = ~0;

		static readonly HashSet<KeyValuePair<int, int>> s_Ignored = new HashSet<KeyValuePair<int, int>>();
		static Dictionary<KeyValuePair<int, int>, Collider[]> s_Touching = new Dictionary<KeyValuePair<int, int>, Collider[]>();
		// Each touching pair's colliders' leave counts (Collider.m_Leaves) when they were last seen.
		static Dictionary<KeyValuePair<int, int>, int[]> s_Leaves = new Dictionary<KeyValuePair<int, int>, int[]>();

		// Called by Engine.Frame after the fixed steps.
		internal static void SendTriggers()
		{
			List<Collider> all = ActiveColliders(AllLayers);
			Dictionary<KeyValuePair<int, int>, Collider[]> touching = new Dictionary<KeyValuePair<int, int>, Collider[]>();
			for (int i = 0; i < all.Count; i++)
			{
				for (int j = i + 1; j < all.Count; j++)
				{
					Collider a = all[i], b = all[j];
					if ((!a.m_IsTrigger && !b.m_IsTrigger) || a.gameObject == b.gameObject || (!moves(a) && !moves(b)))
					{
						continue;
					}
					KeyValuePair<int, int> pair = new KeyValuePair<int, int>(Math.Min(a.GetInstanceID(), b.GetInstanceID()), Math.Max(a.GetInstanceID(), b.GetInstanceID()));
					Bounds ba = a.WorldBounds(), bb = b.WorldBounds();
					if (s_Ignored.Contains(pair) || ba.min.x > bb.max.x || bb.min.x > ba.max.x || ba.min.y > bb.max.y || bb.min.y > ba.max.y || ba.min.z > bb.max.z || bb.min.z > ba.max.z)
					{
						continue;
					}
					touching[pair] = new Collider[] { a, b };
				}
			}
			Dictionary<KeyValuePair<int, int>, Collider[]> before = s_Touching;
			Dictionary<KeyValuePair<int, int>, int[]> leavesBefore = s_Leaves;
			s_Touching = touching;
			s_Leaves = new Dictionary<KeyValuePair<int, int>, int[]>();
			foreach (KeyValuePair<KeyValuePair<int, int>, Collider[]> kv in touching)
			{
				s_Leaves[kv.Key] = new int[] { kv.Value[0].m_Leaves, kv.Value[1].m_Leaves };
			}
			foreach (KeyValuePair<KeyValuePair<int, int>, Collider[]> kv in touching)
			{
				if (before.ContainsKey(kv.Key) && left(kv.Value, leavesBefore[kv.Key]))
				{
					send(kv.Value, "OnTriggerExit");
				}
				if (!before.ContainsKey(kv.Key) || left(kv.Value, leavesBefore[kv.Key]))
				{
					send(kv.Value, "OnTriggerEnter");
				}
			}
			foreach (KeyValuePair<KeyValuePair<int, int>, Collider[]> kv in before)
			{
				if (!touching.ContainsKey(kv.Key))
				{
					send(kv.Value, "OnTriggerExit");
				}
			}
		}

		static bool left(Collider[] pair, int[] leaves)
		{
			return pair[0].m_Leaves != leaves[0] || pair[1].m_Leaves != leaves[1];
		}

		static bool moves(Collider c)
		{
			if (c is CharacterController)
			{
				return true;
			}
			for (Transform t = c.transform; t != null; t = t.parent)
			{
				if (t.gameObject.GetComponents<Rigidbody>().Length > 0)
				{
					return true;
				}
			}
			return false;
		}

		static void send(Collider[] pair, string message)
		{
			if (pair[0] != null && pair[1] != null)
			{
				pair[0].gameObject.SendMessage(message, pair[1], SendMessageOptions.DontRequireReceiver);
			}
			if (pair[0] != null && pair[1] != null)
			{
				pair[1].gameObject.SendMessage(message, pair[0], SendMessageOptions.DontRequireReceiver);
			}
		}

		// Whether the mover, moved by motion, would enter a solid (non-trigger) collider that it is not in
		// yet, other than its own or its children's (or one IgnoreCollision pairs with it).
		internal static bool Enters(Collider mover, Vector3 motion)
		{
			Bounds from = mover.WorldBounds();
			Bounds to = new Bounds(from.center + motion, from.max - from.min);
			foreach (Collider c in ActiveColliders(AllLayers))
			{
				Transform t = c.transform;
				while (t != null && t != mover.transform)
				{
					t = t.parent;
				}
				Bounds b = c.WorldBounds();
				if (!c.m_IsTrigger && t == null && !s_Ignored.Contains(new KeyValuePair<int, int>(Math.Min(c.GetInstanceID(), mover.GetInstanceID()), Math.Max(c.GetInstanceID(), mover.GetInstanceID()))) && overlaps(b, to) && !overlaps(b, from))
				{
					return true;
				}
			}
			return false;
		}

		static bool overlaps(Bounds a, Bounds b)
		{
			return a.min.x < b.max.x && b.min.x < a.max.x && a.min.y < b.max.y && b.min.y < a.max.y && a.min.z < b.max.z && b.min.z < a.max.z;
		}

		static List<Collider> ActiveColliders(int layerMask)
		{
			List<Collider> result = new List<Collider>();
			foreach (Object o in Object.FindObjectsOfType(typeof(Collider)))
			{
				Collider c = (Collider)o;
				if (c.m_Enabled && (layerMask & (1 << c.gameObject.layer)) != 0 && NGUITools.FindInParents<UICamera>(c.gameObject) == null)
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
