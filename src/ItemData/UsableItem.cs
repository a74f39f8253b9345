/*
 * Defines a consumable item whose heal and buff values are kept as encrypted byte arrays and
 * decoded only when a property is read. Use picks whose health to heal: the local player, or in a
 * PvP multi dungeon the active tag character. It then heals that character and the companion AI
 * shown in the battle UI. If the item has stat boosts, it hands a copy to the buff manager. The
 * return value, and any "nothing happened" message, both come from the single TargetPlayer flag.
 */
using SaveDataNamespace;
using UnityEngine;

namespace ItemData
{
/// <summary>
/// 사용하는 아이템 정보 레코드 클래스
/// </summary>
public class UsableItem : Item
{
	/// <summary>
	/// Static, so one subscriber list serves every UsableItem; Use raises it with PartnerHelp only
	/// when a flat or percent heal is applied to the companion.
	/// </summary>
	public static System.Action<Constants.QuestEnum.E_CompletionCategory, string> onQuestUpdate;	// 퀘스트

	public UsableItem() : base() { }

	/// <summary>
	/// Copies the encrypted arrays without decrypting them, so the new item shares the same array
	/// objects as the source item.
	/// </summary>
	public UsableItem(UsableItem item) : base()
	{
		this.SetThis(item);

		healHP = item.healHP;
		healMP = item.healMP;
		healHPSec = item.healHPSec;
		healMPSec = item.healMPSec;
		healHPPer = item.healHPPer;
		healMPPer = item.healMPPer;
		incHP = item.incHP;
		incMP = item.incMP;
		incATK = item.incATK;
		incDEF = item.incDEF;
		incATKPer = item.incATKPer;
		incDEFPer = item.incDEFPer;
		duration = item.duration;
		coolDownTime = item.coolDownTime;
		actionPoint = item.actionPoint;
	}

	/// <summary>
	/// Each value is held only in encrypted form; a null array reads back as 0 through its
	/// property.
	/// </summary>
	private byte[] healHP;
	private byte[] healHPPer;
	private byte[] healMP;
	private byte[] healMPPer;
	private byte[] incHP;
	private byte[] incMP;
	private byte[] incATK;
	private byte[] incDEF;
	private byte[] incATKPer;
	private byte[] incDEFPer;
	private byte[] duration;
	/// <summary>
	/// These four are plain ints with no encryption, unlike the arrays above.
	/// </summary>
	private int healHPSec;
	private int healMPSec;
	private int coolDownTime;
	private int actionPoint;


	/// <summary>
	/// HP 회복
	/// </summary>
	public int HealHP
	{
		get
		{
			if (healHP == null) return 0;

			// If decryption throws, the error is reported through PlayerData.showError and the
			// getter falls through to return 0, so callers never see the exception.
			try
			{
				return EncryptDecrypt.DecryptToInt32(healHP);
			}
			catch
			{
				PlayerData.showError();
			}
			return 0;
		}
		set
		{
			this.healHP = EncryptDecrypt.Encrypt(value);
		}
	}


	/// <summary>
	/// HP 회복 % 단위
	/// </summary>
	public float HealHPPer
	{
		get
		{
			if (this.healHPPer == null) return 0;

			// The percent fields are read with DecryptToSingle while the flat fields use
			// DecryptToInt32, so each field must keep the decrypt call that matches the type its
			// setter receives.
			try
			{
				return EncryptDecrypt.DecryptToSingle(healHPPer);
			}
			catch
			{
				PlayerData.showError();
			}
			return 0;
		}
		set
		{
			this.healHPPer = EncryptDecrypt.Encrypt(value);
		}
	}

	/// <summary>
	/// MP 회복
	/// </summary>
	public int HealMP
	{
		get
		{
			if (healMP == null) return 0;

			try
			{
				return EncryptDecrypt.DecryptToInt32(healMP);
			}
			catch
			{
				PlayerData.showError();
			}
			return 0;;
		}
		set
		{
			this.healMP = EncryptDecrypt.Encrypt(value);
		}
	}
	/// <summary>
	/// MP 회복 % 단위
	/// </summary>
	public float HealMPPer
	{
		get
		{
			if (this.healMPPer == null) return 0;

			try
			{
				return EncryptDecrypt.DecryptToSingle(healMPPer);
			}
			catch
			{
				PlayerData.showError();
			}
			return 0;
		}
		set
		{
			this.healMPPer = EncryptDecrypt.Encrypt(value);
		}
	}

	/// <summary>
	/// HP 증가
	/// </summary>
	public int IncHP
	{
		get
		{
			if (incHP == null) return 0;

			try
			{
				return EncryptDecrypt.DecryptToInt32(incHP);
			}
			catch
			{
				PlayerData.showError();
			}
			return 0;
		}
		set
		{
			this.incHP = EncryptDecrypt.Encrypt(value);
		}
	}

	/// <summary>
	/// MP 증가
	/// </summary>
	public int IncMP
	{
		get
		{
			if (incMP == null) return 0;

			try
			{
				return EncryptDecrypt.DecryptToInt32(incMP);
			}
			catch
			{
				PlayerData.showError();
			}
			return 0;
		}
		set
		{
			this.incMP = EncryptDecrypt.Encrypt(value);
		}
	}

	/// <summary>
	/// 공격력 증가
	/// </summary>
	public int IncATK
	{
		get
		{
			if (incATK == null) return 0;

			try
			{
				return EncryptDecrypt.DecryptToInt32(incATK);
			}
			catch
			{
				PlayerData.showError();
			}
			return 0;
		}
		set
		{
			this.incATK = EncryptDecrypt.Encrypt(value);
		}
	}

	/// <summary>
	/// 방어력 증가
	/// </summary>
	public int IncDEF
	{
		get
		{
			if (incDEF == null) return 0;

			try
			{
				return EncryptDecrypt.DecryptToInt32(incDEF);
			}
			catch
			{
				PlayerData.showError();
			}
			return 0;
		}
		set
		{
			this.incDEF = EncryptDecrypt.Encrypt(value);
		}
	}

	/// <summary>
	/// 공격력 증가 % 단위
	/// </summary>
	public float IncATKPer
	{
		get
		{
			if (incATKPer == null) return 0;

			try
			{
				return EncryptDecrypt.DecryptToSingle(incATKPer);
			}
			catch
			{
				PlayerData.showError();
			}
			return 0;
		}
		set
		{
			this.incATKPer = EncryptDecrypt.Encrypt(value);
		}
	}

	/// <summary>
	/// 방어력 증가 % 단위
	/// </summary>
	public float IncDEFPer
	{
		get
		{
			if (incDEFPer == null) return 0;

			try
			{
				return EncryptDecrypt.DecryptToSingle(incDEFPer);
			}
			catch
			{
				PlayerData.showError();
			}
			return 0;
		}
		set
		{
			this.incDEFPer = EncryptDecrypt.Encrypt(value);
		}
	}

	/// <summary>
	/// 지속시간 (초단위)
	/// </summary>
	public float Duration
	{
		get
		{
			// Use passes this as the length of the over-time heals driven by HealHPSec and
			// HealMPSec.
			if (duration == null) return 0;

			try
			{
				return EncryptDecrypt.DecryptToSingle(duration);
			}
			catch
			{
				PlayerData.showError();
			}
			return 0;
		}
		set
		{
			this.duration = EncryptDecrypt.Encrypt(value);
		}
	}

	public int HealHPSec
	{
		get { return this.healHPSec; }
		set { this.healHPSec = value; }
	}

	public int HealMPSec
	{
		get { return this.healMPSec; }
		set { this.healMPSec = value; }
	}

	/// <summary>
	/// 아이템 사용 후 아이템 재사용까지 걸리는 시간(초단위)
	/// </summary>
	public int CoolDownTime
	{
		get { return this.coolDownTime; }
		set { this.coolDownTime = value; }
	}

	/// <summary>
	/// 사용시 사용자의 액션포인트 누적 단위
	/// </summary>
	public int ActionPoint
	{
		get { return this.actionPoint; }
		set { this.actionPoint = value; }
	}

	/// <summary>
	/// Caches the PvP heal multiplier; 0 means not yet read, so a configured value of 0 is fetched
	/// again on every access.
	/// </summary>
	private int pvp_hp_rate = 0;

	private int pPvp_hp_rate
	{
		get
		{
			if(pvp_hp_rate == 0)
			{
				pvp_hp_rate = BasisType.PVP_HP_RATE.GetInt();
			}
			return pvp_hp_rate;
		}
	}
	/// <summary>
	/// 아이템 사용
	/// </summary>
	public bool Use()
	{
		// Set whenever any effect is chosen, even when the heal itself is skipped; it becomes the
		// return value.
		bool TargetPlayer = false;

		PlayerHealth cPlayerHealth;

		// In a PvP multi dungeon, the heal target is the currently active tag character rather
		// than the local player.
		if(NonCreateSingleton<MultiDungeonManager>.Instance.IsDungeonPlaying &&
		   NonCreateSingleton<MultiDungeonManager>.Instance.DGType == MultiDungeonManager.DungeonType.PvP)
		{
			Multi.Object.PvPTagCharInfo mCurPlayer = NonCreateSingleton<MultiDungeonManager>.Instance.ActivePlayerPvPTagCharInfo;
			if(mCurPlayer == null)
			{
				return false;
			}

			// If the active tag character is this account's own character, the local player's
			// health is used; otherwise the health comes from the matching multi-character.
			if(mCurPlayer.Cid == SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID)
			{
				cPlayerHealth = CharacterManager.Instance.m_PlayerHealth;
			}
			else
			{
				Multi.Object.MultiCharacter mMultiCharacter = NonCreateSingleton<MultiDungeonManager>.Instance.GetMultiCharacterData((int)mCurPlayer.CharIndex);
				if(mMultiCharacter == null)
				{
					return false;
				}
				cPlayerHealth = mMultiCharacter.mMultiHealth;
			}
		}
		else
		{
			cPlayerHealth = CharacterManager.Instance.m_PlayerHealth;
		}

		PlayerAI cPlayerAI = UIManagerBase<BattleUIManager>.Instance.m_BattleAccompanyWindow.mPlayerAI;

		if (cPlayerHealth != null)
		{
			// 내 체력 회복
			if (cPlayerHealth.IsDie)
			{
				return false;
			}

			// HP heals are considered only below full HP, so an HP-only item used at full HP with
			// no companion returns false and shows the A3 message.
			if (!cPlayerHealth.IsFullHP)
			{
				if (this.HealHP != 0)
				{
					// Inside any multi dungeon the heal is not applied locally, but the flag is
					// still set. In league PvP the flat heal is scaled, e.g. HealHP 50 with rate 3
					// gives 150.
					if (!NonCreateSingleton<MultiDungeonManager>.Instance.IsDungeonPlaying)
						cPlayerHealth.AdjustCurrentHealth((cPlayerHealth.IsLeaguePVP)?(HealHP * pPvp_hp_rate):HealHP);
					TargetPlayer = true;
				}
				if (this.HealHPPer != 0)
				{
					// Example: HealHPPer 0.3 with MaxHealth 1000 gives RoundToInt(300), which is
					// 300 HP.
					if (!NonCreateSingleton<MultiDungeonManager>.Instance.IsDungeonPlaying)
						cPlayerHealth.AdjustCurrentHealth(Mathf.RoundToInt(cPlayerHealth.MaxHealth * this.HealHPPer));
					TargetPlayer = true;
				}
				if (this.HealHPSec != 0)
				{
					if (!NonCreateSingleton<MultiDungeonManager>.Instance.IsDungeonPlaying)
						cPlayerHealth.AdjustCurrentHealthSec(this.Duration, this.HealHPSec);
					TargetPlayer = true;
				}
				UIManagerBase<BattleUIManager>.Instance.m_BattleAccompanyWindow.PlayAIEmoticon(AIActionData.SectorBase.E_SectorChar23.Fun);
			}

			if ( !cPlayerHealth.IsFullMP)
			{
				if (this.HealMP != 0)
				{
					if (!NonCreateSingleton<MultiDungeonManager>.Instance.IsDungeonPlaying)
						cPlayerHealth.AdjustCurrentMana(this.HealMP);
					TargetPlayer = true;
				}
				if (this.HealMPPer != 0)
				{
					if (!NonCreateSingleton<MultiDungeonManager>.Instance.IsDungeonPlaying)
						cPlayerHealth.AdjustCurrentMana(Mathf.RoundToInt(cPlayerHealth.MaxMana * this.HealMPPer));
					TargetPlayer = true;
				}
				if (this.HealMPSec != 0)
				{
					if (!NonCreateSingleton<MultiDungeonManager>.Instance.IsDungeonPlaying)
						cPlayerHealth.AdjustCurrentManaSec(this.Duration, this.HealMPSec);
					TargetPlayer = true;
				}
				if (cPlayerAI != null)
				{
					cPlayerAI.PlayEmoticon(AIActionData.SectorBase.E_SectorChar23.Fun);
				}
			}
		}

		// The companion is healed with the same item values, and these heals ignore the
		// multi-dungeon check that gates the player's heals.
		if (cPlayerAI != null)
		{
			// 동료 체력 회복
			if (!cPlayerAI.mPlayerHealth.IsDie)
			{
				if (!cPlayerAI.mPlayerHealth.IsFullHP)
				{
					if (this.HealHP != 0)
					{
						if(onQuestUpdate != null)
						{
							onQuestUpdate(Constants.QuestEnum.E_CompletionCategory.PartnerHelp, null);
						}

						// League PvP scaling for the companion depends on the player's health, so
						// it is skipped when no player health was found.
						cPlayerAI.mPlayerHealth.AdjustCurrentHealth((cPlayerHealth != null && cPlayerHealth.IsLeaguePVP)?(HealHP * pPvp_hp_rate):HealHP);
						TargetPlayer = true;
					}
					if (this.HealHPPer != 0)
					{
						if(onQuestUpdate != null)
						{
							onQuestUpdate(Constants.QuestEnum.E_CompletionCategory.PartnerHelp, null);
						}

						cPlayerAI.mPlayerHealth.AdjustCurrentHealth(Mathf.RoundToInt(cPlayerAI.mPlayerHealth.MaxHealth * this.HealHPPer));// 최대체력이랑 비교한다.
						TargetPlayer = true;
					}
					// Over-time heals on the companion set the flag but do not raise the quest
					// event.
					if (this.HealHPSec != 0)
					{
						cPlayerAI.mPlayerHealth.AdjustCurrentHealthSec(this.Duration, this.HealHPSec);
						TargetPlayer = true;
					}
				}
				if (!cPlayerAI.mPlayerHealth.IsFullMP)
				{
					if (this.HealMP != 0)
					{
						if(onQuestUpdate != null)
						{
							onQuestUpdate(Constants.QuestEnum.E_CompletionCategory.PartnerHelp, null);
						}

						cPlayerAI.mPlayerHealth.AdjustCurrentMana(this.HealMP);
						TargetPlayer = true;
					}
					if (this.HealMPPer != 0)
					{
						if(onQuestUpdate != null)
						{
							onQuestUpdate(Constants.QuestEnum.E_CompletionCategory.PartnerHelp, null);
						}

						cPlayerAI.mPlayerHealth.AdjustCurrentMana(Mathf.RoundToInt(cPlayerAI.mPlayerHealth.MaxMana * this.HealMPPer));// 최대마나랑 비교한다.
						TargetPlayer = true;
					}
					if (this.HealMPSec != 0)
					{
						cPlayerAI.mPlayerHealth.AdjustCurrentManaSec(this.Duration, this.HealMPSec);
						TargetPlayer = true;
					}
				}
			}
		}


		// Any nonzero stat boost turns the item into a buff; the same item number already being
		// the active buff counts as already applied.
		bool alreadyApply = false;
		if (this.IncATK != 0 || this.IncATKPer != 0 || this.IncDEF != 0 || this.IncDEFPer != 0 || this.IncHP != 0 || this.IncMP != 0)
		{
			if (BuffManager.Instance.BuffItem.Num == this.Num)
			{
				alreadyApply = true;
			}
			else
			{
				// A fresh copy is handed to the buff manager, so later changes to this item do not
				// reach the active buff.
				BuffManager.Instance.SetBuffItem(new UsableItem(this));
				TargetPlayer = true;
			}
		}

		// With no effect chosen, the message shows A2 if the buff was already active, or A3
		// otherwise.
		if (!TargetPlayer)
		{
			UIManagerBase<BattleUIManager>.Instance.m_BattleMessageWindow.SetUIMessage(alreadyApply ? NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A2) : NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A3), 0f);
		}

		return TargetPlayer;
	}

	public override E_EntityType GetMyType()
	{
		return E_EntityType.UsableItem;
	}
}
}
