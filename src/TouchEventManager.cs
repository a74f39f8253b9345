using UnityEngine;

/// <summary>
/// Touches on objects of the world (the town's NPCs): a touch that begins on the screen is cast
/// from the named camera into the scene, and when the first collider it meets on the named layer
/// is the object's collider, the object's handler runs.
/// </summary>
public static class TouchEventManager
{
	public delegate void OnTouched();

	/// <summary>
	/// Runs onTouched when a touch begun this frame hits target through the camera of the object
	/// named cameraName, looking only at objects of layerName (every layer when the name is not a
	/// layer's).
	/// </summary>
	public static void TouchObjectEvent(string cameraName, Collider target, OnTouched onTouched, string layerName)
	{
		if (target == null || onTouched == null || Input.touchCount == 0)
		{
			return;
		}

		GameObject cameraObject = GameObject.Find(cameraName);
		if (cameraObject == null)
		{
			return;
		}

		Camera camera = cameraObject.GetComponent<Camera>();
		if (camera == null)
		{
			return;
		}

		int layer = LayerMask.NameToLayer(layerName);
		int layerMask = layer >= 0 ? 1 << layer : ~0;

		for (int i = 0; i < Input.touchCount; i++)
		{
			Touch touch = Input.GetTouch(i);
			if (touch.phase != TouchPhase.Began)
			{
				continue;
			}

			Ray ray = camera.ScreenPointToRay(new Vector3(touch.position.x, touch.position.y, 0f));
			RaycastHit hit;
			if (Physics.Raycast(ray, out hit, float.MaxValue, layerMask) && hit.collider == target)
			{
				onTouched();
				return;
			}
		}
	}
}
