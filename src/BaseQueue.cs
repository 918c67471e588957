using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using Array = UnityScript.Lang.Array;

/// <summary>
/// The queue items of one city (queueId is the city id), owned by a BaseQueueMgr that hears of
/// every item added and every item whose time ran out.
/// </summary>
[Serializable]
public class BaseQueue
{
	public int queueId;
	public BaseQueueMgr queueMgr;
	public Array queueList = new Array();

	public virtual Array itemList
	{
		get { return queueList; }
	}

	public virtual Array GetData()
	{
		return queueList;
	}

	public virtual bool addItem(QueueItem item)
	{
		return addItem(item, true);
	}

	/// <summary>
	/// With push false the item is only announced: the manager's queueItemAdded puts it in the list.
	/// </summary>
	public virtual bool addItem(QueueItem item, bool push)
	{
		item.calcRemainingTime();
		if (push)
			queueList.Push(item);
		if (queueMgr != null)
			queueMgr.queueItemAdded(item, queueId);
		return true;
	}

	/// <summary>
	/// Refreshes every item's time; an item whose time ran out leaves the list and goes to the
	/// manager's queueItemRemoved.
	/// </summary>
	public virtual void updateItems()
	{
		for (int i = queueList.length - 1; i >= 0; i--)
		{
			QueueItem item = queueList[i] as QueueItem;
			item.calcRemainingTime();
			if (item.timeRemaining > 0)
				continue;
			queueList.RemoveAt(i);
			if (queueMgr != null)
				queueMgr.queueItemRemoved(item, queueId);
		}
	}

	/// <summary>
	/// Stable insertion sort: cmp(a, b) true means a belongs after b (AttackComing.Compare puts the
	/// later arrival after the earlier one).
	/// </summary>
	public virtual void Sort(ICallable cmp)
	{
		for (int i = 1; i < queueList.length; i++)
		{
			object item = queueList[i];
			int j = i - 1;
			while (j >= 0 && RuntimeServices.ToBool(cmp.Call(new object[] { queueList[j], item })))
			{
				queueList[j + 1] = queueList[j];
				j--;
			}
			queueList[j + 1] = item;
		}
	}
}
