using System;
using UnityEngine;
using Array = UnityScript.Lang.Array;

/// <summary>
/// Reads an element's "rect" of the tutorial's step data: {"x", "y", "w", "h"} in screen units
/// (640x960), and optionally "target", a menu part to follow (see GenRect; x and y then move from
/// the part's corner, w and h replace its size when given).
/// </summary>
public class FTERectLoader
{
	/// <summary>
	/// [the fixed rect or null, the GenRect or null]: null when the data has no rect, no GenRect
	/// without a target.
	/// </summary>
	public static Array GetRectInfo(HashObject rectData)
	{
		Array info = new Array(2);
		if (rectData == null || rectData.Table == null)
			return info;
		Rect rect = new Rect(_Global.FLOAT(rectData["x"]), _Global.FLOAT(rectData["y"]), _Global.FLOAT(rectData["w"]), _Global.FLOAT(rectData["h"]));
		info[0] = rect;
		if (rectData["target"] != null)
		{
			GenRect gen = new GenRect();
			gen.target = _Global.GetString(rectData["target"]);
			gen.offset = rect;
			info[1] = gen;
		}
		return info;
	}
}
