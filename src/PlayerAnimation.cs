/*
 * Drives one character's legacy Animation clips and the short CharacterController displacements
 * that go with them: dash, knockback pushes and break-fall rolls. Coroutines and public methods
 * fill the value-type move and moveDash records, and FixedUpdate consumes them each physics step.
 * Knockdown, stun, frozen, burn and slow are property setters that start or stop coroutines by
 * string name, so a setter and its coroutine can end each other. Invincibility and super armor run
 * as extendable countdowns, and death and resurrection poll their clips before handing off to
 * health, UI and managers. Init(Animation, FriendData) must run before methods that touch ani.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class PlayerAnimation : MonoBehaviour {
	/// <summary>
	/// Invoked at the end of Resurrection, and only when the resurrection clip was not already
	/// playing; AIResurrection never invokes it.
	/// </summary>
	public Action OnRevive = null;

	private Animation ani;

	private Vector3 forward;

	private Transform cameraTransform;

	CharacterController controller;
	private Transform myTransform;
	private GameObject myGameObject;

	private PlayerInput playerInput;
	private bool dashCoolDownCheck = false;
	public bool DashCoolDownCheck { get { return dashCoolDownCheck; } }

	/// <summary>
	/// State of one dash, advanced by FixedUpdate: DashDuration seconds of travel at DashSpeed
	/// along TargetDirection, then a cancel window. Once makes the combo cleanup in that window run
	/// a single time per dash.
	/// </summary>
	private struct SMoveDash
	{
		public float DashDuration;
		public float DashSpeed;
		public float DeltaTime;
		public Vector3 TargetDirection;
		public Vector3 Movement;
		
		public bool IsPlay;
		public bool Once;

		public void Init(float dashDuration, float dashSpeed)
		{
			IsPlay = true;
			DashDuration = dashDuration;
			DashSpeed = dashSpeed;
			DeltaTime = 0;
			TargetDirection = Vector3.zero;
			Movement = Vector3.zero;
			Once = true;
		}
	}
    /// <summary>
    /// Timed displacement started by MoveForward. DirectionSpeed is already a world-space velocity
    /// in units per second. MoveForwardState lets StopMove cancel a MoveForward that is still
    /// waiting out its delay.
    /// </summary>
    private struct SMove
    {
        public float MoveDuration;
        public float DeltaTime;
        public Vector3 DirectionSpeed;
        public Vector3 Movement;

        public bool IsPlay;
        public bool MoveForwardState;

        public void Init(float moveDuration, Vector3 directionSpeed)
        {
            IsPlay = true;
            MoveDuration = moveDuration;
            DirectionSpeed = directionSpeed;
            DeltaTime = 0;
            Movement = Vector3.zero;
            MoveForwardState = true;
        }
    }

    /// <summary>
    /// Held by value, so FixedUpdate and the coroutines edit these fields in place, and each Init
    /// overwrites every field of its record.
    /// </summary>
    private SMoveDash moveDash;
    private SMove move;

	/// <summary>
	/// True from the start of MoveDash until the cancel window after DashDuration; while set, Run,
	/// Idle_Weapon and Idle_btl leave the dash clip alone.
	/// </summary>
	[ReadOnly]
	public bool DashCheck = false;

	private PlayerMovement playerMovement;
	private AdvancedMovement advancedMovement;
	private ChainComboAnimation comboAnimation;
	private SkillAnimation skillAnimation;
	private PlayerAttack playerAttack;
	private PlayerEffect playerEffect;
	
	private PlayerHealth playerHealth;
	/// <summary>
	/// Looks up PlayerHealth on first use and caches it; while none is found, every access repeats
	/// the lookup.
	/// </summary>
	private PlayerHealth mPlayerHealth
	{
		get
		{
			if (playerHealth == null)
			{
				playerHealth = GetComponent<PlayerHealth>();
			}
			return playerHealth;
		}
	}
	
	private PlayerAI playerAI;
	/// <summary>
	/// Only searches for PlayerAI when isAI is true; for a non-AI character it returns the cached
	/// field, which stays null unless a lookup ran while isAI was true.
	/// </summary>
	private PlayerAI mPlayerAI
	{
		get
		{
			if (isAI && (playerAI == null))
			{
				playerAI = GetComponent<PlayerAI>();
			}
			return playerAI;
		}
	}

	/// <summary>
	/// Set by Init. When null, the job, camera effects and combo resets follow the CharacterManager
	/// path; when non-null, its CharacterJob and HUD are used instead.
	/// </summary>
	private FriendData fd = null;


	[ReadOnly]
	private bool isCantMoveStatus = false;	// 이동및 전투가 불가능한 상태
	/// <summary>
	/// Setting true also halts forward movement, cancels the skill and stops AI attacks, but only
	/// when an AdvancedMovement component exists; setting false only clears the flag.
	/// </summary>
	public bool IsCantMoveStatus
	{
		get
		{
			return isCantMoveStatus;
		}
		set
		{
			isCantMoveStatus = value;
			if (isCantMoveStatus)
			{
				if (advancedMovement)
				{
					advancedMovement.MoveMeForward(AdvancedMovement.Forwad.none);
					skillAnimation.SkillCancel();
					comboAnimation.StopAIAttack();
				}
            }
		}
	}

	/// <summary>
	/// Remaining seconds of each timer. Zero means no countdown coroutine is running, which
	/// SetInvincible and SetSuperArmor use to decide whether to start one.
	/// </summary>
	private float invincibleTime = 0.0f;
	private float superArmorTime = 0.0f;

	[SerializeField]
	[ReadOnly]
	private bool isInvincible = false;
	public bool IsInvincible
	{
		get { return isInvincible; }
	}

	private bool isSuperArmor = false;

	public bool IsSuperArmor
	{
		get { return isSuperArmor; }
	}

	/// <summary>
	/// Set from outside; blocks knockdown, stun and frozen the same way as isSuperArmor, but
	/// nothing here counts it down.
	/// </summary>
	public bool IsBarrierSuperArmor { get; set; }

    public float runSpeedScale = 1.0f;
    /// <summary>
    /// Applied once in Init as the Run clip's normalizedSpeed, so a later change has no effect
    /// until Init runs again.
    /// </summary>
    public float walkSpeedScale = 1.0f;

    /// <summary>
    /// Set by DashAttack to stop dash travel while the dash timing and cancel window carry on;
    /// cleared when the dash ends.
    /// </summary>
    private bool stopDash = false;
	private bool isKnockDown = false;
	// 넉다운(넉백) 상태
	public bool IsKnockDown
	{
		get
		{
			return isKnockDown;
		}
		// Turning knockdown on is ignored while any of super armor, barrier, knockdown, stun or
		// frozen is already active, so control effects never stack. For an AI whose attacker is
		// tagged Enemy and is a boss, it shows Absurd below half health and Berserk otherwise; any
		// other attacker gives Absurd. Example: MaxHealth 1000, CurHealth 400 gives 400 < 500, so
		// Absurd.
		set
		{
			if (value != isKnockDown)
			{
				if (value)
				{
					if (IsBarrierSuperArmor || isSuperArmor || IsKnockDown || IsStun || IsFrozen)
					{
						return;
					}
				}

				isKnockDown = value;
				if (isKnockDown)
				{
					if (isAI)
					{
						bool bossTF = false;
						// 적의 공격에 의해서만 적용...
						if ((playerAttack.AttackerTF != null) && (playerAttack.AttackerTF.tag == "Enemy"))
						{
							AI ai = playerAttack.AttackerTF.GetComponent<AI>();
							if (ai != null)
							{
								bossTF = ai.IsBoss;
							}
						}

						if (bossTF)
						{
							if (mPlayerHealth != null)
							{
								if (mPlayerHealth.CurHealth < (mPlayerHealth.MaxHealth * 0.5f ))
								{
									if (mPlayerAI != null)
									{
										mPlayerAI.PlayEmoticon(AIActionData.SectorBase.E_SectorChar23.Absurd, true);  
									}                                    
								}
								else
								{
									if (mPlayerAI != null)
									{
										mPlayerAI.PlayEmoticon(AIActionData.SectorBase.E_SectorChar23.Berserk, true);
									}                                    
								}
							}
						}
						else
						{
							if (mPlayerAI != null)
							{
								mPlayerAI.PlayEmoticon(AIActionData.SectorBase.E_SectorChar23.Absurd, true);	// 절망
							}
						}
					}

					// Started by name so the false branch here and BreakFall can stop it by the
					// same name.
					StartCoroutine("StartKnockDown", 2.0f);
				}
				else
				{
					StopCoroutine("StartKnockDown");

					// Combo reset is limited to the fd-null character or a joystick-controlled
					// multiplayer transform; the same condition recurs wherever the combo is
					// reset.
					if ((fd == null) || NonCreateSingleton<MultiDungeonManager>.Instance.IsJoystickMultiPlayer(transform))
					{
						comboAnimation.ResetCombo(true);
					}

					comboAnimation.combo = false;

					IsCantMoveStatus = false;
					IsBreakFallAble = false;
				}
			}
		}
	}

	/// <summary>
	/// Opened by BreakFallCoolDown halfway through a knockdown; cleared when a break-fall starts or
	/// the knockdown ends.
	/// </summary>
	[ReadOnly]
	public bool IsBreakFallAble = false;

	private bool isStun = false;

	public bool IsStun
	{
		get
		{
			return isStun;
		}
		// Same blocking guard as knockdown. True starts a 2-second Stun coroutine. False stops it,
		// frees movement and removes the effect; the coroutine itself sets false at expiry, which
		// runs this branch.
		set
		{
			if (value != isStun)
			{
				if (value)
				{
					if (IsBarrierSuperArmor || isSuperArmor || IsKnockDown || IsStun || IsFrozen)
					{
						return;
					}
				}

				isStun = value;
				if (isStun)
				{
					StartCoroutine("Stun", 2.0f);
				}
				else
				{
					StopCoroutine("Stun");
					IsCantMoveStatus = false;
					playerEffect.StunEffect(false);
				}
			}
		}
	}
	
	private bool isFrozen = false;
	
	public bool IsFrozen
	{
		get
		{
			return isFrozen;
		}
		// Mirrors IsStun with the ice effect and the Frozen coroutine.
		set
		{
			if (value != isFrozen)
			{
				if (value)
				{
					if (IsBarrierSuperArmor || isSuperArmor || IsKnockDown || IsStun || IsFrozen)
					{
						return;
					}
				}

				isFrozen = value;
				if (isFrozen)
				{
					StartCoroutine("Frozen", 2.0f);
				}
				else
				{
					StopCoroutine("Frozen");
					IsCantMoveStatus = false;
					playerEffect.IcedEffect(false);
				}
			}
		}
	}

	private bool isBurn = false;
	
	public bool IsBurn
	{
		get
		{
			return isBurn;
		}
		// Has no blocking guard, so burn can run alongside knockdown, stun or frozen; it lasts 2.5
		// seconds.
		set
		{
			if (value != isBurn)
			{
				isBurn = value;
				if (isBurn)
				{
					StartCoroutine("Burn", 2.5f);
				}
				else
				{
					StopCoroutine("Burn");
					playerEffect.BurnEffect(false);
				}
			}
		}
	}

	[HideInInspector]
	public int BurnDamage = 0;
	
	private bool isSlow = false;
	public bool IsSlow
	{
		get
		{
			return isSlow;
		}
		// Clearing the slow restores speed through SetMoveSpeed on PlayerMovement, falling back to
		// AdvancedMovement, matching whichever component Slow divided.
		set
		{
			if (value != isSlow)
			{
				isSlow = value;
				if (isSlow)
				{
					StartCoroutine("Slow", 2.5f);
				}
				else
				{
					StopCoroutine("Slow");
					if (playerMovement)
					{
						playerMovement.SetMoveSpeed();
					}
					else if (advancedMovement)
					{
						advancedMovement.SetMoveSpeed();
					}
					playerEffect.SlowEffect(false);

				}
			}
		}
	}

	/// <summary>
	/// Clip names looked up in the Animation component; breakFall is a prefix completed with F, B,
	/// L or R.
	/// </summary>
	private string idle_Weapon = "Idle_Weapon";
	private string idle_btl = "Idle_btl";
	private string run = "Run";
	private string dash = "Dash";
	private string dashAttack = "Dash_atk";
	private string dmg = "Dmg";
	private string knockDown = "Knockdown";
	private string knockDownDmg = "Knockdown_Dmg";
	private string knockDownUp = "Knockdown_Up";
	private string breakFall = "Breakfall_";
	private string die = "Die";
	private string resurrection = "Resurrection";

	/// <summary>
	/// Camera right flattened onto the ground plane, computed with forward in SetMoveDir; used for
	/// dash input and break-fall direction tests.
	/// </summary>
	Vector3 right = Vector3.zero;

	/// <summary>
	/// Materials of every child renderer, gathered in Init; DmgBlink and invincibleEffect tint
	/// their _Color, and black is the resting value.
	/// </summary>
	private List<Material> matList = new List<Material>();

	/// <summary>
	/// True when Init received a FriendData and this object is not tagged MultiPlayer.
	/// </summary>
	bool isAI = false;

	// Use this for initialization
	void Awake() 
	{
		// Caches sibling components before any other script calls in.
		myTransform = transform;
		myGameObject = gameObject;
		controller = GetComponent<CharacterController>();
		playerInput = GetComponent<PlayerInput>();
		playerMovement = GetComponent<PlayerMovement>();
		advancedMovement = GetComponent<AdvancedMovement>();
		playerAttack = GetComponent<PlayerAttack>();
		playerEffect = GetComponent<PlayerEffect>();

		comboAnimation = GetComponent<ChainComboAnimation>();
		skillAnimation = GetComponent<SkillAnimation>();

		// Both records start idle so FixedUpdate moves nothing until a dash or MoveForward begins.
		moveDash.IsPlay = false;

        move.IsPlay = false;
        move.MoveForwardState = false;

		// Runs the level setup once at spawn as well as on later level loads.
		OnLevelWasLoaded(0);
	}
	
	/// <summary>
	/// Unity level-load message: stops camera effects, stops this object's managed sounds in stage,
	/// multi-event or PvP scenes, and recomputes the camera-relative axes.
	/// </summary>
	void OnLevelWasLoaded(int level)
	{
		CameraEffect.StopCameraEffect(true);
		if ((StageManager.Instance != null) || LoadingManager.IsMultiEventDungeon || LoadingManager.IsPvPDungeon)
		{
			JobSystem.BaseJob job = (fd == null) ? CharacterManager.Instance.CharacterJob : fd.CharacterJob;
	
			SoundManager.Instance.StopAllManagedEffect(myGameObject);
		}

		SetMoveDir();
	}

	/// <summary>
	/// Example dash: duration 0.4, speed 9 and fixedDeltaTime 0.02 move 0.18 units per step, about
	/// 3.6 units over 0.4 seconds. From 0.4 to 0.6 seconds DashCheck clears and the combo may reset
	/// once; at 0.6 seconds the cooldown ends and Dash can succeed again.
	/// </summary>
	void FixedUpdate () 
	{
		if (moveDash.IsPlay)
		{
			moveDash.DeltaTime += Time.fixedDeltaTime;

			if (moveDash.DeltaTime <= moveDash.DashDuration)
			{
				if (!stopDash)
				{
					moveDash.Movement = (moveDash.TargetDirection * moveDash.DashSpeed);
					moveDash.Movement *= Time.fixedDeltaTime;
					
					if (controller.enabled)
					{
						controller.Move(moveDash.Movement);
					}
				}
			}
			else
			{
				// Ending the dash returns early, so the move record is not advanced on this step.
				if (moveDash.DeltaTime >= (moveDash.DashDuration + 0.2f))
				{
					dashCoolDownCheck = false;
					stopDash = false;
					DashCheck = false;
					moveDash.IsPlay = false;
					return;
				}

				if (moveDash.DeltaTime > moveDash.DashDuration)	// 대쉬 캔슬 가능시간
				{
					if (!LoadingManager.LevelIsTown)
					{
						// Combo cleanup is skipped in town and while battle idle already plays;
						// stopDash, set by a dash attack, keeps its combo state.
						if (!ani.IsPlaying(idle_btl))
						{
							if (moveDash.Once)
							{
								if (!stopDash)
								{
									comboAnimation.StopCoroutine("FinishCheck");

									if ((fd == null) || NonCreateSingleton<MultiDungeonManager>.Instance.IsJoystickMultiPlayer(transform))
									{
										comboAnimation.ResetCombo(true);
									}

									comboAnimation.combo = false;
									comboAnimation.IsMoveAble = true;
									comboAnimation.IsAttack = false;
								}

								moveDash.Once = false;
							}
						}
					}

					DashCheck = false;
				}
			}
		}

        // Example: the knockdown push MoveForward(0, 0.2, -forward × 5) moves 0.1 units per
        // 0.02-second step, about one unit backward in total.
        if (move.IsPlay && move.MoveForwardState)
        {
            move.DeltaTime += Time.fixedDeltaTime;

            // The elapsed check comes before the move, so the step that reaches MoveDuration moves
            // nothing and returns early.
            if (move.DeltaTime >= move.MoveDuration)
            {
                move.IsPlay = false;
                return;
            }

            move.Movement = move.DirectionSpeed;
            move.Movement *= Time.fixedDeltaTime;

            if (controller.enabled)
            {
                controller.Move(move.Movement);
            }
        }
	}
	
	/// <summary>
	/// Falls back to the object tagged MainCamera when Camera.main is null. The y component is
	/// zeroed and the vector renormalized so that input maps onto the ground plane.
	/// </summary>
	public void SetMoveDir()
	{
		if (Camera.main != null)
		{
			cameraTransform = Camera.main.transform;
		}
		else
		{
			GameObject go = GameObject.FindWithTag("MainCamera");
			cameraTransform = go.transform;
		}
		
		forward = cameraTransform.TransformDirection(Vector3.forward);
		forward.y = 0;
		forward = forward.normalized;
		
		right = cameraTransform.TransformDirection(Vector3.right);
		right.y = 0;
		right = right.normalized;
	}

	/// <summary>
	/// Layers place idle and run at -3, damage at -2, knockdown, break-fall and dash at -1, and die
	/// and resurrection at 0, so higher layers override lower ones. ClampForever holds the last
	/// frame, and the helpers skip clips the Animation lacks. runCheck is stopped before it starts
	/// so repeated Init never runs two copies.
	/// </summary>
	public void Init(Animation anim, FriendData fd = null)
	{
		Constants.Log("PlayerAnimation Init");

		this.fd = fd;
		isAI = ((fd != null) && (tag != "MultiPlayer"));

		ani = anim;

		if (ani != null)
		{
			ani.cullingType = AnimationCullingType.AlwaysAnimate;
			ani.wrapMode = WrapMode.PingPong;

			setAnimationLayer(idle_Weapon, -3);
			setAnimationLayer(idle_btl, -3);
			setAnimationLayer(run, -3);
			setAnimationLayer(dmg, -2);
			setAnimationLayer(knockDownDmg, -2);
			setAnimationLayer(knockDown, -1);
			setAnimationLayer(knockDownUp, -1);
			setAnimationLayer(breakFall + "F", -1);
			setAnimationLayer(breakFall + "B", -1);
			setAnimationLayer(breakFall + "L", -1);
			setAnimationLayer(breakFall + "R", -1);
			setAnimationLayer(dash, -1);
			setAnimationLayer(dashAttack, -1);
			setAnimationLayer(die, 0);
			setAnimationLayer("DieHold", 0);
			setAnimationLayer(resurrection, 0);

			setAnimationWarpMode(knockDown, WrapMode.ClampForever);
			setAnimationWarpMode(knockDownUp, WrapMode.ClampForever);
			setAnimationWarpMode(dmg, WrapMode.ClampForever);
			setAnimationWarpMode(knockDownDmg, WrapMode.ClampForever);
			setAnimationWarpMode(dashAttack, WrapMode.ClampForever);
			setAnimationWarpMode(dash, WrapMode.ClampForever);
			setAnimationWarpMode(die, WrapMode.ClampForever);
			setAnimationWarpMode(resurrection, WrapMode.Once);

			setAnimationNomallizedSpeed(run, walkSpeedScale);

			StopCoroutine("runCheck");
			StartCoroutine("runCheck");
		}
		else
		{
			Constants.LogError("애니메이션 가져오기 에러");
		}

		Init();
	}

	/// <summary>
	/// Reading Renderer.material gives each renderer its own material instance, so tinting one
	/// character leaves others untouched. The list is rebuilt on every call and reset to black
	/// before the combo and skill components get ani and fd.
	/// </summary>
	public void Init()
	{
		matList.Clear();
		Renderer[] renderers = GetComponentsInChildren<Renderer>();
		foreach (Renderer r in renderers)
		{
			matList.Add(r.material);
		}

		foreach (Material mat in matList)
		{
			mat.SetColor("_Color" , Color.black);
		}

		if (ani != null)
		{
			if (comboAnimation)
			{
				comboAnimation.Init(ani, fd);
			}
			
			if (skillAnimation)
			{
				skillAnimation.Init(ani, fd);
			}
			
			ani.Stop();
			ani.Play(idle_Weapon);
		}
	}
	
	/// <summary>
	/// Stop followed by CrossFade restarts the hit clip from its beginning even if it was already
	/// playing; the knockdown variant is used while down.
	/// </summary>
	public void Dmg(Constants.ChainComboEnum.E_Class e_class)
	{
		if (IsKnockDown)
		{
			ani.Stop(knockDownDmg);
			ani.CrossFade(knockDownDmg);
		}
		else
		{
			ani.Stop(dmg);
			ani.CrossFade(dmg);
		}

		playerEffect.DamageEffect(e_class);

		// Each case maps one random value to one of three damage sounds.
		int rand = NGUITools.RandomRange(1, 3);
		switch (rand)
		{
		case 1:
			SoundManager.Instance.PlayManagedEffect(myGameObject, "Effect/Character/Common/Com_dmg_01");
			break;
		case 2:
			SoundManager.Instance.PlayManagedEffect(myGameObject, "Effect/Character/Common/Com_dmg_02");
			break;
		case 3:
			SoundManager.Instance.PlayManagedEffect(myGameObject, "Effect/Character/Common/Com_dmg_03");
			break;
		}

		if (fd != null)
		{
			fd.CharacterJob.PlayDmgVoice(myGameObject);
		}
		else
		{
			CharacterManager.Instance.CharacterJob.PlayDmgVoice(myGameObject);
		}

		// Restarting the blink lets every hit start a fresh flash rather than overlapping two.
		StopCoroutine("DmgBlink");
		StartCoroutine("DmgBlink");
	}

	/// <summary>
	/// Leaves the clip alone during a dash or knockdown and never restarts one that is already
	/// playing.
	/// </summary>
	public void Run()
	{
		if (ani == null) return;
		if(!ani.IsPlaying(run) && !DashCheck && !IsKnockDown)
		{
			ani.Play(run);
		}
	}

	public void Idle_Weapon()
	{
		if (ani == null) return;
		if(!ani.IsPlaying(idle_Weapon) && !DashCheck && !IsKnockDown)
		{
			ani.Play(idle_Weapon);
		}
	}

	public void Idle_btl()
	{
		if (ani == null) return;
		// Also refuses to cut into a dash attack.
		if(!ani.IsPlaying(idle_btl) && !DashCheck && !ani.IsPlaying(dashAttack) && !IsKnockDown)
		{
			ani.Play(idle_btl);
		}
	}

    /// <summary>
    /// Non-AI characters also need playerMovement.isControllable. Slow divides the speed by 5, so 9
    /// becomes 1.8. The values travel as a list because StartCoroutine by name takes a single
    /// argument. Returns true only when the dash was started; travel begins later, in FixedUpdate,
    /// after the optional delay.
    /// </summary>
    public bool Dash(float dashDuration = 0.4f, float dashSpeed = 9f, float delay = 0, int skillNum = 0)
	{
		if (!ani.IsPlaying(dash) && !dashCoolDownCheck && !IsKnockDown && !IsStun && !IsFrozen && ((isAI) || playerMovement.isControllable) && !IsCantMoveStatus)
		{
			if ((fd == null) && (skillNum == 0) && NonCreateSingleton<MultiTownManager>.Instance.IsPlayerBeTown)
			{
				playerInput.SetDashState();
			}

			ani.Stop(idle_btl);
			ani.Stop(idle_Weapon);
			ani.Stop(run);
			
			StopAnimation(true);
			
			ani.Play(dash);
			
			comboAnimation.StopCoroutine("FinishCheck");
			if ((fd == null) || NonCreateSingleton<MultiDungeonManager>.Instance.IsJoystickMultiPlayer(transform))
			{
				comboAnimation.ResetCombo(true);
			}
			comboAnimation.combo = false;

			List<float> timeList = new List<float>();
			timeList.Add(dashDuration);
			timeList.Add(IsSlow ? dashSpeed / 5.0f : dashSpeed);
            timeList.Add(delay);
			
			StartCoroutine("MoveDash", timeList);

			return true;
		}

		return false;
	}

	/// <summary>
	/// Plays die and then queues DieHold. The world boss fails when both sides are down: an AI
	/// checks the CharacterManager player's health, and anyone else checks the companion's, with no
	/// companion counting as failed. DieCheck takes over once the clip ends.
	/// </summary>
	public void Die()
	{
		if(!ani.IsPlaying(die))
		{
			StopAnimation(true);
			ani.Play(die);
			ani.PlayQueued("DieHold");
			
			if ((fd == null) && (!LoadingManager.loadedLevelName.Contains("LeagueStage")))
			{
				SoundManager.Instance.PlayEffect("Effect/UI/work_fail");
			}

			GameObject deathEffect = CharacterManager.Instance.GetEffects("EF_Death");
			if (deathEffect != null)
			{
				Instantiate(deathEffect, myTransform.position, Quaternion.identity);
			}

			if (NonCreateSingleton<WorldBossManager>.Instance)
			{
				bool bossFailed = false;
				if (isAI)
				{
					bossFailed = CharacterManager.Instance.m_PlayerHealth.IsDie;
				}
				else
				{
					if (UIManagerBase<BattleUIManager>.Instance.m_BattleAccompanyWindow.mPlayerAI == null)
					{
						bossFailed = true;
					}
					else
					{
						bossFailed = UIManagerBase<BattleUIManager>.Instance.m_BattleAccompanyWindow.mPlayerAI.mPlayerHealth.IsDie;
					}
				}

				if (bossFailed)
				{
					NonCreateSingleton<WorldBossManager>.Instance.EndWorldBoss();
				}
			}
			
			StartCoroutine("DieCheck");
	
			if (tag != "MultiPlayer")
			{
				if (fd != null)
				{
					UIManagerBase<BattleUIManager>.Instance.m_BattleAccompanyWindow.PlayAIEmoticon(AIActionData.SectorBase.E_SectorChar23.Angel);  // 고마움
				}
				else
				{
					UIManagerBase<BattleUIManager>.Instance.m_BattleAccompanyWindow.PlayAIEmoticon(AIActionData.SectorBase.E_SectorChar23.Sad);			// 슬픔
				}
			}
		}
	}
	
	/// <summary>
	/// Polls by starting a fresh copy of itself each frame until the die clip stops. Then an AI
	/// hides its HP and armor children and HUD. In a stage or multi-event dungeon it resurrects
	/// CharacterManager's PlayerAnimation until the SecondTown tutorial save exists, after which it
	/// shows the result window. In the infinity tower it calls MissionClear(true).
	/// </summary>
	IEnumerator DieCheck()
	{
		if(!ani.IsPlaying(die))
		{
			if (isAI)
			{
				foreach (Transform item in myTransform)
				{
					if ((item.name == ("AI Hp")) || (item.name == "armor"))
					{
						item.gameObject.SetActive(false);
					}
				}

				fd.DisplayHUD(false);
			}
			else if ((StageManager.Instance != null) || LoadingManager.IsMultiEventDungeon)
			{
				if (!SaveDataManager.Instance.IsTutorialSave(Constants.TutorialEnum.SecondTown))
				{
					CharacterManager.Instance.m_PlayerAnimation.Resurrection();
				}
				else if ((tag != "MultiPlayer") && (UIManagerBase<ResultUIManager>.Instance != null))
				{
					UIManagerBase<ResultUIManager>.Instance.ShowWindow();
				}
			}
			else if (InfinityTowerManager.Instance != null)
			{
				InfinityTowerManager.Instance.MissionClear(true);
			}
		}
		else
		{
			yield return null;
			StartCoroutine("DieCheck");
		}
    }

	/// <summary>
	/// Besides replaying the clip, it resets quests and skill cooldowns. ResurrectionCheck clears
	/// IsDie on CharacterManager's player health once the clip finishes.
	/// </summary>
	public void Resurrection()
	{
		if(!ani.IsPlaying(resurrection))
		{
			StopAnimation();
			ani.Play(resurrection);
			
			GameObject deathEffect = CharacterManager.Instance.GetEffects("EF_Revival");
			if (deathEffect != null)
			{
				Instantiate(deathEffect, myTransform.position, Quaternion.identity);
			}

			QuestManager.Instance.Reset(true);
			SkillManager.Instance.ResetCooltime();
			StartCoroutine("ResurrectionCheck");

			UIManagerBase<BattleUIManager>.Instance.m_BattleAccompanyWindow.PlayAIEmoticon(AIActionData.SectorBase.E_SectorChar23.Thankyou);	// 고마움

			if (OnRevive != null)
			{
				OnRevive();
			}
		}
	}

	/// <summary>
	/// Re-enables the HP and armor children and the HUD even when the resurrection clip is already
	/// playing; clearing IsDie waits for AIResurrectionCheck.
	/// </summary>
	public void AIResurrection()
	{
		foreach (Transform item in myTransform)
		{
			if ((item.name == ("AI Hp")) || (item.name == "armor"))
			{
				item.gameObject.SetActive(true);
			}
		}

		fd.DisplayHUD(true);

		if(!ani.IsPlaying(resurrection))
		{
			StopAnimation();
			ani.Play(resurrection);
			
			GameObject deathEffect = CharacterManager.Instance.GetEffects("EF_Revival");
			if (deathEffect != null)
			{
				Instantiate(deathEffect, myTransform.position, Quaternion.identity);
			}

			StartCoroutine("AIResurrectionCheck");

			UIManagerBase<BattleUIManager>.Instance.m_BattleAccompanyWindow.PlayAIEmoticon(AIActionData.SectorBase.E_SectorChar23.Thankyou);			// 감사함
		}
	}

	/// <summary>
	/// Waits for the clip to end, then clears this character's death flag and re-inits its
	/// PlayerAI.
	/// </summary>
	IEnumerator AIResurrectionCheck()
	{
		while (ani.IsPlaying(resurrection))
		{
			yield return null;
		}

		if (mPlayerHealth != null)
		{
			mPlayerHealth.IsDie = false;
		}
            
		if (mPlayerAI != null)
		{
			mPlayerAI.Init(false);
		}
	}

	/// <summary>
	/// Uses the same self-restarting per-frame polling as DieCheck.
	/// </summary>
	IEnumerator ResurrectionCheck()
	{
		if (!ani.IsPlaying(resurrection))
		{
            CharacterManager.Instance.m_PlayerHealth.IsDie = false;
		}
		else
		{
		    yield return null;
		    StartCoroutine("ResurrectionCheck");
		}
	}

	void KnockDown()
	{
		if(!ani.IsPlaying(knockDown))
		{
			// Stopping every clip first lets knockdown show alone, whatever layers were active.
			ani.Stop();
			ani.Play(knockDown);
			SoundManager.Instance.PlayManagedEffect(myGameObject, "Effect/Character/Common/Com_dmg_knockdown_01");
		}
	}

	void KnockDownUp()
	{
		if(!ani.IsPlaying(knockDownUp))
		{
			ani.Stop();
			ani.Play(knockDownUp);
			// Grants 2.5 seconds of invincibility while the character gets up.
			SetInvincible(2.5f);
		}
	}

	/// <summary>
	/// The four break-fall helpers move relative to the character's own facing: Front along
	/// +forward, Back along -forward, Left along -right, Right along +right, for time seconds.
	/// </summary>
	void BreakFall_Front(float time, float speed)
	{
		if(!ani.IsPlaying(breakFall + "F"))
		{
			ani.Play(breakFall + "F");
			StartCoroutine(MoveForward(0.0f, time, myTransform.forward * speed));
		}
	}
	
	void BreakFall_Back(float time, float speed)
	{
		if(!ani.IsPlaying(breakFall + "B"))
		{
			ani.Play(breakFall + "B");
			StartCoroutine(MoveForward(0.0f, time, myTransform.forward * -speed));
		}
	}
	
	void BreakFall_Left(float time, float speed)
	{
		if(!ani.IsPlaying(breakFall + "L"))
		{
			ani.Play(breakFall + "L");
			StartCoroutine(MoveForward(0.0f, time, myTransform.right * -speed));
		}
	}
	
	void BreakFall_Right(float time, float speed)
	{
		if(!ani.IsPlaying(breakFall + "R"))
		{
			ani.Play(breakFall + "R");
			StartCoroutine(MoveForward(0.0f, time, myTransform.right * speed));
		}
	}

	/// <summary>
	/// False while the dash clip plays, during the dash cooldown, or when knocked down.
	/// </summary>
	public bool IsDashAble()
	{
		if (IsDash() || IsKnockDown)
			return false;
		else
			return true;
	}

	public bool IsDash()
	{
		if(ani.IsPlaying(dash) || dashCoolDownCheck)
			return true;

		return false;
	}

	/// <summary>
	/// Freezes any remaining dash travel and lunges forward at 5 units per second for 0.2 seconds,
	/// about one unit.
	/// </summary>
	public void DashAttack()
	{
		if(!ani.IsPlaying(dashAttack))
		{
			stopDash = true;
			StartCoroutine(MoveForward(0.2f));
			ani.Play(dashAttack);
		}
	}

	/// <summary>
	/// Reads time[0] as duration, time[1] as speed and time[2] as delay. The flags are set before
	/// the delay so further Dash calls fail during it. An AI gets a zero direction and so dashes
	/// along its facing. In world-coordinate mode, input x maps to -X and y to -Z; for example
	/// input (1, 0) gives (-1, 0, 0). Otherwise input follows the camera axes. The character turns
	/// to face the dash.
	/// </summary>
	IEnumerator MoveDash(List<float> time)
	{
		dashCoolDownCheck = true;
		DashCheck = true;

		if (time[2] != 0)
		{
			yield return new WaitForSeconds(time[2]);
		}

		SoundManager.Instance.PlayManagedEffect(myGameObject, "Effect/Character/Common/Com_dash_01");

		moveDash.Init(time[0], time[1]);

		if ((playerInput == null) || playerInput.IsWorldCoordMove)
		{
			moveDash.TargetDirection = isAI ? Vector3.zero : (playerInput.Position.x * Vector3.left) + (playerInput.Position.y * Vector3.back);
		}
		else
		{
			moveDash.TargetDirection = isAI ? Vector3.zero : (playerInput.Position.x * right) + (playerInput.Position.y * forward);
		}
		moveDash.TargetDirection.Normalize();

		if (moveDash.TargetDirection == Vector3.zero)
		{
			moveDash.TargetDirection = myTransform.forward;
		}

		if (moveDash.TargetDirection != Vector3.zero)
		{
			myTransform.rotation = Quaternion.LookRotation(moveDash.TargetDirection);
		}
	}

	/// <summary>
	/// False until both the Animation and the combo component exist.
	/// </summary>
	public bool AttackCheckMovement()
	{
		if ((ani == null) || (comboAnimation == null))
		{
			return false;
		}

		return (ani.IsPlaying(dashAttack) || comboAnimation.AttackCheckMovement());
	}


	public bool AttackCheck()
	{
		return comboAnimation.AttackCheck();
	}

	/// <summary>
	/// When the x component, truncated to int, equals one of the EActionType move values, the
	/// vector is read as an action code with z as speed and rebuilt from the current facing;
	/// otherwise it is used as the velocity itself. The flag is raised before the delay so StopMove
	/// can cancel the pending start. A new call overwrites any move in progress.
	/// </summary>
	public IEnumerator MoveForward(float delay, float duration, Vector3 directionSpeed)
	{
        move.MoveForwardState = true;

        switch ((int)directionSpeed.x)
        {
            case (int)RpcParameterManager.EActionType.MoveFoward:
                {
                    directionSpeed = myTransform.forward * directionSpeed.z;
                }
                break;
            case (int)RpcParameterManager.EActionType.MoveBack:
                {
                    directionSpeed = -myTransform.forward * directionSpeed.z;
                }
                break;
            case (int)RpcParameterManager.EActionType.MoveLeft:
                {
                    directionSpeed = -myTransform.right * directionSpeed.z;
                }
                break;
            case (int)RpcParameterManager.EActionType.MoveRight:
                {
                    directionSpeed = myTransform.right * directionSpeed.z;
                }
                break;
        }

		yield return new WaitForSeconds(delay);

        if (move.MoveForwardState)  // StopCoroutine 이 처리가 잘 안되서 강제로...
        {
            move.Init(duration, directionSpeed);
        }
	}

	/// <summary>
	/// Both overloads use 5 units per second along the facing at the moment of the call.
	/// </summary>
	public IEnumerator MoveForward(float delay, float duration)
	{
		yield return StartCoroutine(MoveForward(delay, duration, myTransform.forward * 5f));
	}

	public IEnumerator MoveForward(float duration)
	{
		yield return StartCoroutine(MoveForward(0.0f, duration, myTransform.forward * 5f));
	}

	/// <summary>
	/// Brightness rises at 15 per second past 1, then falls below 0, about 0.07 seconds each way,
	/// and rests at black.
	/// </summary>
	IEnumerator DmgBlink()
	{
		foreach (Material mat in matList)
		{
			mat.SetColor("_Color" , Color.black);
		}
		
		float color = 0.0f;
		int phase = 0;
		
		while(true)
		{
			switch(phase)
			{
			case 0:
				color += 15 * Time.deltaTime;
				if(color > 1.0f)
				{
					phase = 1;
				}
				break;
			case 1:
				color -= 15 * Time.deltaTime;
				if(color < 0.0f)
				{
					foreach (Material mat in matList)
					{
						mat.SetColor("_Color" , Color.black);
					}
					yield break;
				}
				break;
			}
			
			foreach (Material mat in matList)
			{
				mat.SetColor("_Color" , new Color(color, color, color));
			}
			
			yield return null;
		}
	}

	/// <summary>
	/// Cancels when forced, or when a combo, finish or attack is active, unless the combo sits at
	/// ST_Combo01_A. Cancelling resets the combo and skill, camera effects for fd null, pending
	/// moves, and AI attacks for the AIPlayer tag. All clips stop if a chain-combo clip is playing.
	/// </summary>
	public void StopAnimation(bool isStop = false)
	{
		if (!comboAnimation)
		{
			return;
		}

		bool stop = isStop || comboAnimation.combo || comboAnimation.IsFinish || comboAnimation.IsAttack;
		if (stop)
		{
			if (isStop || (comboAnimation.GetCombo != Constants.ChainComboEnum.E_COMBO.ST_Combo01_A))
			{
				if ((fd == null) || NonCreateSingleton<MultiDungeonManager>.Instance.IsJoystickMultiPlayer(transform))
				{
					comboAnimation.ResetCombo(true);
				}

				comboAnimation.StopCombo();

				if (skillAnimation != null)
				{
					skillAnimation.SkillCancel();
				}

				if (fd == null)
				{
					CameraEffect.StopCameraEffect(false);
				}

				StopMove();

				if (tag == "AIPlayer")
				{
					comboAnimation.StopAIAttack();
				}
			}
		}

		if(comboAnimation.IsPlayChainComboAnimation())
		{
			ani.Stop();
		}
	}

    /// <summary>
    /// Clearing MoveForwardState also stops a MoveForward still in its delay from starting.
    /// </summary>
    public void StopMove()
    {
        move.IsPlay = false;
        move.MoveForwardState = false;
    }

	/// <summary>
	/// Stopping MoveDash during its delay prevents the dash from starting; dashCoolDownCheck and
	/// DashCheck are left set, and StartKnockDown clears them itself.
	/// </summary>
	public void StopDash()
	{
		StopCoroutine("MoveDash");
		moveDash.IsPlay = false;
	}

	/// <summary>
	/// Starts the countdown when idle, otherwise extends it to the larger value. Example: with 1.0
	/// seconds left, a call with 2.5 sets 2.5, while a call with 0.5 leaves 1.0.
	/// </summary>
	public void SetInvincible(float invincibleTime)
	{
		if(this.invincibleTime == 0)
		{
			this.invincibleTime = invincibleTime;
			StartCoroutine("invincible");
		}
		else
		{
			if(this.invincibleTime < invincibleTime)
			{
				this.invincibleTime = invincibleTime;
			}
		}
	}

	/// <summary>
	/// Same start-or-extend rule as SetInvincible, applied to the super-armor countdown.
	/// </summary>
	public void SetSuperArmor(float superArmorTime)
	{
		if(this.superArmorTime == 0)
		{
			this.superArmorTime = superArmorTime;
			StartCoroutine("superArmor");
		}
		else
		{
			if(this.superArmorTime < superArmorTime)
			{
				this.superArmorTime = superArmorTime;
			}
		}
	}

	/// <summary>
	/// Cancels casting and skills, locks movement, cancels the dash and plays knockdown with about
	/// one unit of backward push. The break-fall window opens at downTime / 2, which is 1 second
	/// for the default 2. After downTime it plays the get-up with invincibility and waits for that
	/// clip before restoring state. BreakFall stops this coroutine by name to skip the get-up.
	/// </summary>
	IEnumerator StartKnockDown(float downTime)
	{
		if (skillAnimation.IsCasting)
		{
			skillAnimation.ResetCasting();
		}

        if (skillAnimation.IsSkillActive)
        {
            skillAnimation.SkillCancel();
        }


		IsCantMoveStatus = true;
		dashCoolDownCheck = false;
		DashCheck = false;
		
		StopDash();
		
		KnockDown();

		StartCoroutine(MoveForward(0 , 0.2f , myTransform.forward * -5.0f));
		StartCoroutine(BreakFallCoolDown(downTime / 2));

		yield return new WaitForSeconds(downTime);
		
		KnockDownUp();

		while(true)
		{
			if(!ani.IsPlaying(knockDownUp))
			{
				break;
			}
			yield return null;
		}

		if((fd == null) || NonCreateSingleton<MultiDungeonManager>.Instance.IsJoystickMultiPlayer(transform))
		{
			comboAnimation.ResetCombo(true);
		}

		comboAnimation.combo = false;
		IsCantMoveStatus = false;
		IsBreakFallAble = false;

		IsKnockDown = false;
	}

	/// <summary>
	/// Registers the debuff with BuffManager and polls each frame. At expiry it ends itself through
	/// IsStun = false; if the flag is cleared elsewhere, the loop exits and the setter has already
	/// cleaned up.
	/// </summary>
	IEnumerator Stun(float time)
	{
		if (skillAnimation.IsCasting)
		{
			skillAnimation.ResetCasting();
		}

		float elapsedTime = 0f;
		
		IsCantMoveStatus = true;

		playerEffect.StunEffect(true);

		Constants.Log("기절 걸림");
		
		BuffManager.Instance.SetDebuff(ObstacleData.E_State.Stun, time, (fd == null));
		
		while (IsStun)
		{
			elapsedTime += Time.deltaTime;
			if (time <= elapsedTime)
			{
				IsCantMoveStatus = false;
				playerEffect.StunEffect(false);

				IsStun = false;

				Constants.Log("기절 풀림");
				
				break;
			}
			
			yield return null;
		}
	}


	/// <summary>
	/// Same lifecycle as Stun, with the ice effect and the Frozen debuff.
	/// </summary>
	IEnumerator Frozen(float time)
	{
		if (skillAnimation.IsCasting)
		{
			skillAnimation.ResetCasting();
		}
		
		float elapsedTime = 0f;
		
		IsCantMoveStatus = true;

		playerEffect.IcedEffect(true);

		Constants.Log("빙결 걸림");
		
		BuffManager.Instance.SetDebuff(ObstacleData.E_State.Frozen, time, (fd == null));
		
		while (IsFrozen)
		{
			elapsedTime += Time.deltaTime;
			if (time <= elapsedTime)
			{
				IsCantMoveStatus = false;
				playerEffect.IcedEffect(false);

				IsFrozen = false;

				Constants.Log("빙결 풀림");
				
				break;
			}
			
			yield return null;
		}
	}

	/// <summary>
	/// Each tick calls Damage attributed to the last attacker, and ticks are skipped while the
	/// multi-dungeon manager reports play.
	/// </summary>
	IEnumerator Burn(float time)
	{
		float elapsedTime = 0f;
		float elapsedDamageTime = 0f;

		Constants.Log("화상 걸림");
		
		playerEffect.BurnEffect(true);

		BuffManager.Instance.SetDebuff(ObstacleData.E_State.Burn, time, fd == null);

		while (IsBurn)
		{
			elapsedTime += Time.deltaTime;

			elapsedDamageTime += Time.deltaTime;
			if (elapsedDamageTime >= 0.5f)
			{
				elapsedDamageTime -= 0.5f;

				if (!NonCreateSingleton<MultiDungeonManager>.Instance.IsDungeonPlaying)
				{
					playerAttack.Damage(playerAttack.AttackerTF, 1f, 0, Mathf.RoundToInt(BurnDamage * 0.2f), Mathf.RoundToInt(BurnDamage * 0.2f), true, false, false, false, false, false, 0f, 0.2f, false, true);
				}
			}

			if (time <= elapsedTime)
			{
				IsBurn = false;
				playerEffect.BurnEffect(false);

				Constants.Log("화상 풀림");
				
				break;
			}
			
			yield return null;
		}
	}
	
	/// <summary>
	/// Divides walkSpeed by 5 on PlayerMovement, falling back to AdvancedMovement, and restores it
	/// with SetMoveSpeed at expiry. Dash speed is divided the same way in Dash.
	/// </summary>
	IEnumerator Slow(float time)
	{
		float elapsedTime = 0f;

		if (playerMovement)
		{
			playerMovement.walkSpeed = playerMovement.walkSpeed / 5.0f;
		}
		else if (advancedMovement)
		{
			advancedMovement.walkSpeed = advancedMovement.walkSpeed / 5.0f;
		}

		Constants.Log("느려짐 걸림");

        playerEffect.SlowEffect(true);

		BuffManager.Instance.SetDebuff(ObstacleData.E_State.Slow, time, fd == null);
		
		while (IsSlow)
		{
			elapsedTime += Time.deltaTime;
			if (time <= elapsedTime)
			{
				if (playerMovement)
				{
					playerMovement.SetMoveSpeed();
				}
				else if (advancedMovement)
				{
					advancedMovement.SetMoveSpeed();
				}
				IsSlow = false;

				Constants.Log("느려짐 풀림");
				
				playerEffect.SlowEffect(false);

				break;
			}
			
			yield return null;
		}
	}
	
	/// <summary>
	/// Reads invincibleTime every frame, so SetInvincible can lengthen the run while it counts
	/// down. At the end it stops the pulse and returns the materials to black.
	/// </summary>
	IEnumerator invincible()
	{
		isInvincible = true;

		StopCoroutine("invincibleEffect");
		StartCoroutine("invincibleEffect");

		while(invincibleTime >= 0)
		{
			invincibleTime -= Time.deltaTime;
			yield return null;
		}

		invincibleTime = 0;
		
		StopCoroutine("invincibleEffect");
		foreach (Material mat in matList)
		{
			mat.SetColor("_Color" , Color.black);
		}

		isInvincible = false;
	}

	/// <summary>
	/// Triangle pulse at 3 per second, about 0.33 seconds up and 0.33 seconds down, repeating until
	/// invincible stops it.
	/// </summary>
	IEnumerator invincibleEffect()
	{
		foreach (Material mat in matList)
		{
			mat.SetColor("_Color" , Color.black);
		}
		
		float color = 0.0f;
		int phase = 0;
		
		while(true)
		{
			switch(phase)
			{
			case 0:
				color += 3 * Time.deltaTime;
				if(color > 1.0f)
				{
					phase = 1;
				}
				break;
			case 1:
				color -= 3 * Time.deltaTime;
				if(color < 0.0f)
				{
					phase = 0;
				}
				break;
			}
			foreach (Material mat in matList)
			{
				mat.SetColor("_Color" , new Color(color, color, color));
			}
			
			yield return null;
		}
	}

	/// <summary>
	/// Same extendable countdown as invincible, with no visual.
	/// </summary>
	IEnumerator superArmor()
	{
		isSuperArmor = true;
		Constants.LogWarning("Start SuperArmor");

		while(superArmorTime >= 0)
		{
			superArmorTime -= Time.deltaTime;
			yield return null;
		}
		
		superArmorTime = 0;
		Constants.LogWarning("End SuperArmor");
		isSuperArmor = false;
	}

	/// <summary>
	/// Opens the window only if the character is still down; for fd null it also enables combo
	/// command 5 in the battle UI.
	/// </summary>
	IEnumerator BreakFallCoolDown(float time)
	{
		yield return new WaitForSeconds(time);
		if(IsKnockDown)
		{
			IsBreakFallAble = true;

			if (fd == null)
			{
				UIManagerBase<BattleUIManager>.Instance.m_BattleComboWindow.ComboCommand5Active = true;
			}
		}
	}

	/// <summary>
	/// Grants 2.5 seconds of invincibility and stops StartKnockDown so no get-up plays. With no
	/// input it rolls forward. Otherwise the swipe direction and whether facing lies within about
	/// 37 degrees of camera right (dot ≥ 0.8) choose the roll. After time seconds it frees
	/// movement, shows battle idle and clears the knockdown through its setter.
	/// </summary>
	IEnumerator BreakFall(float time)
	{
		SetInvincible(2.5f);
		IsBreakFallAble = false;

		if((fd == null) || NonCreateSingleton<MultiDungeonManager>.Instance.IsJoystickMultiPlayer(transform))
		{
			comboAnimation.ResetCombo(true);
		}

		comboAnimation.combo = false;
		StopCoroutine("StartKnockDown");

		if(playerInput == null)
		{
			BreakFall_Front(time, 5.0f);
		}
		else
		{
			if (NonCreateSingleton<MultiDungeonManager>.Instance.IsDungeonPlaying && (fd == null))
			{
				playerInput.SetBreaFallState(time);
			}

			if (playerInput.Position == Vector2.zero)
			{
				BreakFall_Front(time, 5.0f);
			}
			else
			{
				FingerGestures.SwipeDirection direction;
				direction = FingerGestures.GetSwipeDirection(playerInput.Position.normalized);
				switch (direction)
				{
				case FingerGestures.SwipeDirection.Left:
					// For example, facing camera right and swiping Left rolls Front; any other
					// facing rolls Back.
					if (Vector3.Dot(myTransform.forward, right) >= 0.8f)
					{
						BreakFall_Front(time, 5.0f);
					}
					else
					{
						BreakFall_Back(time, 5.0f);
					}
                    break;

				case FingerGestures.SwipeDirection.Right:
					if (Vector3.Dot(myTransform.forward, right) >= 0.8f)
					{
						BreakFall_Back(time, 5.0f);
					}
					else
					{
						BreakFall_Front(time, 5.0f);
					}
                    break;

				case FingerGestures.SwipeDirection.Up:
					if (Vector3.Dot(myTransform.forward, right) >= 0.8f)
					{
						BreakFall_Right(time, 5.0f);
					}
					else
					{
						BreakFall_Left(time, 5.0f);
					}
                    break;

				case FingerGestures.SwipeDirection.Down:
					if (Vector3.Dot(myTransform.forward, right) >= 0.8f)
					{
						BreakFall_Left(time, 5.0f);
					}
					else
					{
						BreakFall_Right(time, 5.0f);
					}
                    break;
				}
			}
		}

		yield return new WaitForSeconds(time);
		IsCantMoveStatus = false;
		ani.Stop(); 
		Idle_btl();
		IsKnockDown = false;
	}

	/// <summary>
	/// These three helpers skip clips the Animation does not contain.
	/// </summary>
	void setAnimationLayer(string strAni, int layer)
	{
		if (ani[strAni] != null)
		{
			ani[strAni].layer = layer;
		}
	}
	
	void setAnimationWarpMode(string strAni, WrapMode wrapMode)
	{
		if (ani[strAni] != null)
		{
			ani[strAni].wrapMode = wrapMode;
		}
	}

	void setAnimationNomallizedSpeed(string strAni, float speed)
	{
		if (ani[strAni] != null)
		{
			ani[strAni].normalizedSpeed = speed;
		}
	}

	/// <summary>
	/// Starts the looping run sound when the run clip begins and stops it when the clip ends; the
	/// start is skipped during a tutorial, but the stop is not. The job is captured once, so a
	/// later Init restarts this loop, and it ends when ani becomes null.
	/// </summary>
	IEnumerator runCheck()
	{
		JobSystem.BaseJob job = (fd == null) ? CharacterManager.Instance.CharacterJob : fd.CharacterJob;

		bool isRun = false;
		while (true)
		{
			if (ani == null)
			{
				yield break;
			}

			if (ani.IsPlaying(run))
			{
				if (!isRun)
				{
					if (!TutorialManager.Instance.IsTutorial)
					{
						SoundManager.Instance.PlayManagedEffect(myGameObject, job.GetClassRule(job.GetClassRule2("Effect/Character/", "/Etc/"), "_Run"), true);
					}

					isRun = true;
				}
			}
			else if (isRun)
			{
				SoundManager.Instance.StopManagedEffect(myGameObject, job.GetClassRule(job.GetClassRule2("Effect/Character/", "/Etc/"), "_Run"));
				isRun = false;
			}

			yield return null;
		}
	}
}
