/*
 * Shows up to three pet slots in a battle and lets the player swap a pet into the first slot.
 * Slots are built from the children named "01" to "03". Their contents come from the list
 * PetManager pushes through OnChangePetSlot, which UpdateData maps onto the slots. A tap on slot 1
 * or 2 goes through PetObject.onClickedPet and back through OnChangePet. In a normal dungeon the
 * swap happens at once. In a multi event dungeon a request is sent, taps are blocked, and the swap
 * and unblocking wait for OnMultiEventDungeonChangePet. Destroy has to undo exactly the
 * subscriptions the constructor makes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Window
{
    /// <summary>
    /// 던전(전투) 동료 윈도우
    /// </summary>
    public class BattlePetWindow : WindowObject
    {
        GameObject uiPet;
        /// <summary>
        /// Holds the same list object that PetManager raised, not a copy, so swaps made by
        /// changePet also reorder that list.
        /// </summary>
        List<PetData> petDataList = new List<PetData>(0);
        /// <summary>
        /// Index i here matches slot "0i+1" and the slot's own index field, for example position 1
        /// is child "02".
        /// </summary>
        List<PetObject> petObjectList = new List<PetObject>(3);

        public BattlePetWindow(GameObject uiPet)
        {
            this.uiPet = uiPet;

            Transform tfUI = uiPet.transform;

            petObjectList.Add(new PetObject(tfUI.FindChild("01")));
            petObjectList.Add(new PetObject(tfUI.FindChild("02")));
            petObjectList.Add(new PetObject(tfUI.FindChild("03")));

            // Starts at 1, so slot "01" never gets click-to-change or cool-time events; only slots
            // "02" and "03" can be tapped to swap.
            for (int i = 1; i < petObjectList.Count; ++i)
            {
                petObjectList[i].AddEvent();
                petObjectList[i].OnChangePet += onChangePet;
            }
            // These subscriptions must be mirrored in Destroy with the same handlers, or the
            // managers keep calling into a destroyed window.
            NonCreateSingleton<PetManager>.Instance.OnChangePetSlot += new Action<List<PetData>>(onChangePetSlot);

            // MultiDungeonManager may not exist outside multi dungeons, so it is null-checked both
            // here and in Destroy.
            if(NonCreateSingleton<MultiDungeonManager>.Instance != null)
                NonCreateSingleton<MultiDungeonManager>.Instance.OnMultiEventDungeonChangePet += onMultiEventDungeonChangePet;
        }

        public override void Destroy()
        {
            for (int i = 1; i < petObjectList.Count; ++i)
            {
                petObjectList[i].RemoveEvent();
                petObjectList[i].OnChangePet -= onChangePet;
            }
            NonCreateSingleton<PetManager>.Instance.OnChangePetSlot -= onChangePetSlot;

            if (NonCreateSingleton<MultiDungeonManager>.Instance != null)
                NonCreateSingleton<MultiDungeonManager>.Instance.OnMultiEventDungeonChangePet -= onMultiEventDungeonChangePet;
        }

        /// <summary>
        /// 윈도우 갱신
        /// </summary>
        public override void UpdateData()
        {
            // Slots past the end of petDataList are hidden. With two pets, slots 0 and 1 are
            // filled and slot 2 is turned off.
            for (int i = 0; i < petObjectList.Count; ++i)
            {
                if (petDataList.Count > i)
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

        /// <summary>
        /// 윈도우 열기, 닫기 
        /// </summary>
        /// <param name="show">윈도우 열기</param>
        public override void ShowWindow(bool show) 
        {
            // In league mode a request to show returns before anything changes, but a request to
            // hide still goes through.
            if(show && UIManagerBase<BattleUIManager>.Instance.IsLeagueMode)
                return;

            UIManagerBase<BattleUIManager>.Instance.m_BattleAccompanyMultiWindow.ChangePos(show);
			UIManagerBase<BattleUIManager>.Instance.m_BattleAccompanyWindow.ChangePos(show);

            uiPet.SetActive(show);

            // Runs only when the window goes from hidden to shown, checked before base.ShowWindow
            // is called. It clears every slot's cool-time display.
            if(IsShow == false && show)
            {
                for (int i = 0; i < petObjectList.Count; ++i)
                {
                    petObjectList[i].Init();
                }
            }

            base.ShowWindow(show);
        }

        /// <summary>
        /// When the window is already showing, this only redraws the slots instead of calling
        /// ShowWindow. That skips the cool-time reset and the repositioning.
        /// </summary>
        public void CustomShowWindow(bool show)
        {
            if (show)
            {
                if (IsShow)
                {
                    UpdateData();
                    return;
                }
                else
                    ShowWindow(true);
            }
            else
                ShowWindow(false);
        }

        void onChangePetSlot(List<PetData> petDataList)
        {
            this.petDataList = petDataList;
            UpdateData();
        }

        /// <summary>
        /// In a multi event dungeon the request has already gone to the server, so taps are only
        /// blocked here. The swap happens later in onMultiEventDungeonChangePet.
        /// </summary>
        void onChangePet(int index)
        {
            if (LoadingManager.IsMultiEventDungeon)
            {
                for (int i = 1; i < petObjectList.Count; ++i)
                {
                    petObjectList[i].SetEnableCollider(false);
                }
            }
            else
            {
                changePet(index);
            }
        }

        /// <summary>
        /// Swaps entry 0 with the given entry and redraws; an index past the list end is ignored.
        /// For [A,B,C] with index 2 the list becomes [C,B,A].
        /// </summary>
        void changePet(int index)
        {
            if (index < petDataList.Count)
            {
                // 해당 동료를 1번째 슬롯으로 옮기고 윈도우 업데이트
                PetData cachePetData = petDataList[index];
                petDataList[index] = petDataList[0];
                petDataList[0] = cachePetData;
                UpdateData();
            }
        }

        /// <summary>
        /// Applies the swap only when PetManager.ChangePet accepts the index. Colliders are
        /// re-enabled either way, so taps are never left blocked.
        /// </summary>
        void onMultiEventDungeonChangePet(int index)
        {
            if (LoadingManager.IsMultiEventDungeon)
            {
                if (NonCreateSingleton<PetManager>.Instance.ChangePet(index))
                    changePet(index);

                for (int i = 1; i < petObjectList.Count; ++i)
                {
                    petObjectList[i].SetEnableCollider(true);
                }
            }
        }

        /// <summary>
        /// Binds one slot's GameObject, collider, thumbnail, grade texture and cool-time widgets,
        /// and turns clicks into OnChangePet calls with the slot index.
        /// </summary>
        class PetObject
        {
            public Action<int> OnChangePet;

            GameObject goPet;               // 펫 슬롯 오브젝트
            UILabel labelCoolTime;          // 쿨타임 라벨 (1~10초)
            UITexture spriteThumbnail;      // 썸네일 스프라이트
            UITexture spriteGrade;          // 등급 이펙트
            UISprite spriteCooltime;        // 쿨타임 스프라이트
            PetData petData;
            int index;
            Collider colPet;

            public PetObject(Transform tf)
            {
                goPet = tf.gameObject;
                colPet = goPet.GetComponent<Collider>();
                spriteThumbnail = tf.FindChild("thumbnail").GetComponent<UITexture>();
                spriteGrade = tf.FindChild("grade").GetComponent<UITexture>();

                tf = tf.FindChild("CoolTime");
                labelCoolTime = tf.FindChild("labelCoolTime").GetComponent<UILabel>();
                spriteCooltime = tf.FindChild("Sprite (CoolTime)").GetComponent<UISprite>();

                UIEventListener.Get(goPet).onClick += onClickedPet;
                // Slot index comes from the GameObject name: "01" gives 0, "03" gives 2. A name
                // that is not a number makes int.Parse throw.
                index = int.Parse(goPet.name) - 1;
            }

            public void Init()
            {
                // A time of 0 gives an empty fill and a blank label.
                setCoolTime(0f, 1f);
            }

            public void SetActive(bool active)
            {
                goPet.SetActive(active);
            }

            /// <summary>
            /// 펫 데이터 설정
            /// </summary>
            /// <param name="petData"></param>
            public void SetPetData(PetData petData)
            {
                this.petData = petData;
                spriteThumbnail.mainTexture = BundlePatchManager.Instance.ResourcesLoad<Texture>("Public/UI/Pet/PetThumbnail/" + petData.m_PetItem.IconThumbnail);
                // The grade number is padded to two digits, so grade 3 loads "P_Grade03".
                spriteGrade.mainTexture = BundlePatchManager.Instance.ResourcesLoad<Texture>("Public/UI/Pet/PetThumbnail/P_Grade" + ((int)petData.m_PetItem.E_Grade).ToString("00"));
            }

            public void AddEvent()
            {
                NonCreateSingleton<PetManager>.Instance.OnCoolTimeChange += setCoolTime;
            }

            public void RemoveEvent()
            {
                NonCreateSingleton<PetManager>.Instance.OnCoolTimeChange -= setCoolTime;
            }

            /// <summary>
            /// 쿨타임 설정
            /// </summary>
            /// <param name="time"></param>
            /// <param name="maxCoolTime"></param>
            void setCoolTime(float time, float maxCoolTime)
            {
                // Fill is the fraction of max still remaining. A time of 3.7 with a max of 10
                // fills 0.37 and the label shows "3".
                spriteCooltime.fillAmount = time / maxCoolTime;

                // At exactly zero the label is blanked rather than showing "0".
                labelCoolTime.text = (time == 0) ? string.Empty : ((int)time).ToString();
            }

            /// <summary>
            /// 펫 클릭 콜백
            /// </summary>
            /// <param name="go"></param>
            void onClickedPet(GameObject go)
            {
                // 데이터가 없는경우는 무시
                if (petData == null)
                    return;

                // 펫 중에서 몇번째인지 체크
                int linkIndex = NonCreateSingleton<PetManager>.Instance.GetLinkIndexByDBID(petData.PetDBID);
                
                // In a multi event dungeon the swap request is sent as a byte link index.
                // OnChangePet is passed the slot index, not the link index.
                if (LoadingManager.IsMultiEventDungeon)
                {
                    if (NonCreateSingleton<PetManager>.Instance.IsChangeablePet(linkIndex))
                    {
                        NonCreateSingleton<MultiDungeonManager>.Instance.SendChangePetPvP((byte)linkIndex);
                        if (OnChangePet != null)
                            OnChangePet(index);
                    }
                }
                else
                {
                    // 자동 교체 슬롯이 아닌경우 and 중복되지 않는 펫인 경우
                    // 슬롯 교체
                    if (index > 0 && linkIndex != -1 && NonCreateSingleton<PetManager>.Instance.ChangePet(linkIndex))
                    {
                        // 윈도우에서 오브젝트 변경
                        if (OnChangePet != null)
                            OnChangePet(index);
                    }
                }
            }

            /// <summary>
            /// 멀티 던전에서 클릭 가능하게 ON OFF 한다.
            /// </summary>
            /// <param name="isEnable"></param>
            public void SetEnableCollider(bool isEnable)
            {
                if (colPet != null)
                {
                    // Returns early when the collider is already in the requested state; a slot
                    // without a collider is left alone.
                    if (colPet.enabled == isEnable)
                        return;
                    colPet.enabled = isEnable;
                }
            }
        }
    }
}
