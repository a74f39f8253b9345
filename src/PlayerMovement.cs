/*
 * Two player components share this file. PlayerMovement reads PlayerInput each frame and turns the
 * stick into a camera-relative or world-axis direction. It picks idle, run or battle animations,
 * adds gravity, and moves the body through the CharacterController. PlayerMulti samples this
 * object's x,z position into fSendMoveList once it has moved past a distance threshold, and
 * flushes that buffer to the dungeon or town manager when it fills, or before a dash. PlayerMulti
 * also keeps a queue of received network events (moves, dashes, attacks, break falls) for callers
 * to drain with GetNextMultiData, and owns the emoticon and chat-box child objects.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Guarantees the CharacterController that Awake fetches and that Update moves through.
/// </summary>
[RequireComponent(typeof(CharacterController))]
public class PlayerMovement : MonoBehaviour
{
    /// <summary>
    /// Awake overwrites this with 4 before snapshotting it, so the starting speed is 4 whatever is
    /// assigned here.
    /// </summary>
    public float walkSpeed = 3f;
    /// <summary>
    /// gravity * mass is both the fall acceleration per second and the fall-speed cap: 9.81 * 10 =
    /// 98.1 units per second.
    /// </summary>
    private float gravity = 9.81f;
    private float mass = 10.0f;
    /// <summary>
    /// Base speed captured in Awake. SetMoveSpeed always scales from it, so repeated calls do not
    /// compound.
    /// </summary>
    private float defaultWalkSpeed;
    private PlayerInput playerInput;
    private float moveSpeed;

    /// <summary>
    /// Last non-zero facing. It is kept when input stops, so the character keeps facing where it
    /// last moved.
    /// </summary>
    private Vector3 moveDirection = Vector3.zero;

    /*중력가속도*/
    [SerializeField, ReadOnlyAttribute("중력 가속도", "현재 적용되고있는 중력가속도")]
	private float verticalSpeed;

    [ReadOnlyAttribute]
	public bool isControllable = true;

	CharacterController controller;
	PlayerAnimation playerAnimation;
    PlayerHealth playerHealth;
    SkillAnimation skillAnimation;
    ChainComboAnimation comboAnimation;
	
	Transform myTransform;
	/// <summary>
	/// forward and right are the camera axes flattened onto the ground plane. They are only
	/// recomputed in SetMoveDir.
	/// </summary>
	Vector3 forward;
	Vector3 right = Vector3.zero;
    Vector3 targetDirection;

    float targetSpeed;
    Vector3 movement;
    Vector3 vecVerticalSpeed = Vector3.zero;

    Quaternion rot;

    bool moveAble;
    Transform cameraTransform;
    bool ignoreGravity;

	public bool IgnoreGravity
    {
        get{return ignoreGravity;}
        set{ignoreGravity = value;}
    }

	// Use this for initialization
	void Awake ()
	{
		// Must run before the snapshot into defaultWalkSpeed further down.
		walkSpeed = 4.0f;
		verticalSpeed = 0.0f;
		myTransform = transform;
		// Starts facing the object's own forward until input gives a direction.
		moveDirection = myTransform.TransformDirection(Vector3.forward); //앞을 바라본다
		controller = GetComponent<CharacterController>();
		playerAnimation = GetComponent<PlayerAnimation>();
        playerHealth = GetComponent<PlayerHealth>();
        skillAnimation = GetComponent<SkillAnimation>();
        playerInput = GetComponent<PlayerInput>();
        comboAnimation = gameObject.GetComponent<ChainComboAnimation>();

		defaultWalkSpeed = walkSpeed;

        // Runs the level-load setup for the first scene too, so control, the gravity flag and
        // camera axes are set before the first Update.
        OnLevelWasLoaded(0);
    }	

    void OnLevelWasLoaded(int level)
    {
        isControllable = true;

        // In the level named "Char_Create" gravity is switched off, so ApplyGravity holds
        // verticalSpeed at 0.
        if(LoadingManager.loadedLevelName == "Char_Create")
        {
            ignoreGravity = true;
        }
        else
        {
            ignoreGravity = false;
        }

        SetMoveDir();
    }
    public void SetMoveDir()
    {
        // Falls back to a tag lookup when Camera.main is not available.
        if(Camera.main != null)
        {
            cameraTransform = Camera.main.transform;
        }
        else
        {
            GameObject tempCam = GameObject.FindWithTag("MainCamera");
            cameraTransform = tempCam.transform;
        }

        forward = cameraTransform.TransformDirection(Vector3.forward);
        // Zeroing y before normalizing keeps a tilted camera from shortening the ground vector: a
        // camera pitched down 45° gives (0,-0.707,0.707) -> (0,0,0.707) -> (0,0,1).
        forward.y = 0;
        forward = forward.normalized;

        right = cameraTransform.TransformDirection(Vector3.right);
        right.y = 0;
        right = right.normalized;
    }

    /// <summary>
    /// Decides whether the player may move, sets targetDirection and the animation, then derives
    /// moveSpeed. The three branches are attack or skill lock (may turn, may not move), dash,
    /// knockdown or death (frozen), and free movement.
    /// </summary>
    void UpdateSmoothedMovementDirection()
    {
        if(Camera.main == null)
        {
            // Without a main camera the player stands still; moveDirection is left as it was.
            moveSpeed = 0f;
            
            if(LoadingManager.LevelIsTown){ playerAnimation.Idle_Weapon(); }
            else{ playerAnimation.Idle_btl(); }

            return;
        }
        
        if(cameraTransform == null){ cameraTransform = Camera.main.transform; }
        /*카메라 화면*/
        
        if(playerAnimation.AttackCheckMovement() || (skillAnimation && !skillAnimation.IsMoveAble))
        {
            // While attacking, the character may still turn to the stick when the combo key or
            // skill allows it. moveAble false keeps the speed at 0 below.
            moveAble = false;

            // comboAnimation and skillAnimation are checked for null here as on the line above, so
            // this branch also works without either component.
            if((comboAnimation && comboAnimation.CurrentKey != null && comboAnimation.CurrentKey.IsRotAble) || (skillAnimation && skillAnimation.IsRotAble))
                setTargetDir();
            else
                targetDirection = Vector3.zero;
            
            playerAnimation.Idle_btl();
        }
        else if (playerAnimation.DashCheck || playerAnimation.IsKnockDown || (playerHealth && playerHealth.IsDie))
        {
            targetDirection = Vector3.zero;
            moveAble = false;
        }
        else
        {
            moveAble = true;
            setTargetDir();

            // With no stick input the character idles, using the weapon pose in town and the
            // battle pose elsewhere.
            if(playerInput.Position == Vector2.zero)
            {
                if(LoadingManager.LevelIsTown)
                    playerAnimation.Idle_Weapon();
                else
                    playerAnimation.Idle_btl();
            }
            else
            {
                // Starting to run cancels any skill being cast and stops skill and player
                // animations before Run plays.
                if(skillAnimation)
                {
                    if(skillAnimation.IsCasting)
                        skillAnimation.SkillCancel();
                    
                    skillAnimation.StopAnimation();
                }

                playerAnimation.StopAnimation(false);
                playerAnimation.Run();
            }
        }


        // Only a non-zero target replaces the facing, so moveDirection survives frames with no
        // input.
        if (targetDirection != Vector3.zero)
            moveDirection = targetDirection.normalized;

        // The magnitude is capped at 1, so a diagonal stick (1,1) gives 1.414 -> 1 and is not
        // faster. A half tilt of 0.5 gives 0.5 * 4 = 2 units per second at the default speed.
        if(moveAble)        
            targetSpeed = Mathf.Min(targetDirection.magnitude, 1.0f);        
        else        
            targetSpeed = 0f;        

        targetSpeed *= walkSpeed;
        
        moveSpeed = targetSpeed;

    }

    /// <summary>
    /// In world mode stick x maps to -X and y to -Z, so Position (1,0) gives (-1,0,0). Otherwise
    /// the flattened camera axes are used.
    /// </summary>
    void setTargetDir()
    {
        if(playerInput.IsWorldCoordMove)
            targetDirection = playerInput.Position.x * Vector3.left + playerInput.Position.y * Vector3.back;
        else
            targetDirection = playerInput.Position.x * right + playerInput.Position.y * forward;
    }

    void ApplyGravity()
	{  
        if(ignoreGravity)
        {
            verticalSpeed = 0f;
            return;
        }

    	// Grounded frames reset the fall speed, so it does not build up while standing.
    	if(controller.isGrounded)
            verticalSpeed = 0f;
        else
        {
            // Gravity is integrated with Time.deltaTime since this runs from Update, so the fall
            // speed gained per second does not depend on the frame rate.
            verticalSpeed -= gravity * mass * Time.deltaTime;
            // Caps the fall speed at -98.1 units per second.
            if (verticalSpeed < -gravity * mass)
                verticalSpeed = -gravity * mass;
            
            /*중력 가속도 최대치*/ 
        }
	}

    /// <summary>
    /// Per frame: horizontal move and turn, then gravity, then one deltaTime scale for both, then a
    /// single Move call.
    /// </summary>
    void Update()
    {        
        // Cleared every frame so a blocked frame carries no horizontal motion.
        movement = Vector3.zero;

		// In a running multiplayer dungeon movement is always allowed. Otherwise the
		// BattleUIManager BattleCamera flag decides.
		bool isCanMove = NonCreateSingleton<MultiDungeonManager>.Instance.IsDungeonPlaying? true : UIManagerBase<BattleUIManager>.Instance.BattleCamera;
        
        /*배틀모드*/

        if(isControllable && !playerAnimation.IsCantMoveStatus && isCanMove && !LoadingManager.IsVisible)
		{		
			UpdateSmoothedMovementDirection();     
            movement = moveDirection * moveSpeed;
            
            // Turns only while the stick is held. Slerp with deltaTime * 10 closes about one sixth
            // of the remaining angle per frame at 60 fps.
            if(playerInput.Position != Vector2.zero && moveDirection != Vector3.zero)
            {
                rot = Quaternion.LookRotation(moveDirection);
                myTransform.rotation = Quaternion.Slerp(myTransform.rotation, rot, Time.deltaTime * 10f);
            }
		}      
		else
		{
			// A blocked player is forced into idle, except on the character-creation level.
			if(LoadingManager.loadedLevelName != "Char_Create")
            {
                if(LoadingManager.LevelIsTown)
                    playerAnimation.Idle_Weapon();
                else
                    playerAnimation.Idle_btl();
            }
		}
		
		// Gravity still runs when input is blocked, so a blocked player can still fall.
		ApplyGravity();	
						
		// Apply gravity    
        vecVerticalSpeed.y = verticalSpeed;
        // Both parts are in units per second and are scaled once here: a speed of 4 over a 0.02 s
        // frame moves 0.08.
        movement += vecVerticalSpeed;
        movement *= Time.deltaTime;

		if(controller.enabled)
		    controller.Move(movement);

    }


	/// <summary>
	/// FinalStatus.MoveSpeed is used as a fraction of the base: 4 + 4 * 0.25 = 5. The result is
	/// logged and then applied.
	/// </summary>
	public void SetMoveSpeed()
	{
		Constants.Log("기본 속도: ", defaultWalkSpeed, ", 적용속도: ", defaultWalkSpeed + (defaultWalkSpeed * GetComponent<CharacterStatus>().FinalStatus.MoveSpeed));
		walkSpeed = defaultWalkSpeed + (defaultWalkSpeed * GetComponent<CharacterStatus>().FinalStatus.MoveSpeed);
	}
}
public class PlayerMulti : MonoBehaviour
{
	public enum PlayerType
	{
		Player,
		MultiPlayer
	}

	public PlayerType ePlayerType;

	Transform myTransform;
    ChainComboAnimation comboAnimation;

    /// <summary>
    /// Pending x,z samples waiting to be sent. Awake creates the list with capacity 1000.
    /// </summary>
    public List<float[]> fSendMoveList;
    int frameCount;

	readonly int sendMoveListDungeonMax = 3;
	readonly int sendMoveListTownMax = 10;
	/// <summary>
	/// With a max of 1, frameCount goes 0 -&gt; 1 and the next call resets it and samples, so town
	/// sampling happens on every second call.
	/// </summary>
	int frameMaxCount = 1;

	/// <summary>
	/// Position of the last sample or send. The distance thresholds are measured from here.
	/// </summary>
	Vector3 startPosition;

    GameObject charNameSprite;


    #region ISetMultiData

    /// <summary>
    /// Chooses the sampling rule by mode. PvP uses 0.075 units and batches of 2, other dungeons 0.1
    /// and 3, and town 0.25 and 10 on every second call.
    /// </summary>
    public void NetworkMoveProcess()
    {
        if(NonCreateSingleton<MultiDungeonManager>.Instance.IsDungeonPlaying)
        {
            Vector3 curPosition = myTransform.localPosition;
            
            if(NonCreateSingleton<MultiDungeonManager>.Instance.DGType == MultiDungeonManager.DungeonType.PvP)
            {
				processMoveForPosition(curPosition, 0.075f, 2);
            }
            else
            {
				processMoveForPosition(curPosition, 0.1f, sendMoveListDungeonMax);
            }           
        }
        else if(NonCreateSingleton<MultiTownManager>.Instance.IsPlayerBeTown)
        {
            Vector3 curPosition = myTransform.localPosition;

			if(frameCount < frameMaxCount)
				frameCount++;
			else
			{
				frameCount = 0;

				processMoveForPosition(curPosition, 0.25f, sendMoveListTownMax);
			}
        }
    }

	/// <summary>
	/// Only x and z are stored, but the distance test uses full 3D distance. Moving 0.05 per call
	/// in a dungeon adds a point on the third call (0.15 &gt; 0.1) and resets the start there.
	/// </summary>
	void processMoveForPosition(Vector3 curPosition, float divLen, int moveListMax)
	{
		if(startPosition == curPosition)
		{
			return;
		}
		if(Vector3.Distance(startPosition, curPosition) > divLen)
		{           
			addSendMoveData(new float[] { curPosition.x, curPosition.z }, moveListMax);
			startPosition = curPosition;
		}
	}

	/// <summary>
	/// The buffer is sent as soon as its count equals moveListMax.
	/// </summary>
	public void addSendMoveData(float[] fmoves, int moveListMax)
	{
		fSendMoveList.Add(fmoves);
		
		if (fSendMoveList.Count == moveListMax)
		{
			DirectSendMoveData();
		}
	}
    
    /// <summary>
    /// Pending moves are discarded, not sent, before the skill message. Only acts while a dungeon
    /// is playing.
    /// </summary>
    public void DirectSendSkillAttackData(float dirY, int skillNum)
    {
        if(!NonCreateSingleton<MultiDungeonManager>.Instance.IsDungeonPlaying) return;
        fSendMoveList.Clear();
        NonCreateSingleton<MultiDungeonManager>.Instance.SendSkillAttack(skillNum, dirY);
    }

    /// <summary>
    /// Needs comboAnimation for the class sent with the attack.
    /// </summary>
    public void DirectSendChainComboAttackData(float dirY, Constants.ChainComboEnum.E_AttackKey eAttackKey, int ComboIndex, int ComboNumber)
    {
        if(!NonCreateSingleton<MultiDungeonManager>.Instance.IsDungeonPlaying) return;

        fSendMoveList.Clear();
        NonCreateSingleton<MultiDungeonManager>.Instance.SendChainComboAttack(dirY, (byte)eAttackKey, ComboIndex, ComboNumber, comboAnimation.e_Class);
    }

    /// <summary>
    /// In town, pending moves are sent first so the dash starts from an up-to-date position. In a
    /// dungeon they are dropped instead.
    /// </summary>
    public void DirectSendDashData(float dirY, float duration = 0.4f, float speed = 9f, float delay = 0f)
    {     
        if(NonCreateSingleton<MultiTownManager>.Instance.IsPlayerBeTown)
        {
            DirectSendMoveData();
            NonCreateSingleton<MultiTownManager>.Instance.SendDash(dirY, duration, speed, delay);
        }
        else if(NonCreateSingleton<MultiDungeonManager>.Instance.IsDungeonPlaying)
        {
            fSendMoveList.Clear();
            NonCreateSingleton<MultiDungeonManager>.Instance.SendDash(dirY, duration, speed, delay);
        }            
    }

    /// <summary>
    /// Both branches forward the same values. Outside town and dungeon nothing is sent.
    /// </summary>
    public void DirectSendDashData(MultiDashData dashData)
    {
        if(NonCreateSingleton<MultiTownManager>.Instance.IsPlayerBeTown)
        {
            DirectSendDashData(dashData.dirY, dashData.dashDuration, dashData.dashSpeed, dashData.delay);
        }
        else if(NonCreateSingleton<MultiDungeonManager>.Instance.IsDungeonPlaying)
        {
            DirectSendDashData(dashData.dirY, dashData.dashDuration, dashData.dashSpeed, dashData.delay);
        }
    }

    /// <summary>
    /// Unlike the other senders this one has no mode check.
    /// </summary>
    public void DirectSendBreakFallData(float time, Vector2 position)
    {
        fSendMoveList.Clear();
        NonCreateSingleton<MultiDungeonManager>.Instance.SendPlayerBreakFall(time, position);
    }


    /// <summary>
    /// Resets startPosition to the current position so the next sample is measured from where the
    /// batch ended. Outside both modes the buffer is kept.
    /// </summary>
    public void DirectSendMoveData()
    {
        if(fSendMoveList.Count > 0)
        {
            if(NonCreateSingleton<MultiDungeonManager>.Instance.IsDungeonPlaying)
            {
                startPosition = this.transform.localPosition;
                NonCreateSingleton<MultiDungeonManager>.Instance.SendDungeonMoveData(fSendMoveList, myTransform); 
                fSendMoveList.Clear();
            }
            else if(NonCreateSingleton<MultiTownManager>.Instance.IsPlayerBeTown)
            {
                startPosition = this.transform.localPosition;
                NonCreateSingleton<MultiTownManager>.Instance.SendMoveDataShort(fSendMoveList);
                fSendMoveList.Clear();
            }
        }
    }

    #endregion

	#region PlayerInputEvent

    /// <summary>
    /// Wraps a received list in a queue entry; MultiMoveData stores that list itself.
    /// </summary>
    public void SetMultiMoves(List<float[]> fmoves)
    {
        SetMultiData(new MultiMoveData(fmoves));
    }

    /// <summary>
    /// Each received action first drops queued moves through SetDirectEvent, so the action is not
    /// delayed behind a stale path.
    /// </summary>
    public void OnDashEvent(float dirY, float duration = 0.4f, float speed = 9f, float delay = 0f)
    {
        SetDirectEvent();
        SetMultiData(new MultiDashData(dirY, duration, speed, delay));
    }

    public void OnChainComboAttakEvent(float dirY, float locX, float locY, float locZ, byte attackKey, int comboIndex, int comboNumber)
    {
        SetDirectEvent();
        SetMultiData(new MultiChainComboAttackData(dirY, locX, locY, locZ, attackKey, comboIndex, comboNumber));
    }

    public void OnSkillAttackEvent(float dirY, float locX, float locY, float locZ, int skillNumber)
    {
        SetDirectEvent();
        SetMultiData(new MultiSkillAttackData(dirY, locX, locY, locZ, skillNumber));
    }

    public void OnBreakFall(float time, float positionX, float positionY)
    {
        SetDirectEvent();
        SetMultiData(new MultiBreakFall(time, positionX, positionY));
    }

    /// <summary>
    /// Sets IsDirectGetQueueData only while the input state is InputAble; queued moves are removed
    /// in every case.
    /// </summary>
    void SetDirectEvent()
    {
        if(playerInput.eState == PlayerInput.EPlayerState.InputAble)
            playerInput.IsDirectGetQueueData = true;

        RemoveMoveMultiDatas();
    }

	#endregion

	#region MultiQueueData

	/// <summary>
	/// Common type for every queued event; the protected constructor allows only subclasses to be
	/// created.
	/// </summary>
	public abstract class MultiBaseData
	{
		protected MultiBaseData() { }
	}

    public class MultiMoveData : MultiBaseData
	{
		public List<float[]> moveXYList;

        public MultiMoveData(List<float[]> moves)
		{
			this.moveXYList = moves;
		}
	}

    /// <summary>
    /// Defaults match those of DirectSendDashData and OnDashEvent.
    /// </summary>
    public class MultiDashData : MultiBaseData
    {
        public float dirY;
        public float dashDuration = 0.4f;
        public float dashSpeed = 9f;
        public float delay = 0f;

        public MultiDashData(float dirY, float duration = 0.4f, float speed = 9f, float delay = 0f)
        {
            this.dirY = dirY;
            this.dashDuration = duration;
            this.dashSpeed = speed;
            this.delay = delay;
        }
    }

    public class MultiChainComboAttackData : MultiBaseData
    {
        public float dirY;
        public float locX;
        public float locY;
        public float locZ;
        public byte attackKey;
        public int comboIndex;
        public int comboNumber;        

        public MultiChainComboAttackData(float dirY, float locX, float locY, float locZ, byte attackKey, int comboIndex, int comboNumber)
        {
            this.dirY = dirY;
            this.locX = locX;
            this.locY = locY;
            this.locZ = locZ;
            this.attackKey = attackKey;
            this.comboIndex = comboIndex;
            this.comboNumber = comboNumber;
        }
    }

    public class MultiSkillAttackData : MultiBaseData
    {
        public float dirY;
        public float locX;
        public float locY;
        public float locZ;
        public int Num;

        public MultiSkillAttackData(float dirY, float locX, float locY, float locZ, int num)
        {
            this.dirY = dirY;
            this.locX = locX;
            this.locY = locY;
            this.locZ = locZ;
            this.Num = num;           
        }
    }

    public class MultiBreakFall : MultiBaseData
    { 
        public float time;
        public float locX;
        public float locY;
        
        public MultiBreakFall(float time, float locX, float locY)
        {
            this.time = time;
            this.locX = locX;
            this.locY = locY;
        }
    }

    void SetMultiData(MultiBaseData data)
    {
        multiBaseDatas.Enqueue(data);
    }
	
    /// <summary>
    /// Returns null when the queue is empty, so callers can poll each frame.
    /// </summary>
    public MultiBaseData GetNextMultiData()
    {  
		if(multiBaseDatas.Count == 0)
			return null;

		MultiBaseData bdata = multiBaseDatas.Dequeue();
        return bdata;
    }   

    /// <summary>
    /// Rebuilds the queue keeping only non-move entries, in their order: [Move, Dash, Move, Skill]
    /// becomes [Dash, Skill].
    /// </summary>
    public void RemoveMoveMultiDatas()
    {     
        if(multiBaseDatas.Count == 0) 
            return;

        Queue<MultiBaseData> tQueue = new Queue<MultiBaseData>();
        while(true)
        {
            if(multiBaseDatas.Count == 0) break;            
            MultiBaseData tdata = multiBaseDatas.Dequeue();
            if(!(tdata is MultiMoveData))
            {
                tQueue.Enqueue(tdata);
            }
            
        }

        multiBaseDatas = tQueue;
    }

	#endregion

	#region ResetData

    /// <summary>
    /// Vector2.zero converts to the origin, so the next sample is measured from (0,0,0).
    /// </summary>
    public void ResetData()
    {
        fSendMoveList.Clear();
        multiBaseDatas.Clear();
        startPosition = Vector2.zero;
    }

    void OnDestroy()
    {
        ResetData();
        fSendMoveList = null;
        multiBaseDatas = null;
    }
	#endregion

	#region Emoticon & Chat

    /// <summary>
    /// Created in Awake; OnDestroy sets it back to null.
    /// </summary>
    Queue<MultiBaseData> multiBaseDatas;
    PlayerInput playerInput;
	/// <summary>
	/// charNameSprite is the "AI Hp" child found in Awake and may be null.
	/// </summary>
	public void SetActiveCharNameGO(bool isActive)
	{
        if (charNameSprite == null) return;
        if (charNameSprite.activeSelf == isActive) return;

        charNameSprite.SetActive(isActive);
	}


    GameObject emoticon;
    tk2dSpriteAnimator emoticonAni;
    int indexEmoticon;
    /// <summary>
    /// Shows the emoticon only when the stored index is above 0, then plays or stops its animation
    /// to match.
    /// </summary>
    public void SetActiveEmoticonGO(bool isActive)
    {
        if (emoticon == null) return;

        if(isActive)
        {
            if(indexEmoticon > 0)
                emoticon.SetActive(true);
            else
                emoticon.SetActive(false);
        }
        else
        {
            emoticon.SetActive(false);
        }

        PlayEmoticon();
        
    }

	/// <summary>
	/// Creates the emoticon once under this transform, at zero local offset and unit scale, and
	/// leaves it hidden.
	/// </summary>
	void MakeEmoticon()
	{
        if(emoticon != null) return;

        emoticon = (GameObject)Instantiate(CharacterManager.Instance.GetEffects("Emoticon Status"));
        emoticon.transform.parent = myTransform;
        emoticon.transform.localPosition = Vector3.zero;
        emoticon.transform.localScale = Vector3.one;
        emoticon.name = "Emoticon Status";
        emoticonAni = emoticon.GetComponentInChildren<tk2dSpriteAnimator>();
        emoticon.SetActive(false);	
	}

    public void PlayerEmoticon(int index)
    {
        indexEmoticon = index;

        if(indexEmoticon > 0)
        {
            SetActiveEmoticonGO(true);
        }
        else
        {
            SetActiveEmoticonGO(false);
        }
    }

    /// <summary>
    /// The clip name pads the index to three digits: index 7 plays "Emoticon_Status_007".
    /// </summary>
    void PlayEmoticon()
    {
        if(indexEmoticon > 0)
        {
            emoticonAni.Play("Emoticon_Status_" + indexEmoticon.ToString("000"));
        }
        else
        {
            emoticonAni.Stop();
        }
    }

    UITextBox textbox;

    GameObject goChatBox;
    public void SetActiveGOChatBox(bool isActive)
    {
        if(goChatBox == null) return;
        if(goChatBox.activeSelf == isActive) return;

        goChatBox.SetActive(isActive);
    }

    /// <summary>
    /// Loads and attaches the chat box only once, hidden, and caches its UITextBox.
    /// </summary>
    void MakeChatBox()
    {
        if(goChatBox != null) return;

        goChatBox = Singleton<BundlePatchManager>.Instance.ResourcesLoadAndInstantiate<GameObject>("Public/UI/Chat/Chat Box");
        goChatBox.transform.parent = myTransform;
        goChatBox.transform.localPosition = Vector3.zero;
        goChatBox.transform.localScale = Vector3.one;

        goChatBox.name = "Chat Box";

        textbox = goChatBox.GetComponentInChildren<UITextBox>();
        goChatBox.SetActive(false);
    }

    /// <summary>
    /// Chat shows only in town or in a running dungeon. When no text box exists yet, it builds one
    /// and retries.
    /// </summary>
    public void SetChatBox(string text)
    {
        bool isCanChat = (LoadingManager.LevelIsTown || NonCreateSingleton<MultiDungeonManager>.Instance.IsDungeonPlaying);
        if(isCanChat)
        {
            if(textbox != null)
            {
                SetActiveGOChatBox(true);
                textbox.SetText(text);

                // Restarting the coroutine resets the timer, so the box stays up 4 seconds after
                // the latest message.
                StopCoroutine("AutoHideChatBox");
                StartCoroutine("AutoHideChatBox");
            }
            else
            {
                MakeChatBox();
                SetChatBox(text);
            }
        }
    }

    IEnumerator AutoHideChatBox()
    {
        yield return new WaitForSeconds(4f);

        SetActiveGOChatBox(false);
    }

	#endregion

	/// <summary>
	/// myTransform and both containers are set up before MakeEmoticon and MakeChatBox parent
	/// objects to it. startPosition starts at the spawn point so the first sample measures from
	/// there.
	/// </summary>
	void Awake()
	{
		myTransform = transform;
        comboAnimation = GetComponent<ChainComboAnimation>();

		multiBaseDatas = new Queue<MultiBaseData>();
        fSendMoveList = new List<float[]>(1000);

		/*AI Hp*/
		Transform tempTransform = myTransform.FindChild("AI Hp");
		if(tempTransform != null)
        {
            charNameSprite = tempTransform.gameObject;
        }

		MakeEmoticon();

        MakeChatBox();

		startPosition = myTransform.localPosition;

		playerInput = GetComponent<PlayerInput>();
	}
}
