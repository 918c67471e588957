using System;

/// <summary>
/// An alliance as the diplomacy screens list it: from the seed's allianceDiplomacies lists or an
/// alliance search (allianceId, name, host, founderName, membersCount, might, ranking), with its
/// relation to the player's alliance.
/// </summary>
[Serializable]
public class DipAllianceVO
{
	public int allianceId;
	public string name = string.Empty;
	public string host = string.Empty;
	public string founderName = string.Empty;
	public int membersCount;
	public long might;
	public int ranking;
	// Constant.Alliance.DIP_ value, and its text (a friendship not yet answered shows as pending).
	public int status;
	public string statusStr = string.Empty;
	public bool selected;

	public DipAllianceVO(HashObject data)
	{
		allianceId = _Global.INT32(data["allianceId"]);
		name = _Global.GetString(data["name"]);
		host = _Global.GetString(data["host"]);
		founderName = _Global.GetString(data["founderName"]);
		membersCount = _Global.INT32(data["membersCount"]);
		might = _Global.INT64(data["might"]);
		ranking = _Global.INT32(data["ranking"]);
		bool pending;
		status = AllianceVO.diplomacyOf(allianceId, Constant.Alliance.DIP_NEUTRAL, out pending);
		statusStr = AllianceVO.diplomacyText(status, pending);
	}
}
