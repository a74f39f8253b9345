/*
 * Describes an equipment item whose combat stats are stored only as byte arrays from
 * EncryptDecrypt.Encrypt and decrypted on each read. Every stat getter follows the same path: an
 * unset array reads as 0, the bytes are decrypted, and for weapons (attack stats) or armor
 * (defence stats) the decrypted PlusValue is added. Any exception while decrypting calls
 * PlayerData.showError and yields 0, so callers always get a number. ATK and MATK are averaged
 * once and cached, and operator+ builds a new item whose stats are the sums of two items' getter
 * results.
 */
using UnityEngine;


namespace ItemData
{
	public class EquipItem : Item
	{
        /// <summary>
        /// A null array means the stat was never assigned; each getter turns that into 0 without
        /// calling the decryptor.
        /// </summary>
        private byte[] minATK;
        private byte[] maxATK;
        private byte[] minMATK;
        private byte[] maxMATK;
        private byte[] def;
        private byte[] mdef;
        private byte[] hp;
        private byte[] mp;
        private byte[] hpRegen;
        private byte[] mpRegen;
        private byte[] critical;

        private byte[] m_STR;
        private byte[] m_INT;
        private byte[] m_CON;

        /// <summary>
        /// The enhancement bonus is kept apart from the base stats, so changing it never rewrites
        /// them; the getters add it when they are read.
        /// </summary>
        private byte[] plusValue;
        /// <summary>
        /// Unlike the stats, stoneGold and isCostume are plain values with no encryption.
        /// </summary>
        private int stoneGold;
		
		private bool isCostume;

        private byte[] upgradeRecipeID;
		
		/// <summary>
		/// A value of -1 means not yet computed; ATK and MATK fill these on first read.
		/// </summary>
		private int m_ATK = -1;
		private int m_MATK = -1;
		
		public EquipItem() {}
		
		/// <summary>
		/// The stat arrays are copied by reference, but each setter only reassigns its own object's
		/// field, so setting a stat on the copy leaves the source pointing at its old array. m_ATK
		/// and m_MATK are not copied, so the copy starts at -1 and averages its own values on first
		/// read.
		/// </summary>
		public EquipItem(EquipItem item)
		{
			// SetThis copies the base fields, the shop flags among them.
			SetThis(item);
			
			m_CON = item.m_CON;
			critical = item.critical;
			def = item.def;
			hp = item.hp;
			hpRegen = item.hpRegen;
			m_INT = item.m_INT;
			maxATK = item.maxATK;
			maxMATK = item.maxMATK;
			mdef = item.mdef;
			minATK = item.minATK;
			minMATK = item.minMATK;
			mp = item.mp;
			mpRegen = item.mpRegen;
			stoneGold = item.stoneGold;
			plusValue = item.plusValue;
			m_STR = item.m_STR;
            isCostume = item.isCostume;
            upgradeRecipeID = item.upgradeRecipeID;
		}


        /// <summary>
        /// The decrypted value gets PlusValue added only when ItemDataManager.IsWeapon accepts
        /// E_Type: a weapon with stored 20 and PlusValue 3 reads 23, and any other type reads 20. A
        /// failed decrypt reports through showError and reads 0.
        /// </summary>
        public int MinATK
        {
            get
            {
                if (minATK == null)
                    return 0;

                try
                {
                    if (ItemDataManager.IsWeapon(E_Type))
                        return EncryptDecrypt.DecryptToInt32(minATK) + PlusValue;

                    return EncryptDecrypt.DecryptToInt32(minATK);
                }
                catch
                {
                    SaveDataNamespace.PlayerData.showError();
                    return 0;
                }
            }

            set
            {
                minATK = EncryptDecrypt.Encrypt(value);
            }
        }

        /// <summary>
        /// This uses the same null, weapon-bonus and error path as MinATK.
        /// </summary>
        public int MaxATK
        {
            get
            {
                if (maxATK == null)
                    return 0;

                try
                {
                    if (ItemDataManager.IsWeapon(E_Type))
                        return EncryptDecrypt.DecryptToInt32(maxATK) + PlusValue;

                    return EncryptDecrypt.DecryptToInt32(maxATK);
                }
                catch
                {
                    SaveDataNamespace.PlayerData.showError();
                    return 0;
                }
            }

            set
            {
                maxATK = EncryptDecrypt.Encrypt(value);
            }
        }

        /// <summary>
        /// The magic-attack stats also take the weapon bonus, so a weapon's PlusValue raises
        /// physical and magic attack alike.
        /// </summary>
        public int MinMATK
        {
            get
            {
                if (minMATK == null)
                    return 0;

                try
                {
                    if (ItemDataManager.IsWeapon(E_Type))
                        return EncryptDecrypt.DecryptToInt32(minMATK) + PlusValue;

                    return EncryptDecrypt.DecryptToInt32(minMATK);
                }
                catch
                {
                    SaveDataNamespace.PlayerData.showError();
                    return 0;
                }
            }

            set
            {
                minMATK = EncryptDecrypt.Encrypt(value);
            }
        }

        public int MaxMATK
        {
            get
            {
                if (maxMATK == null)
                    return 0;

                try
                {
                    if (ItemDataManager.IsWeapon(E_Type))
                        return EncryptDecrypt.DecryptToInt32(maxMATK) + PlusValue;

                    return EncryptDecrypt.DecryptToInt32(maxMATK);
                }
                catch
                {
                    SaveDataNamespace.PlayerData.showError();
                    return 0;
                }
            }

            set
            {
                maxMATK = EncryptDecrypt.Encrypt(value);
            }
        }

        /// <summary>
        /// The bonus applies only when E_Type is exactly Armor; a Shield or Helmet with stored DEF
        /// 15 and PlusValue 4 still reads 15, while Armor reads 19.
        /// </summary>
        public int DEF
        {
            get
            {
                if (def == null)
                    return 0;

                try
                {
                    if (E_Type == Constants.ItemEnum.E_ITEM_TYPE.Armor)
                        return EncryptDecrypt.DecryptToInt32(def) + PlusValue;

                    return EncryptDecrypt.DecryptToInt32(def);
                }
                catch
                {
                    SaveDataNamespace.PlayerData.showError();
                    return 0;
                }
            }

            set
            {
                def = EncryptDecrypt.Encrypt(value);
            }
        }

        /// <summary>
        /// This follows the same Armor-only bonus rule as DEF.
        /// </summary>
        public int MDEF
        {
            get
            {
                if (mdef == null)
                    return 0;

                try
                {
                    if (E_Type == Constants.ItemEnum.E_ITEM_TYPE.Armor)
                        return EncryptDecrypt.DecryptToInt32(mdef) + PlusValue;

                    return EncryptDecrypt.DecryptToInt32(mdef);
                }
                catch
                {
                    SaveDataNamespace.PlayerData.showError();
                    return 0;
                }
            }

            set
            {
                mdef = EncryptDecrypt.Encrypt(value);
            }
        }

        /// <summary>
        /// HP, MP, the regen rates, Critical and the attribute stats never receive PlusValue,
        /// whatever the item type.
        /// </summary>
        public int HP
        {
            get
            {
                if (hp == null)
                    return 0;
                
                try
                {
                    return EncryptDecrypt.DecryptToInt32(hp);
                }
                catch
                {
                    SaveDataNamespace.PlayerData.showError();
                    return 0;
                }
            }

            set
            {
                hp = EncryptDecrypt.Encrypt(value);
            }
        }

        public int MP
        {
            get
            {
                if (mp == null)
                    return 0;

                try
                {
                    return EncryptDecrypt.DecryptToInt32(mp);
                }
                catch
                {
                    SaveDataNamespace.PlayerData.showError();
                    return 0;
                }
            }

            set
            {
                mp = EncryptDecrypt.Encrypt(value);
            }
        }

        /// <summary>
        /// Float stats go through DecryptToSingle, and the float overload of Encrypt in the setter,
        /// so reading them as Int32 would misread the bytes.
        /// </summary>
        public float HPRegen
        {
            get
            {
                if (hpRegen == null)
                    return 0;

                try
                {
                    return EncryptDecrypt.DecryptToSingle(hpRegen);
                }
                catch
                {
                    SaveDataNamespace.PlayerData.showError();
                    return 0;
                }
            }

            set
            {
                hpRegen = EncryptDecrypt.Encrypt(value);
            }
        }

        public float MPRegen
        {
            get
            {
                if (mpRegen == null)
                    return 0;

                try
                {
                    return EncryptDecrypt.DecryptToSingle(mpRegen);
                }
                catch
                {
                    SaveDataNamespace.PlayerData.showError();
                    return 0;
                }
            }

            set
            {
                mpRegen = EncryptDecrypt.Encrypt(value);
            }
        }

        public float Critical
        {
            get
            {
                if (critical == null)
                    return 0;

                try
                {
                    return EncryptDecrypt.DecryptToSingle(critical);
                }
                catch
                {
                    SaveDataNamespace.PlayerData.showError();
                    return 0;
                }
            }

            set
            {
                critical = EncryptDecrypt.Encrypt(value);
            }
        }

        public int STR
        {
            get
            {
                if (m_STR == null)
                    return 0;

                try
                {
                    return EncryptDecrypt.DecryptToInt32(m_STR);
                }
                catch
                {
                    SaveDataNamespace.PlayerData.showError();
                    return 0;
                }
            }

            set
            {
                m_STR = EncryptDecrypt.Encrypt(value);
            }
        }

        public int INT
        {
            get
            {
                if (m_INT == null)
                    return 0;

                try
                {
                    return EncryptDecrypt.DecryptToInt32(m_INT);
                }
                catch
                {
                    SaveDataNamespace.PlayerData.showError();
                    return 0;
                }
            }

            set
            {
                m_INT = EncryptDecrypt.Encrypt(value);
            }
        }

        public int CON
        {
            get
            {
                if (m_CON == null)
                    return 0;

                try
                {
                    return EncryptDecrypt.DecryptToInt32(m_CON);
                }
                catch
                {
                    SaveDataNamespace.PlayerData.showError();
                    return 0;
                }
            }

            set
            {
                m_CON = EncryptDecrypt.Encrypt(value);
            }
        }

        /// <summary>
        /// The attack and defence getters call this getter while reading their own stats. If the
        /// plusValue bytes fail to decrypt, this getter reports and returns 0 by itself, so the
        /// outer getter still returns its raw stat, and showError has been called once.
        /// </summary>
        public int PlusValue
        {
            get
            {
                if (plusValue == null)
                    return 0;

                try
                {
                    return EncryptDecrypt.DecryptToInt32(plusValue);
                }
                catch
                {
                    SaveDataNamespace.PlayerData.showError();
                    return 0;
                }
            }

            set
            {
                plusValue = EncryptDecrypt.Encrypt(value);
            }
        }
		
		/// <summary>
		/// The average is computed once with a right shift: MinATK 10 and MaxATK 15 give 25
		/// &gt;&gt; 1 = 12. Later reads return the stored 12 without decrypting again, and both
		/// inputs already include any weapon PlusValue.
		/// </summary>
		public int ATK
		{
			get
			{
				if (m_ATK == -1)
					m_ATK = (MinATK + MaxATK) >> 1;
				
				return m_ATK;
			}
		}

		/// <summary>
		/// This is cached the same way as ATK; MinMATK 7 and MaxMATK 8 give 15 &gt;&gt; 1 = 7.
		/// </summary>
		public int MATK
		{
			get {
				if (m_MATK == -1)
					m_MATK = (MinMATK + MaxMATK) >> 1;
				
				return m_MATK;
			}
		}
		
		public int StoneGold
		{
			get {return stoneGold;}
			set {stoneGold = value;}
		}
		
		public bool IsCostume
		{
			get { return isCostume; }
			set { isCostume = value; }
		}

        /// <summary>
        /// The recipe id is encrypted like the stats, and an unset or undecryptable id reads as 0.
        /// </summary>
        public int UpgradeRecipeID
        {
            get
            {
                if (upgradeRecipeID == null)
                    return 0;

                try
                {
                    return EncryptDecrypt.DecryptToInt32(upgradeRecipeID);
                }
                catch
                {
                    SaveDataNamespace.PlayerData.showError();
                    return 0;
                }
            }

            set
            {
                upgradeRecipeID = EncryptDecrypt.Encrypt(value);
            }
        }

		/// <summary>
		/// The override lets code that holds an IEntity tell equipment apart from other item kinds.
		/// </summary>
		public override E_EntityType GetMyType()
		{
			return E_EntityType.EquipItem;
		}
		
		/// <summary>
		/// The sum is built from getter results, so weapon and armor bonuses are already folded in.
		/// For example, MinATK 10 with PlusValue 2 on a weapon, added to an item reading 5, gives a
		/// stored MinATK of 17. The new item's plusValue and E_Type are left unset, so its getters
		/// add nothing further. PlusValue, StoneGold, IsCostume, UpgradeRecipeID and all base Item
		/// fields are not carried over.
		/// </summary>
		public static EquipItem operator+(EquipItem e1, EquipItem e2)
		{
			return new EquipItem {
				CON = e1.CON + e2.CON,
				Critical = e1.Critical + e2.Critical,
				DEF = e1.DEF + e2.DEF,
				HP = e1.HP + e2.HP,
				HPRegen = e1.HPRegen + e2.HPRegen,
				INT = e1.INT + e2.INT,
				MaxATK = e1.MaxATK + e2.MaxATK,
				MaxMATK = e1.MaxMATK + e2.MaxMATK,
				MDEF = e1.MDEF + e2.MDEF,
				MinATK = e1.MinATK + e2.MinATK,
				MinMATK = e1.MinMATK + e2.MinMATK,
				MP = e1.MP + e2.MP,
				MPRegen = e1.MPRegen + e2.MPRegen,
				STR = e1.STR + e2.STR,
			};
		}
	}
}
