using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;

using UnityEngine;

using Stage;

/// <summary>
/// The stage tables, read when NetworkManager raises LoadingEvent: each stage (from the main quest
/// rows of "QuestData", which carry the stage's monster count and drops), the monsters placed on
/// each stage ("MonsterManageData"), the monster AIs ("MonsterAIData"), skills
/// ("MonsterSkillData") and names ("MonsterInfoData"); and the chapters' names and music from
/// the bundled "Data/Stage/ChapterData" XML. Also tells which stages the chosen character cleared.
/// Sits on the managers prefab with the other table loaders.
/// </summary>
public class StageDataManager : Singleton<StageDataManager>
{
	private const string CHAPTER_DATA_PATH = "Data/Stage/ChapterData";

	/// <summary>
	/// Key: chapter, then stage.
	/// </summary>
	private Dictionary<int, SortedDictionary<int, StageData>> stageDic = new Dictionary<int, SortedDictionary<int, StageData>>();
	private Dictionary<string, MonsterAIData> aiDic = new Dictionary<string, MonsterAIData>();
	private Dictionary<Constants.StatusEnum.E_Monster, MonsterAIData> gradeAIDic = new Dictionary<Constants.StatusEnum.E_Monster, MonsterAIData>();
	private Dictionary<string, MonsterSkillData> skillDic = new Dictionary<string, MonsterSkillData>();
	private Dictionary<int, MonsterInfoData> monsterInfoDic = new Dictionary<int, MonsterInfoData>();
	private Dictionary<int, ChapterNameData> chapterNameDic;

	private void Awake()
	{
		NetworkManager.LoadingEvent += readStageData;
	}

	private void OnDestroy()
	{
		NetworkManager.LoadingEvent -= readStageData;
	}

	#region Loading
	private void readStageData(string iv, ref StringBuilder sb)
	{
		Dictionary<int, MonsterInfoData> infoDic = new Dictionary<int, MonsterInfoData>();
		foreach (DataReadHelper.MonsterInfoDataHelper row in DataTableReader.Read<DataReadHelper.MonsterInfoDataHelper>(iv, Constants.Resource.E_DataType.MonsterInfoData, ref sb))
		{
			MonsterInfoData info = new MonsterInfoData();
			info.NameID = row.name_id;
			info.PrefabName = row.prefab_name;
			if (!infoDic.ContainsKey(row.monster_id))
				infoDic.Add(row.monster_id, info);
		}

		// Prefab names of the monsters placed on each stage (chapter * 1000 + stage).
		Dictionary<int, List<string>> monsterNameDic = new Dictionary<int, List<string>>();
		foreach (DataReadHelper.MonsterManageDataHelper row in DataTableReader.Read<DataReadHelper.MonsterManageDataHelper>(iv, Constants.Resource.E_DataType.MonsterManageData, ref sb))
		{
			MonsterInfoData info;
			if (!infoDic.TryGetValue(row.monster_id, out info) || string.IsNullOrEmpty(info.PrefabName))
				continue;

			int key = row.chapt * 1000 + row.stage;
			List<string> names;
			if (!monsterNameDic.TryGetValue(key, out names))
			{
				names = new List<string>();
				monsterNameDic.Add(key, names);
			}
			if (!names.Contains(info.PrefabName))
				names.Add(info.PrefabName);
		}

		Dictionary<int, SortedDictionary<int, StageData>> stages = new Dictionary<int, SortedDictionary<int, StageData>>();
		foreach (DataReadHelper.QuestDataHelper row in DataTableReader.Read<DataReadHelper.QuestDataHelper>(iv, Constants.Resource.E_DataType.QuestData, ref sb))
		{
			// A stage is its main quest's row.
			if (row.squest_no != 0)
				continue;

			StageData stage = new StageData();
			stage.ChapterNumber = row.chapt_no;
			stage.StageNumber = row.stage_no;
			stage.StageNameKey = (Constants.Localize.E_LocalizeKey)row.name_id;
			stage.StageMaxMonster = row.stage_max_monster;
			stage.StageDropItemPer = row.drop_item;
			stage.StageDropGoldMin = row.drop_gold_min;
			stage.StageDropGoldMax = row.drop_gold_max;
			stage.StageMode = (STAGE_MODE)row.q_mode;
			stage.StageOption = row.system;

			List<string> names;
			stage.MonsterNameList = monsterNameDic.TryGetValue(row.chapt_no * 1000 + row.stage_no, out names) ? names : new List<string>();

			SortedDictionary<int, StageData> chapter;
			if (!stages.TryGetValue(stage.ChapterNumber, out chapter))
			{
				chapter = new SortedDictionary<int, StageData>();
				stages.Add(stage.ChapterNumber, chapter);
			}
			if (!chapter.ContainsKey(stage.StageNumber))
				chapter.Add(stage.StageNumber, stage);
		}

		Dictionary<string, MonsterSkillData> skills = new Dictionary<string, MonsterSkillData>();
		foreach (DataReadHelper.MonsterSkillDataHelper row in DataTableReader.Read<DataReadHelper.MonsterSkillDataHelper>(iv, Constants.Resource.E_DataType.MonsterSkillData, ref sb))
		{
			if (string.IsNullOrEmpty(row.mskill_id) || skills.ContainsKey(row.mskill_id))
				continue;

			MonsterSkillData skill = new MonsterSkillData();
			skill.SkillId = row.mskill_id;
			skill.SkillName = row.name;
			skill.SkillDamage = row.damage;
			skill.Power = new List<float>();
			foreach (string part in splitList(row.power_divide))
			{
				float value;
				if (float.TryParse(part, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value))
					skill.Power.Add(value);
			}
			skill.SkillEffectName = row.skill_effect_name;
			skill.SkillIdleName = row.skill_idle_name;
			skill.SkillIdleEffectName = row.skill_idle_effect;
			skill.IdleDuration = row.idle_duration;
			skill.SkillDuration = row.skill_duration;
			skill.MinAreaDistance = row.min_area_distance;
			skill.MaxAreaDistance = row.max_area_distance;
			skill.StateRate = row.state_rate;
			skill.DownAttack = row.down_attack == 1;
			skill.Burn = row.burn == 1;
			skill.Fronzen = row.frozen == 1;
			skill.Slow = row.slow == 1;
			skill.Stun = row.stun == 1;
			skill.Down = row.down == 1;
			skill.EffectExit = row.effect_exit == 1;
			skill.EffectExitTime = row.effect_exit_time;
			skill.MoveDuration = row.move_duration;
			skill.MoveSpeed = row.move_speed;
			skill.MoveDelay = row.move_delay;
			skills.Add(skill.SkillId, skill);
		}

		Dictionary<string, MonsterAIData> ais = new Dictionary<string, MonsterAIData>();
		Dictionary<Constants.StatusEnum.E_Monster, MonsterAIData> gradeAIs = new Dictionary<Constants.StatusEnum.E_Monster, MonsterAIData>();
		foreach (DataReadHelper.MonsterAIDataHelper row in DataTableReader.Read<DataReadHelper.MonsterAIDataHelper>(iv, Constants.Resource.E_DataType.MonsterAIData, ref sb))
		{
			if (string.IsNullOrEmpty(row.monster_ai) || ais.ContainsKey(row.monster_ai))
				continue;

			MonsterAIData ai = new MonsterAIData();
			ai.AICode = row.monster_ai;
			ai.MonsterType = (Constants.StatusEnum.E_Monster)row.monster_grade;
			ai.e_AIMode = toEnum(row.ai_mode, ai.e_AIMode);
			ai.Cognizance = row.cognizance;
			ai.Area1Distance = row.area1_distance;
			ai.MinAttackDistance = row.min_attack_distance;
			ai.MaxAttackDistance = row.max_attack_distance;
			ai.StopTime = row.stop_time;
			ai.AttackAbleTime = row.attackable_time;
			ai.AttackCoolTime = row.attack_cool_time;
			ai.AttackBeforeDelay = row.attack_before_delay;
			ai.AttackAfterDelay = row.attack_after_delay;
			ai.TargetChangeTime = row.target_change_time;
			ai.DamageCoolDown = row.damage_cool_down;
			ai.ThrowObject = row.throw_object;
			ai.SkillAbleTime = row.skillable_time;
			ai.Area1DecisionSkill = row.area1_decision_skill;
			ai.Area2Distance = row.area2_distance;
			ai.SkillList = new List<string>(splitList(row.skill));
			ai.Area2DecisionSkill = row.area2_decision_skill;
			ai.TimeCheckTime = row.time_check_time;
			ai.DecisionPoint = row.decision_point;
			ai.RecoveryUse = row.recovery_use == 1;
			ai.RecoverySpeed = row.recovery_speed;
			ai.RecoveryValue = row.recovery_value;
			ai.PhaseChange = row.phase_change;
			ai.PhaseNextAI = row.phase_next_ai;
			ais.Add(ai.AICode, ai);

			// A monster given no AI of its own takes the first AI of its grade.
			if (!gradeAIs.ContainsKey(ai.MonsterType))
				gradeAIs.Add(ai.MonsterType, ai);
		}

		monsterInfoDic = infoDic;
		stageDic = stages;
		skillDic = skills;
		aiDic = ais;
		gradeAIDic = gradeAIs;
	}

	/// <summary>
	/// The enum value numbered value, of the type of sample.
	/// </summary>
	private static T toEnum<T>(int value, T sample) where T : struct
	{
		return (T)Enum.ToObject(typeof(T), value);
	}

	/// <summary>
	/// A comma list, its entries trimmed; empty for null.
	/// </summary>
	private static string[] splitList(string text)
	{
		if (string.IsNullOrEmpty(text))
			return new string[0];

		string[] parts = text.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
		for (int i = 0; i < parts.Length; i++)
			parts[i] = parts[i].Trim();
		return parts;
	}

	/// <summary>
	/// The chapters' names and music, read from the bundled XML on first use: one element per
	/// chapter holding ChapterNumber, ChapterNameKey (a language key, "A123" or 123) and BGMName.
	/// </summary>
	private Dictionary<int, ChapterNameData> chapterNames
	{
		get
		{
			if (chapterNameDic != null)
				return chapterNameDic;

			chapterNameDic = new Dictionary<int, ChapterNameData>();
			TextAsset asset = Singleton<BundlePatchManager>.Instance.ResourcesLoad<TextAsset>(CHAPTER_DATA_PATH);
			if (asset == null || string.IsNullOrEmpty(asset.text))
				return chapterNameDic;

			try
			{
				XmlDocument doc = new XmlDocument();
				doc.XmlResolver = null;
				doc.LoadXml(asset.text);
				foreach (XmlNode node in doc.DocumentElement.ChildNodes)
				{
					if (node.NodeType != XmlNodeType.Element || node["ChapterNumber"] == null)
						continue;

					ChapterNameData data = new ChapterNameData();
					data.ChapterNumber = int.Parse(node["ChapterNumber"].InnerText);
					if (node["ChapterNameKey"] != null)
						data.ChapterNameKey = parseKey(node["ChapterNameKey"].InnerText);
					if (node["BGMName"] != null)
						data.BGMName = node["BGMName"].InnerText;

					if (!chapterNameDic.ContainsKey(data.ChapterNumber))
						chapterNameDic.Add(data.ChapterNumber, data);
				}
			}
			catch (Exception e)
			{
				Constants.LogError(CHAPTER_DATA_PATH, ": ", e.Message);
			}

			return chapterNameDic;
		}
	}

	private static Constants.Localize.E_LocalizeKey parseKey(string text)
	{
		text = text.Trim();
		int number;
		if (int.TryParse(text.TrimStart('A'), out number))
			return (Constants.Localize.E_LocalizeKey)number;
		return default(Constants.Localize.E_LocalizeKey);
	}
	#endregion

	#region Stages
	/// <summary>
	/// A copy of the stage, with its chapter's name key; null when the table lacks it.
	/// </summary>
	public StageData GetStageData(int chapter, int stage)
	{
		SortedDictionary<int, StageData> stages;
		StageData data;
		if (!stageDic.TryGetValue(chapter, out stages) || !stages.TryGetValue(stage, out data))
			return null;

		StageData copy = new StageData(data);
		ChapterNameData chapterName;
		if (chapterNames.TryGetValue(chapter, out chapterName))
			copy.ChapterNameKey = chapterName.ChapterNameKey;
		return copy;
	}

	/// <summary>
	/// Number of stages the chapter has in the table (0 for an unknown chapter).
	/// </summary>
	public int StageCount(int chapter)
	{
		SortedDictionary<int, StageData> stages;
		return stageDic.TryGetValue(chapter, out stages) ? stages.Count : 0;
	}

	public bool ChapterContainsKey(int chapter)
	{
		return stageDic.ContainsKey(chapter);
	}

	/// <summary>
	/// Whether the chosen character has cleared the stage (its save data's cleared stages).
	/// </summary>
	public bool StageClearCheck(int chapter, int stage)
	{
		if (SaveDataManager.Instance == null || SaveDataManager.Instance.m_PlayerData == null)
			return false;

		List<int> cleared;
		return SaveDataManager.Instance.m_PlayerData.m_UserStageData.ClearStageDic.TryGetValue(chapter, out cleared) && cleared != null && cleared.Contains(stage);
	}

	public string GetChapterName(int chapter)
	{
		ChapterNameData data;
		return chapterNames.TryGetValue(chapter, out data) ? data.ChapterName : string.Empty;
	}

	/// <summary>
	/// The chapter's music, played from "BGMChapter/ChNN/".
	/// </summary>
	public string GetChapterBGM(int chapter)
	{
		ChapterNameData data;
		return chapterNames.TryGetValue(chapter, out data) && data.BGMName != null ? data.BGMName : string.Empty;
	}
	#endregion

	#region Monsters
	/// <summary>
	/// The AI with that code ("0001" ...), or null.
	/// </summary>
	public MonsterAIData GetManageAIData(string aiCode)
	{
		MonsterAIData data;
		return aiCode != null && aiDic.TryGetValue(aiCode, out data) ? data : null;
	}

	/// <summary>
	/// The AI of a monster given none of its own: the first AI of its grade, or null.
	/// </summary>
	public MonsterAIData GetManageAIData(Constants.StatusEnum.E_Monster grade)
	{
		MonsterAIData data;
		return gradeAIDic.TryGetValue(grade, out data) ? data : null;
	}

	public MonsterSkillData GetManageSkillData(string skillID)
	{
		MonsterSkillData data;
		return skillID != null && skillDic.TryGetValue(skillID, out data) ? data : null;
	}

	public MonsterInfoData GetMonsterInfoData(int monsterID)
	{
		MonsterInfoData data;
		return monsterInfoDic.TryGetValue(monsterID, out data) ? data : null;
	}
	#endregion
}
