/*
 * Plays a start clip, optionally queues a looping clip, and waits for the start clip plus
 * loopCount loop lengths. It then waits until FinishAnimation supplies a finish clip, plays it
 * with an optional queued idle clip, and raises OnFinishedAni once nothing is playing.
 * StartAnimation resets state through Init and starts the coroutine by its string name, which is
 * what lets Init stop it by that same name.
 */
using UnityEngine;
using System.Collections;
using System;

[RequireComponent(typeof(Animation))]
public class AniLoopHelper : MonoBehaviour
{
    Animation ani;

    public Action OnFinishedAni;

    string strStart, strLoop, strFinish, strIdle;

    int loopCount;

    void Awake()
    {
        ani = GetComponent<Animation>();
        // Once is the default for every clip; only the loop clip is switched to Loop when the
        // coroutine starts.
        ani.wrapMode = WrapMode.Once;
        ani.Stop();
    }

    public void Init()
    {
        strIdle = strFinish = strLoop = strStart = null;
        ani.Stop();
        StopCoroutine("checkAniLoop");
    }

    public void StartAnimation(string strStart, string strLoop = null, int loopCount = 1)
    {
        Init();

        this.strStart = strStart;
        this.strLoop = strLoop;
        this.loopCount = loopCount;

        StartCoroutine("checkAniLoop");
    }

    public void FinishAnimation(string strFinish, string strIdle = null)
    {
        this.strFinish = strFinish;
        this.strIdle = strIdle;
    }

    IEnumerator checkAniLoop()
    {
        ani.Play(strStart);
        if (string.IsNullOrEmpty(strLoop) == false)
        {
            ani[strLoop].wrapMode = WrapMode.Loop;
            ani.PlayQueued(strLoop);
        }

        while (ani.IsPlaying(strStart)) yield return null;

        if (string.IsNullOrEmpty(strLoop) == false)
            yield return new WaitForSeconds(ani[strLoop].length * loopCount);

        while (string.IsNullOrEmpty(strFinish)) yield return null;

        ani.Play(strFinish);
        if (string.IsNullOrEmpty(strIdle) == false)
            ani.PlayQueued(strIdle);

        while (ani.isPlaying) yield return null;

        Init();

        if (null != OnFinishedAni)
            OnFinishedAni();
    }
}
