/*
 * Keeps an elevator locked until every monster group is defeated, then carries the player, AI
 * player and pets through a chain of animations and releases them at the exit. A 2-second delay
 * starts a per-frame check of the monster groups. When the check passes, the entrance opens and a
 * second per-frame check waits for all riders to be ready. The riders are then parented to the
 * elevator and player control is turned off while the iTween events in EventName play in order.
 * When the last event ends, the riders are unparented, control is restored and the exit collider
 * becomes a trigger. The `isMove` flag spans the ride and drives `IsTargetAble`.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ElevatorBlockManager : TargetAbleBase {

	private Transform myTransform;
	public BlockEvent EntranceBlock;
	public BlockEvent ExitBlock;
	public BlockEvent EnterCheck;
	public List<Transform> MonsterGroup = new List<Transform>();
	public List<string> EventName = new List<string>();
	private Collider entranceColdier;
	/// <summary>
	/// Index into EventName of the iTween event that plays next; it only moves forward.
	/// </summary>
	private int eventNumber;
	private bool isMove=false;

	private GameObject myGameObject;
	private GameObject openEffect;
	private  GameObject moveEffect;

	private Transform tf_MyPet;
	private Transform tf_AIPet;

	private PlayerMovement mPlayerMovement;

	void Awake(){
		myTransform = transform;
		entranceColdier = EntranceBlock.GetComponent<Collider>() as Collider;
		eventNumber = 0;
		myGameObject = this.gameObject;

		openEffect = myTransform.FindChild ("OpenEffect").gameObject;
		openEffect.SetActive (false);

		moveEffect = myTransform.FindChild ("Art_BlockTrap_EF").gameObject;
		moveEffect.SetActive (false);
		
	}
	IEnumerator Start () {
		// Delay before the first defeat check runs.
		yield return new WaitForSeconds (2.0f);
		StartCoroutine ("MonsterDIeCheck");
	}

	/// <summary>
	/// Polled every frame until all groups count as defeated; a null entry is skipped and
	/// counts as a defeated group.
	/// </summary>
	IEnumerator MonsterDIeCheck(){
		int enemyGroupCount = 0;
		foreach(Transform tf in MonsterGroup){
			if(tf == null){
				enemyGroupCount++;
				continue;
			}

			int enemyDefeat = 0;

			// A slot counts as defeated when it has no child, or its first child is a registered
			// enemy whose AI is dead, or that child is unregistered and has no children or has a
			// dead registered enemy as its own first child. An unregistered child whose first
			// child is not registered never counts.
			for (int i=0; i<tf.childCount; i++) {
				if (tf.GetChild (i).childCount > 0) {
					GameObject obj = tf.GetChild (i).GetChild (0).gameObject;
					if (EnemyManager.Instance.GetEnemy (obj)!=null) {
						if(EnemyManager.Instance.GetEnemy (obj).m_AI.IsDie){
							enemyDefeat++;
						}
					} else {
						if(obj.transform.childCount>0&&
						   EnemyManager.Instance.GetEnemy (obj.transform.GetChild(0).gameObject)!=null){
							if(EnemyManager.Instance.GetEnemy (	obj.transform.GetChild(0).gameObject).m_AI.IsDie){
								enemyDefeat++;
							}
						}else if(obj.transform.childCount==0){
							enemyDefeat++;
						}
					}
				}else{
					enemyDefeat++;
				}
			}

			// A group with no slots counts as defeated, since 0 == 0. Example: 3 slots, one empty
			// and two holding dead enemies, gives 3 == 3.
			if(enemyDefeat==tf.childCount){
				enemyGroupCount++;
			}
		}	

		if(MonsterGroup.Count == enemyGroupCount){
			OpenEntrance();
		}else{
			yield return null;
			// The check restarts as a new coroutine each frame instead of looping in place.
			StartCoroutine ("MonsterDIeCheck");
		}
	}

	
	private void OpenEntrance(){
		// A trigger collider lets the player walk through the entrance.
		entranceColdier.isTrigger = true;
		isMove = true;

		openEffect.SetActive (true); // 입구 오픈 이펙트 활성화
		moveEffect.SetActive (true); // 이동중 이펙트 활성화

		StartCoroutine ("EntranceCheck");
	}
	
	IEnumerator EntranceCheck(){
		// The two rider checks run only when the player is inside. A rider that passes is parented
		// at once, even if the other check fails this frame.
		if(EnterCheck.PlayerState &&  AIPlayerEntranceCheck() && PetEntranceCheck()){
			// Parents a pet that is swapped mid-ride. OpenExit unsubscribes it.
			PetManager.Instance.OnChangePet += onChangePet;

			CharacterManager.Instance.PlayerTransform.parent = myTransform; // 플레이어 승강실에 탑승
			movePlayer(false);
			// Makes the entrance solid again behind the riders.
			entranceColdier.isTrigger = false;	
			StartCoroutine ("MoveElevator");

			SoundManager.Instance.PlayEffectLoop("Effect/Etc/ElevatorBlock");
		}else{
			yield return null;
			StartCoroutine ("EntranceCheck");
		}
	}

	private bool AIPlayerEntranceCheck(){
		// Passes when there is no AI player, or it is dead, or it is in range. A dead AI player is
		// still parented.
		if (BlockEvent.playerAI == null || 
			BlockEvent.playerAI.mPlayerHealth.IsDie || BlockEvent.playerAI.IsNearRange()) {

			if(BlockEvent.playerAI!=null)
				BlockEvent.tfPlayerAI.parent = myTransform; // AIPlayer 탑승

			return true;
		}
		return false;
	}

	private bool PetEntranceCheck(){
		PetAI petAI_MyPet = PetManager.Instance.GetPetAI (SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID, false);
		PetAI petAI_AiPet = null;

		bool isMyPetPass = false, isAIPetPass = false;

		if (BlockEvent.playerAI != null) {
			petAI_AiPet = PetManager.Instance.GetPetAI (BlockEvent.playerAI.GetComponent<FriendData>().CharacterID, true);
		}

		// Each pet passes if it is absent or its Forward is none, and a passing pet is parented
		// right away.
		if (petAI_MyPet == null && petAI_AiPet == null) {	// 내펫,AI펫 없음

			return true;
		}else if( petAI_MyPet == null || petAI_MyPet.GetComponent<CharacterMovement>().Forward == CharacterMovement.E_Forwad.none)
		{ // 내펫 없음 or 내펫 정지

			if(petAI_MyPet!=null){
				tf_MyPet = petAI_MyPet.transform;
				tf_MyPet.parent = myTransform;	 //내펫
			}
			isMyPetPass = true;
		} 
		
		if( petAI_AiPet == null || petAI_AiPet.GetComponent<CharacterMovement>().Forward == CharacterMovement.E_Forwad.none)
		{// AI펫 없음 or AI펫 정지

			if(petAI_AiPet!=null){
				tf_AIPet = petAI_AiPet.transform;
				tf_AIPet.parent = myTransform; // AI펫
			}
			isAIPetPass = true;
		} 

		if (isMyPetPass && isAIPetPass) {
			return true;
		}

		return false;
	}


	private void onChangePet(int index){
		// Throws if GetPetAI returns null for the new pet.
		tf_MyPet = PetManager.Instance.GetPetAI (SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID, false).transform;
		tf_MyPet.parent = myTransform;	 //내펫
	}



	IEnumerator MoveElevator(){
		iTweenEvent iEvent = iTweenEvent.GetEvent( this.gameObject, EventName[eventNumber] );	// 다음 애니메이션 event 찾음
		iEvent.Play();

		yield return new WaitForSeconds ((float)iEvent.Values["time"]);
		// The post-increment compares the old index. With 3 names, the event at index 2 finishing
		// gives 2 == 2, so the exit opens.
		if(eventNumber++==EventName.Count-1){
			OpenExit();
		}else{
			StartCoroutine ("MoveElevator");
		}
	}



	private void OpenExit(){
		CharacterManager.Instance.PlayerTransform.parent = null;  // 주인공 엘리베이터에서 내리기 
		movePlayer(true);

		if(BlockEvent.playerAI != null)
			BlockEvent.tfPlayerAI.parent=null;	// AIPlayer 하차

		if(tf_MyPet)
			tf_MyPet.parent=null;

		if(tf_AIPet)
			tf_AIPet.parent=null;

		var autoTargeting = CharacterManager.Instance.Player.GetComponent<AutoTargeting> ();
		if (autoTargeting.IsAutoAttack == true) {
			autoTargeting.StopTargeting ();		// 엘리베이터 하차시 오토 타겟팅 취소
		}

		PetManager.Instance.OnChangePet -= onChangePet;

		ExitBlock.GetComponent<Collider>().isTrigger = true;	// 출구 오픈

		isMove = false;
		moveEffect.SetActive (false);	// 이동중 이펙트 비활성화

		SoundManager.Instance.StopEffectLoop ("Effect/Etc/ElevatorBlock");
	}

	private void movePlayer(bool isMove){
		// If PlayerTransform is missing, the reference from an earlier call is used.
		if(CharacterManager.Instance.PlayerTransform)
		   mPlayerMovement = CharacterManager.Instance.PlayerTransform.GetComponent<PlayerMovement>() as PlayerMovement;

		if(mPlayerMovement==null){		
			return; 
		}
		mPlayerMovement.isControllable = isMove;
	}
	/// <summary>
	/// Targetable only during the ride and while active.
	/// </summary>
	public override bool IsTargetAble() {
		return isMove && myGameObject.activeInHierarchy;
	}

	public override bool IsAttackAble() {
		return false;
	}

	protected override TargetAbleBase.E_TargetType GetMyType() {
		return TargetAbleBase.E_TargetType.Elevator;
	}
}
