/*
 * Runs scene transitions behind a loading screen that persists across scene loads. The static
 * LoadLevel either loads a scene directly, or goes through the lazily created Instance, which
 * shows random loading artwork and can fade the panel in. LoadingCheck then downloads any needed
 * sound and scene asset bundles one by one through DownloadAsset. It loads the scene
 * asynchronously while driving a progress bar, and finally fades out or calls CameraOff, which
 * fires the end callbacks and destroys the object. Static fields keep the current and previous
 * scene names, which the level predicates test by substring, and a chapter-to-sound-bundle table
 * parsed once in Awake.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using static Constants.AssetBundle;
using static Constants.Localize;
using UnityEngine;

public class LoadingManager : MonoBehaviour
{
    /// <summary>
    /// Length in seconds, measured in real time, of each panel fade in FadeOut; zero or less makes
    /// a fade finish on its first frame.
    /// </summary>
    [SerializeField]
    private float duration = 0.2f;

    /// <summary>
    /// Number of loading artwork prefabs; LoadLevel picks one from 1 to this value inclusive.
    /// </summary>
    [SerializeField]
    private int contentCount = 36;

    /// <summary>
    /// Artwork numbers up to this value also show a game tip and the gradient behind it; higher
    /// numbers show neither.
    /// </summary>
    [SerializeField]
    private int showToolTipCount = 5;

    /// <summary>
    /// Artwork numbers up to this value also show the logo.
    /// </summary>
    [SerializeField]
    private int showLogoCount = 4;

    private static LoadingManager instance;

    /// <summary>
    /// Set true by every read of Instance and false only in CameraOff, so merely touching Instance
    /// marks the loading screen as visible.
    /// </summary>
    public static bool IsVisible;

    /// <summary>
    /// Name of the scene most recently requested, updated by LoadLevelSetting before the load
    /// starts, so the predicates below already describe the target scene during loading.
    /// </summary>
    private static string m_loadedLevelName = string.Empty;

    /// <summary>
    /// Scene that was current before the last request.
    /// </summary>
    private static string m_preLoadedLevelName = string.Empty;

    private GameTipDataManager gameTipDataManager;

    private Camera myCamera;

    private Transform gageTransfrom;

    private GameObject gageGO;

    /// <summary>
    /// Full x scale of the bar, read from the prefab in Awake; the displayed width is this times
    /// the load progress.
    /// </summary>
    private int loadingGageSize;

    /// <summary>
    /// Fade choice of the running load, read by LoadingCheck to decide whether to fade out at the
    /// end.
    /// </summary>
    private E_FADE_EFFECT e_fadeEffect;

    /// <summary>
    /// Whether the battle camera is switched off while loading and back on in CameraOff.
    /// </summary>
    private bool isShowBattleUI;

    public static LoadingManager Instance
    {
        get
        {
            // Unity's overloaded equality treats a destroyed instance as null, so after CameraOff
            // destroys the screen the next access finds or instantiates a new one.
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(LoadingManager)) as LoadingManager;
                if (instance == null)
                {
                    // No loading screen exists in the scene, so the prefab is instantiated and its
                    // LoadingManager taken from its children.
                    instance = Singleton<BundlePatchManager>.Instance.ResourcesLoadAndInstantiate<GameObject>("Public/UI/Loading/Loading UI").GetComponentInChildren<LoadingManager>();
                }
            }

            IsVisible = true;
            return instance;
        }
    }

    public static string loadedLevelName
    {
        get
        {
            return m_loadedLevelName;
        }
    }

    public static string preLoadedLevelName
    {
        get
        {
            return m_preLoadedLevelName;
        }
    }

    public static bool IsEventDungeon
    {
        get
        {
            // Substring tests, so any scene whose name contains the chapter tag matches; a name
            // such as "Ch32_Q07" counts as both a trial tower dungeon and a mission.
            return loadedLevelName.Contains("Ch30");
        }
    }

    public static bool IsMultiEventDungeon
    {
        get
        {
            return loadedLevelName.Contains(string.Format("Ch{0}", 31));
        }
    }

    public static bool IsTrialTowerDungeon
    {
        get
        {
            return loadedLevelName.Contains("Ch32");
        }
    }

    public static bool IsPvPDungeon
    {
        get
        {
            return loadedLevelName.Contains("PvP");
        }
    }

    public static bool LevelIsTown
    {
        get
        {
            if (IsTownName(loadedLevelName))
            {
                return true;
            }

            return false;
        }
    }

    public static bool LevelIsTitle
    {
        get
        {
            if (loadedLevelName == "Char_Create" || loadedLevelName == "ManagerLoading")
            {
                return true;
            }

            return false;
        }
    }

    public static bool LevelIsMission
    {
        get
        {
            // Mission chapters are Ch01 to Ch10, Ch21 and Ch32.
            if (loadedLevelName.Contains("Ch01") ||
                loadedLevelName.Contains("Ch02") ||
                loadedLevelName.Contains("Ch03") ||
                loadedLevelName.Contains("Ch04") ||
                loadedLevelName.Contains("Ch05") ||
                loadedLevelName.Contains("Ch06") ||
                loadedLevelName.Contains("Ch07") ||
                loadedLevelName.Contains("Ch08") ||
                loadedLevelName.Contains("Ch09") ||
                loadedLevelName.Contains("Ch10") ||
                loadedLevelName.Contains("Ch21") ||
                loadedLevelName.Contains("Ch32"))
            {
                return true;
            }

            return false;
        }
    }

    /// <summary>
    /// One-shot callback: CameraOff invokes it and then clears it, while OnSceneLoadEnd stays
    /// subscribed across loads.
    /// </summary>
    public static System.Action OnLoadingEnd;

    public static System.Action OnSceneChangeStart;

    public static System.Action OnSceneChangeEnd;

    public static System.Action OnSceneLoadEnd;

    /// <summary>
    /// Raised with SceneEnter and the scene name each time the instance LoadLevel starts a load.
    /// </summary>
    public static System.Action<Constants.QuestEnum.E_CompletionCategory, string> onQuestUpdate;

    [SerializeField]
    private UILabel labelLoading;

    [SerializeField]
    private UILabel labelTip;

    [SerializeField]
    private Transform tf_Content;

    [SerializeField]
    private GameObject goLogo;

    [SerializeField]
    private GameObject goGradient;

    /// <summary>
    /// Real time at which the current fade began.
    /// </summary>
    private float mStart;

    // 다운로드 끝
    private bool downloadEnd;

    // 다운로드 받을 게 있었나?
    private bool isNotDownloaded;

    // 사운드 리스트 챕터 키 = 챕터1, 챕터2 ... 
    private static Dictionary<string, List<string>> chapterSoundPathList;

    /// <summary>
    /// Records the new scene name, then tears down state tied to the old scene: town loads destroy
    /// the stage manager and mission panel and reset skill cooldowns, character creation destroys
    /// the player, ManagerLoading destroys any object tagged Player, and league or PvP loads reset
    /// cooldowns. The name must be stored first because IsPvPDungeon reads it.
    /// </summary>
    private static void LoadLevelSetting(string name)
    {
        m_preLoadedLevelName = m_loadedLevelName;
        m_loadedLevelName = name;

        if (OnSceneChangeStart != null)
        {
            OnSceneChangeStart();
        }

        if (IsTownName(name))
        {
            if (StageManager.Instance != null)
            {
                GameObject.Destroy(StageManager.Instance.gameObject);
                GameObject.Destroy(GameObject.Find("MissionInform UI"));
            }

            SkillManager.Instance.ResetCooltime();
        }
        else if (name == "Char_Create")
        {
            if (CharacterManager.Instance.Player != null)
            {
                GameObject.Destroy(CharacterManager.Instance.Player);
            }
        }
        else if (name == "ManagerLoading")
        {
            GameObject playerObj = GameObject.FindWithTag("Player");
            if (playerObj)
            {
                GameObject.Destroy(playerObj);
            }
        }
        else if (name.Contains("LeagueStage") || IsPvPDungeon)
        {
            SkillManager.Instance.ResetCooltime();
        }
        else if (LevelIsTown)
        {
            SkillManager.Instance.ResetCooltime();
        }

        // Runs for every destination, after the branch.
        CameraEffect.StopCameraEffect(true);
    }

    /// <summary>
    /// Clears the static reference on quit.
    /// </summary>
    private void OnApplicationQuit()
    {
        instance = null;
    }

    private void Awake()
    {
        // The chapter sound table is static, so only the first instance to wake parses it. Each
        // non-empty line holds colon-separated words: the first non-blank word is the key and the
        // rest are bundle names, so "Town: A : B" maps Town to [A, B].
        if (chapterSoundPathList == null)
        {
            chapterSoundPathList = new Dictionary<string, List<string>>();
            string fileText = Singleton<BundlePatchManager>.Instance.ResourcesLoad<TextAsset>("Public/Sound/BGM/ChapterSoundList").text;

            bool isKeyLine = true;
            string chapterKey = string.Empty;

            foreach (string line in fileText.Split(new char[] { '\n' }, System.StringSplitOptions.RemoveEmptyEntries))
            {
                isKeyLine = true;

                foreach (string word in line.Split(new char[] { ':' }, System.StringSplitOptions.RemoveEmptyEntries))
                {
                    string trimWord = word.Trim();
                    if (string.IsNullOrEmpty(trimWord) == false)
                    {
                        if (isKeyLine == true)
                        {
                            chapterKey = trimWord;
                            isKeyLine = false;
                            if (chapterSoundPathList.ContainsKey(chapterKey) == true)
                            {
                                // A repeated key is reported and the rest of that line is skipped,
                                // keeping the first entry's list.
                                Constants.LogError("이미 존재하는 챕터 이름입니다: ", chapterKey);
                                break;
                            }

                            chapterSoundPathList.Add(chapterKey, new List<string>());
                        }
                        else
                        {
                            chapterSoundPathList[chapterKey].Add(trimWord);
                        }
                    }
                }
            }
        }

        // Keeps the screen alive through the scene change it starts; CameraOff destroys it
        // explicitly.
        DontDestroyOnLoad(gameObject);

        myCamera = transform.FindChild("Camera").GetComponent<Camera>();
        // The loading camera stays off until CameraOn shows the screen.
        myCamera.enabled = false;

        UISprite[] sprites = gameObject.GetComponentsInChildren<UISprite>();
        foreach (UISprite sprite in sprites)
        {
            // The bar sprite is found by name; the loop does not stop, so if several sprites share
            // the name the last one wins.
            if (sprite.spriteName == "Bar Loading")
            {
                gageTransfrom = sprite.transform;
                // 로딩바 사이즈 보관
                loadingGageSize = (int)gageTransfrom.localScale.x;
                // 로딩 바 크기를 지정해준다.
                gageTransfrom.localScale = new Vector3(0.01f, gageTransfrom.localScale.y, gageTransfrom.localScale.z);
                gageGO = gageTransfrom.gameObject;
                // 로딩 바를 비활성화 시켜준다.
                gageGO.SetActive(false);
            }
        }

        UIPanel[] panels = gameObject.GetComponentsInChildren<UIPanel>();
        foreach (UIPanel panel in panels)
        {
            // Only the first panel named Loading is used; its alpha is what FadeOut animates.
            if (panel.name == "Loading")
            {
                loadingPanel = panel;
                break;
            }
        }

        gameTipDataManager = GetComponent<GameTipDataManager>();
    }

    private UIPanel loadingPanel;

    /// <summary>
    /// Switches the battle camera off when battle UI is in use and, unless the bar is hidden, turns
    /// on the loading camera with an empty bar and a 0% label. With hideLoadingBar true the loading
    /// camera stays off, so the screen is not shown at all.
    /// </summary>
    private void CameraOn(bool fade, bool hideLoadingBar)
    {
        if (isShowBattleUI && BattleUIManager.Instance)
            BattleUIManager.Instance.BattleCamera = false;

        if (hideLoadingBar == false)
        {
            myCamera.enabled = true;
            gageTransfrom.localScale = new Vector3(
                0.01f,
                gageTransfrom.localScale.y,
                gageTransfrom.localScale.z);
            gageGO.SetActive(false);
            labelLoading.text = NGUILocalization.instance.Get(E_LocalizeKey.A42) + "(0%)";
        }
    }

    private void CameraOff()
    {
        // During a town tutorial the battle camera is left off even if the load asked for battle
        // UI.
        if (IsTownName(loadedLevelName) && TutorialManager.Instance != null && TutorialManager.Instance.IsTutorial)
        {
            isShowBattleUI = false;
        }

        if (isShowBattleUI && BattleUIManager.Instance)
            BattleUIManager.Instance.BattleCamera = true;

        myCamera.enabled = false;
        // Alpha is reset to full, undoing a fade-out that reached 0.
        loadingPanel.alpha = 1f;

        // 로딩이 끝났을때 호출한다.
        if (OnLoadingEnd != null)
        {
            OnLoadingEnd();
            OnLoadingEnd = null;
        }

        if (OnSceneLoadEnd != null)
        {
            OnSceneLoadEnd();
        }

        // Destruction happens at the end of the frame, so the lines below still run; the next
        // Instance access builds a new screen.
        IsVisible = false;
        // 로딩이 끝나면 파괴한다.
        GameObject.Destroy(this.gameObject);

        if (StageManager.Instance != null && StageManager.Instance.m_StageData.StageMode == STAGE_MODE.CountDown)
        {
            StageManager.Instance.TimePause = false;
        }

        GCCollect.Collect();
    }

    /// <summary>
    /// Overload without a scene name: after a fade in, nothing is loaded.
    /// </summary>
    private IEnumerator FadeOut(bool fadeout)
    {
        yield return StartCoroutine(FadeOut(fadeout, string.Empty));
    }

    /// <summary>
    /// Animates the panel alpha in real time, so a zero time scale does not stall it. Fading out
    /// goes from 1 to 0 and then calls CameraOff; fading in starts at 0, rises to 1 and then starts
    /// LoadingCheck for the given scene. With duration 0.2, at 0.1 s the alpha is 0.5 either way.
    /// </summary>
    private IEnumerator FadeOut(bool fadeout, string name)
    {
        mStart = Time.realtimeSinceStartup;

        if (fadeout == false)
        {
            loadingPanel.alpha = 0f;
        }

        while (true)
        {
            if (fadeout == true)
            {
                float alpha = duration > 0f ? 1f - Mathf.Clamp01((Time.realtimeSinceStartup - mStart) / duration) : 0f;
                loadingPanel.alpha = alpha;
                if (alpha <= 0f)
                {
                    CameraOff();
                    yield break;
                }
            }
            else
            {
                float alpha = duration > 0f ? Mathf.Clamp01((Time.realtimeSinceStartup - mStart) / duration) : 1f;
                loadingPanel.alpha = alpha;
                if (alpha >= 1f)
                {
                    if (name != string.Empty)
                    {
                        StartCoroutine(LoadingCheck(name));
                    }
                    yield break;
                }
            }

            yield return null;
        }
    }

    /// <summary>
    /// Scenes Unity can already load, those in the build or in a loaded asset bundle, are loaded
    /// synchronously with no loading screen, and the change-end callback fires right after; all
    /// others go through the screen with no fade.
    /// </summary>
    public static void LoadLevel(string name)
    {
        // 메인, 캐릭터 생성씬은 구동되던 장면 그대로 로드 한다.
        if (Application.CanStreamedLevelBeLoaded(name))
        {
            LoadLevelSetting(name);
            Application.LoadLevel(name);

            if (OnSceneChangeEnd != null)
            {
                OnSceneChangeEnd();
            }
        }
        else
        {
            Instance.LoadLevel(name, E_FADE_EFFECT.None, true, false);
        }
    }

    /// <summary>
    /// Starts a visible load: picks random artwork, shows the screen, and either fades in first
    /// (FadeIn, FadeInOut) or checks and loads right away. The fade choice and battle UI flag are
    /// stored for LoadingCheck and CameraOff.
    /// </summary>
    public void LoadLevel(string name, E_FADE_EFFECT e_fadeEffect, bool isShowBattleUI = true, bool hideLoadingBar = false)
    {
        LoadLevelSetting(name);

        // Random.Range with int arguments excludes the maximum, so with contentCount 36 this
        // yields 1 to 36; number 7 loads ".../Contents/07". With the defaults, 1 to 4 show tip,
        // gradient and logo, 5 shows tip and gradient only, and 6 and above show the artwork
        // alone.
        int contentNo = UnityEngine.Random.Range(0, contentCount) + 1;
        string contentPath = "Public/UI/Loading/Contents/" + contentNo.ToString("00");
        GameObject go = Singleton<BundlePatchManager>.Instance.ResourcesLoadAndInstantiate<GameObject>(contentPath);
        Transform t = go.transform;
        t.parent = tf_Content;
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
        t.localScale = Vector3.one;
        labelTip.text = contentNo > showToolTipCount ? string.Empty : gameTipDataManager.GetRandomText();
        CustomUtils.SetActive(goGradient, (contentNo <= showToolTipCount));
        CustomUtils.SetActive(goLogo, (contentNo <= showLogoCount));

        this.e_fadeEffect = e_fadeEffect;
        this.isShowBattleUI = isShowBattleUI;

        // 페이드 인이다.
        if (e_fadeEffect == E_FADE_EFFECT.FadeIn || e_fadeEffect == E_FADE_EFFECT.FadeInOut)
        {
            CameraOn(true, hideLoadingBar);
            StartCoroutine(FadeOut(false, name));
        }
        // 페이드 인을 하지 않는다.
        else
        {
            CameraOn(false, hideLoadingBar);
            StartCoroutine(LoadingCheck(name));
        }

        // The quest event fires as soon as the load begins, not when the scene is ready.
        if (onQuestUpdate != null)
        {
            onQuestUpdate(Constants.QuestEnum.E_CompletionCategory.SceneEnter, name);
        }
    }

    /// <summary>
    /// Sets TownList to 2 once the scenario quest count reaches the clear-stage count of final
    /// quest 0, or 73 when that data is missing, and to 1 otherwise. It then loads LatestTown
    /// unless that scene is already current, in which case nothing is shown.
    /// </summary>
    public void LoadTown(E_FADE_EFFECT e_fadeEffect = E_FADE_EFFECT.FadeInOut, bool isShowBattleUI = true, bool hideLoadingBar = false, bool isMission = false)
    {
        OptionManager.Instance.TownList = 1;

        FinalQuestData.FinalQuestClass finalQuest = FinalQuestData.Instance.GetData(0);
        if (QuestManager.Instance.CurrentScenarioQuestCount >= (finalQuest == null ? 73 : finalQuest.CountClearStage))
        {
            OptionManager.Instance.TownList = 2;
        }

        if (loadedLevelName != OptionManager.Instance.LatestTown)
        {
            LoadLevel(OptionManager.Instance.LatestTown, e_fadeEffect, isShowBattleUI, hideLoadingBar);
        }
    }

    public static bool IsTownName(string name)
    {
        return name.Contains("Town");
    }

    /// <summary>
    /// Gets a scene ready and loads it. In asset bundle mode it first downloads the sound bundles
    /// listed for the scene's group, then, if the scene cannot yet be loaded, its scene bundle,
    /// waiting on downloadEnd after each. It then sets chapter music, loads the scene
    /// asynchronously while driving the bar, unloads the scene bundle, ensures battle and chat UI
    /// exist, waits two seconds and ends the screen.
    /// </summary>
    private IEnumerator LoadingCheck(string name)
    {
        string bundleName = null;

        // 에셋 번들 모드 일 경우
        if (Singleton<BundlePatchManager>.Instance.IsAssetBundleMode == true)
        {
            // 다운로드가 완료됬나?
            isNotDownloaded = !Application.CanStreamedLevelBeLoaded(name);

            // Town and Char_Create are tested before the generic "Ch" branch because "Char_Create"
            // also contains "Ch".
            if (IsTownName(name) == true || name.Contains("Char_Create") == true)
            {
                List<string> soundList = new List<string>();
                yield return StartCoroutine(chapterSoundDownload("Town", soundList));

                if (isNotDownloaded == true)
                {
                    bundleName = AssetBundleNames.ScenesTown.Value;
                    // The scene bundle is numbered last: with two sound bundles pending the label
                    // reads 1/3, 2/3, then 3/3 for the scene. The scene bundle offers the
                    // mobile-data prompt only when no sound bundle was requested before it.
                    LoadAsset(AssetBundleNames.ScenesTown.Value, soundList.Count + 1, soundList.Count + 1, soundList.Count == 0);
                    while (downloadEnd == false)
                    {
                        yield return null;
                    }
                }
            }
            else if (name.Contains("Direction") == true)
            {
                List<string> soundList = new List<string>();
                yield return StartCoroutine(chapterSoundDownload("Direction", soundList));

                if (isNotDownloaded == true)
                {
                    bundleName = AssetBundleNames.ScenesDirection.Value;
                    LoadAsset(AssetBundleNames.ScenesDirection.Value, soundList.Count + 1, soundList.Count + 1, soundList.Count == 0);
                    while (downloadEnd == false)
                    {
                        yield return null;
                    }
                }
            }
            // 100 타워 스테이지
            else if (name.Contains("LeagueStage") == true)
            {
                List<string> soundList = new List<string>();
                yield return StartCoroutine(chapterSoundDownload("LeagueStage", soundList));

                if (isNotDownloaded == true)
                {
                    bundleName = AssetBundleNames.Scenes100Tower.Value;
                    LoadAsset(AssetBundleNames.Scenes100Tower.Value, soundList.Count + 1, soundList.Count + 1, soundList.Count == 0);
                    while (downloadEnd == false)
                    {
                        yield return null;
                    }
                }
            }
            // 챕터
            else if (name.Contains("Ch") == true)
            {
                List<string> soundList = new List<string>();
                // The chapter key is the text before the first underscore, so "Ch05_Q03" uses key
                // Ch05 and bundle "Scenes/Ch05".
                string chapterName = name.Remove(name.IndexOf('_'));
                yield return StartCoroutine(chapterSoundDownload(chapterName, soundList));

                if (isNotDownloaded == true)
                {
                    // Quests Q06 to Q10 of Ch32 come from a separate Ch32_1 bundle.
                    if (chapterName == "Ch32")
                    {
                       if (name.Contains("Q06") || name.Contains("Q07") || name.Contains("Q08") || name.Contains("Q09") || name.Contains("Q10"))
                       {
                            chapterName = "Ch32_1";
                       }
                    }

                    bundleName = ("Scenes/" + chapterName);
                    LoadAsset(bundleName, soundList.Count + 1, soundList.Count + 1, soundList.Count == 0);
                    while (downloadEnd == false)
                    {
                        yield return null;
                    }
                }
            }
            else if (Issue.PVP_TEST.IsRun == true)
            {
                if (name.Contains("PvP") == true)
                {
                    List<string> soundList = new List<string>();
                    yield return StartCoroutine(chapterSoundDownload("LeagueStage", soundList));

                    if (isNotDownloaded == true)
                    {
                        bundleName = AssetBundleNames.ScenesPvPTag.Value;
                        LoadAsset(AssetBundleNames.ScenesPvPTag.Value, soundList.Count + 1, soundList.Count + 1, soundList.Count == 0);
                        while (downloadEnd == false)
                        {
                            yield return null;
                        }
                    }
                }
            }
            // 둘다 아니면 강제 종료시킴
            else
            {
                Constants.LogError("씬 로드 불가능: ", name);
                GlobalMessageBox.Show(E_LocalizeKey.A1319, E_LocalizeKey.A1320, delegate (GameObject ok)
                {
                    Application.Quit();
                });
            }
        }

        // Chapter music is chosen here: multi event dungeons use chapter 30's folder, and
        // otherwise the stage manager's chapter is used only when its ZoneNum is -1; a value of 0
        // plays nothing. Chapter 5 plays from "BGMChapter/Ch05/".
        int chapterNum = 0;
        if (IsMultiEventDungeon == true)
        {
            chapterNum = 30;
        }
        else
        {
            if (StageManager.Instance != null)
            {
                if (StageManager.Instance.ZoneNum == -1)
                {
                    chapterNum = StageManager.Instance.ChapterNum;
                }
            }
        }

        if (chapterNum > 0)
        {
            SoundManager.Instance.PlayBgm("BGMChapter/Ch" + chapterNum.ToString("00") + "/" + StageDataManager.Instance.GetChapterBGM(chapterNum));
        }

        AsyncOperation ao = Application.LoadLevelAsync(name);
        gageGO.SetActive(true);
        while (true)
        {
            // Width is full length times progress, with a floor of 0.01, so with full length 400
            // and progress 0.5 the bar is 200 wide.
            gageTransfrom.localScale = new Vector3(
                loadingGageSize * (ao.progress > 0f ? ao.progress : 0.01f),
                gageTransfrom.localScale.y,
                gageTransfrom.localScale.z);
            labelLoading.text = NGUILocalization.instance.Get(E_LocalizeKey.A42) + "(" + Mathf.RoundToInt(ao.progress * 100) + "%)";

            // 로딩이 끝나면
            if (ao.isDone == true)
            {
                // The scene is loaded, so the bundle downloaded for it can be released.
                if (bundleName != null)
                {
                    Singleton<BundleManager>.Instance.UnloadAssetBundle(bundleName);
                }

                // Battle and chat UI are created once; the battle camera starts off and CameraOff
                // turns it on.
                if (BattleUIManager.Instance == null)
                {
                    BattleUIManager.ShowUI(true);
                    BattleUIManager.Instance.BattleCamera = false;

                    ChatUIManager.ShowUI(true);
                }

                labelLoading.text = NGUILocalization.instance.Get(E_LocalizeKey.A42) + "(100%)";

                if (OnSceneChangeEnd != null)
                {
                    OnSceneChangeEnd();
                }

                // 로딩 완료 하기 전에 대기 한다.
                yield return new WaitForSeconds(2f);

                // 페이드 아웃 효과가 있으면 페이드 아웃 하고, 없으면 바로 종료한다.
                if (e_fadeEffect == E_FADE_EFFECT.FadeOut || e_fadeEffect == E_FADE_EFFECT.FadeInOut)
                {
                    StartCoroutine(FadeOut(true));
                }
                else
                {
                    CameraOff();
                }
                yield break;
            }

            yield return null;
        }
    }

    /// <summary>
    /// Copies the group's bundle list into soundList and drops entries already loaded, stepping i
    /// back after each removal so the shifted next entry is not skipped. It then downloads the rest
    /// one at a time, waiting for downloadEnd after each. An unknown group leaves soundList empty,
    /// and the caller uses the remaining count to number the scene bundle.
    /// </summary>
    private IEnumerator chapterSoundDownload(string chapterName, List<string> soundList)
    {
        if (chapterSoundPathList.ContainsKey(chapterName))
        {
            soundList.AddRange(chapterSoundPathList[chapterName]);

            // 들어있는 번들 제거
            for (int i = 0; i < soundList.Count; ++i)
            {
                string strSound = soundList[i];
                bool check = Singleton<BundleManager>.Instance.GetAssetBundle(strSound) != null;
                if (check == true)
                {
                    soundList.Remove(strSound);
                    i--;
                }
            }

            // 해당 챕터의 사운드 번들 로드한다.
            for (int i = 0; i < soundList.Count; ++i)
            {
                string strSound = soundList[i];
                // Only the first sound bundle asks about mobile data.
                LoadAsset(strSound, i + 1, soundList.Count + 1, i == 0);
                while (downloadEnd == false)
                {
                    yield return null;
                }
            }
        }
    }

    /// <summary>
    /// Started by name so onDownloadEnd can stop it with StopCoroutine by name; the string form
    /// passes a single argument, hence the tuple of name, prompt flag, index and total.
    /// </summary>
    private void LoadAsset(string bundleName, int index, int count, bool is3GCheck = true)
    {
        StartCoroutine("DownloadAsset", System.Tuple.Create<string, bool, int, int>(bundleName, is3GCheck, index, count));
    }

    /// <summary>
    /// BundlePatchManager callback: marks the download finished and stops DownloadAsset, whose
    /// progress loop otherwise keeps running while isNotDownloaded is true.
    /// </summary>
    private void onDownloadEnd()
    {
        downloadEnd = true;
        StopCoroutine("DownloadAsset");
    }

    /// <summary>
    /// Checks the bundle against the patch list, asks before a mobile-data update, requests the
    /// load and, while the scene still needs downloading, shows bundle progress until onDownloadEnd
    /// stops it.
    /// </summary>
    private IEnumerator DownloadAsset(System.Tuple<string, bool, int, int> bundleTuple)
    {
        string bundleName = bundleTuple.Item1;
        bool is3GCheck = bundleTuple.Item2;

        // 번들 버전이 달라서 업데이트 받아야한다.
        bool isVerUpdate = false;

        // Stored version per bundle name; -1 means none was stored, which always counts as an
        // update.
        int tempVer = PlayerPrefs.GetInt(bundleName, -1);

        if (Singleton<BundlePatchManager>.Instance.BundleFile_Dic.ContainsKey(bundleName) == true)
        {
            Constants.Log(bundleName, ", Version: ", tempVer);

            // 저장된 버전이 없거나 값이 다르면 TRUE
            if (tempVer == -1 || tempVer != Singleton<BundlePatchManager>.Instance.BundleFile_Dic[bundleName].Version)
            {
                isVerUpdate = true;
            }

            // 조건 1 : 네트워크가 3G의 상태이다.( <= )
            // 조건 2 : 업데이트가 있다.
            // 조건 3 : 유저가 3G 로딩을 명시 했다. = true
            bool is3GorLTE = false;
            // Prompts only on mobile data, when the caller allows it and the version differs; the
            // download waits until the dialog callback clears the flag.
            if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork &&
                is3GCheck == true &&
                isVerUpdate == true)
            {
                GlobalMessageBox.Show(NGUILocalization.instance.Get(E_LocalizeKey.A43), NGUILocalization.instance.Get(E_LocalizeKey.A23),
                    delegate (GameObject go)
                    {
                        is3GorLTE = false;
                    });
                is3GorLTE = true;
            }

            while (is3GorLTE == true)
            {
                yield return null;
            }

            downloadEnd = false;
            // downloadEnd is cleared before the request so the caller's wait loop holds until the
            // callback.
            Singleton<BundlePatchManager>.Instance.onDownloadEnd += onDownloadEnd;
            Singleton<BundlePatchManager>.Instance.LoadAssetBundle(bundleName);
            if (isNotDownloaded == true)
            {
                gageGO.SetActive(true);
            }

            while (isNotDownloaded == true)
            {
                gageTransfrom.localScale = new Vector3(
                    loadingGageSize * (Singleton<BundlePatchManager>.Instance.Progress > 0f ? Singleton<BundlePatchManager>.Instance.Progress : 0.01f),
                    gageTransfrom.localScale.y,
                    gageTransfrom.localScale.z);

                // Before any progress the label uses the A42 text and after that A34, each
                // followed by "(index/total) (percent%)".
                if (Singleton<BundlePatchManager>.Instance.Progress == 0f)
                {
                    labelLoading.text = NGUILocalization.instance.Get(E_LocalizeKey.A42) + "(" + bundleTuple.Item3 + "/" + bundleTuple.Item4 + ") (" + Mathf.RoundToInt(Singleton<BundlePatchManager>.Instance.Progress * 100) + "%)";
                }
                else
                {
                    labelLoading.text = NGUILocalization.instance.Get(E_LocalizeKey.A34) + "(" + bundleTuple.Item3 + "/" + bundleTuple.Item4 + ") (" + Mathf.RoundToInt(Singleton<BundlePatchManager>.Instance.Progress * 100) + "%)";
                }

                yield return null;
            }
        }
        else
        {
            // An unknown bundle name ends the wait at once, so loading goes on without it.
            downloadEnd = true;
            Constants.LogError("잘못된 번들 이름입니다: ", bundleName);
        }
    }
}
