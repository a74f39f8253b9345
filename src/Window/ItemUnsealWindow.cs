/*
 * Runs a window that opens a sealed item. SetItem puts the item in the display slot, marks it
 * sealed and plays the box's idle clip. Pressing the open button sends an ITEM_OPTIONS_GRANT
 * request and starts AnimationProcess on the ItemAniEvent component, which steps the box through
 * its start, loop and open clips. The loop clip keeps playing until a successful response sets
 * isServerCalled, so the opening waits for the server. A failed response stops the coroutine and
 * hides the window. An animation event fills up to four status rows, and at the end the open
 * button is relabeled for status change or quick equip, depending on which shop UI is visible.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;
using System.Text;

using Sfs2X.Util;
using Sfs2X.Entities.Data;
using static Constants;
using E_LocalizeKey = Constants.Localize.E_LocalizeKey;

namespace Window
{
	public class ItemUnsealWindow : WindowObject
	{
		/// <summary>
		/// Sets both the open button's label, through mBtnState, and what onClickedOpenButton does
		/// on the next click. Release sends the open request; the other two states act on the item
		/// that is already open.
		/// </summary>
		private enum E_ButtonState
		{
			Release,
			ChangeStatus,
			QuickEquip
		}

		/// <summary>
		/// Steps of the box animation. AnimationProcess moves through them with aniState++, so
		/// their declared order is the playback order. Open has no case of its own and lasts one
		/// frame between Loop and Finish.
		/// </summary>
		private enum kAniState
		{
			None,
			Start,
			Loop,
			Open,
			Finish,
			Done
		}

		/// <summary>
		/// One status row and its separate glow object, which are always shown or hidden together.
		/// </summary>
		public class SetStatus
		{
			private UILabel labelStatus = null;
			private UILabel labelStatusNum = null;

			private GameObject statusGO = null;
			private GameObject goGlow = null;

			public SetStatus(Transform tf_go, Transform tf_glow)
			{
				statusGO = tf_go.gameObject;
				goGlow = tf_glow.gameObject;

				labelStatus = tf_go.FindChild("Label Status").GetComponent<UILabel>();
				labelStatusNum = tf_go.FindChild("Label Status Number").GetComponent<UILabel>();

				SetActive(false);
			}

			public void SetActive(bool active)
			{
				// Compares first so that SetActive is called only when the state actually changes.
				if(statusGO.activeSelf != active) statusGO.SetActive(active);
				if(goGlow.activeSelf != active) goGlow.SetActive(active);
			}

			public void SetData(string status, string num)
			{
				// A null or empty status hides the row and its glow instead of showing blank
				// labels.
				if(string.IsNullOrEmpty(status))
				{
					SetActive(false);
				}
				else
				{
					SetActive(true);

					labelStatus.text = status;
					labelStatusNum.text = num;
				}
			}
		}

		GameObject uiItemUnseal = null;
		Animation aniUnseal = null;
		Animation aniBox = null;

		InventoryItemInfo info = null;

		ButtonAdvancedHelper buttonOpen = null;
		ButtonAdvancedHelper buttonExit = null;
		
		GameObject goLabelDescription = null;
		GameObject goStatus = null;

		Transform tf_Effect = null;

		/// <summary>
		/// Local position of the effect at construction. SetItem restores it each time a new item
		/// is shown.
		/// </summary>
		Vector3 initPosition;

		kAniState aniState = kAniState.None;

		/// <summary>
		/// Makes the half-second pause in the loop step happen once per AnimationProcess run, not
		/// each time that step is reached.
		/// </summary>
		bool isFirstWait = false;
		/// <summary>
		/// Set when a successful grant response arrives, and cleared by SetItem and onAniEvent.
		/// While the loop clip plays, AnimationProcess stops it only once this is true.
		/// </summary>
		bool isServerCalled = false;

		StringBuilder sb = new StringBuilder(16);

		List<SetStatus> statusList = new List<SetStatus>(4);

		E_ButtonState btnState;
		/// <summary>
		/// Write-only. It stores the state in btnState, which the click handler reads, and relabels
		/// the open button in the same step.
		/// </summary>
		E_ButtonState mBtnState { set {
				btnState = value;

				switch(btnState) {
				case E_ButtonState.Release: buttonOpen.ButtonText = NGUILocalization.instance.Get (E_LocalizeKey.A244); break;
				case E_ButtonState.ChangeStatus: buttonOpen.ButtonText = NGUILocalization.instance.Get (E_LocalizeKey.A245); break;
				case E_ButtonState.QuickEquip: buttonOpen.ButtonText = NGUILocalization.instance.Get (E_LocalizeKey.A233); break;
				}
			}
		}

		ItemAniEvent mItemAniEvent = null;

		public ItemUnsealWindow(GameObject uiItemUnseal) : base()
		{
			this.uiItemUnseal = uiItemUnseal;
			aniUnseal = uiItemUnseal.GetComponent<Animation> ();

			Transform trans = uiItemUnseal.transform;

			buttonOpen = new ButtonAdvancedHelper(trans.FindChild ("Btn Open").gameObject);
			buttonExit = new ButtonAdvancedHelper(trans.FindChild ("Btn Exit").gameObject);

			buttonOpen.onClick = onClickedOpenButton;
			buttonExit.onClick = onClickedExitButton;

			trans.FindChild ("Btn Exit").FindChild ("Label").GetComponent<UILabel> ().text 
				= NGUILocalization.instance.Get (E_LocalizeKey.A536);

			tf_Effect = trans.FindChild ("EF_BoxOpen");

			mItemAniEvent = tf_Effect.GetComponent<ItemAniEvent> ();

			aniBox = tf_Effect.GetComponent<Animation> ();
			info = tf_Effect.FindChild ("Item").gameObject.AddComponent<InventoryItemInfo> ();

			initPosition = tf_Effect.localPosition;

			goLabelDescription = trans.FindChild ("Label Description").gameObject;
			goLabelDescription.GetComponent<UILabel> ().text = NGUILocalization.instance.Get (E_LocalizeKey.A705);

			Transform trans_Status = trans.FindChild ("Status");
			goStatus = trans_Status.gameObject;

			aniBox.wrapMode = WrapMode.Once;
			// ClampForever keeps the loop clip counted as playing after it ends. AnimationProcess
			// therefore holds in the Loop step until it stops the clip itself.
			aniBox["EF_BoxOpen_Loop"].wrapMode = WrapMode.ClampForever;

			string key = null;
			// Capacity is 4 from the list's constructor, so this builds rows for the children "01"
			// to "04" and their partners "Glow 01" to "Glow 04" under Status.
			for(int idx = 1; idx <= statusList.Capacity; ++idx)
			{
				key = idx.ToString("00");				
				statusList.Add(new SetStatus(trans_Status.FindChild(key), trans_Status.FindChild("Glow " + key)));
			}

			// Removed again in Destroy.
			mItemAniEvent.onAniEvent += onAniEvent;
		}

		public override void ShowWindow (bool show)
		{
			uiItemUnseal.SetActive (show);
		}

		public override void UpdateData ()
		{

		}

		public override void Destroy ()
		{
			mItemAniEvent.onAniEvent -= onAniEvent;
		}

		/// <summary>
		/// 패키지 상품을 언봉인합니다.
		/// </summary>
		public void SetItem(InventoryItemInfo info)
		{
			// Copies the item into the window's own display slot with a count of 1 and marks it
			// sealed. AnimationProcess clears the mark once opening starts.
			this.info.SetItem (info.ItemCode, 1, info.ItemDBID);
			this.info.e_RemarkType = InventoryItemInfo.E_RemarkType.Sealed;

			// Returns to the unopened state so the next open click sends a new request.
			mBtnState = E_ButtonState.Release;
			isServerCalled = false;

			aniBox.Play ("EF_BoxStay");
			goLabelDescription.SetActive (true);
			goStatus.SetActive (false);

			tf_Effect.localPosition = initPosition;

			ShowWindow (true);
		}

		void onClickedOpenButton(GameObject go)
		{
			// After opening, the button either moves the item from the costume inventory to the
			// equip inventory or hands it to the costume status change window. Which one depends
			// on the label set at the end of AnimationProcess.
			if(btnState == E_ButtonState.QuickEquip)
			{
				SoundManager.Instance.PlayEffect("Effect/UI/button(deny)");
				InventoryManager.Instance.MoveItem (info.ItemDBID, Constants.InvenEnum.E_InvenItemMode.Costume, Constants.InvenEnum.E_InvenItemMode.Equip, 1);
			}
			else if(btnState == E_ButtonState.ChangeStatus)
			{
				UIManagerBase<CostumeShopUIManager>.Instance.m_CostumeStatusChangeWindow.SetItem (info.ItemCode, info.ItemDBID);
				ShowWindow (false);
			}
			else
			{				
				// Hides rows from a previous opening so that only rows refilled by onAniEvent are
				// shown.
				foreach(SetStatus set in statusList)
				{
					set.SetActive(false);
				}

				// Both buttons stay disabled until AnimationProcess reaches Done or the request
				// fails.
				buttonOpen.SetButtonEnable (false, "BtnGray");
				buttonExit.SetButtonEnable (false, "BtnGray");

				// Stops the idle clip so AnimationProcess finds no clip playing and begins with
				// the start clip.
				if(aniBox.isPlaying) aniBox.Stop();

				SFSObject messageObject = SFSObject.NewInstance ();

				messageObject.PutByte("1", (byte)1);
				messageObject.PutLong("2", info.ItemDBID);
				messageObject.PutInt("3", info.ItemCode);
				messageObject.PutByte("4", (byte)0);

				Protocol.ITEM_OPTIONS_GRANT.Send (new Protocol.OnSFSEvent (onResponseItemOptionsGrant), messageObject);

				// The request and the animation run side by side; the animation waits in its loop
				// step for the response.
				startCoroutine ();
			}
		}

		void onClickedExitButton(GameObject go)
		{
			ShowWindow (false);
			SoundManager.Instance.PlayEffect ("Effect/UI/button(server)");
		}

		void startCoroutine()
		{
			SoundManager.Instance.PlayEffect ("Effect/Etc/package_open_start");

			// Stops any earlier AnimationProcess first so that two loops never drive the same
			// clips.
			stopCoroutineAndUpdate (false);

			mItemAniEvent.StartCoroutine (AnimationProcess ());
		}

		void stopCoroutineAndUpdate(bool isUpdate)
		{
			// Stops every coroutine on the ItemAniEvent component, which hosts AnimationProcess.
			// The content window of whichever UI is visible is refreshed only when isUpdate is
			// true.
			mItemAniEvent.StopAllCoroutines ();

			if(UIManagerBase<CostumeShopUIManager>.IsVisible)
			{
				if(isUpdate) UIManagerBase<CostumeShopUIManager>.Instance.m_CostumeTabContentWindow.UpdateData ();
			}
			else
			{
				if(isUpdate) UIManagerBase<InventoryUIManager>.Instance.m_InventoryContentWindw.UpdateData ();
			}
		}

		IEnumerator AnimationProcess()
		{
			goLabelDescription.SetActive (false);
			info.e_RemarkType = InventoryItemInfo.E_RemarkType.None;
			isFirstWait = false;

			// Runs once per frame until stopped. From None, the start clip plays. When it ends,
			// the loop clip plays with a 0.5 s wait, and it is stopped once the response arrives.
			// Open passes in one frame, then the open clip and its sound play. Done resets
			// aniState and re-enables the buttons.
			while(true)
			{
				if(aniBox.isPlaying)
				{
					if(aniState == kAniState.Loop && isServerCalled) aniBox.Stop ();
				}
				else
				{
					aniState++;

					switch(aniState)
					{
					case kAniState.Start:
						aniBox.Play ("EF_BoxOpen_Start");
						break;
					case kAniState.Loop:
						aniBox.Play ("EF_BoxOpen_Loop");

						if(!isFirstWait)
						{
							isFirstWait = true;
							yield return new WaitForSeconds (0.5F);
						}
						break;
					case kAniState.Finish:	
						aniBox.Play ("EF_BoxOpen");
						SoundManager.Instance.PlayEffect ("Effect/Etc/package_open_finish_01");
						break;
					case kAniState.Done:
						// Reset before stopping so that the next opening starts again at Start.
						aniState = kAniState.None;

						stopCoroutineAndUpdate(true);

						buttonOpen.SetButtonEnable (true, "BtnGreen");
						buttonExit.SetButtonEnable (true, "BtnYellow");

						if(UIManagerBase<CostumeShopUIManager>.IsVisible)
						{
							mBtnState = E_ButtonState.ChangeStatus;
						}						
						else
						{
							mBtnState = E_ButtonState.QuickEquip;
						}
						break;
					}
				}

				yield return null;
			}
		}

		/// <summary>
		/// Runs when ItemAniEvent raises its event. The status texts come in pairs of label and
		/// number, and row idx uses entries idx*2 and idx*2+1. For example, a list of 5 entries
		/// fills rows 0 and 1, while rows 2 and 3 stay hidden from the open click.
		/// </summary>
		void onAniEvent()
		{
			sb.Length = 0;

			List<string> costumeList = SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.GetCostumeStatusTextList (info.ItemDBID, true);

			for(int idx = 0; idx < statusList.Count; ++idx)
			{
				if(idx * 2 + 1 < costumeList.Count)
				{
					statusList[idx].SetData (costumeList[idx * 2], costumeList[idx * 2 + 1]);
				}
			}

			isServerCalled = false;
			goStatus.SetActive (true);
			aniUnseal.Play ();
		}

		void onResponseItemOptionsGrant(bool isSuccess,  SFSObject sfsObject, ResultCode rCode)
		{
			if(isSuccess)
			{
				ISFSArray dataArray = sfsObject.GetSFSArray("1");

				// Each array entry is mapped onto a DItemUpdate and applied.
				for( int i = 0; i < dataArray.Count; i++ )
				{
					DItemUpdate itemUpdate = new DItemUpdate();

					SFSObjectUtil.setSFSObjectToObjectData(dataArray.GetSFSObject(i), itemUpdate);

					itemUpdate.UpdateHelper ();
				}

				//  ? 캐시갱
				if(sfsObject.ContainsKey("2"))
				{
					int cashNum = sfsObject.GetInt ("2");
					
					Constants.DSLog.AddDebug("cashNum", cashNum);

					SaveDataManager.Instance.SaveData.Cash = cashNum;
				}
			}
			else
			{
				GlobalMessageBox.Show (rCode.Message);
			}

			if(isSuccess)
			{
				// Lets AnimationProcess stop the loop clip and move on to the open clip.
				isServerCalled = true;

				InventoryManager.Instance.Reload ();

				if(UIManagerBase<CostumeShopUIManager>.IsVisible)
				{
					UIManagerBase<CostumeShopUIManager>.Instance.m_MoneyInfoWindow.UpdateData ();
				}
				else
				{
					UIManagerBase<InventoryUIManager>.Instance.m_MoneyInfoWindow.UpdateData ();
				}
			}
			else
			{
				// On failure the animation is abandoned. The state is reset so the next attempt
				// starts at Start, the coroutine is stopped, the buttons are restored and the
				// window is hidden.
				aniState = kAniState.None;
				stopCoroutineAndUpdate (false);
				buttonOpen.SetButtonEnable (true, "BtnGreen");
				buttonExit.SetButtonEnable (true, "BtnYellow");
				ShowWindow (false);
			}
		}				
	}
}
