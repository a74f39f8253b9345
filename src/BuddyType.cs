/// <summary>
/// 버디 포인트 Key
/// </summary>
public class BuddyType : EnhancedEnum.EnumBaseType<BuddyType> 
{
	#region 스태틱 생성자
	/// <summary> 편지 보내기 </summary>
	public static readonly BuddyType LETTER_SEND = new BuddyType(1, Constants.Localize.E_LocalizeKey.A87, 30, Constants.Localize.E_LocalizeKey.A88);
	/// <summary> 친구 선물 보내기 </summary>
	public static readonly BuddyType FRIEND_SEND = new BuddyType(2, Constants.Localize.E_LocalizeKey.A89, 5, Constants.Localize.E_LocalizeKey.A90);
    /// <summary> 친구 매칭 이벤트</summary>
    public static readonly BuddyType FRIEND_MAX_EVENT = new BuddyType(3, Constants.Localize.E_LocalizeKey.A91, 20, Constants.Localize.E_LocalizeKey.A92);
    /// <summary> 메신저 친구 초대하기 </summary>
	public static readonly BuddyType KAKAO_INVITE = new BuddyType(4, Constants.Localize.E_LocalizeKey.A99, 10, Constants.Localize.E_LocalizeKey.A100);
	/// <summary> 메신저 친구와 전투 승리 </summary>
	public static readonly BuddyType KAKAO_BATTLE_WIN = new BuddyType(5, Constants.Localize.E_LocalizeKey.A93, 30, Constants.Localize.E_LocalizeKey.A94);
	/// <summary> 메신저 친구와 전투 패배 </summary>
	public static readonly BuddyType KAKAO_BATTLE_LOSE = new BuddyType(6, Constants.Localize.E_LocalizeKey.A95, 15, Constants.Localize.E_LocalizeKey.A96);
	/// <summary> 외부 친구 함께 공격하기 </summary>
	public static readonly BuddyType WORLD_BOSS_FRIEND_ACC = new BuddyType(7, Constants.Localize.E_LocalizeKey.A97, 5, Constants.Localize.E_LocalizeKey.A98);
	#endregion

	/// <summary>버디 포인트</summary>
	public readonly int buddyPoint;
	/// <summary>Title Key</summary>
	public readonly Constants.Localize.E_LocalizeKey descKey;
	/// <summary>Message Key</summary>
	public readonly Constants.Localize.E_LocalizeKey messageKey;

	/// <summary>
	/// The base value is always empty. Displayed text comes only from descKey and messageKey
	/// through localization.
	/// </summary>
	public BuddyType(int key, Constants.Localize.E_LocalizeKey descKey, int buddyPoint, Constants.Localize.E_LocalizeKey messageKey)
		: base(key, string.Empty)
	{
		// Points granted for one occurrence of the action, e.g. 30 for LETTER_SEND and 5 for
		// FRIEND_SEND.
		this.buddyPoint = buddyPoint;
		this.descKey = descKey;
		this.messageKey = messageKey;
	}


	#region static 값반환
	/// <summary> BuddyType 리스트 </summary>
	public static System.Collections.ObjectModel.ReadOnlyCollection<BuddyType> GetValues()
	{
		// Holds every instance declared above, which makes it the list of all point-earning
		// actions.
		return GetBaseValues();
	}

	/// <summary> key로 </summary>
	public static BuddyType GetByKey(int key)
	{
		return GetBaseByKey(key);
	}
	#endregion

	/// <summary>
	/// Title 반환
	/// </summary>
	public string GetDesc()
	{
		// Needs NGUILocalization.instance to be set, so it should not be called before
		// localization has loaded.
		return NGUILocalization.instance.Get(descKey);
	}

	/// <summary>
	/// 채팅창에 보여질 Message 반환
	/// </summary>
	public string GetMessage()
	{
		// Same localization requirement as GetDesc. This is the text shown in the chat window.
		return NGUILocalization.instance.Get(messageKey);
	}
}
