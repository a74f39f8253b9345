// Stand-in for the AdMob ad plug-in's manager (ads are not rebuilt): no ad is ever loaded, so no
// instance exists until one is placed in a scene, and an interstitial that is asked for closes at
// once without showing anything.
using System;
using UnityEngine;

public class AdMobManager : MonoBehaviour
{
	public static AdMobManager Instance { get; private set; }

	void Awake()
	{
		Instance = this;
	}

	public void ShowInterstitialAd(Action onClosed)
	{
		if (onClosed != null)
		{
			onClosed();
		}
	}
}
