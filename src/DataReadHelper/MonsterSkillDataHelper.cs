/*
 * Plain fields that hold one monster skill record: damage, effect names, durations, area
 * distances, state-effect rate, byte flags for the state effects, and movement timing.
 */
namespace DataReadHelper
{
	/// <summary>
	/// Monster skill data.
	/// </summary>
	public class MonsterSkillDataHelper
	{
		public string mskill_id;
		public string name;
		public short damage;
		public string power_divide;
		public string skill_effect_name;
		public string skill_idle_name;
		public string skill_idle_effect;
		public float idle_duration;
		public float skill_duration;
		public float min_area_distance;
		public float max_area_distance;
		public float state_rate;
		public byte down_attack;
		public byte burn;
		public byte frozen;
		public byte slow;
		public byte stun;
		public byte down;
		public byte effect_exit;
		public float effect_exit_time;
		public float move_duration;
		public float move_speed;
		public float move_delay;
	}
}
