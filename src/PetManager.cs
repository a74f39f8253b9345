/*
 * Keeps the player's pet inventory, up to three linked slot DB IDs and one spawned PetAI per
 * character ID, and drives pet spawning, switching and the switch cooldown. Inventory updates
 * arrive through the Add/Modify/Remove methods, and slot lists arrive through SetLinkArray or
 * SetLinkPet. Slot-based spawning resolves a slot to a copied inventory PetData, and the private
 * createPet then replaces whatever pet that character had. AI players are keyed by negated
 * character IDs. Scene loads reset all state on the title, re-initialise in town, and drop the
 * player's pet in scenes that disallow pets.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using static Constants;
using Sfs2X.Entities.Data;

public class PetManager : NonCreateSingleton<PetManager>
{
	/// <summary>
	/// Seconds of lockout after a successful ChangePet, counted down per frame by petCoolTimeCheck.
	/// </summary>
	private const float maxPetChangeCoolTime = 30.0f;

	public delegate void BlockIgnoreEvent(Collider col);

	/// <summary>
	/// Called with (remaining, max); remaining is 0 after a reset.
	/// </summary>
	public Action<float, float> OnCoolTimeChange;
	public Action<List<PetData>> OnChangePetSlot; 
	public Action<int> OnChangePet;

	public static Action<QuestEnum.E_CompletionCategory, string> onQuestUpdate;

	public BlockIgnoreEvent OnBlockIgnore;

	public int SelectedPetIndex { get; private set; }

	float petChangeCoolTime = 0;

	/// <summary>
	/// Keyed by character ID; an AI player with ID 7 is stored under -7.
	/// </summary>
	Dictionary<int, PetAI> petDic = new Dictionary<int, PetAI>();
	/// <summary>
	/// Per-character PetData callbacks; DestroyPet invokes them with null.
	/// </summary>
	Dictionary<int, Action<PetData>> petPetDataChangeEventDic = new Dictionary<int, Action<PetData>>();

	/// <summary>
	/// Slot order matters: index 0 is the slot respawned by InitChangePet, SetLinkPet and
	/// SetUnLinkPet.
	/// </summary>
	List<long> petLinkList = new List<long>(3);
	/// <summary>
	/// Dictionary and sorted list hold the same PetData instances and must be changed together.
	/// </summary>
	Dictionary<long, PetData> petInvenDic = new Dictionary<long, PetData>();
	List<PetData> petInvenList = new List<PetData>();


    /// <summary>
    /// Ascending by grade, then Num, then DB ID, so pets with distinct DB IDs never tie.
    /// </summary>
    Comparison<PetData> sort = (x, y) =>
	{
		int xValue = x.m_PetItem.SortGradeNumber.CompareTo(y.m_PetItem.SortGradeNumber);
		int yValue = xValue != 0 ? xValue : x.m_PetItem.Num.CompareTo(y.m_PetItem.Num);
		return yValue != 0 ? yValue : x.PetDBID.CompareTo(y.PetDBID);
	};

	void Awake()
	{
		// The manager survives scene loads, which is why OnLevelWasLoaded must clear it on the
		// title scene.
		DontDestroyOnLoad(gameObject);
	}

	void OnLevelWasLoaded(int level)
	{
		if (LoadingManager.LevelIsTitle)
		{
			DestroyAll();

			// -1 makes sendPetReplace send nothing until a slot is selected again.
			SelectedPetIndex = -1;
			petInvenDic.Clear();
			petInvenList.Clear();
			petLinkList.Clear();

			ResetPetCoolTime();

			if (UIManagerBase<BattleUIManager>.Instance != null)
			{
				UIManagerBase<BattleUIManager>.Instance.m_BattlePetWindow.ShowWindow(false);
				UIManagerBase<BattleUIManager>.Instance.m_BattleBuffWindow.UpdatePetBuff(null);
			}
		}
		else if (LoadingManager.LevelIsTown)
		{
			InitChangePet();
		}
		else if (isPetRemoveAble())
		{
			// Title and town were caught above, so this only runs in scenes outside missions,
			// league stages and the PvP and event dungeons.
			DestroyPet(SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID);
			UIManagerBase<BattleUIManager>.Instance.m_BattlePetWindow.ShowWindow(false);
		}
	}

	/// <summary>
	/// Returns true only when a pet was spawned. Reselecting the current slot is refused unless
	/// ignoreSelectNumber forces a respawn.
	/// </summary>
	public bool CreatePet(int petIndex, bool ignoreSelectNumber = false)
	{
		if (!isPetCreateAble())
		{
			return false;
		}

		PetData petData = GetLinkPet(petIndex);
		if (petData != null)
		{
			if (ignoreSelectNumber || SelectedPetIndex != petIndex)
			{
				SelectedPetIndex = petIndex;
				
				createPet(SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID, petData);

				return true;
			}
			else
			{
				//이미 선택된 펫입니다.
				Constants.LogError("이미 선택된 펫입니다: ",SelectedPetIndex);
			}
		}

		return false;
	}

	/// <summary>
	/// Spawns for any character; isMinePlayer also records the selected slot.
	/// </summary>
	public void CreatePet(int cid, PetData petData, bool isAIPlayer = false, bool isMinePlayer = false, int selPetIndex = 0)
    {
        if (!isPetCreateAble())
        {
            return;
        }
        
        if(isAIPlayer)
			cid = cid < 0 ? cid : -cid;
        if (isMinePlayer)
        {
            SelectedPetIndex = selPetIndex;
        }

        createPet(cid, petData);
    }


	/// <summary>
	/// Calls PetAI.DestroyPet before destroying the object, then tells listeners with null; the
	/// listener entry itself is kept.
	/// </summary>
	public void DestroyPet(int cid, bool isAIPlayer = false)
	{
        if(isAIPlayer)
            cid = cid < 0 ? cid : -cid;
		if(petDic.ContainsKey(cid))
		{
			petDic[cid].DestroyPet();
            Destroy(petDic[cid].gameObject);
            petDic.Remove(cid);
            
            if (petPetDataChangeEventDic.ContainsKey(cid) && petPetDataChangeEventDic[cid] != null)
            {
                petPetDataChangeEventDic[cid](null);
            }
		}
	}

	/// <summary>
	/// Clears every child of tfPet and then places a UI-mode pet at its origin; a null or empty
	/// name only clears.
	/// </summary>
	public void CreatePetUI(string petName, Transform tfPet)
	{
		if (tfPet == null)
		{
			return;
		}

		// Unity defers Destroy to the end of the frame, so childCount and the child indices stay
		// valid during the loop.
		int now = tfPet.childCount;
		for (int n = 0; n < now; ++n)
		{
			Destroy(tfPet.GetChild(n).gameObject);
		}

        if (string.IsNullOrEmpty(petName))
		{
			return;
		}

		GameObject petObject = createPet(petName);
		if (petObject == null)
		{
			Constants.LogError(petName, "을 찾을 수 없습니다.");
			return;
		}

		petObject.GetComponent<PetAI>().SetUI(true);
		Transform petTransform = petObject.transform;
		petTransform.parent = tfPet;
		petTransform.localPosition = Vector3.zero;
		petTransform.localRotation = Quaternion.identity;
		CharacterManager.SetLayerRecursively(petTransform, tfPet.gameObject.layer);
	}

	public PetAI GetPetAI(int cid, bool isAIPlayer = false)
	{
        if(isAIPlayer)
            cid = cid < 0 ? cid : -cid;
		
		PetAI petAI = null;
		if (petDic.ContainsKey(cid))
		{
			petAI = petDic[cid];
		}

		return petAI;
	}

	/// <summary>
	/// Affects only pets that exist now; pets spawned later reach OnBlockIgnore from createPet
	/// instead.
	/// </summary>
	public void SetIgnoreCollider(Collider col)
	{
		foreach (KeyValuePair<int, PetAI> pair in petDic)
		{
			Physics.IgnoreCollision(pair.Value.GetComponent<Collider>(), col, true);
		}
	}

	/// <summary>
	/// Forces slot 0 to respawn, reports the selection to the server, clears the cooldown and shows
	/// the pet window only if a slot is linked.
	/// </summary>
	public void InitChangePet()
	{
		CreatePet(0, true);

		sendPetReplace();

		ResetPetCoolTime();
		UIManagerBase<BattleUIManager>.Instance.m_BattlePetWindow.ShowWindow(petLinkList.Count > 0);

		if (OnChangePetSlot != null)
		{
			OnChangePetSlot(getLinkPetList());
		}
	}

	public void DestroyAll()
	{
		DestroyAllWithoutEvent();
		petPetDataChangeEventDic.Clear();
	}

	/// <summary>
	/// Unlike DestroyPet, this skips PetAI.DestroyPet and fires no listeners. The null check skips
	/// objects Unity has already destroyed.
	/// </summary>
	public void DestroyAllWithoutEvent()
	{
        foreach (int pair in petDic.Keys.ToList())
		{
            if (petDic[pair] != null)
            {
                Destroy(petDic[pair].gameObject);
            }
		}
		petDic.Clear();
	}

	/// <summary>
	/// Any existing pet for cid is removed first, so a null petData simply leaves the character
	/// without a pet.
	/// </summary>
	void createPet(int cid, PetData petData)
	{
		DestroyPet(cid);

		if (petData != null)
		{
		    PetAI petAI = createPet(petData.m_PetItem.Icon).GetComponent<PetAI>();
            if (petAI != null)
            {
                petAI.SetPetData(cid, petData);
                petDic.Add(cid, petAI);

                if (OnBlockIgnore != null)
                {
                    OnBlockIgnore(petAI.GetComponent<Collider>());
                }

            }
            else
            {
                //없는 펫 로드
                Constants.LogError("에러: ", petData.m_PetItem.Icon);
            }
		}
	}

	/// <summary>
	/// The prefab folder is the second underscore-separated token, so the name needs at least two
	/// underscores. Example: "Pet_Dog_01" loads "Public/Pet/Dog/Pet_Dog_01".
	/// </summary>
	GameObject createPet(string petName)
	{
        string petType = petName.Substring(petName.IndexOf("_") + 1);
        petType = petType.Substring(0, petType.IndexOf("_"));

        return Singleton<BundlePatchManager>.Instance.ResourcesLoadAndInstantiate<GameObject>("Public/Pet/" + petType + "/" + petName);
	}

	/// <summary>
	/// Zero entries are dropped and later slots shift down, so {11, 0, 33} becomes [11, 33].
	/// </summary>
	public void SetLinkArray(long[] datas)
	{
        petLinkList.Clear();

		foreach(long data in datas)
		{
			if(data != 0)
			{
				petLinkList.Add(data);
			}
		}

		if (OnChangePetSlot != null)
		{
			OnChangePetSlot(getLinkPetList());
		}

        if (!LoadingManager.IsPvPDungeon)
        {
            UIManagerBase<BattleUIManager>.Instance.m_BattlePetWindow.ShowWindow(true);
        }
	}

	/// <summary>
	/// Returns a copy, or null when the slot is out of range, empty, or its pet has left the
	/// inventory.
	/// </summary>
	public PetData GetLinkPet(int petIndex)
	{
		if (petNumberRangeCheck(petIndex) && petIndex < petLinkList.Count)
		{
			long petDBID = petLinkList[petIndex];
			if (petInvenDic.ContainsKey(petDBID))
			{
				return new PetData(petInvenDic[petDBID]);
			}
		}

		return null;
	}

	public List<PetData> GetPetInvenList()
	{
		return petInvenList == null ? new List<PetData>() : new List<PetData>(petInvenList);
	}

	/// <summary>
	/// Fails for a slot outside 0..2, an unknown DB ID, or a pet sharing its PetID with another
	/// slot. The target slot's own pet is skipped, so relinking it passes.
	/// </summary>
	public bool SetLinkPet(int petIndex, long petDBID)
	{
		if (!petNumberRangeCheck(petIndex))
		{
			return false;
		}

		PetData petData = GetPetInvenByDBID(petDBID);
		if (petData == null)
		{
			return false;
		}

		for (int i = 0; i < petLinkList.Count; ++i)
		{
			if (petIndex == i)
			{
				continue;
			}

			PetData petLinkData = GetPetInvenByDBID(petLinkList[i]);
			if (petLinkData != null)
			{
				if (petLinkData.PetID == petData.PetID)
				{
					GlobalMessageBox.Show(Localize.GetText(Localize.E_LocalizeKey.A977), string.Empty);
					return false;
				}
			}
		}

		// Replacing in place keeps other slots where they are. An index past the end appends, so
		// linking slot 2 with one pet linked lands at index 1.
		if (petLinkList.Count > petIndex)
		{
			petLinkList.RemoveAt(petIndex);
			petLinkList.Insert(petIndex, petDBID);
		}
		else
		{
			petLinkList.Add(petDBID);
		}

		// 데이터가 창에 반영되기 전 펫 생성 요청.
		if (petIndex == 0)
		{
			// The forced call also sets SelectedPetIndex back to 0.
			CreatePet(0, true);
		}

		if (!LoadingManager.IsPvPDungeon)
		{
			UIManagerBase<BattleUIManager>.Instance.m_BattlePetWindow.CustomShowWindow(true);
		}

		return true;
	}

	/// <summary>
	/// Later slots shift down. An index of -1, as RemovePetInven passes for an unlinked pet, fails
	/// the range check and does nothing.
	/// </summary>
	public void SetUnLinkPet(int petIndex)
	{
		if (!petNumberRangeCheck(petIndex))
		{
			return;
		}

		if(petLinkList.Count > petIndex)
		{
			petLinkList.RemoveAt(petIndex);
		}

		UIManagerBase<BattleUIManager>.Instance.m_BattlePetWindow.CustomShowWindow(petLinkList.Count > 0);

		if (petLinkList.Count == 0)
		{
			DestroyPet(SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID);
		}
		else
		{
			CreatePet(0, true);
		}
	}

	public bool IsLinkPet(long petDBID)
	{
		// Non-positive IDs never count as linked.
		if (petDBID > 0)
		{
			return petLinkList.Contains(petDBID);
		}

		return false;
	}

	/// <summary>
	/// Indices past the linked count pass this check; only negative indices, an active cooldown or
	/// a pet-free scene block it.
	/// </summary>
	public bool IsChangeablePet(int petIndex)
	{
		if (petIndex < 0 || isPetCoolTime() || isPetRemoveAble())
		{
			return false;
		}

		return true;
	}

	public bool ChangePet(int petIndex)
	{
		if (!IsChangeablePet(petIndex))
		{
			return false;
		}

		// An index at or past the slot count skips spawning, yet the server message, cooldown and
		// events still follow.
		if (petIndex < petLinkList.Count)
		{
			// Fails when the slot is already selected, so reselecting starts no cooldown.
			if (!CreatePet(petIndex))
			{
				return false;
			}
		}

		sendPetReplace();

		StartPetCoolTime();

		if (OnChangePet != null)
		{
			OnChangePet(petIndex);
		}

		if (onQuestUpdate != null)
		{
			onQuestUpdate(QuestEnum.E_CompletionCategory.PetChange, null);
		}

		return true;
	}

	public int GetLinkIndexByDBID(long petDBID)
	{
		return petLinkList.FindIndex(dbid => petDBID == dbid);
	}

	public int GetLinkPetCount()
	{
		return petLinkList.Count;
	}

	public void ResetPetCoolTime()
	{
		petChangeCoolTime = 0;
		if (OnCoolTimeChange != null)
		{
			OnCoolTimeChange(petChangeCoolTime, maxPetChangeCoolTime);
		}
	}

	/// <summary>
	/// Always sends keys "1" to "3", with 0 for empty slots, so [11, 33] sends {1: 11, 2: 33, 3:
	/// 0}.
	/// </summary>
	public void SendPetSlotChange()
	{
		SFSObject sendObject = SFSObject.NewInstance();
		for (int i = 0; i < 3; ++i)
		{
			long petDBID = 0;
			if (petLinkList.Count > i)
			{
				petDBID = petLinkList[i];
			}

			sendObject.PutLong((i + 1).ToString(), petDBID);
		}

		if (OnChangePetSlot != null)
		{
			OnChangePetSlot(getLinkPetList());
		}

		Protocol.PET_SLOT_CHANGE.Send(null, sendObject);
	}

	void sendPetReplace()
	{
		if (SelectedPetIndex >= 0)
		{
			SFSObject sendObject = SFSObject.NewInstance();
			// The byte cast holds because SelectedPetIndex is set only from slot indices in 0..2
			// or from callers' selPetIndex.
			sendObject.PutByte("1", (byte)SelectedPetIndex);
			Protocol.PET_CURRENT_REPLACE.Send(null, sendObject);
		}
	}

	/// <summary>
	/// DB IDs missing from the inventory are skipped, so the list can be shorter than the slot
	/// list.
	/// </summary>
	List<PetData> getLinkPetList()
	{
		List<PetData> linkPetList = new List<PetData>(3);
		foreach (long dbId in petLinkList)
		{
			if (petInvenDic.ContainsKey(dbId))
			{
				linkPetList.Add(new PetData(petInvenDic[dbId]));
			}
		}

		return linkPetList;
	}

	bool isPetCoolTime()
	{
		return petChangeCoolTime > 0f;
	}

	/// <summary>
	/// Each call starts its own countdown; ChangePet only reaches this when IsChangeablePet saw no
	/// cooldown.
	/// </summary>
	void StartPetCoolTime()
	{
		StartCoroutine("petCoolTimeCheck");
	}

	/// <summary>
	/// Reports before each frame's deltaTime is subtracted, then ResetPetCoolTime reports 0 at the
	/// end.
	/// </summary>
	IEnumerator petCoolTimeCheck()
	{
		petChangeCoolTime = maxPetChangeCoolTime;
		while (petChangeCoolTime > 0f)
		{
			if (OnCoolTimeChange != null)
			{
				OnCoolTimeChange(petChangeCoolTime, maxPetChangeCoolTime);
			}

			yield return null;
			petChangeCoolTime -= Time.deltaTime;
		}

		ResetPetCoolTime();
	}

	/// <summary>
	/// Three slots, matching petLinkList's capacity and the three keys of SendPetSlotChange.
	/// </summary>
	bool petNumberRangeCheck(int petNumber)
	{
		if (petNumber < 0 || petNumber > 2)
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// A pet_no already present is ignored; otherwise the list is re-sorted after the add.
	/// </summary>
	public void AddPetInven(DPetUpdate helper)
	{
		if (!petInvenDic.ContainsKey(helper.pet_no))
		{
			petInvenDic.Add(helper.pet_no, new PetData(helper));
			petInvenList.Add(petInvenDic[helper.pet_no]);
			petInvenList.Sort(sort);
		}
	}

	public void ModifyPetInven(DPetUpdate helper)
	{
		if (petInvenDic.ContainsKey(helper.pet_no))
		{
			petInvenDic[helper.pet_no] = new PetData(helper);
			// The entry keeps its list position without a re-sort, even if its grade changed.
			int index = petInvenList.FindIndex(a => a.PetDBID == helper.pet_no);
			petInvenList[index] = petInvenDic[helper.pet_no];

			// Any linked pet's change is pushed to the player's spawned pet, whichever slot is
			// active.
			if (petLinkList.Contains(helper.pet_no))
			{
				int cid = SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID;
				if (petDic.ContainsKey(cid))
				{
					petDic[cid].ModifyPetData(petInvenDic[helper.pet_no]);
				}
			}
		}
	}

	public void RemovePetInven(long petDBID)
	{
		if (petInvenDic.ContainsKey(petDBID))
		{
			petInvenList.Remove(petInvenDic[petDBID]);
			petInvenList.Sort(sort);
			petInvenDic.Remove(petDBID);
			SetUnLinkPet(GetLinkIndexByDBID(petDBID));
		}
	}

	public PetData GetPetInvenByDBID(long petDBID)
	{
		if (petInvenDic.ContainsKey(petDBID))
		{
			return new PetData(petInvenDic[petDBID]);
		}

		return null;
	}

	public PetData GetPetInven(int index)
	{
		if (0 <= index && petInvenList.Count > index)
		{
			return new PetData(petInvenList[index]);	
		}
		return null;
	}

	/// <summary>
	/// Twelve pets per page, rounded up, minimum 1: 25 pets give 2 + 1 = 3 pages, and 0 pets give
	/// 1.
	/// </summary>
	public int GetPetInvenMaxPage()
	{
		int a = petInvenDic.Count / 12 + (petInvenDic.Count % 12 == 0 ? 0 : 1);
		return a == 0 ? 1 : a;
	}

	public void AddPetDataChangeEvent(int cid, Action<PetData> del, bool isAIPlayer = false)
	{
        if(isAIPlayer)
            cid = cid < 0 ? cid : -cid;
		if (!petPetDataChangeEventDic.ContainsKey(cid))
		{
			// A null entry is added first so the += below has a key to combine onto.
			petPetDataChangeEventDic.Add(cid, null);
		}

		petPetDataChangeEventDic[cid] += del;
	}

	public void RemovePetDataChangeEvent(int cid, Action<PetData> del, bool isAIPlayer = false)
	{
        if(isAIPlayer)
            cid = cid < 0 ? cid : -cid;
		if (petPetDataChangeEventDic.ContainsKey(cid))
		{
			petPetDataChangeEventDic[cid] -= del;
		}
	}

    /// <summary>
    /// Unlike the add and remove methods, this does not negate the ID, so callers pass AI keys
    /// already negative.
    /// </summary>
    public void PetDataChangeEvent(int cid, PetData petData)
    {
        if (petPetDataChangeEventDic.ContainsKey(cid) && petPetDataChangeEventDic[cid] != null)
        {
            petPetDataChangeEventDic[cid](petData);
        }
    }

	bool isPetCreateAble()
	{
		return LoadingManager.LevelIsMission ||
				LoadingManager.LevelIsTown  ||
				LoadingManager.loadedLevelName.Contains("LeagueStage") ||
				LoadingManager.IsPvPDungeon ||
				LoadingManager.IsMultiEventDungeon ||
                LoadingManager.IsEventDungeon;
	}

	/// <summary>
	/// Not the inverse of isPetCreateAble: town and title count as removable here, which is why
	/// OnLevelWasLoaded tests them first.
	/// </summary>
	bool isPetRemoveAble()
	{
		return !LoadingManager.LevelIsMission &&
				!LoadingManager.loadedLevelName.Contains("LeagueStage") &&
				!LoadingManager.IsPvPDungeon &&
                !LoadingManager.IsMultiEventDungeon &&
                !LoadingManager.IsEventDungeon;
	}
}
