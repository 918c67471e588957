using System;
using System.Collections.Generic;

/// <summary>
/// The player's knights of every city (GearManager.GearKnights), parsed from the whole seed.
/// Knight objects are kept across parses, so a screen holding one sees the new values; knights gone
/// from the seed are dropped.
/// </summary>
[Serializable]
public class Knights : IParser
{
	private Dictionary<int, Knight> knights = new Dictionary<int, Knight>();
	private bool parseValid;

	public virtual void Parse(HashObject seed)
	{
		parseValid = seed != null && seed["knights"] != null;
		if (!parseValid)
			return;
		Dictionary<int, Knight> old = knights;
		knights = new Dictionary<int, Knight>();
		foreach (object city in _Global.GetObjectValues(seed["knights"]))
		{
			foreach (object node in _Global.GetObjectValues(city))
			{
				HashObject data = node as HashObject;
				if (data == null || data["knightId"] == null)
					continue;
				int id = _Global.INT32(data["knightId"]);
				Knight knight;
				if (!old.TryGetValue(id, out knight))
					knight = new Knight();
				knights[id] = knight;
				knight.Parse(data);
			}
		}
	}

	public virtual bool IsParseValid()
	{
		return parseValid;
	}

	public virtual void Clear()
	{
		knights.Clear();
	}

	public virtual Knight GetKnight(int id)
	{
		Knight knight;
		knights.TryGetValue(id, out knight);
		return knight;
	}
}
