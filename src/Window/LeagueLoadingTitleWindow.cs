/*
 * Fills the title panel of the league loading screen with both fighters' medals, levels and names,
 * and with the current league's title and image. The constructor finds each sprite and label once
 * by child name; any name it doesn't find leaves that field null. The owner sets e_GradeMode and
 * the player and enemy data, then calls ShowWindow(true), which adds the player's own level and
 * name from SaveDataManager.
 */
using UnityEngine;

namespace Window
{
	public class LeagueLoadingTitleWindow : WindowObject
	{
		private GameObject uiTitle;

		private UISprite spritePlayerMedal;
		private UISprite spriteEnemyMedal;

		private UISprite spriteLeagueImage;
		
		private UILabel labelPlayerLevel;
		private UILabel labelEnemyLevel;
		private UILabel labelPlayerName;
		private UILabel labelEnemyName;
		private UILabel labelLeagueTitle;

		private Constants.LeagueEnum.LeagueGradeType e_gradeMode;
		public Constants.LeagueEnum.LeagueGradeType e_GradeMode
		{
			get { return e_gradeMode; }
			set
			{
				e_gradeMode = value;
				// The localized league word is passed to GetLoadingLeagueGradeNameColor with the
				// grade to build the title text. The image sprite name is "Image " plus the enum
				// name, for example "Image Gold".
				labelLeagueTitle.text = Constants.LeagueEnum.GetLoadingLeagueGradeNameColor(e_gradeMode, NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A299));
				spriteLeagueImage.spriteName = "Image " + e_gradeMode.ToString();
			}
		}

		public LeagueLoadingTitleWindow(GameObject uiTitle)
		{
			this.uiTitle = uiTitle;

			var sprite = uiTitle.GetComponentsInChildren<UISprite>();
			for (int i = 0; i < sprite.Length; i++)
			{
				switch (sprite[i].name)
				{
					case "Icon Medal Left":
						spritePlayerMedal = sprite[i];
						break;
					case "Icon Medal Right":
						spriteEnemyMedal = sprite[i];
						break;
					case "Sprite League Image":
						spriteLeagueImage = sprite[i];
						break;
				}
			}

			var label = uiTitle.GetComponentsInChildren<UILabel>();
			for (int i = 0; i < label.Length; i++)
			{
				switch (label[i].name)
				{
					case "Label Level Left":
						labelPlayerLevel = label[i];
						break;
					case "Label Level Right":
						labelEnemyLevel = label[i];
						break;
				 	case "Label Name Left":
						labelPlayerName = label[i];
						break;
				  	case "Label Name Right":
						labelEnemyName = label[i];
						break;
					case "Label League Title":
						labelLeagueTitle = label[i];
						break;
				}
			}
		}

		public override void Destroy()
		{

		}

		public override void ShowWindow(bool show)
		{
			uiTitle.SetActive(show);
			// The player's labels are refreshed only when showing. Hiding leaves the last values
			// in place.
			if (show)
			{
				labelPlayerLevel.text = "Lv." + SaveDataManager.Instance.m_PlayerLevel;
				labelPlayerName.text = SaveDataManager.Instance.m_PlayerName;
			}

			base.ShowWindow(show);
		}
		
		#region Method

		public override void UpdateData()
		{

		}

		public void SetMyData(int leagueLevel)
		{
			// Level 7 is formatted "000" and gives "Lea_Cla_007". Levels of 1000 or more give four
			// or more digits.
			spritePlayerMedal.spriteName = "Lea_Cla_" + leagueLevel.ToString("000");
		}

		public void SetEnemyData(int leagueLevel, int level, string name)
		{
			spriteEnemyMedal.spriteName = "Lea_Cla_" + leagueLevel.ToString("000");
			// Only the enemy medal is resized to the sprite's native size. The player medal keeps
			// its current size.
			spriteEnemyMedal.MakePixelPerfect();
			labelEnemyLevel.text = "Lv." + level;
			labelEnemyName.text = name;
		}
		#endregion

	}
}
