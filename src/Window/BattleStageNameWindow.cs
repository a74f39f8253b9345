using UnityEngine;

namespace Window
{
    /// <summary>
    /// 전투씬 스테이지 이름 윈도우
    /// </summary>
	public class BattleStageNameWindow : WindowObject {

        /// <summary>
        /// Shows the stage name and the quest goal labels, which are filled only from outside.
        /// </summary>
        GameObject uiStage;
        UILabel labelStageName;
        UILabel labelQuestCondition;

        /// <summary>
        ///  생성자
        /// </summary>
        /// <param name="uiStage">UI 오브젝트</param>
        public BattleStageNameWindow(GameObject uiStage)
        {
            this.uiStage = uiStage;
            Transform tfUI = uiStage.transform;
            labelQuestCondition = tfUI.FindChild("Label Quest Condition").GetComponent<UILabel>();
            labelStageName = tfUI.FindChild("Label Stage Name").GetComponent<UILabel>();
        }

        /// <summary>
        /// 스테이지 이름 설정
        /// </summary>
        public string StgaeName
        {
            // Write-only: it sets the stage name label directly.
            set { labelStageName.text = value; }
        }

        /// <summary>
        /// 퀘스트 조건 설정
        /// </summary>
        public string QuestCondition
        {
            // Write-only: it sets the quest goal label directly.
            set { labelQuestCondition.text = value; }
        }

        /// <summary>
        /// 파괴
        /// </summary>
        public override void Destroy() { }

        /// <summary>
        /// 윈도우 이용
        /// </summary>
        /// <param name="show">윈도우 열고 닫기</param>
        public override void ShowWindow(bool show)
        {
            uiStage.SetActive(show);
            base.ShowWindow(show);
        }

        /// <summary>
        /// 갱신
        /// </summary>
        public override void UpdateData()
        {
        }
    }
}
