/*
 * Keeps the messages of one one-to-one conversation and summary fields about the other player and
 * the read and newest chat ids. Add updates those fields and filters duplicates and ignored items;
 * Sort orders by chatId and recomputes the read mark; MarkReaded and UpdateSendNewChatId edit
 * items in place. Comparing against Datas.instance().tvuid() separates the local player's messages
 * from the partner's.
 */
using System;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
public class SingleConvData
{
	[NonSerialized]
	public const int ChatingMsgCacheTopLimit = 50;

	[NonSerialized]
	public const bool IsSortByChatId = true;

	public int targetId = -1;

	public string targetName = string.Empty;

	public int targetAllianceId = -1;

	public string targetAllianceName = string.Empty;

	/// <summary>
	/// Highest chatId known to be read; -1 when none.
	/// </summary>
	public int lastestReadedChatId = -1;

	public int newestChatId = -1;

	public string newestDateTime = string.Empty;

	private List<ChatItemData> chatDatas = null;

	public SingleConvData()
	{
		targetId = -1;
		targetName = string.Empty;
		targetAllianceId = -1;
		targetAllianceName = string.Empty;
		lastestReadedChatId = -1;
		newestChatId = -1;
		newestDateTime = string.Empty;
		chatDatas = new List<ChatItemData>();
	}

	/// <summary>
	/// Appends deep copies through Add without clearing first, so Add's filters apply and
	/// newestDateTime ends as the last copied item's time.
	/// </summary>
	public virtual void CopyFrom(SingleConvData data)
	{
		targetId = data.targetId;
		targetName = data.targetName;
		targetAllianceId = data.targetAllianceId;
		targetAllianceName = data.targetAllianceName;
		lastestReadedChatId = data.lastestReadedChatId;
		newestChatId = data.newestChatId;
		for (int i = 0; i < data.Count; i++)
		{
			ChatItemData chatData = ChatItemData.CopyFrom(data.GetChatData(i));
			Add(chatData);
		}
	}

	public virtual int Count
	{
		get
		{
			return chatDatas.Count;
		}
	}

	/// <summary>
	/// Returns null instead of throwing for an index outside 0..Count-1.
	/// </summary>
	public virtual ChatItemData GetChatData(int index)
	{
		if (index >= 0 && index < chatDatas.Count)
		{
			return chatDatas[index];
		}
		return null;
	}

	/// <summary>
	/// Only a message from someone other than the local player sets the target fields.
	/// newestDateTime comes from every added item, even one with a lower chatId. Duplicate chatIds
	/// are rejected only for incoming messages, so several own messages with chatId 0 can coexist;
	/// ignored items update the summary but are not stored.
	/// </summary>
	public virtual void Add(ChatItemData itemData)
	{
		int selfId = Datas.instance().tvuid();
		if (selfId != itemData.userId)
		{
			targetId = itemData.userId;
			targetName = itemData.userName;
			targetAllianceId = itemData.allianceId;
			targetAllianceName = itemData.allianceName;
		}
		if (itemData.chatState == 0 || itemData.chatState == 1)
		{
			lastestReadedChatId = ((lastestReadedChatId < itemData.chatId) ? itemData.chatId : lastestReadedChatId);
		}
		newestChatId = ((newestChatId < itemData.chatId) ? itemData.chatId : newestChatId);
		newestDateTime = itemData.msgDateTime;
		if (selfId != itemData.userId)
		{
			int i = chatDatas.FindIndex(delegate(ChatItemData element)
			{
				return element.chatId == itemData.chatId;
			});
			if (-1 != i)
			{
				return;
			}
		}
		if (!itemData.isIgnored)
		{
			chatDatas.Add(itemData);
		}
	}

	/// <summary>
	/// Returns the live list; callers' changes affect this conversation.
	/// </summary>
	public virtual List<ChatItemData> GetDatas()
	{
		return chatDatas;
	}

	/// <summary>
	/// Inserts the other conversation's objects themselves and skips Add's checks and summary
	/// updates.
	/// </summary>
	public virtual void InsertRange(int insertIndex, SingleConvData convData)
	{
		chatDatas.InsertRange(insertIndex, convData.GetDatas());
	}

	public virtual void Remove(ChatItemData itemData)
	{
		chatDatas.Remove(itemData);
	}

	public virtual void RemoveAt(int index)
	{
		chatDatas.RemoveAt(index);
	}

	public virtual void RemoveRange(int startIndex, int count)
	{
		chatDatas.RemoveRange(startIndex, count);
	}

	public virtual void Clear()
	{
		chatDatas.Clear();
	}

	/// <summary>
	/// Scans from the end, so only the newest own message still at chatId 0 gets the id.
	/// </summary>
	public virtual void UpdateSendNewChatId(int chatId)
	{
		int myTvuid = Datas.instance().tvuid();
		for (int i = chatDatas.Count - 1; i >= 0; i--)
		{
			if (myTvuid == chatDatas[i].userId && chatDatas[i].chatId == 0)
			{
				chatDatas[i].chatId = chatId;
				break;
			}
		}
	}

	/// <summary>
	/// Clamps to the list end: startIndex 3, count 10 on 5 items marks indices 3 and 4; a
	/// startIndex at or past Count does nothing.
	/// </summary>
	public virtual void MarkReaded(int startIndex, int count)
	{
		if (startIndex < chatDatas.Count)
		{
			if (startIndex + count > chatDatas.Count)
			{
				count = chatDatas.Count - startIndex;
			}
			for (int i = startIndex; i < startIndex + count; i++)
			{
				chatDatas[i].chatState = 1;
				lastestReadedChatId = ((lastestReadedChatId < chatDatas[i].chatId) ? chatDatas[i].chatId : lastestReadedChatId);
			}
		}
	}

	public virtual ChatItemData GetNotMeLastestData()
	{
		int tvuid = Datas.instance().tvuid();
		for (int i = chatDatas.Count - 1; i >= 0; i--)
		{
			if (tvuid != chatDatas[i].userId)
			{
				return chatDatas[i];
			}
		}
		return null;
	}

	public virtual bool HasUnreadMsg()
	{
		for (int i = chatDatas.Count - 1; i >= 0; i--)
		{
			if (chatDatas[i].chatState == 2)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// lastestReadedChatId becomes the id of the last item in the leading run of state 0 or 1:
	/// states 1,1,2,1 on ids 10,11,12,13 give 11. An unread first item leaves it unchanged;
	/// newestChatId only grows.
	/// </summary>
	public virtual void Sort()
	{
		if (chatDatas.Count != 0)
		{
			chatDatas.Sort(delegate(ChatItemData obj1, ChatItemData obj2)
			{
				return SortCompareByChatId(obj1, obj2);
			});
			foreach (ChatItemData item in chatDatas)
			{
				if (item.chatState == 0 || item.chatState == 1)
				{
					lastestReadedChatId = item.chatId;
					continue;
				}
				break;
			}
			int lastestChatId = chatDatas[chatDatas.Count - 1].chatId;
			newestChatId = ((newestChatId < lastestChatId) ? lastestChatId : newestChatId);
		}
	}

	/// <summary>
	/// Nulls sort before items; otherwise the chatId difference gives ascending order.
	/// </summary>
	public static int SortCompareByChatId(ChatItemData obj1, ChatItemData obj2)
	{
		int result = 0;
		if (RuntimeServices.EqualityOperator(null, obj1) && RuntimeServices.EqualityOperator(null, obj2))
		{
			result = 0;
		}
		else if (!RuntimeServices.EqualityOperator(null, obj1) && RuntimeServices.EqualityOperator(null, obj2))
		{
			result = 1;
		}
		else if (RuntimeServices.EqualityOperator(null, obj1) && !RuntimeServices.EqualityOperator(null, obj2))
		{
			result = -1;
		}
		else
		{
			result = obj1.chatId - obj2.chatId;
		}
		return result;
	}

	private long SortCompareByDateTime(ChatItemData obj1, ChatItemData obj2)
	{
		long result = 0L;
		if (RuntimeServices.EqualityOperator(null, obj1) && RuntimeServices.EqualityOperator(null, obj2))
		{
			result = 0L;
		}
		else if (!RuntimeServices.EqualityOperator(null, obj1) && RuntimeServices.EqualityOperator(null, obj2))
		{
			result = 1L;
		}
		else if (RuntimeServices.EqualityOperator(null, obj1) && !RuntimeServices.EqualityOperator(null, obj2))
		{
			result = -1L;
		}
		else
		{
			result = string.Compare(obj1.msgDateTime, obj2.msgDateTime);
		}
		return result;
	}
}
