using UnityEngine;

public class PhaseChange : MonoBehaviour {

	private GameObject myGameObject;		// 몬스터 오브젝트
	private EnemyHealth enemyHealth;		// 몬스터 체력
	/// <summary>
	/// changePoint is a fraction from 0 to 1, compared against CurrentHPPer.
	/// </summary>
	private float	changePoint;			// 변경되는 몬스터의 체력 %
	private string phaseNextAI;				// 변경되는 AI의 이름

	private bool isSet;

	// Use this for initialization
	void Start () {
	
		myGameObject = gameObject;

		enemyHealth = GetComponent<EnemyHealth>();

	}
	
	// Update is called once per frame
	void Update () {
	
		// 몬스터 정보가 들어왔으며. 몬스터의 체력 %가 페이즈 체인드를 지정한 부분에 도달했을 경우
		if( isSet && enemyHealth.CurrentHPPer <= changePoint )
		{
			// Cleared before switching so the phase change fires only once per SetPhase call.
			isSet = false;
			// AI 실행
			updateMonsterAI();
		}
	}

	/// <summary>
	/// 페이즈체인지 몬스터AI 데이터 지정
	/// </summary>
	/// <param name="PhaseChange">30 등 변경될 %수치</param>
	/// <param name="phaseNextAI">PhaseChange %수치가 넘어가면 실행될 AI</param>
	public void SetPhase(int PhaseChange, string phaseNextAI)
	{
		// Converts a percent to a fraction, for example 30 to 0.3. Update fires once HP drops to
		// 30% or below.
		changePoint = ((float)PhaseChange) * 0.01f;

		this.phaseNextAI = phaseNextAI;
		isSet = true;
	}

	/// <summary>
	/// 몬스터 AI를 수정
	/// </summary>
	void updateMonsterAI()
	{
		if(EnemyManager.Instance)
		{
			EnemyObjectData enemyObjectData = EnemyManager.Instance.GetEnemy(myGameObject);

			if(enemyObjectData == null)
			{
				Constants.LogError("MyGameObject = ", myGameObject);
				return;
			}

			Stage.MonsterAIData monsterAIData = StageDataManager.Instance.GetManageAIData(phaseNextAI);

			if(monsterAIData == null)
			{
				Constants.LogError("monsterAIData = ", phaseNextAI);
				return;
			}

			// The lookup fails with only a logged error, so the boss keeps its current behaviour.
			enemyObjectData.SetMonsterAIData(monsterAIData);
		}
	}

}
