using System;

using UnityEngine;

/// <summary>
/// The chosen character's action points (stamina), spent to enter dungeons, the league and the
/// world boss. The server sends the points it counts (ActionPoint) and the moment it counted them
/// (ActionPointTime, a server timestamp in milliseconds); from that moment one point comes back
/// every RECOVERY_SECONDS until MaxAP, the level's value in the status table. Potions, letters
/// and rewards can raise the points above MaxAP; no point then comes back until they fall below.
/// UseAP spends points at once, before the server's next count arrives.
/// </summary>
public class ActionPointManager : Singleton<ActionPointManager>
{
	/// <summary>
	/// Seconds for one point to come back. No table or reply gives this rate; it is the game's
	/// own choice.
	/// </summary>
	public const int RECOVERY_SECONDS = 300;

	private int actionPoint;
	private long actionPointTime;
	private int maxAP;

	private int lastShownAP = -1;
	private float secondTimer;

	/// <summary>
	/// Called once a second, for the countdown to the next point (IncTime).
	/// </summary>
	public Action UpdateTime;

	/// <summary>
	/// Called whenever the current or the largest count changes.
	/// </summary>
	public Action UpdateBar;

	/// <summary>
	/// The points as the server last counted them, at ActionPointTime.
	/// </summary>
	public int ActionPoint
	{
		get { return actionPoint; }
		set
		{
			actionPoint = value;
			notifyBar();
		}
	}

	/// <summary>
	/// When the server counted ActionPoint (server timestamp, milliseconds).
	/// </summary>
	public long ActionPointTime
	{
		get { return actionPointTime; }
		set
		{
			actionPointTime = value;
			notifyBar();
		}
	}

	/// <summary>
	/// The most points that come back by waiting: the level's action_point in the status table.
	/// </summary>
	public int MaxAP
	{
		get { return maxAP; }
		set
		{
			maxAP = value;
			notifyBar();
		}
	}

	/// <summary>
	/// The server's time now, in ticks (the local clock corrected by SERVER_SYNC_TIME).
	/// </summary>
	private static long serverNowTicks
	{
		get
		{
			long delay = NonCreateSingleton<NetworkManager>.Instance == null ? 0 : NonCreateSingleton<NetworkManager>.Instance.DelayTime;
			return DateTime.UtcNow.Ticks + delay;
		}
	}

	/// <summary>
	/// Whole points come back since ActionPointTime, and the ticks spent towards the next one.
	/// </summary>
	private void recovered(out int points, out long progressTicks)
	{
		points = 0;
		progressTicks = 0;
		if (actionPointTime <= 0 || actionPoint >= maxAP)
			return;

		long elapsed = serverNowTicks - Constants.TimeStampToDateTimeUtc(actionPointTime).Ticks;
		if (elapsed <= 0)
			return;

		long interval = RECOVERY_SECONDS * TimeSpan.TicksPerSecond;
		points = (int)Math.Min(elapsed / interval, (long)(maxAP - actionPoint));
		progressTicks = elapsed - points * interval;
	}

	/// <summary>
	/// The points held now: the server's count plus those come back since, up to MaxAP.
	/// </summary>
	public int CurrentAP
	{
		get
		{
			int points;
			long progress;
			recovered(out points, out progress);
			return actionPoint + points;
		}
	}

	public bool IsFullAP
	{
		get { return CurrentAP >= maxAP; }
	}

	/// <summary>
	/// Time left to the next point, "mm:ss"; empty while the points are full.
	/// </summary>
	public string IncTime
	{
		get
		{
			if (IsFullAP)
				return string.Empty;

			int points;
			long progress;
			recovered(out points, out progress);
			long leftTicks = RECOVERY_SECONDS * TimeSpan.TicksPerSecond - progress;
			// Before the server's first count the whole interval is shown.
			if (actionPointTime <= 0)
				leftTicks = RECOVERY_SECONDS * TimeSpan.TicksPerSecond;

			int leftSeconds = (int)Math.Ceiling(leftTicks / (double)TimeSpan.TicksPerSecond);
			return (leftSeconds / 60).ToString("00") + ":" + (leftSeconds % 60).ToString("00");
		}
	}

	/// <summary>
	/// Spends cost points if that many are held, and says whether it did. The count restarts from
	/// now when the points were full (the wait for the next point begins), else the time already
	/// waited towards the next point is kept.
	/// </summary>
	public bool UseAP(int cost)
	{
		if (cost <= 0)
			return true;

		int points;
		long progress;
		recovered(out points, out progress);
		int current = actionPoint + points;
		if (current < cost)
			return false;

		long nowTicks = serverNowTicks;
		long baseTicks = (current >= maxAP || actionPointTime <= 0) ? nowTicks : nowTicks - progress;

		actionPoint = current - cost;
		actionPointTime = (baseTicks - Constants.TimeStampToDateTimeUtc(0).Ticks) / TimeSpan.TicksPerMillisecond;
		notifyBar();
		return true;
	}

	/// <summary>
	/// The battle's level went up before the server's count: MaxAP follows the new level's value
	/// in the status table.
	/// </summary>
	public void OnVirtualLevelUP()
	{
		BattleUIManager battleUI = UIManagerBase<BattleUIManager>.Instance;
		if (battleUI == null || StatusDataManager.Instance == null)
			return;

		CharacterStatusData status = StatusDataManager.Instance.GetStatusPlayer(battleUI.m_BattleExpWindow.VirtualLevel, Constants.ChainComboEnum.E_Class.NONE);
		if (status != null)
			MaxAP = status.ActionPoint;
	}

	private void notifyBar()
	{
		lastShownAP = CurrentAP;
		if (UpdateBar != null)
			UpdateBar();
	}

	private void Update()
	{
		// Real seconds: the countdown runs while the game is paused too.
		secondTimer += Time.unscaledDeltaTime;
		if (secondTimer < 1f)
			return;
		secondTimer = 0f;

		if (UpdateTime != null)
			UpdateTime();

		if (CurrentAP != lastShownAP)
			notifyBar();
	}
}
