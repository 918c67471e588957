using System;
using UnityEngine;

/// <summary>
/// A named tile of an atlas, drawn at rect. Its prop is looked up by the current name, so setting
/// name shows another tile of the same atlas.
/// </summary>
[Serializable]
public class Tile
{
	public string name;
	public Rect rect;
	public TileSprite sprite;

	public TileSprite.TileProp prop
	{
		get { return sprite == null ? new TileSprite.TileProp() : sprite.GetProp(name); }
	}

	public bool IsValid
	{
		get { return sprite != null && sprite.IsTileExist(name); }
	}

	/// <summary>
	/// Shows the tile newName when the atlas has it (resetRect takes its size too); false and no
	/// change otherwise.
	/// </summary>
	public bool TryChangeImage(string newName, bool resetRect = false)
	{
		if (sprite == null || !sprite.IsTileExist(newName))
			return false;
		name = newName;
		if (resetRect)
		{
			rect.width = prop.LogicRect.width;
			rect.height = prop.LogicRect.height;
		}
		return true;
	}

	public void Draw()
	{
		Draw(rect, false);
	}

	/// <summary>
	/// byGraphics: Unity's Graphics.DrawTexture, which the engine stand-in does not have; both ways
	/// draw through GUI.
	/// </summary>
	public void Draw(bool byGraphics)
	{
		Draw(rect, byGraphics);
	}

	public void Draw(Rect drawRect)
	{
		Draw(drawRect, false);
	}

	public void Draw(Rect drawRect, bool byGraphics)
	{
		if (IsValid)
			GUI.DrawTextureWithTexCoords(drawRect, sprite.SourceImage, prop.uvRect);
	}
}
