using System;
using UnityEngine;

/// <summary>
/// A troop's picture from the unit sheet ("ui_" + id), with its type badge in the top-left corner
/// and its level as stars on a ribbon along the bottom.
/// </summary>
[Serializable]
public class UnitIcon : UIObject
{
	public int UnitId;
	public int UnitType;
	public int UnitLevel;
	public bool DrawTileByGraphics = false;

	protected Texture2D m_star;

	public override void Init()
	{
		m_star = TextureMgr.instance().LoadTexture("icon_star", TextureType.ICON);
	}

	public override int Draw()
	{
		if (!visible)
			return 0;
		TileSprite units = TextureMgr.instance().UnitSpt();
		DrawTile(units.GetTile("ui_" + UnitId), rect);
		float badge = rect.width / 4;
		DrawTile(units.GetTile("troop_type" + UnitType), new Rect(rect.x, rect.y, badge, badge));
		float ribbon = rect.height / 5;
		Rect ribbonRect = new Rect(rect.x, rect.yMax - ribbon, rect.width, ribbon);
		DrawTile(units.GetTile("level_system_bg"), ribbonRect);
		float x = ribbonRect.center.x - ribbon * UnitLevel / 2;
		for (int i = 0; i < UnitLevel; i++)
			GUI.DrawTexture(new Rect(x + i * ribbon, ribbonRect.y, ribbon, ribbon), m_star);
		return -1;
	}

	private void DrawTile(Tile tile, Rect r)
	{
		tile.rect = r;
		tile.Draw(DrawTileByGraphics);
	}
}
