using System;
using System.Collections.Generic;

namespace AIActionData
{
	/// <summary>
	/// One entry of the companion's action table (AIDataManager.GetAIActionData): the actions the
	/// duel AI picks from at random in its sector, with the values of the scripted actions.
	/// Sector 1 is chosen by the weapon, sectors 2 and 3 also show an emoticon (PlayerAI.Attack).
	/// </summary>
	[Serializable]
	public class SectorBase
	{
		/// <summary> The weapon that a sector 1 entry is for (as Constants.BattleEnum.E_AISector1). </summary>
		public enum E_SectorChar
		{
			OneHand,
			TwoHand,
			Staff,
			Spear,
			Claw,
			Katar,
		}

		/// <summary> The emoticons; the name is the emoticon clip that plays. </summary>
		public enum E_SectorChar23
		{
			Hi,
			Fun,
			Awesome,
			Absurd,
			Berserk,
			Warning,
			Sad,
			Thankyou,
			Go,
			Yawning,
			Angel,
		}

		public enum E_Action
		{
			Atk,
			AtkSkill,
			Dash,
			BackDash,
			Skill,
			CountSkill,
			/// <summary> A buff: attack and defence raised for a time. </summary>
			A101,
			/// <summary> A recovery ("HP": a fifth of the health back). </summary>
			A102,
			/// <summary> A reaction ("CharDown": falls down, "Idle": stands still). </summary>
			A103,
		}

		[Serializable]
		public class Action101
		{
			public int? Atk;
			public int? Def;
			public float? Duration;
		}

		[Serializable]
		public class Action102
		{
			public string Use;
		}

		[Serializable]
		public class Action103
		{
			public string Action;
		}

		/// <summary> The entry's number within its sector (the AI code). </summary>
		public int Code;

		public List<E_Action> e_ActionList = new List<E_Action>();

		public Action101 A101 = new Action101();
		public Action102 A102 = new Action102();
		public Action103 A103 = new Action103();

		/// <summary> The sector, 1 to 3. </summary>
		public virtual int Sector
		{
			get { return 0; }
		}
	}

	[Serializable]
	public class Sector1 : SectorBase
	{
		public E_SectorChar e_Sector;

		public override int Sector
		{
			get { return 1; }
		}
	}

	[Serializable]
	public class Sector2 : SectorBase
	{
		public E_SectorChar23 e_Sector;

		public override int Sector
		{
			get { return 2; }
		}
	}

	[Serializable]
	public class Sector3 : SectorBase
	{
		public E_SectorChar23 e_Sector;

		public override int Sector
		{
			get { return 3; }
		}
	}
}
