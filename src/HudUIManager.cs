/*
 * Persistent singleton that owns the HUD camera and creates HUD widgets that follow world-space
 * targets. Instance first looks for an existing manager and otherwise instantiates the prefab
 * through BundlePatchManager. AddText, AddSprite and AddTexture each build the same two-level
 * hierarchy under HUDRoot: an outer object with UIFollowTarget pointed at the target and an inner
 * object with the widget, which is returned. Each returns null and creates nothing when HUDRoot.go
 * is missing. SetCamera toggles the HUD camera, except when enabling is blocked during the town
 * tutorial.
 */
using UnityEngine;

public class HudUIManager : MonoBehaviour 
{
    #region Members
	private const string PrefabPath = "Public/UI/Etc/HUD UI";
	
	private static HudUIManager	instance = null;
	public static HudUIManager Instance
	{
		get
		{
			if (instance == null)
			{
				// The scene search runs only while the cached reference is null; the prefab is
				// loaded only if that search finds nothing.
				instance = FindObjectOfType(typeof(HudUIManager)) as HudUIManager;
				
				if (instance == null)
				{
                    instance = Singleton<BundlePatchManager>.Instance.ResourcesLoadAndInstantiate<GameObject>(PrefabPath).GetComponent<HudUIManager>();
				}
			}
			
			return instance;
		}
	}
	

	private Camera		myCamera;
    #endregion






	private void Awake()
	{
		DontDestroyOnLoad(gameObject);

        // Needs a direct child named "Camera" with a Camera component, or this line throws during
        // Awake.
        myCamera = transform.FindChild("Camera").GetComponent<Camera>();
	}

	
	private void OnDestroy()
	{
		// Clears the static reference so the next Instance access searches or instantiates again.
		instance = null;
	}



	public UILabel AddText(Transform target, UIFont font, string text, int size, int depth, UILabel.Effect effectStyle, UIWidget.Pivot pivot)
	{
		if(HUDRoot.go != null)
		{
			Transform tf;
			GameObject go = new GameObject("HUD Text");
			go.AddComponent<UIFollowTarget>().target = target;
			// New objects take the manager's layer; the inner object created below does the same.
			go.layer = gameObject.layer;
			tf = go.transform;
			// The outer object is parented under HUDRoot with zero position and unit scale, so
			// UIFollowTarget alone positions it.
			tf.parent = HUDRoot.tf;
			tf.localPosition = Vector3.zero;
			tf.localScale = Vector3.one;
			
			go = new GameObject("Label");
			go.layer = gameObject.layer;
			go.transform.parent = tf;
			go.transform.localPosition = Vector3.zero;
			
			UILabel lbl = go.AddComponent<UILabel>();
			lbl.font = font;
            // size is applied as the label's x and y local scale: size 24 gives (24, 24, 1).
            lbl.cachedTransform.localScale = new Vector3(size, size, 1.0f);
			lbl.depth = depth;
			lbl.effectStyle = effectStyle;
            lbl.pivot = pivot;
			lbl.text = text;

			return lbl;
		}
		
		return null;
	}

    public UISprite AddSprite(Transform target, UIAtlas atlas, string spriteName, Vector3 scale, int depth, UISprite.Type type)
	{
        if (HUDRoot.go != null)
        {
            Transform tf;
            GameObject go = new GameObject("HUD Sprite");
            go.AddComponent<UIFollowTarget>().target = target;
            go.layer = gameObject.layer;
            tf = go.transform;
            tf.parent = HUDRoot.tf;
            tf.localPosition = Vector3.zero;
            tf.localScale = Vector3.one;

            go = new GameObject("Sprite");
            go.layer = gameObject.layer;
            go.transform.parent = tf;
            go.transform.localPosition = Vector3.zero;

            UISprite sprite = go.AddComponent<UISprite>();
            sprite.atlas = atlas;
            sprite.spriteName = spriteName;
            sprite.depth = depth;
            // Unlike AddText, the caller gives the whole scale vector rather than a single size.
            sprite.cachedTransform.localScale = scale;
            sprite.type = type;

            return sprite;
        }

        return null;
	}

	
	public UITexture AddTexture(Transform target, Texture tex, int size, int depth, UIWidget.Pivot pivot, bool isMakePixelPerfect = false)
	{
		if(HUDRoot.go != null)
		{
			Transform tf;
			GameObject go = new GameObject("HUD Texture");
			go.AddComponent<UIFollowTarget>().target = target;
			go.layer = gameObject.layer;
			tf = go.transform;
			tf.parent = HUDRoot.tf;
			tf.localPosition = Vector3.zero;
			tf.localScale = Vector3.one;

			go = new GameObject("Texture");
			go.layer = gameObject.layer;
			go.transform.parent = tf;
			go.transform.localPosition = Vector3.zero;
			
			UITexture tex2 = go.AddComponent<UITexture>();
			tex2.mainTexture = tex;
			tex2.cachedTransform.localScale = new Vector3(size, size, 1.0f);
            tex2.depth = depth;
            tex2.pivot = pivot;

            // Optional; it runs after the size-based scale has been set.
            if (isMakePixelPerfect)
            {
                tex2.MakePixelPerfect();
            }

			return tex2;
		}
		
		return null;
	}

    /// <summary>
    /// Disabling is never blocked; only a request to enable can be ignored.
    /// </summary>
    public void SetCamera(bool enable)
    {
        // 마을에서 튜토리얼을 진행할때는 데미지 카메라를 띄우지 않는다.
        if (enable && LoadingManager.LevelIsTown && TutorialManager.Instance.IsTutorial)
        {
            return;
        }

        myCamera.enabled = enable;
    }
}   
