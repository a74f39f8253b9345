/*
 * Shows the world boss hall of fame and the normal ranking list in two scrolled tables, loading
 * both from the server. UpdateData is the single refresh point: on its first call it creates the
 * containers and sends the legend and rank requests, and each response calls it again to draw. The
 * normal list keeps one list per Mode, switched by the my-ranking button. The all-rank list grows
 * a page at a time when its camera reaches its bound, up to ten pages or until the server returns
 * a short page. Cached counts record what each table last drew, so a table is redrawn only when
 * its list size changed.
 */
using static Constants;
using DraggableHelperNamespace;
using Sfs2X.Entities.Data;
using System;
using System.Collections.Generic;
using UnityEngine;
namespace Window
{
    public class WorldBossRankingWindow : WindowObject
    {
        //-----------------------------------------------------------------------------------
        // [Controls] UI Controls
        //-----------------------------------------------------------------------------------

        private GameObject uiBase;

        /// <summary>
        /// Toggles between the all-rank and my-rank lists; its sprite shows pressed while in
        /// MyRank.
        /// </summary>
        private ButtonAdvancedHelper btnMyRank;

        private DraggableBarHelper barHelper_Legend;
        private DraggableBarHelper barHelper_Normal;
        //-----------------------------------------------------------------------------------
        // [Values] Value
        //-----------------------------------------------------------------------------------
        #region Event
        private enum Mode
        {
            AllRank,
            MyRank,
        }
        #endregion
        #region Value
        /// <summary>
        /// Selects which list in infoDic_NormalRank is shown and requested; reset to AllRank each
        /// time the window is shown.
        /// </summary>
        private Mode mode;
        /// <summary>
        /// Page number sent with every rank request; it starts at 1 and is advanced only by
        /// isCheckSendNormalRank, only for AllRank.
        /// </summary>
        private byte pageNum = 1;

        // ALL 랭킹 목록을 더이상 갱신할 필요가 없으면 true..
        private bool isMax;

        private readonly int COUNT_OF_A_PAGE = 10;// 한 페이지의 랭킹 목록에 나오는 유저 수..
        /// <summary>
        /// Paging stops once pageNum reaches this value, so the all-rank list holds at most 10
        /// pages of 10 rows, 100 entries.
        /// </summary>
        private readonly int MAX_PAGE_OF_WORLDBOSS_RANKING_LIST = 10;

        private List<DWorldBossLegend> infoList_LegendRank;
        private Dictionary<Mode, List<DWorldBossRank>> infoDic_NormalRank;

        /// <summary>
        /// Row counts each table drew last; -1 never equals a list size, so setting a count to -1
        /// forces the next UpdateData to redraw that table.
        /// </summary>
        private int count_infoList_LegendRank = -1;
        private int count_infoDic_NormalRank_All = -1;
        private int count_infoDic_NormalRank_MyRank = -1;

        /// <summary>
        /// Reads and writes go to the all-rank or my-rank count according to the current mode, so
        /// mode must be set before the count is reset.
        /// </summary>
        private int count_infoDic_NormalRank
        {
            get { return mode == Mode.AllRank ? count_infoDic_NormalRank_All : count_infoDic_NormalRank_MyRank; }
            set { if (mode == Mode.AllRank)
                    count_infoDic_NormalRank_All = value;
                else
                    count_infoDic_NormalRank_MyRank = value;
            }
        }
        #endregion

        #region Constant Value
        private const string PREFAB_PATH = "Public/UI/WorldBoss/";
        private string prefabName_Legend { get { return PREFAB_PATH + "Ranking Legend Bar"; } }
        private string prefabName_Normal { get { return PREFAB_PATH + "Ranking All Bar"; } }
        #endregion

        //-----------------------------------------------------------------------------------
        // [Functions] Main-Controll
        //-----------------------------------------------------------------------------------
        #region Main-Controll
        public WorldBossRankingWindow(GameObject uiBase)
        {
            this.uiBase = uiBase;
            

            foreach (UIButtonAdvanced buttonAdvanced in uiBase.GetComponentsInChildren<UIButtonAdvanced>())
            {
                switch (buttonAdvanced.name)
                {
                    case "Btn My Ranking":
                        btnMyRank = new ButtonAdvancedHelper(buttonAdvanced.gameObject);
                        btnMyRank.onClick = onClickedBtnMyRanking;
                        buttonAdvanced.transform.FindChild("Label").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Localize.E_LocalizeKey.A651);// 내 랭킹
                        break;
                }
            }

            UITableAdvanced uiTable_Legend = null;
            UITableAdvanced uiTable_Normal = null;
            UIDraggableCamera uiDraggableCamera_Legend = null;
            UIDraggableCamera uiDraggableCamera_Normal = null;

            // Each draggable camera is matched by name, and its table is the first UITableAdvanced
            // beneath it; both are used without null checks below.
            foreach (UIDraggableCamera uiDraggableCamera in uiBase.GetComponentsInChildren<UIDraggableCamera>())
            {
                switch(uiDraggableCamera.name)
                {
                    case "Camera Legend List":
                        uiDraggableCamera_Legend = uiDraggableCamera;
                        uiTable_Legend = uiDraggableCamera_Legend.GetComponentInChildren<UITableAdvanced>();
                        break;
                    case "Camera All List":
                        uiDraggableCamera_Normal = uiDraggableCamera;
                        uiTable_Normal = uiDraggableCamera_Normal.GetComponentInChildren<UITableAdvanced>();
                        break;
                }
            }
            foreach (UILabel label in uiBase.GetComponentsInChildren<UILabel>())
            {
                switch (label.name)
                {
                    case "Label Title All":
                        label.text = NGUILocalization.instance.Get(Localize.E_LocalizeKey.A649);// 전체 랭킹
                        break;
                    case "Label Title Legend":
                        label.text = NGUILocalization.instance.Get(Localize.E_LocalizeKey.A650);// 명예의 전당
                        break;
                }
            }

            uiTable_Legend.CallMethodName = "Download";
            uiTable_Normal.CallMethodName = "Download";
            // Only the normal list pages: reaching its bound calls sendProtocol_NormalRank, which
            // asks for the next all-rank page when allowed.
            uiDraggableCamera_Normal.mEventType = UIDraggableCamera.EventType.ResetDown;
            uiDraggableCamera_Normal.OnBound = sendProtocol_NormalRank;
            barHelper_Legend = new DraggableBarHelper(uiTable_Legend, uiDraggableCamera_Legend, prefabName_Legend, false, false);
            barHelper_Normal = new DraggableBarHelper(uiTable_Normal, uiDraggableCamera_Normal, prefabName_Normal, false, false);
        }
        #endregion
        //-----------------------------------------------------------------------------------
        #region PropertyField
        private WorldBossErrorType e
        {
            get { return UIManagerBase<WorldBossUIManager>.Instance.ErrorType; }
        }
        private DWorldBoss worldBossData
        {
            // Any state other than SUCCESS shows the previous boss here, which differs from the
            // entrance window's rule.
            get { return e == WorldBossErrorType.SUCCESS ? UIManagerBase<WorldBossUIManager>.Instance.CurData : UIManagerBase<WorldBossUIManager>.Instance.PreData; }
        }
        private byte inProgressNum
        {
            // Sent as field "2": 1 while the state is SUCCESS and the current boss is used,
            // otherwise 0.
            get { return e == WorldBossErrorType.SUCCESS ? (byte)1 : (byte)0; }
        }
        private byte isMyRankingNum
        {
            // Sent as field "3": 1 requests the my-rank list, 0 the all-rank list.
            get { return mode == Mode.MyRank ? (byte)1 : (byte)0; }
        }
        #endregion
        //-----------------------------------------------------------------------------------
        // []-SceneConfigWindow overrides

        public override void Destroy()
        {
        }

        public override void ShowWindow(bool show)
        {
            if (uiBase.activeSelf != show)
            {
                uiBase.SetActive(show);
            }
            if (show)
            {
                // Showing resets to AllRank and forces the normal table to redraw; the loaded
                // lists, pageNum and isMax are kept.
                init();
            }

            base.ShowWindow(show);
        }
        private void init()
        {
            mode = Mode.AllRank;
            // Runs after mode is set, so the property clears the AllRank count.
            count_infoDic_NormalRank = -1;
        }

        public override void UpdateData()
            {
                if (worldBossData == null)
                {
                    UIManagerBase<WorldBossUIManager>.Instance.ShowErrorMessage(e);
                    return;
                }
            // needMore marks that a request was just sent; drawing waits until that response calls
            // UpdateData again.
            bool needMore = false;

            if(infoList_LegendRank == null)
            {
                needMore = true;
                infoList_LegendRank = new List<DWorldBossLegend>();
                // The list is created before sending so the response handler has a list to append
                // to.
                Protocol.WORLDBOSS_LEGEND.Send(onResponseWorldbossLegend);
            }
            if(infoDic_NormalRank == null)
            {
                needMore = true;
                // Capacity is the number of Mode values; the per-mode lists themselves are added
                // by isCheckSendNormalRank.
                infoDic_NormalRank = new Dictionary<Mode, List<DWorldBossRank>>(Enum.GetValues(typeof(Mode)).Length);
                sendProtocol_NormalRank();
            }

            if (!needMore)
            {
                // The button sprite mirrors the mode: pressed while the my-rank list is shown.
                btnMyRank.ButtonImage = mode == Mode.AllRank ? "btnBase" : "btnBasePressed";

                if (count_infoList_LegendRank != infoList_LegendRank.Count)
                {
                    count_infoList_LegendRank = infoList_LegendRank.Count;
                    barHelper_Legend.SetData(infoList_LegendRank, 0, true, false, true);
                }
                // Redraws only when the current mode's list size differs from the last drawn
                // count, for example after a new page adds 10 rows.
                if (count_infoDic_NormalRank != infoDic_NormalRank[mode].Count)
                {
                    count_infoDic_NormalRank = infoDic_NormalRank[mode].Count;
                    barHelper_Normal.SetData(infoDic_NormalRank[mode], 0, true, false, true);
                }
            }
        }

        /// <summary>
        /// Decides whether a rank request should go out, and advances the page. A mode seen for the
        /// first time gets an empty list and is requested at the current page without advancing.
        /// After that, only AllRank can ask again, and only while isMax is false and fewer than ten
        /// pages have been fetched; for example, a bound event at pageNum 3 moves it to page 4.
        /// MyRank is fetched once.
        /// </summary>
        private bool isCheckSendNormalRank(bool isIncreasePage)
        {
            if (!infoDic_NormalRank.ContainsKey(mode))
            {
                infoDic_NormalRank.Add(mode, new List<DWorldBossRank>());
                return true;
            }

            if(mode == Mode.AllRank)
            {
                if (isMax)
                    return false;
                if (isIncreasePage && pageNum < MAX_PAGE_OF_WORLDBOSS_RANKING_LIST)
                {
                    ++pageNum;
                    return true;
                }
            }
            return false;
        }
        
        /// <summary>
        /// Used on first load and as the camera bound callback; passing true lets an already loaded
        /// AllRank list move to its next page.
        /// </summary>
        private void sendProtocol_NormalRank()
        {
            if (worldBossData == null)
            {
                UIManagerBase<WorldBossUIManager>.Instance.ShowErrorMessage(e);
                return;
            }
            if (isCheckSendNormalRank(true))
            {
                SFSObject sendData = SFSObject.NewInstance();
                sendData.PutInt("1", worldBossData.boss_seq);
                sendData.PutByte("2", inProgressNum);
                sendData.PutByte("3", isMyRankingNum);
                sendData.PutByte("4", pageNum);
                // The mode is captured so that a response arriving after the user toggles mode is
                // still added to the list that requested it.
                Mode requestMode = mode;
                Protocol.WORLDBOSS_RANK.Send((s, o, r) => onResponseWorldbossRank(s, o, r, requestMode), sendData);
            }
        }

        /// <summary>
        /// Used by the my-ranking toggle. It requests only a mode that has no list yet; otherwise
        /// it runs action at once, which redraws from the cached list.
        /// </summary>
        private void sendProtocol_NormalRank(Action action)
        {
            if (worldBossData == null)
            {
                UIManagerBase<WorldBossUIManager>.Instance.ShowErrorMessage(e);
                return;
            }
            if (isCheckSendNormalRank(false))
            {
                SFSObject sendData = SFSObject.NewInstance();
                sendData.PutInt("1", worldBossData.boss_seq);
                sendData.PutByte("2", inProgressNum);
                sendData.PutByte("3", isMyRankingNum);
                sendData.PutByte("4", pageNum);
                Mode requestMode = mode;
                Protocol.WORLDBOSS_RANK.Send((s, o, r) => onResponseWorldbossRank(s, o, r, requestMode), sendData);
            }
            else if (action != null)
                action();
        }

        #region On Event
        private void onClickedBtnMyRanking(GameObject go)
        {
            SoundManager.Instance.PlayEffect("Effect/UI/chat-out", 0.0f);

            // Flips the mode and clears the new mode's drawn count, so the table redraws even when
            // both lists have the same size.
            mode = mode == Mode.AllRank ? Mode.MyRank : Mode.AllRank;
            count_infoDic_NormalRank = -1;
            sendProtocol_NormalRank(((WindowObject)this).UpdateData);
        }
        #endregion
        #region Res
        /// <summary>
        /// Appends each hall of fame entry to the list created in UpdateData and then redraws; on
        /// failure only the server message is shown.
        /// </summary>
        private void onResponseWorldbossLegend(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
        {
            if (isSuccess)
            {
                if (sfsObject.ContainsKey("1"))// 명예의 전당 목록
                {
                    ISFSArray list = sfsObject.GetSFSArray("1");

                    for (int i = 0; i < list.Count; i++)
                    {
                        DWorldBossLegend info = new DWorldBossLegend();
                        SFSObjectUtil.setSFSObjectToObjectData(list.GetSFSObject(i), info);
                        DSLog.AddDebug(info);
                        infoList_LegendRank.Add(info);
                    }
                }

                UpdateData();
            }
            else
            {
                GlobalMessageBox.Show(rCode.Message);
            }
        }

        private void onResponseWorldbossRank(bool isSuccess, SFSObject sfsObject, ResultCode rCode, Mode requestMode)
        {
            if (isSuccess)
            {
                int listCount = 0;
                if (sfsObject.ContainsKey("1"))// 보스 랭킹 목록
                {
                    ISFSArray list = sfsObject.GetSFSArray("1");

                    listCount = list.Count;
                    for (int i = 0; i < list.Count; i++)
                    {
                        DWorldBossRank info = new DWorldBossRank();
                        SFSObjectUtil.setSFSObjectToObjectData(list.GetSFSObject(i), info);
                        DSLog.AddDebug(info);
                        // Rows are appended, so successive pages build one growing list per mode.
                        infoDic_NormalRank[requestMode].Add(info);
                    }
                }

                if (requestMode == Mode.AllRank)
                {
                   // A page shorter than COUNT_OF_A_PAGE is taken as the last one; for example, 7
                   // rows sets isMax and stops further all-rank paging.
                   if (listCount == 0 || listCount < COUNT_OF_A_PAGE)
                        isMax = true;
                }
            }
            else
            {
                GlobalMessageBox.Show(rCode.Message);
            }
            // Called on failure too, so the table keeps showing whatever was already loaded.
            UpdateData();
        }
        #endregion
    }
}
