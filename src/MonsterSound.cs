/*
 * Gives a monster its sounds. At Start it matches the parent StageMonster's name against
 * SoundManager's MonsterSoundDataList and caches that entry's effect lists by sound type. The
 * public AtkReady, AtkSound, DmgSound, DieSound and DownSound calls then play every path cached
 * for their type. On level load, a boss outside event, PvP, Ch21 and Direction levels switches the
 * music to the boss track. Awake must run before Start, since Start reads the StageMonster that
 * Awake fetches.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

class MonsterSound : MonoBehaviour {

    private StageMonster stageMonster;
    private string nameMonster;
    private EnemyHealth enemyHealth;

    /// <summary>
    /// Only the first effect entry for each sound type is kept, and later duplicates in the list
    /// are skipped.
    /// </summary>
    private Dictionary<SoundManager.MonsterSoundData.EffectType.E_SoundType, SoundManager.MonsterSoundData.EffectType> effectDic = 
            new Dictionary<SoundManager.MonsterSoundData.EffectType.E_SoundType, SoundManager.MonsterSoundData.EffectType>();

	void Awake () {
        // Needs a parent transform with a StageMonster component.
        stageMonster = transform.parent.GetComponent<StageMonster>();
        enemyHealth = gameObject.GetComponent<EnemyHealth>();
	}

    void Start()
    {
        nameMonster = stageMonster.MonsterName;

        // Find returns the first match in list order, or null if none matches.
        SoundManager.MonsterSoundData soundData = SoundManager.Instance.MonsterSoundDataList.Find((a) =>
        {
            // Entries flagged isMatch need the exact name.
            if (a.isMatch)
            {
                if (a.MonsterName.Equals(nameMonster))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                // This is a substring match with an exclusion: MonsterName "Wolf" with CutName
                // "King" matches "Wolf_01" but not "WolfKing".
                if(nameMonster.Contains(a.MonsterName))
                {
                    if (!string.IsNullOrEmpty(a.CutName) && nameMonster.Contains(a.CutName))
                        return false;
                    else
                        return true;
                }
                else
                {
                    return false;
                }
            }
        });
        // With no match, effectDic stays empty and every sound method plays nothing.
        if (soundData != null)
        {
            List<SoundManager.MonsterSoundData.EffectType> tmpList = soundData.EffectTypeList;
            foreach (SoundManager.MonsterSoundData.EffectType effectData in tmpList)
            {
                // Without this check, Dictionary.Add would throw on a repeated sound type.
                if(!effectDic.ContainsKey(effectData.SoundType))
                    effectDic.Add(effectData.SoundType,effectData);
            }
        }
    }

    void OnLevelWasLoaded(int level)
    {
        if (enemyHealth != null && !LoadingManager.IsEventDungeon && !LoadingManager.IsMultiEventDungeon
            && !LoadingManager.IsPvPDungeon && !LoadingManager.loadedLevelName.Contains("Ch21") && !LoadingManager.loadedLevelName.Contains("Direction") && enemyHealth.IsBoss)
        {
            SoundManager.Instance.PlayBgm("BGM/BGM_Boss_01");
        }
    }
    //------------------- AtkReady -------------------

    public void AtkReady()
    {
        // Paths are started one after another in list order, and a type with no cached entry is a
        // silent no-op.
        if (effectDic.ContainsKey(SoundManager.MonsterSoundData.EffectType.E_SoundType.AtkReady))
        {
            foreach (string a in effectDic[SoundManager.MonsterSoundData.EffectType.E_SoundType.AtkReady].SoundPathList)
            {
                SoundManager.Instance.PlayEffect(a);
            }
        }
    }

    //------------------- Atk -------------------

    public void AtkSound()
    {
        if (effectDic.ContainsKey(SoundManager.MonsterSoundData.EffectType.E_SoundType.Atk))
        {
            foreach (string a in effectDic[SoundManager.MonsterSoundData.EffectType.E_SoundType.Atk].SoundPathList)
            {
                SoundManager.Instance.PlayEffect(a);
            }
        }
    }

    //------------------- Dmg -------------------

    public void DmgSound()
    {
        if (effectDic.ContainsKey(SoundManager.MonsterSoundData.EffectType.E_SoundType.Dmg))
        {
            foreach (string a in effectDic[SoundManager.MonsterSoundData.EffectType.E_SoundType.Dmg].SoundPathList)
            {
                SoundManager.Instance.PlayEffect(a);
            }
        }
    }

    //------------------- Die -------------------

    public void DieSound()
    {
        if (effectDic.ContainsKey(SoundManager.MonsterSoundData.EffectType.E_SoundType.Die))
        {
            foreach (string a in effectDic[SoundManager.MonsterSoundData.EffectType.E_SoundType.Die].SoundPathList)
            {
                SoundManager.Instance.PlayEffect(a);
            }
        }
    }

    //------------------ Down ------------------

    public void DownSound()
    {
        if (effectDic.ContainsKey(SoundManager.MonsterSoundData.EffectType.E_SoundType.Down))
        {
            foreach (string a in effectDic[SoundManager.MonsterSoundData.EffectType.E_SoundType.Down].SoundPathList)
            {
                SoundManager.Instance.PlayEffect(a);
            }
        }
    }
}
