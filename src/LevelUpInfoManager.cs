/*
 * Drives the level-up popup: a level banner, an optional event message, then icons for new skills
 * or an unlocked combo, and finally a closing animation that hides the UI. FindObject caches the
 * animations and widgets by their names in the hierarchy. ShowLevelUpInfo and ShowEventMessage set
 * the level text, start the event-message coroutine and then a follow-up coroutine. The shared
 * isEventShow flag makes each follow-up wait until the event message is done, and most follow-ups
 * also wait for the level animation. Each chain ends by playing "Level Up Info Disappear" and
 * calling ShowUI(false). skillSpriteNameQueue carries skill icon names from ShowLevelUpInfo to
 * CheckSprite.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using E_Class = Constants.ChainComboEnum.E_Class;
using E_LocalizeKey = Constants.Localize.E_LocalizeKey;

public sealed class LevelUpInfoManager : UIManagerBase<LevelUpInfoManager>
{
    Animation levelAni;
    Animation unlockAni;
    
    UILabel levelLabel;
    UILabel unlockLabel;
    
    UISprite comboSprite;
    tk2dSprite skillSprite;

    /// <summary>
    /// Set and cleared only by the ShowEventMessage coroutine and polled by the follow-up
    /// coroutines.
    /// </summary>
    bool isEventShow;

    /// <summary>
    /// Filled by ShowLevelUpInfo, emptied one name per animation by CheckSprite, and cleared by
    /// Init.
    /// </summary>
    Queue<string> skillSpriteNameQueue = new Queue<string>();

    GameObject goUnLock;
    GameObject goIcon;

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }
    
    protected override void FindObject()
    {
        // Only a panel named "Level Up Info Panel" is used. If none exists, levelObj stays null
        // and the FindChild call below throws.
        var panels = gameObject.GetComponentsInChildren<UIPanel>();
        GameObject levelObj = null;

        foreach (var panel in panels)
        {
            switch (panel.name)
            {
                case "Level Up Info Panel":
                    levelObj = panel.gameObject;
                    levelAni = levelObj.GetComponent<Animation>();
                    break;
            }
        }

        var levelInfo = levelObj.transform.FindChild("Level Up Info");
        var levelUpViewObj = levelInfo.FindChild("Level Info");
        levelLabel = levelUpViewObj.FindChild("Label Level").GetComponent<UILabel>();

        var unlockInfo = levelInfo.FindChild("Unlock Info");
        goUnLock = unlockInfo.gameObject;
        unlockAni = goUnLock.GetComponent<Animation>();
        goIcon = unlockInfo.FindChild("Icon").gameObject;
        comboSprite = unlockInfo.FindChild("Icon").FindChild("Combo").GetComponent<UISprite>();
        skillSprite = unlockInfo.FindChild("Icon").FindChild("Skill").GetComponent<tk2dSprite>();
        unlockLabel = unlockInfo.FindChild("Label Unlock Info").GetComponent<UILabel>();

        // The unlock section starts hidden; each coroutine activates it when it has something to
        // show.
        goUnLock.SetActive(false);
    }

    protected override void Init()
    {
        base.Init();
       
        skillSpriteNameQueue.Clear();
    }

    protected override void Destroy()
    {
        base.Destroy();
    }
	
	public override void UpdateData()
	{
		base.UpdateData();
	}

    public void ShowEventMessage()
    {
        // Reads the saved player level, whereas ShowLevelUpInfo reads the battle window's
        // VirtualLevel.
        levelLabel.text = NGUILocalization.instance.Get(E_LocalizeKey.A148) + " " + SaveDataManager.Instance.m_PlayerLevel + NGUILocalization.instance.Get(E_LocalizeKey.A149);

        StartCoroutine(ShowEventMessage(5, Constants.Localize.GetText(E_LocalizeKey.A1301)));
        // Started whatever the queue holds. With an empty queue, CheckSprite shows the skill
        // label, skips the icon loop and goes straight to its level check.
        StartCoroutine("CheckSprite");
    }

    public void ShowLevelUpInfo()
    {
        levelLabel.text = NGUILocalization.instance.Get(E_LocalizeKey.A148) + " " + BattleUIManager.Instance.m_BattleExpWindow.VirtualLevel + NGUILocalization.instance.Get(E_LocalizeKey.A149);

        // StartCoroutine runs the coroutine up to its first yield before returning, so isEventShow
        // is already true when the follow-up coroutine below starts.
        StartCoroutine(ShowEventMessage(5, Constants.Localize.GetText(E_LocalizeKey.A1301)));

        List<SkillData.Skill> newSkillList;

        // New skills take priority. Only without them does level 30 show the combo unlock, and any
        // other case just closes.
        if (SkillDataManager.Instance.IsFirstBrandNew(out newSkillList))
        {
            foreach (var skill in newSkillList)
            {
                skillSpriteNameQueue.Enqueue(skill.Icon);
            }

            StartCoroutine("CheckSprite");
        }
        else if(BattleUIManager.Instance.m_BattleExpWindow.VirtualLevel == 30)
        {
            StartCoroutine("CheckComboSprite");
        }
        else
        {
            StartCoroutine("EndCheck");
        }
    }

    IEnumerator EndCheck()
    {
        // Waits for the event message and then for the level animation before the closing
        // animation plays.
        while (isEventShow)
            yield return null;

        while (levelAni.isPlaying)
            yield return null;

        levelAni.Play("Level Up Info Disappear");

        while (levelAni.isPlaying)
            yield return null;

        ShowUI(false);
    }

    IEnumerator CheckSprite()
    {
        while (isEventShow)
            yield return null;

        while (levelAni.isPlaying)
            yield return null;

        goUnLock.SetActive(true);
        skillSprite.gameObject.SetActive(true);

        var aniName = "Level Up Unlock Skill";

        unlockLabel.text = NGUILocalization.instance.Get(E_LocalizeKey.A507);

        // Takes the next icon only when the unlock animation is not playing, so three queued
        // skills play the animation three times in a row, once per icon.
        while (true)
        {
            if (skillSpriteNameQueue.Count > 0)
            {
                if (unlockAni.IsPlaying(aniName) == false)
                {
                    skillSprite.SetSprite(skillSpriteNameQueue.Dequeue());
                    unlockAni.Play(aniName);
                }
            }
            else
                break;

            yield return null;
        }


        // Waits for the last icon's animation before choosing the next step.
        while (unlockAni.IsPlaying(aniName))
            yield return null;
        
        // At level 10 or 20 the combo unlock is started as a separate coroutine and this one ends;
        // it does the closing at any other level.
        if (BattleUIManager.Instance.m_BattleExpWindow.VirtualLevel == 10 || BattleUIManager.Instance.m_BattleExpWindow.VirtualLevel == 20)
        {
            StartCoroutine("CheckComboSprite");
        }
        else
        {
            levelAni.Play("Level Up Info Disappear");

            while (levelAni.isPlaying)
                yield return null;

            ShowUI(false);
        }
    }

    IEnumerator CheckComboSprite()
    {
        while (isEventShow)
            yield return null;

        string aniName = "Level Up Unlock Skill";

        goUnLock.SetActive(true);

        unlockLabel.text = NGUILocalization.instance.Get(E_LocalizeKey.A150);

        // Hides the skill icon so only the combo sprite shows inside the icon group.
        skillSprite.gameObject.SetActive(false);
        
        // For a level other than 10, 20 or 30 the combo sprite keeps its previous name. An unknown
        // class logs an error, and the animation still plays.
        switch(ChainComboManager.Instance.e_Class)
        {
            case E_Class.Fighter :
                {
                    switch (BattleUIManager.Instance.m_BattleExpWindow.VirtualLevel)
                    {
                        case 10:
                            comboSprite.spriteName = "Com_Ohs_08";
                            break;
                        case 20:
                            comboSprite.spriteName = "Com_Ohs_10";
                            break;
                        case 30:
                            comboSprite.spriteName = "Com_Ohs_11";
                            break;
                    }
                }
                break;
            case E_Class.Magician:
                {
                    switch (BattleUIManager.Instance.m_BattleExpWindow.VirtualLevel)
                    {
                        case 10:
                            comboSprite.spriteName = "Com_Mag_06";
                            break;
                        case 20:
                            comboSprite.spriteName = "Com_Mag_08";
                            break;
                        case 30:
                            comboSprite.spriteName = "Com_Mag_09";
                            break;
                    }
                }
                break;
            default:
                Constants.LogError("정의되지 않은 직업입니다.");
                break;
        }        

        unlockAni.Play(aniName);

        while (unlockAni.IsPlaying(aniName))
            yield return null;

        levelAni.Play("Level Up Info Disappear");

        while (levelAni.isPlaying)
            yield return null;

        ShowUI(false);
    }

    IEnumerator ShowEventMessage(int eventLevel, string message)
    {
        // Set before any yield so that follow-ups started in the same call see it. When the level
        // does not match, it is cleared again without yielding.
        isEventShow = true;

        // Both callers pass 5, so the message plays only when the saved player level equals 5.
        if (SaveDataManager.Instance.m_PlayerLevel == eventLevel)
        {
            while (levelAni.isPlaying)
                yield return null;

            unlockLabel.text = message;

            var aniName = "Level Up Unlock Skill";
            goUnLock.SetActive(true);
            unlockAni.Play(aniName);

            // The icon group is hidden while the message shows and reactivated below, whether or
            // not the message was shown.
            if (goIcon.activeSelf)
            {
                goIcon.SetActive(false);
            }

            while (unlockAni.isPlaying)
                yield return null;
        }

        if (!goIcon.activeSelf)
        {
            goIcon.SetActive(true);
        }

        isEventShow = false;
    }
}
