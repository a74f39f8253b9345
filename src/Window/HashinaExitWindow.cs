/*
 * Wraps the Hashina exit panel. Its Mission Exit button hides the Hashina UI and, when the loaded
 * level name contains "Ch", loads the town with a fade in and out; any other level only gets the
 * UI hidden.
 */
using UnityEngine;

namespace Window
{
	public class HashinaExitWindow : WindowObject
	{
		private GameObject   uiExit;
		
		public HashinaExitWindow( GameObject uiExit )
		{
			this.uiExit = uiExit;
			
			Transform tr = uiExit.transform;
			
			UIEventListener.Get(tr.FindChild("Mission Exit").gameObject).onClick = this.onClickedExit;
		}
		

		#region implemented abstract members of WindowObject
		
		public override void Destroy()
		{
		}
	
		
		public override void UpdateData()
		{
		}

		public override void ShowWindow(bool show)
		{
			uiExit.SetActive(show);
			
			base.ShowWindow (show);
		}
	
		
		private void onClickedExit(GameObject go)
		{
			UIManagerBase<HashinaDungeonUIManager>.ShowUI(false, null);
			
			if (LoadingManager.loadedLevelName.Contains("Ch"))
			{
				LoadingManager.Instance.LoadTown(E_FADE_EFFECT.FadeInOut, true, false);
			}
		}
		
		
		#endregion
	}
}
