/*
 * Runs a three-slot pet bar for league battles. The constructor wraps the children "01" to "03" in
 * PetObject slots. SetPetSlot and ChangePet keep a PetData list in which the chosen pet sits at
 * position 0, and update() then shows one slot per entry and hides the rest. A click travels from
 * PetObject.onClickedPet through its OnChangePet callback to onChangePet and then to ChangePet.
 * The outer loops all start at 1, so only slots 1 and 2 receive events, controllability and
 * cooldowns. In PvP each slot runs its own CoolTimeHelper and tracks a swapped PetIndex; otherwise
 * PetManager.OnCoolTimeChange pushes the cooldown display.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Window
{
    public class LeagueBattlePetWindowHelper
    {
        /// <summary>
        /// Wraps one slot's widgets and click handling. index is fixed from the GameObject name.
        /// PetIndex starts equal to index, but in PvP ChangePet rewrites it as pets are swapped
        /// between slots.
        /// </summary>
        private class PetObject
        {
            public System.Action<int> OnChangePet;

            public int PetIndex { get; set; }

            GameObject goPet;
            UILabel labelCoolTime;
            UITexture spriteThumbnail;
            UITexture spriteGrade;
            UISprite spriteCooltime;

            PetData petData;

            int index;

            Collider colPet;

            bool isControllable;

            CoolTimeHelper mCoolTimeHelper = null;

            /// <summary>
            /// Resets the cooldown display. In PvP it restarts the helper and puts PetIndex back to
            /// the slot's own index, which is why ChangePet saves and restores PetIndex around this
            /// call. Outside PvP it sets a 0/1 fill and an empty label. The collider comes back
            /// only while the slot is controllable.
            /// </summary>
            public void Init()
            {
                if (LoadingManager.IsPvPDungeon)
                {
                    mCoolTimeHelper.Init();
                    PetIndex = index;
                }
                else
                {
                    setCoolTime(0, 1);
                }

                if (isControllable){
                    SetEnableCollider(true);
                }
            }

            /// <summary>
            /// Expects the children "thumbnail", "grade" and "CoolTime", with "labelCoolTime" and
            /// "Sprite (CoolTime)" under CoolTime, and a GameObject name that parses as an integer.
            /// A missing child or a non-numeric name throws here.
            /// </summary>
            public PetObject(Transform tf)
            {
                goPet = tf.gameObject;
                spriteThumbnail = tf.FindChild("thumbnail").GetComponent<UITexture>();
                spriteGrade = tf.FindChild("grade").GetComponent<UITexture>();

                Transform cooltime = tf.FindChild("CoolTime");
                labelCoolTime = cooltime.FindChild("labelCoolTime").GetComponent<UILabel>();
                spriteCooltime = cooltime.FindChild("Sprite (CoolTime)").GetComponent<UISprite>();

                UIEventListener.Get(goPet).onClick = onClickedPet;

                // Names are 1-based, so "01" gives index 0 and "03" gives index 2.
                index = int.Parse(goPet.name) - 1;

                PetIndex = index;
                colPet = goPet.GetComponent<Collider>();

                GameObject go_coolTime = cooltime.gameObject;
                // An existing CoolTimeHelper is reused, so building a slot again on the same
                // object does not stack components.
                mCoolTimeHelper = go_coolTime.GetComponent<CoolTimeHelper>();
                if (mCoolTimeHelper == null )
                {
                    mCoolTimeHelper = go_coolTime.AddComponent<CoolTimeHelper>();
                }
                // The PvP cooldown lasts 30 real-time seconds. When it finishes, the collider is
                // re-enabled only if the slot is still controllable, so a locked bar stays locked.
                mCoolTimeHelper.CoolTime = 30f;
                mCoolTimeHelper.IsRealTime = true;
                mCoolTimeHelper.OnFinishedCoolDown = () =>
                {
                    if (isControllable)
                    {
                        SetEnableCollider(true);
                    }
                };
                mCoolTimeHelper.Init();
            }

            /// <summary>
            /// Subscribes only outside PvP. RemoveEvent checks the same flag at call time, so the
            /// mode must not change between the two calls.
            /// </summary>
            public void AddEvent()
            {
                if (!LoadingManager.IsPvPDungeon)
                {
                    NonCreateSingleton<PetManager>.Instance.OnCoolTimeChange += setCoolTime;
                }
            }

            public void RemoveEvent()
            {
                if (!LoadingManager.IsPvPDungeon)
                {
                    NonCreateSingleton<PetManager>.Instance.OnCoolTimeChange -= setCoolTime;
                }
            }

            public void SetControllable(bool isControllable)
            {
                this.isControllable = isControllable;
                SetEnableCollider(isControllable);
            }

            /// <summary>
            /// The fill is remaining over max: 12 of 30 gives 0.4 and the label "12". Fractions
            /// such as 12.9 are truncated to "12", and a time of 0 empties the label.
            /// </summary>
            void setCoolTime(float time, float maxCoolTime)
            {
                spriteCooltime.fillAmount = time / maxCoolTime;
                labelCoolTime.text = time == 0 ? string.Empty : ((int)(time)).ToString();
            }

            public void SetActive(bool isEnable)
            {
                // Unity's bool conversion skips a destroyed object; a slot already in the
                // requested state is left untouched.
                if (goPet)
                {
                    if (goPet.activeSelf == isEnable)
                        return;

                    goPet.SetActive(isEnable);
                }
            }

            /// <summary>
            /// The grade texture name appends the grade enum as two digits, so grade 3 loads
            /// "P_Grade03" from the same folder as the thumbnail.
            /// </summary>
            public void SetPetData(PetData petData)
            {
                this.petData = petData;

                spriteThumbnail.mainTexture = Singleton<BundlePatchManager>.Instance.ResourcesLoad<Texture>("Public/UI/Pet/PetThumbnail/" + petData.m_PetItem.IconThumbnail);
                spriteGrade.mainTexture = Singleton<BundlePatchManager>.Instance.ResourcesLoad<Texture>("Public/UI/Pet/PetThumbnail/P_Grade" + ((int)petData.m_PetItem.E_Grade).ToString("00"));
            }

            void onClickedPet(GameObject go)
            {
                // Slots without data ignore clicks.
                if (petData == null)
                {
                    return;
                }

                if (LoadingManager.IsPvPDungeon)
                {
                    // In PvP the swap is sent to the server by PetIndex, and listeners are told
                    // without waiting for a reply.
                    NonCreateSingleton<MultiDungeonManager>.Instance.SendChangePetPvP((byte)PetIndex);

                    if (OnChangePet != null)
                    {
                        OnChangePet(PetIndex);
                    }

                }
                else
                {
                    // Outside PvP a link index of -1 stops the change, index 0 is excluded, and
                    // OnChangePet fires only if PetManager accepts the change.
                    int petLink = NonCreateSingleton<PetManager>.Instance.GetLinkIndexByDBID(petData.PetDBID);
                    if (index > 0 && petLink!=-1 &&NonCreateSingleton<PetManager>.Instance.ChangePet(petLink))
                    {
                        if (OnChangePet != null)
                        {
                            OnChangePet(index);
                        }
                    }
                }
            }

            public void SetEnableCollider(bool isEnable)
            {
                // No-op when there is no collider or it is already in the requested state.
                if (colPet != null)
                {
                    if (colPet.enabled == isEnable)
                        return;

                    colPet.enabled = isEnable;
                }
            }

            public void StartCoolDown()
            {
                mCoolTimeHelper.StartCoolDown();
            }
        }

        UIPanel mPanel;

        List<PetData> petDataList = new List<PetData>();
        /// <summary>
        /// Element 0, built from child "01", is the current pet's slot; elements 1 and 2 are the
        /// reserves.
        /// </summary>
        List<PetObject> petObjectList = new List<PetObject>(3);

        bool isControllable = false;

        /// <summary>
        /// Calling SetPetSlot with no arguments empties the data list, so all three slots start
        /// hidden.
        /// </summary>
        public LeagueBattlePetWindowHelper(Transform tf_Base)
        {
            mPanel = tf_Base.GetComponent<UIPanel>();

            petObjectList.Add(new PetObject(tf_Base.FindChild("01")));
            petObjectList.Add(new PetObject(tf_Base.FindChild("02")));
            petObjectList.Add(new PetObject(tf_Base.FindChild("03")));

            SetPetSlot();
        }

        /// <summary>
        /// Pair each call with RemoveEvent; calling it twice registers onChangePet twice on each
        /// reserve slot.
        /// </summary>
        public void AddEvent()
        {
            for (int i = 1; i < petObjectList.Count; i++)
            {
                petObjectList[i].AddEvent();
                petObjectList[i].OnChangePet += onChangePet;
            }
        }

        public void RemoveEvent()
        {
            for (int i = 1; i < petObjectList.Count; i++)
            {
                petObjectList[i].RemoveEvent();
                petObjectList[i].OnChangePet -= onChangePet;
            }
        }

        /// <summary>
        /// Locks or unlocks the reserve colliders and dims the whole panel to 0.6 alpha while
        /// locked.
        /// </summary>
        public void SetControllable(bool isControllable)
        {
            this.isControllable = isControllable;
            for (int i = 1; i < petObjectList.Count; i++)
            {
                petObjectList[i].SetControllable(isControllable);
            }
            if (mPanel != null)
            {
                mPanel.alpha = isControllable ? 1.0f : 0.6f;
            }
        }

        /// <summary>
        /// Null entries are dropped, so SetPetSlot(a, null, b) fills slots 0 and 1 and hides slot
        /// 2. More than three pets stay in the list, but only three are shown.
        /// </summary>
        public void SetPetSlot(params PetData[] mPetData)
        {

            for (int i = 1; i < petObjectList.Count; i++)
            {
                petObjectList[i].Init();
            }

            petDataList.Clear();

            if (mPetData != null)
            {
                foreach (PetData petData in mPetData)
                {
                    if (petData == null)
                    {
                        continue;
                    }
                    petDataList.Add(petData);
                }
            }

            update();
        }

        /// <summary>
        /// In PvP a click only disables the reserve colliders; the swap waits for a separate
        /// ChangePet call. Outside PvP the swap happens at once.
        /// </summary>
        void onChangePet(int index)
        {
            if (LoadingManager.IsPvPDungeon)
            {
                for (int i = 1; i < petObjectList.Count; i++)
                {
                    petObjectList[i].SetEnableCollider(false);
                }
                return;
            }
            else
            {
                ChangePet(index, false);
            }
        }

        /// <summary>
        /// In PvP, index is a PetIndex value. With PetIndex [0,1,2], ChangePet(2) finds slot 2,
        /// gives it slot 0's value, and sets slot 0 to 2, leaving [2,1,0]; data entries 0 and 2
        /// swap too. Outside PvP, index is a list position, and ChangePet(1) swaps entries 0 and 1.
        /// </summary>
        public void ChangePet(int index, bool isCoolTime = false)
        {
            if (LoadingManager.IsPvPDungeon)
            {
                for (int i = 1; i < petObjectList.Count; i++)
                {
                    // isCoolTime starts each reserve's cooldown; otherwise each reserve is reset
                    // with its PetIndex kept.
                    if (isCoolTime)
                    {
                        petObjectList[i].StartCoolDown();
                    }
                    else
                    {
                        int petIndex = petObjectList[i].PetIndex;
                        petObjectList[i].Init();
                        petObjectList[i].PetIndex = petIndex;
                    }
                }

                // If only slot 0 holds index, last is 0 and both swaps leave everything unchanged.
                int last = petObjectList.FindLastIndex(a => a.PetIndex == index);
                if (last >= 0)
                {
                    petObjectList[last].PetIndex = petObjectList[0].PetIndex;
                    petObjectList[0].PetIndex = index;

                    // The data swap is skipped when either position is past the list, but the
                    // PetIndex swap still stands.
                    if (index < petDataList.Count && last < petDataList.Count)
                    {
                        PetData orginPetData = petDataList[last];
                        petDataList[last] = petDataList[0];
                        petDataList[0] = orginPetData;
                    }
                }
            }
            else if (index < petDataList.Count)
            {
                PetData orginPetData = petDataList[index];
                petDataList[index] = petDataList[0];
                petDataList[0] = orginPetData;
            }

            update();
        }

        /// <summary>
        /// Slot i shows entry i and reloads its textures on every call; slots beyond the list are
        /// hidden.
        /// </summary>
        void update()
        {
            for (int i = 0; i < petObjectList.Count; i++)
            {
                if (i < petDataList.Count)
                {
                    petObjectList[i].SetActive(true);
                    petObjectList[i].SetPetData(petDataList[i]);
                }
                else
                {
                    petObjectList[i].SetActive(false);
                }
            }
        }
    }
}
