/*
 * Wraps a party dungeon-level panel as a window: the constructor finds the close, confirm and
 * arrow buttons and the two level labels by name and wires each button to a handler. ShowWindow
 * activates or deactivates the panel object before the base window logic runs. Close hides the
 * window, while confirm and the two arrows only log their names. UpdateData and Destroy do
 * nothing.
 */
using UnityEngine;
using static Constants;

namespace Window
{
	#region PartyLevelWindow
	public class PartyLevelWindow : WindowObject
	{
		#region Variables

		private GameObject uiObject = null;
		
		private ButtonAdvancedHelper btnClose = null;
		private ButtonAdvancedHelper btnConfirm = null;
		private ButtonAdvancedHelper btnL = null;
		private ButtonAdvancedHelper btnR = null;

		private UILabel labelDungeonLevel = null;
		private UILabel labelRecommandLevel = null;

		#endregion

		#region Constructor | Init | Update | Destroy
		public PartyLevelWindow (GameObject uiObject)
		{
			this.uiObject = uiObject;

            // 버튼 초기화 
			UIButtonAdvanced[] mUIBtns = uiObject.GetComponentsInChildren<UIButtonAdvanced>();
			for (int i = 0; i < mUIBtns.Length; i++)
			{
				switch (mUIBtns[i].name)
				{
                    case "btnClose":
                    btnClose = new ButtonAdvancedHelper(mUIBtns[i].gameObject);
					break;
                    
                    case "btnConfirm":
                    btnConfirm = new ButtonAdvancedHelper(mUIBtns[i].gameObject);
					break;
                    
                    case "btnArrowLeft":
                    btnL = new ButtonAdvancedHelper(mUIBtns[i].gameObject);
					break;
                    
                    case "btnArrowRight":
                    btnR = new ButtonAdvancedHelper(mUIBtns[i].gameObject);
					break;
				}
				// The scan stops as soon as all four buttons are found, so buttons later in the
				// hierarchy are never visited.
				if (btnClose != null && btnConfirm != null && btnL != null && btnR != null)
					break;
            }

			// 라벨 초기화
			UILabel[] mUILabels = uiObject.GetComponentsInChildren<UILabel>();
			// The title label is only checked for presence and never stored; it matters only to
			// the early exit below.
			bool isTitleDungeonLevel = false;

			for (int i = 0; i < mUILabels.Length; i++)
			{
				switch (mUILabels[i].name)
				{
				case "labelDungeonLevel":
					labelDungeonLevel = mUILabels[i];
					break;

				case "labelRecommandLevel":
					labelRecommandLevel = mUILabels[i];
					break;

				case "labelTitleDungeonLevel":
					isTitleDungeonLevel = true;
					break;
				}

				if (labelDungeonLevel != null && labelRecommandLevel != null && isTitleDungeonLevel) 
					break;
			}

            // Each handler assignment assumes its button was found; a missing button name throws a
            // NullReferenceException here.
            btnClose.onClick = onClickedBtnClose;
            btnConfirm.onClick = onClickedBtnConfirm;
            btnL.onClick = onClickedBtnL;
            btnR.onClick = onClickedBtnR;
        }

        public override void ShowWindow(bool show)
        {
			_goSetActive(uiObject, show);
			base.ShowWindow(show);
		}

		public override void UpdateData()
		{

		}
		
		public override void Destroy()
		{
		
		}
		#endregion

		#region Event Handler
		private void onClickedBtnClose(GameObject go)
		{
			ShowWindow(false);
		}
		private void onClickedBtnConfirm(GameObject go)
		{
			Constants.Log("onClickedBtnConfirm");
		}
		private void onClickedBtnL(GameObject go)
		{
			Constants.Log("onClickedBtnL");
		}
		private void onClickedBtnR(GameObject go)
		{
			Constants.Log("onClickedBtnR");
		}
		#endregion
	}
	#endregion
}
