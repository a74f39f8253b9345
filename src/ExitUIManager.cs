/*
 * Shows a quit-confirmation popup that survives scene loads and, in the background, fetches a
 * small JSON record naming a promotional image and its link. Init starts the download coroutine,
 * which fills imageName and link_url and passes the image URL to LoginManager to load into the
 * popup's texture. FindObject wires the buttons and the image tap, which reads link_url.
 * Confirming quits the app, after an interstitial ad when an ad manager exists, and Destroy fires
 * OnExit once.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using UniRx;
using Localize = Constants.Localize;

public class ExitUIManager : UIManagerBase<ExitUIManager>
{
    private GameObject goImage;
    private string imageName;
    private string link_url;
    private ButtonAdvancedHelper btnNo;
    private ButtonAdvancedHelper btnYes;
    /// <summary>
    /// ExitUI가 Destroy된 다음에 호출되는 Callback Action 입니다.
    /// </summary>
    public System.Action OnExit;
    
    protected override void Init()
    {
        base.Init();
        DontDestroyOnLoad (gameObject);
        // The coroutine is started by its name string, so only StopCoroutine with the same string
        // can stop it.
        StartCoroutine("DownloadJsonData");
    }
    
    protected override void Destroy()
    {
        base.Destroy();
		// Destry 되기 직전 화면이 닫혔을 때 호출되는 Action 을 실행시킨다.
        if (OnExit != null)
        {
            OnExit();
            // OnExit is cleared after it is invoked, so a later Destroy cannot run the same
            // callback twice.
            OnExit = null;
        }
    }

    protected override void FindObject()
    {
        Transform boxAnchor = transform.FindChild("Camera").FindChild("Exit Box Anchor").FindChild("UI Exit Box");
        btnNo = new ButtonAdvancedHelper(boxAnchor.FindChild("Btn No").gameObject);
		btnNo.ButtonText = Localize.GetText(Localize.E_LocalizeKey.A137);
		btnNo.onClick = goNo => {
			UIManagerBase<ExitUIManager>.ShowUI(false, null);
		};
        btnYes = new ButtonAdvancedHelper(boxAnchor.FindChild("Btn Yes").gameObject);
        btnYes.onClick = onClickedExit;
		btnYes.ButtonText = Localize.GetText(Localize.E_LocalizeKey.A1022);
        Transform texAnchor = boxAnchor.FindChild("Texture Anchor");
        goImage = texAnchor.GetChild(0).gameObject;
        // Tapping the image does nothing until the download has set link_url, so an early tap or a
        // record without a link is silently ignored.
        UIEventListener.Get(texAnchor.gameObject).onClick = go =>
        {
            if (string.IsNullOrEmpty(link_url))
            {
                return;
            }
            // 그냥 인터넷 페이지 열기.
            Application.OpenURL(link_url);
        };
        
		var labelDescription = boxAnchor.FindChild("Label").GetComponent <UILabel>();
		labelDescription.text = Localize.GetText(Localize.E_LocalizeKey.A1023);
    }
    
    public override void UpdateData()
    {
        base.UpdateData();
    }

    void onClickedExit(GameObject go)
    {
		if (AdMobManager.Instance != null)
		{
			// The ad manager gets applicationQuit as its completion callback, so the app quits
			// only when the ad flow calls back. Without an ad manager the app quits at once.
			AdMobManager.Instance.ShowInterstitialAd(applicationQuit);
		}
		else
		{
			Application.Quit();
		}

    }
		
	private void applicationQuit()
	{
		// Posting through MainThreadDispatcher makes Application.Quit run on Unity's main thread,
		// whichever thread invokes this callback.
		MainThreadDispatcher.Post((action) =>
		{
			Application.Quit();
		}, null);
	}
    
    #region DOWNLOADER

    private IEnumerator DownloadJsonData()
    {
        string baseURL = "http://cdn.example/dragonsaga/dragonica_origin_global/resources/";
        string url = baseURL + "ExitPopup.txt";
        
        WWW www = new WWW(url);
        
        // Wait until download done
        yield return www;
        
        var dic = Json.Deserialize(www.text) as Dictionary<string, object>;
        // A response that does not parse into a JSON object ends the coroutine quietly, leaving no
        // image and no link.
        if (dic == null)
        {
            yield break;
        }
        Type dataType = dic["img_name"].GetType();
        
        if (dataType == typeof(string))
        {
            imageName = dic["img_name"] as string;
            link_url = dic["link_url"] as string;
        }
        else if (dataType == typeof(List<object>))
        {
            var imgUrlList = dic["img_name"] as List<object>;
            var LinkUrlList = dic["link_url"] as List<object>;
            if (imgUrlList != null && LinkUrlList != null)
            {
                // One image is picked at random, and the link at the same index is taken only if
                // the link list is long enough. For example, three images, two links and randNum 2
                // leave link_url unset.
                int randNum = UnityEngine.Random.Range(0, imgUrlList.Count);
                imageName = imgUrlList[randNum] as string;
                if (randNum < LinkUrlList.Count)
                {
                    link_url = LinkUrlList[randNum] as string;
                }
            }
        }
        
		string imgUrl = baseURL + imageName;
		Constants.Log("img_url: ", imgUrl, ", ", "link_url: ", link_url);
		// 그냥 이미지를 업데이트 하면
		// (Sent Failed:no send) Response buffer is not enough. 에러가 발생한다.
		// 일단 비동기로 다운로드 해두자.
		LoginManager.Instance.ImageFromURL(imgUrl, goImage);
    }

    #endregion 
}
