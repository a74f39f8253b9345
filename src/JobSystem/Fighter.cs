/*
 * The fighter's values for BaseJob, created once by GetJob. "Fig" builds its resource names, so
 * GetDefaultFaceName gives "Fig_Face_00" and GetClassRule("EF_", "_Acv_07") gives "EF_Fig_Acv_07".
 * A held one-handed weapon plays the OneHand clips; FigHand covers bare hands.
 */
using E_Class = Constants.ChainComboEnum.E_Class;
using E_ITEM_TYPE = Constants.ItemEnum.E_ITEM_TYPE;
using E_AnimationType = CharacterManager.E_AnimationType;

namespace JobSystem
{
	public class Fighter : BaseJob
	{
		public override E_Class E_Class { get { return E_Class.Fighter; } }

		protected override string ShortName { get { return "Fig"; } }

		protected override Constants.Localize.E_LocalizeKey JobNameKey { get { return Constants.Localize.E_LocalizeKey.A69; } }

		public override bool IsFemale { get { return false; } }

		public override bool IsMagicATK { get { return false; } }

		public override E_ITEM_TYPE DefaultWeaponType { get { return E_ITEM_TYPE.OneHand; } }

		protected override E_AnimationType CommonAnimationType { get { return E_AnimationType.FigCommon; } }

		protected override E_AnimationType HandAnimationType { get { return E_AnimationType.FigHand; } }

		/// <summary>
		/// Gives the combo effects EF_OHS_Combo01..03 and the dash effect EF_OHS_DashAttack.
		/// </summary>
		protected override string ComboEffectType { get { return "OHS"; } }
	}
}
