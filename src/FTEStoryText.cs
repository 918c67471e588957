using System;
using UnityEngine;

/// <summary>
/// A line of a tutorial's story (element type "StoreText"): it fades in over "time" seconds (1
/// when not given) after "delay" seconds, so a card's lines come one after another.
/// </summary>
[Serializable]
public class FTEStoryText : SimpleLabel
{
	protected float delay;
	protected float fadeTime = 1;
	// NaN until the first Update (a start before the clock's zero, as ShowAll gives, is a start).
	protected float startTime = float.NaN;

	public virtual void Init(ElementVO elvo)
	{
		delay = elvo.getFloat("delay");
		if (elvo.getFloat("time") > 0)
			fadeTime = elvo.getFloat("time");
		alpha = 0;
	}

	public virtual bool IsTyping
	{
		get { return alpha < 1; }
	}

	public virtual void ShowAll()
	{
		startTime = Time.time - delay - fadeTime;
		alpha = 1;
	}

	public override void Update()
	{
		if (float.IsNaN(startTime))
			startTime = Time.time;
		alpha = Mathf.Clamp01((Time.time - startTime - delay) / fadeTime);
	}

	public override int Draw()
	{
		Color oldColor = GUI.color;
		GUI.color = new Color(oldColor.r, oldColor.g, oldColor.b, oldColor.a * alpha);
		int drawn = base.Draw();
		GUI.color = oldColor;
		return drawn;
	}
}
