/*
 * Shows the league title panel: a localized title, a start button and one coloured bar per league
 * grade. Setting e_GradeBarMode turns on the bar for that grade and turns the others off. The
 * start button's first click asks LeagueUIManager to send the league table. Later clicks first
 * send a league join request, and the table is sent only when that join succeeds; a failed join
 * shows the server message in a message box.
 */
using System.Collections.Generic;

using UnityEngine;

namespace Window
{
	public class LeagueTitleWindow : WindowObject
	{
		private GameObject uiTitle;
		private UILabel labelTitle;

		private Constants.LeagueEnum.LeagueGradeType e_gradeBarMode;
		public Constants.LeagueEnum.LeagueGradeType e_GradeBarMode 
		{
			get { return e_gradeBarMode; }
			set 
			{
				// Nothing changes when the grade is set to its current value.
				if (e_gradeBarMode != value)
				{
					e_gradeBarMode = value;
					foreach (var tpValue in barGODic)
					{
						if (tpValue.Key != e_gradeBarMode)
						{
							tpValue.Value.SetActive(false);
						}
						else
						{
							tpValue.Value.SetActive(true);
						}
					}
				}
			}
		}

		#region Temp
		/// <summary>
		/// Holds one bar per grade for the five grades added in the constructor. Grades not added
		/// here have no bar.
		/// </summary>
		Dictionary<Constants.LeagueEnum.LeagueGradeType, GameObject> barGODic = new Dictionary<Constants.LeagueEnum.LeagueGradeType, GameObject>(5);

		private UILabel labelBtnLeagueStart;
		#endregion

		public LeagueTitleWindow(GameObject uiTitle)
		{
			this.uiTitle = uiTitle;
			Transform tfTitle = uiTitle.transform;

			Transform tfBar = tfTitle.FindChild("Bar");

			// The title and start-button labels are found once here and written by OnLocalize.
			labelTitle = tfTitle.FindChild("Label League Title").GetComponent<UILabel>();

			labelBtnLeagueStart = tfTitle.FindChild("Btn League Start").GetComponentInChildren<UILabel>();

			UIEventListener.Get(tfTitle.FindChild("Btn League Start").gameObject).onClick = onClickedStart;

			barGODic.Add(Constants.LeagueEnum.LeagueGradeType.Beginner, tfBar.FindChild("Bar Beginner").gameObject);	
			barGODic.Add(Constants.LeagueEnum.LeagueGradeType.Rookie, tfBar.FindChild("Bar Rookie").gameObject);		
			barGODic.Add(Constants.LeagueEnum.LeagueGradeType.Bronze, tfBar.FindChild("Bar Bronze").gameObject);		
			barGODic.Add(Constants.LeagueEnum.LeagueGradeType.Silver, tfBar.FindChild("Bar Silver").gameObject);		
			barGODic.Add(Constants.LeagueEnum.LeagueGradeType.Gold, tfBar.FindChild("Bar Gold").gameObject);
		
			e_GradeBarMode = Constants.LeagueEnum.LeagueGradeType.Beginner;		
		}

		public override void Destroy()
		{

		}

		public override void ShowWindow(bool show)
		{
			uiTitle.SetActive(show);
			base.ShowWindow(show);
		}

		#region Method

		public override void UpdateData()
		{

		}

		#endregion

		#region UI Event

		private void onClickedStart(GameObject go)
		{
			// The flag is cleared before sending, so only the first click takes this route. Any
			// later click goes through LEAGUE_JOIN.
			if (LeagueUIManager.Instance.IsFIrstGetTable)
			{
				LeagueUIManager.Instance.IsFIrstGetTable = false;
				LeagueUIManager.Instance.SendLeagueTable();
			}
			else
			{
				Protocol.LEAGUE_JOIN.Send(onResponseLeagueJoin);
			}
		}

		#endregion

		#region Response

		private void onResponseLeagueJoin(bool isSuccess, Sfs2X.Entities.Data.SFSObject sfsObject, ResultCode rCode)
		{
			if (isSuccess)
			{
				// The table is sent only after the server accepts the join.
				LeagueUIManager.Instance.SendLeagueTable();
			}
			else
			{
				GlobalMessageBox.Show(rCode.Message, string.Empty, null);
			}
		}

		#endregion

		#region Override Method

		public override void OnLocalize()
		{
			labelTitle.text = LanguageUtil.ToText(Constants.Localize.E_LocalizeKey.A773);

			labelBtnLeagueStart.text = LanguageUtil.ToText(Constants.Localize.E_LocalizeKey.A595);
		}

		#endregion
	}
}
