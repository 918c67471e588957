using System;
using UnityEngine;

/// <summary>
/// Turns a card over: front shows at state 0, back at 1; on the way the side shown narrows to its
/// middle (horizontal; else flattens) and the other side opens from it. Either side may be null.
/// </summary>
[Serializable]
public class Turnover : UIEffect
{
	protected UIObject back;
	protected bool horizontal;

	public virtual void init(UIObject front, UIObject back, bool horizontal)
	{
		target = front;
		this.back = back;
		this.horizontal = horizontal;
		resetEffectState(0);
	}

	public override void drawItems()
	{
		if (progress < 0.5f)
			DrawSide(target, 1 - progress * 2);
		else
			DrawSide(back, progress * 2 - 1);
	}

	private void DrawSide(UIObject side, float k)
	{
		if (side == null || k <= 0)
			return;
		Rect full = side.rect;
		if (horizontal)
			side.rect = new Rect(full.center.x - full.width * k / 2, full.y, full.width * k, full.height);
		else
			side.rect = new Rect(full.x, full.center.y - full.height * k / 2, full.width, full.height * k);
		side.Draw();
		side.rect = full;
	}
}
