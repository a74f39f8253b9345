/*
 * Shows one mail entry (a cheer, buddy or gift record) as a list row and claims its reward from
 * the server. SetData dispatches on the generic type argument to the matching setData overload.
 * That overload stores the entry's sequence number, and for gifts its event type, then fills the
 * labels and the reward widget that init binds. Clicking the get button checks action-point and
 * inventory limits, then sends the tab mode, sequence and event type with MAIL_GET. The response
 * applies returned point values for that tab mode, shows a reward popup, refreshes the letter
 * windows and removes the entry by the returned sequence.
 */
using UnityEngine;
using System;
using Sfs2X.Entities.Data;
using static Constants;

public class PresentInfo : DraggableHelperNamespace.BaseDraggableBar
{
	UILabel labelDescription;
	UILabel labelName;
	UILabel labelDueDate;
	
	/// <summary>
	/// Built in init on the "Item" child; the click handler reads its gift type and item code, and
	/// the response passes it to each popup.
	/// </summary>
	Window.Reward mReward;

	/// <summary>
	/// Sequence of the entry last passed to setData; sent as key "2" when claiming.
	/// </summary>
	int mySeq;
	/// <summary>
	/// Only the gift overload assigns this, so cheer and buddy rows send whatever value the field
	/// already holds.
	/// </summary>
	byte eventType;

	protected override void init()
	{
		Transform tr = transform;

		_FindObject( "Label Description", out labelDescription
			, "Label DueDate", out labelDueDate
			, "Label Name", out labelName );

		mReward = new Window.Reward( tr.FindChild("Item"), Window.Reward.E_Mode.RewardItem );
        UIEventListener.Get(tr.FindChild("Btn Get").gameObject).onClick = onClickedGet;
		tr.FindChild("Btn Get").FindChild("Label").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Localize.E_LocalizeKey.A604);
	}

	/// <summary>
	/// Splits gift names at colons, so "Event:Login" puts "Event" in the name label and "Login" in
	/// the description.
	/// </summary>
	char[] separator = new char[]{':'};

	public override void SetData<T>(T data, int flag)
	{
		// The base call runs before the type-specific fill.
		base.SetData( data, flag );
		
		// The match is against the compile-time T with exact equality, so any other T, including a
		// subclass of these types, leaves the labels unchanged.
		Type type = typeof(T);
		if( type == typeof(DMailCheerInfo) )
		{
			setData( data as DMailCheerInfo );
		}
		else if( type == typeof(DMailBuddyInfo) )
		{
			setData( data as DMailBuddyInfo );
		}
		else if( type == typeof(DMailGiftInfo) )
		{
			setData( data as DMailGiftInfo );
		}
	}

	public void setData( DMailCheerInfo data )
	{
		mySeq = data.seq;
		labelName.text = data.name;
		labelDescription.text = null;
		// The raw gtype byte is cast straight to the gift type enum.
		mReward.SetItem( data.gift, data.count, (Constants.QuestEnum.E_GiftType)data.gtype );
	}

	public void setData( DMailBuddyInfo data )
	{
		mySeq = data.seq;

		int item = data.buddy;

		labelName.text = data.GetMessage();
		labelDescription.text = null;
		// Buddy messages may wrap to two lines; gift rows set this back to one.
		labelName.maxLineCount = 2;

		// The buddy value goes into the item slot with count 0 and the BuddyPoint gift type.
		mReward.SetItem( item, 0, Constants.QuestEnum.E_GiftType.BuddyPoint );

		string dueDate;
		// Formats the time left until update_dt, corrected by the network manager's delay time,
		// into dueDate; the localized text and numeric arguments are handed to the helper
		// unchanged.
		Constants.TimeStampLeftUtcToString( data.update_dt,
			NonCreateSingleton<NetworkManager>.Instance.DelayTime,
			out dueDate, false, NGUILocalization.instance.Get(Localize.E_LocalizeKey.A332), 10000L, 14 );
		labelDueDate.text = dueDate;
	}

	public void setData( DMailGiftInfo data )
	{
		mySeq = data.seq;
		eventType = data.etype;

		mReward.SetItem( data.gift, data.count, (Constants.QuestEnum.E_GiftType)data.gtype );

		string[] names = data.name.Split( separator, System.StringSplitOptions.RemoveEmptyEntries );
		// This runs when there are zero, one or two parts; a missing part leaves its label empty.
		// With three or more parts the labels keep their previous text.
		if( names.Length <= 2 )
		{
			labelName.text = names.Length > 0 ? names[0] : string.Empty; labelName.maxLineCount = 1;
			labelDescription.text = names.Length > 1 ? names[1] : string.Empty;
		}

		// Gift rows with event type 1 show no due date.
		if( eventType == 1 )
		{
			labelDueDate.text = null;
		}
		else
		{
			string dueDate;
			Constants.TimeStampLeftUtcToString( data.update_dt,
				NonCreateSingleton<NetworkManager>.Instance.DelayTime,
				out dueDate, false, NGUILocalization.instance.Get(Localize.E_LocalizeKey.A332), 10000L, 14 );
			labelDueDate.text = dueDate;
		}
	}

	void onClickedGet( GameObject go )
	{
		// On tab mode 0 a full action-point gauge blocks the claim with message A333 before any
		// request is sent.
		if( (UIManagerBase<LetterUIManager>.Instance.m_LetterTabWindow.mTabMode==0)
	        &&(ActionPointManager.Instance.IsFullAP==true) )
		{
			GlobalMessageBox.Show( NGUILocalization.instance.Get(Localize.E_LocalizeKey.A333), string.Empty );
			return;
		}

		// On the Present tab, item and job-item rewards need inventory room; when IsItemAddAble
		// returns false the click ends with no request and no message from this code.
		if( UIManagerBase<LetterUIManager>.Instance.m_LetterTabWindow.mTabMode == Window.LetterTabWindow.E_TabMode.Present )
		{
			bool isItem = mReward.GiftType == QuestEnum.E_GiftType.JobItem || mReward.GiftType == QuestEnum.E_GiftType.Item;
			if( isItem ) {
				if( InventoryManager.Instance.IsItemAddAble( InvenEnum.E_InvenItemMode.Common, mReward.ItemCode, false ) == false )
				{
					return;
				}
			}
		}

		// The response's key "1" is read back as the tab mode that selects how the reply is
		// applied.
		byte tabMode = (byte)UIManagerBase<LetterUIManager>.Instance.m_LetterTabWindow.mTabMode;

		SFSObject sendData = SFSObject.NewInstance();
		sendData.PutByte( "1", tabMode ); // 구분 (0:우편함, 1:소식함)
		sendData.PutInt( "2", mySeq ); // 선물 시퀸스
		sendData.PutByte( "3", eventType ); // 이벤트 타입

		Protocol.MAIL_GET.Send( onResponseMailGet, sendData );
	}

	void onResponseMailGet( bool isSuccess, SFSObject sfsObject, ResultCode rCode )
	{
		// The meaning of keys "3" to "5" depends on the tab mode in the reply.
		if( isSuccess )
		{
			byte tabMode =  sfsObject.GetByte( "1" );
			int seq = sfsObject.GetInt( "2" );
			
			DSLog.AddDebug( "type", tabMode );
			DSLog.AddDebug( "seq", seq );

			if( tabMode == 0 ) // 우편함
			{
				// Tab 0: key "3" is the new action-point total and key "4" its time, both written
				// directly.
				int point = sfsObject.GetInt( "3" );
				long pointTime = sfsObject.GetLong( "4" );
				
				DSLog.AddDebug( "actionPoint", point );
				DSLog.AddDebug( "actionPointTime", pointTime );

				ActionPointManager.Instance.ActionPoint = point;
				ActionPointManager.Instance.ActionPointTime = pointTime;

				GlobalMessageBox.Show( NGUILocalization.instance.Get(Localize.E_LocalizeKey.A334), NGUILocalization.instance.Get(Localize.E_LocalizeKey.A23), null, mReward );
			}
			else if( tabMode == 1 ) // 소식함
			{
				// Tab 1: key "3" holds a character update that shows its own popup; keys "4" and
				// "5" are optional.
				ISFSObject newData = sfsObject.GetSFSObject( "3" );
				CharUpdateData mUpdateData = new CharUpdateData(newData);
                mUpdateData.ShowPopup(mReward);

				// The A336 popup appears only when an action-point value is present; the time
				// value is applied separately.
				if( sfsObject.ContainsKey("4") )
				{
					int point = sfsObject.GetInt( "4" ); // AP
					DSLog.AddDebug( "actionPoint", point );
					ActionPointManager.Instance.ActionPoint = point;
					GlobalMessageBox.Show( NGUILocalization.instance.Get(Localize.E_LocalizeKey.A336), NGUILocalization.instance.Get(Localize.E_LocalizeKey.A23), null, mReward );
				}
				if( sfsObject.ContainsKey("5") )
				{
					long pointTime = sfsObject.GetLong( "5" ); // AP Time
					DSLog.AddDebug( "actionPointTime", pointTime );
					ActionPointManager.Instance.ActionPointTime = pointTime;
				}
			}
			else if( tabMode == 2 ) // 버디포인트 읽어오기
			{
				// Tab 2: key "3" replaces the saved buddy point total.
				int point = sfsObject.GetInt( "3" );
				DSLog.AddDebug( "buddyPoint", point );
				SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.BuddyPoint = point;
				GlobalMessageBox.Show( NGUILocalization.instance.Get(Localize.E_LocalizeKey.A336), NGUILocalization.instance.Get(Localize.E_LocalizeKey.A23), null, mReward );
			}
			
			// Runs on every success, including an unmatched tab mode, and removes the list entry
			// by the sequence in the reply rather than mySeq.
			UIManagerBase<LetterUIManager>.Instance.m_MoneyInfoWindow.UpdateData();
			UIManagerBase<LetterUIManager>.Instance.m_TabBarWindow.UpdateData();
			UIManagerBase<LetterUIManager>.Instance.m_LetterListWindow.RemoveData(seq);
		}
		else
		{
			// On failure the server's result message is shown and the row stays in the list.
			GlobalMessageBox.Show( rCode.Message, string.Empty );
		}
	}

}
