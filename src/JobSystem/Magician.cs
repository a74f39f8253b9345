/*
 * The magician's values for BaseJob, created once by GetJob. "Mag" builds its resource names, and
 * IsFemale makes the default face and hair codes be looked up among FaceFemale and HairFemale
 * items. A staff plays the SttafAndSpear clips.
 */
using E_Class = Constants.ChainComboEnum.E_Class;
using E_ITEM_TYPE = Constants.ItemEnum.E_ITEM_TYPE;
using E_AnimationType = CharacterManager.E_AnimationType;

namespace JobSystem
{
	public class Magician : BaseJob
	{
		public override E_Class E_Class { get { return E_Class.Magician; } }

		protected override string ShortName { get { return "Mag"; } }

		protected override Constants.Localize.E_LocalizeKey JobNameKey { get { return Constants.Localize.E_LocalizeKey.A70; } }

		public override bool IsFemale { get { return true; } }

		/// <summary>
		/// Normal attacks deal magic damage.
		/// </summary>
		public override bool IsMagicATK { get { return true; } }

		public override E_ITEM_TYPE DefaultWeaponType { get { return E_ITEM_TYPE.Staff; } }

		protected override E_AnimationType CommonAnimationType { get { return E_AnimationType.MagCommon; } }

		protected override E_AnimationType HandAnimationType { get { return E_AnimationType.MagHand; } }

		protected override string ComboEffectType { get { return "ST"; } }
	}
}
