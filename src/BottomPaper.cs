/*
 * Shows a paper background: Init loads its texture into a tile, and Draw renders that tile within
 * this object's rect.
 */
using UnityEngine;

[System.Serializable]
public class BottomPaper : UIObject
{
	public Tile bgMiddleBodyPic;
	public int bgStartY;

	public override void Init()
	{
        this.bgStartY = 0;
	    Texture2D texture = TextureMgr.instance().LoadTexture("ui_paper_bottom", TextureType.BACKGROUND);
		this.bgMiddleBodyPic = TileSprite.CreateTile(texture, "ui_paper_bottom");
		// Origin is zero because BeginGroup in Draw makes tile coordinates relative to this rect.
		this.bgMiddleBodyPic.rect = new Rect(0, 0, this.rect.width, this.rect.height);
	}
	
	public override int Draw()
	{
		GUI.BeginGroup(this.rect);
		this.bgMiddleBodyPic.Draw();
		GUI.EndGroup();
		return 0;
	}
}
