/*
 * Draws an optional caption, then Rate star icons in a row after it, loading the star texture on
 * first draw.
 */
using System;
using UnityEngine;

/// <summary>
/// A caption (Text) followed by Rate stars, each starWidth wide.
/// </summary>
[Serializable]
public class StarRating : Label
{
	public int Rate = 0;
	public float starWidth = 14f;

	protected Texture2D m_star;

	public string Text
	{
		get { return txt; }
		set { txt = value; }
	}

	public override int Draw()
	{
		if (!visible)
			return 0;
		SetFont();
		if (m_star == null)
			m_star = TextureMgr.instance().LoadTexture("icon_star", TextureType.ICON);
		float x = rect.x;
		if (!string.IsNullOrEmpty(txt))
		{
			GUI.Label(rect, txt, mystyle);
			// Stars begin where the caption's measured width ends; with no caption they begin at
			// the rect's left edge.
			x += mystyle.CalcSize(new GUIContent(txt)).x;
		}
		// Each star is centred vertically in the rect; a Rate of zero or less draws none.
		for (int i = 0; i < Rate; i++)
			GUI.DrawTexture(new Rect(x + i * starWidth, rect.y + (rect.height - starWidth) / 2, starWidth, starWidth), m_star);
		return -1;
	}
}
