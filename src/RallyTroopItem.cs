/*
 * Draws one troop row for a scroll list, showing the background, unit name, unit icon and owned
 * count that SetRowData fills from a Barracks.TroopInfo.
 */
using Boo.Lang.Runtime;
using System;
using UnityEngine;

[Serializable]
public class RallyTroopItem : ListItem
{
	public Label l_img;

	public Label l_content;

	public Label l_title;

	public Label l_bg;

	public override int Draw()
	{
		// The labels' rects are positioned relative to this row's rect until EndGroup.
		GUI.BeginGroup(rect);
		l_bg.Draw();
		l_title.Draw();
		l_img.Draw();
		l_content.Draw();
		GUI.EndGroup();
		return 0;
	}

	/// <summary>
	/// Rows that are not Barracks.TroopInfo are left unchanged, keeping whatever an earlier row
	/// displayed.
	/// </summary>
	public override void SetRowData(object data)
	{
		Barracks.TroopInfo troopInfo = data as Barracks.TroopInfo;
		if (troopInfo != null)
		{
			// Concatenating with an empty string turns the owned count into text.
			l_content.txt = string.Empty + troopInfo.owned;
			l_title.SetFont(FontSize.M, FontType.Bold);
			l_title.txt = troopInfo.troopName;
			l_img.useTile = true;
			l_img.tile = TextureMgr.instance().UnitSpt().GetTile(troopInfo.troopTexturePath);
		}
	}
}
