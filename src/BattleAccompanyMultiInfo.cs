/*
 * Shows one other player's level, name, profile image and animated HP/MP gauges in the battle
 * screen. Awake finds the gauge sprites and labels by child name. SetData binds a character: it
 * resets both gauges to full width, fills the labels, subscribes to the character's health events
 * and requests the profile image. Each HP or MP event then tweens the matching gauge, and
 * OnDestroy unsubscribes and frees the loaded texture.
 */
using UnityEngine;
using Multi.Object;

public class BattleAccompanyMultiInfo : MonoBehaviour {
	GameObject goGageHP;
	GameObject goGageMP;
	
	Transform tf_GageHP;
	Transform tf_GageMP;
	
	Vector3 defaultVector;
	/// <summary>
	/// Full gauge width, read from the HP gauge's x scale; both gauges are reset to and measured
	/// against this one HP size.
	/// </summary>
	float sizeHPMP;
	
	UILabel labelLevel;
	UILabel labelName;
	
	GameObject goTextureProfile;
	UITexture uiTexture;
	
	ButtonAdvancedHelper btnRevive;

	Transform myTransform;

	void Awake()
	{
		myTransform = transform;

		goTextureProfile = myTransform.FindChild("cover").FindChild("Texture Anchor").FindChild("Texture Profile").gameObject;
		uiTexture = goTextureProfile.AddComponent<UITexture>();
		
		// 부활
		btnRevive = new ButtonAdvancedHelper(myTransform.FindChild("btnRevive").gameObject);
		btnRevive.onClick = onClickedBtnRevive;
		
		foreach(UISprite uiSp in GetComponentsInChildren<UISprite>())
		{
			switch(uiSp.name)
			{
				case "gageHP":
					goGageHP = uiSp.gameObject;
					tf_GageHP = uiSp.transform;
					defaultVector = tf_GageHP.localScale;
					sizeHPMP = defaultVector.x;
					break;
				case "gageMP":
					goGageMP = uiSp.gameObject;
					tf_GageMP = uiSp.transform;
					break;
			}
		}
		
		foreach(UILabel uiLabel in GetComponentsInChildren<UILabel>())
		{
			switch(uiLabel.name)
			{
				case "Label Level":
					labelLevel = uiLabel;
					break;
				case "labelName":
					labelName = uiLabel;
					break;
			}
		}
	}
	
	void OnDestroy()
	{
		if(uiTexture.mainTexture != null)
		{
			Object.Destroy(uiTexture.mainTexture);
		}

		if(_MultiChar != null)
		{
			_MultiChar.mMultiHealth.onUpdateHP -= onUpdateHP;
			_MultiChar.mMultiHealth.onUpdateMP -= onUpdateMP;
		}
	}
	
	MultiCharacter _MultiChar;
	public void SetData(MultiCharacter multiChar)
	{
		_MultiChar = multiChar;
		initBar();
		
		labelLevel.text = "Lv." + multiChar.CharBattleInfo.level;
		labelName.text = multiChar.CharBattleInfo.name;
		
		multiChar.mMultiHealth.onUpdateHP += onUpdateHP;
		multiChar.mMultiHealth.onUpdateMP += onUpdateMP;
		
		btnRevive.SetActive(false);
		
		// The previous profile texture is destroyed before a new one is requested, so binding this
		// widget to another character releases the old image.
		if(uiTexture.mainTexture != null)
		{
			Object.Destroy(uiTexture.mainTexture);
		}
		NonCreateSingleton<LoginManager>.Instance.ImageFromURL(multiChar.ImgURL, goTextureProfile, true);
	}
	
	void initBar()
	{
		tf_GageHP.localScale = defaultVector;
		tf_GageMP.localScale = defaultVector;
	}
	
	void onClickedBtnRevive(GameObject go)
	{
		
	}

	void onUpdateHP(int cur, int max)
	{
		updateBar(tf_GageHP, goGageHP, cur, max);
	}
	
	void onUpdateMP(int cur, int max)
	{
		updateBar(tf_GageMP, goGageMP, cur, max);
	}

	void updateBar(Transform tf, GameObject go, int cur, int max)
	{
		if(tf != null)
		{
			Vector3 _vector = tf.localScale;
			// Width is cur/max of the full width: with sizeHPMP 100, cur 30 and max 120 the target
			// x is 25; only x changes, and y and z keep the current scale.
			_vector.x = (sizeHPMP * cur) / max;
			
			NGUITweenScale.Begin(go, 0.2f, _vector);
		}
	}
}
