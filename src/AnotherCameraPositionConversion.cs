/*
 * Places this object, once at Start, so it shows on MyCam at the same screen point where Target
 * shows on TargetCam, then adds Offset.
 */
using UnityEngine;

public class AnotherCameraPositionConversion : MonoBehaviour {

    public Transform Target = null;
    public Camera TargetCam;
    public Camera MyCam;
    public Vector3 Offset = Vector3.zero;
	// Use this for initialization
	void Start ()
    {
        if(Target != null)
        {
            Vector3 vec = TargetCam.WorldToScreenPoint(Target.position);
            Vector3 myVec = MyCam.WorldToScreenPoint(transform.position);
            // Keeps this object's own depth from MyCam, so only its screen x and y move.
            vec = new Vector3(vec.x, vec.y, myVec.z);
            myVec = MyCam.ScreenToWorldPoint(vec);
            transform.position = myVec + Offset;
        }
	}

}
