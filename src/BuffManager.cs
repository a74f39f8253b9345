using System;

using UnityEngine;

/// <summary>
/// The player's buffs besides skills: the food buff (a usable item whose stat raises
/// CharacterStatus adds until the stage ends or it is reset), the world boss's gold and experience
/// buffs (a server time window) and the debuff that a stun, freeze, burn or slow lays on the player.
/// Shows them in the battle buff window and, when asked through the On...RemainTime callbacks,
/// reports the time left once.
/// </summary>
public class BuffManager : Singleton<BuffManager>
{
	private ItemData.UsableItem buffItem = new ItemData.UsableItem();

	private ObstacleData.E_State debuffState = ObstacleData.E_State.NONE;
	private float debuffDuration;
	private float debuffRemain;
	private bool isDebuffShown;

	private bool isWorldBossBuff;
	private long worldBossStartTicks;
	private long worldBossEndTicks;

	/// <summary>
	/// Told once, on the next frame, the debuff and its seconds left.
	/// </summary>
	public Action<ObstacleData.E_State, float> OnDebuffRemainTime;

	/// <summary>
	/// Told once, on the next frame, the seconds left of the world boss's gold buff.
	/// </summary>
	public Action<int> OnGoldBuffRemainTime;

	/// <summary>
	/// Told once, on the next frame, the seconds left of the world boss's experience buff.
	/// </summary>
	public Action<int> OnExpBuffRemainTime;

	/// <summary>
	/// The food buff in force; an empty item (Num 0) when none.
	/// </summary>
	public ItemData.UsableItem BuffItem
	{
		get { return buffItem; }
	}

	private static Window.BattleBuffWindow buffWindow
	{
		get
		{
			BattleUIManager battleUI = UIManagerBase<BattleUIManager>.Instance;
			return battleUI == null ? null : battleUI.m_BattleBuffWindow;
		}
	}

	#region Food buff
	/// <summary>
	/// Puts the food buff in force (a copy of the item), shows its icon and has the character's
	/// status read again.
	/// </summary>
	public void SetBuffItem(ItemData.UsableItem item)
	{
		if (item == null)
		{
			ResetBuffItem();
			return;
		}

		buffItem = new ItemData.UsableItem(item);

		Window.BattleBuffWindow window = buffWindow;
		if (window != null)
			window.SetBuffUI(buffItem.Icon);

		readStatus();
	}

	/// <summary>
	/// Ends the food buff (stage end, failure, league end).
	/// </summary>
	public void ResetBuffItem()
	{
		buffItem = new ItemData.UsableItem();

		Window.BattleBuffWindow window = buffWindow;
		if (window != null)
			window.UIResetFoodBuff();

		readStatus();
	}

	private static void readStatus()
	{
		CharacterManager cm = CharacterManager.Instance;
		if (cm == null || cm.m_CharacterStatus == null || UIManagerBase<BattleUIManager>.Instance == null)
			return;
		if (SaveDataManager.Instance == null || SaveDataManager.Instance.m_PlayerData == null)
			return;

		cm.m_CharacterStatus.ReadStatus(false);
	}
	#endregion

	#region Debuff
	/// <summary>
	/// Lays the debuff on for time seconds (a new one replaces the old). isPlayer: the player's own
	/// character, whose debuff the buff window shows; a companion's is not shown.
	/// </summary>
	public void SetDebuff(ObstacleData.E_State state, float time, bool isPlayer)
	{
		if (!isPlayer)
			return;

		debuffState = state;
		debuffDuration = Mathf.Max(time, 0f);
		debuffRemain = debuffDuration;

		Window.BattleBuffWindow window = buffWindow;
		isDebuffShown = window != null && state != ObstacleData.E_State.NONE && debuffDuration > 0f;
		if (window != null)
		{
			if (isDebuffShown)
			{
				window.SetDebuffUI(state);
				window.SetDebuffTime(debuffDuration, debuffRemain);
			}
			else
			{
				window.UIResetDebuff();
			}
		}

		if (!isDebuffShown)
			debuffState = ObstacleData.E_State.NONE;
	}

	private void updateDebuff()
	{
		if (debuffState == ObstacleData.E_State.NONE)
			return;

		debuffRemain -= Time.deltaTime;
		Window.BattleBuffWindow window = buffWindow;
		if (debuffRemain <= 0f)
		{
			debuffState = ObstacleData.E_State.NONE;
			debuffRemain = 0f;
			isDebuffShown = false;
			if (window != null)
				window.UIResetDebuff();
			return;
		}

		if (window != null)
			window.SetDebuffTime(debuffDuration, debuffRemain);
	}
	#endregion

	#region World boss buff
	/// <summary>
	/// The world boss's reward buffs, as JOIN_GAME_MAP and REJOIN_GAME_MAP send them
	/// ("id/start/end/gold/exp"): from start to end (server timestamps, milliseconds) the gold and
	/// experience rewards rise by the two rates (percent).
	/// </summary>
	public void StartWorldBossBuff(int worldBossID, long startTime, long endTime, int goldRate, int expRate)
	{
		worldBossStartTicks = Constants.TimeStampToDateTimeUtc(startTime).Ticks;
		worldBossEndTicks = Constants.TimeStampToDateTimeUtc(endTime).Ticks;
		isWorldBossBuff = worldBossEndTicks > worldBossStartTicks;

		Window.BattleBuffWindow window = buffWindow;
		if (window == null)
			return;

		if (isWorldBossBuff && goldRate > 0)
			window.SetGoldBuffUI(goldRate + "%");
		else
			window.UIResetWorldBossGoldBuff();

		if (isWorldBossBuff && expRate > 0)
			window.SetExpBuffUI(expRate + "%");
		else
			window.UIResetWorldBossExpBuff();

		updateWorldBossBuff();
	}

	public void StopWorldBossBuff()
	{
		isWorldBossBuff = false;

		Window.BattleBuffWindow window = buffWindow;
		if (window != null)
		{
			window.UIResetWorldBossGoldBuff();
			window.UIResetWorldBossExpBuff();
		}
	}

	private static long serverNowTicks
	{
		get
		{
			long delay = NonCreateSingleton<NetworkManager>.Instance == null ? 0 : NonCreateSingleton<NetworkManager>.Instance.DelayTime;
			return DateTime.UtcNow.Ticks + delay;
		}
	}

	private int worldBossRemainSeconds
	{
		get
		{
			long left = worldBossEndTicks - serverNowTicks;
			return left <= 0 ? 0 : (int)(left / TimeSpan.TicksPerSecond);
		}
	}

	private void updateWorldBossBuff()
	{
		if (!isWorldBossBuff)
			return;

		long now = serverNowTicks;
		if (now >= worldBossEndTicks)
		{
			StopWorldBossBuff();
			return;
		}

		Window.BattleBuffWindow window = buffWindow;
		if (window == null)
			return;

		float duration = (worldBossEndTicks - worldBossStartTicks) / (float)TimeSpan.TicksPerSecond;
		float remain = Mathf.Min((worldBossEndTicks - now) / (float)TimeSpan.TicksPerSecond, duration);
		window.SetGoldBuffTime(duration, remain);
		window.SetExpBuffTime(duration, remain);
	}
	#endregion

	private void Update()
	{
		updateDebuff();
		updateWorldBossBuff();

		if (OnDebuffRemainTime != null)
		{
			Action<ObstacleData.E_State, float> callback = OnDebuffRemainTime;
			OnDebuffRemainTime = null;
			if (debuffState != ObstacleData.E_State.NONE)
				callback(debuffState, debuffRemain);
		}

		if (OnGoldBuffRemainTime != null)
		{
			Action<int> callback = OnGoldBuffRemainTime;
			OnGoldBuffRemainTime = null;
			if (isWorldBossBuff)
				callback(worldBossRemainSeconds);
		}

		if (OnExpBuffRemainTime != null)
		{
			Action<int> callback = OnExpBuffRemainTime;
			OnExpBuffRemainTime = null;
			if (isWorldBossBuff)
				callback(worldBossRemainSeconds);
		}
	}
}
