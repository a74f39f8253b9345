/*
 * String constants with underscore-only names; their values repeat GPGSResource entries, so
 * editing one class leaves the other unchanged.
 */
using UnityEngine;

namespace GPGSID {
	public static class GPGSId {

		public const string achievement____ = "ACHIEVEMENT_12_ID";

		public const string leaderboard__ = "LEADERBOARD_ID";

		public const string achievement_ = "ACHIEVEMENT_17_ID";

		public const string achievement___ = "ACHIEVEMENT_B_ID";

		public const string achievement__ = "ACHIEVEMENT_A_ID";

	}

}
