using System;
using UnityEngine;
using Array = UnityScript.Lang.Array;

/// <summary>
/// The event center's data from the server (eventCenter.php, "act" list / detail / rank / prize):
/// the event list (entries as EventCenterItem reads them: eventId, name, image, times, viewDetail,
/// status, prize, rewardType, desc1, desc2, scoreName), the detail of the event opened (eventId,
/// slotTimes, ranking: myScore, lastUpdateTime, list, curPage, totalPage) and its ranking pages.
/// Prize states and reward types are the strings of Constant.EventCenter.
/// </summary>
[Serializable]
public class EventCenter
{
	[NonSerialized]
	private static EventCenter sInstance;

	public static EventCenter getInstance()
	{
		if (sInstance == null)
			sInstance = new EventCenter();
		return sInstance;
	}

	private Array eventList = new Array();
	private HashObject curDetail;
	private int rankCurPage;
	private int rankTotalPage;

	private void Request(string act, string eventId, int page, Action<HashObject> okFunc, Action<string, string> errorFunc)
	{
		WWWForm form = new WWWForm();
		form.AddField("act", act);
		if (eventId != null)
			form.AddField("eventId", eventId);
		if (page > 0)
			form.AddField("page", page);
		UnityNet.DoRequest("eventCenter.php", form, new CompilerGenerated.HashObjectHandler(okFunc), errorFunc == null ? null : new CompilerGenerated.ErrorHandler(errorFunc));
	}

	public virtual void reqGetEventList(Action callback)
	{
		Request("list", null, 0, delegate(HashObject result)
		{
			eventList = _Global.GetObjectValues(result["events"]);
			if (callback != null)
				callback();
		}, null);
	}

	public virtual Array getEventListData()
	{
		return eventList;
	}

	private HashObject FindEvent(string eventId)
	{
		foreach (HashObject entry in eventList)
			if (_Global.GetString(entry["eventId"]) == eventId)
				return entry;
		return null;
	}

	private Array ReadRanking(HashObject ranking)
	{
		if (ranking == null)
			return null;
		rankCurPage = _Global.INT32(ranking["curPage"]);
		rankTotalPage = _Global.INT32(ranking["totalPage"]);
		return ranking["list"] == null ? null : _Global.GetObjectValues(ranking["list"]);
	}

	/// <summary>
	/// callback(event entry, detail, first ranking page); all null when the request failed.
	/// </summary>
	public virtual void reqGetEventDetailInfo(string eventId, Action<HashObject, HashObject, Array> callback)
	{
		Request("detail", eventId, 0, delegate(HashObject result)
		{
			curDetail = result["detail"];
			rankCurPage = rankTotalPage = 0;
			Array ranks = curDetail == null ? null : ReadRanking(curDetail["ranking"]);
			callback(FindEvent(eventId), curDetail, ranks);
		}, delegate(string msg, string errorCode)
		{
			callback(null, null, null);
		});
	}

	public virtual HashObject getCurEventDetailInfo()
	{
		return curDetail;
	}

	public virtual int getRankCurPage()
	{
		return rankCurPage;
	}

	public virtual int getRankTotalPage()
	{
		return rankTotalPage;
	}

	public virtual void reqGetPageOfRanking(int page, string eventId, Action<int, int, Array> callback)
	{
		Request("rank", eventId, page, delegate(HashObject result)
		{
			Array ranks = ReadRanking(result["ranking"]);
			callback(rankCurPage, rankTotalPage, ranks);
		}, null);
	}

	/// <summary>
	/// Claims a certain prize: the rewards (reply "rewards": id -> count) go to the inventory, the
	/// event's prize state becomes HAVEGOTPRIZE and callback gets them as InventoryInfo.
	/// </summary>
	public virtual void reqGetPrize(string eventId, Action<Array> callback)
	{
		Request("prize", eventId, 0, delegate(HashObject result)
		{
			Array rewards = new Array();
			foreach (object key in _Global.GetObjectKeys(result["rewards"]))
			{
				InventoryInfo info = new InventoryInfo();
				info.id = _Global.INT32((key as string).TrimStart('i'));
				info.quant = _Global.INT32(result["rewards"][key]);
				MyItems.instance().AddItem(info.id, info.quant);
				rewards.Push(info);
			}
			setEventItemPrizeInfo(eventId, Constant.EventCenter.PrizeStatus.HAVEGOTPRIZE);
			callback(rewards);
		}, null);
	}

	public virtual void setEventItemPrizeInfo(string eventId, string prizeStatus)
	{
		HashObject entry = FindEvent(eventId);
		if (entry != null)
			entry["prize"] = new HashObject(prizeStatus);
	}
}
