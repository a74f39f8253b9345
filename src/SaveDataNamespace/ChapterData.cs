using System;

namespace SaveDataNamespace
{
	/// <summary>
	/// A chapter and stage; equal values are the same key of the save data's dictionaries.
	/// </summary>
	public class ChapterData
	{
		public int ChapterNum { get; set; }

		public int StageNum { get; set; }

		public ChapterData()
		{
		}

		public ChapterData(int chapterNum, int stageNum)
		{
			ChapterNum = chapterNum;
			StageNum = stageNum;
		}

		public override bool Equals(object obj)
		{
			ChapterData other = obj as ChapterData;
			return other != null && other.ChapterNum == ChapterNum && other.StageNum == StageNum;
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
