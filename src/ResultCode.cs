/*
 * Defines the server result codes as an enhanced enum built on EnumBaseType. Each code pairs a
 * byte key with a localize key and a color flag. Message turns a code into display text: it
 * prefers a literal string when one was given and wraps the text in red color tags when the flag
 * is set. GetValues and GetByKey pass through to the base lookups, typed as ResultCode.
 */
using System.Collections.ObjectModel;

using EnhancedEnum;

using static Constants.Localize;

public class ResultCode :  EnumBaseType<ResultCode, byte, E_LocalizeKey> {

    public const string RESULT = "0";

    //1.전체 에러
    public static readonly ResultCode FAIL =
        new ResultCode(0, E_LocalizeKey.A101, true);
    /// <summary>
    /// Key 0 is failure and key 1 is success, and because keys are bytes no code can exceed 255.
    /// </summary>
    public static readonly ResultCode SUCCESS =
        new ResultCode(1, E_LocalizeKey.A135, true);
    public static readonly ResultCode ALREADY_EXISTS =
        new ResultCode(2, E_LocalizeKey.A102, true);
    public static readonly ResultCode APPVERSION_FAIL =
        new ResultCode(3, E_LocalizeKey.A103, true);
    public static readonly ResultCode LOGIN_BAD_USERNAME =
        new ResultCode(4, E_LocalizeKey.A104, true);
    public static readonly ResultCode LOGIN_KAKAO_AUTH_FAIL =
        new ResultCode(5, E_LocalizeKey.A105, true);
    public static readonly ResultCode RETRY_AUTH =
        new ResultCode(6, E_LocalizeKey.A106, true);
    public static readonly ResultCode SERVER_IS_BUSY =
        new ResultCode(7, E_LocalizeKey.A107, true);
    public static readonly ResultCode DUPLICATION_LOGIN =
        new ResultCode(8, E_LocalizeKey.A52, true);
    public static readonly ResultCode USER_IS_BANNED =
        new ResultCode(9, E_LocalizeKey.A1340, true);
    public static readonly ResultCode GUEST_LOGIN_FAIL =
        new ResultCode(10, E_LocalizeKey.A1341, true);

    //2.게임 내 ( 1xx )
    public static readonly ResultCode NOT_ENOUGHT_CASH =
        new ResultCode(11, E_LocalizeKey.A109, false);
    /// <summary>
    /// NOT_ENOUGHT_CASH, this code and NOT_ENOUGHT_BUDDY pass false, so their Message comes back
    /// without the red tags.
    /// </summary>
    public static readonly ResultCode NOT_ENOUGHT_GOLD =
        new ResultCode(12, E_LocalizeKey.A110, false);
    public static readonly ResultCode NOT_ENOUGHT_BUDDY =
        new ResultCode(13, E_LocalizeKey.A111, false);
    public static readonly ResultCode INVEN_STORAGE_IS_FULL =
        new ResultCode(14, E_LocalizeKey.A61, true);
    public static readonly ResultCode INVEN_IS_MAX_SIZE =
        new ResultCode(15, E_LocalizeKey.A112, true);
    public static readonly ResultCode STORAGE_IS_MAX_SIZE =
        new ResultCode(16, E_LocalizeKey.A113, true);
    public static readonly ResultCode FRIEND_COUNT_IS_FULL =
        new ResultCode(17, E_LocalizeKey.A114, true);
    public static readonly ResultCode MAIN_CHAR_CANT_DELETE =
        new ResultCode(18, E_LocalizeKey.A115, true);
    public static readonly ResultCode KAKAO_DAILY_INVITE_FULL =
        new ResultCode(19, E_LocalizeKey.A116, true);
    public static readonly ResultCode KAKAO_MONTH_INVITE_FULL =
        new ResultCode(20, E_LocalizeKey.A117, true);
    public static readonly ResultCode KAKAO_DAILY_CHEER_FULL =
        new ResultCode(21, E_LocalizeKey.A118, true);
    public static readonly ResultCode LEAGUE_IS_NOT_PROGRESS =
    new ResultCode(22, E_LocalizeKey.A119, true);
    public static readonly ResultCode CHAR_LEAGUE_NOT_FOUND =
    new ResultCode(23, E_LocalizeKey.A120, true);
    public static readonly ResultCode NOT_ENOUGHT_SKILL_POINT =
    new ResultCode(24, E_LocalizeKey.A121, true);
    public static readonly ResultCode FULL_ACTION_POINT =
    new ResultCode(25, E_LocalizeKey.A122, true);
    public static readonly ResultCode  FRIEND_FULL_COUNT =
    new ResultCode(26, E_LocalizeKey.A123, true);
    public static readonly ResultCode  ALREADY_FRIEND =
    new ResultCode(27, E_LocalizeKey.A124, true);
    public static readonly ResultCode  IAP_IOS_URUS_CRACKER =
    new ResultCode(28, E_LocalizeKey.A125, true);
    public static readonly ResultCode  IAP_DUPLICATE_RECEIPT =
    new ResultCode(29, E_LocalizeKey.A126, true);
    public static readonly ResultCode  SECESSION_DATA_CHOICE =
    new ResultCode(30, E_LocalizeKey.A127, true);
    public static readonly ResultCode  ALREADY_USED_COUPON =
    new ResultCode(31, E_LocalizeKey.A128, true);
    public static readonly ResultCode  EXPIRED_COUPON =
    new ResultCode(32, E_LocalizeKey.A129, true);
    public static readonly ResultCode  ACCOUNT_ONE_LIMIT_COUPON =
    new ResultCode(33, E_LocalizeKey.A130, true);
    public static readonly ResultCode  DAILY_ONE_LIMIT_COUPON =
    new ResultCode(34, E_LocalizeKey.A131, true);
    public static readonly ResultCode  DAILY_TRY_LIMIT =
    new ResultCode(35, E_LocalizeKey.A132, true);
    public static readonly ResultCode  INVALID_COUPON =
    new ResultCode(36, E_LocalizeKey.A133, true);
    public static readonly ResultCode WORLD_BOSS_FINISH =
    new ResultCode(37, E_LocalizeKey.A134, true);
    public static readonly ResultCode WORLD_BOSS_CALCULATE =
    new ResultCode(38, E_LocalizeKey.A762, true);
    public static readonly ResultCode EVENT_IS_NOT_IN_PROGRESS =
    new ResultCode(39, E_LocalizeKey.A763, true);

    /// <summary>
    /// Keys are not contiguous: no code is defined for 40 or for 42 to 44.
    /// </summary>
    public static readonly ResultCode NOT_ENOUGHT_HONOR =
    new ResultCode(41, E_LocalizeKey.A797, true);
    public static readonly ResultCode NOT_CONNECT_FRIEND =
    new ResultCode(45, E_LocalizeKey.A1342, true);
    public static readonly ResultCode OUT_ROOM_OK =
    new ResultCode(46, E_LocalizeKey.A1343, true);
    public static readonly ResultCode OUT_ROOM_DISCONNECT =
    new ResultCode(47, E_LocalizeKey.A1344, true);
    public static readonly ResultCode OUT_ROOM_USER_LIMIT =
    new ResultCode(48, E_LocalizeKey.A1345, true);
    /// <summary>
    /// This code passes false like the cash and gold codes, so its Message has no red tags.
    /// </summary>
    public static readonly ResultCode WHISPERCHAT_FAIL =
    new ResultCode(49, E_LocalizeKey.A1346, false);
    public static readonly ResultCode RESULT_DUNGEON_TO_TOWN =
    new ResultCode(50, E_LocalizeKey.A1347, true);
    public static readonly ResultCode RESULT_TOWN_TO_DUNGEON =
    new ResultCode(51, E_LocalizeKey.A1348, true);
    public static readonly ResultCode OUT_CHROOM_OK =
    new ResultCode(52, E_LocalizeKey.A1349, true);
    public static readonly ResultCode NOT_FIND_TOWNROOM =
    new ResultCode(53, E_LocalizeKey.A1350, true);
    public static readonly ResultCode JOIN_TOWNROOM_FAIL =
    new ResultCode(54, E_LocalizeKey.A1351, true);
    public static readonly ResultCode MATCH_AREADY_FAIL =
    new ResultCode(55, E_LocalizeKey.A1352, true);
    public static readonly ResultCode OTHER_LOAD_WAIT =
    new ResultCode(56, E_LocalizeKey.A1353, true);
    public static readonly ResultCode INVITE_FAIL_NOT_FRIEND =
    new ResultCode(57, E_LocalizeKey.A1354, true);
    public static readonly ResultCode ACCEPT_INVITE_FAIL_NOT_ROOM =
    new ResultCode(58, E_LocalizeKey.A1355, true);
    public static readonly ResultCode ACCEPT_INVITE_FAIL_REQUESTCANCEL =
    new ResultCode(59, E_LocalizeKey.A1356, true);
    /// <summary>
    /// Key 60 has no code here.
    /// </summary>
    public static readonly ResultCode MATCH_INVITE_AREADY_FAIL =
    new ResultCode(61, E_LocalizeKey.A1357, true);
    public static readonly ResultCode NOTOPEN_PVPZONE =
	new ResultCode(62, E_LocalizeKey.A1358, true);

    public static readonly ResultCode NOTTAGMATCH_REWARD =
	new ResultCode(63, E_LocalizeKey.A1359, true);
    /// <summary>
    /// Keys 64 to 69 are skipped before the guild codes start at 70.
    /// </summary>
    public static readonly ResultCode CHAR_GUILD_NOT_FOUND =
	new ResultCode(70, E_LocalizeKey.A1360, true);
    public static readonly ResultCode GUILD_MEMBER_IS_FULL =
    new ResultCode(71, E_LocalizeKey.A1361, true);
    public static readonly ResultCode ALREADY_GUILD_MEMBER =
    new ResultCode(72, E_LocalizeKey.A1362, true);
    public static readonly ResultCode PERMISSION_FAIL =
    new ResultCode(73, E_LocalizeKey.A1363, true);
    public static readonly ResultCode LEVELUP_MAX =
    new ResultCode(74, E_LocalizeKey.A1364, true);

    /// <summary>
    /// Keys 75 to 80 are skipped.
    /// </summary>
    public static readonly ResultCode NOT_FOUND_ACCOUNTKEY_COUPON =
        new ResultCode(81, E_LocalizeKey.A1365, true);

    /// <summary>
    /// The PvP result codes 82 and 83 close the range, and keys 84 to 255 have no code here.
    /// </summary>
    public static readonly ResultCode RESULT_PVP_WINDEFEAT =
	new ResultCode(82, E_LocalizeKey.A1366, true);
    public static readonly ResultCode RESULT_PVP_DRAW =
	new ResultCode(83, E_LocalizeKey.A1367, true);

	/// <summary>
	/// Set per code. When true, Message wraps the text between "[FF0000]" and "[-]", where FF0000
	/// is red in hex colour notation.
	/// </summary>
	private bool isColor;

	public string Message
	{
		get
		{
			// Literal text from the string constructor wins, and otherwise the text comes from
			// Constants.Localize.GetText with the stored localize key.
			if (!string.IsNullOrEmpty(this.strMessage))
			{
				// Example: text "Busy" with isColor true returns "[FF0000]Busy[-]", and with false
				// it returns "Busy".
				return isColor ? "[FF0000]" + this.strMessage + "[-]" : this.strMessage;
			}
			else
			{
				// Codes made with the byte-and-key constructor always take this branch, since
				// their strMessage stays null.
				string str = Constants.Localize.GetText(this.Value);
				return isColor ? "[FF0000]" + str + "[-]" : str;
			}
		}
	}

	/// <summary>
	/// Every static code above uses this constructor, and isColor defaults to true when omitted.
	/// </summary>
	public ResultCode (byte key, E_LocalizeKey value, bool isColor = true) : base (key, value)
	{
		this.isColor = isColor;
	}

	/// <summary>
	/// Set only by the string constructor, and null for all static codes.
	/// </summary>
	private string strMessage;
	/// <summary>
	/// Gives a code its own literal text. The base still needs a localize key, so key 0 is cast in.
	/// </summary>
	public ResultCode(byte key, string strMessage, bool isColor = true) : base (key, (E_LocalizeKey)0)
	{
		this.strMessage = strMessage;
		this.isColor = isColor;
	}

	/**
	 * Returns a collection containing all of the Constants.
	 */
	public static new ReadOnlyCollection<ResultCode> GetValues() {
		// The new modifier hides the base member, so callers get a ReadOnlyCollection typed as
		// ResultCode.
		return GetBaseValues();
	}

	/**
	 * Attempts to Get the Constants associated with the specified key.
	 * key : The key of the Constants to Get.
	 * returns : The matching Constants.
	 */
	public static new ResultCode GetByKey(byte key) {
		// Example: key 8 maps to DUPLICATION_LOGIN.
		return GetBaseByKey(key);
	}
	public static new ResultCode GetByKey(short key) {
		// The short is cast to byte, which keeps only its low 8 bits. So 264 becomes 8, which is
		// DUPLICATION_LOGIN, and -1 becomes 255.
		return GetBaseByKey((byte)key);
	}
}
