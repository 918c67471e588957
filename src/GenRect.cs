using System;
using UnityEngine;

/// <summary>
/// A rect the tutorial works out while it runs (ElementVO.genRect): the screen rect of a part of
/// a menu, named by its member path from the menu ("MainChrom.btnMission", as NewFteMgr resolves
/// it), moved by offset's x and y and, where offset has a size, given that size.
/// </summary>
[Serializable]
public class GenRect
{
	public string target;
	public Rect offset;

	/// <summary>
	/// The rect now; current while the target's menu is not loaded or the part not drawn yet.
	/// </summary>
	public virtual Rect GetRect(Rect current)
	{
		if (string.IsNullOrEmpty(target) || UtilityTools.GetMenuObject(target.Split('.')[0]) == null)
			return current;
		UIObject obj = NewFteMgr.GetMenuMemberObject(target);
		if (obj == null)
			return current;
		obj.NeedScreenRect = true;
		Rect r = obj.ScreenRect;
		if (r.width == 0 && r.height == 0)
			return current;
		return new Rect(r.x + offset.x, r.y + offset.y, offset.width > 0 ? offset.width : r.width, offset.height > 0 ? offset.height : r.height);
	}
}
