// Stand-in for the Unity engine (UnityEngine): Animator. There is no controller graph: it keeps the
// parameters set on it, its speed, and the state that Play named (none at first, so IsName is false
// until then, as for an Animator without a controller).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		internal Dictionary<string, float> m_Floats = new Dictionary<string, float>();
		internal HashSet<string> m_Triggers = new HashSet<string>();
		internal float m_Speed = 1f;
		internal string m_StateName = "";

		public float speed
		{
			get { return m_Speed; }
			set { m_Speed = value; }
		}

		public void SetFloat(string name, float value)
		{
			m_Floats[name] = value;
		}

		public void SetTrigger(string name)
		{
			m_Triggers.Add(name);
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			return new AnimatorStateInfo(m_StateName);
		}
	}

	public struct AnimatorStateInfo
	{
		string m_Name;

		internal AnimatorStateInfo(string name)
		{
			m_Name = name;
		}

		// Matches the state's name alone or with its layer ("Base Layer.Idle").
		public bool IsName(string name)
		{
			if (string.IsNullOrEmpty(m_Name) || string.IsNullOrEmpty(name))
			{
				return false;
			}
			return m_Name == name || name.EndsWith("." + m_Name, StringComparison.Ordinal);
		}
	}
}
