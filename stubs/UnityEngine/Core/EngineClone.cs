// Stand-in for the Unity engine (UnityEngine): the part of Engine behind Object.Instantiate. Not a
// Unity type. A GameObject is copied with its children and components; references to objects inside
// the copied tree point at their copies, references outside it are kept. A script's (MonoBehaviour's)
// fields are copied by Unity's serialization rule: public or [SerializeField], not static, readonly
// or [NonSerialized], of a type Unity keeps (number, bool, enum, string, engine struct, engine Object,
// [Serializable] class of the game, or an array or List of those); other fields keep the values that
// the new script's constructor gave them. The engine's own components (Collider, Animation, ...) are
// copied field by field, in full.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public static partial class Engine
	{
		const int MaxCopyDepth = 7;

		internal static Object Clone(Object original, bool place, Vector3 position, Quaternion rotation)
		{
			if (ReferenceEquals(original, null) || original.m_Destroyed)
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject srcGo = original as GameObject;
			Component srcComp = original as Component;
			if (srcGo == null && srcComp != null)
			{
				srcGo = srcComp.m_GameObject;
			}
			if (srcGo == null)
			{
				Object copy = original.CopyShallow();
				copy.name = original.name + "(Clone)";
				return copy;
			}

			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			GameObject root = CopyTree(srcGo, null, map, pairs);
			foreach (KeyValuePair<Component, Component> pair in pairs)
			{
				CopyComponentFields(pair.Key, pair.Value, map);
			}
			root.name = srcGo.name + "(Clone)";
			Transform rt = root.m_Transform;
			if (place)
			{
				rt.localPosition = position;
				rt.localRotation = rotation;
			}
			else
			{
				rt.localPosition = srcGo.m_Transform.position;
				rt.localRotation = srcGo.m_Transform.rotation;
			}

			List<GameObject> tree = new List<GameObject>();
			CollectTree(root, tree);
			foreach (GameObject g in tree)
			{
				g.m_InScene = true;
				RegisterObject(g);
			}
			RefreshActivation(root);
			return (Object)map[original];
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject dst = new GameObject(src.name, false);
			dst.tag = src.tag;
			dst.layer = src.layer;
			dst.m_ActiveSelf = src.m_ActiveSelf;
			dst.m_Placeholder = src.m_Placeholder;
			dst.m_Lacks = src.m_Lacks;
			map[src] = dst;
			map[src.m_Transform] = dst.m_Transform;
			Transform st = src.m_Transform;
			Transform dt = dst.m_Transform;
			dt.localPosition = st.localPosition;
			dt.localRotation = st.localRotation;
			dt.localScale = st.localScale;
			if (parent != null)
			{
				dt.m_Parent = parent;
				parent.m_Children.Add(dt);
			}
			foreach (Component c in src.m_Components)
			{
				if (c is Transform || c.m_Destroyed)
				{
					continue;
				}
				Component nc;
				try
				{
					nc = (Component)Activator.CreateInstance(c.GetType(), true);
				}
				catch (TargetInvocationException e)
				{
					Debug.LogException(e.InnerException ?? e);
					continue;
				}
				nc.m_GameObject = dst;
				dst.m_Components.Add(nc);
				Behaviour b = c as Behaviour;
				if (b != null)
				{
					((Behaviour)nc).m_Enabled = b.m_Enabled;
				}
				map[c] = nc;
				pairs.Add(new KeyValuePair<Component, Component>(c, nc));
			}
			foreach (Transform child in st.m_Children)
			{
				if (!child.m_GameObject.m_Destroyed)
				{
					CopyTree(child.m_GameObject, dt, map, pairs);
				}
			}
			return dst;
		}

		static void CopyComponentFields(Component src, Component dst, Dictionary<object, object> map)
		{
			bool script = src is MonoBehaviour;
			for (Type t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (script && !IsSerializedField(f))
					{
						continue;
					}
					object value = f.GetValue(src);
					f.SetValue(dst, script ? CopySerialized(value, f.FieldType, map, 0) : CopyFull(value, map, 0));
				}
			}
		}

		// Unity's serializer never leaves a serialized string, list, array or [Serializable] class
		// null on a script: a new component gets empty ones before Awake.
		internal static void FillSerializedDefaults(MonoBehaviour c)
		{
			for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					Type ft = f.FieldType;
					if (!IsSerializedField(f) || f.GetValue(c) != null || typeof(Object).IsAssignableFrom(ft))
					{
						continue;
					}
					if (ft == typeof(string))
					{
						f.SetValue(c, string.Empty);
					}
					else if (ft.IsArray)
					{
						f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
					}
					else if (!ft.IsValueType)
					{
						f.SetValue(c, NewInstance(ft));
					}
				}
			}
		}

		static bool IsSerializedField(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized)
			{
				return false;
			}
			if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true))
			{
				return false;
			}
			return IsSerializableType(f.FieldType, true);
		}

		static bool IsSerializableType(Type t, bool allowCollection)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string))
			{
				return true;
			}
			if (typeof(Object).IsAssignableFrom(t))
			{
				return true;
			}
			if (t.IsArray)
			{
				return allowCollection && t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType(), false);
			}
			if (t.IsGenericType)
			{
				return allowCollection && t.GetGenericTypeDefinition() == typeof(List<>) && IsSerializableType(t.GetGenericArguments()[0], false);
			}
			if (t.Assembly != typeof(Engine).Assembly || t.IsAbstract || t.IsInterface || typeof(Delegate).IsAssignableFrom(t))
			{
				return false;
			}
			if (t.IsValueType && t.Namespace == "UnityEngine")
			{
				return true;
			}
			return t.IsDefined(typeof(SerializableAttribute), false);
		}

		static object CopySerialized(object value, Type declared, Dictionary<object, object> map, int depth)
		{
			// A null value stays null in the copy here, even for a serialized string, array, List
			// or [Serializable] class field; Unity's serializer never keeps those null and gives
			// the copy an empty one instead.
			if (value == null)
			{
				return null;
			}
			Object o = value as Object;
			if (o != null)
			{
				object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : o;
			}
			Type t = value.GetType();
			if (t.IsValueType || value is string)
			{
				return value;
			}
			if (depth >= MaxCopyDepth)
			{
				return null;
			}
			Array array = value as Array;
			if (array != null)
			{
				Type et = t.GetElementType();
				Array copy = Array.CreateInstance(et, array.Length);
				for (int i = 0; i < array.Length; i++)
				{
					copy.SetValue(CopySerialized(array.GetValue(i), et, map, depth + 1), i);
				}
				return copy;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				Type et = t.GetGenericArguments()[0];
				IList list = (IList)Activator.CreateInstance(t);
				foreach (object item in (IList)value)
				{
					list.Add(CopySerialized(item, et, map, depth + 1));
				}
				return list;
			}
			object result = NewInstance(t);
			for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
			{
				foreach (FieldInfo f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (IsSerializedField(f))
					{
						f.SetValue(result, CopySerialized(f.GetValue(value), f.FieldType, map, depth + 1));
					}
				}
			}
			return result;
		}

		// The engine's own components: every field, collections and plain objects copied deeply (sharing
		// kept), engine Objects remapped into the copy, delegates dropped.
		static object CopyFull(object value, Dictionary<object, object> map, int depth)
		{
			if (value == null)
			{
				return null;
			}
			Type t = value.GetType();
			if (t.IsValueType || value is string || value is Type)
			{
				return value;
			}
			object mapped;
			if (map.TryGetValue(value, out mapped))
			{
				return mapped;
			}
			if (value is Object)
			{
				return value;
			}
			if (value is Delegate || depth >= MaxCopyDepth * 2)
			{
				return null;
			}
			Array array = value as Array;
			if (array != null)
			{
				Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
				map[value] = copy;
				for (int i = 0; i < array.Length; i++)
				{
					copy.SetValue(CopyFull(array.GetValue(i), map, depth + 1), i);
				}
				return copy;
			}
			object result = NewInstance(t);
			map[value] = result;
			IDictionary dict = value as IDictionary;
			IList list = value as IList;
			if (dict != null && t.IsGenericType)
			{
				IDictionary d = (IDictionary)result;
				foreach (DictionaryEntry e in dict)
				{
					d[CopyFull(e.Key, map, depth + 1)] = CopyFull(e.Value, map, depth + 1);
				}
				return result;
			}
			if (list != null && t.IsGenericType)
			{
				IList l = (IList)result;
				foreach (object item in list)
				{
					l.Add(CopyFull(item, map, depth + 1));
				}
				return result;
			}
			for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
			{
				foreach (FieldInfo f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					f.SetValue(result, CopyFull(f.GetValue(value), map, depth + 1));
				}
			}
			return result;
		}

		static object NewInstance(Type t)
		{
			try
			{
				return Activator.CreateInstance(t, true);
			}
			catch (MissingMethodException)
			{
				return RuntimeHelpers.GetUninitializedObject(t);
			}
		}
	}
}
