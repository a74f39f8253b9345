namespace AIData
{
	public class AIPlayerData
	{
	}
}
