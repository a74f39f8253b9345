/*
 * Drives the town options window. The constructor finds the buttons, scroll bars and labels under
 * the given UI object by name, wires their handlers, fills the language popup and shows only the
 * logout button that matches the current login type. Each toggle handler flips a value on the
 * shared OptionManager and then redraws its sprite and label through the matching update method,
 * so OptionManager holds the state and this class only mirrors it. UpdateData and OnLocalize
 * redraw everything from that state. ShowWindow loads the volumes on open and settles push
 * registration on close, and the OK button saves PlayerPrefs and hands any pending town reload to
 * OptionUIManager.
 */
using UnityEngine;
using System;
using E_LocalizeKey = Constants.Localize.E_LocalizeKey;
using Sfs2X.Entities.Data;
using System.Collections.Generic;

namespace Window
{
	public class TownOption : WindowObject 
	{
		private GameObject uiTownObject;
		private UISprite alarmSprite, controlSprite, townSprite, batterySprite;
		private UIScrollBar bgmScroll, effectScroll;
		private UILabel versionLabel, kakaoIDLabel, townLabel;
		/// <summary>
		/// Push alarm value last acted on. ShowWindow(false) compares against it, so server
		/// registration is touched only when the setting differs from this snapshot.
		/// </summary>
		private bool prevPushAlarm;

		private ButtonAdvancedHelper btnInfo, btnFaceBook, btnGameCenter, btnGooglePlus, btnInputLogin;
		private GameObject btnTown;
		/// <summary>
		/// Null until the town button is clicked. onClickedOptionOK passes it to
		/// OptionUIManager.ShowUI, so the town reload runs on close rather than on the click
		/// itself.
		/// </summary>
		private Action townchange;
		
		private UILabel labelBtnOkay;
		private UILabel labelBtnWithdraw;
		private UILabel labelBtnTutorial;
		private UILabel labelBtnNotice;
		private UILabel labelBtnCompany;
		private UILabel labelBtnCredit;
		private UILabel labelTitleAlarm;
		private UILabel labelTitleBgm;
		private UILabel labelTitleController;
		private UILabel labelTitleInfo;
		private UILabel labelTitleKakao;
		private UILabel labelTitleSoundEffect;
		private UILabel labelTitleGraphic;
		private UILabel labelLanguage;
		private UILabel labelBtnTown;
		private UILabel labelBtnBattery;
		private UILabel labelBtnAlarm;
		private UILabel labelBtnController;
		private Transform tf_LabelBtnTown;
		private Transform tf_LabelBtnBattery;
		private Transform tf_LabelBtnAlarm;
		private Transform tf_LabelBtnController;
		private GameObject goLabelTitleGraphic;

		/// <summary>
		/// Maps the name shown in the popup to the language name used by NGUILocalization and
		/// OptionManager. Its keys become the popup items.
		/// </summary>
		private Dictionary<string, string> languageDic;
        
		/// <summary>
		/// 생성자
		/// </summary>
		public TownOption(GameObject uiTownObject):base()
		{
			this.uiTownObject = uiTownObject;
			
			// Buttons are matched by their GameObject name. A button whose name matches no case
			// gets no field and no handler.
			foreach(UIButtonAdvanced btn in uiTownObject.GetComponentsInChildren<UIButtonAdvanced>())
			{
				switch(btn.name)
				{
				// The label's transform is cached so updateTownLabel can slide the label to the
				// left or right side of the switch.
				case "Btn Town":
				{
					townSprite = btn.gameObject.GetComponentInChildren<UISprite>();
					btnTown = btn.gameObject;
					UIEventListener.Get(btnTown).onClick = onClickedTown;
					
					labelBtnTown = btn.GetComponentInChildren<UILabel>();
					tf_LabelBtnTown = labelBtnTown.transform;
				}
				break;
				case "Btn Battery":
				{
					batterySprite = btn.gameObject.GetComponentInChildren<UISprite>();
				UIEventListener.Get(btn.gameObject).onClick = onClickedBattery;
					
				labelBtnBattery = btn.GetComponentInChildren<UILabel>();
				tf_LabelBtnBattery = labelBtnBattery.transform;
				}
				break;
				case "Btn Kakao":
					break;
				case "Btn Okay":
					UIEventListener.Get(btn.gameObject).onClick = onClickedOptionOK;
					labelBtnOkay = btn.transform.FindChild("Label").GetComponent<UILabel>();
					break;
				case "Btn Withdraw":
					UIEventListener.Get(btn.gameObject).onClick = onClickedWithdraw;
					labelBtnWithdraw = btn.transform.FindChild("Label").GetComponent<UILabel>();
					break;
				case "Btn Tutorial":
					UIEventListener.Get(btn.gameObject).onClick = onClickedReTutorial;
					labelBtnTutorial = btn.transform.FindChild("Label").GetComponent<UILabel>();
					break;
				case "Btn ID Copy":
					break;
				case "Btn Alarm":
				{
					alarmSprite = btn.gameObject.GetComponentInChildren<UISprite>();
					UIEventListener.Get(btn.gameObject).onClick = onClickedAlarm;
					labelBtnAlarm = btn.GetComponentInChildren<UILabel>();
					tf_LabelBtnAlarm = labelBtnAlarm.transform;
				}
				break;
				case "Btn Controller":
				{
					controlSprite = btn.gameObject.GetComponentInChildren<UISprite>();
					UIEventListener.Get(btn.gameObject).onClick = onClickedController;
					labelBtnController = btn.GetComponentInChildren<UILabel>();
					tf_LabelBtnController = labelBtnController.transform;
				}
				break;
				case "Btn Notice":
					labelBtnNotice = btn.transform.FindChild("Label").GetComponent<UILabel>();
				UIEventListener.Get(btn.gameObject).onClick = onClikcedWebView;break;
				case "Btn Company":
					labelBtnCompany = btn.transform.FindChild("Label").GetComponent<UILabel>();
				UIEventListener.Get(btn.gameObject).onClick = onClickedCompany;break;
				case "Btn Credit":
					labelBtnCredit = btn.transform.FindChild("Label").GetComponent<UILabel>();
					// The credit button gets no click handler here; the added MoviePlayerCreate
					// component is given the movie file name instead.
					btn.gameObject.AddComponent<MoviePlayerCreate>().fileName = "credit.mp4";
					break;
				case "Btn Info":
					btnInfo = new ButtonAdvancedHelper(btn.gameObject);
					btnInfo.onClick = onClickedButtonInfo;
					break;
				// All four login buttons share the same text and the same logout confirmation.
				// Only the one matching the login type is left visible at the end of the
				// constructor.
				case "Btn FaceBook":
					btnFaceBook = new ButtonAdvancedHelper(btn.gameObject);
					btnFaceBook.ButtonText = LanguageUtil.ToText(E_LocalizeKey.A523);
					btnFaceBook.onClick = onClickedBtnLogout;
					break;
				case "Btn GameCenter":
					btnGameCenter = new ButtonAdvancedHelper(btn.gameObject);
					btnGameCenter.ButtonText = LanguageUtil.ToText(E_LocalizeKey.A523);
					btnGameCenter.onClick = onClickedBtnLogout;
					break;
				case "Btn GooglePlus":
					btnGooglePlus = new ButtonAdvancedHelper(btn.gameObject);
					btnGooglePlus.ButtonText = LanguageUtil.ToText(E_LocalizeKey.A523);
					btnGooglePlus.onClick = onClickedBtnLogout;
					break;				
				case "Btn InputLogin":
					btnInputLogin = new ButtonAdvancedHelper(btn.gameObject);
					btnInputLogin.ButtonText = LanguageUtil.ToText(E_LocalizeKey.A523);
					btnInputLogin.onClick = onClickedBtnLogout;
					break;
				}
				
				// Title labels are cached from the "Title Name" child so that OnLocalize can
				// rewrite them.
				Transform tf_TitleName = uiTownObject.transform.FindChild("Title Name");
				labelTitleAlarm = tf_TitleName.FindChild("Label Title Alarm").GetComponent<UILabel>();
				labelTitleBgm = tf_TitleName.FindChild("Label Title Bgm").GetComponent<UILabel>();
				labelTitleController = tf_TitleName.FindChild("Label Title Controller").GetComponent<UILabel>();
				labelTitleInfo = tf_TitleName.FindChild("Label Title Info").GetComponent<UILabel>();
				labelTitleKakao = tf_TitleName.FindChild("Label Title Kakao").GetComponent<UILabel>();
				labelTitleSoundEffect = tf_TitleName.FindChild("Label Title Sound Effect").GetComponent<UILabel>();
				labelTitleGraphic = tf_TitleName.FindChild("Label Title Graphic").GetComponent<UILabel>();
				labelLanguage = tf_TitleName.FindChild("Label Language").GetComponent<UILabel>();
				townLabel = tf_TitleName.FindChild("Label Title Town").GetComponent<UILabel>();
				goLabelTitleGraphic = labelTitleGraphic.gameObject;
			}
			
			// Each volume bar writes straight to OptionManager through its onChange handler.
			foreach(UIScrollBar scrollBar in uiTownObject.GetComponentsInChildren<UIScrollBar>())
			{
				switch(scrollBar.name)
				{
				case "Gage Bgm":
					{
						bgmScroll = scrollBar;
						bgmScroll.onChange = onBgmChanged;
					}
					break;
				case "Gage SoundEffect":
					{
						effectScroll = scrollBar;
						effectScroll.onChange = onEffectChanged;
					}
					break;
				}
			}
			
			versionLabel = uiTownObject.transform.FindChild("Label Version").GetComponent<UILabel>();
			kakaoIDLabel = uiTownObject.transform.FindChild("Label Kakao Id").GetComponent<UILabel>();
			
			// Snapshot taken at construction, so the first close can tell whether the alarm
			// setting changed.
			prevPushAlarm = NonCreateSingleton<OptionManager>.Instance.PushAlarm;

			languageDic = new Dictionary<string, string>();
			languageDic.Add("English", "English");
			languageDic.Add("한국어", "Korean");
			languageDic.Add("日本語", "Japanese");

			UIPopupList popupList = uiTownObject.GetComponentInChildren<UIPopupList>();
			popupList.items.Clear();

			// NGUILocalization reports the internal name, for example "Korean". The loop swaps it
			// for its display key "한국어" so the popup selects the matching item. A language outside
			// the three entries stays as its internal name, which is not one of the items.
			string setLanguage = NGUILocalization.instance.currentLanguage;
			foreach (var pair in languageDic)
			{
				if (setLanguage.Equals(pair.Value))
					setLanguage = pair.Key;

				popupList.items.Add(pair.Key);
			}
			popupList.selection = setLanguage;
			popupList.onSelectionChange = onChangePopupList;
			popupList.onOpenSelect = onOpenSelect;

			// A missing LoginManager counts as NONE. NONE and Guest both show only the input-login
			// button.
			LoginManager.E_LoginType loginType = NonCreateSingleton<LoginManager>.Instance == null ? LoginManager.E_LoginType.NONE : NonCreateSingleton<LoginManager>.Instance.LoginType;
			btnFaceBook.SetActive(loginType == LoginManager.E_LoginType.FaceBook);
			btnGameCenter.SetActive(loginType == LoginManager.E_LoginType.GameCenter);
			btnGooglePlus.SetActive(loginType == LoginManager.E_LoginType.GooglePlus);
			btnInputLogin.SetActive(loginType == LoginManager.E_LoginType.NONE || loginType == LoginManager.E_LoginType.Guest);
		}
		
		public override void Destroy()
		{

		}

		/// <summary>
		/// Redraws every setting-driven visual from OptionManager. The ID label always gets the
		/// fixed text "ID".
		/// </summary>
		public override void UpdateData()
		{
			versionLabel.text = NonCreateSingleton<NetworkManager>.Instance.DS_VERSION;
			kakaoIDLabel.text = "ID";
			
			updatePush();
			UpdateController();
			
			setInfoButton();
			updateBattery();
			updateTown();
		}
		
		/// <summary>
		/// On close, push registration is sent only when PushAlarm differs from prevPushAlarm.
		/// Turning the alarm on and then off again while the window is open therefore sends
		/// nothing.
		/// </summary>
		public override void ShowWindow(bool show)
		{
			uiTownObject.SetActive(show);
			if(show)
			{
				bgmScroll.scrollValue = NonCreateSingleton<OptionManager>.Instance.BGMVolume;
				effectScroll.scrollValue = NonCreateSingleton<OptionManager>.Instance.EffectVolume;
			}
			else if(prevPushAlarm != NonCreateSingleton<OptionManager>.Instance.PushAlarm)
			{
				prevPushAlarm = NonCreateSingleton<OptionManager>.Instance.PushAlarm;
				if(NonCreateSingleton<OptionManager>.Instance.PushAlarm)
					PushNotification.Instance.RegisterGameServer();
				else
					PushNotification.Instance.UnRegisterGameServer();
			}
			
			base.ShowWindow(show);
		}
		
		/// <summary>
		/// Volume changes are pushed to OptionManager on every bar change, not only when OK is
		/// pressed.
		/// </summary>
		void onBgmChanged(UIScrollBar sb)
		{
			NonCreateSingleton<OptionManager>.Instance.BGMVolume = sb.scrollValue;
		}
		
		void onEffectChanged(UIScrollBar sb)
		{
			NonCreateSingleton<OptionManager>.Instance.EffectVolume = sb.scrollValue;
		}
		
		void onClikcedWebView(GameObject go)
		{
			SoundManager.Instance.PlayEffect("Effect/UI/button(deny)", 0f);
			Debug.LogError("notice");
		}
		/// <summary>
		/// Opens the support request form in the in-game web view.
		/// </summary>
		void onClickedCompany(GameObject go)
		{
			SoundManager.Instance.PlayEffect("Effect/UI/button(deny)", 0f);
			WebViewUIManager.ShowUI("https://support.example/hc/en-us/requests/new");
		}
		
		void onClickedLogOut(GameObject go)
		{
			SoundManager.Instance.PlayEffect("Effect/UI/button(deny)", 0f);
			GlobalMessageBox.Show(NGUILocalization.instance.Get(E_LocalizeKey.A388), 
				                      NGUILocalization.instance.Get(E_LocalizeKey.A23), 
				                      NGUILocalization.instance.Get(E_LocalizeKey.A174),
				                      onClickedIDOut,null,null,null);
			
		}
		
		void onClickedIDOut(GameObject go)
		{
			SoundManager.Instance.PlayEffect("Effect/UI/button(deny)", 0f);
			NonCreateSingleton<LoginManager>.Instance.Logout();
		}
		
		/// <summary>
		/// First step of account withdrawal. The confirm button leads to onClickedUnregister, which
		/// sends ACCOUNT_DROP. Logout follows only after onResponseUnregisterID reports success.
		/// </summary>
		void onClickedWithdraw(GameObject go)
		{
			SoundManager.Instance.PlayEffect("Effect/UI/button(deny)", 0f);
			GlobalMessageBox.Show(NGUILocalization.instance.Get(E_LocalizeKey.A389), 
				                      NGUILocalization.instance.Get(E_LocalizeKey.A23), 
				                      NGUILocalization.instance.Get(E_LocalizeKey.A174),
				                      onClickedUnregister,null,null,null);
		}

		void onClickedUnregister(GameObject go)
		{
			SoundManager.Instance.PlayEffect("Effect/UI/button(deny)", 0f);
			Protocol.ACCOUNT_DROP.Send(onResponseUnregisterID);
		}
		
		/// <summary>
		/// PlayerPrefs.Save runs before closing so the settings changed in this window are written
		/// out. townchange is still null if the town was never toggled, and then no reload is
		/// handed on.
		/// </summary>
		void onClickedOptionOK(GameObject go)
		{
			SoundManager.Instance.PlayEffect("Effect/UI/button(deny)", 0f);

			// 옵션창을 닫을때 옵션 저장
			PlayerPrefs.Save();
			
			OptionUIManager.ShowUI(false, townchange);
		}

		void onClickedIDCopy(GameObject go)
		{
			SoundManager.Instance.PlayEffect("Effect/UI/button(deny)", 0f);
		}
		
		/// <summary>
		/// Asks for confirmation first. Only the confirm callback onClickedIntroReview replays the
		/// intro.
		/// </summary>
		void onClickedReTutorial(GameObject go)
		{
			SoundManager.Instance.PlayEffect("Effect/UI/button(deny)", 0f);
			GlobalMessageBox.Show(NGUILocalization.instance.Get(E_LocalizeKey.A390), 
				                      NGUILocalization.instance.Get(E_LocalizeKey.A23), 
				                      NGUILocalization.instance.Get(E_LocalizeKey.A174),
				                      onClickedIntroReview,null,null,null);
		}
		
		void onClickedIntroReview(GameObject go)
		{
			SoundManager.Instance.PlayEffect("Effect/UI/button(deny)", 0f);
			CharacterManager.Instance.IntroView();
		}
		
		/// <summary>
		/// Toggles LatestTown between the two TownType names. Any value other than Town, including
		/// an unknown string, switches to Town. The reload itself is only stored in townchange and
		/// runs when OK closes the window.
		/// </summary>
		void onClickedTown(GameObject go)
		{
			SoundManager.Instance.PlayEffect("Effect/UI/button(deny)", 0f);
			
			if(NonCreateSingleton<OptionManager>.Instance.LatestTown == OptionManager.TownType.Town.ToString())
			{
				NonCreateSingleton<OptionManager>.Instance.LatestTown = OptionManager.TownType.Town_Destroyed.ToString();
				townSprite.spriteName = "Base Town Off";
			}
			else
			{
                NonCreateSingleton<OptionManager>.Instance.LatestTown = OptionManager.TownType.Town.ToString();
				townSprite.spriteName = "Base Town On";
			}
			
			updateTownLabel();
			
			townchange = delegate()
			{
				LoadingManager.Instance.LoadTown(E_FADE_EFFECT.FadeIn, true);
			};
		}
		
		/// <summary>
		/// Flips the setting first and then redraws, so the sprite and label always show the new
		/// value.
		/// </summary>
		void onClickedBattery(GameObject go)
		{
			SoundManager.Instance.PlayEffect("Effect/UI/button(deny)", 0f);
			NonCreateSingleton<OptionManager>.Instance.BatterySavingMode = !NonCreateSingleton<OptionManager>.Instance.BatterySavingMode;
			updateBattery();
		}
		
		/// <summary>
		/// Only the local setting and its visuals change here. Server registration follows in
		/// ShowWindow when the window closes.
		/// </summary>
		void onClickedAlarm(GameObject go)
		{
			SoundManager.Instance.PlayEffect("Effect/UI/button(deny)", 0f);
			NonCreateSingleton<OptionManager>.Instance.PushAlarm = !NonCreateSingleton<OptionManager>.Instance.PushAlarm;
			updatePush();
		}
		
		void onClickedController(GameObject go)
		{
			SoundManager.Instance.PlayEffect("Effect/UI/button(deny)", 0f);
			OptionUIManager.Instance.m_ControllerOption.ShowWindow(true);
		}

		/// <summary>
		/// Offers to switch the image setting to the opposite of IsImageOn. The setting itself
		/// flips only in onResponseUserImgOnOff, after the server accepts. Turning on sends byte 1
		/// under key "1" plus the ProfileURL, encrypted by NetworkManager, under key "2". Turning
		/// off sends byte 0 alone.
		/// </summary>
		private void onClickedButtonInfo(GameObject go)
		{
			bool bSwitchImage = !NonCreateSingleton<OptionManager>.Instance.IsImageOn;
			string strSwitchKey = bSwitchImage ?
				NGUILocalization.instance.Get(E_LocalizeKey.A818) :
				NGUILocalization.instance.Get(E_LocalizeKey.A819);

			GlobalMessageBox.Show(string.Format(NGUILocalization.instance.Get(E_LocalizeKey.A1886), strSwitchKey),
				NGUILocalization.instance.Get(E_LocalizeKey.A225),
				NGUILocalization.instance.Get(E_LocalizeKey.A174),
				(GameObject goYes) =>
				{
					SFSObject sendObject = SFSObject.NewInstance();
					if (bSwitchImage)
					{
						sendObject.PutByte("1", (byte)1);
						sendObject.PutByteArray("2", NonCreateSingleton<NetworkManager>.Instance.GetEncrypterWithKeyIv(NonCreateSingleton<LoginManager>.Instance.ProfileURL));
					}
					else
					{
						sendObject.PutByte("1", (byte)0);
					}

					// 사용여부 Request send
					Protocol.USER_IMG_ONOFF.Send(onResponseUserImgOnOff, sendObject);
				},
				null,
				bSwitchImage ? NGUILocalization.instance.Get(E_LocalizeKey.A1884) : NGUILocalization.instance.Get(E_LocalizeKey.A1885),
				string.Format(NGUILocalization.instance.Get(E_LocalizeKey.A1887), strSwitchKey));
		}
		
		/// <summary>
		/// Shared by all four login buttons. Only the confirm callback logout signs out.
		/// </summary>
		private void onClickedBtnLogout(GameObject go)
		{
			SoundManager.Instance.PlayEffect("Effect/UI/button(deny)", 0f);
			GlobalMessageBox.Show(E_LocalizeKey.A1883, E_LocalizeKey.A23, E_LocalizeKey.A51, logout);
		}

		/// <summary>
		/// Returns quietly when no LoginManager exists, so confirming cannot throw here.
		/// </summary>
		private void logout(GameObject go)
		{
			if (NonCreateSingleton<LoginManager>.Instance == null)
				return;
			
			NonCreateSingleton<LoginManager>.Instance.Logout();
		}

		/// <summary>
		/// Receives the display name. For example, "日本語" becomes "Japanese", which is stored in
		/// OptionManager and applied to NGUILocalization only when it differs from the current
		/// language. Items not in languageDic are logged and ignored.
		/// </summary>
		private void onChangePopupList(string item)
		{
			if(!languageDic.ContainsKey(item))
			{
				Constants.LogError("Selected Item Error : ", item);
				return;
			}
			
			string setParam = languageDic[item];
            NonCreateSingleton<OptionManager>.Instance.Language = setParam;
            
            if (NGUILocalization.instance.currentLanguage != setParam)
				NGUILocalization.instance.currentLanguage = setParam;
		}

		/// <summary>
		/// Hides the graphic title label while the language list is open and shows it again when
		/// the list closes.
		/// </summary>
		private void onOpenSelect(bool isOpen)
		{
			if (labelTitleGraphic != null)
				CustomUtils.SetActive(goLabelTitleGraphic, !isOpen);
        }
		
		/// <summary>
		/// The town button is shown only when TownList equals TownType.ALL. Otherwise it is hidden
		/// and its sprite is left as it was.
		/// </summary>
		private void updateTown()
		{
			bool isActive = NonCreateSingleton<OptionManager>.Instance.TownList == (int)OptionManager.TownType.ALL;
			btnTown.SetActive(isActive);
			if(isActive){
				townSprite.spriteName = NonCreateSingleton<OptionManager>.Instance.LatestTown == OptionManager.TownType.Town.ToString() ? "Base Town On" : "Base Town Off";
			}
			updateTownLabel();
		}
		
		/// <summary>
		/// Battery and push reuse the town switch's on and off sprites.
		/// </summary>
		private void updateBattery()
		{
			batterySprite.spriteName = NonCreateSingleton<OptionManager>.Instance.BatterySavingMode ? "Base Town On" : "Base Town Off"; 
			updateBtnBattery();
		}
		
		private void updatePush()
		{
			alarmSprite.spriteName = NonCreateSingleton<OptionManager>.Instance.PushAlarm ? "Base Town On" : "Base Town Off";
			updateBtnAlarm();
		}
		
		/// <summary>
		/// Public, unlike the other redraw methods. AutoTargeting true shows "Base Controller B",
		/// false shows "Base Controller A".
		/// </summary>
		public void UpdateController()
		{
			controlSprite.spriteName = NonCreateSingleton<OptionManager>.Instance.AutoTargeting ? "Base Controller B" : "Base Controller A";
			updateBtnController();
		}

		private void setInfoButton()
		{
			btnInfo.ButtonImage = NonCreateSingleton<OptionManager>.Instance.IsImageOn ? "btnInfoOn" : "btnInfoOff";
			updateInfoButtonLabel();
		}
		
		/// <summary>
		/// Only a successful drop logs the user out. A failure shows the server's message and
		/// leaves the session as it is.
		/// </summary>
		public void onResponseUnregisterID(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
		{
			if(isSuccess)
			{
				NonCreateSingleton<LoginManager>.Instance.Logout();
			}
			else
			{
				GlobalMessageBox.Show(rCode.Message);
			}
		}

		/// <summary>
		/// On success the local flag is inverted, which matches the state onClickedButtonInfo
		/// requested. On failure the setting is left unchanged and the message is shown.
		/// </summary>
		public void onResponseUserImgOnOff(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
		{
			if (isSuccess)
			{
				NonCreateSingleton<OptionManager>.Instance.IsImageOn = !NonCreateSingleton<OptionManager>.Instance.IsImageOn;
				setInfoButton();
			}
			else
			{
				GlobalMessageBox.Show(rCode.Message);
			}
		}


		/// <summary>
		/// Rewrites all fixed texts for the current language and then reruns the label updaters,
		/// because those texts depend on both the language and the current settings.
		/// </summary>
		public override void OnLocalize()
		{
			labelBtnOkay.text = NGUILocalization.instance.Get(E_LocalizeKey.A23);
			labelBtnWithdraw.text = NGUILocalization.instance.Get(E_LocalizeKey.A525);
			labelBtnTutorial.text = NGUILocalization.instance.Get(E_LocalizeKey.A524);
			labelBtnNotice.text = NGUILocalization.instance.Get(E_LocalizeKey.A510);
			labelBtnCompany.text = NGUILocalization.instance.Get(E_LocalizeKey.A521);
			labelBtnCredit.text = NGUILocalization.instance.Get(E_LocalizeKey.A827);
			labelTitleAlarm.text = NGUILocalization.instance.Get(E_LocalizeKey.A511);
			labelTitleBgm.text = NGUILocalization.instance.Get(E_LocalizeKey.A512);
			labelTitleController.text = NGUILocalization.instance.Get(E_LocalizeKey.A513);
			labelTitleInfo.text = NGUILocalization.instance.Get(E_LocalizeKey.A200);
			labelTitleKakao.text = NGUILocalization.instance.Get(E_LocalizeKey.A1811);
			labelTitleSoundEffect.text = NGUILocalization.instance.Get(E_LocalizeKey.A514);
			labelTitleGraphic.text = NGUILocalization.instance.Get(E_LocalizeKey.A978);
			labelLanguage.text = NGUILocalization.instance.Get(E_LocalizeKey.A1812);

			btnFaceBook.ButtonText = LanguageUtil.ToText(E_LocalizeKey.A523);
			btnGameCenter.ButtonText = LanguageUtil.ToText(E_LocalizeKey.A523);
			btnGooglePlus.ButtonText = LanguageUtil.ToText(E_LocalizeKey.A523);				
			btnInputLogin.ButtonText = LanguageUtil.ToText(E_LocalizeKey.A523);

			updateInfoButtonLabel();
			updateTownLabel();
			updateBtnController();
			updateBtnAlarm();
			updateBtnBattery();
		}


		/// <summary>
		/// Appends an untranslated "On" or "Off" to the localized prefix.
		/// </summary>
		private void updateInfoButtonLabel()
		{
			btnInfo.ButtonText = NGUILocalization.instance.Get(E_LocalizeKey.A815)
				+ (NonCreateSingleton<OptionManager>.Instance.IsImageOn ? "On" : "Off");
		}

		/// <summary>
		/// Does nothing unless TownList equals TownType.ALL, so the labels keep their previous text
		/// while the button is hidden. Town puts the label at x = -43, and any other value puts it
		/// at x = 43, the opposite side from the lit half of the switch.
		/// </summary>
		private void updateTownLabel()
		{
			bool isActive = NonCreateSingleton<OptionManager>.Instance.TownList == (int)OptionManager.TownType.ALL;
			if(isActive)
			{
				townLabel.text = NGUILocalization.instance.Get(E_LocalizeKey.A979);
				if(NonCreateSingleton<OptionManager>.Instance.LatestTown == OptionManager.TownType.Town.ToString())
				{
					labelBtnTown.text = LanguageUtil.ToText(E_LocalizeKey.A1898);
					tf_LabelBtnTown.localPosition = new Vector3(-43, -1, -1);
				}
				else
				{
					labelBtnTown.text = LanguageUtil.ToText(E_LocalizeKey.A1899);
					tf_LabelBtnTown.localPosition = new Vector3(43, -1, -1);
				}
			}
		}
		
		/// <summary>
		/// Here the true case sits on the right (x = 43). For alarm and battery, ON sits on the
		/// left (x = -43).
		/// </summary>
		private void updateBtnController()
		{
			if(NonCreateSingleton<OptionManager>.Instance.AutoTargeting)
			{
				labelBtnController.text = LanguageUtil.ToText(E_LocalizeKey.A1897);
				tf_LabelBtnController.localPosition = new Vector3(43, -1, -1);
			}
			else
			{
				labelBtnController.text = LanguageUtil.ToText(E_LocalizeKey.A1896);
				tf_LabelBtnController.localPosition = new Vector3(-43, -1, -1);
			}
		}
		
		/// <summary>
		/// ON puts the label at x = -43 and OFF at x = 43. updateBtnBattery uses the same layout.
		/// </summary>
		private void updateBtnAlarm()
		{
			if(NonCreateSingleton<OptionManager>.Instance.PushAlarm)
			{
				labelBtnAlarm.text = "ON";
				tf_LabelBtnAlarm.localPosition = new Vector3(-43, -1, -1);
			}
			else
			{
				labelBtnAlarm.text = "OFF";
				tf_LabelBtnAlarm.localPosition = new Vector3(43, -1, -1);
			}
		}
		
		private void updateBtnBattery()
		{
			if(NonCreateSingleton<OptionManager>.Instance.BatterySavingMode)
			{
				labelBtnBattery.text = "ON";
				tf_LabelBtnBattery.localPosition = new Vector3(-43, -1, -1);
			}
			else
			{
				labelBtnBattery.text = "OFF";
				tf_LabelBtnBattery.localPosition = new Vector3(43, -1, -1);
			}
		}
    }
}
