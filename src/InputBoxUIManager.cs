/*
 * Shows a single text-input dialog loaded from a prefab and hands the entered text to the caller's
 * callback. The static UIManager field tracks the live instance: Awake sets it and OnDestroy or
 * OnApplicationQuit clear it, so IsShow is true exactly while a dialog exists. Show defers the
 * work one frame through a coroutine, which instantiates the prefab if needed, binds named
 * children, then fills the labels. Pressing OK with non-empty text calls the callback and destroys
 * the dialog.
 */
using System;
using System.Collections;
using UnityEngine;
using Window;

public class InputBoxUIManager : UIManagerBase<InputBoxUIManager>
{
	private static InputBoxUIManager UIManager;
	private Action<string> onInputText;
	private UILabel messageLabel;
	private UILabel okLabel;
	private UILabel inputLabel;
	private UIInput input;

	public static bool IsShow
	{
		get
		{
			return UIManager != null;
		}
	}

	private void Awake()
	{
		UIManager = this;
		base.Awake();
	}

	private void OnDestroy()
	{
		UIManager = null;
		base.OnDestroy();
	}

	private void OnApplicationQuit()
	{
		UIManager = null;
	}

	/// <summary>
	/// When the prefab is active, Instantiate runs Awake before returning, so UIManager is already
	/// set when delayShow checks it; otherwise the null check there skips the setup.
	/// </summary>
	private static void show()
	{
		if (UIManager == null)
		{
			UnityEngine.Object.Instantiate(Resources.Load(PrefabPath, typeof(GameObject)) as GameObject);
		}
	}

	public static void Show(string message, string initInputLabel, Action<string> onInputText)
	{
		// The coroutine is started on the BundlePatchManager singleton because a static method has
		// no MonoBehaviour of its own to start it on.
		Singleton<BundlePatchManager>.Instance.StartCoroutine(delayShow(message, initInputLabel, onInputText));
	}

	private static IEnumerator delayShow(string message, string initInputLabel, Action<string> onInputText)
	{
		yield return new WaitForEndOfFrame();
		show();
		if (UIManager != null)
		{
			UIManager.isDelayTouch = false;
			UIManager.onInputText = onInputText;
			// FindObject must run before the label assignments below, since it is what fills
			// okLabel, messageLabel and input.
			UIManager.FindObject();
			UIManager.Init();
			UIManager.UpdateData();
			UIManager.okLabel.text = Constants.Localize.OK;
			UIManager.messageLabel.text = message;
			UIManager.input.text = initInputLabel;
			if (SoundManager.Instance != null)
			{
				SoundManager.Instance.PlayEffect("Effect/UI/chat-keydown", 0f);
			}
		}
	}

	protected override void FindObject()
	{
		UIButtonAdvanced[] componentsInChildren = GetComponentsInChildren<UIButtonAdvanced>();
		foreach (UIButtonAdvanced uIButtonAdvanced in componentsInChildren)
		{
			switch (uIButtonAdvanced.name)
			{
			case "Btn OK":
				UIEventListener.Get(uIButtonAdvanced.gameObject).onClick = onClickedYes;
				break;
			}
		}
		UILabel[] componentsInChildren2 = GetComponentsInChildren<UILabel>();
		foreach (UILabel uILabel in componentsInChildren2)
		{
			switch (uILabel.name)
			{
			case "Message Label":
				messageLabel = uILabel;
				break;
			case "OK Label":
				okLabel = uILabel;
				break;
			}
		}
		UIInput[] componentsInChildren3 = GetComponentsInChildren<UIInput>();
		foreach (UIInput uIInput in componentsInChildren3)
		{
			switch (uIInput.name)
			{
			case "Input":
				input = uIInput;
				break;
			}
		}
	}

	private void onClickedYes(GameObject go)
	{
		// Empty input leaves the dialog open and the callback uncalled.
		if (string.IsNullOrEmpty(input.text))
		{
			return;
		}
		if (onInputText != null)
		{
			onInputText(input.text);
		}
		// Clearing the callback before the deferred Destroy means a second click in the same frame
		// cannot call it again.
		onInputText = null;
		destroyUI();
		if (SoundManager.Instance != null)
		{
			SoundManager.Instance.PlayEffect("Effect/UI/button(deny)", 0f);
		}
	}

	private static void destroyUI()
	{
		if (UIManager != null)
		{
			UnityEngine.Object.Destroy(UIManager.gameObject);
		}
	}
}
