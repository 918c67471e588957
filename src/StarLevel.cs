using System;
using UnityEngine;

/// <summary>
/// A row of Level stars, each as wide as the rect is high, from the rect's left edge.
/// </summary>
[Serializable]
public class StarLevel : Label
{
	public int Level = 0;

	protected Texture2D m_star;

	public override void Init()
	{
		m_star = TextureMgr.instance().LoadTexture("icon_star", TextureType.ICON);
	}

	public override int Draw()
	{
		if (!visible)
			return 0;
		if (m_star == null)
			Init();
		float size = rect.height;
		for (int i = 0; i < Level; i++)
			GUI.DrawTexture(new Rect(rect.x + i * size, rect.y, size, size), m_star);
		return -1;
	}
}
