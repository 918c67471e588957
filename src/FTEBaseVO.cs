using System;
using System.Collections;
using Array = UnityScript.Lang.Array;

/// <summary>
/// A value object of the tutorial's step data (StepVO, ElementVO, Effect, BIVO), filled from a
/// Hashtable: the getters take a dotted path into nested tables ("inEffect.time"), and getList
/// turns a list into value objects of the kind itemVOCreater names for its key.
/// </summary>
[Serializable]
public class FTEBaseVO
{
	public Hashtable rawData;

	public virtual void mergeDataFrom(object src)
	{
		rawData = src as Hashtable;
	}

	// The value at the dotted path, or null where a step is missing.
	public object getValue(string path)
	{
		object node = rawData;
		foreach (string key in path.Split('.'))
		{
			IDictionary table = node as IDictionary;
			if (table == null)
				return null;
			node = table[key];
		}
		return node;
	}

	// The text at the path, null when there is none.
	public string getString(string path)
	{
		object value = getValue(path);
		return value == null ? null : _Global.GetString(value);
	}

	public int getInt(string path)
	{
		return _Global.INT32(getValue(path));
	}

	public float getFloat(string path)
	{
		return _Global.FLOAT(getValue(path));
	}

	/// <summary>
	/// The list under key, each entry merged into a new value object from itemVOCreater(key), or
	/// kept as it is when that gives none. Empty when there is no list.
	/// </summary>
	public Array getList(string key)
	{
		Array list = new Array();
		object value = getValue(key);
		IEnumerable entries = value is IDictionary ? (value as IDictionary).Values : value as IEnumerable;
		if (entries == null || value is string)
			return list;
		foreach (object entry in entries)
		{
			FTEBaseVO vo = itemVOCreater(key);
			if (vo == null)
			{
				list.Add(entry);
				continue;
			}
			vo.mergeDataFrom(entry);
			list.Add(vo);
		}
		return list;
	}

	// The kind of value object a list under key holds; none by default.
	public virtual FTEBaseVO itemVOCreater(string key)
	{
		return null;
	}
}
