/*
 * Stores the server's cash, gold and buddy point totals into saved data, optionally first showing
 * a message for whichever one rose.
 */
using Sfs2X.Entities.Data;

using UnityEngine;

public class DCharMoneyInfo 
{
	public int cash;
	public int money;
	public int buddy;
    /// <summary>
    /// Looked up as each instance is constructed, so the texts come from the localization active at
    /// that moment.
    /// </summary>
    private readonly string NOTICE_GET = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A765);
    private readonly string NOTICE_PURCHASE = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A766);

    public DCharMoneyInfo() { }

    public void UpdateHelper(bool isShowPopup, bool IsPurchase = false)
    {
        if (isShowPopup)
        {
            // The differences are taken before the stores at the end overwrite the old values.
            // Example: stored cash 100 and new cash 150 give changeCash 50 in the message.
            int changeCash = cash - SaveDataManager.Instance.SaveData.Cash;
            int changeMoney = money - SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Gold;
            int changeBuddy = buddy - SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.BuddyPoint;

            // Only one box is shown, checked in the order cash, gold, buddy points; decreases and
            // unchanged values show nothing.
            if (changeCash > 0)
            {
                GlobalMessageBox.Show(
                    NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A84) + changeCash + (IsPurchase ? NOTICE_PURCHASE : NOTICE_GET),
                    string.Empty, null);
            }
            else if (changeMoney > 0)
            {
                GlobalMessageBox.Show(
                    NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A85) + changeMoney + (IsPurchase ? NOTICE_PURCHASE : NOTICE_GET),
                    string.Empty, null);
            }
            else if (changeBuddy > 0)
            {
                GlobalMessageBox.Show(
                    NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A86) + changeBuddy + (IsPurchase ? NOTICE_PURCHASE : NOTICE_GET),
                    string.Empty, null);
            }
        }

        // The values are stored whether or not a popup was requested.
        SaveDataManager.Instance.SaveData.Cash = cash;
        SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Gold = money;
        SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.BuddyPoint = buddy;
    }
}
