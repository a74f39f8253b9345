/*
 * Keeps the dungeon result screen alive across scene loads and decides whether the clear or failed
 * window is shown. FindObject builds both windows from child panels named "UI Result Clear" and
 * "UI Result Failed", registers them in windowList and looks up the tagged joystick. ShowWindow
 * reads QuestManager's finished-stage flag to choose the window. The VIP flag and the bonus
 * experience and gold are plain stored values for other code to set and read.
 */
using UnityEngine;

using Window;

public sealed class ResultUIManager : UIManagerBase<ResultUIManager>
{
    #region Partial
    bool isVIP = false;
    public bool IsVIP
    {
        get { return isVIP; }
        set { isVIP = value; }
    }


	int plusExp;
	public int PlusExp
	{
		get { return plusExp; }
		set { plusExp = value; }
	}

	int plusGold;
	public int PlusGold
	{
		get { return plusGold; }
		set { plusGold = value; }
	}

    #endregion

    #region Variables
    public UIJoystick joystick;
    private ResultFailedWindow m_resultFailedWindow;
    internal ResultFailedWindow m_ResultFailedWindow
    {
        get { return m_resultFailedWindow; }
    }

    private ResultClearWindow m_resultClearWindow;
    internal ResultClearWindow m_ResultClearWindow
    {
        get { return m_resultClearWindow; }
    }
    #endregion

    #region Awake | OnDestroy | Init | Destroy | FIndObject

    protected override void Awake()
    {
        // Marked to survive scene loads before base.Awake runs.
        DontDestroyOnLoad(gameObject);

        base.Awake();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    protected override void Init()
    {
        base.Init();

		// Turns off the battle camera flag when the battle UI manager exists; otherwise nothing
		// happens.
		if (BattleUIManager.Instance != null)
			BattleUIManager.Instance.BattleCamera = false;
	}

    protected override void Destroy()
    {
        base.Destroy();
    }

	public void ShowWindow()
	{
		if (QuestManager.Instance.IsFInishedStage)
		{
			m_resultClearWindow.ShowWindow(true);
		}
		else
		{
			m_ResultFailedWindow.ShowWindow(true);
		}
	}

    protected override void FindObject()
    {
        GameObject clearPanel = null;
        GameObject failedPanel = null;

        UIPanel[] mUIPanels = gameObject.GetComponentsInChildren<UIPanel>();
        for (int i = 0; i < mUIPanels.Length; i++)
        {
            switch (mUIPanels[i].name)
            {
                case "UI Result Clear":     clearPanel = mUIPanels[i].gameObject; break;
                case "UI Result Failed" :   failedPanel = mUIPanels[i].gameObject; break;
            }
        }

        // Each window is built even if its panel was not found, in which case it receives null.
        m_resultFailedWindow = new ResultFailedWindow(failedPanel);
        m_resultClearWindow = new ResultClearWindow(clearPanel);

        // Clearing first means repeated FindObject calls keep exactly these two windows in
        // windowList.
        windowList.Clear();
        windowList.Add(m_resultFailedWindow);
        windowList.Add(m_resultClearWindow);

        // GameObject.FindWithTag returns null when no object has the "Joystick" tag, so that tag
        // must exist in the scene.
        joystick = GameObject.FindWithTag("Joystick").GetComponent<UIJoystick>();
    }
    #endregion
}
