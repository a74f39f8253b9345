/*
 * Shows a friend's detail panel: league, achievement count, cleared chapters, level, name and a
 * character model. The constructor resolves every label and sprite by fixed child paths under the
 * given UI object. It builds a ten-entry chapter list from children named 01 to 10 and a six-entry
 * league table, and readies a FriendData on a player object found three levels above the panel.
 * Either ShowFriendDetailInfo overload then writes the detail numbers into those cached references
 * and rebuilds the model. The two differ only in whether the name and FriendData come from a
 * costume info or a simple info.
 */
using static Constants;
using JobSystem;
using UnityEngine;

namespace Window
{
    /// <summary>
    /// ShowWindow switches only uiObject; the userName object given to the constructor is not
    /// toggled here.
    /// </summary>
    public class FriendInfoWindow : WindowObject
    {
        /// <summary>
        /// FriendInfo UI 用 게임오브젝트
        /// </summary>
        private GameObject uiObject;
        private GameObject userName;
        private UILabel labelAchievementNumber;
        private UILabel labelChapterNumber;
        private UILabel labelLeagueName;
        private UILabel labelLevel;
        private UILabel labelName;
        private UILabel labelMainName;
        private UISprite spriteIconLeague;

        private GameObject objPlayer;

        private UIOccupationIcon mOccupationIcon;

        /// <summary>
        /// Display text and icon name for one league grade, built once in the constructor.
        /// </summary>
        private struct LeagueNameStruct
        {
            public string LeagueName;
            public string LeagueIconName;

            public LeagueNameStruct(string leagueName_, string leagueIconName_, bool isAutoTrans)
            {
                // Graded leagues are wrapped in an NGUI color tag, [6a1b00] to [-], with the A299
                // text added after the grade name; the None entry keeps the plain name.
                LeagueName = isAutoTrans ? "[6a1b00]" + leagueName_ + NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A299) + "[-]" : leagueName_;
                // Icon sprite names are "Icon League " plus the grade word, such as Icon League
                // Gold.
                LeagueIconName = "Icon League " + leagueIconName_;
            }
        }
        /// <summary>
        /// 리그 이름에 대한 표시 정보
        /// </summary>
        private System.Collections.Generic.List<LeagueNameStruct> leagueInfoList = new System.Collections.Generic.List<LeagueNameStruct>(6);

        /// <summary>
        /// Pairs one chapter's clear sprite with the base object shown while that chapter is not
        /// cleared.
        /// </summary>
        private struct ClearChapterStruct
        {
            public UISprite spriteChapter;
            public GameObject goChapter;

            public ClearChapterStruct(UISprite spriteChapter, GameObject goChapter)
            {
                this.spriteChapter = spriteChapter;
                this.goChapter = goChapter;
            }

            /// <summary>
            /// 챞_ 클리어했는지에 대한 정보를 세팅합니다.
            /// </summary>
            public void SetData(bool isActive, int index)
            {
                // Index is zero-based and sprite names one-based: index 2 cleared gives
                // Clear_Ch03, and any uncleared chapter uses Ch Base.
                spriteChapter.spriteName = isActive ? "Clear_Ch" + (index + 1).ToString("00") : "Ch Base";

                // Keeps goChapter in the opposite state to isActive, switching it only when it
                // currently matches.
                if (goChapter.activeSelf == isActive)
                    goChapter.SetActive(!isActive);
            }
        }
        /// <summary>
        /// 챞_ 클리어했는지에 대한 정보
        /// </summary>
        private System.Collections.Generic.List<ClearChapterStruct> chapterInfoList = new System.Collections.Generic.List<ClearChapterStruct>(10);

        /// <summary>
        /// Joined with the level number, giving text like Lv. 25.
        /// </summary>
        private readonly string LABEL_LEVEL = "Lv. ";

        public FriendInfoWindow(GameObject uiObject, GameObject userName)
        {
            this.uiObject = uiObject;
            this.userName = userName;
            Transform tfMain = uiObject.transform;

            // These paths must match the prefab's child names exactly for the lookups to find
            // their components.
            spriteIconLeague = tfMain.FindChild("Icon League").GetComponent<UISprite>();

            Transform tfLabel = tfMain.FindChild("Label");

            labelAchievementNumber = tfLabel.FindChild("Label Achivement Number").GetComponent<UILabel>();
            labelChapterNumber = tfLabel.FindChild("Label Chapter Number").GetComponent<UILabel>();
            labelLeagueName = tfLabel.FindChild("Label League Name").GetComponent<UILabel>();
            labelLevel = tfLabel.FindChild("Label Level").GetComponent<UILabel>();
            labelName = tfLabel.FindChild("Label Name").GetComponent<UILabel>();

            tfLabel.FindChild("Label Achivement").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Localize.E_LocalizeKey.A530);
            tfLabel.FindChild("Label Chapter Clear").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Localize.E_LocalizeKey.A531);
            tfLabel.FindChild("Label League").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Localize.E_LocalizeKey.A532);

            // 참_ Texture가 아닌 스프라이트입니다.
            Transform tfSprite = tfMain.FindChild("Chpater Clear Image");
            Transform tfChapterBase = tfMain.FindChild("Base").FindChild("Chapter Base");

            // Cleared before filling so the list holds exactly ten entries.
            chapterInfoList.Clear();
            string indexName = string.Empty;
            for (int i = 1; i <= 10; ++i)
            {
                indexName = i.ToString("00");
                // Children with the same two-digit name under both parents are paired, so list
                // position i holds chapter i + 1.
                chapterInfoList.Add(new ClearChapterStruct(tfSprite.FindChild(indexName).GetComponent<UISprite>(), tfChapterBase.FindChild(indexName).gameObject));
            }

            leagueInfoList.Clear();
            // List order is the lookup order for league_grade: 0 None, 1 Beginner, 2 Rookie, 3
            // Bronze, 4 Silver, 5 Gold.
            leagueInfoList.Add(new LeagueNameStruct(LeagueEnum.GetGradeName(LeagueEnum.LeagueGradeType.None), "None", false));
            leagueInfoList.Add(new LeagueNameStruct(LeagueEnum.GetGradeName(LeagueEnum.LeagueGradeType.Beginner), "Beginner", true));
            leagueInfoList.Add(new LeagueNameStruct(LeagueEnum.GetGradeName(LeagueEnum.LeagueGradeType.Rookie), "Rookie", true));
            leagueInfoList.Add(new LeagueNameStruct(LeagueEnum.GetGradeName(LeagueEnum.LeagueGradeType.Bronze), "Bronze", true));
            leagueInfoList.Add(new LeagueNameStruct(LeagueEnum.GetGradeName(LeagueEnum.LeagueGradeType.Silver), "Silver", true));
            leagueInfoList.Add(new LeagueNameStruct(LeagueEnum.GetGradeName(LeagueEnum.LeagueGradeType.Gold), "Gold", true));

            //  cha_ cost
            objPlayer = tfMain.parent.parent.parent.FindChild("Player UI").FindChild("Player").gameObject;
            // The model sits outside this panel, three parents up under Player UI/Player; a
            // FriendData is added there if absent so both Show methods can fill it.
            if (objPlayer.GetComponent<FriendData>() == null)
                objPlayer.AddComponent<FriendData>();

            Transform tfUserName = userName.transform;
            labelMainName = tfUserName.FindChild("labelUserName").GetComponent<UILabel>();
            Transform tfOccupation = tfUserName.FindChild("Icon Occupation");
            // The occupation icon is optional; without that child mOccupationIcon stays null and
            // the Show methods skip it.
            if (tfOccupation)
            {
                mOccupationIcon = tfOccupation.GetComponent<UIOccupationIcon>();
                if (mOccupationIcon == null)
                    mOccupationIcon = tfOccupation.gameObject.AddComponent<UIOccupationIcon>();
            }
        }

        public override void Destroy()
        {
        }

        public override void ShowWindow(bool show)
        {
            uiObject.SetActive(show);
        }

        public override void UpdateData()
        {
        }

        /// <summary>
        /// 친_ 상세 정보를 보여주는 메서드
        /// </summary>
        public void ShowFriendDetailInfo(DFriendCostumeInfo costumeInfo_, DFriendDetailInfo detailInfo_)
        {
            // 리_  set
            int leagueIndex = detailInfo_.league_grade;

            // 아_ 배_이므로 클_ be
            int chapterClearCount = detailInfo_.chapt_no;

            // 리_  int be
            if (leagueIndex < 0 || leagueIndex >= leagueInfoList.Count)
                leagueIndex = 0;

            // A grade below 0 or past the last entry falls back to index 0, so league_grade 7
            // shows the None name and icon.
            string leagueName = leagueInfoList[leagueIndex].LeagueName;
            string leagueIconName = leagueInfoList[leagueIndex].LeagueIconName;

            // The total is the count of the locally loaded achievement table, giving text like
            // 12/80 for 12 achieved.
            labelAchievementNumber.text = detailInfo_.achieve_count + "/" + AchievementDataManager.Instance.AchieveDataDic.Count;
            // The cleared count is printed as received, while the denominator is always the ten
            // chapters.
            labelChapterNumber.text = chapterClearCount + "/" + chapterInfoList.Count;

            // 리_ 칠 옣_니다.
            labelLeagueName.text = leagueName;
            spriteIconLeague.spriteName = leagueIconName;

            // no. sets
            labelLevel.text = LABEL_LEVEL + detailInfo_.level;

            // 챞_ 력_
            for (int i = 0; i < chapterInfoList.Count; ++i)
            {
                // With chapt_no 3, indices 0 to 2 show their clear sprites and the rest Ch Base; 0
                // or less clears none and 10 or more clears all.
                bool isActive = (i < chapterClearCount);
                chapterInfoList[i].SetData(isActive, i);
            }

            //  cha_ cost
            labelName.text = costumeInfo_.name;
            // The panel label and the separate user name label get the same name, the latter only
            // when it was found.
            if (labelMainName != null)
                labelMainName.text = costumeInfo_.name;

            if (mOccupationIcon != null)
            {
                mOccupationIcon.SetActiveIcon(detailInfo_.trial_tower_char == 1);
            }

            //  cha_ cost
            objPlayer.GetComponent<FriendData>().SettingFriendCoustumeInfo(costumeInfo_);
            // FriendData is filled first, since the model is built from it on objPlayer.
            CharacterManager.Instance.CreateCharacterWithFriendData(objPlayer, true, true);
        }

        // FriendData에서 첈_정보 받_니다.
        public void ShowFriendDetailInfo(DCharSimpleInfo simpleInfo_, DFriendDetailInfo detailInfo_)
        {
            // 리_  set
            int leagueIndex = detailInfo_.league_grade;

            // 아_ 배_이므로 클_ be
            int chapterClearCount = detailInfo_.chapt_no;

            // 리_  int be
            if (leagueIndex < 0 || leagueIndex >= leagueInfoList.Count)
                leagueIndex = 0;

            // Same steps as the costume overload; only the name source and the FriendData setter
            // differ.
            string leagueName = leagueInfoList[leagueIndex].LeagueName;
            string leagueIconName = leagueInfoList[leagueIndex].LeagueIconName;

            labelAchievementNumber.text = detailInfo_.achieve_count + "/" + AchievementDataManager.Instance.AchieveDataDic.Count;
            labelChapterNumber.text = chapterClearCount + "/" + chapterInfoList.Count;

            // 리_ 칠 옣_니다.
            labelLeagueName.text = leagueName;
            spriteIconLeague.spriteName = leagueIconName;

            // no. sets
            labelLevel.text = LABEL_LEVEL + detailInfo_.level;

            // 챞_ 력_
            for (int i = 0; i < chapterInfoList.Count; ++i)
            {
                bool isActive = (i < chapterClearCount);
                chapterInfoList[i].SetData(isActive, i);
            }

            //  cha_ cost
            labelName.text = simpleInfo_.name;
            if (labelMainName != null)
                labelMainName.text = simpleInfo_.name;
            if (mOccupationIcon != null)
            {
                mOccupationIcon.SetActiveIcon(detailInfo_.trial_tower_char == 1);
            }

            //  cha_ cost
            objPlayer.GetComponent<FriendData>().SettingFriendSimpleInfo(simpleInfo_);
            // FriendData was filled through SettingFriendSimpleInfo just before, so the model is
            // built from the simple info.
            CharacterManager.Instance.CreateCharacterWithFriendData(objPlayer, true, true);
        }
    } // class end
} // namespace end
