// Stand-in for the Unity engine (UnityEngine): Object, the base of every engine object and asset.
// Keeps a name and an instance id; a destroyed object compares equal to null and converts to false,
// as in Unity. Instantiate makes a deep copy (see Engine.Clone), Destroy waits for the end of the
// frame (or the delay given).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		static int s_NextInstanceId;

		internal int m_InstanceId;
		internal bool m_Destroyed;
		string m_Name = "";

		public Object()
		{
			m_InstanceId = ++s_NextInstanceId;
		}

		public string name
		{
			get { return GetNameCore(); }
			set { SetNameCore(value); }
		}

		internal virtual string GetNameCore()
		{
			return m_Name;
		}

		internal virtual void SetNameCore(string value)
		{
			m_Name = value == null ? "" : value;
		}

		internal virtual Object CopyShallow()
		{
			Object copy = (Object)MemberwiseClone();
			copy.m_InstanceId = ++s_NextInstanceId;
			copy.m_Destroyed = false;
			return copy;
		}

		public int GetInstanceID()
		{
			return m_InstanceId;
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		public override bool Equals(object other)
		{
			Object o = other as Object;
			if (o == null && other != null && !(other is Object))
			{
				return false;
			}
			return this == o;
		}

		public override int GetHashCode()
		{
			return m_InstanceId;
		}

		static bool IsNullOrDestroyed(Object o)
		{
			return ReferenceEquals(o, null) || o.m_Destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = IsNullOrDestroyed(a);
			bool bNull = IsNullOrDestroyed(b);
			if (aNull || bNull)
			{
				return aNull && bNull;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object o)
		{
			return !IsNullOrDestroyed(o);
		}

		// ---- copies ----

		public static Object Instantiate(Object original)
		{
			return Engine.Clone(original, false, Vector3.zero, Quaternion.identity);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Engine.Clone(original, true, position, rotation);
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Engine.Clone(original, false, Vector3.zero, Quaternion.identity);
		}

		// ---- destruction ----

		public static void Destroy(Object obj)
		{
			Destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t)
		{
			if (IsNullOrDestroyed(obj))
			{
				return;
			}
			Engine.QueueDestroy(obj, t);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			if (IsNullOrDestroyed(target))
			{
				return;
			}
			GameObject go = target as GameObject;
			Component c = target as Component;
			if (go == null && c != null)
			{
				go = c.gameObject;
			}
			if (go != null)
			{
				go.transform.root.gameObject.m_DontDestroyOnLoad = true;
			}
		}

		// ---- searches (active scene objects only, as Unity) ----

		public static Object FindObjectOfType(Type type)
		{
			Object[] all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}

		/// <summary>As in Unity, the array is of the type asked for, so `as T[]` works on it.</summary>
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = Engine.FindObjects(type);
			if (type == null || !typeof(Object).IsAssignableFrom(type))
			{
				return found.ToArray();
			}
			Object[] result = (Object[])Array.CreateInstance(type, found.Count);
			found.CopyTo(result);
			return result;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<Object> found = Engine.FindObjects(typeof(T));
			T[] result = new T[found.Count];
			for (int i = 0; i < found.Count; i++)
			{
				result[i] = (T)found[i];
			}
			return result;
		}
	}
}
