using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the Movement list in chains; an entry with a non-blank name starts a new chain.
/// </summary>
public class iTweenManager : MonoBehaviour
{
	public bool Immediate;		// Is Auto Start? - 자동으로 시작하는지 혹은 특정 조건을 달지 확인하셔서 Tween 시작할 것
	
	public bool IsDefaultCharacter;	// Character Make - 캐릭터 생성하는지 혹은 자기 자신이 캐릭터인지 확인하셔서 캐릭터 생성 여부 확인할 것.

	public bool Is_iTweenFinished { get; set; }		// Tween이 완료되었는지 확인

	public bool IsAccumulate = true;	// true면 지연 시간을 누적하여 순차 실행, false면 대기 없이 바로 실행

	public System.Collections.Generic.List<MovementElements> Movement = new System.Collections.Generic.List<MovementElements>();

	public int myNodeCount;

	private float delay;

	// Use this for initialization
	void Start () { 

		if(IsDefaultCharacter){		// 기본 캐릭터를 생성

			CharacterManager.Instance.CreateDefaultCharacter("DirectionPlayer", LayerMask.NameToLayer("PlayerUI"));
		}else{		// 자기 자신을 캐릭터로 할 경우

			CharacterManager.Instance.CreateCharacter("DirectionPlayer", LayerMask.NameToLayer("PlayerUI"));
		}
	
		if(Immediate){		// 바로 tween을 시작할 경우

			nextMove ();
		}
	}

	/** 
		@brief movementName_이 일치하는 iTween을 찾아서 실행
		@param movementName_	일치하는 이름을 인자로 받음

		설정한 movement name과 일치하는 index를 찾음

		해당 index부터 movement 실행
	*/
	public void PlayWithMovementName(string movementName_)
	{
		int returnIndex = -1;
		int currentIndex = -1;

		// First match wins when names repeat; the comparison is exact and case-sensitive.
		foreach (MovementElements temp in Movement) {

			currentIndex++;

			if (temp.MovementName == movementName_) {

				returnIndex = currentIndex;
				break;
			}
		}

		// An unknown name only logs; nothing plays.
		if (returnIndex == -1) {

			Constants.LogError("해당 movementName이 존재하지 않으니, 다시 확인해 주십시오");
		} 

		else {

			nextMove (returnIndex);
		}
	}

	/** 
		@brief index의 Tween을 실행. 다음 movement 이름이 비어 있으면 다음 Tween도 이어서 실행
		@param index_	tween을 실행할 인덱스를 인자로 받음

		인자로 받은 index로 현재 tween movement을 시작하고, 이어지는 movement의 이름이 비어 있는지 확인

		만약 다음 movement 이름이 비어 있다면, start element에 null을 넣고 다음 movement로 진행함

		반대로 이름이 있으면, start element에 자기 자신을 넣고 진행을 멈춤
	 */ 
	public void nextMove (int index_ = 0)
	{
		Is_iTweenFinished = false;		// movement가 실행되었는지 확인하기 위해서

		if (IsAccumulate) {

			StartCoroutine (PlayWithDelay (index_));
		}

		else {

			// Without accumulation every element in the chain starts in the same frame.
			for (int i = index_; i < Movement.Count; i++) {

				if (i + 1 < Movement.Count) {				

					// Blank means null, empty or only spaces; a blank next name keeps the chain
					// going.
					if (Movement [i + 1].MovementName == null || Movement [i + 1].MovementName == string.Empty || Movement [i + 1].MovementName.Replace(" ", string.Empty).Length == 0) {	// i + 1 이름이 null이라면 즉시 어레이에 있는 다음 인덱스 설정

						Movement[i].StartElement(null);

						continue;
					} 

					else {

						Movement [i].StartElement (gameObject);

						break;
					}
				} 

				else {

					// The last entry always starts with this object and ends the chain.
					Movement [i].StartElement (gameObject);
				}
			}
		}
	}

	/**
		@brief 모든 iTween 실행 중지	
	 */
	public void AllStop()
	{
		foreach (MovementElements temp in Movement) {

			temp.StopElement ();
		}
	}

	/**
		@brief 실행중인 Tween의 시간을 확인하여 다음 tweenmovement 실행
		@param index	실행을 시작할 인덱스를 인자로 받음

		delay를 초기화하고 index부터 movement를 순서대로 확인함

		인덱스가 시작 인덱스보다 크다면 이전 movement의 Tween 실행 시간을 delay에 더함

		현재 인덱스 movement의 Delay를 더한 뒤 그만큼 대기함

		다음 Tween 이름을 체크함

		만약 다음 movement 이름이 비어 있다면, start element에 null을 넣고 다음 movement로 진행함

		반대로 이름이 있으면, start element에 자기 자신을 넣고 진행을 멈춤
	*/
	IEnumerator PlayWithDelay (int index = 0)
	{
		// Reset once per call and again after each wait, so each wait covers only its own step.
		delay = 0;

		for (int i = index; i < Movement.Count; i++) {
	
			if (i > index) {
		
				// Adds the previous element's time so this one waits for it to run.
				delay += Movement [i - 1].time;
			}

			delay += Movement [i].Delay;

			yield return new WaitForSeconds (delay);

			delay = 0;

			if (i + 1 < Movement.Count) {				

				if (Movement [i + 1].MovementName == null || Movement [i + 1].MovementName == string.Empty || Movement [i + 1].MovementName.Replace(" ", string.Empty).Length == 0) {	// i + 1 이름이 null이라면 즉시 어레이에 있는 다음 인덱스 설정

					Movement[i].StartElement(null);

					continue;
				} 

				else {

					Movement [i].StartElement (gameObject);

					break;
				}
			} 

			else {

				Movement [i].StartElement (gameObject);
			}
		}
	}

	/// <summary>
	/// The only place the flag is set true; nextMove clears it.
	/// </summary>
	void onFinish_iTween()
	{
		Is_iTweenFinished = true;
	}
}
