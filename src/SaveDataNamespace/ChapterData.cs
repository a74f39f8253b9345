using System;

namespace SaveDataNamespace
{
	/// <summary>
	/// A chapter and stage; equal values are the same key of the save data's dictionaries. A value
	/// type: MissionStartWindow sets the members of a field it never creates.
	/// </summary>
	public struct ChapterData
	{
		public int ChapterNum { get; set; }

		public int StageNum { get; set; }

		public ChapterData(int chapterNum, int stageNum)
		{
			ChapterNum = chapterNum;
			StageNum = stageNum;
		}

		public override bool Equals(object obj)
		{
			return obj is ChapterData && ((ChapterData)obj).ChapterNum == ChapterNum && ((ChapterData)obj).StageNum == StageNum;
		}

		public override int GetHashCode()
		{
			return ChapterNum * 1000 + StageNum;
		}

		public override string ToString()
		{
			return ChapterNum + "-" + StageNum;
		}
	}
}
