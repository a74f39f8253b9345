/*
 * Runs the title screen. It finds its widgets by fixed hierarchy paths, plays the intro animations
 * followed by looping ones, and starts an automatic login three seconds after setup. Sign-in
 * buttons go through ShowAgreement, which waits for the exit UI if it is open and checks
 * connectivity before passing the chosen login type to LoginManager. UpdateLoadingText shows
 * loading progress, and CompleteLoading replaces it with the touch-screen button, whose tap loads
 * the character-creation level. Init relies on the references that FindObject fills.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// 타이틀 화면 UI 메니저
public class TitleUIManager : UIManagerBase<TitleUIManager>
{
    GameObject objButtonGuest;
    GameObject objTouchScreen;
    GameObject objLoadingUpdate; // 리소스 로딩 한글 문구 변경에 필요한 오브젝트
    /// <summary>
    /// UpdateLoadingText shows and hides this together with objLoadingUpdate, and CompleteLoading
    /// plays the completion clip on its Animation.
    /// </summary>
    GameObject objFairy;

    UILabel labelUpdate;
    Animation aniTitle, aniFairy;  // 타이틀 화면이 뜰때 사용하는 모션
    Animation aniLeaf1, aniLeaf2, aniLeaf3, aniLeaf4;  // 타이틀 나무잎 4개가 움직이는 모션

    [SerializeField]
    GameObject goUILogin;

    [SerializeField]
    GameObject goBtnInput;
    [SerializeField]
    GameObject goBtnFaceBook;
    [SerializeField]
    GameObject goBtnGooglePlus;
    [SerializeField]
    GameObject goBtnGameCenter;

    /// <summary>
    /// Stored so that a deferred showAgreement call and an offline retry both use the type the
    /// player picked.
    /// </summary>
    LoginManager.E_LoginType loginType;

    /// <summary>
    /// Null hides the loading group and the fairy, and any other value shows both. The label text
    /// is assigned in every case.
    /// </summary>
    public string UpdateLoadingText
    {
        set
        {
            if (value == null)
            {
                if (objLoadingUpdate.activeSelf)
                    objLoadingUpdate.SetActive(false);

                if (objFairy.activeSelf)
                    objFairy.SetActive(false);
            }
            else
            {
                if (objLoadingUpdate.activeSelf == false)
                    objLoadingUpdate.SetActive(true);

                if (objFairy.activeSelf == false)
                    objFairy.SetActive(true);
            }

            labelUpdate.text = value;
        }
    }

	protected override void Awake()
    {
        SetThis(this);
        base.Awake();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    /// <summary>
    /// Starts with the touch-screen button, the login buttons, the loading group and the fairy all
    /// hidden.
    /// </summary>
    protected override void Init()
    {
        objTouchScreen.SetActive(false);
        ShowLoginButton(false);

        objLoadingUpdate.SetActive(false);
        objFairy.SetActive(false);

        // The start clips are queued first so that each loop clip queued below plays after its
        // start clip. The loop wrap modes are set before the loops are queued.
        aniTitle.PlayQueued("Title Start");
        aniLeaf1.PlayQueued("Title Leaf 01 Start");
        aniLeaf2.PlayQueued("Title Leaf 02 Start");
        aniLeaf3.PlayQueued("Title Leaf 03 Start");
        aniLeaf4.PlayQueued("Title Leaf 04 Start");

        aniTitle["Title Loop"].wrapMode = WrapMode.Loop;
        aniLeaf1["Title Leaf 01 Loop"].wrapMode = WrapMode.Loop;
        aniLeaf2["Title Leaf 02 Loop"].wrapMode = WrapMode.Loop;
        aniLeaf3["Title Leaf 03 Loop"].wrapMode = WrapMode.Loop;
        aniLeaf4["Title Leaf 04 Loop"].wrapMode = WrapMode.Loop;

        aniTitle.PlayQueued("Title Loop");
        aniLeaf1.PlayQueued("Title Leaf 01 Loop");
        aniLeaf2.PlayQueued("Title Leaf 02 Loop");
        aniLeaf3.PlayQueued("Title Leaf 03 Loop");
        aniLeaf4.PlayQueued("Title Leaf 04 Loop");

        // The coroutine is started by its method name, so it must stay named login. It waits three
        // seconds, then calls AutoLogin.
        StartCoroutine("login");
        // The account's data of a login before (a logout's) is dropped.
        UpdateData();
    }

    protected override void Destroy()
    {
        base.Destroy();
    }

    protected override void FindObject()
    {
        Transform uiTitleScene = transform.GetChild(0); // UI Anchor 밑에 1개 객체만 존재하는 상황(Title)을 전제로 한 코드
        // Each lookup below chains FindChild on fixed names. If a prefab node is renamed, the next
        // call on the null result throws.
        Transform bottom_Anchor = uiTitleScene.FindChild("Bottom Anchor");
        Transform updateScene = bottom_Anchor.FindChild("UI Update");
        Transform titleScene = uiTitleScene.FindChild("Title Anchor").FindChild("UI Title Scene");

        objButtonGuest = uiTitleScene.FindChild("Guest Login Anchor").FindChild("UI Guest Login/Btn Guest").gameObject;
        objTouchScreen = bottom_Anchor.FindChild("UI Touch Screen/Btn Touch Screen").gameObject;

        labelUpdate = updateScene.FindChild("Label Update").GetComponent<UILabel>();
        objLoadingUpdate = updateScene.gameObject;

        aniTitle = titleScene.FindChild("Background").GetComponent<Animation>();
        Transform load = titleScene.FindChild("Loading");
        objFairy = load.gameObject;
        aniFairy = load.GetComponent<Animation>();

        aniLeaf1 = uiTitleScene.FindChild("Title Leaf Anchor 01").GetComponent<Animation>();
        aniLeaf2 = uiTitleScene.FindChild("Title Leaf Anchor 02").GetComponent<Animation>();
        aniLeaf3 = uiTitleScene.FindChild("Title Leaf Anchor 03").GetComponent<Animation>();
        aniLeaf4 = uiTitleScene.FindChild("Title Leaf Anchor 04").GetComponent<Animation>();

        UIEventListener.Get(objButtonGuest).onClick = onClickedGuestLogin;
        UIEventListener.Get(objTouchScreen).onClick = onClickedTouchScreen;
        UIEventListener.Get(goBtnInput).onClick = onClickedBtnInput;
        UIEventListener.Get(goBtnFaceBook).onClick = onClickedBtnFaceBook;
        UIEventListener.Get(goBtnGooglePlus).onClick = onClickedBtnGooglePlus;
        UIEventListener.Get(goBtnGameCenter).onClick = onClickedBtnGameCenter;
        // Localizes labels by their parent's name. Under a parent named "Label", only "Label
        // Agreement 01" and "Label Agreement 02" are changed, and every other label keeps its
        // text.
        foreach (UILabel item in uiTitleScene.GetComponentsInChildren<UILabel>())
        {
            switch (item.transform.parent.name)
            {
                case "Btn Check 01":
                    item.text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A459);
                    break;
                case "Btn Check 02":
                    item.text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A459);
                    break;
                case "Label":
                    if (item.name == "Label Agreement 01")
                    {
                        item.text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A460);
                    }
                    else if (item.name == "Label Agreement 02")
                    {
                        item.text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A462);
                    }
                    break;
                case "Btn Guest":
                    item.text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A463);
                    break;
            }
        }

        // The manual-input and Game Center buttons are hidden here, but their click handlers stay
        // bound.
        CustomUtils.SetActive(goBtnInput, false);
        CustomUtils.SetActive(goBtnGameCenter, false);
    }

    /// <summary>
    /// Resets the saved data through its init call. This is skipped when no SaveDataManager
    /// instance exists yet.
    /// </summary>
    public override void UpdateData()
    {
        if (SaveDataManager.Instance != null)
            SaveDataManager.Instance.SaveData.init();
    }

    /// <summary>
    /// Called when loading finishes. It plays the fairy's done clip, shows the touch-screen button
    /// and hides the loading group; the fairy object itself stays active.
    /// </summary>
    public void CompleteLoading()
    {
        aniFairy.Play("Loading Fairy Done");
        objTouchScreen.SetActive(true);
        objLoadingUpdate.SetActive(false);

    }

    /// <summary>
    /// Hides the button first so it cannot be tapped again while the level load starts.
    /// </summary>
    void onClickedTouchScreen(GameObject go)
    {
        objTouchScreen.SetActive(false);
        LoadingManager.Instance.LoadLevel("Char_Create", E_FADE_EFFECT.FadeInOut, true);
        // User info is sent only from inside the callback given to PushCheck.
        PushNotification.Instance.PushCheck(()=> {
            NonCreateSingleton<NetworkManager>.Instance.SendUserInfo();
        });
    }

    void onClickedBtnInput(GameObject go)
    {
        ShowAgreement(LoginManager.E_LoginType.InputLogin);
    }

    void onClickedBtnFaceBook(GameObject go)
    {
        ShowAgreement(LoginManager.E_LoginType.FaceBook);
    }
    
    void onClickedBtnGooglePlus(GameObject go)
    {
        ShowAgreement(LoginManager.E_LoginType.GooglePlus);
    }

    void onClickedBtnGameCenter(GameObject go)
    {
        ShowAgreement(LoginManager.E_LoginType.GameCenter);
    }

    /// <summary>
    /// If asked to show while PlayerPrefs "CHECK_LOGOUT" is 0, it starts Google Plus login directly
    /// instead of showing buttons. GetInt also returns 0 when the key was never set. In every other
    /// case, the guest button and login panel simply follow isShow.
    /// </summary>
    public void ShowLoginButton(bool isShow)
    {
        if (isShow && PlayerPrefs.GetInt("CHECK_LOGOUT") == 0)
        {
            onClickedBtnGooglePlus(null);
        }
        else
        {
            CustomUtils.SetActive(objButtonGuest, isShow);
            CustomUtils.SetActive(goUILogin, isShow);
        }
    }

    /// <summary>
    /// Hides the login buttons, then either runs showAgreement now or, if the exit UI is visible,
    /// hands it to that UI as its OnExit callback.
    /// </summary>
    public void ShowAgreement(LoginManager.E_LoginType loginType)
    {
        this.loginType = loginType;
        ShowLoginButton(false);
        if (UIManagerBase<ExitUIManager>.IsVisible == false)
            showAgreement();
        else
            UIManagerBase<ExitUIManager>.Instance.OnExit = showAgreement;
    }

    /// <summary>
    /// Clearing the text hides the loading group and fairy, and the touch-screen button is hidden
    /// too. When offline, the message's button calls ShowAgreement again with the stored type, so
    /// connectivity is rechecked on every press. When online, it asks LoginManager to log in, if
    /// that singleton exists.
    /// </summary>
    void showAgreement()
    {
        UpdateLoadingText = null;
        if (objTouchScreen.activeSelf)
            objTouchScreen.SetActive(false);

        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            GlobalMessageBox.Show(
                Constants.Localize.E_LocalizeKey.A691,
                Constants.Localize.E_LocalizeKey.A23,
                go => { ShowAgreement(loginType); });
        }
        else
            if (NonCreateSingleton<LoginManager>.Instance != null)
                NonCreateSingleton<LoginManager>.Instance.Login(loginType);
    }

    /// <summary>
    /// Shows a two-button confirmation, with GuestPlayYes as the only callback passed.
    /// </summary>
    void onClickedGuestLogin(GameObject go)
    {
        GlobalMessageBox.Show(
            Constants.Localize.E_LocalizeKey.A688,
            Constants.Localize.E_LocalizeKey.A23,
            Constants.Localize.E_LocalizeKey.A174,
            GuestPlayYes);
    }

    /// <summary>
    /// Sets the network manager to guest mode and moves its login state straight to SessionCheck.
    /// </summary>
    void GuestPlayYes(GameObject go)
    {
        ShowLoginButton(false);
        NonCreateSingleton<NetworkManager>.Instance.IsGuestMode = true;
        // Guest play skips the platform sign-in; the auth server knows the guest by the device UUID.
        NonCreateSingleton<NetworkManager>.Instance.mLoginState = NetworkManager.LoginState.SessionCheck;
    }

    /// <summary>
    /// Coroutine started by name from Init.
    /// </summary>
    IEnumerator login()
    {
        yield return new WaitForSeconds(3f);
        NonCreateSingleton<LoginManager>.Instance.AutoLogin();
    }
}
