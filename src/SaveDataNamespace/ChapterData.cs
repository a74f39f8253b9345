namespace SaveDataNamespace
{
	public class ChapterData
	{
	}
}
