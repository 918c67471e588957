using System.Collections;
using UnityEngine;

/// <summary>
/// A tile atlas: one texture (SourceImage) cut into named tiles. It is an asset (an engine Object),
/// so a copied Tile keeps its atlas. The art of this build is a blank placeholder without the atlas
/// tables, so every named tile covers the whole texture.
/// </summary>
public class TileSprite : Object
{
	/// <summary>
	/// Where a tile lies: rect in texture pixels, uvRect the same in 0..1, LogicRect its size in
	/// UI units.
	/// </summary>
	public class TileProp
	{
		public string name;
		public Rect rect;
		public Rect uvRect;
		public Rect LogicRect;
	}

	public Texture2D SourceImage;
	private Hashtable props = new Hashtable();

	public TileSprite(string spriteName, Texture2D image)
	{
		name = spriteName;
		SourceImage = image;
	}

	/// <summary>
	/// A tile over the whole texture, in an atlas of its own.
	/// </summary>
	public static Tile CreateTile(Texture2D texture, string tileName)
	{
		return new TileSprite(tileName, texture).GetTile(tileName);
	}

	public virtual bool IsTileExist(string tileName)
	{
		return SourceImage != null && !string.IsNullOrEmpty(tileName);
	}

	/// <summary>
	/// Looked up once a name; a tile the atlas lacks gets an empty prop.
	/// </summary>
	public virtual TileProp GetProp(string tileName)
	{
		TileProp prop = tileName == null ? null : props[tileName] as TileProp;
		if (prop != null)
			return prop;
		prop = new TileProp();
		prop.name = tileName;
		if (IsTileExist(tileName))
		{
			prop.rect = new Rect(0, 0, SourceImage.width, SourceImage.height);
			prop.uvRect = new Rect(0, 0, 1, 1);
			prop.LogicRect = prop.rect;
			props[tileName] = prop;
		}
		return prop;
	}

	/// <summary>
	/// A new tile of this atlas, also for a name it lacks (or null): callers name it later.
	/// </summary>
	public virtual Tile GetTile(string tileName)
	{
		Tile tile = new Tile();
		tile.sprite = this;
		tile.name = tileName;
		tile.rect = GetProp(tileName).LogicRect;
		return tile;
	}

	/// <summary>
	/// Null when the atlas has no tile of that name.
	/// </summary>
	public virtual Tile FindTile(string tileName)
	{
		return IsTileExist(tileName) ? GetTile(tileName) : null;
	}

	public virtual Rect GetRelativeSourceRect(string tileName)
	{
		return GetProp(tileName).uvRect;
	}
}
