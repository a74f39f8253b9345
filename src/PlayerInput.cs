using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Where a player body's movement input comes from. JoystickForPlayer: the battle joystick
/// (BattleUIManager.m_Joystick), for the body that this device controls; it also hands that body's
/// moves, dashes, skills and break falls to PlayerMulti for the network. MoveQueue: another
/// player's body, played from the queue that PlayerMulti fills from the network: a move path is
/// walked point by point (as a stick in world coordinates, which PlayerMovement reads through
/// Position and IsWorldCoordMove), and a dash, chain combo, skill or break fall is played when it
/// comes up (at once, when PlayerMulti asks for it with IsDirectGetQueueData).
/// </summary>
public class PlayerInput : MonoBehaviour
{
	public enum InputType
	{
		JoystickForPlayer,
		MoveQueue,
	}

	public enum EPlayerState
	{
		InputAble,
		Skill,
		Dash,
		KnockDown,
		BreakFall,
	}

	/// <summary> How near a path point counts as reached. </summary>
	private const float ARRIVE_DISTANCE = 0.1f;

	public InputType eInputType = InputType.JoystickForPlayer;

	private EPlayerState m_State = EPlayerState.InputAble;
	public EPlayerState eState
	{
		get { return m_State; }
	}

	/// <summary> Set by PlayerMulti: the next queued action is taken at once, dropping the path. </summary>
	[HideInInspector]
	public bool IsDirectGetQueueData = false;

	/// <summary> Set after the dungeon's bodies are built: the next path is jumped to its end. </summary>
	[HideInInspector]
	public bool IsGetLastMoveData = false;

	private bool m_IsWorldCoordMove = false;
	/// <summary>
	/// Position is read on the world axes (x along left, y along back) rather than the camera's.
	/// Always so for a queued body, whose path points are world places.
	/// </summary>
	public bool IsWorldCoordMove
	{
		get { return m_IsWorldCoordMove || eInputType == InputType.MoveQueue; }
		set { m_IsWorldCoordMove = value; }
	}

	private Vector2 m_QueuePosition = Vector2.zero;

	/// <summary> The stick: length 0 to 1, x right and y up (or the world axes, see IsWorldCoordMove). </summary>
	public Vector2 Position
	{
		get
		{
			if (eInputType == InputType.MoveQueue)
			{
				return m_QueuePosition;
			}

			Vector2 stick = joystickPosition();
			if (stick == Vector2.zero)
			{
				return m_AutoPosition;
			}
			return stick;
		}
	}

	private Vector2 m_AutoPosition = Vector2.zero;

	/// <summary>
	/// The stick that auto-targeting holds while it walks the player to a target; the joystick
	/// wins whenever it is held.
	/// </summary>
	public Vector2 AutoPosition
	{
		get { return m_AutoPosition; }
		set { m_AutoPosition = value; }
	}

	private Vector2 joystickPosition()
	{
		UIJoystick joystick = findJoystick();
		if (joystick == null)
		{
			return Vector2.zero;
		}
		return new Vector2(joystick.position.x, joystick.position.y);
	}

	/// <summary> The stick is held away from its centre. </summary>
	public bool IsPressed
	{
		get
		{
			if (eInputType == InputType.MoveQueue)
			{
				return false;
			}
			return joystickPosition() != Vector2.zero;
		}
	}

	private Transform myTransform;
	private PlayerMulti playerMulti;
	private PlayerAnimation playerAnimation;
	private SkillAnimation skillAnimation;
	private ChainComboAnimation comboAnimation;

	private List<Vector3> m_MovePath = new List<Vector3>();
	private float m_BreakFallEndTime = 0f;
	private float m_DashEndTime = 0f;
	private UIJoystick m_Joystick;

	void Awake()
	{
		myTransform = transform;
		playerMulti = GetComponent<PlayerMulti>();
		playerAnimation = GetComponent<PlayerAnimation>();
		skillAnimation = GetComponent<SkillAnimation>();
		comboAnimation = GetComponent<ChainComboAnimation>();
	}

	private UIJoystick findJoystick()
	{
		if (m_Joystick == null)
		{
			BattleUIManager battleUI = UIManagerBase<BattleUIManager>.Instance;
			if (battleUI != null)
			{
				m_Joystick = battleUI.m_Joystick;
			}
		}
		return m_Joystick;
	}

	private static MultiDungeonManager dungeon
	{
		get { return NonCreateSingleton<MultiDungeonManager>.Instance; }
	}

	private static bool isDungeonPlaying
	{
		get { return dungeon != null && dungeon.IsDungeonPlaying; }
	}

	/// <summary> PlayerMulti's sends read both multiplayer managers. </summary>
	private static bool canSend
	{
		get { return dungeon != null && NonCreateSingleton<MultiTownManager>.Instance != null; }
	}

	private static bool isOnline
	{
		get { return canSend && (dungeon.IsDungeonPlaying || NonCreateSingleton<MultiTownManager>.Instance.IsPlayerBeTown); }
	}

	/// <summary> Drops the queued path, here and in PlayerMulti's queue. </summary>
	public void ClearMoveQueueData()
	{
		m_MovePath.Clear();
		m_QueuePosition = Vector2.zero;
		if (playerMulti != null)
		{
			playerMulti.RemoveMoveMultiDatas();
		}
	}

	#region Announcing (the body this device controls)
	/// <summary> A skill was used: sent to the dungeon with the facing. </summary>
	public void SetSkillState(int skillNum)
	{
		m_State = EPlayerState.Skill;
		if (playerMulti != null && isDungeonPlaying)
		{
			playerMulti.DirectSendSkillAttackData(myTransform.eulerAngles.y, skillNum);
		}
	}

	/// <summary>
	/// A dash begins: sent with the direction it will take (the stick on the camera's axes, as
	/// PlayerAnimation's dash reads it, else the facing).
	/// </summary>
	public void SetDashState()
	{
		m_State = EPlayerState.Dash;
		m_DashEndTime = Time.time + 0.6f;
		if (playerMulti != null && isOnline)
		{
			playerMulti.DirectSendDashData(dashDirectionY());
		}
	}

	public void SetKnockDownState()
	{
		m_State = EPlayerState.KnockDown;
	}

	/// <summary> A break fall: sent with its time and the stick that picks its side. </summary>
	public void SetBreaFallState(float time)
	{
		m_State = EPlayerState.BreakFall;
		m_BreakFallEndTime = Time.time + time;
		if (playerMulti != null && isDungeonPlaying)
		{
			playerMulti.DirectSendBreakFallData(time, Position);
		}
	}

	private float dashDirectionY()
	{
		Vector2 stick = Position;
		Vector3 dirWorld = Vector3.zero;
		if (stick != Vector2.zero)
		{
			if (IsWorldCoordMove)
			{
				dirWorld = stick.x * Vector3.left + stick.y * Vector3.back;
			}
			else if (Camera.main != null)
			{
				Transform cam = Camera.main.transform;
				Vector3 forward = cam.TransformDirection(Vector3.forward);
				forward.y = 0f;
				Vector3 right = cam.TransformDirection(Vector3.right);
				right.y = 0f;
				dirWorld = stick.x * right.normalized + stick.y * forward.normalized;
			}
		}
		if (dirWorld == Vector3.zero)
		{
			return myTransform.eulerAngles.y;
		}
		return Quaternion.LookRotation(dirWorld).eulerAngles.y;
	}
	#endregion

	void Update()
	{
		if (eInputType == InputType.JoystickForPlayer)
		{
			updateOwnState();
			if (playerMulti != null && isOnline)
			{
				playerMulti.NetworkMoveProcess();
			}
		}
		else
		{
			updateQueue();
		}
	}

	private void updateOwnState()
	{
		if (m_State == EPlayerState.BreakFall && Time.time < m_BreakFallEndTime)
		{
			return;
		}
		if (playerAnimation != null && playerAnimation.IsKnockDown)
		{
			m_State = EPlayerState.KnockDown;
		}
		else if (skillAnimation != null && skillAnimation.IsSkillActive)
		{
			m_State = EPlayerState.Skill;
		}
		else if (m_State == EPlayerState.Dash && (Time.time < m_DashEndTime || (playerAnimation != null && playerAnimation.IsDash())))
		{
			m_State = EPlayerState.Dash;
		}
		else
		{
			m_State = EPlayerState.InputAble;
		}
	}

	#region The queue (another player's body)
	private void updateQueue()
	{
		// A body that comes into the room gets its armor and animation a moment later
		// (MultiTownManager.CreateMultiPlayerExtend); until then it plays nothing.
		if (GetComponentsInChildren<Animation>().Length == 0)
		{
			return;
		}
		updateRemoteState();

		if (IsDirectGetQueueData)
		{
			IsDirectGetQueueData = false;
			m_MovePath.Clear();
			takeNext();
		}
		else if (m_MovePath.Count == 0 && m_State == EPlayerState.InputAble)
		{
			takeNext();
		}

		walkPath();
	}

	private void updateRemoteState()
	{
		if (m_State == EPlayerState.BreakFall && Time.time < m_BreakFallEndTime)
		{
			return;
		}
		bool busy = false;
		if (playerAnimation != null && (playerAnimation.IsKnockDown || playerAnimation.IsDash()))
		{
			busy = true;
		}
		if (skillAnimation != null && (skillAnimation.IsSkillActive || skillAnimation.IsCasting))
		{
			busy = true;
		}
		// A step's finish waits for the next step, which comes through the queue.
		if (comboAnimation != null && comboAnimation.IsAttack)
		{
			busy = true;
		}
		if (!busy)
		{
			m_State = EPlayerState.InputAble;
		}
	}

	private void takeNext()
	{
		if (playerMulti == null)
		{
			return;
		}

		PlayerMulti.MultiBaseData data = playerMulti.GetNextMultiData();
		if (data == null)
		{
			return;
		}

		if (data is PlayerMulti.MultiMoveData)
		{
			PlayerMulti.MultiMoveData move = (PlayerMulti.MultiMoveData)data;
			if (move.moveXYList == null)
			{
				return;
			}
			foreach (float[] xy in move.moveXYList)
			{
				if (xy != null && xy.Length >= 2)
				{
					m_MovePath.Add(new Vector3(xy[0], 0f, xy[1]));
				}
			}
			if (IsGetLastMoveData && m_MovePath.Count > 0)
			{
				// Jump to where the path ends, so a body that has just been built catches up.
				IsGetLastMoveData = false;
				Vector3 last = m_MovePath[m_MovePath.Count - 1];
				Vector3 local = myTransform.localPosition;
				myTransform.localPosition = new Vector3(last.x, local.y, last.z);
				m_MovePath.Clear();
			}
		}
		else if (data is PlayerMulti.MultiDashData)
		{
			PlayerMulti.MultiDashData dash = (PlayerMulti.MultiDashData)data;
			faceY(dash.dirY);
			m_State = EPlayerState.Dash;
			// The dash goes the way it faces: the stick is left at zero.
			m_QueuePosition = Vector2.zero;
			if (playerAnimation != null)
			{
				playerAnimation.Dash(dash.dashDuration, dash.dashSpeed, dash.delay);
			}
		}
		else if (data is PlayerMulti.MultiChainComboAttackData)
		{
			PlayerMulti.MultiChainComboAttackData combo = (PlayerMulti.MultiChainComboAttackData)data;
			faceY(combo.dirY);
			placeAt(combo.locX, combo.locY);
			m_QueuePosition = Vector2.zero;
			if (comboAnimation != null)
			{
				comboAnimation.PlayMultiCombo(Constants.ToEnum<Constants.ChainComboEnum.E_AttackKey>(combo.attackKey), combo.comboNumber, combo.comboIndex);
			}
		}
		else if (data is PlayerMulti.MultiSkillAttackData)
		{
			PlayerMulti.MultiSkillAttackData skill = (PlayerMulti.MultiSkillAttackData)data;
			faceY(skill.dirY);
			placeAt(skill.locX, skill.locY);
			m_QueuePosition = Vector2.zero;
			m_State = EPlayerState.Skill;
			if (skillAnimation != null)
			{
				int skillIndex;
				SkillData.Active active = skillAnimation.GetActiveSkillNum(skill.Num, out skillIndex);
				if (active != null)
				{
					skillAnimation.ActiveSkillPlayer(skillIndex, false, active);
				}
			}
		}
		else if (data is PlayerMulti.MultiBreakFall)
		{
			PlayerMulti.MultiBreakFall breakFall = (PlayerMulti.MultiBreakFall)data;
			m_State = EPlayerState.BreakFall;
			m_BreakFallEndTime = Time.time + breakFall.time;
			m_QueuePosition = new Vector2(breakFall.locX, breakFall.locY);
			if (playerAnimation != null)
			{
				playerAnimation.StartCoroutine("BreakFall", breakFall.time);
			}
		}
	}

	private void faceY(float dirY)
	{
		myTransform.rotation = Quaternion.Euler(0f, dirY, 0f);
	}

	/// <summary> Dungeon actions carry where they began; the body is put there. </summary>
	private void placeAt(float x, float z)
	{
		if (!isDungeonPlaying)
		{
			return;
		}
		Vector3 local = myTransform.localPosition;
		myTransform.localPosition = new Vector3(x, local.y, z);
	}

	private void walkPath()
	{
		if (m_State != EPlayerState.InputAble)
		{
			return;
		}

		while (m_MovePath.Count > 0)
		{
			Vector3 local = myTransform.localPosition;
			Vector3 to = m_MovePath[0] - new Vector3(local.x, 0f, local.z);
			to.y = 0f;
			if (to.sqrMagnitude <= ARRIVE_DISTANCE * ARRIVE_DISTANCE)
			{
				m_MovePath.RemoveAt(0);
				continue;
			}
			to.Normalize();
			// PlayerMovement maps a world stick as x * left + y * back.
			m_QueuePosition = new Vector2(-to.x, -to.z);
			return;
		}
		m_QueuePosition = Vector2.zero;
	}
	#endregion
}
