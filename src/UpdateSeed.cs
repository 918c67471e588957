/*
 * Keeps a client-side game state tree, the shared `seed` HashObject, in step with periodic server
 * responses. `update_seed_ajax` sends one request at a time, guarded by `g_update_seed_ajax_do`.
 * On success it hands the response to `autoUpdateResult`, which checks the "ok" flag. It then
 * sends each section present in the response to an `update_*` helper, or copies it straight into
 * `seed`, and notifies the managers that mirror that data (Watchtower, March, WildernessMgr,
 * Barracks, MenuMgr and others). `init` must run before any response is processed, because every
 * helper reads and writes `seed` without checking it. Success or failure, the next poll is
 * scheduled through GameMain, and pending quest checks are spent one per completed update on
 * background threads.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;
using Array = UnityScript.Lang.Array;
using RuntimeServices = Boo.Lang.Runtime.RuntimeServices;

/// <summary>
/// Singleton holder of the state tree and of three quest-check counters; created only through
/// `instance()`.
/// </summary>
[System.Serializable]
public class UpdateSeed
{
	/// <summary>
	/// Number of troop quest checks still owed. Each completed update request starts at most one
	/// check and lowers this by one.
	/// </summary>
	private int needCheckQuestCnt = 0;
	/// <summary>
	/// Number of march quest checks still owed. `update_march` spends one per call on a background
	/// thread.
	/// </summary>
	private int needCheckQuestCntForMarch = 0;
	/// <summary>
	/// Number of building quest checks still owed. Each completed update request spends one.
	/// </summary>
	private int needCheckQuestCntForBuilding = 0;
	
	/// <summary>
	/// True while an update request is in flight. Both the success and the failure callback reset
	/// it, and `update_seed_ajax` refuses to start a second request while it is set.
	/// </summary>
	public bool g_update_seed_ajax_do = false;
	/// <summary>
	/// Root of the state tree that every update helper reads and writes. It is set by `init`, so
	/// every method that touches it requires `init` to have run on the current instance.
	/// </summary>
	private HashObject seed;
	/// <summary>
	/// Cleared by the restart callback registered in `instance()`, so the next `instance()` call
	/// after a game restart builds a fresh object whose `seed` is unset until `init` runs again.
	/// </summary>
	[System.NonSerialized] private static UpdateSeed singleton;

	/// <summary>
	/// Adapts a parameterless System.Action to the Boo ICallable interface, which GameMain and
	/// Message take as callbacks.
	/// </summary>
	private class CallbackAction : Boo.Lang.ICallable
	{
		private System.Action action;

		public CallbackAction(System.Action action)
		{
			this.action = action;
		}

		/// <summary>
		/// Any arguments passed in are ignored, and the result is always null.
		/// </summary>
		public object Call(object[] args)
		{
			action();
			return null;
		}
	}

	/// <summary>
	/// Lazily creates the single instance. The restart hook is registered only when a new instance
	/// is made, so one hook exists per instance.
	/// </summary>
	public static UpdateSeed instance() {
		if (singleton == null){
			singleton = new UpdateSeed();
			// On restart the static reference is dropped rather than the state being reset, so no
			// state from the previous session survives into the new instance.
			GameMain.instance().resgisterRestartFunc(new CallbackAction(delegate() {
				UpdateSeed.singleton = null;
			}));
		}
		return singleton;
	}
	
	/// <summary>
	/// The tree is stored as given, so later helpers change the caller's object in place.
	/// </summary>
	public virtual void init(HashObject sd){
		this.seed = sd;
	}
	
	/// <summary>
	/// Keeps the larger of the current and requested counts rather than adding them. For example,
	/// with 2 pending, calling with 1 leaves 2 and calling with 5 sets 5.
	/// </summary>
	public virtual void followCheckQuest(int cnt){
		if(cnt>needCheckQuestCnt){
			needCheckQuestCnt = cnt;
		}
	}
	
	public virtual void followCheckQuestForBuiding(int cnt){
		if(cnt>needCheckQuestCntForBuilding){
			needCheckQuestCntForBuilding = cnt;
		}
	}
	
	public virtual void followCheckQuestForMarch(int cnt){
		if(cnt>needCheckQuestCntForMarch){
			needCheckQuestCntForMarch = cnt;
		}
	}
	
	/// <summary>
	/// Starts one server poll. `marchForceUpdateFlag` is passed straight to UnityNet.
	/// `updateSeedDoneCallback` runs only when the response is applied successfully.
	/// </summary>
	public virtual void update_seed_ajax(bool marchForceUpdateFlag, Boo.Lang.ICallable updateSeedDoneCallback) {
		// A call made while a request is in flight returns at once, and its callback is never
		// invoked.
		if (g_update_seed_ajax_do) return;
		g_update_seed_ajax_do = true;

		// Quest checks below run whether or not `autoUpdateResult` accepted the response, since
		// they sit outside its condition.
		UnityNet.UpdateSeed(marchForceUpdateFlag, delegate(object result) {
			if( autoUpdateResult( result as HashObject ) ) { 
				if (updateSeedDoneCallback != null) updateSeedDoneCallback.Call(new object[0]);
			}	
			// At most one building check and one troop check are started per response, so a count
			// of 3 is spent over three successive updates.
			if(needCheckQuestCntForBuilding>0){
				new System.Threading.Thread(new System.Threading.ThreadStart(((Quests)Quests.instance()).checkForBuilding)).Start();
				needCheckQuestCntForBuilding--;
			}
			if(needCheckQuestCnt>0){
				new System.Threading.Thread(new System.Threading.ThreadStart(((Quests)Quests.instance()).checkForTroop)).Start();
				needCheckQuestCnt--;
			}
			// The flag is cleared before the next poll is scheduled, so the scheduled call is not
			// rejected as a duplicate.
			g_update_seed_ajax_do = false;
			GameMain.instance().invokeUpdateSeedInTime(30);
		}, delegate(string msg, string errorCode) {
			// On failure nothing in `seed` changes; the flag is cleared and polling simply resumes
			// on the same schedule.
			g_update_seed_ajax_do = false;
			GameMain.instance().invokeUpdateSeedInTime(30);
		});
	}
	
	/// <summary>
	/// Applies one server response to `seed` and the dependent managers. It returns false and
	/// changes nothing when "ok" is false, and true after all sections present have been applied.
	/// Each section is handled only when its key is non-null, except for the chat, sales, wheel
	/// game and upgrade-rate entries, which are applied on every successful response.
	/// </summary>
	public virtual bool autoUpdateResult(HashObject result)
	{
		if(RuntimeServices.ToBool(result["ok"].Value))
		{
			// Server time is synced first, so the time-based calculations in the march, wilderness
			// and city helpers below use the adjusted clock.
			GameMain.adjustUnixtime((long)_Global.parseTime(result["resmicrotime"]));
			HashObject curActivity = result["artifactSets"] != null ? result["artifactSets"]["completed"] : null;
			if(result["players"] != null)
				update_players(result["players"]);
			if(result["allianceNames"] != null)
				update_allianceNames(result["allianceNames"]);
			if(result["updateMarch"] != null)
				update_march(result["updateMarch"]);
			// The leaderboard sync is triggered only when "needUpdateLB" compares equal to boolean
			// true.
			if(result["private_update"] != null && result["private_update"]["needUpdateLB"] != null && RuntimeServices.EqualityOperator(result["private_update"]["needUpdateLB"].Value, true))
				GameCenterHelper.SyncGameCenterLeaderBoard();
			// When both march and incoming-attack sections are present, `update_march` runs first.
			// `update_atkinc` then replaces the whole "queue_atkinc" node with its argument.
			if(result["queue_atkinc"] != null)
				update_atkinc(result["queue_atkinc"]);
			if(result["updateInventory"] != null)
				update_inventory(result["updateInventory"]);
			// The fortifications node is replaced wholesale. Each fortification type's troop list
			// is then refreshed from it before a single wall-count notification is sent.
			if(result["fortifications"] != null){
				seed["fortifications"] = result["fortifications"];
				for(int fortificationIdIndex = 0;fortificationIdIndex < Constant.FortificationTypesIDS.Length;fortificationIdIndex ++)
				{
					Walls.instance().UpadateTroopList(Constant.FortificationTypesIDS[fortificationIdIndex]);
				}
				MenuMgr.instance.sendNotification(Constant.Notice.WALL_UNITS_CNT_UP,null);
			}
			if(result["updateSeed"] != null)
				update_seed(result["updateSeed"]);
			if(result["additionalNewTradeReportCnt"] != null)
			{
				 // The response carries a delta, not a total. For example, 3 stored reports plus
				 // "additionalNewTradeReportCnt" 2 gives 5.
				 seed["newTradeReports"].Value = _Global.INT32(seed["newTradeReports"]) + _Global.INT32(result["additionalNewTradeReportCnt"]);
			}
			
			// Offer parameters are derived from `seed["activity"]`, so the node must be stored
			// before `updateOfferParams` runs.
			if(result["activity"] != null){
				seed["activity"] = result["activity"];
				updateOfferParams();
			}
			if( result[ "openSurvePlayerLevel" ] != null ) LevelUp.instance().updateHelpLevel( "surveyhelp" , _Global.INT32( result[ "openSurvePlayerLevel" ] ) ) ;
			if( result[ "openSurvey" ] != null ) seed[ "openSurvey" ] = result[ "openSurvey" ] ;
			
			if(result[ "buyUpgradRateBuilding" ] != null ) seed[ "buyUpgradRateBuilding" ] = result[ "buyUpgradRateBuilding" ] ;
			if(result[ "directbuyType" ] != null ) seed[ "directbuyType" ] = result[ "directbuyType" ] ;
			if(result[ "buyUpgradeRateTech" ] != null ) seed[ "buyUpgradeRateTech" ] = result[ "buyUpgradeRateTech" ] ;
			// Assigned on every successful response, so a response without "upgradeRate" clears
			// any stored value.
			seed[ "upgradeRate" ] = result[ "upgradeRate" ] != null ? result[ "upgradeRate" ] : null;
			if(result["cityWilderness"] != null)
				update_wilderness(result["cityWilderness"]);
			if(result["cityReleaseTime"] != null)
			{
				// `updateCityComingTime` reads the release times from `seed`, so they are stored
				// first. The city queue is refreshed after the cities' unlock times change.
				seed["cityReleaseTime"] = result["cityReleaseTime"];
				updateCityComingTime();
				CityQueue.instance().updateQueue();
			}
			if(result["gemBalance"] != null)
				seed["player"]["gems"].Value = _Global.INT64(result["gemBalance"]);
			
			if(result["hasNewReceiveMail"] != null)
				seed["hasNewReceiveMail"] = result["hasNewReceiveMail"];
			if(result["hasNewSentMail"] != null)
				seed["hasNewSentMail"] = result["hasNewSentMail"];
			if(result["hasNewReport"] != null)
				seed["hasNewReport"] = result["hasNewReport"];
			
			// At most one mailbox is downloaded per update, in priority order: reports, then
			// inbox, then outbox. The decision uses the flags stored in `seed`, so a flag left
			// true by an earlier response triggers a download again. The inbox is fetched twice in
			// sequence, with argument true and then with false from the first download's
			// completion callback.
			if(seed["hasNewReport"] != null  && RuntimeServices.EqualityOperator(seed["hasNewReport"].Value, true))
				Message.getInstance().DownLoadReports(new CallbackAction(delegate() { _Global.Log("download message success......."); }));
			else if(seed["hasNewReceiveMail"] != null  && RuntimeServices.EqualityOperator(seed["hasNewReceiveMail"].Value, true))
				Message.getInstance().DownLoadInboxs(true,new CallbackAction(delegate() { Message.getInstance().DownLoadInboxs(false,new CallbackAction(delegate() { _Global.Log("download message success......."); })); }));
			else if(seed["hasNewSentMail"] != null  && RuntimeServices.EqualityOperator(seed["hasNewSentMail"].Value, true))
				Message.getInstance().DownLoadOutboxs(new CallbackAction(delegate() { }));
			
			if(result["outgoing_marches"] != null)
				updateMarchId(result["outgoing_marches"]);
			if(result["rtEvent"] != null )
			{
				Museum.updateEvent(result["rtEvent"]);
			}
			if(result["magicalBoxHasEvent"] != null)
				Gamble.getInstance().updateActivity(result["magicalBoxHasEvent"]);
			if( result[ "updateHelpConstruct" ] != null ) update_help_construct( result[ "updateHelpConstruct" ] ) ;
			if( result[ "updateHelpResearch" ] != null ) update_help_research( result[ "updateHelpResearch" ] ) ;
			if ( result[ "allianceDiplomacies" ] != null ) seed[ "allianceDiplomacies" ] = result[ "allianceDiplomacies" ] ;
			if ( result[ "updateMight" ] != null ) seed[ "player" ]["might"].Value = _Global.INT64( result[ "updateMight" ] ) ;
			
			if(result["serverSetting"] != null)
				update_serverSetting(result["serverSetting"]);
			// Both unit sections go through the same helper, which overwrites counts, and each is
			// followed by a full barracks troop refresh.
			if(result["updateCityUnits"] != null){
				update_cityUnits(result["updateCityUnits"]);
				Barracks.instance().UpadateAllTroop();
			}
			if(result["city_unit_count"] != null){
				update_cityUnits(result["city_unit_count"]);
				Barracks.instance().UpadateAllTroop();
			}
			if(result["training_queue"] != null)
				update_trainslots(result["training_queue"]);
			if(result["training_bad_queue"] != null)
				delete_trainslots(result["training_bad_queue"]);
			
			if(result["fortify_queue"] != null)
				update_wallTrainSlots(result["fortify_queue"]);
			if(result["knights"] != null)
			{
				addKnights(result["knights"]);
			}
			if(result["updateKnight"] != null)
			{
				this.update_knights(result["updateKnight"]);
			}
			if(result["geEvent"] != null)
			{
				seed["geEvent"] = result["geEvent"];
			}	
			
			if(result["gdsVer"] != null)
			{
				seed["gdsVer"] = result["gdsVer"];
				HashObject tmp = seed["gdsVer"];
				GameMain gm = GameMain.instance();
				gm.checkGDSReload(tmp);
			}

			if(result["prestige"] != null)
				seed["prestige"] = result["prestige"];
			
			if(result["trianRefundTroopRate"] != null)
				seed["trianRefundTroopRate"] = result["trianRefundTroopRate"];
				
			if(result["gdsAdjustment"] != null){
				seed["gdsAdjustment"] = result["gdsAdjustment"];
			}
			
			if(result["reskin"] != null){
				seed["reskin"] = result["reskin"];
			}

			if(result["pop_payment"] != null){
					Payment.instance().DirectPurchaseItem(result["pop_payment"]);
			}
			
			
			if(result["shopUpgraded"] != null && Shop.instance() != null && RuntimeServices.ToBool(result["shopUpgraded"].Value)){
				Shop.instance().updateShop = true;
			}
			
			if(result[ "inventoryUpgraded" ] != null && MyItems.instance() != null && RuntimeServices.ToBool(result[ "inventoryUpgraded" ].Value)){
				MyItems.instance().NeedUpdate = true;
			}
			
			if(result["config"] != null && seed != null){
				seed["config"] = result["config"];
			}
			//AlliancePermission
			if ( result[ "alliancePermission" ] != null )
			{
				AllianceRights.UpdateBySeed(result["alliancePermission"]);
			}
			// Called on every successful response, even when "wheelgame" is absent, in which case
			// null is passed. The key is then removed from `seed` in case it was stored there.
			MenuMgr.instance.MainChrom.SetWheelGameInfo(result["wheelgame"]);
			seed.Remove("wheelgame");
			//Rater
			if ( result["rater"] != null ){
				// The rating prompt opens only when "push" compares equal to the string "1".
				if( result["rater"]["push"] != null && result["rater"]["push"].Value != null && RuntimeServices.EqualityOperator(result["rater"]["push"].Value, "1")){
					GameMain.instance().CheckAndOpenRaterAlert(true);
				}
			}
			
			// Gear data is rebuilt from the whole state tree after the sections above have been
			// applied.
			GearManager.Instance().UpdateBySeed(seed);
			
			if( result["chatSalesChrome"] != null ){
				update_salesNotice(result["chatSalesChrome"]);
			}
			checkDataUpgrade(result);
			// These run regardless of whether the keys exist, so an absent "chatSales" or
			// "chatSalesChrome" is stored as null. The sales notice is set up twice when
			// "chatSalesChrome" is present.
			update_chatNotice(result["chatSales"]);
			update_salesNotice(result["chatSalesChrome"]);
			ChatNotices.instance().InitChatNotices();
			GameMain.instance().SyncPlayerData();
			Alliance.getInstance().updateSeed( result ) ;
			return true ;
		}
		else 
			return false;
			
	}
	/// <summary>
	/// Passes the full response to GameMain so it can react to data-version changes.
	/// </summary>
	public virtual void checkDataUpgrade(HashObject result)
	{
		GameMain.instance().checkUpdateSeed(result);
	}
	
	/// <summary>
	/// Stores "gameCenterBindOpen" and sends SERVER_SETTING_CHANGED only when the value is new or
	/// differs as an integer from the stored one, so repeated identical settings send no
	/// notification.
	/// </summary>
	public virtual void update_serverSetting(HashObject setting)
	{
		// Gamecenter OnOff
		if(setting["gameCenterBindOpen"] != null)
		{
			// The serverSetting node is created on first use so the comparison below can read it.
			if(seed["serverSetting"] == null) seed["serverSetting"] = new HashObject();
			if( seed["serverSetting"]["gameCenterBindOpen"] == null || 
				_Global.INT32(seed["serverSetting"]["gameCenterBindOpen"]) != _Global.INT32(setting["gameCenterBindOpen"]))
			{
				seed["serverSetting"]["gameCenterBindOpen"] = setting["gameCenterBindOpen"];
				MenuMgr.getInstance().sendNotification(Constant.Notice.SERVER_SETTING_CHANGED,null);
			}
		}
		
		// The gear system receives the full setting object on every call, whether or not the Game
		// Center flag changed.
		GearSysController.UpdateFromSettingSeed(setting);
	}
	
	public virtual void update_chatNotice(HashObject notices)
	{
		this.seed["chatSales"] = notices;
	}
	
	
	/// <summary>
	/// Stores the notice node, then rebuilds the sale notices and refreshes the sales icon from it,
	/// so the assignment must come first.
	/// </summary>
	public virtual void update_salesNotice(HashObject notices)
	{
		this.seed["chatSalesChrome"] = notices;
		saleNotices.instance().InitsaleNotices();
		MenuMgr.instance.MainChrom.updateSalesIcon();
	}
	
	/// <summary>
	/// Sets unlock times for cities numbered 2 up to `MaxReleasedCityCnt`. City number i is at list
	/// index i-1. A city listed in "cityReleaseTime" gets that time and is marked as opened by the
	/// server. Any other city gets the current time minus one, which puts its unlock time already
	/// in the past.
	/// </summary>
	public virtual void updateCityComingTime()
	{
		Array citylist = CityQueue.instance().Cities;
		// For example, with `MaxReleasedCityCnt` 4 and only "city3" in the release times, cities 2
		// and 4 get `unixtime() - 1` and city 3 gets its listed time.
		for(int i = 2;i <= CityQueue.instance().MaxReleasedCityCnt;i++)
		{
			if(seed["cityReleaseTime"] != null && seed["cityReleaseTime"]["city" + i] != null)
			{
				(citylist[i-1] as City).UnblockedTime = _Global.INT64(seed["cityReleaseTime"]["city" + i].Value);
				(citylist[i-1] as City).isOpenedByServer = true;
			}
			else
			{
				(citylist[i-1] as City).UnblockedTime = GameMain.unixtime() - 1;
				// The Cities menu list is refreshed only when a city loses its server-opened mark,
				// not on every pass.
				if((citylist[i-1] as City).isOpenedByServer){
					(citylist[i-1] as City).isOpenedByServer = false;
					Cities cit = MenuMgr.getInstance().getMenu("Cities") as Cities;
					if(cit)
						cit.cityList.SetData(CityQueue.instance().Cities);
				}
			}
		}
	}
	
	/// <summary>
	/// Picks the offers shown on the main chrome from `seed["activity"]`. Only the first running
	/// entry among "t1" and "t2" is used, and it fills `offer1`. "t3" is checked independently and
	/// fills `offer2`. `topOfferType` ends as the index of the last running offer flagged "isTop",
	/// or 8 when no offer is running.
	/// </summary>
	public virtual void updateOfferParams()
	{
		int offerCnt = 0;
		Hashtable curOffer1 = MenuMgr.instance.MainChrom.offer1;
		Hashtable curOffer2 = MenuMgr.instance.MainChrom.offer2;
		// The break after the first running entry means "t2" is examined only when "t1" is absent
		// or not running.
		for(int i = 1;i<=2;i++){
			if(seed["activity"]["t"+i] != null)
			{
				if(RuntimeServices.EqualityOperator(seed["activity"]["t"+i]["isRunning"].Value, 1))
				{
					// The cached offer hashtable is rebuilt only when none exists yet or when the
					// new offer's "offerName" differs from the cached one, so other field changes
					// under the same name keep the old values.
					HashObject curOfferNew = seed["activity"]["t"+i]["offer"];
					MenuMgr.instance.MainChrom.btnBeginner.mystyle.normal.background = TextureMgr.instance().LoadTexture("Beginners-Offer_buff" + i, TextureType.DECORATION);
					MenuMgr.instance.MainChrom.btnBeginner.mystyle.active.background = TextureMgr.instance().LoadTexture("Beginners-Offer_buff" + i, TextureType.DECORATION);
					//If type or description updated, refresh the hashtable info.
					if(curOffer1 == null || (curOfferNew != null && !RuntimeServices.EqualityOperator(curOffer1["offerName"], curOfferNew["offerName"].Value)))
					{
						Boo.Lang.Hash curOfferTemp1 = new Boo.Lang.Hash {
							{"description", curOfferNew["chestDesc"].Value},
							{"chestName", curOfferNew["chestName"].Value},
							{"offerName", curOfferNew["offerName"].Value},
							{"bannerDesc", curOfferNew["bannerDesc"].Value},
							{"offerDesc", curOfferNew["offerDesc"].Value},
							{"worth", curOfferNew["chestWorth"].Value},
							{"pricePointDesc", curOfferNew["pricePointDesc"].Value},
							{"buyDirect", curOfferNew["buyDirect"].Value},
							{"pricePoint", curOfferNew["pricePoint"].Value}
						};
						MenuMgr.instance.MainChrom.offer1 = curOfferTemp1;
					}
					if(_Global.INT32(seed["activity"]["t"+i]["isTop"].Value) == 1)
					{
						MenuMgr.instance.MainChrom.topOfferType = i;
					}
					offerCnt++;
					break;
				}
			}
		}
		// For "t3", "isRunning" is read as an integer equal to 1, and a running "t3" counts toward
		// `offerCnt` alongside any "t1"/"t2" offer.
		if(seed["activity"]["t3"] != null)
		{
			if(_Global.INT32(seed["activity"]["t3"]["isRunning"].Value) == 1)
			{
				HashObject curOfferNew3 = seed["activity"]["t3"]["offer"];
				if((curOffer2 == null || (curOfferNew3 != null && !RuntimeServices.EqualityOperator(curOffer2["offerName"], curOfferNew3["offerName"].Value))))
				{
					Boo.Lang.Hash curOfferTemp2 = new Boo.Lang.Hash {
							{"description", curOfferNew3["chestDesc"].Value},
							{"chestName", curOfferNew3["chestName"].Value},
							{"offerName", curOfferNew3["offerName"].Value},
							{"bannerDesc", curOfferNew3["bannerDesc"].Value},
							{"offerDesc", curOfferNew3["offerDesc"].Value},
							{"worth", curOfferNew3["chestWorth"].Value},
							{"pricePointDesc", curOfferNew3["pricePointDesc"].Value},
							{"buyDirect", curOfferNew3["buyDirect"].Value},
							{"pricePoint", curOfferNew3["pricePoint"].Value}
					};
						MenuMgr.instance.MainChrom.offer2 = curOfferTemp2;
				}
				if(_Global.INT32(seed["activity"]["t3"]["isTop"].Value) == 1)
				{
					MenuMgr.instance.MainChrom.topOfferType = 3;
				}
			offerCnt++;
			}
		}
		
		// With no running offer, both the payment notice type and the top offer type fall back to
		// 8.
		if(offerCnt == 0 )
		{
			Payment.setCurNoticeType(8);
			MenuMgr.instance.MainChrom.topOfferType = 8;			
		}
	}
	
	/// <summary>
	/// Merges training slots, keyed by city and then by slot, into `seed["training_queue"]`. A slot
	/// already present is left unchanged, so this only adds new slots.
	/// </summary>
	public virtual void update_trainslots(HashObject slots)
	{
		Array slotsKeys = _Global.GetObjectKeys(slots);
		if(seed["training_queue"] == null) seed["training_queue"] = new HashObject();
		for(int t = 0;t < slotsKeys.length;t ++){
			HashObject cityTrainSlot = slots[slotsKeys[t] as string];
			Array cityTrainSlotKeys = _Global.GetObjectKeys(cityTrainSlot);
			for(int i = 0;i < cityTrainSlotKeys.length;i ++){
				HashObject cityTrainSlotKeyValue = cityTrainSlot[cityTrainSlotKeys[i] as string];
				// Writing at the slot level assumes the city node already exists under
				// "training_queue"; only the root node is created here.
				if(seed["training_queue"][slotsKeys[t] as string][cityTrainSlotKeys[i] as string] == null)
					seed["training_queue"][slotsKeys[t] as string][cityTrainSlotKeys[i] as string] = cityTrainSlotKeyValue;
			}
		}
	}
	
	/// <summary>
	/// Each value in `slots` is the key of one slot to remove from the matching city's queue. It is
	/// turned into a string by concatenation. Cities with no queue node are skipped.
	/// </summary>
	public virtual void delete_trainslots(HashObject slots)
	{
		Array slotsKeys = _Global.GetObjectKeys(slots);
		
		for(int t = 0;t < slotsKeys.length;t ++){
			string modifyKey = ""+slots[slotsKeys[t] as string];
			if(seed["training_queue"][slotsKeys[t] as string] != null){
				seed["training_queue"][slotsKeys[t] as string].Remove(modifyKey);
			}
		}
	}
	
	/// <summary>
	/// Same add-only merge as `update_trainslots`, but into "fortify_queue". Neither the root nor
	/// the city nodes are created here, so both must already exist in `seed`.
	/// </summary>
	public virtual void update_wallTrainSlots(HashObject slots)
	{
		Array slotsKeys = _Global.GetObjectKeys(slots);
		for(int t = 0;t < slotsKeys.length;t ++){
			HashObject cityTrainSlot = slots[slotsKeys[t] as string];
			Array cityTrainSlotKeys = _Global.GetObjectKeys(cityTrainSlot);
			for(int i = 0;i < cityTrainSlotKeys.length;i ++){
				HashObject cityTrainSlotKeyValue = cityTrainSlot[cityTrainSlotKeys[i] as string];
				if(seed["fortify_queue"][slotsKeys[t] as string][cityTrainSlotKeys[i] as string] == null)
					seed["fortify_queue"][slotsKeys[t] as string][cityTrainSlotKeys[i] as string] = cityTrainSlotKeyValue;
			}
		}
	}
	
	/// <summary>
	/// Keys are item ids and values are counts. Each pair is passed to `MyItems.AddItem` in key
	/// order.
	/// </summary>
	public virtual void update_inventory(HashObject inventory)
	{
		Array inventoryKeys = _Global.GetObjectKeys(inventory);
		int itemId ;
		int itemCount ;
		for(int i = 0;i < inventoryKeys.length;i ++){
			itemId = _Global.INT32(inventoryKeys[i]);
			itemCount = _Global.INT32(inventory[inventoryKeys[i] as string]);
			MyItems.instance().AddItem(itemId,itemCount);
		}
	}
	/// <summary>
	/// Replaces unit counts per city. City keys have the form "c&lt;id&gt;" and unit keys
	/// "u&lt;id&gt;". For example, "c12" with "u5": 30 stores 30 at
	/// `seed["units"]["city12"]["unt5"]`, overwriting rather than adding.
	/// </summary>
	public virtual void update_cityUnits(HashObject cityUnits)
	{
		Array cityUnitsKeys = _Global.GetObjectKeys(cityUnits);
		string uniQueueKey = "";
		for(int i = 0;i < cityUnitsKeys.length;i ++){
			Array unitOfCityKeys = _Global.GetObjectKeys(cityUnits[cityUnitsKeys[i] as string]);
			// Splitting on 'c' and taking element 1 yields the text after the first 'c'. This
			// relies on the key having exactly that prefix.
			string cityId = (cityUnitsKeys[i] as string).Split('c')[1];
			for(int j = 0;j < unitOfCityKeys.length;j ++){
				string unitId = (unitOfCityKeys[j] as string).Split('u')[1];			
				seed["units"]["city"+cityId]["unt"+unitId] = new HashObject(_Global.INT32(cityUnits[cityUnitsKeys[i] as string][unitOfCityKeys[j] as string]));
			}
			// One wall-count notification is sent per city in the response, after that city's
			// units are written.
			MenuMgr.instance.sendNotification(Constant.Notice.WALL_UNITS_CNT_UP,null);
		}	
	}
	
	public virtual void update_help_research(object updateResearch)
	{
	}
	
	public virtual void update_help_construct(object updateConstruct)
	{
	}
	
	
	
	/// <summary>
	/// Copies each player entry into `seed["players"]`, overwriting existing entries with the same
	/// key. The "players" node must already exist.
	/// </summary>
	public virtual void update_players(HashObject players)
	{
		Array keys = _Global.GetObjectKeys(players);
		for(int i = 0;i < keys.length;i ++){
			seed["players"][keys[i] as string] = players[keys[i] as string];
		}
	}
	
	/// <summary>
	/// Creates the allianceNames node on first use, then overwrites one entry per key.
	/// </summary>
	public virtual void update_allianceNames(HashObject allianceNames)
	{
		Array keys = _Global.GetObjectKeys(allianceNames);
		if(seed["allianceNames"] == null)
		seed["allianceNames"] = new HashObject();
		for(int i = 0;i < keys.length;i ++){
			seed["allianceNames"][keys[i] as string] = allianceNames[keys[i] as string];
		}
	}
	/// <summary>
	/// With no Watchtower instance, the whole section is ignored and `seed` is left unchanged.
	/// </summary>
	public virtual void update_atkinc(HashObject ackinc)
	{
		if(Watchtower.instance() == null)
			return;
		Array ackincKeys = _Global.GetObjectKeys(ackinc);
		for(int i = 0;i < ackincKeys.length;i ++){
			seed["queue_atkinc"][ackincKeys[i] as string] = ackinc[ackincKeys[i] as string] ;
		}
		// After the per-key copy, the node is replaced by the response object itself, so the
		// stored queue ends up holding exactly the response's entries.
		seed["queue_atkinc"] = ackinc;
		Watchtower.instance().SynDataWithSeed();
	}
	
	/// <summary>
	/// Records outgoing marches that are in INACTIVE status into `seed["outgoing_marches"]`, keyed
	/// by city and "m"+marchId. Marches in any other status in the response are ignored.
	/// </summary>
	public virtual void updateMarchId(HashObject updateMarchIdObj)
	{
		foreach(DictionaryEntry item in updateMarchIdObj.Table){
			Array keys = _Global.GetObjectValues(item.Value as HashObject);
			for(int i = 0;i < keys.length;i ++){
				// The city node is created only when at least one inactive march needs to be
				// stored under it.
				if(_Global.INT32((keys[i] as HashObject)["marchStatus"]) == Constant.MarchStatus.INACTIVE)
				{
					if(seed["outgoing_marches"][item.Key as string] == null){
						seed["outgoing_marches"][item.Key as string] = new HashObject();
					}
					seed["outgoing_marches"][item.Key as string]["m" + (keys[i] as HashObject)["marchId"].Value] = (keys[i] as HashObject);
				}
			}
		}
	}
	
	/// <summary>
	/// Reconciles each city's wilderness tiles with the tile ids known to WildernessMgr. City keys
	/// "city&lt;id&gt;" lose their four-character prefix, and tile keys "t&lt;id&gt;" lose their
	/// first character. For example, with known tiles {101, 102} and response tiles {102, 103},
	/// tile 101 is deleted, 103 is added and 102 is left untouched.
	/// </summary>
	public virtual void update_wilderness(HashObject updateWilderness)
	{
		Array keysArray;
		foreach(DictionaryEntry item in updateWilderness.Table)
		{
			string temptid = item.Key as string;
			temptid = temptid.Substring(4);//remove prefix 'city'
			int cityId = _Global.INT32(temptid);
			int curTileId;
			Hashtable cityWilderness = (item.Value as HashObject).Table;
			keysArray = new Array();
			foreach(DictionaryEntry data in cityWilderness){
				keysArray.Add(_Global.INT32((data.Key as string).Substring(1)));
			}
			// A city with no known tiles is treated as an empty list, so every response tile is
			// then added.
			Array resultArray = WildernessMgr.instance().getWildernessIdArray(cityId);
			if(resultArray == null)
				resultArray = new Array();
			// A tile is kept when `_Global.binarySearch` returns an index above -1; otherwise it
			// counts as removed by the server.
			for(int i = 0;i < resultArray.length;i ++){
				curTileId = (int)resultArray[i];
				bool shouldDelete = true;
				int index =  _Global.binarySearch(curTileId,keysArray);
				if(index > -1){
					shouldDelete = false;
				}
				//loop for find deleted
				if(shouldDelete){
					// A removed tile is marked DELETED and its timer recalculated, March is told
					// to add items to the inventory for it, and only then is the tile dropped from
					// `seed`.
					WildernessVO curWild = WildernessMgr.instance().getWilderness(curTileId);
					curWild.tileStatus = Constant.WildernessState.DELETED;
					curWild.calcRemainingTime();
					March.instance().addItemstoInventory(curTileId);
					seed["wilderness"]["city"+cityId].Remove("t"+curTileId);
				}
			}
			// Second pass, in the other direction: response tiles not known to WildernessMgr are
			// new.
			for(int i = 0;i < keysArray.length;i ++){
				curTileId = (int)keysArray[i];
				bool shouldDelete = true;
				int index =  _Global.binarySearch(curTileId,resultArray);
				if(index > -1){
					shouldDelete = false;
				}
				//loop for find added
				if(shouldDelete){
					// The new tile takes the response's node, gets an "inSurvey" flag of 0, and is
					// then registered with WildernessMgr from the stored node.
					seed["wilderness"]["city"+cityId]["t"+curTileId] = new HashObject();
					seed["wilderness"]["city"+cityId]["t"+curTileId] = cityWilderness["t"+curTileId] as HashObject;
					seed["wilderness"]["city"+cityId]["t"+curTileId]["inSurvey"] = new HashObject();
					seed["wilderness"]["city"+cityId]["t"+curTileId]["inSurvey"].Value = 0;
					HashObject tmp = seed["wilderness"]["city"+cityId]["t"+curTileId];
					WildernessMgr.instance().addSeedMarchObj2Mgr(cityId,tmp);
				}
			}
		}
	}
	
	/// <summary>
	/// Applies march changes keyed "c&lt;cityId&gt;" then "m&lt;marchId&gt;". Each entry can go
	/// through several independent stages in turn: incoming-attack bookkeeping, fight returns,
	/// conquest, defending and survey rewards, inactive cleanup, fulfilled transports, and finally
	/// the generic `updateMarchWithElse`. Several `continue` statements end processing of one march
	/// early. It always returns true.
	/// </summary>
	public virtual bool update_march(HashObject updateMarch)
	{
		Array cityKeys = _Global.GetObjectKeys(updateMarch);
		for(int i = 0;i < cityKeys.length;i ++){
			HashObject curMarch = updateMarch[cityKeys[i] as string] ;
			Array curMarchKeys = _Global.GetObjectKeys(curMarch);
			for(int j = 0;j < curMarchKeys.length;j ++){
				HashObject oneMarch = updateMarch[cityKeys[i] as string][curMarchKeys[j] as string];
				string cid = ((cityKeys[i] as string).Split('c')[1]);
				string mid = ((curMarchKeys[j] as string).Split('m')[1]);
				// Entries with "score" go through the incoming-attack queue logic. Entries without
				// it only trigger the generic update when they are INACTIVE.
				if(updateMarch[cityKeys[i] as string][curMarchKeys[j] as string] != null){
					if(updateMarch[cityKeys[i] as string][curMarchKeys[j] as string]["score"] != null){
						// When the city has an outgoing-march node, the branch depends on whether
						// the march is already known locally.
						if(seed["outgoing_marches"][cityKeys[i] as string] != null){
							// A march not among the city's outgoing marches is stored in
							// "queue_atkinc". The Watchtower is updated only for ATTACK types, and
							// the first entry of its "players" node is cached when that player is
							// not already known.
							if(seed["outgoing_marches"][cityKeys[i] as string][curMarchKeys[j] as string] == null){
								seed["queue_atkinc"][curMarchKeys[j] as string] = updateMarch[cityKeys[i] as string][curMarchKeys[j] as string] ;
								if(seed["queue_atkinc"][curMarchKeys[j] as string]["marchType"] != null){//watch tower
									if(_Global.INT32(seed["queue_atkinc"][curMarchKeys[j] as string]["marchType"]) == Constant.MarchType.ATTACK && Watchtower.instance() != null){
										Watchtower.instance().UpdateAtkinc(curMarchKeys[j] as string,seed["queue_atkinc"][curMarchKeys[j] as string] ,seed  );
									}
								}
								if(updateMarch[cityKeys[i] as string][curMarchKeys[j] as string]["players"] != null){
									Hashtable intenalAlliChat = updateMarch[cityKeys[i] as string][curMarchKeys[j] as string]["players"].Table;
									string playerId =  _Global.GetObjectKeys(intenalAlliChat)[0] as string;
									if(seed["players"][playerId] == null)
										seed["players"][playerId] = intenalAlliChat[playerId] as HashObject;
								}
							}else if(seed["queue_atkinc"][curMarchKeys[j] as string] != null	){
								// A march already in the attack queue is removed only once it
								// becomes INACTIVE. An emptied queue is replaced by a fresh object
								// before the generic update runs.
								if(_Global.INT32(oneMarch["marchStatus"]) == Constant.MarchStatus.INACTIVE){
									seed["queue_atkinc"].Remove(curMarchKeys[j] as string);
									if(_Global.GetObjectKeys(seed["queue_atkinc"]).length == 0)
										seed["queue_atkinc"] = new HashObject();
									updateMarchWithElse(oneMarch,cid,mid);
								}
							}else{
								seed["queue_atkinc"][curMarchKeys[j] as string] = updateMarch[cityKeys[i] as string][curMarchKeys[j] as string] ;
								if(seed["queue_atkinc"][curMarchKeys[j] as string]["marchType"] != null){//watch tower
									if(_Global.INT32(seed["queue_atkinc"][curMarchKeys[j] as string]["marchType"]) == Constant.MarchType.ATTACK && Watchtower.instance() != null){
										Watchtower.instance().UpdateAtkinc(curMarchKeys[j] as string,seed["queue_atkinc"][curMarchKeys[j] as string] ,seed  );
									}
								}
								if(updateMarch[cityKeys[i] as string][curMarchKeys[j] as string]["players"] != null){
									Hashtable intenalAlliChat2 = updateMarch[cityKeys[i] as string][curMarchKeys[j] as string]["players"].Table;
									string playerId2 =  _Global.GetObjectKeys(intenalAlliChat2)[0] as string;
									if(seed["players"][playerId2] == null)
									seed["players"][playerId2] = intenalAlliChat2[playerId2] as HashObject;
								}
							}
						}else{
							
							// With no outgoing-march node for the city, an INACTIVE queued entry
							// is removed and then stored again right away from the update, so the
							// queue keeps the latest data either way.
							if(seed["queue_atkinc"][curMarchKeys[j] as string] != null && _Global.INT32(oneMarch["marchStatus"]) == Constant.MarchStatus.INACTIVE){
								seed["queue_atkinc"].Remove(curMarchKeys[j] as string);
								if(_Global.GetObjectKeys(seed["queue_atkinc"]).length == 0)
									seed["queue_atkinc"] = new HashObject();
							}
							seed["queue_atkinc"][curMarchKeys[j] as string] = updateMarch[cityKeys[i] as string][curMarchKeys[j] as string] ;
							/*watch tower*/
							if(seed["queue_atkinc"][curMarchKeys[j] as string]["marchType"] != null){
								if(_Global.INT32(seed["queue_atkinc"][curMarchKeys[j] as string]["marchType"]) == Constant.MarchType.ATTACK && Watchtower.instance() != null){
									Watchtower.instance().UpdateAtkinc(curMarchKeys[j] as string,seed["queue_atkinc"][curMarchKeys[j] as string] ,seed  );
								}
							}
							if(updateMarch[cityKeys[i] as string][curMarchKeys[j] as string]["players"] != null){
								Hashtable intenalAlliChat3 = updateMarch[cityKeys[i] as string][curMarchKeys[j] as string]["players"].Table;
								string playerId3 =  _Global.GetObjectKeys(intenalAlliChat3)[0] as string;
								if(seed["players"][playerId3] == null)
									seed["players"][playerId3] = intenalAlliChat3[playerId3] as HashObject;
							}
						}
					}else{
						// Without "score", only an INACTIVE status leads to the generic update
						// here.
						if(_Global.INT32(updateMarch[cityKeys[i] as string][curMarchKeys[j] as string]["marchStatus"]) == Constant.MarchStatus.INACTIVE){
							updateMarchWithElse(oneMarch,cid,mid);
						}
					}

					// Fight results under "s1" give each unit's returning count at index
					// `_Global.ap+1`. If the local outgoing march exists, that count becomes its
					// "unit<id>Return" and the MarchVO is updated. Otherwise the count under "1"
					// is added straight to the city's units.
					if(updateMarch[cityKeys[i] as string][curMarchKeys[j] as string]["fght"] != null){//Fight
						HashObject keyArray = updateMarch[cityKeys[i] as string][curMarchKeys[j] as string]["fght"]["s1"];
						Array unitIdArray = _Global.GetObjectKeys(keyArray);
						// Return counts are cleared before the per-unit values are written, so
						// units missing from "s1" end up with no return recorded.
						March.clearMarchReturnCount(seed["outgoing_marches"]["c"+cid]["m"+mid]);
						for(int itemId = 0; itemId < unitIdArray.length ; itemId++){
							string unitIdString = (unitIdArray[itemId] as string).Split('u')[1];
							if(seed["outgoing_marches"]["c"+cid]["m"+mid] != null){
								seed["outgoing_marches"]["c"+cid]["m"+mid]["unit" + unitIdString+"Return"] = keyArray[unitIdArray[itemId] as string][_Global.ap+1];
								March.instance().updateMarchVOReturn(_Global.INT32(cid),_Global.INT32(mid),unitIdString,_Global.INT32(keyArray[unitIdArray[itemId] as string][_Global.ap+1] ));
							}else{
								seed["units"]["city"+cid]["unt"+unitIdString].Value = _Global.INT32(seed["units"]["city"+cid]["unt"+unitIdString]) + _Global.INT32(keyArray[unitIdArray[itemId] as string]["1"]);//return directly				
							}
						}
					}
					// A conquered flag of 1 switches the local march to DEFENDING and syncs it.
					// The map is repainted only when the target tile type is neither 51 nor 52 and
					// the tile is not yet in the city's wilderness list.
					if(updateMarch[cityKeys[i] as string][curMarchKeys[j] as string]["conquered"] != null){//Conquered
						if(_Global.INT32(updateMarch[cityKeys[i] as string][curMarchKeys[j] as string]["conquered"]) == 1){//has conquered stat  
							seed["outgoing_marches"]["c"+cid]["m"+mid]["marchStatus"].Value = Constant.MarchStatus.DEFENDING;
							March.instance().syncSeedMarch(_Global.INT32(cid),_Global.INT32(mid));
							if(_Global.INT32(seed["outgoing_marches"]["c"+cid]["m"+mid]["toTileType"]) != 51
								&& _Global.INT32(seed["outgoing_marches"]["c"+cid]["m"+mid]["toTileType"]) != 52){
								string key = string.Empty + seed["outgoing_marches"]["c"+cid]["m"+mid]["toTileId"].Value;
								if(seed["wilderness"]["city"+cid]["t" + key] == null){
									GameMain gm = GameMain.instance();
									MapController mapContorller = gm.getMapController();
									if (mapContorller)mapContorller.repaint(true);
								}
							}	
						}
					}
					// DEFENDING updates may carry survey rewards and tile state. Afterwards the
					// local march is set to DEFENDING, its return counts are set to its unit
					// counts, and it is added to "queue_atkinc" under "m<mid>".
					if(updateMarch[cityKeys[i] as string][curMarchKeys[j] as string]["marchStatus"] != null){
						if(_Global.INT32(updateMarch[cityKeys[i] as string][curMarchKeys[j] as string]["marchStatus"]) == Constant.MarchStatus.DEFENDING){
							// The target tile id comes from the local outgoing march when it
							// exists and is empty otherwise.
							string tidKey = (seed["outgoing_marches"]["c"+cid] != null && seed["outgoing_marches"]["c"+cid]["m"+mid] != null) ? string.Empty + seed["outgoing_marches"]["c"+cid]["m"+mid]["toTileId"].Value : string.Empty;
							if(updateMarch[cityKeys[i] as string][curMarchKeys[j] as string]["surveyStatus"] != null && _Global.INT32(updateMarch[cityKeys[i] as string][curMarchKeys[j] as string]["surveyStatus"]) == 1){
								if(seed["outgoing_marches"]["c"+cid] != null && seed["outgoing_marches"]["c"+cid]["m"+mid]!= null){
									MarchVO defendingMarch = March.instance().getMarchInTotalCitites(_Global.INT32(mid));
									// If the live MarchVO is already DEFENDING, the rewards are
									// treated as applied already, and `continue` skips every
									// remaining stage for this march.
									if( defendingMarch != null && defendingMarch.marchStatus == Constant.MarchStatus.DEFENDING){
										continue;
									}
									Array rewardsArray = _Global.GetObjectValues(updateMarch[cityKeys[i] as string][curMarchKeys[j] as string]["rewards"]);
									HashObject item = null;
									long itemId = 0;
									int itemCount = 0;
									// An empty rewards list also ends processing of this march,
									// skipping the tile, defending and later stages.
									if(rewardsArray.length == 0)
										continue;
									for(int itemIx = 0;itemIx < rewardsArray.length;itemIx ++){
										item = rewardsArray[itemIx] as HashObject;
										if(item == null)
											continue;
										itemId = _Global.INT64(item["itemId"]);
										itemCount = _Global.INT32(item["count"]);
										seed["outgoing_marches"]["c"+cid]["m"+mid]["rewards"] = updateMarch[cityKeys[i] as string][curMarchKeys[j] as string]["rewards"];
										// Each reward adds its count to
										// `seed["items"]["i<itemId>"]`, creating the entry when
										// absent. The march's "surveyStatus" is set to 1 so it is
										// recorded as surveyed.
										if(seed["items"]["i" + itemId] == null)
											seed["items"]["i" + itemId] = new HashObject(itemCount);
										else
											seed["items"]["i" + itemId].Value = _Global.INT32(seed["items"]["i" + itemId].Value) + itemCount;
										if(seed["outgoing_marches"]["c"+cid]["m"+mid]["surveyStatus"] != null)
											seed["outgoing_marches"]["c"+cid]["m"+mid]["surveyStatus"].Value = 1;
										else
										{
											seed["outgoing_marches"]["c"+cid]["m"+mid]["surveyStatus"] = new HashObject();
											seed["outgoing_marches"]["c"+cid]["m"+mid]["surveyStatus"].Value = 1;
										}
									}
								}
								// Tile state is applied only when the response has "tiles" and
								// WildernessMgr knows the tile. The freeze end time is copied, the
								// survey delay is cleared, the VO is merged from `seed` and its
								// timer recalculated.
								WildernessVO wild = WildernessMgr.instance().getWilderness(_Global.INT32(tidKey));
								if(updateMarch[cityKeys[i] as string][curMarchKeys[j] as string]["tiles"] != null && wild != null){
									
									int cityId = wild.tileCityId;
									HashObject tileState = updateMarch[cityKeys[i] as string][curMarchKeys[j] as string]["tiles"];
										if(MenuMgr.getInstance() != null)
											MenuMgr.getInstance().sendNotification(Constant.Notice.WILDSLOTS_UPDATE,null);
									seed["wilderness"]["city"+cityId]["t" + tidKey]["freezeEndTime"].Value = _Global.INT64(tileState["endTime"].Value);
									if(seed["wilderness"]["city"+cityId]["t" + tidKey]["inSurvey"] == null)
										seed["wilderness"]["city"+cityId]["t" + tidKey]["inSurvey"] = new HashObject();
									seed["wilderness"]["city"+cityId]["t" + tidKey]["inSurvey"].Value = 0;//clear survey delay
									
									wild.mergeDataFrom(seed["wilderness"]["city"+cityId]["t" + tidKey]);
									wild.calcRemainingTime();
									
									wild.inSurvey = 0;
									// The speed-up slot is added only for tiles belonging to the
									// city currently shown.
									if(cityId == GameMain.instance().getCurCityId())
										WildernessMgr.instance().AddSpeedUpSlot(wild.tileId);
								}
							}
							if(seed["outgoing_marches"]["c"+cid] != null && seed["outgoing_marches"]["c"+cid]["m"+mid] != null){
								seed["outgoing_marches"]["c"+cid]["m"+mid]["marchStatus"].Value = Constant.MarchStatus.DEFENDING;
								// Unit ids run from 1 to `MAXUNITID - 1`. A defending march is
								// treated as returning everything it sent.
								for(int u = 1 ; u < Constant.MAXUNITID ; u++)
									seed["outgoing_marches"]["c"+cid]["m"+mid]["unit"+u+"Return"] = seed["outgoing_marches"]["c"+cid]["m"+mid]["unit"+u+"Count"];
								bool allatkincContainsFlag = false;
								if ( !allatkincContainsFlag )seed["queue_atkinc"]["m" + mid ] = seed["outgoing_marches"]["c"+cid]["m"+mid];
								March.instance().syncSeedMarch(_Global.INT32(cid),_Global.INT32(mid));
							}
						}
					}
					if(updateMarch[cityKeys[i] as string][curMarchKeys[j] as string]["marchStatus"] != null){
						if(_Global.INT32(updateMarch[cityKeys[i] as string][curMarchKeys[j] as string]["marchStatus"]) == Constant.MarchStatus.INACTIVE){
							updateMarchWithElse(oneMarch,cid,mid);
						}
					}
					// A march whose "fromPlayerId" equals the player's own id fills in, on the
					// local march under its "fromCityId", every field the local copy lacks. It
					// then sets "marchId" from the key without its "m", and skips the reinforce
					// check and the generic update.
					if(updateMarch[cityKeys[i] as string][curMarchKeys[j] as string]["fromPlayerId"] != null){//trans fullfilled
						if(RuntimeServices.EqualityOperator(updateMarch[cityKeys[i] as string][curMarchKeys[j] as string]["fromPlayerId"], Datas.instance().tvuid()))
						{
							try{
								Array marchKeys = _Global.GetObjectKeys(updateMarch[cityKeys[i] as string][curMarchKeys[j] as string]);
								int mtype = _Global.INT32(updateMarch[cityKeys[i] as string][curMarchKeys[j] as string]["fromCityId"].Value); 
								for(int mt = 0 ; mt < marchKeys.length ; mt++)
								{
									// Only fields whose current value is of undefined type are
									// filled, so existing local values win. Any exception in this
									// block is swallowed and the march is still skipped.
									if(UnityScript.Lang.UnityRuntimeServices.GetTypeOf(seed["outgoing_marches"]["c"+mtype]["m"+mid][marchKeys[mt] as string].Value) == "undefined"){
										seed["outgoing_marches"]["c"+mtype]["m"+mid][marchKeys[mt] as string] = updateMarch[cityKeys[i] as string][curMarchKeys[j] as string][marchKeys[mt] as string];
									}
								}
								
								string cid3 = (curMarchKeys[j] as string).Substring(1);
								seed["outgoing_marches"]["c" + mtype]["m"+mid]["marchId"].Value = (cid3);
							}catch(System.Exception){}
							continue;
						}
					}
					// REINFORCE marches never reach the final generic update.
					if(oneMarch["type"] != null && (_Global.INT32(oneMarch["type"]) == Constant.MarchType.REINFORCE)){
						continue;
					}
					updateMarchWithElse(oneMarch,cid,mid);
				}
			}
		}
		// One march quest check is started per call while any are owed, on its own thread.
		if(needCheckQuestCntForMarch>0){
			new System.Threading.Thread(new System.Threading.ThreadStart(((Quests)Quests.instance()).checkForMarch)).Start();
			needCheckQuestCntForMarch--;
		}
		return true ;
	}
	
	/// <summary>
	/// Merges one march update into the local outgoing march `c&lt;cid&gt;/m&lt;mid&gt;`. It
	/// adjusts status, times and return counts, then tells March to refresh returns. Every
	/// exception is caught and dropped, so a failure part-way leaves the changes made up to that
	/// point.
	/// </summary>
	private void updateMarchWithElse(HashObject curMarch, string cid, string mid)
	{
		
		try{
		// Updates that carry "newArrivalTime" are left alone here, as is any march not present
		// locally.
		if(curMarch["newArrivalTime"] != null)
			return ;
		long diff=0;
		long curUnix = GameMain.unixtime();
		HashObject liveMarch = seed["outgoing_marches"]["c"+cid]["m"+mid];
		if(liveMarch == null)
			return;
		int type = _Global.INT32(liveMarch["marchType"]);
		int marchStatus = 0;
		// Without a status, the update can only carry unit counts. If any "u<k>" key exists, all
		// unit counts 1 to `MAXUNITID - 1` are copied from it, then the march is synced and the
		// method returns.
		if(curMarch["marchStatus"] != null){
			marchStatus = _Global.INT32(curMarch["marchStatus"]);
			seed["outgoing_marches"]["c"+cid]["m"+mid]["marchStatus"] = curMarch["marchStatus"];
		}else{
			for(int k = 1 ; k < Constant.MAXUNITID ; k++){
				if(curMarch["u"+k] != null){
					for(int u = 1 ; u < Constant.MAXUNITID ; u++)
						liveMarch["unit"+u+"Count"].Value =  _Global.INT32(curMarch["u"+u]);
					break;
				}
			}
			March.instance().syncSeedMarch(_Global.INT32(cid),_Global.INT32(mid));
			return ;
		}
		// A TRANSPORT march returns exactly the units it carried.
		if(type == Constant.MarchType.TRANSPORT){
			for(int u = 1 ; u < Constant.MAXUNITID ; u++){
				seed["outgoing_marches"]["c"+cid]["m"+mid]["unit"+u+"Return"] = seed["outgoing_marches"]["c"+cid]["m"+mid]["unit"+u+"Count"];
			}
		}else if(type == Constant.MarchType.REINFORCE || type == Constant.MarchType.SURVEY || type == Constant.MarchType.ATTACK){
				// For REINFORCE, SURVEY and ATTACK marches that are RETURNING or
				// SITUATION_CHANGED, times are rebased on the moment the return began, keeping the
				// length of one leg. For example, destination 1000 and return 1600 give a
				// difference of 600; with "returningTime" 1200, return becomes 1800, destination
				// 1200 and march time 600.
				diff=_Global.INT64(liveMarch["returnUnixTime"]) - _Global.INT64(liveMarch["destinationUnixTime"]);
			  	if(marchStatus == Constant.MarchStatus.RETURNING || marchStatus == Constant.MarchStatus.SITUATION_CHANGED)
			  	{
			  		if(curMarch["returningTime"] != null)
			  			curUnix = _Global.INT64(curMarch["returningTime"]);
					liveMarch["returnUnixTime"].Value = curUnix + diff;
					liveMarch["destinationUnixTime"].Value = curUnix;
					liveMarch["marchUnixTime"].Value = curUnix - diff;
			  	}
		}
		// Return counts come from the update, defaulting to 0 per unit when absent. This
		// overwrites the TRANSPORT copy made above.
		for(int u = 1 ; u < Constant.MAXUNITID ; u++){
			if(liveMarch["unit"+u+"Return"] == null)
				liveMarch["unit"+u+"Return"] = new HashObject();
			if(curMarch["unit"+u+"Return"] != null)
				liveMarch["unit"+u+"Return"].Value = _Global.INT32(curMarch["unit"+u+"Return"]);
			else
				liveMarch["unit"+u+"Return"].Value = 0;
		}
		// March is told to refresh returns only after all return counts have been written.
		March.instance().setMarchReturn(_Global.INT32(cid),_Global.INT32(mid));
		}catch(System.Exception){}		
	}
	
	/// <summary>
	/// Applies city production stats and player xp. It returns false for null input and true
	/// otherwise.
	/// </summary>
	public virtual bool update_seed(HashObject updateSeed)
	{
		if(updateSeed == null)
			return false;
		// A response without "city" yields an empty key list, so the production loop is skipped.
		Array citysKeys = updateSeed["city"] != null ? _Global.GetObjectKeys(updateSeed["city"]) : new Array();
		bool hasResourcesChanged = false;
		for(int j = 0;j < citysKeys.length;j ++){
			string cityId = citysKeys[j] as string;
			HashObject curProd = updateSeed["city"][cityId]["production"] ;
			if(curProd != null){
				hasResourcesChanged = true;
				// Population stats sit at offsets from `_Global.ap`: +0 population, +1 cap, +2
				// happiness, +3 labour. Gold uses +0 for the amount and +1 for the tax rate.
				if(curProd["population"] != null)
					seed["citystats"]["city"+cityId]["pop"][_Global.ap+0].Value = _Global.INT32(curProd["population"]);
				if(curProd["laborPopulation"] != null)
					seed["citystats"]["city"+cityId]["pop"][_Global.ap+3].Value = _Global.INT32(curProd["laborPopulation"]);
				if(curProd["populationCap"] != null)
					seed["citystats"]["city"+cityId]["pop"][_Global.ap+1].Value = _Global.INT32(curProd["populationCap"]);
				if(curProd["gold"] != null)
					seed["citystats"]["city"+cityId]["gold"][_Global.ap+0].Value = _Global.INT64(curProd["gold"]);
				if(curProd["taxRate"] != null)
					seed["citystats"]["city"+cityId]["gold"][_Global.ap+1].Value = _Global.INT32(curProd["taxRate"]);
				// Resources 1 through 8 each use +0 for the amount, +1 for the cap, +2 for
				// productivity and +3 for upkeep. Each field is written only when present.
				for(int k = 1;k < 9;k++){
					if(curProd["resource"+k+"x3600"] != null)
						seed["resources"]["city"+cityId]["rec"+k][_Global.ap+0].Value = _Global.INT64(curProd["resource"+k+"x3600"]);
					if(curProd["resource"+k+"Productivity"] != null)
						seed["resources"]["city"+cityId]["rec"+k][_Global.ap+2].Value = _Global.INT64(curProd["resource"+k+"Productivity"]);
					if(curProd["resource"+k+"Capx3600"] != null)
						seed["resources"]["city"+cityId]["rec"+k][_Global.ap+1].Value = _Global.INT64(curProd["resource"+k+"Capx3600"]);
					if(curProd["resource"+k+"Upkeep"] != null)
						seed["resources"]["city"+cityId]["rec"+k][_Global.ap+3].Value = _Global.INT64(curProd["resource"+k+"Upkeep"]);
				}
				if(curProd["happiness"] != null)
					seed["citystats"]["city"+cityId]["pop"][_Global.ap+2].Value = _Global.INT32(curProd["happiness"]);
			}
		}
		// Resource info is refreshed once, after all cities, and only if at least one city carried
		// production data.
		if ( hasResourcesChanged ){
			Resource.instance().UpdateRecInfo();
		}
		if(updateSeed["xp"] != null)
		{
			seed["xp"] = updateSeed["xp"];
			MenuMgr.instance.MainChrom.UpdateData();
			// The level-up check runs only at or above the city scene level, while the chrome
			// refresh always runs.
			if(GameMain.instance().curSceneLev()>=GameMain.CITY_SCENCE_LEVEL)
			LevelUp.instance().check();	
		}
		return true ;
	}
	
	/// <summary>
	/// Copies new knights into `seed["knights"]` per city, then rebuilds the gear knights from the
	/// whole tree.
	/// </summary>
	public virtual void addKnights(HashObject knights)
	{
		Array cityIds = _Global.GetObjectKeys(knights);
		string curCityId = null;
		for(int i = 0;i < cityIds.length;i ++){
			curCityId = cityIds[i] as string;
			if(seed["knights"][curCityId] == null)
				seed["knights"][curCityId] = new HashObject();
			Array knightsKeys = _Global.GetObjectKeys(knights[curCityId]);
			for(int j = 0;j < knightsKeys.length;j ++){
				seed["knights"][curCityId][knightsKeys[j] as string] = knights[curCityId][knightsKeys[j] as string];
				// Each copied entry is set to null in the response object, so the caller's
				// response is changed after this call.
				knights[curCityId][knightsKeys[j] as string] = null;
			}
		}
		((IParser)GearManager.Instance().GearKnights).Parse(seed);
	}
	
	/// <summary>
	/// Updates experience and level of knights that already exist in `seed`. Keys "k&lt;id&gt;" map
	/// to "knt&lt;id&gt;", and a knight missing locally would make the write fail.
	/// </summary>
	private void update_knights(HashObject knights)
	{
		Array cityIds = _Global.GetObjectKeys(knights);
		string curCityId = null;
		for(int i = 0;i < cityIds.length;i ++){
			curCityId = cityIds[i] as string;
			if(seed["knights"][curCityId] == null)
				seed["knights"][curCityId] = new HashObject();
			Array knightsKeys = _Global.GetObjectKeys(knights[curCityId]);
			for(int j = 0;j < knightsKeys.length;j ++){
				// For example, key "k7" splits to "7" and updates `seed["knights"][city]["knt7"]`.
				int knightId = _Global.INT32((knightsKeys[j] as string).Split('k')[1]);
				seed["knights"][curCityId]["knt"+knightId]["experience"] = knights[curCityId][knightsKeys[j] as string]["exp"];
				seed["knights"][curCityId]["knt" + knightId]["knightLevel"] = knights[curCityId][knightsKeys[j] as string]["lv"] ;
			}
		}
		((IParser)GearManager.Instance().GearKnights).Parse(seed);
	}
}
