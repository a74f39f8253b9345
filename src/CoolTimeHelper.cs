/*
 * Counts down CoolTime seconds on a component, shows the whole seconds left on a child label and a
 * shrinking fill on a child sprite, then calls OnFinishedCoolDown and resets itself. StartCoolDown
 * runs the coolDown coroutine, which calls updatePercentage and then updateDisplay once per frame.
 * IsRealTime chooses between scaled game time and real time. The coroutine is started by name so
 * Init can stop it.
 */
using UnityEngine;
using System.Collections;

public class CoolTimeHelper : MonoBehaviour 
{
    #region Members
	private GameObject	myGameObject;

    [HideInInspector]
    public float        CoolTime;
    [HideInInspector]
    public bool         IsRealTime = false;

    private float		lastRealTime;
	private float		runningTime;
	private float		revertPercentage;

	private UILabel		labelCoolTime;
	private UISprite	spriteCoolTime;

    private bool        isCoolRunning;
    #endregion




    public System.Action OnFinishedCoolDown;





	void Awake() 
    {
		myGameObject = gameObject;
		labelCoolTime  = GetComponentInChildren<UILabel>();
        spriteCoolTime = GetComponentInChildren<UISprite>();
	}



	public void Init()
	{
        // StopCoroutine by string only stops coroutines that were started by string, which is why
        // StartCoolDown uses the name.
        StopCoroutine("coolDown");
        isCoolRunning = false;

        if (labelCoolTime != null)
        {
            labelCoolTime.text = System.String.Empty;
        }

        if (spriteCoolTime != null)
        {
            spriteCoolTime.fillAmount = 0f;
        }
	}

    
    public void StartCoolDown()
    {
        // Ignored while the object is inactive in the hierarchy, because a coroutine cannot start
        // there. A call made while a countdown is running does not restart it.
        if (myGameObject.activeInHierarchy)
        {
            if (isCoolRunning)
                return;

            StartCoroutine("coolDown");
        }
    }

    
    IEnumerator coolDown()
    {
        isCoolRunning = true;

        runningTime = 0.0f;
        revertPercentage = 1.0f;

        lastRealTime = currentTime;

        // Example: with CoolTime 3, the loop ends on the first frame where runningTime is past 3,
        // such as 3.2, which gives 1 - 3.2/3 ≈ -0.07.
        while (revertPercentage >= 0.0f)
        {
            updatePercentage();
            updateDisplay();

            yield return null;
        }

        // Runs after the last display update; the Init that follows clears the label and the fill.
        if (OnFinishedCoolDown != null)
        {
            OnFinishedCoolDown();
        }       

        // 초기화
        Init();
    }

    void updatePercentage()
    {
        // Adds the time since the last frame, so a pause in real time still counts when IsRealTime
        // is set.
        runningTime += currentTime - lastRealTime;
        revertPercentage = 1.0f - (runningTime / CoolTime);
        lastRealTime = currentTime;
    }

    void updateDisplay()
    {
        if (labelCoolTime != null)
        {
            // The cast truncates, so with 0.4 s elapsed of 3 the label reads 2, and in the final
            // frame it can read 0.
            labelCoolTime.text = ((int)(CoolTime - runningTime)).ToString();
        }

        if (spriteCoolTime != null)
        {
            spriteCoolTime.fillAmount = revertPercentage;
        }
    }

    private float currentTime
    {
        get { return IsRealTime ? Time.realtimeSinceStartup : Time.time; }
    }
}
