/*
 * Draws three 620-wide divider lines spaced TL_V apart from TL_Y, which by default gives y = 230,
 * 330 and 430, then draws the composed children through the base class.
 */
using System;
using UnityEngine;

[System.Serializable]
public class Info1_Main : ComposedUIObj {
	
    public Texture2D texture_line;
    public int TL_Y;
    public int TL_V;
    public Info1_Main()
    {
        this.TL_Y = 230;

        this.TL_V = 100;
    }

	public override int Draw()
	{
		GUI.BeginGroup(this.rect);

        this.drawTexture(this.texture_line, 10, this.TL_Y, 620, 4);
        this.drawTexture(this.texture_line, 10, this.TL_Y + this.TL_V, 620, 4);
        this.drawTexture(this.texture_line, 10, this.TL_Y + 2 * this.TL_V, 620, 4);
		GUI.EndGroup();
		base.Draw();
		return 0;
	}
}
