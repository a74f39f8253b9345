/*
 * Drives one slot of the dungeon list. Awake caches the labels and texture under the "dungeonOn"
 * child and the "dungoenOff" object, which SetData and Hide later write to, so Awake must run
 * first. SetData or Hide set the shared isActive flag and swap which branch shows. A click reads
 * that flag and the stored data, checks the level limit, and on confirmation tears down the
 * dungeon UI and opens the screen that matches the dungeon's type.
 */
using UnityEngine;

public class DungeonContent : MonoBehaviour {
    GameObject goOn;
    GameObject goOff;

    UILabel labelDungeonName;
    UILabel labelRibbonName;

    UITexture textureImage;

    bool isActive;

    DungeonDataNamespace.DungeonData data;

    private void Awake()
    {
        Transform tr_dungeon = transform;

        Transform tr_dungeonOn = tr_dungeon.FindChild("dungeonOn");
        Transform tr_dungeonOff = tr_dungeon.FindChild("dungoenOff");

        Transform tr_ribbon = tr_dungeonOn.FindChild("ribbon");

        goOn = tr_dungeonOn.gameObject;
        this.labelDungeonName = tr_dungeonOn.FindChild("labelDungeonName").GetComponent<UILabel>();
        this.labelRibbonName = tr_ribbon.FindChild("labelRibbonName").GetComponent<UILabel>();
        this.textureImage = tr_dungeonOn.FindChild("image").FindChild("spriteImage").GetComponent<UITexture>();

        goOff = tr_dungeonOff.gameObject;
    }

    private void OnClick()
    {
        SoundManager.Instance.PlayEffect("Effect/UI/button(deny)");

        if (isActive)
        {
            // Blocks entry when the player is below the dungeon's level limit: with a limit of 10,
            // a level 9 player is stopped and a level 10 player goes on.
            if(SaveDataManager.Instance.m_PlayerLevel < data.LimitLevel)
            {
                GlobalMessageBox.Show(getText(Constants.Localize.E_LocalizeKey.A148) + data.LimitLevel + getText(Constants.Localize.E_LocalizeKey.A383), string.Empty);
                return;
            }
            string msg = data.DungeonChapterName + getText(Constants.Localize.E_LocalizeKey.A887);

            // onClickedEnterDungeon is passed as the callback of this two-button box, and entry
            // happens only through it.
            GlobalMessageBox.Show(msg , Constants.Localize.OK, Constants.Localize.CANCEL, onClickedEnterDungeon);
        }
        else
        {
            GlobalMessageBox.Show(getText(Constants.Localize.E_LocalizeKey.A886), string.Empty);
        }
    }

    public void SetData(DungeonDataNamespace.DungeonData data)
    {
        this.data = data;
        dungeonActive(true);
        this.labelDungeonName.text = data.DungeonChapterName;
        this.labelRibbonName.text = data.DungeonName;
    }

    /// <summary>
    /// 미개방
    /// </summary>
    public void Hide()
    {
        // Data from an earlier SetData is kept, but once isActive is false OnClick never reads it.
        this.labelRibbonName.text = "?";
        dungeonActive(false);
    }


    #region MyRegion

    private void dungeonActive(bool isActive)
    {
        this.isActive = isActive;
        goSetActive(goOn, isActive);
        goSetActive(goOff, !isActive);
    }

    private void onClickedEnterDungeon(GameObject go)
    {
        // Types other than Stage, Hashina01 and TrialTower match no case, so confirming does
        // nothing for them.
        DungeonDataNamespace.DungeonType type = Constants.ToEnum<DungeonDataNamespace.DungeonType>(data.DungeonType);

        switch (type)
        {
            case DungeonDataNamespace.DungeonType.Stage:
            case DungeonDataNamespace.DungeonType.Hashina01:

                //  ###    던전 시작  ###
                UIManagerBase<DungeonUIManager>.DestoryUI(() => { MissionUIManager.ShowUI(true, type); } );

                break;

            case DungeonDataNamespace.DungeonType.TrialTower:
                UIManagerBase<DungeonUIManager>.DestoryUI(() => { UIManagerBase<TrialTowerUIManager>.ShowUI(true); });

                break;
        }
    }
    #endregion

    #region MyRegion
    void goSetActive(GameObject go, bool isActive)
    {
        if (go.activeSelf == isActive)
        {
            return;
        }
        go.SetActive(isActive);
    }

    string getText(Constants.Localize.E_LocalizeKey key)
    {
        return NGUILocalization.instance.Get(key);
    }
    #endregion
}
