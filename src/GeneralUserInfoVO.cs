using System;
using UnityEngine;

/// <summary>
/// A player's profile as the alliance screens show it, from getUserGeneralInfo.php's userInfo:
/// userId, name, might, title (level), cities, allianceId, allianceName, officerType, isMVP and
/// coords (the cities' map coordinates, [{x, y}...]). rawData keeps the whole node.
/// </summary>
[Serializable]
public class GeneralUserInfoVO
{
	public HashObject rawData;
	public int userId;
	public string name = string.Empty;
	public long might;
	public int cities;
	public string allianceName = string.Empty;
	public int officerType;
	// The officer type before the last change, and the post the profile screen shows chosen.
	public int oldOfficerType;
	public int positionType;
	public bool isMVP;
	public Vector2[] coords;

	public GeneralUserInfoVO(HashObject data)
	{
		rawData = data;
		userId = _Global.INT32(data["userId"]);
		name = _Global.GetString(data["name"]);
		might = _Global.INT64(data["might"]);
		cities = _Global.INT32(data["cities"]);
		allianceName = _Global.GetString(data["allianceName"]);
		officerType = oldOfficerType = positionType = _Global.INT32(data["officerType"]);
		isMVP = _Global.GetBoolean(data["isMVP"]);
		UnityScript.Lang.Array list = _Global.GetObjectValues(data["coords"]);
		coords = new Vector2[list.length];
		for (int i = 0; i < coords.Length; i++)
			coords[i] = new Vector2(_Global.FLOAT((list[i] as HashObject)["x"]), _Global.FLOAT((list[i] as HashObject)["y"]));
	}

	public string positionStr
	{
		get { return AllianceVO.officerTitle(officerType); }
	}

	public void changeOfficeType(int newType)
	{
		oldOfficerType = officerType;
		officerType = newType;
	}
}
