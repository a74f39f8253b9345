/*
 * First tutorial page: while it is shown it listens for presses on the attack window's btn Z, and
 * a press-down hides this page and shows page 2.
 */
using UnityEngine;

using Window;

public class IntroTutorialBasicBattlePage1 : WindowObject {

	private GameObject uiObject;
	private GameObject btnZ;
	
	public IntroTutorialBasicBattlePage1(GameObject uiObject)
	{
		this.uiObject = uiObject;
		btnZ = UIManagerBase<BattleUIManager>.Instance.m_BattleAttackWindow.GetGameObject.transform.FindChild("btn Z").gameObject;
	}

	public override void Destroy()
	{
		
	}

	public override void ShowWindow(bool show)
	{
		uiObject.SetActive(show);
		
		// The handler is added on show and removed on hide, so hiding from inside PressButton
		// drops it before page 2 appears.
		if(show)
		{
            UIEventListener.Get(btnZ).onPress += PressButton;
        }
		else
		{
			UIEventListener.Get(btnZ).onPress -= PressButton;    
		}
  
		base.ShowWindow(show);
	}
	
	public override void UpdateData()
	{
		
	}
	
	private void PressButton(GameObject go, bool state)
	{
        // state is true on press-down and false on release, so only the down edge advances.
        if (state)
        {
            ShowWindow(false);
            IntroTutorialBasicBattle.Instance.page2.ShowWindow(true);
        }
	}
}
