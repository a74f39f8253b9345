/*
 * Shows the matched opponent's main character before a tag match: job, level, name, equipment,
 * league icon, score, attack and defense, plus a ready countdown. UpdateData resolves the opponent
 * through MultiDungeonManager in three steps (main character index, then CID, then character
 * data), fills the panel and restarts the countdown. The countdown's change handler writes the
 * waiting text once the dungeon scene has finished loading. When the count ends, the handler hides
 * the countdown and calls AutoReady on the league item window. WaitOppReady, StopCount and GetTIme
 * let other code react to the opponent readying, halt the count or read it.
 */
using UnityEngine;
using static Constants;
using E_LocalizeKey = Constants.Localize.E_LocalizeKey;

namespace Window
{
    /// <summary>
    /// 캐릭터 정보창(상대)
    /// </summary>
    public class TagMatchEnemyInfoWindow : WindowObject
    {
        #region 변수
        #region private
        /// <summary>
        /// 게임오브젝트
        /// </summary>
        private GameObject uiObject;

        /// <summary>
        /// 기본 이미지 파이터
        /// </summary>
        private GameObject goDefaultFighter;
        /// <summary>
        /// 기본 이미지 매지션
        /// </summary>
        private GameObject goDefaultMagician;
        /// <summary>
        /// 기본 이미지 시프
        /// </summary>
        private GameObject goDefaultThief;

        // UI
        /// <summary>
        /// 준비중 라벨
        /// </summary>
        private UILabel labelWait;
        /// <summary>
        /// 직업 라벨
        /// </summary>
        private UILabel labelJob;
        /// <summary>
        /// 레벨 라벨
        /// </summary>
        private UILabel labelLevel;
        /// <summary>
        /// 이름 라벨
        /// </summary>
        private UILabel labelName;
        /// <summary>
        /// 점수 라벨
        /// </summary>
        private UILabel labelScore;
        /// <summary>
        /// 공격력 라벨
        /// </summary>
        private UILabel labelAtk;
        /// <summary>
        /// 방어력 라벨
        /// </summary>
        private UILabel labelDef;
        /// <summary>
        /// 리그 이미지
        /// </summary>
        private UISprite spriteIcon;

        // 인벤토리 아이템
        /// <summary>
        /// 인벤토리 아이템 무기
        /// </summary>
        private InventoryItemInfo infoWeapon;
        /// <summary>
        /// 인벤토리 아이템 갑옷
        /// </summary>
        private InventoryItemInfo infoArmor;
        /// <summary>
        /// 인벤토리 아이템 반지1
        /// </summary>
        private InventoryItemInfo infoRing1;
        /// <summary>
        /// 인벤토리 아이템 반지2
        /// </summary>
        private InventoryItemInfo infoRing2;
        /// <summary>
        /// 인벤토리 아이템 이어링1
        /// </summary>
        private InventoryItemInfo infoEaring1;
        /// <summary>
        /// 인벤토리 아이템 이어링2
        /// </summary>
        private InventoryItemInfo infoEaring2;
        #endregion

        /// <summary>
        /// Drives the countdown on the time label. It is shared by UpdateData, WaitOppReady,
        /// StopCount, GetTIme and changeTime.
        /// </summary>
        private LabelCountHelper mLabelCountHelper;
        #endregion
        #region public
        /// <summary>
        /// 생성자
        /// </summary>
        public TagMatchEnemyInfoWindow(GameObject uiObject)
        {
            #region 변수 할당
            this.uiObject = uiObject;

            Transform tr = uiObject.transform;

            Transform trBase = tr.FindChild("base");
            UILabel label = trBase.FindChild("Label (Title)").GetComponent<UILabel>();
            label.text = Localize.GetText(E_LocalizeKey.A1116);

            labelWait = trBase.FindChild("Label (Wait)").GetComponent<UILabel>();
            GameObject goTime = trBase.FindChild("Label (Time)").gameObject;
            // An existing helper on the label is reused, so only one countdown component drives
            // it.
            mLabelCountHelper = goTime.GetComponent<LabelCountHelper>();
            if (mLabelCountHelper == null)
                mLabelCountHelper = goTime.AddComponent<LabelCountHelper>();
            mLabelCountHelper.IsRealTime = true;
            mLabelCountHelper.TextFormat = LabelCountHelper.E_TextFormat.Format;
            mLabelCountHelper.StrStringFormat = Localize.GetText(E_LocalizeKey.A711);
            // When the count ends, the label is hidden and the league item window's AutoReady
            // runs.
            mLabelCountHelper.OnEndTime = ()=> {
                mLabelCountHelper.SetLabelAlpha(0);
                TagMatchUIManager.Instance.m_LeagueItemWindow.AutoReady();
            };
            // Called as the count changes; see changeTime.
            mLabelCountHelper.OnChangeTime = changeTime;

            trBase = tr.FindChild("info");
            UILabel labelUsedEquip = trBase.FindChild("Label (UsedEquip)").GetComponent<UILabel>();
            labelUsedEquip.text = Localize.GetText(E_LocalizeKey.A1118);

            Transform trCharacterInfo = trBase.FindChild("character info");

            Transform trCharacter = trCharacterInfo.FindChild("character");

            Transform trImage = trCharacter.FindChild("image");
            goDefaultFighter = trImage.FindChild("defaultImage").gameObject;
            goDefaultMagician = trImage.FindChild("defaultImage2").gameObject;
            goDefaultThief = trImage.FindChild("defaultImage3").gameObject;

            Transform trLabel = trCharacter.FindChild("label");
            labelJob = trLabel.FindChild("label (Job)").GetComponent<UILabel>();
            labelLevel = trLabel.FindChild("label (Level)").GetComponent<UILabel>();
            labelName = trLabel.FindChild("label (Name)").GetComponent<UILabel>();

            Transform trLeague = trCharacterInfo.FindChild("league");
            spriteIcon = trLeague.FindChild("Icon").GetComponent<UISprite>();
            labelScore = trLeague.FindChild("name").GetComponent<UILabel>();

            Transform trAtk = trCharacterInfo.FindChild("Atk");
            // The local labelAtk shadows the field. It holds the fixed title, while this.labelAtk
            // is the value label filled in UpdateData; labelDef below follows the same pattern.
            UILabel labelAtk = trAtk.FindChild("Title Label (Atk)").GetComponent<UILabel>();
            labelAtk.text = Localize.GetText(E_LocalizeKey.A587);
            this.labelAtk = trAtk.FindChild("Label (Atk)").GetComponent<UILabel>();

            Transform trDef = trCharacterInfo.FindChild("Def");
            UILabel labelDef = trDef.FindChild("Title Label (Def)").GetComponent<UILabel>();
            labelDef.text = Localize.GetText(E_LocalizeKey.A267);
            this.labelDef = trDef.FindChild("Label (Def)").GetComponent<UILabel>();

            Transform trInvenItem = trBase.FindChild("item").FindChild("icon");
            // AddComponent runs on every construction, adding a new InventoryItemInfo to each slot
            // object.
            infoWeapon = (trInvenItem.FindChild("Weapon").gameObject).AddComponent<InventoryItemInfo>();
            infoArmor = (trInvenItem.FindChild("Armor").gameObject).AddComponent<InventoryItemInfo>();
            infoRing1 = trInvenItem.FindChild("Ring1").gameObject.AddComponent<InventoryItemInfo>();
            infoRing2 = trInvenItem.FindChild("Ring2").gameObject.AddComponent<InventoryItemInfo>();
            infoEaring1 = trInvenItem.FindChild("Earing1").gameObject.AddComponent<InventoryItemInfo>();
            infoEaring2 = trInvenItem.FindChild("Earing2").gameObject.AddComponent<InventoryItemInfo>();
            #endregion

            // Same 3:2 rule as the player's window, but the panel is shifted to the other side: x
            // -220 instead of 240.
            float rate = (float)Screen.width / (float)Screen.height;
            if (rate < 1.5f)
            {
                // 스크린 비율이 1.5:1보다 적은 태블릿 핸드폰들 예외처리
                uiObject.transform.localPosition = new Vector3(-220, 40, 0f);
                uiObject.transform.localScale = new Vector3(0.95f, 0.95f, 0.95f);
            }
        }
        /// <summary>
        /// Nothing is released here. The only callbacks set up belong to the helper on this
        /// window's own label.
        /// </summary>
        public override void Destroy()
        {
        }

        /// <summary>
        /// 창 보여줌 유무
        /// </summary>
        /// <param name="show">보일지 여부</param>
        public override void ShowWindow(bool show)
        {
            _goSetActive(uiObject, show);
            base.ShowWindow(show);
        }

        /// <summary>
        /// 갱신함수
        /// </summary>
        public override void UpdateData()
        {
            // If the character data is missing, the panel keeps its previous values, but the wait
            // text and countdown below are still reset.
            int charIndex = NonCreateSingleton<MultiDungeonManager>.Instance.GetOppMainCid();
            int CID = NonCreateSingleton<MultiDungeonManager>.Instance.GetPvPTagInfoForCharIndex(charIndex, true);
            Multi.Object.MultiCharacter mCharacter = NonCreateSingleton<MultiDungeonManager>.Instance.GetMultiCharacterData(CID);
            if (mCharacter != null)
            {
                DCharBattleInfo mCharBattleInfo = mCharacter.CharBattleInfo;

                // 직업
                Constants.ItemEnum.E_ITEM_CLASS job = Constants.ToEnum<Constants.ItemEnum.E_ITEM_CLASS>(mCharBattleInfo.job);
                labelJob.text = Constants.ItemEnum.GetItemClassToString(job);

                // 레벨
                labelLevel.text = "Lv. " + mCharBattleInfo.level;

                // 이름
                labelName.text = mCharBattleInfo.name;

                // 캐릭터 이미지
                goDefaultFighter.SetActive(job == Constants.ItemEnum.E_ITEM_CLASS.Fighter);
                goDefaultMagician.SetActive(job == Constants.ItemEnum.E_ITEM_CLASS.Magician);
                goDefaultThief.SetActive(job == Constants.ItemEnum.E_ITEM_CLASS.Thief);

                // 무기
                infoWeapon.SetItem(mCharBattleInfo.weapon);
                // 갑옷
                infoArmor.SetItem(mCharBattleInfo.armor);
                // 반지1(변경0)
                infoRing1.SetItem(mCharBattleInfo.ring_0);
                // 반지2(변경1)
                infoRing2.SetItem(mCharBattleInfo.ring_1);
                // 이어링1(변경0)
                infoEaring1.SetItem(mCharBattleInfo.earring_0);
                // 이어링2(변경1)
                infoEaring2.SetItem(mCharBattleInfo.earring_1);

                // The league grade combines the player's own RankType, set by
                // TagMatchCharacterInfoWindow, with the opponent's RankPoint.
                var leageData = TagMatchRewardDataManager.Instance.GetTagGrade(TagMatchUIManager.Instance.RankType, mCharacter.RankPoint);
                spriteIcon.spriteName = leageData.IconName;
                labelScore.text = mCharacter.RankPoint.ToString();
                labelAtk.text = mCharacter.AttackInt.ToString();
                labelDef.text = mCharacter.DefenseInt.ToString();
            }

            labelWait.text = Localize.GetText(E_LocalizeKey.A1117);

            // The label is made visible again because WaitOppReady and the end callback set its
            // alpha to 0. The decreasing countdown then restarts with the arguments 30, 0 and 1.
            mLabelCountHelper.SetLabelAlpha(1);
            mLabelCountHelper.StartCount(LabelCountHelper.E_CountNumType.Normal, LabelCountHelper.E_CountType.Decrease, 30f, 0, 1f);
        }

        /// <summary>
        /// Current countdown value, read from the helper.
        /// </summary>
        public int GetTIme()
        {
            return mLabelCountHelper.GetCount;
        }
        /// <summary>
        /// Called when the opponent is ready. It hides the countdown, then shows one message if the
        /// count has reached 0, or another message followed by the helper's count text otherwise.
        /// </summary>
        public void WaitOppReady()
        {
            // 상대가 레디이벤트 받았음
            mLabelCountHelper.SetLabelAlpha(0);

            if (mLabelCountHelper.GetCount == 0)
            {
                labelWait.text = Localize.GetText(Localize.E_LocalizeKey.A1374);
            }
            else
            {
                labelWait.text = Localize.GetText(Localize.E_LocalizeKey.A1126) + mLabelCountHelper.GetText;
            }
        }
        /// <summary>
        /// Stops the countdown; nothing in this method changes the wait text.
        /// </summary>
        public void StopCount()
        {
            mLabelCountHelper.StopCount();
        }

        /// <summary>
        /// Count-change handler. Only once DGState is DungeonSceanLoadReadyEnd does it rewrite the
        /// wait label with the current count text appended; earlier changes leave the text that
        /// UpdateData set.
        /// </summary>
        void changeTime()
        {
            if (NonCreateSingleton<MultiDungeonManager>.Instance.DGState == MultiDungeonManager.DungeonState.DungeonSceanLoadReadyEnd)
            {
                labelWait.text = Localize.GetText(Localize.E_LocalizeKey.A1126) + mLabelCountHelper.GetText;
            }
        }
        #endregion
    }
}
