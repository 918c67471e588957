/*
 * Keeps a single shop catalogue for the game. getShopData asks the server for the inventory list
 * once. successGetShopData sorts the reply into six tab arrays of hashtables and sets discount
 * flags per category. The lookups pick a tab array by type code, scan it by ID and fall back to
 * the static item list price. BuyInventory and BuySucess pass the pending purchase through
 * instance fields, while swiftBuy keeps its state in a closure. DelegateCallable wraps .NET
 * delegates so they can be passed where Boo callables are expected.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;

[Serializable]
public class Shop
{
	/// <summary>
	/// purchasedId, itemcost and mayDropGear are set by BuyInventory when a request is sent and
	/// read by BuySucess on reply, so they only hold the most recently started purchase.
	/// </summary>
	private int purchasedId;

	private int itemcost;

	private bool mayDropGear;

	/// <summary>
	/// Set true after the first successful reply and never cleared here.
	/// </summary>
	public bool bHaveData;

	public int selectedList;

	/// <summary>
	/// While true, getShopData downloads from the server. A successful reply clears it, and a new
	/// instance made after a restart starts with it true again.
	/// </summary>
	public bool updateShop;

	/// <summary>
	/// These tab codes equal the item-list category numbers the reply is sorted by, so an item's
	/// category can be passed straight in as a type.
	/// </summary>
	[NonSerialized]
	public static int SPEEDUP;

	[NonSerialized]
	public static int GENERAL;

	[NonSerialized]
	public static int ATTACK;

	[NonSerialized]
	public static int PRODUCT;

	[NonSerialized]
	public static int CHEST;

	[NonSerialized]
	public static int PIECE;

	/// <summary>
	/// Indexed by category minus one for categories 1 to 5. Any other discounted category sets
	/// index 0.
	/// </summary>
	[NonSerialized]
	private static bool[] bDiscount;

	[NonSerialized]
	private static Shop singleton;

	[NonSerialized]
	private static int m_defaultSelTabID;

	/// <summary>
	/// Held from getShopData until the server reply arrives.
	/// </summary>
	private Boo.Lang.ICallable callBackFunc;

	public Array dataSpeed;

	public Array dataGeneral;

	public Array dataAttack;

	public Array dataProduct;

	public Array dataChest;

	public Array dataPiece;

	static Shop()
	{
		SPEEDUP = 2;
		GENERAL = 1;
		ATTACK = 3;
		PRODUCT = 4;
		CHEST = 5;
		PIECE = 8;
		bDiscount = new bool[5];
	}

	public static Shop instance()
	{
		// The restart hook drops the singleton, so the next call builds a fresh Shop that
		// downloads again. The static discount flags and default tab stay until the next
		// successful reply.
		if (RuntimeServices.EqualityOperator(singleton, null))
		{
			singleton = new Shop();
			GameMain.instance().resgisterRestartFunc(new DelegateCallable(new Func<object>(delegate
			{
				singleton = null;
				return null;
			})));
			singleton.updateShop = true;
		}
		return singleton;
	}

	public virtual int DefaultSelTabID
	{
		get
		{
			return m_defaultSelTabID;
		}
	}

	public virtual void getShopData(Boo.Lang.ICallable _callBackFunc)
	{
		getShopData(_callBackFunc, false);
	}

	public virtual void getShopData(Boo.Lang.ICallable _callBackFunc, bool forceNoConnectMenu)
	{
		// A failed reply leaves updateShop true and never runs the stored callback, so the caller
		// only hears back once a later call succeeds.
		if (updateShop)
		{
			callBackFunc = _callBackFunc;
			UnityNet.GetInventoryList(new DelegateCallable(new Action<HashObject>(successGetShopData)), null, forceNoConnectMenu);
		}
		else if (_callBackFunc != null)
		{
			_callBackFunc.Call(new object[0]);
		}
	}

	public virtual bool HasDiscountItem(int _type)
	{
		bool result = false;
		Array array = null;
		long now = GameMain.unixtime();
		if (_type == SPEEDUP)
		{
			array = dataSpeed;
		}
		else if (_type == GENERAL)
		{
			array = dataGeneral;
		}
		else if (_type == ATTACK)
		{
			array = dataAttack;
		}
		else if (_type == PRODUCT)
		{
			array = dataProduct;
		}
		else if (_type == CHEST)
		{
			array = dataChest;
		}
		else if (_type == PIECE)
		{
			array = dataPiece;
		}
		// A type outside the six tab codes leaves array null, so the result is false.
		if (!RuntimeServices.EqualityOperator(array, null))
		{
			for (int i = 0; i < array.length; i++)
			{
				Hashtable hashtable = (Hashtable)array[i];
				// Counts only items that are shown, actually reduced and inside the sale window,
				// minus a 30 second margin before its end. With endTime 1000 and now 975 the test
				// fails, because 975 is not below 970.
				if (_Global.INT32(hashtable["price"]) != _Global.INT32(hashtable["salePrice"]) && now > _Global.INT64(hashtable["startTime"]) && now < _Global.INT64(hashtable["endTime"]) - 30L && _Global.INT32(hashtable["isShow"]) > 0)
				{
					result = true;
					break;
				}
			}
		}
		return result;
	}

	public virtual void setDiscountArray(int _type, bool result)
	{
		bDiscount[_type] = result;
	}

	public virtual Hashtable getItem(int _type, int _id)
	{
		Array array = null;
		Hashtable result = null;
		if (_type == SPEEDUP)
		{
			array = dataSpeed;
		}
		else if (_type == GENERAL)
		{
			array = dataGeneral;
		}
		else if (_type == ATTACK)
		{
			array = dataAttack;
		}
		else if (_type == PRODUCT)
		{
			array = dataProduct;
		}
		else if (_type == CHEST)
		{
			array = dataChest;
		}
		else if (_type == PIECE)
		{
			array = dataPiece;
		}
		if (array != null)
		{
			for (int i = 0; i < array.length; i++)
			{
				Hashtable hashtable = (Hashtable)array[i];
				if (RuntimeServices.EqualityOperator(hashtable["ID"], _id))
				{
					result = hashtable;
					break;
				}
			}
		}
		// If no tab entry matches, this returns a new hashtable with the item list price as both
		// price and salePrice, zero times and isShow 0, so discount tests on it fail. It carries
		// no ID key.
		if (RuntimeServices.EqualityOperator(result, null))
		{
			int value = _Global.INT32(Datas.instance().itemlist()["i" + _id]["price"]);
			Boo.Lang.Hash hash = new Boo.Lang.Hash();
			hash.Add("price", value);
			hash.Add("salePrice", value);
			hash.Add("startTime", 0);
			hash.Add("endTime", 0);
			hash.Add("isShow", 0);
			result = hash;
		}
		return result;
	}

	public virtual bool itemExistInShop(int _type, int _id)
	{
		Array array = null;
		if (_type == SPEEDUP)
		{
			array = dataSpeed;
		}
		else if (_type == GENERAL)
		{
			array = dataGeneral;
		}
		else if (_type == ATTACK)
		{
			array = dataAttack;
		}
		else if (_type == PRODUCT)
		{
			array = dataProduct;
		}
		else if (_type == CHEST)
		{
			array = dataChest;
		}
		else if (_type == PIECE)
		{
			array = dataPiece;
		}
		if (array != null)
		{
			for (int i = 0; i < array.length; i++)
			{
				Hashtable hashtable = (Hashtable)array[i];
				if (RuntimeServices.EqualityOperator(hashtable["ID"], _id))
				{
					return true;
				}
			}
		}
		return false;
	}

	public virtual int getPriceOfItem(int _type, int _id, bool origin)
	{
		Array array = null;
		int price = 0;
		if (_type == SPEEDUP)
		{
			array = dataSpeed;
		}
		else if (_type == GENERAL)
		{
			array = dataGeneral;
		}
		else if (_type == ATTACK)
		{
			array = dataAttack;
		}
		else if (_type == PRODUCT)
		{
			array = dataProduct;
		}
		else if (_type == CHEST)
		{
			array = dataChest;
		}
		else if (_type == PIECE)
		{
			array = dataPiece;
		}
		if (array != null)
		{
			for (int i = 0; i < array.length; i++)
			{
				Hashtable hashtable = (Hashtable)array[i];
				if (RuntimeServices.EqualityOperator(hashtable["ID"], _id))
				{
					// With origin set, the list price is returned. Otherwise any non-zero
					// salePrice is taken without checking the sale window, unlike
					// getCurPriceOfItem.
					if (origin)
					{
						price = RuntimeServices.UnboxInt32(hashtable["price"]);
					}
					else if (RuntimeServices.ToBool(hashtable["salePrice"]))
					{
						price = RuntimeServices.UnboxInt32(hashtable["salePrice"]);
					}
					break;
				}
			}
		}
		// A zero price from no match, a zero salePrice or a zero stored price falls back to the
		// item list price.
		if (price == 0)
		{
			price = _Global.INT32(Datas.instance().itemlist()["i" + _id]["price"]);
		}
		return price;
	}

	public virtual int getPriceOfItem(int _type, int _id)
	{
		return getPriceOfItem(_type, _id, false);
	}

	private void successGetShopData(HashObject result)
	{
		// Returns before touching any cached array, so the previous catalogue stays in use.
		if (!RuntimeServices.ToBool(result["ok"].Value))
		{
			return;
		}
		bHaveData = true;
		// Items with these ids are kept out of the general and chest tabs when their category is 1
		// or 5. In other categories they are still added.
		int[] excludedIds = new int[2] { 10018, 10019 };
		// The flags and all six tab arrays are rebuilt from scratch, so items the server no longer
		// sends disappear.
		bDiscount = new bool[5];
		HashObject shopOrder = result["data"]["shopOrder"];
		HashObject featureInfo = result["data"]["featureInfo"];
		HashObject gearItems = result["data"]["gearItems"];
		HashObject focusTab = result["data"]["focusTab"];
		// The tab the shop should open on, read back through DefaultSelTabID.
		m_defaultSelTabID = _Global.INT32(focusTab);
		dataSpeed = new Array();
		dataGeneral = new Array();
		dataAttack = new Array();
		dataProduct = new Array();
		dataChest = new Array();
		dataPiece = new Array();
		HashObject seed = GameMain.instance().getSeed();
		Array objectValues = _Global.GetObjectValues(shopOrder);
		int length = objectValues.length;
		Array chestList = MystryChest.instance().ChestList;
		int index = 0;
		long now = GameMain.unixtime();
		// Mystery chests are added first: each chest active now goes into dataChest, and a zero
		// start or end time means no bound on that side. A chest also sets the chest discount flag
		// when its salePrice is non-zero and differs from price inside a discount window whose
		// ends are both non-zero.
		for (; index < chestList.length; index++)
		{
			Hashtable chest = (Hashtable)chestList[index];
			long startTime = RuntimeServices.UnboxInt64(chest["startTime"]);
			long endTime = RuntimeServices.UnboxInt64(chest["endTime"]);
			long discountStartTime = RuntimeServices.UnboxInt64(chest["discountStartTime"]);
			long discountEndTime = RuntimeServices.UnboxInt64(chest["discountEndTime"]);
			if (((int)startTime == 0 || !(now < startTime)) && ((int)endTime == 0 || !(now > endTime)))
			{
				if (!RuntimeServices.EqualityOperator(chest["price"], chest["salePrice"]) && !RuntimeServices.EqualityOperator(chest["salePrice"], 0) && (int)discountStartTime != 0 && now > discountStartTime && (int)discountEndTime != 0 && now < discountEndTime)
				{
					bDiscount[MyItems.Category.Chest - 1] = true;
				}
				dataChest.Push(chestList[index]);
			}
		}
		for (index = 0; index < length; index++)
		{
			// shopOrder is walked by index key, so server order is kept within each tab. Entries
			// whose item is missing from the item list, or lacks a category or price, are skipped.
			int itemId = _Global.INT32(shopOrder[_Global.ap + index]["itemId"]);
			HashObject itemInfo = Datas.instance().itemlist()["i" + itemId];
			if (RuntimeServices.EqualityOperator(itemInfo, null) || RuntimeServices.EqualityOperator(itemInfo["category"], null) || RuntimeServices.EqualityOperator(itemInfo["price"], null))
			{
				continue;
			}
			int origPrice = RuntimeServices.UnboxInt32(shopOrder[_Global.ap + index]["origPrice"].Value);
			// Without a featureInfo entry, salePrice equals origPrice and the sale times are zero,
			// so the item never counts as discounted.
			int salePrice = ((!RuntimeServices.EqualityOperator(featureInfo["i" + itemId], null)) ? _Global.INT32(featureInfo["i" + itemId]["price"].Value) : origPrice);
			long saleStartTime = ((!RuntimeServices.EqualityOperator(featureInfo["i" + itemId], null)) ? _Global.INT32(featureInfo["i" + itemId]["startTime"].Value) : 0);
			long saleEndTime = ((!RuntimeServices.EqualityOperator(featureInfo["i" + itemId], null)) ? _Global.INT32(featureInfo["i" + itemId]["endTime"].Value) : 0);
			// isShow defaults to 1 when featureInfo gives no value.
			int isShow = 1;
			if (!RuntimeServices.EqualityOperator(featureInfo["i" + itemId], null) && !RuntimeServices.EqualityOperator(featureInfo["i" + itemId]["isShow"], null))
			{
				isShow = _Global.INT32(featureInfo["i" + itemId]["isShow"].Value);
			}
			bool value = false;
			// True whenever gearItems lists the item. BuyInventory later reads it back from the
			// row to choose how the bought item is added.
			if (!RuntimeServices.EqualityOperator(gearItems, null) && !RuntimeServices.EqualityOperator(null, gearItems["i" + itemId]))
			{
				value = true;
			}
			Boo.Lang.Hash hash = new Boo.Lang.Hash();
			hash.Add("ID", itemId);
			hash.Add("salePrice", salePrice);
			hash.Add("price", origPrice);
			// The quantity owned according to the seed, or zero when the item is absent.
			hash.Add("Count", (!RuntimeServices.EqualityOperator(seed["items"]["i" + itemId], null)) ? _Global.INT32(seed["items"]["i" + itemId]) : 0);
			hash.Add("Category", itemInfo["category"].Value);
			hash.Add("startTime", saleStartTime);
			hash.Add("endTime", saleEndTime);
			hash.Add("isShow", isShow);
			hash.Add("tMayDropGear", value);
			Hashtable shopItem = hash;
			int category = RuntimeServices.UnboxInt32(itemInfo["category"].Value);
			bool excluded = false;
			for (int j = 0; j < excludedIds.Length; j++)
			{
				if (excludedIds[j] == itemId)
				{
					excluded = true;
					break;
				}
			}
			// This is the same discount test as HasDiscountItem, but without the 30 second margin.
			// For example, a discounted category 8 item sets bDiscount[0], because only categories
			// 1 to 5 have their own slot.
			if (origPrice != salePrice && now > saleStartTime && now < saleEndTime && isShow > 0)
			{
				if (category >= 1 && category <= 5)
				{
					bDiscount[category - 1] = true;
				}
				else
				{
					bDiscount[0] = true;
				}
			}
			// Category 7 and any unknown category go to the general tab, and category 8 goes to
			// pieces.
			switch (category)
			{
			case 1:
				if (!excluded)
				{
					dataGeneral.Push(shopItem);
				}
				break;
			case 2:
				dataSpeed.Push(shopItem);
				break;
			case 3:
				dataAttack.Push(shopItem);
				break;
			case 4:
				dataProduct.Push(shopItem);
				break;
			case 5:
				if (!excluded)
				{
					dataChest.Push(shopItem);
				}
				break;
			case 7:
				dataGeneral.Push(shopItem);
				break;
			case 8:
				dataPiece.Push(shopItem);
				break;
			default:
				dataGeneral.Push(shopItem);
				break;
			}
		}
		// Chests are reordered before updateShop is cleared and the callback runs, so callers see
		// the final order.
		orderChestData();
		updateShop = false;
		if (callBackFunc != null)
		{
			callBackFunc.Call(new object[0]);
		}
	}

	private void orderChestData()
	{
		Array chestOrder = MystryChest.instance().getChestOrder;
		Array array = new Array();
		int chestId = default(int);
		// Chests named in the order list are moved first, in that order, and the remaining chests
		// follow in their arrival order. Order [5,2] with dataChest [2,9,5] gives [5,2,9].
		for (int i = 0; i < chestOrder.length; i++)
		{
			chestId = RuntimeServices.UnboxInt32(chestOrder[i]);
			for (int j = 0; j < dataChest.length; j++)
			{
				Hashtable hashtable = (Hashtable)dataChest[j];
				if (RuntimeServices.EqualityOperator(hashtable["ID"], chestId))
				{
					array.Push(hashtable);
					// The break right after Remove keeps the inner index from running past the
					// shortened array.
					dataChest.Remove(hashtable);
					break;
				}
			}
		}
		for (int k = 0; k < dataChest.length; k++)
		{
			Hashtable hashtable2 = (Hashtable)dataChest[k];
			array.Push(hashtable2);
		}
		dataChest = array;
	}

	public virtual void CannotGetList(object result, int errorCode)
	{
	}

	public virtual void BuyInventory(object param)
	{
		Hashtable hashtable = (Hashtable)param;
		itemcost = _Global.INT32(hashtable["price"]);
		// The request is sent only if CheckGems accepts the price. Otherwise nothing is recorded.
		if (Payment.instance().CheckGems(itemcost))
		{
			UnityNet.BuyInventory(RuntimeServices.UnboxInt32(hashtable["iid"]), 1, new DelegateCallable(new Action<HashObject>(BuySucess)), null);
			// Recorded after the request call. BuySucess reads these values when the reply
			// arrives.
			purchasedId = RuntimeServices.UnboxInt32(hashtable["iid"]);
			mayDropGear = false;
			if (!RuntimeServices.EqualityOperator(null, hashtable["tMayDropGear"]))
			{
				mayDropGear = Convert.ToBoolean(hashtable["tMayDropGear"]);
			}
		}
	}

	private void BuySucess(HashObject result)
	{
		// isWorldGem from the reply is passed through to SubtractGems and is false when absent.
		bool flag = false;
		if (!RuntimeServices.EqualityOperator(result["isWorldGem"], null))
		{
			flag = RuntimeServices.UnboxBoolean(result["isWorldGem"].Value);
		}
		// Gems are only subtracted and the item only added once the server has confirmed the
		// purchase.
		Payment.instance().SubtractGems(itemcost, flag);
		if (mayDropGear)
		{
			MyItems.instance().AddItemDropGear(purchasedId, mayDropGear);
		}
		else
		{
			MyItems.instance().AddItem(purchasedId);
		}
		MenuMgr.instance.PushMessage(Datas.getArString("ToastMsg.BuySuccess"));
	}

	public static void BuyFail(object result)
	{
	}

	public virtual void swiftBuy(int itemId, Boo.Lang.ICallable buyCallback)
	{
		// The item's list category is used as the tab type. A category 7 item sits in dataGeneral,
		// but no tab has code 7, so its price comes from the item list and any sale is ignored.
		int currentPrice = getCurPriceOfItem(_Global.INT32(Datas.instance().itemlist()["i" + itemId]["category"]), itemId);
		if (Payment.instance().CheckGems(currentPrice))
		{
			Boo.Lang.ICallable itemBuySucess = buyCallback;
			// currentPrice and itemId are captured by the closure, so overlapping quick buys do
			// not share fields the way BuyInventory does.
			UnityNet.BuyInventory(itemId, 1, new DelegateCallable(new Action<HashObject>(delegate(HashObject result)
			{
				_Global.Log("shop swiftBuy price:" + currentPrice);
				// Here flag is true when the reply has no isWorldGem or it is false.
				bool flag = result["isWorldGem"] == null || RuntimeServices.EqualityOperator(result["isWorldGem"].Value, false);
				Payment.instance().SubtractGems(currentPrice, flag);
				MyItems.instance().AddItem(itemId);
				itemBuySucess.Call(new object[0]);
			})), null);
		}
	}

	public virtual int getCurPriceOfItem(int _type, int _id)
	{
		Array array = null;
		int price = 0;
		if (_type == SPEEDUP)
		{
			array = dataSpeed;
		}
		else if (_type == GENERAL)
		{
			array = dataGeneral;
		}
		else if (_type == ATTACK)
		{
			array = dataAttack;
		}
		else if (_type == PRODUCT)
		{
			array = dataProduct;
		}
		else if (_type == CHEST)
		{
			array = dataChest;
		}
		else if (_type == PIECE)
		{
			array = dataPiece;
		}
		if (array != null)
		{
			for (int i = 0; i < array.length; i++)
			{
				Hashtable hashtable = (Hashtable)array[i];
				// The loop does not stop at a match, so if an ID appears twice the last entry
				// decides the price.
				if (!RuntimeServices.EqualityOperator(hashtable["ID"], _id))
				{
					continue;
				}
				price = RuntimeServices.UnboxInt32(hashtable["price"]);
				if (!RuntimeServices.EqualityOperator(hashtable["price"], hashtable["salePrice"]))
				{
					long now = GameMain.unixtime();
					// This window is inclusive at both ends and ignores isShow. With price 100,
					// salePrice 80 and a window from 1000 to 2000, now 2000 gives 80 and now 2001
					// gives 100.
					if (now >= _Global.INT64(hashtable["startTime"]) && now <= _Global.INT64(hashtable["endTime"]))
					{
						price = RuntimeServices.UnboxInt32(hashtable["salePrice"]);
					}
				}
			}
		}
		if (price == 0)
		{
			price = _Global.INT32(Datas.instance().itemlist()["i" + _id]["price"]);
		}
		return price;
	}

	public virtual void buyNotEnough()
	{
	}

	public virtual bool IsInShopList(int itemId)
	{
		// An id of -1 returns false without scanning.
		if (-1 == itemId)
		{
			return false;
		}
		bool result = false;
		int[] array = new int[6]
		{
			SPEEDUP,
			GENERAL,
			ATTACK,
			PRODUCT,
			CHEST,
			PIECE
		};
		// Checks every tab through the singleton and stops at the first hit.
		for (int i = 0; i < array.Length; i++)
		{
			result = instance().itemExistInShop(array[i], itemId);
			if (result)
			{
				break;
			}
		}
		return result;
	}
}

/// <summary>
/// Adapts a .NET delegate to the Boo callable interface used for callbacks throughout this code.
/// </summary>
internal sealed class DelegateCallable : Boo.Lang.ICallable
{
	private readonly Delegate target;

	public DelegateCallable(Delegate target)
	{
		this.target = target;
	}

	public object Call(object[] args)
	{
		// Arguments are fitted to the delegate's parameter count: extra ones are dropped and
		// missing ones are passed as null. An Action<HashObject> called with new object[0]
		// receives null.
		int count = target.Method.GetParameters().Length;
		object[] callArgs = new object[count];
		if (args != null)
		{
			System.Array.Copy(args, callArgs, Math.Min(count, args.Length));
		}
		// DynamicInvoke wraps any exception thrown by the target in a TargetInvocationException.
		return target.DynamicInvoke(callArgs);
	}
}
