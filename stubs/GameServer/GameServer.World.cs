// Stands in for the game's server (see GameServer.cs): the world map's actions. Marches and their
// recall, surveys, scouts and their reports, the wilderness the player holds, teleports, and founding,
// naming and abandoning cities. The map is the server's: a tile's id, type and level follow from its
// coordinates (Tile), the player's cities are their own tiles. No battles: a march reaches its
// tile and turns back with all it took; an attack on a free wild tile takes it while the palace
// allows more (the building data's effect 13).
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

public partial class GameServer
{
	static void RegisterWorld()
	{
		handlers["fetchMapTiles"] = FetchMapTiles;
		handlers["march"] = March;
		handlers["survey"] = Survey;
		handlers["cancelSurvey"] = CancelSurvey;
		handlers["undefend"] = Undefend;
		handlers["fetchMarch"] = FetchMarch;
		handlers["viewWilderness"] = ViewWilderness;
		handlers["abandonWilderness"] = AbandonWilderness;
		handlers["cityWilds"] = CityWilds;
		handlers["scout"] = Scout;
		handlers["useHide"] = UseHide;
		handlers["buildCity"] = BuildCity;
		handlers["abandonCity"] = AbandonCity;
		handlers["relocate"] = Relocate;
		handlers["randomRelocate"] = Relocate;
		handlers["renameCity"] = RenameCity;
	}

	// The wild tile types (Constant.TileType): grassland, lake, woods, hills, mountain, plain.
	static readonly int[] WILD = { 10, 11, 20, 30, 40, 50 };

	/// <summary>The tile at (x, y) as a wilderness record: id x * 1000 + y, its type and level from the
	/// coordinates; one of the player's cities is a city tile (51) of its palace's level.</summary>
	public static JObject Tile(long x, long y)
	{
		JArray city = CityAt(x, y);
		long type = city != null ? 51 : WILD[(x * 7 + y * 13) % WILD.Length], level = city != null ? MaxLevel((string)city[0], 0) : 1 + (x * 3 + y * 5) % 10;
		return new JObject {
			{ "tileId", (x * 1000 + y).ToString() }, { "xCoord", x.ToString() }, { "yCoord", y.ToString() },
			{ "tileLevel", level.ToString() }, { "tileType", type.ToString() }, { "orgTileLevel", level.ToString() },
			{ "tileCityId", city != null ? (string)city[0] : "0" }, { "tileUserId", city != null ? state["tvuid"].ToString() : "0" },
			{ "tileAllianceId", "0" }, { "tileProvinceId", city != null ? (string)city[4] : "1" }, { "tileBlockId", "0" },
			{ "freezeEndTime", "0" }, { "freezeNeedTimes", "0" }, { "inSurvey", "0" } };
	}

	/// <summary>The tiles of the blocks named "bl_<x>_bt_<y>" (MapView: 5 x 5 tiles from (x, y)), with the
	/// owner's names on the player's cities and wilderness.</summary>
	static object FetchMapTiles(Request r)
	{
		JArray tiles = new JArray();
		foreach (string block in r.Need("blocks").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
		{
			string[] p = block.Split('_');
			long bx, by;
			if (p.Length != 4 || !long.TryParse(p[1], out bx) || !long.TryParse(p[3], out by))
				throw new BadRequest("bad block " + block);
			for (long x = bx; x < bx + 5; x++)
				for (long y = by; y < by + 5; y++)
				{
					JObject tile = Tile(x, y);
					JArray city = CityAt(x, y);
					foreach (JProperty held in Node(Seed, "wilderness").Properties())
						if (held.Value["t" + tile["tileId"]] != null)
							tile = (JObject)held.Value["t" + tile["tileId"]].DeepClone();
					bool mine = (string)tile["tileUserId"] == Uid;
					JObject a = MyAlliance();
					tile["tileAllianceId"] = mine && a != null ? a["allianceId"].ToString() : "0";
					tile["cityName"] = city != null ? city[1] : (JToken)string.Empty;
					tile["userName"] = mine ? PlayerName : string.Empty;
					tile["allianceName"] = mine ? AllianceName() : string.Empty;
					tile["might"] = mine ? Seed["player"]["might"] : "0";
					tile["title"] = mine ? Seed["player"]["title"] : "0";
					tiles.Add(tile);
				}
		}
		return Ok(new JObject { { "data", tiles } });
	}

	static JObject MarchOf(string cid, string mid)
	{
		JObject m = Seed.SelectToken("outgoing_marches.c" + cid + ".m" + mid) as JObject;
		if (m == null)
			throw new BadRequest("no march " + mid);
		return m;
	}

	/// <summary>A march from a free slot: the slowest unit's speed (troop data attribute 3) sets the time
	/// (distance * 6000 / speed, 30 s at least); the troops, load and knight leave the city.</summary>
	static object March(Request r)
	{
		string cid = CityOf(r), mid = r.Need("mid");
		JObject slot = MarchOf(cid, mid);
		if (L(slot["marchStatus"]) != 4)
			throw new BadRequest("march slot " + mid + " is busy");
		long x = r.NeedInt("xcoord"), y = r.NeedInt("ycoord"), type = r.NeedInt("type"), speed = long.MaxValue;
		JArray from = CityRow(cid);
		JObject tile = Tile(x, y);
		JObject m = new JObject {
			{ "marchId", mid }, { "marchType", type.ToString() }, { "marchStatus", "1" }, { "fromCityId", cid },
			{ "toXCoord", x.ToString() }, { "toYCoord", y.ToString() }, { "toTileId", tile["tileId"] }, { "toTileType", tile["tileType"] },
			{ "toTileLevel", tile["tileLevel"] }, { "knightId", r.Get("kid", "0") }, { "surveyStatus", "0" }, { "gold", r.Get("gold", "0") } };
		for (int u = 1; u <= 12; u++)
		{
			long n = Math.Max(0, L(r.Get("u" + u)));
			m["unit" + u + "Count"] = n.ToString();
			m["unit" + u + "Return"] = type == 1 || type == 2 ? n.ToString() : "0";
			AddUnits(cid, u, -n);
			if (n > 0)
				speed = Math.Min(speed, Math.Max(1, L(Troop(false, u)?.SelectToken("attr.3"))));
		}
		for (int res = 0; res <= 4; res++)
		{
			if (res > 0)
				m["resource" + res] = r.Get("r" + res, "0");
			AddRes(cid, res, -L(m[res == 0 ? "gold" : "resource" + res]));
		}
		double dx = L(from[2]) - x, dy = L(from[3]) - y;
		long now = Now(), time = Math.Max(30, (long)(Math.Sqrt(dx * dx + dy * dy) * 6000 / (speed == long.MaxValue ? 3000 : speed)));
		m["marchUnixTime"] = now.ToString();
		m["destinationUnixTime"] = (now + time).ToString();
		m["returnUnixTime"] = (now + 2 * time).ToString();
		JToken knight = Seed.SelectToken("knights.city" + cid + ".knt" + m["knightId"]);
		if (knight != null)
			knight["knightStatus"] = "10";
		Seed["outgoing_marches"]["c" + cid]["m" + mid] = m;
		return Ok(new JObject {
			{ "marchId", mid }, { "initTS", now.ToString() }, { "eta", (now + time).ToString() },
			{ "tileId", tile["tileId"] }, { "tileType", tile["tileType"] }, { "tileLevel", tile["tileLevel"] } });
	}

	/// <summary>The march holding a wild tile surveys it for 10 minutes (a survey march, defending again when done).</summary>
	static object Survey(Request r)
	{
		string cid = CityOf(r);
		JObject m = MarchOf(cid, r.Need("mid"));
		if (L(m["marchStatus"]) != 2)
			return Error("the march does not hold the tile", "904");
		long now = Now(), way = L(m["returnUnixTime"]) - L(m["destinationUnixTime"]);
		m["typeBeforeSurvey"] = m["marchType"];
		m["marchType"] = "9";
		m["marchStatus"] = "1";
		m["marchUnixTime"] = now.ToString();
		m["destinationUnixTime"] = (now + 600).ToString();
		m["returnUnixTime"] = (now + 600 + way).ToString();
		JToken tile = Seed.SelectToken("wilderness.city" + cid + ".t" + r.Get("tileid"));
		if (tile != null)
			tile["inSurvey"] = "1";
		return Ok(new JObject {
			{ "marchType", 9 }, { "startTime", now }, { "endTime", now + 600 }, { "returnTime", now + 600 + way } });
	}

	static object CancelSurvey(Request r)
	{
		string cid = CityOf(r);
		JObject m = MarchOf(cid, r.Need("mid"));
		m["marchType"] = m["typeBeforeSurvey"] ?? "4";
		m.Remove("typeBeforeSurvey");
		m["marchStatus"] = "2";
		JToken tile = Seed.SelectToken("wilderness.city" + cid + ".t" + r.Get("tileid"));
		if (tile != null)
			tile["inSurvey"] = "0";
		return Ok(new JObject { { "marchType", L(m["marchType"]) } });
	}

	/// <summary>A defending march is called home now.</summary>
	static object Undefend(Request r)
	{
		string cid = CityOf(r), mid = r.Need("mid");
		JObject m = MarchOf(cid, mid);
		if (L(m["marchStatus"]) != 2 && L(m["marchType"]) != 9)
			throw new BadRequest("march " + mid + " is not defending");
		Turn(cid, m, Now());
		((JObject)state["marchNews"]["c" + cid]).Remove("m" + mid);
		return WithCity(cid, new JObject());
	}

	static object FetchMarch(Request r)
	{
		string mid = r.Need("mid");
		foreach (JProperty city in Node(Seed, "outgoing_marches").Properties())
		{
			JObject m = city.Value["m" + mid] as JObject;
			if (m == null || L(m["marchStatus"]) == 4)
				continue;
			JObject march = (JObject)m.DeepClone();
			march["knightName"] = Seed.SelectToken("knights.city" + m["fromCityId"] + ".knt" + m["knightId"] + ".knightName") ?? string.Empty;
			return Ok(new JObject { { "march", march } });
		}
		throw new BadRequest("no march " + mid);
	}

	/// <summary>The player's marches on the tile: defenders.u<player>.m<march>, and the player's name (playerNames.u<player>).</summary>
	static object ViewWilderness(Request r)
	{
		string tileId = r.Need("tileId"), uid = state["tvuid"].ToString();
		JObject mine = new JObject();
		foreach (JProperty city in Node(Seed, "outgoing_marches").Properties())
			foreach (JProperty p in ((JObject)city.Value).Properties())
			{
				JObject m = (JObject)p.Value;
				if ((string)m["toTileId"] != tileId || L(m["marchStatus"]) == 4)
					continue;
				JObject troop = (JObject)m.DeepClone();
				JArray from = CityRow((string)m["fromCityId"]);
				troop["fromPlayerId"] = uid;
				troop["fromXCoord"] = from[2];
				troop["fromYCoord"] = from[3];
				troop["cityType"] = from[6];
				troop["knightName"] = Seed.SelectToken("knights.city" + m["fromCityId"] + ".knt" + m["knightId"] + ".knightName") ?? string.Empty;
				mine[p.Name] = troop;
			}
		return Ok(new JObject {
			{ "defenders", mine.Count > 0 ? new JObject { { "u" + uid, mine } } : new JObject() },
			{ "playerNames", new JObject { { "u" + uid, PlayerName } } } });
	}

	/// <summary>The tile is given up; the marches on it come home (returningMarches.c<city>: [march ids]).</summary>
	static object AbandonWilderness(Request r)
	{
		string cid = CityOf(r), tileId = r.Need("tileId");
		JObject wild = Node(Node(Seed, "wilderness"), "city" + cid);
		if (wild["t" + tileId] == null)
			throw new BadRequest("no tile " + tileId);
		wild.Remove("t" + tileId);
		JObject back = new JObject();
		foreach (JProperty city in Node(Seed, "outgoing_marches").Properties())
			foreach (JProperty p in ((JObject)city.Value).Properties())
			{
				JObject m = (JObject)p.Value;
				if ((string)m["toTileId"] != tileId || L(m["marchStatus"]) != 2)
					continue;
				Turn(city.Name.Substring(1), m, Now());
				((JObject)state["marchNews"][city.Name]).Remove(p.Name);
				if (back[city.Name] == null)
					back[city.Name] = new JArray();
				((JArray)back[city.Name]).Add((string)m["marchId"]);
			}
		return WithCity(cid, new JObject { { "returningMarches", back } });
	}

	static object CityWilds(Request r)
	{
		string cid = CityOf(r);
		return Ok(new JObject { { "wilderness", Node(Node(Seed, "wilderness"), "city" + cid) }, { "surveyCount", 0 }, { "surveyLimit", 10 } });
	}

	/// <summary>An attack on a free wild tile takes it while the palace's tile count (effect 13) allows.</summary>
	public static bool Conquer(string cid, JObject m)
	{
		long type = L(m["toTileType"]);
		if (L(m["marchType"]) != 4 || type == 51 || type >= 200)
			return false;
		JObject wild = Node(Node(Seed, "wilderness"), "city" + cid);
		foreach (JProperty city in Node(Seed, "wilderness").Properties())
			if (city.Value["t" + m["toTileId"]] != null)
				return false;
		if (wild.Count >= Effect(0, MaxLevel(cid, 0), "13"))
			return false;
		JObject tile = Tile(L(m["toXCoord"]), L(m["toYCoord"]));
		tile["tileCityId"] = cid;
		tile["tileUserId"] = state["tvuid"].ToString();
		wild["t" + m["toTileId"]] = tile;
		return true;
	}

	/// <summary>A scout to the tile (the time as Scout.getScoutTime: distance * 6000 / 3000, 30 s at least), or at once for 2 gems.</summary>
	static object Scout(Request r)
	{
		string cid = CityOf(r);
		long x = r.NeedInt("xcoord"), y = r.NeedInt("ycoord");
		if (r.Get("instant") == "1")
		{
			ScoutReport(x, y, true);
			AddGems(-2);
			return Ok(new JObject { { "isWorldGem", false } });
		}
		JArray from = CityRow(cid);
		double dx = L(from[2]) - x, dy = L(from[3]) - y;
		long now = Now(), id = NewId();
		JObject scout = new JObject {
			{ "scoutId", id.ToString() }, { "toXCoord", x.ToString() }, { "toYCoord", y.ToString() },
			{ "startTime", now }, { "endTime", now + Math.Max(30, (long)(Math.Sqrt(dx * dx + dy * dy) * 6000 / 3000)) } };
		Node(Node(Seed, "scouts"), "city" + cid)["s" + id] = scout;
		return Ok(new JObject { { "scout", scout } });
	}

	/// <summary>A scout at (x, y) reports (state.mail.report, the scouting side 1): the tile's type and level, the
	/// troops of the player's marches on it if any (unts: u<unit>) and, on a wild tile, its survey state (tileSurveyInfo).
	/// The header and the report are one record, as viewReport sends it.</summary>
	static void ScoutReport(long x, long y, bool instant)
	{
		JObject tile = Tile(x, y);
		foreach (JProperty held in Node(Seed, "wilderness").Properties())
			if (held.Value["t" + tile["tileId"]] != null)
				tile = (JObject)held.Value["t" + tile["tileId"]];
		JObject units = new JObject();
		foreach (JProperty city in Node(Seed, "outgoing_marches").Properties())
			foreach (JProperty p in ((JObject)city.Value).Properties())
				if ((string)p.Value["toTileId"] == (string)tile["tileId"] && L(p.Value["marchStatus"]) == 2)
					for (int u = 1; u <= 12; u++)
						if (L(p.Value["unit" + u + "Return"]) > 0)
							units["u" + u] = (L(units["u" + u]) + L(p.Value["unit" + u + "Return"])).ToString();
		long now = Now();
		JObject report = new JObject {
			{ "rid", NewId().ToString() }, { "marchtype", 3 }, { "side", 1 }, { "messageRead", 0 }, { "unixTime", now },
			{ "date", DateTimeOffset.FromUnixTimeSeconds(now).ToString("yyyy-MM-dd HH:mm") }, { "subject", "Scouting Report (" + x + "," + y + ")" },
			{ "xcoord", x.ToString() }, { "ycoord", y.ToString() }, { "tiletype", tile["tileType"] }, { "tilelv", tile["tileLevel"] }, { "defid", tile["tileUserId"] },
			{ "success", 1 }, { "score", 1 }, { "instant", instant ? 1 : 0 } };
		if (units.Count > 0)
			report["unts"] = units;
		if (Array.IndexOf(WILD, (int)L(tile["tileType"])) >= 0)
			report["tileSurveyInfo"] = new JObject { { "canSurveyType", 1 }, { "inSurvey", tile["inSurvey"] }, { "freezeEndTime", tile["freezeEndTime"] } };
		Box("report").Add(report);
		Node(state, "mail")["newReport"] = true;
	}

	/// <summary>The city hides from scouts for a day, for 5 gems.</summary>
	static object UseHide(Request r)
	{
		string cid = CityOf(r);
		Node(Seed, "antiscouting")["city" + cid] = (Now() + 86400).ToString();
		AddGems(-5);
		return Ok(new JObject { { "isWorldGem", false } });
	}

	#region cities

	/// <summary>A new city on a plain (the tile plainId: one the player holds, or by its id's coordinates),
	/// with a palace and a wall at level 1 and the starting figures of the player's first city.</summary>
	static object BuildCity(Request r)
	{
		CityOf(r);
		string plain = r.Need("plainId"), name = r.Need("cityName"), seq = r.Need("citySequence");
		long x = L(plain) / 1000, y = L(plain) % 1000;
		foreach (JProperty city in Node(Seed, "wilderness").Properties())
		{
			JObject t = city.Value["t" + plain] as JObject;
			if (t == null)
				continue;
			x = L(t["xCoord"]);
			y = L(t["yCoord"]);
			t.Parent.Remove();
		}
		if (CityAt(x, y) != null)
			throw new BadRequest("a city is at " + x + "," + y);
		long id = 0;
		foreach (JArray c in Cities)
			id = Math.Max(id, L(c[0]));
		string cid = (id + 1).ToString();
		Cities.Add(new JArray(cid, name, x.ToString(), y.ToString(), "1", plain, seq));
		Node(Seed, "buildings")["city" + cid] = new JObject {
			{ "pos0", new JArray("0", "1", "0", NewId().ToString()) }, { "pos1", new JArray("19", "1", "1", NewId().ToString()) } };
		JObject rec = new JObject();
		for (int k = 1; k <= 4; k++)
			rec["rec" + k] = new JArray("0", "0", "0", "0");
		Seed["resources"]["city" + cid] = rec;
		Seed["citystats"]["city" + cid] = new JObject { { "gold", new JArray("0", "20") }, { "pop", new JArray("100", "0", "100", "0") }, { "gate", "0" } };
		JObject units = new JObject(), forts = new JObject();
		for (int u = 1; u <= 12; u++)
			units["unt" + u] = "0";
		for (int f = 51; f <= 55; f++)
			forts["fort" + f] = "0";
		Seed["units"]["city" + cid] = units;
		Seed["fortifications"]["city" + cid] = forts;
		Node(Seed, "knights")["city" + cid] = new JObject();
		Node(Seed, "leaders")["city" + cid] = new JObject {
			{ "politicsKnightId", "0" }, { "combatKnightId", "0" }, { "intelligenceKnightId", "0" }, { "resourcefulnessKnightId", "0" } };
		Node(Seed, "queue_con")["city" + cid] = new JArray();
		Node(Seed, "queue_tch")["city" + cid] = new JArray();
		Node(Seed, "wilderness")["city" + cid] = new JObject();
		Node(Seed, "antiscouting")["city" + cid] = "0";
		CityFigures(cid);
		return Ok(new JObject { { "cityId", cid } });
	}

	/// <summary>The city goes with all it holds (not the player's last one).</summary>
	static object AbandonCity(Request r)
	{
		string cid = CityOf(r);
		if (Cities.Count < 2)
			return Error("the last city cannot be abandoned", "3000");
		CityRow(cid).Remove();
		foreach (string key in new[] { "buildings", "resources", "citystats", "units", "fortifications", "knights", "leaders",
			"queue_con", "queue_tch", "wilderness", "antiscouting", "scouts" })
			(Seed[key] as JObject)?.Remove("city" + cid);
		foreach (string key in new[] { "training_queue", "fortify_queue", "outgoing_marches" })
			(Seed[key] as JObject)?.Remove("c" + cid);
		return Ok(new JObject());
	}

	/// <summary>A teleport to (xcoord, ycoord) (relocate) or to a free place in the province (randomRelocate).</summary>
	static object Relocate(Request r)
	{
		string cid = CityOf(r);
		JArray city = CityRow(cid);
		long x, y;
		if (r.action == "relocate")
		{
			x = r.NeedInt("xcoord");
			y = r.NeedInt("ycoord");
			if (CityAt(x, y) != null)
				return Error("the place is taken", "3000");
			city[4] = r.Get("provinceId", (string)city[4]);
		}
		else
		{
			Random rnd = new Random();
			do
			{
				x = rnd.Next(1, 750);
				y = rnd.Next(1, 750);
			}
			while (CityAt(x, y) != null);
			city[4] = r.Need("provinceId");
		}
		city[2] = x.ToString();
		city[3] = y.ToString();
		city[5] = (x * 1000 + y).ToString();
		AddItem(r.NeedInt("itemId"), -1);
		return Ok(new JObject { { "x", x.ToString() }, { "y", y.ToString() } });
	}

	static object RenameCity(Request r)
	{
		string cid = CityOf(r), name = r.Need("cityName");
		if (name.Length < 3 || name.Length > 15)
			return Error("name not allowed", "51");
		CityRow(cid)[1] = name;
		AddItem(r.NeedInt("itemId"), -1);
		return Ok(new JObject());
	}

	#endregion
}
