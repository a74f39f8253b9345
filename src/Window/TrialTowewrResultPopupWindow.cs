/*
 * Result popup shown at the end of a trial tower run, though its close path also handles other
 * dungeon kinds. The constructor fills the fixed title labels and keeps the four value labels that
 * SetScore writes. Showing plays a sound and the animation, then starts a five second timer on the
 * result UI manager; the timer closes the popup through onClickOK, the same method the Okay button
 * uses. Closing chooses where to go next: a DirectionSetting end event, the town, the
 * multi-dungeon exit, the trial tower UI or the mission UI. Every branch then hides the quest info
 * window and the result UI.
 */
using E_LocalizeKey = Constants.Localize.E_LocalizeKey;
using UnityEngine;
using DungeonDataNamespace;

namespace Window
{
    public class TrialTowewrResultPopupWindow : WindowObject
    {
        
        private GameObject uiObject;
        private GameObject effect;
        private Animation ani;

        private ButtonAdvancedHelper btnOkay;
        private UILabel labelClearBonus;
        private UILabel labelClearTimeBonus;
        private UILabel labelGetScore;
        private UILabel labelTotalScore;

        public TrialTowewrResultPopupWindow(GameObject uiObject, GameObject effect, Animation ani)
        {
            this.uiObject = uiObject;
            this.effect = effect;
            this.ani = ani;

            var uiTransform = uiObject.transform;
            var btnTransform = uiTransform.FindChild("Btn Okay");

            btnOkay = new ButtonAdvancedHelper(btnTransform.gameObject);
            btnOkay.ButtonText = _getText(E_LocalizeKey.A23);
            // The handler is assigned with = rather than +=, so it replaces any earlier one; the
            // optional GameObject parameter lets the timer call onClickOK with no argument.
            btnOkay.onClick = onClickOK;

            var title = uiTransform.FindChild("title Label");
            title.FindChild("Label (ClearBonus)").GetComponent<UILabel>().text = _getText(E_LocalizeKey.A1287);
            title.FindChild("Label (ClearTimeBonus)").GetComponent<UILabel>().text = _getText(E_LocalizeKey.A1288);
            title.FindChild("Label (GetScore)").GetComponent<UILabel>().text = _getText(E_LocalizeKey.A1289);
            title.FindChild("Label (TotalScore)").GetComponent<UILabel>().text = _getText(E_LocalizeKey.A1290);

            var desc = uiTransform.FindChild("description Label");
            labelClearBonus = desc.FindChild("Label (ClearBonus)").GetComponent<UILabel>();
            labelClearTimeBonus = desc.FindChild("Label (ClearTimeBonus)").GetComponent<UILabel>();
            labelGetScore = desc.FindChild("Label (GetScore)").GetComponent<UILabel>();
            labelTotalScore = desc.FindChild("Label (TotalScore)").GetComponent<UILabel>();

        }

        public override void Destroy()
        {
        }

        public override void ShowWindow(bool show)
        {
            if (show)
            {
                SoundManager.Instance.PlayEffect("Effect/UI/defence-success", 0);
                ani.Play();

                // The coroutine runs on the result UI manager because this class is not a
                // component; after 5 seconds it closes the popup by the same path as the Okay
                // button.
                UIManagerBase<TrialTowerResultUIManager>.Instance.StartCoroutine(clearCloseTime(5f));
            }

            uiObject.SetActive(show);
            effect.SetActive(show);

            base.ShowWindow(show);
        }

        public void SetScore(int clearbonus, int celartimebonus, int getscore, int totalscore)
        {
            // Bonuses get a leading plus sign and scores do not: SetScore(120, 30, 150, 900) shows
            // +120, +30, 150 and 900.
            labelClearBonus.text = "+" + clearbonus;
            labelClearTimeBonus.text = "+" + celartimebonus;
            labelGetScore.text = getscore.ToString();
            labelTotalScore.text = totalscore.ToString();
        }

        public override void UpdateData()
        {
        }

        private System.Collections.IEnumerator clearCloseTime(float time)
        {
            yield return new WaitForSeconds(time);
            onClickOK();
        }

        private void onClickOK(GameObject go = null)
        {
            ShowWindow(false);
            SoundManager.Instance.PlayEffect("Effect/Etc/06.crystal", 0);


            // Read before the branches because the mission lambda below captures both values and
            // runs later, when the mission UI is shown.
            int chapter = StageManager.Instance.ChapterNum;
            int stageNum = StageManager.Instance.QuestNum;

            // Only one branch runs, checked in this order, so a DirectionSetting instance takes
            // precedence over every dungeon flag.
            if (DirectionSetting.Instance)
            {
                DirectionSetting.Instance.PlayEndEvent(StageManager.Instance.IsFirst, chapter, stageNum);
            }
                //이벤트 던전 돌입중일 경우 타운으로 이동 하도록 한다.
            else if (LoadingManager.IsEventDungeon)
            {
                LoadingManager.Instance.LoadTown(E_FADE_EFFECT.FadeInOut, true, false);
            }
            else if (LoadingManager.IsMultiEventDungeon)
            {
                MultiDungeonManager.Instance.SendOutDungeonDaily();
            }
            else if (LoadingManager.IsTrialTowerDungeon)
            {
                TrialTowerUIManager.ShowUI(true);
            }
            else
            {
                if (QuestManager.Instance.IsStageQuestSuccessed)
                {
                    // Registered before ShowUI is called below; when it runs, it sets the start
                    // window to this chapter and stage, shows it and plays the completion effect.
                    MissionUIManager.onShowUI += () =>
                    {
                        MissionUIManager.Instance.m_StartWindow.SetStage(chapter, stageNum);
                        MissionUIManager.Instance.m_StartWindow.ShowWindow(true);
                        MissionUIManager.Instance.m_StartWindow.ShowCompleteEffect();
                    };
                }
                // The chapter's byte dungeon type is converted to the enum; only Stage and
                // Hashina01 open the mission UI, and other types get no UI change here.
                byte dungeonType = DungeonDataManager.Instance.GetDungeonDataByChapter(chapter).DungeonType;
                DungeonDataNamespace.DungeonType type = Constants.ToEnum<DungeonDataNamespace.DungeonType>(dungeonType);
                switch (type)
                {
                    case DungeonDataNamespace.DungeonType.Stage:
                    case DungeonDataNamespace.DungeonType.Hashina01:

                        MissionUIManager.ShowUI(true, type);
                        break;
                }
            }


            // Runs after whichever branch was taken; the mission exit tutorial is checked only on
            // a first clear of chapter 1 or of chapter 2 stage 2.
            if (StageManager.Instance != null && StageManager.Instance.IsFirst == true)
            {
                if (chapter == 1 || (chapter == 2 && stageNum == 2))
                {
                    Constants.Log("Check Mission Tutorial");
                    TutorialManager.Instance.CheckMissionExit();
                }
            }

            // Both windows are hidden last, after every branch, whatever the destination.
            UIManagerBase<BattleUIManager>.Instance.m_BattleQuestInfoWindow.ShowWindow(false);
            TrialTowerResultUIManager.ShowUI(false);
        }
    }
}
