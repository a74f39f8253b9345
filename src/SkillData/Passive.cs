/*
 * Models a passive skill: the shared Skill stat bonuses plus an IsParty flag. Use does nothing and
 * reports false, so passives only contribute through their stat values. The + operators copy the
 * left operand and add the right operand's bonuses through Skill.plus, and they differ only in how
 * IsParty is merged.
 */
using UnityEngine;
using SkillData;

namespace SkillData
{
    public class Passive : Skill
    {
        /// <summary>
        /// Copied by the copy constructor and merged by the + operators.
        /// </summary>
        private bool isParty;

        public Passive() { }
        public Passive(Passive ps)
            : base(ps)
        {
            IsParty = ps.IsParty;
        }

        public bool IsParty
        {
            get { return isParty; }
            set { isParty = value; }
        }

        /// <summary>
        /// Passives cannot be fired: skillObj is null and the result is always false.
        /// </summary>
        public override bool Use(Animation ani, PlayerAttack playerAttack, PlayerAnimation playerAnimation, PlayerHealth playerHealth, SkillAnimation skillAni, SkillManager.SkillSettingData settingData, PlayerEffect playerEffect, out GameObject skillObj, float stateRate, FriendData fd = null, int skillIndex = 0)
        {
            skillObj = null;
            return false;
        }

        public static Passive operator +(Passive p1, Passive p2)
        {
            Passive p = new Passive(p1);
            plus(p, p2);
            // Party-wide if either operand is.
            p.IsParty = p1.IsParty || p2.IsParty;
            return p;
        }

        public static Passive operator +(Passive p1, Active a1)
        {
            Passive p = new Passive(p1);
            plus(p, a1);
            // An Active carries no party flag, so only p1's flag is kept.
            p.IsParty = p1.IsParty;
            return p;
        }
    }
}
