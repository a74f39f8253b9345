/*
 * Shows one guild board post with the author's portrait, name and message, plus an optional delete
 * button. SetData fills the bar and makes it visible; the delete button appears only for the
 * author or the guild master, and never when seq is 0. Deleting asks for confirmation, hides the
 * bar and passes the post's seq to the onDelete callback given to the constructor.
 */
using UnityEngine;
using System;
using static Constants;

public class GuildPostBarHelper
{
	private GameObject bar;
	
	private UITexture icon;
	private UILabel name;
	private UILabel text;
	private ButtonAdvancedHelper btnDelete;
	
	public DGuildBoard Board { get; private set; }
	
	private Action<int> onDelete;
	
	public GuildPostBarHelper(GameObject bar, Action<int> onDelete = null)
	{
		this.bar = bar;
		Transform tfBar = bar.transform.FindChild("bar");
		
		icon = tfBar.FindChild("Icon").GetComponent<UITexture>();
		name = tfBar.FindChild("Label (Name)").GetComponent<UILabel>();
		text = tfBar.FindChild("Label (Text)").GetComponent<UILabel>();
		btnDelete = new ButtonAdvancedHelper(tfBar.FindChild("btn Delete").gameObject);
		btnDelete.onClick += onClickDelete;
		
		// A null onDelete leaves the delegate null, which onClickDelete checks before calling it.
		this.onDelete += onDelete;
	}
	
	public void Init()
	{
		// Only the labels are cleared; the icon, button and visibility stay as they are.
		name.text = null;
		text.text = null;
	}
	
	public void SetData(DGuildBoard board)
	{
		Board = board;
		name.text = Board.name;
		text.text = Board.message;
        	
        if (string.IsNullOrEmpty(board.img_url))
        {
            this.icon.mainTexture = Singleton<BundlePatchManager>.Instance.ResourcesLoad<Texture>(JobSystem.BaseJob.GetClassRule((ChainComboEnum.E_Class)(int)board.job, "Public/UI/Guild/Pic "));
        }
        else
        {
            NonCreateSingleton<LoginManager>.Instance.ImageFromURL(Board.img_url, icon.gameObject); 
        }
        
		string userName = SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.UserName;
		//조건에 따라 삭제 가능 표시
		if (userName == board.name || SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.GuildPosition == Constants.GuildEnum.E_GuildPosition.Master)
		{
			btnDelete.SetActive(true);
		}
		else
		{
			btnDelete.SetActive(false);
		}
		
		// A seq of 0 overrides the check above and always hides the button.
		if (board.seq == 0)
		{
			btnDelete.SetActive(false);
		}
		
		SetActive(true);
	}
	
	public void SetActive(bool active)
	{
		bar.SetActive(active);
	}

    public void SetDeleteActive(bool active)
    {
        this.btnDelete.SetActive(active);
    }
	
	private void onClickDelete(GameObject go)
	{
		GlobalMessageBox.Show(
			Localize.GetText(Localize.E_LocalizeKey.A1143),
			Localize.GetText(Localize.E_LocalizeKey.A225), 
			Localize.GetText(Localize.E_LocalizeKey.A174),
			
			(ok) =>  {
				// The bar hides before the callback runs, whatever the callback then does.
				SetActive(false);
				if (onDelete != null)
				{
					onDelete(Board.seq);	
				}
			});
		SoundManager.Instance.PlayEffect("Effect/UI/chat-keydown", 0f);
	}
}
