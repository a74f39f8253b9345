using System.Collections.Generic;
using DraggableHelperNamespace;
using Sfs2X.Entities.Data;
using UnityEngine;

namespace Window
{
	/// <summary>
	/// The world boss reward box: the rewards the player has won and not taken yet
	/// (WORLDBOSS_MAIL_LIST, reply "1": the DWorldBossMail rows). Each row takes its reward itself
	/// (WorldBossRewardBarInfo, WORLDBOSS_MAIL_GET) and is then removed here by its seq.
	/// </summary>
	public class WorldBossRewardWindow : WindowObject
	{
		private GameObject uiBase;
		private UILabel labelEmpty;
		private DraggableBarHelper barHelper;

		/// <summary>Null until the list has been asked for once.</summary>
		private List<DWorldBossMail> mailList;

		private const string PREFAB_PATH = "Public/UI/WorldBoss/Reward Bar";

		public WorldBossRewardWindow(GameObject uiBase)
		{
			this.uiBase = uiBase;

			foreach (UILabel label in uiBase.GetComponentsInChildren<UILabel>(true))
			{
				if (label.name == "Label Empty")
					labelEmpty = label;
			}

			UITableAdvanced table = null;
			UIDraggableCamera draggableCamera = null;
			foreach (UIDraggableCamera cp in uiBase.GetComponentsInChildren<UIDraggableCamera>(true))
			{
				if (cp.name == "Camera Reward")
				{
					draggableCamera = cp;
					table = cp.GetComponentInChildren<UITableAdvanced>();
				}
			}
			barHelper = new DraggableBarHelper(table, draggableCamera, PREFAB_PATH, false, false);
		}

		/// <summary>The rewards waiting, as last received.</summary>
		public List<DWorldBossMail> MailList
		{
			get { return mailList; }
		}

		public override void Destroy()
		{
		}

		public override void ShowWindow(bool show)
		{
			_goSetActive(uiBase, show);
			base.ShowWindow(show);
		}

		/// <summary>The first showing asks the server for the list; later ones redraw it.</summary>
		public override void UpdateData()
		{
			if (mailList == null)
			{
				mailList = new List<DWorldBossMail>();
				Protocol.WORLDBOSS_MAIL_LIST.Send(onResponseMailList);
				return;
			}

			barHelper.SetData<DWorldBossMail>(mailList, 0, true, false, true);
			_goSetActive(labelEmpty != null ? labelEmpty.gameObject : null, mailList.Count == 0);
		}

		/// <summary>Asks for the list again.</summary>
		public void Reload()
		{
			mailList = null;
			UpdateData();
		}

		/// <summary>Takes a reward's row out of the list once its reward is taken.</summary>
		public void DeleteInfo(int seq)
		{
			if (mailList == null)
				return;

			mailList.RemoveAll(mail => mail.seq == seq);
			UpdateData();
		}

		private void onResponseMailList(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
		{
			if (isSuccess)
			{
				mailList.Clear();
				if (sfsObject.ContainsKey("1"))
				{
					ISFSArray list = sfsObject.GetSFSArray("1");
					for (int i = 0; i < list.Count; i++)
					{
						DWorldBossMail mail = new DWorldBossMail();
						SFSObjectUtil.setSFSObjectToObjectData(list.GetSFSObject(i), mail);
						Constants.DSLog.AddDebug(mail);
						mailList.Add(mail);
					}
				}
			}
			else if (rCode != null)
			{
				GlobalMessageBox.Show(rCode.Message);
			}

			// The request leaves the loading screen up for its reply.
			GlobalLoadingPig.Show(false);

			if (IsShow)
				UpdateData();
		}
	}
}
