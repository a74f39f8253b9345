/*
 * Wraps one floor entry of the trial tower list. The constructor finds the floor's widgets by
 * fixed names and labels the floor with ten times the number in its node name. SetFloorData fills
 * the entry from a stage record, and ChangeMode swaps the owner title and icon between the
 * personal and guild tabs. SetActive toggles the button against its lock overlay. A click opens
 * the floor info window for the quest of the last record set, so SetFloorData must run before a
 * click can be handled.
 */
using UnityEngine;

public class TrialTowerFloorHelper
{
    ButtonAdvancedHelper btn;
    UISprite background;
    GameObject openEffect;
    GameObject goLock;

    UILabel titleOwnerName;
    UILabel titleChallNum;
    UILabel ownerName;
    UILabel challengeNum;
    UITexture icon;

    /// <summary>
    /// This is the "btn" child, not the whole floor, so the lock overlay stays visible while this
    /// object is off.
    /// </summary>
    GameObject myGameObject;

    TrialTowerNamespace.DTrialTowerStageSimple data;

    public TrialTowerFloorHelper(GameObject uiFloor)
    {
        Transform t = uiFloor.transform;
        Transform btnT = t.FindChild("btn");
        Transform label = btnT.FindChild("label");

        myGameObject = btnT.gameObject;
        btn = new ButtonAdvancedHelper(uiFloor);
        btn.onClick += onClickFloor;

        goLock = t.FindChild("Lock").gameObject;
        // A node named "Floor 3" gives 3 × 10 = 30, followed by the localized A232 text. The name
        // must be "Floor " plus an integer, or int.Parse throws.
        t.FindChild("Label (Floor)").GetComponent<UILabel>().text = ((int.Parse(t.name.Replace("Floor ", string.Empty)) * 10).ToString()) + NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A232);

        background = btnT.FindChild("Background").GetComponent<UISprite>();
        openEffect = btnT.FindChild("OpenEffect").gameObject;
        icon = btnT.FindChild("Icon").FindChild("Texture").GetComponent<UITexture>();

        titleOwnerName = label.FindChild("Title Label (OwnerName)").GetComponent<UILabel>();
        titleChallNum = label.FindChild("Title Label (ChallengeNum)").GetComponent<UILabel>();
        ownerName = label.FindChild("Label (OwnerName)").GetComponent<UILabel>();
        challengeNum = label.FindChild("Label (ChallengeNum)").GetComponent<UILabel>();
        label.FindChild("Title Label (ChallengeNum)").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A1245);
    }

    public void SetFloorData(TrialTowerNamespace.DTrialTowerStageSimple data, bool open, bool last, Window.TrialTowerTabWindow.TabMode mode)
    {
        this.data = data;

        // Open floors get the opened sprite and the first of the two text colors. The lock is
        // always hidden here, and the open effect appears only when last is true.
        background.spriteName = open ? "BtnOpenedMap" : "BtnClosedMap";
        titleChallNum.color = open ? new Color32(0x35, 0x26, 0x1e, 0xff) : new Color32(0x80, 0x64, 0x4b, 0xff);
        challengeNum.color = open ? new Color32(0x35, 0x26, 0x1e, 0xff) : new Color32(0x80, 0x64, 0x4b, 0xff);

        openEffect.SetActive(last);
        btn.SetButtonEnable(open);
        goLock.SetActive(false);
        titleOwnerName.text = (mode == Window.TrialTowerTabWindow.TabMode.Person) ? NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A1247) : NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A1248);
        ownerName.text = data.Name;
        challengeNum.text = data.GameCount.ToString() + NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A1246);

        // With no image URL, the icon is loaded from local resources: a path built by GetClassRule
        // from the record's job on the personal tab, or the guild mark otherwise. With a URL,
        // LoginManager loads the image onto the icon object.
        if (string.IsNullOrEmpty(data.ImgUrl))
        {
            if (mode == Window.TrialTowerTabWindow.TabMode.Person)
            {
                icon.mainTexture = Singleton<BundlePatchManager>.Instance.ResourcesLoad<Texture>(JobSystem.BaseJob.GetClassRule((Constants.ChainComboEnum.E_Class)data.Job, "Public/UI/TrialTower/Pic ", string.Empty));
            }
            else
            {
                icon.mainTexture = Singleton<BundlePatchManager>.Instance.ResourcesLoad<Texture>("Public/UI/TrialTower/GuildMark");
            }
        }
        else
        {
            NonCreateSingleton<LoginManager>.Instance.ImageFromURL(data.ImgUrl, icon.gameObject);
        }
    }

    /// <summary>
    /// Loads the icon from local resources only, chosen by mode. The personal tab uses the job of
    /// the stored record, so SetFloorData must have run first.
    /// </summary>
    public void ChangeMode(Window.TrialTowerTabWindow.TabMode mode)
    {
        titleOwnerName.text = (mode == Window.TrialTowerTabWindow.TabMode.Person) ? NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A1247) : NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A1248);

        if (mode == Window.TrialTowerTabWindow.TabMode.Person)
        {
            icon.mainTexture = Singleton<BundlePatchManager>.Instance.ResourcesLoad<Texture>(JobSystem.BaseJob.GetClassRule((Constants.ChainComboEnum.E_Class)data.Job, "Public/UI/TrialTower/Pic ", string.Empty));
        }
        else
        {
            icon.mainTexture = Singleton<BundlePatchManager>.Instance.ResourcesLoad<Texture>("Public/UI/TrialTower/GuildMark");
        }
    }

    void onClickFloor(GameObject go)
    {
        SoundManager.Instance.PlayEffect("Effect/UI/Event_Box");
        // Opens the info window with the quest ID of the record passed to the last SetFloorData
        // call.
        UIManagerBase<TrialTowerUIManager>.Instance.m_TrialTowerFloorInfoWindow.ShowWindow(true , data.QuestID);
    }

    /// <summary>
    /// Returns early when the button is already in the requested state. Otherwise the lock shows
    /// exactly when the button hides, and the button's collider follows the button. A destroyed
    /// myGameObject tests false, so nothing happens.
    /// </summary>
    public void SetActive(bool isEnable)
    {
        if (myGameObject)
        {
            if (myGameObject.activeSelf.Equals(isEnable))
                return;
            else
            {
                myGameObject.SetActive(isEnable);
                goLock.SetActive(!isEnable);
                btn.SetButtonEnableCollider(isEnable);
            }
        }
    }
}
