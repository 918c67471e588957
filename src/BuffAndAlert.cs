/*
 * Tracks the player's timed buffs and incoming-attack alerts for the UI, reading expiry times from
 * the game seed. One shared instance, rebuilt after a game restart, flattens every buff type's
 * item ids into one list of queue items. A parallel index list marks which of those items are
 * still running, and a list of buff types feeds the main chrome icons. Callers poll update() to
 * expire entries and refresh the attack count, and call updateBuff() when a buff's expiry may have
 * changed. They read the dirty flags isUpdateBuff and isUpdateAlert and clear them with
 * setBuffFalse and setAlertFalse, while getArrayForScrollList and getSubMenuInfor turn entries
 * into hash tables for display.
 */
using System;
using System.Collections;
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;

[Serializable]
public class BuffAndAlert : System.Object
{
	
	/// <summary>
	/// Invoked with no arguments at the end of every updateBuff call, when set.
	/// </summary>
	public ICallable handleBuffUpdate;	//param:[]
	
	/// <summary>
	/// Minimum gap, in unixtime units, between two checks run by update; calls inside the gap
	/// return at once.
	/// </summary>
	private const int CHECK_ALERT_INTERVAL= 1;	
	/// <summary>
	/// Dirty flag for the buff icons: set whenever g_buffIconForMainChrome changes, cleared only by
	/// setBuffFalse.
	/// </summary>
	private bool g_isUpdateBuff;			
	/// <summary>
	/// Dirty flag set when the current city's attack count changes; cleared only by setAlertFalse.
	/// </summary>
	private bool g_isUpdateAlert;			
	private int g_beAttackedNum;			
	/// <summary>
	/// Time of the latest update call; g_lastCheckAlertTime holds the time of the last call that
	/// got past the throttle.
	/// </summary>
	private long g_present;				
	private long g_lastCheckAlertTime;			
	/// <summary>
	/// Attack count last seen; a differing new count raises g_isUpdateAlert and replaces it.
	/// </summary>
	private int g_lastAttackNum;			
	/// <summary>
	/// The outer position is the buff type value and the inner entries are that type's item ids, so
	/// the type constants must match these positions. InitAllBuffs flattens it in order into
	/// g_allBuffItems (10 entries), and getIndexInAllBuffs walks the same layout to find an entry,
	/// so reordering it moves every flat index.
	/// </summary>
	private Array buffItemIds = new Array(new int[] {-1}, new int[] {901}, new int[] {-1}, new int[] {261, 271}, new int[] {101, 111, 121, 131, 141});
	/// <summary>
	/// Flat indexes into g_allBuffItems of entries still running; updateBuff adds an index only if
	/// it is absent, and update prunes expired ones.
	/// </summary>
	private Array g_usedBuffIndex = new Array();			
	/// <summary>
	/// Every buff entry, one QueueItem per id in buffItemIds, in flattened order; filled by
	/// InitAllBuffs and not reordered afterwards, so stored indexes stay valid.
	/// </summary>
	private Array g_allBuffItems = new Array();			
	private bool g_hasBuffs;			
	/// <summary>
	/// Distinct buff types that have at least one running entry, in the order they became active.
	/// </summary>
	private Array g_buffIconForMainChrome = new Array();			
	private const string resourcePath= "icon_rec";			
	private const string combatAttackPath= "buff_icon_attack";
	private const string combatDefencePath= "buff_icon_defend";
	private const string freshmanPath= "buff_0_icon";
	private const string antiscoutPath= "buff_2_icon";
	private const string peasePath= "i";
	
	[NonSerialized()]
	private static BuffAndAlert g_instance = null;
	
	/// <summary>
	/// Registered with GameMain when the shared instance is created; calling it drops that
	/// instance, so the next instance() call builds a fresh one from the seed.
	/// </summary>
	private class RestartCallable : ICallable
	{
		public object Call (object[] args)
		{
			g_instance = null;
			return null;
		}
	}
	
	public BuffAndAlert ()
	{
		g_isUpdateBuff = true;
		resetBuffAndAlert ();
	}

	/// <summary>
	/// Rebuilds all state from the current seed. The lists must be cleared before InitAllBuffs,
	/// which appends; otherwise entries would be duplicated and the flat indexes from
	/// getIndexInAllBuffs would point at the old items.
	/// </summary>
	public virtual void resetBuffAndAlert ()
	{
		g_isUpdateBuff = true;
		g_usedBuffIndex.Clear ();
		g_allBuffItems.Clear ();
		g_buffIconForMainChrome.Clear ();
		updateAlert ();
		InitAllBuffs ();
	}
	
	/// <summary>
	/// Lazily creates the shared instance; the restart hook is registered only at creation, once
	/// per instance.
	/// </summary>
	public static BuffAndAlert instance ()
	{
		if (g_instance == null) {
			g_instance = new BuffAndAlert ();
			GameMain.instance ().resgisterRestartFunc (new RestartCallable ());
		}
		return g_instance;
	}
	
	public virtual bool isUpdateAlert {
		get { return g_isUpdateAlert; }
	}
	
	public virtual void setAlertFalse ()
	{
		g_isUpdateAlert = false;
	}
	
	public virtual void setBuffFalse ()
	{
		g_isUpdateBuff = false;
	}	
	
	public virtual bool isUpdateBuff {
		get { return g_isUpdateBuff; }
	}	
	
	public virtual Array buffIconForMainChrome {
		get { return g_buffIconForMainChrome; }
	}	
	
	public virtual int attackNum {
		get { return g_lastAttackNum; }
	}
	
	/// <summary>
	/// Refreshes one entry after its expiry may have changed in the seed. The entry is found by
	/// getIndexInAllBuffs and gets a new end time. If it now runs and is not yet tracked, it joins
	/// g_usedBuffIndex and its type's icon is added; an entry already tracked is left for update()
	/// to expire.
	/// </summary>
	public virtual void  updateBuff(int _type,int itemId)
	{
		int indexInItemArray=getIndexInAllBuffs (_type, itemId);
		QueueItem item=(QueueItem)g_allBuffItems [indexInItemArray];
		item.endTime = getExpireTimeByType (_type, itemId);
		item.timeRemaining = item.endTime - GameMain.unixtime ();
		if (!_Global.IsValueInArray (g_usedBuffIndex, indexInItemArray) && item.timeRemaining > 0) {
			g_usedBuffIndex.push (indexInItemArray);
			addBuffIcon (_type);
		}
			
		if ( handleBuffUpdate != null) {
			handleBuffUpdate.Call (new object[0]);
		}
	}
	
	/// <summary>
	/// Builds display rows with running entries first and idle ones after, each group in flat
	/// order. For example, if only the entry at flat index 4 runs, its row comes first, followed by
	/// the others from index 0 upward.
	/// </summary>
	public virtual Array  getArrayForScrollList()
	{
		Array allWithTime= new Array();
		Array allWithoutTime= new Array();
		object  objData;
		QueueItem item;
		
		for (int i=0; i < g_allBuffItems.length; i++) {
			item = (QueueItem)g_allBuffItems [i];
			if (item.itemType == Constant.BuffType.BUFF_TYPE_FRESHMAN && item.timeRemaining <= 0) {	//ignore expired freshman
				continue;
			} else if (item.itemType == Constant.BuffType.BUFF_TYPE_PEASE) {
				long  freshManExpiredTime=getExpireTimeByType (Constant.BuffType.BUFF_TYPE_FRESHMAN, 0);
				long  present=GameMain.unixtime ();
				if (freshManExpiredTime > present) {
					continue;
				}
			
			}
			if (_Global.IsValueInArray (g_usedBuffIndex, i)) {
				allWithTime.push (createItemData (item));
			} else {
				allWithoutTime.push (createItemData (item));
			}	
		}
		objData = allWithTime.concat (allWithoutTime);
		
		return (Array)objData;
	}
	
	/// <summary>
	/// Owned count of an item from the seed's items table, keyed as "i" plus the id; 0 when the key
	/// is missing.
	/// </summary>
	private int getItemCount (int id)
	{
		HashObject  seedObj=GameMain.instance ().getSeed ();
		return (seedObj ["items"] ["i" + id]) == null ? 0 : _Global.INT32 (seedObj ["items"] ["i" + id]);
	}
	
	/// <summary>
	/// Builds the detail hash for one buff entry: type, id, icon, description, end time and a list
	/// of BuffItem offers. It returns null for freshman, for a combat entry whose id is neither 261
	/// nor 271, and for a type no case matches.
	/// </summary>
	[DuckTyped]
	public virtual object  getSubMenuInfor(int _type, int _id)
	{

		BuffItem buffItem = null;
		Datas d = Datas.instance ();
		Hashtable hash = null;
		Array items = new Array ();
		Hashtable objData = null;
		int indexInItemArray=getIndexInAllBuffs (_type, _id);
		QueueItem item=(QueueItem)g_allBuffItems [indexInItemArray];
		switch (_type) {
		case Constant.BuffType.BUFF_TYPE_RESOURCE: {
				buffItem = new BuffItem ();
				buffItem.parseBuffItem (_type, item.id, Shop.PRODUCT);
				items.Push (buffItem);
			
				buffItem = new BuffItem ();
				buffItem.parseBuffItem (_type, item.id + 1, Shop.PRODUCT);
				items.Push (buffItem);
			
				// Resource ids map to description keys by tens: 101 gives 10.1 - 10 = 0.1,
				// truncated to 0, and 141 gives 4, so the keys run from Resource0 to Resource4.
				int percent=(int)(item.id * 0.1f - 10);
				hash = new Hash { { "type", _type }, { "id", _id }, { "icon", resourcePath + item.level }, { "des", Datas.getArString ("BuffDescription.Resource" + percent) }, { "endTime", item.endTime }, { "items", items } };
				break;
			}
			
		case Constant.BuffType.BUFF_TYPE_ANTI_SCOUT: {
				// Anti-scout has a single offer built field by field, with fixed prices of 5,
				// instead of through parseBuffItem.
				buffItem = new BuffItem ();
				buffItem.type = _type;
				buffItem.sub_icon = antiscoutPath;
				buffItem.sub_des = Datas.getArString ("WatchTower.AntiScoutDesc");
				buffItem.sub_name = Datas.getArString ("WatchTower.AntiScouting");
				buffItem.sub_owned = 0;
				buffItem.sub_price = 5;
				buffItem.sub_salePrice = 5;
				items.Push (buffItem);
				hash = new Hash { { "type", _type }, { "id", _id }, { "icon", antiscoutPath }, { "des", Datas.getArString ("BuffDescription.AntiScout") }, { "endTime", item.endTime }, { "items", items } };
				break;	
			}
			
		case Constant.BuffType.BUFF_TYPE_COMBAT: {
				buffItem = new BuffItem ();
				buffItem.parseBuffItem (_type, item.id, Shop.ATTACK);
				items.Push (buffItem);
			
				buffItem = new BuffItem ();
				buffItem.parseBuffItem (_type, item.id + 1, Shop.ATTACK);
				items.Push (buffItem);
			
				// Combination offers are added only when owned. For attack 261 the ids are 261 +
				// 10 + 10i, giving 281 and 291; for defence they are item.id + 20 + 10i, so 271
				// gives 301 and 311, matching the combat ids in getIndexInAllBuffs.
				for (int i=1; i<=2; i++) {	//add combination
					int combinItemId;
					if (item.id == 261) {	//attack
						combinItemId = item.id + 10 + i * 10;
						if (MyItems.instance ().countForItem (combinItemId) > 0) {
							buffItem = new BuffItem ();
							buffItem.parseBuffItem (_type, combinItemId, Shop.ATTACK);
							buffItem.sub_icon = "i" + (262);
							items.Push (buffItem);
						}
					} else {
						combinItemId = item.id + 20 + i * 10;
						if (MyItems.instance ().countForItem (combinItemId) > 0) {
							buffItem = new BuffItem ();
							buffItem.parseBuffItem (_type, combinItemId, Shop.ATTACK);
							buffItem.sub_icon = "i" + (272);
							items.Push (buffItem);
						}
						
					}
				}
			
				if (item.id == 261) {	//attack
					hash = new Hash { { "type", _type }, { "id", _id }, { "icon", combatAttackPath }, { "des", Datas.getArString ("BuffDescription.IncreaseAttackBy") }, { "endTime", item.endTime }, { "items", items } };
				} else if (item.id == 271) {	//defense
					hash = new Hash { { "type", _type }, { "id", _id }, { "icon", combatDefencePath }, { "des", Datas.getArString ("BuffDescription.IncreaseDefenseBy") }, { "endTime", item.endTime }, { "items", items } };
				}
			
				break;
			}
		case Constant.BuffType.BUFF_TYPE_PEASE: {
				// Pease offers are the entry's id and the ids two and three above it. The icon is
				// "i" plus buffItemIds[1][0], giving i901.
				buffItem = new BuffItem ();
				buffItem.parseBuffItem (_type, item.id, Shop.ATTACK);
				items.Push (buffItem);
			
				buffItem = new BuffItem ();
				buffItem.parseBuffItem (_type, item.id + 2, Shop.ATTACK);
				items.Push (buffItem);
			
				buffItem = new BuffItem ();
				buffItem.parseBuffItem (_type, item.id + 3, Shop.ATTACK);
				items.Push (buffItem);
			
				hash = new Hash { { "type", _type }, { "id", _id }, { "icon", peasePath + (buffItemIds [1] as int[]) [0] }, { "des", Datas.getArString ("BuffDescription.Pease") }, { "endTime", item.endTime }, { "items", items } };
			
				break;
			}
		case Constant.BuffType.BUFF_TYPE_FRESHMAN: {	//freshman
				break;
			}
		}
		return hash;
	}
	
	
	/// <summary>
	/// Builds one scroll-list row: description, alert text, icon path, end time, whether the row
	/// can be clicked, type and item id. A type that no case matches leaves empty strings and
	/// canClick true.
	/// </summary>
	[DuckTyped]
	private object  createItemData(QueueItem queueItem)
	{
		int _type=queueItem.itemType;
		int _id=queueItem.id;
		string des = string.Empty;
		string alert = string.Empty;
		string path = string.Empty;
		Hashtable hash = null;
		bool canClick = true;
		Datas d = Datas.instance ();
		switch (_type) {
		case Constant.BuffType.BUFF_TYPE_RESOURCE: {
				path = resourcePath + queueItem.level;
				int percent=(int)(_id * 0.1f - 10);
				des = Datas.getArString ("BuffDescription." + "Resource" + percent);
				break;
			}
			
		case Constant.BuffType.BUFF_TYPE_ANTI_SCOUT: {
				path = antiscoutPath;
				des = Datas.getArString ("BuffDescription.AntiScout");
				int curcityid=GameMain.instance ().getCurCityId ();
				// The row is disabled either when the current city has no watch tower, with an
				// alert text shown, or while the buff already runs.
				if (!Building.instance ().hasBuildingbyType (curcityid, Constant.Building.WATCH_TOWER)) {			//no watch tower		
					alert = Datas.getArString ("BuffDescription.NoWatchTower");
					canClick = false;
				} else if (queueItem.timeRemaining > 0) {	//in using
					canClick = false;
				}
				break;
			}
		case Constant.BuffType.BUFF_TYPE_COMBAT: {
				HashObject  _seed=GameMain.instance ().getSeed ();
				long present=GameMain.unixtime ();
				// The effect adds 20 while the first timer runs and 100 while the second runs,
				// plus the seed's third value. With both timers running and a third value of 5,
				// the text shows 125; with a total of 0, the text without a number is used.
				int effect=0;
				if (_id == 261) {
					path = combatAttackPath;
					if (present < _Global.INT64 (_seed ["bonus"] ["bC2600"] ["bT2601"].Value)) {
						effect += 20;
					}
					if (present < _Global.INT64 (_seed ["bonus"] ["bC2600"] ["bT2602"].Value)) {
						effect += 100;
					}
					effect += (int)_Global.INT32 (_seed ["bonus"] ["bC2600"] ["bT2603"].Value);		//more bonus are set in seed
					des = effect > 0 ? Datas.getArString ("BuffDescription.IncreaseAttackBy", new int[]{effect}) : Datas.getArString ("BuffDescription.IncreaseAttack");
				} else if (_id == 271) {
					path = combatDefencePath;
					if (present < _Global.INT64 (_seed ["bonus"] ["bC2700"] ["bT2701"].Value)) {
						effect += 20;
					}
					if (present < _Global.INT64 (_seed ["bonus"] ["bC2700"] ["bT2702"].Value)) {
						effect += 100;
					}
					effect += (int)_Global.INT32 (_seed ["bonus"] ["bC2700"] ["bT2703"].Value);		//more bonus are set in seed
					des =  effect > 0 ? Datas.getArString ("BuffDescription.IncreaseDefenseBy", new int[]{effect}) : Datas.getArString ("BuffDescription.IncreaseDefense");
				}
				break;
			}
		case Constant.BuffType.BUFF_TYPE_PEASE: {
				des = Datas.getArString ("BuffDescription.Pease");
				path = peasePath + (buffItemIds [1] as int[]) [0];
				if (queueItem.timeRemaining > 0) {	//in using
					canClick = false;
				}
				break;
			}
		case Constant.BuffType.BUFF_TYPE_FRESHMAN: {
				des = Datas.getArString ("BuffDescription.FreshMan");
				path = freshmanPath;
				// Freshman rows are always disabled.
				canClick = false;
				break;
			}
		}
		
		hash = new Hash { { "description", des }, { "alert", alert }, { "path", path }, { "endTime", queueItem.endTime }, { "canClick", canClick }, { "type", _type }, { "itemId", queueItem.id } };
		return hash;
	}
	
	
	/// <summary>
	/// Reads the current city's attack count and raises the alert flag when it differs from the
	/// last count seen.
	/// </summary>
	public virtual void  updateAlert()
	{
		g_beAttackedNum = Watchtower.instance ().GetAttackNumOfCurCity ();
		if (g_beAttackedNum != g_lastAttackNum) {
			g_isUpdateAlert = true;
			g_lastAttackNum = g_beAttackedNum;
		}
	}

	/// <summary>
	/// Meant to be called often, but work runs only when at least CHECK_ALERT_INTERVAL has passed
	/// since the last run. Each run expires running entries and rechecks the attack count.
	/// </summary>
	public virtual void  update()
	{
		QueueItem currentTimeInfo=null;				
		Array delArray =new Array();
		g_present = GameMain.unixtime ();
		if (g_present - g_lastCheckAlertTime < CHECK_ALERT_INTERVAL) {
			return;
		} else {
			g_lastCheckAlertTime = g_present;
		}
		//check buff
		if (g_usedBuffIndex.length > 0) {
			for (int i=0; i < g_usedBuffIndex.length; i++) {
				currentTimeInfo = (QueueItem)g_allBuffItems [(int)g_usedBuffIndex [i]];
				currentTimeInfo.calcRemainingTime ();
				// An entry at or below zero leaves the running list, and its type's icon is
				// reconsidered. i is stepped back after splice so the element shifted into slot i
				// is not skipped.
				if (currentTimeInfo.timeRemaining <= 0) {
					g_usedBuffIndex.splice (i, 1);
					deleteBuffIcon (currentTimeInfo.itemType);
					i--;
				}
			}
		}
		//check alert
		if (g_lastAttackNum > 0) {
			// The attack count is rechecked here only while the last count is above zero; a change
			// from zero is picked up by updateAlert.
			g_beAttackedNum = Watchtower.instance ().GetAttackNumOfCurCity ();
			if (g_beAttackedNum != g_lastAttackNum) {
				g_isUpdateAlert = true;
				g_lastAttackNum = g_beAttackedNum;
			}
		}
	}

	/// <summary>
	/// Adds a type to the icon list once, and raises the buff flag only when the list changes.
	/// </summary>
	private void  addBuffIcon(int buffType)
	{
		if (!_Global.IsValueInArray (g_buffIconForMainChrome, buffType)) {
			g_buffIconForMainChrome.push (buffType);
			g_isUpdateBuff = true;
		}
	}

	/// <summary>
	/// Removes a type's icon only when no running entry of that type remains: if attack expires
	/// while defence still runs, the combat icon stays. With no running entries at all, every icon
	/// is dropped.
	/// </summary>
	private void  deleteBuffIcon(int buffType)
	{
		if (g_usedBuffIndex.length > 0) {
			bool isValid=false;
			QueueItem item=null;
			for (int i=0; i < g_usedBuffIndex.length; i++) {
				item = (QueueItem)g_allBuffItems [(int)g_usedBuffIndex [i]];
				if (item.itemType == buffType) {
					isValid = true;
				}
			}
			if (!isValid) {
				int index=_Global.indexOfValueInArray (g_buffIconForMainChrome, buffType);
				if (index >= 0) {
					g_buffIconForMainChrome.splice (index, 1);
				    g_isUpdateBuff = true;
				}
			}
		} else {
			g_buffIconForMainChrome.clear ();
			g_isUpdateBuff = true;
			
		}
	}
	
	/// <summary>
	/// Creates one QueueItem per id in buffItemIds, setting its type, its id, its slot within the
	/// type as level, and its end time from the seed. Running entries are tracked and get an icon.
	/// </summary>
	private void  InitAllBuffs()
	{
		QueueItem item=null;
		
		for (int type=0; type < buffItemIds.length; type++) {
			int[] ids=(int[])buffItemIds [type];
			for (int id=0; id < ids.Length; id++) {
				item = new QueueItem ();
				item.itemType = type;
				item.id = ids [id];
				item.level = id;
				item.endTime = getExpireTimeByType (type, ids [id]);
				item.timeRemaining = item.endTime - GameMain.unixtime ();
				g_allBuffItems.push (item);
				if (item.timeRemaining > 0) {
					// add item index for update
					g_usedBuffIndex.push (g_allBuffItems.length - 1);
					// add buff icon
					addBuffIcon (type);
				}
			}
		}
	}
	
	/// <summary>
	/// Maps a type and item id to a flat index in g_allBuffItems: the lengths of all earlier types
	/// plus the id's slot within its type. With combat at position 3 as in buffItemIds, defence id
	/// 301 has slot 1, so the index is 1 + 1 + 1 + 1 = 4. Ids that match no case keep slot 0.
	/// </summary>
	private int getIndexInAllBuffs (int _type, int itemId)
	{
		int idNum=0;
		switch (_type) {
		case Constant.BuffType.BUFF_TYPE_FRESHMAN:
		case Constant.BuffType.BUFF_TYPE_PEASE:
		case Constant.BuffType.BUFF_TYPE_ANTI_SCOUT:
			idNum=0;
			break;
		case Constant.BuffType.BUFF_TYPE_COMBAT:
			switch (itemId) {
			case 261:
			case 262:
			case 281:
			case 291:
				idNum=0;
				break;
			case 271:
			case 272:
			case 301:
			case 311:
				idNum=1;
				break;
			}
			break;
		case Constant.BuffType.BUFF_TYPE_RESOURCE:
			// Resource slots follow the order gold, food, lumber, stone, iron, and the resource
			// ids in buffItemIds must be listed in that order.
			if (_Global.IsValueInArray (Constant.ResourceBoostIds.GOLD, itemId)) {
				idNum=0;
			} else if (_Global.IsValueInArray (Constant.ResourceBoostIds.FOOD, itemId)) {
				idNum=1;
			} else if (_Global.IsValueInArray (Constant.ResourceBoostIds.LUMBER, itemId)) {
				idNum=2;
			} else if (_Global.IsValueInArray (Constant.ResourceBoostIds.STONE, itemId)) {
				idNum=3;
			} else if (_Global.IsValueInArray (Constant.ResourceBoostIds.IRON, itemId)) {
				idNum=4;
			}
			break;
		}
		int index=0;
		for (int type=0; type < buffItemIds.length; type++) {
			if (type == _type) {
				index+=idNum;
				break;
			}
			int[] ids=(int[])buffItemIds [type];
			index+=ids.Length;
		}
		return index;
	}
	
	/// <summary>
	/// Returns an entry's absolute expiry time from the seed, or 0 when no case matches. Resource
	/// timers are chosen by the id's resource group and anti-scout by the current city; pease and
	/// freshman read player fields.
	/// </summary>
	private long getExpireTimeByType (int _type, int itemId)
	{
		long expireTime=(long)0;
		HashObject seedObj=GameMain.instance ().getSeed ();
		switch (_type) {
		case Constant.BuffType.BUFF_TYPE_RESOURCE:	//resource booster
			if (_Global.IsValueInArray (Constant.ResourceBoostIds.GOLD, itemId)) {
				expireTime = _Global.INT64 (seedObj ["bonus"] ["bC1000"] ["bT1001"]);
			} else if (_Global.IsValueInArray (Constant.ResourceBoostIds.FOOD, itemId)) {
				expireTime = _Global.INT64 (seedObj ["bonus"] ["bC1100"] ["bT1101"]);
			} else if (_Global.IsValueInArray (Constant.ResourceBoostIds.LUMBER, itemId)) {
				expireTime = _Global.INT64 (seedObj ["bonus"] ["bC1200"] ["bT1201"]);
			} else if (_Global.IsValueInArray (Constant.ResourceBoostIds.STONE, itemId)) {
				expireTime = _Global.INT64 (seedObj ["bonus"] ["bC1300"] ["bT1301"]);
			} else if (_Global.IsValueInArray (Constant.ResourceBoostIds.IRON, itemId)) {
				expireTime = _Global.INT64 (seedObj ["bonus"] ["bC1400"] ["bT1401"]);
			}
			break;
		case Constant.BuffType.BUFF_TYPE_ANTI_SCOUT:	//anti scout
			int curCityId=GameMain.instance ().getCurCityId ();
			expireTime = _Global.INT64 (seedObj ["antiscouting"] ["city" + curCityId]);
			break;	
		case Constant.BuffType.BUFF_TYPE_COMBAT:
			switch (itemId) {
			case 261:	//attack
			case 262:	//attack long
			case 281:	//attack combination
			case 291:	//attack long combination
			{
				// Of the two attack timers, the one that ends last is used while both run. With
				// 300s and 900s left the result is now + 900. When the first has lapsed, the
				// second is used even if it is also in the past, which makes the entry count as
				// expired.
				long attackExpireTime1=_Global.INT64 (seedObj ["bonus"] ["bC2600"] ["bT2601"]) - GameMain.unixtime ();
				long attackExpireTime2=_Global.INT64 (seedObj ["bonus"] ["bC2600"] ["bT2602"]) - GameMain.unixtime ();
				if (attackExpireTime1 > 0) {
					if (attackExpireTime2 > 0) {
						expireTime = attackExpireTime1 >= attackExpireTime2 ? attackExpireTime1 : attackExpireTime2;
					} else {
						expireTime = attackExpireTime1;
					}
				} else {
					expireTime = attackExpireTime2;
				}
				expireTime += GameMain.unixtime ();
				break;
			}
			case 271:	//defense
			case 272:	//defense long
			case 301:	//defense combination
			case 311:	//defense long combination
			{
				// Same rule as attack: the later-ending live defence timer wins.
				long defenceExpireTime1=_Global.INT64 (seedObj ["bonus"] ["bC2700"] ["bT2701"]) - GameMain.unixtime ();
				long defenceExpireTime2=_Global.INT64 (seedObj ["bonus"] ["bC2700"] ["bT2702"]) - GameMain.unixtime ();
				if (defenceExpireTime1 > 0) {
					if (defenceExpireTime2 > 0) {
						expireTime = defenceExpireTime1 >= defenceExpireTime2 ? defenceExpireTime1 : defenceExpireTime2;
					} else {
						expireTime = defenceExpireTime1;
					}
				} else {
					expireTime = defenceExpireTime2;
				}
				expireTime += GameMain.unixtime ();
				break;
			}
			}
			break;
		case Constant.BuffType.BUFF_TYPE_PEASE:	//pease of war	
			expireTime = _Global.INT64 (seedObj ["player"] ["truceExpireUnixTime"]);
			break;
		case Constant.BuffType.BUFF_TYPE_FRESHMAN:	//freshman
			expireTime = _Global.INT64 (seedObj ["player"] ["beginnerProtectionExpireUnixTime"]);
			break;
		}	
		return expireTime;
	}
}
