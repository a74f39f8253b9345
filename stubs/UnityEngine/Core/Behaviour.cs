// Stand-in for the Unity engine (UnityEngine): Behaviour, a component that can be switched on and off.
// Switching a MonoBehaviour on or off runs its OnEnable/OnDisable when its GameObject is active.
namespace UnityEngine
{
	public class Behaviour : Component
	{
		internal bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value)
				{
					return;
				}
				m_Enabled = value;
				MonoBehaviour mb = this as MonoBehaviour;
				if (mb != null)
				{
					Engine.RefreshBehaviour(mb);
				}
			}
		}
	}
}
