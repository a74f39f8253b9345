// Stand-in for the Unity engine (UnityEngine): Resources and TextAsset. A path names a file under
// Engine.ResourcesRoot without its extension (letter case ignored). Where the file exists, a TextAsset
// (or a plain Object load) gives its text and bytes. A GameObject is built from its plain view file
// (<path>.view, see PrefabView.cs) where one exists, else asks Engine.PrefabViewLoader (the host's
// hook for the prefabs that hold managers), else gets a placeholder GameObject standing for the prefab
// that is not written (see GameObject). Any other type with no file gets a blank object of that type;
// a load that names no type and finds no file gives null, as Unity. A component type loads the
// prefab and gives its component. Loaded assets are kept, so a path gives the same object each time
// until UnloadAsset.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class Resources
	{
		static Dictionary<string, Object> s_Cache = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

		internal static void Forget()
		{
			s_Cache.Clear();
		}

		internal static void Unload(Object asset)
		{
			foreach (KeyValuePair<string, Object> kv in new List<KeyValuePair<string, Object>>(s_Cache))
			{
				if (ReferenceEquals(kv.Value, asset))
				{
					s_Cache.Remove(kv.Key);
				}
			}
		}

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static T Load<T>(string path) where T : Object
		{
			return Load(path, typeof(T)) as T;
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			if (path == null || systemTypeInstance == null)
			{
				return null;
			}
			path = path.Replace('\\', '/').Trim('/');
			if (typeof(Component).IsAssignableFrom(systemTypeInstance))
			{
				GameObject prefab = (GameObject)Load(path, typeof(GameObject));
				return prefab == null ? null : prefab.GetComponent(systemTypeInstance);
			}
			string key = systemTypeInstance.FullName + ":" + path;
			Object cached;
			if (s_Cache.TryGetValue(key, out cached) && cached)
			{
				return cached;
			}
			Object asset = Make(path, systemTypeInstance);
			if (asset != null)
			{
				s_Cache[key] = asset;
			}
			return asset;
		}

		static Object Make(string path, Type type)
		{
			string name = path.Substring(path.LastIndexOf('/') + 1);
			string file = FindFile(path);
			if (type == typeof(GameObject))
			{
				if (file != null && file.EndsWith(".view"))
				{
					return PrefabView.Load(file, name);
				}
				if (Engine.PrefabViewLoader != null)
				{
					GameObject view = Engine.PrefabViewLoader(path);
					if (view != null)
					{
						return view;
					}
				}
				return Engine.CreateAsset(name, null, true);
			}
			if (file != null && type.IsAssignableFrom(typeof(TextAsset)))
			{
				TextAsset ta = new TextAsset(File.ReadAllBytes(file));
				ta.name = name;
				return ta;
			}
			if (type == typeof(Object) || type.IsAbstract || !typeof(Object).IsAssignableFrom(type))
			{
				return null;
			}
			Object blank;
			try
			{
				blank = (Object)Activator.CreateInstance(type, true);
			}
			catch (Exception)
			{
				return null;
			}
			blank.name = name;
			return blank;
		}

		// The file under the Resources folder whose path, less its extension, is `path`.
		static string FindFile(string path)
		{
			string root = Engine.ResourcesRoot;
			if (root == null || !Directory.Exists(root))
			{
				return null;
			}
			string[] parts = path.Split('/');
			string dir = root;
			for (int i = 0; i < parts.Length - 1; i++)
			{
				string next = null;
				foreach (string d in Directory.GetDirectories(dir))
				{
					if (string.Equals(Path.GetFileName(d), parts[i], StringComparison.OrdinalIgnoreCase))
					{
						next = d;
						break;
					}
				}
				if (next == null)
				{
					return null;
				}
				dir = next;
			}
			string last = parts[parts.Length - 1];
			string[] files = Directory.GetFiles(dir);
			Array.Sort(files, StringComparer.Ordinal);
			foreach (string f in files)
			{
				if (string.Equals(Path.GetFileNameWithoutExtension(f), last, StringComparison.OrdinalIgnoreCase))
				{
					return f;
				}
			}
			return null;
		}

		public static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			List<Object> found = new List<Object>();
			string root = Engine.ResourcesRoot;
			if (root == null || path == null)
			{
				return found.ToArray();
			}
			path = path.Replace('\\', '/').Trim('/');
			string file = FindFile(path);
			string dir = file == null ? Path.Combine(root, path) : null;
			if (file != null)
			{
				Object one = Load(path, systemTypeInstance);
				if (one != null)
				{
					found.Add(one);
				}
			}
			else if (Directory.Exists(dir))
			{
				string[] files = Directory.GetFiles(dir);
				Array.Sort(files, StringComparer.Ordinal);
				HashSet<string> seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
				foreach (string f in files)
				{
					string name = Path.GetFileNameWithoutExtension(f);
					if (!seen.Add(name))
					{
						continue;
					}
					string sub = path.Length == 0 ? name : path + "/" + name;
					Object o = Load(sub, systemTypeInstance);
					if (o != null)
					{
						found.Add(o);
					}
				}
			}
			return found.ToArray();
		}

		public static ResourceRequest LoadAsync<T>(string path) where T : Object
		{
			ResourceRequest req = new ResourceRequest();
			req.m_Asset = Load(path, typeof(T));
			req.m_IsDone = true;
			return req;
		}

		public static void UnloadAsset(Object assetToUnload)
		{
			if (!ReferenceEquals(assetToUnload, null))
			{
				Unload(assetToUnload);
			}
		}
	}

	public class TextAsset : Object
	{
		byte[] m_Bytes;

		public TextAsset()
		{
			m_Bytes = new byte[0];
		}

		internal TextAsset(byte[] bytes)
		{
			m_Bytes = bytes;
		}

		public string text
		{
			get
			{
				int start = m_Bytes.Length >= 3 && m_Bytes[0] == 0xEF && m_Bytes[1] == 0xBB && m_Bytes[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(m_Bytes, start, m_Bytes.Length - start);
			}
		}

		public byte[] bytes
		{
			get { return m_Bytes; }
		}
	}
}
