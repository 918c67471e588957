using System;
using UnityEngine;

/// <summary>
/// The tutorial's drag hint: a hand with a short text that GuideDragDropped moves (PositionAnimation)
/// from the item to drag to the place to drop it. NewFteDisplayMgr shows and draws it.
/// </summary>
[Serializable]
public class NewFteDragIndicator : UIObject
{
	public Label hand;
	public Label tip;

	public override void Init()
	{
		base.Init();
		rect = new Rect(0, 0, 64, 64);
		hand.rect = new Rect(0, 0, 64, 64);
		hand.mystyle.normal.background = TextureMgr.instance().LoadTexture("hand", TextureType.FTE);
		tip.rect = new Rect(-68, 64, 200, 40);
		tip.mystyle.alignment = TextAnchor.UpperCenter;
		tip.mystyle.wordWrap = true;
	}

	public override int Draw()
	{
		if (!visible)
			return 0;
		GUI.BeginGroup(rect);
		hand.Draw();
		tip.Draw();
		GUI.EndGroup();
		return -1;
	}

	public virtual object Data
	{
		set
		{
			NewFteDisplayData data = value as NewFteDisplayData;
			tip.txt = data == null ? string.Empty : data.indicateText;
		}
	}
}
