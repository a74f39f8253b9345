/*
 * Runs the pet growth panel, which has one slot for a registered pet and a button that spends cash
 * to grow it. Pressing the button shows a cost confirmation. If the player has enough cash, a
 * coroutine sends the growth request and plays a start, loop and finish animation while polling
 * flags that the server callback sets. Registering, unregistering and resetting the pet all
 * refresh PetShopContentWindow, so its tiles can show the Growth remark through IsRegisteredPet.
 * UpdateData enables the button only when the slot holds a pet. On success, the growth popup gets
 * the level the pet had before the request.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Window
{
    public class PetGrowthWindow : WindowObject
    {
        /// <summary>
        /// Each of these names is used as an Animation state. The start and finish names are also
        /// appended to "Effect/UI/" to form sound effect paths.
        /// </summary>
        private const string idleAni = "EF_Pet_Upgrade_Idle";
        private const string startAni = "EF_Pet_Upgrade_Start";
        private const string loopAni = "EF_Pet_Upgrade_Loop";
        private const string finishAni = "EF_Pet_Upgrade_Finish";

        private GameObject uiObject;
        private ButtonAdvancedHelper btnGrowth;
        private InventoryItemInfo petInfo;
        private Animation ani;
        private Collider col;

        /// <summary>
        /// Read once at construction. The same value fills the confirmation text and the cash
        /// check, so the shown price and the checked price always match.
        /// </summary>
        private readonly int COST_OF_PET_GROWTH;

        public PetGrowthWindow(GameObject uiObject)
        {
            this.uiObject = uiObject;
            this.COST_OF_PET_GROWTH = BasisType.COST_OF_PET_GROWTH_DIA.GetInt();

            // Each FindChild reassigns trans, so each lookup is relative to the previous one. The
            // button is under "base", the Animation under "base/ani", and the pet slot under
            // "base/ani/Item Ingredient 01/item". The collider is read from the root.
            var trans = uiObject.transform;
            col = trans.GetComponent<Collider>();
            trans = trans.FindChild("base");
            btnGrowth = new ButtonAdvancedHelper(trans.FindChild("Btn Growth").gameObject);
            btnGrowth.onClick += onClickedGrowth;
            trans = trans.FindChild("ani");
            ani = trans.GetComponent<Animation>();
            // The slot's InventoryItemInfo is added here at runtime rather than read from the
            // object.
            petInfo = trans.FindChild("Item Ingredient 01/item").gameObject.AddComponent<InventoryItemInfo>();
            UIEventListener.Get(petInfo.gameObject).onClick += onClickedPet;
            btnGrowth.ButtonText = LanguageUtil.ToText(Constants.Localize.E_LocalizeKey.A1049);
        }

        public override void Destroy()
        {

        }

        public override void ShowWindow(bool show)
        {
            _goSetActive(uiObject, show);
            // Init runs on every show, so reopening the panel always starts with an empty slot and
            // the idle animation.
            if (show)
            {
                Init();
            }
            base.ShowWindow(show);
        }

        public override void UpdateData()
        {
            // An ItemCode of 0 counts as an empty slot, so the button is grayed and disabled.
            if (petInfo.ItemCode == 0)
            {
                btnGrowth.SetButtonEnable(false,"BtnGray");
            }
            else
            {
                btnGrowth.SetButtonEnable(true,"BtnGreen");
            }
        }

        /// <summary>
        /// The pet is stored with a count of 1 and its DB id. The content list is refreshed next so
        /// its tile can pick up the Growth remark, and then the button state is re-evaluated.
        /// </summary>
        public void RegisterPet(int petID, long petDBID)
        {
            petInfo.SetItem(petID, 1, petDBID);
            UIManagerBase<PetShopUIManager>.Instance.m_PetShopContentWindow.UpdateContentsList();
            UpdateData();
        }

        public void UnRegisterPet()
        {
            petInfo.IsEnable = false;
            UIManagerBase<PetShopUIManager>.Instance.m_PetShopContentWindow.UpdateContentsList();
            UpdateData();
        }

        public bool IsRegisteredPet(long petDBID)
        {
            return petInfo.ItemDBID == petDBID || petInfo.ItemDBID == petDBID;
        }

        /// <summary>
        /// Lets other code start the same confirmation flow as the button. The handler ignores its
        /// argument, so null is passed.
        /// </summary>
        public void ClickPetGrowth()
        {
            onClickedGrowth(null);
        }

        /// <summary>
        /// The slot is cleared before the content list refresh, so no tile keeps the Growth remark.
        /// </summary>
        public void Init()
        {
            ani.Play(idleAni);
            col.enabled = false;
            petInfo.IsEnable = false;
            UpdateData();
            UIManagerBase<PetShopUIManager>.Instance.m_PetShopContentWindow.UpdateContentsList();
        }

        /// <summary>
        /// Only a "yes" callback is given. On yes, the cash check either shows the not-enough-cash
        /// message, whose OK opens the cash bar and re-enables the button, or starts the growth
        /// sequence.
        /// </summary>
        private void onClickedGrowth(GameObject go)
        {
            GlobalMessageBox.Show(
                string.Format(_getText(Constants.Localize.E_LocalizeKey.A1051), COST_OF_PET_GROWTH),
                Constants.Localize.YES, Constants.Localize.NO,
                delegate(GameObject yes)
                {
                    if (SaveDataManager.Instance.SaveData.Cash < COST_OF_PET_GROWTH)
                    {
                        GlobalMessageBox.Show(
                            _getText(Constants.Localize.E_LocalizeKey.A109), Constants.Localize.OK,
                            delegate(GameObject ok)
                            {
                                UIManagerBase<PetShopUIManager>.Instance.m_MoneyInfoWindow.ShowCashBar();
                                btnGrowth.SetButtonEnable(true,"BtnGreen");
                            });
                    }
                    else
                    {
                        // Disabling the button before the coroutine starts keeps it from being
                        // pressed again while the request is in flight. The coroutine is hosted by
                        // the PetShopUIManager instance.
                        btnGrowth.SetButtonEnable(false,"BtnGray");
                        UIManagerBase<PetShopUIManager>.Instance.StartCoroutine(waitForAni());
                    }
                });
        }

        private void onClickedPet(GameObject go)
        {
            UIManagerBase<PetShopUIManager>.Instance.m_PetInfoWindow.ShowWindow(PetInfoWindow.UIType.PetGrowth, petInfo.ItemDBID);
        }

        private IEnumerator waitForAni()
        {
            // The collider stays enabled for the whole sequence. It is turned off again only by
            // the idle branch or by Init.
            col.enabled = true;
            bool recvProtocol = false;
            bool fail = false;
            // The level is read before the request is sent, so the popup can compare it with the
            // level after the reply.
            int beforePetLevel = NonCreateSingleton<PetManager>.Instance.GetPetInvenByDBID(petInfo.ItemDBID).Level;
            
            var sfsObj = Sfs2X.Entities.Data.SFSObject.NewInstance();
            // The pet DB id goes under key "1". The reply's payload is also read under key "1".
            sfsObj.PutLong("1", petInfo.ItemDBID);
            Protocol.PET_GROWTH.Send(
                delegate(bool isSuccess, Sfs2X.Entities.Data.SFSObject sfsObject, ResultCode rCode)
                {
                    // The callback only sets flags. The loops below poll them once per frame, so
                    // success or failure takes effect on the next frame.
                    if (isSuccess)
                    {
                        recvProtocol = true;
                        var data2 = sfsObject.GetSFSObject("1");
                        var characterData = new CharUpdateData(data2);
                    }
                    else
                        fail = true;
                }, sfsObj);

            SoundManager.Instance.PlayEffect("Effect/UI/" + startAni);
            ani.Play(startAni);
            // Queuing the loop clip makes it follow the start clip without the coroutine having to
            // switch clips.
            ani.PlayQueued(loopAni);
            while (!fail && ani.IsPlaying(startAni))
                yield return null;
            bool isFirst = true;
            // On the first pass, the coroutine waits three loop lengths before it checks for a
            // reply. For example, a 0.5 s loop clip holds the animation for at least 1.5 s even
            // when the reply has already arrived.
            while (!fail && ani.IsPlaying(loopAni))
            {
                if (isFirst)
                {
                    isFirst = false;
                    yield return new WaitForSeconds(ani[loopAni].length * 3);
                }

                // Once the reply is flagged, the finish clip replaces the loop and the loop is
                // left. Otherwise the coroutine checks again next frame.
                if (recvProtocol)
                {
                    SoundManager.Instance.PlayEffect("Effect/UI/" + finishAni);
                    ani.Play(finishAni);
                    break;
                }
                yield return null;
            }
            // On failure, the panel is reset and no popup is shown.
            if (fail)
            {
                Init();
                yield break;
            }
            // Waits until no clip is playing, so the popup appears only after the finish animation
            // ends.
            while (ani.isPlaying)
                yield return null;

            UIManagerBase<PetShopUIManager>.Instance.m_PetGrowthPopupWindow.ShowWindow(petInfo.ItemCode, petInfo.ItemDBID, beforePetLevel);

            // A pet at level 30 or above is removed from the slot through Init. Below that, it
            // stays registered with the idle animation, so it can be grown again.
            if (NonCreateSingleton<PetManager>.Instance.GetPetInvenByDBID(petInfo.ItemDBID).Level >= 30)
                Init();
            else
            {
                ani.Play(idleAni);
                col.enabled = false;
            }
            // Both refreshes run after the popup is opened, so the list shows the new level and
            // the money bar re-reads its values.
            UIManagerBase<PetShopUIManager>.Instance.m_PetShopContentWindow.UpdateContentsList();
            UIManagerBase<PetShopUIManager>.Instance.m_MoneyInfoWindow.UpdateData();
        }
    }
}
