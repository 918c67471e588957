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
	// The part was on the screen, in the menu on top, at the last GetRect.
	public bool found;

	/// <summary>
	/// The rect now; current (and found false) while the target's menu is not on top or the part
	/// was not drawn in the last frame.
	/// </summary>
	public virtual Rect GetRect(Rect current)
	{
		found = false;
		if (string.IsNullOrEmpty(target))
			return current;
		Menu menu = UtilityTools.GetMenuObject(target.Split('.')[0]);
		if (menu == null || MenuMgr.getInstance().Top() != menu)
			return current;
		UIObject obj = NewFteMgr.GetMenuMemberObject(target);
		if (obj == null)
			return current;
		obj.NeedScreenRect = true;
		if (!obj.IsScreenRectCurrent)
			return current;
		found = true;
		Rect r = obj.ScreenRect;
		return new Rect(r.x + offset.x, r.y + offset.y, offset.width > 0 ? offset.width : r.width, offset.height > 0 ? offset.height : r.height);
	}
}
