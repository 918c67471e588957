/*
 * Holds the profile fields shown for another user and the screen that opened the view, with reset
 * returning every field to its constructor defaults.
 */
using System;

[Serializable()]
public class UserDetailInfo {
	/// <summary>
	/// These constants name the screen a profile was opened from and are meant to go into viewFrom.
	/// </summary>
	public static string ViewFromChat 			= "ChatMenu";
	public static string ViewFromLeaderBoard 	= "LeaderBoardMenu";
	public static string ViewFromMail 			= "Mail";
	public static string ViewFromTilePopUp		= "TolePopup";
	public static string ViewFromOne2OneChat	= "PrivateDetail";
	
	public string userId;
	public string userName;
	public string userLevel;
	public string might;
	public string allianceName;
	public string allianceDip;
	public string desc;
	public string allianceId;
	public string viewFrom;
	
	public UserDetailInfo(){
		userId = String.Empty;
		userName = String.Empty;
		userLevel = String.Empty;
		might = String.Empty;
		allianceName = String.Empty;
		allianceDip = String.Empty;
		desc = String.Empty;
		// allianceId starts as "0" rather than empty, in both the constructor and reset.
		allianceId = "0";
		viewFrom = String.Empty;
	}
	
	public virtual void reset(){
		userId = String.Empty;
		userName = String.Empty;
		userLevel = String.Empty;
		might = String.Empty;
		allianceId = "0";
		allianceName = String.Empty;
		allianceDip = String.Empty;
		desc = String.Empty;
		viewFrom = String.Empty;
	}
}
