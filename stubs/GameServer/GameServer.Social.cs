// Stands in for the game's server (see GameServer.cs): the player among others. The account, the
// player's profile and those of the others the state knows (KnownPlayers), worlds and leaderboard, settings,
// the alliance (the ones the player founds, and those the state gives: other members, whose profile and
// post are kept, or another player's alliance, which keeps the player's request to join), chat (kept in the
// state; a reader gets the lines of others, the client shows its own as it sends them), private chat and
// whispers, the maintenance chat, mail and reports, bookmarks, the tutorial's progress, and the push
// service's JSON-RPC endpoint (KPush posts its pings to /push).
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public partial class GameServer
{
	static void RegisterSocial()
	{
		handlers["register"] = RegisterAccount;
		handlers["login"] = Login;
		handlers["gameCenterStatus"] = GameCenterStatus;
		handlers["gameCenterLeaderboard"] = GameCenterLeaderboard;
		handlers["getUserInfo"] = GetUserInfo;
		handlers["getUserGeneralInfo"] = GetUserGeneralInfo;
		handlers["getHelp"] = GetHelp;
		handlers["worldsInfo"] = WorldsInfo;
		handlers["newWorlds"] = NewWorlds;
		handlers["leaderboard"] = Leaderboard;
		handlers["userSetting"] = UserSetting;
		handlers["pushSetting"] = PushSetting;
		handlers["pushToken"] = PushToken;
		handlers["newFte"] = NewFte;
		handlers["share"] = Accept;
		handlers["reportUser"] = ReportUser;
		handlers["giveHelp"] = Accept;
		handlers["allianceHelp"] = Accept;
		handlers["allianceResourceRequest"] = Accept;
		handlers["allianceReinforceRequest"] = Accept;
		handlers["allianceCreate"] = AllianceCreate;
		handlers["allianceGetInfo"] = AllianceGetInfo;
		handlers["allianceInfo"] = AllianceInfo;
		handlers["allianceGetOtherInfo"] = AllianceGetOtherInfo;
		handlers["allianceSearch"] = AllianceSearch;
		handlers["allianceJoin"] = AllianceJoin;
		handlers["alliancePendingAction"] = AlliancePendingAction;
		handlers["allianceLeave"] = AllianceLeave;
		handlers["allianceNewChancellor"] = AllianceNewChancellor;
		handlers["allianceRemoveMember"] = AllianceRemoveMember;
		handlers["allianceSetPosition"] = AllianceSetPosition;
		handlers["allianceSetMVP"] = AllianceSetMVP;
		handlers["allianceSetDiplomacies"] = AllianceSetDiplomacies;
		handlers["allianceMemberNames"] = AllianceMemberNames;
		handlers["allianceDescription"] = AllianceDescription;
		handlers["allianceJoinLimit"] = AllianceJoinLimit;
		handlers["allianceSendMessage"] = AllianceSendMessage;
		handlers["allianceInvite"] = Accept;
		handlers["allianceWall"] = AllianceWall;
		handlers["getChat"] = GetChat;
		handlers["sendChat"] = SendChat;
		handlers["maintenanceChat"] = MaintenanceChat;
		handlers["privateChat"] = PrivateChat;
		handlers["blockUserList"] = BlockUserList;
		handlers["unblockUser"] = UnblockUser;
		handlers["ignoreUserList"] = IgnoreUserList;
		handlers["ignoreUser"] = IgnoreUser;
		handlers["messageAction"] = MessageAction;
		handlers["getMessageHeaders"] = GetMessageHeaders;
		handlers["viewMessage"] = ViewMessage;
		handlers["viewReport"] = ViewReport;
		handlers["sendMessage"] = SendMessage;
		handlers["getBookmarks"] = GetBookmarks;
		handlers["setBookmarks"] = SetBookmarks;
		handlers["deleteBookmarks"] = DeleteBookmarks;
		handlers["addBookmark"] = AddBookmark;
		handlers["push"] = Push;
	}

	static string Uid { get { return state["tvuid"].ToString(); } }
	static string PlayerName { get { return (string)Seed["player"]["name"]; } }

	static JArray List(string key)
	{
		JArray a = state[key] as JArray;
		if (a == null)
			state[key] = a = new JArray();
		return a;
	}

	#region account and profile

	static JObject Account()
	{
		JObject a = Node(state, "account");
		if (a["naid"] == null)
		{
			a["naid"] = "NA" + Uid;
			a["privetor_id"] = L(state["tvuid"]);
			a["access_token"] = Guid.NewGuid().ToString("N");
		}
		return a;
	}

	/// <summary>The player's email and password become the account's sign-in.</summary>
	static object RegisterAccount(Request r)
	{
		JObject a = Account();
		a["email"] = r.Need("email");
		a["password"] = r.Need("password");
		return Ok(new JObject { { "naid", a["naid"] }, { "privetor_id", a["privetor_id"] }, { "access_token", a["access_token"] }, { "rewards", new JObject() } });
	}

	static object Login(Request r)
	{
		JObject a = Account();
		if ((string)a["email"] != r.Need("email") || (string)a["password"] != r.Need("password"))
			return Error("wrong email or password", "1601");
		return Ok(new JObject { { "naid", a["naid"] }, { "privetor_id", a["privetor_id"] }, { "access_token", a["access_token"] } });
	}

	/// <summary>exists: the Game Center id is the one bound to this player (signup binds it).</summary>
	static object GameCenterStatus(Request r)
	{
		return Ok(new JObject { { "tvuid", L(state["tvuid"]) }, { "exists", (string)state["gcuid"] == r.Need("gcuid") }, { "guestexists", false } });
	}

	static object GameCenterLeaderboard(Request r)
	{
		return Ok(new JObject { { "gc_leaderboard", new JObject { { "might", L(Seed["player"]["might"]) } } } });
	}

	static string AllianceName()
	{
		JObject a = MyAlliance();
		return a == null ? string.Empty : (string)a["name"];
	}

	/// <summary>The request names the player himself (userId).</summary>
	static void Me(Request r)
	{
		if (r.Need("userId") != Uid)
			throw new BadRequest("no player " + r.Get("userId"));
	}

	/// <summary>Another member of the player's alliance (its members list) with that userId, or null.</summary>
	static JObject OtherMember(string userId)
	{
		foreach (JObject m in Others(MyAlliance()))
			if (m["userId"].ToString() == userId)
				return m;
		return null;
	}

	/// <summary>The other players the state knows, by userId: {userId (a string, as a letter's profile reads it), name, might,
	/// title, cities, allianceId, allianceName, officerType}, from the chat lines and the letters they wrote, the seed's
	/// players (u<id>: n, t, m, a) and the alliances kept here (their chancellor, their members with their post, and those
	/// who ask to join).</summary>
	static JObject KnownPlayers()
	{
		JObject known = new JObject();
		foreach (JObject c in List("chats"))
			Know(known, (string)c["userId"], c["name"]);
		foreach (JObject m in Box("inbox"))
			if (L(m["isSys"]) == 0)
				Know(known, (string)m["userId"], m["displayName"])["allianceName"] = m["allianceName"];
		foreach (JProperty p in Node(Seed, "players").Properties())
		{
			JObject k = Know(known, p.Name.Substring(1), p.Value["n"]);
			k["title"] = L(p.Value["t"]);
			k["might"] = L(p.Value["m"]);
			k["allianceId"] = L(p.Value["a"]);
			if (L(p.Value["a"]) != 0)
				k["allianceName"] = Alliances[L(p.Value["a"]).ToString()]?["name"] ?? Seed.SelectToken("allianceNames.a" + L(p.Value["a"])) ?? string.Empty;
		}
		foreach (JProperty a in Alliances.Properties())
		{
			foreach (JObject m in Others((JObject)a.Value))
			{
				JObject k = Know(known, m["userId"].ToString(), m["name"]);
				k["might"] = L(m["might"]);
				k["cities"] = L(m["cities"]);
				k["officerType"] = L(m["positionType"]);
				k["allianceId"] = L(a.Value["allianceId"]);
				k["allianceName"] = a.Value["name"];
			}
			JObject host = Know(known, a.Value["hostUserId"].ToString(), a.Value["leaderName"]);
			host["officerType"] = 1;
			host["allianceId"] = L(a.Value["allianceId"]);
			host["allianceName"] = a.Value["name"];
			foreach (JObject q in (a.Value["requests"] as JArray) ?? new JArray())
				Know(known, q["userId"].ToString(), q["name"])["might"] = L(q["might"]);
		}
		known.Remove(Uid);
		return known;
	}

	static JObject Know(JObject known, string userId, JToken name)
	{
		JObject k = known[userId] as JObject;
		if (k == null)
			known[userId] = k = new JObject {
				{ "userId", userId }, { "might", 0 }, { "title", 1 }, { "cities", 1 }, { "allianceId", 0 }, { "allianceName", string.Empty },
				{ "officerType", 0 }, { "isMVP", false }, { "coords", new JArray() } };
		k["name"] = name;
		return k;
	}

	/// <summary>The player the request names (userId): the player himself or one the state knows.</summary>
	static JObject UserOf(Request r)
	{
		string id = r.Need("userId");
		JObject k = id == Uid ? GeneralInfo() : KnownPlayers()[id] as JObject;
		if (k == null)
			throw new BadRequest("no player " + id);
		return k;
	}

	static object GetUserInfo(Request r)
	{
		JObject a = MyAlliance();
		return Ok(new JObject { { "userInfo", new JArray(UserOf(r)) }, { "userOfficerType", a == null ? 0 : L(a["officerType"]) } });
	}

	static JObject GeneralInfo()
	{
		JObject a = MyAlliance();
		JArray coords = new JArray();
		foreach (JArray c in Cities)
			coords.Add(new JObject { { "x", L(c[2]) }, { "y", L(c[3]) } });
		return new JObject {
			{ "userId", Uid }, { "name", PlayerName }, { "might", L(Seed["player"]["might"]) }, { "title", L(Seed["player"]["title"]) },
			{ "cities", Cities.Count }, { "allianceId", a == null ? 0 : L(a["allianceId"]) }, { "allianceName", AllianceName() },
			{ "officerType", a == null ? 0 : L(a["officerType"]) }, { "isMVP", false }, { "coords", coords } };
	}

	static object GetUserGeneralInfo(Request r)
	{
		return Ok(new JObject { { "userInfo", UserOf(r) } });
	}

	/// <summary>The help pages (1 FAQ, 2 contact, 3 forum) are addressed on this server.</summary>
	static object GetHelp(Request r)
	{
		return Ok(new JObject { { "url", r.baseUrl + "help.php?type=" + r.Need("type") } });
	}

	static object WorldsInfo(Request r)
	{
		return Ok(new JObject { { "myworlds", new JArray(new JObject {
			{ "worldId", L(state["worldId"]) }, { "worldName", "World " + state["worldId"] }, { "playerName", PlayerName },
			{ "worldDate", DateTimeOffset.FromUnixTimeSeconds(L(Seed["player"]["datejoinUnixTime"])).ToString("yyyy-MM-dd") },
			{ "isTestWorld", false }, { "population", 1 }, { "language", "en" } }) } });
	}

	static object NewWorlds(Request r)
	{
		return Ok(new JObject { { "worlds", new JArray() } });
	}

	/// <summary>The player is the whole board (mode 2 searches by keyword).</summary>
	static object Leaderboard(Request r)
	{
		string keyword = r.Get("keyword", string.Empty);
		bool found = r.Get("mode") != "2" || PlayerName.IndexOf(keyword, StringComparison.OrdinalIgnoreCase) >= 0;
		JObject a = MyAlliance();
		JArray board = new JArray();
		if (found && r.Int("page") == 0)
			board.Add(new JObject {
				{ "displayName", PlayerName }, { "allianceName", AllianceName() }, { "allianceId", a == null ? 0 : L(a["allianceId"]) },
				{ "might", L(Seed["player"]["might"]) }, { "rank", 1 }, { "userId", L(state["tvuid"]) } });
		return Ok(new JObject { { "lastUpdate", Now() }, { "totalPlayer", found ? 1 : 0 }, { "pageSize", 20 }, { "leaderboard", board } });
	}

	static object UserSetting(Request r)
	{
		Node(Seed, "playerSettings")["s" + r.NeedInt("settingId")] = r.Need("value");
		return Ok(new JObject());
	}

	static object PushSetting(Request r)
	{
		Seed["push"] = new JObject { { "city_set", r.Need("city_set") }, { "march_set", r.Need("march_set") }, { "mail_set", r.Need("mail_set") } };
		return Ok(new JObject());
	}

	static object PushToken(Request r)
	{
		state["pushToken"] = r.Get("token", string.Empty);
		state["pushPlatform"] = r.Get("platform", string.Empty);
		return Ok(new JObject());
	}

	/// <summary>The tutorial's progress: steps.fte<id> is 1 once finished (id = system * 100 + branch).</summary>
	static object NewFte(Request r)
	{
		JObject steps = Node(state, "fteSteps");
		string act = r.Need("act");
		if (act == "list")
			return Ok(new JObject { { "steps", steps } });
		if (act == "finish")
			steps["fte" + (r.NeedInt("system") * 100 + r.NeedInt("branch"))] = 1;
		else if (act != "progress")
			throw new BadRequest("unknown act " + act);
		return Ok(new JObject { { "succ", true }, { "items", new JObject() }, { "gearItems", new JObject() } });
	}

	#endregion

	#region alliance

	/// <summary>The alliances founded here: state.alliances.<id> = {allianceId, name, description, hostUserId,
	/// leaderName, minMight, minLevel, officerType (the player's post), friendly, hostile, wall, and members:
	/// the other members, [{userId, name, might, cities, lastLogin, positionType}...], none unless the state has them;
	/// requests: the requests to join it, [{userId, name, might, subject, message}...] (the player's to another player's
	/// alliance, others' to the player's)}.</summary>
	static JObject Alliances { get { return Node(state, "alliances"); } }

	static JArray Others(JObject a)
	{
		return (a?["members"] as JArray) ?? new JArray();
	}

	static JObject MyAlliance()
	{
		return Alliances[L(Seed.SelectToken("allianceDiplomacies.allianceId")).ToString()] as JObject;
	}

	static JObject MyAllianceOrFail()
	{
		JObject a = MyAlliance();
		if (a == null)
			throw new BadRequest("not in an alliance");
		return a;
	}

	static JObject AllianceInfoOf(JObject a)
	{
		bool mine = a == MyAlliance();
		return new JObject {
			{ "allianceId", L(a["allianceId"]) }, { "name", a["name"] }, { "description", a["description"] }, { "leaderName", a["leaderName"] },
			{ "hostUserId", L(a["hostUserId"]) }, { "membersCount", mine ? 1 + Others(a).Count : 0 }, { "might", mine ? L(Seed["player"]["might"]) : 0 },
			{ "ranking", 1 }, { "minLevelCanJoin", L(a["minLevel"]) }, { "minMightCanJoin", L(a["minMight"]) },
			{ "userOfficerType", mine ? L(a["officerType"]) : 0 } };
	}

	static JObject DipOf(JObject a)
	{
		return new JObject {
			{ "allianceId", L(a["allianceId"]) }, { "name", a["name"] }, { "host", a["leaderName"] }, { "founderName", a["leaderName"] },
			{ "membersCount", a == MyAlliance() ? 1 : 0 }, { "might", 0 }, { "ranking", 1 } };
	}

	/// <summary>The seed's allianceDiplomacies: the alliance and its friendly and hostile ones.</summary>
	static JObject Diplomacies()
	{
		JObject a = MyAlliance();
		JObject d = new JObject { { "allianceId", a == null ? "0" : a["allianceId"].ToString() } };
		foreach (string kind in new[] { "friendly", "hostile" })
		{
			JArray list = new JArray();
			foreach (JToken id in (a?[kind] as JArray) ?? new JArray())
				if (Alliances[id.ToString()] != null)
					list.Add(DipOf((JObject)Alliances[id.ToString()]));
			d[kind] = list;
		}
		d["friendlyToThem"] = new JArray();
		d["friendlyToYou"] = new JArray();
		Seed["allianceDiplomacies"] = d;
		Node(Seed, "allianceNames");
		if (a != null)
			Seed["allianceNames"]["a" + a["allianceId"]] = a["name"];
		Seed["players"]["u" + Uid]["a"] = d["allianceId"];
		return d;
	}

	static object AllianceCreate(Request r)
	{
		if (MyAlliance() != null)
			return Error("already in an alliance", "3000");
		string name = r.Need("name"), id = NewId().ToString();
		Alliances[id] = new JObject {
			{ "allianceId", id }, { "name", name }, { "description", r.Get("description", string.Empty) }, { "hostUserId", Uid },
			{ "leaderName", PlayerName }, { "minMight", 0 }, { "minLevel", 0 }, { "officerType", 1 },
			{ "friendly", new JArray() }, { "hostile", new JArray() }, { "wall", new JArray() } };
		Seed["allianceDiplomacies"]["allianceId"] = id;
		return Ok(new JObject { { "allianceDiplomacies", Diplomacies() } });
	}

	static JObject Member()
	{
		JObject a = MyAlliance();
		return new JObject {
			{ "userId", L(state["tvuid"]) }, { "name", PlayerName }, { "might", L(Seed["player"]["might"]) }, { "cities", Cities.Count },
			{ "lastLogin", DateTimeOffset.UtcNow.ToString("yyyy-MM-dd HH:mm") }, { "positionType", L(a["officerType"]) } };
	}

	static object AllianceGetInfo(Request r)
	{
		JObject a = MyAlliance();
		JObject reply = new JObject { { "userIsMVP", false }, { "pendingApprovals", new JArray() }, { "allianceDiplomacies", Diplomacies() } };
		if (a != null)
		{
			reply["pendingApprovals"] = (a["requests"] as JArray) ?? new JArray();
			reply["allianceInfo"] = AllianceInfoOf(a);
			reply["members"] = new JArray(Member());
			foreach (JObject m in Others(a))
				((JArray)reply["members"]).Add(m);
		}
		else
			reply["members"] = new JArray();
		return Ok(reply);
	}

	/// <summary>allianceInfo.php: an alliance as the info popup shows it.</summary>
	static object AllianceInfo(Request r)
	{
		JObject a = Alliances[r.Need("allianceId")] as JObject;
		if (a == null)
			throw new BadRequest("no alliance " + r.Get("allianceId"));
		JObject info = AllianceInfoOf(a);
		return Ok(new JObject { { "allianceInfo", new JObject {
			{ "allianceId", info["allianceId"] }, { "allianceName", a["name"] }, { "leaderName", a["leaderName"] }, { "number", info["membersCount"] },
			{ "ranking", 1 }, { "might", info["might"] }, { "descript", a["description"] }, { "mightLimit", L(a["minMight"]) }, { "levelLimit", L(a["minLevel"]) } } } });
	}

	static object AllianceGetOtherInfo(Request r)
	{
		string search = r.Get("searchName", string.Empty);
		JArray list = new JArray();
		foreach (JProperty p in Alliances.Properties())
			if (((string)p.Value["name"]).IndexOf(search, StringComparison.OrdinalIgnoreCase) >= 0)
				list.Add(AllianceInfoOf((JObject)p.Value));
		return Ok(new JObject { { "alliancesInfo", list }, { "currentPage", 1 }, { "noOfPages", 1 } });
	}

	static object AllianceSearch(Request r)
	{
		string name = r.Need("name");
		JArray list = new JArray();
		foreach (JProperty p in Alliances.Properties())
			if (((string)p.Value["name"]).IndexOf(name, StringComparison.OrdinalIgnoreCase) >= 0)
				list.Add(DipOf((JObject)p.Value));
		return Ok(new JObject { { "alliances", list } });
	}

	/// <summary>The player joins (as a member) an alliance that has nobody: one the player founded and left. Another
	/// player's alliance keeps the request (its requests: [{userId, name, might, subject, message}]) for its chancellor,
	/// as the player's alliance keeps those of others (its pendingApprovals).</summary>
	static object AllianceJoin(Request r)
	{
		JObject a = Alliances[r.Need("allianceId")] as JObject;
		if (a == null)
			throw new BadRequest("no alliance " + r.Get("allianceId"));
		if (MyAlliance() != null)
			return Error("already in an alliance", "3000");
		if (a["hostUserId"].ToString() != Uid)
		{
			JArray requests = (a["requests"] as JArray) ?? (JArray)(a["requests"] = new JArray());
			requests.Add(new JObject { { "userId", L(state["tvuid"]) }, { "name", PlayerName }, { "might", L(Seed["player"]["might"]) },
				{ "subject", r.Get("subject", string.Empty) }, { "message", r.Get("message", string.Empty) } });
			return Ok(new JObject());
		}
		a["officerType"] = 4;
		Seed["allianceDiplomacies"]["allianceId"] = a["allianceId"].ToString();
		Diplomacies();
		return Ok(new JObject());
	}

	/// <summary>The requests to join the player's alliance of those players (userIds, comma-separated) are answered: "approve"
	/// makes them members, "reject" turns them away.</summary>
	static object AlliancePendingAction(Request r)
	{
		JObject a = MyAllianceOrFail();
		string action = r.Need("action");
		List<string> ids = new List<string>(r.Need("userIds").Split(','));
		foreach (JToken q in new List<JToken>((a["requests"] as JArray) ?? new JArray()))
		{
			if (!ids.Contains(q["userId"].ToString()))
				continue;
			q.Remove();
			if (action == "approve")
				((JArray)(a["members"] ?? (a["members"] = new JArray()))).Add(new JObject {
					{ "userId", q["userId"] }, { "name", q["name"] }, { "might", L(q["might"]) }, { "cities", Math.Max(1, L(q["cities"])) },
					{ "lastLogin", DateTimeOffset.UtcNow.ToString("yyyy-MM-dd HH:mm") }, { "positionType", 4 } }); // 4: a member
		}
		return Ok(new JObject());
	}

	static object AllianceLeave(Request r)
	{
		MyAllianceOrFail();
		Seed["allianceDiplomacies"]["allianceId"] = "0";
		Diplomacies();
		return Ok(new JObject());
	}

	/// <summary>Another member of the player's alliance (state: the alliance's members) leaves it.</summary>
	static object AllianceRemoveMember(Request r)
	{
		MyAllianceOrFail();
		JObject m = OtherMember(r.Need("userId"));
		if (m == null)
			return Error("no member " + r.Need("userId"), "404");
		m.Remove();
		return Ok(new JObject());
	}

	/// <summary>The alliance handed over: that member is its chancellor, and the player leaves it (as the client does).</summary>
	static object AllianceNewChancellor(Request r)
	{
		MyAllianceOrFail();
		JObject m = OtherMember(r.Need("userId"));
		if (m == null)
			return Error("no member " + r.Need("userId"), "404");
		m["positionType"] = 1;
		return AllianceLeave(r);
	}

	static object AllianceSetPosition(Request r)
	{
		JObject a = MyAllianceOrFail(), m = OtherMember(r.Need("userId"));
		if (m != null)
		{
			m["positionType"] = r.NeedInt("position");
			return Ok(new JObject());
		}
		Me(r);
		a["officerType"] = r.NeedInt("position");
		return Ok(new JObject());
	}

	static object AllianceSetMVP(Request r)
	{
		MyAllianceOrFail();
		Me(r);
		return Ok(new JObject());
	}

	/// <summary>allianceIds (comma-separated) become friendly (1), hostile (2) or neutral (0).</summary>
	static object AllianceSetDiplomacies(Request r)
	{
		JObject a = MyAllianceOrFail();
		int status = r.NeedInt("status");
		foreach (string id in r.Need("allianceIds").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
		{
			foreach (string kind in new[] { "friendly", "hostile" })
				foreach (JToken t in new List<JToken>((JArray)a[kind]))
					if (t.ToString() == id)
						t.Remove();
			if (status == 1 || status == 2)
				((JArray)a[status == 1 ? "friendly" : "hostile"]).Add(id);
		}
		return Ok(new JObject { { "allianceDiplomacies", Diplomacies() } });
	}

	/// <summary>The alliance's other members (those the chancellor may hand it to): userId (a string, as the
	/// hand-over reads it), displayName, might.</summary>
	static object AllianceMemberNames(Request r)
	{
		JArray members = new JArray();
		foreach (JObject m in Others(MyAllianceOrFail()))
			members.Add(new JObject { { "userId", m["userId"].ToString() }, { "displayName", m["name"] }, { "might", m["might"] } });
		return Ok(new JObject { { "members", members } });
	}

	static object AllianceDescription(Request r)
	{
		MyAllianceOrFail()["description"] = r.Need("description");
		return Ok(new JObject());
	}

	static object AllianceJoinLimit(Request r)
	{
		JObject a = MyAllianceOrFail();
		a["minMight"] = L(r.Need("minMight"));
		a["minLevel"] = r.NeedInt("minLevel");
		return Ok(new JObject());
	}

	/// <summary>A letter to one player (type "user": toIds his userId) goes as a letter does (Post); one to the alliance
	/// reaches its members' inboxes (the player's).</summary>
	static object AllianceSendMessage(Request r)
	{
		if (r.Need("type") == "user")
			return Post(r.Need("toIds"), r.Get("subject", string.Empty), r.Get("message", string.Empty));
		MyAllianceOrFail();
		Deliver(r.Get("subject", string.Empty), r.Get("message", string.Empty), 2);
		return Ok(new JObject());
	}

	/// <summary>The alliance's wall: get, post (content) or clear (the posts from that id on).</summary>
	static object AllianceWall(Request r)
	{
		JArray wall = (JArray)MyAllianceOrFail()["wall"];
		string action = r.Need("action");
		if (action == "post")
			wall.Insert(0, new JObject { { "id", NewId() }, { "author", PlayerName }, { "content", r.Need("content") }, { "time", Now() } });
		else if (action == "clear")
			foreach (JToken post in new List<JToken>(wall))
				if (L(post["id"]) >= L(r.Get("from")))
					post.Remove();
		return Ok(new JObject { { "posts", wall } });
	}

	#endregion

	#region chat

	/// <summary>The chat lines (state.chats): {id, channel 1 global, 2 alliance, 5 officers, userId, name, message, time, additionalInfo};
	/// the whispers (channel 3) are the private lines that others wrote to the player (state.privateChats).</summary>
	static object GetChat(Request r)
	{
		JObject news = new JObject(), next = new JObject(), known = KnownPlayers();
		JObject a = MyAlliance();
		for (int ch = 1; ch <= 5; ch++)
		{
			long from = L(r.Get("c" + ch)), newest = from;
			JArray lines = new JArray();
			foreach (JObject c in List(ch == 3 ? "privateChats" : "chats"))
			{
				if (ch != 3 && L(c["channel"]) != ch || L(c["id"]) <= from)
					continue;
				newest = Math.Max(newest, L(c["id"]));
				string writer = (string)(c["userId"] ?? c["from"]);
				if (writer == Uid || ch == 3 && ((string)c["to"] != Uid || known[writer] == null))
					continue;
				lines.Add(new JArray(c["name"] ?? known[writer]["name"], string.Empty, string.Empty, c["message"], writer, "0", L(c["id"]), L(c["time"]),
					a == null ? 0 : L(a["allianceId"]), AllianceName(), 0, c["additionalInfo"] ?? string.Empty));
			}
			news[ch.ToString()] = lines;
			next[ch.ToString()] = newest;
		}
		return Ok(new JObject { { "resmicrotime", Now() }, { "data", new JObject {
			{ "newChats", news }, { "nextNewests", next }, { "allianceOfficer", Officers() }, { "mvp", new JObject { { "dat", new JArray() } } } } } });
	}

	static JObject Officers()
	{
		JObject a = MyAlliance();
		JObject o = new JObject { { "mvp", 0 } };
		if (a != null)
			o[Uid] = a["officerType"].ToString();
		return o;
	}

	/// <summary>A line to a channel; a whisper (3) is a private line to the player it names (toName), if the state knows
	/// him (recipientId 0: no such player), who is not online.</summary>
	static object SendChat(Request r)
	{
		int ch = r.NeedInt("type");
		string comment = r.Need("comment");
		if ((ch == 2 || ch == 5) && MyAlliance() == null)
			return Error("not in an alliance", "3000");
		if (ch == 3)
		{
			string reader = PlayerId(r.Get("toName", string.Empty));
			return Ok(new JObject { { "data", new JObject {
				{ "recipientId", L(reader) }, { "online", reader == Uid ? 1 : 0 }, { "newChatId", reader == null ? 0 : PrivateLine(reader, comment) } } } });
		}
		List("chats").Add(new JObject {
			{ "id", NewId() }, { "channel", ch }, { "userId", Uid }, { "name", PlayerName }, { "message", comment },
			{ "time", Now() }, { "additionalInfo", r.Get("additionalInfo", string.Empty) } });
		JObject reply = new JObject();
		if (ch == 2 || ch == 5)
			reply["allianceOfficer"] = Officers();
		return Ok(reply);
	}

	/// <summary>The userId of the player with that name: the player or one the state knows; null if none.</summary>
	static string PlayerId(string name)
	{
		if (string.Equals(name, PlayerName, StringComparison.OrdinalIgnoreCase))
			return Uid;
		foreach (JProperty p in KnownPlayers().Properties())
			if (string.Equals((string)p.Value["name"], name, StringComparison.OrdinalIgnoreCase))
				return p.Name;
		return null;
	}

	/// <summary>The maintenance chat (state.maintenanceChat): get gives the lines after chatId, send adds one.</summary>
	static object MaintenanceChat(Request r)
	{
		JArray lines = List("maintenanceChat");
		string author = r.Get("author", string.Empty);
		if (author.Length == 0)
			author = PlayerName;
		if (r.Need("act") == "send")
		{
			lines.Add(new JObject { { "id", NewId() }, { "author", author }, { "content", r.Need("comment") }, { "time", Now() } });
			return Ok(new JObject());
		}
		long from = L(r.Get("chatId")), newest = from;
		JArray entry = new JArray();
		foreach (JObject line in lines)
			if (L(line["id"]) > from)
			{
				entry.Add(line);
				newest = Math.Max(newest, L(line["id"]));
			}
		return Ok(new JObject {
			{ "chatId", newest.ToString() }, { "author", author }, { "serverId", L(state["worldId"]) }, { "maintenanceOver", "0" },
			{ "interval", 10 }, { "entry", entry } });
	}

	/// <summary>Private chat (state.privateChats: {id, from, to (userIds), message, time}). list gives the lines that others
	/// the state knows wrote to the player, by writer (players: {playerName, allianceName}; data: {newChats: {id: [message,
	/// time]}}), after the newest line the client has of each conversation (recipient<i>, chatId<i>); detail gives one
	/// writer's after lastChatId; send keeps the player's line; delete forgets the conversations up to the line named.</summary>
	static object PrivateChat(Request r)
	{
		string type = r.Need("type");
		if (type == "send")
			return Ok(new JObject { { "recipient", r.NeedInt("recipient") }, { "chatId", PrivateLine(r.Need("recipient"), r.Need("comment")) } });
		JObject known = KnownPlayers();
		if (type == "detail")
		{
			string other = r.Need("userId");
			if (known[other] == null)
				throw new BadRequest("no player " + other);
			return Ok(new JObject { { "userId", L(other) }, { "displayName", known[other]["name"] }, { "allianceName", known[other]["allianceName"] },
				{ "data", PrivateLines(other, L(r.Get("lastChatId"))) } });
		}
		Dictionary<string, long> upTo = new Dictionary<string, long>();
		for (int i = 0; i < r.Int(type == "delete" ? "deleteCount" : "conversationCount"); i++)
			upTo[r.Need("recipient" + i)] = L(r.Get("chatId" + i));
		if (type == "delete")
		{
			foreach (JToken line in new List<JToken>(List("privateChats")))
			{
				string other = (string)line["from"] == Uid ? (string)line["to"] : (string)line["to"] == Uid ? (string)line["from"] : null;
				if (other != null && upTo.ContainsKey(other) && L(line["id"]) <= upTo[other])
					line.Remove();
			}
			return Ok(new JObject());
		}
		if (type != "list")
			throw new BadRequest("unknown type " + type);
		JObject players = new JObject(), data = new JObject();
		foreach (JProperty p in known.Properties())
		{
			JObject lines = PrivateLines(p.Name, upTo.ContainsKey(p.Name) ? upTo[p.Name] : 0);
			if (lines.Count == 0)
				continue;
			players[p.Name] = new JObject { { "playerName", p.Value["name"] }, { "allianceName", p.Value["allianceName"] } };
			data[p.Name] = new JObject { { "newChats", lines } };
		}
		return Ok(new JObject { { "players", players }, { "data", data } });
	}

	/// <summary>The lines that player wrote to the player after line id after: {id: [message, time]}.</summary>
	static JObject PrivateLines(string writer, long after)
	{
		JObject lines = new JObject();
		foreach (JObject line in List("privateChats"))
			if ((string)line["from"] == writer && (string)line["to"] == Uid && L(line["id"]) > after)
				lines[line["id"].ToString()] = new JArray(line["message"], L(line["time"]));
		return lines;
	}

	/// <summary>The player's private line to another player (userId) is kept; its id.</summary>
	static long PrivateLine(string to, string message)
	{
		long id = NewId();
		List("privateChats").Add(new JObject { { "id", id }, { "from", Uid }, { "to", to }, { "message", message }, { "time", Now() } });
		return id;
	}

	/// <summary>state.blocked / the seed's ignoreList: the players the player blocks (their mail) or ignores (their chat).</summary>
	static object BlockUserList(Request r)
	{
		JArray list = new JArray();
		foreach (JProperty p in Node(state, "blocked").Properties())
			list.Add(new JObject { { "blockedUserId", L(p.Name) }, { "displayName", p.Value } });
		return Ok(new JObject { { "list", list } });
	}

	static object UnblockUser(Request r)
	{
		Node(state, "blocked").Remove(r.Need("userId"));
		return Ok(new JObject());
	}

	/// <summary>A player reported as abusive (from his chat line: chatType, chatId) is kept in state.abuseReports.</summary>
	static object ReportUser(Request r)
	{
		UserOf(r);
		List("abuseReports").Add(new JObject { { "userId", r.Need("userId") }, { "chatType", r.Get("chatType") }, { "chatId", r.Get("chatId") }, { "time", Now() } });
		return Ok(new JObject());
	}

	static object IgnoreUserList(Request r)
	{
		JArray list = new JArray();
		foreach (JProperty p in Node(Seed, "ignoreList").Properties())
			list.Add(new JObject { { "ignoredUserId", L(p.Value["ignoreUserId"]) }, { "displayName", p.Value["displayName"] } });
		return Ok(new JObject { { "list", list } });
	}

	static object IgnoreUser(Request r)
	{
		string id = r.Need("userId");
		JObject list = Node(Seed, "ignoreList");
		if (r.Need("ignore") == "1")
			list["u" + id] = new JObject { { "ignoreUserId", id }, { "displayName", UserOf(r)["name"] } };
		else
			list.Remove("u" + id);
		return Ok(new JObject());
	}

	/// <summary>An action on letters (messageId: their ids, comma-separated): blockUser blocks their writers, delete removes them.</summary>
	static object MessageAction(Request r)
	{
		string act = r.Need("act"), box = r.Get("boxType", "inbox");
		List<JObject> letters = new List<JObject>();
		foreach (string id in r.Need("messageId").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
			letters.Add(Letter(box, id));
		if (letters.Count == 0)
			throw new BadRequest("no message");
		foreach (JObject letter in letters)
			if (act == "blockUser")
				Node(state, "blocked")[(string)letter["userId"]] = letter["displayName"];
			else if (act == "delete")
				letter.Remove();
			else
				throw new BadRequest("unknown act " + act);
		return Ok(new JObject { { "displayName", letters[0]["displayName"] } });
	}

	#endregion

	#region mail and reports

	/// <summary>state.mail: inbox / outbox (letter headers with their body), report (reports), and newInbox /
	/// newOutbox / newReport while there is something the client has not fetched.</summary>
	static JArray Box(string box)
	{
		JObject mail = Node(state, "mail");
		JArray a = mail[box] as JArray;
		if (a == null)
			mail[box] = a = new JArray();
		return a;
	}

	/// <summary>A letter of the box; the inbox's system letters (isSys 1, numbered apart) are the box "system", or the inbox's with sys.</summary>
	static JObject Letter(string box, string id, bool sys = false)
	{
		sys = sys || box == "system";
		foreach (JObject m in Box(box == "system" ? "inbox" : box))
			if ((string)(m["messageId"] ?? m["rid"]) == id && (box == "outbox" || box == "report" || L(m["isSys"]) == (sys ? 1 : 0)))
				return m;
		throw new BadRequest("no message " + id);
	}

	/// <summary>A letter from the player into the player's inbox (type 0 letter, 2 alliance letter).</summary>
	static void Deliver(string subject, string body, int type)
	{
		string id = NewId().ToString();
		Box("inbox").Add(new JObject {
			{ "messageId", id }, { "messageType", type }, { "messageRead", 0 }, { "displayName", PlayerName }, { "allianceName", AllianceName() },
			{ "subject", subject }, { "unixTime", Now() }, { "userId", Uid }, { "isSystemUser", 0 }, { "isSys", 0 }, { "body", body } });
		Node(state, "mail")["newInbox"] = true;
	}

	/// <summary>The headers after fromId (inbox: the system letters when isSys is 1, else the players').</summary>
	static object GetMessageHeaders(Request r)
	{
		string box = r.Need("boxType");
		if (box != "inbox" && box != "outbox" && box != "report")
			throw new BadRequest("no box " + box);
		long from = L(r.Get("fromId"));
		JArray headers = new JArray();
		foreach (JObject m in Box(box))
		{
			if (L(m["messageId"] ?? m["rid"]) <= from || box == "inbox" && L(m["isSys"]) != L(r.Get("isSys")))
				continue;
			JObject h = (JObject)m.DeepClone();
			h.Remove("body");
			headers.Add(h);
		}
		Node(state, "mail").Remove(box == "inbox" ? "newInbox" : box == "outbox" ? "newOutbox" : "newReport");
		return Ok(new JObject { { "messages", headers } });
	}

	static object ViewMessage(Request r)
	{
		JObject m = Letter(r.Need("boxType"), r.Need("messageId"), r.Get("isSys") == "1");
		m["messageRead"] = 1;
		return Ok(new JObject { { "messageBody", m["body"] }, { "isInvitation", 0 }, { "destination", string.Empty }, { "displayTxt", string.Empty } });
	}

	/// <summary>A report as it was written (the scouts' reports: ScoutReport; the marches fight no battles).</summary>
	static object ViewReport(Request r)
	{
		JObject m = Letter("report", r.Need("rid"));
		m["messageRead"] = 1;
		return Ok((JObject)m.DeepClone());
	}

	/// <summary>A letter to a player by name (toName): the player himself or one the state knows.</summary>
	static object SendMessage(Request r)
	{
		string to = r.Need("toName"), id = PlayerId(to);
		if (id == null)
			return Error("no player " + to, "404");
		return Post(id, r.Get("subject", string.Empty), r.Get("message", string.Empty));
	}

	/// <summary>A letter to a player (userId: the player himself or one the state knows): into the outbox, headed with the
	/// reader's name, and into the inbox when the reader is the player.</summary>
	static JObject Post(string to, string subject, string body)
	{
		JObject reader = to == Uid ? GeneralInfo() : KnownPlayers()[to] as JObject;
		if (reader == null)
			return Error("no player " + to, "404");
		if (to == Uid)
			Deliver(subject, body, 0);
		Box("outbox").Add(new JObject {
			{ "messageId", NewId().ToString() }, { "messageType", 0 }, { "messageRead", 1 }, { "displayName", reader["name"] }, { "allianceName", reader["allianceName"] },
			{ "subject", subject }, { "unixTime", Now() }, { "userId", to }, { "isSystemUser", 0 }, { "body", body } });
		Node(state, "mail")["newOutbox"] = true;
		return Ok(new JObject());
	}

	#endregion

	#region bookmarks

	/// <summary>state.bookmarks: [{id, name, x, y, favorite, friendly, hostile}].</summary>
	static object GetBookmarks(Request r)
	{
		return Ok(new JObject { { "bookmarks", List("bookmarks") } });
	}

	/// <summary>The bookmarks named by ids (comma lists in the same order) take their names and flags.</summary>
	static object SetBookmarks(Request r)
	{
		string[] ids = r.Need("ids").Split(','), names = r.Get("names", string.Empty).Split(','),
			fav = r.Get("favorite", string.Empty).Split(','), friend = r.Get("friendly", string.Empty).Split(','), foe = r.Get("hostile", string.Empty).Split(',');
		for (int i = 0; i < ids.Length; i++)
			foreach (JObject b in List("bookmarks"))
				if (b["id"].ToString() == ids[i])
				{
					if (i < names.Length)
						b["name"] = names[i];
					b["favorite"] = i < fav.Length && fav[i] == "1";
					b["friendly"] = i < friend.Length && friend[i] == "1";
					b["hostile"] = i < foe.Length && foe[i] == "1";
				}
		return Ok(new JObject());
	}

	/// <summary>A new bookmark (name, x, y), untagged; the reply carries it.</summary>
	static object AddBookmark(Request r)
	{
		JObject b = new JObject { { "id", NewId() }, { "name", r.Need("name") }, { "x", r.Need("x") }, { "y", r.Need("y") },
			{ "favorite", false }, { "friendly", false }, { "hostile", false } };
		List("bookmarks").Add(b);
		return Ok(new JObject { { "bookmark", b } });
	}

	static object DeleteBookmarks(Request r)
	{
		List<string> ids = new List<string>(r.Need("ids").Split(','));
		foreach (JToken b in new List<JToken>(List("bookmarks")))
			if (ids.Contains(b["id"].ToString()))
				b.Remove();
		return Ok(new JObject());
	}

	#endregion

	/// <summary>The push service's JSON-RPC 2.0 endpoint (iosPing, iosPingTest): the raw body is one call,
	/// answered with result true; the device token it sends is kept.</summary>
	static object Push(Request r)
	{
		JObject call;
		try
		{
			call = JObject.Parse(r.body);
		}
		catch (JsonException)
		{
			call = null;
		}
		if (call == null || call["method"] == null)
			return new JObject { { "jsonrpc", "2.0" }, { "id", null }, { "error", new JObject { { "code", -32700 }, { "message", "parse error" } } } };
		JArray ps = call["params"] as JArray;
		if (ps != null && ps.Count > 0)
			state["pushToken"] = ps[0];
		return new JObject { { "jsonrpc", "2.0" }, { "id", call["id"] }, { "result", true } };
	}
}
