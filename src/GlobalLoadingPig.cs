/*
 * Shows and hides a loading overlay cloned from the "Inside/Pig Loading UI" prefab in Resources.
 * There are two separate overlay slots. Show(bool) keeps one instance alive until it is called
 * with false. Show(float) fills the second slot and starts a coroutine on NetworkManager.Instance
 * that destroys it after the given seconds. Because the slots are separate, Show(false) never
 * removes a timed overlay.
 */
using System.Collections;

using UnityEngine;

public static class GlobalLoadingPig
{
    #region member
    static GameObject loadingPig = null;
    static GameObject loadingPig2 = null;
    #endregion

    #region property
    static string PrefabPath = "Inside/Pig Loading UI";
    #endregion

    #region public
    public static void Show(bool isShow)
    {
        if (isShow)
        {
            // The prefab is loaded on every call, even when an instance already exists and nothing
            // new is created.
            GameObject loadingPigPrefab = Resources.Load(PrefabPath, typeof(GameObject)) as GameObject;

            if (loadingPig == null)
                loadingPig = (GameObject)Object.Instantiate(loadingPigPrefab);
        }
        else
        {
            if (loadingPig != null)
            {
                Object.Destroy(loadingPig);
                loadingPig = null;
            }
        }
    }

    public static void Show(float time)
    {
        GlobalLoadingPig.show(true);
        // A second timed call made while the first is still running creates no new overlay, so the
        // earlier timer removes it at its own deadline.
        NetworkManager.Instance.StartCoroutine(waitForSeconds(time));
    }
    #endregion

    #region private
    // Coroutine
    static IEnumerator waitForSeconds(float time)
    {
        // This coroutine stops if NetworkManager's object is destroyed or disabled before the wait
        // ends, and the timed overlay then stays on screen.
        yield return new WaitForSeconds(time);
        GlobalLoadingPig.show(false);
    }

    static void show(bool isShow)
    {
        if (isShow)
        {
            GameObject loadingPigPbj = Resources.Load(PrefabPath, typeof(GameObject)) as GameObject;

            if (loadingPig2 == null)
                loadingPig2 = (GameObject)Object.Instantiate(loadingPigPbj);
        }
        else
        {
            if (loadingPig2 != null)
            {
                Object.Destroy(loadingPig2);
                loadingPig2 = null;
            }
        }
    }
    #endregion
}
