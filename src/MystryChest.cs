using System;
using System.Collections;
using UnityEngine;
using Array = UnityScript.Lang.Array;

/// <summary>
/// The mystery and level chests the server configures (mystryChest.php, asked for once at
/// sign-in): names, pictures, prices and sale windows of the mystery chests sold in the shop, the
/// player level each level chest needs. Flags.MYSTRY_CHEST_CONFIG tells the loading screen the
/// answer came (a failed request sets it too: the game goes on without chests).
/// </summary>
[Serializable]
public class MystryChest
{
	[NonSerialized]
	private static MystryChest sInstance;

	public static MystryChest instance()
	{
		if (sInstance == null)
			sInstance = new MystryChest();
		return sInstance;
	}

	// "i<id>" -> {name, desc, descMyst, image, price, salePrice, startTime, endTime,
	// discountStartTime, discountEndTime, isShow, mayDropGear}
	private HashObject chests = new HashObject();
	// "i<id>" -> {level, image}
	private HashObject levelChests = new HashObject();
	private Array order = new Array();

	public virtual void Init()
	{
		UnityNet.DoRequest("mystryChest.php", new WWWForm(), new CompilerGenerated.HashObjectHandler(OnConfig), new CompilerGenerated.ErrorHandler(OnConfigError));
	}

	private void OnConfig(HashObject result)
	{
		if (result["chests"] != null)
			chests = result["chests"];
		if (result["levelChests"] != null)
			levelChests = result["levelChests"];
		order = new Array();
		foreach (object id in _Global.GetObjectValues(result["order"]))
			order.Push(_Global.INT32(id));
		Flags.instance().MYSTRY_CHEST_CONFIG = true;
	}

	private void OnConfigError(string msg, string errorCode)
	{
		Flags.instance().MYSTRY_CHEST_CONFIG = true;
	}

	public virtual bool IsMystryChest(int id)
	{
		return chests["i" + id] != null;
	}

	public virtual bool IsLevelChest(int id)
	{
		return levelChests["i" + id] != null;
	}

	/// <summary>
	/// The player level a level chest needs, 0 for other ids.
	/// </summary>
	public virtual int GetLevelOfChest(int id)
	{
		return IsLevelChest(id) ? _Global.INT32(levelChests["i" + id]["level"]) : 0;
	}

	public virtual string GetLevelChestImage(int id)
	{
		return IsLevelChest(id) ? _Global.GetString(levelChests["i" + id]["image"]) : string.Empty;
	}

	private string ChestString(int id, string key)
	{
		return IsMystryChest(id) ? _Global.GetString(chests["i" + id][key]) : string.Empty;
	}

	public virtual string GetChestName(int id)
	{
		return ChestString(id, "name");
	}

	public virtual string GetChestDesc(int id)
	{
		return ChestString(id, "desc");
	}

	public virtual string GetChestDescMyst(int id)
	{
		return ChestString(id, "descMyst");
	}

	public virtual string GetChestImage(int id)
	{
		return ChestString(id, "image");
	}

	/// <summary>
	/// The sale data of a chest as the shop items carry it: price, salePrice, startTime, endTime
	/// (the discount window; 0 when there is no sale price) and isShow. Level chests sell at no
	/// price.
	/// </summary>
	public virtual Hashtable GetChestItemData(int id)
	{
		Hashtable data = new Hashtable();
		HashObject chest = chests["i" + id];
		bool onSale = chest != null && _Global.INT32(chest["salePrice"]) != 0;
		data["price"] = chest == null ? 0 : _Global.INT32(chest["price"]);
		data["salePrice"] = chest == null ? 0 : _Global.INT32(chest["salePrice"]);
		data["startTime"] = onSale ? _Global.INT64(chest["discountStartTime"]) : 0L;
		data["endTime"] = onSale ? _Global.INT64(chest["discountEndTime"]) : 0L;
		data["isShow"] = chest == null ? 0 : _Global.INT32(chest["isShow"]);
		return data;
	}

	/// <summary>
	/// The mystery chests as shop items (ID, Category, Count owned, prices and times), in the
	/// server's order.
	/// </summary>
	public virtual Array ChestList
	{
		get
		{
			Array list = new Array();
			foreach (object key in _Global.GetObjectKeys(chests))
			{
				HashObject chest = chests[key];
				int id = _Global.INT32((key as string).TrimStart('i'));
				Hashtable item = new Hashtable();
				item["ID"] = id;
				item["Category"] = MyItems.Category.MystryChest;
				item["Count"] = (int)MyItems.instance().countForItem(id);
				item["price"] = _Global.INT32(chest["price"]);
				item["salePrice"] = _Global.INT32(chest["salePrice"]);
				item["startTime"] = _Global.INT64(chest["startTime"]);
				item["endTime"] = _Global.INT64(chest["endTime"]);
				item["discountStartTime"] = _Global.INT64(chest["discountStartTime"]);
				item["discountEndTime"] = _Global.INT64(chest["discountEndTime"]);
				item["isShow"] = _Global.INT32(chest["isShow"]);
				item["tMayDropGear"] = _Global.GetBoolean(chest["mayDropGear"]);
				list.Push(item);
			}
			return list;
		}
	}

	// The chest ids in the order the shop shows them.
	public virtual Array getChestOrder
	{
		get { return order; }
	}
}
