/*
 * Overlays a native web view on the screen area between two anchor transforms and loads Url. Show
 * records the camera and anchors, then disables every other enabled UICamera so NGUI stops
 * handling input behind the page. It loads the page, injects scripts and, for half a second, keeps
 * the web view margins matched to the anchors. The web view's visibility callback switches those
 * cameras off or back on. Destroy re-enables them and removes the web view. IsVisible is a static
 * flag for other code to read.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WebViewTerms : MonoBehaviour
{
	public static bool IsVisible = false;

	public string Url;

	private WebViewObject webViewObject;
	private List<UICamera> cameraList = new List<UICamera>();
	/// <summary>
	/// UICameras under this object's root; they are never disabled, so this UI stays usable.
	/// </summary>
	private List<UICamera> myCameraList = new List<UICamera>();

	private Transform leftTop, rightBottom;
	private Camera myCamera;
	private Vector4 margins = Vector4.zero;
	
	public void Show(Camera mCamera, Transform leftTop, Transform rightBottom)
	{
		if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer) return ;	//웹뷰가 적용 안되는 곳에서는 리턴

		IsVisible = true;

		this.myCamera = mCamera;
		this.leftTop = leftTop;
		this.rightBottom = rightBottom;

		foreach (UICamera cam in gameObject.transform.root.GetComponentsInChildren<UICamera>())
		{
			myCameraList.Add(cam);
		}

		if (webViewObject == null)
		{
			webViewObject = (new GameObject("WebViewObject")).AddComponent<WebViewObject>();
			webViewObject.Init(
				(msg) => {
					Constants.Log(string.Format("CallFromJS[{0}]", msg));
				},
				(visible) => {
					setCamera(!visible);
				}
			);
		}

		// Re-enables cameras disabled by an earlier Show before the list is rebuilt, so none of
		// them stays off and forgotten.
		setCamera(true);
		cameraList.Clear();

		foreach (UICamera cam in GameObject.FindObjectsOfType(typeof(UICamera)))
		{
			if (cam.enabled && !myCameraList.Contains(cam))
			{
				cameraList.Add(cam);
				cam.enabled = false;
			}
		}

		webViewObject.LoadURL(Url);
		webViewObject.SetVisibility(true);
		StartCoroutine("FollowObject");

		switch (Application.platform)
		{
			case RuntimePlatform.OSXEditor:
			case RuntimePlatform.OSXPlayer:
			case RuntimePlatform.IPhonePlayer:
				webViewObject.EvaluateJS(@"window.addEventListener('load', function() {" +
					@"	window.Unity = {" +
					@"		call:function(msg) {" +
					@"			var iframe = document.createElement('IFRAME');" +
					@"			iframe.setAttribute('src', 'unity:' + msg);" +
					@"			document.documentElement.appendChild(iframe);" +
					@"			iframe.parentNode.removeChild(iframe);" +
					@"			iframe = null;" +
					@"		}" +
					@"	}}, false);");
				break;
		}

		//안터진 팝업 닫기(카카오톡 봇 배움터 그림 누르면 팝업 나옴)
		webViewObject.EvaluateJS(@"window.addEventListener('load', function() {"
			+ "window.document.getElementsByTagName('a')[2].outerHTML = '';"
			+ @"	window.addEventListener('click', function() {" +
			@"	Unity.call('clicked');" +
			@"	}, false);"
			+ "}, false);");
	}

	/// <summary>
	/// Acts only on the cameras this component itself disabled.
	/// </summary>
	private void setCamera(bool enable)
	{
		foreach (UICamera cam in cameraList)
		{
			cam.enabled = enable;
		}
	}

	public void Destroy()
	{
		IsVisible = false;
		setCamera(true);
		Destroy(webViewObject);
	}

	IEnumerator FollowObject()
	{
		StartCoroutine("EndFllow");

		while(true)
		{
			if (webViewObject != null)
			{
				float width = NonCreateSingleton<OptionManager>.Instance.DefaultResolution.x;
				float height = NonCreateSingleton<OptionManager>.Instance.DefaultResolution.y;

				// Viewport points run from 0 to 1 starting at the bottom left. The margins convert
				// them to pixels: left = x*width, top = height*(1-y). For example, with 1280x720
				// and leftTop at (0.1, 0.9), left is 128 and top is 72.
				Vector2 leftTopPos = myCamera.WorldToViewportPoint(leftTop.position);
				Vector2 rightBottomPos = myCamera.WorldToViewportPoint(rightBottom.position);

				margins = new Vector4(
					leftTopPos.x * width,
					height - height * leftTopPos.y,
					width - width * rightBottomPos.x,
					height * rightBottomPos.y
					);

				webViewObject.SetMargins((int)margins.x, (int)margins.y, (int)margins.z, (int)margins.w);
			}

			yield return new WaitForEndOfFrame();
		}
	}

	IEnumerator EndFllow()
	{
		// The margins follow the anchors only for 0.5 s and then stay fixed.
		yield return new WaitForSeconds(0.5f);
		StopCoroutine("FollowObject");
	}
}
