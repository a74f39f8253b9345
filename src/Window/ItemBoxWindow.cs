/*
 * Drives a popup that shows one inventory item and uses it through a server request. For random
 * boxes it also plays a staged opening animation. A click on the open button sends ITEM_USE_INVEN,
 * and the response handler applies whatever fields the server returns. For a random box, a
 * coroutine hosted on ItemAniEvent steps through the start, loop and reveal clips, using aniState
 * as its step counter. The loop clip keeps playing until the response sets isServerCalled, so the
 * reveal never runs before resultBoxDataList is filled. The reveal clip then calls back through
 * ItemAniEvent so onAniEvent can lay out the one or more rewards.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Sfs2X.Entities.Data;

/// <summary>
/// Sits on the box effect object and forwards its parameterless methods to whatever delegates are
/// assigned. Nothing in this code calls those methods, so Unity can only invoke them by name, as
/// animation events on the clips.
/// </summary>
public class ItemAniEvent : MonoBehaviour {
    public Action onAniEvent;
    public Action onEndAnimation;

    /// <summary>
    /// Raises onAniEvent, which ItemBoxWindow subscribes in its constructor to swap the box graphic
    /// for the rewards.
    /// </summary>
    void BoxItemChange() {
        if (onAniEvent != null) {
            onAniEvent();
        }
    }

    // aniClip animationEvent
    void EndAnimaition() {
        if (onEndAnimation != null) {
            onEndAnimation();
        }
    }

    void PlayEffect() {

    }
}

namespace Window {
    /// <summary>
    /// Wraps an existing UI hierarchy located by child names. Each call to SetItem or
    /// SetRandomBoxItem overwrites the same use-item fields, so the popup shows one item at a time.
    /// </summary>
    public class ItemBoxWindow : WindowObject {
        /// <summary>
        /// Number of preset package slots, named Item01 to Item06. It also sets the largest layout
        /// that getPosition handles.
        /// </summary>
        private const int MAX_PACKAGE_REWARD_SIZE = 6;

        private GameObject uiItemBox;

        private Animation boxAni;
        private Reward mReward;
        private List<DGiftItem> resultBoxDataList = new List<DGiftItem>(6);
        private List<Reward> rewardList = new List<Reward>(6);
        private List<Transform> rewardTransformList = new List<Transform>(6);

        private Constants.ItemEnum.E_ITEM_TYPE mType;

        private UIDisableImageButton openButton, exitButton;
        private UILabel labelItem;
        private UILabel labelButton;
        private UILabel labelPackageName;
        private Transform tf_PackageItems;
        private GameObject objPackage;
        private GameObject objLabelItem;
        /// <summary>
        /// Base local position of a package slot. getPosition only changes its x, so every slot
        /// keeps y = -58.
        /// </summary>
        private Vector3 initPosition = new Vector3(0f, -58f);

        private int useItemCode;
        private long useItemDBID;
        private int useItemCount = 1;
        private string useItemName;
        /// <summary>
        /// Database id taken from the last successful server response. Step 2 of AnimationProcess
        /// uses it to look up a costume grade.
        /// </summary>
        private long itemDBID = 0L;
        
        /// <summary>
        /// Ensures the extra half-second pause at the start of the loop clip happens only once per
        /// opening.
        /// </summary>
        private bool isFirstWait = false;
        private bool isServerCalled = false;
        /// <summary>
        /// Step counter for AnimationProcess. The value -1 means no step has started yet; each time
        /// the current clip finishes it is incremented, so the first step run is 0.
        /// </summary>
        private int aniState = -1;

        private ItemAniEvent mItemAniEvent;
        private DirectEvent boxEffect;
        public Action onResultOpenBox;


        /// <summary>
        /// Every FindChild lookup here assumes the named child exists; a missing name leaves a null
        /// reference, which fails on its first use.
        /// </summary>
        public ItemBoxWindow(GameObject uiItemBox) {
            this.uiItemBox = uiItemBox;

            Transform tf_Root = uiItemBox.transform;
            Transform tfBtnOpen = tf_Root.FindChild("Btn Open");
            Transform tfBtnClose = tf_Root.FindChild("Btn Exit");
            Transform tfBox = tf_Root.FindChild("EF_BoxOpen");

            UIEventListener.Get(tfBtnOpen.gameObject).onClick = onClickedOpenButton;
            UIEventListener.Get(tfBtnClose.gameObject).onClick = onClickedExitButton;

            this.openButton = tfBtnOpen.GetComponent<UIDisableImageButton>();
            this.exitButton = tfBtnClose.GetComponent<UIDisableImageButton>();
            this.exitButton.transform.FindChild("Label").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A536);
            this.mItemAniEvent = tfBox.GetComponent<ItemAniEvent>();

            this.boxEffect = tfBox.GetComponent<DirectEvent>();
            this.boxAni = tfBox.GetComponent<Animation>();
            this.mReward = new Reward(tfBox.FindChild("Item"), Reward.E_Mode.RewardItem);

            this.labelItem = tf_Root.FindChild("Item Label").GetComponent<UILabel>();
            this.objLabelItem = this.labelItem.gameObject;
            this.labelButton = tfBtnOpen.FindChild("Label").GetComponent<UILabel>();

            this.tf_PackageItems = tf_Root.FindChild("Package Items");
            this.objPackage = tf_PackageItems.gameObject;
            this.labelPackageName = tf_PackageItems.FindChild("Label Name").GetComponent<UILabel>();
            tf_PackageItems.FindChild("Label Description").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A706);

            this.rewardTransformList.Clear();
            this.rewardList.Clear();
            // Builds the six package slots in index order, so rewardList[i] and
            // rewardTransformList[i] always refer to the same child. For i = 0 the child looked up
            // is "Item01".
            for (int i = 0; i < MAX_PACKAGE_REWARD_SIZE; i++) {
                Transform tf_PackageItem = tf_PackageItems.FindChild("Item" + (i + 1).ToString("00"));
                this.rewardTransformList.Add(tf_PackageItem);
                this.rewardList.Add(new Reward(tf_PackageItem, Reward.E_Mode.RewardItem));
            }

            // Every clip plays once, so isPlaying turns false when it ends and AnimationProcess
            // advances. The loop clip is the exception and must be stopped explicitly.
            boxAni.wrapMode = WrapMode.Once;
            boxAni["EF_BoxOpen_Loop"].wrapMode = WrapMode.Loop;

            // Subscribes to the reveal callback; Destroy removes the same handler.
            this.mItemAniEvent.onAniEvent += onAniEvent;
        }
        
        /// <summary>
        /// Resets the popup to its pre-open look: the single reward slot is shown with the item to
        /// be used, the package panel is hidden, results from any earlier opening are cleared, and
        /// the open button is re-enabled.
        /// </summary>
        private void init() {
            this.openButton.isEnabled = true;

            this.isFirstWait = false;
            this.isServerCalled = false;
            this.mReward.IsVisible = true;
            this.objPackage.SetActive(false);
            this.objLabelItem.SetActive(true);

            this.mReward.SetItem(useItemCode, useItemCount, Constants.QuestEnum.E_GiftType.Item);
            this.labelItem.text = useItemName;

            this.resultBoxDataList.Clear();
        }

        /// <summary>
        /// Showing always restarts the idle clip and calls init. Hiding only deactivates the root,
        /// so state such as aniState survives until the next show or click.
        /// </summary>
        public override void ShowWindow(bool show) {
            uiItemBox.SetActive(show);
            if (show) {
                boxAni.Play("EF_BoxStay");
                init();
            }
            base.ShowWindow(show);
        }

        public override void Destroy() {
            this.mItemAniEvent.onAniEvent -= onAniEvent;
            InventoryManager.Instance.OnFinishedIncreaseInventory = null;
        }

        /// <summary>
        /// Copies the inventory entry into the use-item fields before showing the window. The type
        /// chooses the button label and later decides how the open button behaves.
        /// </summary>
        public void SetItem(InventoryItemInfo info, string name, Constants.ItemEnum.E_ITEM_TYPE type) {
            useItemCode = info.ItemCode;
            useItemCount = info.ItemCount;
            useItemDBID = info.ItemDBID;
            useItemName = name;

            this.mReward.SetItem(useItemCode, useItemCount, Constants.QuestEnum.E_GiftType.Item);
            this.objLabelItem.SetActive(true);
            this.labelItem.text = name;
            this.mType = type;
            this.labelButton.text = (mType == Constants.ItemEnum.E_ITEM_TYPE.RandomBox) ?
                NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A272) :
                NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A274);

            ShowWindow(true);
        }

        /// <summary>
        /// Opens the popup for a random box known only by its code, taking count and database id
        /// from the common inventory. If FindItem finds nothing, no field changes and the window
        /// stays as it was.
        /// </summary>
        public void SetRandomBoxItem(int code, string name) {
            useItemCode = code;
            UserItemData userItemData;
            InventoryManager.Instance.FindItem(code, out userItemData, Constants.InvenEnum.E_InvenItemMode.Common);
            if (userItemData != null) {
                // Registers ShowWindow with the inventory manager. The exit button and Destroy
                // clear this registration again.
                InventoryManager.Instance.OnFinishedIncreaseInventory = ShowWindow;
                useItemCount = userItemData.ItemCount;
                useItemDBID = userItemData.ItemDBID;
                useItemName = name;

                this.mReward.SetItem(useItemCode, useItemCount, Constants.QuestEnum.E_GiftType.Item);
                this.objLabelItem.SetActive(true);
                this.labelItem.text = name;
                this.mType = Constants.ItemEnum.E_ITEM_TYPE.RandomBox;
                this.labelButton.text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A272);

                ShowWindow(true);
            }
        }

        public override void UpdateData() {
			
		}

        /// <summary>
        /// Calls init first, so earlier results and flags are reset before a new request goes out.
        /// Each case either returns early or breaks to the shared request at the end.
        /// </summary>
        void onClickedOpenButton(GameObject go) {
            init();
            switch (mType) {
                case Constants.ItemEnum.E_ITEM_TYPE.Useable:
                    // A usable item hides the window before its checks. A failed check therefore
                    // shows only the message box and sends nothing.
                    this.ShowWindow(false);
                    if (this.useItemCode == 311600002 || this.useItemCode == 311600001) { // 5시간 또는 1시간 소환권 사용시 AP 가 꽉 차있는지 체크
                        if (ActionPointManager.Instance.IsFullAP) {
                            GlobalMessageBox.Show(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A275), string.Empty);
                            return;
                        }
                    }

                    if (this.useItemCode == 311600006) {  // 스킬 초기화 비급서
                        if(SaveDataManager.Instance.m_PlayerData.m_UserSkillData.LearnSkillList.Count == 0) {
                            GlobalMessageBox.Show(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A444), string.Empty);
                            return;
                        }
                    }
                    break;


                case Constants.ItemEnum.E_ITEM_TYPE.RandomBox:
                    // Both buttons stay disabled while the box animates. Step 3 re-enables them,
                    // and a failed response re-enables only exit.
                    this.openButton.isEnabled = false;
                    this.exitButton.isEnabled = false;
                    if (this.boxAni.isPlaying) {
                        this.boxAni.Stop();
                    }
                    this.aniState = -1;
                    // Stops any earlier run, so only one AnimationProcess drives the clips. The
                    // coroutine runs on the ItemAniEvent component.
                    this.mItemAniEvent.StopAllCoroutines();
                    // The request below is sent right after this, so the animation and the server
                    // call run at the same time.
                    this.mItemAniEvent.StartCoroutine(AnimationProcess());
                    break;


                case Constants.ItemEnum.E_ITEM_TYPE.VIP:
                    // An active VIP first needs confirmation. The request is sent only from the OK
                    // callback, and the early return skips the shared send below.
                    if (SaveDataManager.Instance.SaveData.IsVIP) { // VIP 사용중
                        GlobalMessageBox.Show(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A276), Constants.Localize.OK, Constants.Localize.NO, (goOk) => {
                            SFSObject data = SFSObject.NewInstance();
                            data.PutLong("1", this.useItemDBID);
                            data.PutInt("2", this.useItemCode);
                            Protocol.ITEM_USE_INVEN.Send(onResponseItemUseInven, data);

                        }, null);
                        this.ShowWindow(false);
                        return;
                    }
                    break;
            }

            // Request shared by every path that breaks out of the switch: key "1" carries the
            // item's database id and key "2" its code.
            SFSObject sendData = SFSObject.NewInstance();
            sendData.PutLong("1", this.useItemDBID);
            sendData.PutInt("2", this.useItemCode);
            Protocol.ITEM_USE_INVEN.Send(onResponseItemUseInven, sendData);
        }

        void onClickedExitButton(GameObject go) {
            // Clears the inventory callback so a later inventory increase does not reopen this
            // window after the user closed it.
            InventoryManager.Instance.OnFinishedIncreaseInventory = null;
            this.ShowWindow(false);
            SoundManager.Instance.PlayEffect("Effect/UI/button(server)");
            this.boxEffect.SetActiveFalse();
        }

        /// <summary>
        /// next is the number of rewards returned. With exactly one reward, the single slot is
        /// reused and the label shows the name that SetItem returns. Any other count, including
        /// zero, switches to the package panel.
        /// </summary>
        void onAniEvent() {
            int next = resultBoxDataList.Count;
            if (next == 1) {
                string itemName;
                mReward.SetItem(resultBoxDataList[0].gift, (int)resultBoxDataList[0].item_count, Constants.ToEnum<Constants.QuestEnum.E_GiftType>(resultBoxDataList[0].gift_type), out itemName);
                this.labelItem.text = itemName;
            }
            else {
                this.mReward.IsVisible = false;

                // The package title takes the label text before the label object is hidden.
                this.labelPackageName.text = labelItem.text;
                this.objLabelItem.SetActive(false);
                this.objPackage.SetActive(true);

                // Fills slots 0 to next-1 and hides the rest. For example, with 4 results, slots 0
                // to 3 are placed at x = -125, -42, 42 and 125, and slots 4 and 5 are hidden.
                for (int i = 0; i < this.rewardList.Count; i++) {
                    if (i < next) {
                        this.rewardList[i].SetItem(resultBoxDataList[i].gift, (int)resultBoxDataList[i].item_count, (Constants.QuestEnum.E_GiftType)(int)resultBoxDataList[i].gift_type);
                        this.rewardTransformList[i].localPosition = getPosition(i, next);
                    }
                    else {
                        this.rewardList[i].IsVisible = false;
                    }
                }
            }
        }

        /// <summary>
        /// Returns a slot position that centres totalCount slots around x = 0. For totalCount = 3
        /// and index = 2 the result is (80, -58). A count or index outside the table keeps x = 0.
        /// </summary>
        private Vector3 getPosition(int index, int totalCount) {
            Vector3 pos = initPosition;
            if (totalCount == 1) {
                switch (index) {
                    case 0:
                        pos.x = 0f;
                        break;
                }
            }
            else if (totalCount == 2) {
                switch (index) {
                    case 0:
                        pos.x = -42f;
                        break;
                    case 1:
                        pos.x = 42f;
                        break;
                }
            }
            else if (totalCount == 3) {
                switch (index) {
                    case 0:
                        pos.x = -80f;
                        break;
                    case 1:
                        pos.x = 0f;
                        break;
                    case 2:
                        pos.x = 80f;
                        break;

                }
            }
            else if (totalCount == 4) {
                switch (index) {
                    case 0:
                        pos.x = -125f;
                        break;
                    case 1:
                        pos.x = -42f;
                        break;
                    case 2:
                        pos.x = 42f;
                        break;
                    case 3:
                        pos.x = 125f;
                        break;
                }
            }
            else if (totalCount == 5) {
                switch (index) {
                    case 0:
                        pos.x = -160f;
                        break;
                    case 1:
                        pos.x = -80f;
                        break;
                    case 2:
                        pos.x = 0f;
                        break;
                    case 3:
                        pos.x = 80f;
                        break;
                    case 4:
                        pos.x = 160f;
                        break;
                }
            }
            else if (totalCount == 6) {
                switch (index) {
                    case 0:
                        pos.x = -190f;
                        break;
                    case 1:
                        pos.x = -114f;
                        break;
                    case 2:
                        pos.x = -38f;
                        break;
                    case 3:
                        pos.x = 38f;
                        break;
                    case 4:
                        pos.x = 114f;
                        break;
                    case 5:
                        pos.x = 190f;
                        break;
                }
            }
            return pos;
        }

        /// <summary>
        /// Runs once per frame. Whenever no clip is playing it advances aniState and starts the
        /// next step; while a clip plays it only checks whether the loop can end.
        /// </summary>
        IEnumerator<YieldInstruction> AnimationProcess() {
            this.isFirstWait = false;
            this.isServerCalled = false;
            while (true) {
                if (boxAni.isPlaying) {
                    // Ends the looping clip once the server has answered. On the next frame
                    // isPlaying is false, so step 2 starts.
                    if (aniState == 1 && this.isServerCalled) { // 서버 응답 완료시 애니멜이션 종료
                        this.boxAni.Stop();
                    }
                }
                else {
                    aniState++;
                    switch (aniState) {
                        case 0:
                            this.boxAni.Play("EF_BoxOpen_Start");
                            SoundManager.Instance.PlayEffect("Effect/Etc/package_open_start");
                            break;
                        case 1:
                            this.boxAni.Play("EF_BoxOpen_Loop");

                            // The first time through, it waits half a second after starting the
                            // loop before polling resumes.
                            if (!isFirstWait) {
                                isFirstWait = true;
                                yield return new WaitForSeconds(0.5f);
                            }
                            break;

                        case 2:
                            // Step 2 is only reached after the response, so the result list is
                            // already filled. One result picks a clip by grade; any other count
                            // plays the package clip.
                            if (this.resultBoxDataList.Count == 1) { 
                                Constants.QuestEnum.E_GiftType giftType = Constants.ToEnum<Constants.QuestEnum.E_GiftType>(resultBoxDataList[0].gift_type);
                                switch (giftType) {
                                    case Constants.QuestEnum.E_GiftType.Item:
                                    case Constants.QuestEnum.E_GiftType.JobItem:
                                        bool isGrade = false;
                                        // For a JobItem, getItemCode picks the code that matches
                                        // the player's class before the item data is looked up.
                                        ItemData.Item item = ItemDataManager.Instance.GetItem(this.getItemCode(resultBoxDataList[0].gift, giftType));
                                        if (item != null) {
                                            CostumeOption.E_CostumeGrade costumeGrade = CostumeOption.E_CostumeGrade.NONE;
                                            ItemData.EquipItem tempEitem = item as ItemData.EquipItem;
                                            if(tempEitem != null && tempEitem.IsCostume) {
                                               SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.GetCostumeGrade(this.itemDBID,out costumeGrade);
                                            }

                                            // The item counts as high grade if its own grade is
                                            // Unique or Legend, or if its costume grade is Grade4
                                            // or Grade5.
                                            isGrade = item.E_Grade == Constants.ItemEnum.E_ITEM_GRADE.Unique ||
                                                              item.E_Grade == Constants.ItemEnum.E_ITEM_GRADE.Legend ||
                                                              costumeGrade == CostumeOption.E_CostumeGrade.Grade4||
                                                              costumeGrade == CostumeOption.E_CostumeGrade.Grade5;
                                        }
                                        if (isGrade) {
                                            // Unique plays the Grade4 clip and sound. Every other
                                            // high-grade case, including a costume match on an
                                            // item that is not Unique, plays Grade5.
                                            this.boxAni.Play(item.E_Grade == Constants.ItemEnum.E_ITEM_GRADE.Unique ? "EF_BoxOpen_Grade4" : "EF_BoxOpen_Grade5");
                                            SoundManager.Instance.PlayEffect("Effect/Etc/" + (item.E_Grade == Constants.ItemEnum.E_ITEM_GRADE.Unique ? "package_open_finish_02" : "package_open_finish_03"));
                                        }
                                        else {
                                            this.boxAni.Play("EF_BoxOpen");
                                            SoundManager.Instance.PlayEffect("Effect/Etc/package_open_finish_01");
                                        }
                                        break;
                                    default:
                                        this.boxAni.Play("EF_BoxOpen");
                                        SoundManager.Instance.PlayEffect("Effect/Etc/package_open_finish_01");
                                        break;
                                }
                            }
                            else {
                                this.boxAni.Play("EF_BoxOpen_Package");
                                SoundManager.Instance.PlayEffect("Effect/Etc/package_open_finish_01");
                            }
                            break;
                        case 3:
                            // Step 3 runs once the reveal clip has ended. It resets the counter
                            // and stops this coroutine, which is not resumed after its next yield.
                            this.aniState = -1;
                            this.mItemAniEvent.StopAllCoroutines();
                            if (UIManagerBase<InventoryUIManager>.IsVisible) {
                                UIManagerBase<InventoryUIManager>.Instance.m_InventoryContentWindw.UpdateData();
                            }

                            this.labelButton.text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A273);
                            // Counts the boxes that remain after the server removed the used one.
                            // The open button is enabled only if at least one remains.
                            int count = InventoryManager.Instance.GetItemSize(useItemCode, Constants.InvenEnum.E_InvenItemMode.Common);
                            this.useItemCount = count;
                            this.openButton.isEnabled = count > 0;
                            this.exitButton.isEnabled = true;
                            break;
                    }
                }
                // Yields for one frame between polls.
                yield return null;
            }
        }

        /// <summary>
        /// For Item the code string is parsed directly. For JobItem it is split on ',' and ':' into
        /// one code per class. Any other gift type, or a class outside the list, returns 0.
        /// </summary>
        private int getItemCode(string itemCode, Constants.QuestEnum.E_GiftType giftType) {
            if (giftType == Constants.QuestEnum.E_GiftType.Item) {
                return int.Parse(itemCode);
            }
            else if (giftType == Constants.QuestEnum.E_GiftType.JobItem) {
                char[] splitChar = new char[2] { ',', ':' };
                string[] data = itemCode.Split(splitChar, StringSplitOptions.RemoveEmptyEntries);
                int myClass = (int)ChainComboManager.Instance.e_Class;
                // Class values above 3 shift down by one before indexing. For example, class 5
                // reads data[3] and class 2 reads data[1] of the split list.
                if (myClass > 3) {
                    myClass--;
                }
                if (myClass > 0 && myClass <= data.Length) {
                    return int.Parse(data[myClass - 1]);
                }
            }

            return 0;
        }

        /// <summary>
        /// On success it applies each optional response key. Keys 2, 5, 6 and 7 each show a message
        /// and hide the window. Key 4 fills the box results.
        /// </summary>
        private void onResponseItemUseInven(bool isSuccess, SFSObject sfsObject, ResultCode rCode) {
            if (isSuccess) {
                CharUpdateData charUpdateData = new CharUpdateData(sfsObject.GetSFSObject("1"));
                // Stored for the costume-grade lookup in AnimationProcess step 2.
                this.itemDBID = charUpdateData.ItemDBID;

                if (sfsObject.ContainsKey("2")) {
                    int ap = sfsObject.GetInt("2");
                    Constants.DSLog.AddDebug("actionPoint", ap);
                    ActionPointManager.Instance.ActionPoint = ap;

                    GlobalMessageBox.Show(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A258), string.Empty);

                    if (UIManagerBase<InventoryUIManager>.IsVisible) {
                        UIManagerBase<InventoryUIManager>.Instance.m_InventoryContentWindw.UpdateData();
                    }

                    this.ShowWindow(false);
                }
                if (sfsObject.ContainsKey("3")) {
                    long time = sfsObject.GetLong("3");
                    Constants.DSLog.AddDebug("actionTime", time);
                    ActionPointManager.Instance.ActionPointTime = time;
                }
                // Clears the previous results even when key "4" is missing, so a response without
                // rewards leaves the list empty.
                this.resultBoxDataList.Clear();
                if (sfsObject.ContainsKey("4")) {
                    ISFSArray sfsArray = sfsObject.GetSFSArray("4");
                    for (int i = 0; i < sfsArray.Count; i++) {
                        DGiftItem giftInfo = new DGiftItem();
                        SFSObjectUtil.setSFSObjectToObjectData(sfsArray.GetSFSObject(i), giftInfo);
                        Constants.DSLog.AddDebug(giftInfo);
                        this.resultBoxDataList.Add(giftInfo);
                    }
                }

                if (sfsObject.ContainsKey("5")) {
                    long key = sfsObject.GetLong("5");
                    Constants.DSLog.AddDebug("vip_dt", key);
                    SaveDataManager.Instance.SaveData.VIP_dt = key;
                    GlobalMessageBox.Show(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A259), string.Empty);

                    if (UIManagerBase<InventoryUIManager>.IsVisible) {
                        UIManagerBase<InventoryUIManager>.Instance.m_InventoryContentWindw.UpdateData();
                    }
                    this.ShowWindow(false);
                }
                if (sfsObject.ContainsKey("6")) {    // 인벤토리 보너스 
                    // Key "6" is read as a byte and becomes the inventory count.
                    byte count = sfsObject.GetByte("6");
                    Constants.DSLog.AddDebug("totalInvenCount", count);
                    SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.InventoryCount = count;

                    GlobalMessageBox.Show(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A256), string.Empty);
                    this.ShowWindow(false);
                }

                if (sfsObject.ContainsKey("7")) {  // 창고
                    byte count = sfsObject.GetByte("7");
                    Constants.DSLog.AddDebug("totalStorageCount", count);
                    SaveDataManager.Instance.SaveData.StorageCount = count;

                    GlobalMessageBox.Show(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A257), string.Empty);
                    this.ShowWindow(false);
                }

                if (sfsObject.ContainsKey("8")) {
                    byte count = sfsObject.GetByte("8");
                    SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.LeagueInviteCount = count;
                }
                if (sfsObject.ContainsKey("9")) {
                    byte count = sfsObject.GetByte("9");
                    SaveDataManager.Instance.SaveData.BlankSlot = count;
                    if (UIManagerBase<InventoryUIManager>.IsVisible) {
                        UIManagerBase<InventoryUIManager>.Instance.m_InventoryContentWindw.UpdateData();    
                    }
                }
                // The same item code that the open-button check guarded now clears the equipped
                // and learned skills and resets the skill manager.
                if(this.useItemCode == 311600006) {
                    SaveDataManager.Instance.m_PlayerData.m_UserSkillData.ResetEquipSkillDic();
                    SaveDataManager.Instance.m_PlayerData.m_UserSkillData.LearnSkillList.Clear();
                    SkillManager.Instance.Reset();
                    if (UIManagerBase<InventoryUIManager>.IsVisible) {
                        UIManagerBase<InventoryUIManager>.Instance.m_InventoryContentWindw.UpdateData();
                    }
                    GlobalMessageBox.Show(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A503), string.Empty);
                }
                if(this.useItemCode == 311600007) {
                    GlobalMessageBox.Show(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A166), string.Empty);
                }

            }
            else {
                GlobalMessageBox.Show(rCode.Message, string.Empty);
            }

            // Runs after all keys have been applied. isServerCalled is set last, so the loop clip
            // stops only after the results and inventory reload are in place.
            if (isSuccess) {
                InventoryManager.Instance.Reload();
                
                if (this.onResultOpenBox != null) {
                    this.onResultOpenBox();
                }
                isServerCalled = true;
            }
            else {
                // On failure it abandons the animation, re-enables only the exit button and hides
                // the window. The open button is re-enabled by init on the next show.
                this.aniState = -1;
                this.mItemAniEvent.StopAllCoroutines();
                this.exitButton.isEnabled = true;
                this.ShowWindow(false);
            }
        }
    }
}
