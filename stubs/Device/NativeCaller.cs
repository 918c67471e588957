// Stands in for NativeCaller, the game's bridge to the device's native code (input box, sign-in
// services, share, rater dialog, ad and tracking SDKs, device values). Its store part (billing) is
// stubs/Billing/NativeCaller.Store.cs. A plain stand-in: the player does nothing in a native dialog
// but send the e-mail or SMS share composed for him (to one recipient, "friend"), nobody is signed
// in, tracking and ads do nothing, getters answer plain values of this machine and the engine's
// settings. The device answers the game as UnitySendMessage does, on a later frame.
using System;
using System.Collections;
using System.Globalization;
using UnityEngine;

public partial class NativeCaller
{
	// Keys of the vendor SDKs' tables (LocaleUtil.NewRelic, LocaleUtil.NanigansHash).
	public enum NewRelic { ID }
	public enum NanigansBoost { APPID }

	// The native input box's text: nobody types into it, so it keeps what the game sets.
	static string inputBoxText = string.Empty;

	/// <summary>
	/// Runs answer on the next frame, as a message from the device arrives.
	/// </summary>
	internal static void Later(Action answer)
	{
		GameMain.instance().StartCoroutine(Deliver(answer));
	}

	static IEnumerator Deliver(Action answer)
	{
		yield return null;
		answer();
	}

	#region device values

	/// <summary>
	/// The device's description as JSON, the keys Datas.DeviceInfo.Initialize reads.
	/// </summary>
	public static string GetDeviceInfo()
	{
		string lang = "en";
		string country = "US";
		SystemLanguage sl = Application.systemLanguage;
		if (sl == SystemLanguage.ChineseSimplified || sl == SystemLanguage.ChineseTraditional || sl == SystemLanguage.Chinese)
		{
			lang = "zh";
			country = sl == SystemLanguage.ChineseSimplified ? "CN" : "TW";
		}
		else
		{
			foreach (CultureInfo c in CultureInfo.GetCultures(CultureTypes.NeutralCultures))
				if (c.EnglishName == sl.ToString())
					lang = c.TwoLetterISOLanguageName;
		}
		Hashtable info = new Hashtable();
		info["KOSNAME"] = Application.platform.ToString();
		info["KOSVERSION"] = Environment.OSVersion.Version.ToString();
		info["KMODEL"] = Environment.MachineName;
		info["KUDID"] = GetUniqueId();
		info["KSYSLANGUAGE"] = lang;
		info["KSYSCOUNTRYCODE"] = country;
		info["LIMITADTRACKING"] = "1";
		return new HashObject(info).ToString();
	}

	public static string GetUniqueId()
	{
		return SystemInfo.deviceUniqueIdentifier;
	}

	public static bool IsAllow24FPS()
	{
		return true;
	}

	public static string GetAllOpenFile()
	{
		return string.Empty;
	}

	public static void PermanentCacheFiles(string filePath)
	{
	}

	public static void UpdateLimitedTracking()
	{
	}

	#endregion

	#region native input box

	public static void ShowInputBoxAt(float x, float y, float width, float height, int guid)
	{
	}

	public static void ChangeInputBoxAt(float x, float y, float width, float height)
	{
	}

	public static void HideInputBox()
	{
	}

	public static void SetInputBoxMaxChars(int max)
	{
	}

	public static void SetInputBoxText(string text)
	{
		inputBoxText = text;
	}

	public static string GetInputBoxText()
	{
		return inputBoxText;
	}

	#endregion

	#region sign-in, share, dialogs

	public static bool IsGoogleServiceAvailable()
	{
		return true;
	}

	public static void ShowGoogleErrorDialog()
	{
	}

	public static bool IsSignInGameServices()
	{
		return false;
	}

	public static void AuthehticatLocalUser()
	{
	}

	public static void LogoutGameServices()
	{
	}

	public static string GetGoogleAccountName()
	{
		return string.Empty;
	}

	public static bool IsShareLogin(int type)
	{
		return false;
	}

	public static string GetShareLoginName(int type)
	{
		return string.Empty;
	}

	public static void LoginShare(int type)
	{
	}

	public static void LogoutShare(int type)
	{
	}

	/// <summary>
	/// The e-mail and SMS composers send msg as it is: the device tells the game the share went out,
	/// then its recipients ("type,recipient"). The social networks' need a sign-in: nobody is signed in.
	/// </summary>
	public static void SendShareStatus(string msg, int type)
	{
		if (type != Constant.ShareType.Share_EMail && type != Constant.ShareType.Share_SMS)
			return;
		Later(delegate
		{
			GameMain.instance().shareSendOk(type + ":");
			GameMain.instance().FBInviteSended(type + ",friend");
		});
	}

	public static void OpenRaterAlert(string title, string content, string yes, string later, string no, string version, string url)
	{
	}

	public static void OpenUserVoice(int userId, string userName, int worldId, Hashtable keys)
	{
	}

	#endregion

	#region ads and tracking

	public static void Chartboost(Hashtable keys)
	{
	}

	public static void ChartboostShowInterstitial(Hashtable keys)
	{
	}

	public static void InitMobileAppTracker(Hashtable keys)
	{
	}

	public static void RequestTapjoyConnect(Hashtable keys)
	{
	}

	public static void SetTapJoyTVUID(string tvuid)
	{
	}

	public static void ShowTapJoyOffers()
	{
	}

	public static void ShowOpenX(string[] keys, string[] values)
	{
	}

	public static void TrackAction(string action)
	{
	}

	public static void TrackFTEComplete()
	{
	}

	public static void TrackNanigansInstall(string tvuid, string appId)
	{
	}

	public static void TrackNanigansVisit(string tvuid, string appId)
	{
	}

	public static void DoResetOtherLevelsAppKey(string appKey, string channelKey, string authKey)
	{
	}

	public static void DoLinkOtherLevelsTrackingId(string userInfoKey, int worldId)
	{
	}

	public static void DoRestartOtherLevels()
	{
	}

	public static void AdwordsTrackPurchase(string product, string names, double cents)
	{
	}

	#endregion
}
