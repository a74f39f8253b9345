/*
 * Shows one guild in a ranking list, with rank, master name, guild name and level, plus an info
 * button that opens the guild info popup for the guild last passed to SetData. The rank label may
 * be absent, and both the constructor and SetData allow for that.
 */
using UnityEngine;
using static Constants;

public class GuildRankingBarHelper
{
	private GameObject myGameObject;
	private UILabel labelRank;
    private UILabel labelMasterName;
    private UILabel labelGuildName;
    private UILabel labelLevel;
    private ButtonAdvancedHelper btnInfo;
	
    private DGuildInfo guildInfo;
    
	public GuildRankingBarHelper(Transform tfBar)
	{
        myGameObject = tfBar.gameObject;
        // From here on, tfBar points at the inner "bar" child; the row's own object was saved
        // first for SetActive.
        tfBar = tfBar.FindChild("bar"); 



		btnInfo = new ButtonAdvancedHelper(tfBar.FindChild("Btn Info").gameObject);
        btnInfo.ButtonText = NGUILocalization.instance.Get(Localize.E_LocalizeKey.A1132);
        btnInfo.onClick += onClickedGuildInfo;

        // The labels sit under "description", and only the rank label is allowed to be missing.
        tfBar = tfBar.FindChild("description");
        Transform tf = tfBar.FindChild("Label (Rank)");
        if (tf != null)
        {
            labelRank = tf.GetComponent<UILabel>();
        }
        
        labelMasterName = tfBar.FindChild("Label (MasterName)").GetComponent<UILabel>();
        labelGuildName = tfBar.FindChild("Label (GuildName)").GetComponent<UILabel>();
        labelLevel = tfBar.FindChild("Label (Level)").GetComponent<UILabel>();
        
    }
    	
    private void onClickedGuildInfo(GameObject go)
    {
        // The popup opens with the stored guildInfo, which stays null until SetData runs.
        UIManagerBase<GuildUIManager>.Instance.m_GuildInfoPopupWindow.ShowWindow(guildInfo);
        SoundManager.Instance.PlayEffect("Effect/UI/chat-keydown", 0f);
    }
    
    public void SetData(DGuildInfo guildInfo)
    {  
        this.guildInfo = guildInfo;
        
        if (labelRank != null)
        {
            labelRank.text = guildInfo.RankText;    
        }
        
        
        labelLevel.text = guildInfo.level.ToString();
        labelMasterName.text = guildInfo.master_name;
        labelGuildName.text = guildInfo.name;
    }
	
	public void SetActive(bool active)
    {
        myGameObject.SetActive(active);
    }
}
