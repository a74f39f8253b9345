/*
 * Builds, re-dresses and positions character models for the local player, an AI helper and other
 * players, and also pauses and resumes play. A character is assembled by instantiating an "armor"
 * body prefab and parenting face, hair, helmet, weapon, shield and mantle prefabs to named bones
 * inside it. Part names come from SaveDataManager's player data when no FriendData is passed, and
 * from the FriendData component otherwise. AnimationAndEffectSetting then replaces the body's
 * clips with characterAnimationList plus the Common set, adds a shadow, places the body under its
 * owner, sets layers and initializes the owner's player components. animationDic is filled by the
 * LoadResource coroutine and is read by every build, which indexes its Common entry directly.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using static Constants.ItemEnum;
using static Constants.ChainComboEnum;
using static Constants.InvenEnum;
using static Constants.PetEnum;
using JobSystem;

public class CharacterManager : UnityEngine.MonoBehaviour {
	#region Variables
	// 전역 변수 또는 함수가 접근할 수 있는 싱글턴 객체/////////////////
	private CharacterManager() { } // force use of singleton creation functions
	/// <summary>
	/// Set only in Awake and cleared in OnApplicationQuit. Nothing creates the component on demand,
	/// so Instance stays null until a CharacterManager has awakened in a scene.
	/// </summary>
	private static CharacterManager instance = null;
	// Returns the one singleton instance of this class.
	public static CharacterManager Instance {
		get {
			return instance;
		}
	}

	/// <summary>
	/// Clearing the static reference on quit makes later Instance reads during shutdown return null
	/// rather than a destroyed component.
	/// </summary>
	void OnApplicationQuit() {
		instance = null;
	}
	///////////////////////////////////////////////////////

	
	private GameObject player;
	/// <summary>
	/// The getter lazily caches the first object tagged "Player" and returns null when none exists.
	/// The setter destroys a different previous player before replacing it and marks the new one
	/// DontDestroyOnLoad, so it survives scene changes and OnLevelWasLoaded can move it to each new
	/// scene's marker.
	/// </summary>
	public GameObject Player {
		get {
			// Unity's overloaded == treats a destroyed object as null, so after the cached player
			// is destroyed the next read searches by tag again.
			if (player == null) {
				player = GameObject.FindWithTag("Player");
			}
			
			return player;
		}
		set {
			// 플레이어 초기화
			if (player && player != value)
				Destroy(player);

			player = value;
			// Persisting the player across loads is what lets CreatePlayer skip instantiation and
			// only rebuild the body on later calls.
			DontDestroyOnLoad(player);
		}
	}
	
	private Transform playerTransform;
	/// <summary>
	/// Refreshed from Player on every read; when Player is null the last cached transform is
	/// returned unchanged.
	/// </summary>
	public Transform PlayerTransform {
		get {
			if (Player != null)
				playerTransform = Player.transform;
			
			return playerTransform;
		}
	}

	/// <summary>
	/// This getter and the four after it read the private player field, not the Player property, so
	/// they return null until Player has been resolved at least once by its getter or setter.
	/// </summary>
	public PlayerHealth m_PlayerHealth {
		get {
			if (player != null)
				return player.GetComponent<PlayerHealth>();

			return null;
		}
	}

	public PlayerAnimation m_PlayerAnimation {
		get {
			if (player != null)
				return player.GetComponent<PlayerAnimation>();

			return null;
		}
	}

	public SkillAnimation m_SkillAnimation {
		get {
			if (player != null)
				return player.GetComponent<SkillAnimation>();

			return null;
		}
	}

	public CharacterStatus m_CharacterStatus {
		get {
			if (player != null)
				return player.GetComponent<CharacterStatus>();

			return null;
		}
	}

	public PlayerEffect m_PlayerEffect {
		get {
			if (player != null)
				return player.GetComponent<PlayerEffect>();

			return null;
		}
	}
	
	private PlayerInput m_PlayerInput = null;
	/// <summary>
	/// Caches the PlayerInput found on the player field; the field must already be set, because
	/// GetComponent is called on it directly. The setter lets callers replace or clear the cache.
	/// </summary>
	public PlayerInput playerInput {
		get {
			if (m_PlayerInput == null) {
				m_PlayerInput = player.GetComponent<PlayerInput>();
			}
			
			return m_PlayerInput;
		}

		set {
			m_PlayerInput = value;
		}
	}

	/// <summary>
	/// 캐릭터의 직업에 따른 함수를 실행한다
	/// </summary>
	private JobSystem.BaseJob characterJob = null;
	/// <summary>
	/// The cached job is rebuilt whenever its E_Class no longer matches ChainComboManager's current
	/// class, so a class change made elsewhere takes effect on the next read without any explicit
	/// reset.
	/// </summary>
	public JobSystem.BaseJob CharacterJob {
		get {
			if (characterJob == null || characterJob.E_Class != ChainComboManager.Instance.e_Class) {
				characterJob = JobSystem.BaseJob.GetJob(ChainComboManager.Instance.e_Class);
			}

			return characterJob;
		}
	}

	/// <summary>
	/// 캐릭터의 움직에 따른 애니매이션 값들이 들어있다.
	/// </summary>
	private List<AnimationClip> characterAnimationList = new List<AnimationClip>();

	/// <summary>
	/// 무기 타입과 해당 애니매이션 클립들이 분류 되어 있다.
	/// </summary>
	private Dictionary<E_AnimationType, List<AnimationClip>> animationDic = new Dictionary<E_AnimationType, List<AnimationClip>>();

	/// <summary>
	/// Keys of animationDic, one per animation folder; LoadResource adds exactly one entry for each
	/// of the eleven values.
	/// </summary>
	public enum E_AnimationType {
		Common, 
		FigCommon, 
		FigHand, 
		OneHand, 
		TwoHand, 
		MagCommon, 
		MagHand, 
		SttafAndSpear, 
		ThiCommon, 
		ThiHand, 
		ClawAndKatar
	};
	
	/// <summary>
	/// 플레이어가 인트로 뷰에 있는지 확인 
	/// </summary>
	public bool IsIntro { get; set; }
	
	/// <summary>
	/// One-shot spawn override consumed by WaitForPlayerPosition in town levels. Vector3.zero
	/// doubles as "unset", so the override is ignored when it is left at the origin, and it is
	/// reset to zero and identity once it has been used.
	/// </summary>
	public Vector3 SetPosition = Vector3.zero;
	public Quaternion SetRotation = Quaternion.identity;
	
	/// <summary>
	/// Static and captured lazily by GamePause. A value of 0 means "not captured yet", so the first
	/// GamePause call that sees a non-zero Time.timeScale records it as the value to restore.
	/// </summary>
	private static float defaultTimeScale = 0;
	#endregion
	
	#region System
	/// <summary>
	/// The first instance to awake becomes the singleton. Any later duplicate destroys its whole
	/// root hierarchy, not just this component, and returns before doing anything else.
	/// </summary>
	void Awake() {
		if (instance == null) {
			instance = this;
		}
		else if (instance != this) {
			Destroy(transform.root.gameObject);
			return;
		}
	}
	
    /// <summary>
    /// Runs after each scene load. Town levels reload inventory, usable items, skills and
    /// achievements and refresh two battle UI windows. Every scene except "Char_Create" and
    /// "ManagerLoading" then snaps the persistent player to the object tagged PlayerPosition, if
    /// one exists, and re-initializes its components.
    /// </summary>
    void OnLevelWasLoaded(int level) {
        // 컨셉 타운인 경우에만 갱신
        if (LoadingManager.LevelIsTown) {
            InventoryManager.Instance.Reload();
            UsableItemManager.Instance.Reset();
            SkillManager.Instance.Reset();
            AchievementManager.Instance.Init();

            // UI 갱신
            UIManagerBase<BattleUIManager>.Instance.m_BattleExpWindow.UpdateData();
            UIManagerBase<BattleUIManager>.Instance.m_BattleStatusWindow.UpdateData();
        }

        // 캐릭터 위치지정
        if (LoadingManager.loadedLevelName != "Char_Create") {
            if (LoadingManager.loadedLevelName != "ManagerLoading") {
                GameObject goPosition = GameObject.FindWithTag("PlayerPosition");
                if (goPosition != null) {
                    Transform tfPosition = goPosition.transform;
                    // Parenting to the marker and zeroing the local pose copies the marker's world
                    // position and rotation; reparenting to the marker's parent afterwards keeps
                    // that world pose while detaching the player from the marker itself.
                    PlayerTransform.parent = tfPosition;    // 부모자식 관계를 맺은후 초기화하면 1프레임 동안만 위치가 변하고 다시 원상복귀 된다.
                    PlayerTransform.localPosition = Vector3.zero;
                    PlayerTransform.localRotation = Quaternion.identity;
                    PlayerTransform.parent = tfPosition.parent;
                    // Gravity stays off until WaitForPlayerPosition finishes, so the player does
                    // not fall during the 0.1 second wait before the pose is applied again.
                    Player.GetComponent<PlayerMovement>().IgnoreGravity = true;
                    StartCoroutine(WaitForPlayerPosition(tfPosition));

                    // 플레이어 Position에 들어있던 AudioListener 삭제
                    AudioListener alPosition = goPosition.GetComponent<AudioListener>();
                    if (alPosition != null)
                        Destroy(alPosition);

                    // 새로 바뀐 Player의 구성요소 초기화
                    Player.GetComponent<PlayerAnimation>().Init();
                    // The components are re-initialized after the move, in the order animation,
                    // effect, attack, health; PlayerEffect receives no FriendData here.
                    Player.GetComponent<PlayerEffect>().Init(null);
                    Player.GetComponent<PlayerAttack>().Init();
                    Player.GetComponent<PlayerHealth>().Init();
                }
            }
        }
    }

    // 플레이어 캐릭터가 로드된후 초기화시 위치가 원상 복귀 될수있으니 딜레이 줬다가 마무리로 다시 위치 수정
    private IEnumerator WaitForPlayerPosition(Transform tfPosition) {
        // The 0.1 second delay lets the loaded character finish its own initialization before the
        // final pose is written, which the comment above gives as the reason for the second pass.
        yield return new WaitForSeconds(0.1f);

        // Example: after a town load with SetPosition set to a non-zero point, the player is
        // placed there and the override is reset, so the next load uses the marker again. In any
        // other case the marker snap from OnLevelWasLoaded is repeated.
        if (LoadingManager.LevelIsTown && SetPosition != Vector3.zero) {
            PlayerTransform.position = SetPosition;
            PlayerTransform.rotation = SetRotation;
            SetPosition = Vector3.zero;
            SetRotation = Quaternion.identity;
        } else {
            PlayerTransform.parent = tfPosition;
            PlayerTransform.localPosition = Vector3.zero;
            PlayerTransform.localRotation = Quaternion.identity;
            PlayerTransform.parent = tfPosition.parent;
        }

        // Gravity is restored in both branches, so every snap that turned it off turns it back on.
        Player.GetComponent<PlayerMovement>().IgnoreGravity = false;
    }
	#endregion

	#region Item
	/// <summary>
	/// Re-dresses the character found by tag with one item and returns false if the part could not
	/// be built. The switch routes each item type to a change helper. Every path, including the
	/// failing default, then finds the body through findArmor and re-applies the layer to its
	/// parent tree, so an object with that tag and an "armor" child is expected to exist.
	/// </summary>
	public bool ChangeItem(string itemName, string tag, int layer, bool isUI, E_ITEM_TYPE type, bool isCostumeWeapon = false) {
		bool isChange = true;

		switch (type) {
			case E_ITEM_TYPE.OneHand:
			case E_ITEM_TYPE.TwoHand:
			case E_ITEM_TYPE.Staff: 
			case E_ITEM_TYPE.Spear: 
			case E_ITEM_TYPE.Claw:
            case E_ITEM_TYPE.Katar:
				// Real weapons go straight to changeWeapon, which mounts the prefab according to
				// this type.
				isChange = changeWeapon(itemName, tag, layer, isUI, type);
			break;
			// For a costume weapon, the equipped real weapon decides both the name prefix and the
			// mount. Example: with a Katar equipped, createCostumeWeapon prefixes the costume icon
			// with "Clw_", the type becomes Katar and is then switched to Claw, so the costume is
			// mounted on both hand bones like a claw. With no real weapon, the job's default
			// weapon type and name are used.
			case E_ITEM_TYPE.CoustumeWeapon:
                ItemData.Item decoWeaponItem = null;
                if (SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.EquipItemDic.ContainsKey(EquipTarget.Weapon)) {
                    decoWeaponItem = SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.EquipItemDic[EquipTarget.Weapon].GetItemData;
                }
                createCostumeWeapon(decoWeaponItem, ref itemName);

                if (decoWeaponItem != null) {
                    type = decoWeaponItem.E_Type;

                    // The Katar-to-Claw switch only applies when createCostumeWeapon left a
                    // non-empty name; an empty name keeps Katar, and changeWeapon then rebuilds
                    // the weapon from save data.
                    if (!string.IsNullOrEmpty(itemName) && decoWeaponItem.E_Type == E_ITEM_TYPE.Katar) {
                        type = E_ITEM_TYPE.Claw;
                    }
                } else {
                    type = CharacterJob.DefaultWeaponType;
                }
                
                isChange = changeWeapon(itemName, tag, layer, isUI, type);
			break;
			case E_ITEM_TYPE.Helmet: 
                // Helmet changes also rebuild hair, because the helmet's first child chooses the
                // hair variant.
                isChange = changeHelmet(itemName, tag); 
            break;
			case E_ITEM_TYPE.Backpack:
                isChange = changeMantle(itemName, tag, layer, isUI);
                break;
			case E_ITEM_TYPE.Armor:
			case E_ITEM_TYPE.CostumeArmor:
				// Armor changes re-mount the existing weapons on the new body, so the equipped
				// weapon's type is read here to choose the bones; NONE is later replaced by the
				// job default inside changeArmor.
				E_ITEM_TYPE wType = E_ITEM_TYPE.NONE;
				if (SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.EquipItemDic.ContainsKey(EquipTarget.Weapon)) {
					wType = SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.EquipItemDic[EquipTarget.Weapon].GetItemData.E_Type;
				}

				// A Katar is only treated as a Claw when the caller says a costume weapon is worn,
				// matching how costume katars are mounted elsewhere.
				if (isCostumeWeapon && wType == E_ITEM_TYPE.Katar) {
					wType = E_ITEM_TYPE.Claw;
                }

                // AniSetting refreshes characterAnimationList from the current job, and
                // changeArmor passes that list to AnimationAndEffectSetting for the new body.
                AniSetting();               // 새로고침 켄테이너 아이템 착용시에 애니메이션이 제대로 동작 안하기 때문에 동작하도록 수정함
				isChange = changeArmor(itemName, tag, layer, wType, isUI);
			break;
			case E_ITEM_TYPE.Shield: isChange = changeShield(itemName, tag); break;
			case E_ITEM_TYPE.HairMale:
			// A named hair item always gets color "0" for its texture, while a null name passes a
			// null color, so changeHair rebuilds the hair from the saved hair and hair color.
			case E_ITEM_TYPE.HairFemale: isChange = changeHair(itemName != null ? itemName : null, tag, itemName != null ? "0" : null);break;
			
			case E_ITEM_TYPE.FaceMale:
			case E_ITEM_TYPE.FaceFemale: isChange = changeFace(itemName, tag); break;
			// Unsupported types report failure, but the layer reset below still runs on the
			// current body.
			default: isChange = false; break;
		}
		GameObject armor = findArmor(tag);
		// The layer is set on the armor's parent and all of its descendants, which also covers
		// parts attached during this call.
		SetLayerRecursively(armor.transform.parent, layer);
		
		if (!isChange) {
			Constants.LogError("아이템 변경에 실패하였습니다: " + itemName);
		}
		
		return isChange;
	}
	
	/// <summary>
	/// Dye and both hair types go through changeHair with an explicit color; hairName picks the
	/// model and itemName is used only in the error message. Every other type is forwarded to
	/// ChangeItem with isCostumeWeapon left false.
	/// </summary>
	public bool ChangeBeaty(string itemName, string hairName, string color, string tag, int layer, bool isUI, E_ITEM_TYPE type) {
		if (type == E_ITEM_TYPE.Dye || type == E_ITEM_TYPE.HairFemale || type == E_ITEM_TYPE.HairMale) {
			if (changeHair(hairName, tag, color)) {
				GameObject armor = findArmor(tag);
				SetLayerRecursively(armor.transform.parent, layer);
				return true;
			}
			else {
				Constants.LogError("아이템 변경에 실패하였습니다: " + itemName);
				return false;
			}
		}
		else {
			return ChangeItem(itemName, tag, layer, isUI, type);
		}
	}
	#endregion
	
	#region Create
	/// <summary>
	/// 친구 캐릭터 생성(UIFriendSlot에서 사용됨)
	/// </summary>
	public void CreateCharacter(GameObject playerGO, int layer, bool isUI = false, bool isIdle = true, FriendData fd = null) {
		// Both overloads rebuild a whole character through createCharacter; this one targets a
		// given object, the next one the object found by tag.
		createCharacter(null, layer, isUI, isIdle, fd, playerGO);
	}
	
	public void CreateCharacter(string tag, int layer, bool isUI = false, bool isIdle = true, FriendData fd = null) {
		createCharacter(tag, layer, isUI, isIdle, fd, null);
	}

	/// <summary>
	/// [다른 유저 정보 창] 전체 적용된 정보로 캐릭터 생성
	/// </summary>
	/// <param name="goPlayer"> 기존의 캐릭터 오브젝트 </param>
	/// <param name="isIdle"> 해당 캐릭터 idle 터치여부 </param>
	/// <param name="isUI"> PlayerUI인지 Player인지 </param>
	public void CreateCharacterWithFriendData(GameObject goPlayer, bool isIdle, bool isUI) {
		// Rebuilds another user's full character inside goPlayer. All of its children are
		// scheduled for destruction first, and the layer is PlayerUI or Player depending on isUI.
		// When goPlayer carries no FriendData, the call falls back to CreateCharacter with a null
		// FriendData, which builds from the local player's save data.
		if(goPlayer == null) {
			Constants.LogError("오브젝트가 없거나 FriendData가 존재하지 않습니다.");
			return;
		}

		// 오브젝트 초기화
		foreach( Transform child in goPlayer.transform ) {
			Destroy(child.gameObject);
		}

		int layer = isUI ? LayerMask.NameToLayer("PlayerUI") : LayerMask.NameToLayer("Player");
		FriendData fd = goPlayer.GetComponent<FriendData>();
		
		if (fd != null) {
			// Parse runs before AniSetting and characterCreateAndSetting, which both read fd's
			// class and equipment.
			fd.Parse();
			AniSetting(fd);

			GameObject armor = null;
			characterCreateAndSetting(out armor, fd.CharacterClass, fd);

			Transform tfArmor = armor.transform;
			// The tag is null and goPlayer is passed as the owner, so AnimationAndEffectSetting
			// uses goPlayer instead of a tag search.
			AnimationAndEffectSetting(tfArmor, fd.CharacterClass, null, layer, isUI, isIdle, fd, goPlayer);
		} else {
			CreateCharacter(goPlayer, layer, isUI, isIdle, fd);
		}
	}
	
	/// <summary>
	/// If no player exists, the "Player" prefab is instantiated at the PlayerPosition marker. If
	/// one exists, only its "armor" child is removed, so the root and its components are reused. In
	/// both cases the body is rebuilt from save data and attached through the "Player" branch of
	/// AnimationAndEffectSetting.
	/// </summary>
	public void CreatePlayer() {
		if (Player == null) {
            // 캐릭터 생성
            GameObject goPosition = GameObject.FindWithTag("PlayerPosition");
			if (goPosition != null) {
				Transform tfPosition = goPosition.transform;
				// Assigning through the Player setter marks the new object DontDestroyOnLoad.
				Player = Instantiate(GetCharacters("Player"), tfPosition.position, tfPosition.rotation) as GameObject;
				PlayerTransform.parent = tfPosition;	// 부모자식 관계를 맺은후 초기화하면 1프레임 동안만 위치가 변하고 다시 원상복귀 된다.
				PlayerTransform.localPosition = Vector3.zero;
				PlayerTransform.localRotation = Quaternion.identity;
                PlayerTransform.parent = tfPosition.parent;

                // 플레이어 Position에 들어있던 AudioListener 삭제
                // 오디오 리스너가 둘이 되는 관계로 에러 발생
                AudioListener alPosition = goPosition.GetComponent<AudioListener>();
                if (alPosition != null)
                    Destroy(alPosition);
			}
		} else if (Player != null) {
			// isPlayer true removes only the "armor" child, keeping the root's movement, health
			// and other components.
			DestroyCharacter(Player, true);
		}

		GameObject armor = null;
		// The animation list must be refreshed before AnimationAndEffectSetting reads it at the
		// end of this method.
		AniSetting();
		characterCreateAndSetting(out armor, SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Class);
		Transform tfArmor = armor.transform;
		AnimationAndEffectSetting(tfArmor, SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Class, "Player", LayerMask.NameToLayer("Player"));
	}
	
	public void CreateUIPlayer(bool isIdle = true) {
		// Rebuilds the object tagged "UIPlayer" on the PlayerUI layer, then asks
		// MissionUIPlayerManager to refresh when that manager exists.
		createCharacter("UIPlayer", LayerMask.NameToLayer("PlayerUI"), true, isIdle);
		if (MissionUIPlayerManager.Instance) {
            MissionUIPlayerManager.Instance.UpdatePlayer();
        }
    }
	
	/// <summary>
	/// 캐릭터의 없는 부분을 기본 캐릭터를 만든다
	/// </summary>
	public void CreateDefaultCharacter(E_Class e_class, string tag = "PlayerPosition", int layer = -99) {
        // -99 is the "not given" sentinel, since LayerMask.NameToLayer is not a compile-time
        // constant and so cannot be a parameter default; it resolves to the Default layer.
        if (layer == -99) {
            layer = LayerMask.NameToLayer("Default");
        }

        // NONE means "the saved character's class".
        if (e_class == E_Class.NONE) {
            e_class = SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Class;
        }
       
        BaseJob job = JobSystem.BaseJob.GetJob(e_class);

		// Clears every child of the tagged object before the default body is built.
		DestroyCharacter(tag);
        GameObject armor = null;
        GameObject helmet = null;
        GameObject face = null;
        GameObject hair = null;
      
		// isDefault true makes createArmor, createFace and createHair ignore equipped costumes and
		// items and use the job's default names, while createHelmet returns no helmet, so the hair
		// is never shortened by a helmet.
		createArmor(out armor, e_class, null, true);    // 켄테이너에서 아이템을 입지 않아도 나타나는 기본 형태
		Transform tfArmor = armor.transform;

		createHelmet(out helmet, null, true);

        createFace(out face, e_class, null, true);      // 얼굴
		createHair(helmet, out hair, e_class, null, true);  // 모자가 없다면 머리카락을 착용
   
		// The null helmet transform is passed on, and objLinkSetting skips null objects.
		objLinkSetting(tfArmor, helmet != null ? helmet.transform : null, "p_pt_hem");
		objLinkSetting(tfArmor, face.transform, "p_pt_face");
		objLinkSetting(tfArmor, hair.transform, "p_pt_hair");
		characterAnimationList = job.GetAniList(animationDic, true);
		// isUI is true here, so with the default "PlayerPosition" tag the body is placed under a
		// new "Defalut Player" child of the marker.
		AnimationAndEffectSetting(tfArmor, e_class, tag, layer, true);
	}
	
    /// <summary>
    /// 직업 정보에 데이터가 없더라도 기본적인 [현재 플레이어 캐릭터를 리턴함]
    /// </summary>
    public void CreateDefaultCharacter(string tag = "PlayerPosition", int layer = -99) {
        CreateDefaultCharacter(Constants.ChainComboEnum.E_Class.NONE, tag, layer);
    }

	/// <summary>
	/// First half of a two-step AI helper setup. An existing AIPlayer object is reused after
	/// stripping its body parts; otherwise the support prefab is spawned at +1 on world x from the
	/// player, or the PvP prefab at +3. fd is returned so the caller can fill it before calling
	/// CreateAIPlayerNext.
	/// </summary>
	public void CreateAIPlayer(out FriendData fd, out GameObject aiPlayer, bool isSupport = true) {
        // Needed because the AIPlayer object may be reused, so old body parts must go before a new
        // body is added.
        DestroyFriendCharacter();

		aiPlayer = GameObject.FindWithTag("AIPlayer");
		if (aiPlayer == null) {
			if (isSupport) {
				aiPlayer = Instantiate(GetCharacters("AI Player"), new Vector3(PlayerTransform.position.x + 1, PlayerTransform.position.y, PlayerTransform.position.z), PlayerTransform.rotation) as GameObject;
			}
			else {
				aiPlayer = Instantiate(GetCharacters("AI Player PvP"), new Vector3(PlayerTransform.position.x + 3, PlayerTransform.position.y, PlayerTransform.position.z), PlayerTransform.rotation) as GameObject;
			}
		}

		fd = aiPlayer.GetComponent<FriendData>();
		if (fd == null) {
			// A FriendData is added when the prefab lacks one, so fd is never null on return.
			fd = aiPlayer.AddComponent<FriendData>();
		}

		fd.IsSupport = isSupport;
	}
	
	/// <summary>
	/// Second half of the AI setup: reads status from fd, sets support or fight mode, builds the
	/// body under aiPlayer and then creates or removes the pet keyed by fd.CharacterID.
	/// </summary>
	public void CreateAIPlayerNext(FriendData fd, GameObject aiPlayer) {
		aiPlayer.GetComponent<CharacterStatus>().ReadStatusFriend(fd, true);
		aiPlayer.GetComponent<PlayerAI>().e_AIMode = fd.IsSupport ? PlayerAI.E_AIMode.PlayerSupport : PlayerAI.E_AIMode.PlayerFight;

        GameObject armor = null;
        AniSetting(fd);
        characterCreateAndSetting(out armor, fd.CharacterClass, fd);

        Transform tfArmor = armor.transform;
        // The body is parented here because the fd branch of AnimationAndEffectSetting, which the
        // "AIPlayer" tag reaches, initializes components but does not move the armor.
        tfArmor.parent = aiPlayer.transform;
        tfArmor.localPosition = Vector3.zero;
        tfArmor.localRotation = Quaternion.identity;
        tfArmor.localScale = Vector3.one;
		AnimationAndEffectSetting(tfArmor, fd.CharacterClass, "AIPlayer", LayerMask.NameToLayer("Player"), false, false, fd);

		if (fd.m_petData != null) {
			NonCreateSingleton<PetManager>.Instance.CreatePet(fd.CharacterID, fd.m_petData, true, false, 0);
		}
		else {
			NonCreateSingleton<PetManager>.Instance.DestroyPet(fd.CharacterID, true);
		}
	}

	/// <summary>
	/// Spawns the prefab whose name is the tag; unlike CreateAIPlayer, no FriendData is added, so
	/// the prefab must already carry one.
	/// </summary>
	public void CreateMultiPlayer(out FriendData fd, out GameObject multiPlayer, Vector3 local, Quaternion quat, string tag = "Multi Player", bool isSupport = false) {
		multiPlayer = Instantiate(GetCharacters(tag), local, quat) as GameObject;
		
		fd = multiPlayer.GetComponent<FriendData>();
        fd.IsSupport = isSupport;
    }
	
	/// <summary>
	/// Like CreateAIPlayerNext, but the owner object is passed in. With the default "Multi Player"
	/// tag, AnimationAndEffectSetting only initializes animation and layers, while "Multi Player2"
	/// also initializes effect, attack, health and status.
	/// </summary>
	public void CreateMultiPlayerNext(FriendData fd, GameObject multiPlayer, string tag = "Multi Player") {
        GameObject armor = null;
        AniSetting(fd);
        characterCreateAndSetting(out armor, fd.CharacterClass, fd);

        Transform tfArmor = armor.transform;
        tfArmor.parent = multiPlayer.transform;
        tfArmor.localPosition = Vector3.zero;
        tfArmor.localRotation = Quaternion.identity;
        tfArmor.localScale = Vector3.one;
		
		AnimationAndEffectSetting(tfArmor, fd.CharacterClass, tag, LayerMask.NameToLayer("Player"), false, true, fd, multiPlayer);

		if (fd.m_petData != null) {
			NonCreateSingleton<PetManager>.Instance.CreatePet(fd.CharacterID, fd.m_petData, false, false, 0);
		}
		else {
			NonCreateSingleton<PetManager>.Instance.DestroyPet(fd.CharacterID, false);
		}
	}

	/// <summary>
	/// Rebuilds a multiplayer body on the object that carries fd. CharacterStatus is refreshed from
	/// fd for every tag except "Multi Player", and the name and emoticon displays are switched on
	/// after the body is attached.
	/// </summary>
	public void CreateMultiPlayerNexting(FriendData fd, PlayerMulti multi, string tag = "Multi Player") {
		if (tag != "Multi Player") {
			multi.GetComponent<CharacterStatus>().ReadStatusFriend(fd, true);
		}

		GameObject armor = null;
        GameObject multiPlayer = fd.gameObject;

        AniSetting(fd);
		characterCreateAndSetting(out armor, fd.CharacterClass, fd);
		armor.SetActive(false);		// 캐릭터의 부모가 irisObject 이므로 조명 레이어나 포스트 프로세스 Shader의 이미지 효과 발생시 원하지 않는 모습을 보이고 있었음
									// => 부모는 활성화 상태에서 armor를 비활성했다가, 부모 오브젝트를 비활성/활성화한 후 다시 armor를 활성화하면 서버가 이미지 효과 무시
		Transform tfArmor = armor.transform;
        tfArmor.parent = multiPlayer.transform;
        tfArmor.localPosition = Vector3.zero;
        tfArmor.localRotation = Quaternion.identity;
		tfArmor.localScale = Vector3.one;

		// The body is active again before AnimationAndEffectSetting plays clips on it.
		armor.SetActive(true);
		multi.SetActiveCharNameGO(true); // 친구의 닉네임 보이게
		multi.SetActiveEmoticonGO(true);	// 친구의 이모티콘 창 보이게

		AnimationAndEffectSetting(tfArmor, fd.CharacterClass, tag, LayerMask.NameToLayer("Player"), false, true, fd, multiPlayer);
		if (fd.m_petData != null) {
			NonCreateSingleton<PetManager>.Instance.CreatePet(fd.CharacterID, fd.m_petData, false, false, 0);
		}
		else {
			NonCreateSingleton<PetManager>.Instance.DestroyPet(fd.CharacterID, false);
		}
	}

	/// <summary>
	/// Removes only the body found as the direct child "armor", keeping the multiplayer root and
	/// its components for a later rebuild.
	/// </summary>
	public void DestroyMultiPlayerCharacter(FriendData fd) {
		Transform tfArmor = fd.transform.FindChild("armor");
		DestroyCharacterRoot(tfArmor.gameObject);
	}

	public void DestroyMultiPlayer(FriendData fd) {
		DestroyCharacterRoot(fd.gameObject);
	}
	#endregion 

	#region Pause
	/// <summary>
	/// Pausing zeroes Time.timeScale and pauses BGM. Resuming restores the captured scale and
	/// resumes BGM, except when a StageManager exists and the skill UI is visible. A garbage
	/// collection runs first on every call, even in multi-event and PvP dungeons, where the method
	/// then returns without pausing.
	/// </summary>
	public static void GamePause(bool isPause) {
		
		// 파티클 효과 등에 의해, 위 코드의 에너미 비활성화 시 
		// 어쩌면 Garbage Collect 될지도 모름..
		// 이 경우, GC 된 파티클의 널값 가리키기 수정이 있어, 다른 몬스터의 파티클 효과까지 제거될 수 있으니,
		// 완충적으로 이렇게까지 해두자 ^ㅂ^)b
		GCCollect.Collect();

		if (LoadingManager.IsMultiEventDungeon || LoadingManager.IsPvPDungeon) {             // 다중전 도전 던전이나팀 대전 던전에서는 일시정지가 없는 것이 정상
			return;
		}

		// Example: if the first call finds timeScale at 1, defaultTimeScale becomes 1 and every
		// later resume sets timeScale back to 1, whatever it was changed to between calls.
		if (defaultTimeScale == 0) {
			defaultTimeScale = Time.timeScale;
		}

		if (isPause) {
			Time.timeScale = 0f;
            // 함수를 호출하는 곳이 다양해서 게임을 일시정지 시킬때만 BGM을 일시정지 시킴
            if (SoundManager.Instance) {
                SoundManager.Instance.PauseBGM(true);
            }
		}
		else {
			Time.timeScale = defaultTimeScale;

			if (StageManager.Instance != null) {       // 술래 게임일 경우에는 줌인 효과가 나오기 때문에 소리가 나오지 않아야됨
				if (!UIManagerBase<SkillUIManager>.IsVisible) {
                    if (SoundManager.Instance) {
                        SoundManager.Instance.PauseBGM(false);
                    }
                }
			}
			else {
                if (SoundManager.Instance) {
                    SoundManager.Instance.PauseBGM(false);
                }
            }
		}
	}
	
	/// <summary>
	/// Freezes or releases enemies, player control and the AI helper without touching
	/// Time.timeScale. Scenes whose name contains "Direction", such as the intro loaded by
	/// IntroView, are skipped entirely.
	/// </summary>
	public void PlayerAndEnemyPause(bool stop) {
		if (LoadingManager.loadedLevelName.Contains("Direction"))
			return;
		
		// 캐릭터 일시정지
		GCCollect.Collect();

		EnemyPause(stop);
		
		if (Player) {
			Player.GetComponent<PlayerMovement>().isControllable = !stop;
		}
		
		// AI플레이어가 있다면 Ai도 일시정지 
		if (GameObject.FindWithTag("AIPlayer") != null) {
			// Resuming re-initializes the AI through Init(false, false) rather than reversing
			// StopAI.
			PlayerAI playerAI = GameObject.FindWithTag("AIPlayer").GetComponent<PlayerAI>();
			
			if (playerAI != null) {
				if (stop) {
					playerAI.StopAI();
				} else {
					playerAI.Init(false, false);
				}
			}
		}
	}
	
	public void EnemyPause(bool stop) {
		// 적들 일시정지
		if (EnemyManager.Instance != null) {
			EnemyManager.Instance.EnemyAllStop(stop);
		}
	}
	#endregion
	
	#region Resource
	// 캐릭터 리소스 반환 
	public GameObject GetCharacters(string prefabName) {
		// The four loaders prefix a fixed folder and return whatever ResourcesLoad yields; callers
		// handle a null result themselves.
		return BundlePatchManager.Instance.ResourcesLoad<GameObject>("Public/Characters/" + prefabName);
	}

	// 캐릭터 텍스쳐 리소스 반환
	public Texture GetCharactersTexture(string prefabName) {
		return BundlePatchManager.Instance.ResourcesLoad<Texture>("Public/Characters/" + prefabName);
	}

	// 아이템 리소스 반환 
	public GameObject GetItems(string prefabName) {
		return BundlePatchManager.Instance.ResourcesLoad<GameObject>("Public/Item/" + prefabName);
	}

	// 이펙트 리소스 반환 
	public GameObject GetEffects(string prefabName) {
		return BundlePatchManager.Instance.ResourcesLoad<GameObject>("Public/Effect/" + prefabName);
	}
	#endregion

	#region Intro
	/// <summary>
	/// Marks the intro state, applies the job's intro setup, refreshes UI and item and skill data,
	/// disables the battle camera and loads "Direction_Intro01" with a fade. The player is created
	/// later through the OnSceneChangeStart handler subscribed at the end.
	/// </summary>
	public void IntroView() {
		IsIntro = true;
		CharacterJob.SetIntro();

		UIManagerBase<BattleUIManager>.Instance.UpdateData();

		InventoryManager.Instance.Reload();
		UsableItemManager.Instance.Reset();
		SkillManager.Instance.Reset();
		// 캐릭터 움직임 제어
		UIManagerBase<BattleUIManager>.Instance.BattleCamera = false;

		// 씬 로딩
		LoadingManager.Instance.LoadLevel("Direction_Intro01", E_FADE_EFFECT.FadeInOut, false, false);

		// 씬 로드가 종료되면 플레이어 캐릭터 생성
		LoadingManager.OnSceneChangeStart += introCreateCharacter;	
	}

	/// <summary>
	/// Unsubscribes itself after one run, so later scene changes do not create the player again.
	/// </summary>
	private void introCreateCharacter() {
		CreatePlayer();

		// 다른 인트로 씬으로 넘어갈때 한번만 캐릭터 생성하도록 이벤트 제거
		LoadingManager.OnSceneChangeStart -= introCreateCharacter;
	}
	#endregion

	/// <summary>
	/// Coroutine that rebuilds animationDic, one folder per frame. The list and all dictionary
	/// entries are cleared first, because Dictionary.Add throws on a duplicate key and this
	/// coroutine may run again. After each folder's clips are wrapped in a list, that folder's
	/// bundle is unloaded; progress is reported eleven times as 1 through 11 of 11, the last report
	/// coming before the ThiHand folder.
	/// </summary>
	public IEnumerator LoadResource(string iv) {
		characterAnimationList.Clear();
		foreach (List<AnimationClip> cList in animationDic.Values) {
			cList.Clear();
		}
		
		animationDic.Clear();

        int curCount = 1;
        int maxCount = 11;
		if (NonCreateSingleton<NetworkManager>.Instance != null) {
            NonCreateSingleton<NetworkManager>.Instance.SetLoadingMessage(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A480), curCount++, maxCount);
        }

		// Each yield return null spreads the loads across frames so the loading message can update
		// between them.
		yield return null;

		AnimationClip[] aniList = null;
		aniList = BundlePatchManager.Instance.ResourcesLoadAll<AnimationClip>("Public/Animation/1_Fighter/Hand");
		// The clip array is wrapped in a new list before the bundle is unloaded on the next line.
		animationDic.Add(E_AnimationType.FigHand, new List<AnimationClip>(aniList));
		BundleManager.Instance.UnloadAssetBundle(Constants.AssetBundle.AssetBundleNames.PublicAnimation1_FighterHand);
        if (NonCreateSingleton<NetworkManager>.Instance != null) {
            NonCreateSingleton<NetworkManager>.Instance.SetLoadingMessage(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A480), curCount++, maxCount);
        }

        yield return null;

		aniList = BundlePatchManager.Instance.ResourcesLoadAll<AnimationClip>("Public/Animation/1_Fighter/OneHand");
		animationDic.Add(E_AnimationType.OneHand, new List<AnimationClip>(aniList));
		BundleManager.Instance.UnloadAssetBundle(Constants.AssetBundle.AssetBundleNames.PublicAnimation1_FighterOneHand);
        if (NonCreateSingleton<NetworkManager>.Instance != null) {
            NonCreateSingleton<NetworkManager>.Instance.SetLoadingMessage(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A480), curCount++, maxCount);
        }

        yield return null;

		aniList = BundlePatchManager.Instance.ResourcesLoadAll<AnimationClip>("Public/Animation/1_Fighter/TwoHand");
		animationDic.Add(E_AnimationType.TwoHand, new List<AnimationClip>(aniList));
		BundleManager.Instance.UnloadAssetBundle(Constants.AssetBundle.AssetBundleNames.PublicAnimation1_FighterTwoHand);
        if (NonCreateSingleton<NetworkManager>.Instance != null) {
            NonCreateSingleton<NetworkManager>.Instance.SetLoadingMessage(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A480), curCount++, maxCount);
        }

        yield return null;

		aniList = BundlePatchManager.Instance.ResourcesLoadAll<AnimationClip>("Public/Animation/2_Magician/Hand");
		animationDic.Add(E_AnimationType.MagHand, new List<AnimationClip>(aniList));
		BundleManager.Instance.UnloadAssetBundle(Constants.AssetBundle.AssetBundleNames.PublicAnimation2_MagicianHand);
        if (NonCreateSingleton<NetworkManager>.Instance != null) {
            NonCreateSingleton<NetworkManager>.Instance.SetLoadingMessage(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A480), curCount++, maxCount);
        }
        yield return null;

	 	aniList = BundlePatchManager.Instance.ResourcesLoadAll<AnimationClip>("Public/Animation/2_Magician/Staff");
		animationDic.Add(E_AnimationType.SttafAndSpear, new List<AnimationClip>(aniList));
		BundleManager.Instance.UnloadAssetBundle(Constants.AssetBundle.AssetBundleNames.PublicAnimation2_MagicianStaff);
        if (NonCreateSingleton<NetworkManager>.Instance != null) {
            NonCreateSingleton<NetworkManager>.Instance.SetLoadingMessage(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A480), curCount++, maxCount);
        }

        yield return null;

		
		aniList = BundlePatchManager.Instance.ResourcesLoadAll<AnimationClip>("Public/Animation/0_Common");
		animationDic.Add(E_AnimationType.Common, new List<AnimationClip>(aniList));
		BundleManager.Instance.UnloadAssetBundle(Constants.AssetBundle.AssetBundleNames.PublicAnimation0_Common);

        if (NonCreateSingleton<NetworkManager>.Instance != null) {
            NonCreateSingleton<NetworkManager>.Instance.SetLoadingMessage(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A480), curCount++, maxCount);
        }
        yield return null;
		
		aniList = BundlePatchManager.Instance.ResourcesLoadAll<AnimationClip>("Public/Animation/1_Fighter/Common");
		animationDic.Add(E_AnimationType.FigCommon, new List<AnimationClip>(aniList));
		BundleManager.Instance.UnloadAssetBundle(Constants.AssetBundle.AssetBundleNames.PublicAnimation1_FighterCommon);
        if (NonCreateSingleton<NetworkManager>.Instance != null) {
            NonCreateSingleton<NetworkManager>.Instance.SetLoadingMessage(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A480), curCount++, maxCount);
        }
        yield return null;
	
		aniList = BundlePatchManager.Instance.ResourcesLoadAll<AnimationClip>("Public/Animation/2_Magician/Common");
		animationDic.Add(E_AnimationType.MagCommon, new List<AnimationClip>(aniList));
		BundleManager.Instance.UnloadAssetBundle(Constants.AssetBundle.AssetBundleNames.PublicAnimation2_MagicianCommon);
        if (NonCreateSingleton<NetworkManager>.Instance != null) {
            NonCreateSingleton<NetworkManager>.Instance.SetLoadingMessage(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A480), curCount++, maxCount);
        }
        yield return null;
	
		aniList = BundlePatchManager.Instance.ResourcesLoadAll<AnimationClip>("Public/Animation/3_Thief/Common");
		animationDic.Add(E_AnimationType.ThiCommon, new List<AnimationClip>(aniList));
		BundleManager.Instance.UnloadAssetBundle(Constants.AssetBundle.AssetBundleNames.PublicAnimation3_ThiefCommon);
        if (NonCreateSingleton<NetworkManager>.Instance != null) {
            NonCreateSingleton<NetworkManager>.Instance.SetLoadingMessage(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A480), curCount++, maxCount);
        }
        yield return null;
		
		aniList = BundlePatchManager.Instance.ResourcesLoadAll<AnimationClip>("Public/Animation/3_Thief/Claw");
		animationDic.Add(E_AnimationType.ClawAndKatar, new List<AnimationClip>(aniList));
		BundleManager.Instance.UnloadAssetBundle(Constants.AssetBundle.AssetBundleNames.PublicAnimation3_ThiefClaw);
        if (NonCreateSingleton<NetworkManager>.Instance != null) {
            NonCreateSingleton<NetworkManager>.Instance.SetLoadingMessage(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A480), curCount++, maxCount);
        }
        yield return null;
		
		aniList = BundlePatchManager.Instance.ResourcesLoadAll<AnimationClip>("Public/Animation/3_Thief/Hand");
		animationDic.Add(E_AnimationType.ThiHand, new List<AnimationClip>(aniList));
		BundleManager.Instance.UnloadAssetBundle(Constants.AssetBundle.AssetBundleNames.PublicAnimation3_ThiefHand);
	}

    /// <summary>
    /// AI 캐릭터 파괴
    /// </summary>
    private void DestroyFriendCharacter()
    {
        // AI와 요정 관련 오브젝트도 파괴 ( ※ AI Hp, Emoticon 제외 )
		GameObject friendGO = GameObject.FindWithTag("AIPlayer");
		// Only the AI object's body parts are removed; children named "AI Hp" and "Emoticon" are
		// kept for reuse.
		if( friendGO ) {
			List<GameObject> destroyList = new List<GameObject>();
			foreach( Transform child in friendGO.transform ) {
				if( child.name != "AI Hp" && child.name != "Emoticon" ) {
					destroyList.Add( child.gameObject );
				}
			}
			foreach( GameObject each in destroyList ) {
				Destroy( each );
			}
		}
	}


	#region Destroy
	/// <summary>
	/// Schedules every child of the tagged object for destruction and does nothing if the tag is
	/// not found. Unity's Destroy takes effect at the end of the frame, so the old children still
	/// exist for the rest of the current frame.
	/// </summary>
	private void DestroyCharacter(string tag) {
		GameObject character = GameObject.FindWithTag(tag);
		if (character) {
			List<GameObject> destroyList = new List<GameObject>();
			foreach (Transform child in character.transform) {
				destroyList.Add(child.gameObject);
			}
			foreach (GameObject each in destroyList) {
				Destroy(each);
			}
		}
	}

	/// <summary>
	/// Destroys the whole object, including its root and components.
	/// </summary>
	private void DestroyCharacterRoot(GameObject character) {
		if (character)
			Destroy(character);
	}

    
	/// <summary>
	/// isPlayer true removes only the "armor" child and leaves the root; otherwise every child is
	/// removed. A null character is ignored.
	/// </summary>
	private void DestroyCharacter(GameObject character, bool isPlayer = false) {
		if (character) {
			if (isPlayer) {
				Transform tfArmor = character.transform.FindChild("armor");
                if (tfArmor) {
                    Destroy(tfArmor.gameObject);
                }
			} else {
				List<GameObject> destroyList = new List<GameObject>();
				foreach (Transform child in character.transform) {
					destroyList.Add(child.gameObject);
				}
				foreach (GameObject each in destroyList) {
					Destroy(each);
				}
			}
		}
	}
	#endregion
	
	#region Private
	/// <summary>
	/// Builds a complete body from fd or from save data. Armor comes first because every other part
	/// is linked to its bones, and hair is built after the helmet because the helmet picks the hair
	/// variant. The weapon type read from the Weapon slot decides how the weapon is mounted.
	/// </summary>
	private void characterCreateAndSetting(out GameObject armor, E_Class e_class, FriendData fd = null) {
        GameObject helmet = null;
        GameObject hair = null;
        GameObject weapon = null;
        GameObject face = null;
        GameObject mantle = null;
        GameObject shield = null;

		E_ITEM_TYPE weaponType = E_ITEM_TYPE.NONE;
        if(fd != null) {
            if (fd.EquipItemDic.ContainsKey(EquipTarget.Weapon)) {
                weaponType = fd.EquipItemDic[EquipTarget.Weapon].E_Type;
            }
        }
        else if (SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.EquipItemDic.ContainsKey(EquipTarget.Weapon)) {
            weaponType = SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.EquipItemDic[EquipTarget.Weapon].GetItemData.E_Type;
        }

		createArmor(out armor, e_class, fd);
		Transform tfArmor = armor.transform;
		createFace(out face, fd == null ? e_class : fd.CharacterClass, fd);
		// createWeapon returns true when a costume weapon is worn. Example: a Katar with a costume
		// weapon is mounted as a Claw on both hand bones, while a plain Katar goes on the
		// forearms. A weapon with no Weapon slot, which only happens with a costume weapon, uses
		// the job's default type.
		if (createWeapon(out weapon, fd) && weaponType == E_ITEM_TYPE.Katar) {
			weaponType = E_ITEM_TYPE.Claw;
		} else if (weapon != null && weaponType == E_ITEM_TYPE.NONE) {
			weaponType = JobSystem.BaseJob.GetJob(e_class).DefaultWeaponType;
		}
		createHelmet(out helmet, fd);
		createMantle(out mantle, fd);
		createShield(out shield, fd);
		createHair(helmet, out hair, fd == null ? e_class : fd.CharacterClass, fd);
		
		// Face is linked without a null check, so the face prefab must exist for the build to
		// finish.
		objLinkSetting(tfArmor, face.transform, "p_pt_face");
		objLinkSetting(tfArmor, helmet != null ? helmet.transform : null, "p_pt_hem");
		if (hair != null)
			objLinkSetting(tfArmor, hair.transform, "p_pt_hair");

		// The weapon type decides which bones are used and whether a mirrored left-hand copy is
		// made.
		weaponTypeSetting(weaponType, tfArmor, weapon == null ? null : weapon.transform);
		objLinkSetting(tfArmor, shield != null ? shield.transform : null, "p_wp_shield");
		// The mantle container is destroyed inside mantleLinkSetting after its attachment child
		// has been moved onto the spine bone.
		mantleLinkSetting(tfArmor, mantle != null ? mantle.transform : null);
	}
	
	/// <summary>
	/// Layer -1, which LayerMask.NameToLayer returns for an unknown name, is mapped to 0. With a
	/// tag, the method logs and stops if no tagged object exists, otherwise it clears its children;
	/// without a tag, it clears playerGO's children. The class comes from fd when given, otherwise
	/// from save data.
	/// </summary>
	private void createCharacter(string tag, int layer, bool isUI = false, bool isIdle = true, FriendData fd = null, GameObject playerGO = null) {
        if (layer == -1) {
            layer = 0;  // Default Layer
        }

		if (tag != null) {
			if (GameObject.FindWithTag(tag) == null) {
				Constants.LogError("태그에 해당하는 오브젝트를 찾을 수 없습니다 tag: " + tag);
				return;
			}
			DestroyCharacter(tag);
		} else {
			DestroyCharacter(playerGO);
		}
		
		GameObject armor = null;
        AniSetting(fd);
		characterCreateAndSetting(out armor, fd == null ? SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Class : fd.CharacterClass, fd);

		Transform tfArmor = armor.transform;
		AnimationAndEffectSetting(tfArmor, fd == null ? SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Class : fd.CharacterClass, tag, layer, isUI, isIdle, fd, playerGO);
	}

	
	// 캐릭터 외형부분 (의상, 얼굴, 머리카락) 모델링 생성 
	private void createArmor(out GameObject armor, E_Class e_class, FriendData fd = null, bool isDefault = false) {
        // Chooses the body prefab: the equipped costume armor's icon unless isDefault is set,
        // otherwise the job's default name built with the "_Armor_01" suffix. armor stays null if
        // the prefab is missing.
        string defaultArmorFileName = string.Empty;
        armor = null;

        string prefabName;
        if(fd == null) {
            defaultArmorFileName = JobSystem.BaseJob.GetClassRule(e_class, string.Empty, "_Armor_01");      // 해당 직업의 기본 아이템 이름을 받아옴 Ex) Figh

            if (!isDefault && SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.EquipItemDic.ContainsKey(EquipTarget.CostumeArmor)) {
                prefabName = SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.EquipItemDic[EquipTarget.CostumeArmor].GetItemData.Icon;
            } else {
                prefabName = defaultArmorFileName;
            }
        }
        else {
            // For a FriendData character the default name comes from fd's own job, not from
            // e_class.
            defaultArmorFileName = fd.CharacterJob.GetClassRule(string.Empty, "_Armor_01");      // 해당 직업의 기본 아이템 이름을 받아옴 Ex) Figh

            if (!isDefault && fd.EquipItemDic.ContainsKey(EquipTarget.CostumeArmor)) {
                prefabName = fd.EquipItemDic[EquipTarget.CostumeArmor].Icon;
            } else {
                prefabName = defaultArmorFileName;
            }
        }

		GameObject original = GetCharacters(prefabName);
		if (original != null) {
			armor = Instantiate(original) as GameObject;
			// The name "armor" is what findArmor, DestroyCharacter and DestroyMultiPlayerCharacter
			// search for.
			armor.name = "armor";
		} else {
			Constants.LogError("Armor를 찾을 수 없습니다: " + prefabName);
		}
	}
	
	// 모자 생성
	private void createHelmet(out GameObject helmet, FriendData fd = null, bool isDefault = false) {
		// Only the CostumeHelmet slot produces a helmet, so with no costume helmet, or with
		// isDefault set, helmet is null and the hair is shown in full.
		string itemname = null;
		helmet = null;

        if (fd == null) {
            // 의상을 장착 했다면 유저의 의상가져옴
            if (!isDefault && SaveDataManager.Instance.m_PlayerData != null && SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.EquipItemDic.ContainsKey(EquipTarget.CostumeHelmet)) {
                itemname = SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.EquipItemDic[EquipTarget.CostumeHelmet].GetItemData.Icon;
            }
        }
        else {
            // 의상을 장착 했다면 유저의 의상가져옴
            if (!isDefault && fd.EquipItemDic.ContainsKey(EquipTarget.CostumeHelmet)) {
                itemname = fd.EquipItemDic[EquipTarget.CostumeHelmet].Icon;
            }
        }

        if (itemname == null)      // 또는 데이터가 존재하지 않다면
            return;

		GameObject original = GetCharacters(itemname);
		if (original != null) {
			helmet = Instantiate(original) as GameObject;
			// The name "helmet" lets objFind, objExitSetting and objDestroy find it on the body
			// later.
			helmet.name = "helmet";
		} else {
			Constants.LogError("Helmet를 찾을 수 없습니다: " + itemname);
		}
	}
	
	// 무기 생성
	/// <returns> 꾸미기 무기가 있는지 확인 </returns>
	private bool createWeapon(out GameObject weapon, FriendData fd = null) {
        // Returns true whenever a CostumeWeapon slot exists, even if the prefab fails to load. The
        // costume icon, prefixed by the real weapon's type, wins over the real weapon's icon. The
        // real weapon's data is kept separately, because its grade and enhance level choose the
        // enchant effect.
        bool isDecoWeapon = false;
		string itemname = null;
		weapon = null;

        ItemData.Item itemData = null;

        if (fd == null) {
            if (SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.EquipItemDic.ContainsKey(EquipTarget.Weapon)) {
                itemData = SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.EquipItemDic[EquipTarget.Weapon].GetItemData;
            }
            if (SaveDataManager.Instance.m_PlayerData != null && SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.EquipItemDic.ContainsKey(EquipTarget.CostumeWeapon)) {     // 무기 의상이 있다면 갱신
                itemname = SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.EquipItemDic[EquipTarget.CostumeWeapon].GetItemData.Icon;
                createCostumeWeapon(itemData, ref itemname);
                isDecoWeapon = true;
            } else if (SaveDataManager.Instance.m_PlayerData != null && SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.EquipItemDic.ContainsKey(EquipTarget.Weapon)) {        // 없으면 무기로 체크
                itemname = SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.EquipItemDic[EquipTarget.Weapon].GetItemData.Icon;
            }
        }
        else {
            if (fd.EquipItemDic.ContainsKey(EquipTarget.Weapon)) {
                itemData = fd.EquipItemDic[EquipTarget.Weapon];
            }
            if (fd.EquipItemDic.ContainsKey(EquipTarget.CostumeWeapon)) {     // 무기 의상이 있다면 갱신
                itemname = fd.EquipItemDic[EquipTarget.CostumeWeapon].Icon;
                createCostumeWeapon(itemData, ref itemname);
                isDecoWeapon = true;
            } else if (fd.EquipItemDic.ContainsKey(EquipTarget.Weapon)) {        // 없으면 무기로 체크
                itemname = fd.EquipItemDic[EquipTarget.Weapon].Icon;
            }
        }

        if (itemname == null)      // 또는 데이터가 존재하지 않다면
            return isDecoWeapon;

		GameObject original = GetItems(itemname);   // 수정 : 아이템 폴더에서 아이템을 로드하던것을 캐릭터 폴더에서 캐릭터폴더에서 로드 하기 때문에 오류 수정
		if (original != null) {
			weapon = Instantiate(original) as GameObject;
			// Named "weaponR" so changeWeapon and changeArmor can find and remove or re-mount it.
			weapon.name = "weaponR";

            Transform weaponTransform = weapon.transform;
            StringBuilder strBuilder = new StringBuilder();
            Transform enchantPos = null;
            if (CustomizeManager.FindChildWithName(weaponTransform, "EF_Enchant", out enchantPos))
            {
                strBuilder.Append("EF_Enchant_");
            }
            else
            {
                // Weapons without an "EF_Enchant" child get no effect, but the weapon object is
                // still returned through the out parameter.
                return isDecoWeapon;
            }

            if (itemData != null)
            {
                int itemGrade = 0;
                // Grade maps to 1 to 5; an undefined grade is logged and keeps 0, giving "00" in
                // the effect name.
                switch (itemData.E_Grade)
                {
                    case E_ITEM_GRADE.Common: itemGrade = 1; break;
                    case E_ITEM_GRADE.Rare: itemGrade = 2; break;
                    case E_ITEM_GRADE.Special: itemGrade = 3; break;
                    case E_ITEM_GRADE.Unique: case E_ITEM_GRADE.Paid:itemGrade = 4; break;
                    case E_ITEM_GRADE.Legend: case E_ITEM_GRADE.Event:itemGrade = 5; break;
                    default: Constants.LogError("정의되지 않은 등급입니다: " + itemData.E_Grade); break;

                }
                strBuilder.AppendFormat("{0:00}_", itemGrade);
                // Enhance tiers: 4 or below gets no effect, 5 to 6 gets "01", 7 to 9 gets "02", 10
                // or more gets "03". Example: a Rare weapon at +8 loads "EF_Enchant_02_02".
                if (itemData.Enhance <= 6)
                {
                    if (itemData.Enhance >= 5) {
                        strBuilder.Append("01");
                    }
                    else {
                        return isDecoWeapon;
                    }
                }
                else if (itemData.Enhance <= 9)
                {
                    strBuilder.Append("02");
                }
                else
                {
                    strBuilder.Append("03");
                }
                GameObject prefEffect = GetEffects(strBuilder.ToString());
                if (prefEffect != null)
                {
                    prefEffect = Instantiate(prefEffect) as GameObject;
                    Transform enchantTransform = prefEffect.transform;
                    // The effect is parented to the "EF_Enchant" point with an identity local pose
                    // and unit scale.
                    enchantTransform.parent = enchantPos;
                    enchantTransform.localPosition = Vector3.zero;
                    enchantTransform.localRotation = Quaternion.identity;
                    enchantTransform.localScale = Vector3.one;
                }
            }
		}
		else {
			Constants.LogError("Weapon를 찾을 수 없습니다: " + itemname);
		}

        return isDecoWeapon;
	}

    /// <summary>
    /// 꾸미기 무기로 아이템을 변경시킴
    /// </summary>
    private void createCostumeWeapon(ItemData.Item item, ref string itemName) {
        // Leaves an empty name unchanged. With a real weapon, the name gets a three-letter prefix
        // for its type, and Claw and Katar share "Clw_". Without one, the name comes from the job
        // that ChainComboManager's current class selects, also when a FriendData character is
        // being built.
        if (!string.IsNullOrEmpty(itemName)) {
            if (item != null) {
                switch (item.E_Type) {
                    case E_ITEM_TYPE.OneHand: itemName = "Ohs_" + itemName; break;
                    case E_ITEM_TYPE.TwoHand: itemName = "Ths_" + itemName; break;
                    case E_ITEM_TYPE.Staff: itemName = "Stf_" + itemName; break;
                    case E_ITEM_TYPE.Spear: itemName = "Spr_" + itemName; break;
                    case E_ITEM_TYPE.Claw: case E_ITEM_TYPE.Katar: itemName = "Clw_" + itemName; break;
                    default: Constants.LogError("정의되지 않은 아이템입니다."); break;
                }
            } else {
                itemName = CharacterJob.GetDefaultWeaponTypeName(string.Empty, itemName);
            }
        }
    }

    // 망토 생성
    private void createMantle(out GameObject mantle, FriendData fd = null) {
		// Only the CostumeBackpack slot produces a mantle. It is loaded from the Item folder and
		// not renamed, because mantleLinkSetting keeps only its attachment child and destroys the
		// container.
		string itemname = null;
		mantle = null;

        if (fd == null) {
            // 의상을 장착했다면 유저 정보
            if (SaveDataManager.Instance.m_PlayerData != null && SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.EquipItemDic.ContainsKey(EquipTarget.CostumeBackpack)) {
                itemname = SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.EquipItemDic[EquipTarget.CostumeBackpack].GetItemData.Icon;
            }
        }
        else {
            // 의상을 장착했다면 유저 정보
            if (fd.EquipItemDic.ContainsKey(EquipTarget.CostumeBackpack)) {
                itemname = fd.EquipItemDic[EquipTarget.CostumeBackpack].Icon;
            }
        }

        if (itemname == null)      // 또는 데이터가 존재하지 않다면
            return;
        
        GameObject original = GetItems(itemname);       // 백팩 역시 무기처럼 아이템 폴더에서 로드함
		if (original != null) {
			mantle = Instantiate(original) as GameObject;
		} else {
			Constants.LogError("Mantle를 찾을 수 없습니다: " + itemname);
		}
	}
	
	// 방패 생성
	private void createShield(out GameObject shield, FriendData fd = null) {
		// Reads the Shield slot, not a costume slot, and loads from the Item folder; the name
		// "shield" lets changeShield and changeArmor find it.
		string itemname = null;
		shield = null;
        
        if (fd == null) {
            // 의상을 장착했다면 유저 정보
            if (SaveDataManager.Instance.m_PlayerData != null && SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.EquipItemDic.ContainsKey(EquipTarget.Shield)) {
                itemname = SaveDataManager.Instance.m_PlayerData.m_UserInventoryData.EquipItemDic[EquipTarget.Shield].GetItemData.Icon;
            }
        }
        else {
            // 의상을 장착했다면 유저 정보
            if (fd.EquipItemDic.ContainsKey(EquipTarget.Shield)) {
                itemname = fd.EquipItemDic[EquipTarget.Shield].Icon;
            }
        }

        if (itemname == null)      // 또는 데이터가 존재하지 않다면
            return;
        
        GameObject original = GetItems(itemname);
		if (original != null) {
			shield = Instantiate(original) as GameObject;
			shield.name = "shield";
		} else {
			Constants.LogError("Shield를 찾을 수 없습니다: " + itemname);
		}
	}
	
	// 얼굴 생성
	private void createFace(out GameObject face, E_Class e_class, FriendData fd = null, bool isDefault = false) {
        // Starts from the job's default face name for both prefab and texture. A saved or
        // FriendData face id of 0 keeps these defaults.
        string defaultItemName = JobSystem.BaseJob.GetJob(e_class).GetDefaultFaceName();    // 기본 얼굴 생성

        string prefabName = defaultItemName;			// Face 
		string textureName = defaultItemName;	// Face Texture 
		
		if (!isDefault) {
            int curFace = fd == null ? SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Face : fd.Face;

            if (curFace != 0) {
				ItemData.Item faceData = ItemDataManager.Instance.GetItem(curFace);
				if (faceData != null) {
					textureName = faceData.Icon;
					// The texture uses the full icon, while the prefab replaces the icon's last
					// character with "0", because int 0 is concatenated as text. Example: an icon
					// ending in 3 loads the prefab ending in 0 and the texture ending in 3, so
					// faces that differ only in that character share one mesh.
					prefabName = faceData.Icon.Remove(faceData.Icon.Length - 1) + 0;
				} else {
					Constants.LogError("Face 아이템 데이터를 찾을 수 없습니다: " + (fd == null ? SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Face : fd.Face));
				}
			}
		}
		
		GameObject original = GetCharacters("Face/" + prefabName);
		face = null;
		if (original != null) {
			face = Instantiate(original) as GameObject;
			face.name = "face";
			Texture texture = GetCharactersTexture("Face/Textures/" + textureName);
			if (texture != null) {
				face.GetComponentInChildren<Renderer>().material.mainTexture = texture;
			} else {
				Constants.LogError("Face 텍스처를 찾을 수 없습니다: " + prefabName + " " + textureName);
			}
		} else {
			Constants.LogError("Face를 찾을 수 없습니다: " + prefabName);
		}
	}
	
	// 헤어 생성
	private void createHair(GameObject Helmet, out GameObject hair, E_Class e_class, FriendData fd = null, bool isDefault = false, string hairColor = null) {
        // Builds hair like createFace, except that the texture suffix is a hair color: the
        // explicit hairColor when given, otherwise the saved or FriendData color. The prefab name
        // is the icon minus its last character plus "0". Default names are used exactly as given,
        // without that suffix.
        string defaultHairName = JobSystem.BaseJob.GetJob(e_class).GetDefaultHairName();   // 기본 헤어 아이템 생성

        string prefabName = defaultHairName;			// Hair 프리팹 이름
		string textureName = defaultHairName;	// Hair 텍스처 이름 
		
		if (!isDefault) {
            if ((fd == null ? SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Hair : fd.Hair) != 0) {
				ItemData.Item hairData = ItemDataManager.Instance.GetItem(fd == null ? SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Hair : fd.Hair);
				if (hairData != null) {
					prefabName = hairData.Icon.Remove(hairData.Icon.Length - 1);
					if (!string.IsNullOrEmpty(hairColor)) {
						textureName = prefabName + hairColor;
					} else {
						textureName = prefabName + (fd == null ? SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.HairColor : fd.HairColor);
					}
					prefabName += 0;
				// 머리 데이터를 찾을 수 없는 경우 예외 처리
				} else {
					Constants.LogError("Hair 아이템 데이터를 찾을 수 없습니다: " + (fd == null ? SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Hair : fd.Hair));
				}
			}
		}
		// 모자에서 일부 머리가 등장해야 할 경우 
		if (Helmet != null) {
			Transform HelmetTransform = Helmet.transform;
			if (HelmetTransform.childCount > 0) {
				string headName = HelmetTransform.GetChild(0).name;
				if (headName == "None") {
					hair = null;
					return;
				} else if (headName != "Normal") {
					prefabName = prefabName + "_" + headName;
				}
			}
		}
		
		GameObject original = GetCharacters("Hair/" + prefabName);
		hair = null;
		if (original != null) {
			hair = Instantiate(original) as GameObject;
			hair.name = "hair";
			Texture texture = GetCharactersTexture("Hair/Textures/" + textureName);
			if (texture != null) {
				Renderer tempRenderer = hair.GetComponentInChildren<Renderer>();
				if (tempRenderer != null) {
					tempRenderer.material.mainTexture = texture;
				} else {
					Constants.LogError("Not Find Renderer");
				}
			} else {
				Constants.LogError("Hair 텍스처를 찾을 수 없습니다: " + prefabName + " " + textureName);
			}
		} else {
			Constants.LogError("Hair를 찾을 수 없습니다: " + prefabName);
		}
	}

	// Change Item Funcion
	private bool changeArmor(string armorName, string tag, int layer, E_ITEM_TYPE type, bool isUI = false, bool isIdle = true) {
		GameObject armor = null;
		
		if (armorName == string.Empty || armorName == null) {
			createArmor(out armor, ChainComboManager.Instance.e_Class);
		} else {
			GameObject original = GetCharacters(armorName);
			if (original == null) {
				return false;
			}
			armor = Instantiate(original) as GameObject;
			armor.name = "armor";
		}

		GameObject tempArmor = findArmor(tag);
		Transform tfTempArmor = tempArmor.transform;
		Transform tfArmor = armor.transform;

		GameObject tempFace = null;
		GameObject tempHair = null;
		GameObject tempHelmet = null;
		GameObject tempWeaponR = null;
		GameObject tempWeaponL = null;
		GameObject tempShield = null;
		GameObject tempMantle = null;
		GameObject tempBack = null;
		GameObject tempWing = null;
		// 장착된 옷을 탈착시키고 저장
		objExitSetting(tfTempArmor, out tempFace, "face");
		objExitSetting(tfTempArmor, out tempHair, "hair");
		objExitSetting(tfTempArmor, out tempHelmet, "helmet");
		objExitSetting(tfTempArmor, out tempWeaponR, "weaponR");
		objExitSetting(tfTempArmor, out tempWeaponL, "weaponL");
		objExitSetting(tfTempArmor, out tempShield, "shield");
		objExitSetting(tfTempArmor, out tempMantle, "p_pt_mantle");
		objExitSetting(tfTempArmor, out tempBack, "p_pt_back");
		objExitSetting(tfTempArmor, out tempWing, "p_pt_wing");
		
		// 기존 옷 파괴
		Destroy(tempArmor);
		// 새로 만든 옷에 착용
		objLinkSetting(tfArmor, tempHelmet != null ? tempHelmet.transform : null, "p_pt_hem");
		// Face is re-linked without a null check, so the old body must have had a face.
		objLinkSetting(tfArmor, tempFace.transform, "p_pt_face");
		objLinkSetting(tfArmor, tempHair != null ? tempHair.transform : null, "p_pt_hair");
		if (type == E_ITEM_TYPE.NONE) {
			type = CharacterJob.DefaultWeaponType;
		}
		// The existing left weapon is passed in, so claws and katars are re-mounted rather than
		// duplicated again.
		weaponTypeSetting(type, tfArmor, tempWeaponR != null ? tempWeaponR.transform : null, tempWeaponL != null ? tempWeaponL.transform : null);
		objLinkSetting(tfArmor, tempShield != null ? tempShield.transform : null, "p_wp_shield");

		// Mantle, wing and back pieces were already moved onto the spine bone by
		// mantleLinkSetting, so they go directly to "Bip01 Spine1" on the new body.
		objLinkSetting(tfArmor, tempMantle != null ? tempMantle.transform : null, "Bip01 Spine1");
		objLinkSetting(tfArmor, tempWing != null ? tempWing.transform : null, "Bip01 Spine1");
		objLinkSetting(tfArmor, tempBack != null ? tempBack.transform : null, "Bip01 Spine1");
		
		AnimationAndEffectSetting(tfArmor, ChainComboManager.Instance.e_Class, tag, layer, isUI, isIdle);
		return true;
	}

	/// <summary>
	/// Mounts weapons on the body's bones by type and does nothing when there is no weapon. Claw
	/// uses both hand points and mirrors the left copy on x; Katar uses both forearms and mirrors
	/// on z; the other weapon types use the right hand only. An undefined type is logged and the
	/// weapon is left where it is.
	/// </summary>
	private void weaponTypeSetting(E_ITEM_TYPE type, Transform tfArmor, Transform tfWeapon, Transform tfWeapon2 = null) {
		if (tfWeapon == null) {
			return;
		}

		Vector3 weaponScale = Vector3.zero;		// 무기 복사를 위한 변수
		switch (type) {
			case E_ITEM_TYPE.Claw:
                objLinkSetting(tfArmor, tfWeapon, "p_wp_r_hand");
				
				// A left-hand copy is only made when none was passed in, so a re-mount after
				// changeArmor reuses the existing "weaponL".
				if (tfWeapon2 == null) {
					tfWeapon2 = Instantiate(tfWeapon.gameObject).transform;		// 왼쪽 무기에 복사
					tfWeapon2.name = "weaponL";
				}
                objLinkSetting(tfArmor, tfWeapon2, "p_wp_l_hand");
				// objLinkSetting has just reset the scale to one, so the flip always gives -1 on
				// that axis, even for a reused weaponL that was already mirrored. Example: (1,1,1)
				// becomes (-1,1,1).
				weaponScale = tfWeapon2.localScale;
				weaponScale.x *= -1;				// 왼쪽 무기를 반대로 돌림
				tfWeapon2.localScale = weaponScale;
			break;
			case E_ITEM_TYPE.Katar:
                objLinkSetting(tfArmor, tfWeapon, "Bip01 R Forearm");

				if (tfWeapon2 == null) {
					tfWeapon2 = Instantiate(tfWeapon.gameObject).transform;		// 왼쪽 팔에 복사
					tfWeapon2.name = "weaponL";
				}
                objLinkSetting(tfArmor, tfWeapon2, "Bip01 L Forearm");
				weaponScale = tfWeapon2.localScale;
				weaponScale.z *= -1;
				tfWeapon2.localScale = weaponScale;
			break;
			case E_ITEM_TYPE.OneHand:
			case E_ITEM_TYPE.TwoHand: 
			case E_ITEM_TYPE.Staff: 
			case E_ITEM_TYPE.Spear: objLinkSetting(tfArmor, tfWeapon, "p_wp_r_hand"); break;
			case E_ITEM_TYPE.NONE: break;
			default: Constants.LogError("정의되지 않은 아이템입니다."); break;
		}
	}

	/// <summary>
	/// Removes helmet and hair together, builds the named helmet or the saved costume helmet, then
	/// rebuilds hair from save data so the hair variant matches the new helmet's first child.
	/// </summary>
	private bool changeHelmet(string helmetName, string tag) {
		GameObject tempArmor = findArmor(tag);
		Transform tfTempArmor = tempArmor.transform;
		objDestroy(tfTempArmor, "helmet");
		objDestroy(tfTempArmor, "hair");
		
		GameObject helmet = null;
		GameObject hair = null;
		
		if (helmetName == string.Empty || helmetName == null) {
			createHelmet(out helmet);
		} else {
			GameObject original = GetCharacters(helmetName);
			if (original == null) {
				return false;
			}
			helmet = Instantiate(original) as GameObject;
			helmet.name = "helmet";
		}
		
		createHair(helmet, out hair, ChainComboManager.Instance.e_Class);
		objLinkSetting(tfTempArmor, helmet != null ? helmet.transform : null, "p_pt_hem");
		objLinkSetting(tfTempArmor, hair != null ? hair.transform : null, "p_pt_hair");
		
		return true;
	}

	/// <summary>
	/// Removes the first attached mantle, wing or back piece, builds the named backpack from the
	/// Item folder or the saved costume backpack, links it to the spine, and re-runs the animation
	/// setup for the body.
	/// </summary>
	private bool changeMantle(string mantleName, string tag, int layer, bool isUI) {
		GameObject mantle = null;
		GameObject tempArmor = findArmor(tag);
		Transform tfTempArmor = tempArmor.transform;

		mantleDestroy(tfTempArmor);
		
		if (mantleName == string.Empty || mantleName == null) {
			createMantle(out mantle);
		} else {
			GameObject original = GetItems(mantleName);		// 백팩은 아이템 폴더에서 
			if (original == null) {
				return false;
			}
			mantle = Instantiate(original) as GameObject;
		}

		mantleLinkSetting(tfTempArmor, mantle != null ? mantle.transform : null);
		AnimationAndEffectSetting(tfTempArmor, ChainComboManager.Instance.e_Class, tag, layer, isUI);
		return true;
	}

	/// <summary>
	/// Removes both hand weapons, then builds the named weapon from the Item folder or rebuilds it
	/// from save data. characterAnimationList is recomputed for the weapon type, or for NONE when
	/// no weapon object exists. The weapon is then mounted only if the type counts as a weapon.
	/// </summary>
	private bool changeWeapon(string weaponName, string tag, int layer, bool isUI, E_ITEM_TYPE type) {
		GameObject tempArmor = findArmor(tag);
		Transform tfTempArmor = tempArmor.transform;
		objDestroy(tfTempArmor, "weaponR");
		objDestroy(tfTempArmor, "weaponL");
		
		GameObject weapon = null;
		if (string.IsNullOrEmpty(weaponName)) {
			createWeapon(out weapon);		// 빈 무기를 넣음
		} else {
			GameObject original = GetItems(weaponName);
			if (original == null) {
				return false;
			}
			weapon = Instantiate(original) as GameObject;
			weapon.name = "weaponR";
		}

		Vector3 weaponScale = Vector3.zero;		// 무기 복사를 위한 변수
		characterAnimationList = CharacterJob.GetAniList(animationDic, false, type: weapon != null ? type : E_ITEM_TYPE.NONE);
		
		if (weapon != null && ItemDataManager.IsWeapon(type)) {
			Transform tfWeapon = weapon.transform;
			
			switch (type) {
				case E_ITEM_TYPE.Claw:
					objLinkSetting(tfTempArmor, tfWeapon, "p_wp_r_hand");

					// 왼손 무기 생성. R 무기를 복사
					weapon = Instantiate(weapon) as GameObject;
					weapon.name = "weaponL";
					tfWeapon = weapon.transform;
					objLinkSetting(tfTempArmor, tfWeapon, "p_wp_l_hand");
					
					weaponScale = tfWeapon.localScale;
					weaponScale.x *= -1;				// 왼쪽 무기를 반대로 돌림
					tfWeapon.localScale = weaponScale;
				break;
				case E_ITEM_TYPE.Katar:
					objLinkSetting(tfTempArmor, tfWeapon, "Bip01 R Forearm");
					// 왼손 무기 생성. R 무기를 복사
					weapon = Instantiate(weapon) as GameObject;
					weapon.name = "weaponL";
					tfWeapon = weapon.transform;
					objLinkSetting(tfTempArmor, tfWeapon, "Bip01 L Forearm");
					weaponScale = tfWeapon.localScale;
					weaponScale.z *= -1;				// 왼쪽 무기를 반대로 돌림
					tfWeapon.localScale = weaponScale;
				break;
				case E_ITEM_TYPE.Staff: 
				case E_ITEM_TYPE.Spear: objLinkSetting(tfTempArmor, tfWeapon, "p_wp_r_hand"); break;
				case E_ITEM_TYPE.TwoHand: objLinkSetting(tfTempArmor, tfWeapon, "p_wp_r_hand"); break;
				case E_ITEM_TYPE.OneHand: objLinkSetting(tfTempArmor, tfWeapon, "p_wp_r_hand"); break;
				default: Constants.LogError("정의되지 않은 무기입니다."); break;
			}
		}
	
		
		// Re-applies clips, shadow, parenting and initialization to the body so the new animation
		// list takes effect.
		AnimationAndEffectSetting(tfTempArmor, ChainComboManager.Instance.e_Class, tag, layer, isUI);
		return true;
	}

	/// <summary>
	/// Removes the shield and attaches either the named Item-folder prefab or the saved Shield slot
	/// item; with neither, the body is left without a shield.
	/// </summary>
	private bool changeShield(string shieldName, string tag) {
		GameObject tempArmor = findArmor(tag);
		Transform tfTempArmor = tempArmor.transform;
		objDestroy(tfTempArmor, "shield");
		
		GameObject shield = null;
		if (shieldName == string.Empty || shieldName == null) {
			createShield(out shield);
		} else {
			GameObject original = GetItems(shieldName);
			if (original == null) {
				return false;
			}
			shield = Instantiate(original) as GameObject;
			shield.name = "shield";
		}
		objLinkSetting(tfTempArmor, shield != null ? shield.transform : null, "p_wp_shield");
		return true;
	}

	/// <summary>
	/// A named hair is treated like an item icon: its last character is dropped, the texture suffix
	/// is the given color or "0", and the prefab suffix is "0" plus any helmet variant. When the
	/// helmet's first child is "None", the method returns true with no hair attached, after the old
	/// hair was already scheduled for destruction.
	/// </summary>
	private bool changeHair(string hairName, string tag, string hairColor = null) {
		GameObject tempArmor = findArmor(tag);
		Transform tfTempArmor = tempArmor.transform;
		objDestroy(tfTempArmor, "hair");
		
		GameObject hair = null;
		GameObject helmet;
		objFind(tfTempArmor, out helmet, "helmet");
		if (hairName == string.Empty || hairName == null) {
			// An empty name rebuilds hair from the saved hair id, passing the caller's color
			// through so a dye can override the saved color.
			createHair(helmet, out hair, CharacterJob.E_Class, null, false, hairColor);
		} else {
			hairName = hairName.Remove(hairName.Length - 1);
			string textureName = string.Empty;
			
			if (!string.IsNullOrEmpty(hairColor)) {
				textureName = hairName + hairColor;
			} else {
				textureName = hairName + 0;
			}
			
			hairName += 0;
			if (helmet != null) {
				Transform tfHelmet = helmet.transform;
				if (tfHelmet.childCount > 0) {
					string headName = tfHelmet.GetChild(0).name;
					if (headName == "None") {
						hair = null;
						return true;
					} else if (headName != "Normal") {
						hairName = hairName + "_" + headName;
					}
				}
			}
			
			GameObject original = GetCharacters("Hair/" + hairName);
			if (original == null) {
				return false;
			}
			hair = Instantiate(original) as GameObject;
			hair.name = "hair";
			Texture texture = GetCharactersTexture("Hair/Textures/" + textureName);
			if (texture != null) {
				hair.GetComponentInChildren<Renderer>().material.mainTexture = texture;
			} else {
				Constants.LogError("Hair 텍스처를 찾을 수 없습니다: " + hairName + " " + textureName);
			}
		}
		objLinkSetting(tfTempArmor, hair != null ? hair.transform : null, "p_pt_hair");
		return true;
	}

	/// <summary>
	/// A named face keeps the full name for the texture and replaces its last character with "0"
	/// for the prefab, as createFace does for icons. An empty name rebuilds the face from save
	/// data.
	/// </summary>
	private bool changeFace(string faceName, string tag) {
		GameObject tempArmor = findArmor(tag);
		Transform tfTempArmor = tempArmor.transform;
		objDestroy(tfTempArmor, "face");
		
		GameObject face = null;
		if (faceName == string.Empty || faceName == null) {
			createFace(out face, CharacterJob.E_Class);
		} else {
			string faceTextureName = string.Empty;
			faceTextureName = faceName;
			faceName = faceName.Remove(faceName.Length - 1) + 0;
			
			GameObject original = GetCharacters("Face/" + faceName);
			if (original == null) {
				return false;
			}
			
			face = Instantiate(original) as GameObject;
			face.name = "face";
			Texture texture = GetCharactersTexture("Face/Textures/" + faceTextureName);
			if (texture != null) {
				face.GetComponentInChildren<Renderer>().material.mainTexture = texture;
			} else {
				Constants.LogError("텍스처를 찾을 수 없습니다: " + faceTextureName);
			}
		}
		objLinkSetting(tfTempArmor, face.transform, "p_pt_face");

		return true;
	}

	// 교체 기능 
	private void objLinkSetting(Transform tfArmor, Transform tfObj, string name) {
		Transform bone = null;
		if (tfObj != null && CustomizeManager.FindChildWithName(tfArmor, name, out bone)) {
			tfObj.parent = bone;
			tfObj.localPosition = Vector3.zero;
			tfObj.localRotation = Quaternion.identity;
			tfObj.localScale = Vector3.one;
		}
	}

	/// <summary>
	/// 망토를 링크하는 함수~!
	/// </summary>
	private void mantleLinkSetting(Transform tfArmor, Transform tfMantle) {
		Transform bone = null;
		// 착용할 망토나 장비가 있을경우 착용 시킴
		if (tfMantle != null && CustomizeManager.FindChildWithName(tfArmor, "Bip01 Spine1", out bone)) {
			Transform tfChild = null;
			if (CustomizeManager.FindChildWithName(tfMantle, "p_pt_mantle", out tfChild)) {
				tfChild.parent = bone;
				tfChild.localPosition = Vector3.zero;
				tfChild.localRotation = Quaternion.identity;
			} else if (CustomizeManager.FindChildWithName(tfMantle, "p_pt_wing", out tfChild)) {
				tfChild.parent = bone;
				tfChild.localPosition = Vector3.zero;
				tfChild.localRotation = Quaternion.identity;
			} else if (CustomizeManager.FindChildWithName(tfMantle, "p_pt_back", out tfChild)) {
				tfChild.parent = bone;
				tfChild.localPosition = Vector3.zero;
				tfChild.localRotation = Quaternion.identity;
			}
            Destroy(tfMantle.gameObject);       // 맨틀 파괴
        }
	}

	/// <summary>
	/// Clears every clip and adds characterAnimationList plus the Common set, then adds a shadow
	/// once. The owner is chosen by isUI and tag, and either the body is parented under it or its
	/// components are initialized; the branch order is isUI, "Multi Player", "Multi Player2", a
	/// non-null fd, "Player", then any other tag. In the "Char_Create" scene an "Appear" clip plays
	/// last.
	/// </summary>
	private void AnimationAndEffectSetting(Transform tfArmor, E_Class e_class, string tag, int layer, bool isUI = false, bool idle = true, FriendData fd = null, GameObject playerGO = null) {
		// 캐릭터의 애니매이션 기능을 부여한다
		Animation ani = tfArmor.GetComponent<Animation>();

		// 애니매이션 추가
		foreach (AnimationState anime in ani) {
			// Clearing first keeps clips from a previous weapon type from staying on a re-dressed
			// body.
			ani.RemoveClip(anime.name);
		}

		//Common은 공통이기에 무기 종류마다 add해줘야함.
		foreach (AnimationClip clip in characterAnimationList) {
			ani.AddClip(clip, clip.name);
		}

		foreach (AnimationClip clip in animationDic[E_AnimationType.Common]) {
			ani.AddClip(clip, clip.name);
		}

		// FindChild searches only direct children by name, so repeated calls on the same body, as
		// after weapon or mantle changes, add the shadow only once.
		if (tfArmor.FindChild("Player_Shadow") == null) {
			GameObject shadowGO = Instantiate(GetEffects("Player_Shadow")) as GameObject; // 드래곤 일 경우 이펙트가 두번 붙는 에러 발생..
			Transform shadowTF = shadowGO.transform;
			shadowGO.name = "Player_Shadow";
			shadowTF.parent = tfArmor;
			shadowTF.localPosition = Vector3.zero;
			shadowTF.localRotation = Quaternion.identity;
			shadowGO.SetActive(true);
		}

		if (isUI) {
			ani.wrapMode = WrapMode.Loop;
			if (idle) {
				ani.clip = ani.GetClip("Idle_Weapon");
				ani.CrossFade("Idle_Weapon");
			} else {
				ani.clip = ani.GetClip("Idle_btl");
				ani.CrossFade("Idle_btl");
			}
			
			// The explicit owner wins over a tag search. For "PlayerPosition" a new "Defalut
			// Player" holder is created under the marker on every call, and the body goes under
			// it.
			GameObject uiPlayerGO = playerGO != null ? playerGO : GameObject.FindWithTag(tag);
			if (tag == "PlayerPosition") {
				GameObject player = new GameObject("Defalut Player");
				Transform tfPlayer = player.transform;
				tfPlayer.parent = uiPlayerGO.transform;
				tfPlayer.localPosition = Vector3.zero;
				tfPlayer.localRotation = Quaternion.identity;
				tfPlayer.localScale = Vector3.one;
				uiPlayerGO = player;
			}
			
			Transform tfUiPlayer = uiPlayerGO.transform;
			tfArmor.parent = tfUiPlayer;
			tfArmor.localPosition = Vector3.zero;
			tfArmor.localRotation = Quaternion.identity;
			tfArmor.localScale = Vector3.one;
			SetLayerRecursively(tfUiPlayer, layer);
		} else {
			// "Multi Player" only initializes animation and layers; the body is not parented here,
			// which is why the callers attach it beforehand.
			if (tag == "Multi Player") {		// 대전 친구 캐릭터에 일부만 할당함 
				ani.wrapMode = WrapMode.Loop;
				ani.clip = ani.GetClip("Idle_Weapon");
				ani.CrossFade("Idle_Weapon");
				
				GameObject multiplayer = playerGO;
				if (multiplayer != null && multiplayer.GetComponent<PlayerAnimation>() != null) {
					multiplayer.GetComponent<PlayerAnimation>().Init(ani, fd);
                    Constants.Log("ANI : " + ani);
                    SetLayerRecursively(multiplayer.transform, layer);
				}
			} else if (tag == "Multi Player2") {			// 대전 친구 캐릭터에 모두 할당함 
				ani.wrapMode = WrapMode.Loop;
				ani.clip = ani.GetClip("Idle_Weapon");
				ani.CrossFade("Idle_Weapon");
				
				GameObject multiplayer = playerGO;
				if (multiplayer != null && multiplayer.GetComponent<PlayerAnimation>() != null) {
					multiplayer.GetComponent<PlayerAnimation>().Init(ani, fd);
					SetLayerRecursively(multiplayer.transform, layer);
					if (!isUI) {
						fd.CharacterJob.MakeEffect(tfArmor);
					}
					multiplayer.GetComponent<PlayerEffect>().Init(fd);
					multiplayer.GetComponent<PlayerAttack>().Init();
					multiplayer.GetComponent<PlayerHealth>().Init();
					multiplayer.GetComponent<CharacterStatus>().Init();
				}
			} else if (fd != null) {
				ani.wrapMode = WrapMode.Loop;
				ani.clip = ani.GetClip("Idle_Weapon");
				ani.CrossFade("Idle_Weapon");
				
				GameObject multiplayer = playerGO != null ? playerGO : GameObject.FindWithTag(tag);
				if (multiplayer != null && multiplayer.GetComponent<PlayerAnimation>() != null) {
					multiplayer.GetComponent<PlayerAnimation>().Init(ani, fd);
					multiplayer.GetComponent<AdvancedMovement>().Init();
					SetLayerRecursively(multiplayer.transform,layer);
					if (!isUI) {
						fd.CharacterJob.MakeEffect(tfArmor);
					}
					multiplayer.GetComponent<PlayerEffect>().Init(fd);
					multiplayer.GetComponent<PlayerAttack>().Init();
					multiplayer.GetComponent<PlayerHealth>().Init();
				}
			} else if (tag == "Player") {
				ani.wrapMode = WrapMode.Loop;
				ani.clip = ani.GetClip("Idle_Weapon");
				ani.CrossFade("Idle_Weapon");
				
				if (Player != null) {
					Transform tfPlayer = Player.transform;
					tfArmor.parent = tfPlayer;
					tfArmor.localPosition = Vector3.zero;
					tfArmor.localRotation = Quaternion.identity;
					tfArmor.localScale = Vector3.one;
					SetLayerRecursively(tfPlayer, layer);
					if (!isUI) {
						CharacterJob.MakeEffect(tfArmor);
					}
					Player.GetComponent<PlayerAnimation>().Init(ani, (FriendData)null);
					Player.GetComponent<PlayerEffect>().Init(null);
					Player.GetComponent<PlayerAttack>().Init();
					Player.GetComponent<PlayerHealth>().Init();
					Player.GetComponent<CharacterStatus>().Init();
				}
			} else {
				ani.wrapMode = WrapMode.Loop;
				ani.clip = ani.GetClip("Idle_Weapon");
				ani.CrossFade("Idle_Weapon");
				
				GameObject uiPlayerGO = playerGO != null ? playerGO : GameObject.FindWithTag(tag);
				if (tag == "PlayerPosition") {
					GameObject player = new GameObject("Defalut Player");
					Transform tfPlayer = player.transform;
					tfPlayer.parent = uiPlayerGO.transform;
					tfPlayer.localPosition = Vector3.zero;
					tfPlayer.localRotation = Quaternion.identity;
					tfPlayer.localScale = Vector3.one;
					uiPlayerGO = player;
				}

				if (uiPlayerGO != null) {
					Transform tfObj = uiPlayerGO.transform;
					tfArmor.parent = tfObj;
					tfArmor.localPosition = Vector3.zero;
					tfArmor.localRotation = Quaternion.identity;
					tfArmor.localScale = Vector3.one;
					SetLayerRecursively(tfObj, layer);
					if (!isUI)
						CharacterJob.MakeEffect(tfArmor);
				}
			}
		}
		
		// "Appear" plays once on layer 5, so under Unity's legacy Animation it takes priority over
		// the idle clip on the default layer and then gives way to it.
		if (ani["Appear"] != null && LoadingManager.loadedLevelName == "Char_Create") {
			ani["Appear"].wrapMode = WrapMode.Once;
			ani["Appear"].layer = 5;
			ani.CrossFade("Appear", 0.1f);
		}
	}
	
	/// <summary>
	/// Fills characterAnimationList from the current job, or from fd's job with fd passed along;
	/// every build path calls this before AnimationAndEffectSetting.
	/// </summary>
	private void AniSetting(FriendData fd = null) {
        if(fd == null) {
            characterAnimationList = CharacterJob.GetAniList(animationDic);
        } else {
            characterAnimationList = fd.CharacterJob.GetAniList(animationDic, false, fd);
        }
    }

	/// <summary>
	/// Detaches the named descendant to the scene root and returns it, so it survives when its old
	/// parent is destroyed; obj is null when it is not found.
	/// </summary>
	private void objExitSetting(Transform tfArmor, out GameObject obj, string name) {
		Transform bone = null;
		obj = null;
		if (CustomizeManager.FindChildWithName(tfArmor, name, out bone)) {
			bone.parent = null;
			obj = bone.gameObject;
		}
	}

	/// <summary>
	/// Finds the named descendant without moving it; obj is null when it is not found.
	/// </summary>
	private void objFind(Transform tfArmor, out GameObject obj, string name) {
		Transform bone = null;
		obj = null;
		if (CustomizeManager.FindChildWithName(tfArmor, name, out bone)) {
			obj = bone.gameObject;
		}
	}

	/// <summary>
	/// Schedules the named descendant for destruction if it exists.
	/// </summary>
	private void objDestroy(Transform tfArmor, string name) {
		Transform bone = null;
		if (CustomizeManager.FindChildWithName(tfArmor, name, out bone)) {
			Destroy(bone.gameObject);
		}
	}

	/// <summary>
	/// Removes only the first piece found among mantle, wing and back, which matches
	/// mantleLinkSetting attaching only one of them.
	/// </summary>
	private void mantleDestroy(Transform tfArmor) {
		
		Transform bone = null;
		if (CustomizeManager.FindChildWithName(tfArmor, "p_pt_mantle", out bone)) {		// 망토 제거
			Destroy(bone.gameObject);
		} else if (CustomizeManager.FindChildWithName(tfArmor, "p_pt_wing", out bone)) {		// 날개 제거
			Destroy(bone.gameObject);
		} else if (CustomizeManager.FindChildWithName(tfArmor, "p_pt_back", out bone)) {		// 백식스 제거
			Destroy(bone.gameObject);
		}
	}
	#endregion
	#region Function
	/// <summary>
	/// Sets the layer on tfObj and on all of its descendants, depth first; a null root is ignored.
	/// </summary>
	public static void SetLayerRecursively(Transform tfObj, int newLayer) {
		if (null == tfObj) {
			return;
		}
		tfObj.gameObject.layer = newLayer;

		foreach (Transform child in tfObj) {
			if (null == child)
				continue;
			SetLayerRecursively(child, newLayer);
		}
	}
	
	// Main Game에서 유저가 캐릭터 변경시 호출
	private GameObject findArmor(string tag) {
		GameObject player = GameObject.FindWithTag(tag);
		if (player)
			return player.transform.FindChild("armor").gameObject;
		else
			return null;
	}
	#endregion
}
