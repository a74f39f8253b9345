using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A player body's chain combos, played from its class's combo list (ChainComboManager) as
/// ComboContent and ComboKey describe them. A combo is a row of key steps; the combos that the
/// body may use are those of its weapon type and of a level it has reached (the companion's fake
/// combos are left to the AI). A key press starts the first combo whose first key it is, or
/// carries on the combo of the keys pressed so far: each step plays its animation, puts out its
/// effect (PlayerEffect.PlayEffect, whose colliders deal the damage with the step's powers and
/// conditions; at once, or at the finish for an "Attack" combo), shakes the camera, pushes the
/// body forward and goes out to the dungeon. From finishStartTime the step waits finishDuration
/// for the next key; a key pressed earlier is kept for it. The next key carries the combo on (a
/// continuous combo repeats its last step); a key that no combo carries on starts a new one; no
/// key ends the combo. The body may walk from MoveableStartTime on. The dash key dashes, and a
/// key during the dash carries on a combo that begins with the dash key.
/// </summary>
public class ChainComboAnimation : MonoBehaviour
{
	/// <summary> The layer of the combo clips: above idle and run (-3) and the hit (-2). </summary>
	private const int COMBO_LAYER = -1;
	/// <summary> How long after a dash starts a key may still carry on a dash combo (PlayerAnimation's 0.4 + 0.2 s). </summary>
	private const float DASH_COMBO_TIME = 0.6f;

	/// <summary> A next key is waiting for the step's finish. </summary>
	[HideInInspector]
	public bool combo = false;

	private bool isAttack = false;
	/// <summary> A step is in its attack part (before its finish). </summary>
	public bool IsAttack
	{
		get { return isAttack; }
		set { isAttack = value; }
	}

	private bool isFinish = false;
	/// <summary> A step is in its finish, waiting for the next key. </summary>
	public bool IsFinish
	{
		get { return isFinish; }
	}

	private bool isMoveAble = true;
	public bool IsMoveAble
	{
		get { return isMoveAble; }
		set { isMoveAble = value; }
	}

	private ComboKey currentKey;
	public ComboKey CurrentKey
	{
		get { return currentKey; }
	}

	/// <summary> The attack bonus of the combo being played (0 outside a combo). </summary>
	public float CurrentIncAtkPer
	{
		get { return currentContent != null ? currentContent.AtkIncPer : 0f; }
	}

	public Constants.ChainComboEnum.E_COMBO GetCombo
	{
		get { return currentKey != null ? currentKey.startAni2 : Constants.ChainComboEnum.E_COMBO.DashAttack; }
	}

	public Constants.ChainComboEnum.E_Class e_Class
	{
		get
		{
			if (fd != null)
			{
				return fd.CharacterClass;
			}
			return ChainComboManager.Instance.e_Class;
		}
	}

	private bool isAIComboPlay = false;
	/// <summary> A combo picked by AIAttackRandomCombo is being played. </summary>
	public bool IsAIComboPlay
	{
		get { return isAIComboPlay; }
	}

	private Animation ani;
	private FriendData fd;
	private Transform myTransform;

	private PlayerAnimation playerAnimation;
	private PlayerEffect playerEffect;
	private PlayerHealth playerHealth;
	private PlayerInput playerInput;
	private PlayerMulti playerMulti;
	private SkillAnimation skillAnimation;

	private ComboContent currentContent;
	/// <summary> The combo's place in its class list, from 1. </summary>
	private int currentContentNumber = 0;
	/// <summary> The step's place in the combo, from 0. </summary>
	private int currentStep = -1;
	private List<Constants.ChainComboEnum.E_AttackKey> pressedKeys = new List<Constants.ChainComboEnum.E_AttackKey>();
	private Constants.ChainComboEnum.E_AttackKey reservedKey = Constants.ChainComboEnum.E_AttackKey.None;
	private float dashComboEndTime = 0f;
	private string playingClip;

	private ComboContent aiContent;
	private int aiStepCount = 0;

	private Vector3 forward = Vector3.forward;
	private Vector3 right = Vector3.right;

	/// <summary> Set by each pass of FinishCheck, cleared in LateUpdate. </summary>
	private bool stepTicked = false;

	void Awake()
	{
		myTransform = transform;
		playerAnimation = GetComponent<PlayerAnimation>();
		playerEffect = GetComponent<PlayerEffect>();
		playerHealth = GetComponent<PlayerHealth>();
		playerInput = GetComponent<PlayerInput>();
		playerMulti = GetComponent<PlayerMulti>();
		skillAnimation = GetComponent<SkillAnimation>();
	}

	public void Init(Animation anim, FriendData fd)
	{
		ani = anim;
		this.fd = fd;

		SetMoveDir();
		StopCombo();
		ResetCombo(true);
	}

	/// <summary> The camera's ground axes, that the stick turns a step by. </summary>
	public void SetMoveDir()
	{
		AutoTargeting.SetMoveDir(ref forward, ref right);
	}

	/// <summary>
	/// Others stop FinishCheck by name (a dash, a knock-down); a step whose routine no longer runs
	/// is over, so the body is free again.
	/// </summary>
	void LateUpdate()
	{
		if ((isAttack || isFinish) && !stepTicked)
		{
			isAttack = false;
			isFinish = false;
			isMoveAble = true;
			combo = false;
			reservedKey = Constants.ChainComboEnum.E_AttackKey.None;
			isAIComboPlay = false;
			aiContent = null;
			aiStepCount = 0;
		}
		stepTicked = false;
	}

	#region State asked by others
	public bool AttackCheck()
	{
		return isAttack || isFinish || combo || isAIComboPlay;
	}

	/// <summary> A step holds the body where it is. </summary>
	public bool AttackCheckMovement()
	{
		return (isAttack || isFinish) && !isMoveAble;
	}

	public bool IsPlayChainComboAnimation()
	{
		if (ani == null)
		{
			return false;
		}
		if (!string.IsNullOrEmpty(playingClip) && ani.IsPlaying(playingClip))
		{
			return true;
		}
		return false;
	}
	#endregion

	#region Input
	/// <summary>
	/// A key press; true when it dashed, started or carried on a step, or was kept for the next.
	/// </summary>
	public bool Attack(Constants.ChainComboEnum.E_AttackKey key)
	{
		if (ani == null || key == Constants.ChainComboEnum.E_AttackKey.None)
		{
			return false;
		}
		if (playerHealth != null && playerHealth.IsDie)
		{
			return false;
		}
		if (skillAnimation != null && (skillAnimation.IsSkillActive || skillAnimation.IsCasting))
		{
			return false;
		}

		if ((isAttack || isFinish) && key == Constants.ChainComboEnum.E_AttackKey.D_ash)
		{
			// A dash that no combo carries on to breaks the combo off.
			int dashNumber;
			if (findCombo(pressedKeys, key, out dashNumber) == null)
			{
				StopCombo();
				ResetCombo(true);
			}
		}

		if (isAttack || isFinish)
		{
			// Kept for the step's finish; only the first key counts.
			if (reservedKey == Constants.ChainComboEnum.E_AttackKey.None)
			{
				reservedKey = key;
				combo = true;
			}
			return true;
		}

		// A key just after a dash carries on a combo that begins with the dash key.
		bool dashing = playerAnimation != null && playerAnimation.IsDash();
		if (pressedKeys.Count == 1 && pressedKeys[0] == Constants.ChainComboEnum.E_AttackKey.D_ash && Time.time <= dashComboEndTime && key != Constants.ChainComboEnum.E_AttackKey.D_ash)
		{
			int number;
			ComboContent content = findCombo(pressedKeys, key, out number);
			if (content != null)
			{
				beginStep(content, number, 1);
				return true;
			}
		}

		if (key == Constants.ChainComboEnum.E_AttackKey.D_ash)
		{
			if (playerAnimation == null)
			{
				return false;
			}
			bool dashed = playerAnimation.Dash();
			if (dashed)
			{
				ResetCombo(false);
				pressedKeys.Add(Constants.ChainComboEnum.E_AttackKey.D_ash);
				dashComboEndTime = Time.time + DASH_COMBO_TIME;
			}
			return dashed;
		}

		if (dashing)
		{
			return false;
		}

		return startNew(key);
	}

	private bool startNew(Constants.ChainComboEnum.E_AttackKey key)
	{
		ResetCombo(false);
		int number;
		ComboContent content = findCombo(pressedKeys, key, out number);
		if (content == null)
		{
			return false;
		}
		beginStep(content, number, 0);
		return true;
	}

	/// <summary>
	/// Another player's step, by its combo number and step number (both from 1), as the dungeon
	/// sends them.
	/// </summary>
	public void PlayMultiCombo(Constants.ChainComboEnum.E_AttackKey key, int comboNumber, int comboIndex)
	{
		if (ani == null)
		{
			return;
		}
		List<ComboContent> list = ChainComboManager.Instance.GetComboList(e_Class);
		if (comboNumber < 1 || comboNumber > list.Count)
		{
			return;
		}
		ComboContent content = list[comboNumber - 1];
		if (content == null || content.keyList == null || comboIndex < 1 || comboIndex > content.keyList.Count)
		{
			return;
		}

		StopCombo();
		ResetCombo(false);
		beginStep(content, comboNumber, comboIndex - 1);
	}
	#endregion

	#region AI
	/// <summary>
	/// The companion plays one of its combos: comboCnt steps of it (its whole length when it has
	/// fewer), or a random number of steps when comboCnt is below 1.
	/// </summary>
	public void AIAttackRandomCombo(int comboCnt)
	{
		if (ani == null || isAIComboPlay || isAttack || isFinish)
		{
			return;
		}

		List<ComboContent> usable = new List<ComboContent>();
		List<int> numbers = new List<int>();
		List<ComboContent> list = ChainComboManager.Instance.GetComboList(e_Class);
		for (int i = 0; i < list.Count; i++)
		{
			if (isUsable(list[i], true))
			{
				usable.Add(list[i]);
				numbers.Add(i + 1);
			}
		}
		if (usable.Count == 0)
		{
			return;
		}

		int pick = Random.Range(0, usable.Count);
		aiContent = usable[pick];
		int length = aiContent.keyList.Count;
		aiStepCount = comboCnt < 1 ? Random.Range(1, length + 1) : Mathf.Min(comboCnt, length);

		isAIComboPlay = true;
		ResetCombo(false);
		beginStep(aiContent, numbers[pick], 0);
	}

	public void StopAIAttack()
	{
		bool wasAI = isAIComboPlay;
		isAIComboPlay = false;
		aiContent = null;
		aiStepCount = 0;
		if (wasAI)
		{
			StopCombo();
			ResetCombo(true);
		}
	}
	#endregion

	#region Reset
	/// <summary>
	/// Forgets the keys pressed so far, so the next key starts a new combo; with hideUI the
	/// combo keys shown on screen go too. A step already playing runs to its end.
	/// </summary>
	public void ResetCombo(bool hideUI)
	{
		pressedKeys.Clear();
		currentContent = null;
		currentContentNumber = 0;
		currentStep = -1;
		reservedKey = Constants.ChainComboEnum.E_AttackKey.None;
		dashComboEndTime = 0f;

		if (hideUI)
		{
			showKeys(0);
		}
	}

	/// <summary> Stops the step being played, its clip and its wait for the next key. </summary>
	public void StopCombo()
	{
		StopCoroutine("FinishCheck");
		if (ani != null && !string.IsNullOrEmpty(playingClip))
		{
			ani.Stop(playingClip);
		}
		playingClip = null;
		isAttack = false;
		isFinish = false;
		isMoveAble = true;
		combo = false;
		reservedKey = Constants.ChainComboEnum.E_AttackKey.None;
		if (isAIComboPlay)
		{
			isAIComboPlay = false;
			aiContent = null;
			aiStepCount = 0;
		}
	}
	#endregion

	#region Steps
	private int characterLevel
	{
		get
		{
			if (fd != null)
			{
				return fd.CharacterLevel;
			}
			return SaveDataManager.Instance != null ? SaveDataManager.Instance.m_PlayerLevel : 1;
		}
	}

	private Constants.ChainComboEnum.E_ComboWeaponType weaponType
	{
		get
		{
			ItemData.Item weapon = null;
			if (fd != null)
			{
				if (fd.EquipItemDic.ContainsKey(Constants.InvenEnum.EquipTarget.Weapon))
				{
					weapon = fd.EquipItemDic[Constants.InvenEnum.EquipTarget.Weapon];
				}
			}
			else if (SaveDataManager.Instance != null && SaveDataManager.Instance.m_PlayerData != null)
			{
				var equip = SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.EquipItemDic;
				if (equip.ContainsKey(Constants.InvenEnum.EquipTarget.Weapon))
				{
					weapon = equip[Constants.InvenEnum.EquipTarget.Weapon].GetItemData;
				}
			}
			return ChainComboManager.GetWeaponType(weapon, e_Class);
		}
	}

	private bool isUsable(ComboContent content, bool forAI)
	{
		if (content == null || content.keyList == null || content.keyList.Count == 0)
		{
			return false;
		}
		if (content.IsFake && !forAI)
		{
			return false;
		}
		return content.ComboWeaponType == weaponType && content.level <= characterLevel;
	}

	/// <summary>
	/// The first usable combo whose keys begin with the keys pressed and then the key; the
	/// companion takes a fake combo before the others.
	/// </summary>
	private ComboContent findCombo(List<Constants.ChainComboEnum.E_AttackKey> keys, Constants.ChainComboEnum.E_AttackKey key, out int number)
	{
		number = 0;
		bool forAI = isAIComboPlay;
		List<ComboContent> list = ChainComboManager.Instance.GetComboList(e_Class);
		ComboContent found = null;
		for (int i = 0; i < list.Count; i++)
		{
			ComboContent content = list[i];
			if (!isUsable(content, forAI) || content.keyList.Count <= keys.Count)
			{
				continue;
			}
			bool match = content.keyList[keys.Count].key == key;
			for (int k = 0; match && k < keys.Count; k++)
			{
				match = content.keyList[k].key == keys[k];
			}
			if (!match)
			{
				continue;
			}
			if (found == null || (forAI && content.IsFake && !found.IsFake))
			{
				found = content;
				number = i + 1;
				if (!forAI || content.IsFake)
				{
					break;
				}
			}
		}
		return found;
	}

	private bool isOwnBody
	{
		get
		{
			if (fd == null)
			{
				return true;
			}
			MultiDungeonManager dungeon = NonCreateSingleton<MultiDungeonManager>.Instance;
			return dungeon != null && dungeon.IsJoystickMultiPlayer(myTransform);
		}
	}

	private void beginStep(ComboContent content, int contentNumber, int step)
	{
		StopCoroutine("FinishCheck");

		currentContent = content;
		currentContentNumber = contentNumber;
		currentStep = step;
		pressedKeys.Clear();
		for (int k = 0; k <= step; k++)
		{
			pressedKeys.Add(content.keyList[k].key);
		}

		StartCoroutine("FinishCheck");
	}

	/// <summary> Plays the current step, then each step that the next key carries on to. </summary>
	private IEnumerator FinishCheck()
	{
		while (currentContent != null && currentStep >= 0 && currentStep < currentContent.keyList.Count)
		{
			ComboContent content = currentContent;
			ComboKey ckey = content.keyList[currentStep];
			currentKey = ckey;

			combo = false;
			reservedKey = Constants.ChainComboEnum.E_AttackKey.None;
			isAttack = true;
			isFinish = false;
			isMoveAble = false;

			startStep(content, ckey);

			bool isAttackAtFinish = content.attribute == ComboContent.E_Attribute.Attack;
			if (!isAttackAtFinish)
			{
				playEffect(ckey);
			}

			float finishStart = Mathf.Max(0f, ckey.finishStartTime);
			float windowEnd = finishStart + Mathf.Max(0f, ckey.finishDuration);
			float elapsed = 0f;

			stepTicked = true;
			while (elapsed < finishStart)
			{
				yield return null;
				stepTicked = true;
				elapsed += Time.deltaTime;
				checkMoveAble(ckey, elapsed, windowEnd);
			}

			isAttack = false;
			isFinish = true;
			if (isAttackAtFinish)
			{
				playEffect(ckey);
			}

			if (isAIComboPlay && reservedKey == Constants.ChainComboEnum.E_AttackKey.None && currentStep + 1 < aiStepCount && aiContent != null && currentStep + 1 < aiContent.keyList.Count)
			{
				reservedKey = aiContent.keyList[currentStep + 1].key;
				combo = true;
			}

			while (reservedKey == Constants.ChainComboEnum.E_AttackKey.None && elapsed < windowEnd)
			{
				yield return null;
				stepTicked = true;
				elapsed += Time.deltaTime;
				checkMoveAble(ckey, elapsed, windowEnd);
			}

			if (reservedKey == Constants.ChainComboEnum.E_AttackKey.None || currentContent == null)
			{
				break;
			}

			Constants.ChainComboEnum.E_AttackKey next = reservedKey;
			reservedKey = Constants.ChainComboEnum.E_AttackKey.None;
			if (!nextStep(next))
			{
				break;
			}
		}

		endCombo();
	}

	/// <summary> Moves on to the step that the key carries the combo on to; false when none. </summary>
	private bool nextStep(Constants.ChainComboEnum.E_AttackKey key)
	{
		ComboContent content = currentContent;

		// The last step of a continuous combo repeats on its own key.
		if (currentStep == content.keyList.Count - 1 && content.attribute == ComboContent.E_Attribute.ContinuousAttack && content.keyList[currentStep].key == key)
		{
			return true;
		}

		if (isAIComboPlay && aiContent != null && currentStep + 1 < aiContent.keyList.Count && aiContent.keyList[currentStep + 1].key == key && currentStep + 1 < aiStepCount)
		{
			currentStep++;
			pressedKeys.Add(key);
			currentContent = aiContent;
			return true;
		}

		int number;
		ComboContent found = findCombo(pressedKeys, key, out number);
		if (found != null)
		{
			currentContent = found;
			currentContentNumber = number;
			currentStep = pressedKeys.Count;
			pressedKeys.Add(key);
			return true;
		}

		if (isAIComboPlay)
		{
			return false;
		}

		// No combo goes on with this key: it starts a new one.
		pressedKeys.Clear();
		found = findCombo(pressedKeys, key, out number);
		if (found == null)
		{
			return false;
		}
		currentContent = found;
		currentContentNumber = number;
		currentStep = 0;
		pressedKeys.Add(key);
		return true;
	}

	private void endCombo()
	{
		isAttack = false;
		isFinish = false;
		isMoveAble = true;
		combo = false;
		isAIComboPlay = false;
		aiContent = null;
		aiStepCount = 0;
		ResetCombo(true);
	}

	private void checkMoveAble(ComboKey ckey, float elapsed, float windowEnd)
	{
		// MoveableStartTime only works when it falls before the finish ends (the tooltip's rule).
		if (!isMoveAble && ckey.MoveableStartTime > 0f && ckey.MoveableStartTime < windowEnd && elapsed >= ckey.MoveableStartTime)
		{
			isMoveAble = true;
		}
	}

	private void startStep(ComboContent content, ComboKey ckey)
	{
		faceStick();

		if (playerAnimation != null)
		{
			playerAnimation.StopMove();
		}

		// The dash attack's clip is PlayerAnimation's, started by PlayerEffect.
		if (ani != null && ckey.startAni2 != Constants.ChainComboEnum.E_COMBO.DashAttack)
		{
			string clip = ckey.startAni2.ToString();
			if (!string.IsNullOrEmpty(playingClip) && playingClip != clip)
			{
				ani.Stop(playingClip);
			}
			AnimationState state = ani[clip];
			if (state)
			{
				state.layer = COMBO_LAYER;
				state.wrapMode = WrapMode.Once;
			}
			ani.Stop(clip);
			ani.Play(clip);
			playingClip = clip;
		}

		if (isOwnBody)
		{
			if (ckey.shakeTime > 0f)
			{
				CameraEffect.ShakeCamera(ckey.shakeTime, ckey.shakePower, ckey.shakeDelay);
			}
			MultiDungeonManager dungeon = NonCreateSingleton<MultiDungeonManager>.Instance;
			if (playerMulti != null && dungeon != null && dungeon.IsDungeonPlaying)
			{
				playerMulti.DirectSendChainComboAttackData(myTransform.eulerAngles.y, ckey.key, currentStep + 1, currentContentNumber);
			}
			if (content.IsCombo && fd == null)
			{
				showKeys(currentStep + 1);
			}
		}

		if (playerAnimation != null && ckey.moveForwardDuration > 0f)
		{
			playerAnimation.StartCoroutine(playerAnimation.MoveForward(ckey.moveForwardDelay, ckey.moveForwardDuration, myTransform.forward * ckey.moveForwardSpeed));
		}
	}

	private void playEffect(ComboKey ckey)
	{
		if (playerEffect == null)
		{
			return;
		}
		GameObject go;
		GameObject go2;
		playerEffect.PlayEffect(ckey.startAni2, ckey.Power, ckey.IsEffectExit, ckey.EffectExitTime,
			ckey.isDownAttack, ckey.isBlowAttack, ckey.isStunAttack, ckey.isFrozenAttack, ckey.isBurnAttack, ckey.isSlowAttack, ckey.plusSpeed,
			out go, out go2, ckey.SateRate);
	}

	/// <summary> A step of the body this device controls turns to the stick when it is held. </summary>
	private void faceStick()
	{
		if (!isOwnBody || playerInput == null)
		{
			return;
		}
		Vector2 stick = playerInput.Position;
		if (stick == Vector2.zero)
		{
			return;
		}
		Vector3 dirWorld;
		if (playerInput.IsWorldCoordMove)
		{
			dirWorld = stick.x * Vector3.left + stick.y * Vector3.back;
		}
		else
		{
			dirWorld = stick.x * right + stick.y * forward;
		}
		dirWorld.y = 0f;
		if (dirWorld != Vector3.zero)
		{
			myTransform.rotation = Quaternion.LookRotation(dirWorld);
		}
	}

	/// <summary>
	/// The battle screen's combo keys: the first three keys of the combo in slots 1 to 3, and
	/// slot 4 from the fourth step on; 0 hides them.
	/// </summary>
	private void showKeys(int stepCount)
	{
		if (fd != null)
		{
			return;
		}
		BattleUIManager battleUI = UIManagerBase<BattleUIManager>.Instance;
		if (battleUI == null || battleUI.m_BattleComboWindow == null)
		{
			return;
		}
		Window.BattleComboWindow window = battleUI.m_BattleComboWindow;
		Constants.ChainComboEnum.E_AttackKey none = Constants.ChainComboEnum.E_AttackKey.None;
		window.ComboCommand1Active = stepCount >= 1 && pressedKeys.Count >= 1 ? pressedKeys[0] : none;
		window.ComboCommand2Active = stepCount >= 2 && pressedKeys.Count >= 2 ? pressedKeys[1] : none;
		window.ComboCommand3Active = stepCount >= 3 && pressedKeys.Count >= 3 ? pressedKeys[2] : none;
		window.ComboCommand4Active = stepCount >= 4;
	}
	#endregion
}
