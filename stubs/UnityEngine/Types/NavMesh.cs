// Stand-in for the Unity engine (UnityEngine): NavMesh and NavMeshPath. There is no baked navmesh,
// so every place is walkable and a path runs straight from start to end.
using System;

namespace UnityEngine
{
	public sealed class NavMeshPath
	{
		internal Vector3[] m_Corners = new Vector3[0];

		public Vector3[] corners
		{
			get { return (Vector3[])m_Corners.Clone(); }
		}
	}

	public static class NavMesh
	{
		// Unity's built-in areas: Walkable 0, Not Walkable 1, Jump 2; -1 for any other name.
		public static int GetAreaFromName(string areaName)
		{
			switch (areaName)
			{
				case "Walkable": return 0;
				case "Not Walkable": return 1;
				case "Jump": return 2;
				default: return -1;
			}
		}

		public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
		{
			if (path == null)
			{
				return false;
			}
			if ((areaMask & 1) == 0)
			{
				path.m_Corners = new Vector3[0];
				return false;
			}
			path.m_Corners = new Vector3[] { sourcePosition, targetPosition };
			return true;
		}
	}
}
