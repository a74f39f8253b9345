// Stand-in for the Unity engine (UnityEngine): Renderer and its mesh kinds. Nothing is drawn; a
// renderer keeps whether it is enabled and its materials (one blank material when none was given).
using System;

namespace UnityEngine
{
	public class Renderer : Component
	{
		internal bool m_Enabled = true;
		internal Material[] m_Materials = new Material[0];

		public bool enabled
		{
			get { return m_Enabled; }
			set { m_Enabled = value; }
		}

		public Material material
		{
			get
			{
				EnsureMaterial();
				return m_Materials[0];
			}
			set
			{
				if (m_Materials.Length == 0)
				{
					m_Materials = new Material[1];
				}
				m_Materials[0] = value;
			}
		}

		public Material[] materials
		{
			get
			{
				EnsureMaterial();
				return (Material[])m_Materials.Clone();
			}
			set { m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); }
		}

		void EnsureMaterial()
		{
			if (m_Materials.Length == 0)
			{
				Material made = new Material();
				made.name = name + " (Instance)";
				m_Materials = new Material[] { made };
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
	}
}
