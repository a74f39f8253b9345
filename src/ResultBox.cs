using System;
using UnityEngine;

/// <summary>
/// The box at the end of a stage's last zone. It can be opened once every monster of the zone is
/// dead, or once the stage is cleared (a multiplayer mission's end, a defence goal). The first hit
/// of a player's side opens it: the stage is cleared and the quest end request goes out
/// (StageManager.StageClear). In the multiplayer mission the player's attack opens it
/// (MultiDungeonManager calls Damage with no attacker).
/// </summary>
public class ResultBox : DamageAbleObjectBase
{
	/// <summary>
	/// Quest reports of the box; QuestManager listens.
	/// </summary>
	public static Action<Constants.QuestEnum.E_CompletionCategory, string> onQuestUpdate;

	private GameObject myGameObject;
	private bool isOpen = false;

	public bool IsOpen
	{
		get { return isOpen; }
	}

	/// <summary>
	/// True when the box can be opened.
	/// </summary>
	public bool IsReady
	{
		get
		{
			StageManager stage = StageManager.Instance;
			if (stage != null && stage.IsClear)
			{
				return true;
			}

			MultiDungeonManager multi = NonCreateSingleton<MultiDungeonManager>.Instance;
			if (multi != null && multi.IsDungeonPlaying)
			{
				return false;
			}

			return EnemyManager.Instance == null || EnemyManager.Instance.IsAllEnemyDie;
		}
	}

	void Awake()
	{
		myGameObject = gameObject;
	}

	public override void Damage(PlayerAttack playerAttack, FriendData fd)
	{
		if (isOpen || !IsReady)
		{
			return;
		}
		isOpen = true;

		Animation ani = GetComponent<Animation>();
		if (ani != null)
		{
			ani.Play();
		}

		if (StageManager.Instance != null)
		{
			StageManager.Instance.StageClear(true);
		}
	}

	/// <summary>
	/// Monsters do not open the box.
	/// </summary>
	public override void Damage(EnemyAttack enemyAttack)
	{
	}

	public override bool IsDamageAble(string attackerTag)
	{
		if (attackerTag == "Player" || attackerTag == "AIPlayer" || attackerTag == "MultiPlayer")
		{
			return IsAttackAble();
		}
		return false;
	}

	public override bool IsAttackAble()
	{
		return !isOpen && IsReady && myGameObject != null && myGameObject.activeInHierarchy;
	}

	public override bool IsTargetAble()
	{
		return IsAttackAble();
	}

	protected override E_TargetType GetMyType()
	{
		return E_TargetType.Obstacle;
	}
}
