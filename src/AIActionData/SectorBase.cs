namespace AIActionData
{
	public class SectorBase
	{
	}
	public class Sector1 : SectorBase
	{
	}
	public class Sector2 : SectorBase
	{
	}
	public class Sector3 : SectorBase
	{
	}
}
