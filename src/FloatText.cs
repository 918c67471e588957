using System;
using UnityEngine;

/// <summary>
/// A typed text of the tutorial that floats gently up and down (element type "FloatText"):
/// "range" units about where it was put (6 when not given).
/// </summary>
[Serializable]
public class FloatText : TypingText
{
	protected float baseY;
	protected float range = 6;

	public virtual void Init(ElementVO elvo)
	{
		baseY = rect.y;
		if (elvo.getFloat("range") > 0)
			range = elvo.getFloat("range");
	}

	public override void Update()
	{
		base.Update();
		rect.y = baseY + Mathf.Sin(Time.time * 3) * range;
	}
}
