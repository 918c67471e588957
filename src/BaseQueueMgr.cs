/*
 * Keeps one BaseQueue per city id, made on first use by getAndCreatQueue and pointed back at this
 * manager; add2Queue routes an item to its city's queue, updateQueue refreshes every queue, and
 * the empty queueItemAdded and queueItemRemoved hooks are where a subclass hears of changes.
 */
using System;
using System.Collections;

/// <summary>
/// Keeps one BaseQueue per city id and hears what happens in them.
/// </summary>
[Serializable]
public class BaseQueueMgr
{
	protected Hashtable queues = new Hashtable();

	public virtual BaseQueue getQueue(int qId)
	{
		// Gives null for a city with no queue yet.
		return queues[qId] as BaseQueue;
	}

	public virtual BaseQueue getAndCreatQueue(int qId)
	{
		BaseQueue queue = getQueue(qId);
		if (queue == null)
		{
			queue = creatQueueClass(qId);
			queues[qId] = queue;
		}
		return queue;
	}

	public virtual BaseQueue creatQueueClass(int qId)
	{
		BaseQueue queue = new BaseQueue();
		queue.queueId = qId;
		queue.queueMgr = this;
		return queue;
	}

	public virtual void clearAll()
	{
		queues.Clear();
	}

	public virtual bool add2Queue(QueueItem qItem, int qId)
	{
		return getAndCreatQueue(qId).addItem(qItem);
	}

	public virtual void queueItemAdded(QueueItem qItem, int qId)
	{
	}

	public virtual void queueItemRemoved(QueueItem qItem, int qId)
	{
	}

	public virtual void updateQueue()
	{
		// Enumerates a copy, so a hook that adds or clears queues mid-update does not break
		// iteration over the Hashtable.
		foreach (BaseQueue queue in new ArrayList(queues.Values))
			queue.updateItems();
	}
}
