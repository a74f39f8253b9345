using UnityEngine;

/// <summary>
/// Looks up the parts of a character's model (bones, effect anchors, equipment pieces) by name.
/// </summary>
public static class CustomizeManager
{
	/// <summary>
	/// Searches root and everything below it, depth first in child order, for the first object
	/// named name; false (and null) when there is none.
	/// </summary>
	public static bool FindChildWithName(Transform root, string name, out Transform found)
	{
		found = null;
		if (root == null || name == null)
			return false;

		if (root.name == name)
		{
			found = root;
			return true;
		}

		for (int i = 0; i < root.childCount; i++)
		{
			if (FindChildWithName(root.GetChild(i), name, out found))
				return true;
		}

		found = null;
		return false;
	}
}
