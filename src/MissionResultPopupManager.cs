/*
 * Shows a mission result popup with a stage name, an icon and a success or failure animation.
 * FindObject searches the child panels for one named "Mission Result Panel" and takes the label
 * and sprite under its first child's "Mission Info". ShowPopup sets both and then picks the clip
 * from QuestManager's success flag.
 */
using UnityEngine;
using static Constants;

#region MissionResultPopupManager
public sealed class MissionResultPopupManager : UIManagerBase<MissionResultPopupManager>
{
    #region Variables

    Animation mAnimation;
    UILabel labelStageName;
    UISprite spriteIcon;
    #endregion

    #region Awake | Destroy | Init | Find
    protected override void Awake()
    {
        base.Awake();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }


    protected override void Destroy()
    {
        base.Destroy();
    }

    protected override void FindObject()
    {
        mAnimation = GetComponent<Animation>();

        UIPanel[] mUIPanels = gameObject.GetComponentsInChildren<UIPanel>();

        // If no panel has this name, the label and sprite stay null; if several do, the last one
        // found wins.
        for (int i = 0; i < mUIPanels.Length; i++)
        {
            if (mUIPanels[i].name.Equals("Mission Result Panel"))
            {
                Transform mMissionResult = mUIPanels[i].transform.GetChild(0).FindChild("Mission Info");
                labelStageName = mMissionResult.FindChild("Label StageName").GetComponent<UILabel>();
                spriteIcon = mMissionResult.FindChild("Sprite").GetComponent<UISprite>();
            }
        }
    }
    #endregion

	public override void UpdateData()
	{
		base.UpdateData();
	}

    #region Other Methods
    public static void ShowPopup(string questName, string questIcon)
    {
        ShowUI(true, () =>
        {
            Instance.labelStageName.text = questName;
            Instance.spriteIcon.spriteName = questIcon;

            // Animation.Play returns as soon as the clip starts, and ShowUI(false) runs in the
            // same callback right after.
            Instance.mAnimation.Play(QuestManager.Instance.IsStageQuestSuccessed ? "Mission Result Success" : "Mission Result Failed");
            ShowUI(false);
        });
    }
    #endregion
}
#endregion
