// Stand-in for NGUI (2.x API): UICamera, NGUI's event dispatcher on a UI camera.
// Nothing is drawn, so there is no ray cast: the host names the object it touches and calls the static
// entry points below (Click, Press, Drag, Select, Type, Submit). Each sends NGUI's messages to the
// object's behaviours (OnPress, OnSelect, OnClick, OnDoubleClick, OnDrag, OnDrop, OnInput) as NGUI does,
// so UIEventListener delegates and the code's own OnClick methods run. An object is reached only if it is
// active; its nearest UICamera above it (if any) is enabled, takes touches (useTouch) and its Camera (if
// any) is enabled; its colliders (if any) are not all disabled; and no UIButton/UIImageButton on it is
// disabled.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	/// <summary>State of the one touch the host plays.</summary>
	public class MouseOrTouch
	{
		public Vector2 pos;
		public Vector2 delta;
		public Vector2 totalDelta;
		public GameObject current;
		public GameObject pressed;
		public GameObject dragged;
	}

	/// <summary>Seconds within which a second click on the same object is also a double click.</summary>
	const float DoubleClickTime = 0.25f;

	public static List<UICamera> list = new List<UICamera>();

	/// <summary>UICamera that delivered the current event.</summary>
	public static UICamera current;
	/// <summary>Camera of the UICamera that delivered the current event.</summary>
	public static Camera currentCamera;
	/// <summary>The touch of the current event.</summary>
	public static MouseOrTouch currentTouch;
	/// <summary>-1: the host's touch acts as the left mouse button.</summary>
	public static int currentTouchID = -1;
	/// <summary>The object last touched.</summary>
	public static GameObject hoveredObject;

	static GameObject mSelected;
	static MouseOrTouch mTouch = new MouseOrTouch();
	static GameObject mLastClicked;
	static float mLastClickTime = -1f;

	public bool useTouch = true;
	public bool allowMultiTouch = true;

	Camera mCam;

	/// <summary>The Camera on this object.</summary>
	public Camera cachedCamera
	{
		get
		{
			if (mCam == null)
			{
				mCam = NGUITools.Peek<Camera>(gameObject);
			}
			return mCam;
		}
	}

	/// <summary>The object that has the keyboard (an input being typed into); setting it sends OnSelect.</summary>
	public static GameObject selectedObject
	{
		get { return mSelected; }
		set
		{
			if (mSelected == value)
			{
				return;
			}
			GameObject old = mSelected;
			mSelected = value;
			if (old != null)
			{
				Notify(old, "OnSelect", false);
			}
			if (value != null)
			{
				Notify(value, "OnSelect", true);
			}
		}
	}

	protected virtual void Awake()
	{
		list.Add(this);
	}

	protected virtual void OnDestroy()
	{
		list.Remove(this);
	}

	/// <summary>Sends the message to the object's behaviours, as NGUI does for every event.</summary>
	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (go != null)
		{
			go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>True if a touch on the object would reach it (see the file's header).</summary>
	public static bool IsReachable(GameObject go)
	{
		if (go == null || !go.activeInHierarchy)
		{
			return false;
		}
		UICamera cam = FindCameraFor(go);
		if (cam != null)
		{
			if (!cam.enabled || !cam.useTouch || !cam.gameObject.activeInHierarchy)
			{
				return false;
			}
			Camera c = cam.cachedCamera;
			if (c != null && !c.enabled)
			{
				return false;
			}
		}
		Collider[] colliders = go.GetComponents<Collider>();
		if (colliders != null && colliders.Length > 0)
		{
			bool any = false;
			foreach (Collider c in colliders)
			{
				if (c.enabled)
				{
					any = true;
				}
			}
			if (!any)
			{
				return false;
			}
		}
		foreach (UIButton button in go.GetComponents<UIButton>())
		{
			if (!button.isEnabled)
			{
				return false;
			}
		}
		foreach (UIImageButton button in go.GetComponents<UIImageButton>())
		{
			if (!button.isEnabled)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>Nearest UICamera on the object or above it, or null.</summary>
	static UICamera FindCameraFor(GameObject go)
	{
		UICamera best = null;
		int bestDepth = int.MaxValue;
		foreach (UICamera cam in list)
		{
			if (cam == null)
			{
				continue;
			}
			int depth = 0;
			for (Transform t = go.transform; t != null; t = t.parent, depth++)
			{
				if (t == cam.transform)
				{
					if (depth < bestDepth)
					{
						best = cam;
						bestDepth = depth;
					}
					break;
				}
			}
		}
		return best;
	}

	/// <summary>Points the current event at the object: current camera, touch position, hovered object.</summary>
	static void Begin(GameObject go)
	{
		current = FindCameraFor(go);
		currentCamera = current != null ? current.cachedCamera : null;
		currentTouchID = -1;
		currentTouch = mTouch;
		mTouch.current = go;
		mTouch.delta = Vector2.zero;
		if (currentCamera != null)
		{
			Vector3 screen = currentCamera.WorldToScreenPoint(go.transform.position);
			mTouch.pos = new Vector2(screen.x, screen.y);
		}
		else
		{
			mTouch.pos = new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);
		}
		// A touch screen has no hover: the object touched becomes hoveredObject, but no OnHover is sent.
		hoveredObject = go;
	}

	static void End()
	{
		current = null;
		currentTouch = null;
	}

	/// <summary>Host: a tap on the object (press, select, release, click; a quick second tap also double-clicks).</summary>
	public static bool Click(GameObject go)
	{
		if (!PressDown(go))
		{
			return false;
		}
		Release(go, true);
		return true;
	}

	/// <summary>Host: the touch goes down on the object (pressed) or comes up from it (released, no click).</summary>
	public static bool Press(GameObject go, bool pressed)
	{
		if (pressed)
		{
			return PressDown(go);
		}
		if (mTouch.pressed == null)
		{
			return false;
		}
		Release(null, false);
		return true;
	}

	/// <summary>Host: a drag from the object by delta screen pixels, dropped on dropTarget (may be null); with
	/// release false the touch stays down (Press(go, false) lets it go).</summary>
	public static bool Drag(GameObject go, Vector2 delta, GameObject dropTarget, bool release = true)
	{
		if (!PressDown(go))
		{
			return false;
		}
		Begin(go);
		mTouch.dragged = go;
		mTouch.delta = delta;
		mTouch.totalDelta += delta;
		mTouch.pos += delta;
		Notify(go, "OnDrag", delta);
		if (dropTarget != null && IsReachable(dropTarget))
		{
			mTouch.current = dropTarget;
			Notify(dropTarget, "OnDrop", go);
		}
		if (release)
		{
			Release(null, false);
		}
		End();
		return true;
	}

	/// <summary>Host: gives the object the keyboard (OnSelect), as a tap on an input does.</summary>
	public static bool Select(GameObject go)
	{
		if (!IsReachable(go))
		{
			return false;
		}
		Begin(go);
		selectedObject = go;
		End();
		return true;
	}

	/// <summary>Host: types the text into the object (selecting it first); a '\n' in the text submits.</summary>
	public static bool Type(GameObject go, string text)
	{
		if (!IsReachable(go))
		{
			return false;
		}
		Begin(go);
		selectedObject = go;
		if (!string.IsNullOrEmpty(text))
		{
			Notify(go, "OnInput", text);
		}
		End();
		return true;
	}

	/// <summary>Host: the return key on the object being typed into.</summary>
	public static bool Submit(GameObject go)
	{
		return Type(go, "\n");
	}

	static bool PressDown(GameObject go)
	{
		if (mTouch.pressed != null)
		{
			Release(null, false);
		}
		if (!IsReachable(go))
		{
			return false;
		}
		Begin(go);
		mTouch.pressed = go;
		mTouch.dragged = null;
		mTouch.totalDelta = Vector2.zero;
		Notify(go, "OnPress", true);
		selectedObject = go;
		End();
		return true;
	}

	static void Release(GameObject clicked, bool click)
	{
		GameObject pressed = mTouch.pressed;
		if (pressed == null)
		{
			return;
		}
		Begin(pressed);
		mTouch.pressed = null;
		Notify(pressed, "OnPress", false);
		if (click && clicked == pressed && mTouch.dragged == null && IsReachable(pressed))
		{
			float now = Time.realtimeSinceStartup;
			Notify(pressed, "OnClick", null);
			if (mLastClicked == pressed && mLastClickTime >= 0f && now - mLastClickTime < DoubleClickTime)
			{
				Notify(pressed, "OnDoubleClick", null);
				mLastClickTime = -1f;
			}
			else
			{
				mLastClickTime = now;
			}
			mLastClicked = pressed;
		}
		mTouch.dragged = null;
		End();
	}
}
