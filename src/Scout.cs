using System;
using System.Collections;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;

/// <summary>
/// Scouts sent from the player's cities to a map tile, one queue per city, shown after the marches
/// in the march bar. seed["scouts"]["city" + cityId]["s" + scoutId] holds scoutId, toXCoord,
/// toYCoord, startTime and endTime; the report of a scout that arrived comes with the next seed
/// update.
/// </summary>
[Serializable]
public class Scout : BaseQueueMgr
{
	public delegate void ScoutOkCallbcak(bool instant);

	[Serializable]
	public class ScoutItem : QueueItem
	{
		public int toXCoord;
		public int toYCoord;

		public ScoutItem()
		{
			classType = QueueType.ScoutQueue;
		}

		public override void mergeDataFrom(HashObject src)
		{
			rawData = src;
			id = getInt("scoutId");
			toXCoord = getInt("toXCoord");
			toYCoord = getInt("toYCoord");
			startTime = getLong("startTime");
			endTime = getLong("endTime");
			itemName = Datas.getArString("Common.Scout");
			titleStr = itemName + " (" + toXCoord + "," + toYCoord + ")";
		}
	}

	// Scouts travel a tile in 6000 / SPEED seconds, as marches do at their slowest troop's speed.
	private const int SPEED = 3000;
	// Gems of a scout that arrives at once (ScoutMenu checks the player has them).
	private const int INSTANT_GEMS = 2;

	[NonSerialized]
	private static Scout singleton;
	private HashObject seed;

	public static Scout instance()
	{
		if (singleton == null)
		{
			singleton = new Scout();
			GameMain.instance().resgisterRestartFunc(new CompilerGenerated.ObjectFunc(delegate { singleton = null; return null; }));
		}
		return singleton;
	}

	public virtual void init(HashObject sd)
	{
		seed = sd;
		clearAll();
		if (seed["scouts"] == null)
			return;
		foreach (DictionaryEntry city in seed["scouts"].Table)
		{
			int cityId = _Global.INT32(((string)city.Key).Substring(4));
			foreach (DictionaryEntry entry in (city.Value as HashObject).Table)
				addScout(cityId, entry.Value as HashObject);
		}
	}

	private ScoutItem addScout(int cityId, HashObject data)
	{
		ScoutItem item = new ScoutItem();
		item.cityId = cityId;
		item.mergeDataFrom(data);
		add2Queue(item, cityId);
		return item;
	}

	/// <summary>
	/// The current city's first scout on its way, or null.
	/// </summary>
	public virtual ScoutItem getScout()
	{
		BaseQueue queue = getQueue(GameMain.instance().getCurCityId());
		return queue != null && queue.queueList.length > 0 ? queue.queueList[0] as ScoutItem : null;
	}

	/// <summary>
	/// Seconds a scout takes from the current city to the tile, at least 30.
	/// </summary>
	public virtual long getScoutTime(int x, int y)
	{
		Vector2 from = GameMain.instance().getCurCityCoor(GameMain.instance().getCurCityId());
		float dx = from.x - x;
		float dy = from.y - y;
		return Mathf.Max((int)(Mathf.Sqrt(dx * dx + dy * dy) * 6000 / SPEED), 30);
	}

	public virtual int getScoutInstantlyGems(int x, int y)
	{
		return INSTANT_GEMS;
	}

	/// <summary>
	/// Sends a scout from the current city to the tile; an instant one arrives at once for gems.
	/// okFunc gets whether it was instant once the server took it.
	/// </summary>
	public virtual void scout(string x, string y, bool instant, ScoutOkCallbcak okFunc)
	{
		int cityId = GameMain.instance().getCurCityId();
		WWWForm form = new WWWForm();
		form.AddField("cid", cityId);
		form.AddField("xcoord", x);
		form.AddField("ycoord", y);
		form.AddField("instant", instant ? 1 : 0);
		UnityNet.DoRequest("scout.php", form, new CompilerGenerated.HashObjectHandler(delegate(HashObject result) {
			if (instant)
			{
				bool isWorldGem = result["isWorldGem"] == null || RuntimeServices.EqualityOperator(result["isWorldGem"].Value, false);
				Payment.instance().SubtractGems(getScoutInstantlyGems(_Global.INT32(x), _Global.INT32(y)), isWorldGem);
				GameMain.instance().seedUpdateAfterQueue(true);
			}
			else
			{
				HashObject data = result["scout"];
				if (seed["scouts"] == null)
					seed["scouts"] = new HashObject();
				if (seed["scouts"]["city" + cityId] == null)
					seed["scouts"]["city" + cityId] = new HashObject();
				seed["scouts"]["city" + cityId]["s" + _Global.INT32(data["scoutId"])] = data;
				ScoutItem item = addScout(cityId, data);
				if (cityId == GameMain.instance().getCurCityId())
					MenuMgr.instance.OnStartMarch(item);
			}
			if (okFunc != null)
				okFunc(instant);
		}), null);
	}

	/// <summary>
	/// A scout that arrived leaves the seed; the seed update that follows brings its report.
	/// </summary>
	public override void queueItemRemoved(QueueItem qItem, int qId)
	{
		if (seed["scouts"] != null && seed["scouts"]["city" + qId] != null)
			seed["scouts"]["city" + qId].Remove("s" + qItem.id);
		GameMain.instance().seedUpdateAfterQueue(true);
	}
}
