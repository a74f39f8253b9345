/*
 * Compile-time string constants naming achievement and leaderboard identifiers, held in a static
 * class with no methods or state. Because they are const, callers get the values embedded at build
 * time, so changing a value requires rebuilding every assembly that reads it.
 */
using UnityEngine;

public static class GPGSResource {

	public const string achievement_6 = "ACHIEVEMENT_6_ID";
	public const string achievement_7 = "ACHIEVEMENT_7_ID";
	public const string achievement_8 = "ACHIEVEMENT_8_ID";
	public const string achievement_9 = "ACHIEVEMENT_9_ID";
	public const string leaderboard__ = "LEADERBOARD_ID";

	public const string achievement_10 = "ACHIEVEMENT_10_ID";
	public const string achievement_11 = "ACHIEVEMENT_11_ID";
	/// <summary>
	/// GPGSId.achievement____ holds this same value, and GPGSId.achievement_ holds the value of
	/// achievement_17.
	/// </summary>
	public const string achievement_12 = "ACHIEVEMENT_12_ID";
	public const string achievement_13 = "ACHIEVEMENT_13_ID";
	public const string achievement_14 = "ACHIEVEMENT_14_ID";
	public const string achievement_15 = "ACHIEVEMENT_15_ID";
	public const string achievement_16 = "ACHIEVEMENT_16_ID";
	public const string achievement_17 = "ACHIEVEMENT_17_ID";
	public const string achievement_18 = "ACHIEVEMENT_18_ID";
	public const string achievement_19 = "ACHIEVEMENT_19_ID";

	/// <summary>
	/// achievement__, achievement___ and leaderboard__ repeat the values of GPGSId's identically
	/// named constants, so keep both classes in step when editing.
	/// </summary>
	public const string achievement__ = "ACHIEVEMENT_A_ID";

	public const string achievement_20 = "ACHIEVEMENT_20_ID";
	public const string achievement_21 = "ACHIEVEMENT_21_ID";
	public const string achievement_22 = "ACHIEVEMENT_22_ID";
	public const string achievement_23 = "ACHIEVEMENT_23_ID";
	public const string achievement_24 = "ACHIEVEMENT_24_ID";
	public const string achievement_25 = "ACHIEVEMENT_25_ID";
	public const string achievement_26 = "ACHIEVEMENT_26_ID";
	public const string achievement_27 = "ACHIEVEMENT_27_ID";
	public const string achievement_28 = "ACHIEVEMENT_28_ID";
	public const string achievement_29 = "ACHIEVEMENT_29_ID";

	public const string achievement___ = "ACHIEVEMENT_B_ID";

	public const string achievement_30 = "ACHIEVEMENT_30_ID";

	/// <summary>
	/// Members 1 through 5 come after 30 here; their position in the class has no effect on their
	/// values.
	/// </summary>
	public const string achievement_1 = "ACHIEVEMENT_1_ID";
	public const string achievement_2 = "ACHIEVEMENT_2_ID";
	public const string achievement_3 = "ACHIEVEMENT_3_ID";
	public const string achievement_4 = "ACHIEVEMENT_4_ID";
	public const string achievement_5 = "ACHIEVEMENT_5_ID";
}
