// Stands in for the game's server (see GameServer.cs): the seed's bookkeeping. Reads of the bundled
// game data, the seed's values (numbers kept as JSON strings, as the seed holds them), and the
// passing of time: before each request the jobs whose end has come are finished in the seed
// (buildings, training, wall defences, research, marches, scouts) and the cities' stock grows.
// The session requests that hand the client those changes (updateSeed, warmStart...) are here too.
using System;
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json.Linq;

public partial class GameServer
{
	static Dictionary<string, JObject> tables = new Dictionary<string, JObject>();

	/// <summary>The "data" node of a bundled table (Resources/Data/<file>.txt); empty when it is missing.</summary>
	public static JObject Table(string file)
	{
		JObject t;
		if (!tables.TryGetValue(file, out t))
		{
			string text = DataFile(file);
			t = text == null ? null : JObject.Parse(text)["data"] as JObject;
			tables[file] = t = t ?? new JObject();
		}
		return t;
	}

	/// <summary>A JSON value as a number: strings are parsed, a missing value or an object is 0.</summary>
	public static long L(JToken t)
	{
		if (t == null || t is JContainer || t.Type == JTokenType.Null)
			return 0;
		if (t.Type == JTokenType.Boolean)
			return (bool)t ? 1 : 0;
		double d;
		return double.TryParse(t.ToString(), NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? (long)d : 0;
	}

	/// <summary>Element i of game data's list, written as a JSON array or as an object keyed a0, a1...</summary>
	public static JToken At(JToken t, int i)
	{
		JArray a = t as JArray;
		return a != null ? (i < a.Count ? a[i] : null) : t is JObject ? t["a" + i] : null;
	}

	public static IEnumerable<JToken> Elements(JToken t)
	{
		JObject o = t as JObject;
		return o != null ? o.PropertyValues() : t is JArray ? t.Children() : new JToken[0];
	}

	/// <summary>The child object of parent under key, made when missing.</summary>
	public static JObject Node(JObject parent, string key)
	{
		JObject o = parent[key] as JObject;
		if (o == null)
			parent[key] = o = new JObject();
		return o;
	}

	/// <summary>A new id for a building, a message, a chat line...: one counter for all.</summary>
	public static long NewId()
	{
		long id = L(state["nextId"]) + 1;
		state["nextId"] = Math.Max(id, 1000);
		return (long)state["nextId"];
	}

	#region cities

	/// <summary>The seed's cities: [cityId, name, x, y, provinceId, tileId, order].</summary>
	public static JArray Cities { get { return (JArray)Seed["cities"]; } }

	public static JArray CityRow(string cid)
	{
		foreach (JArray c in Cities)
			if ((string)c[0] == cid)
				return c;
		return null;
	}

	/// <summary>The request's city ("cid" unless named otherwise): one of the player's.</summary>
	public static string CityOf(Request r, string field = "cid")
	{
		string cid = r.Need(field);
		if (CityRow(cid) == null)
			throw new BadRequest("no city " + cid);
		return cid;
	}

	public static IEnumerable<JArray> Buildings(string cid)
	{
		foreach (JProperty p in Node(Node(Seed, "buildings"), "city" + cid).Properties())
			yield return (JArray)p.Value;
	}

	public static long MaxLevel(string cid, int type)
	{
		long lv = 0;
		foreach (JArray b in Buildings(cid))
			if (L(b[0]) == type)
				lv = Math.Max(lv, L(b[1]));
		return lv;
	}

	/// <summary>A building's effect at a level (building data: b<type>.l<level>.effect.<key>).</summary>
	public static long Effect(long type, long level, string key)
	{
		return L(Table("building").SelectToken("b" + type + ".l" + level + ".effect." + key));
	}

	/// <summary>The effect summed over the city's buildings.</summary>
	public static long EffectSum(string cid, string key)
	{
		long n = 0;
		foreach (JArray b in Buildings(cid))
			n += Effect(L(b[0]), L(b[1]), key);
		return n;
	}

	public static JArray Rec(string cid, int type)
	{
		return (JArray)Seed["resources"]["city" + cid]["rec" + type];
	}

	public static JArray Pop(string cid)
	{
		return (JArray)Seed["citystats"]["city" + cid]["pop"];
	}

	public static JArray Gold(string cid)
	{
		return (JArray)Seed["citystats"]["city" + cid]["gold"];
	}

	/// <summary>Adds to a city's gold (0), resource (1-4, kept x3600 in the seed) or population (5); never below 0.</summary>
	public static void AddRes(string cid, int type, long n)
	{
		if (type == 0)
			Gold(cid)[0] = Math.Max(0, L(Gold(cid)[0]) + n).ToString();
		else if (type <= 4)
			Rec(cid, type)[0] = Math.Max(0, L(Rec(cid, type)[0]) + n * 3600).ToString();
		else if (type == 5)
			Pop(cid)[0] = Math.Max(0, L(Pop(cid)[0]) + n).ToString();
	}

	/// <summary>A cost of the game data ({a0: gold .. a4: iron, a5: population}) times n taken from (sign -1) or given to the city.</summary>
	public static void Pay(string cid, JToken cost, long n, int sign)
	{
		for (int i = 0; cost != null && i <= 5; i++)
			AddRes(cid, i, sign * n * L(cost["a" + i]));
	}

	public static long ItemCount(long id)
	{
		return L(Node(Seed, "items")["i" + id]);
	}

	public static void AddItem(long id, long n)
	{
		Node(Seed, "items")["i" + id] = Math.Max(0, ItemCount(id) + n).ToString();
	}

	public static void AddGems(long n)
	{
		Seed["player"]["gems"] = Math.Max(0, L(Seed["player"]["gems"]) + n).ToString();
	}

	public static void AddMight(long n)
	{
		Seed["player"]["might"] = Math.Max(0, L(Seed["player"]["might"]) + n).ToString();
	}

	public static void AddUnits(string cid, long id, long n)
	{
		JObject units = Node(Node(Seed, "units"), "city" + cid);
		units["unt" + id] = Math.Max(0, L(units["unt" + id]) + n).ToString();
	}

	public static void AddForts(string cid, long id, long n)
	{
		JObject forts = Node(Node(Seed, "fortifications"), "city" + cid);
		forts["fort" + id] = Math.Max(0, L(forts["fort" + id]) + n).ToString();
	}

	/// <summary>A troop's data: troop.unt.u<id> (units) or troop.fort.f<id> (wall defences).</summary>
	public static JToken Troop(bool fort, long id)
	{
		return Table("troop").SelectToken(fort ? "fort.f" + id : "unt.u" + id);
	}

	/// <summary>What the city's buildings give, written into the seed: production and stock cap of
	/// each resource, population cap and labour (the building data's effects 1-4, 5, 6, 7 added to the
	/// starting figures), one training slot per barracks, one wall slot, and the rally spot's march slots.</summary>
	public static void CityFigures(string cid)
	{
		for (int k = 1; k <= 4; k++)
		{
			Rec(cid, k)[1] = ((100000 + EffectSum(cid, "5")) * 3600).ToString();
			Rec(cid, k)[2] = (100 + EffectSum(cid, k.ToString())).ToString();
		}
		Pop(cid)[1] = (500 + EffectSum(cid, "6")).ToString();
		Pop(cid)[3] = (50 + EffectSum(cid, "7")).ToString();
		long barracks = 0;
		foreach (JArray b in Buildings(cid))
			if (L(b[0]) == 13)
				barracks++;
		Slots(Node(Node(Seed, "training_queue"), "c" + cid), "t", Math.Max(1, barracks));
		Slots(Node(Node(Seed, "fortify_queue"), "c" + cid), "f", 1);
		JObject marches = Node(Node(Seed, "outgoing_marches"), "c" + cid);
		for (long m = marches.Count + 1; m <= Effect(12, MaxLevel(cid, 12), "11"); m++)
			marches["m" + m] = Inactive(m.ToString());
	}

	static void Slots(JObject queue, string prefix, long n)
	{
		for (long i = queue.Count + 1; i <= n; i++)
			queue[prefix + i] = new JObject {
				{ "id", i.ToString() }, { "type", "0" }, { "quant", "0" }, { "eta", "0" }, { "ticker", "0" },
				{ "needed", "0" }, { "progress", "0" }, { "status", "0" }, { "canCancel", "0" } };
	}

	/// <summary>A free march slot (what the client looks for when it sends a march).</summary>
	public static JObject Inactive(string mid)
	{
		return new JObject { { "marchId", mid }, { "marchStatus", "4" } };
	}

	#endregion

	#region time passing

	/// <summary>The whole part of what has grown in key so far (the rest waits for the next time).</summary>
	static long Grow(string key, double amount)
	{
		JObject rest = Node(state, "rest");
		double v = (rest[key] == null ? 0 : (double)rest[key]) + amount;
		long whole = (long)Math.Floor(v);
		rest[key] = v - whole;
		return whole;
	}

	/// <summary>Everything due by now, since the last request.</summary>
	static void Settle()
	{
		long now = Now();
		long dt = Math.Max(0, now - (state["settled"] == null ? now : L(state["settled"])));
		state["settled"] = now;
		foreach (JArray c in Cities)
		{
			string cid = (string)c[0];
			for (int k = 1; k <= 4; k++)
			{
				long stock = L(Rec(cid, k)[0]), cap = L(Rec(cid, k)[1]);
				// The client's hourly rate: the base, up by a running boost's 25% and the research's bonus (a
				// level's share from the research data), less the upkeep.
				double bonus = 1 + (L(Seed.SelectToken("bonus.bC1" + k + "00.bT1" + k + "01")) > now ? 0.25 : 0)
					+ L(Seed.SelectToken("tech.tch" + k)) * (double)(Table("d").SelectToken("researchData.t" + k + ".bonus") ?? 0);
				if (stock < cap)
					Rec(cid, k)[0] = Math.Min(cap, Math.Max(0, stock + ((long)(L(Rec(cid, k)[2]) * bonus) - (k == 1 ? L(Rec(cid, k)[3]) : 0)) * dt)).ToString();
			}
			long pop = L(Pop(cid)[0]), popCap = L(Pop(cid)[1]);
			int boost = L(Seed.SelectToken("bonus.bC1000.bT1001")) > now ? 2 : 1;
			AddRes(cid, 0, Grow("gold" + cid, boost * pop * L(Gold(cid)[1]) / 100.0 * dt / 3600));
			if (pop < popCap)
				Pop(cid)[0] = Math.Min(popCap, pop + Grow("pop" + cid, popCap * dt / 3600.0)).ToString();
			SettleBuildings(cid, now);
			SettleTraining(cid, false, now);
			SettleTraining(cid, true, now);
			SettleResearch(cid, now);
			SettleMarches(cid, now);
			JObject scouts = Node(Seed, "scouts")["city" + cid] as JObject;
			if (scouts != null)
				foreach (JProperty p in new List<JProperty>(scouts.Properties()))
					if (L(p.Value["endTime"]) <= now)
					{
						ScoutReport(L(p.Value["toXCoord"]), L(p.Value["toYCoord"]), false);
						p.Remove();
					}
		}
		// The lord's experience is his might (the client's xp bar: might of nextlvlxp + 1); past
		// nextlvlxp he is a level up, which the client claims (claimLevelUp, the level's quest).
		JObject xp = (JObject)Seed["xp"];
		xp["xp"] = L(Seed["player"]["might"]).ToString();
		for (long lvl = L(xp["lvl"]); L(xp["xp"]) > L(xp["nextlvlxp"]); lvl++)
		{
			xp["lvl"] = (lvl + 1).ToString();
			xp["nextlvlxp"] = (100 * (lvl + 1) * (lvl + 1)).ToString();
		}
	}

	/// <summary>queue_con.city<id>: [type, level, buildingId, start, end, 0, progress, help_cur, help_max, slot, lastLevel];
	/// level 0 takes the building down.</summary>
	static void SettleBuildings(string cid, long now)
	{
		JArray queue = Seed["queue_con"]["city" + cid] as JArray;
		if (queue == null)
			return;
		foreach (JArray job in new List<JToken>(queue))
		{
			if (L(job[4]) > now)
				continue;
			JObject city = Node(Node(Seed, "buildings"), "city" + cid);
			if (L(job[1]) == 0)
				city.Remove("pos" + job[9]);
			else
				city["pos" + job[9]] = new JArray(job[0].ToString(), job[1].ToString(), job[9].ToString(), job[2].ToString());
			job.Remove();
			CityFigures(cid);
		}
	}

	/// <summary>A training (or wall defence) batch whose eta has come joins the city's troops.</summary>
	static void SettleTraining(string cid, bool fort, long now)
	{
		JObject queue = Seed[fort ? "fortify_queue" : "training_queue"]["c" + cid] as JObject;
		if (queue == null)
			return;
		foreach (JProperty p in queue.Properties())
		{
			JObject slot = (JObject)p.Value;
			long type = L(slot["type"]), quant = L(slot["quant"]);
			if (type <= 0 || quant <= 0 || L(slot["eta"]) > now)
				continue;
			if (fort)
				AddForts(cid, type, quant);
			else
				AddUnits(cid, type, quant);
			AddMight(L(Troop(fort, type).SelectToken("attr.10")) * quant);
			slot["quant"] = "0";
		}
	}

	/// <summary>queue_tch.city<id>: [[tech, level, start, end, 0, seconds, "", help_cur, help_max]].</summary>
	static void SettleResearch(string cid, long now)
	{
		JArray queue = Seed["queue_tch"]["city" + cid] as JArray;
		if (queue == null)
			return;
		foreach (JArray job in new List<JToken>(queue))
		{
			if (L(job[3]) > now)
				continue;
			Node(Seed, "tech")["tch" + job[0]] = job[1].ToString();
			job.Remove();
		}
	}

	/// <summary>A march arriving: a reinforcement, a survey or an attack that takes its tile stays to defend, a reassignment joins the city it went
	/// to (the slot is free again), any other march turns back with all it took (a transport to one of
	/// the player's cities leaves its load there). A march home again gives back its troops and load
	/// and frees its slot and knight. What the client must hear goes to the next updateSeed.</summary>
	static void SettleMarches(string cid, long now)
	{
		JObject marches = Seed["outgoing_marches"]["c" + cid] as JObject;
		if (marches == null)
			return;
		foreach (JProperty p in new List<JProperty>(marches.Properties()))
		{
			JObject m = (JObject)p.Value;
			long status = L(m["marchStatus"]), type = L(m["marchType"]);
			JArray to = CityAt(L(m["toXCoord"]), L(m["toYCoord"]));
			if (status == 1 && L(m["destinationUnixTime"]) <= now)
			{
				bool conquered = to == null && Conquer(cid, m);
				if (type == 2 || type == 9 || conquered)
				{
					m["marchStatus"] = "2";
					for (int u = 1; u <= 12; u++)
						m["unit" + u + "Return"] = m["unit" + u + "Count"];
					JObject news = MarchState(m);
					if (conquered)
						news["conquered"] = 1;
					MarchNews(cid, m, news);
					continue;
				}
				if (type == 5 && to != null)
				{
					MarchHome(m, (string)to[0]);
					MarchNews(cid, m, new JObject { { "marchStatus", 4 } });
					marches[p.Name] = Inactive((string)m["marchId"]);
					continue;
				}
				if (type == 1 && to != null)
				{
					MarchLoad(m, (string)to[0]);
					for (int r = 0; r <= 4; r++)
						m[r == 0 ? "gold" : "resource" + r] = "0";
				}
				Turn(cid, m, L(m["destinationUnixTime"]));
			}
			else if (status == 8 && L(m["returnUnixTime"]) <= now)
			{
				MarchHome(m, cid);
				marches[p.Name] = Inactive((string)m["marchId"]);
			}
		}
	}

	/// <summary>The march turns back at time t (its way home as long as its way out), bringing all it took.</summary>
	public static void Turn(string cid, JObject m, long t)
	{
		long way = Math.Max(0, L(m["returnUnixTime"]) - L(m["destinationUnixTime"]));
		m["marchStatus"] = "8";
		m["marchUnixTime"] = (t - way).ToString();
		m["destinationUnixTime"] = t.ToString();
		m["returnUnixTime"] = (t + way).ToString();
		for (int u = 1; u <= 12; u++)
			m["unit" + u + "Return"] = m["unit" + u + "Count"];
		MarchNews(cid, m, MarchState(m));
	}

	/// <summary>What updateMarch tells of a march: its status, the troops coming back and, on the way home,
	/// when it turned (returningTime).</summary>
	static JObject MarchState(JObject m)
	{
		JObject news = new JObject { { "marchStatus", L(m["marchStatus"]) } };
		if (L(m["marchStatus"]) == 8)
			news["returningTime"] = L(m["destinationUnixTime"]);
		for (int u = 1; u <= 12; u++)
			news["unit" + u + "Return"] = L(m["unit" + u + "Return"]);
		return news;
	}

	/// <summary>The march's troops and load join the city; its knight is free.</summary>
	static void MarchHome(JObject m, string cid)
	{
		bool back = L(m["marchStatus"]) == 8;
		for (int u = 1; u <= 12; u++)
			AddUnits(cid, u, L(m["unit" + u + (back ? "Return" : "Count")]));
		MarchLoad(m, cid);
		JToken knight = Seed.SelectToken("knights.city" + m["fromCityId"] + ".knt" + m["knightId"]);
		if (knight != null)
			knight["knightStatus"] = "1";
	}

	static void MarchLoad(JObject m, string cid)
	{
		for (int r = 0; r <= 4; r++)
			AddRes(cid, r, L(m[r == 0 ? "gold" : "resource" + r]));
	}

	/// <summary>A change of a march the client hears in the next updateSeed's updateMarch.</summary>
	static void MarchNews(string cid, JObject m, JObject news)
	{
		Node(Node(state, "marchNews"), "c" + cid)["m" + m["marchId"]] = news;
	}

	public static JArray CityAt(long x, long y)
	{
		foreach (JArray c in Cities)
			if (L(c[2]) == x && L(c[3]) == y)
				return c;
		return null;
	}

	#endregion

	#region what the client hears

	/// <summary>updateSeed's production of the cities (all of them when cid is null) and, for updateSeed.php, the xp.</summary>
	public static JObject CityUpdate(string cid, bool xp = false)
	{
		JObject city = new JObject();
		foreach (JArray c in Cities)
		{
			string id = (string)c[0];
			if (cid != null && id != cid)
				continue;
			JObject prod = new JObject {
				{ "population", L(Pop(id)[0]) }, { "populationCap", L(Pop(id)[1]) }, { "happiness", L(Pop(id)[2]) },
				{ "laborPopulation", L(Pop(id)[3]) }, { "gold", L(Gold(id)[0]) }, { "taxRate", L(Gold(id)[1]) } };
			for (int k = 1; k <= 4; k++)
			{
				prod["resource" + k + "x3600"] = L(Rec(id, k)[0]);
				prod["resource" + k + "Capx3600"] = L(Rec(id, k)[1]);
				prod["resource" + k + "Productivity"] = L(Rec(id, k)[2]);
				prod["resource" + k + "Upkeep"] = L(Rec(id, k)[3]);
			}
			city[id] = new JObject { { "production", prod } };
		}
		JObject update = new JObject { { "city", city } };
		if (xp)
			update["xp"] = Seed["xp"];
		return update;
	}

	/// <summary>The unit counts of every city, as updateSeed sends them: {c<city>: {u<unit>: n}}.</summary>
	static JObject UnitCounts()
	{
		JObject all = new JObject();
		foreach (JProperty city in Node(Seed, "units").Properties())
		{
			JObject units = new JObject();
			foreach (JProperty u in ((JObject)city.Value).Properties())
				units["u" + u.Name.Substring(3)] = L(u.Value);
			all["c" + city.Name.Substring(4)] = units;
		}
		return all;
	}

	#endregion

	#region session: what the client asks while it plays

	static void RegisterSession()
	{
		handlers["updateSeed"] = UpdateSeedReply;
		handlers["warmStart"] = WarmStart;
		handlers["sessionTime"] = Accept;
		handlers["loginSuccess"] = Accept;
		handlers["popupMessage"] = PopupMessage;
		handlers["tos"] = Tos;
	}

	/// <summary>What changed since the seed: the cities' figures, gems, might, troops, wall defences, the
	/// slots to add, the marches' news (all the player's marches when forceMarchUpdate), the free march
	/// slots, the mail flags and the wheel game while one runs.</summary>
	static object UpdateSeedReply(Request r)
	{
		JObject news = (JObject)state["marchNews"] ?? new JObject();
		if (r.Get("forceMarchUpdate") == "1")
			foreach (JProperty city in Node(Seed, "outgoing_marches").Properties())
				foreach (JProperty m in ((JObject)city.Value).Properties())
					if (L(m.Value["marchStatus"]) != 4)
						Node(news, city.Name)[m.Name] = MarchState((JObject)m.Value);
		state.Remove("marchNews");
		JObject free = new JObject();
		foreach (JProperty city in Node(Seed, "outgoing_marches").Properties())
			foreach (JProperty m in ((JObject)city.Value).Properties())
				if (L(m.Value["marchStatus"]) == 4)
					Node(free, city.Name)[m.Name] = m.Value;
		JObject mail = Node(state, "mail");
		JObject reply = Ok(new JObject {
			{ "resmicrotime", Now() }, { "artifactSets", new JObject() }, { "updateSeed", CityUpdate(null, true) },
			{ "gemBalance", L(Seed["player"]["gems"]) }, { "updateMight", L(Seed["player"]["might"]) },
			{ "city_unit_count", UnitCounts() }, { "fortifications", Seed["fortifications"] },
			{ "training_queue", Seed["training_queue"] }, { "fortify_queue", Seed["fortify_queue"] },
			{ "updateMarch", news }, { "outgoing_marches", free }, { "cityWilderness", Seed["wilderness"] },
			{ "hasNewReport", mail["newReport"] != null }, { "hasNewReceiveMail", mail["newInbox"] != null },
			{ "hasNewSentMail", mail["newOutbox"] != null } });
		// The client takes the wheel game from every reply (none there: the wheel is over).
		if (L(Seed.SelectToken("wheelgame.endtime")) > Now())
			reply["wheelgame"] = Seed["wheelgame"];
		return reply;
	}

	static object WarmStart(Request r)
	{
		return Ok(new JObject { { "restime", Now() } });
	}

	/// <summary>No message waits (id 0 names none).</summary>
	static object PopupMessage(Request r)
	{
		return Ok(new JObject { { "messageId", 0 }, { "message", new JObject() } });
	}

	/// <summary>The terms are accepted: the seed's tos notice goes.</summary>
	static object Tos(Request r)
	{
		Seed.Remove("tos");
		return Ok(new JObject());
	}

	#endregion
}
