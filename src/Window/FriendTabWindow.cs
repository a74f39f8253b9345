/*
 * Drives the four friend tabs. Each tab click assigns a mode through a setter that reacts only to
 * a real change: it plays a click sound and calls UpdateData. UpdateData makes exactly one of
 * FriendUIManager's shop, management or friend-list views visible, and the friend list is told
 * which of its two modes to use. The constructor also writes a localized caption into every label
 * under each tab checkbox.
 */
using UnityEngine;
using static Constants;

namespace Window
{
	public class FriendTabWindow : WindowObject	// 탭 창 설정
	{	
		GameObject uiObject;
	
		enum E_TabMode{ Shop, Management, MyFriends, RandomFriends }
		E_TabMode tabMode;
		/// <summary>
		/// Write-only property. Assigning the tab that is already active does nothing, so clicking
		/// the current tab again plays no sound and triggers no redraw.
		/// </summary>
		E_TabMode mTabMode
		{
			set{
				if(tabMode!=value){
					tabMode = value;	
					SoundManager.Instance.PlayEffect("Effect/UI/button(click)", 0f);
					UpdateData();
				}
			}
		}

		public FriendTabWindow(GameObject uiObject)
		{
			this.uiObject = uiObject;
			
			Transform tab = uiObject.transform.FindChild("Tab");
			UIEventListener.Get(tab.FindChild("tab 01").gameObject).onClick = (GameObject go)=>{ mTabMode = E_TabMode.Shop; };
			UIEventListener.Get(tab.FindChild("tab 02").gameObject).onClick = (GameObject go)=>{ mTabMode = E_TabMode.Management; };
			UIEventListener.Get(tab.FindChild("tab 03").gameObject).onClick = (GameObject go)=>{ mTabMode = E_TabMode.MyFriends; };
			UIEventListener.Get(tab.FindChild("tab 04").gameObject).onClick = (GameObject go)=>{ mTabMode = E_TabMode.RandomFriends; };	
			
			// Captions are matched by checkbox name, and these are the same names used for the
			// click bindings above.
			UICheckboxAdvanced[] uiCehckboxArray = uiObject.GetComponentsInChildren<UICheckboxAdvanced>();
			foreach (var checkBox in uiCehckboxArray)
			{
				switch (checkBox.name)
				{
				case "tab 01" :
	                foreach (var label in checkBox.GetComponentsInChildren<UILabel>())
	                {
		                label.text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A546);
	                }
					break;
		
				case "tab 02" :
		            foreach (var label in checkBox.GetComponentsInChildren<UILabel>())
		            {
			            label.text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A547);
		            }
		        	break;

				case "tab 03" :
	                foreach (var label in checkBox.GetComponentsInChildren<UILabel>())
	                {
		                label.text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A548);
	                }
		            break;

				case "tab 04" :
	                foreach (var label in checkBox.GetComponentsInChildren<UILabel>())
	                {
		                label.text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A549);
	                }
		            break;	            	
				}
			}	
			// Sets the backing field directly, so construction starts on the Shop tab without a
			// sound or an UpdateData call.
			this.tabMode = E_TabMode.Shop;		
		}

        public override void Destroy()
        {
        }

		public override void ShowWindow(bool show)
		{
			uiObject.SetActive(show);
			base.ShowWindow(show);
		}

		public override void UpdateData()
		{
			UIManagerBase<FriendUIManager>.Instance.FriendShopWindow.ShowWindow((tabMode == E_TabMode.Shop));
            UIManagerBase<FriendUIManager>.Instance.FriendManagementWindow.ShowWindow((tabMode == E_TabMode.Management));
			// FriendWindow receives both flags. On the Shop or Management tab both are false, and
			// it hides itself.
			UIManagerBase<FriendUIManager>.Instance.FriendWindow.ShowWindow((tabMode == E_TabMode.MyFriends), (tabMode == E_TabMode.RandomFriends));
		}
	}
}
