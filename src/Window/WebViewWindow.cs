/*
 * Puts a native web view over a UI prefab that has back/forward/refresh and cancel bars. The
 * constructor finds the two bar panels by name, hooks their buttons and records this prefab's
 * cameras so they are never disabled. When showing, ShowWindow adds the web view component if
 * needed and disables every other enabled Camera and its UICamera. It then loads the url with
 * injected scripts and, two frames later, sets the right and bottom margins from the RightBottom
 * anchor. A "closed" message from the page or the cancel button closes through WebViewUIManager
 * and runs the stored callback once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Window {
	public class WebViewWindow : WindowObject
	{
		private GameObject uiObject;
		private GameObject uiWebBarObject1;
		private GameObject uiWebBarObject2;

		private WebViewObject webViewObject;
		private List<Camera> cameraList = new List<Camera>();
		/// <summary>
		/// Cameras inside this prefab; they are excluded from disabling so the bars keep rendering
		/// and taking input.
		/// </summary>
		private List<Camera> myCameraList = new List<Camera>();

		private Transform rightBottom;
		private Camera camera;
		private System.Action<string> onDestroyedUI;

		public WebViewWindow(GameObject uiObject)
		{
			this.uiObject = uiObject;

			foreach (Camera cam in uiObject.GetComponentsInChildren<Camera>())
			{
				myCameraList.Add(cam);
			}

			foreach (UIPanel uiPanel in uiObject.GetComponentsInChildren<UIPanel>())
			{
				switch (uiPanel.name)
				{
					case "UI Web Bar":
						uiWebBarObject1 = uiPanel.gameObject;
						Transform tf = uiWebBarObject1.transform;
						UIEventListener.Get(tf.FindChild("Btn Back").gameObject).onClick += onClickedBack;
						UIEventListener.Get(tf.FindChild("Btn Forward").gameObject).onClick += onClickedForward;
						UIEventListener.Get(tf.FindChild("Btn Refresh").gameObject).onClick += onClickedRefresh;
						break;

					case "UI Web Bar Cancel":
						uiWebBarObject2 = uiPanel.gameObject;
						Transform tfDare = uiWebBarObject2.transform;
						UIEventListener.Get(tfDare.FindChild("Btn Cancel").gameObject).onClick += onClickedDone;
						break;
				}
			}

			// Requires the hierarchy Camera/Right Bottom Anchor/RightBottom under the prefab root.
			rightBottom = uiObject.transform.FindChild("Camera").FindChild("Right Bottom Anchor").FindChild("RightBottom");
			camera = uiObject.transform.GetComponentInChildren<Camera>();
		}

		public override void Destroy() { }

		public void ShowWindow(bool show, string url = null, System.Action<string> onDestroyedUI = null)
		{
			if (show)
			{
				// Runs on WebViewUIManager because this class is not a MonoBehaviour; the margins
				// are measured after the window has been shown below.
				WebViewUIManager.Instance.StartCoroutine(delaySetMargins());
				this.onDestroyedUI = onDestroyedUI;
			}

			if (webViewObject == null)
			{
				webViewObject = uiObject.AddComponent<WebViewObject>();
				webViewObject.Init(
					(msg) =>
					{
						// A "closed" message from the page closes the window just as the cancel
						// button does, passing a null GameObject.
						if (msg.Equals("closed"))
							onClickedDone(null);//웹페이지에서 닫기 버튼 터치.
						Constants.Log(string.Format("CallFromJS[{0}]", msg));
					},
					(visible) =>
					{
						SetCamera(!visible);
						base.ShowWindow(visible);
					}
				);
			}

			if (show)
			{
				// Drops destroyed cameras and any that are enabled again, and keeps those still
				// off from an earlier show so SetCamera(true) can restore them.
				cameraList.RemoveAll(c => c == null || c.enabled);
				foreach (Camera cam in GameObject.FindObjectsOfType(typeof(Camera)))
				{
					if (cam.enabled && !myCameraList.Contains(cam))
					{
						cameraList.Add(cam);

						// Both NGUI input (UICamera) and rendering (Camera) are switched off.
						UICamera uiCamera = cam.GetComponent<UICamera>();
						if (uiCamera != null)
						{
							uiCamera.enabled = false;
						}

						cam.enabled = false;
					}
				}

				// With no url, the page already loaded stays and only the visibility changes.
				if (!string.IsNullOrEmpty(url))
				{
					webViewObject.LoadURL(url);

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

					// Makes any click on the page send 'clicked' to Unity, where the message
					// handler above only logs it.
					webViewObject.EvaluateJS(@"window.addEventListener('load', function() {"
						+ @"	window.addEventListener('click', function() {" +
						@"	Unity.call('clicked');" +
						@"	}, false);"
						+ "}, false);");
				}
			}

			webViewObject.SetVisibility(show);

			uiWebBarObject1.SetActive(show);
			uiWebBarObject2.SetActive(show);

			base.ShowWindow(show);
		}

		/// <summary>
		/// Toggles only the cameras this window disabled; entries destroyed since then are skipped.
		/// </summary>
		public void SetCamera(bool enable)
		{
			UICamera uiCamera;
			foreach (Camera cam in cameraList)
			{
				if (cam != null)
				{
					uiCamera = cam.GetComponent<UICamera>();
					if (uiCamera != null)
					{
						uiCamera.enabled = enable;
					}

					cam.enabled = enable;
				}
			}
		}

		public override void UpdateData() { }

		//웹 뷰 : 뒤로 가기 클릭
		void onClickedBack(GameObject go)
		{
			if (webViewObject != null)
			{
				webViewObject.ControlBack();
			}
		}

		//웹 뷰 : 앞으로 가기 클릭
		void onClickedForward(GameObject go)
		{
			if (webViewObject != null)
			{
				webViewObject.ControlForward();
			}
		}

		//웹 뷰 : 새로 고침 클릭
		void onClickedRefresh(GameObject go)
		{
			if (webViewObject != null)
			{
				webViewObject.ControlRefresh();
			}
		}

		//웹 뷰 : 닫기 클릭
		void onClickedDone(GameObject go)
		{
			WebViewUIManager.ShowUI(false);

			if (onDestroyedUI != null)
			{
				// Invoked once with null and then cleared, so a second close does not call it
				// again.
				onDestroyedUI.Invoke(null);
				onDestroyedUI = null;
			}
		}

		IEnumerator delaySetMargins()
		{
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();

			float width = NonCreateSingleton<OptionManager>.Instance.DefaultResolution.x;
			float height = NonCreateSingleton<OptionManager>.Instance.DefaultResolution.y;

			Vector2 rightBottomPos = camera.WorldToViewportPoint(rightBottom.position);

			Vector4 margins = Vector4.zero;
			// Only the right and bottom margins are set, and left and top stay zero. For example,
			// with width 1280 and x 0.75 the right margin is 320; with height 720 and y 0.1 the
			// bottom margin is 72.
			margins.z = width - width * rightBottomPos.x;
			margins.w = height * rightBottomPos.y;

			if (webViewObject != null)
			{
				webViewObject.SetMargins((int)margins.x, (int)margins.y, (int)margins.z, (int)margins.w);
			}
		}
	}
}
