using UnityEngine;

public enum Quest_CompleteType 
{
	None = 0, 
	/// <summary>
	/// Later members count up from here: Failed 1, StandByComplete 2, Complete 3, InComplete 4, Failing 5.
	/// </summary>
	Failed, // 실패
	StandByComplete, // 선물로 전달해야 하는 퀘스트
	Complete, // 전달 완료
	InComplete,
	Failing
}
