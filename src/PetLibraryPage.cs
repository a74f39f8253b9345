/*
 * Drives one page of a three-page pet collection book whose page objects are recycled as the
 * player swipes. Awake wires the labels, the page sprites and the ten pet icons under the page.
 * Start hooks their drag and click events to the shared library windows and takes the shared page
 * list, ordered as before, current and next. When the centering spring settles, ChangePage reads
 * where this page came to rest, rotates that list, and loads the chapter coming into view through
 * SetPageData. It then relinks drag forwarding and reassigns each page's Type, whose setter
 * toggles colliders and moves the page.
 */
using UnityEngine;
using System.Collections.Generic;
using E_LocalizeKey = Constants.Localize.E_LocalizeKey;
using Sfs2X.Entities.Data;

public class PetLibraryPage : MonoBehaviour 
{
	/// <summary>
	/// Shared list of the three page objects, taken in Start; after every rotation in ChangePage,
	/// index 0 is Before, 1 is Now and 2 is Next.
	/// </summary>
	private List<PetLibraryPage> pageList;

	private Transform myTransform;

	private UIPanel panel;
	private UILabel pageNameLabel, pageNumberLabel;
	private Collider mainSpriteCol;
	private GameObject leftSpriteGo, rightSpriteGo;

	private UICenterOnChildAdvanced spring;

	/// <summary>
	/// Drag-enabled colliders of this page: the main page sprite plus each pet icon. PageCollider
	/// switches them all together and LinkToDraggblePage relinks them all.
	/// </summary>
	private List<UIDragPanelContentsAdvanced> contentList = new List<UIDragPanelContentsAdvanced> ();
	/// <summary>
	/// Ten pet slots, indexed by the pet child's name minus one, so a child named 1 lands in slot
	/// 0.
	/// </summary>
	private LibraryPetInfo[] petInfoList = new LibraryPetInfo[10];

	private ButtonAdvancedHelper btnReward;

	public UIDraggablePanel DraggablePanel { get; private set; }

	private int pageNumber;
	/// <summary>
	/// Set to pageNumber only when a forward turn finds no later chapter; while the two match,
	/// PageCollider hides the right page sprite, and the start value 999 keeps them apart
	/// otherwise.
	/// </summary>
	private int lastPageNumber = 999; 

	private E_PageType type;
	public E_PageType Type
	{ 
		get{ return type; }
		// Only the current page gets enabled colliders, so only it takes input; setPos then moves
		// and clips the page for its slot.
		set
		{ 
			type = value;
			
			switch(Type)
			{
			case E_PageType.Before:
			case E_PageType.Next:
				PageCollider(false);
				break;
				
			case E_PageType.Now:
				PageCollider(true);
				break;
			}
			
			setPos();
		}
	}

	/// <summary>
	/// The values double as the page's z position in setPos and as bounds in ChangePage, where the
	/// range from Now to Next (-6 to 0) brackets the x of -3 used for the current slot.
	/// </summary>
	public enum E_PageType
	{
		Before = -12,
		Now = -6,
		Next = 0,
	}

	void Awake()
	{
		myTransform = transform.gameObject.transform;
		
		panel = transform.gameObject.GetComponent<UIPanel>();
		DraggablePanel = transform.gameObject.GetComponent<UIDraggablePanel>();

		Transform pageTF = transform.FindChild ("page");
		
		//챕터 정보 라벨
		UILabel[] labels = pageTF.GetComponentsInChildren<UILabel> ();
		foreach(UILabel label in labels)
		{
			switch(label.name)
			{
			case "Label (Chapter)":
				pageNameLabel = label;
				break;
			case "Label (PageNumber)":
				pageNumberLabel = label;
				break;
			case "Label (Reward)":
				label.text = NGUILocalization.instance.Get(E_LocalizeKey.A1027);
				break;
			case "Label (End)":
				label.text = NGUILocalization.instance.Get(E_LocalizeKey.A1028);
				break;
			case "Label (ex)":
				label.text = NGUILocalization.instance.Get(E_LocalizeKey.A1029);
				break;
			}
		}

		//페이지 스프라이트
		UISprite[] sprites = transform.GetComponentsInChildren<UISprite>(true);
		// Inactive sprites are included so the side page sprites are found even while hidden; the
		// main page sprite gets a drag component so swiping the page itself moves the panel.
		foreach(UISprite sprite in sprites)
		{
			switch(sprite.name)
			{
			case "Sprite (MainPage)":
				mainSpriteCol = sprite.gameObject.GetComponent<Collider>();
				UIDragPanelContentsAdvanced addContent = mainSpriteCol.gameObject.AddComponent<UIDragPanelContentsAdvanced>();
				contentList.Add(addContent);
				break;

			case "Sprite (LeftPage)":
				leftSpriteGo = sprite.gameObject;
				leftSpriteGo.SetActive(false);
				break;

			case "Sprite (RightPage)":
				rightSpriteGo = sprite.gameObject;
				break;
			}
		}

		//펫 스프라이트
		Collider[] cols = transform.GetComponentsInChildren<Collider>();
		foreach(Collider col in cols)
		{
			// Any collider whose parent is named Pets is treated as a pet icon and gets both a
			// drag component and a LibraryPetInfo holder.
			if(col.transform.parent.name == "Pets")
			{
				Transform petTF = col.transform;

				UIDragPanelContentsAdvanced addContent = col.gameObject.AddComponent<UIDragPanelContentsAdvanced>();
				contentList.Add(addContent);

				LibraryPetInfo infoComp = col.gameObject.AddComponent<LibraryPetInfo>();

				int num = int.Parse(petTF.name) - 1;
				petInfoList[num] = infoComp;
			}
		}

		GameObject btnRewardGo = pageTF.FindChild ("Btn Reward").gameObject;
		btnReward = new ButtonAdvancedHelper (btnRewardGo);
		btnReward.onClick = onClickReward;
		// The reward button starts disabled; setPetInfoData sets its real state once chapter data
		// is loaded.
		btnReward.SetButtonEnable(false);
		
		// The spring skips inactive children, and its finish event is what runs ChangePage after
		// each swipe settles.
		spring = gameObject.AddComponent<UICenterOnChildAdvanced>();
		spring.IgnoreDeactiveChild = true;
		spring.onFinished += ChangePage;
	}

	void Start()
	{
		// Runs after Awake, so contentList is already filled. A drag on any content calls
		// AllPageColliderOff, and only pet icons also open the info window on click.
		foreach(UIDragPanelContentsAdvanced dragContent in contentList)
		{
			//드래그 콜백 함수 추가
			dragContent.onDrag += UIManagerBase<InventoryUIManager>.Instance.m_PetLibraryWindow.AllPageColliderOff;
			
			if(dragContent.transform.parent.name != "Pets")
				continue;
			
			UIEventListener.Get(dragContent.gameObject).onClick = UIManagerBase<InventoryUIManager>.Instance.m_PetLibraryInfoWindw.OnClickPetIcon;
		}

		//페이이징 리스트
		pageList = UIManagerBase<InventoryUIManager>.Instance.m_PetLibraryWindow.PageList;
	}

	/// <summary>
	/// Does nothing until Start has fetched pageList. The page's resting x decides the case: -6 to
	/// 0 means the current slot at -3, and -596 to -590 means the previous slot at -593.
	/// </summary>
	public void ChangePage()
	{
		if(pageList == null)
			return;

		int xPos = (int)myTransform.localPosition.x;

		if(xPos >= E_PageType.Now.GetHashCode() && xPos <= E_PageType.Next.GetHashCode())
		{
			//현재 페이지가 Now
			if(Type == E_PageType.Now)
			{
				// This page stayed current, so pageList[0] shows the direction. If the Before page
				// is still at its -593 slot, the swipe snapped back; if it reached the current
				// slot, the book turns back.
				int otherXPos = (int)pageList[0].myTransform.localPosition.x;
				//Now -> More
				if(otherXPos >= -596 && otherXPos <= -590)
				{
					pageList[1].Type = E_PageType.Now;
				}
				//Now -> Before
				else if(otherXPos >= E_PageType.Now.GetHashCode() && otherXPos <= E_PageType.Next.GetHashCode())
				{
					//인벤 순서 교체
					PetLibraryPage addPage = pageList[2];
					
					// Turning back recycles the Next page object to the front: chapters 3,4,5
					// become (old 5),3,4, and the recycled page loads 3-1 = 2. Here pageNumber is
					// a local read from pageList[1].
					pageList.Remove(addPage);
					pageList.Insert(0, addPage);
					
					int pageNumber = pageList[1].pageNumber - 1;
					List<short> petList = PetDataManager.Instance.GetPetBookData(pageNumber);
					
					//새로 로딩한 페이지의 샘플이 없을 경우
					if(petList.Count == 0)
					{
						// With no earlier chapter, the recycled page keeps its old content and
						// only the new Next page forwards rightward drags to the current page's
						// panel.
						pageList[0].LinkToDraggblePage(UIDragPanelContentsAdvanced.DragDir.Right, null);
						pageList[1].LinkToDraggblePage(UIDragPanelContentsAdvanced.DragDir.Right, null);
						pageList[2].LinkToDraggblePage(UIDragPanelContentsAdvanced.DragDir.Right, pageList[1].DraggablePanel);
					}
					else
					{
						pageList[0].LinkToDraggblePage(UIDragPanelContentsAdvanced.DragDir.Right, null);
						pageList[1].LinkToDraggblePage(UIDragPanelContentsAdvanced.DragDir.Right, pageList[0].DraggablePanel);
						pageList[2].LinkToDraggblePage(UIDragPanelContentsAdvanced.DragDir.Right, null);
						
						pageList[0].SetPageData(pageNumber, petList);
					}
					
					//페이지 설정
					pageList[0].Type = E_PageType.Before;
					// Reassigning all three Types repositions each page and sets its colliders for
					// its new slot.
					pageList[1].Type = E_PageType.Now;
					pageList[2].Type = E_PageType.Next;
				}
			}
			else if(Type == E_PageType.Before)
			{
				//인벤 순서 교체
				PetLibraryPage addPage = pageList[2];

				// The same backward turn, reached when this Before page itself was dragged into
				// the current slot; only this path plays the page turn sound.
				pageList.Remove(addPage);
				pageList.Insert(0, addPage);
				
				int pageNumber = pageList[1].pageNumber - 1;
				List<short> petList = PetDataManager.Instance.GetPetBookData(pageNumber);
				
				//새로 로딩한 페이지의 샘플이 없을 경우
				if(petList.Count == 0)
				{
					pageList[0].LinkToDraggblePage(UIDragPanelContentsAdvanced.DragDir.Right, null);
					pageList[1].LinkToDraggblePage(UIDragPanelContentsAdvanced.DragDir.Right, null);
					pageList[2].LinkToDraggblePage(UIDragPanelContentsAdvanced.DragDir.Right, pageList[1].DraggablePanel);
				}
				else
				{
					pageList[0].LinkToDraggblePage(UIDragPanelContentsAdvanced.DragDir.Right, null);
					pageList[1].LinkToDraggblePage(UIDragPanelContentsAdvanced.DragDir.Right, pageList[0].DraggablePanel);
					pageList[2].LinkToDraggblePage(UIDragPanelContentsAdvanced.DragDir.Right, null);
					
					pageList[0].SetPageData(pageNumber, petList);
				}
				
				//페이지 설정
				pageList[0].Type = E_PageType.Before;
				pageList[1].Type = E_PageType.Now;
				pageList[2].Type = E_PageType.Next;

				SoundManager.Instance.PlayEffect("Effect/UI/Page_Turn");
			}
		}
		else if(xPos >= -596 && xPos <= -590)
		{
			// A non-current page resting at the previous slot means nothing turned, so the middle
			// page is reasserted as Now. The current page ending there means it was swiped away
			// and the book turns forward.
			if(Type != E_PageType.Now)
			{
				pageList[1].Type = E_PageType.Now;
			}
			else
			{
				//인벤 순서 교체
				PetLibraryPage addPage = pageList[0];
				
				// Turning forward recycles the Before page object to the end: chapters 3,4,5
				// become 4,5,(old 3), and the recycled page loads 5+1 = 6.
				pageList.Remove(addPage);
				pageList.Add(addPage);
				
				int pageNumber = pageList[1].pageNumber + 1;
				List<short> petList = PetDataManager.Instance.GetPetBookData(pageNumber);
				
				//새로 로딩한 페이지의 샘플이 없을 경우
				if(petList.Count == 0)
				{
					pageList[0].LinkToDraggblePage(UIDragPanelContentsAdvanced.DragDir.Right, null);
					pageList[1].LinkToDraggblePage(UIDragPanelContentsAdvanced.DragDir.Right, pageList[0].DraggablePanel);
					pageList[2].LinkToDraggblePage(UIDragPanelContentsAdvanced.DragDir.Right, null);
					
					// No later chapter: the new current page is marked as the last one, and
					// PageCollider then hides its right page sprite.
					pageList[1].lastPageNumber = pageList[1].pageNumber;
					pageList[1].PageCollider(true);
				}
				else
				{
					pageList[0].LinkToDraggblePage(UIDragPanelContentsAdvanced.DragDir.Right, null);
					pageList[1].LinkToDraggblePage(UIDragPanelContentsAdvanced.DragDir.Right, pageList[0].DraggablePanel);
					pageList[2].LinkToDraggblePage(UIDragPanelContentsAdvanced.DragDir.Right, null);
					
					pageList[2].SetPageData(pageNumber, petList);
				}
				
				//페이지 설정
				pageList[0].Type = E_PageType.Before;
				pageList[1].Type = E_PageType.Now;
				pageList[2].Type = E_PageType.Next;

				SoundManager.Instance.PlayEffect("Effect/UI/Page_Turn");
			}
		}
	}

	/// <summary>
	/// Now and Next share x -3 and differ only in z, taken from the enum value. Before sits 590
	/// units left, and its clip center moves 590 right in panel space, so the visible window stays
	/// where the other pages clip.
	/// </summary>
	private void setPos()
	{
		int z = Type.GetHashCode ();
		switch (Type) 
		{
		case E_PageType.Now:
		case E_PageType.Next:
			myTransform.localPosition = new Vector3 (-3f, 93.5f, z);

			panel.clipRange = new Vector4 (0f, 0f, 590f, 430f);
			break;
		case E_PageType.Before:
			myTransform.localPosition = new Vector3 (-593f, 93.5f, z);

			panel.clipRange = new Vector4 (590f, 0f, 590f, 430f);
			break;
		}
	}

	public void SetPageData(int number, List<short> data)
	{
		pageNumber = number;
		pageNameLabel.text = string.Format ("{0} {1}", "Chapter", number);
		// Zero-padded, so chapter 7 shows as 07.
		pageNumberLabel.text = number.ToString ("00");

		setPetInfoData (data);
	}

	/// <summary>
	/// Fills all ten slots from data in order, looking up each pet's collected record, and counts
	/// the slots that end up unlocked. The button is enabled only when all ten are unlocked and the
	/// library window still reports the chapter as reward-able.
	/// </summary>
	void setPetInfoData(List<short> data)
	{
		if(data.Count == 0)
			Constants.LogError("find not PetLibraryData");

		int completeCont = 0;
		for(int i=0; i<petInfoList.Length; i++)
		{
			ItemData.PetItem item = (ItemData.PetItem)ItemDataManager.Instance.GetItem(data[i]);
			DUserPetBook collectedData = UIManagerBase<InventoryUIManager>.Instance.m_PetLibraryWindow.GetCollectedPet(item.Num);
			petInfoList[i].SetPetInfo(item, collectedData);

			if(petInfoList[i].IsLock == false)
				++completeCont;
		}

		bool isRewardAble = UIManagerBase<InventoryUIManager>.Instance.m_PetLibraryWindow.IsRewardAbleChapter(pageNumber);

		if(completeCont == 10 && isRewardAble)
		{
			//보상받은 챕터가 아닌 경우
			btnReward.SetButtonEnable(true);
		}
		else if(isRewardAble)
		{
			//모두 못모은 상태인 경우
			btnReward.SetButtonEnable(false);
			btnReward.ButtonImage = "BtnDelete";
			btnReward.ButtonText = NGUILocalization.instance.Get (E_LocalizeKey.A1027);
		}
		else
		{
			//보상은 받은 경우
			btnReward.SetButtonEnableCollider(false);
			btnReward.ButtonImage = "BtnEnd";
			btnReward.ButtonText = NGUILocalization.instance.Get (E_LocalizeKey.A1028);
		}
	}

	/// <summary>
	/// The right page sprite is re-evaluated on every call and stays visible unless this page is
	/// marked as the last chapter.
	/// </summary>
	public void PageCollider(bool enable)
	{
		bool check = lastPageNumber == pageNumber;
		rightSpriteGo.SetActive(!check);

		foreach(UIDragPanelContentsAdvanced dragContent in contentList)
			dragContent.GetComponent<Collider>().enabled = enable;
	}
	
	/// <summary>
	/// Stores panel in the dir slot of each content's DraggablePanel array; passing null clears
	/// that link.
	/// </summary>
	public void LinkToDraggblePage(UIDragPanelContentsAdvanced.DragDir dir, UIDraggablePanel panel)
	{
		foreach(UIDragPanelContentsAdvanced dragContent in contentList)
		{
			dragContent.DraggablePanel[(int)dir] = panel;
		}
	}

	private void onClickReward(GameObject go)
	{
		SFSObject sfsObject = new SFSObject ();
		// The chapter number goes to the server as a byte under key 1, and the reply lands in
		// onPageReward.
		sfsObject.PutByte ("1", (byte)pageNumber);
		Protocol.PET_BOOK_REWARD.Send (onPageReward, sfsObject);
	}

	private void onPageReward(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
	{
		if (isSuccess) 
		{
			int resultCash = sfsObject.GetInt("1");
			// Gain is new total minus old cash; e.g. 100 before and 150 returned gives 50.
			int cash = resultCash - SaveDataManager.Instance.SaveData.Cash;
			SaveDataManager.Instance.SaveData.Cash = resultCash;

			GlobalMessageBox.Show(cash + Constants.Localize.GetText(E_LocalizeKey.A352), NGUILocalization.instance.Get(E_LocalizeKey.A23));
			UIManagerBase<InventoryUIManager>.Instance.m_MoneyInfoWindow.UpdateData();
			
			// After a successful claim, the button switches to the same finished state as the
			// claimed branch of setPetInfoData.
			btnReward.SetButtonEnableCollider(false);
			btnReward.ButtonImage = "BtnEnd";
			btnReward.ButtonText = NGUILocalization.instance.Get (E_LocalizeKey.A1028);
		} 
		else 
		{
			// On failure, only the server's result message is shown and the button keeps its
			// state.
			GlobalMessageBox.Show(rCode.Message, string.Empty);
		}
	}
}
