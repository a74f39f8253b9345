/*
 * Holds one item's data as public fields with compact numeric types and no behaviour. Its stats,
 * costs, shop flags and recipe id line up with Item and EquipItem properties, but the consumable
 * fields such as heals and buffs have no match there.
 */
using UnityEngine;
using ItemData;

public class ItemDataHelper
{
	public int item_id;
	public int name_id;
	public string icon;
	public int description_id;
	public byte need_level;
	public short min_atk;
	public short max_atk;
	public short min_matk;
	public short max_matk;
	public short defense;
	public byte str;
	public byte inte;
	public byte con;
	public short hp;
	public short mp;
	public float hp_regen;
	public float mp_regen;
	public float critical;
	public short inc_hp;
	public short inc_mp;
	public short heal_hp;
	public float heal_hp_per;
	public short heal_mp;
	public float heal_mp_per;
	public short heal_hp_sec;
	public short heal_mp_sec;
	public short inc_atk;
	public float inc_atk_per;
	public short inc_def;
	public float inc_def_per;
	public short duration;
	public short cooldown_time;
	public byte hair_color;
	public int buy_cost;
	public int sale_cost;
	public int cash_buy_cost;
	public int cash_dc_cost;
	public int honor_buy_cost;
	public short plus_value;
	public int stone_gold;
	public int buddy_point;
	public byte action_point;
	public short recipe_id;
	public byte joinable;
	public byte costume;
	/// <summary>
	/// Shop flags are bytes here, while Item keeps them as ints, so assigning one to the other only
	/// widens the value.
	/// </summary>
	public byte weapon_shop;
	public byte armor_shop;
	public byte costume_shop;
	public byte potion_shop;
	public byte buddy_shop;
	public byte cash_shop;
    public byte honor_shop;
    public byte pet_shop;
}
