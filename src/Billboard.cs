/*
 * Each frame, in edit mode as well, turns this object to match the facing and up direction of the
 * camera tagged MainCamera. Both transforms are looked up on first use and cached.
 */
using UnityEngine;

[ExecuteInEditMode()]
public class Billboard : MonoBehaviour {
    private Transform mainCameraTransform;

    private Transform myTransform;
    private Transform MyTransform { get { if (myTransform == null) { myTransform = transform; } return myTransform; } }

    private Transform MainCameraTransform { get { if (mainCameraTransform == null) { mainCameraTransform = GameObject.FindWithTag("MainCamera").transform; } return mainCameraTransform; } }

    public bool IsReverseFace = true; // 빌보드 스크립트에 대한 이펙트 바라보는 방향이 이 값을 체크했을 시, 정 방향을 바라보게 되있음, 외부사용불가

	void LateUpdate () {
        if (MyTransform == null)
            return;
        // With IsReverseFace true, the object points along the camera's forward axis. Otherwise it
        // points back toward the camera.
        MyTransform.LookAt(MyTransform.position + MainCameraTransform.rotation * ((IsReverseFace == true) ? Vector3.forward : Vector3.back), MainCameraTransform.rotation * Vector3.up);
	}
}
