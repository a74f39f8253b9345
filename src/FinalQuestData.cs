/*
 * Scene component that keeps a list of step-based final quest entries and publishes itself as a
 * static instance in Awake. Callers fetch an entry by its Step through GetData. When an entry's
 * text properties are read, it turns its stored integer or string keys into localized text through
 * Constants.ToEnum and LanguageUtil.ToText.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class FinalQuestData : MonoBehaviour 
{
	public static FinalQuestData Instance{ get{return instance;}}
	/// <summary>
	/// Set without any check in Awake, so the last component to wake replaces any earlier one; it
	/// stays null until the first Awake runs.
	/// </summary>
	private static FinalQuestData instance = null;
	
	public List<FinalQuestClass> FinalQuestDataList = new List<FinalQuestClass>();
	
	[Serializable]
	public class FinalQuestClass
	{
		[Tooltip("퀘스트 보상 스텝","0부터 올라가도록 설정")]
		public byte Step;
		
		[Tooltip("퀘스트 보상 조건","스테이지 클리어 개수")]	
		public int CountClearStage;
		
		[Tooltip("제한 챕터","완료 했을 경우에 이 챕터 이상 넘어가지 못하도록")]
		public int LimitChapter;
		
		[Tooltip("퀘스트 보상 아아템 코드","")]		
		public int FinalReward;
		
		[Tooltip("퀘스트 보상 아아템 개수","1개가 보통")]		
		public int FinalRewardSize = 1;
		
		[Tooltip("퀘스트 아이콘 코드","")]		
		public string FinalQuestIcon;
		
		[Tooltip("퀘스트 제목 Key","")]		
		public int FinalQuestTitleKey;
		
		public string FinalQuestTitle
		{
			get
			{
				return LanguageUtil.ToText(Constants.ToEnum<Constants.Localize.E_LocalizeKey>(FinalQuestTitleKey));
			}
		}
		
		[Tooltip("퀘스트 설명 Key","")]		
		public int FinalQuestDescKey;
		
		public string FinalQuestDesc
		{
			get
			{
				return LanguageUtil.ToText(Constants.ToEnum<Constants.Localize.E_LocalizeKey>(FinalQuestDescKey));
			}
		}
		
		[Tooltip("퀘스트 완료조건 Key","")]		
		public string FinalQuestCompValueKey;
		
		public string FinalQuestCompValue
		{
			get
			{
				return LanguageUtil.ToText(Constants.ToEnum<Constants.Localize.E_LocalizeKey>(FinalQuestCompValueKey));
			}
		}
		
		[Tooltip("다음 퀘스트 존재 여부","마지막일 경우에는 true")]
		public bool IsNextReward;
	}
	
	/// <summary>
	/// Returns the first entry whose Step matches, or null when none does.
	/// </summary>
	public FinalQuestClass GetData( byte step )
	{
		return FinalQuestDataList.Find( a => a.Step == step );
	}
	
	void Awake()
	{
		instance = this;
	}
}
