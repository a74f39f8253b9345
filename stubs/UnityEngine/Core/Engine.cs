// Stand-in for the Unity engine (UnityEngine): Engine, the small entry class through which the host
// and the tests drive the engine stand-in. It is not a Unity type.
//
// Settings (Reset() keeps all of them):
//   Engine.DataRoot         folder for PlayerPrefs and Application's paths (default: a new temp folder)
//   Engine.ResourcesRoot    the `Resources` folder that Resources.Load reads (default: the first
//                           `Resources` folder beside a Game.csproj, looking upward from the current
//                           directory, then from AppContext.BaseDirectory; else the first found)
//   Engine.FrameStep        seconds that one Frame() advances, before Time.timeScale (default 1/30)
//   Engine.Scenes           scene names in build order; when not empty, only these can be loaded, and
//                           a scene's place in it is the level number OnLevelWasLoaded gets
//   Engine.SceneLoading     Action<string>, called with the scene name when a level loads, after the
//                           old scene's objects (all but DontDestroyOnLoad ones) are gone: the host
//                           builds the new scene's root objects in it; OnLevelWasLoaded follows
//   Engine.WebHosts         host name -> local folder, for WWW ("http://host/a/b" reads folder/a/b)
//   Engine.PrefabViewLoader Func<string, GameObject>, the hook for plain prefab view files: given a
//                           Resources path it returns an asset GameObject tree (made with
//                           Engine.CreateAsset and AddComponent) or null, and then Resources makes a
//                           placeholder
//   Engine.Platform, Engine.Reachability, Engine.ScreenWidth, Engine.ScreenHeight: what
//                           Application.platform, Application.internetReachability and Screen report
//                           (default Android, local network, 1280x720)
// Running:
//   Engine.Frame()          one frame: Start for the behaviours new since the last frame, FixedUpdate
//                           steps, the trigger messages, Update, the Invoke calls due, coroutines,
//                           LateUpdate, the pending and due destroys (before rendering, as Unity's),
//                           end-of-frame coroutines, then a
//                           requested level load or quit
//   Engine.Run(frames), Engine.RunSeconds(seconds), Engine.RunUntil(condition, maxFrames)
//   Engine.IsQuitting       true once Application.Quit was called (the host ends its loop)
//   Engine.LoadedLevelName  the last scene loaded
//   Engine.Pause(bool)      sends OnApplicationPause to the active scripts
//   Engine.Reset()          for tests: destroys every object of the scene (OnDisable and OnDestroy run,
//                           as when a player quits), forgets every coroutine, invoke, touch, pending
//                           load and cached asset, sets time back to 0 and reloads
//                           PlayerPrefs from the file when next read
//   Engine.CreateAsset(name, parent, placeholder)  an asset GameObject (outside the scene: no
//                           lifecycle until Object.Instantiate copies it in)
//   Engine.Roots()          the scene's root objects; Engine.FindAll<T>() every component of a type in
//                           the scene, active or not
// Input (see Input.cs): Engine.TouchBegin(finger, position), Engine.TouchMove(finger, position),
//   Engine.TouchEnd(finger), Engine.SetMousePosition(position), Engine.KeyDown(key); applied at the start of
//   the next frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static partial class Engine
	{
		static string s_DataRoot;
		static string s_ResourcesRoot;

		public static float FrameStep = 1f / 30f;
		public static List<string> Scenes = new List<string>();
		public static Action<string> SceneLoading;
		public static Dictionary<string, string> WebHosts = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		public static Func<string, GameObject> PrefabViewLoader;
		public static RuntimePlatform Platform = RuntimePlatform.Android;
		public static NetworkReachability Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static int ScreenWidth = 1280;
		public static int ScreenHeight = 720;

		public static string LoadedLevelName
		{
			get { return s_LoadedLevelName; }
		}

		public static bool IsQuitting
		{
			get; private set;
		}

		public static string DataRoot
		{
			get
			{
				if (s_DataRoot == null)
				{
					s_DataRoot = Path.Combine(Path.GetTempPath(), "engine-data-" + Guid.NewGuid().ToString("N"));
				}
				Directory.CreateDirectory(s_DataRoot);
				return s_DataRoot;
			}
			set
			{
				s_DataRoot = value;
				PlayerPrefs.Forget();
			}
		}

		public static string ResourcesRoot
		{
			get
			{
				if (s_ResourcesRoot == null)
				{
					s_ResourcesRoot = FindResourcesRoot();
				}
				return s_ResourcesRoot;
			}
			set
			{
				s_ResourcesRoot = value;
				Resources.Forget();
			}
		}

		static string FindResourcesRoot()
		{
			string fallback = null;
			foreach (string start in new string[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
			{
				for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
				{
					string res = Path.Combine(d.FullName, "Resources");
					if (!Directory.Exists(res))
					{
						continue;
					}
					if (File.Exists(Path.Combine(d.FullName, "Game.csproj")))
					{
						return res;
					}
					if (fallback == null)
					{
						fallback = res;
					}
				}
			}
			return fallback;
		}

		// ---- scene state ----

		internal static List<GameObject> s_Objects = new List<GameObject>();
		internal static List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		static List<DestroyEntry> s_Destroys = new List<DestroyEntry>();
		static float s_FixedAccumulator;
		static bool s_InFrame;
		static string s_PendingLevel;
		static int s_PendingLevelIndex;
		static AsyncOperation s_PendingLevelOp;
		static bool s_QuitRequested;
		static string s_LoadedLevelName = "";

		class DestroyEntry
		{
			public Object Target;
			public float Due;
		}

		public static void Reset()
		{
			// The newest objects go first, so that what came later can still reach what it was built on.
			GameObject[] objects = s_Objects.ToArray();
			for (int i = objects.Length - 1; i >= 0; i--)
			{
				if (objects[i].m_InScene && objects[i].m_Transform.m_Parent == null)
				{
					DestroyGameObject(objects[i]);
				}
			}
			foreach (GameObject go in s_Objects.ToArray())
			{
				go.m_Destroyed = true;
				foreach (Component c in go.m_Components)
				{
					c.m_Destroyed = true;
				}
			}
			s_Objects.Clear();
			s_Behaviours.Clear();
			s_Coroutines.Clear();
			s_Invokes.Clear();
			s_Destroys.Clear();
			s_FixedAccumulator = 0f;
			s_InFrame = false;
			s_PendingLevel = null;
			s_PendingLevelOp = null;
			s_QuitRequested = false;
			s_LoadedLevelName = "";
			IsQuitting = false;
			Time.Reset();
			ResetInput();
			Resources.Forget();
			PlayerPrefs.Forget();
		}

		// ---- the frame loop ----

		public static void Frame()
		{
			if (s_InFrame)
			{
				throw new InvalidOperationException("Engine.Frame() called from inside a frame");
			}
			s_InFrame = true;
			try
			{
				Time.s_FrameCount++;
				Time.s_UnscaledDeltaTime = FrameStep;
				Time.s_UnscaledTime += FrameStep;
				Time.s_DeltaTime = FrameStep * Time.s_TimeScale;
				Time.s_Time += Time.s_DeltaTime;
				BeginInputFrame();

				RunStarts();
				RunFixedSteps();
				Physics.SendTriggers();
				RunStarts();
				CallOnStarted("Update");
				RunInvokes();
				RunCoroutines(WaitKind.Frame);
				CallOnStarted("LateUpdate");
				ProcessDestroys();
				RunCoroutines(WaitKind.EndOfFrame);
				if (s_PendingLevel != null)
				{
					DoLoadLevel();
				}
				if (s_QuitRequested)
				{
					DoQuit();
				}
			}
			finally
			{
				s_InFrame = false;
			}
		}

		public static void Run(int frames)
		{
			for (int i = 0; i < frames && !IsQuitting; i++)
			{
				Frame();
			}
		}

		public static void RunSeconds(float seconds)
		{
			int frames = (int)Math.Ceiling(seconds / FrameStep - 1e-4);
			Run(frames < 1 ? 1 : frames);
		}

		public static bool RunUntil(Func<bool> condition, int maxFrames)
		{
			for (int i = 0; i < maxFrames && !IsQuitting; i++)
			{
				if (condition())
				{
					return true;
				}
				Frame();
			}
			return condition();
		}

		public static void Pause(bool paused)
		{
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
			{
				if (!mb.m_Destroyed && mb.m_GameObject.activeInHierarchy)
				{
					CallLifecycle(mb, "OnApplicationPause", paused);
				}
			}
		}

		static void RunStarts()
		{
			bool any = true;
			while (any)
			{
				any = false;
				foreach (MonoBehaviour mb in s_Behaviours.ToArray())
				{
					if (mb.m_Started || !mb.m_Awakened || !mb.m_Live || mb.m_Destroyed)
					{
						continue;
					}
					mb.m_Started = true;
					any = true;
					object result = CallLifecycle(mb, "Start", null);
					IEnumerator routine = result as IEnumerator;
					if (routine != null && !mb.m_Destroyed)
					{
						StartCoroutine(mb, routine, "Start");
					}
				}
			}
		}

		static void RunFixedSteps()
		{
			s_FixedAccumulator += Time.s_DeltaTime;
			int steps = 0;
			while (s_FixedAccumulator >= Time.s_FixedDeltaTime && steps < 10)
			{
				s_FixedAccumulator -= Time.s_FixedDeltaTime;
				steps++;
				Time.s_FixedTime += Time.s_FixedDeltaTime;
				Time.s_InFixedStep = true;
				try
				{
					CallOnStarted("FixedUpdate");
					RunCoroutines(WaitKind.Fixed);
				}
				finally
				{
					Time.s_InFixedStep = false;
				}
			}
			if (steps == 10)
			{
				s_FixedAccumulator = 0f;
			}
		}

		static void CallOnStarted(string method)
		{
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
			{
				if (mb.m_Started && mb.m_Live && !mb.m_Destroyed)
				{
					CallLifecycle(mb, method, null);
				}
			}
			s_Behaviours.RemoveAll(IsGone);
		}

		static bool IsGone(MonoBehaviour mb)
		{
			return mb.m_Destroyed;
		}

		// ---- destruction ----

		internal static void QueueDestroy(Object obj, float delay)
		{
			DestroyEntry e = new DestroyEntry();
			e.Target = obj;
			e.Due = Time.s_Time + (delay > 0f ? delay : 0f);
			s_Destroys.Add(e);
		}

		static void ProcessDestroys()
		{
			for (int pass = 0; pass < 16; pass++)
			{
				List<DestroyEntry> due = new List<DestroyEntry>();
				foreach (DestroyEntry e in s_Destroys)
				{
					if (e.Due <= Time.s_Time)
					{
						due.Add(e);
					}
				}
				if (due.Count == 0)
				{
					return;
				}
				foreach (DestroyEntry e in due)
				{
					s_Destroys.Remove(e);
				}
				foreach (DestroyEntry e in due)
				{
					if (e.Target)
					{
						DestroyNow(e.Target);
					}
				}
			}
		}

		internal static void DestroyNow(Object obj)
		{
			GameObject go = obj as GameObject;
			if (go != null)
			{
				DestroyGameObject(go);
				return;
			}
			if (obj is Transform)
			{
				Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
				return;
			}
			Component c = obj as Component;
			if (c != null)
			{
				DestroyComponent(c);
				return;
			}
			obj.m_Destroyed = true;
			Resources.Unload(obj);
		}

		static void DestroyGameObject(GameObject root)
		{
			if (root.m_Destroyed || root.m_Destroying)
			{
				return;
			}
			List<GameObject> tree = new List<GameObject>();
			CollectTree(root, tree);
			foreach (GameObject g in tree)
			{
				g.m_Destroying = true;
			}
			foreach (GameObject g in tree)
			{
				foreach (Component c in g.m_Components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && mb.m_Live && !mb.m_Destroyed)
					{
						mb.m_Live = false;
						CallLifecycle(mb, "OnDisable", null);
					}
				}
			}
			foreach (GameObject g in tree)
			{
				foreach (Component c in g.m_Components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && mb.m_Awakened && !mb.m_OnDestroyCalled && !mb.m_Destroyed)
					{
						mb.m_OnDestroyCalled = true;
						StopAllCoroutines(mb);
						CancelInvoke(mb, null);
						CallLifecycle(mb, "OnDestroy", null);
					}
				}
			}
			foreach (GameObject g in tree)
			{
				g.m_Destroyed = true;
				foreach (Component c in g.m_Components)
				{
					c.m_Destroyed = true;
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null)
					{
						StopAllCoroutines(mb);
						CancelInvoke(mb, null);
					}
				}
				s_Objects.Remove(g);
			}
			Transform parent = root.m_Transform.m_Parent;
			if (parent != null)
			{
				parent.m_Children.Remove(root.m_Transform);
				root.m_Transform.m_Parent = null;
			}
		}

		static void CollectTree(GameObject go, List<GameObject> list)
		{
			list.Add(go);
			foreach (Transform child in go.m_Transform.m_Children.ToArray())
			{
				CollectTree(child.m_GameObject, list);
			}
		}

		static void DestroyComponent(Component c)
		{
			if (c.m_Destroyed)
			{
				return;
			}
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
			{
				if (mb.m_Live)
				{
					mb.m_Live = false;
					CallLifecycle(mb, "OnDisable", null);
				}
				StopAllCoroutines(mb);
				CancelInvoke(mb, null);
				if (mb.m_Awakened && !mb.m_OnDestroyCalled)
				{
					mb.m_OnDestroyCalled = true;
					CallLifecycle(mb, "OnDestroy", null);
				}
			}
			c.m_Destroyed = true;
			if (c.m_GameObject != null)
			{
				c.m_GameObject.m_Components.Remove(c);
			}
		}

		// ---- levels and quitting ----

		internal static AsyncOperation RequestLoadLevel(string name)
		{
			if (!Application.CanStreamedLevelBeLoaded(name))
			{
				Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return null;
			}
			int index = Scenes.IndexOf(name);
			AsyncOperation op = new AsyncOperation();
			op.m_Progress = 0.9f;
			s_PendingLevel = name;
			s_PendingLevelIndex = index < 0 ? 0 : index;
			s_PendingLevelOp = op;
			return op;
		}

		static void DoLoadLevel()
		{
			string name = s_PendingLevel;
			int index = s_PendingLevelIndex;
			AsyncOperation op = s_PendingLevelOp;
			s_PendingLevel = null;
			s_PendingLevelOp = null;
			foreach (GameObject go in s_Objects.ToArray())
			{
				if (go.m_Transform.m_Parent == null && !go.m_DontDestroyOnLoad && !go.m_Destroyed)
				{
					DestroyGameObject(go);
				}
			}
			foreach (DestroyEntry e in s_Destroys.ToArray())
			{
				if (!e.Target)
				{
					s_Destroys.Remove(e);
				}
			}
			s_LoadedLevelName = name;
			if (SceneLoading != null)
			{
				SceneLoading(name);
			}
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
			{
				if (!mb.m_Destroyed && mb.m_GameObject.activeInHierarchy)
				{
					CallLifecycle(mb, "OnLevelWasLoaded", index);
				}
			}
			if (op != null)
			{
				op.m_IsDone = true;
			}
		}

		internal static void RequestQuit()
		{
			IsQuitting = true;
			s_QuitRequested = true;
			if (!s_InFrame)
			{
				DoQuit();
			}
		}

		static void DoQuit()
		{
			s_QuitRequested = false;
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
			{
				if (!mb.m_Destroyed && mb.m_GameObject.activeInHierarchy)
				{
					CallLifecycle(mb, "OnApplicationQuit", null);
				}
			}
			foreach (GameObject go in s_Objects.ToArray())
			{
				if (go.m_Transform.m_Parent == null && !go.m_Destroyed)
				{
					DestroyGameObject(go);
				}
			}
			PlayerPrefs.Save();
		}

		// ---- scene registry and searches ----

		internal static void RegisterObject(GameObject go)
		{
			s_Objects.Add(go);
		}

		internal static List<GameObject> SceneObjects()
		{
			return s_Objects;
		}

		public static GameObject[] Roots()
		{
			List<GameObject> roots = new List<GameObject>();
			foreach (GameObject go in s_Objects)
			{
				if (go.m_Transform.m_Parent == null && !go.m_Destroyed)
				{
					roots.Add(go);
				}
			}
			return roots.ToArray();
		}

		public static T[] FindAll<T>() where T : Component
		{
			List<Component> list = new List<Component>();
			foreach (GameObject go in s_Objects.ToArray())
			{
				go.CollectOwn(typeof(T), list);
			}
			return ToArray<T>(list.ToArray());
		}

		internal static List<Object> FindObjects(Type type)
		{
			List<Object> found = new List<Object>();
			bool wantsObject = type.IsAssignableFrom(typeof(GameObject));
			bool wantsComponent = typeof(Component).IsAssignableFrom(type) || type.IsInterface || type == typeof(Object);
			foreach (GameObject go in s_Objects.ToArray())
			{
				if (go.m_Destroyed || !go.activeInHierarchy)
				{
					continue;
				}
				if (wantsObject && type != typeof(Object))
				{
					found.Add(go);
				}
				if (wantsComponent)
				{
					foreach (Component c in go.m_Components)
					{
						if (!c.m_Destroyed && type.IsInstanceOfType(c))
						{
							found.Add(c);
						}
					}
				}
			}
			return found;
		}

		internal static GameObject FindGameObject(string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				return null;
			}
			bool rooted = name.StartsWith("/");
			string path = name.TrimStart('/');
			int slash = path.IndexOf('/');
			string first = slash < 0 ? path : path.Substring(0, slash);
			string rest = slash < 0 ? null : path.Substring(slash + 1);
			foreach (GameObject go in s_Objects.ToArray())
			{
				if (go.m_Destroyed || go.name != first || !go.activeInHierarchy)
				{
					continue;
				}
				if (rooted && go.m_Transform.m_Parent != null)
				{
					continue;
				}
				if (rest == null)
				{
					return go;
				}
				Transform t = go.m_Transform.Find(rest);
				if (t != null && t.m_GameObject.activeInHierarchy)
				{
					return t.m_GameObject;
				}
			}
			return null;
		}

		// ---- components and the lifecycle ----

		internal static bool CanAdd(Type type)
		{
			if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type.IsInterface)
			{
				return false;
			}
			if (type.ContainsGenericParameters || typeof(Transform).IsAssignableFrom(type))
			{
				return false;
			}
			return type != typeof(Component) && type != typeof(Behaviour) && type != typeof(MonoBehaviour);
		}

		internal static Component AddComponent(GameObject go, Type type)
		{
			if (go.m_Destroyed)
			{
				return null;
			}
			if (!CanAdd(type))
			{
				Debug.LogError("AddComponent: cannot add a component of type " + (type == null ? "null" : type.Name) + " to '" + go.name + "'");
				return null;
			}
			foreach (object a in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				RequireComponent rc = (RequireComponent)a;
				foreach (Type needed in new Type[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
				{
					if (needed != null && needed != type && go.FindOwnComponent(needed) == null && CanAdd(needed))
					{
						AddComponent(go, needed);
					}
				}
			}
			Component c;
			try
			{
				c = (Component)Activator.CreateInstance(type, true);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
				return null;
			}
			c.m_GameObject = go;
			go.m_Components.Add(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
			{
				FillSerializedDefaults(mb);
			}
			if (mb != null && go.m_InScene)
			{
				RefreshBehaviour(mb);
			}
			return c;
		}

		internal static void RefreshActivation(GameObject go)
		{
			if (!go.m_InScene)
			{
				return;
			}
			List<GameObject> tree = new List<GameObject>();
			CollectTree(go, tree);
			foreach (GameObject g in tree)
			{
				foreach (Component c in g.m_Components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null)
					{
						RefreshBehaviour(mb);
					}
					else if (c is Collider && !g.activeInHierarchy)
					{
						((Collider)c).m_Leaves++;
					}
				}
			}
		}

		// Brings a script in line with its GameObject's active state and its own enabled flag: Awake the
		// first time its object is active, OnEnable/OnDisable on each change; coroutines stop when its
		// object goes inactive.
		internal static void RefreshBehaviour(MonoBehaviour mb)
		{
			GameObject go = mb.m_GameObject;
			if (mb.m_Destroyed || go == null || !go.m_InScene || go.m_Destroyed || go.m_Destroying)
			{
				return;
			}
			bool goActive = go.activeInHierarchy;
			if (goActive && !mb.m_Awakened)
			{
				mb.m_Awakened = true;
				s_Behaviours.Add(mb);
				CallLifecycle(mb, "Awake", null);
				if (mb.m_Destroyed)
				{
					return;
				}
				goActive = go.activeInHierarchy;
			}
			bool live = goActive && mb.m_Enabled && mb.m_Awakened;
			if (live && !mb.m_Live)
			{
				mb.m_Live = true;
				CallLifecycle(mb, "OnEnable", null);
			}
			else if (!live && mb.m_Live)
			{
				mb.m_Live = false;
				CallLifecycle(mb, "OnDisable", null);
			}
			if (!go.activeInHierarchy)
			{
				StopAllCoroutines(mb);
			}
		}

		// ---- placeholders and assets ----

		public static GameObject CreateAsset(string name, Transform parent, bool placeholder)
		{
			GameObject go = new GameObject(name, false);
			go.m_Placeholder = placeholder;
			if (parent != null)
			{
				go.m_Transform.m_Parent = parent;
				parent.m_Children.Add(go.m_Transform);
			}
			return go;
		}

		internal static Transform MakePlaceholderChild(Transform parent, string name)
		{
			GameObject parentGo = parent.m_GameObject;
			GameObject go = new GameObject(name, parentGo.m_InScene);
			go.m_Placeholder = true;
			go.layer = parentGo.layer;
			go.m_Transform.m_Parent = parent;
			parent.m_Children.Add(go.m_Transform);
			return go.m_Transform;
		}

		// ---- helpers ----

		internal static T[] ToArray<T>(Component[] components)
		{
			T[] result = new T[components.Length];
			for (int i = 0; i < components.Length; i++)
			{
				result[i] = (T)(object)components[i];
			}
			return result;
		}
	}
}
