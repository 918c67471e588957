using System;
using UnityEngine;

/// <summary>
/// Fades a part: mode 0 shows it at state 0 and fades it out as the effect plays, mode 1 the
/// other way round. A part with no alpha left is not drawn.
/// </summary>
[Serializable]
public class Fade : UIEffect
{
	protected int mode;

	public virtual void init(UIObject obj, int mode)
	{
		target = obj;
		this.mode = mode;
		resetEffectState(0);
	}

	public override void drawItems()
	{
		float alpha = mode == 0 ? 1 - progress : progress;
		if (target == null || alpha <= 0)
			return;
		Color color = GUI.color;
		GUI.color = new Color(color.r, color.g, color.b, color.a * alpha);
		target.Draw();
		GUI.color = color;
	}
}
