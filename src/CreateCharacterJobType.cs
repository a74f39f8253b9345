/// <summary>
/// The classes of the character create screen, as its tab window's CurrentJobClass holds them;
/// None while no class is chosen.
/// </summary>
public static class CreateCharacterJobType
{
	public const Constants.ChainComboEnum.E_Class None = Constants.ChainComboEnum.E_Class.NONE;
	public const Constants.ChainComboEnum.E_Class Fighter = Constants.ChainComboEnum.E_Class.Fighter;
	public const Constants.ChainComboEnum.E_Class Magician = Constants.ChainComboEnum.E_Class.Magician;
	public const Constants.ChainComboEnum.E_Class Thief = Constants.ChainComboEnum.E_Class.Thief;
}
