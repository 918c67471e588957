/*
 * Keeps one queue of wilderness tiles per city, built from the seed's "wilderness" table, plus a
 * hash of entries keyed by _Global.ap, queue id and item id. queueItemAdded returns early while
 * _eg is true, which holds from construction until init has queued every seeded slot. After init,
 * added items that are not unconquered are stored in the hash. A cooling-down tile of the current
 * city is also passed to the menu. Lookups walk every city key in the seed and search that city's
 * queue, and abandon or survey changes write to both the queued item and the seed.
 */
using System;
using System.Collections;

using UnityEngine;

using Boo.Lang;
using UnityScript.Lang;

using Array = UnityScript.Lang.Array;
using Hashtable = System.Collections.Hashtable;

[Serializable]
public class WildernessMgr : BaseQueueMgr
{
	[NonSerialized]
	static WildernessMgr singleton;	
	protected HashObject seed = null;
	protected bool _inited = false;

	protected Hashtable wildernessHash;
	
	/// <summary>
	/// While true, queueItemAdded returns before touching wildernessHash; the constructor and init
	/// set it, and init clears it once seeding ends.
	/// </summary>
	protected bool _eg = true;

	/// <summary>
	/// Registered with GameMain on the first instance() call; when invoked it drops the singleton,
	/// so the next instance() call builds a new manager.
	/// </summary>
	private sealed class RestartHandler : ICallable
	{
		public object Call(object[] args)
		{
			singleton = null;
			return null;
		}
	}

	public WildernessMgr()
	{
		wildernessHash = new Hash();
		_eg = true;
	}

	public static WildernessMgr instance()
	{
		if(singleton == null) {
			singleton = new WildernessMgr();
			GameMain.instance().resgisterRestartFunc(new RestartHandler());
		}
		return singleton;
	}
	
	/// <summary>
	/// True only when tileType equals one of the values in the survey tile type table; a missing
	/// table yields false.
	/// </summary>
	public virtual bool canTileSurvey(int tileType)
	{
		HashObject types = Datas.instance().surveyTileType();
		if(types == null) return false;
		Array values = _Global.GetObjectValues(types);
		int type;
		for(int i = 0; i < values.length; i++) {
			type = _Global.INT32(values[i]);
			if (tileType == type) return true;
		}
		return false;
	}
    	
	public virtual void init(HashObject sd) 
	{
		seed = sd;
		_eg = true; 
		Hashtable wilderness = seed["wilderness"].Table;
		int cityId;
		clearAll();
		foreach (DictionaryEntry city in wilderness)
		{
			string cityName = (string)city.Key;
			// Seed keys look like "city12": Substring(4) drops the first four characters, leaving
			// "12", which INT32 turns into city id 12.
			cityName = cityName.Substring(4);
			cityId = _Global.INT32(cityName);
			foreach (DictionaryEntry slotobj in ((city.Value as HashObject).Table))
			{
				HashObject slot = (HashObject)slotobj.Value;
				addSeedMarchObj2Mgr(cityId,slot);
			}
		
		}
		_eg = false;
	}
	
	/// <summary>
	/// Returns null in every case; a null smObj queues nothing, otherwise the new item gets cityId
	/// and the slot's fields and is queued under that city.
	/// </summary>
	public virtual MarchVO addSeedMarchObj2Mgr(int cityId, HashObject smObj)
	{
		WildernessVO army = new WildernessVO();
		if(smObj == null) return null;
		army.cityId = cityId;
		army.mergeDataFrom(smObj);
		add2Queue(army, cityId);
		return null;
	}

	public virtual void AddSpeedUpSlot(int tileid)
	{
		WildernessVO wilder = getWilderness(tileid);
		if(wilder == null) return;
		MenuMgr.instance.OnAddConqueredWild(wilder);
	}
	public override void queueItemAdded(QueueItem qItem, int qId) 
	{
		WildernessVO oldItem = wildernessHash[_Global.ap + "_" + qId + "_" + qItem.id] as WildernessVO;
		WildernessVO newItem = qItem as WildernessVO;
		bool needToAdd = true;
		if(_eg == true)
			return;
		if(newItem.tileStatus == Constant.WildernessState.UNCONQUERED)
			return;
		// An entry under the same key is removed and then written again, so each key holds only
		// the latest item.
		if(oldItem != null) {
			needToAdd = false;
			wildernessHash.Remove(_Global.ap + "_" + qId + "_" + qItem.id);
		}else{
			needToAdd = true;
		}
		wildernessHash[_Global.ap + "_" + qId + "_" + qItem.id] = qItem;
		if(_eg == false && MenuMgr.instance.MainChrom.myCurProgressList != null) {
			
			// Only a tile still in cooldown that belongs to the city being viewed reaches the
			// menu, and only when the main chrome's progress list exists.
			if(newItem.tileStatus == Constant.WildernessState.DURINGCD 
				 && newItem.tileCityId == GameMain.instance().getCurCityId()) {
				MenuMgr.instance.OnAddConqueredWild(qItem);
				return;
			}
		}
	}

	public override void queueItemRemoved(QueueItem qItem, int qId) 
	{
		WildernessVO oldItem = wildernessHash[_Global.ap + "_" + qId + "_" + qItem.id] as WildernessVO;
		WildernessVO newItem = qItem as WildernessVO;

		wildernessHash.Remove(_Global.ap + "_" + qId + "_" + qItem.id);
	}
	/// <summary>
	/// Linear search over every seeded city's queue; cities without a queue are skipped, the first
	/// item with the tile id is returned, otherwise null.
	/// </summary>
	public virtual WildernessVO getWilderness(int tileId)
	{
		Hashtable ptr = seed["wilderness"].Table;
		string cityName;
		int cityId;
		BaseQueue queue;
		Array list;
		foreach (DictionaryEntry city in ptr)
		{
			cityName = (string)city.Key;
			cityName = cityName.Substring(4);
			cityId = _Global.INT32(cityName);
			queue = getQueue(cityId);
			if(queue == null) continue;
			list = queue.GetData();
			
			foreach (WildernessVO wild in list)
			{
				if(wild.tileId == tileId)
					return wild;
			}
		}
		return null;
	}

	/// <summary>
	/// True when any seeded city's queue holds an item at (x, y) whose status is not unconquered.
	/// </summary>
	public virtual bool isConquedWild(int x, int y)
	{
		Hashtable ptr = seed["wilderness"].Table;
		string cityName;
		int cityId;
		BaseQueue queue;
		Array list;
		foreach (DictionaryEntry city in ptr)
		{
			cityName = (string)city.Key;
			cityName = cityName.Substring(4);
			cityId = _Global.INT32(cityName);
			queue = getQueue(cityId);
			if(queue == null) continue;
			list = queue.GetData();
			
			foreach (WildernessVO wild in list)
			{
				if(wild.xCoord == x && wild.yCoord == y && wild.tileStatus != Constant.WildernessState.UNCONQUERED)
					return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Marks the tile deleted, so calcRemainingTime sets its remaining time to 0, then removes the
	/// "t" entry from the seed city named by tileCityId.
	/// </summary>
	public virtual void abandonWilder(int tileid)
	{
		WildernessVO wild = getWilderness(tileid);
		if(wild == null) return;
		wild.tileStatus = Constant.WildernessState.DELETED;
		wild.calcRemainingTime();
		March.instance().addItemstoInventory(tileid);
		if(seed["wilderness"]["city" + wild.tileCityId]["t" + tileid] != null) {
			seed["wilderness"]["city" + wild.tileCityId].Remove("t" + tileid);
		}
	}

	/// <summary>
	/// Null when the city has no queue; otherwise the tile ids of its items with unconquered ones
	/// left out, which may be an empty array.
	/// </summary>
	public virtual Array getWildernessIdArray(int cityId)
	{
		BaseQueue queue = getQueue(cityId);
		if(queue == null) return null;
		Array list = queue.GetData();
		Array cityIdArray = new Array();
		
		foreach (WildernessVO wild in list)
		{
			if(wild.tileStatus == Constant.WildernessState.UNCONQUERED) continue;
			cityIdArray.Add(wild.tileId);
		}
		
		return cityIdArray;
	}

	/// <summary>
	/// Unlike getWilderness the search does not stop at the first match: every queued item with
	/// this tile id gets the state, in both the seed entry and the item.
	/// </summary>
	public virtual void setWilderinSurvey(int tileId, int state)
	{
		Hashtable ptr = seed["wilderness"].Table;
		string cityName;
		int cityId;
		BaseQueue queue;
		Array list;
		foreach (DictionaryEntry city in ptr)
		{
			cityName = (string)city.Key;
			cityName = cityName.Substring(4);
			cityId = _Global.INT32(cityName);
			queue = getQueue(cityId);
			if(queue == null) continue;
			list = queue.GetData();
			
			foreach (WildernessVO wild in list)
			{
				if(wild.tileId == tileId) {
					seed["wilderness"]["city" + cityId]["t" + tileId]["inSurvey"].Value = state;
					wild.inSurvey = state;
				}
			}
		}
	}
}
