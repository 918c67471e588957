/*
 * Prices and applies speed-ups for timed actions (building, research, training, wall fortifying,
 * marches, wilderness and scouting). A speed-up is paid for either with one owned item through
 * apply or with gems through useInstantSpeedUp. The ten item slots map to shop ids 1–7 and 97–99,
 * and hourGlassTimes gives each slot's minutes. getTotalItemArray greedily picks slots to cover a
 * remaining time, and getTotalGemCost and getItemListString turn that pick into a price and an id
 * list for the request. Both paths send a request, and in the response callback they shorten the
 * local queue entry and the seed to match.
 */
using System;
using System.Collections;
using UnityEngine;
using Array = UnityScript.Lang.Array;

[Serializable]
public class SpeedUp
{
	[NonSerialized]
	private static SpeedUp singleton;

	/// <summary>
	/// Game state tree set by init. The research, march and wilderness response callbacks write
	/// into it, so init must run before such a response arrives.
	/// </summary>
	private HashObject seed;
	private bool m_bCanClickSpeedUpItem;

	/// <summary>
	/// Minutes each slot saves, with slot 1 at index 0. The greedy picker and sortSpeedUpItems read
	/// them as minutes, and apply multiplies them by 60 to get seconds.
	/// </summary>
	public int[] hourGlassTimes;
	/// <summary>
	/// Maps each shop item id to whether the speed-up shop sells it. It is rebuilt by
	/// resetItemsInShop and read by getClosestItem.
	/// </summary>
	public Hashtable itemsInShop;
	
	/// <summary>
	/// Action type codes passed as typeId. useInstantSpeedUp and apply branch only on construct,
	/// research, train, fortify, march, scout and wilder.
	/// </summary>
	[NonSerialized] public static int PLAYER_ACTION_CONSTRUCT = 1;
	[NonSerialized] public static int PLAYER_ACTION_ATTACK = 2;
	[NonSerialized] public static int PLAYER_ACTION_RESEARCH = 3;
	[NonSerialized] public static int PLAYER_ACTION_TRAIN = 4;
	[NonSerialized] public static int PLAYER_ACTION_TRADE = 5;
	[NonSerialized] public static int PLAYER_ACTION_MESSAGE = 6;
	[NonSerialized] public static int PLAYER_ACTION_USE_ITEM = 7;
	[NonSerialized] public static int PLAYER_ACTION_FORTIFY = 9;
	[NonSerialized] public static int PLAYER_ACTION_MARCH = 10;
	[NonSerialized] public static int PLAYER_ACTION_SCOUT = 11;
	[NonSerialized] public static int PLAYER_ACTION_WILDER = 13;
	
	// define base item count
	[NonSerialized] public static int BASEITEM_NUM = 7;
	// define special component code
	[NonSerialized] public static int STANDERDITEM_COMP_CODE = 89;
	
	/// <summary>
	/// Adapts a delegate to Boo's ICallable so lambdas can be handed to the network and restart
	/// calls that take callables.
	/// </summary>
	private class Callable : Boo.Lang.ICallable
	{
		private Func<object[], object> func;

		public Callable(Func<object[], object> func)
		{
			this.func = func;
		}

		public object Call(object[] args)
		{
			return func(args);
		}
	}

	/// <summary>
	/// Wraps a response handler. The first argument is cast with as, so anything that is not a
	/// HashObject reaches the handler as null, and extra arguments are ignored.
	/// </summary>
	private static Boo.Lang.ICallable toCallable(Action<HashObject> action)
	{
		return new Callable(delegate(object[] args) {
			action(args[0] as HashObject);
			return null;
		});
	}
	
	public static SpeedUp instance()
	{
		if (singleton == null) 
		{
			singleton = new SpeedUp();
			
			// Registers a hook that clears singleton when the game restarts, so the next
			// instance() call builds a fresh object with an empty shop table and no seed.
			GameMain.instance().resgisterRestartFunc(
				new Callable(delegate(object[] args) {
					singleton = null;
					return null;
				}));
		}
		
		return singleton;
	}
	
	public SpeedUp(){
		hourGlassTimes = new int[]{1,15,60,150,480,900,1440,4320,10080,144000};
		itemsInShop = new Hashtable();
	}
	
	public virtual void init(HashObject sd)
	{
		this.seed = sd;
	}
	
	public virtual void resetItemsInShop()
	{
		itemsInShop.Clear();
		// Slots 0–6 become ids 1–7 and slots 7–9 become ids 97–99 (7 + 1 + 89 = 97). Every id gets
		// an entry, which is true only when the speed-up shop lists it.
		for (int i = 0; i < 10; i++)
		{
			int itemId = i < SpeedUp.BASEITEM_NUM ? i + 1 : i + 1 + STANDERDITEM_COMP_CODE;
			if (!Shop.instance().itemExistInShop(Shop.SPEEDUP, itemId))
				itemsInShop[itemId] = false;
			else
				itemsInShop[itemId] = true;
		}
	}
	
	/// <summary>
	/// Returns the slot number (1–10, not the shop id) of the nearest shorter item the shop sells,
	/// or 0 if there is none. Example: id 98 is slot 9, so it checks slot 8 (id 97), then 7 down to
	/// 1, and returns 8 if id 97 is listed. An id missing from itemsInShop counts as unsold.
	/// </summary>
	public virtual int getClosestItem(int itemId)
	{
		int origItemId = 0;
		int tItemId = 0;
		origItemId = itemId <= SpeedUp.BASEITEM_NUM ? itemId : itemId - STANDERDITEM_COMP_CODE;
		for (int i = origItemId- 1; i >= 1; i--)
		{
			tItemId = i <= SpeedUp.BASEITEM_NUM ? i : i + STANDERDITEM_COMP_CODE;
			if (object.Equals(itemsInShop[tItemId], true))
			{
				if (tItemId > SpeedUp.BASEITEM_NUM)
					tItemId -= STANDERDITEM_COMP_CODE;
				return tItemId;
			}
		}
		return 0;
	}
	
	/// <summary>
	/// Greedily covers timeLeft seconds and returns a count per slot, with index 0 for slot 1. Each
	/// pass finds the bracket holding the minutes still left, takes that slot, subtracts its
	/// duration and restarts, until the remainder is zero or below. resetItemsInShop runs first so
	/// availability is current.
	/// </summary>
	public virtual int[] getTotalItemArray(int timeLeft)
	{
		resetItemsInShop();
		
		int[] itemArray = new int[10];
		// Bracket floors in minutes: slot i is chosen when floor[i-1] <= minutes < floor[i].
		// Example: 1500 s is 25 min, in [5,30), so slot 2 (15 min) is taken; 10 min remain, slot 2
		// again, leaving -5, giving two of slot 2. 7200 s is 120 min, in [120,360), so one slot 4
		// (150 min) is taken.
		int[] hourGlassGreaterThanMin = new int[]{0,5,30,120,360,690,1200,3900,9600,100000,144000};
		float minTime = timeLeft / 60f;
		while(minTime > 0)
		{			
			for (int i = 1; i < hourGlassGreaterThanMin.Length; i++)
			{
				if (minTime < hourGlassGreaterThanMin[i-1])
					continue;
				else if (minTime >= hourGlassGreaterThanMin[i])
					continue;
				
				int itemIdOption = i;
				// Shop availability is consulted only once FTEMgr reports finished; before that
				// the bracket's slot is used whether it is sold or not. An unsold slot falls back
				// to the nearest shorter sold one, which can add more passes.
				if (FTEMgr.getInstance().isFinished)
				{
					int itemId = i <= SpeedUp.BASEITEM_NUM ? i : i + STANDERDITEM_COMP_CODE;
					if (!Shop.instance().itemExistInShop(Shop.SPEEDUP, itemId))
						itemIdOption = getClosestItem(itemId);
				}
				if (itemIdOption >= hourGlassGreaterThanMin.Length)
					itemIdOption = SpeedUp.BASEITEM_NUM;
				// getClosestItem returns 0 when nothing shorter is sold, and this turns that into
				// slot 1, the 1-minute item.
				if (itemIdOption < 1)
					itemIdOption = 1;
				minTime -= hourGlassTimes[itemIdOption-1];
				itemArray[itemIdOption-1] = (itemArray[itemIdOption-1]) + 1;
				break;
			}
		}
		
		return itemArray;
	}
	
	/// <summary>
	/// Prices the greedy pick as the sum of each slot's item price times its count. Slots 7–9 look
	/// up keys i97–i99 (i + 90), matching their shop ids; the others use i1–i7.
	/// </summary>
	public virtual int getTotalGemCost(int timeLeft)
	{
		int cost = 0;
		Array itemArray = new Array();
		itemArray = getTotalItemArray(timeLeft);
		HashObject item = Datas.instance().itemlist();
		for (int i = 0; i < itemArray.length; i++)
		{
			if (i >= SpeedUp.BASEITEM_NUM)
				cost += _Global.INT32(item["i" + (i+90)]["price"]) * _Global.INT32(itemArray[i]);
			else
				cost += _Global.INT32(item["i" + (i+1)]["price"]) * _Global.INT32(itemArray[i]);
		}	
		return cost;
	}
	
	/// <summary>
	/// Expands the greedy counts into a comma-separated id list, with each id repeated by its
	/// count. Example: two of slot 2 and one of slot 8 give "2,2,97". It reruns the same greedy
	/// pick as getTotalGemCost, so for the same timeLeft and shop state the two agree.
	/// </summary>
	public virtual string getItemListString(int timeLeft)
	{
		Array itemIds = new Array();
		Array itemArray = new Array();
		itemArray = getTotalItemArray(timeLeft);
	    int j = 0;  
	    int i = 0;
	    int[] itemArrayBuiltIn = (int[])itemArray.ToBuiltin(typeof(int));
		for (i = 0; i < itemArray.length; i++)
		{
			for (j = 1; j <= itemArrayBuiltIn[i]; j++)
			{
				int itemId;
				if (i >= SpeedUp.BASEITEM_NUM)
					itemId = i + 1 + STANDERDITEM_COMP_CODE;
				else
					itemId = i + 1;
				itemIds.Push(itemId);
			}
		}
		return itemIds.Join(",");
	}
	
	/// <summary>
	/// Gem speed-up with no direct purchase: directBuyflag is 0 and dollar is empty.
	/// </summary>
	public virtual void useInstantSpeedUp(int typeId, int gems, string itemList, int targetId){
		useInstantSpeedUp(typeId, gems, itemList, targetId, 0, string.Empty);
	}
	
	/// <summary>
	/// Does nothing unless Payment.CheckGems accepts gems. Otherwise it builds the request for
	/// typeId and sends it, and okCb updates local state once the server answers. No failure
	/// handler is passed.
	/// </summary>
	public virtual void useInstantSpeedUp(int typeId, int gems, string itemList, int targetId, int directBuyflag, string dollar){
		if (Payment.instance().CheckGems(gems))
		{
			int cityId = GameMain.instance().getCurCityId();
			// Runs on the server's reply. cityId is captured at request time; the train and
			// fortify branches re-read the current city at reply time instead.
			Action<HashObject> okCb = delegate(HashObject result) {
				// if direct buy, the previous building is complete before instant speed up
				if (directBuyflag != 0)
					MenuMgr.getInstance().sendNotification(Constant.Notice.PREVIOUS_PROGRESS_COMPLETE, null);
				
				if (typeId == SpeedUp.PLAYER_ACTION_TRAIN)
				{
					cityId = GameMain.instance().getCurCityId();
					Array traiQueue = Barracks.instance().Queue.GetTraiQueue();
					long newTimeleft = 0;
					for (int i = 0; i < traiQueue.length; i++)
					{
						// Remaining seconds are measured before the entry is zeroed, then handed
						// to Queue.SpeedUp. If no entry matches targetId, 0 is passed.
						if ((traiQueue[i] as Barracks.TrainInfo).id == targetId)
						{
							newTimeleft = (traiQueue[i] as Barracks.TrainInfo).endTime - GameMain.unixtime();
							(traiQueue[i] as Barracks.TrainInfo).startTime = 0;
							(traiQueue[i] as Barracks.TrainInfo).endTime = 0;
							break;
						}
					}
					Barracks.instance().Queue.SpeedUp(targetId, newTimeleft, cityId);
				}
				else if (typeId == SpeedUp.PLAYER_ACTION_CONSTRUCT)
				{
					// Only the first building in the city's queue is finished, by setting its end
					// to 0; update() then processes the queue.
					BuildingQueueMgr.QueueElement queue = BuildingQueueMgr.instance().first(cityId);
					if(queue != null)
						queue.endTime = 0;
					BuildingQueueMgr.instance().update();
				}
				else if (typeId == SpeedUp.PLAYER_ACTION_RESEARCH)
				{
					// Clears three fields of the first research entry in this city's seed,
					// alongside the matching Research queue item below.
					seed["queue_tch"]["city"+cityId][_Global.ap + 0][_Global.ap + 2].Value = 0;
					seed["queue_tch"]["city"+cityId][_Global.ap + 0][_Global.ap + 3].Value = 0;
					seed["queue_tch"]["city"+cityId][_Global.ap + 0][_Global.ap + 4].Value = 0;
			
					QueueItem targetData = Research.instance().getItemAtQueue(0, cityId);
					if (targetData != null) {
						// The end is set one second in the past, so it is already behind the
						// current time on the next comparison.
						targetData.endTime = GameMain.unixtime() - 1;
						targetData.startTime = 0;
					}
					if (directBuyflag != 0)
					{
						// instant research, put block in netmgr
						MenuMgr.instance.netBlock = true;
						// update success callback will update seed first which already spend gems
						// so in shop UI, will be one of two reason
						// 1.shop gems is seed gem, but seed gem already deducted(the seed is already updated in success callback)
						// 2.shopgem = seedgem - purchase gem, but seed gem not updated 
						bool isWorldGem;
						isWorldGem = result["isWorldGem"] == null || object.Equals(result["isWorldGem"].Value, false);
						Payment.instance().SubtractGems(gems, isWorldGem);
						// tell gamemain to update queues, for the previous research has already been complete
						GameMain.instance().seedUpdateAfterQueue(true);
						
						GameMain.instance().resetSecondUpdate();
						// A direct buy returns here after its own gem deduction, skipping the
						// shared update_queue call and the SPEEDUP_ITEMS_UPDATED notification
						// below.
						return;
					}
				}
				else if (typeId == SpeedUp.PLAYER_ACTION_FORTIFY)
				{
					cityId = GameMain.instance().getCurCityId();
					Array traiWallsQueue = Walls.instance().Queue.GetTraiQueue();
					long newTimeleft = 0;
					for (int i = 0; i < traiWallsQueue.length; i++)
					{
						if ((traiWallsQueue[i] as Walls.TrainInfo).id == targetId)
						{
							newTimeleft = (traiWallsQueue[i] as Walls.TrainInfo).endTime - GameMain.unixtime();
							(traiWallsQueue[i] as Walls.TrainInfo).startTime = 0;
							(traiWallsQueue[i] as Walls.TrainInfo).endTime = 0;
							break;
						}
					}
					Walls.instance().Queue.SpeedUp(targetId, newTimeleft, cityId);
				}
				else if (typeId == SpeedUp.PLAYER_ACTION_MARCH)
				{
					long tmpTime = GameMain.unixtime();
					MarchVO marchData = March.instance().getMarchInTotalCitites(targetId);
					if (marchData != null) {
						marchData.speed2EndTime(tmpTime);
						// Seed times are stored as strings, so each value is converted with ""+. An
						// update answered first may already have freed the march's slot (no times).
						if (_Global.INT32(seed["outgoing_marches"]["c" + marchData.fromCityId]["m" + targetId]["marchStatus"]) != Constant.MarchStatus.INACTIVE) {
							seed["outgoing_marches"]["c" + marchData.fromCityId]["m" + targetId]["marchUnixTime"].Value = ""+marchData.marchUnixTime;
							seed["outgoing_marches"]["c" + marchData.fromCityId]["m" + targetId]["destinationUnixTime"].Value = ""+marchData.destinationUnixTime;
							seed["outgoing_marches"]["c" + marchData.fromCityId]["m" + targetId]["returnUnixTime"].Value = ""+marchData.returnUnixTime;
						}
					}
					MenuMgr.getInstance().sendNotification(Constant.Notice.SPEED_MARCH_OK, null);
				}
				else if (typeId == SpeedUp.PLAYER_ACTION_WILDER) {
					long tmpTime = GameMain.unixtime();
					WildernessVO wildVO = WildernessMgr.instance().getWilderness(targetId);
					if (wildVO != null) {
						wildVO.speed2EndTime(tmpTime);
						// modify wilderness seed
						seed["wilderness"]["city"+wildVO.tileCityId]["t"+targetId]["freezeEndTime"].Value = tmpTime;
						seed["wilderness"]["city"+wildVO.tileCityId]["t"+targetId]["inSurvey"].Value = Constant.WildernessState.FREETOSURVEY;
					}
					MenuMgr.getInstance().sendNotification(Constant.Notice.SPEED_WILDER_OK, targetId);
				}
				else if (typeId == SpeedUp.PLAYER_ACTION_SCOUT)
				{
					Scout.ScoutItem scoutItem = Scout.instance().getScout();
					if (scoutItem != null)
						scoutItem.speed2EndTime(GameMain.unixtime());
				}
				
				bool isWorldGem2;
				// The second argument to SubtractGems is true when the response has no isWorldGem
				// field or that field is false.
				isWorldGem2 = result["isWorldGem"] == null || object.Equals(result["isWorldGem"].Value, false);
				Payment.instance().SubtractGems(gems, isWorldGem2);
				// Gems are deducted locally only here, after success. Queues and seed are then
				// refreshed and speed-up views notified.
				GameMain.instance().update_queue();
				GameMain.instance().seedUpdateAfterQueue(true);
				MenuMgr.getInstance().sendNotification(Constant.Notice.SPEEDUP_ITEMS_UPDATED, null);
			};
			
			Action<Array, Boo.Lang.ICallable, Boo.Lang.ICallable> netCb = null;
			Boo.Lang.ICallable failCb = null;
			
			// Request layout: city, typeId, gems and item list, then targetId for march and
			// wilderness only, then the direct-buy flag and dollar value. Every handled type posts
			// to reqGemsInstantSpeedUp.
			Array reqArr = new Array();
			if (typeId == SpeedUp.PLAYER_ACTION_TRAIN)
			{
				reqArr.Add(cityId);
				reqArr.Add(typeId);
				reqArr.Add(gems);
				reqArr.Add(itemList);
				netCb = UnityNet.reqGemsInstantSpeedUp;
			}
			else if (typeId == SpeedUp.PLAYER_ACTION_CONSTRUCT)
			{
				reqArr.Add(cityId);
				reqArr.Add(typeId);
				reqArr.Add(gems);
				reqArr.Add(itemList);
				netCb = UnityNet.reqGemsInstantSpeedUp;
			}
			else if (typeId == SpeedUp.PLAYER_ACTION_RESEARCH)
			{
				reqArr.Add(cityId);
				reqArr.Add(typeId);
				reqArr.Add(gems);
				reqArr.Add(itemList);
				netCb = UnityNet.reqGemsInstantSpeedUp;
			}
			else if (typeId == SpeedUp.PLAYER_ACTION_FORTIFY)
			{
				reqArr.Add(cityId);
				reqArr.Add(typeId);
				reqArr.Add(gems);
				reqArr.Add(itemList);
				netCb = UnityNet.reqGemsInstantSpeedUp;
			}
			else if (typeId == SpeedUp.PLAYER_ACTION_MARCH)
			{
				MarchVO marchData = March.instance().getMarchInTotalCitites(targetId);
				// A march is charged to its origin city, falling back to the current city when the
				// march is not found.
				reqArr.Add(marchData == null ? cityId : marchData.fromCityId);
				reqArr.Add(typeId);
				reqArr.Add(gems);
				reqArr.Add(itemList);
				reqArr.Add(targetId);
				netCb = UnityNet.reqGemsInstantSpeedUp;
			}
			else if (typeId == SpeedUp.PLAYER_ACTION_WILDER)
			{
				WildernessVO wildernessVO = WildernessMgr.instance().getWilderness(targetId);
				// A wilderness tile is charged to the city that owns it, or to the current city
				// when the tile is not found.
				reqArr.Add(wildernessVO == null ? cityId : wildernessVO.tileCityId);
				reqArr.Add(typeId);
				reqArr.Add(gems);
				reqArr.Add(itemList);
				reqArr.Add(targetId);
				netCb = UnityNet.reqGemsInstantSpeedUp;
			}
			else if (typeId == SpeedUp.PLAYER_ACTION_SCOUT)
			{
				reqArr.Add(cityId);
				reqArr.Add(typeId);
				reqArr.Add(gems);
				reqArr.Add(itemList);
				netCb = UnityNet.reqGemsInstantSpeedUp;
			}
			// direct buy flag
			reqArr.Add(directBuyflag);
			reqArr.Add(dollar);
			netCb(reqArr, toCallable(okCb), failCb);
		}
	}
	
	/// <summary>
	/// Spends one owned item on typeId's target, where itemId is the shop id. The request carries a
	/// city (march origin, tile owner or current city) and itemId, plus targetId for every type
	/// except scout, and goes to a per-type endpoint. targetData must be a MarchVO or WildernessVO
	/// for those two types.
	/// </summary>
	public virtual void apply(int typeId, int itemId, int targetId, QueueItem targetData, Boo.Lang.ICallable okCallback){
		int cityId = GameMain.instance().getCurCityId();
		Research research = Research.instance();
		
		Array reqArr = new Array();
		if (typeId == PLAYER_ACTION_MARCH)
			reqArr.Add((targetData as MarchVO).fromCityId);
		else if (typeId == PLAYER_ACTION_WILDER)
			reqArr.Add((targetData as WildernessVO).tileCityId);
		else
			reqArr.Add(cityId);
		reqArr.Add(itemId);
		Action<HashObject> okCb = delegate(HashObject result) {
			// The item is removed using its shop id, before itemId is turned into a slot below.
			MyItems.instance().subtractItem(itemId);
			SoundMgr.instance().PlayEffect("use_speedup", false);
			// Shop ids 97–99 become slots 8–10; base ids 1–7 already equal their slots. Example:
			// id 97 becomes slot 8, and 4320 min × 60 gives a 259200 s boost.
			if (itemId > SpeedUp.BASEITEM_NUM)
				itemId -= SpeedUp.STANDERDITEM_COMP_CODE;
			if (typeId == SpeedUp.PLAYER_ACTION_CONSTRUCT)
			{
				int itemTimeBoost = hourGlassTimes[itemId - 1] * 60;
				BuildingQueueMgr.QueueElement buildingInq = BuildingQueueMgr.instance().first(cityId);

				if(buildingInq != null)
				{
					// Start and end both move back by the boost, so the duration stays the same
					// while completion comes nearer.
					buildingInq.startTime = buildingInq.startTime - itemTimeBoost;
					buildingInq.endTime = buildingInq.endTime - itemTimeBoost;
				}
			}
			else if (typeId == SpeedUp.PLAYER_ACTION_RESEARCH) {
				int tmpItemTimeBoost = hourGlassTimes[itemId - 1] * 60;
				QueueItem researchInq = research.getItemAtQueue(0, cityId);
				if (researchInq != null) {
					researchInq.startTime = researchInq.startTime - tmpItemTimeBoost;
					researchInq.endTime = researchInq.endTime - tmpItemTimeBoost;
				}
			}
			else if (typeId == SpeedUp.PLAYER_ACTION_TRAIN) {
				cityId = GameMain.instance().getCurCityId();
				int barrackTimeBoost = hourGlassTimes[itemId - 1] * 60;
				Array traiQueue = Barracks.instance().Queue.GetTraiQueue();
				for (int j = 0; j < traiQueue.length; j++)
				{
					if ((traiQueue[j] as Barracks.TrainInfo).id == targetId)
					{
						// The boost is capped at the seconds still left on the matching entry.
						// Example: slot 2 gives 900 s, and with 300 s left, 300 is passed. With no
						// match the full boost is used.
						barrackTimeBoost = Mathf.Min((int)((traiQueue[j] as Barracks.TrainInfo).endTime - GameMain.unixtime()), barrackTimeBoost);
						break;
					}
				}
				Barracks.instance().Queue.SpeedUp(targetId, barrackTimeBoost, cityId);
			}
			else if (typeId == SpeedUp.PLAYER_ACTION_FORTIFY) {
				cityId = GameMain.instance().getCurCityId();
				int fortifyTimeBoost = hourGlassTimes[itemId - 1] * 60;
				Array traiWallsQueue = Walls.instance().Queue.GetTraiQueue();
				for (int j = 0; j < traiWallsQueue.length; j++)
				{
					if ((traiWallsQueue[j] as Walls.TrainInfo).id == targetId)
					{
						fortifyTimeBoost = Mathf.Min((int)((traiWallsQueue[j] as Walls.TrainInfo).endTime - GameMain.unixtime()), fortifyTimeBoost);
						break;
					}
				}
				Walls.instance().Queue.SpeedUp(targetId, fortifyTimeBoost, cityId);
			}
			else if (typeId == SpeedUp.PLAYER_ACTION_MARCH) {
				// March, wilderness and scout take the new end time the server returns in neweta
				// rather than applying a local boost.
				long neweta = _Global.INT64(result["neweta"]);
				MarchVO marchData = targetData as MarchVO;
				marchData.speed2EndTime(neweta);
				
				if (marchData != null) {
					seed["outgoing_marches"]["c" + marchData.fromCityId]["m" + targetId]["marchUnixTime"].Value = ""+marchData.marchUnixTime;
					seed["outgoing_marches"]["c" + marchData.fromCityId]["m" + targetId]["destinationUnixTime"].Value = ""+marchData.destinationUnixTime;
					seed["outgoing_marches"]["c" + marchData.fromCityId]["m" + targetId]["returnUnixTime"].Value = ""+marchData.returnUnixTime;
				}
				MenuMgr.getInstance().sendNotification(Constant.Notice.SPEED_MARCH_OK, null);
			}
			else if (typeId == SpeedUp.PLAYER_ACTION_WILDER) {
				long neweta = _Global.INT64(result["neweta"]);
				WildernessVO tileData = targetData as WildernessVO;
				if (tileData != null) {
					tileData.speed2EndTime(neweta);
					// modify wilderness seed
					// cityId use the value which is from targetData, because the seed cityId in tile lib
					// is the value of the city which the tile is belonged, not the current city
					seed["wilderness"]["city"+tileData.tileCityId]["t"+targetId]["freezeEndTime"].Value = neweta;
					MenuMgr.getInstance().sendNotification(Constant.Notice.SPEED_WILDER_OK, targetId);
				}
			}
			else if (typeId == SpeedUp.PLAYER_ACTION_SCOUT) {
				long neweta2 = _Global.INT64(result["neweta"]);
				(targetData as QueueItem).speed2EndTime(neweta2);
			}

			// A seed update sent with the response is applied after the local changes; okCallback
			// then runs with no arguments.
			if(result["updateSeed"] != null){
				//update seed
				UpdateSeed.instance().update_seed(result["updateSeed"]);
			}
			MenuMgr.getInstance().sendNotification(Constant.Notice.SPEEDUP_ITEMS_UPDATED,null);
			
			//call callback
			if (okCallback != null)
				okCallback.Call(new object[0]);
		};
		
		if (typeId == PLAYER_ACTION_CONSTRUCT)
		{
			reqArr.Add(targetId);
			UnityNet.reqConstructionApplySpeedUp(reqArr, toCallable(okCb), null);
		}
		else if (typeId == PLAYER_ACTION_RESEARCH)
		{
			reqArr.Add(targetId);
			UnityNet.reqResearchApplySpeedUp(reqArr, toCallable(okCb), null);
		}
		else if (typeId == PLAYER_ACTION_TRAIN)
		{
			reqArr.Add(targetId);
			UnityNet.reqTrainingApplySpeedUp(reqArr, toCallable(okCb), null);
		}
		else if (typeId == PLAYER_ACTION_FORTIFY)
		{
			reqArr.Add(targetId);
			UnityNet.reqFortifyingApplySpeedUp(reqArr, toCallable(okCb), null);
		}
		else if (typeId == PLAYER_ACTION_MARCH)
		{
			reqArr.Add(targetId);
			UnityNet.reqMarchApplySpeedUp(reqArr, toCallable(okCb), null);
		}
		else if (typeId == PLAYER_ACTION_WILDER)
		{
			reqArr.Add(targetId);
			UnityNet.reqTileApplySpeedUp(reqArr, toCallable(okCb), null);
		}
		else if (typeId == PLAYER_ACTION_SCOUT)
		{
			UnityNet.reqScoutApplySpeedUp(reqArr, toCallable(okCb), null);
		}
	}
	
	/// <summary>
	/// Orders slot numbers for display: the smallest slot whose duration covers the remaining whole
	/// minutes, then shorter slots descending, then longer slots ascending. Example: 3000 s is 50
	/// min, and slot 3 (60 min) is the first ≥ 50, giving 3,2,1,4,5,…,10. With 0 s the order is 1
	/// to 10. tbgSeconds holds a slot number.
	/// </summary>
	public virtual Array sortSpeedUpItems(long timeLeft) {
		long minTime = timeLeft / 60;
		int tbgSeconds = 0;
		Array retVal = new Array();
		
		int i = 0;
		for (i = 1; i <= hourGlassTimes.Length; i++) {
			int t = (int)this.hourGlassTimes[i-1];
			if (t >= minTime) {
				tbgSeconds = i;
				break;
			}
		}
		
		// Reached only when no slot covers the time and the loop ran out at i = 11. Every slot is
		// then shorter, and the order becomes 10 down to 1.
		if (i > hourGlassTimes.Length && hourGlassTimes[hourGlassTimes.Length - 1] <= minTime) 
			tbgSeconds = hourGlassTimes.Length;

		for (i = tbgSeconds; i >= 1; i--) 
			retVal.Add(i);

		for (i = tbgSeconds + 1; i <= hourGlassTimes.Length; i++)
			retVal.Add(i);
		return retVal;
	}
	
	/// <summary>
	/// Plain flag kept for callers; nothing in this class reads or sets it.
	/// </summary>
	public virtual bool CanClickSpeedUpItem
	{
		get {
			return this.m_bCanClickSpeedUpItem;
		}
		set {
			this.m_bCanClickSpeedUpItem = value;
		}
	}
}
