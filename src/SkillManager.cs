using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using UnityEngine;

/// <summary>
/// The player's skills in play. The learned skills and the equipped slots live in the save data
/// (PlayerData.m_UserSkillData); this manager changes them the way the skill screen asks, answers
/// which active skill sits in each slot (from SkillDataManager's table), and holds what the
/// player's SkillAnimation keeps across scenes: the slot cooldowns, the running skill object, the
/// barrier and the class skill 07 effects. Per-skill play settings (SkillSettingData) come from
/// the inspector list or the settings file, and fall back to values taken from the skill's clip.
/// </summary>
public class SkillManager : Singleton<SkillManager>
{
	/// <summary>
	/// How a skill plays, keyed by its icon name (the same name as its clip and effect).
	/// </summary>
	[Serializable]
	public class SkillSettingData
	{
		/// <summary>Icon name of the skill, also the name of its clip.</summary>
		public string SkillName;
		/// <summary>Clip played while casting; empty plays none.</summary>
		public string CastingAniName = string.Empty;
		/// <summary>Seconds the skill keeps the character busy.</summary>
		public float SkillActiveTime = 1f;
		/// <summary>Seconds until the character may move again; 0 locks it for SkillActiveTime.</summary>
		public float MoveableStartTime;
		public bool IsInvincible;
		public bool IsRotAble;
		/// <summary>Leave the effect in the world (unparented) EffectExitTime seconds after use.</summary>
		public bool IsEffectExit;
		public float EffectExitTime;
		/// <summary>Damage multiplier of each hit, in order.</summary>
		public List<float> Power = new List<float>();
		public float plusSpeed;
		public float FinalPlusSpeed;
		/// <summary>Chance multiplier for the skill's status effects (stun, freeze, ...).</summary>
		public float StateRate = 1f;
		public float moveForwardDelay;
		public float moveForwardDuration;
		public float moveForwardSpeed;
		public float shakeTime;
		public float shakePower;
		public float shakeDelay;

		public SkillSettingData()
		{
		}

		public SkillSettingData(string skillName)
		{
			SkillName = skillName;
		}
	}

	#region Constants
	/// <summary>Equip slots are numbered 1 to MAX_SLOT.</summary>
	public const int MAX_SLOT = 4;
	const string SETTING_DATA_PATH = "Data/Skill/SkillSettingData";
	const float DEFAULT_ACTIVE_TIME = 1f;
	#endregion

	#region Fields
	/// <summary>Settings set in the inspector; they win over the settings file.</summary>
	public List<SkillSettingData> m_SkillSettingList = new List<SkillSettingData>();

	private Dictionary<string, SkillSettingData> settingDic;
	private Dictionary<int, float> coolDownDic = new Dictionary<int, float>(MAX_SLOT);
	private Dictionary<Constants.ChainComboEnum.E_Class, GameObject> effect07Dic = new Dictionary<Constants.ChainComboEnum.E_Class, GameObject>();

	private static readonly SaveDataNamespace.PlayerData.UserSkillData noCharacterSkillData = new SaveDataNamespace.PlayerData.UserSkillData();

	private GameObject skillObj;
	private GameObject barrier;
	private Material barrierMat;
	#endregion

	#region Properties
	/// <summary>The chosen character's skills; an empty set while no character is chosen.</summary>
	private SaveDataNamespace.PlayerData.UserSkillData userSkillData
	{
		get
		{
			if (SaveDataManager.Instance == null || SaveDataManager.Instance.m_PlayerData == null)
				return noCharacterSkillData;
			return SaveDataManager.Instance.m_PlayerData.m_UserSkillData;
		}
	}

	/// <summary>The effect of the player's skill in progress (not buffs or the barrier).</summary>
	public GameObject SkillObj
	{
		get { return skillObj; }
		set { skillObj = value; }
	}

	/// <summary>
	/// The player's barrier effect (Mag_Acv_06). Setting it also finds the material that blinks
	/// when the barrier takes a hit: child "EF_Mag_Skill_Barrier", grandchild "ef_redball".
	/// </summary>
	public GameObject Barrier
	{
		get { return barrier; }
		set
		{
			barrier = value;
			barrierMat = null;
			if (barrier != null)
			{
				Transform tf = barrier.transform.FindChild("EF_Mag_Skill_Barrier");
				if (tf != null)
					tf = tf.FindChild("ef_redball");
				if (tf != null)
				{
					Renderer r = tf.GetComponent<Renderer>();
					if (r != null)
						barrierMat = r.material;
				}
			}
		}
	}

	public Material BarrierMat
	{
		get { return barrier != null ? barrierMat : null; }
	}

	/// <summary>True while a class skill 07 effect is playing.</summary>
	public bool IsActive07
	{
		get
		{
			foreach (KeyValuePair<Constants.ChainComboEnum.E_Class, GameObject> pair in effect07Dic)
			{
				if (pair.Value != null && pair.Value.activeInHierarchy)
					return true;
			}
			return false;
		}
	}
	#endregion

	#region Unity
	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}
	#endregion

	#region Reset
	/// <summary>
	/// Starts over from the save data: cooldowns cleared, no skill running, the battle HUD's skill
	/// buttons redrawn. Called on each town load, on a skill reset and when a league battle starts.
	/// </summary>
	public void Reset()
	{
		coolDownDic.Clear();

		if (skillObj != null && !skillObj.name.Contains("Acv_07"))
			Destroy(skillObj);
		skillObj = null;

		if (barrier != null)
			Destroy(barrier);
		Barrier = null;

		updateBattleSkillUI();
	}

	/// <summary>
	/// Every slot's cooldown back to 0; a running cooldown (SkillAnimation.CoolDownCheck) sees 0
	/// and ends on its next frame.
	/// </summary>
	public void ResetCooltime()
	{
		coolDownDic.Clear();

		if (UIManagerBase<BattleUIManager>.Instance != null && UIManagerBase<BattleUIManager>.Instance.m_BattleSkillWindow != null)
		{
			for (int i = 1; i <= MAX_SLOT; i++)
				UIManagerBase<BattleUIManager>.Instance.m_BattleSkillWindow.SetSkillUICooltime(i, 0f);
		}
	}
	#endregion

	#region Learn and equip
	/// <summary>
	/// Adds a learned skill code (the server's SKILL_LEARN reply). A higher level of a skill already
	/// learned replaces the lower level's code.
	/// </summary>
	public void LearnSkill(int skillCode)
	{
		SkillData.Skill skill = SkillDataManager.Instance.GetSkill(skillCode);
		if (skill == null)
		{
			Constants.LogError("SkillManager.LearnSkill: unknown skill ", skillCode);
			return;
		}

		List<int> learnList = userSkillData.LearnSkillList;
		for (int i = learnList.Count - 1; i >= 0; i--)
		{
			SkillData.Skill learned = SkillDataManager.Instance.GetSkill(learnList[i]);
			if (learned != null && learned.SkillNum == skill.SkillNum && learned.E_type == skill.E_type && learned.E_Class == skill.E_Class)
				learnList.RemoveAt(i);
		}
		learnList.Add(skillCode);

		updateBattleSkillUI();
	}

	/// <summary>
	/// Puts a learned active skill into slot 1..4; the same skill in another slot leaves it, so a
	/// skill is equipped once. The change is sent later with SKILL_SLOT_CHANGE.
	/// </summary>
	/// <param name="isUpdateUI">redraw the battle HUD's skill buttons</param>
	public bool SkillEquip(int slot, int skillCode, bool isUpdateUI)
	{
		if (!isSlot(slot))
			return false;

		SkillData.Active active = SkillDataManager.Instance.GetSkill(skillCode) as SkillData.Active;
		if (active == null || !userSkillData.LearnSkillList.Contains(skillCode))
			return false;

		Dictionary<int, int> equipDic = userSkillData.EquipSkillDic;

		int oldSlot = -1;
		foreach (KeyValuePair<int, int> pair in equipDic)
		{
			SkillData.Skill equiped = SkillDataManager.Instance.GetSkill(pair.Value);
			if (pair.Key != slot && equiped != null && equiped.SkillNum == active.SkillNum && equiped.E_Class == active.E_Class)
			{
				oldSlot = pair.Key;
				break;
			}
		}
		if (oldSlot != -1)
			equipDic.Remove(oldSlot);

		equipDic[slot] = skillCode;
		coolDownDic.Remove(slot);

		if (isUpdateUI)
			updateBattleSkillUI();
		return true;
	}

	/// <summary>Empties a slot; false when it held nothing.</summary>
	public bool SkillUnEquip(int slot, bool isUpdateUI)
	{
		if (!isSlot(slot))
			return false;

		if (!userSkillData.EquipSkillDic.Remove(slot))
			return false;

		coolDownDic.Remove(slot);

		if (isUpdateUI)
			updateBattleSkillUI();
		return true;
	}

	/// <summary>
	/// Moves the skill of slot "from" to slot "to"; a skill already in "to" goes to "from".
	/// </summary>
	public bool SkillMove(int from, int to, bool isUpdateUI)
	{
		if (!isSlot(from) || !isSlot(to) || from == to)
			return false;

		Dictionary<int, int> equipDic = userSkillData.EquipSkillDic;
		if (!equipDic.ContainsKey(from))
			return false;

		int fromCode = equipDic[from];
		int toCode;
		bool hasTo = equipDic.TryGetValue(to, out toCode);

		equipDic[to] = fromCode;
		if (hasTo)
			equipDic[from] = toCode;
		else
			equipDic.Remove(from);

		float fromCool = GetSkillCooldown(from);
		float toCool = GetSkillCooldown(to);
		SetSkillCooldown(to, fromCool);
		SetSkillCooldown(from, hasTo ? toCool : 0f);

		if (isUpdateUI)
			updateBattleSkillUI();
		return true;
	}
	#endregion

	#region Lookups
	/// <summary>True when slot 1..4 holds an active skill of the table.</summary>
	public bool ContainsKey(int slot)
	{
		return GetActiveSkill(slot) != null;
	}

	/// <summary>The active skill in slot 1..4, or null.</summary>
	public SkillData.Active GetActiveSkill(int slot)
	{
		int skillCode;
		if (userSkillData.EquipSkillDic.TryGetValue(slot, out skillCode))
			return SkillDataManager.Instance.GetSkill(skillCode) as SkillData.Active;
		return null;
	}

	public bool GetEquipSkill(int slot, out SkillData.Active active)
	{
		active = GetActiveSkill(slot);
		return active != null;
	}

	/// <summary>
	/// The equipped active skill with the given code, and its slot (0 when none is equipped).
	/// </summary>
	public SkillData.Active GetActiveSkillNum(int skillCode, out int slot)
	{
		slot = 0;
		foreach (KeyValuePair<int, int> pair in userSkillData.EquipSkillDic)
		{
			if (pair.Value == skillCode)
			{
				SkillData.Active active = SkillDataManager.Instance.GetSkill(pair.Value) as SkillData.Active;
				if (active != null)
				{
					slot = pair.Key;
					return active;
				}
			}
		}
		return null;
	}
	#endregion

	#region Cooldown
	/// <summary>Seconds left on the slot's cooldown; 0 when ready (or for an unknown slot).</summary>
	public float GetSkillCooldown(int slot)
	{
		float coolDown;
		if (coolDownDic.TryGetValue(slot, out coolDown))
			return coolDown;
		return 0f;
	}

	/// <summary>
	/// Stores the seconds left on slot 1..4 (never below 0); false for any other slot. The
	/// player's SkillAnimation counts it down each frame.
	/// </summary>
	public bool SetSkillCooldown(int slot, float coolTime)
	{
		if (!isSlot(slot))
			return false;

		if (coolTime <= 0f)
			coolDownDic.Remove(slot);
		else
			coolDownDic[slot] = coolTime;
		return true;
	}
	#endregion

	#region Skill setting
	/// <summary>
	/// The play settings of the skill with the given icon. A skill with no settings of its own
	/// gets settings taken from its clip on the player (active time = the clip's length, one hit
	/// at full power, the effect kept on the caster). False only for an empty name.
	/// </summary>
	public bool GetSkillSettingData(string skillName, out SkillSettingData data)
	{
		data = null;
		if (string.IsNullOrEmpty(skillName))
			return false;

		if (settingDic == null)
			loadSettingData();

		if (!settingDic.TryGetValue(skillName, out data))
		{
			data = makeDefaultSetting(skillName);
			settingDic.Add(skillName, data);
		}
		return true;
	}

	private void loadSettingData()
	{
		settingDic = new Dictionary<string, SkillSettingData>();

		foreach (SkillSettingData data in m_SkillSettingList)
		{
			if (data != null && !string.IsNullOrEmpty(data.SkillName) && !settingDic.ContainsKey(data.SkillName))
			{
				if (data.Power == null || data.Power.Count == 0)
					data.Power = new List<float> { 1f };
				settingDic.Add(data.SkillName, data);
			}
		}

		TextAsset textAsset = Singleton<BundlePatchManager>.Instance.ResourcesLoad<TextAsset>(SETTING_DATA_PATH);
		if (textAsset == null || string.IsNullOrEmpty(textAsset.text))
			return;

		XmlDocument xmlDocument = new XmlDocument();
		try
		{
			xmlDocument.LoadXml(textAsset.text);
		}
		catch (XmlException e)
		{
			Constants.LogError("SkillManager: ", SETTING_DATA_PATH, " ", e.Message);
			return;
		}

		foreach (XmlNode node in xmlDocument.DocumentElement.ChildNodes)
		{
			if (node.NodeType != XmlNodeType.Element || node["SkillName"] == null)
				continue;

			SkillSettingData data = new SkillSettingData(node["SkillName"].InnerText.Trim());
			if (string.IsNullOrEmpty(data.SkillName) || settingDic.ContainsKey(data.SkillName))
				continue;

			data.CastingAniName = readText(node, "CastingAniName", data.CastingAniName);
			data.SkillActiveTime = readFloat(node, "SkillActiveTime", data.SkillActiveTime);
			data.MoveableStartTime = readFloat(node, "MoveableStartTime", data.MoveableStartTime);
			data.IsInvincible = readBool(node, "IsInvincible", data.IsInvincible);
			data.IsRotAble = readBool(node, "IsRotAble", data.IsRotAble);
			data.IsEffectExit = readBool(node, "IsEffectExit", data.IsEffectExit);
			data.EffectExitTime = readFloat(node, "EffectExitTime", data.EffectExitTime);
			data.plusSpeed = readFloat(node, "PlusSpeed", data.plusSpeed);
			data.FinalPlusSpeed = readFloat(node, "FinalPlusSpeed", data.FinalPlusSpeed);
			data.StateRate = readFloat(node, "StateRate", data.StateRate);
			data.moveForwardDelay = readFloat(node, "MoveForwardDelay", data.moveForwardDelay);
			data.moveForwardDuration = readFloat(node, "MoveForwardDuration", data.moveForwardDuration);
			data.moveForwardSpeed = readFloat(node, "MoveForwardSpeed", data.moveForwardSpeed);
			data.shakeTime = readFloat(node, "ShakeTime", data.shakeTime);
			data.shakePower = readFloat(node, "ShakePower", data.shakePower);
			data.shakeDelay = readFloat(node, "ShakeDelay", data.shakeDelay);

			// Power: the hits' multipliers separated by commas, e.g. "1,1,1.5".
			string power = readText(node, "Power", string.Empty);
			foreach (string p in power.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
			{
				float value;
				if (float.TryParse(p.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out value))
					data.Power.Add(value);
			}
			if (data.Power.Count == 0)
				data.Power.Add(1f);

			settingDic.Add(data.SkillName, data);
		}
	}

	private SkillSettingData makeDefaultSetting(string skillName)
	{
		SkillSettingData data = new SkillSettingData(skillName);
		data.Power.Add(1f);
		data.SkillActiveTime = DEFAULT_ACTIVE_TIME;

		GameObject player = CharacterManager.Instance != null ? CharacterManager.Instance.Player : null;
		if (player != null)
		{
			Animation ani = player.GetComponentInChildren<Animation>();
			if (ani != null && ani[skillName] != null && ani[skillName].length > 0f)
				data.SkillActiveTime = ani[skillName].length;
		}
		return data;
	}

	private static string readText(XmlNode node, string name, string defaultValue)
	{
		XmlElement element = node[name];
		return element != null ? element.InnerText.Trim() : defaultValue;
	}

	private static float readFloat(XmlNode node, string name, float defaultValue)
	{
		float value;
		XmlElement element = node[name];
		if (element != null && float.TryParse(element.InnerText.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out value))
			return value;
		return defaultValue;
	}

	private static bool readBool(XmlNode node, string name, bool defaultValue)
	{
		XmlElement element = node[name];
		if (element == null)
			return defaultValue;
		string text = element.InnerText.Trim();
		return text == "1" || string.Equals(text, "true", StringComparison.OrdinalIgnoreCase);
	}
	#endregion

	#region Class skill 07
	/// <summary>
	/// The class's skill 07 effect ("Fig_Acv_07", "Mag_Acv_07" or "Thi_Acv_07"): one object per
	/// class, made from the effect prefab on first use and kept hidden until the skill plays. Null
	/// for a class without one.
	/// </summary>
	public GameObject GetClassActiveSkillEffect07(Constants.ChainComboEnum.E_Class e_Class)
	{
		GameObject effect;
		if (effect07Dic.TryGetValue(e_Class, out effect) && effect != null)
			return effect;

		string effectName = getEffect07Name(e_Class);
		if (effectName == null || CharacterManager.Instance == null)
			return null;

		GameObject prefab = CharacterManager.Instance.GetEffects(effectName);
		if (prefab == null)
			return null;

		effect = Instantiate(prefab) as GameObject;
		effect.name = effectName;
		effect.SetActive(false);
		effect07Dic[e_Class] = effect;
		return effect;
	}

	/// <summary>
	/// Places the class's skill 07 effect on the caster: under its armor, at the armor's origin.
	/// </summary>
	public void ActiveClassSkillEffect07(Constants.ChainComboEnum.E_Class e_Class, Transform armorTF)
	{
		GameObject effect = GetClassActiveSkillEffect07(e_Class);
		if (effect == null || armorTF == null)
			return;

		Transform tf = effect.transform;
		tf.parent = armorTF;
		tf.localPosition = Vector3.zero;
		tf.localRotation = Quaternion.identity;
		tf.localScale = Vector3.one;
	}

	private static string getEffect07Name(Constants.ChainComboEnum.E_Class e_Class)
	{
		switch (e_Class)
		{
			case Constants.ChainComboEnum.E_Class.Fighter:
				return "Fig_Acv_07";
			case Constants.ChainComboEnum.E_Class.Magician:
				return "Mag_Acv_07";
			case Constants.ChainComboEnum.E_Class.Thief:
				return "Thi_Acv_07";
		}
		return null;
	}
	#endregion

	#region Private
	private static bool isSlot(int slot)
	{
		return slot >= 1 && slot <= MAX_SLOT;
	}

	private void updateBattleSkillUI()
	{
		if (UIManagerBase<BattleUIManager>.Instance == null || UIManagerBase<BattleUIManager>.Instance.m_BattleSkillWindow == null)
			return;
		if (CharacterManager.Instance == null || CharacterManager.Instance.m_SkillAnimation == null)
			return;

		UIManagerBase<BattleUIManager>.Instance.m_BattleSkillWindow.SkillUIReset();
	}
	#endregion
}
