using System;

/// <summary>
/// One resource of a city (ID is the Constant.ResourceType): stock, storage cap, hourly base
/// production, hourly upkeep and the end time of its boost.
/// </summary>
[Serializable]
public class ResourceInfo
{
	public int ID;
	public long count;
	public long cap;
	public long baseProduct;
	public long upkeep;
	public long boostTime;
}
