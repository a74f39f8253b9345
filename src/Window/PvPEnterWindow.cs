/*
 * Holds the League, Tag Match and Guild entry panels, attaching a PvPEnterHelper to each, and
 * supplies their schedules. While PVP_INFO is running, it opens a window from one day ago to one
 * day ahead. Otherwise it asks the server once and passes the returned bounds to the helpers.
 */
using System;
using UnityEngine;

namespace Window
{
	public class PvPEnterWindow : WindowObject
	{
		private PvPEnterHelper pehLeague;

		private PvPEnterHelper pehTag;

		private PvPEnterHelper pehGuild;

		private bool isFirst = true;

		public PvPEnterWindow(GameObject uiLeague, GameObject uiTagMach, GameObject uiGuild)
		{
			Transform baseTransform = uiTagMach.transform.FindChild("base");
			pehLeague = uiLeague.AddComponent<PvPEnterHelper>();
			pehTag = uiTagMach.AddComponent<PvPEnterHelper>();
			pehGuild = uiGuild.AddComponent<PvPEnterHelper>();
			pehLeague.mEnterType = PvPEnterHelper.E_EnterType.League;
			pehTag.mEnterType = PvPEnterHelper.E_EnterType.TagMatch;
			pehGuild.mEnterType = PvPEnterHelper.E_EnterType.Guild;
			// A narrower screen shrinks the panels' parent to 90%; for example, 4:3 gives 1.33 and
			// is shrunk, while 16:9 gives 1.78 and keeps full scale.
			float aspect = (float)Screen.width / (float)Screen.height;
			if (aspect < 1.5f)
			{
				uiLeague.transform.parent.localScale = new Vector3(0.9f, 0.9f, uiLeague.transform.parent.localScale.z);
			}
		}

		public override void Destroy()
		{
		}

		public override void ShowWindow(bool show)
		{
			base.ShowWindow(show);
		}

		public override void UpdateData()
		{
			if (Issue.PVP_INFO.IsRun)
			{
				// Ticks since a local-kind 1970 epoch divided by 10000 give milliseconds, so the
				// current time falls inside and both timed buttons open; Guild gets no date.
				long startTicks = DateTime.Now.AddDays(-1.0).Subtract(new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Local)).Ticks;
				long endTicks = DateTime.Now.AddDays(1.0).Subtract(new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Local)).Ticks;
				long startDT = startTicks / 10000;
				long endDT = endTicks / 10000;
				pehLeague.SetDate(startDT, endDT);
				pehTag.SetDate(startDT, endDT);
			}
			else if (isFirst)
			{
				// The flag is cleared before sending, so a failed request is not repeated by later
				// calls.
				isFirst = false;
				Protocol.REQUEST_OPEN_INFO_PVP.Send(onOpenInfoPvP);
			}
		}

		private void onOpenInfoPvP(bool isSuccess, Sfs2X.Entities.Data.SFSObject sfsObject, ResultCode rCode)
		{
			if (isSuccess)
			{
				long leagueStart = 0L;
				long leagueEnd = 0L;
				long tagStart = 0L;
				long tagEnd = 0L;
				long extraValue = 0L;
				// A missing key stays 0, which SetDate treats as no schedule for that panel.
				if (sfsObject.ContainsKey("1"))
				{
					leagueStart = sfsObject.GetLong("1");
				}
				if (sfsObject.ContainsKey("2"))
				{
					leagueEnd = sfsObject.GetLong("2");
				}
				if (sfsObject.ContainsKey("3"))
				{
					tagStart = sfsObject.GetLong("3");
				}
				if (sfsObject.ContainsKey("4"))
				{
					tagEnd = sfsObject.GetLong("4");
				}
				if (sfsObject.ContainsKey("5"))
				{
					extraValue = sfsObject.GetLong("5");
				}
				pehLeague.SetDate(leagueStart, leagueEnd);
				pehTag.SetDate(tagStart, tagEnd);
			}
			else
			{
				GlobalMessageBox.Show(rCode.Message, string.Empty, null, null, null);
			}
		}
	}
}
