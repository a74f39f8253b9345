namespace ItemData
{
	/// <summary>
	/// The kind of an IEntity.
	/// </summary>
	public enum E_EntityType
	{
		EquipItem,
		UsableItem,
		BeautyItem,
		PetItem,
		Recipe,
		UserItemData,
	}
}
