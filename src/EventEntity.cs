using System;
using Array = UnityScript.Lang.Array;

/// <summary>
/// A museum event: hand in the pieces it asks for and get itemNum of itemId, at most
/// limitQuantity times before endTime. Server entry: id, name, endTime, itemId, itemNum, limit,
/// changed (times already claimed), pieces (piece item id -> number needed).
/// </summary>
[Serializable]
public class EventEntity
{
	[Serializable]
	public class EventPiece
	{
		public int id;
		public int categary;
		public int needNum;
		public int ownNum;
	}

	public int id;
	public string eventName;
	public long endTime;
	public int itemId;
	public int itemNum;
	public int itemCategary;
	public int limitQuantity;
	public int changedQuantity;
	public Array pieces = new Array();

	public static int CategoryOf(int itemId)
	{
		if (MystryChest.instance().IsMystryChest(itemId))
			return MyItems.Category.MystryChest;
		if (MystryChest.instance().IsLevelChest(itemId))
			return MyItems.Category.LevelChest;
		HashObject item = Datas.instance().itemlist()["i" + itemId];
		return item == null ? 0 : _Global.INT32(item["category"]);
	}

	public virtual void Parse(HashObject data)
	{
		id = _Global.INT32(data["id"]);
		eventName = _Global.GetString(data["name"]);
		endTime = _Global.INT64(data["endTime"]);
		itemId = _Global.INT32(data["itemId"]);
		itemNum = _Global.INT32(data["itemNum"]);
		itemCategary = CategoryOf(itemId);
		limitQuantity = _Global.INT32(data["limit"]);
		changedQuantity = _Global.INT32(data["changed"]);
		pieces = new Array();
		foreach (object key in _Global.GetObjectKeys(data["pieces"]))
		{
			EventPiece piece = new EventPiece();
			piece.id = _Global.INT32((key as string).TrimStart('i'));
			piece.categary = CategoryOf(piece.id);
			piece.needNum = _Global.INT32(data["pieces"][key]);
			pieces.Push(piece);
		}
		resetPieces();
	}

	public virtual void resetPieces()
	{
		foreach (EventPiece piece in pieces)
			piece.ownNum = (int)MyItems.instance().countForItem(piece.id);
	}

	/// <summary>
	/// Every piece owned in the number needed, claims left and the event still running.
	/// </summary>
	public virtual bool canClaim
	{
		get
		{
			if (changedQuantity >= limitQuantity || endTime <= GameMain.unixtime())
				return false;
			foreach (EventPiece piece in pieces)
				if (piece.ownNum < piece.needNum)
					return false;
			return true;
		}
	}
}
