/*
 * Displays the party dungeon score breakdown and closes the score UI on Okay. The constructor
 * finds "Btn Okay", sets its text and handler, stores the four value labels and fills the four
 * title labels with localized text. SetScore writes the three parts with a plus sign and their sum
 * as the total. The Okay handler completes the multiplayer event before hiding
 * PartyScoreUIManager.
 */
using UnityEngine;
using static Constants;

namespace Window
{
	#region PartyScoreWindow
	public class PartyScoreWindow : WindowObject
	{
		#region Variables
		GameObject uiObject = null;
        ButtonAdvancedHelper btnOkay;
		
        UILabel labelDungeonPoint;
        UILabel labelDifficultyPoint;
        UILabel labelAdditionalPoint;
        UILabel labelTotalScore;

		#endregion

		#region Constructor | Inif | Update | Destroy

		public PartyScoreWindow (GameObject uiObject)
		{
			this.uiObject = uiObject;

            // FindChild only searches direct children, so "Btn Okay" must sit right under the root
            // object.
            btnOkay = new ButtonAdvancedHelper(uiObject.transform.FindChild("Btn Okay").gameObject);
			btnOkay.ButtonText = Localize.OK;
            btnOkay.onClick = onClickedOkay;
			
            UILabel[] mUILabels = uiObject.GetComponentsInChildren<UILabel>();
            // Every label is visited with no early exit, because the title labels are written as
            // they are found.
            for (int i = 0; i < mUILabels.Length; i++)
            {
                switch (mUILabels[i].name)
                {
				case "Label Dungeon Point":
					labelDungeonPoint = mUILabels[i];
					break;

				case "Label Difficulty Point":
					labelDifficultyPoint = mUILabels[i];
					break;

				case "Label Additional Point":
					labelAdditionalPoint = mUILabels[i];
					break;

				case "Label Total Score":
					labelTotalScore = mUILabels[i];
					break;

				// Dynamic Localize
				case "Label Title Dungeon Point":
					mUILabels[i].text = Localize.GetText(Localize.E_LocalizeKey.A898);
					break;
				case "Label Title Difficulty Point":
					mUILabels[i].text = Localize.GetText(Localize.E_LocalizeKey.A899);
					break;
				case "Label Title Additional Point":
					mUILabels[i].text = Localize.GetText(Localize.E_LocalizeKey.A900);
					break;
                case "Label Title Total Score":
					mUILabels[i].text = Localize.GetText(Localize.E_LocalizeKey.A901);
					break;
                }
            }
        }

		public override void ShowWindow(bool show)
		{
			_goSetActive(uiObject, show);
			base.ShowWindow(show);
		}

		public override void UpdateData()
		{

		}
		
		public override void Destroy()
		{
		
		}
		#endregion

		#region Methods
        public void SetScore(int dungeonPoint, int difficultyPoint, int additionalPoint)
        {
            setScoreHelper(labelDungeonPoint, dungeonPoint, true);
            setScoreHelper(labelDifficultyPoint, difficultyPoint, true);
            setScoreHelper(labelAdditionalPoint, additionalPoint, true);

            // The total is the plain sum, shown without a plus sign: points 120, 30 and 5 show
            // "+120", "+30", "+5" and "155".
            setScoreHelper(labelTotalScore, dungeonPoint + difficultyPoint + additionalPoint);
        }

        private void setScoreHelper(UILabel mUILabel, int score, bool isPlusText = false)
        {
            // A label that was not found is skipped without error, so the other scores are still
            // written.
            if (mUILabel != null)
            {
                if (isPlusText)
                {
                    mUILabel.text = "+" + score;
                }
                else
                {
                    mUILabel.text = score.ToString();
                }
            }
        }
		#endregion
		
		#region Event Handler
		private void onClickedOkay(GameObject go)
		{
			// The completion event is sent before the score UI is hidden.
			QuestManager.Instance.SetCompleteMultiEvent();
            PartyScoreUIManager.ShowUI(false);
		}
		#endregion
	}
	#endregion
}
