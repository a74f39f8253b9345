/*
 * Implements an enemy-damageable obstacle with hit points, a tk2d health bar, a name label and a
 * black-to-white hit flash. Damage rolls the enemy attack into a final value, subtracts it through
 * the clamping CurHitPoint setter and, at zero, either destroys the object after its Die animation
 * or, when isPlayerDie is set, kills the player and plays defence animations on a child model. In
 * that mode, OnEnable subscribes to the player's revive event, which restores this object's hit
 * points and reverses the death animation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlayerLifeObject : DamageAbleObjectBase
{
	[SerializeField]
	private	int	maxHitPoint;

	[SerializeField]
	private string myName = "문";

	[Tooltip("플레이어가 같이 죽는지", "체크되어 있다면 이 오브젝트가 사망할때 플레이어도 사망합니다.")]
	public bool isPlayerDie = false;

	// 장비에 따른 데미지 방어력 적용
	public int Defence = 1;

	/// <summary>
	/// Stays -1 until Start sets it to max, and Damage ignores hits while it is -1.
	/// </summary>
	private	int	curHitPoint = -1;

	public	int	CurHitPoint
	{
		get	
		{ 
			return curHitPoint;
		}
		
		private set
		{
			// Negative values clamp to zero, and the bar is only retweened when the value actually
			// changes.
			if( 0 > value )		value = 0;
			if( value != curHitPoint )
			{
				curHitPoint = value;
				hpbarUpdate();
			}
		}
	}
	
	public string MyName
	{
		get 
		{ 
			return myName; 
		}
		
		set 
		{ 
			myName = value; 
		}
	}

	public int CurHP
	{
		get { return curHitPoint; }
	}

	public int MaxHP
	{
		get { return maxHitPoint; }
		// This writes the field directly, so the health bar is not refreshed until the next
		// CurHitPoint change.
		set { this.curHitPoint = this.maxHitPoint = value; }
	}

	private Transform fontTF = null;
	private Transform nameTF = null;

    // 일해라 tk2d!
    private GameObject tk2dHpBarSpriteGO = null;
    private tk2dSlicedSprite tk2dHpBarSprite = null;
	private float healthBarLength = -1f;

	private GameObject myGameObject = null;
	private bool isDie = false;

	public bool IsDie
	{
		get { return isDie; }
		set
		{
			if( this.isDie != value )
			{
				this.isDie = value;
				// Going from dead to alive refills hit points through the setter, which also
				// updates the bar.
				if( false == this.isDie )
				{
					CurHitPoint = maxHitPoint;
				}
			}
		}
	}
	
	private void Awake()
	{
		this.myGameObject = this.gameObject;

		// Each renderer's material is gathered and set to black, which is the resting colour
		// DmgBlink returns to.
		matList.Clear();
		foreach( Renderer nRenderer in GetComponentsInChildren<Renderer>())
			matList.Add( nRenderer.material);
		foreach( Material mat in matList)
			mat.SetColor("_Color", Color.black);
				
		fontTF = this.CachedTransform.FindChild("Font");
		nameTF = this.CachedTransform.FindChild("Hp");

		if( null != nameTF)
		{
            tk2dHpBarSprite = nameTF.FindChild("Sliced Front").GetComponent<tk2dSlicedSprite>();
            tk2dHpBarSpriteGO = tk2dHpBarSprite.gameObject;
			// nameTF is reused: first the Hp container, then its Name child, which anchors the
			// label; without Hp no bar or label is set up.
			nameTF = nameTF.FindChild("Name");
            healthBarLength = tk2dHpBarSprite.dimensions.x;
		}

		if( null != nameTF)
		{			
			UIFont font = Resources.Load("Inside/Font/Font Default Bold 20", typeof(UIFont)) as UIFont;
			HudUIManager.Instance.AddText(nameTF, font, myName, 20, 0, UILabel.Effect.Outline, UIWidget.Pivot.Center);
		}

		// In player-linked mode, the animation and flashing materials come from the
		// Ch7_Z04_H_Destroy child instead of this object.
		if ( isPlayerDie == true )
		{
			ani = transform.FindChild("Ch7_Z04_H_Destroy").GetComponent<Animation>();
			matList.Clear();
			foreach( Renderer nRenderer in transform.FindChild("Ch7_Z04_H_Destroy").GetComponentsInChildren<Renderer>())
				matList.Add( nRenderer.material);
			foreach( Material mat in matList)
				mat.SetColor("_Color", Color.black);
			initAniDefence( ani.transform.FindChild("Defence_Destroy"));
		}
		else
			ani = this.GetComponent<Animation>();
	}
	
	private void Start()
	{
		CurHitPoint = maxHitPoint;
	}

	public System.Action<string> OnDamage = null;
	private Animation ani = null;
	
	// Ch7_Z04_H_Destroy 방어력 적용할 애니메이션
	private GameObject goEF_01 = null;
	private GameObject goEF_02 = null;

	#region 적용된 방어력
	private void OnEnable()
	{
		if( isPlayerDie == true )
		{
			CharacterManager.Instance.m_PlayerAnimation.OnRevive += this.onPlayerRevive;
		}
	}
	
	private void OnDisable()
	{
		if( CharacterManager.Instance != null && CharacterManager.Instance.m_PlayerAnimation != null )
		{
			CharacterManager.Instance.m_PlayerAnimation.OnRevive -= onPlayerRevive;
		}
	}

	private void onPlayerRevive()
	{
		this.IsDie = false;
		
		playReviveDefence();
		
		this.CurHitPoint = this.maxHitPoint;
	}

	private void initAniDefence( Transform tf)
	{
		goEF_01 = tf.FindChild("EF_Defence_01").gameObject;
		goEF_02 = tf.FindChild("EF_Defence_02").gameObject;
		ani["Def_Loop"].layer = 0;
		ani["Def_Die"].layer = 0;
		// Damage runs on layer 1, so playing it with StopSameLayer leaves the loop or death clip
		// on layer 0 running.
		ani["Def_Dmg"].layer = 1;
		playLoopDefence();
	}

	private void playDamageDefence()
	{
		ani.Play( "Def_Dmg", PlayMode.StopSameLayer);
	}

	private void playDieDefence()
	{
		ani["Def_Die"].time = 0f;
		ani["Def_Die"].speed = 1f;
		ani.Play( "Def_Die", PlayMode.StopSameLayer);
		setActiveEF01( false);
		StartCoroutine( "waitForDieEffectDefence");
	}

	private void playReviveDefence()
	{
		setActiveEF01( false);
		// Revive plays the death clip backwards from its last frame.
		ani["Def_Die"].time = ani["Def_Die"].length;
		ani["Def_Die"].speed = -1f;
		ani.Play( "Def_Die", PlayMode.StopSameLayer);
		StartCoroutine( "waitForPlayLoopDefence");
	}

	private void playLoopDefence()
	{
		ani.Play( "Def_Loop");
		setActiveEF01( true);
	}

	private void setActiveEF01( bool active)
	{
		goEF_01.SetActive( active);
	}

	private void setActiveEF02( bool active)
	{
		goEF_02.SetActive( active);
	}

	IEnumerator waitForPlayLoopDefence()
	{
		// The loop resumes 1.05 seconds before the reversed clip ends; for a 3-second clip, that
		// is after 1.95 seconds.
		yield return new WaitForSeconds( ani["Def_Die"].length -1.05f);
		playLoopDefence();
	}

	IEnumerator waitForDieEffectDefence()
	{
		setActiveEF02( true);
		yield return new WaitForSeconds( 5f);
		setActiveEF02( false);
	}
	#endregion


	/// <summary>
	/// Attacks from players have no effect on this object.
	/// </summary>
	public override void Damage(PlayerAttack playerAttack, FriendData fd)
	{
	}
	
	public override void Damage(EnemyAttack enemyAttack)
	{
		if( CurHP == -1 )
			return;
		if( true == isDie )
			return;
		if( null != OnDamage)
		{
			OnDamage( MyName);
		}
		// 피격 공식 처리
		float finalPower;
		float finalSucc;
		int		attackMin;
		int		attackMax;
		enemyAttack.AttackDamageCalc(out finalPower, out finalSucc, out attackMin, out attackMax);
		// Example: a roll of 15 minus Defence 1 gives 14; with finalSucc 0.3 and finalPower 1.5, a
		// realProb below 30 gives 21, and otherwise the power resets to 1 and it stays 14.
		int damageFinal = NGUITools.RandomRange( attackMin, attackMax);
		damageFinal -= Defence;

		int realProb = NGUITools.RandomRange(1, 100);
		
		if( realProb >= (int)(finalSucc * 100))
		{
			finalPower = 1f;
		}
		
		damageFinal = Mathf.RoundToInt( damageFinal * finalPower);
		// Only a negative result becomes 1; a result of exactly zero deals no damage.
		if( 0 > damageFinal)
		{
			damageFinal = 1;
		}
		EffectPoolManager.Instance.ShowEffect( "Player Damage Font", fontTF);
		if ( isPlayerDie == true )
		{
			playDamageDefence();
		}
		else if( null != ani)
		{
			ani.Stop();
			if( ani["Dmg"] != null)
				ani.Play( "Dmg");
		}
		// The setter clamps overkill to zero, so the next check catches every lethal hit.
		if( 0 < CurHitPoint )
			CurHitPoint -= damageFinal;
		if( 0 == CurHitPoint)
		{
			// The field is set instead of the property, so hit points are not refilled.
			isDie = true;
			if ( isPlayerDie == true )
			{
				// Passing int.MinValue to the player's health kills the player along with this
				// object.
				CharacterManager.Instance.m_PlayerHealth.AdjustCurrentHealth(int.MinValue, null, true, false, true);
				playDieDefence();
			}
			else
				StartCoroutine( "Die");
		}
		// Restarting makes a second hit begin a new flash instead of running two at once.
		StopCoroutine( "DmgBlink");
		StartCoroutine( "DmgBlink");
	}

    private void hpbarUpdate()
    {      
        if (null == tk2dHpBarSprite)
            return;
        // Example: 30 of 120 hit points tweens the bar to a quarter of its original width over 0.2
        // seconds.
        float persentage = (float)CurHitPoint / (float)maxHitPoint;
        if (persentage < 0)
        {
            persentage = 0;
        }

        Vector2 targetScale = Vector2.one;
        targetScale.x = this.healthBarLength * persentage;
        targetScale.y = tk2dHpBarSprite.dimensions.y;

        tk2dSlicedTweenScale.Begin(tk2dHpBarSpriteGO, 0.2f, targetScale);
    }
	
	List<Material> matList = new List<Material>();
	IEnumerator DmgBlink()
	{
		foreach( Material mat in matList)
			mat.SetColor("_Color", Color.black);
		
		float color = 0;
		int phase = 0;
		for(;;) 
		{
			switch(phase) 
			{
			case 0:
				// At 15 units per second, the flash climbs past 1 and falls below 0 in about 0.13
				// seconds in all.
				color += 15 * Time.deltaTime;
				if(color > 1) 
				{
					phase = 1;
				}
				break;
				
			case 1:
				color -= 15 * Time.deltaTime;
				if(color < 0) 
				{
					foreach( Material mat in matList)
						mat.SetColor("_Color", Color.black);
					yield break;
				}
				break;
			}
			
			foreach( Material mat in matList)
				mat.SetColor("_Color", new Color(color, color, color));
			yield return null;
		}
	}
	
	[SerializeField]
	private	string	effectName = string.Empty;

	IEnumerator Die()
	{
		if (!string.IsNullOrEmpty(this.effectName))
		{
			Instantiate(CharacterManager.Instance.GetEffects(this.effectName), this.CachedTransform.position, Quaternion.identity);
		}

		if( null != ani)
		{
			ani.Stop();
			if( ani["Die"] != null)
			{
				ani.Play( "Die");
				for(;;)
				{
					if( false == ani.isPlaying)
					{
						DestroyME();
						break;
					}
					yield return null;
				}
			}
			else
				DestroyME();
		}
		else
			DestroyME();
	}

	private void DestroyME()
	{
		// Player-linked objects are kept so that the revive event can reuse them.
		if ( isPlayerDie == false )
			Destroy(gameObject);
	}
	
	public override bool IsDamageAble(string attackerTag)
	{
		// Only attackers tagged Enemy can hurt it, and only while it is alive and active in the
		// hierarchy.
		if (this.isDie == false && string.Compare("Enemy", attackerTag) == 0)
		{
			return this.myGameObject.activeInHierarchy;
		}

		return false;
	}

	public override bool IsTargetAble()
	{
		return false;
	}

	public override bool IsAttackAble()
	{
		return false;
	}
	
	protected override E_TargetType GetMyType()
	{
		return E_TargetType.Obstacle;
	}
}
