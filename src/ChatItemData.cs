/*
 * Holds one chat message and builds it from several sources: a server Hashtable, a HashObject
 * keyed by offsets from _Global.ap, explicit one-to-one values, a stored sent-message Hashtable,
 * or a message the local player is sending now. Each factory fills the fields it has and then
 * derives msgDateTimeHash from the final msgDateTime string through _Global.DateTimeChatToTicks.
 * ToMessageItem writes the keys that the Hashtable(sendMsgItem) overload reads back.
 */
using System;
using System.Collections;
using Boo.Lang;
using Boo.Lang.Runtime;

[Serializable]
public class ChatItemData
{
	/// <summary>
	/// chatState values: 0 history, 1 read, 2 unread; SingleConvData counts 0 and 1 as read, and
	/// every new item starts at 2.
	/// </summary>
	[NonSerialized]
	public const int ChatStateHistory = 0;

	[NonSerialized]
	public const int ChatStateReaded = 1;

	[NonSerialized]
	public const int ChatStateUnread = 2;

	/// <summary>
	/// Static scratch slot shared by all instances; the Hashtable and HashObject factories
	/// overwrite it with the parsed chat id before copying it into the new item.
	/// </summary>
	[NonSerialized]
	private static int tmpChatId = -1;

	public int chatId = -1;

	public string chatType = string.Empty;

	public int chatState = 2;

	/// <summary>
	/// When true, SingleConvData.Add still updates its summary fields from the item but does not
	/// store it.
	/// </summary>
	public bool isIgnored = false;

	public int userId = -1;

	public string userName = string.Empty;

	public string msgContent = string.Empty;

	public string msgDateTime = string.Empty;

	public long msgDateTimeHash = -1L;

	public string allianceName = string.Empty;

	public int allianceId = -1;

	public int alliancePosition = -1;

	public int attachItemId = -1;

	public ChatItemData()
	{
		chatId = -1;
		chatType = string.Empty;
		chatState = 2;
		userId = -1;
		userName = string.Empty;
		msgContent = string.Empty;
		msgDateTime = string.Empty;
		msgDateTimeHash = -1L;
		allianceName = string.Empty;
		allianceId = -1;
		alliancePosition = -1;
		attachItemId = -1;
	}

	/// <summary>
	/// The argument is cast with as, so anything other than a Hashtable gives null and the first
	/// indexer call throws. allianceID is copied only when RuntimeServices.ToBool finds it truthy,
	/// so an id of 0 leaves -1, and allianceName replaces string.Empty only when non-empty.
	/// </summary>
	public static ChatItemData GetChatItemData(object @object)
	{
		Hashtable fromObj = @object as Hashtable;
		tmpChatId = RuntimeServices.UnboxInt32(fromObj["newchatid"]);
		ChatItemData item = new ChatItemData
		{
			chatId = tmpChatId,
			chatType = (string)fromObj["type"],
			userId = _Global.INT32(fromObj["userid"]),
			userName = (string)fromObj["username"]
		};
		if (RuntimeServices.ToBool(fromObj["allianceID"]))
		{
			item.allianceId = _Global.INT32(fromObj["allianceID"]);
		}
		if (!string.IsNullOrEmpty((string)fromObj["allianceName"]))
		{
			item.allianceName = (string)fromObj["allianceName"];
		}
		item.msgContent = (string)fromObj["message"];
		item.msgDateTime = (string)fromObj["time"];
		item.msgDateTimeHash = _Global.DateTimeChatToTicks(item.msgDateTime);
		item.alliancePosition = RuntimeServices.UnboxInt32(fromObj["title"]);
		item.attachItemId = RuntimeServices.UnboxInt32(fromObj["itemId"]);
		return item;
	}

	/// <summary>
	/// Keys are _Global.ap joined with a small number, each number picking one field. The alliance
	/// name is read only when the alliance id at offset 8 is truthy. The time at offset 7 is passed
	/// to _Global.INT64 as the node itself, not its Value, then formatted before hashing.
	/// </summary>
	public static ChatItemData GetChatItemData(HashObject contentObj)
	{
		tmpChatId = RuntimeServices.UnboxInt32(contentObj[RuntimeServices.op_Addition(_Global.ap, 6)].Value);
		ChatItemData item = new ChatItemData
		{
			chatId = tmpChatId,
			userId = _Global.INT32(contentObj[RuntimeServices.op_Addition(_Global.ap, 4)].Value),
			userName = (string)contentObj[RuntimeServices.op_Addition(_Global.ap, 0)].Value
		};
		if (RuntimeServices.ToBool(contentObj[RuntimeServices.op_Addition(_Global.ap, 8)].Value))
		{
			item.allianceId = _Global.INT32(contentObj[RuntimeServices.op_Addition(_Global.ap, 8)].Value);
			if (!string.IsNullOrEmpty((string)contentObj[RuntimeServices.op_Addition(_Global.ap, 9)].Value))
			{
				item.allianceName = (string)contentObj[RuntimeServices.op_Addition(_Global.ap, 9)].Value;
			}
		}
		item.msgContent = (string)contentObj[RuntimeServices.op_Addition(_Global.ap, 3)].Value;
		item.msgDateTime = _Global.DateTimeChatFormat(_Global.INT64(contentObj[RuntimeServices.op_Addition(_Global.ap, 7)]));
		item.msgDateTimeHash = _Global.DateTimeChatToTicks(item.msgDateTime);
		item.alliancePosition = GetAlliancePosition(item.userId);
		return item;
	}

	/// <summary>
	/// dateTime is a numeric string converted by _Global.INT64 and formatted, so msgDateTime holds
	/// display text, not the argument. The hash is recomputed from that text after the initializer;
	/// allianceId stays -1.
	/// </summary>
	public static ChatItemData GetChatItemData(int userId, string userName, string allianceName, int chatId, string message, string dateTime)
	{
		ChatItemData item = new ChatItemData
		{
			chatId = chatId,
			chatType = Constant.ChatType.CHAT_PRIVATE_ONE2ONE,
			userId = userId,
			userName = userName,
			msgContent = message,
			msgDateTime = _Global.DateTimeChatFormat(_Global.INT64(dateTime)),
			msgDateTimeHash = -1L
		};
		item.msgDateTimeHash = _Global.DateTimeChatToTicks(item.msgDateTime);
		item.allianceName = allianceName;
		return item;
	}

	/// <summary>
	/// Reads the keys ToMessageItem writes except type, which is forced to one-to-one; chatState
	/// stays unread.
	/// </summary>
	public static ChatItemData GetChatItemData(Hashtable sendMsgItem)
	{
		ChatItemData chatItem = new ChatItemData();
		chatItem.chatId = RuntimeServices.UnboxInt32(sendMsgItem["chatId"]);
		chatItem.chatType = Constant.ChatType.CHAT_PRIVATE_ONE2ONE;
		chatItem.userId = RuntimeServices.UnboxInt32(sendMsgItem["userid"]);
		chatItem.userName = (string)sendMsgItem["username"];
		chatItem.msgContent = (string)sendMsgItem["message"];
		chatItem.msgDateTime = (string)sendMsgItem["time"];
		chatItem.msgDateTimeHash = _Global.DateTimeChatToTicks(chatItem.msgDateTime);
		chatItem.allianceId = _Global.INT32(sendMsgItem["allianceID"]);
		chatItem.allianceName = (string)sendMsgItem["allianceName"];
		return chatItem;
	}

	/// <summary>
	/// Builds the message the local player is sending: time is the current unix time, the name
	/// comes from seed players["u"+tvuid]["n"], and chatId 0 is a placeholder that
	/// SingleConvData.UpdateSendNewChatId later replaces. Alliance fields are filled only when the
	/// player has an alliance.
	/// </summary>
	public static ChatItemData GetChatItemData(string sendMessage, string targetName)
	{
		string msgDateTime = _Global.DateTimeChatFormat(GameMain.unixtime());
		HashObject seed = GameMain.instance().getSeed();
		string userName = (string)seed["players"][RuntimeServices.op_Addition("u", Datas.instance().tvuid())]["n"].Value;
		int userId = Datas.instance().tvuid();
		ChatItemData chatItem = new ChatItemData();
		chatItem.chatId = 0;
		chatItem.chatType = Constant.ChatType.CHAT_PRIVATE_ONE2ONE;
		chatItem.userId = userId;
		chatItem.userName = userName;
		chatItem.msgContent = sendMessage;
		chatItem.msgDateTime = msgDateTime;
		chatItem.msgDateTimeHash = _Global.DateTimeChatToTicks(chatItem.msgDateTime);
		AllianceVO myAlliance = Alliance.getInstance().myAlliance;
		if (!RuntimeServices.EqualityOperator(null, myAlliance))
		{
			chatItem.allianceId = myAlliance.allianceId;
			chatItem.allianceName = myAlliance.name;
		}
		return chatItem;
	}

	/// <summary>
	/// Copies every field except isIgnored, which stays false in the copy.
	/// </summary>
	public static ChatItemData CopyFrom(ChatItemData data)
	{
		ChatItemData chatItem = new ChatItemData();
		chatItem.chatId = data.chatId;
		chatItem.chatType = data.chatType;
		chatItem.chatState = data.chatState;
		chatItem.userId = data.userId;
		chatItem.userName = data.userName;
		chatItem.msgContent = data.msgContent;
		chatItem.msgDateTime = data.msgDateTime;
		chatItem.msgDateTimeHash = data.msgDateTimeHash;
		chatItem.allianceId = data.allianceId;
		chatItem.allianceName = data.allianceName;
		chatItem.alliancePosition = data.alliancePosition;
		chatItem.attachItemId = data.attachItemId;
		return chatItem;
	}

	/// <summary>
	/// The Hash is assigned to result, so both names refer to one table holding all eight keys.
	/// userid is the local player's tvuid, not this item's userId.
	/// </summary>
	public virtual Hashtable ToMessageItem()
	{
		Hashtable result = new Hashtable();
		Hash hash = new Hash();
		hash["chatId"] = chatId;
		hash["username"] = userName;
		hash["userid"] = Datas.instance().tvuid();
		hash["time"] = msgDateTime;
		hash["message"] = msgContent;
		hash["type"] = chatType;
		result = hash;
		result["allianceID"] = allianceId;
		result["allianceName"] = allianceName;
		return result;
	}

	public static int GetAlliancePosition(int uid)
	{
		HashObject appHash = null;
		if (!RuntimeServices.EqualityOperator(appHash, null) && !RuntimeServices.EqualityOperator(appHash[uid.ToString()], null))
		{
			return RuntimeServices.EqualityOperator(appHash[uid.ToString()].Value, "1") ? Constant.Alliance.Chancellor : (RuntimeServices.EqualityOperator(appHash[uid.ToString()].Value, "2") ? Constant.Alliance.ViceChancellor : Constant.Alliance.Member);
		}
		return Constant.Alliance.Member;
	}
}
