/*
 * Every frame, shifts the camera viewport horizontally by x times the reference width over the
 * screen width, keeping width and height at 1; for example, x 0.1 at 1920 wide gives 0.05.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
[ExecuteInEditMode]
public class ViewPortRectRatio : MonoBehaviour
{
    public float x;
    public Vector2 DefaultResolution = new Vector2(960, 640);
    private float ratio;

    private void Update()
    {
        ratio = DefaultResolution.x/Screen.width;
        GetComponent<Camera>().rect = new Rect(x*ratio, 0, 1, 1);
    }
}
