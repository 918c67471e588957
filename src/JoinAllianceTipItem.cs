/*
 * One tip row: text above a separator line, both inset from the sides.
 */
using System;
using UnityEngine;

[Serializable]
public class JoinAllianceTipItem : UIObject
{
	public Label tip;

	public Label line;

	public int borderXTip;

	public int borderXLine;

	public JoinAllianceTipItem()
	{
		borderXTip = 30;
		borderXLine = 60;
	}

	public override void Init()
	{
		tip.Init();
		line.Init();
	}

	public override int Draw()
	{
		GUI.BeginGroup(rect);
		tip.Draw();
		line.Draw();
		GUI.EndGroup();
		return 0;
	}

	public virtual void resetDisplay(string str)
	{
		tip.txt = str;
	}

	public override void SetNormalTxtColor(FontColor color)
	{
		tip.SetNormalTxtColor(color);
	}

	public virtual void SetWidth(int _width)
	{
		// For _width 480 the tip spans x 30 to 450 and the line spans x 60 to 420 at the row's
		// bottom; the tip height leaves room for the line.
		tip.rect = new Rect(borderXTip, 0f, _width - 2 * borderXTip, rect.height - line.rect.height);
		tip.mystyle.overflow.right = (int)(30f - tip.rect.width);
		line.rect = new Rect(borderXLine, rect.height - line.rect.height, _width - 2 * borderXLine, line.rect.height);
	}
}
