using System.Collections;
using UnityEngine;

/// <summary>
/// The game's bridge to push notifications: it hands on to the push client (KPushHelp, KPush).
/// The first use turns push on, which sends the push service the start ping.
/// </summary>
public class PushPlugin
{
	private const string TOKEN_KEY = "token_key";
	private const string TRACKID_KEY = "tid";

	private static PushPlugin instance;

	public static PushPlugin getInstance()
	{
		if (instance == null)
			instance = new PushPlugin();
		return instance;
	}

	private PushPlugin()
	{
		// The device's registration for remote notifications is native and missing here: the device's
		// id is the token it stores, where KPush reads it.
		if (string.IsNullOrEmpty(PlayerPrefs.GetString(TOKEN_KEY, null)))
			PlayerPrefs.SetString(TOKEN_KEY, SystemInfo.deviceUniqueIdentifier);
		KPushHelp.getInstance().Start();
	}

	/// <summary>
	/// Schedules the local notifications of localPush: entries "seconds|body|bi" joined by "@"
	/// (PushNotification.noticesStr); the bi goes as the notification's track id.
	/// </summary>
	public void ActivatePushNotification(string localPush)
	{
		if (string.IsNullOrEmpty(localPush))
			return;
		foreach (string entry in localPush.Split('@'))
		{
			string[] parts = entry.Split('|');
			if (parts.Length < 3)
				continue;
			Hashtable userInfo = new Hashtable();
			userInfo[TRACKID_KEY] = parts[2];
			KPush.getInstance().localPush(parts[1], _Global.INT32(parts[0]), userInfo);
		}
	}

	public void ClearLocalNotification()
	{
		KPush.getInstance().wrap_lab_clearNotifications();
	}
}
