/*
 * Builds a guild skill from a DGuildSkill record and turns its raw value into one of three
 * stat-percentage bonuses, chosen by the skill type. It also offers display helpers and experience
 * math. GetNeedExp gives the exp step to reach the next level. getNeedExp sums those steps into a
 * cumulative threshold, which GetExp subtracts from the stored exp. The + operator merges the
 * bonuses of several skills into one object.
 */
using System;
using UnityEngine;

public class GuildSkill {
    public enum E_GuildSkillType {
        ATK_PER,
        DEF_PER,
        HP_PER,
    }

    #region Parameters
    public int GuildID { get; private set; }
    public E_GuildSkillType e_GuildSkillType { get; private set; }
    public int SkillLevel { get; private set; }
    public int SkillExp { get; private set; }
    public float IncATKPer;
    public float IncDEFPer;
    public float IncHPPer;
    #endregion

    #region Constructor
    public GuildSkill() { }
    /// <summary>
    /// Only the field that matches the skill type is set, and the other two stay 0. The raw value
    /// is scaled by 0.001, so 25 becomes 0.025, which GetSkillName shows as 2.5.
    /// </summary>
    public GuildSkill(DGuildSkill dGuildSkill) {
        GuildID = dGuildSkill.guild_id;
        e_GuildSkillType = Constants.ToEnum<E_GuildSkillType>(dGuildSkill.guild_skill_type);
        SkillLevel = dGuildSkill.guild_skill_level;
        SkillExp = dGuildSkill.guild_skill_exppoint;

        float WeaponIncDefPer = dGuildSkill.guild_skill_value * 0.001f;
        switch (e_GuildSkillType) {
            case E_GuildSkillType.ATK_PER:
                IncATKPer = WeaponIncDefPer;
                break;
            case E_GuildSkillType.DEF_PER:
                IncDEFPer = WeaponIncDefPer;
                break;
            case E_GuildSkillType.HP_PER:
                IncHPPer = WeaponIncDefPer;
                break;
            default:
                break;
        }
    }

    public GuildSkill(GuildSkill guildSkill) {
        GuildID = guildSkill.GuildID;
        e_GuildSkillType = guildSkill.e_GuildSkillType;
        SkillLevel = guildSkill.SkillLevel;
        SkillExp = guildSkill.SkillExp;
        IncATKPer = guildSkill.IncATKPer;
        IncDEFPer = guildSkill.IncDEFPer;
        IncHPPer = guildSkill.IncHPPer;
    }
    #endregion

    public string GetIconName() {
        switch (e_GuildSkillType) {
            case E_GuildSkillType.ATK_PER:
                return "SkiilAtk";
            case E_GuildSkillType.DEF_PER:
                return "SkillDef";
            case E_GuildSkillType.HP_PER:
                return "SkillHp";
            default:
                return string.Empty;
        }
    }

    public string GetSkillName() {
        switch (e_GuildSkillType) {
            case E_GuildSkillType.ATK_PER:
                return string.Format(Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A1297), Math.Round(IncATKPer * 100f, 1));
            case E_GuildSkillType.DEF_PER:
                return string.Format(Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A1298), Math.Round(IncDEFPer * 100f, 1));
            case E_GuildSkillType.HP_PER:
                return string.Format(Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A1299), Math.Round(IncHPPer * 100f, 1));
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// The step formula runs in integer arithmetic before becoming a float, so /3 truncates; the
    /// result is then rounded up to a whole thousand. SkillLevel 0 uses level 1: 12*500 is 6000, /3
    /// is 2000, *20 is 40000, which stays 40000. SkillLevel 1 uses level 2: 28*500 is 14000, /3 is
    /// 4666, *20 is 93320, which rounds up to 94000.
    /// </summary>
    public int GetNeedExp() {
        int level = (SkillLevel + 1);

        float SkillMaxExp = level * (10 + level * 2) * 500 / 3 * 20;
        SkillMaxExp = Mathf.CeilToInt(SkillMaxExp /= 1000f) * 1000;

        if (SkillLevel == 10 && SkillLevel == 0) {
            return 0;
        } else {
            return (int)SkillMaxExp;
        }
    }

    /// <summary>
    /// Recursively sums the steps of levels 1 through level and returns 0 at or below 0, so
    /// getNeedExp(2) is 94000 + 40000 = 134000.
    /// </summary>
    private int getNeedExp(int level) {
        if (level <= 0) {
            return 0;
        }

        float SkillMaxExp = level * (10 + level * 2) * 500 / 3 * 20;
        SkillMaxExp = Mathf.CeilToInt(SkillMaxExp /= 1000f) * 1000;

        return (int)SkillMaxExp + getNeedExp(level - 1);
    }

    /// <summary>
    /// Returns the exp earned past the cumulative threshold of the current level. For example,
    /// SkillLevel 1 with SkillExp 50000 gives 50000 - 40000 = 10000.
    /// </summary>
    public int GetExp() {
        return SkillExp - getNeedExp(SkillLevel);
    }

    #region operator
    /// <summary>
    /// Returns a new object that carries e1's guild, type, level and exp, with each of the three
    /// percentages summed. Neither operand is changed.
    /// </summary>
    public static GuildSkill operator +(GuildSkill e1, GuildSkill e2) {
        GuildSkill result = new GuildSkill(e1);
        result.IncATKPer = e1.IncATKPer + e2.IncATKPer;
        result.IncDEFPer = e1.IncDEFPer + e2.IncDEFPer;
        result.IncHPPer = e1.IncHPPer + e2.IncHPPer;

        return result;
    }
    #endregion
}
