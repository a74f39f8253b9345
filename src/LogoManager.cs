using System;
using System.Collections;

using UnityEngine;

/// <summary>
/// The boot scene's logo: NetworkManager calls LoadTitle once the persistent objects are set up;
/// the logo stays up for LogoTime seconds, then the title scene (ManagerLoading) loads.
/// </summary>
public class LogoManager : MonoBehaviour
{
	public const string TITLE_SCENE = "ManagerLoading";

	public float LogoTime = 2f;

	private bool isLoading = false;

	public void LoadTitle()
	{
		if (isLoading)
		{
			return;
		}
		isLoading = true;
		StartCoroutine(loadTitle());
	}

	private IEnumerator loadTitle()
	{
		if (LogoTime > 0f)
		{
			yield return new WaitForSeconds(LogoTime);
		}
		LoadingManager.LoadLevel(TITLE_SCENE);
	}
}
