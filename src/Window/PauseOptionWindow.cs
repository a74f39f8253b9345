/*
 * Drives the pause dialog with Continue and Give Up buttons. When it opens, the Give Up label
 * changes to a chapter, PvP or world-boss text depending on the loaded level name. Continue
 * restores the league battle windows and reconnects the network. Give Up closes this dialog and
 * opens GiveUpOption, which does the actual exit.
 */
using static Constants;
using static Constants.Localize;

namespace Window
{
	public class PauseOptionWindow : WindowObject 
	{
		private UnityEngine.GameObject uiPauseObj = null;
		private UILabel giveUpLabel = null;

		/// <summary>
		/// Field initializers run before the constructor body, so NGUILocalization.instance must be
		/// ready when this window is built; the texts are fixed once and not re-read later.
		/// </summary>
		private readonly string ChapterPause = NGUILocalization.instance.Get (E_LocalizeKey.A392);
		private readonly string PvpPause = NGUILocalization.instance.Get (E_LocalizeKey.A393);
        private readonly string WorldBossPause = NGUILocalization.instance.Get(E_LocalizeKey.A811);
		
		public PauseOptionWindow(UnityEngine.GameObject uiPauseObj)
		{
			this.uiPauseObj = uiPauseObj;

			foreach( UIButtonAdvanced buttonObject in uiPauseObj.GetComponentsInChildren<UIButtonAdvanced>())
			{
				switch(buttonObject.name)
				{
				case("BtnContinue") :
					UIEventListener.Get(buttonObject.gameObject).onClick = this.onClickedContinue;
					buttonObject.transform.FindChild("Label").GetComponent<UILabel>().text = NGUILocalization.instance.Get(E_LocalizeKey.A394);
					break;
				case("BtnGiveUp") :
					UIEventListener.Get(buttonObject.gameObject).onClick = this.onClickedGiveUp;
					this.giveUpLabel = buttonObject.transform.FindChild("Label").GetComponent<UILabel>();
					break;
				}
			}

			// The chapter text is the default until ShowWindow picks one from the level name.
			this.giveUpLabel.text = ChapterPause;
		}

		public override void Destroy()
		{
			
		}

		public override void ShowWindow(bool show)
		{
			this.uiPauseObj.SetActive(show);

			if(show)	// 어느 던전인지에 따라 각각 텍스트 변경.
			{
				if(LoadingManager.loadedLevelName.Contains("Ch"))
				{
					this.giveUpLabel.text = ChapterPause;
				}
				else if(LoadingManager.loadedLevelName.Contains("League"))
                {
                    this.giveUpLabel.text = PvpPause;
				}
                else if(LoadingManager.loadedLevelName.Contains("World"))
                {
                    this.giveUpLabel.text = WorldBossPause;
                }
			}

			// Names matching none of the three checks keep the label text from the previous
			// opening.
			base.ShowWindow(show);
		}

		public override void UpdateData()
		{

		}


#region Event Handler

		/// <summary>
		/// Neither the window is closed nor the game unpaused here.
		/// </summary>
		private void onClickedContinue(UnityEngine.GameObject go)
		{
            if (UIManagerBase<LeagueBattleUIManager>.IsVisible)
            {
                UIManagerBase<LeagueBattleUIManager>.Instance.m_BattleWindow.ShowWindow(true);
                UIManagerBase<LeagueBattleUIManager>.Instance.m_BattleBuffWindow.ShowWindow(true);
            }
			NetworkManager.Instance.ReConnect();
			SoundManager.Instance.PlayEffect ("Effect/UI/button(server)");
		}

		private void onClickedGiveUp(UnityEngine.GameObject go)
		{
			SoundManager.Instance.PlayEffect ("Effect/UI/button(deny)");
			// This dialog is hidden before the give-up confirmation is shown.
			ShowWindow (false);
			OptionUIManager.Instance.m_GiveUpOption.ShowWindow (true);
		}

#endregion

	}//end - PauseOptionWindow
}//end - Window
