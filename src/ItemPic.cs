using System;
using UnityEngine;

/// <summary>
/// The picture of an item, a tile of the item sheet picked by the item id.
/// </summary>
[Serializable]
public class ItemPic : Label
{
	public override void Init()
	{
		useTile = true;
	}

	public void SetId(int itemId)
	{
		TextureMgr mgr = TextureMgr.instance();
		tile = mgr.ItemSpt().GetTile(mgr.LoadTileNameOfItem(itemId));
		useTile = true;
	}

	public void SetSize(Rect r)
	{
		rect = r;
	}

	/// <summary>
	/// Draws the part act (0..1 of the picture; the slot machine's reels reveal icons so) of the
	/// item's tile at r; with no tile, that part of tex.
	/// </summary>
	public int Draw(Rect r, Texture tex, Rect act)
	{
		if (!visible)
			return 0;
		bool hasTile = tile != null && tile.IsValid;
		Rect uv = hasTile ? tile.prop.uvRect : new Rect(0, 0, 1, 1);
		GUI.DrawTextureWithTexCoords(r, hasTile ? tile.sprite.SourceImage : tex,
			new Rect(uv.x + act.x * uv.width, uv.y + act.y * uv.height, act.width * uv.width, act.height * uv.height));
		return -1;
	}
}
