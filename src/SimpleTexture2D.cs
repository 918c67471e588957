using System;
using UnityEngine;

/// <summary>
/// A picture of the tutorial's step data (element type "Texture"): the texture at texturePath
/// (a path under Resources, e.g. "Textures/UI/fte/npc_bubble") drawn over rect.
/// </summary>
[Serializable]
public class SimpleTexture2D : SimpleUIElement
{
	public string texturePath;
	protected Texture2D texture;

	public virtual void setWH(int w, int h)
	{
		rect.width = w;
		rect.height = h;
	}

	public override int Draw()
	{
		if (!visible)
			return 0;
		if (texture == null)
			texture = TextureMgr.instance().LoadTexture(texturePath, TextureType.ABSPATH);
		Color oldColor = GUI.color;
		GUI.color = new Color(oldColor.r, oldColor.g, oldColor.b, oldColor.a * alpha);
		if (texture != null)
			GUI.DrawTexture(rect, texture);
		GUI.color = oldColor;
		return -1;
	}
}
