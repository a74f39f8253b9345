/*
 * Drives the enchant effect as a small state machine. StartAnimationProcess turns on the glow
 * sprites and starts a coroutine. Each frame the Animation component is idle, the coroutine
 * advances aniState through the start clip, the looping clip, the result clip and the finish step.
 * The loop keeps playing until EnchantState holds a result other than None. The coroutine then
 * stops it, raises ShowItemEvent, plays the matching clip and sound through ResultInchant, and
 * afterwards raises ResultEvent and calls Init. Init hides every glow, stops the coroutine and
 * animation and resets the state, so the next StartAnimationProcess starts over.
 */
using UnityEngine;
using System.Collections;
using System;
using Window;

public class InchantAnimation : MonoBehaviour
{
    /// <summary>
    /// None means no result yet, and while it holds, the looping clip is never cut short.
    /// </summary>
    public enum E_EnchantStage
    {
        None,
        Finish,
        BigFinish,
        Failed,
    }

    private GameObject m_WeaponGlow;
    private GameObject m_StoneGlow;
    private GameObject m_GoldGlow;
    private GameObject m_ResultGlow;
    private GameObject m_InchantBigGlow;
    private GameObject m_InchantSuccessGlow;
    private GameObject m_InchantClearGlow;

    private Animation ani;
    public E_EnchantStage EnchantState = E_EnchantStage.None;

    public Action ShowItemEvent;
    public Action<E_EnchantStage> ResultEvent;

    /// <summary>
    /// Index of the current step in AnimationProcess; -1 means not started, so the first increment
    /// lands on the start clip.
    /// </summary>
    private int aniState = -1;

    /// <summary>
    /// Makes the one-second hold after entering the loop happen once per cycle; Init clears it
    /// again.
    /// </summary>
    private bool isFirstWait = false;

    void Awake()
    {
        ani = GetComponent<Animation>();
        ani.wrapMode = WrapMode.Once;

        // Glows are matched by exact child sprite name, and each name must exist because
        // StartAnimationProcess and Init call SetActive on every field without null checks.
        var tk2dlist = GetComponentsInChildren<tk2dSprite>();

        foreach(var _tk2d in tk2dlist)
        {
            switch (_tk2d.name)
            {
                case "Glow 01":
                    m_WeaponGlow = _tk2d.gameObject;
                    break;
                case "Glow 02":
                    m_StoneGlow = _tk2d.gameObject;
                    break;
                case "Glow 03":
                    m_GoldGlow = _tk2d.gameObject;
                    break;
                case "Glow Cover":
                    m_ResultGlow = _tk2d.gameObject;
                    break;
                case "Result Flare":
                    m_InchantSuccessGlow = _tk2d.gameObject;
                    break;
                case "Result Glow":
                    m_InchantClearGlow = _tk2d.gameObject;
                    break;
            }
        }
        // The big-success effect is found by transform rather than by sprite, and
        // StartAnimationProcess leaves it off; only a BigFinish result turns it on.
        m_InchantBigGlow = transform.FindChild("Big Success").gameObject;
    }
    void Start()
    {
        // Hides everything before the first frame, so nothing shows until StartAnimationProcess
        // runs.
        Init();
    }

    public void StartAnimationProcess()
    {
        m_WeaponGlow.SetActive(true);
        m_StoneGlow.SetActive(true);
        m_GoldGlow.SetActive(true);
        m_ResultGlow.SetActive(true);
        m_InchantClearGlow.SetActive(true);
        m_InchantSuccessGlow.SetActive(true);

        StartCoroutine(AnimationProcess());
    }

    /// <summary>
    /// Records the result and, for any value but None, plays the matching finish clip and sound;
    /// the coroutine calls it at step 2 with the stored result.
    /// </summary>
    public void ResultInchant(E_EnchantStage EnchantState)
    {
        this.EnchantState = EnchantState;
        switch (EnchantState)
        {
            case E_EnchantStage.BigFinish:
                ani.Play("EF_Inchant_Big_Success_Finish");
                SoundManager.Instance.PlayEffect("Effect/UI/Enchant_Big_Success");
                m_InchantBigGlow.SetActive(true);
                break;
            case E_EnchantStage.Finish:
                ani.Play("EF_Inchant_Success_Finish");
                SoundManager.Instance.PlayEffect("Effect/UI/Enchant_Success");
                m_InchantBigGlow.SetActive(false);
                break;
            case E_EnchantStage.Failed:
                ani.Play("EF_Inchant_Failed_Finish");
                SoundManager.Instance.PlayEffect("Effect/UI/Enchant_Failed");
                m_InchantBigGlow.SetActive(false);
                break;
        }
    }

    IEnumerator AnimationProcess()
    {
        while (true)
        {
            // Steps advance only after the current clip has ended or been stopped, so each clip
            // plays out before the next step begins.
            if (!ani.isPlaying)
            {
                aniState++;
                switch (aniState)
                {
                    case 0:
                        ani.Play("EF_Inchant_Success_Start");
                        break;
                    case 1:
                        // Loop wrap mode keeps this clip running indefinitely, and the only exit
                        // is the Stop in the else branch once a result is set.
                        ani.wrapMode = WrapMode.Loop;
                        ani.Play("EF_Inchant_Success_Loop");
                        if(isFirstWait == false)
                        {
                            isFirstWait = true;
                            // No stop check runs during this one-second wait, so even a result set
                            // beforehand lets the loop show for at least a second.
                            yield return new WaitForSeconds(1f);
                        }
                        break;
                    case 2:
                        // Back to Once so the finish clip ends by itself and step 3 runs after it.
                        ani.wrapMode = WrapMode.Once;
                        if(ShowItemEvent != null)
                        {
                            ShowItemEvent();
                        }
                        ResultInchant(EnchantState);
                        break;
                    case 3:
                        if(ResultEvent != null)
                        {
                            ResultEvent(EnchantState);
                        }
                        // Init stops all coroutines, this one included, so the cycle ends here
                        // with aniState back at -1.
                        Init();
                        break;
                }
            }
            else
            {
                // Only the looping step can be interrupted; stopping it makes isPlaying false, so
                // the next frame moves on to step 2.
                if(aniState == 1)
                {
                    if(EnchantState != E_EnchantStage.None)
                    {
                        ani.Stop();
                    }
                }
            }
            yield return null;
        }
    }

    public void Init()
    {
        m_WeaponGlow.SetActive(false);
        m_StoneGlow.SetActive(false);
        m_GoldGlow.SetActive(false);
        m_ResultGlow.SetActive(false);
        m_InchantClearGlow.SetActive(false);
        m_InchantBigGlow.SetActive(false);
        m_InchantSuccessGlow.SetActive(false);
        StopAllCoroutines();

        if(ani.isPlaying)
        {
            ani.Stop();

        }
        EnchantState = E_EnchantStage.None;
        isFirstWait = false;
        aniState = -1;
    }
}
