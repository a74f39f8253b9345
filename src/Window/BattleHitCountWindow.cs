/*
 * Fills a counter label and its title with battle progress from the stage, quest or trial tower
 * managers. CustomShowWindow either refreshes the window when it is already shown or shows it.
 */
using System.Text;
using UnityEngine;

namespace Window
{
	public class BattleHitCountWindow : WindowObject
	{
		// 격파한 몬스터 수를 보여준다
		private GameObject countObj;
		private UILabel countNumLabel;	// 숫자 텍스트
		private UISprite textSprite;	// 글자 이미지
		private UILabel hitText;		// 글자 텍스트

		private StringBuilder sb = new StringBuilder(8);

		public BattleHitCountWindow(GameObject countObj)
		{
			this.countObj = countObj;
			Transform tf = countObj.transform.FindChild("HitCount");

			this.countNumLabel = tf.FindChild("Hit Number").GetComponent<UILabel>();
			this.countNumLabel.text = string.Empty;

			this.textSprite = tf.FindChild("Hit Text Image").GetComponent<UISprite>();
			this.hitText = tf.FindChild("Hit Text").GetComponent<UILabel>();
		}

		public override void Destroy() { }

		override public void UpdateData()
		{
			// Does nothing when there is no stage manager.
			if (StageManager.Instance != null)
			{
				if (LoadingManager.IsTrialTowerDungeon)
				{
					this.textSprite.spriteName = "Monster Count";
					this.hitText.text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A727);

					sb.Length = 0;
					// Trial tower progress counts DeathCount against a fixed 50.
					sb.Append(InfinityTowerType.Instance.DeathCount).Append(" / ").Append(50);

					this.countNumLabel.text = sb.ToString();
					// Resizes the title sprite to the pixel size of the sprite just chosen.
					this.textSprite.MakePixelPerfect();
				}
				else
				{
					this.textSprite.spriteName = StageManager.Instance.m_StageData.StageMode == STAGE_MODE.Defence ? "Monster Count" : "Hit Count";
					this.hitText.text = StageManager.Instance.m_StageData.StageMode == STAGE_MODE.Defence
						? NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A727)
						: NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A726);
					
					// Defence stages count kills; other modes show the quest's current value.
					int curCount = (StageManager.Instance.m_StageData.StageMode == STAGE_MODE.Defence) ? 
						StageManager.Instance.MonsterKillCount : 
						QuestManager.Instance.CurrentQuestValue;

					int maxCount = (StageManager.Instance == null) ? 0 : StageManager.Instance.m_QuestData.QuestCompletionValue1;
					int currentCount = 0;
					switch (StageManager.Instance.m_QuestData.QuestCompletionCategory)
					{
						case Constants.QuestEnum.E_CompletionCategory.HitCount: 
							// HitCount quests show one less than the completion value, so a value
							// of 30 reads as x / 29.
							currentCount = maxCount - 1;
							break;

						default:
							currentCount = maxCount;
							break;
					}
					
					sb.Length = 0;
					sb.Append(curCount).Append(" / ").Append(currentCount);

					this.countNumLabel.text = sb.ToString();
					this.textSprite.MakePixelPerfect();
				}
			}
		}

		override public void ShowWindow( bool show )
		{
			this.countObj.SetActive( show );
			base.ShowWindow( show );
		}

		/// <summary>
		/// When already shown, only the text is refreshed; when hidden, the window is shown through
		/// ShowWindow(true); false hides it.
		/// </summary>
		public void CustomShowWindow( bool show )
		{
			if ( show )
			{
				if ( IsShow )
				{
					UpdateData();
				}
				else
				{
					ShowWindow( true );
				}
			}
			else
			{
				ShowWindow( false );
			}
		}
	}
}
