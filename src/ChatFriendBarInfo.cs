/*
 * Fills one friend-list row from a DFriendInfo and handles the row's visit-town and whisper
 * buttons. init finds the row's buttons, labels and images by child name and wires the click
 * handlers. SetData passes DFriendInfo data to setData, which shows job, level, name and a default
 * image for the job. For offline friends it disables the row and shows a last-login text, and it
 * also requests the profile image. Both handlers read myInfo, so they rely on setData having run
 * first.
 */
using UnityEngine;

public class ChatFriendBarInfo : DraggableHelperNamespace.BaseDraggableBar
{
	ButtonAdvancedHelper btnVisitTown;
	ButtonAdvancedHelper btnWhisper;
	UILabel	labelJob;
	UILabel	labelLevel;
	UILabel	labelName;
	UILabel	labelTextDisconnected;
	UILabel	labelLastLogin;
	GameObject objTextureProfile;
	GameObject goDefaultFighter;
	GameObject goDefaultMagician;
	GameObject goDefaultThief;
	GameObject goDisabled;
	GameObject goDisabledCover;
	
	DFriendInfo	myInfo;

	#region ButtonAdvance override
	/// <summary>
	/// The child paths under bar and cover must exist; a missing child makes FindChild return null
	/// and the following .gameObject access throw.
	/// </summary>
	protected override void init()
	{
		//btn Foud
		_GetButtonAdvancedHelper("btnVisitTown", out btnVisitTown, "btnWhisper", out btnWhisper);
		
		//label Foud
		_FindObject<UILabel>("labelJob", out labelJob, "labelLevel", out labelLevel,
							 "labelName", out labelName, 
							 "labelTextDisconnected", out labelTextDisconnected,
							 "labelLastLogin", out labelLastLogin);
		
		Transform tf = transform.FindChild("bar");
		goDisabled = tf.FindChild("baseDisabled").gameObject;
		
		Transform tfCover = transform.FindChild("bar").FindChild("cover");
		goDisabledCover = tfCover.FindChild("spriteCoverDisabled").gameObject;
		
		Transform tfTextureAnchor = tfCover.FindChild("textureAnchor");
		goDefaultFighter = tfTextureAnchor.FindChild("defaultImage").gameObject;
		goDefaultMagician = tfTextureAnchor.FindChild("defaultImage2").gameObject;
		goDefaultThief = tfTextureAnchor.FindChild("defaultImage3").gameObject;
		
		objTextureProfile = tfTextureAnchor.FindChild("textureProfile").gameObject;
		
		btnVisitTown.onClick = onClickedBtnVisitTown;
		btnVisitTown.ButtonText = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A875);
		
		btnWhisper.onClick = onClickedBtnWhisper;
		btnWhisper.ButtonText = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A863);

		labelTextDisconnected.text = Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A1193);
	}
	public override void SetData<T>(T data, int flag)
	{
		base.SetData<T>(data, flag);
		
		StopCoroutine("delayDisableShow");
		
		// Only DFriendInfo data is shown; any other type leaves the row as it was after the base
		// call.
		if (typeof(T) == typeof(DFriendInfo))
		{
			setData(data as DFriendInfo);
		}
	}
    #endregion
	
	void setData(DFriendInfo info)
	{
		myInfo = info;
		
		// A null info only clears myInfo and leaves the labels showing the previous data.
		if (myInfo != null)
		{
			Constants.ItemEnum.E_ITEM_CLASS job = Constants.ToEnum<Constants.ItemEnum.E_ITEM_CLASS>(myInfo.job);
			
			//직업
			labelJob.text = Constants.ItemEnum.GetItemClassToString(job);
			//레벨
			labelLevel.text = "Lv. " + myInfo.level;
			//닉네임
			labelName.text = myInfo.name;
			//기본이미지
			goDefaultFighter.SetActive(job == Constants.ItemEnum.E_ITEM_CLASS.Fighter);
			// At most one default image is active, one per known job; any other job hides all
			// three.
			goDefaultMagician.SetActive(job == Constants.ItemEnum.E_ITEM_CLASS.Magician);
			goDefaultThief.SetActive(job == Constants.ItemEnum.E_ITEM_CLASS.Thief);
			
			// Only a connect value of 1 counts as online; both buttons and the two disabled
			// overlays follow this flag.
			bool isEnable = myInfo.connect == 1;
			
			btnVisitTown.SetButtonEnable(isEnable);
			btnWhisper.SetButtonEnable(isEnable);
			
			goSetActive(goDisabled, !isEnable);
			goSetActive(goDisabledCover, !isEnable);
			
			if(!isEnable)
			{
				System.TimeSpan ts;
				Constants.TimeStampLeftUtc(info.login,
					NonCreateSingleton<NetworkManager>.Instance.DelayTime,
					out ts, true);
					
				string labelstr;
				
				// Picks the coarsest unit. More than 30 days uses a fixed text; otherwise whole
				// days are shown (exactly 30 days lands here), then hours, then a text for under
				// an hour. For example, 2 days 5 hours shows 2, and 0 days 3 hours shows 3.
				if(ts.Days > 30)
				{
					labelstr = Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A183);
				}
				else if(ts.Days > 0)
				{
					labelstr = string.Format(Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A184), ts.Days);
				}
				else if (ts.Hours > 0)
				{
					labelstr = string.Format(Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A185), ts.Hours);
				}
				else
				{
					labelstr = Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A186);
				}
				
				labelLastLogin.text = string.Format(Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A1194), labelstr);
			}
			
			// The profile image is requested for online and offline friends alike.
			NonCreateSingleton<LoginManager>.Instance.ImageFromURL(info.imgUrl, objTextureProfile, false);
		}
	}
	
	System.Collections.IEnumerator delayDisableShow(bool isShow)
	{
		yield return new WaitForSeconds(0.5f);
	}
	void goSetActive(GameObject go, bool isEnable)
	{
		// Skips SetActive when the object is already in the wanted state.
		if (go.activeSelf == isEnable)
			return;
		go.SetActive(isEnable);
	}
	
	void onClickedBtnVisitTown(GameObject go)
	{
		SoundManager.Instance.PlayEffect("Effect/UI/button(deny)");
		
		// Clicking on one's own name shows a message box instead of changing rooms.
		if(myInfo.name == SaveDataManager.Instance.m_PlayerName)
		{
			GlobalMessageBox.Show(string.Format(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A876), myInfo.name), string.Empty);
			return;
		}
	
		// Changes room only when the friend is not already among this town room's characters;
		// otherwise it shows the same message box as for oneself.
		if(NonCreateSingleton<MultiTownManager>.Instance.isTownRoomMultiInMultiCharacter(myInfo.name) == false)
		{
			NonCreateSingleton<NetworkManager>.Instance.ConnectChangeChannelRoom(myInfo.fcid, myInfo.name, 0);
		}
		else
		{
			GlobalMessageBox.Show(string.Format(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A876), myInfo.name), string.Empty);
		}
	}

	void onClickedBtnWhisper(GameObject go)
	{
		// Whispering to oneself shows a message and returns before the click sound.
		if(myInfo.name == SaveDataManager.Instance.m_PlayerName)
		{
			GlobalMessageBox.Show(Constants.Localize.E_LocalizeKey.A874, Constants.Localize.E_LocalizeKey.A23);
			return;
		}
		
		SoundManager.Instance.PlayEffect("Effect/UI/button(deny)");
		
		// Closes the friend-list popup and hands the friend's id and name to the chat base window
		// as the whisper target.
		UIManagerBase<ChatUIManager>.Instance.m_ChatPopupFriendListWindow.ShowWindow(false);
		UIManagerBase<ChatUIManager>.Instance.m_ChatBaseWindow.SetWhisper(myInfo.fcid, myInfo.name);
	}
}
