/*
 * Wraps an NGUI button GameObject so callers can change its text, sprite, enabled state, collider
 * and click or press handlers without repeating component lookups. The button component and the
 * first child UILabel and UISprite are found once in init and cached. Every member checks that
 * cache first, so a helper built from a null Transform does nothing and its getters return false,
 * empty or null. A normal and a disabled sprite name can be remembered, and enabling or disabling
 * the button switches the sprite between them.
 */
using UnityEngine;

public class ButtonAdvancedHelper
{
    #region Members
	private GameObject		myGameObject;
	
	private UIButtonAdvanced	button;
	private UILabel				label;
	protected UISprite			_sprite;		// Image

    private string spriteName;
    private string disableSpriteName;
	#endregion


	/// <summary>
	/// When tf is null or destroyed, myGameObject stays null and init is skipped, which leaves
	/// every cached component null.
	/// </summary>
	public ButtonAdvancedHelper(Transform tf)
	{
		if(tf)
		{
			myGameObject = tf.gameObject;
			init();
		}
	}

    public ButtonAdvancedHelper(GameObject go)
    {
        myGameObject = go;
        init();
    }

    /// <summary>
    /// Chains to the GameObject constructor so components are cached before the two names are
    /// stored; SetButtonEnable(bool) and _resetSpriteName read these names later.
    /// </summary>
    public ButtonAdvancedHelper(GameObject go, string spriteName, string disableSpriteName)
        : this(go)
	{
        this.spriteName = spriteName;
        this.disableSpriteName = disableSpriteName;
	}



	public UIEventListener.VoidDelegate onClick
    {
        get
        {
            // UIEventListener.Get returns the listener on the object and adds one if it has none,
            // so reading this property can add a component.
            return myGameObject ? UIEventListener.Get(myGameObject).onClick : null;
        }
        set
        {
            if (myGameObject)
                UIEventListener.Get(myGameObject).onClick = value;
        }
    }


    public UIEventListener.BoolDelegate onPress
    {
        get
        {
            return myGameObject ? UIEventListener.Get(myGameObject).onPress : null;
        }
        set
        {
            if (myGameObject)
                UIEventListener.Get(myGameObject).onPress = value;
        }
    }



	private void init()
	{
		if(myGameObject)
		{
			button = myGameObject.GetComponent<UIButtonAdvanced>();
			
			// GetComponentInChildren also checks the object itself and returns the first match, so
			// the label and sprite cached here may sit on the root.
			label	  = myGameObject.GetComponentInChildren<UILabel>();
            _sprite	  = myGameObject.GetComponentInChildren<UISprite>();
		}
	}
	

	public bool IsEnable
	{
		get
		{
			if (button != null)
			{
                return button.isEnabled;
			}

			return false;	
		}
	}


	/// <summary>
	/// Also replaces the remembered normal sprite name, so a later SetButtonEnable(true) restores
	/// this sprite rather than the one given at construction.
	/// </summary>
	protected void _setButtonInfo(string text, string spriteName)
	{
		if (label != null)
			label.text = text;
		
        if(_sprite != null)
		{
            this.spriteName = spriteName;
            _sprite.spriteName = spriteName;
		}
	}
	
	
	protected void _setButtonEnable(bool isClick)
	{
		if(button != null)
			button.isEnabled = isClick;
	}

    protected void _resetSpriteName()
    {
        if (_sprite != null && string.IsNullOrEmpty(spriteName) == false)
        {
            _sprite.spriteName = spriteName;
        }
    }


    /// <summary>
    /// Sets the sprite directly and leaves the remembered names unchanged, so a later
    /// SetButtonEnable(bool) can switch back to them.
    /// </summary>
    public void SetButtonEnable(bool isClick, string spriteName)
    {
        if (button != null)
            button.isEnabled = isClick;

        if (_sprite != null)
        {
            _sprite.spriteName = spriteName;
        }
    }

    /// <summary>
    /// Example: built with "on" and "off", SetButtonEnable(false) shows "off" and
    /// SetButtonEnable(true) shows "on"; if a name is empty or null, that branch leaves the current
    /// sprite in place.
    /// </summary>
    public void SetButtonEnable(bool isEnable)
	{
        if (button != null)
            button.isEnabled = isEnable;

		if(_sprite != null)
		{
            if (isEnable)
            {
                if (string.IsNullOrEmpty(spriteName) == false)
                {
                    _sprite.spriteName = spriteName;
                }
            }
            else
            {
                // 비활성화용 스트라이트가 있을때만 바꿔준다.
                if (string.IsNullOrEmpty(disableSpriteName) == false)
                {
                    _sprite.spriteName = disableSpriteName;
                }
            }
		}
	}

    /// <summary>
    /// Only the Collider on the button's object is toggled; isEnabled and the sprite are left as
    /// they are.
    /// </summary>
    public void SetButtonEnableCollider(bool isEnable)
    {
        if(button != null)
        {
            if (button.GetComponent<Collider>() != null)
                button.GetComponent<Collider>().enabled = isEnable;
        }
    }
	


	public string ButtonText
	{
		get
		{
			if(label != null)
				return label.text;

			return System.String.Empty;
		}

		set
		{
			if(label != null)
				label.text = value;
		}
	}

	
	public string ButtonImage
	{
		get
		{
			if (_sprite != null)
				return _sprite.spriteName;
			
			return System.String.Empty;
		}

		set
		{
			if (_sprite != null)
				_sprite.spriteName = value;
		}
	}


	public void SetActive(bool isActive)
	{
		if(myGameObject)
		{
			// Returns early when activeSelf already matches, so SetActive is not called again.
			if(myGameObject.activeSelf == isActive) return;

			myGameObject.SetActive(isActive);
		}
	}
}
