/*
 * Models an active skill: cost, timing and combat flags layered on the shared Skill stat bonuses.
 * Use works out the mana cost from either a flat amount or a share of max mana. Only when the mana
 * adjustment succeeds, or the skill animation is in multiplayer mode, does it go on to run
 * per-icon special cases, movement, camera shake, the animation, an effect spawn that gets a copy
 * of this skill, and buff registration. IsCheckMana repeats the cost calculation with different
 * rounding and a different flag. GetBuffText renders the positive stat bonuses as localized text.
 * The DrawGatherEnemy coroutines pull enemies toward the caster over a set time.
 */
using UnityEngine;
using System.Collections;
using SkillData;
using static Constants.SkillEnum;
using static Constants.ItemEnum;
using System.Collections.Generic;
using System.Text;
using static Constants.Localize;

namespace SkillData
{
    public class Active : Skill
    {
        /// <summary>
        /// Cost and damage values; NeedMPPer is used instead of NeedMP whenever it is greater than
        /// zero.
        /// </summary>
        private float skillAtk;
        private int skillDam;
        private float castingTime;
        private float coolDownTime;
        private int needMP;
        private float needMPPer;
        private int monsterLimit;

        /// <summary>
        /// Bool attribute flags that ride along with the skill; this class only stores and copies
        /// them.
        /// </summary>
        private bool blow;
        private bool downAtk;
        private bool superArmor;
        private bool stun;
        private bool frozen;
        private bool burn;
        private bool slow;
        /// <summary>
        /// A value above zero marks the skill as a buff, see IsBuffActive.
        /// </summary>
        private float duration;


        public Active() { }
        /// <summary>
        /// Copy constructor: the base call copies the shared Skill fields, then every
        /// Active-specific field is copied, so the new object is independent of ac for all value
        /// members.
        /// </summary>
        public Active(Active ac)
            : base(ac)
        {
            SkillAtk = ac.SkillAtk;
            SkillDam = ac.SkillDam;
            CastingTime = ac.CastingTime;
            CoolDownTime = ac.CoolDownTime;
            NeedMP = ac.NeedMP;
            NeedMPPer = ac.NeedMPPer;
            MonsterLimit = ac.MonsterLimit;
            Blow = ac.Blow;
            DownAtk = ac.DownAtk;
            SuperArmor = ac.SuperArmor;
            Stun = ac.Stun;
            Frozen = ac.Frozen;
            Burn = ac.Burn;
            Slow = ac.Slow;
            Duration = ac.Duration;
        }

        public float SkillAtk
        {
            get { return skillAtk; }
            set { skillAtk = value; }
        }
        public int SkillDam
        {
            get { return skillDam; }
            set { skillDam = value; }
        }
        public float CastingTime
        {
            get { return castingTime; }
            set { castingTime = value; }
        }
        public float CoolDownTime
        {
            get { return coolDownTime; }
            set { coolDownTime = value; }
        }
        public int NeedMP
        {
            get { return needMP; }
            set { needMP = value; }
        }
        public float NeedMPPer
        {
            get { return needMPPer; }
            set { needMPPer = value; }
        }
        public int MonsterLimit
        {
            get { return monsterLimit; }
            set { monsterLimit = value; }
        }

        //Attribute
        public bool Blow
        {
            get { return blow; }
            set { blow = value; }
        }
        public bool DownAtk
        {
            get { return downAtk; }
            set { downAtk = value; }
        }
        public bool SuperArmor
        {
            get { return superArmor; }
            set { superArmor = value; }
        }
        public bool Stun
        {
            get { return stun; }
            set { stun = value; }
        }
        public bool Frozen
        {
            get { return frozen; }
            set { frozen = value; }
        }
        public bool Burn
        {
            get { return burn; }
            set { burn = value; }
        }
        public bool Slow
        {
            get { return slow; }
            set { slow = value; }
        }
        public float Duration
        {
            get { return duration; }
            set { duration = value; }
        }

        /// <summary>
        /// Any positive Duration counts as a buff; zero or negative means an instant skill, and Use
        /// then skips SetActiveBuffSkill.
        /// </summary>
        public bool IsBuffActive
        {
            get
            {
                return Duration > 0;
            }
        }

        /// <summary>
        /// Checks the cost without going through Use. It passes true as the second
        /// AdjustCurrentMana argument, where Use passes false.
        /// </summary>
        public bool IsCheckMana(PlayerHealth playerHealth, SkillAnimation skillAni)
        {
            int need_mp;
            // A percentage cost wins over the flat cost. Example: MaxMana 1000 and NeedMPPer
            // 0.0127 give 12.7, which rounds to 13 here but floors to 12 in Use.
            if (NeedMPPer > 0)
            {
                need_mp = (int)Mathf.RoundToInt(playerHealth.MaxMana * NeedMPPer);
            }
            else
            {
                need_mp = NeedMP;
            }
            // Multiplayer returns true even when AdjustCurrentMana reports false.
            // AdjustCurrentMana is still called first, because the || evaluates left to right.
            if (playerHealth.AdjustCurrentMana(-need_mp, true) || skillAni.IsMultiPlayer)
            {
                return true;
            }

            

            return false;
        }

        /// <summary>
        /// Builds a comma-separated list of every bonus that is strictly positive; zero and
        /// negative bonuses are left out. Each entry is a localized label, a space, the value, and
        /// for the percentage fields the value times 100 rounded with a "%" sign, then a localized
        /// suffix.
        /// </summary>
        public string GetBuffText()
        {
            StringBuilder buff = new StringBuilder();

            if (IncHP > 0)
            {
                buff.Append(NGUILocalization.instance.Get(E_LocalizeKey.A9)).Append(" ").Append(IncHP).Append(NGUILocalization.instance.Get(E_LocalizeKey.A828)).Append(", ");
            }
            if (IncHPPer > 0)
            {
                buff.Append(NGUILocalization.instance.Get(E_LocalizeKey.A9)).Append(" ").Append(Mathf.RoundToInt(IncHPPer * 100)).Append("%").Append(NGUILocalization.instance.Get(E_LocalizeKey.A828)).Append(", ");
            }
            if (IncMP > 0)
            {
                buff.Append(NGUILocalization.instance.Get(E_LocalizeKey.A10)).Append(" ").Append(IncMP).Append(NGUILocalization.instance.Get(E_LocalizeKey.A828)).Append(", ");
            }
            if (IncMPPer > 0)
            {
                buff.Append(NGUILocalization.instance.Get(E_LocalizeKey.A10)).Append(" ").Append(Mathf.RoundToInt(IncMPPer * 100)).Append("%").Append(NGUILocalization.instance.Get(E_LocalizeKey.A828)).Append(", ");
            }
            if (IncMPRegen > 0)
            {
                buff.Append(NGUILocalization.instance.Get(E_LocalizeKey.A12)).Append(" ").Append(IncMPRegen).Append(NGUILocalization.instance.Get(E_LocalizeKey.A828)).Append(", ");
            }
            if (IncAtk > 0)
            {
                buff.Append(NGUILocalization.instance.Get(E_LocalizeKey.A587)).Append(" ").Append(IncAtk).Append(NGUILocalization.instance.Get(E_LocalizeKey.A828)).Append(", ");
            }
            if (IncAtkPer > 0)
            {
                buff.Append(NGUILocalization.instance.Get(E_LocalizeKey.A587)).Append(" ").Append(Mathf.RoundToInt(IncAtkPer * 100)).Append("%").Append(NGUILocalization.instance.Get(E_LocalizeKey.A828)).Append(", ");
            }
            if (IncDef > 0)
            {
                buff.Append(NGUILocalization.instance.Get(E_LocalizeKey.A267)).Append(" ").Append(IncDef).Append(NGUILocalization.instance.Get(E_LocalizeKey.A828)).Append(", ");
            }
            if (IncDefPer > 0)
            {
                buff.Append(NGUILocalization.instance.Get(E_LocalizeKey.A267)).Append(" ").Append(Mathf.RoundToInt(IncDefPer * 100)).Append("%").Append(NGUILocalization.instance.Get(E_LocalizeKey.A828)).Append(", ");
            }
            if (NeedMPDecPer > 0)
            {
                // This entry is the only one built without the A828 suffix.
                buff.Append(NGUILocalization.instance.Get(E_LocalizeKey.A16)).Append(" ").Append(Mathf.RoundToInt(NeedMPDecPer * 100)).Append("%").Append(", ");
            }
            if (IncSkillAtk > 0)
            {
                buff.Append(NGUILocalization.instance.Get(E_LocalizeKey.A14)).Append(" ").Append(Mathf.RoundToInt(IncSkillAtk * 100)).Append("%").Append(NGUILocalization.instance.Get(E_LocalizeKey.A828)).Append(", ");
            }
            if (IncCri > 0)
            {
                buff.Append(NGUILocalization.instance.Get(E_LocalizeKey.A13)).Append(" ").Append(Mathf.RoundToInt(IncCri * 100)).Append("%").Append(NGUILocalization.instance.Get(E_LocalizeKey.A828)).Append(", ");
            }
            if (IncDodge > 0)
            {
                buff.Append(NGUILocalization.instance.Get(E_LocalizeKey.A1294)).Append(" ").Append(Mathf.RoundToInt(IncDodge * 100)).Append("%").Append(NGUILocalization.instance.Get(E_LocalizeKey.A828)).Append(", ");
            }
            if (IncBlock > 0)
            {
                buff.Append(NGUILocalization.instance.Get(E_LocalizeKey.A1295)).Append(" ").Append(Mathf.RoundToInt(IncBlock * 100)).Append("%").Append(NGUILocalization.instance.Get(E_LocalizeKey.A828)).Append(", ");
            }
            if (IncMoveSpeedPer > 0)
            {
                buff.Append(NGUILocalization.instance.Get(E_LocalizeKey.A15)).Append(" ").Append(Mathf.RoundToInt(IncMoveSpeedPer * 100)).Append("%").Append(NGUILocalization.instance.Get(E_LocalizeKey.A828)).Append(", ");
            }

            // With no bonuses the builder is empty, so it is returned as an empty string without
            // trimming.
            if (buff.Length < 2)
            {
                return buff.ToString();
            }

            // Each entry ends in ", ", so the last two characters are cut. Example: IncAtk 10 and
            // IncCri 0.05 give "<atk> 10<suffix>, <cri> 5%<suffix>".
            return buff.Remove(buff.Length - 2, 2).ToString();
        }

        /// <summary>
        /// Fires the skill. It returns true once the effect is spawned, and false when there isn't
        /// enough mana (outside multiplayer) or when the Fig_Acv_01 dash fails. skillObj is set to
        /// null first, then filled by SKillEffect.
        /// </summary>
        public override bool Use(Animation ani, PlayerAttack playerAttack, PlayerAnimation playerAnimation, PlayerHealth playerHealth, SkillAnimation skillAni, SkillManager.SkillSettingData settingData, PlayerEffect playerEffect, out GameObject skillObj, float stateRate, FriendData fd = null, int skillIndex = 0)
        {
            skillObj = null;
            // Local copy of the effect name; only the Fig_Acv_06 case replaces it, so SKillEffect
            // may get a different name from the Icon used for the switch and the cross-fade
            // lookup.
            string icon = Icon;

            int need_mp;
            if (NeedMPPer > 0)
            {
                // The percentage cost is floored here, unlike the rounding in IsCheckMana;
                // NeedMPPer above zero overrides NeedMP.
                need_mp = (int)Mathf.FloorToInt(playerHealth.MaxMana * NeedMPPer);
            }
            else
            {
                need_mp = NeedMP;
            }

            // Same gate as IsCheckMana: the mana is adjusted before the multiplayer check, and any
            // multiplayer use passes.
            if (playerHealth.AdjustCurrentMana(-need_mp, false) || skillAni.IsMultiPlayer)
            {
                // Per-skill special behaviour keyed by icon name; icons not listed here go
                // straight to the shared steps below.
                switch (Icon)
                {
                    case "Fig_Acv_01":
                        {
                            // If the dash does not start, the whole use returns false before any
                            // animation or effect is played.
                            if (!playerAnimation.Dash(0.3f, 13, 0.1f, 0))
                            {
                                return false;
                            }
                            break;
                        }
                    case "Fig_Acv_04":
                        {
                            // While a multi-dungeon is playing this branch does nothing; otherwise
                            // it pulls enemies within radius 5 toward the caster for
                            // SkillActiveTime seconds.
                            if (NonCreateSingleton<MultiDungeonManager>.Instance.IsDungeonPlaying)
                            {

                            }
                            else
                            {
                                playerAnimation.StartCoroutine(DrawGatherEnemy(playerAnimation.transform, settingData.SkillActiveTime, 5));
                            }
                            break;
                        }
                    case "Fig_Acv_06":
                        {
                            if (fd == null)
                            {
                                // Without FriendData the effect name becomes the base job's egg
                                // name instead of the icon.
                                icon = JobSystem.BaseJob.GetEggName();
                            }
                            break;
                        }
                    case "Mag_Acv_06":
                        {
                            if (NonCreateSingleton<MultiDungeonManager>.Instance.IsDungeonPlaying)
                            {

                            }
                            else
                            {
                                // Outside a playing multi-dungeon, SkillDam is used as the barrier
                                // amount.
                                playerHealth.BarrierHealth = SkillDam;
                            }
                            break;
                        }
                    case "Thi_Acv_08":
                        {
                            if (NonCreateSingleton<MultiDungeonManager>.Instance.IsDungeonPlaying)
                            {
                                
                            }
                            else
                            {
                                playerAnimation.StartCoroutine(DrawGatherEnemy(playerAnimation.transform, settingData.SkillActiveTime, 5));
                            }
                            break;
                        }
                }

                if (playerAnimation != null)
                {
                    playerAnimation.StopAnimation(true);
                }

                // A zero moveForwardDuration means the skill has no forward movement.
                if (settingData.moveForwardDuration != 0)
                {
                    playerAnimation.StartCoroutine(
                        playerAnimation.MoveForward(
                            settingData.moveForwardDelay,
                            settingData.moveForwardDuration,
                            new Vector3(100000, 0, settingData.moveForwardSpeed)));
                }

                // The camera shakes only when shakeTime is non-zero and no FriendData is given.
                if (settingData.shakeTime != 0 && fd == null)
                {
                    CameraEffect.ShakeCamera(settingData.shakeTime, settingData.shakePower, settingData.shakeDelay);
                }

                skillAni.IsRotAble = settingData.IsRotAble;
                // The cross-fade data comes from the current character's job without FriendData,
                // and from the friend's job with it, looked up by Icon in both cases.
                if (fd == null)
                {
                    skillAni.AnimationPlayAndCrossFadeQueued(CharacterManager.Instance.CharacterJob.GetCrossFadeData(Icon));
                }
                else
                {

                    skillAni.AnimationPlayAndCrossFadeQueued(fd.CharacterJob.GetCrossFadeData(Icon));
                }

                ColliderAttack.AttackTarget attackTarget;

                // In the trial tower an AI attacker targets players instead of enemies.
                if (LoadingManager.IsTrialTowerDungeon && playerAttack.IsAI)
                {
                    attackTarget = ColliderAttack.AttackTarget.Player;
                }
                else
                {
                    attackTarget = ColliderAttack.AttackTarget.Enemy;
                }

                // PVP ORs in the Player target, so a normal PVP attack hits both enemies and
                // players.
                if (playerAttack.IsPVP)
                {
                    attackTarget |= ColliderAttack.AttackTarget.Player;
                }

                // Hands the effect a fresh copy of this skill, so the effect and this object do
                // not share a reference.
                playerEffect.SKillEffect(icon,
                    settingData.IsEffectExit,
                    settingData.EffectExitTime,
                    new Active(this),
                    out skillObj,
                    settingData.Power,
                    settingData.plusSpeed,
                    settingData.FinalPlusSpeed,
                    stateRate,
                    attackTarget);

                // Buffs are registered under skillIndex with this instance itself, not a copy.
                if (IsBuffActive)
                {
                    skillAni.m_CharacterStatus.SetActiveBuffSkill(skillIndex, this);
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Public entry for the list-based pull, for callers that already know which monsters to
        /// gather; it runs on the PlayerAnimation behaviour.
        /// </summary>
        public void DrawGatherEnemyStartCoroutine(PlayerAnimation playerAnimation, float f, List<Transform> monsterList)
        {
            playerAnimation.StartCoroutine(DrawGatherEnemy(playerAnimation.transform, f, monsterList));
        }

        /// <summary>
        /// Pulls each listed monster toward the caster's p_ef_center child for f seconds. enemy is
        /// filled in the same order as monsterList, so index i refers to the same monster in both.
        /// </summary>
        private IEnumerator DrawGatherEnemy(Transform t, float f, List<Transform> monsterList)
        {
            // Assumes the armor/char_root/p_ef_center child chain exists under t.
            var trans = t.FindChild("armor").FindChild("char_root").FindChild("p_ef_center");
            var enemy = new List<CharacterController>();
            // A monster without a CharacterController adds a null entry; the loop below skips it,
            // which keeps the indices matched.
            foreach (var monTrans in monsterList)
            {
                var controller = monTrans.GetComponent<CharacterController>();
                enemy.Add(controller);
            }

            var dir = Vector3.zero;
            var startTime = 0f;
            // Elapsed time adds up per frame; with f of zero or less the loop never runs and
            // nothing moves.
            while (startTime < f)
            {
                var i = 0;
                while (enemy.Count > i)
                {
                    if (enemy[i] != null)
                    {
                        dir = trans.position - monsterList[i].position;
                        // The step is normalized direction times deltaTime times 2.5, so about 2.5
                        // units per second; over f = 2 that is roughly 5 units, whatever the
                        // distance.
                        enemy[i].Move(dir.normalized*Time.deltaTime*2.5f);
                    }
                    ++i;
                }
                startTime += Time.deltaTime;
                yield return null;
            }
        }

        /// <summary>
        /// Same pull as the list version, but the targets are collected once at the start from a
        /// sphere of the given radius around t.
        /// </summary>
        private IEnumerator DrawGatherEnemy(Transform t, float f, float radius)
        {
            var trans = t.FindChild("armor").FindChild("char_root").FindChild("p_ef_center");

            // The sphere is centred on t itself rather than on p_ef_center, and the targets are
            // fixed at this moment; enemies that enter later are not pulled.
            var cols = Physics.OverlapSphere(t.position, radius);
            var enemy = new List<CharacterController>();
            var tr = new List<Transform>();
            foreach (var col in cols)
            {
                // Only colliders tagged "Enemy" are kept; enemy and tr are appended together, so
                // their indices stay matched.
                if (col.tag == "Enemy")
                {
                    enemy.Add(col.GetComponent<CharacterController>());
                    tr.Add(col.GetComponent<Transform>());
                }
            }

            var dir = Vector3.zero;
            var startTime = 0f;
            while (startTime < f)
            {
                var i = 0;
                while (enemy.Count > i)
                {
                    if (enemy[i] != null)
                    {
                        dir = trans.position - tr[i].position;
                        // Direction is recomputed each frame from the target's current position,
                        // so the pull keeps aiming at the centre as the monster moves.
                        enemy[i].Move(dir.normalized * Time.deltaTime * 2.5f);
                    }
                    ++i;
                }
                startTime += Time.deltaTime;
                yield return null;
            }
        }



        /// <summary>
        /// The result is a copy of a1 with a2's stat bonuses added through plus. Cost, timing,
        /// flags and identity come from a1 alone, and neither operand is modified.
        /// </summary>
        public static Active operator +(Active a1, Active a2)
        {
            Active a = new Active(a1);
            plus(a, a2);
            return a;
        }
    }
}
