// Stand-in for NGUI's HUD Text add-on: UIFollowTarget, which keeps a UI object
// over a target in the game world. Keeps its target; with both cameras set it places the object at the
// target's screen point each frame. Nothing is drawn.
using UnityEngine;

public class UIFollowTarget : MonoBehaviour
{
	public Transform target;
	public Camera gameCamera;
	public Camera uiCamera;

	protected virtual void LateUpdate()
	{
		if (target == null || gameCamera == null || uiCamera == null)
		{
			return;
		}
		Vector3 pos = gameCamera.WorldToScreenPoint(target.position);
		pos = uiCamera.ScreenToWorldPoint(pos);
		pos.z = 0f;
		transform.position = pos;
	}
}
