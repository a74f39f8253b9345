/*
 * Shows the end-of-battle result screen for league and tag-match fights. The constructor caches
 * labels by GameObject name, localizes the fixed titles, and subscribes to MultiDungeonManager and
 * NetworkManager events, which Destroy removes. In a tag match the server's out-room-delay message
 * sets the win/lose mode, fills the labels through ClearTime and SetBattleEndData, and shows the
 * window. UpdateData starts the timed showPopup sequence. The OK button and PvPGiveUp both lead to
 * outTagMatchDungeon, which returns to the tag-match UI or asks the server to leave, depending on
 * the dungeon state and the give-up and disconnect flags.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using static Constants.AchievementEnum;

namespace Window
{
    public class LeagueBattleResultPopupWindow : WindowObject
    {
        /// <summary>
        /// A static hook, raised only in league mode, with the PvE category and "win" or "lose".
        /// </summary>
        public static System.Action<Constants.QuestEnum.E_CompletionCategory, string> onQuestUpdate;
        public enum E_WinLoseMode
        {
            Win,
            Lose,
            Draw
        }

        GameObject uiResult;
        GameObject uiResultPopup;
        UILabel labelClearTime;
        UILabel labelEarnedScore;
        UILabel labelExp;
        UILabel labelGold;
        UILabel labelRightName;
        UILabel labelTotalScore;
        
        /// <summary>
        /// Both flags are only ever set to true in this class; they decide whether
        /// outTagMatchDungeon closes at once and whether onDungeonRoomOut closes at all.
        /// </summary>
        bool isGiveUP;
        bool isDisConnect;
        UISprite spriteResultText;
        GameObject normalGO;

        E_WinLoseMode winLoseMode;
        GameObject expObj;
        UISprite iconSprite;

        PvPScene mPvPScene;

        /// <summary>
        /// Set when the server reports that the opponent left with a result; after that PvPGiveUp
        /// does nothing.
        /// </summary>
        bool isOutOtherUser = false;

        public LeagueBattleResultPopupWindow(GameObject uiResult, GameObject uiResultPopup)
        {
            Transform mResultPopupTF = uiResultPopup.transform;

            // The parents of the passed objects are stored, so showing and hiding toggles the
            // containers rather than the passed objects.
            this.uiResult = uiResult.transform.parent.gameObject;
            this.uiResultPopup = mResultPopupTF.parent.gameObject;

            normalGO = mResultPopupTF.FindChild("Btn Okay").gameObject;

            normalGO.GetComponentInChildren<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A23);

            expObj = mResultPopupTF.FindChild("Sprite (Icon Exp)").gameObject;

            iconSprite = mResultPopupTF.FindChild("Sprite (Icon Gold)").GetComponent<UISprite>();

            UIEventListener.Get(normalGO).onClick = onClickedOK;

            // Only a sprite named "Image" is kept, as the win/lose banner; if several match, the
            // last one wins.
            foreach (UISprite child in uiResult.GetComponentsInChildren<UISprite>())
            {
                switch (child.name)
                {
                    case "Image":
                        spriteResultText = child;
                        break;
                }
            }
            // Names must match exactly. An unmatched label stays null, and the member that writes
            // to it throws.
            foreach (UILabel child in uiResultPopup.GetComponentsInChildren<UILabel>())
            {
                switch (child.name)
                {
                    case "Label Title Clear Time":
                        child.text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A579);
                        break;
                    case "Label Title Earned Score":
                        child.text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A580);
                        break;
                    case "Label Title Opponent":
                        child.text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A581);
                        break;
                    case "Label Title Total Score":
                        child.text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A582);
                        break;
                    case "Label Clear Time":
                        labelClearTime = child;
                        break;
                    case "Label Earned Score":
                        labelEarnedScore = child;
                        break;
                    case "Label Exp":
                        labelExp = child;
                        break;
                    case "Label Gold":
                        labelGold = child;
                        break;
                    case "Label Opponent":
                        labelRightName = child;
                        break;
                    case "Label Total Score":
                        labelTotalScore = child;
                        break;
                }
            }

            // Subscribes only when MultiDungeonManager exists, and then assumes a NetworkManager
            // instance as well; Destroy uses the same check.
            if( NonCreateSingleton<MultiDungeonManager>.Instance != null )
            {
			    NonCreateSingleton<MultiDungeonManager>.Instance.OnTagMatchOutRoomDelay 	+= onTagMatchOutRoomDelay;
                NonCreateSingleton<MultiDungeonManager>.Instance.OnTagMatchOutRoom 		+= onTagMatchOutRoom;
                NonCreateSingleton<MultiDungeonManager>.Instance.OnDungeonRoomOutEvent 	+= onDungeonRoomOut;
                NonCreateSingleton<NetworkManager>.Instance.EventDisConnect				+= onEventDisconnect;

            }
        }

        /// <summary>
        /// Takes whole seconds: 125 gives "02:05", and minutes are not capped, so 3725 gives
        /// "62:05".
        /// </summary>
        public int ClearTime
        {
            set
            {
                int min = value / 60;
                int sec = value % 60;
                labelClearTime.text = min.ToString("00") + ":" + sec.ToString("00");
            }
        }

        /// <summary>
        /// Write-only; the stored mode later picks the sound, the quest result and the achievement,
        /// and the setter swaps the banner sprite.
        /// </summary>
        public E_WinLoseMode e_WinLoseMode
        {
            set {
                winLoseMode = value;
                switch(winLoseMode)
                {
                    case E_WinLoseMode.Win:
                        spriteResultText.spriteName = "Result Win";
                        break;
                    case E_WinLoseMode.Lose:
                        spriteResultText.spriteName = "Result Lose";
                        break;
                    case E_WinLoseMode.Draw:
                        spriteResultText.spriteName = "Result Draw";
                        break;
                }
            }
        }

		public override void Destroy ()
		{
			if( NonCreateSingleton<MultiDungeonManager>.Instance != null )
			{
				NonCreateSingleton<MultiDungeonManager>.Instance.OnTagMatchOutRoomDelay -= onTagMatchOutRoomDelay;
				NonCreateSingleton<MultiDungeonManager>.Instance.OnTagMatchOutRoom -= onTagMatchOutRoom;
				NonCreateSingleton<MultiDungeonManager>.Instance.OnDungeonRoomOutEvent -= onDungeonRoomOut;
                NonCreateSingleton<NetworkManager>.Instance.EventDisConnect -= onEventDisconnect;
			}
		}

        public override void ShowWindow(bool show)
        {
            // Hiding deactivates both containers; showing leaves activation to showPopup so the
            // two appear in sequence.
            if (!show)
            {
                _goSetActive(uiResult, false);
                _goSetActive(uiResultPopup, false);
            }

            base.ShowWindow(show);
        }

        public override void UpdateData()
        {
            // Stops the countdown by name, then starts the result sequence on the manager because
            // this class is not a MonoBehaviour.
            UIManagerBase<LeagueBattleUIManager>.Instance.StopCoroutine("StartCountDown");
            UIManagerBase<LeagueBattleUIManager>.Instance.StartCoroutine(showPopup());

            switch (UIManagerBase<LeagueBattleUIManager>.Instance.mBattleMode)
            {
                case LeagueBattleUIManager.E_BattleMode.TagMatch:

                        // The scene is looked up and stopped only once; after that the cached
                        // reference skips this block.
                        if (mPvPScene == null)
                        {
                            mPvPScene = UnityEngine.Object.FindObjectOfType(typeof(PvPScene)) as PvPScene;
                            if (mPvPScene != null)
                            {
                                mPvPScene.Stop();
                            }
                        }
                    break;
            }
            normalGO.SetActive(true);
        }

        private void onClickedOK(GameObject go)
        {
            switch (UIManagerBase<LeagueBattleUIManager>.Instance.mBattleMode)
            {
                // League returns to the league UI; tag match has to leave the dungeon first.
                case LeagueBattleUIManager.E_BattleMode.League:

                    LeagueUIManager.ShowUI(true);
                    UIManagerBase<LeagueBattleUIManager>.Instance.CloseUI();
                    break;

                case LeagueBattleUIManager.E_BattleMode.TagMatch:

                    outTagMatchDungeon();
                    break;
            }
        }
        
        /// <summary>
        /// In league mode every call adds one more quest and achievement count. Anything but Win,
        /// including Draw, counts as a loss.
        /// </summary>
        public void SetBattleEndData(int exp, int gold, long earnScore, long score) {
            labelExp.text = exp.ToString();
            _goSetActive(expObj, true);
            labelGold.text = gold.ToString();
            labelEarnedScore.text = earnScore.ToString();
            labelTotalScore.text = score.ToString();

            switch (UIManagerBase<LeagueBattleUIManager>.Instance.mBattleMode)
            {
                case LeagueBattleUIManager.E_BattleMode.League:
                    labelRightName.text = UIManagerBase<LeagueBattleUIManager>.Instance.mAICharBattleInfo == null ? string.Empty
                                                                    : UIManagerBase<LeagueBattleUIManager>.Instance.mAICharBattleInfo.name;
                    bool result = winLoseMode == E_WinLoseMode.Win;

					if( onQuestUpdate != null )
						onQuestUpdate( Constants.QuestEnum.E_CompletionCategory.PvE, result ? "win" : "lose" );
					AchievementManager.Instance.UpdateAchievement( result ? E_CompletionCategory.PvE_WIN : E_CompletionCategory.PvE_LOSE , 0, 1 );
                    break;
				case LeagueBattleUIManager.E_BattleMode.TagMatch:

                    labelRightName.text = UIManagerBase<LeagueBattleUIManager>.Instance.NameOfAI;
					break;
            }
        }

        private IEnumerator showPopup()
        {
            _goSetActive(uiResult, true);
            // 승패 이펙트 & 사운드
			string effectPath = "Effect/UI/League/";
			// If the mode was never set, winLoseMode defaults to Win, the enum's first member, and
			// "defence-win" plays.
			string effectSoundName = string.Empty;
			switch( winLoseMode )
			{
			case E_WinLoseMode.Win:
				effectSoundName = "defence-win";
				break;
			case E_WinLoseMode.Lose:
				effectSoundName = "defence-lose";
				break;
			case E_WinLoseMode.Draw:
				effectSoundName = "defence-drawn";
				break;
			}
			SoundManager.Instance.PlayEffect(effectPath + effectSoundName, 0);
            // The popup appears 1.5 seconds after the banner; 3 seconds later, league mode
            // destroys the object tagged "AIPlayer".
            yield return new WaitForSeconds(1.5f);
            _goSetActive(uiResultPopup, true);

            yield return new WaitForSeconds(3.0f);

            switch (UIManagerBase<LeagueBattleUIManager>.Instance.mBattleMode)
            {
                case LeagueBattleUIManager.E_BattleMode.League :
                    UnityEngine.Object.Destroy(GameObject.FindWithTag("AIPlayer"));
                    break;
            }
        }

        /// <summary>
        /// A give-up after the opponent has already left is ignored; otherwise isGiveUP makes a
        /// finished dungeon close at once.
        /// </summary>
        public void PvPGiveUp()
        {
            if (UIManagerBase<LeagueBattleUIManager>.Instance.mBattleMode == LeagueBattleUIManager.E_BattleMode.TagMatch)
            {
                if (isOutOtherUser)
                {
                    return;
                }
                isGiveUP = true;
                outTagMatchDungeon();
            }
        }

        private void outTagMatchDungeon()
        {
            // State None closes at once. DungeonPlayingEnd closes after a give-up or disconnect,
            // and otherwise asks the server to leave. Any other state closes only after a
            // disconnect.
            if (UIManagerBase<LeagueBattleUIManager>.Instance.mBattleMode == LeagueBattleUIManager.E_BattleMode.TagMatch)
            {
                if (NonCreateSingleton<MultiDungeonManager>.Instance.DGState == MultiDungeonManager.DungeonState.None)
                {
                    closeUI();
                }
                else if (NonCreateSingleton<MultiDungeonManager>.Instance.DGState == MultiDungeonManager.DungeonState.DungeonPlayingEnd)
                {
                    if (isGiveUP || isDisConnect)
                    {
                        closeUI();
                    }
                    else
                    {
                        NonCreateSingleton<MultiDungeonManager>.Instance.SendOutDungeonDaily();
                    }
                }
                else
                {
                    if (isDisConnect)
                    {
                        closeUI();
                    }
                    else
                    {
                        NonCreateSingleton<MultiDungeonManager>.Instance.SendOutDungeonDaily();
                    }
                }
            }
        }
        
        /// <summary>
        /// Shows the tag-match UI before closing the battle UI.
        /// </summary>
        private void closeUI()
        {
            UIManagerBase<TagMatchUIManager>.ShowUI(true);
            UIManagerBase<LeagueBattleUIManager>.Instance.CloseUI();
        }

        /// <summary>
        /// Key "1" holds the winner's character id. If it is the local character, the mode becomes
        /// Win (or Draw) and keys 2 to 7 are read. Otherwise, if key "8" holds the local id, the
        /// mode becomes Lose (or Draw) and keys 9 to 14 are read. If neither matches, the earlier
        /// mode stays and the scores stay 0.
        /// </summary>
        private void onTagMatchOutRoomDelay( ResultCode mResultCode , Sfs2X.Entities.Data.SFSObject sfsObject )
        {
            if( UIManagerBase<LeagueBattleUIManager>.Instance.mBattleMode == LeagueBattleUIManager.E_BattleMode.TagMatch)
            {
				int softwinner_character_id = 0;
				int gold = 0;
				int exp = 0;
				int earnScore = 0;
				int bonusScore = 0;
				int totalScore = 0;

                if ( mResultCode == ResultCode.RESULT_PVP_WINDEFEAT || mResultCode == ResultCode.RESULT_PVP_DRAW )
                {
                    softwinner_character_id = sfsObject.GetInt( "1" );

                    if( softwinner_character_id == SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID )
                    {
                        e_WinLoseMode = mResultCode == ResultCode.RESULT_PVP_DRAW ? E_WinLoseMode.Draw : E_WinLoseMode.Win;

                        earnScore = sfsObject.GetInt( "2" );
                        bonusScore = sfsObject.GetInt( "3" );
                        totalScore = sfsObject.GetInt( "4" );

                        if( sfsObject.ContainsKey( "5" ) )
                        {
                            // The instance is not kept; only its construction from the payload
                            // matters here.
                            new CharUpdateData( sfsObject.GetSFSObject( "5" ) );
                        }

                        // Action points and their time are overwritten only when the server
                        // includes them.
                        if( sfsObject.ContainsKey( "6" ) )
                        {
                            ActionPointManager.Instance.ActionPoint = sfsObject.GetInt( "6" );
                        }

                        if( sfsObject.ContainsKey( "7" ) )
                        {
                            ActionPointManager.Instance.ActionPointTime = sfsObject.GetLong( "7" );
                        }
                    }
                    else if( sfsObject.ContainsKey( "8" ) )
                    {
                        softwinner_character_id = sfsObject.GetInt( "8" );

                        if( softwinner_character_id == SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID )
                        {
                            e_WinLoseMode = mResultCode == ResultCode.RESULT_PVP_DRAW ? E_WinLoseMode.Draw : E_WinLoseMode.Lose;

                            earnScore = sfsObject.GetInt( "9" );
                            bonusScore = sfsObject.GetInt( "10" );
                            totalScore = sfsObject.GetInt( "11" );

                            if( sfsObject.ContainsKey( "12" ) )
                            {
                                new CharUpdateData( sfsObject.GetSFSObject( "12" ) );
                            }

                            if( sfsObject.ContainsKey( "13" ) )
                            {
                                ActionPointManager.Instance.ActionPoint = sfsObject.GetInt( "13" );
                            }

                            if( sfsObject.ContainsKey( "14" ) )
                            {
                                ActionPointManager.Instance.ActionPointTime = sfsObject.GetLong( "14" );
                            }
                        }
                    }

                    // 경험치, 골드는 승패 상관 없이 같이 날라옴
                    exp = sfsObject.GetInt( "15" );
                    gold = sfsObject.GetInt( "16" );

                    // 업적 체크
                    switch (winLoseMode)
                    {
                        // Draws update no achievement.
                        case E_WinLoseMode.Win:
                            AchievementManager.Instance.UpdateAchievement(E_CompletionCategory.PVP_WIN, 0, 1);
                            break;
                        case E_WinLoseMode.Lose:
                            AchievementManager.Instance.UpdateAchievement(E_CompletionCategory.PVP_LOSE, 0, 1);
                            break;
                    }
                }
                else
                {
                    // Any other result code counts as a loss and shows the server message; exp,
                    // gold and the scores stay 0.
                    e_WinLoseMode = E_WinLoseMode.Lose;
                    GlobalMessageBox.Show(mResultCode.Message);
                }

                // The elapsed battle time is floored to whole seconds.
                ClearTime = Mathf.FloorToInt( UIManagerBase<LeagueBattleUIManager>.Instance.mTime );
                // The earned column shows base plus bonus, so 20 and 5 display as 25.
                SetBattleEndData( exp, gold, earnScore + bonusScore, totalScore );
                ShowWindow(true);
            }
        }

        /// <summary>
        /// Only result-bearing codes mark the opponent as gone.
        /// </summary>
        private void onTagMatchOutRoom( ResultCode mResultCode , Sfs2X.Entities.Data.SFSObject sfsObject )
        {
            if ( mResultCode == ResultCode.RESULT_PVP_WINDEFEAT || mResultCode == ResultCode.RESULT_PVP_DRAW )
            {
                isOutOtherUser = true;
            }
        }

        /// <summary>
        /// After a give-up the manager is flagged and the UI is left as it is; otherwise a tag
        /// match returns to the tag-match UI.
        /// </summary>
        private void onDungeonRoomOut( MultiDungeonManager.DungeonType dgType )
        {
            if( isGiveUP )
            {
                NonCreateSingleton<MultiDungeonManager>.Instance.IsDungeonPlay_GiveUp = true;
                return;
            }

            if( UIManagerBase<LeagueBattleUIManager>.Instance.mBattleMode == LeagueBattleUIManager.E_BattleMode.TagMatch )
            {
                closeUI();
            }
        }

        /// <summary>
        /// Only recorded; the close happens when outTagMatchDungeon next runs.
        /// </summary>
        private void onEventDisconnect()
        {
            isDisConnect = true;
        }
    }
}
