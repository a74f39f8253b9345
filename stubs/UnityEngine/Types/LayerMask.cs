// Stand-in for the Unity engine (UnityEngine): LayerMask, a bit set of layers, and the layer names.
// Unity's built-in layers keep their numbers; the project's own layers (which live in the project
// settings, not in the scripts) are numbered from 8 in a fixed table here. An unknown name is -1.
using System;

namespace UnityEngine
{
	public struct LayerMask
	{
		static readonly string[] s_Names = BuildNames();

		int m_Mask;

		static string[] BuildNames()
		{
			string[] names = new string[32];
			names[0] = "Default";
			names[1] = "TransparentFX";
			names[2] = "Ignore Raycast";
			names[4] = "Water";
			names[5] = "UI";
			names[8] = "Player";
			names[9] = "PlayerUI";
			names[10] = "IgnoreAI";
			names[11] = "UI Depth 01";
			return names;
		}

		public int value
		{
			get { return m_Mask; }
			set { m_Mask = value; }
		}

		public static int NameToLayer(string layerName)
		{
			for (int i = 0; i < s_Names.Length; i++)
			{
				if (s_Names[i] != null && s_Names[i] == layerName)
				{
					return i;
				}
			}
			return -1;
		}

		public static implicit operator LayerMask(int intVal)
		{
			LayerMask mask;
			mask.m_Mask = intVal;
			return mask;
		}
	}
}
