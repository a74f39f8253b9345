namespace ItemData
{
	public enum E_EntityType
	{
	}
}
