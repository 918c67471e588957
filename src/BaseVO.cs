using System;

/// <summary>
/// A value object filled from a node of the seed or of a reply (PlayerVO, ResourceVO,
/// Payment.Notice): mergeDataFrom keeps the node, and the getters read its fields as JSON values.
/// </summary>
[Serializable]
public class BaseVO
{
	protected HashObject rawData;

	public virtual void mergeDataFrom(object src)
	{
		rawData = src as HashObject;
	}

	private HashObject Field(string key)
	{
		return rawData == null ? null : rawData[key];
	}

	public string getString(string key)
	{
		return _Global.GetString(Field(key));
	}

	public int getInt(string key)
	{
		return _Global.INT32(Field(key));
	}

	public long getLong(string key)
	{
		return _Global.INT64(Field(key));
	}
}
