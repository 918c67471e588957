using System;
using System.Collections;
using UnityEngine;
using Array = UnityScript.Lang.Array;

/// <summary>
/// The player's bookmarks of map locations: the player's own cities (kept from the seed, never
/// deleted or edited) and the locations saved on the server (getBookmarks.php). Names and tags are
/// changed here and sent together by setLocationsChanged (setBookmarks.php); deleteBookmark removes
/// saved ones (deleteBookmarks.php).
/// </summary>
public class Bookmark
{
	public delegate void onChanged(bool changed);
	public delegate void onLocationsChangedException(string errorMsg, string errorCode);

	[Serializable]
	public class BookmarkItemInfo
	{
		public int id;
		// The player's city this bookmark is (0 for a saved location).
		public int cityId;
		public string name = string.Empty;
		public string x = "0";
		public string y = "0";
		public string attachInfo = string.Empty;
		public bool permitDel;
		public bool isFavorite;
		public bool isFriendly;
		public bool isHostile;
		public bool selectedFlag;
		public bool editing;
		// Changed here since the last save.
		public bool changed;

		public void ChangeName(string newName)
		{
			changed |= name != newName;
			name = newName;
		}

		public void ChangeFavorite(bool value)
		{
			changed |= isFavorite != value;
			isFavorite = value;
		}

		public void ChangeFriendly(bool value)
		{
			changed |= isFriendly != value;
			isFriendly = value;
		}

		public void ChangeHostile(bool value)
		{
			changed |= isHostile != value;
			isHostile = value;
		}
	}

	private static Bookmark singleton;
	private HashObject seed;
	private Array bookmarks;

	public static Bookmark instance()
	{
		if (singleton == null)
			singleton = new Bookmark();
		return singleton;
	}

	public void init(HashObject seed)
	{
		this.seed = seed;
		bookmarks = null;
	}

	// null until the server's list came.
	public Array getBookmarks()
	{
		return bookmarks;
	}

	private Array cityBookmarks()
	{
		Array list = new Array();
		foreach (HashObject city in _Global.GetObjectValues(seed["cities"]))
		{
			BookmarkItemInfo info = new BookmarkItemInfo();
			info.cityId = _Global.INT32(city[_Global.ap + 0]);
			info.name = _Global.GetString(city[_Global.ap + 1]);
			info.x = _Global.GetString(city[_Global.ap + 2]);
			info.y = _Global.GetString(city[_Global.ap + 3]);
			info.attachInfo = Datas.getArString("bookmark.MyCity");
			list.Add(info);
		}
		return list;
	}

	/// <summary>
	/// Reply: bookmarks, [{id, name, x, y, favorite, friendly, hostile}...].
	/// </summary>
	public void reqServerBookmarks(Action done)
	{
		UnityNet.DoRequest("getBookmarks.php", new WWWForm(), new CompilerGenerated.HashObjectHandler(delegate(HashObject result)
		{
			bookmarks = cityBookmarks();
			foreach (HashObject data in _Global.GetObjectValues(result["bookmarks"]))
				bookmarks.Add(saved(data));
			done();
		}), null);
	}

	private BookmarkItemInfo saved(HashObject data)
	{
		BookmarkItemInfo info = new BookmarkItemInfo();
		info.id = _Global.INT32(data["id"]);
		info.name = _Global.GetString(data["name"]);
		info.x = _Global.GetString(data["x"]);
		info.y = _Global.GetString(data["y"]);
		info.permitDel = true;
		info.isFavorite = _Global.GetBoolean(data["favorite"]);
		info.isFriendly = _Global.GetBoolean(data["friendly"]);
		info.isHostile = _Global.GetBoolean(data["hostile"]);
		return info;
	}

	/// <summary>
	/// Saves the location (x, y) under name (the map's tile popup); reply: bookmark {id, name, x, y...}.
	/// </summary>
	public void addBookmark(string name, int x, int y, Action done)
	{
		WWWForm form = new WWWForm();
		form.AddField("name", name);
		form.AddField("x", x);
		form.AddField("y", y);
		UnityNet.DoRequest("addBookmark.php", form, new CompilerGenerated.HashObjectHandler(delegate(HashObject result)
		{
			if (bookmarks != null)
				bookmarks.Add(saved(result["bookmark"]));
			done();
		}), null);
	}

	// ids: the BookmarkItemInfo ids to delete.
	public void deleteBookmark(Array ids, Callback done)
	{
		WWWForm form = new WWWForm();
		form.AddField("ids", ids.Join(","));
		UnityNet.DoRequest("deleteBookmarks.php", form, new CompilerGenerated.HashObjectHandler(delegate(HashObject result)
		{
			for (int i = bookmarks.length - 1; i >= 0; i--)
				if ((bookmarks[i] as BookmarkItemInfo).permitDel && _Global.IndexOf(ids, (bookmarks[i] as BookmarkItemInfo).id) >= 0)
					bookmarks.RemoveAt(i);
			done();
		}), null);
	}

	/// <summary>
	/// Saves the names and tags changed since the last save: ids, names, favorite, friendly, hostile
	/// (comma separated, in the same order). done(false) at once when nothing changed.
	/// </summary>
	public void setLocationsChanged(onChanged done, onLocationsChangedException error)
	{
		Array changedItems = new Array();
		if (bookmarks != null)
			foreach (BookmarkItemInfo info in bookmarks)
				if (info.changed)
					changedItems.Add(info);
		if (changedItems.length == 0)
		{
			done(false);
			return;
		}
		Array ids = new Array(), names = new Array(), favorite = new Array(), friendly = new Array(), hostile = new Array();
		foreach (BookmarkItemInfo info in changedItems)
		{
			ids.Add(info.id);
			names.Add(info.name);
			favorite.Add(info.isFavorite ? 1 : 0);
			friendly.Add(info.isFriendly ? 1 : 0);
			hostile.Add(info.isHostile ? 1 : 0);
		}
		WWWForm form = new WWWForm();
		form.AddField("ids", ids.Join(","));
		form.AddField("names", names.Join(","));
		form.AddField("favorite", favorite.Join(","));
		form.AddField("friendly", friendly.Join(","));
		form.AddField("hostile", hostile.Join(","));
		UnityNet.DoRequest("setBookmarks.php", form, new CompilerGenerated.HashObjectHandler(delegate(HashObject result)
		{
			foreach (BookmarkItemInfo info in changedItems)
				info.changed = false;
			done(true);
		}), new CompilerGenerated.ErrorHandler(delegate(string msg, string errorCode) { error(msg, errorCode); }));
	}

	// The current city moved to (x, y).
	public void moveCityTo(int x, int y)
	{
		if (bookmarks == null)
			return;
		foreach (BookmarkItemInfo info in bookmarks)
		{
			if (info.cityId != 0 && info.cityId == GameMain.instance().getCurCityId())
			{
				info.x = x.ToString();
				info.y = y.ToString();
			}
		}
	}

	// A city was renamed in the seed.
	public void changeCityName()
	{
		if (bookmarks == null)
			return;
		foreach (BookmarkItemInfo city in cityBookmarks())
			foreach (BookmarkItemInfo info in bookmarks)
				if (info.cityId == city.cityId)
					info.name = city.name;
	}
}
