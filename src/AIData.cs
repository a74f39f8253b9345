using System;
using System.Collections.Generic;

namespace AIData
{
	/// <summary>
	/// The companion's tuning for one pairing: the player's class times 10 plus the companion's
	/// class (PlayerAI.Init), in normal stages or against the world boss. Distances are world
	/// units and times seconds.
	/// </summary>
	[Serializable]
	public class AIPlayerData
	{
		public int JobCode;
		public bool IsWorldBoss;

		/// <summary> Attacks what is this near. </summary>
		public float AttackDistance = 3f;
		/// <summary> Looks for monsters this far. </summary>
		public float SearchDistance = 8f;
		/// <summary> Backs off this far from a boss using a skill. </summary>
		public float EscapeDistance = 5f;
		/// <summary> Stops this near the player when following. </summary>
		public float AIPlayerMinDistance = 2f;
		/// <summary> Dashes back when farther from the player than this plus 2. </summary>
		public float PlayerDistance = 4f;
		/// <summary> Is put back beside the player when farther than this. </summary>
		public float ResetPositionDistance = 15f;
		/// <summary> Gains SkillPointIncreaseValue skill points every SkillPointIncreaseTime. </summary>
		public float SkillPointIncreaseTime = 10f;
		public int SkillPointIncreaseValue = 1;
		/// <summary> 0: attacks on its own; 1: only once the player attacks or is hit. </summary>
		public int Initiative = 0;
		/// <summary> Faces a monster in range this long before it attacks. </summary>
		public float AttackAbleTime = 0.5f;

		/// <summary>
		/// The combo lengths it may play; one is picked at random for each attack (none: a
		/// random length, -1).
		/// </summary>
		public List<int> AttackTypeList = new List<int>();

		public int getAttackType()
		{
			if (AttackTypeList == null || AttackTypeList.Count == 0)
			{
				return -1;
			}
			return AttackTypeList[UnityEngine.Random.Range(0, AttackTypeList.Count)];
		}
	}
}
