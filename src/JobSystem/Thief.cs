/*
 * The thief's values for BaseJob, created once by GetJob. "Thi" builds its resource names, e.g.
 * "Thi_Hair_00". With no weapon shown, GetDefaultWeaponTypeName uses "Clw_", so ("W_", "01") gives
 * "W_Clw_01".
 */
using E_Class = Constants.ChainComboEnum.E_Class;
using E_ITEM_TYPE = Constants.ItemEnum.E_ITEM_TYPE;
using E_AnimationType = CharacterManager.E_AnimationType;

namespace JobSystem
{
	public class Thief : BaseJob
	{
		public override E_Class E_Class { get { return E_Class.Thief; } }

		protected override string ShortName { get { return "Thi"; } }

		protected override Constants.Localize.E_LocalizeKey JobNameKey { get { return Constants.Localize.E_LocalizeKey.A202; } }

		public override bool IsFemale { get { return false; } }

		public override bool IsMagicATK { get { return false; } }

		/// <summary>
		/// Claw plays the ClawAndKatar clips.
		/// </summary>
		public override E_ITEM_TYPE DefaultWeaponType { get { return E_ITEM_TYPE.Claw; } }

		protected override E_AnimationType CommonAnimationType { get { return E_AnimationType.ThiCommon; } }

		protected override E_AnimationType HandAnimationType { get { return E_AnimationType.ThiHand; } }

		/// <summary>
		/// Gives EF_CL_Combo01..03 and EF_CL_DashAttack.
		/// </summary>
		protected override string ComboEffectType { get { return "CL"; } }
	}
}
