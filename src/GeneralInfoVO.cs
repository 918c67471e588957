using System;
using System.Collections;

/// <summary>
/// A knight as the march screen lists it, from a knight of the seed (knightId, knightName); selected
/// marks the one chosen to lead.
/// </summary>
[Serializable]
public class GeneralInfoVO : BaseVO
{
	public int knightId;
	public string knightName = string.Empty;
	public bool selected;

	// General passes a seed node or its table.
	public override void mergeDataFrom(object src)
	{
		base.mergeDataFrom(src is Hashtable ? new HashObject(src) : src);
		knightId = getInt("knightId");
		knightName = getString("knightName");
	}
}
