/*
 * Runs the pet skill change screen. A pet is placed in one slot, a confirmation charges a diamond
 * cost, and a request goes to the server while a looping animation plays. The constructor wires
 * buttons on the main window and on a result popup. It also fills two lists of skill display slots
 * from the popup's before and after children. The confirm handler fills the before list and starts
 * the animation, and the response handler fills the after list and asks the animation helper to
 * finish. onFinishedAni then shows the popup so both lists are seen together.
 */
using UnityEngine;
using static Constants;
using System.Collections.Generic;
using static Protocol;

namespace Window
{
    public class PetSkillChangeWindow : WindowObject
    {
        private GameObject uiObject;
        private GameObject uiPopup;
        /// <summary>
        /// Capacity 3 is only an initial size. The constructor adds one entry per child transform
        /// of Result/before, so the real count follows the popup's layout.
        /// </summary>
        private List<PetSkillClass> beforePetSkillList = new List<PetSkillClass>(3);
        private List<PetSkillClass> afterPetSkillList = new List<PetSkillClass>(3);

        private InventoryItemInfo infoPet;
        private ButtonAdvancedHelper btnSkillChange;
        private ButtonAdvancedHelper btnOpen;
        private ButtonAdvancedHelper btnExit;
        private AniLoopHelper mAniLoopHelper;
        private Collider col;

        /// <summary>
        /// Read once in the constructor and stored as an int, so a later change to the basis value
        /// is not seen by this window.
        /// </summary>
        private readonly int COST_OF_PET_SKILL_CHANGE;

        public PetSkillChangeWindow(GameObject uiObject, GameObject uiPopup)
        {
            this.uiObject = uiObject;
            this.uiPopup = uiPopup;

            // Collider on the window root. It is enabled while a request and its animation run,
            // and disabled in init, onFinishedAni and the failure response.
            col = uiObject.GetComponent<Collider>();

            COST_OF_PET_SKILL_CHANGE = BasisType.COST_OF_PET_SKILL_CHANG_DIA.GetInt();

            Transform tf_WindowBase = null;

            // The first child of uiObject holds the skill change button and the ani node.
            // FindChild returns null for a missing name, so a renamed prefab node fails here with
            // a null reference.
            tf_WindowBase = uiObject.transform.GetChild(0);
            btnSkillChange = new ButtonAdvancedHelper(tf_WindowBase.FindChild("Btn SkillChange").gameObject);
            btnSkillChange.ButtonText = Localize.GetText(Localize.E_LocalizeKey.A1032);
            btnSkillChange.onClick = onClickedBtnSkillChange;

            Transform tf_ani = tf_WindowBase.FindChild("ani");
            GameObject ani = tf_ani.gameObject;
	
            // Reuses an AniLoopHelper already on the ani node and adds one only when none is
            // present.
            mAniLoopHelper = ani.GetComponent<AniLoopHelper>();
            if (mAniLoopHelper == null)
            {
                mAniLoopHelper = ani.AddComponent<AniLoopHelper>();
            }
	
            // The helper calls this back when its finish sequence ends; it is the only place the
            // popup is shown.
            mAniLoopHelper.OnFinishedAni = onFinishedAni;
            GameObject gob = tf_ani.FindChild("Item Ingredient 01").FindChild("item").gameObject;
            infoPet = gob.GetComponent<InventoryItemInfo>();
            if (infoPet == null)
            {
                infoPet = gob.AddComponent<InventoryItemInfo>();
            }

            // Tapping the pet slot opens the pet info window in PetSkillChange mode for the
            // current pet DBID, passing -1 as the last argument.
            UIEventListener.Get(gob).onClick = delegate(GameObject go){ onClickedUnRegisterItem();};

            // From here on tf_WindowBase points at the popup, not at the main window.
            tf_WindowBase = uiPopup.transform;

            btnOpen = new ButtonAdvancedHelper(tf_WindowBase.FindChild("Btn Open").gameObject);
            btnOpen.ButtonText = Localize.GetText(Localize.E_LocalizeKey.A972);
            // The popup's Open button runs the same confirm flow as the main button, so another
            // change can start from the result popup.
            btnOpen.onClick = onClickedBtnSkillChange;

            btnExit = new ButtonAdvancedHelper(tf_WindowBase.FindChild("Btn Exit").gameObject);
            btnExit.ButtonText = Localize.GetText(Localize.E_LocalizeKey.A137);
            btnExit.onClick = delegate(GameObject go) { showPoup(false);};

            tf_WindowBase.FindChild("Label description").GetComponent<UILabel>().text = Localize.GetText(Localize.E_LocalizeKey.A1043);

            Transform tf_result = tf_WindowBase.FindChild("Result");

            // Each direct child of Result/before becomes one display slot, in hierarchy order. A
            // slot's index is matched to the skill with the same index in setBeforeSkill.
            foreach (Transform tf in tf_result.FindChild("before"))
            {
                this.beforePetSkillList.Add(new PetSkillClass(tf));
            }

            foreach (Transform tf in tf_result.FindChild("after"))
            {
                afterPetSkillList.Add(new PetSkillClass(tf));
            }

            // The popup starts hidden.
            showPoup(false);
        }

        public override void Destroy()
        {
        }

        public override void ShowWindow(bool show)
        {
            // init runs on both show and hide, so a pet placed earlier is cleared whenever the
            // window opens or closes.
            init();

            _goSetActive(uiObject, show);
            base.ShowWindow(show);
        }

        public override void UpdateData()
        {
            // The change button is enabled exactly when the pet slot is enabled, so it follows
            // RegisterItem and init.
            btnSkillChange.SetButtonEnable(infoPet.IsEnable);
        }

        public void RegisterItem(InventoryItemInfo info)
        {
            // Registering the pet already in the slot clears the slot instead. For example,
            // passing DBID 42 twice leaves the slot disabled after the second call.
            if (this.IsPetLink(info.ItemDBID) == true)
            {
                infoPet.IsEnable = false;
            }
            else
            {
                infoPet.SetItem(info.ItemCode, info.ItemCount, info.ItemDBID);
            }

            this.UpdateData();
            // The shop content window is refreshed after every change to the slot.
            UIManagerBase<PetShopUIManager>.Instance.m_PetShopContentWindow.UpdateData();
        }

        public bool IsPetLink(long petDBID)
        {
            // Compares against the slot's stored DBID only and does not check IsEnable.
            return infoPet.ItemDBID == petDBID;
        }

        private void showPoup(bool isShow)
        {
            _goSetActive(uiPopup, isShow);
        }

        /// <summary>
        /// スキル変更前のスキルをセットします
        /// </summary>
        private void setBeforeSkill()
        {
            // Reads the pet by the slot's DBID before the request is sent, so the list shows the
            // skills the pet had going in.
            PetData petData = NonCreateSingleton<PetManager>.Instance.GetPetInvenByDBID(infoPet.ItemDBID);

            for (int i = 0; i < this.beforePetSkillList.Count; i++)
            {
                // Slots beyond the pet's skill count are hidden. With 2 skills and 3 slots, slots
                // 0 and 1 are filled and slot 2 is hidden.
                if (i < petData.m_SkillList.Count)
                {
                    this.beforePetSkillList[i].SetPetSkill(petData.m_SkillList[i].Icon, petData.m_SkillList[i].Name);
                }
                else
                {
                    this.beforePetSkillList[i].SetActive(false);
                }
            }
        }

        /// <summary>
        /// スキル変更後のスキルをセットします
        /// </summary>
        private void setAfterSkill()
        {
            // Called from the success response after the CharUpdateData line. It reads the same
            // DBID from PetManager to show the skills after the change.
            PetData petData = NonCreateSingleton<PetManager>.Instance.GetPetInvenByDBID(infoPet.ItemDBID);

            for (int i = 0; i < this.afterPetSkillList.Count; i++)
            {
                if (i < petData.m_SkillList.Count)
                {
                    this.afterPetSkillList[i].SetPetSkill(petData.m_SkillList[i].Icon, petData.m_SkillList[i].Name);
                }
                else
                {
                    this.afterPetSkillList[i].SetActive(false);
                }
            }
        }

        /// <summary>
        /// ウィンドウ開いた時の初期化
        /// </summary>
        private void init()
        {
            // Clears the pet slot and releases the collider. The button state is not set here; it
            // follows on the next UpdateData.
            infoPet.IsEnable = false;
            col.enabled = false;
        }

        /// <summary>
        /// ペット情報ウィンドウへ遷移
        /// </summary>
        private void onClickedUnRegisterItem()
        {
            UIManagerBase<PetShopUIManager>.Instance.m_PetInfoWindow.ShowWindow(PetInfoWindow.UIType.PetSkillChange, this.infoPet.ItemDBID, -1);
        }

        /// <summary>
        /// アニメーション終了処理
        /// </summary>
        private void onFinishedAni()
        {
            SoundManager.Instance.PlayEffect("Effect/UI/EF_Pet_Upgrade_Finish", 0f);

            // Releases the collider and re-enables the button through UpdateData if a pet is still
            // placed. It then refreshes the currency display and shows the popup with both skill
            // lists.
            col.enabled = false;
            UpdateData();
            UIManagerBase<PetShopUIManager>.Instance.m_MoneyInfoWindow.UpdateData();
            showPoup(true);

        }

        /// <summary>
        /// ペットスキルチェンジボタンイベント
        /// </summary>
        /// <param name="go"></param>
        private void onClickedBtnSkillChange(GameObject go)
        {
            // The localized text is formatted with the diamond cost read in the constructor.
            string message = string.Format(Localize.GetText(Localize.E_LocalizeKey.A1045), COST_OF_PET_SKILL_CHANGE);

            GlobalMessageBox.Show(message, Localize.OK, Localize.NO, delegate(GameObject goYes)
            {
                // Hides the popup as soon as Yes is pressed, so a repeat started from the popup's
                // Open button continues without it.
                showPoup(false);
                //ダイアが足りない際
                if (SaveDataManager.Instance.SaveData.Cash < COST_OF_PET_SKILL_CHANGE)
                {
                    // When Cash is below the cost, a notice is shown whose OK opens the cash bar.
                    // The return leaves the collider, button and animation untouched.
                    GlobalMessageBox.Show(Localize.E_LocalizeKey.A109, Localize.E_LocalizeKey.A23, delegate(GameObject goOK)
                    {
                        UIManagerBase<PetShopUIManager>.Instance.m_MoneyInfoWindow.ShowCashBar();
                    });

                    return;
                }

                // Collider on and button off before the request is sent. Both are reset only in
                // onFinishedAni or the failure branch of the response.
                col.enabled = true;
                btnSkillChange.SetButtonEnable(false);

                // The before list must be filled here, before the server changes the pet's skills.
                setBeforeSkill();

                //アニメーション開始
                mAniLoopHelper.StartAnimation("EF_Pet_Upgrade_Start", "EF_Pet_Upgrade_Loop", 3);
                SoundManager.Instance.PlayEffect("Effect/UI/EF_Pet_Upgrade_Start", 0f);

                // The request carries only the pet DBID under key "1"; the cost is not sent.
                Sfs2X.Entities.Data.SFSObject sfsObject = Sfs2X.Entities.Data.SFSObject.NewInstance();
                sfsObject.PutLong("1", this.infoPet.ItemDBID);
                PET_SKILL_CHANGE.Send(onResponsePetSkillChange, sfsObject);

            }, null, null, null);
        }


        /// <summary>
        /// ペットスキルチェンジレス
        /// </summary>
        /// <param name="isSuccess"></param>
        /// <param name="sfsObject"></param>
        /// <param name="rCode"></param>
        private void onResponsePetSkillChange(bool isSuccess, Sfs2X.Entities.Data.SFSObject sfsObject, ResultCode rCode)
        {
            if (isSuccess == true)
            {
                // The nested object under key "1" is passed to CharUpdateData before setAfterSkill
                // reads the pet from PetManager.
                new CharUpdateData(sfsObject.GetSFSObject("1"));
                setAfterSkill();

                // The popup appears later, through onFinishedAni.
                mAniLoopHelper.FinishAnimation("EF_Pet_Upgrade_Finish", "EF_Pet_Upgrade_Idle");
            }
            else
            {
                // On failure the server message is shown, the collider is released and the
                // animation helper is reset. The button is re-enabled if a pet is still placed,
                // and the popup stays hidden.
                GlobalMessageBox.Show(rCode.Message, string.Empty);
                this.col.enabled = false;
                this.mAniLoopHelper.Init();
                this.UpdateData();
            }
        }

        /// <summary>
        /// ペットスキル表示用クラス
        /// </summary>
        private class PetSkillClass
        {
            GameObject go;
            UILabel label;
            UITexture texture;

            /// <summary>
            /// コンストラクタ
            /// </summary>
            /// <param name="tf_Base"></param>
            public PetSkillClass(Transform tf_Base)
            {
                this.go = tf_Base.gameObject;
                // The first UILabel and UITexture found under the slot, the slot itself included,
                // are the ones updated.
                this.label = tf_Base.GetComponentInChildren<UILabel>();
                this.texture = tf_Base.GetComponentInChildren<UITexture>();
            }

            /// <summary>
            /// スキルセット
            /// </summary>
            /// <param name="textureName"></param>
            /// <param name="description"></param>
            public void SetPetSkill(string textureName, string description)
            {
                this.SetActive(true);
                // Icons are loaded by name from a fixed folder through BundlePatchManager.
                string path = "Public/UI/Pet/PetSkillIcon/" + textureName;
                Texture tex = Singleton<BundlePatchManager>.Instance.ResourcesLoad<Texture>(path);
                // If the load returns null, the previous texture stays while the label still gets
                // the new text.
                if (tex != null)
                {
                    this.texture.mainTexture = tex;
                }
                this.label.text = description;
            }

            public void SetActive(bool isEnable)
            {
                // Skips the SetActive call when the object is already in the requested state.
                if (this.go.activeSelf == isEnable)
                {
                    return;
                }

                this.go.SetActive(isEnable);
            }
        }
    }
}
