// Stand-in for the Unity engine (UnityEngine): GameObject, the holder of a name, tag, layer, active
// state and components (the first is always its Transform). A GameObject made with `new` is in the
// scene; one made by Resources is an asset (no lifecycle) until Instantiate copies it into the scene.
// A placeholder GameObject stands for a prefab that is not written: Find/FindChild on it makes a blank
// child of that name, and GetComponent on it adds the component asked for, unless its view says that
// the prefab lacks that type (m_Lacks).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal List<Component> m_Components = new List<Component>();
		internal Transform m_Transform;
		internal bool m_ActiveSelf = true;
		internal bool m_InScene;
		internal bool m_Placeholder;
		internal List<Type> m_Lacks = new List<Type>();
		internal bool m_DontDestroyOnLoad;
		internal bool m_Destroying;
		string m_Tag = "Untagged";
		int m_Layer;

		public GameObject() : this("New Game Object", true)
		{
		}

		public GameObject(string name) : this(name, true)
		{
		}

		public GameObject(string name, params Type[] components) : this(name, true)
		{
			if (components != null)
			{
				foreach (Type t in components)
				{
					AddComponent(t);
				}
			}
		}

		internal GameObject(string name, bool inScene)
		{
			this.name = name == null ? "" : name;
			m_Transform = new Transform();
			m_Transform.m_GameObject = this;
			m_Components.Add(m_Transform);
			m_InScene = inScene;
			if (inScene)
			{
				Engine.RegisterObject(this);
			}
		}

		public Transform transform
		{
			get { return m_Transform; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public string tag
		{
			get { return m_Tag; }
			// Any string is stored as the tag in this stub, with null or empty becoming
			// "Untagged", unlike Unity, which throws for a tag not defined in its tag list.
			set { m_Tag = string.IsNullOrEmpty(value) ? "Untagged" : value; }
		}

		public int layer
		{
			get { return m_Layer; }
			// Any int is kept as the layer in this stub, unlike Unity, which reports an error for
			// a layer outside 0 to 31.
			set { m_Layer = value; }
		}

		public bool activeSelf
		{
			get { return m_ActiveSelf; }
		}

		public bool activeInHierarchy
		{
			get
			{
				if (!m_ActiveSelf)
				{
					return false;
				}
				Transform p = m_Transform.m_Parent;
				return p == null || p.m_GameObject.activeInHierarchy;
			}
		}

		public bool active
		{
			get { return activeInHierarchy; }
			set { SetActive(value); }
		}

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value || m_Destroyed)
			{
				return;
			}
			m_ActiveSelf = value;
			Engine.RefreshActivation(this);
		}

		public bool CompareTag(string tag)
		{
			// A tag that is not defined only gives false in this stub, unlike Unity, which also
			// logs an error.
			return m_Tag == tag;
		}

		// ---- components ----

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			return Engine.AddComponent(this, componentType);
		}

		public T GetComponent<T>()
		{
			Component c = GetComponent(typeof(T));
			return c == null ? default(T) : (T)(object)c;
		}

		internal Component GetComponent(Type type)
		{
			Component c = FindOwnComponent(type);
			if (c == null && m_Placeholder && Engine.CanAdd(type) && !m_Lacks.Exists(t => t.IsAssignableFrom(type)))
			{
				c = AddComponent(type);
			}
			return c;
		}

		internal Component FindOwnComponent(Type type)
		{
			foreach (Component c in m_Components)
			{
				if (!c.m_Destroyed && type.IsInstanceOfType(c))
				{
					return c;
				}
			}
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<Component> list = new List<Component>();
			CollectOwn(typeof(T), list);
			return Engine.ToArray<T>(list.ToArray());
		}

		internal void CollectOwn(Type type, List<Component> list)
		{
			foreach (Component c in m_Components)
			{
				if (!c.m_Destroyed && type.IsInstanceOfType(c))
				{
					list.Add(c);
				}
			}
		}

		public T GetComponentInChildren<T>()
		{
			Component c = FindInChildren(this, typeof(T), false);
			if (c == null && m_Placeholder && Engine.CanAdd(typeof(T)) && !m_Lacks.Exists(t => t.IsAssignableFrom(typeof(T))))
			{
				c = AddComponent(typeof(T));
			}
			return c == null ? default(T) : (T)(object)c;
		}

		static Component FindInChildren(GameObject go, Type type, bool includeInactive)
		{
			if (!includeInactive && !go.activeInHierarchy)
			{
				return null;
			}
			Component c = go.FindOwnComponent(type);
			if (c != null)
			{
				return c;
			}
			foreach (Transform child in go.m_Transform.m_Children.ToArray())
			{
				c = FindInChildren(child.m_GameObject, type, includeInactive);
				if (c != null)
				{
					return c;
				}
			}
			return null;
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<Component> list = new List<Component>();
			CollectInChildren(this, typeof(T), includeInactive, list);
			return Engine.ToArray<T>(list.ToArray());
		}

		static void CollectInChildren(GameObject go, Type type, bool includeInactive, List<Component> list)
		{
			if (!includeInactive && !go.activeInHierarchy)
			{
				return;
			}
			go.CollectOwn(type, list);
			foreach (Transform child in go.m_Transform.m_Children.ToArray())
			{
				CollectInChildren(child.m_GameObject, type, includeInactive, list);
			}
		}

		// ---- messages ----

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			SendMessage(methodName, null, options);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = Engine.SendMessageTo(this, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		// ---- scene searches (active objects only, as Unity) ----

		public static GameObject Find(string name)
		{
			return Engine.FindGameObject(name);
		}

		public static GameObject FindWithTag(string tag)
		{
			return FindGameObjectWithTag(tag);
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			GameObject[] all = FindGameObjectsWithTag(tag);
			return all.Length > 0 ? all[0] : null;
		}

		/// <summary>
		/// A tag that is not defined gives an empty array in this stub, so FindWithTag and
		/// FindGameObjectWithTag give null, unlike Unity, which throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject go in Engine.SceneObjects())
			{
				if (go.activeInHierarchy && go.m_Tag == tag)
				{
					list.Add(go);
				}
			}
			return list.ToArray();
		}
	}
}
