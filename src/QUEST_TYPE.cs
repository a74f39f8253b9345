/// <summary>
/// Main is zero and so the default; values follow declaration order.
/// </summary>
public enum QUEST_TYPE {

	Main,	// 메인 퀘스트
	Mission,	// 서브 퀘스트
	Daily	// 일일 퀘스트
}
