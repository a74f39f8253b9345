/*
 * Displays one chat line: the sender title goes on a name button, the message goes on a label, and
 * link messages get clickable regions with underlines. For each link, SetChatData measures the
 * printed width of the text before the link and of the link itself, then places a trigger collider
 * and an underline sprite there. These child objects are kept in four parallel lists, reused on
 * later calls, and disabled when a message has fewer links. Item links open an item info popup,
 * and dungeon links ask the player to join after several state checks. The name button requests
 * character info through a ChattingManager event that the handler leaves again when the reply
 * arrives.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using static Constants;

public class ChatBarInfo : MonoBehaviour
{
	UILabel labelContext;
	GameObject myGameObject;
	ButtonAdvancedHelper btnUserName;
	ChattingManager.ChatData chatData;
	
	Transform labelContextTF;
	
	/// <summary>
	/// Starts as true and is updated only when save data exists, so without player data the name
	/// button stays inactive.
	/// </summary>
	bool	isMyInfo	= true;
	
	/// <summary>
	/// The four lists are grown together, so index i in each refers to the same link; they never
	/// shrink, and unused entries are only disabled.
	/// </summary>
	List<BoxCollider> colliderList = new List<BoxCollider>();
	List<Transform> tfList = new List<Transform>();
	List<Transform> tf2List = new List<Transform>();
	List<UISprite> underBarList = new List<UISprite>();
	
	void Awake()
	{
		myGameObject = gameObject;
		Transform myTransform = transform;

		// Awake caches the label and the button, so SetChatData and the click handlers must not
		// run before it.
		labelContextTF = myTransform.FindChild("labelContext");
		labelContext = labelContextTF.GetComponent<UILabel>();

		btnUserName = new ButtonAdvancedHelper(myTransform.FindChild("btnUserName").gameObject);
		btnUserName.onClick = onClickedBtnUserName;
	}

	public void SetChatData(ChattingManager.ChatData chatData)
	{
		// Stays 0 for non-link messages and when indexList is null, so the loop at the end then
		// disables every pooled collider and underline.
		int lastIndex = 0;
		this.chatData = chatData;
        
        if( SaveDataManager.Instance!= null && SaveDataManager.Instance.m_PlayerData != null)        
		    isMyInfo	= SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID == chatData.cid;

		btnUserName.ButtonText = chatData.title;
		labelContext.text = chatData.message;		

		if (chatData is ChattingManager.LinkChatData)
		{
			ChattingManager.LinkChatData linkChatData = (ChattingManager.LinkChatData)chatData;
			
			if ( linkChatData.indexList != null )
			{
				for (int i = 0; i < linkChatData.indexList.Count; ++i)
				{
					// 현재보다 적을때는 생성 해준다.
				    BoxCollider collider;
				    Transform tf;
				    Transform tf2;
				    UISprite sprite;
					// Reuses the pooled objects for this index when they exist, and creates new
					// ones only when the message has more links than any earlier message.
					if (i < colliderList.Count)
					{
						collider = colliderList[i];
                        tf = tfList[i];
                        tf2 = tf2List[i];
                        sprite = underBarList[i];
					}
					else
					{
						// The object is named with a two-digit index, such as "03";
						// onClickedItemLink parses that name back to 3 to pick itemList[3].
						GameObject childObject = new GameObject(i.ToString("00"));
						childObject.layer = myGameObject.layer;
						tf = childObject.transform;
						tf.parent = labelContextTF;
						tf.localPosition = Vector3.zero;
						tf.localScale = Vector3.one;
						collider = childObject.AddComponent<BoxCollider>();
						collider.isTrigger = true;
						colliderList.Add(collider);
						tfList.Add(tf);
						
						childObject = new GameObject("underBar" + i.ToString("00"));
						childObject.layer = myGameObject.layer;
						sprite = childObject.AddComponent<UISprite>();
						// The atlas is loaded again for each new underline; if GetComponent finds
						// no UIAtlas, the sprite keeps no atlas.
						UIAtlas atlas = Singleton<BundlePatchManager>.Instance.ResourcesLoad<GameObject>("Public/UI/Inventory/Button UI Atlas").GetComponent<UIAtlas>();
						if (atlas != null)
						{
							sprite.atlas = atlas;
						}
						sprite.type = UISprite.Type.Sliced;
						sprite.spriteName = "Line";
						sprite.pivot = UIWidget.Pivot.BottomLeft;
						underBarList.Add(sprite);
						tf2 = childObject.transform;
						tf2.parent = labelContextTF;
						tf2.localPosition = Vector3.zero;
						tf2.localScale = Vector3.one;
						tf2List.Add(tf2);
					}
					
					collider.enabled = true;
                    sprite.enabled = true;
					
					string linkString = string.Empty;
					if (linkChatData is ChattingManager.ItemLinkChatData)
					{
						// The click handler is set on every call because a pooled object may have
						// served the other link type before.
						UIEventListener.Get(tf.gameObject).onClick = onClickedItemLink; 
						// indexList positions count characters in the message with symbols
						// stripped; for example, stripped text "buy Sword now" with index 4 and
						// the name "Sword" gives "Sword" as the link text.
						linkString = NGUITools.StripSymbols(chatData.message).Substring(linkChatData.indexList[i], ((ChattingManager.ItemLinkChatData)chatData).itemList[i].Name.Length);
						sprite.color = ItemEnum.GetGradeColor(((ChattingManager.ItemLinkChatData)chatData).itemList[i].E_Grade);
					}
					else if(linkChatData is ChattingManager.MultiDungeonJoinChatData)
					{
						UIEventListener.Get(tf.gameObject).onClick = onClickedMultiDungeonLink;
						string str = ((ChattingManager.MultiDungeonJoinChatData)chatData).QuestID.ToString() ;
						// A QuestID whose decimal text starts with "31", such as 3105, gets a
						// white underline, and any other QuestID gets a blue one.
						bool isMultiEventDungeon = str.StartsWith( 31.ToString() );

						linkString = NGUITools.StripSymbols(chatData.message).Substring(linkChatData.indexList[i], ((ChattingManager.MultiDungeonJoinChatData)chatData).LinkLength);
						if(isMultiEventDungeon)
							sprite.color = Color.white;
						else
							sprite.color = Color.blue;
                    }

					// The link's printed size sets the collider size, and centering x at half the
					// width makes the collider span rightward from its origin.
					Vector2 layoutSize = labelContext.font.CalculatePrintedSize(linkString, true, UIFont.SymbolStyle.Uncolored);
					
					collider.size = new Vector3(layoutSize.x, layoutSize.y, 1);
                    collider.center = new Vector3(layoutSize.x / 2, 0, 0);
					
					// The underline goes back under the label before scaling, because the line
					// further down moves it to the label's parent; this keeps the width in label
					// space on reuse.
					tf2.parent = labelContextTF;
					tf2.localScale = new Vector3(layoutSize.x, 1, 1);
					
					// The printed width of the text before the link is the link's x offset; for
					// example, a prefix 40 units wide puts the collider and the underline at x =
					// 40.
					linkString = NGUITools.StripSymbols(chatData.message).Substring(0, linkChatData.indexList[i]);
					layoutSize = labelContext.font.CalculatePrintedSize(linkString, true, UIFont.SymbolStyle.Uncolored);
					// A relativeSize.y of 2 or more counts as two lines: the collider is raised by
					// 0.5, and the underline sits at y = 0 instead of -14.
					bool isTwoLineLabel = labelContext.relativeSize.y >= 2 ? true : false;
					tf.localPosition = new Vector3(layoutSize.x, isTwoLineLabel ? 0.5f : 0, 0);
					tf2.localPosition = new Vector3(layoutSize.x, 0, 0);
					
					// Changing the Unity parent keeps the world position, so the x read next is
					// the link start in the parent's space; only y, z and the 2.5 thickness are
					// then replaced.
					tf2.parent = labelContextTF.parent;
					tf2.localPosition = new Vector3(tf2.localPosition.x, isTwoLineLabel ? 0f : -14f, -1f);
					tf2.localScale = new Vector3(tf2.localScale.x, 2.5f, 1f);
				}
				
				lastIndex = linkChatData.indexList.Count;
			}
		}
		
		// 남은 콜라이더들은 비활성 해 준다.
		for (int i = lastIndex; i < colliderList.Count; ++i)
		{
			// Extra objects are disabled rather than destroyed, so a later message with more links
			// can reuse them.
			colliderList[i].enabled = false;
			underBarList[i].enabled = false;
		}
	}
	
	public void SetActive(bool active)
	{
		myGameObject.SetActive(active);
	}
	
	void onClickedMultiDungeonLink(GameObject go)
	{
		// A dungeon join runs only in town when no loading, login or tutorial screen is up, and
		// never for the player's own message.
		if( false == LoadingManager.LevelIsTown ) return;

		// 월드 토너먼트 로딩중인 체크 해준다.
		if(UIManagerBase<LeagueLoadingUIManager>.IsVisible)	return;

		// 로그인 체크 
		if( UIManagerBase<LoginCheckUIManager>.IsVisible) return;

		// 로그인 체크 
		if( UIManagerBase<LoginBonusUIManager>.IsVisible) return;

		// 튜토리얼 중 체크
		if(TutorialManager.Instance.IsTutorial) return ;

		ChattingManager.MultiDungeonJoinChatData multiData = chatData as ChattingManager.MultiDungeonJoinChatData;

		if( null == multiData ) return;

		if(multiData.cid == SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID)
			return ;

		string str = multiData.QuestID.ToString() ;
		bool isMultiEventDungeon = str.StartsWith(31.ToString());

		// A player below the dungeon's limit level gets a message box and no join prompt.
		if(SaveDataManager.Instance.m_PlayerLevel < multiData.mLimitLevel)
		{
			GlobalMessageBox.Show(Localize.E_LocalizeKey.A57, Localize.E_LocalizeKey.A23);
			return;
		}

		string warTitle =  Localize.GetText(Localize.E_LocalizeKey.A1195); //{0}님이 계신 던젼에 참여하시겠습니까?{1} {2}
		string resTitle = string.Format(warTitle, multiData.charName, multiData.ContentName );

		// 스테이지 알림
		GlobalMessageBox.Show(resTitle, Localize.GetText(Localize.E_LocalizeKey.A1196)							// 보상정보
			,Localize.GetText(Localize.E_LocalizeKey.A137)
			,delegate(GameObject goYes)
			{
				// The event or normal dungeon UI is chosen from the QuestID prefix computed before
				// the prompt.
				if(isMultiEventDungeon)
				{
					MultiEventDungeonUIManager.ShowUI(multiData);	// 이벤트 던전
				}
				else
				{
					MissionWaitUIManager.ShowUI(multiData.QuestID) ;
				}
			}
			,null
		); 

	}

	void onClickedItemLink(GameObject go)
	{
		// The clicked child's name, such as "02", gives the item index 2.
		int index = int.Parse(go.name);
		GameObject itemInfo = Singleton<BundlePatchManager>.Instance.ResourcesLoadAndInstantiate<GameObject>("Public/UI/Chat/Item Info");
		MiniItemInfo info = itemInfo.GetComponent<MiniItemInfo>();		 
		// The cast relies on this handler being attached only for ItemLinkChatData messages in
		// SetChatData.
		info.SetItem(go, ((ChattingManager.ItemLinkChatData)chatData).itemList[index]);
	}
	
	void onClickedBtnUserName(GameObject go)
	{
		SoundManager.Instance.PlayEffect("Effect/UI/button(rollover)");
		
		// Clicks on the player's own messages, and on messages whose cid is 0, only play the
		// sound.
		if (isMyInfo == false && chatData.cid != 0)
		{
			// 카드 보기 이벤트 추가
			NonCreateSingleton<ChattingManager>.Instance.OnChatChatacterInfo += requestCharInfo;
			// The handler subscribes before the request is sent, so the reply event reaches
			// requestCharInfo.
			NonCreateSingleton<ChattingManager>.Instance.SendChatCharacterInfo(chatData.charName);
		}
	}

	void requestCharInfo(int fuid, int fcid, string strImgURL, string name, int level, int job, byte leagueGrade, bool isFriend)
	{	
		// The handler unsubscribes on the first reply, so a later character-info event does not
		// reopen the popup for this line.
		NonCreateSingleton<ChattingManager>.Instance.OnChatChatacterInfo -= requestCharInfo;
		UIManagerBase<ChatUIManager>.Instance.m_ChatPopupInfoWindow.ShowWindow(fuid, fcid, strImgURL, name, level, job, leagueGrade, isFriend);
	}
}
