/*
 * Shows the pet collection book. The constructor wires the labels and the draggable pages, and
 * each time the window is shown it asks the server for the player's collected pets and claimed
 * rewards. The reply rebuilds the collected list and the reward list, updates the collected-count
 * label, and loads book data into pages 1 and 2 while marking the pages Before, Now and Next.
 * GetCollectedPet and IsRewardAbleChapter answer from whatever the last reply stored.
 */
using System;
using static Constants;
using Sfs2X.Entities.Data;
using Sfs2X.Util;
using UnityEngine;
using System.Collections.Generic;

using SaveDataNamespace;

namespace Window
{
    public class PetLibraryWindow : WindowObject
    {
        private GameObject uiLibrary;
        private UILabel usedPetNumber;

        private List<PetLibraryPage> pageList = new List<PetLibraryPage>();  // 화살탭으로 넘길 수 있는 페이지 수, <배열> 3장, before(0), now(1), next(2)
        private List<DUserPetBook> collectedPetList = new List<DUserPetBook>(); //  서버로 부터 받은 유저의 펫북 리스트, 국적별 구분 없이 모두 받아옴, <가변> 펫ID로 나눈 펫ID칸의 수
        private List<byte> petRewardList;

        UITexture[] skillIcon = new UITexture[6];

		public PetLibraryWindow(GameObject uiLibrary)
		{
			this.uiLibrary = uiLibrary;

            Transform divide1 = uiLibrary.transform.FindChild("base");
            Transform divide2 = uiLibrary.transform.FindChild("page");   // 페이지 관련 , 

			Transform useRate	 = divide1.FindChild("UsedPet");
            {
                useRate.FindChild("mypet Label").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A1025);
                usedPetNumber	 = useRate.FindChild("number Label").GetComponent<UILabel>();
            }

            divide1.FindChild("Title Label").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A1026);

            // Loads one page per child of "page", looking up the names "Draggable page 01",
            // "Draggable page 02" and so on. Every child must follow this naming, and at least
            // three pages are needed because the reply handler indexes 0 to 2.
            for (int i = 1; divide2.childCount >= i; i++)
            {
                PetLibraryPage libraryPage = divide2.FindChild("Draggable page " + i.ToString("00")).GetComponent<PetLibraryPage>() as PetLibraryPage;
                pageList.Add(libraryPage);
            }
            
            // Screens narrower than 3:2 shrink the window to 90%: 1024x768 gives 1.33 and is
            // scaled, while 960x640 gives exactly 1.5 and is not.
            float whRate = ((float)Screen.width) / ((float)Screen.height); // 화면비율 확인 > UIRoot의 scalingStyle가 FixedSize 일 경우 Screen.width/height 가 실수로 계산됨 (960/640, 1920/1152, 2208/1242,  - 정수가 아님)
            if (whRate < 1.5f)
            {
                uiLibrary.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
            }
            
		}

        public List<PetLibraryPage> PageList
        {
            get { return pageList; }
        }

        /// <summary>
        /// 조사한 펫 객체를 반환한다.
        /// </summary>
        public DUserPetBook GetCollectedPet(int petid)
        {
            // Returns null when the pet id is not in the last received list, or before any reply
            // has arrived.
            DUserPetBook userPetBook = collectedPetList.Find(delegate(DUserPetBook book)
            {
                return book.pet_id == petid;
            });
            return userPetBook;
        }

		public override void Destroy()
		{

		}

        public override void UpdateData()
        { 
                
        }

        public override void ShowWindow(bool show)
		{
			base.ShowWindow(show);
			uiLibrary.SetActive(show);
            // Every show sends a new request, so the data refreshes each time the window opens.
            if(show)
                init();
		}

        private void init()
        {
            UpdateCollectedBookList();  // 펫북 수집 정보
        }

        public void UpdateCollectedBookList()
        {
            Protocol.PET_BOOK_LIST.Send(new Protocol.OnSFSEvent(onCollectedPetList));
        }
        // 페이지 슬라이더 중지
        public void AllPageColliderOff()
        {
            foreach (PetLibraryPage pLPage in pageList)
            {
                pLPage.PageCollider(false);
            }
        }
        /// <summary>
        /// 현재 챕터가 보상을 받을 수 있는가?
        /// </summary>
        public bool IsRewardAbleChapter(int chapterNumber)
        {
            // A chapter is claimable unless its number is in the reward list; before any reward
            // list arrives, every chapter counts as claimable.
            if (petRewardList != null)
            {
                return !petRewardList.Contains((byte)chapterNumber);
            }
            return true;
        }

        #region CallBack event

        private void onCollectedPetList(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
        {
            if (isSuccess)
            {
                // The collected list is replaced only when key "1" is present; otherwise the
                // earlier list is kept.
                if (sfsObject.ContainsKey("1")) // collectedPetList
                {
                    collectedPetList.Clear();
                    var petList = sfsObject.GetSFSArray("1");
                    for (int i = 0; i < petList.Count; i++)
                    {
                        DUserPetBook entry = new DUserPetBook();
                        SFSObjectUtil.setSFSObjectToObjectData(petList.GetSFSObject(i), entry);
                        collectedPetList.Add(entry);
                    }
                }
                if (sfsObject.ContainsKey("2")) // petRewardList
                {
                    ByteArray byteArray = sfsObject.GetByteArray("2");
                    byte[] bytesArray = byteArray.Bytes;
                    int BytesLength = bytesArray.Length;

                    // Rebuilt from the raw bytes, one entry per byte received.
                    petRewardList = new List<byte>(BytesLength);
                    petRewardList.AddRange(bytesArray);
                }

                // 사용 비율 체크
                this.usedPetNumber.text = collectedPetList.Count.ToString("00") + "/" + PetDataManager.Instance.GetAllPetNumber().ToString("00");

                // 펫북 데이터 초기화
                List<short> before = PetDataManager.Instance.GetPetBookData(1);
                List<short> next = PetDataManager.Instance.GetPetBookData(2);

                // 페이지 초기화
                pageList[1].SetPageData(1, before);
                pageList[2].SetPageData(2, next);
                pageList[0].Type = PetLibraryPage.E_PageType.Before;
                pageList[1].Type = PetLibraryPage.E_PageType.Now;
                pageList[2].Type = PetLibraryPage.E_PageType.Next;
            }
            else
            {
                GlobalMessageBox.Show(rCode.Message, string.Empty, null);
            }
        }
        #endregion
    }
}
