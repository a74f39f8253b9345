/*
 * Offers static calls for camera shake, zoom in and out, and slow motion. The first call finds the
 * Main Camera object, adds one CameraEffect to it and keeps both in static fields, so later calls
 * all use that one instance. Shake and zoom run as coroutines that change the PlayerFollowCamera
 * target offset or distance each frame, and they call SetDefaultView when done. Slow motion lowers
 * Time.timeScale and blocks chat UI touch until a real-time deadline passes. StopCameraEffect ends
 * all three.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Tuple = System.Tuple;

public class CameraEffect : MonoBehaviour {
	static CameraEffect cameraEffect;
	static GameObject goCamera = null;
	PlayerFollowCamera playerFollowCamera;

	static bool isCameraShake;
	public static bool IsCameraShake {get{return isCameraShake;}}
	
	static bool isCameraZoomInOut;
	public static bool IsCameraZoomInOut {get{return isCameraZoomInOut;}}

	// --------------- 이펙트 실행 -----------------------
	static void getCamera() {	// 이펙트 전에 카메라 참조 가져옴
		// While goCamera stays set, later calls reuse the stored instance, so the component is
		// added only once.
		if(goCamera == null) {
			goCamera = GameObject.Find("Main Camera");
			cameraEffect = goCamera.AddComponent<CameraEffect>();
			cameraEffect.init();
		}
	}

	// 카메라 흔들림 (시간, 진폭, 지연)
	public static void ShakeCamera(float time=0.1f, float power=0.05f, float delay=0) {	
		getCamera();
		cameraEffect.playCameraShakeAni(time, power, delay);
	}
	
	// 카메라 줌인아웃 (시간, 거리, 지연)
	public static void ZoomInOutCamera(float time=0.1f, float power=0.6f, float delay=0) {	
		getCamera();
		cameraEffect.playCameraZoomInFout(time, power, delay);
	}

	public static void StopCameraEffect(bool isSlowStop=true) {
		if(cameraEffect != null) {
			cameraEffect.stopCameraShakeAni(true);
			cameraEffect.stopCameraZoomInFout(true);
			if(isSlowStop) {
				cameraEffect.stopSlowEffect();
			}
		}
	}

	// 슬로우 효과 (시간, 속도)
	public static void SlowEffect(float time=3f, float timeScale=0.2f) {	
		getCamera();
		cameraEffect.playSlowEffect(time, timeScale);
	}



	// ---------------------- 카메라 흔들림.

	void init() {
		playerFollowCamera = goCamera.GetComponent<PlayerFollowCamera>();
	}

	void playCameraShakeAni(float time, float power, float delay) {
		// Stopping first restarts the shake at full strength instead of running two shakes on the
		// same offset.
		stopCameraShakeAni(true);
		// A coroutine started by name takes one argument, so time, power and delay are packed into
		// a tuple.
		StartCoroutine("delayCameraShakeAni", Tuple.Create(time, power, delay));
	}

	IEnumerator delayCameraShakeAni(System.Tuple<float, float, float> val) {
		if(playerFollowCamera == null) {
			yield break;
		}
		
		yield return new WaitForSeconds(val.Item3);

		float time = val.Item1;
		float adjust = 2f;
		
		// Each frame adds fresh noise to this saved offset rather than to last frame's value, so
		// the shake does not drift.
		Vector3 defalutTargetOffset = playerFollowCamera.TargetOffset;
		
		while(time > 0) {
			isCameraShake = true;
			
			// Amplitude is doubled and fades linearly with the time left. With time 0.1 and power
			// 0.05, it starts at 0.1 and is 0.05 halfway through.
			float power = (val.Item2 * time / val.Item1) * adjust;
			float random = UnityEngine.Random.Range(-power, power);
			playerFollowCamera.TargetOffset.x = defalutTargetOffset.x + random;
			
			random = UnityEngine.Random.Range(-power, power);
			playerFollowCamera.TargetOffset.y = defalutTargetOffset.y + random;
			
			time -= Time.deltaTime;
			
			yield return null;
		}
		
		isCameraShake = false;
		// isStop stays false here because the coroutine is already ending on its own.
		stopCameraShakeAni();
	}
	
	// 카메라 위치 원상복구 (isStop : 코루틴을 여기서 중지 시킬것인가)
	void stopCameraShakeAni(bool isStop=false) {	
		if(playerFollowCamera != null) playerFollowCamera.SetDefaultView();
		if(isStop) {
			StopCoroutine("delayCameraShakeAni");
			isCameraShake = false;
		}
	}



	// ---------------------- 줌인아웃
	
	void playCameraZoomInFout(float time, float power, float delay) {
		stopCameraZoomInFout();
		StartCoroutine("delayCameraZoomInOutAni", Tuple.Create(time, power, delay));
	}
	
	IEnumerator delayCameraZoomInOutAni(System.Tuple<float, float, float> val) {
		// Once a zoom has entered its loop, the flag is set, so a new request ends here while the
		// running zoom goes on.
		if(playerFollowCamera == null || isCameraZoomInOut) {
			yield break;
		}
		
		yield return new WaitForSeconds(val.Item3);
		
		float time = 0;
		float halfTime = val.Item1/2f;
		float distance = playerFollowCamera.Distance;
		
		Vector3 defalutTargetOffset = playerFollowCamera.TargetOffset;
		
		while(time < val.Item1) {
			isCameraZoomInOut = true;
			
			float power;
			if(time < halfTime) {
				// Distance rises to distance + power by the half point, then drops from distance
				// toward distance - power. With time 0.1 and power 0.6, it is distance + 0.48 at
				// 0.04 and distance - 0.48 at 0.09.
				power = (val.Item2 * time/halfTime);
				playerFollowCamera.Distance = distance + power;

			} else {
				power = (val.Item2 * (time - halfTime)/halfTime);
				playerFollowCamera.Distance = distance - power;
			}
			
			time += Time.deltaTime;
			
			yield return null;
		}
		
		isCameraZoomInOut = false;
		stopCameraZoomInFout();
	}
	
	void stopCameraZoomInFout(bool isStop=false) {
		if(playerFollowCamera != null) playerFollowCamera.SetDefaultView();
		if(isStop) {
			// Stops the zoom coroutine by name.
			StopCoroutine("delayCameraZoomInOutAni");
			isCameraZoomInOut = false;
		}
	}



	// ---------------------- 슬로우 효과
	void playSlowEffect(float time, float timeScale) {
		stopSlowEffect();
		StartCoroutine("slowEffect", Tuple.Create(time, timeScale));
	}
	
	IEnumerator slowEffect(System.Tuple<float, float> val) {
		// The deadline uses unscaled time, so the effect lasts its full real duration even though
		// timeScale slows game time.
		float tempTime = Time.unscaledTime + val.Item1;

		useTouch (false);
		Time.timeScale = val.Item2;

		while(tempTime > Time.unscaledTime) {
			yield return null;
		}
		
		stopSlowEffect();
	}
	
	void stopSlowEffect() {
		// Sets timeScale back to 1 and restores touch even if no slow effect was running.
		StopCoroutine("slowEffect");
		Time.timeScale = 1f;
		useTouch (true);
	}

	// 연출 효과 중에는 터치를 막는다.

	void useTouch(bool isTouch) {
		// If there is no chat UI manager instance, touch is left as it is.
		if(UIManagerBase<ChatUIManager>.Instance == null)
			return;

		UIManagerBase<ChatUIManager>.Instance.UseTouch = isTouch;
	}
}
