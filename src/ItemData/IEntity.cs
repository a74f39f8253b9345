namespace ItemData
{
	/// <summary>
	/// Anything a shop or inventory list can hold: table items, recipes and the player's items.
	/// </summary>
	public interface IEntity
	{
		E_EntityType GetMyType();
	}
}
