/*
 * A letter panel used both to read a received letter and to write one to a friend. Setting
 * LetterMode to None hides both UI objects. Read and Write start setLetterAnimation on
 * LetterUIManager, which fills the view through UpdateData and locks colliders while it animates.
 * CurrentDLetterInfo must be set before Read, because it supplies the sender, ids and attachment.
 * The send button turns a read letter into a reply or sends a written one through LETTER_SEND, and
 * clicking the attachment claims it through LETTER_GIFT_GET. Server replies update save data, the
 * other LetterUIManager windows and onQuestUpdate.
 */
namespace Window
{
  using System;
  using System.Collections;
  using static Constants;
  using static Constants.QuestEnum;
  using Sfs2X.Entities.Data;
  using UnityEngine;

  public class LetterWindow : WindowObject
  {
    /// <summary>
    /// A static hook shared by every instance. It is raised with MailSend after a successful send
    /// and skipped when null.
    /// </summary>
    public static Action<E_CompletionCategory, string> onQuestUpdate;
    private LetterWindow.E_LetterMode letterMode;
    private GameObject uiWriteLetter;
    private GameObject uiSendBtn;
    private GameObject objButtonDelete;
    private GameObject objButtonSend;
    private GameObject objRemainDate;
    private GameObject objAttach;
    private GameObject objLabelCount;
    private Transform tf_ButtonSend;
    public Animation mAnimation;
    private UILabel labelButtonSend;
    private UILabel labelContext;
    private UILabel labelFrom;
    private UILabel labelTo;
    private UILabel labelRemainDate;
    private UILabel labelCount;
    private UIInputAdvanced inputContext;
    private Reward attachedItem;
    private UIButtonAdvanced buttonSend;
    private int maxLetterCount;
    private Collider colInput;
    private bool isWrite;
    private int currentFUID;
    private DLetter currentDLetterInfo;

    /// <summary>
    /// Expects a fixed hierarchy: child 0 of uiWriteLetter holds the Animation, and its child 0
    /// holds Attachment, Context and the labels. Child 0 of uiSendBtn is the button with a "Label"
    /// child. A missing name makes FindChild return null, and the next member access then throws.
    /// </summary>
    public LetterWindow(GameObject uiWriteLetter, GameObject uiSendBtn)
    {
      this.uiWriteLetter = uiWriteLetter;
      this.uiSendBtn = uiSendBtn;
      Transform parent1 = uiWriteLetter.transform.GetChild(0);
      this.mAnimation = parent1.GetComponent<Animation>();
      Transform child = parent1.GetChild(0);
      this.tf_ButtonSend = uiSendBtn.transform.GetChild(0);
      this.tf_ButtonSend.transform.FindChild("Label").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Localize.E_LocalizeKey.A344);
      this.objButtonSend = this.tf_ButtonSend.gameObject;
      this.buttonSend = this.tf_ButtonSend.GetComponent<UIButtonAdvanced>();
      Transform transform = child.FindChild("Attachment");
      this.attachedItem = new Reward(transform, Reward.E_Mode.RewardItem);
      UIEventListener.Get(transform.gameObject).onClick = new UIEventListener.VoidDelegate(this.onClickedGetItem);
      this.objAttach = child.FindChild("Attachment Bg").gameObject;
      this.objAttach.transform.FindChild("From Label").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Localize.E_LocalizeKey.A600);
      this.objButtonDelete = child.FindChild("Btn Delete").gameObject;
      UIEventListener.Get(this.objButtonDelete).onClick = new UIEventListener.VoidDelegate(this.onClickedDelete);
      this.objButtonDelete.transform.FindChild("Label").GetComponent<UILabel>().text = NGUILocalization.instance.Get(Localize.E_LocalizeKey.A601);
      Transform parent2 = child.FindChild("Context");
      this.inputContext = parent2.GetComponent<UIInputAdvanced>();
      this.labelContext = parent2.GetChild(0).GetComponent<UILabel>();
      this.colInput = parent2.GetComponent<Collider>();
      UIEventListener.Get(parent2.gameObject).onClick = new UIEventListener.VoidDelegate(this.onClickedContext);
      this.labelTo = child.FindChild("To Label").GetComponent<UILabel>();
      this.labelFrom = child.FindChild("From Label").GetComponent<UILabel>();
      this.labelCount = child.FindChild("Count Label").GetComponent<UILabel>();
      this.labelRemainDate = child.FindChild("Remain Date Label").GetComponent<UILabel>();
      this.objRemainDate = this.labelRemainDate.gameObject;
      this.objLabelCount = this.labelCount.gameObject;
      this.labelButtonSend = this.tf_ButtonSend.FindChild("Label").GetComponent<UILabel>();
      UIEventListener.Get(this.objButtonSend).onClick = new UIEventListener.VoidDelegate(this.onClickedBtnSend);
      // The counter limit comes from the input's maxChars; for example, 12 typed of 100 shows
      // "(12/100)".
      this.maxLetterCount = this.inputContext.maxChars;
      this.inputContext.onTextCountUpdate = (UIInputAdvanced.OnTextCountUpdate)(textCount => this.labelCount.text = "(" + (object)textCount + "/" + (object)this.maxLetterCount + ")");
    }

    public LetterWindow.E_LetterMode LetterMode
    {
      get
      {
        return this.letterMode;
      }
      set
      {
        // The previous mode tells the animation whether this is a first open (from None) or a
        // switch between open modes. None→Read passes true; Read→Write passes false and plays the
        // close first.
        LetterWindow.E_LetterMode letterMode = this.letterMode;
        this.letterMode = value;
        switch (value)
        {
          case LetterWindow.E_LetterMode.None:
            if (this.uiWriteLetter.activeSelf)
              this.uiWriteLetter.SetActive(false);
            if (this.uiSendBtn.activeSelf)
              this.uiSendBtn.SetActive(false);
            // Moves the send button back to y 0 so the next open tween to 115 starts from the
            // closed spot.
            this.tf_ButtonSend.localPosition = Vector3.zero;
            break;
          case LetterWindow.E_LetterMode.Read:
          case LetterWindow.E_LetterMode.Write:
            LetterUIManager.Instance.StartCoroutine(this.setLetterAnimation(letterMode == LetterWindow.E_LetterMode.None));
            break;
        }
      }
    }

    public int CurrentFUID
    {
      get
      {
        return this.currentFUID;
      }
      set
      {
        this.currentFUID = value;
      }
    }

    public int CurrentFCID { get; set; }

    public string CurrentFriendName { get; set; }

    /// <summary>
    /// There is only a setter. A null value throws on the name read, and Read-mode UpdateData later
    /// reads gift, count, gtype, update_dt and content from it.
    /// </summary>
    public DLetter CurrentDLetterInfo
    {
      set
      {
        this.currentDLetterInfo = value;
        this.CurrentFriendName = this.currentDLetterInfo.name;
        this.CurrentFUID = this.currentDLetterInfo.fuid;
        this.CurrentFCID = this.currentDLetterInfo.fcid;
      }
    }

    public override void Destroy()
    {
    }

    /// <summary>
    /// When the window is already shown, only its data is refreshed, so the show logic does not run
    /// again.
    /// </summary>
    public void CustomShowWindow(bool show)
    {
      if (show)
      {
        if (this.IsShow)
          this.UpdateData();
        else
          this.ShowWindow(true);
      }
      else
        this.ShowWindow(false);
    }

    public override void ShowWindow(bool show)
    {
      // Hiding forces None first, so both letter objects are deactivated before the base hides the
      // window.
      if (!show)
        this.LetterMode = LetterWindow.E_LetterMode.None;
      base.ShowWindow(show);
    }

    public override void UpdateData()
    {
      // Resetting this lets the first click on Context in Write mode clear the placeholder.
      this.isWrite = false;
      switch (this.LetterMode)
      {
        case LetterWindow.E_LetterMode.Read:
          this.objLabelCount.SetActive(false);
          this.inputContext.enabled = false;
          this.inputContext.caratChar = string.Empty;
          this.labelButtonSend.text = NGUILocalization.instance.Get(Localize.E_LocalizeKey.A345);
          if (!this.objButtonDelete.activeSelf)
            this.objButtonDelete.SetActive(true);
          this.labelTo.text = "To. " + SaveDataManager.Instance.m_PlayerName;
          this.labelFrom.text = "From. " + this.CurrentFriendName;
          // Fills the attachment from the letter's gift, count and gtype. Its visible state then
          // marks an unclaimed gift for onClickedGetItem and onClickedDelete.
          this.attachedItem.SetItem(this.currentDLetterInfo.gift, (int) this.currentDLetterInfo.count, (E_GiftType) this.currentDLetterInfo.gtype);
          this.objRemainDate.SetActive(true);
          string LeftTimeString;
          Constants.TimeStampLeftUtcToString(this.currentDLetterInfo.update_dt, NetworkManager.Instance.DelayTime, out LeftTimeString, false, NGUILocalization.instance.Get(Localize.E_LocalizeKey.A332), 10000L, 14);
          this.labelRemainDate.text = LeftTimeString;
          // The attachment background appears only when the letter's gtype is nonzero.
          this.objAttach.SetActive((int) this.currentDLetterInfo.gtype != 0);
          this.labelContext.text = this.currentDLetterInfo.content;
          break;
        case LetterWindow.E_LetterMode.Write:
          this.objLabelCount.SetActive(true);
          this.labelCount.text = "(0/" + (object) this.maxLetterCount + ")";
          this.inputContext.enabled = true;
          this.inputContext.caratChar = "|";
          // The placeholder goes into the content label; onClickedBtnSend later checks for it to
          // detect an empty letter.
          this.labelContext.text = NGUILocalization.instance.Get(Localize.E_LocalizeKey.A346);
          this.labelButtonSend.text = NGUILocalization.instance.Get(Localize.E_LocalizeKey.A344);
          if (this.objButtonDelete.activeSelf)
            this.objButtonDelete.SetActive(false);
          this.labelTo.text = "To. " + this.CurrentFriendName;
          this.labelFrom.text = "From. " + SaveDataManager.Instance.m_PlayerName;
          this.objRemainDate.SetActive(false);
          this.objAttach.SetActive(false);
          // Hidden in Write mode, so the attachment cannot be claimed and does not block delete.
          this.attachedItem.IsVisible = false;
          break;
      }
    }

    /// <summary>
    /// Timeline: wait one frame, then lock group 1 colliders. On a switch, play "Letter Close",
    /// slide the button to y 0 over 0.5s, wait 0.8s and refill. Then play "Letter Open", slide to y
    /// 115 and wait 0.6s before unlocking, so a switch takes about 1.4s.
    /// </summary>
    private IEnumerator setLetterAnimation(bool isFirst)
    {
      LetterWindow letterWindow = this;
      yield return (object) new WaitForEndOfFrame();
      LetterUIManager.Instance.ColliderEnable(false, 1);
      if (isFirst)
      {
        if (!letterWindow.uiWriteLetter.activeSelf)
          letterWindow.uiWriteLetter.SetActive(true);
        if (!letterWindow.uiSendBtn.activeSelf)
          letterWindow.uiSendBtn.SetActive(true);
        // On the first open, content is filled before "Letter Open" plays. On a mode switch
        // content is refreshed after "Letter Close" finishes.
        letterWindow.UpdateData();
      }
      else
      {
        letterWindow.mAnimation.Play("Letter Close");
        iTween.MoveTo(letterWindow.objButtonSend, iTween.Hash((object) "y", (object) 0, (object) "time", (object) 0.5f, (object) "islocal", (object) true, (object) "easetype", (object) "linear"));
        yield return (object) new WaitForSeconds(0.8f);
        letterWindow.UpdateData();
      }
      letterWindow.mAnimation.Play("Letter Open");
      iTween.MoveTo(letterWindow.objButtonSend, iTween.Hash((object) "y", (object) 115, (object) "time", (object) 0.5f, (object) "islocal", (object) true, (object) "easetype", (object) "linear"));
      yield return (object) new WaitForSeconds(0.6f);
      LetterUIManager.Instance.ColliderEnable(true, 1);
      // Only Write mode accepts clicks on the text input.
      letterWindow.colInput.enabled = letterWindow.LetterMode == LetterWindow.E_LetterMode.Write;
      // A friend id of 0 disables sending; otherwise the button colour is refreshed to the enabled
      // state.
      if (letterWindow.CurrentFUID == 0)
        letterWindow.buttonSend.isEnabled = false;
      else
        letterWindow.buttonSend.UpdateColor(true, false);
    }

    /// <summary>
    /// Hiding the attachment after a claim stops a repeat claim and allows delete.
    /// </summary>
    private void reseultGetItem()
    {
      this.attachedItem.IsVisible = false;
    }

    private void onClickedBtnSend(GameObject go)
    {
      if (this.letterMode == LetterWindow.E_LetterMode.Read)
      {
        // Replying keeps the sender's name, FUID and FCID that were copied from the read letter.
        this.LetterMode = LetterWindow.E_LetterMode.Write;
      }
      else
      {
        string text = this.labelContext.text;
        // The text is rejected if it contains the placeholder anywhere or is empty; the
        // placeholder text is then shown as the warning.
        if (!text.Contains(NGUILocalization.instance.Get(Localize.E_LocalizeKey.A346)) && text.Length > 0)
        {
          // Filtered words are replaced with "♥" before sending.
          string str = ChattingManager.Instance.ReplaceFilterChat(text, "♥");
          SFSObject instance = SFSObject.NewInstance();
          // The request keys "1", "2" and "3" carry the friend UID, the friend CID and the
          // filtered text.
          instance.PutInt("1", this.CurrentFUID);
          instance.PutInt("2", this.CurrentFCID);
          instance.PutUtfString("3", str);
          Protocol.LETTER_SEND.Send(new Protocol.OnSFSEvent(this.onResponseLetterSend), instance);
        }
        else
          GlobalMessageBox.Show(NGUILocalization.instance.Get(Localize.E_LocalizeKey.A346), string.Empty, (UIEventListener.VoidDelegate) null, (string) null, (string) null);
      }
    }

    private void onClickedGetItem(GameObject go)
    {
      if (!this.attachedItem.IsVisible)
        return;
      bool flag = this.attachedItem.GiftType == E_GiftType.JobItem || this.attachedItem.GiftType == E_GiftType.Item;
      // Item and JobItem gifts need inventory room; without room the click is ignored and no
      // message is shown.
      if (flag && !InventoryManager.Instance.IsItemAddAble(InvenEnum.E_InvenItemMode.Common, this.attachedItem.ItemCode, false))
        return;
      SFSObject instance = SFSObject.NewInstance();
      instance.PutInt("1", this.currentDLetterInfo.seq);
      Protocol.LETTER_GIFT_GET.Send(new Protocol.OnSFSEvent(this.onResponseLetterGiftGet), instance);
    }

    private void onClickedDelete(GameObject go)
    {
      // Delete is refused while an unclaimed attachment is still visible.
      if (this.attachedItem.IsVisible)
        GlobalMessageBox.Show(NGUILocalization.instance.Get(Localize.E_LocalizeKey.A347), string.Empty, (UIEventListener.VoidDelegate) null, (string) null, (string) null);
      else
        LetterUIManager.Instance.m_LetterBoxWindow.DeleteLetter(this.currentDLetterInfo.seq);
    }

    private void onClickedContext(GameObject go)
    {
      // Only the first click in Write mode clears the label, so later clicks keep the typed text.
      if (this.letterMode != LetterWindow.E_LetterMode.Write || this.isWrite)
        return;
      this.isWrite = true;
      this.labelContext.text = string.Empty;
    }

    private void onResponseLetterSend(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
    {
      if (isSuccess)
      {
        // Both reply fields are optional. A missing "1" leaves the count at 0 and a missing "2"
        // leaves the gain at 0, and either value then drops its part of the message.
        byte num = 0;
        int addBuddyPoint = 0;
        if (sfsObject.ContainsKey("1"))
        {
          num = sfsObject.GetByte("1");
          DSLog.AddDebug("leftCount", (object) num);
        }
        if (sfsObject.ContainsKey("2"))
        {
          int int32 = sfsObject.GetInt("2");
          DSLog.AddDebug("buddyPoint", (object) int32);
          // The gain is the server total minus the stored total; for example, 30 stored and 35
          // returned gives 5.
          addBuddyPoint = int32 - SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.BuddyPoint;
          SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.BuddyPoint = int32;
          LetterUIManager.Instance.m_MoneyInfoWindow.UpdateData();
        }
        // The letter closes before the result message, which names the friend and adds the gain
        // and remaining count when they are positive.
        this.LetterMode = LetterWindow.E_LetterMode.None;
        GlobalMessageBox.Show(this.CurrentFriendName + NGUILocalization.instance.Get(Localize.E_LocalizeKey.A348) + this.getMessageAddedBuddyPoint(addBuddyPoint) + this.getMessageLeftCount(num), string.Empty, (UIEventListener.VoidDelegate) null, (string) null, (string) null);
        if (LetterWindow.onQuestUpdate == null)
          return;
        LetterWindow.onQuestUpdate(E_CompletionCategory.MailSend, (string) null);
      }
      else
        GlobalMessageBox.Show(rCode.Message, string.Empty, (UIEventListener.VoidDelegate) null, (string) null, (string) null);
    }

    private string getMessageAddedBuddyPoint(int addBuddyPoint)
    {
      // Zero or negative gains give no text.
      if (addBuddyPoint > 0)
        return NGUILocalization.instance.Get(Localize.E_LocalizeKey.A349) + (object) addBuddyPoint;
      return string.Empty;
    }

    private string getMessageLeftCount(byte leftCount)
    {
      // A left count of 0 gives no text.
      if (leftCount > (byte) 0)
        return string.Format(NGUILocalization.instance.Get(Localize.E_LocalizeKey.A350), (object) leftCount);
      return string.Empty;
    }

    private void onResponseLetterGiftGet(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
    {
      if (isSuccess)
      {
        // The returned seq is only logged.
        int int32 = sfsObject.GetInt("1");
        DSLog.AddDebug("seq", (object) int32);
        ISFSObject sfsObject1 = sfsObject.GetSFSObject("2");
        // The popup reads attachedItem before it is hidden further down.
        new CharUpdateData(sfsObject1).ShowPopup(this.attachedItem);
        if (sfsObject.ContainsKey("3"))
        {
          // Key "3" means action points were granted, which also opens an extra message box with
          // the attachment.
          int int32_1 = sfsObject.GetInt("3");
          DSLog.AddDebug("actionPoint", (object) int32_1);
          ActionPointManager.Instance.ActionPoint = int32_1;
          GlobalMessageBox.Show(NGUILocalization.instance.Get(Localize.E_LocalizeKey.A334), NGUILocalization.instance.Get(Localize.E_LocalizeKey.A23), (UIEventListener.VoidDelegate) null, this.attachedItem);
        }
        if (sfsObject.ContainsKey("4"))
        {
          long int64 = sfsObject.GetLong("4");
          DSLog.AddDebug("actionPointTime", (object) int64);
          ActionPointManager.Instance.ActionPointTime = int64;
        }
        // Order: hide the attachment, then refresh the tab bar, the letter box entry and the money
        // display.
        this.reseultGetItem();
        LetterUIManager.Instance.m_TabBarWindow.UpdateData();
        LetterUIManager.Instance.m_LetterBoxWindow.ResultGetItem();
        LetterUIManager.Instance.m_MoneyInfoWindow.UpdateData();
      }
      else
        GlobalMessageBox.Show(rCode.Message, string.Empty, (UIEventListener.VoidDelegate) null, (string) null, (string) null);
    }

    public enum E_LetterMode
    {
      None,
      Read,
      Write,
    }
  }
}
