/*
 * Wraps the shop's inventory panel: the constructor hooks the tab bar's exit button, creates the
 * UI player and binds the two page arrows, which forward clicks to delegates set by other code.
 * Exit hides the whole costume shop UI.
 */
using UnityEngine;

namespace Window
{
	public class CostumeShopWindow : WindowObject
	{
		private GameObject uiInven;
	
		public UILabel pageLabel;
		
		/// <summary>
		/// Assigned from outside this class; the arrow handlers call them with the clicked object.
		/// </summary>
		public UIEventListener.VoidDelegate onClickedArrowL;
		
		public UIEventListener.VoidDelegate onClickedArrowR;
	
		public CostumeShopWindow(GameObject uiInven) :base()
		{
			this.uiInven = uiInven;
			// The tab bar window must already exist on the manager singleton when this constructor
			// runs.
			UIManagerBase<CostumeShopUIManager>.Instance.m_TabBarWindow.onClickedExit = onClickedExit;
			CharacterManager.Instance.CreateUIPlayer(true);

			Transform t = uiInven.transform.FindChild("Object");
			
			pageLabel = t.FindChild("Page Label").GetComponent<UILabel>();
			UIEventListener.Get(t.FindChild("Inven Arrow L").gameObject).onClick = onClickedShopArrowL;
			UIEventListener.Get(t.FindChild("Inven Arrow R").gameObject).onClick = onClickedShopArrowR;

		}

		public override void Destroy()
		{
		}

		public override void ShowWindow(bool show)
		{
			uiInven.SetActive(show);
			base.ShowWindow(show);
		}

		public override void UpdateData()
		{
			
		}
	
		private void onClickedExit(GameObject go)
		{
			UIManagerBase<CostumeShopUIManager>.ShowUI(false, null);
			SoundManager.Instance.PlayEffect("Effect/UI/button(server)", 0f);
		}
		
		/// <summary>
		/// With no delegate set the click does nothing, not even the sound; the right arrow works
		/// the same way.
		/// </summary>
		private void onClickedShopArrowL(GameObject go)
		{
			if (onClickedArrowL != null)
			{
				onClickedArrowL(go);
				
				SoundManager.Instance.PlayEffect("Effect/UI/button(class)", 0f);
			}
		}

		private void onClickedShopArrowR(GameObject go)
		{
			if (onClickedArrowR != null)
			{
				onClickedArrowR(go);
				
				SoundManager.Instance.PlayEffect("Effect/UI/button(class)", 0f);
			}
		}
	}
}
