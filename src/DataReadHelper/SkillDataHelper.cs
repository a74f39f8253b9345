/*
 * Plain record with one public field per skill property, named in the snake_case style of the
 * source data. It carries raw values only; the byte and int members here sit beside the typed
 * properties and bool flags that the Skill, Active and Passive classes expose.
 */
using UnityEngine;

namespace DataReadHelper
{
	public class SkillDataHelper{

		public int num;
		public int name_id;	
		public string icon;
		public int description_id;
		public int need_level;	
		public int need_skill_point;
		/// <summary>
		/// Kept as a byte; Skill exposes the weapon requirement as E_WEAPON_TYPE, and no conversion
		/// happens in this class.
		/// </summary>
		public byte need_weapon;	
		public float skill_atk;	
		public int skill_dam;	
		public int casting_time;	
		public int cooldown_time;
		public int need_mp;
		public float need_mp_per;
		public int monster_limit;
		public int inc_hp;
		public float inc_hp_per;
		public int inc_mp;
		public float inc_mp_per;
		public int inc_mp_regen;
		public int inc_atk;
		public float inc_atk_per;
		public int inc_def;
		public float inc_def_per;
		public float need_mp_dec_per;
		public float inc_skill_atk_per;
		public float inc_cri;
		public float inc_dodge;
		public float inc_block;
		public float inc_move_speed_per;
		public float duration;
		/// <summary>
		/// These byte members sit beside the bool attribute flags on Active and the IsParty flag on
		/// Passive; nothing here restricts them to 0 or 1.
		/// </summary>
		public byte monster_down;
		public byte down_atk;
		public byte super_armor;
		public byte stun;
		public byte frozen;
		public byte burn;
		public byte slow;
		public byte party;
		public int pvp_rate;
	}

}
