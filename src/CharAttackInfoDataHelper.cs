/*
 * Fields read from one entry of the character attack table before AttackInfo is built from them.
 */
using Sfs2X.Entities.Data;

public class CharAttackInfoDataHelper
{
    public int attack_id;
    public float min_distance;
    public float max_distance;
    public float angle;
    public byte damage_count;
    public float damage_delay_time;
}
