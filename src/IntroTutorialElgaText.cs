/*
 * Once in Awake, picks the Korean, Japanese or English image for the shown texture by the current
 * NGUI localization language; any other language falls back to English.
 */
using UnityEngine;

public class IntroTutorialElgaText : MonoBehaviour {

    [SerializeField]
    private UITexture texture;
    [SerializeField]
    private UITexture korean;
    [SerializeField]
    private UITexture english;
    [SerializeField]
    private UITexture japanese;

	void Awake()
	{
		texture.mainTexture = getTexture();
	}

	private Texture getTexture()
	{
		switch(Constants.ToEnum<SystemLanguage>(NGUILocalization.instance.currentLanguage))
		{
		case SystemLanguage.Korean:
		{
			return korean.mainTexture;
		}

		case SystemLanguage.Japanese:
		{
			return japanese.mainTexture;
		}

		default:
		{
			return english.mainTexture;
		}
		}
	}
}
