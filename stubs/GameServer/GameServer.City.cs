// Stands in for the game's server (see GameServer.cs): the city's actions. Buildings, troops and wall
// defences, research, speed-ups, the castle's orders, quests, knights and the workshop. Times and
// costs come from the bundled game data (building, troop, d); the client checks requirements.
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

public partial class GameServer
{
	static void RegisterCity()
	{
		handlers["construct"] = Construct;
		handlers["instantBuild"] = InstantBuild;
		handlers["deleteBuilding"] = DeleteBuilding;
		handlers["cancelConstruction"] = CancelConstruction;
		handlers["destruct"] = Destruct;
		handlers["upgradeBuilding"] = UpgradeBuilding;
		handlers["train"] = Train;
		handlers["cancelTraining"] = CancelTraining;
		handlers["dismissUnits"] = DismissUnits;
		handlers["fortify"] = Fortify;
		handlers["cancelFortify"] = CancelFortify;
		handlers["research"] = Research;
		handlers["speedupUseGems"] = SpeedupUseGems;
		handlers["speedupConstruction"] = SpeedupItem;
		handlers["speedupResearch"] = SpeedupItem;
		handlers["speedupTraining"] = SpeedupItem;
		handlers["speedupFortifying"] = SpeedupItem;
		handlers["speedupMarch"] = SpeedupItem;
		handlers["speedupTile"] = SpeedupItem;
		handlers["speedupScout"] = SpeedupItem;
		handlers["changeSanctuary"] = ChangeSanctuary;
		handlers["raiseGold"] = RaiseGold;
		handlers["changeTax"] = ChangeTax;
		handlers["increaseHappiness"] = IncreaseHappiness;
		handlers["chariotRace"] = IncreaseHappiness;
		handlers["quest"] = Quest;
		handlers["claimLevelUp"] = ClaimLevelUp;
		handlers["fteFinish"] = FteFinish;
		handlers["knightExpBoost"] = KnightExp;
		handlers["knightLevelUp"] = KnightExp;
		handlers["assignKnight"] = AssignKnight;
		handlers["unassignKnight"] = UnassignKnight;
		handlers["hireknight"] = HireKnight;
		handlers["craft"] = Craft;
		handlers["studyRecipe"] = StudyRecipe;
	}

	static JObject WithCity(string cid, JObject fields)
	{
		fields["updateSeed"] = CityUpdate(cid);
		return Ok(fields);
	}

	/// <summary>Resources 0-4 of a cost times n (population is not spent on buildings and research); what the city lacks of
	/// a cost taken leaves none.</summary>
	static void PayRes(string cid, JToken cost, long n, int sign)
	{
		for (int i = 0; cost != null && i <= 4; i++)
			AddRes(cid, i, sign * n * L(cost["a" + i]));
	}

	/// <summary>The items a requirement uses up (r8_<item>: count), and for troops the troops (r20_<troop>).</summary>
	static void UseReqs(string cid, JToken req, long n, int sign)
	{
		if (req == null)
			return;
		foreach (JProperty p in ((JObject)req).Properties())
		{
			if (p.Name.StartsWith("r8_"))
				AddItem(long.Parse(p.Name.Substring(3)), sign * n * L(p.Value));
			else if (p.Name.StartsWith("r20_"))
				AddUnits(cid, long.Parse(p.Name.Substring(4)), sign * n * L(p.Value));
		}
	}

	#region buildings

	static JToken BuildingLevel(long type, long level)
	{
		return Table("building").SelectToken("b" + type + ".l" + level);
	}

	static JArray BuildQueue(string cid)
	{
		JArray q = Seed["queue_con"]["city" + cid] as JArray;
		if (q == null)
			Seed["queue_con"]["city" + cid] = q = new JArray();
		return q;
	}

	/// <summary>A build or upgrade to level lv: the building data's time and cost; a new building gets its id and a level 0 slot.</summary>
	static object Construct(Request r)
	{
		string cid = CityOf(r);
		int pos = r.NeedInt("pos"), lv = r.NeedInt("lv"), type = r.NeedInt("type");
		JToken data = BuildingLevel(type, lv);
		if (data == null)
			throw new BadRequest("no building " + type + " level " + lv);
		string bid = lv > 1 ? r.Need("bid") : NewId().ToString();
		long now = Now(), time = L(data["time"]);
		PayRes(cid, data["cost"], 1, -1);
		UseReqs(cid, data["req"], 1, -1);
		if (lv == 1)
			Node(Seed["buildings"] as JObject, "city" + cid)["pos" + pos] = new JArray(type.ToString(), "0", pos.ToString(), bid);
		BuildQueue(cid).Add(new JArray(type, lv, L(bid), now, now + time, 0, 0, 0, 0, pos, lv - 1));
		return WithCity(cid, new JObject {
			{ "buildingId", bid }, { "timeNeeded", time }, { "reqmicrotime", now }, { "resmicrotime", now },
			{ "help_cur", 0 }, { "help_max", 0 } });
	}

	/// <summary>Built at once for gems: the level's cost is taken from what the city holds, the gems pay for the time and
	/// what the city lacks (as the client prices it).</summary>
	static object InstantBuild(Request r)
	{
		string cid = CityOf(r);
		int pos = r.NeedInt("pos"), lv = r.NeedInt("lv"), type = r.NeedInt("type");
		if (BuildingLevel(type, lv) == null)
			throw new BadRequest("no building " + type + " level " + lv);
		string bid = lv > 1 ? r.Need("bid") : NewId().ToString();
		AddGems(-r.NeedInt("gems"));
		PayRes(cid, BuildingLevel(type, lv)["cost"], 1, -1);
		UseReqs(cid, BuildingLevel(type, lv)["req"], 1, -1);
		Node(Seed["buildings"] as JObject, "city" + cid)["pos" + pos] = new JArray(type.ToString(), lv.ToString(), pos.ToString(), bid);
		CityFigures(cid);
		return WithCity(cid, new JObject { { "buildingId", bid }, { "isWorldGem", false } });
	}

	/// <summary>Taking a building down takes its level's build time; lv is the level below the current one.</summary>
	static object DeleteBuilding(Request r)
	{
		string cid = CityOf(r);
		int pos = r.NeedInt("pos"), lv = r.NeedInt("lv"), type = r.NeedInt("type");
		JArray b = Seed.SelectToken("buildings.city" + cid + ".pos" + pos) as JArray;
		if (b == null)
			throw new BadRequest("no building at " + pos);
		long now = Now(), time = L(BuildingLevel(type, lv + 1)?["time"]);
		BuildQueue(cid).Add(new JArray(type, 0, L(b[3]), now, now + time, 0, 0, 0, 0, pos, lv + 1));
		return WithCity(cid, new JObject { { "buildingId", (string)b[3] }, { "timeNeeded", time } });
	}

	/// <summary>The job on the slot ends: a building still to be built goes, an upgrade gives back half its cost.</summary>
	static object CancelConstruction(Request r)
	{
		string cid = CityOf(r);
		int pos = r.NeedInt("pos");
		foreach (JArray job in new List<JToken>(BuildQueue(cid)))
		{
			if (L(job[9]) != pos)
				continue;
			JArray b = Seed.SelectToken("buildings.city" + cid + ".pos" + pos) as JArray;
			if (b != null && L(b[1]) == 0)
				b.Parent.Remove();
			else if (L(job[1]) > 0)
				for (int i = 0; i <= 4; i++)
					AddRes(cid, i, L(BuildingLevel(L(job[0]), L(job[1]))?["cost"]?["a" + i]) / 2);
			job.Remove();
			return Ok(new JObject());
		}
		throw new BadRequest("nothing built at " + pos);
	}

	/// <summary>Destroyed at once with item 9.</summary>
	static object Destruct(Request r)
	{
		string cid = CityOf(r);
		JObject city = Node(Seed["buildings"] as JObject, "city" + cid);
		if (city["pos" + r.Need("pos")] == null)
			throw new BadRequest("no building at " + r.Get("pos"));
		city.Remove("pos" + r.Get("pos"));
		AddItem(9, -1);
		CityFigures(cid);
		return Ok(new JObject());
	}

	// The upgrade cores (items 48000, 48010, 48020, 48030) -> the building type they raise.
	static readonly int[][] CORES = { new[] { 48000, 13 }, new[] { 48010, 15 }, new[] { 48020, 7 }, new[] { 48030, 17 } };

	/// <summary>An upgrade core raises the city's highest building of its type by a level.</summary>
	static object UpgradeBuilding(Request r)
	{
		string cid = CityOf(r, "cityId");
		int item = r.NeedInt("itemId"), type = -1;
		foreach (int[] c in CORES)
			if (c[0] == item)
				type = c[1];
		JArray best = null;
		foreach (JArray b in Buildings(cid))
			if (L(b[0]) == type && (best == null || L(b[1]) > L(best[1])))
				best = b;
		if (best == null)
			return Error("no building for item " + item, "3000");
		best[1] = (L(best[1]) + 1).ToString();
		AddItem(item, -1);
		CityFigures(cid);
		return Ok(new JObject { { "info", new JObject {
			{ "buildingId", L(best[3]) }, { "buildingPosition", L(best[2]) }, { "buildingType", type },
			{ "buildingLevel", L(best[1]) }, { "buildingStatus", 0 }, { "cityId", long.Parse(cid) } } } });
	}

	#endregion

	#region troops and wall defences

	/// <summary>Barracks.trainTime without the knight's and research bonuses: the troop's time times quant over
	/// the barracks ((level + 9) / 10 each) and the stable, workshop or blacksmith (0.1 a level).</summary>
	static long TrainTime(string cid, int unit, long quant)
	{
		double barracks = 0;
		foreach (JArray b in Buildings(cid))
			if (L(b[0]) == 13)
				barracks += (L(b[1]) + 9) / 10.0;
		if (barracks == 0)
			return 1;
		int helper = unit == 7 || unit == 8 ? 17 : unit == 1 || unit == 9 || unit == 10 || unit == 11 ? 16 : 15;
		return Math.Max(1, (long)Math.Ceiling(L(Troop(false, unit)?["time"]) * quant / (barracks * (1 + MaxLevel(cid, helper) * 0.1))));
	}

	/// <summary>A batch in a free slot starts when the city's other batches are done.</summary>
	static JObject StartBatch(string cid, bool fort, int type, long quant, string slotId, long time)
	{
		JObject queue = (JObject)Seed[fort ? "fortify_queue" : "training_queue"]["c" + cid];
		JObject slot = queue?[(fort ? "f" : "t") + slotId] as JObject;
		if (slot == null)
			throw new BadRequest("no slot " + slotId);
		long start = Now();
		foreach (JProperty p in queue.Properties())
			start = Math.Max(start, L(p.Value["eta"]));
		JToken data = Troop(fort, type);
		Pay(cid, data["cost"], quant, -1);
		UseReqs(cid, data["req"], quant, -1);
		slot["type"] = type.ToString();
		slot["quant"] = quant.ToString();
		slot["ticker"] = start.ToString();
		slot["eta"] = (start + time).ToString();
		slot["needed"] = time.ToString();
		slot["progress"] = "0";
		slot["status"] = "1";
		slot["canCancel"] = "1";
		return new JObject { { "initTS", start.ToString() }, { "timeNeeded", time }, { "status", 1 }, { "canCancel", 1 } };
	}

	static object Train(Request r)
	{
		string cid = CityOf(r);
		int type = r.NeedInt("type"), quant = r.NeedInt("quant");
		if (Troop(false, type) == null)
			throw new BadRequest("no unit " + type);
		long time = TrainTime(cid, type, quant);
		if (r.Int("itemId") == 36)
		{
			time = (long)(time * 0.7f);
			AddItem(36, -1);
		}
		JObject reply = StartBatch(cid, false, type, quant, r.Need("slotId"), time);
		reply["trainingId"] = r.NeedInt("slotId");
		return WithCity(cid, reply);
	}

	static object Fortify(Request r)
	{
		string cid = CityOf(r);
		int type = r.NeedInt("type"), quant = r.NeedInt("quant");
		if (Troop(true, type) == null)
			throw new BadRequest("no defence " + type);
		long time = Math.Max(1, L(Troop(true, type)["time"]) * quant);
		JObject reply = StartBatch(cid, true, type, quant, r.Need("slotId"), time);
		reply["ticksNeeded"] = time;
		reply["fortifyId"] = r.NeedInt("slotId");
		return WithCity(cid, reply);
	}

	/// <summary>The batch stops; half of its resources and the troops it used come back, the batches after it move up.</summary>
	static object StopBatch(Request r, bool fort, string idField)
	{
		string cid = CityOf(r);
		JObject queue = (JObject)Seed[fort ? "fortify_queue" : "training_queue"]["c" + cid];
		JObject slot = queue?[(fort ? "f" : "t") + r.Need(idField)] as JObject;
		if (slot == null || L(slot["quant"]) <= 0)
			throw new BadRequest("no batch " + r.Get(idField));
		long type = L(slot["type"]), quant = L(slot["quant"]), now = Now(), eta = L(slot["eta"]);
		long gain = Math.Min(eta - L(slot["ticker"]), eta - now);
		for (int i = 0; i <= 4; i++)
			AddRes(cid, i, L(Troop(fort, type)?["cost"]?["a" + i]) * quant / 2);
		UseReqs(cid, Troop(fort, type)?["req"], quant, 1);
		slot["quant"] = "0";
		slot["eta"] = slot["status"] = (now - 10).ToString();
		foreach (JProperty p in queue.Properties())
			if (L(p.Value["ticker"]) >= eta)
			{
				p.Value["ticker"] = (L(p.Value["ticker"]) - gain).ToString();
				p.Value["eta"] = (L(p.Value["eta"]) - gain).ToString();
			}
		return WithCity(cid, new JObject());
	}

	static object CancelTraining(Request r)
	{
		return StopBatch(r, false, "trainingId");
	}

	static object CancelFortify(Request r)
	{
		return StopBatch(r, true, "queueId");
	}

	static object DismissUnits(Request r)
	{
		string cid = CityOf(r);
		int type = r.NeedInt("type"), quant = r.NeedInt("quant");
		AddUnits(cid, type, -quant);
		AddMight(-L(Troop(false, type)?.SelectToken("attr.10")) * quant);
		return Ok(new JObject());
	}

	#endregion

	#region research and speed-ups

	/// <summary>Research of a level: the research data's time and cost (d: researchData.t<tech>.l<level>), or at once for gems
	/// (the cost is taken from what the city holds, as an instant build's).</summary>
	static object Research(Request r)
	{
		string cid = CityOf(r);
		int tid = r.NeedInt("tid"), lv = r.NeedInt("lv");
		JToken data = Table("d").SelectToken("researchData.t" + tid + ".l" + lv);
		if (data == null)
			throw new BadRequest("no research " + tid + " level " + lv);
		if (r.Get("instant") == "1")
		{
			AddGems(-r.NeedInt("gems"));
			PayRes(cid, data["cost"], 1, -1);
			UseReqs(cid, data["req"], 1, -1);
			Node(Seed, "tech")["tch" + tid] = lv.ToString();
			return WithCity(cid, new JObject { { "techId", tid }, { "isWorldGem", false } });
		}
		long now = Now(), time = L(data["time"]);
		PayRes(cid, data["cost"], 1, -1);
		UseReqs(cid, data["req"], 1, -1);
		Seed["queue_tch"]["city" + cid] = new JArray { new JArray(tid, lv, now, now + time, 0, time, string.Empty, 0, 0) };
		return WithCity(cid, new JObject {
			{ "techId", tid }, { "timeNeeded", time }, { "reqmicrotime", now }, { "resmicrotime", now }, { "help_cur", 0 }, { "help_max", 0 } });
	}

	// SpeedUp.PLAYER_ACTION_*: the kinds of job a speed-up finishes.
	const int CONSTRUCT = 1, RESEARCH = 3, TRAIN = 4, FORTIFY = 9, MARCH = 10, SCOUT = 11, WILDER = 13;

	/// <summary>Moves the end of the city's job of that kind (the first one; a march or tile by target)
	/// earlier by cut seconds (to now at most, long.MaxValue: to now); the new end, -1 if there is none.</summary>
	static long Hurry(string cid, int kind, string target, long cut)
	{
		long now = Now();
		if (kind == CONSTRUCT || kind == RESEARCH)
		{
			JArray q = Seed[kind == CONSTRUCT ? "queue_con" : "queue_tch"]["city" + cid] as JArray;
			if (q == null || q.Count == 0)
				return -1;
			int end = kind == CONSTRUCT ? 4 : 3;
			long left = Math.Min(cut, Math.Max(0, L(q[0][end]) - now));
			q[0][end - 1] = L(q[0][end - 1]) - left;
			q[0][end] = L(q[0][end]) - left;
			return L(q[0][end]);
		}
		if (kind == TRAIN || kind == FORTIFY)
		{
			JObject queue = Seed[kind == TRAIN ? "training_queue" : "fortify_queue"]["c" + cid] as JObject;
			JToken first = null;
			foreach (JProperty p in queue.Properties())
				if (L(p.Value["eta"]) > now && (first == null || L(p.Value["eta"]) < L(first["eta"])))
					first = p.Value;
			if (first == null)
				return -1;
			long left = Math.Min(cut, L(first["eta"]) - now);
			foreach (JProperty p in queue.Properties())
				if (L(p.Value["eta"]) > now)
				{
					p.Value["ticker"] = (L(p.Value["ticker"]) - left).ToString();
					p.Value["eta"] = (L(p.Value["eta"]) - left).ToString();
				}
			return L(first["eta"]);
		}
		if (kind == MARCH)
		{
			JObject m = Seed.SelectToken("outgoing_marches.c" + cid + ".m" + target) as JObject;
			if (m == null)
				return -1;
			string end = L(m["marchStatus"]) == 8 ? "returnUnixTime" : "destinationUnixTime";
			long left = Math.Min(cut, Math.Max(0, L(m[end]) - now));
			foreach (string k in new[] { "marchUnixTime", "destinationUnixTime", "returnUnixTime" })
				m[k] = (L(m[k]) - left).ToString();
			return L(m[end]);
		}
		if (kind == WILDER)
		{
			JObject tile = Seed.SelectToken("wilderness.city" + cid + ".t" + target) as JObject;
			if (tile == null)
				return -1;
			tile["freezeEndTime"] = Math.Max(now, L(tile["freezeEndTime"]) - cut);
			if (L(tile["freezeEndTime"]) <= now)
				tile["inSurvey"] = 1;
			return L(tile["freezeEndTime"]);
		}
		if (kind == SCOUT)
		{
			foreach (JProperty p in Node(Node(Seed, "scouts"), "city" + cid).Properties())
			{
				p.Value["endTime"] = Math.Max(now, L(p.Value["endTime"]) - cut);
				return L(p.Value["endTime"]);
			}
			return -1;
		}
		throw new BadRequest("no job kind " + kind);
	}

	/// <summary>Gems finish the job now.</summary>
	static object SpeedupUseGems(Request r)
	{
		string cid = CityOf(r);
		int kind = r.NeedInt("typeId");
		if (Hurry(cid, kind, r.Get("targetId"), long.MaxValue) < 0)
			throw new BadRequest("nothing to speed up");
		AddGems(-r.NeedInt("gems"));
		Settle();
		return WithCity(cid, new JObject { { "isWorldGem", false } });
	}

	// SpeedUp.hourGlassTimes: the minutes an hourglass item takes off (items 1-7, 98-100 as 9-11).
	static readonly int[] HOURGLASS = { 1, 15, 60, 150, 480, 900, 1440, 4320, 10080, 144000, 144000 };
	static readonly string[] SPEEDUPS = { "speedupConstruction", "speedupResearch", "speedupTraining", "speedupFortifying", "speedupMarch", "speedupTile", "speedupScout" };
	static readonly int[] SPEEDUP_KINDS = { CONSTRUCT, RESEARCH, TRAIN, FORTIFY, MARCH, WILDER, SCOUT };

	/// <summary>An hourglass takes its minutes off the job; marches, tiles and scouts hear their new end (neweta).</summary>
	static object SpeedupItem(Request r)
	{
		string cid = CityOf(r);
		int item = r.NeedInt("itemId"), slot = item > 7 ? item - 89 : item;
		if (slot < 1 || slot > HOURGLASS.Length)
			throw new BadRequest("no hourglass " + item);
		long end = Hurry(cid, SPEEDUP_KINDS[Array.IndexOf(SPEEDUPS, r.action)], r.Get("targetId"), HOURGLASS[slot - 1] * 60L);
		if (end < 0)
			throw new BadRequest("nothing to speed up");
		AddItem(item, -1);
		return WithCity(cid, new JObject { { "neweta", end } });
	}

	#endregion

	#region castle, quests and level-up

	static object ChangeSanctuary(Request r)
	{
		string cid = CityOf(r);
		Seed["citystats"]["city" + cid]["gate"] = r.Need("type");
		return WithCity(cid, new JObject());
	}

	/// <summary>An hour's tax at once.</summary>
	static object RaiseGold(Request r)
	{
		string cid = CityOf(r);
		AddRes(cid, 0, L(Pop(cid)[0]) * L(Gold(cid)[1]) / 100);
		return WithCity(cid, new JObject());
	}

	static object ChangeTax(Request r)
	{
		string cid = CityOf(r);
		Gold(cid)[1] = Math.Max(0, Math.Min(100, r.NeedInt("taxRate"))).ToString();
		return WithCity(cid, new JObject());
	}

	/// <summary>Festivities (increaseHappiness, chariotRace): happiness up by 10, at most 100.</summary>
	static object IncreaseHappiness(Request r)
	{
		string cid = CityOf(r);
		Pop(cid)[2] = Math.Min(100, L(Pop(cid)[2]) + 10).ToString();
		return WithCity(cid, new JObject());
	}

	/// <summary>The quest is claimed; its reward (d: questlist.q<id>.reward: a0 resources, a1 [unit, count],
	/// a2 [item, count], a3 gold) goes to the city. False when it was claimed before.</summary>
	static bool Claim(string qid, string cid)
	{
		JObject quests = Node(Seed, "quests");
		if (quests["q" + qid] != null)
			return false;
		quests["q" + qid] = "1";
		JToken reward = Table("d").SelectToken("questlist.q" + qid + ".reward");
		for (int i = 0; i <= 4; i++)
			AddRes(cid, i, L(At(At(reward, 0), i)));
		foreach (JToken u in Elements(At(reward, 1)))
			AddUnits(cid, L(At(u, 0)), L(At(u, 1)));
		foreach (JToken it in Elements(At(reward, 2)))
			AddItem(L(At(it, 0)), L(At(it, 1)));
		AddRes(cid, 0, L(At(At(reward, 3), 0)));
		return true;
	}

	static JObject ClaimQuest(Request r)
	{
		CityOf(r);
		string to = CityOf(r, "toCid"), qid = r.Need("qid");
		if (!Claim(qid, to))
			return Error("quest " + qid + " claimed", "1701");
		return WithCity(to, new JObject());
	}

	static object Quest(Request r)
	{
		return ClaimQuest(r);
	}

	static object ClaimLevelUp(Request r)
	{
		JObject reply = ClaimQuest(r);
		// The tip to join an alliance, for a player in none who is past the tutorial.
		reply["popAllianceTips"] = MyAlliance() == null && L(Seed["players"]["u" + state["tvuid"]]["fteFinishTime"]) != 0;
		return reply;
	}

	#endregion

	// What the tutorial did in the client (FTELocalServer, FTEConstant.Data): an academy (slot 2) and a
	// villa (slot 3) at level 1, a farm (slot 100) at level 2, irrigation researched, level 2, the
	// chest (item 1001) opened and its quests claimed.
	static readonly int[][] FTE_BUILDINGS = { new[] { 2, 11, 1 }, new[] { 3, 5, 1 }, new[] { 100, 1, 2 } };
	static readonly string[] FTE_QUESTS = { "1001", "1002", "1011", "1021", "1031", "11002" };
	static readonly string FTE_CHEST = "{\"i1\":2,\"i2\":1,\"i111\":1,\"i121\":1,\"i131\":1,\"i141\":1,\"i922\":1,\"i923\":1}";

	/// <summary>The tutorial is over: what it did in the client becomes real; the reply gives the
	/// buildings' ids by slot and the city's place (map.xCoord, yCoord, provinceId).</summary>
	static object FteFinish(Request r)
	{
		string cid = CityOf(r);
		JObject player = (JObject)Seed["players"]["u" + state["tvuid"]];
		if (L(player["fteFinishTime"]) != 0)
			return Error("the tutorial is over", "3000");
		player["fteFinishTime"] = Now().ToString();
		JObject ids = new JObject(), city = Node(Node(Seed, "buildings"), "city" + cid);
		foreach (int[] b in FTE_BUILDINGS)
		{
			string id = NewId().ToString();
			city["pos" + b[0]] = new JArray(b[1].ToString(), b[2].ToString(), b[0].ToString(), id);
			ids[b[0].ToString()] = id;
		}
		CityFigures(cid);
		Node(Seed, "tech")["tch1"] = "1";
		Seed["xp"]["lvl"] = Seed["player"]["title"] = player["t"] = "2";
		if (ItemCount(1001) > 0)
		{
			AddItem(1001, -1);
			Give(JObject.Parse(FTE_CHEST));
		}
		foreach (string q in FTE_QUESTS)
			Claim(q, cid);
		JArray row = CityRow(cid);
		return Ok(new JObject { { "buildings", ids }, { "map", new JObject { { "xCoord", row[2] }, { "yCoord", row[3] }, { "provinceId", row[4] } } } });
	}

	#region knights

	static JObject Knight(string cid, string kid)
	{
		JObject k = Seed.SelectToken("knights.city" + cid + ".knt" + kid) as JObject;
		if (k == null)
			throw new BadRequest("no knight " + kid);
		return k;
	}

	/// <summary>An experience book (items up to 363: 100, 1000, 10000... experience) or a statue (a level);
	/// bought for gems when the player has none. Level L needs 20 * (1 + ... + (L - 1)) experience.</summary>
	static object KnightExp(Request r)
	{
		string cid = CityOf(r);
		JObject k = Knight(cid, r.Need("kid"));
		int item = r.NeedInt("itemId");
		if (ItemCount(item) > 0)
			AddItem(item, -1);
		else
			AddGems(-r.Int("gems"));
		long exp = L(k["experience"]), lv = L(k["knightLevel"]);
		if (r.action == "knightLevelUp")
			exp = Math.Max(exp, 10 * lv * (lv + 1));
		else
			exp += (long)(100 * Math.Pow(10, Math.Max(0, item - 361)));
		while (exp >= 10 * lv * (lv + 1))
			lv++;
		k["experience"] = exp.ToString();
		k["knightLevel"] = lv.ToString();
		return WithCity(cid, new JObject { { "experience", exp.ToString() }, { "newlevel", lv.ToString() }, { "isWorldGem", false } });
	}

	// General's posts -> the leaders keys of the seed.
	static readonly string[][] POSTS = { new[] { "11", "resourcefulnessKnightId" }, new[] { "12", "politicsKnightId" },
		new[] { "13", "combatKnightId" }, new[] { "14", "intelligenceKnightId" } };

	static object AssignKnight(Request r)
	{
		string cid = CityOf(r), kid = r.Need("kid"), pos = r.Need("pos");
		JObject k = Knight(cid, kid);
		JObject leaders = Node(Node(Seed, "leaders"), "city" + cid);
		foreach (string[] p in POSTS)
		{
			if ((string)leaders[p[1]] == kid)
				leaders[p[1]] = "0";
			if (p[0] == pos)
				leaders[p[1]] = kid;
		}
		k["knightEnergy"] = Math.Max(0, L(k["knightEnergy"]) - 1).ToString();
		return WithCity(cid, new JObject());
	}

	static object UnassignKnight(Request r)
	{
		string cid = CityOf(r), kid = r.Need("kid");
		Knight(cid, kid);
		JObject leaders = Node(Node(Seed, "leaders"), "city" + cid);
		foreach (string[] p in POSTS)
			if ((string)leaders[p[1]] == kid)
				leaders[p[1]] = "0";
		return WithCity(cid, new JObject());
	}

	/// <summary>A supply crate brings a new knight to the city.</summary>
	static object HireKnight(Request r)
	{
		string cid = CityOf(r, "cityId");
		string kid = NewId().ToString();
		JObject k = new JObject {
			{ "knightId", kid }, { "cityId", cid }, { "knightName", "Knight" + kid }, { "knightLevel", "1" },
			{ "experience", "0" }, { "knightStatus", "1" }, { "knightEnergy", "10" } };
		Node(Node(Seed, "knights"), "city" + cid)["knt" + kid] = k;
		AddItem(r.NeedInt("itemId"), -1);
		return Ok(new JObject { { "info", k } });
	}

	#endregion

	#region workshop

	static JToken Recipe(Request r)
	{
		JToken recipe = Table("d").SelectToken("recipeData.r" + r.Need("recipeId"));
		if (recipe == null)
			throw new BadRequest("no recipe " + r.Get("recipeId"));
		return recipe;
	}

	/// <summary>The recipe's cost and items make its reward.</summary>
	static object Craft(Request r)
	{
		string cid = CityOf(r);
		JToken recipe = Recipe(r);
		PayRes(cid, recipe["cost"], 1, -1);
		foreach (JToken it in (recipe["items"] as JObject ?? new JObject()).PropertyValues())
			AddItem(L(it["id"]), -L(it["num"]));
		AddItem(L(recipe.SelectToken("reward.id")), L(recipe.SelectToken("reward.num")));
		return WithCity(cid, new JObject { { "recipeId", r.Get("recipeId") },
			{ "rewards", new JArray(new JObject { { "id", L(recipe.SelectToken("reward.id")) }, { "num", L(recipe.SelectToken("reward.num")) } }) } });
	}

	static object StudyRecipe(Request r)
	{
		CityOf(r);
		Recipe(r);
		Node(Seed, "recipeStudy")["r" + r.Get("recipeId")] = "1";
		return Ok(new JObject { { "recipeId", r.Get("recipeId") } });
	}

	#endregion
}
