using System;
using UnityEngine;

/// <summary>
/// Null-safe shorthands for the screens.
/// </summary>
public static class CustomUtils
{
	/// <summary>Sets the active state of go; a null object is skipped.</summary>
	public static void SetActive(GameObject go, bool isActive)
	{
		if (go != null && go.activeSelf != isActive)
		{
			go.SetActive(isActive);
		}
	}

	/// <summary>Calls action when it is set.</summary>
	public static void Execute<T>(Action<T> action, T arg)
	{
		if (action != null)
		{
			action(arg);
		}
	}

	public static void Execute<T1, T2>(Action<T1, T2> action, T1 arg1, T2 arg2)
	{
		if (action != null)
		{
			action(arg1, arg2);
		}
	}
}
