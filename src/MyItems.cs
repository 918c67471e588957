/*
 * MyItems holds the player's item inventory. The counts live in the "items" table of a server seed
 * HashObject, and the class turns them into per-category lists of InventoryInfo for the item
 * menus. init stores the seed, builds the lists with InitItemList and loads item cooldown timers;
 * Update expires those timers. Use picks a handler for an item id from id ranges and id sets, and
 * most handlers send a UnityNet request. Each success callback lowers the count through
 * subtractItem or priv_setItemCount, which writes the seed, patches the matching category list and
 * sends an "UpdateItem" notification. One shared instance comes from instance() and is dropped by
 * a restart callback registered with GameMain.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Boo.Lang;

using UnityEngine;
using UnityScript.Lang;

using JasonReflection;

[System.Serializable]
public class MyItems
{
	/// <summary>
	/// Integer codes compared with the "category" field of the item data table. InitItemList and
	/// GetList map them to lists; codes 6 and 7 have no constant here, and InitItemList sends
	/// category 7 to generalList.
	/// </summary>
	[System.Serializable]
	public class Category
	{
		public static int General = 1;
        public static int Speed = 2;
        public static int Attack = 3;
        public static int Product = 4;
        public static int Chest = 5;
        public static int Piece = 8;
		// Mystry chest
		public static int MystryChest = 9;
		/// <summary>
		/// MystryChest and LevelChest are never read from the item data table. They are assigned
		/// from MystryChest.instance() checks in InitItemList, priv_getItemCategoryByItemId,
		/// AddFteFakeItem and AddItemDropGear.
		/// </summary>
		public static int LevelChest = 10;
        public static int TreasureChest = 11;
        public static int TreasureItem = 12;
        public static int EquipStrengthen = 13;
		public static int GearItem = 14;
	}

	/// <summary>
	/// Target of JasonConvertHelper.ParseToObjectOnce in priv_updateBuildUpgradeInfo, filled from
	/// the "info" object of an upgradeBuilding.php response.
	/// </summary>
	[JasonData(SearchInfo = JasonDataAttribute.SearchType.ClassType)]
	[System.Serializable]
	private class _UpgradeBuildInfo
	{
		public int buildingId;
		public int buildingPosition;
		public int buildingType;
		public int buildingLevel;
		public int buildingStatus;
		public int cityId;
	}

	/// <summary>
	/// Adapts a C# delegate to Boo.Lang.ICallable, so lambdas can be handed to UnityNet, GameMain,
	/// MenuMgr, Shop and GearSysController APIs that take ICallable; Call passes the raw argument
	/// array straight to the wrapped Func.
	/// </summary>
	private class CallableWrapper : Boo.Lang.ICallable
	{
		private System.Func<object[], object> m_func;

		public CallableWrapper(System.Func<object[], object> func)
		{
			m_func = func;
		}

		public object Call(object[] args)
		{
			return m_func(args);
		}
	}

	/// <summary>
	/// Each ToCallable overload wraps one delegate shape. The versions that take arguments read
	/// args[0] (and args[1]) with an "as" cast, so an argument of the wrong type arrives as null,
	/// and Action variants make Call return null.
	/// </summary>
	private static Boo.Lang.ICallable ToCallable(System.Action action)
	{
		return new CallableWrapper(args => { action(); return null; });
	}

	private static Boo.Lang.ICallable ToCallable(System.Func<object> func)
	{
		return new CallableWrapper(args => func());
	}

	private static Boo.Lang.ICallable ToCallable(System.Action<HashObject> action)
	{
		return new CallableWrapper(args => { action(args[0] as HashObject); return null; });
	}

	private static Boo.Lang.ICallable ToCallable(System.Action<int> action)
	{
		// UnboxInt32 converts the boxed first argument; UseBoostCombat calls such a callable with
		// new object[] { itemId }.
		return new CallableWrapper(args => { action(Boo.Lang.Runtime.RuntimeServices.UnboxInt32(args[0])); return null; });
	}

	private static Boo.Lang.ICallable ToCallable(System.Action<UnityScript.Lang.Array> action)
	{
		return new CallableWrapper(args => { action(args[0] as UnityScript.Lang.Array); return null; });
	}

	private static Boo.Lang.ICallable ToCallable(System.Action<string, string> action)
	{
		return new CallableWrapper(args => { action(args[0] as string, args[1] as string); return null; });
	}

	/// <summary>
	/// The seed passed to init. Every count read and write goes through
	/// seed["items"]["i&lt;id&gt;"], so this must be set before any inventory method runs.
	/// </summary>
	private HashObject seed;
    [NonSerialized]
	private static MyItems singleton;
    /// <summary>
    /// Category lists of InventoryInfo: InitItemList fills them and priv_ChangeInventoryCount
    /// patches them. treasureChestList is filled only by updateTreasureChest, because InitItemList
    /// neither clears nor fills it.
    /// </summary>
    private UnityScript.Lang.Array generalList;
    private UnityScript.Lang.Array speedList;
    private UnityScript.Lang.Array attackList;
    private UnityScript.Lang.Array productList;
    private UnityScript.Lang.Array chestList;
    private UnityScript.Lang.Array piecesList;
	private UnityScript.Lang.Array treasureChestList;
    private UnityScript.Lang.Array treasureItemList;
    private UnityScript.Lang.Array equipStrengthenList;
	/// <summary>
	/// Ids that infilterUnuseItems rejects on top of its numeric ranges; matching items get
	/// useInList false.
	/// </summary>
	private int[] unusableItemIds;
	/// <summary>
	/// Backing field of NeedUpdate; nothing else in this class reads or writes it.
	/// </summary>
	private bool m_bNeedUpdate;
	/// <summary>
	/// Maps item id to the local DateTime when its cooldown ends. Storing an absolute end time lets
	/// GetItemTimeLeft compute the remaining seconds on demand without a ticking counter.
	/// </summary>
	private Dictionary<int, System.DateTime> m_coolDownItemTime;

	/// <summary>
	/// Creates empty lists and the cooldown map; seed stays null until init, so any method that
	/// indexes seed needs init first.
	/// </summary>
	public MyItems ()
	{
		generalList = new UnityScript.Lang.Array();
        speedList = new UnityScript.Lang.Array();
        attackList = new UnityScript.Lang.Array();
        productList = new UnityScript.Lang.Array();
        chestList = new UnityScript.Lang.Array();
		piecesList = new UnityScript.Lang.Array();
		treasureChestList = new UnityScript.Lang.Array();
        treasureItemList = new UnityScript.Lang.Array();
        equipStrengthenList = new UnityScript.Lang.Array();
		// These ids always make infilterUnuseItems return true.
		unusableItemIds = new int[] {9,361,362,363,401,402,1202,1203,1204,2201};
		m_coolDownItemTime = new Dictionary<int, System.DateTime>();
	}

	/// <summary>
	/// Lazy creation. Only when a new instance is made does it register a restart function with
	/// GameMain; that function clears singleton, so the first call after a restart builds a fresh
	/// object with empty lists and no cooldowns.
	/// </summary>
	public static MyItems instance ()
	{
		if (singleton == null)
		{
			singleton = new MyItems ();
			// The delegate returns a null MyItems, which matches the Func<object> overload of
			// ToCallable.
			GameMain.instance().resgisterRestartFunc(ToCallable(delegate()
			{
				MyItems myItems = null;
				singleton = null;
				return myItems;
			}));
		}

		return singleton;
	}

	/// <summary>
	/// The order matters: seed must be assigned before InitItemList reads seed["items"] and before
	/// priv_InitCoolDownItem reads seed["itemscountdowntime"].
	/// </summary>
	public virtual  void  init ( HashObject sd  )
	{
		seed = sd;
		InitItemList ();
		priv_InitCoolDownItem ();
	}
	
	/// <summary>
	/// Each call checks the cooldown timers; every expired entry is removed and its item is
	/// decremented once.
	/// </summary>
	public virtual  void  Update ()
	{
		priv_FlushTimerItems ();
	}

	/// <summary>
	/// Loads cooldowns from seed["itemscountdowntime"]. Each key loses its first character and the
	/// rest is parsed as the item id, and each value is the remaining seconds; for example "i17"
	/// with 60 gives item 17 a cooldown ending 60 s from now. If the table is absent it returns
	/// without touching existing timers.
	/// </summary>
	private void priv_InitCoolDownItem ()
	{
		var t = seed["itemscountdowntime"];
		if( t == null )
			return;

		foreach( System.Collections.DictionaryEntry use in t.Table )
		{
			var key = use.Key as string;
			// Substring(1, Length - 1) is everything after the first character of the key.
			var key_s = key.Substring( 1, key.Length - 1 );
			var itemId = _Global.INT32 (key_s);
			var time = _Global.INT32 (use.Value);
			SetItemTimeLeft( itemId, time );
		}
	}
	
	// when update end , need call this function
	public virtual  void  InitItemList ()
	{
		
		// hideList is checked only in the category 1 and chest branches below; an id in it with
		// any other category is still listed.
		int speedTimerItem1 = 10018;
        int speedTimerItem2 = 10019;
        int[] hideList = new int[2];
        hideList[0] = speedTimerItem1;
        hideList[1] = speedTimerItem2;
        // Lists are cleared and rebuilt from scratch; treasureChestList is left alone because
        // updateTreasureChest owns it.
        speedList.Clear();
        generalList.Clear();
        attackList.Clear();
        productList.Clear();
        chestList.Clear();
        piecesList.Clear();
        treasureItemList.Clear();
        equipStrengthenList.Clear();

		// GEAR    //////////////////////////////////////////
		// add any other gear to the list, bug #36173
		UnityScript.Lang.Array mayDropGearList = new UnityScript.Lang.Array();	
		if(seed["gearItems"] != null)
		{		
			UnityScript.Lang.Array key_list = seed["gearItems"].Object_keys();
			foreach (string item_key_val in key_list) 
			{
				// "i"[0] is the char 'i'; a key with no 'i' has no part [1], so the index would
				// throw.
				string[] item_parts = item_key_val.Split("i"[0]);
				int nitem_id = _Global.INT32(item_parts[1]);
				mayDropGearList.Push (nitem_id);
			}
		}					


		// Walks every key of the seed items table, parsing ids the same way as the gear keys.
		foreach (string key in seed["items"].Object_keys())
        {
            int nItemId = _Global.INT32(key.Split("i"[0])[1]);
			// Datas.instance().itemlist() is looked up again on each pass of the loop.
			IDataTable ldt = Datas.instance().itemlist();
            HashObject item = ldt["i" + nItemId];
			// Items missing from the item data table are skipped unless they are mystery or level
			// chests, which are categorized without it.
			if ((item == null) && !MystryChest.instance().IsMystryChest(nItemId) && !MystryChest.instance().IsLevelChest(nItemId))
				continue;
			// countForItem and the quant read below look at the same seed entry, so items with a
			// zero or negative count never enter a list.
			if( instance ().countForItem( nItemId ) <= 0 )
				continue;
			
            int quant = seed["items"]["i" + nItemId] == null ? 0 : _Global.INT32(seed["items"]["i" + nItemId]);
            if (quant <= 0)
                continue;
            InventoryInfo info = new InventoryInfo();
            info.id = nItemId;
            info.quant = quant;
            // An ordinary item with no "category" field is skipped. Chests bypass this test
            // because item may be null for them.
            if (!MystryChest.instance().IsMystryChest(nItemId) && !MystryChest.instance().IsLevelChest(nItemId) && null == item["category"])
	            continue;
			
			// Chest status overrides any data table category, and only ordinary items get a
			// description from generateItemDesc.
			if(MystryChest.instance().IsMystryChest(nItemId))
				info.category = MyItems.Category.MystryChest;
			else if(MystryChest.instance().IsLevelChest(nItemId))
				info.category = MyItems.Category.LevelChest;
			else
			{
				info.category = _Global.INT32(item["category"]);
				info.description = this.generateItemDesc(nItemId);
			}
			
			int category = info.category;
            bool hideIt = false;
            for (int i = 0; i < hideList.Length; i++)
            {
                if (hideList[i] == nItemId)
                {
                    hideIt = true;
                    break;
                }
            }
            // useInList is false for filtered ids, for the Speed and Piece categories, and for ids
            // strictly between STAKE_BEGIN_ID and STAKE_END_ID; an id equal to either bound stays
            // usable.
            info.useInList = !infilterUnuseItems(nItemId) && info.category != MyItems.Category.Speed
                && info.category != MyItems.Category.Piece && (info.id <= Constant.ItemId.STAKE_BEGIN_ID || info.id >= Constant.ItemId.STAKE_END_ID);

			// GEAR
			for (int iMG = 0; iMG < mayDropGearList.length; iMG++)
			{
				// EqualityOperator compares the boxed list entry with the int id; the loop stops
				// at the first match.
				if(Boo.Lang.Runtime.RuntimeServices.EqualityOperator(mayDropGearList[iMG], nItemId))
				{
					info.mayDropGear = true;
					break;
				}
			}
			
			// Routing: 1 goes to general unless hidden, 2/3/4 to their own lists, 5 and both chest
			// kinds to chestList unless hidden, 7 to general, 8 to pieces, 12 and 13 to their own
			// lists, and anything else (GearItem included) to general. TreasureChest is skipped
			// here.
			if (category == 1)
            {
                if (!hideIt)
                    generalList.Push(info);//append
            }
            else if (category == 2)
            {
                speedList.Push(info);//append
            }
            else if (category == 3)
            {
                attackList.Push(info);//append
            }
            else if (category == 4)
            {
                productList.Push(info);//append
            }
            else if (category == 5 || category == MyItems.Category.LevelChest || category == MyItems.Category.MystryChest)
            {
                if (!hideIt)
                    chestList.Push(info);//append
            }
            else if (category == 7)
            {
                generalList.Push(info);//append
            }
            else if (category == 8)
            {
                piecesList.Push(info);
            }
            else if (category == MyItems.Category.TreasureChest)
            {
                // Treasure chests never enter chestList here; updateTreasureChest lists them with
                // counts reduced by the march survey list.
                continue;
            }
            else if (category == MyItems.Category.TreasureItem)
            {
                treasureItemList.Push(info);
            }
            else if (category == MyItems.Category.EquipStrengthen)
            {
                equipStrengthenList.Push(info);
            }
            else
            {
                generalList.Push(info);//append
            }
		}
		//sort
        attackList.sort(new UnityScript.Lang.Array.Comparison(attackItemsSort));
        generalList.sort(new UnityScript.Lang.Array.Comparison(generalItemsSort));
        treasureItemList.sort(new UnityScript.Lang.Array.Comparison(treasureItemsSort));
	}
    
	/// <summary>
	/// Looks up the localized text "itemDesc.i&lt;id&gt;". Id 916 is formatted with seed
	/// serverSetting.allianceTeleportLevel, and if serverSetting is absent the result stays
	/// string.Empty.
	/// </summary>
	private string generateItemDesc ( int _id )
	{
		string result = string.Empty;
		int ItemId = _id;
		switch (ItemId)
		{
			case 916:
			{
				if (seed["serverSetting"] != null)
					result = Datas.getArString("itemDesc."+"i"+_id,new int[1]{ _Global.INT32( seed["serverSetting"]["allianceTeleportLevel"] ) } );
			}
			break;
			
			default:
				result = Datas.getArString("itemDesc."+"i"+_id);
			break;
		}
		
		return result;
		
	}
	
    /// <summary>
    /// Returns true for unusableItemIds, for several inclusive id ranges and for the wheel game
    /// token. For example, 2305 and 2350 both match and 2351 does not; 2201 is caught by both the
    /// array and a range.
    /// </summary>
    public virtual  bool  infilterUnuseItems ( int itemId  )
	{
        //filter runestone, cater pack, OtherCharacter pack and wheelgame items
		return _Global.IsValueInArray(unusableItemIds, itemId) || 
                itemId >= 2305 && itemId <= 2350 || 
                itemId >= 2201 && itemId <= 2210 ||
                itemId >= 4000 && itemId <= 4018 || //HOC-25076
                itemId >= 5101 && itemId <= 5104 || //HOC 25918
                itemId >= 5001 && itemId <= 5004 || //HOC 25918
				itemId == Constant.ItemId.WHEELGAME_TOKEN;
	}

    /// <summary>
    /// 获取冷却道具倒计时剩余秒数
    /// </summary>
    /// <param name="itemId"></param>
    /// <returns>若为-1,表示网络道具时间未获得:需重新请求该道具信息</returns>
    public virtual int GetItemTimeLeft(int itemId)
    {
        // Returns -1 when no cooldown is stored. Otherwise it returns the whole seconds left,
        // truncated by the int cast and clamped to 0 once the end time has passed; an end 90.7 s
        // ahead gives 90.
        if (!m_coolDownItemTime.ContainsKey(itemId))
            return -1;

        int second = (int)(m_coolDownItemTime[itemId] - System.DateTime.Now).TotalSeconds;
        return second >= 0 ? second : 0;
    }

    /// <summary>
    /// Sets the end time to now plus totalSecond and overwrites any existing entry. A zero or
    /// negative value stores a time that is already due, so the next Update removes it and
    /// subtracts one of that item.
    /// </summary>
    public virtual void SetItemTimeLeft(int itemId, int totalSecond)
    {
        System.DateTime time = System.DateTime.Now + new System.TimeSpan(0, 0, totalSecond);
        if (m_coolDownItemTime.ContainsKey(itemId))
            m_coolDownItemTime[itemId] = time;
        else
            m_coolDownItemTime.Add(itemId, time);
    }

	/// <summary>
	/// Dictionary.Remove ignores ids that are not present. Removing the timer stops
	/// priv_FlushTimerItems from later subtracting the item.
	/// </summary>
	public virtual void RemoveItemTimeLeft( int itemId )
	{
		m_coolDownItemTime.Remove (itemId);
	}
	
    /// <summary>
    /// Expired keys are collected first and removed afterwards, because changing a Dictionary
    /// inside its own foreach throws InvalidOperationException. The list is allocated only when
    /// something has expired, so quiet frames allocate nothing.
    /// </summary>
    private void priv_FlushTimerItems()
    {
		if (m_coolDownItemTime == null || m_coolDownItemTime.Count == 0)
			return;

		System.DateTime now = System.DateTime.Now;
		System.Collections.Generic.List < int > itemList = null;
		foreach ( KeyValuePair<int, System.DateTime> pair in m_coolDownItemTime ) {
			// An entry whose end time equals now counts as expired, since only strictly later
			// times are kept.
			if (pair.Value > now)
				continue;
			if( itemList == null )
				itemList = new System.Collections.Generic.List<int>();
			itemList.Add( pair.Key );
		}

		if (itemList == null)
			return;

		foreach ( int itemId in itemList ) {
			m_coolDownItemTime.Remove( itemId );
			// Each expired cooldown consumes one item through subtractItem, which also syncs the
			// list and notifies the UI.
			subtractItem( itemId );
		}
    }
	
    /// <summary>
    /// All three chest categories share chestList. Any category not matched below, including 7 and
    /// GearItem, returns generalList, so the result is one of the field lists.
    /// </summary>
    public virtual UnityScript.Lang.Array GetList(int category)
    {
        if (category == MyItems.Category.General)
        {
            return generalList;
        }
        if (category == MyItems.Category.Speed)
        {
            return speedList;
        }
        if (category == MyItems.Category.Attack)
        {
            return attackList;
        }
        if (category == MyItems.Category.Product)
        {
            return productList;
        }
        if (category == MyItems.Category.Chest || category == MyItems.Category.LevelChest || category == MyItems.Category.MystryChest)
        {
            return chestList;
        }
        if (category == MyItems.Category.Piece)
        {
            return piecesList;
        }
        if (category == MyItems.Category.TreasureChest)
        {
            return treasureChestList;
        }
        if (category == MyItems.Category.TreasureItem)
        {
            return treasureItemList;
        }
        if (category == MyItems.Category.EquipStrengthen)
        {
            return equipStrengthenList;
        }
        return generalList;
    }

	/// <summary>
	/// Rebuilds treasureChestList from seed items whose data table category is TreasureChest. Each
	/// count is reduced by March.instance().itemCountInSurveyList, and only positive results are
	/// kept, sorted by id. With 3 owned and 2 in the survey list, 1 is listed; with 3 and 3, the
	/// chest is dropped.
	/// </summary>
	public virtual void updateTreasureChest()
	{
		treasureChestList.Clear ();
		
		InventoryInfo info = null;
		// A new InventoryInfo is created for every seed key, but only treasure chests are pushed.
		foreach (string key in seed["items"].Object_keys())
		{
			info = new InventoryInfo();
			
			int nItemId = _Global.INT32(key.Split("i"[0])[1]);
			IDataTable ldt = Datas.instance().itemlist();
			HashObject item = ldt["i" + nItemId];
			if( item != null && _Global.INT32( item["category"] ) == MyItems.Category.TreasureChest )
			{
	            info.quant = seed["items"]["i" + nItemId] == null ? 0 : _Global.INT32(seed["items"]["i" + nItemId]);
				info.quant -= March.instance().itemCountInSurveyList(nItemId);
	            info.id = nItemId;
	            info.useInList = true;
				info.category = MyItems.Category.TreasureChest;
	            if ( info.quant > 0 )
	                treasureChestList.Push(info);
			}
		}

		treasureChestList.sort( new UnityScript.Lang.Array.Comparison(treasureItemsSort) );
	}

    /// <summary>
    /// Linear search through the five resource boost id arrays; returns true at the first match and
    /// false when none match.
    /// </summary>
    public virtual bool IsResourceBoostId(int id)
	{
        int[] temp;
        temp = Constant.ResourceBoostIds.GOLD;
        for (int type = 0; type < temp.Length; type++)
        {
            int valueTemp = temp[type];
            if (id == valueTemp)
                return true;
        }
        temp = Constant.ResourceBoostIds.FOOD;
        for (int type1 = 0; type1 < temp.Length; type1++)
        {
            int valueTemp1 = temp[type1];
            if (id == valueTemp1)
                return true;
        }
        temp = Constant.ResourceBoostIds.STONE;
        for (int type2 = 0; type2 < temp.Length; type2++)
        {
            int valueTemp2 = temp[type2];
            if (id == valueTemp2)
                return true;
        }
        temp = Constant.ResourceBoostIds.LUMBER;
        for (int type3 = 0; type3 < temp.Length; type3++)
        {
            int valueTemp3 = temp[type3];
            if (id == valueTemp3)
                return true;
        }
        temp = Constant.ResourceBoostIds.IRON;
        for (int type4 = 0; type4 < temp.Length; type4++)
        {
            int valueTemp4 = temp[type4];
            if (id == valueTemp4)
                return true;
        }
        return false;
	}

	/// <summary>
	/// Shorthand that uses the item with floating messages on.
	/// </summary>
	public virtual  void  Use (int itemId)
	{
        Use(itemId, true);
	}

    /// <summary>
    /// Checks run in this order and the first match wins: resource boosts, combat boosts, random
    /// chests, 511–514, 521–524, 2101–2106, 701–899, 1001–1049, 10000–19999 or a mystery chest,
    /// 30001–30100 or a level chest, then 50000 and above. Then come 1202, the server action ids
    /// and the switch; ids that match nothing do nothing.
    /// </summary>
    public virtual void Use(int itemId, bool floatMsg)
	{
        if (IsResourceBoostId(itemId))
        {
            UseBoostProduction(itemId);
            return;
        }

        // These ids call the bool overload of UseBoostCombat, which shows a "ToastMsg.UseItem"
        // message on success.
        if (_Global.IsValueInArray(new int[8] { 261, 262, 271, 272, 281, 291, 301, 311 }, itemId))
        {
            UseBoostCombat(itemId, false);
            return;
        }

        if (_Global.IsValueInArray(new int[3] { 501, 502, 503 }, itemId))
        {
            UseRandomChest(itemId);
            return;
        }

        if (_Global.IsValueInArray(new int[4] { 511, 512, 513, 514 }, itemId))
        {
            GetGeneral(itemId);
            return;
        }

        if (_Global.IsValueInArray(new int[4] { 521, 522, 523, 524 }, itemId))
        {
            Volunteer(itemId);
            return;
        }

        if (itemId >= 2101 && itemId <= 2106)
        {
            UseAddGems(itemId);
            return;
        }

        if (itemId > 700 && itemId < 900)
        {
            UseCourt(itemId);
            return;
        }

        if (itemId > 1000 && itemId < 1050)
        {
            UseResource(itemId);
            return;
        }

        // user item chest
        if (itemId >= 10000 && itemId < 20000 || MystryChest.instance().IsMystryChest(itemId))
        {
            // floatMsg reaches only the chest handler; the other handlers ignore it.
            UseItemChest(itemId, floatMsg);
            return;
        }

        if (itemId > 30000 && itemId <= 30100 || MystryChest.instance().IsLevelChest(itemId))
        {
            this.UseItemLevelChest(itemId);
            return;
        }

        if (itemId >= 50000)
        {
            UseItemTroop(itemId);
            return;
        }

        // 1202 only opens the Cities menu; its count is not changed here.
        if(itemId == 1202)
        {
            MenuMgr.instance.PushMenu("Cities", null, "trans_pop");
			return;
        }

        //They user the item with itemId
        if (this.priv_UseItemWithItemID(itemId))
            return;

        // Ids whose handler only opens a menu (599, 911, 912/915/916, 922, 923) are not consumed
        // in this method. The request methods below (useTeleportProvinceDo, useTeleportDo,
        // changeNameDo, setNewCityName) subtract on success.
        switch (itemId)
        {
            // fertilize
            case 351:
                Fertilize(itemId);
                break;
            case 352:
                Fertilize(itemId);
                break;
            case 355:
                Hypnotize();
                break;
            case 599:
                MenuMgr.instance.PushMenu("GambleMenu", null);
                break;
            case 901:
            case 903:
            case 904:
                UsePeaceDove(itemId);
                break;
            case 911:
                UseTeleportProvince(itemId);
                break;
            case 912:
            case 915:
            case 916:
                UseTeleport(itemId);
                break;
            case 922:
                ChangeName();
                break;
            case 923:
                RenameCity();
                break;
			case 942:
				UnpackFountainPack();
				break;
            case 3201:
            case 3202:
                UseSRMap(itemId);
                break;

            default:
                break;
        }
	}

	/// <summary>
	/// Maps a few item ids to a server action and posts cityId and itemId to it. It returns false
	/// for any other id so Use can fall through to its switch, and true as soon as the request is
	/// sent, whatever the server answers.
	/// </summary>
	private bool priv_UseItemWithItemID(int itemId)
	{
        string action = null;
        switch (itemId)
        {
            case 47000://	Supply Crate
                action = "hireknight.php";
                break;
            case 48000://	Barrack Upgrade Core
            case 48010://	Armory Upgrade Core
            case 48020://	Tavern Upgrade Core
            case 48030://	Stables Upgrade Core
                action = "upgradeBuilding.php";
                break;
        }
        
        if (action == null)
        {
	        return false;
	    }
	    
	    // The callback captures itemId and action. On an "ok" of false nothing changes; on success
	    // the item is subtracted and the building or knight data is updated according to which
	    // action was posted.
	    Boo.Lang.ICallable usedOkFunc = ToCallable(delegate(HashObject result)
	    {
	        if (Boo.Lang.Runtime.RuntimeServices.ToBool(result["ok"].Value))
	        {
	            MyItems.instance().subtractItem(itemId);
	            if (action == "upgradeBuilding.php")
	                priv_updateBuildUpgradeInfo(result);
	            else if (action == "hireknight.php")
	                priv_updateKnight(result);
	        }
	    });
        WWWForm postData = new WWWForm();
        int serverCityId = GameMain.instance().getCurCityId();
        postData.AddField("cityId", serverCityId);
        postData.AddField("itemId", itemId);
        UnityNet.DoRequest(action, postData, usedOkFunc, null);
		
		return true;
	}

    /// <summary>
    /// Toasts the upgraded building name first. If the first queue element of that city sits at the
    /// same slot, it is finished in place by setting its level and a zero endTime. Otherwise the
    /// seed building entry is rewritten and onBuildingFinish is called.
    /// </summary>
    private void priv_updateBuildUpgradeInfo(HashObject result)
	{
		Datas datas = Datas.instance ();
		// This local seed comes from GameMain and hides the field of the same name for the rest of
		// the method.
		HashObject seed = GameMain.instance().getSeed();
		
		//update seed
		_UpgradeBuildInfo info = new _UpgradeBuildInfo ();
		JasonReflection.JasonConvertHelper.ParseToObjectOnce (info, result["info"]);

        string buildName = Datas.getArString("buildingName.b" + info.buildingType);
        string feedback = string.Format(Datas.getArString("ToasterPrompt.DivineUpgradeUsed"), buildName);
        MenuMgr.instance.PushMessage(feedback);
		BuildingQueueMgr.QueueElement element =  BuildingQueueMgr.instance().first(info.cityId);
		
		if (element != null && element.slotId == info.buildingPosition)
		{
			element.level = info.buildingLevel;
			element.endTime = 0;
			BuildingQueueMgr.instance().update ();
		}
		else
		{
			// Any missing level of buildings → city<cityId> → pos<position> ends the method
			// quietly, after the toast has already been shown.
			HashObject allBuidings = seed["buildings"];
			if (allBuidings == null)
				return;
			
			HashObject ownBuidings = allBuidings["city" + info.cityId];
			if (ownBuidings == null)
				return;
				
			HashObject curBuilding = ownBuidings["pos" + info.buildingPosition];
			if (curBuilding == null)
				return;

			// Slots _Global.ap + "0" to "3" of a building entry hold type, level, position and id,
			// written as strings.
			curBuilding [_Global.ap + "0"].Value = info.buildingType.ToString ();
			curBuilding [_Global.ap + "1"].Value = info.buildingLevel.ToString ();
			curBuilding [_Global.ap + "2"].Value = info.buildingPosition.ToString ();
			curBuilding [_Global.ap + "3"].Value = info.buildingId.ToString ();
			
			GameMain game = GameMain.instance ();
			game.onBuildingFinish(info.buildingPosition, info.buildingType, info.buildingLevel, -1);
		}
	}
	
	/// <summary>
	/// Nests the returned knight as city&lt;cid&gt; → knt&lt;knightId&gt; so UpdateSeed.addKnights
	/// can merge it. The gear knight list is then reparsed from the seed whether or not a knight
	/// came back, and a toast is shown only when a knight name is present.
	/// </summary>
	private void priv_updateKnight(HashObject result)
	{
		UpdateSeed seedUpdator = UpdateSeed.instance();
		
		string knightName = null;	//for pumpkin knight only
		
		HashObject kns = result["info"];
		if (kns != null && kns["knightId"] != null)
		{
			int cid = GameMain.instance().getCurCityId();
			int kid = _Global.INT32(kns["knightId"]);
			
			HashObject seedAdd = new HashObject();
			HashObject seedAdd2 = new HashObject();
			seedAdd["city" + cid] = seedAdd2;
			seedAdd2["knt" + kid] = kns;
			seedUpdator.addKnights(seedAdd);
			
			if (kns["knightName"] != null)
				knightName = kns["knightName"].Value.ToString();
		}
		HashObject seed = GameMain.instance().getSeed();
		((IParser)GearManager.Instance().GearKnights).Parse(seed);

		if (knightName != null)
		{
			Datas datas = Datas.instance();
			int cityIndex = GameMain.instance ().getCurCityOrder ();
			string knightShowName = General.getKnightShowName (knightName, cityIndex);
			string feedback = string.Format(Datas.getArString("ToasterPrompt.PumpkinKnightUsed"), knightShowName);
			MenuMgr.instance.PushMessage(feedback);
		}
	}
	
	/// <summary>
	/// Compares the chest's required level with seed player.title. If the chest needs more, for
	/// example level 10 against title 8, an error with the required level is shown; otherwise the
	/// chest opens through UseItemChest with floating messages.
	/// </summary>
	private void UseItemLevelChest(int id)
	{
		if( MystryChest.instance().GetLevelOfChest( id  ) > _Global.INT32(seed["player"]["title"].Value)){
			string arStr = Datas.getArString("MessagesModal.LevelUpChests",new int[1]{ MystryChest.instance().GetLevelOfChest( id ) });
			ErrorMgr.instance().PushError(string.Empty, arStr);
		}else{
			UseItemChest(id);
		}
	}
	
	// users boost
	public virtual  void  UseBoostProduction (int itemId)
	{
		int cid = GameMain.instance().getCurCityId();
		UnityNet.BoostProduction(itemId, cid, ToCallable(delegate(HashObject result)
		{
			//"ok":bool,"expire":出现时间
			if (Boo.Lang.Runtime.RuntimeServices.ToBool(result["ok"].Value))
			{
				HashObject seed = GameMain.instance().getSeed();
				long expire = _Global.INT64(result["expire"]);
				// playerEffects is replaced by an empty HashObject when its "length" is missing or
				// equals 0.
				if(seed["playerEffects"]["length"] == null || Boo.Lang.Runtime.RuntimeServices.EqualityOperator(seed["playerEffects"]["length"].Value, 0))
					seed["playerEffects"] = new HashObject();
				if (_Global.IsValueInArray(Constant.ResourceBoostIds.GOLD, itemId))
				{
					seed["bonus"]["bC1000"]["bT1001"].Value = expire;
				}
				else if (_Global.IsValueInArray(Constant.ResourceBoostIds.FOOD, itemId))
				{
					seed["bonus"]["bC1100"]["bT1101"].Value = expire;
				}
				else if (_Global.IsValueInArray(Constant.ResourceBoostIds.LUMBER, itemId))
				{
					seed["bonus"]["bC1200"]["bT1201"].Value = expire;
				}
				else if (_Global.IsValueInArray(Constant.ResourceBoostIds.STONE, itemId))
				{
					seed["bonus"]["bC1300"]["bT1301"].Value = expire;
				}
				else if (_Global.IsValueInArray(Constant.ResourceBoostIds.IRON, itemId))
				{
					seed["bonus"]["bC1400"]["bT1401"].Value = expire;
				}
				
				this.subtractItem(itemId);
				string feedback = Datas.getArString("ToastMsg.BoostSuccess");
		        MenuMgr.instance.PushMessage(feedback);
				if (result["updateSeed"] != null)
					UpdateSeed.instance().update_seed(result["updateSeed"]);
				BuffAndAlert.instance().updateBuff(Constant.BuffType.BUFF_TYPE_RESOURCE, itemId);
				MenuMgr.instance.sendNotification(Constant.Notice.BOSST_RESOURCE, null);
			}
		}), null);
	}
	
	// users boost
	public virtual  void  UseBoostCombat (int itemId, ICallable usedOkFunc)
	{
		int cid = GameMain.instance().getCurCityId();
        UnityNet.BoostCombat(itemId, cid, ToCallable(delegate(HashObject result)
        {
            //"ok":bool,"expire":出现时间
            if (Boo.Lang.Runtime.RuntimeServices.ToBool(result["ok"].Value))
            {
				HashObject seed = GameMain.instance().getSeed();
				long expire = Boo.Lang.Runtime.RuntimeServices.UnboxInt64(result["expire"].Value);
				if(seed["playerEffects"] == null )
					seed["playerEffects"] = new HashObject();
				if (_Global.IsValueInArray(new int[4] { 261, 262, 281, 291 }, itemId))//meat buff,or broken wall buff,or pavise buff
				{
					switch (itemId)
					{
						case 261:
						case 262:
							seed["bonus"]["bC2600"]["bT2601"].Value = expire + "";
							break;
						case 281:
							seed["bonus"]["bC2600"]["bT2602"].Value = expire + "";
							break;
						case 291:
							seed["bonus"]["bC2600"]["bT2603"].Value = _Global.INT32(seed["bonus"]["bC2600"]["bT2603"].Value) + 1 + "";
							break;
						default:
							
							break;
					}
				}
				else if (_Global.IsValueInArray(new int[4] { 271, 272, 301, 311 }, itemId))
				{
					switch (itemId)
					{
						case 271:
						case 272:
							seed["bonus"]["bC2700"]["bT2701"].Value = expire + "";
							break;
						case 301:
							seed["bonus"]["bC2700"]["bT2702"].Value = expire + "";
							break;
						case 311:
							seed["bonus"]["bC2700"]["bT2703"].Value = _Global.INT32(seed["bonus"]["bC2700"]["bT2703"].Value) + 1 + "";
							break;
						default:
							
							break;
					}
				}

				this.subtractItem (itemId);
				//HOC 25400 : cid is useless with new API. but in some case, we return to city list or other city to use boost combat
				//            so we should update the seed.
				if (result["updateSeed"] != null)
					UpdateSeed.instance().update_seed(result["updateSeed"]);
				GameMain.instance ().seedUpdate (true);
				BuffAndAlert.instance().updateBuff(Constant.BuffType.BUFF_TYPE_COMBAT, itemId);
                if (usedOkFunc != null)
                    usedOkFunc.Call(new object[] { itemId });
				
           }
        }), null);
	}
	
	/// <summary>
	/// Wraps a toast callback as ICallable&lt;int&gt; and delegates to the ICallable overload.
	/// </summary>
	public virtual  void  UseBoostCombat (int itemId, bool stayOpen)
	{
        ICallable usedOkFunc = ToCallable(delegate (int theItemId)
        {
            string feedback = Datas.getArString("ToastMsg.UseItem");
            MenuMgr.instance.PushMessage(feedback);
        });

        UseBoostCombat(itemId, usedOkFunc);
	}
	
	// users chest
	public virtual  void  UseRandomChest (int itemId)
	{
		int cid = GameMain.instance().getCurCityId();
		UnityNet.UseRandomChest(itemId, cid, ToCallable(delegate(HashObject result)
		{
			if (Boo.Lang.Runtime.RuntimeServices.ToBool(result["ok"].Value))
			{
				this.subtractItem(itemId);
				useChestGain(result["medals"], itemId);
				
				string feedback = Datas.getArString("ToastMsg.UseItem");
		        MenuMgr.instance.PushMessage(feedback);
			}
		}), null);
	}

    /// <summary>
    /// Same as the three-argument form with the floating message shown.
    /// </summary>
    public virtual void useChestGain(HashObject items, int itemId)
    {
        useChestGain(items, itemId, true);
    }
	
	/// <summary>
	/// Each key of items is "i&lt;id&gt;" and each value is a count, and every pair goes through
	/// AddItem, so the seed and lists are updated; {"i5": 3} adds three of item 5. When floatMsg is
	/// set, ids 64000–64999 get the gear chest message instead of the plain chest one.
	/// </summary>
	public virtual  void  useChestGain ( HashObject   items , int itemId, bool floatMsg )
	{
		UnityScript.Lang.Array okeys = _Global.GetObjectKeys( items );
		for( int i =0; i < okeys.length; i ++ )
		{
			int nId = _Global.INT32 ( (okeys [i] as string).Split("i"[0])[1] );
			int nCount = _Global.INT32 ( items[ okeys [i] as string ] );
			this.AddItem( nId , nCount);
		}
        if( floatMsg )
        {
		    string feedback = Datas.getArString("ToastMsg.UseChest");
            if( itemId >= 64000 && itemId < 65000)//Gear Chest Prefix
                feedback = Datas.getArString("ToastMsg.UseGearChest");
		    MenuMgr.instance.PushMessage(feedback);
        }
	}
	
	// users knight
	public virtual  void  GetGeneral ( int itemId  )
	{
		//nothing
	}
	
	// users volunteering
	public virtual  void  Volunteer ( int itemId  )
	{
		int cid = GameMain.instance().getCurCityId();
		UnityNet.Volunteer(itemId, cid, ToCallable(delegate(HashObject result)
		{
			if (Boo.Lang.Runtime.RuntimeServices.ToBool(result["ok"].Value))
			{
				HashObject units = result["unitsGained"];
				this.subtractItem(itemId);
				
				if (result["updateSeed"] != null)
					UpdateSeed.instance().update_seed(result["updateSeed"]);
				
				this.volunteerGain (result["unitsGained"], itemId);
			}
		}), null);
	}
	
	/// <summary>
	/// Empty virtual hook called by Volunteer.
	/// </summary>
	public virtual  void  volunteerGain(object unitgain, object itemId)
	{
		// nothing
	}
	
	// users court
	public virtual  void  UseCourt ( int itemId  )
	{
		// nothing
	}
	
	// users resource
	public virtual  void  UseResource ( int itemId  )
	{
		if (itemId > 1000 && itemId < 1050)
		{
			int serverCityId = GameMain.instance().getCurCityId();
			UnityNet.UseResourceItem(itemId, serverCityId, ToCallable(delegate(HashObject result)
			{
				if (Boo.Lang.Runtime.RuntimeServices.ToBool(result["ok"].Value))
				{
					Resource.instance().addToSeed(_Global.INT32(result["rtype"].Value), _Global.INT32(result["amt"].Value), serverCityId);
					this.subtractItem(itemId);
					
					if (result["updateSeed"] != null)
						UpdateSeed.instance().update_seed(result["updateSeed"]);
					
					string feedback = Datas.getArString("ToastMsg.UseItem");
			        MenuMgr.instance.PushMessage(feedback);
					MenuMgr.instance.sendNotification(Constant.Notice.ADD_RESOURCE, null);
				}
			}), null);
		}
	}

	/// <summary>
	/// Ids outside 2101–2106 send nothing. Gems are added to Payment only when the reply contains
	/// "gems"; the item is subtracted either way.
	/// </summary>
	public virtual  void  UseAddGems (int itemId  )
	{
		if (itemId >= 2101 && itemId <= 2106)
		{
			int serverCityId = GameMain.instance().getCurCityId();
			UnityNet.UseItem2AddGems(itemId, serverCityId, ToCallable(delegate(HashObject result)
			{
				if (Boo.Lang.Runtime.RuntimeServices.ToBool(result["ok"].Value))
				{
					// update gem seed
					if (result["gems"] != null)
						Payment.instance().AddGems(_Global.INT32(result["gems"].Value));
					
					this.subtractItem(itemId);
					String feedback = Datas.getArString("ToastMsg.UseItem");
		        	MenuMgr.instance.PushMessage(feedback);
				}
			}), null);
		}
	}
	
	// users troop
	public virtual  void  UseItemTroop (int itemId)
	{
		if (itemId >= 50000)
		{
			int cid = GameMain.instance().getCurCityId();
			UnityNet.UseTroopItem(itemId, cid, ToCallable(delegate(HashObject result)
			{
				if (Boo.Lang.Runtime.RuntimeServices.ToBool(result["ok"].Value))
				{
					this.subtractItem(itemId);
					if (result["updateSeed"] != null)
						UpdateSeed.instance().update_seed(result["updateSeed"]);
					string feedback = Datas.getArString("ToastMsg.UseItem");
                    int troopType = _Global.INT32(result["troopType"].Value);
                    int troopAmount = _Global.INT32(result["amount"].Value);
					int toType = 0;
                    UnityScript.Lang.Array seedArray = null;
                    /* fte action: achieve substract to 0 */
                    UpdateSeed.instance().followCheckQuest( 2 );
					if( troopType < 50 ) //soilders
					{
						if ( this.seed["units"]["city" + cid]["unt" + troopType] != null )
						{
							HashObject hashObject = this.seed["units"]["city" + cid]["unt" + troopType];
							if ( hashObject != null && !Boo.Lang.Runtime.RuntimeServices.EqualityOperator(hashObject, string.Empty)) 
								this.seed["units"]["city" + cid]["unt" + troopType] = new HashObject( troopAmount );

                            // The cached Barracks TroopInfo is updated in place so its list shows
                            // the new amount without a reload.
                            seedArray = Barracks.instance().GetTroopList();
                            for ( int i = 0; i < seedArray.length; i ++)
                            {
                                if ( (seedArray[i] as Barracks.TroopInfo).typeId == troopType )
                                {
                                    (seedArray[i] as Barracks.TroopInfo).owned = troopAmount;
                                    break;
                                }
                            }
							MenuMgr.instance.sendNotification(Constant.Notice.Add_TROOP_ITEM, null );
						}
					}
					else
					{
						if ( this.seed["fortifications"]["city" + cid]["fort" + troopType] != null )
						{
							HashObject hashObject = this.seed["fortifications"]["city" + cid]["fort" + troopType];
							if ( hashObject != null && !Boo.Lang.Runtime.RuntimeServices.EqualityOperator(hashObject, string.Empty)) 
								this.seed["fortifications"]["city" + cid]["fort" + troopType] = new HashObject( troopAmount );

                            seedArray = Walls.instance().GetTroopList();
                            for (int i = 0; i < seedArray.length; i++)
                            {
                                if ((seedArray[i] as Walls.TroopInfo).typeId == troopType)
                                {
                                    (seedArray[i] as Walls.TroopInfo).owned = troopAmount;
                                    break;
                                }
                            }

							MenuMgr.instance.sendNotification(Constant.Notice.WALL_UNITS_CNT_UP, null);
						}							
					}
										
					// The toast is shown even when the seed entry was missing and nothing was
					// updated.
					MenuMgr.instance.PushMessage(feedback);
				}
			}), null);
		}
	}
	
    /// <summary>
    /// Returns false only when the chest is in chestList, may drop gear and gear storage is full.
    /// If the gear system is still locked, callBack builds an unlock message from the building
    /// conditions it receives; otherwise a storage full dialog offers to open the blacksmith. In
    /// every other case it returns true.
    /// </summary>
    private bool HasEnoughGearStorage(int itemId)
    {
		InventoryInfo chestInfo = null;
		for (int i = 0; i < chestList.Count; ++i) 
		{
			if((chestList[i] as InventoryInfo).id == itemId)
			{
				chestInfo = chestList[i] as InventoryInfo;
				break;
			}
		}
		
		if(chestInfo != null && chestInfo.mayDropGear && !GearManager.Instance().HasEnoughGearStorage())
		{
			// The shared confirm dialog is laid out before either branch pushes it.
			ConfirmDialog confirmDialog = MenuMgr.getInstance().getConfirmDialog();
			confirmDialog.setLayout(600, 380);
			confirmDialog.setTitleY(60);
			confirmDialog.setContentRect(70, 140, 0, 100);
			confirmDialog.SetCancelAble(false);
			confirmDialog.setDefaultButtonText();
			
			ICallable callBack = ToCallable(delegate(UnityScript.Lang.Array resultDatas)
			{
				if (resultDatas != null)
				{
					UnityScript.Lang.Array tmpArray = new UnityScript.Lang.Array();
					
					// Each Building-type condition adds its required value and the localized
					// building name, so two conditions fill the four format arguments of
					// "Gear.GearNotUnlock".
					foreach (SystemCfgCondition result in resultDatas)
					{
                        int type = _Global.INT32(result.type);
						if (type == ConditionType.Building)
						{
                            int id = _Global.INT32(result.key);
                            int val = _Global.INT32(result.val);
                            string buildingName = Datas.getArString("buildingName.b" + id);
                            tmpArray.Push(val);
                            tmpArray.Push(buildingName);
						}
					}
					
					// A count other than four is logged before the message is formatted.
					if (tmpArray.Count!=4)
					{
						_Global.Log("Not match the Gear.GearNotUnlock paramters!!!");							
					}
					string contentText = string.Format(Datas.getArString("Gear.GearNotUnlock"), tmpArray[0], tmpArray[1], tmpArray[2], tmpArray[3]);
					confirmDialog.setButtonText(Datas.getArString("Gear.GearNotUnlockButton"), Datas.getArString("Common.Cancel"));
					
					MenuMgr.getInstance().PushConfirmDialog(contentText, string.Empty,
					                                        null, null);
				}
			});

			// Gear system is not unlocked
			if(GearSysController.CheckIsGearSysUnlocked(null, callBack))
			{
                confirmDialog.setButtonText(Datas.getArString("Gear.StorageFullButton"), Datas.getArString("Common.Cancel"));

                // Pops the current menu, then opens the blacksmith at its position, or shows an
                // error when getPositionForType reports -1.
                ICallable resetFunction = ToCallable(delegate()
                {
                    MenuMgr.instance.PopMenu(string.Empty);
                    int position = Building.instance().getPositionForType(Constant.Building.BLACKSMITH);

                    if (position == -1)
                        ErrorMgr.instance().PushError(string.Empty, Datas.getArString("MainChrome.researchWarning"));
                    else
                        Building.instance().openStandardBuilding(Constant.Building.BLACKSMITH, position);
                });

                MenuMgr.getInstance().PushConfirmDialog(Datas.getArString("Gear.StorageFull"), string.Empty, resetFunction, null);
	        }

			return false;
		}

		return true;
	}
	
	//use all kinds of chests
	public virtual  void  UseItemChest (int itemId)
	{
		UseItemChest(itemId, true);
	}
	
	/// <summary>
	/// Opening stops when HasEnoughGearStorage blocks. On success the chest is subtracted, its
	/// items and gear drops are added, a ChestDetail menu is shown for mystery and level chests,
	/// and ITEM_USE_CHEST is sent with the item id.
	/// </summary>
	public virtual  void  UseItemChest (int itemId, bool floatMsg)
	{
		if(!HasEnoughGearStorage(itemId))
		{
			return;
		}

		Hash param = new Hash();
		 
		param.Add("iid", itemId);
		 
		UnityNet.UseItemChest(itemId, ToCallable(delegate(HashObject result)
		{
			if (Boo.Lang.Runtime.RuntimeServices.ToBool(result["ok"].Value))
			{
				this.subtractItem(itemId);
				useChestGain(result["items"], itemId, floatMsg);
				priv_addGearItem(result["gearDrop"]);
				if (MystryChest.instance().IsMystryChest(itemId))
				{
					Hash hash = new Hash();
					hash.Add("ID", itemId);
					hash.Add("Category", MyItems.Category.MystryChest);
					hash.Add("inShop", false);
					hash.Add("subItems", result["items"]);
					hash.Add("gearDrop", result["gearDrop"]);
					MenuMgr.instance.PushMenu("ChestDetail", new HashObject(hash), "trans_pop");
				}
				else if(MystryChest.instance().IsLevelChest(itemId)){
					Hash hash = new Hash();
					hash.Add("ID", itemId);
					hash.Add("Category", MyItems.Category.LevelChest);
					hash.Add("subItems", result["items"]);
					MenuMgr.instance.PushMenu("ChestDetail", new HashObject(hash), "trans_pop");
				}
				MenuMgr.instance.sendNotification(Constant.Notice.ITEM_USE_CHEST, itemId);
				
			}
		}), 
		null);
	}

    /// <summary>
    /// Each value of the gearDrop table is parsed into an Arm. Values that are not HashObjects, or
    /// that fail IsParseValid, are skipped; valid arms are added to the weaponry.
    /// </summary>
    private void priv_addGearItem(HashObject armsSeed)
    {
		if(armsSeed == null)
			return;
		
		GearManager gearMgr = GearManager.Instance();
		Weaponry weaponry = gearMgr.GearWeaponry;
		foreach (System.Collections.DictionaryEntry basic in armsSeed.Table) 
		{
			HashObject hashObject = basic.Value as HashObject;
			
			if(hashObject == null)
				continue;
			
			Arm arm = new Arm();
			((IParser)arm).Parse(hashObject);
			if (!((IParser)arm).IsParseValid())
				continue;

			weaponry.AddArm(arm);
		}
	}
	
	/// <summary>
	/// Only ids 351 and 352 send a request; any other id does nothing. The success callback merges
	/// updateSeed before subtracting.
	/// </summary>
	public virtual  void  Fertilize ( int itemId  )
	{
		int serverCityId = GameMain.instance().getCurCityId();
		
		Boo.Lang.ICallable onFertilizeSuccess = ToCallable(delegate(HashObject result)
		{
			if (Boo.Lang.Runtime.RuntimeServices.ToBool(result["ok"].Value))
			{
				if (result["updateSeed"] != null)
					UpdateSeed.instance().update_seed(result["updateSeed"]);
				
				this.subtractItem(itemId);
				
				string feedback = Datas.getArString("ToastMsg.UseItem");
		    	MenuMgr.instance.PushMessage(feedback);
			}
		});
		
		switch (itemId)
		{
			case 351:
				UnityNet.FertilizePeople(itemId, serverCityId, onFertilizeSuccess, null);
				break;
			case 352:
				UnityNet.FertilizePeople(itemId, serverCityId, onFertilizeSuccess, null);
				break;

			default:
				break;
		}
	}
	
	/// <summary>
	/// Always subtracts item 355 on success, the id Use routes here.
	/// </summary>
	public virtual  void  Hypnotize ()
	{
		Hash hash = new Hash();
		hash.Add("cid", GameMain.instance().getCurCityId());
		
		int cityId = GameMain.instance().getCurCityId();
		
		UnityNet.Hypnotize(cityId, ToCallable(
			delegate(HashObject result)
			{
				if (Boo.Lang.Runtime.RuntimeServices.ToBool(result["ok"].Value))
				{
					if(result["updateSeed"] != null)
						UpdateSeed.instance().update_seed(result["updateSeed"]);
					
					subtractItem(355);
					
					string feedback = Datas.getArString("ToastMsg.UseItem");
		    		MenuMgr.instance.PushMessage(feedback);
				}	
			}), null);
		
	}
	
	// peace dove
	public virtual  void  UsePeaceDove ( int itemId )
	{
		// The truce expiry and warStatus 3 are written to the seed before any updateSeed from the
		// reply is merged.
		Boo.Lang.ICallable usedOkFunc = ToCallable(delegate(HashObject result)
		{
			if (Boo.Lang.Runtime.RuntimeServices.ToBool(result["ok"].Value))
            {
                seed["player"]["truceExpireUnixTime"].Value = _Global.INT64(result["truceExpireUnixTime"].Value);
				seed["player"]["warStatus"].Value = 3;
				this.subtractItem(itemId);
				if (result["updateSeed"] != null)
					UpdateSeed.instance().update_seed(result["updateSeed"]);
				
				string feedback = Datas.getArString("ToastMsg.UseItem");
        		MenuMgr.instance.PushMessage(feedback);
				BuffAndAlert.instance().updateBuff(Constant.BuffType.BUFF_TYPE_PEASE, itemId);
            }
		});
		
		UnityNet.UsePeaceDove(itemId, usedOkFunc, null);
	}
	
	/// <summary>
	/// Only opens the TeleportProvince menu; the item is consumed in useTeleportProvinceDo.
	/// </summary>
	public virtual  void  UseTeleportProvince ( int itemId )
	{
		MenuMgr.instance.PushMenu("TeleportProvince", null, "trans_pop");
	}
	
	/// <summary>
	/// On success the item is subtracted and the city entry whose slot ap+0 equals the current city
	/// id gets the new x, y and province. The City object is updated too, then the view switches to
	/// MainChrom and moves to the new spot. MyCitiesController is reinitialised even if no entry
	/// matched.
	/// </summary>
	public virtual  void  useTeleportProvinceDo (int itemId, int pId)
	{
		int cityId = GameMain.instance().getCurCityId();
		Boo.Lang.ICallable usedOkFunc = ToCallable(delegate(HashObject result)
        {
            if (Boo.Lang.Runtime.RuntimeServices.ToBool(result["ok"].Value))
            {
                subtractItem(itemId);
                UnityScript.Lang.Array cityIds = _Global.GetObjectKeys(seed["cities"]);

				//update seed
				for(int i = 0; i < cityIds.length; i++)
                {
                    if (_Global.INT32(seed["cities"][cityIds[i] as string][_Global.ap + 0]) == cityId)
                    {
                        seed["cities"][cityIds[i] as string][_Global.ap + 2].Value = result["x"].Value;
                        seed["cities"][cityIds[i] as string][_Global.ap + 3].Value = result["y"].Value;
                        seed["cities"][cityIds[i] as string][_Global.ap + 4].Value = "" + pId;                        
						City selectCity = CityQueue.instance().GetCity(cityId);
						selectCity.x = _Global.INT32(result["x"]);
						selectCity.y = _Global.INT32(result["y"]);

                        string feedback = Datas.getArString("ToastMsg.TeleportSuccess") + " (" + result["x"].Value + "," + result["y"].Value + ")";
                        MenuMgr.instance.PushMessage(feedback);
                        MenuMgr.instance.SwitchMenu("MainChrom", null);
                        GameMain.instance().moveCityTo(_Global.INT32(result["x"]), _Global.INT32(result["y"]));
                        //jump to new location
                        break;
                    }
                }
				
				MyCitiesController.Init(this.seed);
            }
		});
		
		UnityNet.RadomRelocate(itemId, cityId, pId, usedOkFunc, null);
	}
	
	/// <summary>
	/// Passes itemId to the TeleportLocation menu; the item is consumed in useTeleportDo.
	/// </summary>
	public virtual  void  UseTeleport ( int itemId  )
	{
		MenuMgr.instance.PushMenu("TeleportLocation", itemId, "trans_pop");
	}
	
	/// <summary>
	/// priv_UseItemReturn settles the count, either by a plain subtract or from the server count
	/// plus a cooldown. When it returns true the toast gets an extra portal message. City
	/// coordinates are updated the same way as the province teleport, but without a province.
	/// </summary>
	public virtual  void  useTeleportDo ( int itemId , int xcoord , int ycoord  )
	{
		int serverCityId = GameMain.instance().getCurCityId();
        Boo.Lang.ICallable usedOkFunc = ToCallable(delegate(HashObject result)
        {
            if (Boo.Lang.Runtime.RuntimeServices.ToBool(result["ok"].Value))
            {
				bool hasItemTimeLeft = priv_UseItemReturn( itemId, result );
				string countDownTimeStr = string.Empty;
				if( hasItemTimeLeft )
					countDownTimeStr = " " + Datas.getArString("ToasterPrompt.EverlastingPortalUsed");

				UnityScript.Lang.Array cityIds = _Global.GetObjectKeys(seed["cities"]);
				//update seed
				for(int i = 0; i < cityIds.length; i++)
                {
                    if (_Global.INT32(seed["cities"][cityIds[i] as string][_Global.ap + 0]) == serverCityId)
                    {
                        seed["cities"][cityIds[i] as string][_Global.ap + 2].Value = result["x"].Value;
                        seed["cities"][cityIds[i] as string][_Global.ap + 3].Value = result["y"].Value;

						City selectCity = CityQueue.instance().GetCity(serverCityId);
						selectCity.x = _Global.INT32(result["x"]);
						selectCity.y = _Global.INT32(result["y"]);

                        MenuMgr.instance.SwitchMenu("MainChrom", null);
                        string feedback = Datas.getArString("ToastMsg.TeleportSuccess") + " (" + result["x"].Value + "," + result["y"].Value + ")" + countDownTimeStr;
						countDownTimeStr = string.Empty;
						MenuMgr.instance.PushMessage(feedback);
						GameMain.instance().moveCityTo(_Global.INT32(result["x"]), _Global.INT32(result["y"]));
                        //jump to new location
                        break;
                    }
                }

				MyCitiesController.Init(this.seed);
            }
        });
		
		UnityNet.Relocate(itemId, serverCityId, xcoord, ycoord, usedOkFunc, null);
	}
	
	/// <summary>
	/// Opens PlayerInfo on tab 0; RenameCity below opens tab 1 instead.
	/// </summary>
	public virtual  void  ChangeName ()
	{
		MenuMgr.instance.PushMenu("PlayerInfo", null);
		PlayerInfo playerInfo = (MenuMgr.instance.getMenu("PlayerInfo") as PlayerInfo);
		if (playerInfo != null)
			playerInfo.titleTab.SelectTab(0);
		
	}
	
	public virtual  void  RenameCity ()
	{
		MenuMgr.instance.PushMenu("PlayerInfo", null);
		PlayerInfo playerInfo = (MenuMgr.instance.getMenu("PlayerInfo") as PlayerInfo);
		if (playerInfo != null)
			playerInfo.titleTab.SelectTab(1);
		
	}

	/// <summary>
	/// Names must be 3 to 15 characters inclusive: "Ab" is rejected and 15 characters pass. Reusing
	/// the current name returns without a request. On success item 923 is subtracted and the name
	/// updated in the seed, the City, the map cache and bookmarks; success and error both send
	/// "RenameCity".
	/// </summary>
	public virtual void setNewCityName ( string newName ,int cityId){
		int itemId = 923;
		if(string.IsNullOrEmpty(newName) || newName.Length < 3 || newName.Length > 15) 
        {
            ErrorMgr.instance().PushError(string.Empty, Datas.getArString("Error.NameNotAllowed"));
			return;
		}
		HashObject theCityInfo = GameMain.instance().GetCityInfo(cityId);
        // Slot ap+1 of a city entry holds its name, the same slot the success path writes.
        var currentName = theCityInfo[_Global.ap + 1].Value as string;
        if( newName == currentName )
            return;

        Boo.Lang.ICallable usedOkFunc = ToCallable(delegate(HashObject result)
		{
			if (Boo.Lang.Runtime.RuntimeServices.ToBool(result["ok"].Value))
			{
				subtractItem(itemId);
                UnityScript.Lang.Array cityIds = _Global.GetObjectKeys(seed["cities"]);
                for (int i = 0; i < cityIds.length; i++)
                {
                    if (_Global.INT32(seed["cities"][cityIds[i] as string][_Global.ap + 0]) == cityId)
                    {
                        seed["cities"][cityIds[i] as string][_Global.ap + 1].Value = newName;
						CityQueue.instance().GetCity(cityId).cityName = newName;
                        break;
                    }
                }

				GameMain game = GameMain.instance();
				HashObject city_info = game.GetCityInfo(game.getCurCityId());
				int x = _Global.INT32(city_info[_Global.ap + 2]);
				int y = _Global.INT32(city_info[_Global.ap + 3]);
				MapMemCache.instance().onCityNameChanged(x,y,newName);

				//bookmark update
				Bookmark.instance().changeCityName();
				// END bookmark update

                MenuMgr.instance.sendNotification("RenameCity", null);
			}
		});
		Boo.Lang.ICallable errorFun = ToCallable(delegate(string errorMsg, string errorCode)   // only allow name-characters
	    {
	        var datas = Datas.instance();
	        // A NET_ERROR code maps to the generic network message; any other code is translated
	        // by UnityNet.localError.
	        var err = errorCode == UnityNet.NET_ERROR ? Datas.getArString("Error.Network_error") : UnityNet.localError(errorCode, errorMsg, null);
	        ErrorMgr.instance().PushError(string.Empty, err);
            MenuMgr.instance.sendNotification("RenameCity", null);
	    });
		
		UnityNet.RnameCity(itemId,cityId,newName,usedOkFunc,errorFun );
	}
	
	public virtual  void  changeCityNameBuyAndDo (){}

	/**
	 * use everlasting portal use countdown 
	 * return bool is countdown end (bool)
	 */
	private bool priv_UseItemReturn(int itemId, HashObject result )
	{
		// Without itemNum in the reply it is a plain subtract and returns false. Otherwise
		// countdownTime starts a cooldown, and the result is true only when totaltime equals
		// countdownTime, for example 3600 and 3600. The count is then set to the server's itemNum,
		// and 0 also clears the timer.
		if (result["itemNum"] == null)
		{
			subtractItem(itemId);
			return false;
		}
		else
		{
			bool nCountdownEnd = false;
			if (result["countdownTime"] != null)
			{
				int countdownTime = _Global.INT32( result["countdownTime"] );
				SetItemTimeLeft( itemId, countdownTime );
				if( result["totaltime"] != null ){
					int itemTotalTime = _Global.INT32( result["totaltime"]);
					if( itemTotalTime == countdownTime ){
						nCountdownEnd = true;
					}
				}
			}

            int itemNum = _Global.INT32(result["itemNum"]);
            if (itemNum == 0)
                RemoveItemTimeLeft(itemId);
			priv_setItemCount(itemId, itemNum);
			
			return nCountdownEnd;
		}
	}
	
	/// <summary>
	/// Uses the chest endpoint for item 942; on success one 942 is subtracted and item 941 is
	/// raised by 5 through priv_setItemCount.
	/// </summary>
	public virtual	void	UnpackFountainPack()
	{		
		Boo.Lang.ICallable unpackFountain = ToCallable(delegate ( HashObject result )
		{
			if( Boo.Lang.Runtime.RuntimeServices.ToBool(result["ok"].Value) ){
				subtractItem(942);//unpack item id
				priv_setItemCount(941, (int)countForItem(941) + 5);
			}
		});

		UnityNet.UseItemChest(942, unpackFountain, null);
	}
	
	
	/// <summary>
	/// On success subtracts the item, merges any updateSeed and shows the use toast.
	/// </summary>
	public virtual  void  UseSRMap( int itemId)
	{		
	
		Boo.Lang.ICallable UnpackDepot = ToCallable(delegate ( HashObject result )
		{
			if( Boo.Lang.Runtime.RuntimeServices.ToBool(result["ok"].Value) ){
				subtractItem(itemId );
				if (result["updateSeed"] != null)
						UpdateSeed.instance().update_seed (result["updateSeed"]);	
				string feedback = Datas.getArString("ToastMsg.UseItem");
        		MenuMgr.instance.PushMessage(feedback);
			}
		});

		UnityNet.UseSRMap(itemId, UnpackDepot, null);
	}	

	/// <summary>
	/// Checks the same 3 to 15 character rule, then buys item 922 with Shop.swiftBuy, whose
	/// callback runs changeNameDo. It always returns false; the outcome arrives later through
	/// changeNameDo.
	/// </summary>
	public virtual  bool  changeNameBuyAndDo ( String  newName  )
	{
        if (string.IsNullOrEmpty(newName) || newName.Length < 3 || newName.Length > 15)
		{
			ErrorMgr.instance().PushError(string.Empty, Datas.getArString("Error.NameNotAllowed"));
			return false;
		}

		Boo.Lang.ICallable buyOk = ToCallable(delegate ()
		{
			return changeNameDo(newName);
		});
		
		Shop.instance().swiftBuy(922,buyOk);
		
		return false;
	}

	/// <summary>
	/// Repeats the length check with a different error key and refuses the player's current name.
	/// Otherwise it sends the request; on success it subtracts 922 and updates the seed name,
	/// quests and map cache. It always returns false; the result is reported through "ChangeName"
	/// notifications.
	/// </summary>
	public virtual  bool  changeNameDo ( String  newName )
	{
		int itemId = 922;
		var cid = GameMain.instance().getCurCityId();

        if (string.IsNullOrEmpty(newName) || newName.Length < 3 || newName.Length > 15)
		{
			ErrorMgr.instance().PushError(string.Empty, Datas.getArString("Error.err_51"));
			return false;
		}

		if ( Boo.Lang.Runtime.RuntimeServices.EqualityOperator(newName, seed["players"]["u" + Datas.instance().tvuid()]["n"].Value) )
		{
			ErrorMgr.instance().PushError(string.Empty, Datas.getArString("Error.err_50"));
			MenuMgr.instance.sendNotification("ChangeName", null);
			return false;
		}
		
		Boo.Lang.ICallable usedOkFunc = ToCallable(delegate(HashObject result)
		{			
			if (Boo.Lang.Runtime.RuntimeServices.ToBool(result["ok"].Value))
			{
				MyItems.instance().subtractItem (itemId);
				this.seed["player"]["name"].Value = newName;
                this.seed["players"]["u" + Datas.instance().tvuid()]["n"].Value = newName;				
				Quests.instance().checkForElse();
				MapMemCache.instance().onUserNameChanged((uint)Datas.instance().tvuid(),newName);
				MenuMgr.instance.sendNotification("ChangeName", null);
				MenuMgr.instance.PushMessage(Datas.getArString("ToastMsg.ChangeNameSuccess"));
			}
		});
		
		Boo.Lang.ICallable errFun = ToCallable(delegate(string errorMsg, string errorCode)
	    {
	        var datas = Datas.instance();
	        // username_is_invalid
	        var err = errorCode == UnityNet.NET_ERROR ? Datas.getArString("Error.Network_error") : UnityNet.localError(errorCode, errorMsg, null);
	        ErrorMgr.instance().PushError(string.Empty, err);
	        MenuMgr.instance.sendNotification("ChangeName", null);
	    });
		
        UnityNet.ChangeName(itemId, cid, newName, usedOkFunc, errFun);		
        return false;
	}
	
	/// <summary>
	/// Subtracts num treasure chests. If the result would go below zero it returns 0 and leaves the
	/// seed unchanged: 2 owned minus 3 gives 0 with no change, while 5 minus 2 writes 3, rebuilds
	/// treasureChestList and returns 3.
	/// </summary>
	public virtual  int  substractTreasureChest ( int itemId ,int num  )
	{
		int currItemCount = seed["items"]["i" + itemId]==null?0:_Global.INT32( seed["items"]["i" + itemId] );
		currItemCount -=num;
		if( currItemCount < 0 )
			return 0;
		else
		{		
			seed["items"]["i"+itemId].Value = currItemCount;
			updateTreasureChest();
			MenuMgr.instance.sendNotification("UpdateItem", null);
			return currItemCount;
		}
	}
	
	/// <summary>
	/// Same as subtracting a count of one.
	/// </summary>
	public virtual  int  subtractItem ( int itemId  )
	{
		return subtractItem(itemId, 1);
	}
	
	/// <summary>
	/// Clamps at zero and returns the new count: with 1 owned, subtracting 3 stores 0. The write
	/// goes through priv_setItemCount, so the list is synced as well.
	/// </summary>
	public virtual  int  subtractItem ( int itemId, int count  )
	{
		int num = (int)(countForItem(itemId) - count );
		if( num < 0 )
			num = 0;
		priv_setItemCount(itemId, num);
		return num;
	}

    /// <summary>
    /// Adds count of the item, then tags its list entry with the FTE id and fake count. For an
    /// ordinary item the data table must have an entry, since its category is read from it.
    /// </summary>
    public virtual void AddFteFakeItem(int itemId, int count, int fteId)
    {
        AddItem(itemId, count);
        HashObject item = Datas.instance().itemlist()["i" + itemId];
        int category;
        if (MystryChest.instance().IsMystryChest(itemId))
        {
            category = MyItems.Category.MystryChest;
        }
        else if (MystryChest.instance().IsLevelChest(itemId))
        {
            category = MyItems.Category.LevelChest;
        }
        else
        {
            category = _Global.INT32(item["category"]);
        }
        InventoryInfo info = GetInventoryInfo(itemId, category);
        if (null != info)
        {
            info.belongFteId = fteId;
            info.fteFakeCount = count;
        }
    }
    /// <summary>
    /// Adds one of the item, then sets mayDropGear on the matching list entry, which
    /// HasEnoughGearStorage reads before a chest is opened.
    /// </summary>
    public virtual void AddItemDropGear(int itemId, bool mayDropGear)
    {
        AddItem(itemId);
        HashObject item = Datas.instance().itemlist()["i" + itemId];
        int category;
        if (MystryChest.instance().IsMystryChest(itemId))
        {
            category = MyItems.Category.MystryChest;
        }
        else if (MystryChest.instance().IsLevelChest(itemId))
        {
            category = MyItems.Category.LevelChest;
        }
        else
        {
            category = _Global.INT32(item["category"]);
        }
        InventoryInfo info = null;
        UnityScript.Lang.Array infoList = GetList(category);

		for(int i = 0; i < infoList.length; ++i)
		{
			if((infoList[i] as InventoryInfo).id == itemId)
			{
				info = infoList[i] as InventoryInfo;
				info.mayDropGear = mayDropGear;
				break;
			}
		}
    }
	
	public virtual  void  AddItem ( int itemId  )  
	{
		AddItem(itemId, 1);
	}
	
	/// <summary>
	/// Adds quant to the current seed count with no clamp, so a negative quant lowers the count.
	/// </summary>
	public virtual  void  AddItem ( int itemId, int quant  ) 
	{
		var curcount = priv_getItemCount( itemId );
		var newcount = curcount + quant;
		this.priv_setItemCount( itemId, newcount );
	}

	/// <summary>
	/// A missing seed entry reads as 0; this returns an int, while countForItem returns a long.
	/// </summary>
	private int priv_getItemCount( int itemId )
	{
		return this.seed["items"]["i" + itemId] == null ? 0 : _Global.INT32( this.seed["items"]["i" + itemId.ToString( )] );
	}

	/// <summary>
	/// Every count change ends here: the seed entry is updated, or created if missing, then the
	/// category list is synced and "UpdateItem" sent. A count of 0 stays in the seed as 0 but its
	/// entry is removed from the list.
	/// </summary>
	private void priv_setItemCount( int itemId, int count )
	{
		var itemFieldName = "i" + itemId.ToString();
		HashObject fieldOfItems = this.seed["items"][itemFieldName];
		if( fieldOfItems != null )
			fieldOfItems.Value = count;
		else
			this.seed["items"][itemFieldName] = new HashObject(count);						  
		priv_ChangeInventoryCount( itemId, count );
        MenuMgr.instance.sendNotification("UpdateItem", null);
	}
	
	/// <summary>
	/// Chest checks come first; otherwise the category comes from the data table, and the initial
	/// -1 is replaced in every branch.
	/// </summary>
	private int priv_getItemCategoryByItemId( int itemId )
	{
		int itemCategory = -1;
		if (MystryChest.instance().IsMystryChest(itemId))
		{
			itemCategory = MyItems.Category.MystryChest;
		}
		else if(MystryChest.instance().IsLevelChest(itemId))
		{
			itemCategory = MyItems.Category.LevelChest;
		}
		else
		{
			IDataTable itemDataTable = Datas.instance().itemlist();
			string key = "i" + itemId;
			HashObject item = itemDataTable[key];
			itemCategory = _Global.INT32(item["category"]);
		}

		return itemCategory;
	}
	
	private UnityScript.Lang.Array priv_getCategoryArrayByItemId( int itemId )
	{
		int itemCategory = priv_getItemCategoryByItemId( itemId );
		return GetList( itemCategory );
	}
	
	/// <summary>
	/// Finds the item by linear search and sets its quant, removing the entry when the new count is
	/// 0. If the item is absent and the count is non-zero, a new entry is pushed; a zero count for
	/// an absent item changes nothing.
	/// </summary>
	private void priv_ChangeInventoryCount( int itemId, int newCount )
	{
        UnityScript.Lang.Array infoList = priv_getCategoryArrayByItemId( itemId );
        int i;
        for (i = 0; i < infoList.length; i++)
		{
			InventoryInfo info = infoList[i] as InventoryInfo;
			if (info.id == itemId)
			{
				info.quant = newCount;
				if( newCount == 0 )
                    infoList.RemoveAt( i );
                MenuMgr.instance.sendNotification("UpdateItem", null);
				return;
			}
		}
		if( newCount != 0 ){
			int itemCategory = priv_getItemCategoryByItemId( itemId );
			priv_PushNewItem( infoList, itemId, itemCategory, newCount );
		}
	}
	
	// this must create a new inventoryinfo
	private void priv_PushNewItem( UnityScript.Lang.Array list, int itemId, int category, int count  )
	{
		// New entries get no mayDropGear flag and ignore hideList, and they go to the end of the
		// list. Only treasure lists are re-sorted, so a new general or attack item stays last
		// until the next InitItemList.
		InventoryInfo info = new InventoryInfo();
        info.id = itemId;
        info.category = category;
        info.quant = count;
		// As in InitItemList, only ordinary items get a description.
		if (category != MyItems.Category.MystryChest && category != MyItems.Category.LevelChest)
			info.description = this.generateItemDesc(itemId);
		info.useInList = !infilterUnuseItems(itemId) && info.category !=  MyItems.Category.Speed
                                                     && (info.id <= Constant.ItemId.STAKE_BEGIN_ID || info.id >= Constant.ItemId.STAKE_END_ID );
		list.Push( info );
		reSort( category );
        MenuMgr.instance.sendNotification("UpdateItem", null);
	}

    /// <summary>
    /// Re-sorts by id only the two treasure lists; other lists keep insertion order.
    /// </summary>
    private void reSort(int category)
    {
        if (category == MyItems.Category.TreasureItem)
        {
            treasureItemList.sort(new UnityScript.Lang.Array.Comparison(treasureItemsSort));
        }
        else if (category == MyItems.Category.TreasureChest)
        {
            treasureChestList.sort(new UnityScript.Lang.Array.Comparison(treasureItemsSort));
        }
    }

    /// <summary>
    /// itemId is an object, so its ToString forms the key: boxed 5 reads "i5". A missing entry
    /// returns 0.
    /// </summary>
    public virtual long countForItem(object itemId)
    {
        //获取道具总数量，字段可能不存在。
        return seed["items"]["i" + itemId] == null ? 0 : _Global.INT64(seed["items"]["i" + itemId]);
    }

    /// <summary>
    /// On success the whole seed items table is replaced with the server inventory and the lists
    /// are rebuilt, then callback runs with no arguments. On failure nothing changes, and cooldowns
    /// and treasureChestList are untouched either way.
    /// </summary>
    public virtual void getInventoryData(Boo.Lang.ICallable callback)
    {
        UnityNet.GetInventoryList(ToCallable(delegate(HashObject result)
        {
            if (Boo.Lang.Runtime.RuntimeServices.ToBool(result["ok"].Value))
            {
                seed["items"] = result["data"]["inventory"];
                this.InitItemList();
                if (callback != null)
                    callback.Call(new object[0]);
            }
        }), null);
    }


    /// <summary>
    /// The three comparators are identical: a.id - b.id, which gives ascending id order.
    /// </summary>
    protected virtual  int  attackItemsSort ( object  a  ,   object   b  )
    {
        return (a as InventoryInfo).id - (b as InventoryInfo).id;
    }

    protected virtual int generalItemsSort(object a, object b)
    {
        return (a as InventoryInfo).id - (b as InventoryInfo).id;
    }

    protected virtual int treasureItemsSort(object a, object b)
    {
        return (a as InventoryInfo).id - (b as InventoryInfo).id;
    }


    /// <summary>
    /// Linear search of the category's list; returns the first entry with the id, or null when the
    /// list is empty or has no match.
    /// </summary>
    public virtual InventoryInfo GetInventoryInfo(int id, int category)
    {
        UnityScript.Lang.Array iventoryInfoList = GetList(category);
        if (null == iventoryInfoList)
        {
            return null;
        }

        if (iventoryInfoList.Count == 0)
        {
            return null;
        }

		for(int i = 0; i < iventoryInfoList.Count; i ++)
        {
            InventoryInfo inventoryInfo = iventoryInfoList[i] as InventoryInfo;
            if (inventoryInfo.id == id)
            {
                return inventoryInfo;
            }
        }
        return null;
    }
	

	
	/// <summary>
	/// Plain get and set over m_bNeedUpdate.
	/// </summary>
	public virtual bool NeedUpdate
	{
		get{ return m_bNeedUpdate;}
		set{ m_bNeedUpdate = value;}
	}
	
	
	
	/// <summary>
	/// Empty virtual method; nothing in this class calls it.
	/// </summary>
	public virtual  void  reqInventoryList (){}
}
