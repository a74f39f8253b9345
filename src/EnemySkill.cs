/*
 * Holds the skills that EnemyAttack searches by name when attacking.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemySkill : MonoBehaviour
{
    public List<EnemySkillData> SkillList;
}
