/*
 * Lets the player place one equipment item in a disassembly slot, send it to the server and play
 * the result. RegisterItem fills the slot, asking for confirmation first on top grades, and
 * enables the button. onClickedDisassemble sends the item's DBID and starts the gage clip.
 * onResponseDisassembleItem applies item updates and hands the soul counts to the PlayAnimation
 * coroutine, which runs on the shop UI manager because this class is not a component itself. Init
 * is the shared reset used on show, on unregister, on failure and after the result is shown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Window
{
    public class UsableShopDisassembleWindow : WindowObject
    {
        /// <summary>
        /// Raised once for each successful disassembly, with the Disassemble category and a null
        /// detail string; it is skipped when null.
        /// </summary>
        public static System.Action<Constants.QuestEnum.E_CompletionCategory, string> onQuestUpdate;
        GameObject uiDisassemble;
        ButtonAdvancedHelper btnDisassemble = null;
        Animation gageAni = null;
        /// <summary>
        /// The slot that shows the registered item; its IsEnable flag is what marks an item as
        /// registered.
        /// </summary>
        InventoryItemInfo ItemDisassemble = null;
        /// <summary>
        /// Collider on the window root; it is enabled from the moment a request is sent until Init
        /// runs, which covers the whole gage animation.
        /// </summary>
        Collider col = null;

        public UsableShopDisassembleWindow(GameObject uiDisassemble)
        {
            this.uiDisassemble = uiDisassemble;
            Transform tr_disassemble = uiDisassemble.transform;

            btnDisassemble = new ButtonAdvancedHelper(tr_disassemble.FindChild("Btn Disassemble").gameObject, "BtnGreen", "BtnGray");
            btnDisassemble.ButtonText = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A802);
            // The button only becomes usable through RegisterItem; ShowWindow and Init keep it
            // disabled otherwise.
            btnDisassemble.onClick = onClickedDisassemble;

            gageAni = tr_disassemble.FindChild("Gage").gameObject.GetComponent<Animation>();

            tr_disassemble = tr_disassemble.FindChild("Item Disassemble");
            ItemDisassemble = tr_disassemble.gameObject.AddComponent<InventoryItemInfo>();

            col = uiDisassemble.GetComponent<Collider>();

            // Clicking the filled slot asks for confirmation before clearing it.
            UIEventListener.Get(ItemDisassemble.gameObject).onClick = onClickedUnRegister;
        }

        public override void ShowWindow(bool show)
        {
            uiDisassemble.SetActive(show);
            if(show)
            {
                btnDisassemble.SetButtonEnable(false);
                Init();

                // Refreshes the content window after Init, so its view matches an empty slot.
                UIManagerBase<UsableShopUIManager>.Instance.m_UsableShopContentWindow.UpdateData();
            }
            base.ShowWindow(show);
        }

        public override void UpdateData() { }

        public override void Destroy() { }

        public void RegisterItem(InventoryItemInfo info)
        {
            var tableItem = ItemDataManager.Instance.GetItem(info.ItemCode);
            Constants.ItemEnum.E_ITEM_TYPE itemType = tableItem.E_Type;
            // This parses as (grade == Common) == false, so Common items are ignored entirely and
            // nothing is registered or shown.
            if (tableItem.E_Grade == Constants.ItemEnum.E_ITEM_GRADE.Common == false)
            {
                // 분해 가능한 아이템인지 확인
                if (ItemDataManager.IsWeapon(itemType) || ItemDataManager.IsArmor(itemType) || ItemDataManager.IsAccessory(itemType))
                {
                    // Legend and Unique items reach the slot only after the player confirms the
                    // message box; the slot and button are set inside the Yes callback, so
                    // declining keeps the earlier state.
                    if (tableItem.E_Grade == Constants.ItemEnum.E_ITEM_GRADE.Legend || tableItem.E_Grade == Constants.ItemEnum.E_ITEM_GRADE.Unique)
                    {
                        GlobalMessageBox.ButtonColorYes = GlobalMessageBox.E_ButtonColor.BtnGreen;
                        GlobalMessageBox.ButtonColorNo = GlobalMessageBox.E_ButtonColor.BtnRed;
                        GlobalMessageBox.Show(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A814), NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A225), NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A174), (GameObject goYes) =>
                        {
                            // The count is always 1, stored with the item's DBID, which
                            // IsRegisterItem and the server request read later.
                            ItemDisassemble.SetItem(info.ItemCode, 1, info.ItemDBID);
                            btnDisassemble.SetButtonEnable(true);
                            UIManagerBase<UsableShopUIManager>.Instance.m_UsableShopContentWindow.UpdateData();
                        });
                    }
                    else
                    {
                        ItemDisassemble.SetItem(info.ItemCode, 1, info.ItemDBID);
                        btnDisassemble.SetButtonEnable(true);

                        UIManagerBase<UsableShopUIManager>.Instance.m_UsableShopContentWindow.UpdateData();
                    }
                }
            }
        }

        public bool IsRegisterItem(InventoryItemInfo info)
        {
            // Matches by DBID rather than item code, so two copies of the same item are told
            // apart; a disabled slot never matches, even if an old DBID remains in it.
            if (ItemDisassemble.IsEnable && info.ItemDBID == ItemDisassemble.ItemDBID)
            {
                return true;	
            }

            return false;
        }

        void Init()
        {
            ItemDisassemble.IsEnable = false;
            col.enabled = false;
            btnDisassemble.SetButtonEnable(false);
        }

        void onClickedDisassemble(GameObject go)
        {
            // When IsDisassemble returns false, no request is sent and the inventory-full popup is
            // shown instead.
            if (InventoryManager.Instance.IsDisassemble())
            {
                gageAni.Play("EF_Gage_Start");
                // The start clip plays once, then the loop clip is queued and repeats until
                // PlayAnimation or a failure replaces or stops it.
                gageAni.PlayQueued("EF_Gage_Loop");

                // 서버 요청
                var sfsObject = Sfs2X.Entities.Data.SFSObject.NewInstance();
                // The request carries only the registered item's DBID, under key "1".
                sfsObject.PutLong("1", ItemDisassemble.ItemDBID);
                Protocol.ITEM_DISMANTLE.Send(onResponseDisassembleItem, sfsObject);

                col.enabled = true;
                btnDisassemble.SetButtonEnable(false);
            }
            else
            {
                InventoryManager.Instance.ShowInvenFullPopup(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A850));
            }
        }

        void onClickedUnRegister(GameObject go)
        {
            // 확인메시지 출력
            GlobalMessageBox.Show(
                NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A805),
                NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A225),
                NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A174),
                (GameObject yes) =>
                {
                    Init();
                    UIManagerBase<UsableShopUIManager>.Instance.m_UsableShopContentWindow.UpdateData();
                }
            );			
        }

        void onResponseDisassembleItem(bool isSuccess, Sfs2X.Entities.Data.SFSObject sfsObject, ResultCode rCode)
        {
            if (isSuccess)
            {
                var type = UsableShopMakingWindow.E_RecipeSucessType.NOT_BAD;
                var soulCountDic = new Dictionary<UsableShopDisassembleResultWindow.E_SoulGrade, int>();

                // The server's byte under key "1" replaces the NOT_BAD default, and its number
                // later picks the clip name in PlayAnimation.
                type = Constants.ToEnum<UsableShopMakingWindow.E_RecipeSucessType>(sfsObject.GetByte("1"));
                Constants.DSLog.AddDebug("type", (byte)type);

                var low = sfsObject.GetByte("2");
                Constants.DSLog.AddDebug("low", low);

                var mid = sfsObject.GetByte("3");
                Constants.DSLog.AddDebug("mid", mid);

                var high = sfsObject.GetByte("4");
                Constants.DSLog.AddDebug("high", high);

                // Key "5" is optional; each entry is mapped onto a DItemUpdate and applied so
                // local item data follows the server.
                if (sfsObject.ContainsKey("5"))
                {
                    var itemList = sfsObject.GetSFSArray("5");
                    for (int i = 0; i < itemList.Count; ++i)
                    {
                        var item = new DItemUpdate();
                        SFSObjectUtil.setSFSObjectToObjectData(itemList.GetSFSObject(i), item);
                        item.UpdateHelper();
                    }
                }

                // Grades with a count of zero are left out, so the result window gets only grades
                // actually gained: for low 3, mid 0 and high 1 it receives {Low: 3, High: 1}.
                if (low != 0){
                    soulCountDic.Add(UsableShopDisassembleResultWindow.E_SoulGrade.Low, (int)low);
                }
                if (mid != 0){
                    soulCountDic.Add(UsableShopDisassembleResultWindow.E_SoulGrade.Mid, (int)mid);
                }
                if (high != 0){
                    soulCountDic.Add(UsableShopDisassembleResultWindow.E_SoulGrade.High, (int)high);
                }

                UIManagerBase<UsableShopUIManager>.Instance.StartCoroutine(PlayAnimation(type, soulCountDic));

                if (onQuestUpdate != null)
                    onQuestUpdate(Constants.QuestEnum.E_CompletionCategory.Disassemble, null);
            }
            else
            {
                // On failure the gage stops and Init clears the slot, so the player has to
                // register the item again.
                GlobalMessageBox.Show(rCode.Message, string.Empty, null);
                gageAni.Stop();
                Init();
            }
        }

        IEnumerator PlayAnimation(UsableShopMakingWindow.E_RecipeSucessType type, Dictionary<UsableShopDisassembleResultWindow.E_SoulGrade, int> soulCountDic)
        {
            // Waits for the start clip to end; Play then replaces the queued loop clip, which is
            // in the same layer.
            while (gageAni.IsPlaying("EF_Gage_Start"))
                yield return null;

            // The clip name is built from the enum's number, so GOOD (2) plays "EF_Gage_02"; a
            // clip has to exist for each value from 1 to 4.
            gageAni.Play("EF_Gage_0" + (int)type);
            while (gageAni.isPlaying)
                yield return null;

            UIManagerBase<UsableShopUIManager>.Instance.m_DisassembleResultWindow.ShowWindow(soulCountDic);

            // Assigning NONE first makes the Disassemble assignment a change of value, even when
            // that tab was already active.
            UIManagerBase<UsableShopUIManager>.Instance.m_UsableShopContentWindow.Mode = UsableShopContentWindow.TabMode.NONE;
            UIManagerBase<UsableShopUIManager>.Instance.m_UsableShopContentWindow.Mode = UsableShopContentWindow.TabMode.Disassemble;

            // Init runs last, after the result window is open, which leaves the slot empty and the
            // collider off.
            Init();
        }

    }
}
