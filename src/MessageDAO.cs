using System.IO;
using UnityEngine;

/// <summary>
/// The local message cache: one SQLite file a player under Application.persistentDataPath
/// ("message_<tvuid>.db"), opened through DBAccess once the player has signed in.
/// </summary>
public class MessageDAO
{
	private static bool ready;
	private static DBAccess db;

	// The player is known (GameMain, after sign-in): the cache of that player may be opened.
	public static void SetMessageReady()
	{
		Close();
		ready = true;
	}

	public static string DBPath()
	{
		return Path.Combine(Application.persistentDataPath, "message_" + Datas.instance().tvuid() + ".db");
	}

	// The open cache, or null before sign-in.
	public static DBAccess GetDB()
	{
		if (!ready)
			return null;
		if (db == null)
		{
			db = new DBAccess();
			db.OpenDB(DBPath());
		}
		return db;
	}

	public static void Close()
	{
		if (db != null)
			db.CloseDB();
		db = null;
	}
}
