/*
 * Shows or hides this object. When a UITexture is present, it also loads the occupation icon
 * through BundlePatchManager on every call, hiding included. A failed load leaves the old texture
 * in place.
 */
using UnityEngine;

public class UIOccupationIcon : MonoBehaviour
{
	private GameObject myGameObject;
	private UITexture mTexture;
	
	void Awake()
	{
		myGameObject = gameObject;
		mTexture = GetComponent<UITexture>();
	}

	public void SetActiveIcon(bool isEnable)
	{
		setActive(isEnable);

		if (mTexture == null) return;

		Texture ChainTexture = Singleton<BundlePatchManager>.Instance.ResourcesLoad<Texture>("Public/UI/CharacterTitle/Icon_Occupation");
		if (ChainTexture != null)
		{
			mTexture.mainTexture = ChainTexture;
		}
	}

	void setActive(bool isEnable)
	{
		if (myGameObject)
		{
			// Skips SetActive when the object is already in the requested state.
			if (myGameObject.activeSelf == isEnable) return;
			myGameObject.SetActive(isEnable);
		}
	}
}
