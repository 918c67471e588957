// Stands in for the game's server (see GameServer.cs): items and what comes of them. The shop (the
// game data's itemlist with a category and a price), using items, chests, the gamble, the wheel game
// and the slot machine, the museum's artifacts and events, the event center (the seed's geEvent), the knights' gear
// (kept in the state's "arms", as the gear list sends them) and the store, which answers unpaid:
// no purchase is verified here.
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

public partial class GameServer
{
	static Random random = new Random();

	static void RegisterItems()
	{
		handlers["showShop"] = ShowShop;
		handlers["buyItem"] = BuyItem;
		handlers["boostProduction"] = BoostProduction;
		handlers["boostCombat"] = BoostCombat;
		handlers["randomChest"] = RandomChest;
		handlers["volunteer"] = Volunteer;
		handlers["useResourceItem"] = UseResourceItem;
		handlers["useGemItem"] = UseGemItem;
		handlers["useTroopItem"] = UseTroopItem;
		handlers["fertilize"] = Fertilize;
		handlers["itemChest"] = ItemChest;
		handlers["useSRMap"] = UseSRMap;
		handlers["peaceDove"] = PeaceDove;
		handlers["hypnotize"] = Hypnotize;
		handlers["changeName"] = ChangeName;
		handlers["openTreasureChest"] = OpenTreasureChest;
		handlers["stakeDescription"] = StakeDescription;
		handlers["gamble"] = Gamble;
		handlers["buyToken"] = BuyTokens;
		handlers["buyTokens"] = BuyTokens;
		handlers["seniorGamble"] = SeniorGamble;
		handlers["wheelGameInfo"] = WheelGameInfo;
		handlers["wheelGameRoll"] = WheelGameRoll;
		handlers["wheelGameReward"] = WheelGameReward;
		handlers["slotMachine"] = SlotMachine;
		handlers["mystryChest"] = MystryChest;
		handlers["claimArtifact"] = ClaimArtifact;
		handlers["museumEvent"] = MuseumEvent;
		handlers["eventCenter"] = EventCenter;
		handlers["gearList"] = GearList;
		handlers["gearSave"] = GearSave;
		handlers["gearMount"] = GearMount;
		handlers["gearUnlockSkill"] = GearUnlockSkill;
		handlers["gearLock"] = GearLock;
		handlers["gearStrengthen"] = GearStrengthen;
		handlers["paymentList"] = PaymentList;
		handlers["payment"] = Payment;
		handlers["amazonOrderList"] = AmazonOrderList;
		handlers["openX"] = OpenX;
	}

	/// <summary>The item the request uses: one the player has; it is used up.</summary>
	static int UseItem(Request r)
	{
		int item = r.NeedInt("itemId");
		if (ItemCount(item) <= 0)
			throw new BadRequest("no item " + item);
		AddItem(item, -1);
		return item;
	}

	/// <summary>Items of the game data's itemlist that the shop sells (those with a category and a price).</summary>
	static List<int> ShopItems()
	{
		List<int> ids = new List<int>();
		foreach (JProperty p in (Table("d")["itemlist"] as JObject ?? new JObject()).Properties())
			if (p.Value["category"] != null && p.Value["price"] != null)
				ids.Add(int.Parse(p.Name.Substring(1)));
		return ids;
	}

	/// <summary>n items drawn from the shop's items (what chests, the gamble and the wheel give): {i<id>: count}.</summary>
	static JObject Draw(int n)
	{
		JObject got = new JObject();
		List<int> ids = ShopItems();
		for (int i = 0; i < n && ids.Count > 0; i++)
		{
			string key = "i" + ids[random.Next(ids.Count)];
			got[key] = L(got[key]) + 1;
		}
		return got;
	}

	static void Give(JObject items)
	{
		foreach (JProperty p in items.Properties())
			AddItem(long.Parse(p.Name.Substring(1)), L(p.Value));
	}

	#region shop and items

	static object ShowShop(Request r)
	{
		JArray order = new JArray();
		foreach (int id in ShopItems())
			order.Add(new JObject { { "itemId", id }, { "origPrice", L(Table("d").SelectToken("itemlist.i" + id + ".price")) } });
		return Ok(new JObject { { "data", new JObject {
			{ "shopOrder", order }, { "featureInfo", new JObject() }, { "gearItems", new JObject() }, { "focusTab", 0 },
			{ "inventory", Node(Seed, "items") }, { "gems", Seed["player"]["gems"] } } } });
	}

	/// <summary>Bought for the itemlist's price.</summary>
	static object BuyItem(Request r)
	{
		int item = r.NeedInt("itemId"), quant = Math.Max(1, r.Int("quant", 1));
		JToken price = Table("d").SelectToken("itemlist.i" + item + ".price");
		if (price == null)
			throw new BadRequest("item " + item + " is not sold");
		AddGems(-L(price) * quant);
		AddItem(item, quant);
		return Ok(new JObject { { "isWorldGem", false } });
	}

	/// <summary>More production of the item's resource (items 101, 111, 121, 131, 141: bonus bC1<n>00.bT1<n>01) for a
	/// week, or for 30 days (the long ones, 102 to 142).</summary>
	static object BoostProduction(Request r)
	{
		string cid = CityOf(r);
		int item = UseItem(r), res = (item - 101) / 10;
		long expire = Now() + (item % 10 == 2 ? 30 : 7) * 86400;
		if (res >= 0 && res <= 4)
			Node(Node(Seed, "bonus"), "bC1" + res + "00")["bT1" + res + "01"] = expire.ToString();
		return WithCity(cid, new JObject { { "expire", expire } });
	}

	/// <summary>A day of a combat bonus: 261/262 and 281 (bC2600.bT2601, bT2602), 271/272 and 301 (bC2700.bT2701,
	/// bT2702); 291 and 311 count up bT2603, bT2703.</summary>
	static object BoostCombat(Request r)
	{
		string cid = CityOf(r);
		int item = UseItem(r);
		long expire = Now() + 86400;
		string group = item == 261 || item == 262 || item == 281 || item == 291 ? "bC2600" : "bC2700";
		string key = group.Substring(0, 4).Replace("C", "T") + (item == 281 || item == 301 ? "02" : item == 291 || item == 311 ? "03" : "01");
		JObject bonus = Node(Node(Seed, "bonus"), group);
		bonus[key] = key.EndsWith("03") ? (L(bonus[key]) + 1).ToString() : expire.ToString();
		return WithCity(cid, new JObject { { "expire", expire } });
	}

	/// <summary>A chest of three of the shop's items.</summary>
	static object RandomChest(Request r)
	{
		CityOf(r);
		UseItem(r);
		JObject got = Draw(3);
		Give(got);
		return Ok(new JObject { { "medals", got } });
	}

	/// <summary>100 volunteers (unit 1) join the city.</summary>
	static object Volunteer(Request r)
	{
		string cid = CityOf(r);
		UseItem(r);
		AddUnits(cid, 1, 100);
		return WithCity(cid, new JObject { { "unitsGained", new JObject { { "u1", 100 } } } });
	}

	/// <summary>Items 10<n><s>: resource n (0 gold .. 4 iron), 10^(s-1) of it (1005: 10000 gold).</summary>
	static object UseResourceItem(Request r)
	{
		string cid = CityOf(r);
		int item = UseItem(r), type = item / 10 % 10;
		long amount = (long)Math.Pow(10, Math.Max(0, item % 10 - 1));
		AddRes(cid, type, amount);
		return WithCity(cid, new JObject { { "rtype", type }, { "amt", amount } });
	}

	// Items 2101-2106 -> the gems they hold.
	static readonly int[] GEM_ITEMS = { 10, 50, 100, 500, 1000, 5000 };

	static object UseGemItem(Request r)
	{
		CityOf(r);
		int item = UseItem(r);
		if (item < 2101 || item > 2106)
			throw new BadRequest("item " + item + " holds no gems");
		AddGems(GEM_ITEMS[item - 2101]);
		return Ok(new JObject { { "gems", GEM_ITEMS[item - 2101] } });
	}

	/// <summary>Items 5<tt><nn>: (nn * 100) of troop tt (a unit below 50, else a wall defence); the reply gives the new count.</summary>
	static object UseTroopItem(Request r)
	{
		string cid = CityOf(r);
		int item = UseItem(r), type = item / 100 % 100;
		long n = item % 100 * 100, count;
		if (type < 50)
		{
			AddUnits(cid, type, n);
			count = L(Seed["units"]["city" + cid]["unt" + type]);
		}
		else
		{
			AddForts(cid, type, n);
			count = L(Seed["fortifications"]["city" + cid]["fort" + type]);
		}
		return WithCity(cid, new JObject { { "troopType", type }, { "amount", count } });
	}

	/// <summary>The city's population grows to its cap.</summary>
	static object Fertilize(Request r)
	{
		string cid = CityOf(r);
		UseItem(r);
		Pop(cid)[0] = Pop(cid)[1];
		return WithCity(cid, new JObject());
	}

	/// <summary>A chest opens into what it holds ({i<item>: count}): a mystery chest's items (MystryChests), another
	/// chest's the game data's chestlist.i<id> (what the client's ChestDetail lists), else three of the shop's items;
	/// the fountain pack (942) holds five of item 941. No gear drops (gearDrop is empty).</summary>
	static object ItemChest(Request r)
	{
		int item = UseItem(r);
		JObject got = item == 942 ? new JObject { { "i941", 5 } }
			: (JObject)(MystryChests.SelectToken("i" + item + ".items") as JObject ?? Table("d").SelectToken("chestlist.i" + item) as JObject)?.DeepClone() ?? Draw(3);
		Give(got);
		return Ok(new JObject { { "items", got }, { "gearDrop", new JObject() } });
	}

	static object UseSRMap(Request r)
	{
		UseItem(r);
		return WithCity(null, new JObject());
	}

	/// <summary>A truce of 12 hours (war status 3).</summary>
	static object PeaceDove(Request r)
	{
		UseItem(r);
		long end = Now() + 12 * 3600;
		Seed["player"]["truceExpireUnixTime"] = end.ToString();
		Seed["player"]["warStatus"] = "3";
		return Ok(new JObject { { "truceExpireUnixTime", end } });
	}

	/// <summary>Item 355: the city is content again (happiness 100).</summary>
	static object Hypnotize(Request r)
	{
		string cid = CityOf(r);
		if (ItemCount(355) <= 0)
			throw new BadRequest("no item 355");
		AddItem(355, -1);
		Pop(cid)[2] = "100";
		return WithCity(cid, new JObject());
	}

	static object ChangeName(Request r)
	{
		string name = r.Need("name");
		if (name.Length < 3 || name.Length > 15)
			return Error("name not allowed", "51");
		UseItem(r);
		Seed["player"]["name"] = Seed["player"]["displayName"] = name;
		Seed["players"]["u" + state["tvuid"]]["n"] = name;
		return Ok(new JObject());
	}

	/// <summary>A survey's treasure chest (with a key item when itemId is not 0) gives three items: [{itemId, count}].</summary>
	static object OpenTreasureChest(Request r)
	{
		int chest = r.NeedInt("chestId"), key = r.Int("itemId");
		if (ItemCount(chest) <= 0)
			throw new BadRequest("no chest " + chest);
		AddItem(chest, -1);
		if (key != 0)
			AddItem(key, -1);
		JObject got = Draw(3);
		Give(got);
		JArray items = new JArray();
		foreach (JProperty p in got.Properties())
			items.Add(new JObject { { "itemId", p.Name.Substring(1) }, { "count", L(p.Value) } });
		return Ok(new JObject { { "items", items } });
	}

	/// <summary>What the chest's stakes (comma-separated item ids) may give: crestMap.<stake>: {i<item>: count}.</summary>
	static object StakeDescription(Request r)
	{
		r.Need("chestId");
		JObject map = new JObject();
		foreach (string stake in r.Need("stakeIds").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
			map[stake] = Table("d").SelectToken("chestlist.i" + stake + ".items") ?? new JObject();
		return Ok(new JObject { { "crestMap", map } });
	}

	#endregion

	#region games

	/// <summary>A box of the gamble: nine items are drawn, the first is the prize. It takes a token (item 599),
	/// or the day's free play; the senior game (type 1) takes seniorNum tokens.</summary>
	static object Gamble(Request r)
	{
		int type = r.NeedInt("type");
		if (type == 0 && (string)Seed["hasFreePlay"] == "true")
			Seed["hasFreePlay"] = "false";
		else
		{
			long need = type == 0 ? 1 : Math.Max(1, r.Int("seniorNum", 1));
			if (ItemCount(599) < need)
				throw new BadRequest("not enough tokens");
			AddItem(599, -need);
			if (type != 0)
				Seed["hasAdvanced"] = 1;
		}
		List<int> ids = ShopItems();
		if (ids.Count == 0)
			return Error("nothing to win", "3000");
		JArray boxes = new JArray();
		for (int i = 0; i < 9; i++)
			boxes.Add(ids[random.Next(ids.Count)]);
		AddItem((int)boxes[0], 1);
		return Ok(new JObject { { "prize", boxes[0] }, { "boxes", boxes } });
	}

	/// <summary>Tokens (item 599) for 5 gems each; buyTokens answers each one in result.</summary>
	static object BuyTokens(Request r)
	{
		int n = r.action == "buyTokens" ? Math.Max(1, r.NeedInt("quant")) : 1;
		AddGems(-5 * n);
		AddItem(599, n);
		JArray each = new JArray();
		for (int i = 0; i < n; i++)
			each.Add(new JObject { { "ok", true } });
		return Ok(new JObject { { "isWorldGem", false }, { "result", each } });
	}

	/// <summary>No senior gamble event is on.</summary>
	static object SeniorGamble(Request r)
	{
		return Ok(new JObject { { "data", new JObject {
			{ "hasActivity", false }, { "needToken", 6 }, { "title", string.Empty }, { "description", string.Empty }, { "rewards", new JArray() } } } });
	}

	/// <summary>The wheel (8 segments, as many as the client's wheel shows, of the shop's items, kept in the state): 10 gems or a wheel token (9001) a roll.</summary>
	static object WheelGameInfo(Request r)
	{
		string id = r.Need("wheelGameId");
		JObject wheel = Node(state, "wheel");
		if (!(wheel[id] is JArray))
		{
			JArray segments = new JArray();
			List<int> ids = ShopItems();
			for (int i = 0; i < 8 && ids.Count > 0; i++)
				segments.Add(ids[random.Next(ids.Count)]);
			wheel[id] = segments;
		}
		return Ok(new JObject {
			{ "wheelGameId", L(id) }, { "gems", 10 }, { "tokens", 1 }, { "prizeinbox", 0 }, { "startflag", 0 },
			{ "segment", wheel[id] }, { "keyslot", new JArray() } });
	}

	static object WheelGameRoll(Request r)
	{
		r.Need("wheelGameId");
		if (r.Get("useGems") == "1")
			AddGems(-r.NeedInt("cost"));
		else
			AddItem(9001, -r.NeedInt("cost"));
		return Ok(new JObject());
	}

	/// <summary>One of the wheel's segments is won.</summary>
	static object WheelGameReward(Request r)
	{
		JArray segments = Node(state, "wheel")[r.Need("wheelGameId")] as JArray;
		if (segments == null || segments.Count == 0)
			throw new BadRequest("no wheel " + r.Get("wheelGameId"));
		int slot = random.Next(segments.Count);
		int item = (int)segments[slot];
		if (item != 9002)
			AddItem(item, 1);
		return Ok(new JObject { { "prize", item }, { "itemid", item }, { "slot", slot }, { "keyslot", new JArray() } });
	}

	/// <summary>A pull of the event's slot machine (an event with a random prize): a spin of its slotTimes is
	/// used and one of its rewards ({i<item>: count}), drawn here, goes to the items; none left, nothing is won.</summary>
	static object SlotMachine(Request r)
	{
		JObject ev = GeEvent(r.Need("eventId"));
		if (ev == null)
			return Error("no event " + r.Get("eventId"), "404");
		List<JProperty> rewards = new List<JProperty>((ev["rewards"] as JObject ?? new JObject()).Properties());
		long times = L(ev["slotTimes"]);
		if (times <= 0 || rewards.Count == 0)
			return Ok(new JObject { { "blocked", false }, { "times", Math.Max(times, 0) }, { "reward", new JArray() } });
		JProperty prize = rewards[random.Next(rewards.Count)];
		long item = long.Parse(prize.Name.Substring(1));
		AddItem(item, L(prize.Value));
		ev["slotTimes"] = times - 1;
		return Ok(new JObject { { "blocked", false }, { "times", times - 1 },
			{ "reward", new JArray(new JObject { { "itemId", item }, { "quantity", L(prize.Value) } }) } });
	}

	/// <summary>The mystery chests the server sells: the state's "mystryChests", i<id>: {name, desc, descMyst,
	/// image, price, salePrice, startTime, endTime, discountStartTime, discountEndTime, isShow, mayDropGear,
	/// items: what it holds, {i<item>: count}} (none unless the state has them).</summary>
	static JObject MystryChests { get { return Node(state, "mystryChests"); } }

	static object MystryChest(Request r)
	{
		JObject chests = MystryChests;
		JArray order = new JArray();
		foreach (JProperty p in chests.Properties())
			order.Add(long.Parse(p.Name.Substring(1)));
		return Ok(new JObject { { "chests", chests }, { "levelChests", new JObject() }, { "order", order } });
	}

	/// <summary>The artifact (game data artifactData.<id>: {category, pieces {i<piece>: needed}}) takes its pieces and is the reward.</summary>
	static object ClaimArtifact(Request r)
	{
		string id = r.Need("artifactId");
		JObject data = (Table("d").SelectToken("artifactData." + id) ?? Table("d").SelectToken("artifactData.a" + id)) as JObject;
		if (data == null)
			throw new BadRequest("no artifact " + id);
		foreach (JProperty p in (data["pieces"] as JObject ?? new JObject()).Properties())
		{
			if (ItemCount(long.Parse(p.Name.TrimStart('i'))) < L(p.Value))
				return Error("pieces missing", "3000");
		}
		foreach (JProperty p in (data["pieces"] as JObject ?? new JObject()).Properties())
			AddItem(long.Parse(p.Name.TrimStart('i')), -L(p.Value));
		AddItem(L(data["category"]), 1);
		return Ok(new JObject { { "reward", new JObject { { L(data["category"]).ToString(), 1 } } } });
	}

	/// <summary>No museum event is on (list); a claim of none fails.</summary>
	static object MuseumEvent(Request r)
	{
		if (r.Need("act") == "list")
			return Ok(new JObject { { "events", new JObject() } });
		return Error("no event " + r.Get("eventId"), "404");
	}

	/// <summary>The events on are the seed's geEvent.events (as the list sends them; none when it has none). An
	/// event's detail has its "ranking" when the seed's event has one (curPage, totalPage, list of rows with their
	/// rewards, myScore, lastUpdateTime); its prize is its "rewards" ({i<item>: count}): they go to the items and the
	/// event's prize is claimed (prize "2").</summary>
	static object EventCenter(Request r)
	{
		string act = r.Need("act");
		if (act == "list")
			return Ok(new JObject { { "events", Seed.SelectToken("geEvent.events") as JObject ?? new JObject() } });
		JObject ev = GeEvent(r.Get("eventId"));
		if (ev == null)
			return Error("no event " + r.Get("eventId"), "404");
		if (act == "detail")
		{
			JObject detail = new JObject { { "eventId", ev["eventId"] }, { "slotTimes", ev["slotTimes"] ?? 0 } };
			if (ev["ranking"] != null)
				detail["ranking"] = ev["ranking"];
			return Ok(new JObject { { "detail", detail } });
		}
		if (act != "prize")
			return Ok(new JObject { { "ranking", new JObject { { "curPage", 0 }, { "totalPage", 0 }, { "list", new JObject() } } } });
		if ((string)ev["prize"] != "1")
			return Error("no prize to claim", "3000");
		JObject rewards = ev["rewards"] as JObject ?? new JObject();
		Give(rewards);
		ev["prize"] = "2";
		return Ok(new JObject { { "rewards", rewards } });
	}

	/// <summary>The seed's event (geEvent.events) with that eventId, or null.</summary>
	static JObject GeEvent(string eventId)
	{
		foreach (JProperty p in (Seed.SelectToken("geEvent.events") as JObject ?? new JObject()).Properties())
			if ((string)p.Value["eventId"] == eventId)
				return (JObject)p.Value;
		return null;
	}

	#endregion

	#region gear

	/// <summary>The player's gear: state.arms.<uniqId> = the arm as the client reads it (uid, gid, t type, ls star,
	/// cl strengthen level, ce/te experience, il locked, knight, s skills {a<i>: {i, p, s}}).</summary>
	static JObject Arms { get { return Node(state, "arms"); } }

	static JObject Arm(Request r)
	{
		JObject arm = Arms[r.Need("uniqId")] as JObject;
		if (arm == null)
			throw new BadRequest("no gear " + r.Get("uniqId"));
		return arm;
	}

	static object GearList(Request r)
	{
		return Ok(new JObject { { "arms", Arms } });
	}

	/// <summary>The knight wears the gear listed slot by slot (0: nothing), and nothing else.</summary>
	static object GearSave(Request r)
	{
		string kid = r.Need("kid");
		CityOf(r);
		List<string> worn = new List<string>(r.Need("arms").Split(','));
		foreach (JProperty p in Arms.Properties())
		{
			if ((string)p.Value["knight"] == kid)
				p.Value["knight"] = "0";
			if (worn.Contains(p.Name))
				p.Value["knight"] = kid;
		}
		return Ok(new JObject());
	}

	/// <summary>The stones (item ids, one per skill in order; -1 or 0: none) are set in the gear's skills.</summary>
	static object GearMount(Request r)
	{
		JObject arm = Arm(r);
		string[] stones = r.Get("stones", string.Empty).Split(',');
		JObject skills = Node(arm, "s");
		for (int i = 0; i < stones.Length && stones[i].Length > 0; i++)
			Node(skills, "a" + i)["s"] = L(stones[i]);
		return Ok(new JObject());
	}

	/// <summary>The stones (items) given to the gear are used up, 100 experience each; its star rises while the
	/// experience reaches the gear data's next star (star.<n>.exp).</summary>
	static object GearUnlockSkill(Request r)
	{
		JObject arm = Arm(r);
		long exp = L(arm["ce"]), star = Math.Max(1, L(arm["ls"]));
		foreach (string stone in r.Get("stones", string.Empty).Split(','))
			if (L(stone) > 0 && ItemCount(L(stone)) > 0)
			{
				AddItem(L(stone), -1);
				exp += 100;
			}
		JToken stars = Table("gear").SelectToken(arm["gid"] + ".star");
		while (stars?[(star + 1).ToString()] != null && exp >= L(stars[(star + 1).ToString()]["exp"]))
			star++;
		long toExp = stars?[(star + 1).ToString()] != null ? L(stars[(star + 1).ToString()]["exp"]) : exp;
		arm["ce"] = exp;
		arm["ls"] = star;
		arm["te"] = toExp;
		return Ok(new JObject { { "uniqId", L(arm["uid"]) }, { "currentExp", exp }, { "currentLevel", star }, { "toExp", toExp } });
	}

	static object GearLock(Request r)
	{
		Arm(r)["il"] = r.NeedInt("lock") != 0;
		return Ok(new JObject());
	}

	/// <summary>Strengthening raises the gear a level; it takes the hammer (itemId) or the gems.</summary>
	static object GearStrengthen(Request r)
	{
		JObject arm = Arm(r);
		int gems = r.Get("type") == "gems" ? r.NeedInt("gems") : 0;
		if (gems > 0)
			AddGems(-gems);
		else
			AddItem(r.NeedInt("itemId"), -1);
		arm["cl"] = L(arm["cl"]) + 1;
		return Ok(new JObject { { "costGems", gems }, { "isWorldGem", false }, { "currentLevel", L(arm["cl"]) } });
	}

	#endregion

	#region store (answers unpaid)

	// The gem packages the payment screen lists: gems, cents, product tier.
	static readonly string[][] PACKAGES = { new[] { "50", "499", "tier5" }, new[] { "100", "999", "tier10" }, new[] { "240", "1999", "tier20" } };

	static object PaymentList(Request r)
	{
		JArray packages = new JArray();
		for (int i = 0; i < PACKAGES.Length; i++)
			packages.Add(new JObject {
				{ "payoutid", i + 1 }, { "currency", L(PACKAGES[i][0]) }, { "cents", L(PACKAGES[i][1]) }, { "currency_code", "USD" },
				{ "description", PACKAGES[i][0] + " gems" }, { "itunes_productid", "." + PACKAGES[i][2] }, { "category", 0 },
				{ "bonus_name", string.Empty }, { "bonus_description", string.Empty } });
		return Ok(new JObject { { "packageData", new JObject { { "packages", packages } } }, { "blocked", false }, { "opentapjoy", 0 } });
	}

	/// <summary>No purchase is verified: an Amazon receipt fails (success 0), a Google Play one verifies nothing.</summary>
	static object Payment(Request r)
	{
		if (r.Need("type") == "verifyamazon")
			return Ok(new JObject { { "receiptData", new JObject { { "transactionId", r.Get("transactionid", string.Empty) }, { "success", 0 } } } });
		return Ok(new JObject { { "multi", new JArray() } });
	}

	static object AmazonOrderList(Request r)
	{
		return Ok(new JObject { { "data", new JArray() } });
	}

	static object OpenX(Request r)
	{
		return Ok(new JObject { { "openXData", new JObject() } });
	}

	#endregion
}
