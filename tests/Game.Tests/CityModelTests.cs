using System;
using Xunit;

// Rules of the city model: queue items counting down and the queues keeping their order,
// the building and troop game data (Data/building, Data/troop) with their requirements and
// prestige tiers, research levels and queue, the city slots and what founding the next city
// requires, and the workshop's recipes.
public class CityModelTests
{
	static HashObject Json(string text)
	{
		return JSONParse.defaultInst().Parse(text);
	}

	// The game's GameMain (its Awake makes it the instance the singletons register with) and the
	// bundled game data; the server clock at 1000.
	static void StartGame()
	{
		if (GameMain.instance() == null)
			new UnityEngine.GameObject("GameMain").AddComponent<GameMain>();
		GameMain.adjustUnixtime(1000);
		Datas.instance().loadDataFromLocal();
	}

	[Fact]
	public void QueueItemsCountDownAndQueuesKeepTheirOrder()
	{
		GameMain.adjustUnixtime(1450);
		QueueItem item = new QueueItem();
		item.startTime = 1000;
		item.endTime = 1600;
		item.calcRemainingTime();
		Assert.Equal(600, item.needed);
		Assert.Equal(150, item.timeRemaining);
		Assert.False(item.willBeRemoveFromBar);
		// A speed-up keeps the span: the start moves back as far as the end moves forward.
		item.speed2EndTime(1500);
		Assert.Equal(900, item.startTime);
		Assert.Equal(600, item.needed);
		Assert.Equal(50, item.timeRemaining);

		// Help is asked once, while helpers are still allowed.
		item.help_cur = 1;
		item.help_max = 2;
		Assert.True(item.canUseHelp());
		item.helpSended();
		Assert.False(item.canUseHelp());

		// Incoming attacks sort by arrival, an unknown arrival last.
		AttackComing attacks = new AttackComing();
		foreach (long end in new long[] { 1800, long.MaxValue, 1500 })
		{
			AttackInfo attack = new AttackInfo();
			attack.endTime = end;
			attacks.addItem(attack);
		}
		attacks.Sort(new CallableDelegate(new Func<AttackInfo, AttackInfo, bool>(AttackComing.Compare)));
		Assert.Equal(1500, (attacks.GetData()[0] as QueueItem).endTime);
		Assert.Equal(1800, (attacks.GetData()[1] as QueueItem).endTime);
		Assert.Same(attacks.queueList, attacks.itemList);
		// One that has arrived leaves the queue.
		GameMain.adjustUnixtime(1600);
		attacks.updateItems();
		Assert.Equal(2, attacks.attckCntOfCurCity);

		// A manager keeps one queue per city and drops items whose time is over.
		BaseQueueMgr mgr = new BaseQueueMgr();
		QueueItem job = new QueueItem();
		job.endTime = 1700;
		mgr.add2Queue(job, 7);
		Assert.Null(mgr.getQueue(8));
		Assert.Same(job, mgr.getQueue(7).itemList[0]);
		Assert.Equal(100, job.timeRemaining);
		GameMain.adjustUnixtime(1700);
		mgr.updateQueue();
		Assert.Equal(0, mgr.getQueue(7).itemList.length);
		mgr.clearAll();
		Assert.Null(mgr.getQueue(7));
	}

	[Fact]
	public void BuildingDataGivesTimesCostsEffectsAndPrestigeTiers()
	{
		StartGame();
		GDS_Building gds = GDS_Building.instance();
		gds.LoadBuildingDataFromLocal();
		Assert.Equal(10, gds.getBuildingTopLevel(Constant.Building.FARM));
		Assert.Equal(60, gds.getBuildBaseTimeForLevel(Constant.Building.FARM, 2));
		Assert.Equal(800, gds.getCostResource(Constant.Building.FARM, 2, Constant.ResourceType.FOOD));
		Assert.Equal(10, _Global.INT32(gds.getBuildCostData(Constant.Building.FARM, 2)["a5"]));
		// A farm at level 2 employs 30 and makes 200 food an hour; level 0 gives nothing.
		Assert.Equal(30, gds.getBuildingEffect(Constant.Building.FARM, 2, Constant.BuildingEffectType.EFFECT_TYPE_LABOR_POPULATION));
		Assert.Equal(200, gds.getBuildingEffect(Constant.Building.FARM, 2, Constant.BuildingEffectType.EFFECT_TYPE_PRODUCTION_FOOD));
		Assert.Equal(0, gds.getBuildingEffect(Constant.Building.FARM, 0, Constant.BuildingEffectType.EFFECT_TYPE_PRODUCTION_FOOD));
		// Above level 1 a building needs the palace one level below; the palace needs the villa.
		Assert.Equal(2, _Global.INT32(gds.getBuildRequirementData(Constant.Building.BARRACKS, 3)["r1_0"]));
		Assert.Equal(2, _Global.INT32(gds.getBuildRequirementData(Constant.Building.PALACE, 3)["r1_5"]));
		Assert.True(Building.instance().CanBuildInThisCity(Constant.Building.ACADEMY, 1, 2));
		Assert.False(Building.instance().CanBuildInThisCity(Constant.Building.ACADEMY, 11, 1));
		HashObject shown = gds.getPrestigeDataFromRealLv(Constant.Building.FARM, 3);
		Assert.Equal(3, (int)shown["level"].Value);
		Assert.Equal(0, (int)shown["prestige"].Value);
		Assert.Equal(Constant.INVALID_PRESTIGELV, gds.getPrestigeLevel(Constant.Building.FARM, 1));

		// A table from the server: the market's levels 4 and 5 are its first prestige, shown as 1
		// and 2 with one star; level 2 uses up two of item 901.
		string table = "{\"ok\": true, \"ver\": \"2\", \"data\": {\"b10\": {" +
			"\"l1\": {\"time\": 10, \"img\": \"10_1_1\"}, \"l2\": {\"time\": 20, \"req\": {\"r8_901\": 2, \"r1_0\": 1}}," +
			" \"l3\": {\"time\": 30, \"img\": \"10_3_1\"}, \"l4\": {\"time\": 40, \"lv\": 1, \"pr\": 1, \"img\": \"10_4_1\"}," +
			" \"l5\": {\"time\": 50, \"lv\": 2, \"pr\": 1}}}}";
		try
		{
			gds.SetBuildingData(System.Text.Encoding.UTF8.GetBytes(table), table, true, false);
			Assert.Equal("2", gds.getVersion());
			Assert.Equal(5, gds.getBuildingTopLevel(Constant.Building.MARKET));
			Assert.False(gds.isPrestigeLevel(Constant.Building.MARKET, 2));
			Assert.True(gds.isPrestigeLevel(Constant.Building.MARKET, 3));
			Assert.False(gds.isPrestigeLevel(Constant.Building.MARKET, 5));
			Assert.Equal(3, gds.getPrestigeLevel(Constant.Building.MARKET, 1));
			Assert.Equal(5, gds.getMaxLevelOfThisPrestige(Constant.Building.MARKET, 1));
			Assert.Equal("10_4_1", gds.getPrestigeImgName(Constant.Building.MARKET, 3));
			shown = gds.getPrestigeDataFromRealLv(Constant.Building.MARKET, 5);
			Assert.Equal(2, (int)shown["level"].Value);
			Assert.Equal(1, (int)shown["prestige"].Value);
			UnityScript.Lang.Array items = gds.getBuildNeedItems(Constant.Building.MARKET, 2);
			Assert.Equal(1, items.length);
			Assert.Equal(901, _Global.INT32((items[0] as HashObject)["itemId"]));
			Assert.Equal(2, _Global.INT32((items[0] as HashObject)["num"]));
			Assert.Equal(0, gds.getBuildNeedItems(Constant.Building.MARKET, 1).length);
		}
		finally
		{
			// The server's table was also kept as the world's cache: go back to the bundled one.
			System.IO.File.Delete(gds.getFullFilePath());
			gds.LoadBuildingDataFromLocal();
		}
	}

	[Fact]
	public void TroopDataGivesStatsCostsAndTheTroopsTrainingUsesUp()
	{
		GDS_Troop gds = GDS_Troop.instance();
		gds.LoadTroopDataFromLocal();
		Assert.True(gds.IsTroop(Constant.TroopType.UNITS, 1));
		Assert.False(gds.IsTroop(Constant.TroopType.UNITS, 13));
		Assert.True(gds.IsTroop(Constant.TroopType.FORT, 51));
		Assert.Equal(80, gds.GetAttributeFromAttrType(Constant.TroopType.UNITS, Constant.Unit.CALVARY, Constant.TroopAttrType.ATTACK));
		Assert.Equal(6, gds.GetTroopMight(Constant.TroopType.UNITS, Constant.Unit.CALVARY));
		Assert.Equal(20, gds.GetTrainBaseTime(Constant.TroopType.UNITS, 4));
		// Barracks reads the cost of one as Cost0..Cost5, requirements read a0..a5: the same values.
		HashObject cost = gds.GetTrainCostData(Constant.TroopType.UNITS, 4);
		Assert.Equal(30, _Global.INT32(cost["Cost4"]));
		Assert.Equal(1, _Global.INT32(cost["Cost5"]));
		Assert.Equal(30, _Global.INT32(gds.GetCostData(Constant.TroopType.UNITS, 4)["a4"]));
		Assert.Equal(30, gds.GetTrainCostResource(Constant.TroopType.UNITS, 4, Constant.ResourceType.IRON));
		Assert.Null(gds.GetTrainCostData(Constant.TroopType.UNITS, 99));
		Assert.Equal(1, _Global.INT32(gds.GetRequirementData(Constant.TroopType.UNITS, 7)["r1_17"]));
		Assert.Equal(12, _Global.GetObjectKeys(gds.GetTroopData(Constant.TroopType.UNITS)).length);

		// A table from the server where a heavy cavalry uses up two cavalry.
		string table = "{\"ok\": true, \"ver\": \"2\", \"data\": {\"unt\": {\"u8\": {\"attr\": {\"2\": 150}," +
			" \"req\": {\"r1_13\": 5, \"r20_7\": 2}}}, \"fort\": {}}}";
		try
		{
			gds.SetTroopData(System.Text.Encoding.UTF8.GetBytes(table), table, true, false);
			UnityScript.Lang.Array troops = gds.GetTrainNeedTroops(Constant.TroopType.UNITS, Constant.Unit.HEAVY_CALVARY);
			Assert.Equal(1, troops.length);
			Assert.Equal(Constant.Unit.CALVARY, _Global.INT32((troops[0] as HashObject)["troopId"]));
			Assert.Equal(2, _Global.INT32((troops[0] as HashObject)["num"]));
			Assert.False(gds.IsTroop(Constant.TroopType.UNITS, 1));
		}
		finally
		{
			System.IO.File.Delete(gds.getFullFilePath());
			gds.LoadTroopDataFromLocal();
		}
	}

	[Fact]
	public void ResearchKeepsLevelsBonusesAndOneJobPerCity()
	{
		StartGame();
		// City 0 researches cranes level 1 from 900 to 1100 with one of three helpers; city 7 roads.
		HashObject seed = Json("{\"tech\": {\"tch1\": \"2\", \"tch5\": \"0\"}, \"queue_tch\": {" +
			"\"city0\": {\"a0\": [5, 1, 900, 1100, 0, 200, \"\", 1, 3]}, \"city7\": {\"a0\": [7, 3, 900, 2000, 0, 1100, \"\", 0, 0]}}}");
		Research research = Research.instance();
		research.init(seed);
		QueueItem job = research.getItemAtQueue(0, 0);
		Assert.IsType<Research.ResearchQueueElement>(job);
		Assert.Equal(QueueType.ResearchQueue, job.classType);
		Assert.Equal(5, job.id);
		Assert.Equal(1, job.level);
		Assert.Equal(100, job.timeRemaining);
		Assert.Equal(200, job.needed);
		Assert.True(job.canUseHelp());
		Assert.Null(research.getItemAtQueue(1, 0));
		Assert.Null(research.getItemAtQueue(0, 3));
		// Roads are researched in city 7, not in the current city 0.
		Assert.True(research.otherCityIsResearching(7));
		Assert.False(research.otherCityIsResearching(5));

		// Levels are the player's; irrigation (the food technology) gives 10% a level.
		Assert.Equal(2, research.getMaxLevelForType(Constant.Research.IRRIGATION));
		Assert.Equal("2", research.getReseachLvlById(Constant.Research.IRRIGATION));
		Assert.Equal(0.2f, research.bonusForType(Constant.Research.IRRIGATION), 3);
		Assert.Equal(0f, research.bonusForType(Constant.Research.CRANES));
		Assert.Equal(Constant.Research.IRRIGATION, research.getTechIdByResource(Constant.ResourceType.FOOD));
		Assert.Equal(11, _Global.GetObjectKeys(Datas.instance().researchData()).length);
	}

	[Fact]
	public void CitySlotsOpenInOrderAndTheNextWaitsForItsRequirements()
	{
		StartGame();
		// One city (sequence 1) at 100,120; the player is level 9 and holds a plain; city 3 opens at
		// 5000.
		HashObject seed = Json("{\"player\": {\"title\": 9}, \"items\": {}, \"cities\": {\"a0\": [11, \"Home\", 100, 120, 3, 0, 1]}," +
			" \"wilderness\": {\"city11\": {\"t5\": {\"tileId\": 5, \"tileType\": 50}}}, \"cityReleaseTime\": {\"city3\": 5000}}");
		MyItems.instance().init(seed);
		CityQueue queue = CityQueue.instance();
		queue.init(seed);
		Assert.Equal(5, queue.MaxCityCnt);
		Assert.Equal(4, queue.MaxReleasedCityCnt);
		City home = queue.GetCity(11);
		Assert.Same(queue.Cities[0], home);
		Assert.Equal(CityState.ALIVE, home.state);
		Assert.Equal("Home", home.cityName);
		Assert.Null(queue.GetCity(12));

		City second = queue.Cities[1] as City;
		Assert.Equal(CityState.WAITINGBUILD, second.state);
		Assert.True(second.reqLevel.isMet);
		Assert.True(second.reqPlain.isMet);
		Assert.True(second.reqItem.needItem);
		Assert.Equal(931, second.reqItem.need);
		Assert.False(second.reqItem.isMet);
		Assert.False(second.bCreat);
		Assert.False(queue.ReachNewCityLevel());
		// City 3 waits for its opening time, city 4 for city 3; city 5 is not released.
		Assert.Equal(CityState.INCOMING, (queue.Cities[2] as City).state);
		Assert.True((queue.Cities[2] as City).isOpenedByServer);
		Assert.Equal(CityState.LOCKED, (queue.Cities[3] as City).state);
		Assert.Equal(CityState.INCOMING, (queue.Cities[4] as City).state);

		// With the deed the second city can be founded, and the player is told once.
		seed["items"]["i931"] = new HashObject(1);
		queue.CheckNewCtiyRequirement();
		Assert.True(second.bCreat);
		Assert.True(queue.ReachNewCityLevel());
		second.flash = false;
		queue.CheckNewCtiyRequirement();
		Assert.False(queue.ReachNewCityLevel());

		home.bAttacked = true;
		queue.ClearAttackInfo();
		Assert.False(home.bAttacked);

		MyCitiesController.Init(seed);
		CityInfo info = MyCitiesController.MyCities()[0] as CityInfo;
		Assert.Equal(1, MyCitiesController.MyCities().length);
		Assert.Equal(11, info.Id);
		Assert.Equal(120, info.Y);
	}

	[Fact]
	public void WorkshopRecipesAreListedByGemAndSomeMustBeStudiedFirst()
	{
		StartGame();
		HashObject seed = Json("{\"recipeStudy\": {\"r3\": \"1\"}, \"items\": {\"i3104\": 3}}");
		MyItems.instance().init(seed);
		WorkShop shop = WorkShop.instance();
		shop.init(seed);
		Assert.Equal(1, shop.getRubyListData().length);
		Assert.Equal("4", _Global.GetString((shop.getDiamondListData()[0] as HashObject)["recipeId"]));
		Assert.False(shop.needStudyRecipe("1"));
		Assert.True(shop.needStudyRecipe("3"));
		Assert.True(shop.hasStudyRecipe("3"));
		Assert.False(shop.hasStudyRecipe("4"));
		shop.setRecipeStudyStatus("4", "1");
		Assert.True(shop.hasStudyRecipe("4"));
		// The diamond needs three diamond shards and a ruby: the ruby is missing.
		Assert.Equal(2, shop.getCraftCostItems("4").length);
		Assert.False(shop.isCraftCostItemsEnough("4"));
		seed["items"]["i3001"] = new HashObject(1);
		Assert.True(shop.isCraftCostItemsEnough("4"));
	}
}
