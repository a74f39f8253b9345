using System.Collections.Generic;

/// <summary>
/// One skill of a monster, as EnemySkill.SkillList holds it: copied from the stage's
/// Stage.MonsterSkillData by EnemyObjectData.SetMonsterAIData, then read by EnemyAttack (the
/// wind-up, the skill clip and the push), EnemyEffect (the effect and its collider), ColliderAttack
/// (damage and status on hit) and BossAI (the skill's range).
/// </summary>
[System.Serializable]
public class EnemySkillData
{
	/// <summary>Numeric id (parsed with int.Parse when the skill is cast).</summary>
	public string SkillId;
	/// <summary>The skill's animation clip name; skills are looked up by it.</summary>
	public string SkillName;
	/// <summary>Added to both ends of the monster's attack range on a skill hit.</summary>
	public int SkillDamage;
	/// <summary>Damage rate of each hit window, in order.</summary>
	public List<float> Power;
	public string SkillEffectName;
	/// <summary>The wind-up animation clip.</summary>
	public string SkillIdleName;
	public string SkillIdleEffectName;
	/// <summary>Seconds of wind-up before the skill fires.</summary>
	public float IdleDuration;
	/// <summary>Seconds the skill clip runs.</summary>
	public float SkillDuration;
	public float MinAreaDistance;
	public float MaxAreaDistance;
	/// <summary>Chance (0 to 1) that the flagged status effects land.</summary>
	public float StateRate;
	/// <summary>Hits a player who is knocked down.</summary>
	public bool IsDownAttack;
	public bool IsBurn;
	public bool IsFrozen;
	public bool IsSlow;
	public bool IsStun;
	/// <summary>Knocks the player down (sent as the blow flag).</summary>
	public bool IsDown;
	/// <summary>The effect leaves the monster after EffectExitTime and stays where it is.</summary>
	public bool IsEffectExit;
	public float EffectExitTime;
	/// <summary>The monster's push while the skill runs: seconds, speed and delay.</summary>
	public float MoveDuration;
	public float MoveSpeed;
	public float MoveDelay;
}
