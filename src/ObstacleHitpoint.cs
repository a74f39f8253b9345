using System.Collections;
using UnityEngine;

/// <summary>
/// A breakable object of a stage (tagged "Trap"): it takes HitPoint hits from the player's side,
/// one per hit whatever the damage, and breaks at the last one. HitPoint 0 makes it unbreakable.
/// In the multiplayer mission the server counts the hits (MultiDamage); the object's own count
/// waits for it.
/// </summary>
public class ObstacleHitpoint : ObstacleHitpointBase
{
	private const string DmgAniName = "Dmg";
	private const string DieAniName = "Die";

	/// <summary>
	/// Hits it takes to break (0: unbreakable).
	/// </summary>
	public int HitPoint = 1;

	private int curHitPoint;
	private Animation ani;
	private ObstacleSound obstacleSound;

	/// <summary>
	/// Hits left before it breaks.
	/// </summary>
	public int GetHitPoint
	{
		get { return curHitPoint; }
	}

	public bool IsDie
	{
		get { return isDie; }
	}

	void Awake()
	{
		myGameObject = gameObject;
		curHitPoint = HitPoint;
		ani = GetComponent<Animation>();
		obstacleSound = GetComponent<ObstacleSound>();
	}

	public override void Damage(PlayerAttack playerAttack, FriendData fd)
	{
		// The multiplayer mission's server counts the hits and answers with MultiDamage.
		MultiDungeonManager multi = NonCreateSingleton<MultiDungeonManager>.Instance;
		if (multi != null && multi.IsMissionDungeonPlaying)
		{
			return;
		}

		takeHits(1);
	}

	/// <summary>
	/// Monsters do not break it.
	/// </summary>
	public override void Damage(EnemyAttack enemyAttack)
	{
	}

	/// <summary>
	/// The server's count of hits; with useTotal every hit left is taken at once.
	/// </summary>
	public void MultiDamage(int count, bool useTotal)
	{
		takeHits(useTotal ? curHitPoint : count);
	}

	public override bool IsAttackAble()
	{
		return HitPoint > 0 && base.IsAttackAble();
	}

	private void takeHits(int count)
	{
		if (isDie || HitPoint <= 0 || count <= 0)
		{
			return;
		}

		curHitPoint = Mathf.Max(0, curHitPoint - count);

		if (obstacleSound != null)
		{
			obstacleSound.HitObstacle();
		}

		if (curHitPoint == 0)
		{
			isDie = true;
			StartCoroutine(breakObject());
		}
		else if (ani != null && ani[DmgAniName] != null)
		{
			ani.Stop();
			ani.Play(DmgAniName);
		}
	}

	/// <summary>
	/// Plays the Die clip when there is one, then removes the object.
	/// </summary>
	private IEnumerator breakObject()
	{
		if (ani != null && ani[DieAniName] != null)
		{
			ani.Stop();
			ani.Play(DieAniName);
			while (ani.IsPlaying(DieAniName))
			{
				yield return null;
			}
		}

		Destroy(myGameObject);
	}
}
