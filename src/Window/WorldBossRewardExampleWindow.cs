/*
 * Shows a world boss reward preview window with two tabs, ranking rewards and participation
 * rewards, each listed in a draggable bar list. The constructor finds child controls by name,
 * wires the two tab buttons and loads reward lists from WorldBossDataManager into a dictionary
 * keyed by mode. Clicking a tab goes through the mMode setter, which on a real change plays a
 * sound and calls UpdateData to swap the title, tab button states and list contents. ShowWindow
 * resets the mode to Rank each time the window opens.
 */
using UnityEngine;
using System.Collections.Generic;
using DraggableHelperNamespace;
using WorldBossReward;

namespace Window
{
    public class WorldBossRewardExampleWindow : WindowObject
    {

        #region Define

        private enum E_Mode
        {
            Rank = 0,
            /// <summary>
            /// Percent shares the value 0 with Rank, so both names are the same dictionary key and
            /// percent rewards land in the Rank list.
            /// </summary>
            Percent = 0,
            Enter = 1
        }

        #endregion

        #region 외부 주입

        GameObject uiBase = null;    //기본 UI 원형 최상위 오브젝트

        #endregion

        #region Contol

        UILabel labelTitle = null;            //타이틀

        /// <summary>
        /// Current tab, read by UpdateData to choose the title, the button states and which reward
        /// list is shown.
        /// </summary>
        E_Mode mode = E_Mode.Rank;            // 정보 타입

        #region Helper

        DraggableBarHelper barHelper;         //리스트 컨트롤용 드레그바 핼퍼
        ButtonAdvancedHelper btnEnter;        // 입장 정보확인 버튼핼퍼
        ButtonAdvancedHelper btnRank;         // 랭킹 정보확인 버튼핼퍼

        #endregion

        #endregion

        #region Window

        /// <summary>
        /// Instance field initializers run before the constructor body, so both localized titles
        /// are fetched once, when the window is built.
        /// </summary>
        readonly string TITLE_RANK = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A731) as string;   //"랭킹 보상"
        readonly string TITLE_ENTER = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A654)as string;   //"참여 보상"

        #endregion

        #region Data

        //UI Mode에 의한 맵핑 핼퍼
        Dictionary<E_Mode, List<WorldBossRewardData>> infoDic_WorldBossReward;

        #endregion

        #region Sort

        //Rank Sort
        static Dictionary<string, int> rankSortOrder;

        //Percent Sort
        static Dictionary<string, int> percentSortOrder;

        //Enter Sort
        static Dictionary<string, int> enterSortOrder;

        #endregion

        #region MakeUI2

        //리스트 바 프리팹 명
        private string prefabName { get { return "Public/UI/WorldBoss/" + "Reward Example Bar"; } }

        #endregion

        public WorldBossRewardExampleWindow(GameObject uiBase)
        {
            #region Init Set

            this.uiBase = uiBase;

            #endregion

            #region  Get UI Component

            foreach(var cp in uiBase.GetComponentsInChildren<UIButtonAdvanced>())
            {
                switch(cp.name)
                {
                    case "Btn Ranking Reward":
                        {
                            btnRank = new ButtonAdvancedHelper(cp.gameObject, "btnBase", "btnBasePressed");

                            // Goes through the mMode property rather than the field, so the sound
                            // and refresh happen only when the tab actually changes.
                            btnRank.onClick = delegate(GameObject go)
                            {
                                // mode set
                                mMode = E_Mode.Rank;
                            };

                            //Text
                            cp.transform.FindChild("Label").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A655) as string;
                        } break;
                    case "Btn Join Reward":
                        {
                            btnEnter = new ButtonAdvancedHelper(cp.gameObject, "btnBase", "btnBasePressed");

                            btnEnter.onClick = delegate(GameObject go)
                            {
                                // mode set
                                mMode = E_Mode.Enter;
                            };

                            //Text
                            cp.transform.FindChild("Label").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A656) as string;
                        } break;
                }
            }

            foreach (var cp in uiBase.GetComponentsInChildren<UILabel>())
            {
                switch(cp.name)
                {
                    case "Label Title":
                        {
                            labelTitle = cp;
                        } break;
                }
            }

            UITableAdvanced useTable = null;
            UIDraggableCamera useDraggbleCamera = null;

            foreach(var cp in uiBase.GetComponentsInChildren<UIDraggableCamera>())
            {
                switch(cp.name)
                {
                    case "Camera Reward Example":
                        {
                            useDraggbleCamera = cp;
                            // The table is searched only under the matched camera; both stay null
                            // if no camera child has this name.
                            useTable = useDraggbleCamera.GetComponentInChildren<UITableAdvanced>();
                        } break;
                }
            }

            barHelper = new DraggableBarHelper(useTable, useDraggbleCamera, prefabName, false, false);

            #endregion

            #region Set Data

            //Dictionary UI 컨트롤 Reward 정보 Set
            infoDic_WorldBossReward = new Dictionary<E_Mode, List<WorldBossRewardData>>();
            // Rank is added first; the Percent call then finds the same key and appends, so the
            // Rank tab lists rank entries followed by percent entries.
            setRewardDicHelper(E_Mode.Rank, E_WorldBossReewardType.Rank);                    //랭킹 정보
            setRewardDicHelper(E_Mode.Rank, E_WorldBossReewardType.Percent);                 //퍼센트 정보
            setRewardDicHelper(E_Mode.Enter, E_WorldBossReewardType.Enter);                  // 참여 정보

            #endregion
        }

        //모드 정보 Set
        E_Mode mMode
        {
            set
            {
                // Reselecting the current mode does nothing: no sound and no redraw.
                if (mode != value)
                {
                    mode = value;
                    SoundManager.Instance.PlayEffect("Effect/UI/chat-out", 0f);
                    // Redraw happens after the field is updated, because UpdateData reads mode.
                    UpdateData();
                }
            }
        }

        #region Base Set

        //파괴자 (파괴)
        public override void Destroy()
        {
        }

        //Dictionary UI 컨트롤 Reward 정보 Set 핼퍼 메소드
        void setRewardDicHelper(E_Mode mode, E_WorldBossReewardType rewardType)
        {
            // An existing key means an earlier call stored a list for this mode, so the new data
            // is appended to that stored list instead of replacing it.
            if(infoDic_WorldBossReward.ContainsKey(mode))
            {
                //추가 해준다.. 리스트가 이미 존재하기때문
                infoDic_WorldBossReward[mode].AddRange(WorldBossDataManager.Instance.GetWorldBossRewardData(rewardType));
            }
            else
            {
                infoDic_WorldBossReward.Add(mode, WorldBossDataManager.Instance.GetWorldBossRewardData(rewardType));
            }
        }

        #endregion

        #region ShowUI

        //UI Show 액션 매서드
        public override  void ShowWindow(bool show)
        {
            // Toggles the root object only when its active state differs from the request.
            if(uiBase.activeSelf != show)
                uiBase.SetActive(show);

            // Writes the field directly, skipping the setter's sound and refresh; the window
            // always reopens on the Rank tab.
            if (show)
                mode= E_Mode.Rank;

            base.ShowWindow(show);
        }

        // UI Update 매서드 
        public override  void UpdateData()
        {
            #region Rabel Popup

            // Only two cases are needed because Percent has the same value as Rank.
            switch (this.mode)
            {
                case E_Mode.Rank:
                    labelTitle.text=TITLE_RANK;
                    break;
                case E_Mode.Enter:
                    labelTitle.text = TITLE_ENTER;
                    break;
            }

            #endregion

            //버튼 Enale
            btnRank.SetButtonEnable(mode != E_Mode.Rank);
            // Each tab button is enabled only while its mode is not current, e.g. in Enter mode
            // Rank is clickable and Enter is not; the dictionary lookup below always finds Rank or
            // Enter, since the constructor adds both keys.
            btnEnter.SetButtonEnable(mode != E_Mode.Enter);

            //BarHelper 설정
            barHelper.SetData(infoDic_WorldBossReward[mode], 0, true, false, true);
        }

        #endregion
    }
}
