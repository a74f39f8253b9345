/*
 * One login bonus reward, as stored by LoginBonusDataManager. The raw gift byte is exposed as a
 * typed E_GiftType through RewardType.
 */
using static Constants.QuestEnum;

public class LoginBonusData
{
    public byte giftType;
    public int ItemCode;
    public short ItemAmount;

    /// <summary>
    /// This is a plain cast with no range check, so an unknown byte yields an undefined enum value.
    /// </summary>
    public E_GiftType RewardType { get { return (E_GiftType)giftType; } }

    public override string ToString()
    {
        return string.Format("giftType = {0}, " +
            "itemCode = {1}, " +
            "itemAmount = {2}"
            , RewardType, ItemCode, ItemAmount);
    }

    /// <summary>
    /// Makes a field-by-field copy, so callers can change it without touching the cached table
    /// entry.
    /// </summary>
    public LoginBonusData Clone()
    {
        LoginBonusData loginBonusData = new LoginBonusData();
        loginBonusData.giftType = giftType;
        loginBonusData.ItemCode = ItemCode;
        loginBonusData.ItemAmount = ItemAmount;
        return loginBonusData;
    }
}
