/*
 * Abstract base that holds identity, requirements and the fifteen additive stat bonuses shared by
 * active and passive skills. The copy constructor copies all of these, and the static plus adds
 * one skill's bonuses into another in place; the subclasses' + operators build on both. Name and
 * Description are looked up from their IDs on every read, and SortNumber groups skills by the
 * weapon type they need.
 */
using UnityEngine;
using static Constants.SkillEnum;
using static Constants.ItemEnum;

namespace SkillData
{
    public abstract class Skill
    {
        private int num;
        private int skillNum;

        private E_SKILL_TYPE e_type;

        private string icon;
        private int level;

        private E_ITEM_CLASS e_Class;
        private int needLevel;
        private int needSkillPoint;
        private E_WEAPON_TYPE e_NeedWeapon;

        private int incHP;
        private float incHPPer;
        private int incMP;
        private float incMPPer;
        private int incMPRegen;
        private int incAtk;
        private float incAtkPer;
        private int incDef;
        private float incDefPer;
        private float needMPDecPer;
        private float incSkillAtk;
        private float incCri;
        private float incDodge;
        private float incBlock;
        private float incMoveSpeedPer;

        public Skill() { }
        /// <summary>
        /// Copies identity, requirement and bonus fields, including the auto-property IDs; subclass
        /// fields are copied by the subclass constructors.
        /// </summary>
        public Skill(Skill skill)
        {
            Num = skill.Num;
            SkillNum = skill.SkillNum;
            E_type = skill.E_type;
            NameID = skill.NameID;
            Icon = skill.Icon;
            Level = skill.Level;
            DescriptionID = skill.DescriptionID;
            E_Class = skill.E_Class;
            NeedLevel = skill.NeedLevel;
            NeedSkillPoint = skill.NeedSkillPoint;
            E_NeedWeapon = skill.E_NeedWeapon;
            IncAtk = skill.IncAtk;
            IncAtkPer = skill.IncAtkPer;
            IncDef = skill.IncDef;
            IncDefPer = skill.IncDefPer;
            IncHP = skill.IncHP;
            IncHPPer = skill.IncHPPer;
            IncMP = skill.IncMP;
            IncMPPer = skill.IncMPPer;
            IncMPRegen = skill.IncMPRegen;
            IncSkillAtk = skill.IncSkillAtk;
            NeedMPDecPer = skill.NeedMPDecPer;
            IncCri = skill.IncCri;
            IncDodge = skill.IncDodge;
            IncBlock = skill.IncBlock;
            IncMoveSpeedPer = skill.IncMoveSpeedPer;
        }

        /// <summary>
        /// Mutates s1 by adding each of s2's fifteen bonuses; identity and requirement fields stay
        /// as they are. Example: IncAtk 10 and 5 leave s1.IncAtk at 15. Integer sums use C# default
        /// unchecked overflow.
        /// </summary>
        public static void plus(Skill s1, Skill s2)
        {
            s1.IncAtk += s2.IncAtk;
            s1.IncAtkPer += s2.IncAtkPer;
            s1.IncDef += s2.IncDef;
            s1.IncDefPer += s2.IncDefPer;
            s1.IncHP += s2.IncHP;
            s1.IncHPPer += s2.IncHPPer;
            s1.IncMP += s2.IncMP;
            s1.IncMPPer += s2.IncMPPer;
            s1.IncMPRegen += s2.IncMPRegen;
            s1.IncSkillAtk += s2.IncSkillAtk;
            s1.NeedMPDecPer += s2.NeedMPDecPer;
            s1.IncCri += s2.IncCri;
            s1.IncDodge += s2.IncDodge;
            s1.IncBlock += s2.IncBlock;
            s1.IncMoveSpeedPer += s2.IncMoveSpeedPer;
        }

        public int Num
        {
            get { return num; }
            set { num = value; }
        }
        public int SkillNum
        {
            get { return skillNum; }
            set { skillNum = value; }
        }

        public E_SKILL_TYPE E_type
        {
            get { return e_type; }
            set { e_type = value; }
        }

        public int NameID { get; set; }
        /// <summary>
        /// Resolved through LanguageUtil on every read; nothing is cached.
        /// </summary>
        public string Name
        {
            get { return LanguageUtil.ToText(NameID); }
        }
        public string Icon
        {
            get { return icon; }
            set { icon = value; }
        }
        public int Level
        {
            get { return level; }
            set { level = value; }
        }
        public int DescriptionID { get; set; }
        /// <summary>
        /// Like Name, looked up from DescriptionID each time.
        /// </summary>
        public string Description
        {
            get { return LanguageUtil.ToText(DescriptionID); }
        }
        public E_ITEM_CLASS E_Class
        {
            get { return e_Class; }
            set { e_Class = value; }
        }
        public int NeedLevel
        {
            get { return needLevel; }
            set { needLevel = value; }
        }
        public int NeedSkillPoint
        {
            get { return needSkillPoint; }
            set { needSkillPoint = value; }
        }
        public E_WEAPON_TYPE E_NeedWeapon
        {
            get { return e_NeedWeapon; }
            set { e_NeedWeapon = value; }
        }

        /// <summary>
        /// Groups skills by required weapon: 0 for OneHand, Staff and Claw, 1 for TwoHand, Spear
        /// and Katar, 2 for any other value, including ones with no weapon.
        /// </summary>
        public int SortNumber
        {
            get
            {
                switch (e_NeedWeapon)
                {
                    case E_WEAPON_TYPE.OneHand:
                    case E_WEAPON_TYPE.Staff:
                    case E_WEAPON_TYPE.Claw:
                        return 0;
                    case E_WEAPON_TYPE.TwoHand:
                    case E_WEAPON_TYPE.Spear:
                    case E_WEAPON_TYPE.Katar:
                        return 1;
                    default:
                        return 2;
                }
            }
        }

        /// <summary>
        /// The per-point fields hold flat amounts; the Per fields and the rate fields are
        /// fractions, which GetBuffText shows times 100 as percentages.
        /// </summary>
        public int IncHP
        {
            get { return incHP; }
            set { incHP = value; }
        }
        public float IncHPPer
        {
            get { return incHPPer; }
            set { incHPPer = value; }
        }
        public int IncMP
        {
            get { return incMP; }
            set { incMP = value; }
        }
        public float IncMPPer
        {
            get { return incMPPer; }
            set { incMPPer = value; }
        }
        public int IncMPRegen
        {
            get { return incMPRegen; }
            set { incMPRegen = value; }
        }
        public int IncAtk
        {
            get { return incAtk; }
            set { incAtk = value; }
        }
        public float IncAtkPer
        {
            get { return incAtkPer; }
            set { incAtkPer = value; }
        }
        public int IncDef
        {
            get { return incDef; }
            set { incDef = value; }
        }
        public float IncDefPer
        {
            get { return incDefPer; }
            set { incDefPer = value; }
        }
        public float NeedMPDecPer
        {
            get { return needMPDecPer; }
            set { needMPDecPer = value; }
        }
        public float IncSkillAtk
        {
            get { return incSkillAtk; }
            set { incSkillAtk = value; }
        }
        public float IncCri
        {
            get { return incCri; }
            set { incCri = value; }
        }
        public float IncDodge
        {
            get { return incDodge; }
            set { incDodge = value; }
        }
        public float IncBlock
        {
            get { return incBlock; }
            set { incBlock = value; }
        }
        public float IncMoveSpeedPer
        {
            get { return incMoveSpeedPer; }
            set { incMoveSpeedPer = value; }
        }

        /// <summary>
        /// Fires the skill with the caller's components. skillObj must be assigned on every path,
        /// and the bool tells whether the skill was actually used.
        /// </summary>
        public abstract bool Use(Animation ani, PlayerAttack playerAttack, PlayerAnimation playerAnimation, PlayerHealth playerHealth, SkillAnimation skillAni, SkillManager.SkillSettingData settingData, PlayerEffect playerEffect, out GameObject skillObj, float stateRate, FriendData fd = null, int skillIndex = 0);
    }
}
