/*
 * Shows one shared modal message box with an OK, Yes/No or Yes/Retry/No button set, optionally
 * with a reward item panel. Every public Show overload ends in the delayShow coroutine, which runs
 * on BundlePatchManager.Instance; the localized-key overloads first turn their keys into text with
 * Localize.GetText. delayShow waits for the end of the frame and instantiates the prefab if no
 * instance exists. It then fills the labels, button colors and layout on the static UIManager. A
 * button click or Hide goes through destroyUI, which resets the static colors and item data and
 * destroys the box; a click then forwards once to the caller's delegate.
 */
using System.Collections;

using UnityEngine;

using E_LocalizeKey = Constants.Localize.E_LocalizeKey;
using Localize = Constants.Localize;
using QuestEnum = Constants.QuestEnum;

public class GlobalMessageBox : UIManagerBase<GlobalMessageBox>
{
	/// <summary>
	/// Member names double as sprite names: delayShow assigns ToString() of a value, so BtnYellow
	/// requests the sprite "BtnYellow", and renaming a member changes which sprite the button asks
	/// for.
	/// </summary>
	public enum E_ButtonColor
	{
		BtnRed = 0,
		BtnBlue = 1,
		BtnYellow = 2,
		BtnGreen = 3,
	}

	//=========================================
	// 변수
	//=========================================

	public static E_ButtonColor ButtonColorOK = E_ButtonColor.BtnGreen;
	/// <summary>
	/// These colors apply to the next box shown. Callers may set them before Show, delayShow reads
	/// them after its frame wait, and destroyUI restores these defaults when the box closes.
	/// </summary>
	public static E_ButtonColor ButtonColorYes = E_ButtonColor.BtnGreen;
	public static E_ButtonColor ButtonColorYes2 = E_ButtonColor.BtnGreen;
	public static E_ButtonColor ButtonColorNo = E_ButtonColor.BtnRed;
	public static E_ButtonColor ButtonColorNo2 = E_ButtonColor.BtnRed;
	public static E_ButtonColor ButtonColorRetry = E_ButtonColor.BtnBlue;

	//-----------

	private static GlobalMessageBox UIManager = null;
	
	//-----------

	private UIEventListener.VoidDelegate onClickedYesDel = null;
	/// <summary>
	/// Caller delegates for the current box; the instance click handlers bound in FindObject run
	/// them once after closing the box, then clear them.
	/// </summary>
	private UIEventListener.VoidDelegate onClickedNoDel = null;
	private UIEventListener.VoidDelegate onClickedRetryDel = null;

	/// <summary>
	/// Reward data is copied into these statics before delayShow's frame wait and read after it;
	/// destroyUI resets code, size and gift type.
	/// </summary>
	private static int itemCode = 0;
	private static int itemSize = 0;
	private static QuestEnum.E_GiftType giftType = QuestEnum.E_GiftType.NONE;
	private static byte otherInfo = 0;

	//-----------

	private UILabel itemMessageLabel = null;
	/// <summary>
	/// Filled by FindObject from child object names; a name missing from the prefab leaves its
	/// field null.
	/// </summary>
	private UILabel messageLabel = null;
	private UILabel yesLabel = null;
	private UILabel noLabel = null;
	private UILabel okLabel = null;
	private UILabel commentLabel = null;
	private UILabel yesLabel2 = null;
	private UILabel noLabel2 = null;
	private UILabel retryLabel = null;
	private UILabel titleLabel = null;
	

	//-----------

	private UISprite yesSprite = null;
	private UISprite noSprite = null;
	private UISprite okSprite = null;
	private UISprite yesSprite2 = null;
	private UISprite noSprite2 = null;
	private UISprite retrySprite = null;
	
	//-----------
	
	private GameObject yesGO = null;
	private GameObject noGO = null;
	private GameObject okGO = null;
	/// <summary>
	/// itemGO and noItemGO are the parents of the item message label and the title label; delayShow
	/// hides one of them depending on whether a reward was passed.
	/// </summary>
	private GameObject itemGO = null;
	private GameObject noItemGO = null;
	private GameObject yesGO2 = null;
	private GameObject noGO2 = null;
	private GameObject retryGO = null;

	/// <summary>
	/// Built the first time this instance shows a reward and reused if the same instance shows
	/// another one.
	/// </summary>
	private Window.Reward reward = null;

	//=========================================
	// Life Cycle
	//=========================================
	void Awake()
	{
		// Instantiate in show() runs Awake at once, so UIManager is already set when delayShow
		// continues past show().
		UIManager = this;
		base.Awake();
	}

	void OnDestroy()
	{
		UIManager = null;
		base.OnDestroy();
	}

	void OnApplicationQuit()
	{
		// Clearing the reference at quit makes IsShow report false and destroyUI do nothing from
		// then on.
		UIManager = null;
	}

	//=========================================
	// UI Function
	//=========================================

	public static bool IsShow
	{
		// True from the instance's Awake until OnDestroy; during delayShow's frame wait, before
		// the first instance exists, it is still false.
		get
		{
			if (UIManager == null)
				return false;

			return true;
		}
	}

	/// <summary>
	/// Instantiates only when no instance exists; if a box is already open, the next caller reuses
	/// it and overwrites its texts, delegates and layout.
	/// </summary>
	private static void show()
	{
		// UI loading!
		if (UIManager == null)
			Instantiate(Resources.Load(PrefabPath, typeof(GameObject)) as GameObject);
	}

	/// <summary>
	/// 메시지박스를 보여줌. 기본 버튼 OK 1개만 사용
	/// </summary>
	/// <param name="message">보여줄 메시지</param>
	/// <param name="strOK">Ok 버튼에 보여줄 스트리입니다.(미지정시 OK 표시)</param>
	/// <param name="onClickedOK">버튼 클릭시 호출될 delegate</param>
	/// <param name="strComment">Comment를 표시</param>
	/// <param name="strTitle">만약 null 이거나 empty 일경우에만 타이틀박스는 표시되지 않습니다.</param>
	public static void Show(string message, string strOK = "", UIEventListener.VoidDelegate onClickedOK = null, string strComment = null, string strTitle = null)
	{
		// strOK becomes strYes in delayShow and strNo is null, so the OK-only layout is used; for
		// example Show("Saved") gets an empty strOK and shows one OK button labeled Localize.OK.
		BundlePatchManager.Instance.StartCoroutine( delayShow( onClickedOK, null, null, message, strTitle, strOK, null, null, strComment, null));
	}
	/// <summary>
	/// Reward variant: no comment or title text is passed, and the item panel replaces the title
	/// panel.
	/// </summary>
	public static void Show(string message, string strOK, UIEventListener.VoidDelegate onClickedOK, Window.Reward item)
	{
		BundlePatchManager.Instance.StartCoroutine( delayShow(onClickedOK, null, null, message, null, strOK, null, null, null, item));
	}
	
	/// <summary>
	/// 메시지박스를 보여줌. 기본 버튼 Yes, No 2개만 사용
	/// </summary>
	/// <param name="message">보여줄 메시지</param>
	/// <param name="strYes">Yes 버튼에 보여줄 스트링(미지정시 Yes 표시)</param>
	/// <param name="strNo">No 버튼에 보여줄 스트리입니다.(미지정시 No 표시)</param>
	/// <param name="onClickedYes">Yes 버튼을 클릭할때 발생하는 delegate</param>
	/// <param name="onClickedNo">No 버튼을 클릭할때 발생하는 delegate</param>
	/// <param name="strComment">Comment를 표시</param>
	/// <param name="strTitle">만약 null 이거나 empty 일경우에만 타이틀박스는 표시되지 않습니다.</param>
	public static void Show(string message, string strYes, string strNo, UIEventListener.VoidDelegate onClickedYes, UIEventListener.VoidDelegate onClickedNo = null, string strComment = null, string strTitle = null)
	{
		// The Yes/No layout is chosen only if strNo is non-empty; an empty strNo falls back to the
		// single OK button labeled with strYes.
		BundlePatchManager.Instance.StartCoroutine( delayShow( onClickedYes, onClickedNo, null, message, strTitle, strYes, strNo, null, strComment, null) );
	}

	public static void Show(string message, string strYes, string strNo, UIEventListener.VoidDelegate onClickedYes, UIEventListener.VoidDelegate onClickedNo, Window.Reward item)
	{
		BundlePatchManager.Instance.StartCoroutine( delayShow( onClickedYes, onClickedNo, null, message, null, strYes, strNo, null, null, item));
	}

	/// <summary>
	/// 메시지박스를 보여줌. 기본 버튼 Yes, Retry, No 3개를 사용
	/// </summary>
	/// <param name="message">보여줄 메시지</param>
	/// <param name="strYes">Yes 버튼에 보여줄 스트링(미지정시 Yes 표시)</param>
	/// <param name="strRetry">Retr 버튼에 보여줄 스트링(미지정시 Retry 표시)</param>
	/// <param name="strNo">No 버튼에 보여줄 스트리입니다.(미지정시 No 표시)</param>
	/// <param name="onClickedYes">Yes 버튼을 클릭할때 발생하는 delegate</param>
	/// <param name="onClickedRetry">Retry 버튼을 클릭할때 발생하는 delegate</param>
	/// <param name="onClickedNo">No 버튼을 클릭할때 발생하는 delegate</param>
	/// <param name="strComment">Comment를 표시</param>
	/// <param name="strTitle">만약 null 이거나 empty 일경우에만 타이틀박스는 표시되지 않습니다.</param>
	public static void Show(string message, string strYes, string strRetry, string strNo, UIEventListener.VoidDelegate onClickedYes, UIEventListener.VoidDelegate onClickedRetry, UIEventListener.VoidDelegate onClickedNo = null, string strComment = null, string strTitle = null)
	{
		// The three-button layout needs both strNo and strRetry non-empty; an empty strRetry gives
		// Yes/No and an empty strNo gives OK only.
		BundlePatchManager.Instance.StartCoroutine( delayShow( onClickedYes, onClickedNo, onClickedRetry, message, strTitle, strYes, strNo, strRetry, strComment, null) );
	}

	/// <summary>
	/// Unlike the overload above, this one takes its delegates in Yes, No, Retry order.
	/// </summary>
	public static void Show(string message, string strYes, string strRetry, string strNo, UIEventListener.VoidDelegate onClickedYes, UIEventListener.VoidDelegate onClickedNo, UIEventListener.VoidDelegate onClickedRetry, Window.Reward item)
	{
		BundlePatchManager.Instance.StartCoroutine( delayShow( onClickedYes, onClickedNo, onClickedRetry, message, null, strYes, strNo, strRetry, null, item));
	}

	/// <summary>
	/// 메시지박스를 보여줌. 기본 버튼 OK 1개만 사용
	/// </summary>
	/// <param name="message">보여줄 메시지</param>
	/// <param name="strOK">Ok 버튼에 보여줄 스트리입니다.(미지정시 OK 표시)</param>
	/// <param name="onClickedOK">버튼 클릭시 호출될 delegate</param>
	public static void Show(E_LocalizeKey message, E_LocalizeKey strOK = E_LocalizeKey.A23, UIEventListener.VoidDelegate onClickedOK = null)
	{
		// The default key A23 is shown as Localize.OK; any other key is looked up with
		// Localize.GetText.
		Show(Localize.GetText(message), (strOK == E_LocalizeKey.A23) ? Localize.OK : Localize.GetText(strOK), onClickedOK, null, null);
	}
	public static void Show(E_LocalizeKey message, E_LocalizeKey strOK, UIEventListener.VoidDelegate onClickedOK, E_LocalizeKey strComment)
	{
		Show(Localize.GetText(message), Localize.GetText(strOK), onClickedOK, Localize.GetText(strComment), null);
	}
	public static void Show(E_LocalizeKey message, E_LocalizeKey strOK, UIEventListener.VoidDelegate onClickedOK, E_LocalizeKey strComment, E_LocalizeKey strTitle)
	{
		Show(Localize.GetText(message), Localize.GetText(strOK), onClickedOK, Localize.GetText(strComment), Localize.GetText(strTitle));
	}
	public static void Show(E_LocalizeKey message, E_LocalizeKey strOK, UIEventListener.VoidDelegate onClickedOK, Window.Reward item)
	{
		Show(Localize.GetText(message), Localize.GetText(strOK), onClickedOK, item);
	}

	/// <summary>
	/// 메시지박스를 보여줌. 기본 버튼 Yes, No 2개만 사용
	/// </summary>
	/// <param name="message">보여줄 메시지</param>
	/// <param name="strYes">Yes 버튼에 보여줄 스트링(미지정시 Yes 표시)</param>
	/// <param name="strNo">No 버튼에 보여줄 스트리입니다.(미지정시 No 표시)</param>
	/// <param name="onClickedYes">Yes 버튼을 클릭할때 발생하는 delegate</param>
	/// <param name="onClickedNo">No 버튼을 클릭할때 발생하는 delegate</param>
	public static void Show(E_LocalizeKey message, E_LocalizeKey strYes, E_LocalizeKey strNo, UIEventListener.VoidDelegate onClickedYes, UIEventListener.VoidDelegate onClickedNo = null)
	{
		Show( Localize.GetText(message), Localize.GetText(strYes), Localize.GetText(strNo), onClickedYes, onClickedNo );
	}
	public static void Show(E_LocalizeKey message, E_LocalizeKey strYes, E_LocalizeKey strNo, UIEventListener.VoidDelegate onClickedYes, UIEventListener.VoidDelegate onClickedNo, E_LocalizeKey strComment)
	{
		Show(Localize.GetText(message), Localize.GetText(strYes), Localize.GetText(strNo), onClickedYes, onClickedNo, Localize.GetText(strComment));
	}
	public static void Show(E_LocalizeKey message, E_LocalizeKey strYes, E_LocalizeKey strNo, UIEventListener.VoidDelegate onClickedYes, UIEventListener.VoidDelegate onClickedNo, E_LocalizeKey strComment, E_LocalizeKey strTitle)
	{
		Show(Localize.GetText(message), Localize.GetText(strYes), Localize.GetText(strNo), onClickedYes, onClickedNo, Localize.GetText(strComment), Localize.GetText(strTitle));
	}
	public static void Show(E_LocalizeKey message, E_LocalizeKey strYes, E_LocalizeKey strNo, UIEventListener.VoidDelegate onClickedYes, UIEventListener.VoidDelegate onClickedNo, Window.Reward item)
	{
		Show(Localize.GetText(message), Localize.GetText(strYes), Localize.GetText(strNo), onClickedYes, onClickedNo, item);
	}

	/// <summary>
	/// 메시지박스를 보여줌. 기본 버튼 Yes, Retry, No 3개를 사용
	/// </summary>
	/// <param name="message">보여줄 메시지</param>
	/// <param name="strYes">Yes 버튼에 보여줄 스트링(미지정시 Yes 표시)</param>
	/// <param name="strRetry">Retr 버튼에 보여줄 스트링(미지정시 Retry 표시)</param>
	/// <param name="strNo">No 버튼에 보여줄 스트리입니다.(미지정시 No 표시)</param>
	/// <param name="onClickedYes">Yes 버튼을 클릭할때 발생하는 delegate</param>
	/// <param name="onClickedRetry">Retry 버튼을 클릭할때 발생하는 delegate</param>
	/// <param name="onClickedNo">No 버튼을 클릭할때 발생하는 delegate</param>
	public static void Show(E_LocalizeKey message, E_LocalizeKey strYes, E_LocalizeKey strRetry, E_LocalizeKey strNo, UIEventListener.VoidDelegate onClickedYes, UIEventListener.VoidDelegate onClickedRetry, UIEventListener.VoidDelegate onClickedNo = null)
	{
		Show(Localize.GetText(message), Localize.GetText(strYes), Localize.GetText(strRetry), Localize.GetText(strNo), onClickedYes, onClickedRetry, onClickedNo, null, null);
	}
	public static void Show(E_LocalizeKey message, E_LocalizeKey strYes, E_LocalizeKey strRetry, E_LocalizeKey strNo, UIEventListener.VoidDelegate onClickedYes, UIEventListener.VoidDelegate onClickedRetry, UIEventListener.VoidDelegate onClickedNo, E_LocalizeKey strComment)
	{
		Show(Localize.GetText(message), Localize.GetText(strYes), Localize.GetText(strRetry), Localize.GetText(strNo), onClickedYes, onClickedRetry, onClickedNo, Localize.GetText(strComment), null);
	}
	public static void Show(E_LocalizeKey message, E_LocalizeKey strYes, E_LocalizeKey strRetry, E_LocalizeKey strNo, UIEventListener.VoidDelegate onClickedYes, UIEventListener.VoidDelegate onClickedRetry, UIEventListener.VoidDelegate onClickedNo, E_LocalizeKey strComment, E_LocalizeKey strTitle)
	{
		Show(Localize.GetText(message), Localize.GetText(strYes), Localize.GetText(strRetry), Localize.GetText(strNo), onClickedYes, onClickedRetry, onClickedNo, Localize.GetText(strComment), Localize.GetText(strTitle));
	}
	/// <summary>
	/// Delegates come in Yes, No, Retry order here, matching the string reward overload it calls.
	/// </summary>
	public static void Show(E_LocalizeKey message, E_LocalizeKey strYes, E_LocalizeKey strRetry, E_LocalizeKey strNo, UIEventListener.VoidDelegate onClickedYes, UIEventListener.VoidDelegate onClickedNo, UIEventListener.VoidDelegate onClickedRetry, Window.Reward item)
	{
		Show(Localize.GetText(message), Localize.GetText(strYes), Localize.GetText(strRetry), Localize.GetText(strNo), onClickedYes, onClickedNo, onClickedRetry, item);
	}

	/// <summary>
	/// 메시지박스를 숨김
	/// </summary>
	public static void Hide()
	{
		// Closes the box at once if one exists and invokes no caller delegate. A delayShow started
		// by an earlier Show in this frame still opens its box afterwards, since nothing here
		// stops that coroutine.
		destroyUI();
	}

	// 화면 지연 시간을 가지고 표시하기
	private static IEnumerator delayShow( UIEventListener.VoidDelegate onClickedYes, UIEventListener.VoidDelegate onClickedNo, UIEventListener.VoidDelegate onClickedRetry, string message, string strTitle, string strYes, string strNo, string strRetry, string strComment, Window.Reward item )
	{
		// Save Item data
		bool isReward = (item != null);
		// Item fields are saved now because the box is built only after the frame wait; a later
		// Show with an item in the same frame replaces them for every pending box.
		if( isReward )
		{
			itemCode = item.ItemCode;
			itemSize = item.ItemSize;
			giftType = item.GiftType;
			otherInfo = item.OtherInfo;
		}

		// Wait For Create Object!
		yield return new WaitForEndOfFrame();

		// Load UI
		show();
		if( UIManager != null )
		{
			// Example: Show(message) passes an empty strOK, so strYes becomes Localize.OK before
			// it labels the OK, Yes and Yes2 buttons.
			if (string.IsNullOrEmpty(strYes))
				strYes = Localize.OK;

			UIManager.isDelayTouch = false;
			// Stored on the instance so the click handlers bound by FindObject can forward to
			// them; a reused instance keeps only the newest caller's delegates.
			UIManager.onClickedYesDel = onClickedYes;
			UIManager.onClickedNoDel = onClickedNo;
			UIManager.onClickedRetryDel = onClickedRetry;

			// 초기화
			UIManager.FindObject();
			// Init and UpdateData come from UIManagerBase and run after FindObject has cached the
			// child objects that the rest of this method uses.
			UIManager.Init();
			UIManager.UpdateData();

			// 메시지 설정
			UIManager.messageLabel.text = UIManager.itemMessageLabel.text = message;
			// Every label is set whatever the layout; okLabel, yesLabel and yesLabel2 all receive
			// strYes, and only the buttons activated below are shown.
			UIManager.okLabel.text = strYes;
			UIManager.yesLabel.text = strYes;
			UIManager.noLabel.text = strNo;
			UIManager.commentLabel.text = strComment;
			UIManager.yesLabel2.text = strYes;
			UIManager.noLabel2.text = strNo;
			UIManager.retryLabel.text = strRetry;
			UIManager.titleLabel.text = strTitle;

			// 버튼 색상 설정
			UIManager.okSprite.spriteName = ButtonColorOK.ToString();
			UIManager.yesSprite.spriteName = ButtonColorYes.ToString();
			UIManager.noSprite.spriteName = ButtonColorNo.ToString();
			UIManager.yesSprite2.spriteName = ButtonColorYes2.ToString();
			UIManager.noSprite2.spriteName = ButtonColorNo2.ToString();
			UIManager.retrySprite.spriteName = ButtonColorRetry.ToString();
			// When the yes text equals the localized A137 string, the OK, Yes and Yes2 buttons
			// turn yellow, overriding the static colors for this box.
			if (strYes == NGUILocalization.instance.Get(E_LocalizeKey.A137))
			{
				UIManager.okSprite.spriteName = E_ButtonColor.BtnYellow.ToString();
				UIManager.yesSprite.spriteName = E_ButtonColor.BtnYellow.ToString();
				UIManager.yesSprite2.spriteName = E_ButtonColor.BtnYellow.ToString();
			}

			// Play Sound!
			if(SoundManager.Instance != null)
				SoundManager.Instance.PlayEffect("Effect/UI/chat-keydown", 0);

			// 버튼 세팅
			if( string.IsNullOrEmpty( strNo ) )
			{
				// Layout depends on which strings are empty: no strNo means OK only, strNo without
				// strRetry means Yes/No, and both mean Yes2/No2/Retry. Each branch sets all six
				// buttons, so none stays visible from an earlier layout on a reused instance.
				UIManager.okGO.SetActive(true);
				UIManager.yesGO.SetActive(false);
				UIManager.noGO.SetActive(false);
				UIManager.yesGO2.SetActive(false);
				UIManager.noGO2.SetActive(false);
				UIManager.retryGO.SetActive(false);
			}
			else if( string.IsNullOrEmpty( strRetry ) )
			{
				UIManager.yesGO.SetActive(true);
				UIManager.noGO.SetActive(true);
				UIManager.okGO.SetActive(false);
				UIManager.yesGO2.SetActive(false);
				UIManager.noGO2.SetActive(false);
				UIManager.retryGO.SetActive(false);
			}
			else
			{
				UIManager.yesGO2.SetActive(true);
				UIManager.noGO2.SetActive(true);
				UIManager.retryGO.SetActive(true);
				UIManager.okGO.SetActive(false);
				UIManager.yesGO.SetActive(false);
				UIManager.noGO.SetActive(false);
			}

			// 보상정보 표시 설정
			if( isReward )
			{
				// The reward view hides the title panel. Every tk2dSprite under the item panel is
				// pointed at sprite 0 of the loaded inventory icon collection before the Reward
				// sets the item.
				UIManager.noItemGO.SetActive(false);
				GameObject uiPrefab = BundlePatchManager.Instance.ResourcesLoad<GameObject>("Public/UI/Inventory/Icons");
				foreach( tk2dSprite sprite in UIManager.itemGO.GetComponentsInChildren<tk2dSprite>() )
				{
					sprite.SetSprite(uiPrefab.GetComponent<tk2dSpriteCollectionData>(), 0);
				}

				// The Reward wraps the "Item" child and is built once per instance; SetOtherInfo
				// and SetItem are chained on it with the saved static data.
				if( UIManager.reward == null ) UIManager.reward = new Window.Reward( UIManager.itemGO.transform.FindChild("Item"), Window.Reward.E_Mode.RewardItem );
				UIManager.reward.SetOtherInfo( otherInfo ).SetItem( itemCode, itemSize, giftType );
			}
			else
			{
				// Without a reward only the item panel is hidden; the title panel stays active.
				UIManager.itemGO.SetActive(false);
			}
		}
	}

	//==========================
	// private Function
	//==========================

	protected override void FindObject()
	{
		// Set
		foreach( UIButtonAdvanced button in base.GetComponentsInChildren<UIButtonAdvanced>() )
		{
			// Buttons are matched by object name and bound with assignment, so a repeated
			// FindObject replaces handlers instead of stacking them; OK, Yes and Yes2 share
			// onClickedYes, and No and No2 share onClickedNo.
			switch( button.name )
			{
			case "Btn OK": {
				okGO = (button.gameObject);
				UIEventListener.Get( okGO ).onClick = onClickedYes;
			} break;
			case "Btn Yes": {
				yesGO = (button.gameObject);
				UIEventListener.Get( yesGO ).onClick = onClickedYes;
			} break;
			case "Btn No": {
				noGO = (button.gameObject);
				UIEventListener.Get( noGO ).onClick = onClickedNo;
			} break;
			case "Btn Yes2": {
				yesGO2 = (button.gameObject);
				UIEventListener.Get( yesGO2 ).onClick = onClickedYes;
			} break;
			case "Btn No2": {
				noGO2 = (button.gameObject);
				UIEventListener.Get( noGO2 ).onClick = onClickedNo;
			} break;
			case "Btn Retry": {
				retryGO = (button.gameObject);
				UIEventListener.Get( retryGO ).onClick = onClickedRetry;
			} break;
			}
		}
		foreach( UILabel label in base.GetComponentsInChildren<UILabel>() )
		{
			switch( label.name )
			{
			case "Title Label": {
				titleLabel = label;
				// The title label's parent serves as the non-reward panel, and the item message
				// label's parent serves as the reward panel.
				noItemGO = label.transform.parent.gameObject;
			} break;
			case "Message Label": {
				messageLabel = label;
			} break;
			case "Item Message Label": {
				itemMessageLabel = label;
				itemGO = label.transform.parent.gameObject;
			} break;
			case "Comment Label": {
				commentLabel = label;
			} break;
			case "Yes Label": {
				yesLabel = label;
			} break;
			case "No Label": {
				noLabel = label;
			} break;
			case "OK Label": {
				okLabel = label;
			} break;
			case "Yes2 Label": {
				yesLabel2 = label;
			} break;
			case "No2 Label": {
				noLabel2 = label;
			} break;
			case "Retry Label": {
				retryLabel = label;
			} break;
			}
		}
		foreach( UISprite sprite in base.GetComponentsInChildren<UISprite>() )
		{
			switch( sprite.name )
			{
			case "Yes Background": {
				yesSprite = sprite;
			} break;
			case "No Background": {
				noSprite = sprite;
			} break;
			case "OK Background": {
				okSprite = sprite;
			} break;
			case "Yes2 Background": {
				yesSprite2 = sprite;
			} break;
			case "No2 Background": {
				noSprite2 = sprite;
			} break;
			case "Retry Background": {
				retrySprite = sprite;
			} break;
			}
		}
	}

	//==========================
	// Delegate Function
	//==========================

	private void onClickedYes(GameObject go)
	{
		// The box is closed before the caller's delegate runs. Unity finishes Destroy later in
		// this frame, before delayShow's end-of-frame wait ends, so a delegate that calls Show
		// gets a new box. Colors the delegate sets are not reset by this close.
		destroyUI();

		// Play Sound!
		if(SoundManager.Instance != null)
		{
			// 코스튬 합성 창이 열려 있을 경우
			if (UIManagerBase<CostumeShopUIManager>.Instance != null &&
				UIManagerBase<CostumeShopUIManager>.Instance.m_CostumeComposeWindow.IsShow)
			{
				SoundManager.Instance.PlayEffect("Effect/UI/Costume/EF_CostumeCompose_Regist", 0);
			}
			else
			{
				SoundManager.Instance.PlayEffect("Effect/UI/button(deny)", 0);
			}
		}

		// Cleared after running, so a second click on this box finds no delegate to call.
		if( onClickedYesDel != null )
		{
			onClickedYesDel(go);
			onClickedYesDel = null;
		}
	}

	private void onClickedNo(GameObject go)
	{
		destroyUI();

		// Play Sound!
		if(SoundManager.Instance != null)
			SoundManager.Instance.PlayEffect("Effect/UI/button(server)", 0);

		if( onClickedNoDel != null )
		{
			onClickedNoDel(go);
			onClickedNoDel = null;		
		}	
	}

	private void onClickedRetry(GameObject go)
	{
		// Retry closes the box and forwards like the other handlers but plays no sound.
		destroyUI();
		if( onClickedRetryDel != null )
		{
			onClickedRetryDel(go);
			onClickedRetryDel = null;
		}	
	}

	private static void destroyUI()
	{
		// Does nothing when no box exists, so colors and item data are reset only when a box
		// actually closes; otherInfo is not reset here but is rewritten whenever a reward is
		// shown.
		if( UIManager != null )
		{
			ButtonColorOK = E_ButtonColor.BtnGreen;
			ButtonColorYes = E_ButtonColor.BtnGreen;
			ButtonColorYes2 = E_ButtonColor.BtnGreen;
			ButtonColorNo = E_ButtonColor.BtnRed;
			ButtonColorNo2 = E_ButtonColor.BtnRed;
			ButtonColorRetry = E_ButtonColor.BtnBlue;
			itemCode = 0;
			itemSize = 0;
			giftType = QuestEnum.E_GiftType.NONE;
			Destroy( UIManager.gameObject );
		}
	}
}
