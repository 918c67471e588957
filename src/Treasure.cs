/*
 * Opens treasure chests through the server. openTreasurePopmenu stores the chest, march, city and
 * a march callback, refreshes shop data if flagged, fetches the crest map for the chest's stake
 * items and shows TreasurePopmenu. openTreasureChest then sends the chest with the stored march
 * and city. On success it removes the chest and any item used, adds the returned items and
 * notifies listeners. The one shared instance carries the stored values between these calls.
 */
using System;
using System.Collections;
using UnityEngine;
using Array = UnityScript.Lang.Array;

[Serializable]
public class Treasure
{
	[NonSerialized]
	private static Treasure instance;
	/// <summary>
	/// Set by openTreasurePopmenu and read by later calls. They keep the last popmenu's values, or
	/// 0 and null if it never ran.
	/// </summary>
	private int curChestId;
	private int curMarchId;
	private int curCityId;
	private Boo.Lang.ICallable curCallBack;
	private HashObject curCrestMap;
	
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

	private static Boo.Lang.ICallable toCallable(Action<HashObject> action)
	{
		return new Callable(delegate(object[] args) {
			action(args[0] as HashObject);
			return null;
		});
	}
	
	/// <summary>
	/// Lazily created shared instance; nothing in this class clears it.
	/// </summary>
	public static Treasure getInstance()
	{
		if (instance==null)
			instance = new Treasure();
		return instance;
	}
	
	public virtual int chestId
	{
		get
		{
			return this.curChestId;
		}
	}
	
	public virtual HashObject crestDescription
	{
		get
		{
			return this.curCrestMap;
		}
	}
	
	/// <summary>
	/// Opens without spending an item: itemId is 0, so no item is subtracted.
	/// </summary>
	public virtual void openTreasureChest(int chestId, Boo.Lang.ICallable callBack)
	{
		openTreasureChest(chestId,0,callBack);
	}
	
	public virtual void openTreasurePopmenu(int marchId, int cityId, int chestId, Boo.Lang.ICallable callBack)
	{
		this.curChestId = chestId;
		this.curMarchId = marchId;
		this.curCityId = cityId;
		this.curCallBack = callBack;
		// When the shop is flagged for update, its data is fetched first so getValidStakeIds reads
		// a current item list.
		if( Shop.instance().updateShop ){
			Shop.instance().getShopData(new Callable(delegate(object[] args) { GetTreasureList (); return null; }));
		}else{
			GetTreasureList ();
		}
	}

	private void GetTreasureList()
	{
		Array ids = getValidStakeIds();
		string idString = ids.join(",");
		getStakeDescription(curChestId, idString);
	}

	/// <summary>
	/// Keeps shop general items with ID 3001–3099 that also have a tile image in the item sprite,
	/// in shop order.
	/// </summary>
	private Array getValidStakeIds()
	{
		Array generalDatas = Shop.instance().dataGeneral;
		Array arrIds = new Array();
		Array retVal = new Array();
		string itemName=null;
		Hashtable item=null;
		int itemID=0;
		for( int i=0;i<generalDatas.length;i++ ){
			item = generalDatas[i] as Hashtable;
			itemID = _Global.INT32(item["ID"]);
			if( itemID>3000 && itemID < 3100 ){
				arrIds.Push (itemID);
			}
		}
		for( int i=0;i<arrIds.length;i++ ){
			itemID = (int) arrIds[i];
			itemName = TextureMgr.instance().LoadTileNameOfItem(itemID);	
			if (TextureMgr.instance().ItemSpt().IsTileExist(itemName))
			{
				retVal.Push (itemID);
			}
		}
		return retVal;
	}

	public virtual void openTreasureChest(int chestId, int itemId, Boo.Lang.ICallable callBack)
	{
		Array reqArr = new Array();
		reqArr.Add (chestId);
		reqArr.Add (itemId);
		// March and city come from the last openTreasurePopmenu, not from parameters.
		reqArr.Add (curMarchId);
		reqArr.Add (curCityId);
		Action<HashObject> cb = delegate(HashObject result) {
			if (Boo.Lang.Runtime.RuntimeServices.ToBool(result["ok"].Value)){
				
				//tell march to remove the treasure chest by callback function
				if (curMarchId > 0 && curCallBack != null) {
					// Only a chest from a march (curMarchId > 0) triggers the stored callback,
					// which receives the march and city ids.
					curCallBack.Call(new object[]{curMarchId, curCityId});
				}
				
				MyItems.instance().substractTreasureChest(chestId, 1);
				if (itemId != 0)
					MyItems.instance().subtractItem(itemId);
				
				HashObject items = result["items"];
				Array itemsKeyArr = _Global.GetObjectKeys(items);
				
				HashObject item = null;
				Array newItemRc = new Array();
				int iid;
				int icount;
				// Entries are read by the index key _Global.ap + i, once for each key in items.
				// Each is added to the inventory and passed to callBack in newItemRc.
				for(int i=0;i<itemsKeyArr.length;i++){
					item = items[_Global.ap + i] as HashObject;
					iid = _Global.INT32(item["itemId"].Value);
					icount = _Global.INT32(item["count"].Value);
					MyItems.instance().AddItem(iid,icount);
					newItemRc.Push(item);
				}
				if (callBack!=null)
					callBack.Call(new object[]{newItemRc});
				
				MenuMgr.getInstance().sendNotification ("updateTreasureItems",null);

			}
		};
		UnityNet.reqOpenTreasureChest(reqArr,toCallable(cb),null);
	}
	
	public virtual void getStakeDescription(int chestId, string stakeIds)
	{
		Array reqArr = new Array();
		Action<HashObject> cb = delegate(HashObject result) {
			if (Boo.Lang.Runtime.RuntimeServices.ToBool(result["ok"].Value)){
				
				// Stored before the menu is pushed, so crestDescription is already set when the
				// menu opens.
				curCrestMap = result["crestMap"] as HashObject;
				MenuMgr.getInstance().PushMenu("TreasurePopmenu", null, "trans_pop");
			}
		};
		reqArr.Add (chestId);
		reqArr.Add (stakeIds);
		UnityNet.reqGetStakeDescription(reqArr,toCallable(cb),null);
	}
	
}
