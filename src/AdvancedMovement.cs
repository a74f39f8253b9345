using UnityEngine;

/// <summary>
/// The walk of the characters that an AI steers (monsters, the companion, other players' bodies):
/// MoveMeForward says whether to walk along the character's own forward axis, at walkSpeed, with
/// gravity as in CharacterMovement. The state follows the walk (Run while walking, Idle when
/// stopped) and its change plays the matching clip: EnemyAnimation's Run/Idle on a monster,
/// PlayerAnimation's Run/Idle_btl on a player body. SetState sets the state outright and holds it
/// against a stop (LockState) until LockState is cleared or the character walks again.
/// </summary>
[RequireComponent(typeof(CharacterController))]
public class AdvancedMovement : MonoBehaviour
{
	public enum Forwad
	{
		none = 0,
		forward = 1,
	}

	public enum State
	{
		Idle,
		Run,
	}

	/// <summary> Walk speed in units a second; the base of SetMoveSpeed is the value at Awake. </summary>
	public float walkSpeed = 4f;

	/// <summary> Keeps a state set by SetState from being dropped by MoveMeForward(none). </summary>
	[ReadOnly]
	public bool LockState = false;

	private float gravity = 9.81f;
	private float defaultWalkSpeed;
	private float verticalSpeed = 0f;

	private Forwad forward = Forwad.none;
	private State state = State.Idle;

	private Transform myTransform;
	private CharacterController controller;
	private EnemyAnimation enemyAnimation;
	private PlayerAnimation playerAnimation;

	public State GetState
	{
		get { return state; }
	}

	public State SetState
	{
		set
		{
			LockState = true;
			changeState(value);
		}
	}

	void Awake()
	{
		myTransform = transform;
		controller = GetComponent<CharacterController>();
		defaultWalkSpeed = walkSpeed;
	}

	void OnEnable()
	{
		Init();
	}

	void OnDisable()
	{
		forward = Forwad.none;
	}

	public void Init()
	{
		forward = Forwad.none;
		verticalSpeed = 0f;
		LockState = false;
		state = State.Idle;
	}

	public void MoveMeForward(Forwad forwad)
	{
		forward = forwad;
		if (forward == Forwad.forward)
		{
			LockState = false;
			changeState(State.Run);
		}
		else if (!LockState)
		{
			changeState(State.Idle);
		}
	}

	/// <summary>
	/// The base speed raised by the MoveSpeed status, as PlayerMovement.SetMoveSpeed does; a
	/// character without status goes back to its base speed.
	/// </summary>
	public void SetMoveSpeed()
	{
		CharacterStatus status = GetComponent<CharacterStatus>();
		if (status != null && status.FinalStatus != null)
		{
			walkSpeed = defaultWalkSpeed + (defaultWalkSpeed * status.FinalStatus.MoveSpeed);
		}
		else
		{
			walkSpeed = defaultWalkSpeed;
		}
	}

	private void changeState(State next)
	{
		if (state == next)
		{
			return;
		}
		state = next;

		if (enemyAnimation == null)
		{
			enemyAnimation = GetComponent<EnemyAnimation>();
		}
		if (enemyAnimation == null && playerAnimation == null)
		{
			playerAnimation = GetComponent<PlayerAnimation>();
		}

		if (enemyAnimation != null)
		{
			if (state == State.Run)
			{
				enemyAnimation.Run();
			}
			else
			{
				enemyAnimation.Idle();
			}
		}
		else if (playerAnimation != null)
		{
			if (state == State.Run)
			{
				playerAnimation.Run();
			}
			else if (LoadingManager.LevelIsTown)
			{
				playerAnimation.Idle_Weapon();
			}
			else
			{
				playerAnimation.Idle_btl();
			}
		}
	}

	private void applyGravity()
	{
		if (controller.isGrounded)
		{
			verticalSpeed = 0f;
		}
		else
		{
			verticalSpeed -= gravity * Time.deltaTime;
			if (verticalSpeed < -gravity)
			{
				verticalSpeed = -gravity;
			}
		}
	}

	void Update()
	{
		if (controller == null || !controller.enabled)
		{
			return;
		}

		Vector3 movement = myTransform.forward * ((int)forward * walkSpeed);

		applyGravity();
		movement.y += verticalSpeed;

		controller.Move(movement * Time.deltaTime);
	}
}
