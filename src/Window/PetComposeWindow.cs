/*
 * Runs the pet compose panel. Two ingredient slots feed the compose button, which is enabled only
 * while both slots are filled. Confirming the prompt enables the panel collider, starts the
 * upgrade animation and sends both pet DBIDs through PET_COMPOSE. On success the response stores
 * the new pet's DBID, shows it in the result slot and finishes the animation. The animation's end
 * callback clears the slots and shows the reward, and init runs again when that box is closed. A
 * failed response shows the server message and resets the animation and the collider.
 */
using UnityEngine;
using Sfs2X.Entities.Data;
using static Constants.ItemEnum;
using static Constants.Localize;
using static Constants.QuestEnum;

namespace Window
{
    public class PetComposeWindow : WindowObject
    {
        private GameObject uiObject;
        private InventoryItemInfo infoPet1;
        private InventoryItemInfo infoPet2;
        private InventoryItemInfo infoResult;
        private ButtonAdvancedHelper btnCompose;
        /// <summary>
        /// DBID of the pet created by the last successful compose, and 0 after init. onFinishedAni
        /// looks the pet up by this value.
        /// </summary>
        private long resultItemDBID;
        private AniLoopHelper mAniLoopHelper;
        private Collider col;

        public PetComposeWindow(GameObject uiObject)
        {
            this.uiObject = uiObject;
            // The collider is on only while a compose is in progress, from the confirm click until
            // the animation ends or the request fails.
            col = uiObject.GetComponent<Collider>();
            Transform uiSkillChange = uiObject.transform.GetChild(0);
            btnCompose = new ButtonAdvancedHelper(uiSkillChange.FindChild("Btn Compose").gameObject);
            btnCompose.ButtonText = Constants.Localize.GetText(E_LocalizeKey.A824);
            btnCompose.onClick = onClickedBtnCompose;

            Transform ani = uiSkillChange.FindChild("ani");

            GameObject aniObject = ani.gameObject;
            mAniLoopHelper = aniObject.GetComponent<AniLoopHelper>();
            // Each component is fetched and added only if the object lacks it, so the constructor
            // works whether or not they are already attached.
            if (mAniLoopHelper == null)
            {
                mAniLoopHelper = aniObject.AddComponent<AniLoopHelper>();
            }
            mAniLoopHelper.OnFinishedAni = onFinishedAni;

            GameObject obj = ani.FindChild("Item Ingredient Result").gameObject;

            infoResult = obj.GetComponent<InventoryItemInfo>();
            if (infoResult == null)
            {
                infoResult = obj.AddComponent<InventoryItemInfo>();
            }

            GameObject obj1 = ani.FindChild("item1").FindChild("Item Ingredient 01").gameObject;

            infoPet1 = obj1.GetComponent<InventoryItemInfo>();
            if (infoPet1 == null)
            {
                infoPet1 = obj1.AddComponent<InventoryItemInfo>();
            }
            // Clicking a slot opens the pet info popup in compose mode for that slot's DBID.
            UIEventListener.Get(obj1).onClick = go =>
            {
                onClickedUnRegisterItem(true);
            };

            GameObject obj2 = ani.FindChild("item2").FindChild("Item Ingredient 02").gameObject;

            infoPet2 = obj2.GetComponent<InventoryItemInfo>();
            if (infoPet2 == null)
            {
                infoPet2 = obj2.AddComponent<InventoryItemInfo>();
            }
            UIEventListener.Get(obj2).onClick = go =>
            {
                onClickedUnRegisterItem(false);
            };
        }

        public override void Destroy()
        {
        }

        public override void ShowWindow(bool show)
        {
            // init runs on both show and hide, so reopening always starts with empty slots, no
            // result and the collider off.
            init();
            _goSetActive(uiObject, show);
            base.ShowWindow(show);
        }

        public override void UpdateData()
        {
            btnCompose.SetButtonEnable(infoPet1.IsEnable && infoPet2.IsEnable);
        }

        private void init()
        {
            infoPet1.IsEnable = false;
            infoPet2.IsEnable = false;
            infoResult.IsEnable = false;
            resultItemDBID = 0;
            col.enabled = false;
        }

        public void RegisterItem(InventoryItemInfo info)
        {
            // Registering a pet that is already in a slot removes it instead, so the same call
            // both adds and removes. Otherwise an empty slot 1 is filled first. When slot 1 is
            // full the pet goes into slot 2, replacing whatever it held.
            if (IsPetLink(info.ItemDBID))
            {
                if (infoPet1.ItemDBID == info.ItemDBID)
                {
                    infoPet1.IsEnable = false;
                }
                else if (infoPet2.ItemDBID == info.ItemDBID)
                {
                    infoPet2.IsEnable = false;
                }
            }
            else
            {
                if (!infoPet1.IsEnable)
                {
                    infoPet1.SetItem(info.ItemCode, info.ItemCount, info.ItemDBID);
                }
                else
                {
                    infoPet2.SetItem(info.ItemCode, info.ItemCount, info.ItemDBID);
                }
            }

            UpdateData();
            PetShopUIManager.Instance.m_PetShopContentWindow.UpdateContentsList();
        }

        // 다마고치 등록 여부
        public bool IsPetLink(long petDBID)
        {
            // Compares both slot DBIDs without checking IsEnable.
            return infoPet1.ItemDBID == petDBID || infoPet2.ItemDBID == petDBID;
        }

        // 다마고찾의 등급 정보를 가져온다
        public E_ITEM_GRADE GetPetGradeInfo()
        {
            // Slot 1 wins when both slots are enabled. A slot whose item code isn't found falls
            // through to the next slot, and NONE is returned when neither gives a grade.
            ItemData.Item tp1 = null;

            if(infoPet1.IsEnable)
            {
                tp1 = ItemDataManager.Instance.GetItem(infoPet1.ItemCode);
                
                if(tp1!=null)
                {
                    return tp1.E_Grade;
                }
            }

            if(infoPet2.IsEnable)
            {
                tp1 = ItemDataManager.Instance.GetItem(infoPet2.ItemCode);

                if (tp1 != null)
                {
                    return tp1.E_Grade;
                }
            }

            return E_ITEM_GRADE.NONE;
        }

        private void onClickedUnRegisterItem(bool isFirst)
        {
            PetShopUIManager.Instance.m_PetInfoWindow.ShowWindow(PetInfoWindow.UIType.PetCompose, isFirst ? infoPet1.ItemDBID : infoPet2.ItemDBID);
        }

        private void onClickedBtnCompose(GameObject go)
        {
            GlobalMessageBox.Show(E_LocalizeKey.A1036, E_LocalizeKey.A23, E_LocalizeKey.A174, goYes =>
            {
                // Runs only after the player confirms. The button is disabled while the request is
                // out so the same pair isn't sent again.
                col.enabled = true;
                btnCompose.SetButtonEnable(false);
                mAniLoopHelper.StartAnimation("EF_Pet_Upgrade_Start", "EF_Pet_Upgrade_Loop", 3);
                SoundManager.Instance.PlayEffect("Effect/UI/EF_Pet_Upgrade_Start");
                SFSObject sendObj = SFSObject.NewInstance();
                // Ingredient DBIDs go under keys "1" and "2", with slot 1 first.
                sendObj.PutLong("1", infoPet1.ItemDBID);
                sendObj.PutLong("2", infoPet2.ItemDBID);
                Protocol.PET_COMPOSE.Send(onResponsePetCompose, sendObj);
            });
        }

        private void onFinishedAni()
        {
            // Called by AniLoopHelper when the finish animation completes. onResponsePetCompose
            // starts that animation only on success, so resultItemDBID is already set here.
            SoundManager.Instance.PlayEffect("Effect/UI/EF_Pet_Upgrade_Finish");
            col.enabled = false;
            infoPet1.IsEnable = false;
            infoPet2.IsEnable = false;
            UpdateData();
            PetShopUIManager.Instance.m_PetShopContentWindow.UpdateContentsList();
            Reward reward = new Reward(null, Reward.E_Mode.RewardItem);
            PetData data = PetManager.Instance.GetPetInvenByDBID(resultItemDBID);
            reward.SetItem(data.PetID, 1, E_GiftType.Pets);
            GlobalMessageBox.Show(E_LocalizeKey.A1035, E_LocalizeKey.A23, goYes =>
            {
                init();
            }, reward);
        }

        private void onResponsePetCompose(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
        {
            if (isSuccess)
            {
                // The new pet's DBID comes from the nested object under key "1". PetManager then
                // looks the pet up by that DBID to get the PetID for the result slot.
                CharUpdateData updata = new CharUpdateData(sfsObject.GetSFSObject("1"));
                resultItemDBID = updata.ItemDBID;
                infoResult.SetItem(PetManager.Instance.GetPetInvenByDBID(updata.ItemDBID).PetID, 1, updata.ItemDBID);
                mAniLoopHelper.FinishAnimation("EF_Pet_Upgrade_Finish", "EF_Pet_Upgrade_Idle");
            }
            else
            {
                // On failure the slots stay filled, so UpdateData re-enables the compose button
                // for another try.
                GlobalMessageBox.Show(rCode.Message, string.Empty);
                col.enabled = false;
                mAniLoopHelper.Init();
                UpdateData();
            }
        }
    }
}
