/*
 * Runs the pet upgrade screen. A main and a sub pet are linked into two slots, and a success rate
 * is shown from the main pet's upgrade points and the grade gap. A confirmed, gold-priced request
 * is then sent. PlayEffect plays animation clips named after AniState values and starts a new run
 * of itself whenever the state moves on. LoopAni and the server response decide when the loop ends
 * in success or failure. The fields CurrentMainPetDBID, CurrentSubPetDBID, getUpgradePoint and
 * aniState carry state between the link calls, the click handler, the response and the coroutines.
 * All coroutines run on the PetShopUIManager instance.
 */
using UnityEngine;
using System.Collections;
using static Constants;
using Sfs2X.Entities.Data;
using System.Text;
using static Protocol;

namespace Window
{
    public class PetUpgradeWindow : WindowObject
    {
        public enum LinkPet
        {
            /// <summary>
            /// Values 1 and 2 equal the last argument onClickIngredient passes to the pet info
            /// window for the main and sub slot.
            /// </summary>
            MainPet = 0x00000001,
            SubPet = 0x00000002
        }

        private GameObject uiUpgrade;
        private Collider uiCollider;
        private Animation ani;

        /// <summary>
        /// Selects the clip PlayEffect plays. It is changed by onClickUpgrade, PlayEffect, LoopAni
        /// and the failure response.
        /// </summary>
        private AniState aniState;

        private InventoryItemInfo itemMain;
        private InventoryItemInfo itemSub;
        private InventoryItemInfo itemResult;

        private UILabel successRate;
        private UILabel assistRate;
        private UILabel upgradePoint;

        private ButtonAdvancedHelper btnInchant;

        /// <summary>
        /// 0 means no pet in the slot. IsLink(LinkPet) and the rate check in PetLink test these
        /// against 0.
        /// </summary>
        private long CurrentMainPetDBID;
        private long CurrentSubPetDBID;
        /// <summary>
        /// Main pet's upgrade points as of its link or the last result. Used as the bonus in the
        /// success rate and as the baseline for points gained on failure.
        /// </summary>
        private int getUpgradePoint;

        public PetUpgradeWindow(GameObject uiUpgrade)
        {
            this.uiUpgrade = uiUpgrade;

            Transform tf_base = uiUpgrade.transform.FindChild("base");

            ani = tf_base.transform.FindChild("ani").GetComponent<Animation>();

            uiCollider = uiUpgrade.GetComponent<Collider>();

            Transform tf_parent = tf_base.FindChild("title label");

            tf_parent.FindChild("Title Label (SuccessRate)").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Localize.E_LocalizeKey.A1042);
            tf_parent.FindChild("Title Label (UpgradePoint)").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Localize.E_LocalizeKey.A1040);

            tf_parent = tf_base.FindChild("description label");
            successRate = tf_parent.FindChild("Label (SuccessRate)").GetComponent<UILabel>();
            assistRate = tf_parent.FindChild("Label (AssistRate)").GetComponent<UILabel>();
            upgradePoint = tf_parent.FindChild("Label (UpgradePoint)").GetComponent<UILabel>();

            btnInchant = new ButtonAdvancedHelper(tf_base.FindChild("Btn Upgrade").gameObject, "BtnGreen", "BtnGray");
            btnInchant.ButtonText = NGUILocalization.instance.Get(Localize.E_LocalizeKey.A638);
            btnInchant.onClick = onClickUpgrade;

            GameObject go = null;

            tf_parent = tf_base.FindChild("ani");

            go = tf_parent.FindChild("item1").FindChild("Item Ingredient 01").gameObject;
            // Each construction adds a new InventoryItemInfo to these objects rather than looking
            // one up.
            itemMain = go.AddComponent<InventoryItemInfo>();
            UIEventListener.Get(go).onClick = onClickIngredient;

            go = tf_parent.FindChild("item2").FindChild("Item Ingredient 02").gameObject;
            itemSub = go.AddComponent<InventoryItemInfo>();
            UIEventListener.Get(go).onClick = onClickIngredient;

            // The result slot has no click handler; onClickUpgrade fills it with the main pet.
            go = tf_parent.FindChild("Item Ingredient Result").gameObject;
            itemResult = go.AddComponent<InventoryItemInfo>();
        }

        public override void Destroy()
        {

        }

        public override void ShowWindow(bool show)
        {
            base.ShowWindow(show);

            uiUpgrade.SetActive(show);

            // Slots and labels are reset when the window hides, not when it shows.
            if (show == false)
            {
                Init();
            }
        }

        public override void UpdateData()
        {
        }

        /// <summary>
        /// ウィンドウ閉じた時の初期化
        /// </summary>
        private void Init()
        {
            // Clears both slots, disables the button and sets the three labels to their zero text.
            // The result slot and aniState are left as they are.
            uiCollider.enabled = false;

            itemMain.IsEnable = false;
            itemSub.IsEnable = false;

            this.btnInchant.SetButtonEnable(false);

            CurrentMainPetDBID = 0;
            CurrentSubPetDBID = 0;

            this.successRate.text = "0%";
            this.assistRate.text = "(+0%)";
            this.upgradePoint.text = "0";
        }

        /// <summary>
        /// ペットリンク
        /// </summary>
        /// <param name="pet"></param>
        /// <param name="petDBID"></param>
        public void PetLink(LinkPet pet, long petDBID)
        {
            // petDBID must be in PetManager's pet inventory, since petData is dereferenced
            // directly.
            PetData petData = NonCreateSingleton<PetManager>.Instance.GetPetInvenByDBID(petDBID);

            if(pet == LinkPet.MainPet)
            {
                itemMain.SetItem(petData.PetID, 1, petData.PetDBID);
                CurrentMainPetDBID = itemMain.ItemDBID;
                // Only linking the main pet sets the upgrade point bonus and labels. The assist
                // label shows the same points as a percentage.
                this.getUpgradePoint = petData.PetUpgradePoint;
                this.upgradePoint.text = petData.PetUpgradePoint.ToString();
                assistRate.text = string.Format("(+{0}%)",petData.PetUpgradePoint);
            }
            else if(pet == LinkPet.SubPet)
            {
                itemSub.SetItem(petData.PetID, 1, petData.PetDBID);
                CurrentSubPetDBID = itemSub.ItemDBID;
            }

            // The rate and the button are updated only once both slots hold a pet, in whichever
            // order they were linked.
            if (CurrentMainPetDBID > 0 && CurrentSubPetDBID > 0)
            {
                int mainGrade = (int)NonCreateSingleton<PetManager>.Instance.GetPetInvenByDBID(CurrentMainPetDBID).m_PetItem.E_Grade;
                int subGrade = (int)NonCreateSingleton<PetManager>.Instance.GetPetInvenByDBID(CurrentSubPetDBID).m_PetItem.E_Grade;
                // Grade gap is main minus sub, using the grade enum's numeric values.
                int attr = mainGrade - subGrade;

                int rate = this.getUpgradePoint;
                // Example: 20 upgrade points and a gap of 2 give 20 + 25 = 45. A gap of 0, a
                // negative gap or a gap above 4 all reach the default and add 100.
                switch (attr)
                {
                    case 4:
                        rate += 1;
                        break;
                    case 3:
                        rate += 10;
                        break;
                    case 2:
                        rate += 25;
                        break;
                    case 1:
                        rate += 50;
                        break;
                    case 0:
                    default:
                        rate += 100;
                        break;
                }

                // Capped at 100, so 20 points with a gap of 0 give 120 and show as 100%.
                rate = rate > 100 ? 100 : rate;
                this.successRate.text = rate.ToString() + "%";

                this.btnInchant.SetButtonEnable(true);
            }
            
            UIManagerBase<PetShopUIManager>.Instance.m_PetShopContentWindow.UpdateData();
        }

        /// <summary>
        /// ペットリンク解除
        /// </summary>
        /// <param name="pet">メインかサブか</param>
        public void PetUnLink(LinkPet pet)
        {
            // Unlinking the main pet resets every label. Unlinking the sub pet resets only the
            // success rate, since the points labels come from the main pet.
            if(pet == LinkPet.MainPet)
            {
                CurrentMainPetDBID = 0;
                this.successRate.text = "0%";
                this.upgradePoint.text = "0";
                this.assistRate.text = "(+0%)";
                itemMain.IsEnable = false;
            }
            else if(pet == LinkPet.SubPet)
            {
                CurrentSubPetDBID = 0;
                this.successRate.text = "0%";
                itemSub.IsEnable = false;
            }

            // The button is disabled in both cases because the rate needs both slots.
            this.btnInchant.SetButtonEnable(false);

            UIManagerBase<PetShopUIManager>.Instance.m_PetShopContentWindow.UpdateData();
        }

        /// <summary>
        /// ペットがリンクしているか
        /// </summary>
        /// <param name="petDBID"></param>
        /// <returns></returns>
        public bool IsLink(long petDBID)
        {
            // Compares the slots' stored DBIDs and ignores IsEnable. IsLink(LinkPet) uses the
            // Current fields instead, which Init and PetUnLink reset to 0.
            return itemMain.ItemDBID == petDBID || itemSub.ItemDBID == petDBID;
        }

        /// <summary>
        /// メイン、サブどちらかがリンクしているか
        /// </summary>
        /// <param name="pet"></param>
        /// <returns></returns>
        public bool IsLink(LinkPet pet)
        {
            if(pet == LinkPet.MainPet)
            {
                return CurrentMainPetDBID > 0;
            }
            else if(pet == LinkPet.SubPet)
            {
                return CurrentSubPetDBID > 0;
            }

            return false;
        }

        /// <summary>
        /// 進化用、成長用アイテムをクリックした際にペットインフォウィンドウへ遷移
        /// </summary>
        /// <param name="go"></param>
        private void onClickIngredient(GameObject go)
        {
            // Opens the pet info window in PetUpgrade mode for the tapped slot's pet. A tap on any
            // other object does nothing.
            PetInfoWindow targetWindow = UIManagerBase<PetShopUIManager>.Instance.m_PetInfoWindow;

            if (go == itemMain.gameObject)
            {
                targetWindow.ShowWindow(PetInfoWindow.UIType.PetUpgrade, this.itemMain.ItemDBID, 1);
            }
            else if (go == itemSub.gameObject)
            {
                targetWindow.ShowWindow(PetInfoWindow.UIType.PetUpgrade, this.itemSub.ItemDBID, 2);
            }
        }

        /// <summary>
        /// ペット進化アニメーション
        /// </summary>
        /// <returns></returns>
        private IEnumerator PlayEffect()
        {
            // Plays the clip for the current aniState. Each stage starts a new run of this
            // coroutine, so every run begins by playing the clip for its state.
            ani.Play("EF_Pet_Upgrade_" + aniState.ToString());
            while (ani.isPlaying)
            {
                // While the Loop clip plays, this checks each frame whether aniState has become
                // Finish or Failed_Finish. If so, a new run starts with that clip and this run
                // ends at once.
                if (ani.IsPlaying("EF_Pet_Upgrade_" + AniState.Loop.ToString()))
                {
                    if(aniState == AniState.Finish || aniState == AniState.Failed_Finish)
                    {
                        UIManagerBase<PetShopUIManager>.Instance.StartCoroutine(PlayEffect());
                        yield break;
                    }
                }
                
                yield return null;
            }

            // Runs after the clip stops. Loop has no case, so a run that ends while still in Loop
            // just stops.
            switch (aniState)
            {
                case AniState.Idle:
                    // At upgrade level 5, Init clears both slots. Otherwise the main pet stays
                    // linked with refreshed points and only the sub slot is cleared.
                    if (NonCreateSingleton<PetManager>.Instance.GetPetInvenByDBID(this.CurrentMainPetDBID).PetUpgrade == 5)
                    {
                        Init();
                    }
                    else
                    {
                        PetData petData = NonCreateSingleton<PetManager>.Instance.GetPetInvenByDBID(itemMain.ItemDBID);
                        this.CurrentMainPetDBID = itemMain.ItemDBID;
                        assistRate.text = string.Format("(+{0}%)", petData.PetUpgradePoint);
                        upgradePoint.text = petData.PetUpgradePoint.ToString();
                        successRate.text = "0%";
                        CurrentSubPetDBID = 0;
                        itemSub.IsEnable = false;
                        btnInchant.SetButtonEnable(false);
                    }
                    UIManagerBase<PetShopUIManager>.Instance.m_PetShopContentWindow.UpdateContentsList();
                    UIManagerBase<PetShopUIManager>.Instance.m_PetShopContentWindow.UpdateData();

                    // The collider enabled in onClickUpgrade is released only after the Idle clip
                    // ends.
                    uiCollider.enabled = false;
                    break;
                case AniState.Start:
                    // Start chains into Loop, which keeps playing until LoopAni changes aniState.
                    aniState = AniState.Loop;
                    UIManagerBase<PetShopUIManager>.Instance.StartCoroutine(PlayEffect());
                    break;
                case AniState.Finish:
                case AniState.Failed_Finish:
                    PetData pet = NonCreateSingleton<PetManager>.Instance.GetPetInvenByDBID(itemMain.ItemDBID);

                    StringBuilder sb = new StringBuilder();

                    // A grade colour tag starts the text only on success; the "[-]" after the name
                    // is appended in both cases.
                    if (aniState == AniState.Finish)
                    {
                        sb.Append(ItemEnum.GetGradeColorToString(pet.m_PetItem.E_Grade, false));
                    }

                    // Puts "+N " before the name when the upgrade level is above 0.
                    sb.Append(pet.PetUpgrade > 0 ? ("+" + pet.PetUpgrade + " ") : string.Empty);
                    sb.Append(pet.m_PetItem.Name);
                    sb.Append("[-]");

                    if (aniState == AniState.Finish)
                    {
                        sb.Append(string.Format(Localize.GetText(Localize.E_LocalizeKey.A429), Localize.GetText(Localize.E_LocalizeKey.A431)));
                    }
                    else
                    {
                        // On failure the gain is the new points minus the stored points. For
                        // example, 20 before and 35 after shows 15, and the next assignment stores
                        // 35 as the new baseline.
                        this.getUpgradePoint = pet.PetUpgradePoint - this.getUpgradePoint;
                        sb.Append(Localize.GetText(Localize.E_LocalizeKey.A428));

                        sb.Append("\n");
                        sb.Append("\n");
                        sb.Append(string.Format(Localize.GetText(Localize.E_LocalizeKey.A1046), this.getUpgradePoint));
                    }
                    this.getUpgradePoint = pet.PetUpgradePoint;
                    GlobalMessageBox.Show(sb.ToString(), Localize.GetText(Localize.E_LocalizeKey.A23));
                    // Moving to Idle and starting a new run plays the idle clip, after which the
                    // Idle case resets the slots.
                    aniState = AniState.Idle;
                    UIManagerBase<PetShopUIManager>.Instance.StartCoroutine(PlayEffect());
                    UIManagerBase<PetShopUIManager>.Instance.m_MoneyInfoWindow.UpdateData();
                    break;
            }
        }

        /// <summary>
        /// 進化成功失敗が確定した後に最大アニメーション回数分ループさせるためのアニメーション
        /// </summary>
        /// <param name="success">成功したか</param>
        /// <returns></returns>
        private IEnumerator LoopAni(bool success)
        {
            // Waits until the Loop clip is actually playing, so the timer counts from the loop and
            // not from the Start clip.
            while (!ani.IsPlaying("EF_Pet_Upgrade_Loop"))
            {
                yield return null;
            }
            // Holds for three loop lengths. For example, a 0.8 second loop gives 2.4 seconds
            // before the result is revealed.
            yield return new WaitForSeconds(ani["EF_Pet_Upgrade_Loop"].length * 3);
            // PlayEffect's per-frame check picks up this change while the Loop clip is playing.
            aniState = success ? AniState.Finish : AniState.Failed_Finish;

            SoundManager.Instance.PlayEffect(success ? "Effect/UI/EF_Pet_Upgrade_Finish" : "Effect/UI/EF_Pet_Upgrade_Failed_Finish", 0f);

            // The quest callback fires for both success and failure.
            if (PetShopUIManager.onQuestUpdate != null)
            {
                PetShopUIManager.onQuestUpdate(QuestEnum.E_CompletionCategory.PetUpgrade, null);
            }
        }

        /// <summary>
        /// ペット進化ボタン
        /// </summary>
        /// <param name="go"></param>
        private void onClickUpgrade(GameObject go)
        {
            PetData data = NonCreateSingleton<PetManager>.Instance.GetPetInvenByDBID(this.CurrentMainPetDBID);

            int cost = 0;
            // Grades outside the five listed leave cost at 0.
            switch (data.m_PetItem.E_Grade)
            {
                case ItemEnum.E_ITEM_GRADE.Common: cost = 1000; break;
                case ItemEnum.E_ITEM_GRADE.Rare: cost = 5000; break;
                case ItemEnum.E_ITEM_GRADE.Special: cost = 7000; break;
                case ItemEnum.E_ITEM_GRADE.Unique: cost = 9000; break;
                case ItemEnum.E_ITEM_GRADE.Legend: cost = 12000; break;
            }
            // Example for Common: count = 100. At upgrade level 0 the cost is 1000 - 100 * 4 =
            // 600, at level 4 it is 1000, and at level 5 it is 1100.
            int count = Mathf.RoundToInt(cost * 0.1f);
            cost -= count * (4 - data.PetUpgrade);

            //強化金額と強化ポップアップ
            GlobalMessageBox.Show(string.Format(Localize.GetText(Localize.E_LocalizeKey.A1047), cost), NGUILocalization.instance.Get(Localize.E_LocalizeKey.A225), NGUILocalization.instance.Get(Localize.E_LocalizeKey.A174), delegate(GameObject yes)//強化、キャンセル
            {
                // Gold is checked only after the confirm, against the cost captured by the
                // closure.
                int goldMine = SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Gold;
                if (goldMine < cost)
                {
                    // The message is formatted with the shortfall; a cost of 600 with 450 gold
                    // shows 150. OK opens the cash bar.
                    GlobalMessageBox.Show(string.Format(_getText(Localize.E_LocalizeKey.A1048), (cost - goldMine).ToString()), Localize.OK, delegate(GameObject ok)
                    {
                        UIManagerBase<PetShopUIManager>.Instance.m_MoneyInfoWindow.ShowCashBar();
                    });
                    return;
                }

                // Collider on and button off for the whole run. The collider is released in
                // PlayEffect's Idle case or in the failure response.
                uiCollider.enabled = true;

                btnInchant.SetButtonEnable(false);

                aniState = AniState.Start;
                UIManagerBase<PetShopUIManager>.Instance.StartCoroutine(PlayEffect());
                SoundManager.Instance.PlayEffect("Effect/UI/EF_Pet_Upgrade_Start", 0f);

                // The result slot shows the main pet as it stands before the response arrives.
                itemResult.SetItem(this.itemMain.ItemCode, 1, this.itemMain.ItemDBID);

                // Key "3" sends 1 or 0, depending on whether the achievement manager reports a
                // PET_UPGRADE update.
                bool isUpdateAchievement = AchievementManager.Instance.IsUpdateAchievement(Constants.AchievementEnum.E_CompletionCategory.PET_UPGRADE, 0);

                SFSObject sfsObject = new SFSObject();

                sfsObject.PutLong("1", this.CurrentMainPetDBID);

                sfsObject.PutLong("2", this.CurrentSubPetDBID);

                sfsObject.PutByte("3", (byte)(isUpdateAchievement == true ? 1 : 0));

                PET_UPGRADE.Send(onResultPetUpgrade, sfsObject);
            }, delegate(GameObject no)
            {
                //なにもなし
            });
        }

        /// <summary>
        /// ペット進化レス
        /// </summary>
        /// <param name="isSuccess"></param>
        /// <param name="sfsObject"></param>
        /// <param name="rCode"></param>
        private void onResultPetUpgrade(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
        {
            if (isSuccess == true)
            {
                // A byte of 1 under key "1" means the upgrade succeeded; any other value is a
                // failed upgrade. A failed upgrade still arrives with isSuccess true and plays the
                // failure clips.
                bool isSuccessUpGrade = sfsObject.GetByte("1") == 1 ? true : false;

                CharUpdateData updateData = new CharUpdateData(sfsObject.GetSFSObject("2"));

                // LoopAni is started for both outcomes, and it sets the final aniState that ends
                // the loop in PlayEffect.
                UIManagerBase<PetShopUIManager>.Instance.StartCoroutine(LoopAni(isSuccessUpGrade));

                if (isSuccessUpGrade == true)
                {
                    // Looks the pet up by the DBID in the update data and skips the achievement
                    // updates if it is not found.
                    PetData petData = NonCreateSingleton<PetManager>.Instance.GetPetInvenByDBID(updateData.ItemDBID);

                    if (petData != null)
                    {

                        AchievementManager.Instance.UpdateAchievement(
                            AchievementEnum.E_CompletionCategory.PET_UPGRADE,
                            petData.PetUpgrade,
                            1
                            );

                        // Thresholds are checked separately, so a pet at level 5 reports all three
                        // achievement types on each success.
                        if (petData.PetUpgrade >= 1)
                        {
                            //펫 강화 달성도로 업적 체크, 대상 1-3-5
                            GoogleAchieveType.PetUpgrade1.UpdateAchieve(1);//펫 강화 1단계
                        }

                        if (petData.PetUpgrade >= 3)
                        {
                            //펫 강화 달성도로 업적 체크, 대상 1-3-5
                            GoogleAchieveType.PetUpgrade3.UpdateAchieve(1);//펫 강화 3단계
                        }

                        if (petData.PetUpgrade >= 5)
                        {
                            //펫 강화 달성도로 업적 체크, 대상 1-3-5
                            GoogleAchieveType.PetUpgrade5.UpdateAchieve(1);//펫 강화 5단계
                        }
                    }
                }
            }
            else
            {
                // Ends the running chain without a result and returns the screen to its linked state.
                aniState = AniState.Loop;
                // Playing the Idle clip replaces the Loop clip. Because aniState is Loop, the
                // running PlayEffect neither switches clips nor resets slots when it ends, so both
                // pets stay linked while the button is re-enabled.
                ani.Play("EF_Pet_Upgrade_" + AniState.Idle.ToString());
                uiCollider.enabled = false;
                btnInchant.SetButtonEnable(true);
                GlobalMessageBox.Show(rCode.Message, string.Empty);
            }
        }

        private enum AniState
        {
            /// <summary>
            /// Names must match the clip suffixes after "EF_Pet_Upgrade_", since PlayEffect builds
            /// clip names with ToString().
            /// </summary>
            Idle,
            Start,
            Loop,
            Finish,
            Failed_Finish
        }
    }
}
