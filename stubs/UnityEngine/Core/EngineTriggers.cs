// Stand-in for the Unity engine (UnityEngine): the physics step's trigger messages. After each
// FixedUpdate step, two enabled colliders of active objects whose world boxes meet, one of them a
// trigger and one of them with a Rigidbody (on it or a parent) or a CharacterController, get
// OnTriggerEnter (each the other's collider) when they begin to meet and OnTriggerExit when they
// part; the message goes to each collider's object and to its Rigidbody's object. Nothing else of
// a physics simulation is done.
using System.Collections.Generic;

namespace UnityEngine
{
	public static partial class Engine
	{
		static HashSet<KeyValuePair<Collider, Collider>> s_Touching = new HashSet<KeyValuePair<Collider, Collider>>();

		static bool live(Collider c)
		{
			return c && c.m_Enabled && c.gameObject.activeInHierarchy;
		}

		static bool isBody(Collider c)
		{
			return c is CharacterController || bodyOf(c) != null;
		}

		// The Rigidbody on the collider's object or a parent (looked up without making one).
		static Rigidbody bodyOf(Collider c)
		{
			for (Transform t = c.transform; t != null; t = t.parent)
			{
				foreach (Component own in t.gameObject.m_Components)
				{
					if (own is Rigidbody && !own.m_Destroyed)
					{
						return (Rigidbody)own;
					}
				}
			}
			return null;
		}

		static void RunTriggers()
		{
			List<Collider> colliders = new List<Collider>();
			foreach (Collider c in FindAll<Collider>())
			{
				if (live(c))
				{
					colliders.Add(c);
				}
			}
			HashSet<KeyValuePair<Collider, Collider>> touching = new HashSet<KeyValuePair<Collider, Collider>>();
			List<KeyValuePair<Collider, Collider>> entered = new List<KeyValuePair<Collider, Collider>>();
			foreach (Collider a in colliders)
			{
				if (!isBody(a))
				{
					continue;
				}
				Bounds ab = a.WorldBounds();
				foreach (Collider b in colliders)
				{
					if (a == b || !(a.m_IsTrigger || b.m_IsTrigger) || (isBody(b) && b.GetInstanceID() < a.GetInstanceID()))
					{
						continue;
					}
					Bounds bb = b.WorldBounds();
					if (ab.min.x > bb.max.x || bb.min.x > ab.max.x || ab.min.y > bb.max.y || bb.min.y > ab.max.y || ab.min.z > bb.max.z || bb.min.z > ab.max.z)
					{
						continue;
					}
					KeyValuePair<Collider, Collider> pair = new KeyValuePair<Collider, Collider>(a, b);
					touching.Add(pair);
					if (!s_Touching.Contains(pair))
					{
						entered.Add(pair);
					}
				}
			}
			foreach (KeyValuePair<Collider, Collider> pair in s_Touching)
			{
				if (!touching.Contains(pair) && live(pair.Key) && live(pair.Value))
				{
					sendTrigger("OnTriggerExit", pair.Key, pair.Value);
				}
			}
			s_Touching = touching;
			foreach (KeyValuePair<Collider, Collider> pair in entered)
			{
				sendTrigger("OnTriggerEnter", pair.Key, pair.Value);
			}
		}

		static void sendTrigger(string message, Collider a, Collider b)
		{
			foreach (Collider[] order in new Collider[][] { new Collider[] { a, b }, new Collider[] { b, a } })
			{
				if (!live(order[0]) || !live(order[1]))
				{
					continue;
				}
				GameObject go = order[0].gameObject;
				SendMessageTo(go, message, order[1]);
				Rigidbody body = bodyOf(order[0]);
				if (body != null && body.gameObject != go)
				{
					SendMessageTo(body.gameObject, message, order[1]);
				}
			}
		}
	}
}
