using System;
using UnityEngine;

/// <summary>
/// A text and/or picture: the picture is either the style's background, image, or a tile of a
/// sprite sheet (useTile). Draw returns -1 when drawn and 0 when hidden.
/// </summary>
[Serializable]
public class Label : SimpleUIObj
{
	public Texture image;
	/// <summary>
	/// The tooltip (GUI.tooltip while the pointer is over the label).
	/// </summary>
	public string tips = string.Empty;
	public Tile tile;
	public bool useTile = false;
	public bool drawTileByGraphics = false;
	public bool alphaEnable = false;
	public string category = string.Empty;
	public string content = string.Empty;
	/// <summary>
	/// Most characters drawn; 0 draws the whole text.
	/// </summary>
	public int maxChar = 0;

	protected TileSprite m_sprite;

	public override int Draw()
	{
		if (!visible)
			return 0;
		if (NeedScreenRect)
			prot_calcScreenRect();
		SetFont();
		Color oldColor = GUI.color;
		if (alphaEnable)
			GUI.color = new Color(oldColor.r, oldColor.g, oldColor.b, oldColor.a * alpha);
		DrawContent();
		if (alphaEnable)
			GUI.color = oldColor;
		return -1;
	}

	/// <summary>
	/// The tile (when used and valid) under the text; otherwise the text and image in the style.
	/// </summary>
	protected virtual void DrawContent()
	{
		if (useTile && tile != null && tile.IsValid)
		{
			tile.rect = rect;
			tile.Draw(drawTileByGraphics);
			if (!string.IsNullOrEmpty(txt))
				GUI.Label(rect, ShownTxt(), mystyle);
		}
		else
		{
			GUI.Label(rect, new GUIContent(ShownTxt(), image, tips), mystyle);
		}
	}

	protected virtual string ShownTxt()
	{
		if (txt != null && maxChar > 0 && txt.Length > maxChar)
			return txt.Substring(0, maxChar);
		return txt;
	}

	public virtual void Copy(Label src)
	{
		rect = src.rect;
		mystyle = new GUIStyle(src.mystyle);
		txt = src.txt;
		image = src.image;
		tile = src.tile;
		useTile = src.useTile;
		drawTileByGraphics = src.drawTileByGraphics;
		category = src.category;
		content = src.content;
	}

	/// <summary>
	/// Height of the text wrapped to the label's width.
	/// </summary>
	public virtual int GetTxtHeight()
	{
		return (int)mystyle.CalcHeight(new GUIContent(txt), rect.width);
	}

	public virtual int GetWidth()
	{
		return (int)mystyle.CalcSize(new GUIContent(txt, image)).x;
	}

	/// <summary>
	/// Shortens txt to fit the label's width on one line, ending it with "...".
	/// </summary>
	public virtual void ClipText()
	{
		if (string.IsNullOrEmpty(txt) || mystyle.CalcSize(new GUIContent(txt)).x <= rect.width)
			return;
		string s = txt;
		while (s.Length > 0 && mystyle.CalcSize(new GUIContent(s + "...")).x > rect.width)
			s = s.Substring(0, s.Length - 1);
		txt = s + "...";
	}

	/// <summary>
	/// Gives the label the size of its tile.
	/// </summary>
	public virtual void SetRectWHFromTile()
	{
		if (tile == null || !tile.IsValid)
			return;
		rect.width = tile.prop.LogicRect.width;
		rect.height = tile.prop.LogicRect.height;
	}

	public Texture2D Background
	{
		get { return mystyle.normal.background; }
		set { mystyle.normal.background = value; }
	}

	/// <summary>
	/// The sprite sheet that TileName picks from; setting it starts a blank tile of it.
	/// </summary>
	public TileSprite Sprite
	{
		get { return m_sprite; }
		set
		{
			m_sprite = value;
			tile = value == null ? null : value.GetTile(null);
			useTile = tile != null;
		}
	}

	/// <summary>
	/// Shows the tile of that name; null or empty shows none.
	/// </summary>
	public string TileName
	{
		get { return tile == null ? null : tile.name; }
		set
		{
			if (tile == null && m_sprite != null)
				tile = m_sprite.GetTile(null);
			if (tile != null)
			{
				tile.name = value;
				useTile = true;
			}
		}
	}
}
