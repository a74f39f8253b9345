namespace ItemData
{
	public interface IEntity
	{
	}
}
