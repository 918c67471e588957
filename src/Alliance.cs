using System;
using System.Collections;
using Boo.Lang;
using UnityEngine;
using Array = UnityScript.Lang.Array;

/// <summary>
/// The player's alliance: its info, members, officers, join requests and diplomacy, the requests
/// that change them (each success handler updates this model before it calls back), the alliance
/// lists and searches, invitations and alliance help. The seed's allianceDiplomacies tells which
/// alliance the player is in; a reply that carries allianceDiplomacies replaces it.
/// </summary>
public class Alliance : AllianceBase
{
	public const int VICE_CHANCELLOR_LIMIT = 2;

	private static Alliance singleton;
	private HashObject seed;

	public AllianceVO myAlliance;
	public bool hasGetAllianceInfo;
	public bool MyIsMVP;
	// AllianceMemberVO: every member; the officers (posts above Member); the players asking to join.
	public Array Members = new Array();
	public Array allianceOfficers = new Array();
	public Array pendingApprovals = new Array();
	// DipAllianceVO of the alliances in the seed's allianceDiplomacies.
	public Array dipAllianceList = new Array();

	public static Alliance getInstance()
	{
		if (singleton == null)
			singleton = new Alliance();
		return singleton;
	}

	public void init(HashObject seed)
	{
		this.seed = seed;
		clearAlliance();
		buildDipList();
	}

	// UpdateSeed has put the reply's allianceDiplomacies in the seed; a changed alliance id makes the
	// info stale.
	public void updateSeed(HashObject result)
	{
		if (result["allianceDiplomacies"] == null)
			return;
		buildDipList();
		if (myAlliance == null || myAlliance.allianceId != MyAllianceId())
			hasGetAllianceInfo = false;
	}

	public HashObject Diplomacies()
	{
		return seed == null ? null : seed["allianceDiplomacies"];
	}

	public int MyAllianceId()
	{
		HashObject dips = Diplomacies();
		return dips == null ? 0 : _Global.INT32(dips["allianceId"]);
	}

	public bool hasAllianceInSeed()
	{
		return MyAllianceId() > 0;
	}

	public override void SetMyOfficerType(int officerType)
	{
		base.SetMyOfficerType(officerType);
		if (myAlliance != null)
			myAlliance.userOfficerType = officerType;
	}

	public bool IsHaveRights(AllianceRights.RightsType type)
	{
		return AllianceRights.IsHaveRights(MyOfficerType(), type);
	}

	public int FindMemberCountByOfficer(int officerType)
	{
		int count = 0;
		foreach (AllianceMemberVO member in Members)
			if (member.positionType == officerType)
				count++;
		return count;
	}

	public bool isAvailablePosForViceChancellor()
	{
		return FindMemberCountByOfficer(Constant.Alliance.ViceChancellor) < VICE_CHANCELLOR_LIMIT;
	}

	private static AllianceMemberVO findMember(Array list, int userId)
	{
		foreach (AllianceMemberVO member in list)
			if (member.userId == userId)
				return member;
		return null;
	}

	/// <summary>
	/// Gives the member that post and puts them in the officers (once).
	/// </summary>
	public void addLeaderbyId(int userId, int officerType)
	{
		removeLeaderById(userId);
		AllianceMemberVO member = findMember(Members, userId);
		if (member == null)
			return;
		member.positionType = officerType;
		allianceOfficers.Add(member);
	}

	public void removeLeaderById(int userId)
	{
		for (int i = allianceOfficers.length - 1; i >= 0; i--)
			if ((allianceOfficers[i] as AllianceMemberVO).userId == userId)
				allianceOfficers.RemoveAt(i);
	}

	public void removeLeaderByType(int officerType)
	{
		for (int i = allianceOfficers.length - 1; i >= 0; i--)
			if ((allianceOfficers[i] as AllianceMemberVO).positionType == officerType)
				allianceOfficers.RemoveAt(i);
	}

	private void clearAlliance()
	{
		myAlliance = null;
		hasGetAllianceInfo = false;
		MyIsMVP = false;
		SetMyOfficerType(0);
		Members = new Array();
		allianceOfficers = new Array();
		pendingApprovals = new Array();
	}

	/// <summary>
	/// The relation of each alliance in allianceDiplomacies (a later list overrides an earlier one).
	/// </summary>
	private void buildDipList()
	{
		dipAllianceList = new Array();
		HashObject dips = Diplomacies();
		if (dips == null)
			return;
		System.Collections.Generic.List<int> ids = new System.Collections.Generic.List<int>();
		foreach (string list in AllianceVO.DIP_LISTS)
		{
			foreach (HashObject data in _Global.GetObjectValues(dips[list]))
			{
				int id = _Global.INT32(data["allianceId"]);
				if (ids.Contains(id))
					continue;
				ids.Add(id);
				dipAllianceList.Add(new DipAllianceVO(data));
			}
		}
	}

	private static Array members(HashObject list)
	{
		Array result = new Array();
		foreach (HashObject data in _Global.GetObjectValues(list))
			result.Add(new AllianceMemberVO(data));
		return result;
	}

	// Posts action; okFunc gets the reply when it says ok (UnityNet shows a failure).
	private void request(string action, WWWForm form, Action<HashObject> okFunc)
	{
		UnityNet.DoRequest(action, form, new CompilerGenerated.HashObjectHandler(delegate(HashObject result)
		{
			if (result["allianceDiplomacies"] != null && seed != null)
			{
				seed["allianceDiplomacies"] = result["allianceDiplomacies"];
				buildDipList();
			}
			okFunc(result);
		}), null);
	}

	/// <summary>
	/// Reply: allianceInfo (an AllianceVO, none outside an alliance), userIsMVP, members and
	/// pendingApprovals (AllianceMemberVO lists). Listeners get ALLIANCE_INFO_LOADED.
	/// </summary>
	public void reqAllianceInfo()
	{
		request("allianceGetInfo.php", new WWWForm(), delegate(HashObject result)
		{
			clearAlliance();
			if (result["allianceInfo"] != null)
				myAlliance = new AllianceVO(result["allianceInfo"]);
			MyIsMVP = _Global.GetBoolean(result["userIsMVP"]);
			Members = members(result["members"]);
			pendingApprovals = members(result["pendingApprovals"]);
			foreach (AllianceMemberVO member in Members)
				if (member.positionType > 0 && member.positionType < Constant.Alliance.Member)
					allianceOfficers.Add(member);
			SetMyOfficerType(myAlliance == null ? 0 : myAlliance.userOfficerType);
			hasGetAllianceInfo = true;
			MenuMgr.getInstance().sendNotification(Constant.Notice.ALLIANCE_INFO_LOADED, null);
		});
	}

	/// <summary>
	/// A page of all alliances, or of those whose name holds searchName. Reply: alliancesInfo
	/// (AllianceVO list), currentPage, noOfPages.
	/// </summary>
	public void reqAllianceGetOtherInfO(int page, string searchName, Action<HashObject, Array> done)
	{
		WWWForm form = new WWWForm();
		form.AddField("page", page);
		form.AddField("searchName", searchName);
		request("allianceGetOtherInfo.php", form, delegate(HashObject result)
		{
			Array list = new Array();
			foreach (HashObject data in _Global.GetObjectValues(result["alliancesInfo"]))
				list.Add(new AllianceVO(data));
			done(result, list);
		});
	}

	public void reqJoinAlliance(string subject, int allianceId, string message, Action done)
	{
		WWWForm form = new WWWForm();
		form.AddField("allianceId", allianceId);
		form.AddField("subject", subject);
		form.AddField("message", message);
		request("allianceJoin.php", form, delegate(HashObject result) { done(); });
	}

	public void reqCreateAlliance(string name, string description, int cityId, Action done)
	{
		WWWForm form = new WWWForm();
		form.AddField("name", name);
		form.AddField("description", description);
		form.AddField("cityId", cityId);
		request("allianceCreate.php", form, delegate(HashObject result)
		{
			reqAllianceInfo();
			done();
		});
	}

	/// <summary>
	/// action "approve" makes the players members, "reject" turns them away.
	/// </summary>
	public void reqPendingAction(Array userIds, string action, Action done)
	{
		WWWForm form = new WWWForm();
		form.AddField("userIds", userIds.Join(","));
		form.AddField("action", action);
		request("alliancePendingAction.php", form, delegate(HashObject result)
		{
			foreach (object id in userIds)
			{
				AllianceMemberVO member = findMember(pendingApprovals, _Global.INT32(id));
				if (member == null)
					continue;
				pendingApprovals.Remove(member);
				if (action != "approve")
					continue;
				member.selected = false;
				member.positionType = Constant.Alliance.Member;
				Members.Add(member);
				if (myAlliance != null)
					myAlliance.membersCount++;
			}
			MenuMgr.getInstance().sendNotification(Constant.Notice.ALLIANCE_INFO_LOADED, null);
			done();
		});
	}

	public void reqLeaveAlliance(Action done)
	{
		request("allianceLeave.php", new WWWForm(), delegate(HashObject result)
		{
			leftAlliance();
			done();
		});
	}

	private void leftAlliance()
	{
		if (seed != null)
			seed.Remove("allianceDiplomacies");
		clearAlliance();
		buildDipList();
	}

	/// <summary>
	/// The chancellor hands the alliance to userId and leaves it (type is sent as given).
	/// </summary>
	public void reqAllianceNewChancellor(string userId, string name, int type, Action done)
	{
		WWWForm form = new WWWForm();
		form.AddField("userId", userId);
		form.AddField("name", name);
		form.AddField("type", type);
		request("allianceNewChancellor.php", form, delegate(HashObject result)
		{
			leftAlliance();
			MenuMgr.getInstance().sendNotification(Constant.Notice.ALLIANCE_INFO_LOADED, null);
			done();
		});
	}

	/// <summary>
	/// Alliances whose name holds name. Reply: alliances (DipAllianceVO data).
	/// </summary>
	public void reqAllianceSearch(string name, Action<Array> done)
	{
		WWWForm form = new WWWForm();
		form.AddField("name", name);
		request("allianceSearch.php", form, delegate(HashObject result)
		{
			Array list = new Array();
			foreach (HashObject data in _Global.GetObjectValues(result["alliances"]))
				list.Add(new DipAllianceVO(data));
			done(list);
		});
	}

	/// <summary>
	/// Sets the relation (a Constant.Alliance.DIP_ value) to those alliances; the reply brings the new
	/// allianceDiplomacies.
	/// </summary>
	public void reqSetAllianceDiplomacies(Array allianceIds, int status, Action done)
	{
		WWWForm form = new WWWForm();
		form.AddField("allianceIds", allianceIds.Join(","));
		form.AddField("status", status);
		request("allianceSetDiplomacies.php", form, delegate(HashObject result) { done(); });
	}

	/// <summary>
	/// Reply: members, [{userId, displayName}...] (done gets those nodes).
	/// </summary>
	public void reqAllianceMemberNames(Action<Array> done)
	{
		request("allianceMemberNames.php", new WWWForm(), delegate(HashObject result)
		{
			done(_Global.GetObjectValues(result["members"]));
		});
	}

	public void reqGetUserGeneralInfo(int userId, ICallable done)
	{
		WWWForm form = new WWWForm();
		form.AddField("userId", userId);
		request("getUserGeneralInfo.php", form, delegate(HashObject result)
		{
			done.Call(new object[] { new GeneralUserInfoVO(result["userInfo"]) });
		});
	}

	/// <summary>
	/// Gives the member a post; done gets the post. Handing over the chancellorship makes the player a
	/// member; the profile screen moves the chancellor and vice chancellors among the officers.
	/// </summary>
	public void reqAllianceSetMembersPosition(int userId, int position, ICallable done)
	{
		WWWForm form = new WWWForm();
		form.AddField("userId", userId);
		form.AddField("position", position);
		request("allianceSetPosition.php", form, delegate(HashObject result)
		{
			AllianceMemberVO member = findMember(Members, userId);
			if (member != null)
				member.positionType = position;
			AllianceMemberVO me = findMember(Members, Datas.instance().tvuid());
			if (position == Constant.Alliance.Chancellor && me != null)
				me.positionType = Constant.Alliance.Member;
			else if (position == Constant.Alliance.Officer)
				addLeaderbyId(userId, position);
			else if (position == Constant.Alliance.Member)
				removeLeaderById(userId);
			done.Call(new object[] { position });
		});
	}

	public void reqAllianceSetMVP(int userId, ICallable done)
	{
		WWWForm form = new WWWForm();
		form.AddField("userId", userId);
		request("allianceSetMVP.php", form, delegate(HashObject result)
		{
			if (userId == Datas.instance().tvuid())
				MyIsMVP = true;
			done.Call(new object[] { userId });
		});
	}

	public void reqAllianceRemoveMember(int userId, int oldOfficerType, int officerType, ICallable done)
	{
		WWWForm form = new WWWForm();
		form.AddField("userId", userId);
		form.AddField("oldOfficerType", oldOfficerType);
		form.AddField("officerType", officerType);
		request("allianceRemoveMember.php", form, delegate(HashObject result)
		{
			AllianceMemberVO member = findMember(Members, userId);
			if (member != null)
			{
				Members.Remove(member);
				if (myAlliance != null)
					myAlliance.membersCount--;
			}
			removeLeaderById(userId);
			MenuMgr.getInstance().sendNotification(Constant.Notice.ALLIANCE_INFO_LOADED, null);
			done.Call(new object[0]);
		});
	}

	/// <summary>
	/// type "user" mails the player toIds, "allianceall" every member of alliance toIds,
	/// "alliancesys" the same on behalf of the alliance.
	/// </summary>
	public void reqAllianceSendMessage(int toIds, string tileId, string subject, string message, string type, ICallable done)
	{
		WWWForm form = new WWWForm();
		form.AddField("toIds", toIds);
		form.AddField("tileId", tileId == null ? string.Empty : tileId);
		form.AddField("subject", subject);
		form.AddField("message", message);
		form.AddField("type", type);
		request("allianceSendMessage.php", form, delegate(HashObject result) { done.Call(new object[0]); });
	}

	/// <summary>
	/// An officer who handles join requests may invite a player who is in no alliance.
	/// </summary>
	public bool CanInviteUser(UserDetailInfo user)
	{
		return MyAllianceId() > 0 && IsHaveRights(AllianceRights.RightsType.Accept_Disband_Request)
			&& _Global.INT32(user.allianceId) == 0 && _Global.INT32(user.userId) != Datas.instance().tvuid();
	}

	// Opens the mail form as an invitation to that player.
	public void DoInviteUser(UserDetailInfo user)
	{
		Hashtable data = new Hashtable();
		data["subMenu"] = "compose";
		data["type"] = ComposeObj.InviteMail;
		data["name"] = user.userName;
		data["readonlyto"] = true;
		data["param"] = user.userId;
		data["title"] = Datas.getArString("Common.Invite_button");
		data["subject"] = Datas.getArString("Alliance.InviteSubject");
		MenuMgr.getInstance().PushMenu("EmailMenu", data);
	}

	public void SendInvite(string toName, string subject, string message, ICallable resultFunc, object userId)
	{
		WWWForm form = new WWWForm();
		form.AddField("toName", toName);
		form.AddField("userId", _Global.ToString(userId));
		form.AddField("subject", subject);
		form.AddField("message", message);
		UnityNet.DoRequest("allianceInvite.php", form, resultFunc, null);
	}

	public void reqAllianceHelp(QueueItem item, Action<HashObject> done)
	{
		WWWForm form = new WWWForm();
		form.AddField("cityId", GameMain.instance().getCurCityId());
		form.AddField("queueType", item.classType.ToString());
		form.AddField("id", item.id);
		UnityNet.DoRequest("allianceHelp.php", form, new CompilerGenerated.HashObjectHandler(done), null);
	}

	/// <summary>
	/// The help members gave: { "city<id>": { "b_<building id>": [{bid, beginTime, endTime, help_cur,
	/// help_max, helperName}...], "t_<tech id>": [...] } }. The newest help of a building moves its
	/// construction's end time.
	/// </summary>
	public void updateAllianceHelpData(HashObject helpObj)
	{
		foreach (object cityKey in _Global.GetObjectKeys(helpObj))
		{
			HashObject city = helpObj[cityKey.ToString()];
			int cityId = _Global.INT32(cityKey.ToString().Substring(4));
			foreach (object key in _Global.GetObjectKeys(city))
			{
				if (!key.ToString().StartsWith("b_"))
					continue;
				Array helps = _Global.GetObjectValues(city[key.ToString()]);
				if (helps.length > 0)
					BuildingQueueMgr.instance().updateBuildingQueueWithHelpData(cityId, helps[helps.length - 1] as HashObject);
			}
		}
	}
}
