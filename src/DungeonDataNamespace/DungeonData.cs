using System;

namespace DungeonDataNamespace
{
	/// <summary>
	/// One dungeon of the dungeon table: the chapters it spans, its names, its DungeonType number,
	/// party type, entry level and icon. Two entries with the same values are the same dungeon.
	/// </summary>
	public class DungeonData
	{
		public int DungeonStartChapter { get; private set; }
		public int DungeonEndChapter { get; private set; }
		public string DungeonName { get; private set; }
		public string DungeonChapterName { get; private set; }
		public byte DungeonType { get; private set; }
		public byte DungeonPartyType { get; private set; }
		public int LimitLevel { get; private set; }
		public string DungeonIcon { get; private set; }

		public DungeonData(int dungeonStartChapter, int dungeonEndChapter, string dungeonName, string dungeonChapterName, byte dungeonType, byte dungeonPartyType, int limitLevel, string dungeonIcon)
		{
			DungeonStartChapter = dungeonStartChapter;
			DungeonEndChapter = dungeonEndChapter;
			DungeonName = dungeonName;
			DungeonChapterName = dungeonChapterName;
			DungeonType = dungeonType;
			DungeonPartyType = dungeonPartyType;
			LimitLevel = limitLevel;
			DungeonIcon = dungeonIcon;
		}

		public override bool Equals(object obj)
		{
			DungeonData other = obj as DungeonData;
			if (other == null)
			{
				return false;
			}
			return DungeonStartChapter == other.DungeonStartChapter && DungeonEndChapter == other.DungeonEndChapter
				&& DungeonName == other.DungeonName && DungeonChapterName == other.DungeonChapterName
				&& DungeonType == other.DungeonType && DungeonPartyType == other.DungeonPartyType
				&& LimitLevel == other.LimitLevel && DungeonIcon == other.DungeonIcon;
		}

		public override int GetHashCode()
		{
			return DungeonStartChapter * 397 ^ DungeonEndChapter * 31 ^ DungeonType;
		}
	}
}
