using UnityEngine;

namespace Window
{
	/// <summary>
	/// The slot layout of the ranking reward popup: the shown slots stand in one row, centred on
	/// initPosition, at their own size.
	/// </summary>
	public partial class RankingRewardWindow
	{
		const float SLOT_SPACING = 80f;

		void getPositionAndScale(int index, int count, out Vector3 position, out Vector3 scale)
		{
			position = initPosition + new Vector3((index - (count - 1) * 0.5f) * SLOT_SPACING, 0f);
			scale = Vector3.one;
		}
	}
}
