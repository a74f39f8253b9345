using UnityEngine;

public enum e_ColliderEvent 
{
	NONE, // 없음
	OnTouched, // 탭 할 시
	OnCollision, // 충돌 시
	OnCollisionAndTouched, // 탭, 충돌시
	OnCollisionAndButtonACliked, //충돌 , 버튼 A 입력시
	OnCollisionAndTouchedAndACliked, // 충돌, 탭, 버튼 A 입력시
	OnClick // 마우스 탭(Start, Death 이벤트 중지)
}
		
/// <summary>
/// Internal by default; its five members match e_ColliderEvent's first five in name and value.
/// </summary>
enum e_DialogEvent 
{
	NONE, // 없음
	OnTouched, // 탭 할 시
	OnCollision, // 충돌 시
	OnCollisionAndTouched, // 탭, 충돌시
	OnCollisionAndButtonACliked //충돌 , 버튼 A 입력시
}
