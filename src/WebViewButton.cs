/*
 * On click, opens Url through WebViewUIManager.ShowUI and plays a button sound.
 */
using UnityEngine;

public class WebViewButton : MonoBehaviour
{
	public string Url;

	void OnClick()
	{
		WebViewUIManager.ShowUI(Url);
		SoundManager.Instance.PlayEffect("Effect/UI/button(deny)");
	}
}
