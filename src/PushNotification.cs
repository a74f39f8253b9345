using System;

using Sfs2X.Entities.Data;

using UnityEngine;

/// <summary>
/// Push notifications: the device's registration id with the platform's push service, and the
/// game server's record of whether this player wants pushes (PUSH_REGISTERED /
/// PUSH_UNREGISTERED). This build has no push service, so the registration id stays empty and
/// the server is told only the player's choice.
/// </summary>
public class PushNotification : Singleton<PushNotification>
{
	private const string KEY_REGISTRATION_ID = "PUSH_REGISTRATION_ID";

	/// <summary>The id the platform's push service gave this device; empty where there is none.</summary>
	public string RegistrationID
	{
		get { return PlayerPrefs.GetString(KEY_REGISTRATION_ID); }
	}

	/// <summary>
	/// Run on the title's tap, before the user info is asked for: makes sure the device is known
	/// to the push service (nothing to do without one) and then runs onEnd, which sends USER_INFO.
	/// </summary>
	public void PushCheck(Action onEnd)
	{
		Constants.Log("[Push] check, registration id: ", RegistrationID);
		if (onEnd != null)
		{
			onEnd();
		}
	}

	/// <summary>
	/// Tells the game server that the player wants pushes (after the option was switched on).
	/// When the server refuses, the option goes back off. onEnd runs after the reply.
	/// </summary>
	public void RegisterGameServer(Action onEnd = null)
	{
		SFSObject data = SFSObject.NewInstance();
		data.PutUtfString("1", RegistrationID);
		Protocol.PUSH_REGISTERED.Send(delegate(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
		{
			if (!isSuccess)
			{
				setAlarm(false);
				showError(rCode);
			}
			if (onEnd != null)
			{
				onEnd();
			}
		}, data);
	}

	/// <summary>
	/// Tells the game server that the player wants no pushes. When the server refuses, the option
	/// goes back on.
	/// </summary>
	public void UnRegisterGameServer()
	{
		Protocol.PUSH_UNREGISTERED.Send(delegate(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
		{
			if (!isSuccess)
			{
				setAlarm(true);
				showError(rCode);
			}
		});
	}

	private static void setAlarm(bool on)
	{
		if (NonCreateSingleton<OptionManager>.Instance != null)
		{
			NonCreateSingleton<OptionManager>.Instance.PushAlarm = on;
		}
	}

	private static void showError(ResultCode rCode)
	{
		if (rCode != null)
		{
			GlobalMessageBox.Show(rCode.Message);
		}
	}
}
