using System;
using UnityEngine;

/// <summary>
/// Singleton access to a component that the scene (or a prefab) already holds. Instance finds the
/// one live object of type T and never makes one: it is null while no such object exists.
/// The subclasses keep their own Awake, OnDestroy and DontDestroyOnLoad.
/// </summary>
public class NonCreateSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T m_Instance;

	private static bool m_IsApplicationIsQuitting;

	/// <summary>
	/// True once the application has started quitting; OnDestroy handlers read it to leave other
	/// singletons alone during the teardown.
	/// </summary>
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
			// A destroyed object compares equal to null, so a new one is looked up after a scene change.
			if (m_Instance == null)
			{
				m_Instance = UnityEngine.Object.FindObjectOfType(typeof(T)) as T;
			}
			return m_Instance;
		}
	}

	private void OnApplicationQuit()
	{
		m_IsApplicationIsQuitting = true;
	}
}
