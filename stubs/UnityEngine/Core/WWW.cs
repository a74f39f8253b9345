// Stand-in for the Unity engine (UnityEngine): WWW, AssetBundle and Caching. WWW reads a local file
// (a file:// URL or a plain path) or an http(s) URL whose host Engine.WebHosts maps to a local
// folder; any other URL ends with an error, as a failed download does. The request is done when
// made, and a coroutine yielding it goes on in the next frame. An AssetBundle read this way holds no
// assets the game can load (its loads give null, and the caller falls back to Resources).
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		string m_Url;
		byte[] m_Bytes;
		string m_Error;
		AssetBundle m_AssetBundle;

		public WWW(string url)
		{
			m_Url = url;
			string path;
			m_Error = Resolve(url, out path);
			if (m_Error == null)
			{
				if (File.Exists(path))
				{
					m_Bytes = File.ReadAllBytes(path);
				}
				else
				{
					m_Error = "Couldn't open file " + path;
				}
			}
			if (m_Error != null)
			{
				m_Bytes = new byte[0];
			}
		}

		public static WWW LoadFromCacheOrDownload(string url, int version, uint crc)
		{
			WWW www = new WWW(url);
			if (www.m_Error == null)
			{
				www.m_AssetBundle = new AssetBundle();
				www.m_AssetBundle.name = Path.GetFileNameWithoutExtension(url);
			}
			return www;
		}

		// Turns the URL into a local file path, or gives the error a download would.
		static string Resolve(string url, out string path)
		{
			path = null;
			if (string.IsNullOrEmpty(url))
			{
				return "Empty URL";
			}
			string u = url;
			if (u.StartsWith("jar:", StringComparison.OrdinalIgnoreCase))
			{
				u = u.Substring(4);
			}
			if (u.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
			{
				string p = Uri.UnescapeDataString(u.Substring(5));
				while (p.StartsWith("//"))
				{
					p = p.Substring(1);
				}
				int bang = p.IndexOf("!/");
				path = bang >= 0 ? p.Substring(0, bang) + p.Substring(bang + 1) : p;
				return null;
			}
			int scheme = u.IndexOf("://");
			if (scheme < 0)
			{
				path = u;
				return null;
			}
			string rest = u.Substring(scheme + 3);
			int slash = rest.IndexOf('/');
			string host = slash < 0 ? rest : rest.Substring(0, slash);
			string local = slash < 0 ? "" : rest.Substring(slash + 1);
			int query = local.IndexOfAny(new char[] { '?', '#' });
			if (query >= 0)
			{
				local = local.Substring(0, query);
			}
			string folder;
			if (!Engine.WebHosts.TryGetValue(host, out folder))
			{
				int colon = host.IndexOf(':');
				if (colon < 0 || !Engine.WebHosts.TryGetValue(host.Substring(0, colon), out folder))
				{
					return "Couldn't resolve host '" + host + "'";
				}
			}
			path = Path.Combine(folder, Uri.UnescapeDataString(local));
			return null;
		}

		public string url
		{
			get { return m_Url; }
		}

		public bool isDone
		{
			get { return true; }
		}

		public float progress
		{
			get { return 1f; }
		}

		public string error
		{
			get { return m_Error; }
		}

		public byte[] bytes
		{
			get { return m_Bytes; }
		}

		public string text
		{
			get
			{
				int start = m_Bytes.Length >= 3 && m_Bytes[0] == 0xEF && m_Bytes[1] == 0xBB && m_Bytes[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(m_Bytes, start, m_Bytes.Length - start);
			}
		}

		public AssetBundle assetBundle
		{
			get { return m_AssetBundle; }
		}

		public void Dispose()
		{
		}
	}

	public sealed class AssetBundle : Object
	{
		public T LoadAsset<T>(string name) where T : Object
		{
			return null;
		}

		public Object LoadAsset(string name, Type type)
		{
			return null;
		}

		public Object[] LoadAllAssets(Type type)
		{
			return new Object[0];
		}

		public T[] LoadAllAssets<T>() where T : Object
		{
			return new T[0];
		}

		public AssetBundleRequest LoadAssetAsync(string name, Type type)
		{
			AssetBundleRequest req = new AssetBundleRequest();
			req.m_IsDone = true;
			return req;
		}

		public AssetBundleRequest LoadAssetAsync<T>(string name)
		{
			return LoadAssetAsync(name, typeof(T));
		}

		public void Unload(bool unloadAllLoadedObjects)
		{
			m_Destroyed = true;
		}
	}

	public static class Caching
	{
		static long s_MaximumAvailableDiskSpace = 4L * 1024 * 1024 * 1024;

		public static bool ready
		{
			get { return true; }
		}

		public static long maximumAvailableDiskSpace
		{
			get { return s_MaximumAvailableDiskSpace; }
			set { s_MaximumAvailableDiskSpace = value; }
		}

		public static bool MarkAsUsed(string url, int version)
		{
			return true;
		}
	}
}
