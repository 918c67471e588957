/*
 * Singleton that turns item ids into PropVO objects from the Datas item list and the seed passed
 * to init, which must run before any method that reads the seed. A restart callback registered
 * with GameMain clears the instance.
 */
using System;
using Boo.Lang.Runtime;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;

[Serializable]
public class Prop
{
	[Serializable]
	private sealed class RestartCallable : Boo.Lang.ICallable
	{
		public object Call(object[] args)
		{
			_instance = null;
			return null;
		}
	}

	[NonSerialized]
    private static Prop _instance;

	private HashObject seed;

	/// <summary>
	/// The nine ids that getSpeedUpPropList returns, in this order.
	/// </summary>
	[NonSerialized]
	private static Array spedID = (Array)(new int[9]
	{
		1,
		2,
		3,
		4,
		5,
		6,
		7,
		24,
		34
	});

	private Prop()
	{
	}

	public static Prop getInstance()
	{
		if (RuntimeServices.EqualityOperator(_instance, null))
		{
			_instance = new Prop();
			GameMain.instance().resgisterRestartFunc(new RestartCallable());
		}
		return _instance;
	}

	public virtual void init(HashObject seed)
	{
		this.seed = seed;
	}

	public virtual Array getSpeedUpPropList()
	{
		int i = default(int);
		PropVO prop = null;
        object itemslist = Datas.instance().itemlist();
        Array itemListIndex = null;
        itemListIndex = _Global.GetObjectKeys(itemslist);
        itemListIndex = new Array();
        i = 0;
		while (i < spedID.length)
		{
			prop = getPropById(RuntimeServices.UnboxInt32(spedID[i]));
			itemListIndex.push(prop);
			i++;
		}
		return itemListIndex;
	}

	/// <summary>
	/// Maps a combat boost id to its timer under seed["bonus"]: 261 and 262 share bT2601, 281 uses
	/// bT2602, 271 and 272 share bT2701, 301 uses bT2702. Any other id, or an empty timer string,
	/// leaves expire as getPropById set it.
	/// </summary>
	public virtual PropVO getBoostCombatProp(int pid)
	{
		PropVO currProp = getPropById(pid);
		string expireTimeStr = null;
        switch (pid)
		{
		case 261:
		case 262:
			expireTimeStr = (seed["bonus"]["bC2600"]["bT2601"].Value as string);
			break;
		case 281:
			expireTimeStr = (seed["bonus"]["bC2600"]["bT2602"].Value as string);
			break;
		case 271:
		case 272:
			expireTimeStr = (seed["bonus"]["bC2700"]["bT2701"].Value as string);
			break;
		case 301:
			expireTimeStr = (seed["bonus"]["bC2700"]["bT2702"].Value as string);
			break;
		}
		if (!string.IsNullOrEmpty(expireTimeStr))
		{
			currProp.expire = (long)_Global.parseTime(expireTimeStr);
		}
		return currProp;
	}

	/// <summary>
	/// Price and category come from item list entry "i"+pid, name and description from the text
	/// keys "itemName.i"+pid and "itemDesc.i"+pid; pid 24 reads "i24".
	/// </summary>
	public virtual PropVO getPropById(int pid)
	{
		HashObject itemlist = Datas.instance().itemlist();
		PropVO prop = null;
		HashObject obj = null;
		prop = new PropVO();
		prop.id = pid;
		obj = itemlist["i" + prop.id];
		prop.name = Datas.getArString("itemName.i" + prop.id);
		prop.description = Datas.getArString("itemDesc.i" + prop.id);
		prop.price = _Global.INT32(obj["price"]);
		prop.category = _Global.INT32(obj["category"]);
		prop.propNum = getPropNum(prop.id);
		return prop;
	}

	/// <summary>
	/// Count from seed["items"]["i"+pid]; 0 when the entry is missing or its value is falsy.
	/// </summary>
	public virtual int getPropNum(int pid)
	{
		object num = null;
		num = ((object)seed["items"]["i" + pid] == null) ? null : seed["items"]["i" + pid].Value;
		return (!RuntimeServices.ToBool(num)) ? 0 : _Global.INT32(num);
	}
}
