using System;
using UnityEngine;

/// <summary>
/// Singleton access to a manager component. Instance returns the live object of type T; a class
/// that derives from Singleton itself makes its object (kept across scene loads) when none exists.
/// Another component type asked through Singleton&lt;T&gt; is only looked up.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T m_Instance;

	private static bool m_IsApplicationIsQuitting;

	public static bool isApplicationIsQuitting
	{
		get
		{
			return m_IsApplicationIsQuitting;
		}
	}

	public static T Instance
	{
		get
		{
			if (m_Instance == null)
			{
				m_Instance = UnityEngine.Object.FindObjectOfType(typeof(T)) as T;
				// No new object while quitting: it would outlive the scene teardown.
				if (m_Instance == null && !m_IsApplicationIsQuitting && typeof(Singleton<T>).IsAssignableFrom(typeof(T)))
				{
					GameObject go = new GameObject(typeof(T).Name);
					m_Instance = go.AddComponent(typeof(T)) as T;
					UnityEngine.Object.DontDestroyOnLoad(go);
				}
			}
			return m_Instance;
		}
	}

	private void OnApplicationQuit()
	{
		m_IsApplicationIsQuitting = true;
	}
}
