/*
 * Shows the dungeon list as pages of DungeonContent slots. The constructor finds the left and
 * right arrows and the page label under uiInven, and takes every direct child of uiDungeonList as
 * a slot, adding a DungeonContent where one is missing; the slot count is the page size. Showing
 * the window copies the dungeon list and resets to page 1. UpdateData fills the slots of the
 * current page, and the arrows change the page and call UpdateData again.
 */
using UnityEngine;
using System.Collections.Generic;
using DungeonDataNamespace;

namespace Window
{
    public class DungeonContentsWindow : WindowObject
    {
        private ButtonAdvancedHelper btnL;
        private ButtonAdvancedHelper btnR;

        private List<DungeonContent> dungeonContentList = new List<DungeonContent>();

        private UILabel labelPage;

        List<DungeonDataNamespace.DungeonData> dungeonDataList;
        private int page;
        private int maxPage;

        public DungeonContentsWindow(GameObject uiInven, GameObject uiDungeonList)
        {
            foreach (UIButtonAdvanced ex_Btn in uiInven.GetComponentsInChildren<UIButtonAdvanced>())
            {
                switch (ex_Btn.name)
                {
                    case "Inven Arrow L":
                        btnL = new ButtonAdvancedHelper(ex_Btn.gameObject);
                        break;
                    case "Inven Arrow R":
                        btnR = new ButtonAdvancedHelper(ex_Btn.gameObject);
                        break;
                }

                // Stops once both arrows are found.
                if (btnL != null && btnR != null) break;
            }

            bool set_Label = false;
            foreach (UILabel uilabel_ in uiInven.GetComponentsInChildren<UILabel>())
            {
                switch (uilabel_.name)
                {
                    case "Page Label":
                        set_Label = true;
                        labelPage = uilabel_;
                        break;
                }

                if (set_Label) break;
            }


            DungeonContent dc = null;
            //  던전 슬롯 포함
            foreach (Transform tr_dungeon in uiDungeonList.transform)
            {
                dc = tr_dungeon.GetComponent<DungeonContent>();
                if(dc == null)
                {
                    dc = tr_dungeon.gameObject.AddComponent<DungeonContent>();
                }
                dungeonContentList.Add(dc);
            }

            btnL.onClick = onClickBtnL;
            btnR.onClick = onClickBtnR;
        }


        public override void ShowWindow(bool show)
        {
            if (show) init();
            base.ShowWindow(show);
        }

        #region MyRegion
        private void init()
        {
            if (DungeonDataManager.Instance.DungeonDataList != null)
            {
                // The list is copied, so later changes to the manager's list do not shift the
                // pages until the window is shown again; when the manager's list is null, the
                // earlier copy stays.
                this.dungeonDataList = new List<DungeonDataNamespace.DungeonData>(DungeonDataManager.Instance.DungeonDataList);
            }
            this.page = 1;
            // Ceiling division: 7 dungeons over 3 slots gives (7 + 3 - 1) / 3 = 3 pages.
            this.maxPage = dungeonDataList == null ? 1 : (dungeonDataList.Count + this.dungeonContentList.Count - 1) / this.dungeonContentList.Count;
        }
        #endregion

        public override void UpdateData()
        {
            #region 던전 리스트
            int tmpInt;
            for (int i = 0; i < dungeonContentList.Count; i++)
            {
                // Index into the data for slot i: on page 2 with 3 slots, slot 1 shows entry 4.
                tmpInt = (page - 1) * dungeonContentList.Count + i;

                // With no list every slot is hidden. On the last page the slots past the end are
                // hidden too: with 7 dungeons and 3 slots, page 3 fills only slot 0.
                if (dungeonDataList == null) dungeonContentList[i].Hide();
                else if (tmpInt < dungeonDataList.Count)
                {
                    dungeonContentList[i].SetData(dungeonDataList[tmpInt]);
                }
                else
                {
                    // 일치하는 데이터가 없으면 숨김
                    dungeonContentList[i].Hide();
                }
            }
            #endregion

            // 페이지 라벨 갱신
            labelPage.text = (page + " / " + maxPage);
        }

        #region MyRegion
        public override void Destroy()
        {
            
        }

        private void onClickBtnL(GameObject go)
        {
            // The arrows keep the page within 1 to maxPage and redraw only when the page actually
            // changes.
            if (page > 1)
            {
                page -= 1;
                UpdateData();
            }
        }

        private void onClickBtnR(GameObject go)
        {
            if (page < maxPage)
            {
                page += 1;
                UpdateData();
            }
        }
        #endregion
    }
}
