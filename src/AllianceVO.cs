using System;
using Array = UnityScript.Lang.Array;

/// <summary>
/// One alliance as the server sends it (the player's own in allianceInfo, others in the alliance
/// lists): allianceId, name, description, leaderName, hostUserId, membersCount, might, ranking,
/// minLevelCanJoin, minMightCanJoin and, for the player's own, userOfficerType.
/// </summary>
[Serializable]
public class AllianceVO
{
	public int allianceId;
	public string name = string.Empty;
	public string description = string.Empty;
	public string leaderName = string.Empty;
	public int hostUserId;
	public int membersCount;
	public long might;
	public int ranking;
	public int minLevelCanJoin = 1;
	public long minMightCanJoin;
	public int userOfficerType;

	// Lists of the seed's allianceDiplomacies, in the order a later one overrides an earlier one, and
	// the relation each stands for: a friendship asked by either side stays neutral until answered.
	public static readonly string[] DIP_LISTS = { "friendly", "hostile", "friendlyToThem", "friendlyToYou" };
	private static readonly int[] DIP_OF_LIST = { Constant.Alliance.DIP_FRIENDLY, Constant.Alliance.DIP_HOSTILE, Constant.Alliance.DIP_NEUTRAL, Constant.Alliance.DIP_NEUTRAL };

	public AllianceVO()
	{
	}

	public AllianceVO(HashObject data)
	{
		allianceId = _Global.INT32(data["allianceId"]);
		name = _Global.GetString(data["name"]);
		description = _Global.GetString(data["description"]);
		leaderName = _Global.GetString(data["leaderName"]);
		hostUserId = _Global.INT32(data["hostUserId"]);
		membersCount = _Global.INT32(data["membersCount"]);
		might = _Global.INT64(data["might"]);
		ranking = _Global.INT32(data["ranking"]);
		if (data["minLevelCanJoin"] != null)
			minLevelCanJoin = _Global.INT32(data["minLevelCanJoin"]);
		minMightCanJoin = _Global.INT64(data["minMightCanJoin"]);
		userOfficerType = _Global.INT32(data["userOfficerType"]);
	}

	// The leader as a letter is addressed to.
	public string hostGenderAndName
	{
		get { return leaderName; }
	}

	// The number shown in the lists' "No." column.
	public int topIndex
	{
		get { return ranking; }
	}

	// What a player must have to join (the leaderboard's wording).
	public long matchMight
	{
		get { return minMightCanJoin; }
	}

	public int matchLevel
	{
		get { return minLevelCanJoin; }
	}

	public string role
	{
		get { return officerTitle(userOfficerType); }
	}

	public static string officerTitle(int officerType)
	{
		return Datas.getArString("allianceTitle.title" + officerType);
	}

	public bool HaveRights(AllianceRights.RightsType type)
	{
		return AllianceRights.IsHaveRights(userOfficerType, type);
	}

	// The chancellor and the vice chancellors run the alliance wall.
	public bool isAdmin()
	{
		return userOfficerType == Constant.Alliance.Chancellor || userOfficerType == Constant.Alliance.ViceChancellor;
	}

	public void setUserOfficerType(int officerType)
	{
		userOfficerType = officerType;
		if (this == Alliance.getInstance().myAlliance)
			Alliance.getInstance().SetMyOfficerType(officerType);
	}

	/// <summary>
	/// The relation of the player's alliance to allianceId as text, from the seed's
	/// allianceDiplomacies: its own alliance is friendly, one in a list takes that list's relation,
	/// any other keeps dip (a Constant.Alliance.DIP_ value).
	/// </summary>
	public static string getAllianceDiplomacy(int dip, int allianceId)
	{
		bool pending;
		dip = diplomacyOf(allianceId, dip, out pending);
		return diplomacyText(dip, pending);
	}

	public static int diplomacyOf(int allianceId, int dip, out bool pending)
	{
		pending = false;
		HashObject dips = Alliance.getInstance().Diplomacies();
		if (dips == null || allianceId == 0)
			return dip;
		if (allianceId == _Global.INT32(dips["allianceId"]))
			return Constant.Alliance.DIP_FRIENDLY;
		for (int i = 0; i < DIP_LISTS.Length; i++)
		{
			foreach (HashObject other in _Global.GetObjectValues(dips[DIP_LISTS[i]]))
			{
				if (_Global.INT32(other["allianceId"]) == allianceId)
				{
					dip = DIP_OF_LIST[i];
					pending = i >= 2;
				}
			}
		}
		return dip;
	}

	public static string diplomacyText(int dip, bool pending)
	{
		if (pending)
			return Datas.getArString("Alliance.statusPending");
		if (dip == Constant.Alliance.DIP_FRIENDLY)
			return Datas.getArString("Alliance.relationFriendly");
		if (dip == Constant.Alliance.DIP_HOSTILE)
			return Datas.getArString("Alliance.relationHostile");
		return Datas.getArString("Alliance.relationNeutral");
	}
}
