using System;

/// <summary>
/// A member of the player's alliance, or a player asking to join it: userId, name, might, cities,
/// lastLogin (display text), positionType (Constant.Alliance officer type).
/// </summary>
[Serializable]
public class AllianceMemberVO
{
	public int userId;
	public string name = string.Empty;
	public long might;
	public int cities;
	public string lastLogin = string.Empty;
	public int positionType = Constant.Alliance.Member;
	// Ticked in a list (pending requests).
	public bool selected;

	public AllianceMemberVO(HashObject data)
	{
		userId = _Global.INT32(data["userId"]);
		name = _Global.GetString(data["name"]);
		might = _Global.INT64(data["might"]);
		cities = _Global.INT32(data["cities"]);
		lastLogin = _Global.GetString(data["lastLogin"]);
		if (data["positionType"] != null)
			positionType = _Global.INT32(data["positionType"]);
	}
}
