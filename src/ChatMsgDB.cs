/*
 * Conversations are saved and restored through two tables that Open creates when they are missing.
 * ReadData rebuilds each SingleConvData in stored convOrder: it first adds the conversation's
 * messages by msgOrder, then restores its header fields. WriteData flattens the list into row
 * arrays and writes them inside one transaction. When MessageDAO has no database, Open returns
 * null and both methods return without doing anything.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using Mono.Data.Sqlite;
using Array = UnityScript.Lang.Array;

/// <summary>
/// The private conversations kept between sessions, in the message cache (MessageDAO): table
/// conversation (one row a conversation, in the order given) and chat_message (its messages, in
/// order). WriteData replaces what was kept.
/// </summary>
public class ChatMsgDB
{
	private static ChatMsgDB singleton;

	/// <summary>
	/// The column arrays, their type arrays, the reader ordinals in ReadData and ReadMessages, and
	/// the row arrays in WriteData all follow the same order. For example, targetName is at index 1
	/// and is read with Text(reader, 1), so changing one of them means changing all of them.
	/// </summary>
	private static readonly string[] CONV_COLUMNS = { "targetId", "targetName", "targetAllianceId", "targetAllianceName", "lastestReadedChatId", "newestChatId", "newestDateTime", "convOrder" };
	private static readonly string[] CONV_TYPES = { "INTEGER", "TEXT", "INTEGER", "TEXT", "INTEGER", "INTEGER", "TEXT", "INTEGER" };
	private static readonly string[] MSG_COLUMNS = { "targetId", "msgOrder", "chatId", "chatType", "chatState", "userId", "userName", "msgContent", "msgDateTime", "allianceId", "allianceName", "alliancePosition", "attachItemId" };
	private static readonly string[] MSG_TYPES = { "INTEGER", "INTEGER", "INTEGER", "TEXT", "INTEGER", "INTEGER", "TEXT", "TEXT", "TEXT", "INTEGER", "TEXT", "INTEGER", "INTEGER" };

	public static ChatMsgDB GetInstance()
	{
		if (singleton == null)
			singleton = new ChatMsgDB();
		return singleton;
	}

	// The cache with its tables, or null before sign-in.
	private DBAccess Open()
	{
		DBAccess db = MessageDAO.GetDB();
		if (db == null)
			return null;
		CreateTable(db, "conversation", CONV_COLUMNS, CONV_TYPES);
		CreateTable(db, "chat_message", MSG_COLUMNS, MSG_TYPES);
		return db;
	}

	private static void CreateTable(DBAccess db, string name, string[] columns, string[] types)
	{
		SqliteParameter param = new SqliteParameter("@name", name);
		// The table is created only when sqlite_master has no table of that name. An existing
		// table, its rows and its columns are left as they are.
		if (db.ExecuteScalar((IDbTransaction)null, "SELECT COUNT(*) FROM sqlite_master WHERE type = 'table' AND name = @name", new SqliteParameter[] { param }) == 0)
			db.CreateTable(name, new Array(columns), new Array(types), false);
	}

	public void ReadData(List<SingleConvData> conversations)
	{
		DBAccess db = Open();
		if (db == null)
			return;
		// Selecting CONV_COLUMNS in order makes ordinal i match CONV_COLUMNS[i]. Because convOrder
		// is the list index that WriteData stored, the list comes back in the order it was
		// written.
		using (IDataReader reader = db.ExcuteReader("SELECT " + string.Join(", ", CONV_COLUMNS) + " FROM conversation ORDER BY convOrder", null))
		{
			while (reader.Read())
			{
				SingleConvData conv = new SingleConvData();
				// targetId must be set before ReadMessages, because that query selects messages by
				// it.
				conv.targetId = reader.GetInt32(0);
				conversations.Add(conv);
				ReadMessages(db, conv);
				// Adding the messages moved these: the kept values win.
				conv.targetName = Text(reader, 1);
				conv.targetAllianceId = reader.GetInt32(2);
				conv.targetAllianceName = Text(reader, 3);
				conv.lastestReadedChatId = reader.GetInt32(4);
				conv.newestChatId = reader.GetInt32(5);
				conv.newestDateTime = Text(reader, 6);
			}
		}
	}

	private static void ReadMessages(DBAccess db, SingleConvData conv)
	{
		SqliteParameter param = new SqliteParameter("@targetId", conv.targetId);
		// msgOrder holds the position j each message had in its conversation, so the messages are
		// added back in their saved order.
		using (IDataReader reader = db.ExcuteReader("SELECT " + string.Join(", ", MSG_COLUMNS) + " FROM chat_message WHERE targetId = @targetId ORDER BY msgOrder", new SqliteParameter[] { param }))
		{
			while (reader.Read())
			{
				ChatItemData item = new ChatItemData();
				item.chatId = reader.GetInt32(2);
				item.chatType = Text(reader, 3);
				item.chatState = reader.GetInt32(4);
				item.userId = reader.GetInt32(5);
				item.userName = Text(reader, 6);
				item.msgContent = Text(reader, 7);
				item.msgDateTime = Text(reader, 8);
				// The ticks value is not stored, so it is rebuilt here from the saved date text.
				item.msgDateTimeHash = _Global.DateTimeChatToTicks(item.msgDateTime);
				item.allianceId = reader.GetInt32(9);
				item.allianceName = Text(reader, 10);
				item.alliancePosition = reader.GetInt32(11);
				item.attachItemId = reader.GetInt32(12);
				conv.Add(item);
			}
		}
	}

	// A null text was kept as NULL.
	private static string Text(IDataReader reader, int column)
	{
		// A NULL column is returned as an empty string, never as null.
		return reader.IsDBNull(column) ? string.Empty : reader.GetString(column);
	}

	public void WriteData(List<SingleConvData> conversations)
	{
		DBAccess db = Open();
		if (db == null)
			return;
		List<object[]> convRows = new List<object[]>();
		List<object[]> msgRows = new List<object[]>();
		for (int i = 0; i < conversations.Count; i++)
		{
			SingleConvData conv = conversations[i];
			// The final element, i, becomes convOrder; for example, the third conversation is
			// stored with convOrder 2.
			convRows.Add(new object[] { conv.targetId, conv.targetName, conv.targetAllianceId, conv.targetAllianceName, conv.lastestReadedChatId, conv.newestChatId, conv.newestDateTime, i });
			for (int j = 0; j < conv.Count; j++)
			{
				ChatItemData item = conv.GetChatData(j);
				msgRows.Add(new object[] { conv.targetId, j, item.chatId, item.chatType, item.chatState, item.userId, item.userName, item.msgContent, item.msgDateTime, item.allianceId, item.allianceName, item.alliancePosition, item.attachItemId });
			}
		}
		// All rows are built before the transaction starts. Both deletes and both inserts run in
		// that one transaction, so if any step fails the tables roll back to their previous
		// contents and the exception still reaches the caller.
		IDbTransaction trans = db.getDbCon().BeginTransaction();
		try
		{
			db.ExecuteNonQuery(trans, "DELETE FROM conversation", null);
			db.ExecuteNonQuery(trans, "DELETE FROM chat_message", null);
			Insert(db, trans, "conversation", CONV_COLUMNS, convRows);
			Insert(db, trans, "chat_message", MSG_COLUMNS, msgRows);
			trans.Commit();
		}
		catch (Exception)
		{
			trans.Rollback();
			throw;
		}
	}

	// One INSERT a row, each column's value a parameter.
	private static void Insert(DBAccess db, IDbTransaction trans, string table, string[] columns, List<object[]> rows)
	{
		string[] names = new string[columns.Length];
		for (int i = 0; i < columns.Length; i++)
			names[i] = "@" + columns[i];
		string sql = "INSERT INTO " + table + " (" + string.Join(", ", columns) + ") VALUES (" + string.Join(", ", names) + ")";
		// The callable takes (row, index, name) and returns the row array's element at that index.
		// This works because the parameter names and each row array follow the same column order.
		db.ExecuteNonQueryV(trans, sql, rows, names, new CallableDelegate(new Func<object, int, string, object>(delegate(object row, int index, string name)
		{
			return ((object[])row)[index];
		})));
	}

	// Forgets every kept conversation of the player.
	public void DeleteDBFile()
	{
		string path = MessageDAO.DBPath();
		// The cache is closed before the file is deleted, so the file is no longer held open when
		// File.Delete runs.
		MessageDAO.Close();
		if (File.Exists(path))
			File.Delete(path);
	}
}
