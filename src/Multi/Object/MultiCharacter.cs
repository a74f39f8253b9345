/*
 * Holds the state of another player's character in a multiplayer session: position, facing, battle
 * info, stats and the FriendData object it is shown with. Its component properties fetch
 * PlayerMulti, PlayerHealth and SkillAnimation from that object on first read and cache them.
 * Setting EnterType keeps the prior value in preEnterType.
 */
using UnityEngine;

namespace Multi.Object
{
    public class MultiCharacter
    {
        private PlayerMulti multi;
        private PlayerHealth multiHealth;
        private SkillAnimation skillAnimation;
        private int iEnterType;
        private int ipreEnterType;

        public string ImgURL;
        public float fX;
        public float fY;
        public float DIR;

        public DCharBattleInfo CharBattleInfo { get; set; }
        public FriendData FriendData { get; set; }

        public PlayerMulti mMulti
        {
            get
            {
                // Stays null until FriendData is set; once found, the component is cached, and the
                // setter can replace it.
                if (multi == null && FriendData != null)
                {
                    multi = FriendData.GetComponent<PlayerMulti>();
                }
                return multi;
            }
            set { multi = value; }
        }

        public PlayerHealth mMultiHealth
        {
            get
            {
                if (multiHealth == null && FriendData != null)
                {
                    multiHealth = FriendData.GetComponent<PlayerHealth>();
                }
                return multiHealth;
            }
            set { multiHealth = value; }
        }

        public SkillAnimation mSkillAnimation
        {
            get
            {
                if (skillAnimation == null && FriendData != null)
                {
                    skillAnimation = FriendData.GetComponent<SkillAnimation>();
                }
                return skillAnimation;
            }
            set { skillAnimation = value; }
        }

        public int CharIndex { get; set; }
        public int RankPoint { get; set; }
        public int AttackInt { get; set; }
        public int DefenseInt { get; set; }
        public int HP { get; set; }
        public int SP { get; set; }
        public int STATE { get; set; }

        public int EnterType
        {
            get { return iEnterType; }
            set
            {
                // Assigning 2 after 1 leaves EnterType 2 and preEnterType 1.
                ipreEnterType = iEnterType;
                iEnterType = value;
            }
        }
        public int preEnterType
        {
            get { return ipreEnterType; }
        }
    }
}
