/*
 * Wraps the Hashina map panel. Every UIButton under each child of CH is wired to a stage click
 * that asks for confirmation and then starts that stage. The Ch32 object instead switches from the
 * Hashina UI to the TrialTower UI. The clicked button's name is kept in stage between the click
 * and the confirmation.
 */
using UnityEngine;

namespace Window
{
	public class HashinaMapWindow : WindowObject
	{
		#region Fields
		
		private GameObject    uiMap;
		
		private string		  stage;
		
		#endregion
		
		#region Constructor
		
		public HashinaMapWindow( GameObject uiMap )
		{
			this.uiMap = uiMap;
			
			Transform tr = uiMap.transform.FindChild("CH");
			
			for ( int i = 0; tr.childCount > i; i++ )
			{
				Transform tr1 = tr.GetChild(i);
				
				UIButton[] btns = tr1.GetComponentsInChildren<UIButton>();
				
				foreach ( UIButton t in btns )
				{
					UIEventListener.Get(t.gameObject).onClick = this.onClickedStage;
				}
			}
			
			stage = string.Empty;
			
			UIEventListener.Get(uiMap.transform.FindChild("Ch32").gameObject).onClick = delegate( GameObject go )
			{
				UIManagerBase<HashinaDungeonUIManager>.ShowUI(false, null);
				UIManagerBase<TrialTowerUIManager>.ShowUI(true, null);
			};
		}
		
		#endregion
		
		#region Methods
		
		public override void Destroy()
		{
		}
		
		public override void UpdateData()
		{
		}
		
		public override void ShowWindow(bool show)
		{
			uiMap.SetActive(show);
			
			base.ShowWindow(show);
		}
		
		private void onClickedStage(GameObject go)
		{
			// The confirmation text starts with the raw button name.
			stage = go.name;
			
			GlobalMessageBox.Show(stage + NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A231), 
			                      NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A225),
			                      NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A174), this.onClickedGoStageHashina);
		}
		
		private void onClickedGoStageHashina(GameObject go)
		{
			// The button name must hold two digits at indexes 2–3 and 6–7; a name like "xx01yy03"
			// gives chapter 1 and stage 3. The quest number is always 0.
			int chapter_no = int.Parse(stage.Substring(2,2));
			int stage_no = int.Parse(stage.Substring(6,2));
			int quest_no = 0;

			Constants.Log(chapter_no, " ", stage_no);
			
			Stage.StageData stageData = StageDataManager.Instance.GetStageData(chapter_no, stage_no);
			
			QuestData quest = QuestDataManager.Instance.GetQuest(chapter_no, stage_no, quest_no);
			
			MissionHelper.ResultStartStage(stageData, quest, 1, null);
			
			UIManagerBase<BattleUIManager>.Instance.m_BattleAttackWindow.SetBtnAutoActive(true);
		}
		
		#endregion
	}
}
