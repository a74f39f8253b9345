namespace DungeonDataNamespace
{
	public class DungeonData
	{
	}
}
