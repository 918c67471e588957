using System;
using UnityEngine;
using Array = UnityScript.Lang.Array;

/// <summary>
/// The museum: artifacts (game data artifactData, pieces counted from the inventory) and the
/// exchange events of the server (museumEvent.php, "act" list / claim). The seed's and updateSeed's
/// "rtEvent" ({num}) says how many events run, for the museum's tab caption.
/// </summary>
public class Museum
{
	private static int m_eventNum;
	private static Array events = new Array();

	public static void init(HashObject seed)
	{
		m_eventNum = 0;
		events = new Array();
		updateEvent(seed["rtEvent"]);
	}

	public static void updateEvent(HashObject rtEvent)
	{
		if (rtEvent != null)
			m_eventNum = _Global.INT32(rtEvent["num"]);
	}

	public static bool HasEvent
	{
		get { return m_eventNum > 0; }
	}

	public static int eventNum
	{
		get { return m_eventNum; }
	}

	public static string getNoEventDes
	{
		get { return Datas.getArString("Museum.NoEvent"); }
	}

	/// <summary>
	/// The artifacts in id order, their pieces counted now.
	/// </summary>
	public static void GetArtifacts(Action<Array> callback)
	{
		Array artifacts = new Array();
		HashObject data = Datas.instance().artifactData();
		Array keys = _Global.GetObjectKeys(data);
		keys.Sort(delegate(object a, object b) { return _Global.INT32(a) - _Global.INT32(b); });
		foreach (object key in keys)
		{
			Artifact artifact = new Artifact();
			artifact.Parse(_Global.INT32(key), data[key]);
			artifacts.Push(artifact);
		}
		callback(artifacts);
	}

	/// <summary>
	/// Whether an item is an artifact or one of its pieces.
	/// </summary>
	public static bool isItemExist(int itemId)
	{
		HashObject data = Datas.instance().artifactData();
		foreach (object value in _Global.GetObjectValues(data))
		{
			HashObject artifact = value as HashObject;
			if (_Global.INT32(artifact["category"]) == itemId || artifact["pieces"]["i" + itemId] != null || artifact["pieces"][itemId.ToString()] != null)
				return true;
		}
		return false;
	}

	public static void GetEvents(Action callback)
	{
		WWWForm form = new WWWForm();
		form.AddField("act", "list");
		UnityNet.DoRequest("museumEvent.php", form, new CompilerGenerated.HashObjectHandler(delegate(HashObject result)
		{
			events = new Array();
			foreach (object node in _Global.GetObjectValues(result["events"]))
			{
				EventEntity entity = new EventEntity();
				entity.Parse(node as HashObject);
				events.Push(entity);
			}
			m_eventNum = events.length;
			if (callback != null)
				callback();
		}), null);
	}

	/// <summary>
	/// The events, claimable ones first, then those ending soonest.
	/// </summary>
	public static Array getOrderedEvents
	{
		get
		{
			Array ordered = new Array();
			foreach (object e in events)
				ordered.Push(e);
			ordered.Sort(delegate(object a, object b)
			{
				EventEntity x = a as EventEntity, y = b as EventEntity;
				if (x.canClaim != y.canClaim)
					return x.canClaim ? -1 : 1;
				return x.endTime.CompareTo(y.endTime);
			});
			return ordered;
		}
	}

	/// <summary>
	/// Hands in the pieces of an event: on the server's OK the pieces leave the inventory, the
	/// reward comes in and the event counts one more claim.
	/// </summary>
	public static void ClaimEvent(int eventId, Action callback)
	{
		EventEntity entity = null;
		foreach (EventEntity e in events)
			if (e.id == eventId)
				entity = e;
		if (entity == null || !entity.canClaim)
			return;
		WWWForm form = new WWWForm();
		form.AddField("act", "claim");
		form.AddField("eventId", eventId);
		UnityNet.DoRequest("museumEvent.php", form, new CompilerGenerated.HashObjectHandler(delegate(HashObject result)
		{
			foreach (EventEntity.EventPiece piece in entity.pieces)
				MyItems.instance().subtractItem(piece.id, piece.needNum);
			MyItems.instance().AddItem(entity.itemId, entity.itemNum);
			entity.changedQuantity++;
			foreach (EventEntity e in events)
				e.resetPieces();
			if (callback != null)
				callback();
		}), null);
	}
}
