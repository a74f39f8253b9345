// Stand-in for NGUI's HUD Text add-on: HUDRoot, the object under which the HUD's follower labels
// are placed. Nothing is drawn.
using UnityEngine;

public class HUDRoot : MonoBehaviour
{
	public static GameObject go;
	public static Transform tf;

	void Awake()
	{
		go = gameObject;
		tf = transform;
	}

	void OnDestroy()
	{
		if (go == gameObject)
		{
			go = null;
			tf = null;
		}
	}
}
