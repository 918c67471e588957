using System;
using UnityEngine;

/// <summary>
/// A popup menu: a framed paper panel with a title and a close button, drawn over the menus below
/// it.
/// </summary>
[Serializable]
public class PopMenu : Menu
{
	public SimpleLabel frameSimpleLabel;

	public override void Init()
	{
		// A missing prefab gives an empty rect: the popup is then 560 x 700 in the screen's middle.
		if (rect.width == 0 && rect.height == 0)
			rect = new Rect((MenuMgr.SCREEN_WIDTH - 560) / 2, (MenuMgr.SCREEN_HEIGHT - 700) / 2, 560, 700);
		base.Init();
		if (frameSimpleLabel.mystyle.normal.background == null)
			frameSimpleLabel.mystyle.normal.background = TextureMgr.instance().LoadTexture("popup1_transparent", TextureType.DECORATION);
		resetLayout();
	}

	/// <summary>
	/// Fits the frame, the close button and the paper background to the current rect.
	/// </summary>
	public virtual void resetLayout()
	{
		frameSimpleLabel.rect = new Rect(0, 0, rect.width, rect.height + 5);
		btnClose.rect.x = rect.width - btnClose.rect.width;
		if (bgMiddleBodyPic.rect.height > 0)
			repeatTimes = (int)((rect.height - bgStartY) / bgMiddleBodyPic.rect.height + 1);
	}

	/// <summary>
	/// The title; Menu.Draw draws the close after it, also under a subclass's own title.
	/// </summary>
	public override void DrawTitle()
	{
		title.Draw();
	}

	public override void DrawBackground()
	{
		if (Event.current.type != EventType.Repaint)
			return;
		DrawMiddleBg();
		frameSimpleLabel.Draw();
	}
}
