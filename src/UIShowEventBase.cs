/*
 * Base for NPC-like scene objects that run the onTouched action when the player touches the
 * object, walks into it, or walks into it and then presses the attack button, depending on
 * collEvent. Every live instance registers in a static list. That list lets each object refuse to
 * act while any instance has eventStart set, and lets exit handling check whether any NPC still
 * has the player in range. Entering the trigger also shows the dialog icon, fades the NPC sprite
 * and turns on the attack button glow; leaving reverses these.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class UIShowEventBase : BaseLocalizeLabel
{
	public e_ColliderEvent collEvent;

	/// <summary>
	/// Shared by all instances: added to in Awake and removed from in OnDestroy.
	/// </summary>
	static List<UIShowEventBase> eventList = new List<UIShowEventBase>();

	protected bool eventStart = false;
	
	/// <summary>
	/// True while a Player or Direction collider is inside this trigger; it is used only by the
	/// modes that combine collision with a touch or a button press.
	/// </summary>
	bool collied = false;
	
	GameObject attackButton;
	
	GameObject npcIconObj;
	NPCDialogIconSetting dialogIconSetting;
	
	Transform myTransform; // 캐싱
	tk2dSprite sprite;
	tk2dTextMesh npcName;

	public TouchEventManager.OnTouched onTouched = null;

	protected override void Awake()
	{
		myTransform = transform;
		
		attackButton = GameObject.FindGameObjectWithTag("AttackButton");

		Transform iconTrans = myTransform.FindChild("Npc Icon");
		Transform nameTrans = myTransform.FindChild("Npc Name");
		
		if(iconTrans != null)
		{
			Transform dialogIcon = iconTrans.FindChild("Npc Dialog Icon");
			if(dialogIcon != null)
			{
				npcIconObj = dialogIcon.gameObject;
				if(npcIconObj != null)
				{
					dialogIconSetting = npcIconObj.GetComponent<NPCDialogIconSetting>();
					npcIconObj.SetActive(false);
				}
			}
			sprite = iconTrans.GetComponent<tk2dSprite>();
		}
		
		if(nameTrans != null)
		{
			npcName = nameTrans.GetComponent<tk2dTextMesh>();
		}

		eventList.Add(this);

		base.Awake();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		eventList.Remove(this);
	}
	
	void selectButtonClicked()
	{
		selectButtonClicked(null);
	}
	
	void selectButtonClicked(GameObject go)
	{
		if(collEvent == e_ColliderEvent.OnCollisionAndButtonACliked ||
			collEvent == e_ColliderEvent.OnCollisionAndTouchedAndACliked)
		{
			if(collied)
			{
				if(!eventStartCheck())
					return;

				showUI();
			}
		}
	}


	void showUI()
	{
		if(onTouched != null)
		{
			// Same check as in UIManagerBase.ShowUI: nothing happens while one of these four
			// screens is open.
			if(UIManagerBase<OptionUIManager>.IsVisible ||
				UIManagerBase<EventDungeonUIManager>.IsVisible ||
				UIManagerBase<LetterUIManager>.IsVisible ||
				UIManagerBase<WorldBossUIManager>.IsVisible)
			{
				return;
			}

			onTouched();
			
			if(collEvent != e_ColliderEvent.OnCollision)
			{
				SoundManager.Instance.PlayEffect("Effect/UI/button(deny)", 0f);
			}
		}
	}

	bool eventStartCheck()
	{
		foreach(UIShowEventBase b in eventList)
		{
			if(b.eventStart)
				return false;
		}

		return true;
	}
	
	bool eventCollideCheck()
	{
		foreach(UIShowEventBase b in eventList)
		{
			if(b.collied)
				return true;
		}

		return false;
	}

	protected void Update()
	{
		if(collEvent == e_ColliderEvent.OnTouched)
		{
			// Polled every frame; TouchEventManager gets the main camera name, this collider, the
			// callback and the NPC tag.
			TouchEventManager.TouchObjectEvent(
				"Main Camera",
				GetComponent<Collider>(),
				onTouched,
				"NPC"
			);
		}
		else if(collEvent == e_ColliderEvent.OnCollisionAndTouched)
		{
			if(collied)
			{
				TouchEventManager.TouchObjectEvent(
						"Main Camera",
						GetComponent<Collider>(),
						onTouched,
						"NPC"
					);
			}
		}
	}
	
	protected void OnTriggerEnter(Collider col)
	{
		if(col.tag == "Player" || col.tag == "Direction")
		{
			if(!eventStartCheck())
				return;

			// OnCollision acts as soon as the player enters; the other collision modes only mark
			// the player as in range and wait for a touch or a button press.
			if(!eventStart && collEvent == e_ColliderEvent.OnCollision)
			{
				showUI();
			}
			else if(!eventStart)
			{
				if(collEvent == e_ColliderEvent.OnCollisionAndTouched
					|| collEvent == e_ColliderEvent.OnCollisionAndButtonACliked
					|| collEvent == e_ColliderEvent.OnCollisionAndTouchedAndACliked)
				{
					collied = true;
				}
			}

			if(collEvent == e_ColliderEvent.OnCollisionAndButtonACliked ||
				collEvent == e_ColliderEvent.OnCollisionAndTouchedAndACliked)
			{
				// Added here and removed in OnTriggerExit; each entry adds one handler, so entries
				// and exits must come in pairs.
				if(attackButton)
					UIEventListener.Get(attackButton).onClick += selectButtonClicked;
			}
		}
		
		if(npcIconObj != null && col.tag == "Player")
		{
			// If the icon's animation is still playing from an earlier exit, the icon is hidden
			// and the EndDialogIcon coroutine is stopped before the icon is shown again.
			if(npcIconObj.GetComponent<Animation>().isPlaying)
			{
				npcIconObj.SetActive(false);
				dialogIconSetting.StopCoroutine("EndDialogIcon");
			}
			
			tk2dTweenAlpha.Begin(sprite.gameObject, 0.5f, 0);
			npcIconObj.SetActive(true);
			UIManagerBase<BattleUIManager>.Instance.m_BattleAttackWindow.SetButtonGlow(true);		// 글로우 효과

		}
	}
	
	protected void OnTriggerExit(Collider col)
	{
		if(col.tag == "Player" || col.tag == "Direction")
		{
			if(!eventStart)
			{
				if(collEvent == e_ColliderEvent.OnCollisionAndTouched
					|| collEvent == e_ColliderEvent.OnCollisionAndButtonACliked
					|| collEvent == e_ColliderEvent.OnCollisionAndTouchedAndACliked)
				{
					collied = false;
				}
			}

			if(collEvent == e_ColliderEvent.OnCollisionAndButtonACliked ||
				collEvent == e_ColliderEvent.OnCollisionAndTouchedAndACliked)
			{
				if(attackButton)
					UIEventListener.Get(attackButton).onClick -= selectButtonClicked;
			}
		}
		
		if(dialogIconSetting != null && col.tag == "Player")
		{

			npcIconObj.SetActive(true);
			dialogIconSetting.StartCoroutine("EndDialogIcon");
			tk2dTweenAlpha.Begin(sprite.gameObject, 0.5f, 1);
			// The glow stays on while any registered NPC still has the player marked as in range.
			if(!eventCollideCheck())
				UIManagerBase<BattleUIManager>.Instance.m_BattleAttackWindow.SetButtonGlow(false);			//글로우 효과 해제

		}
	}
	
	void OnClick()
	{
		showUI();
	}

	protected override void onLocalize()
	{
		if(npcName != null)
			npcName.text = LanguageUtil.ToText(npcNameKey);
	}

	protected abstract Constants.Localize.E_LocalizeKey npcNameKey
	{
		get;
	}
}
