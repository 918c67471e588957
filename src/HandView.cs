using System;
using UnityEngine;

/// <summary>
/// The tutorial's pointing hand (element type "Hand"): it taps up and down at rect, which follows
/// the element's generated rect (GenRect) when it has one, shown only while that part is on the
/// screen.
/// </summary>
[Serializable]
public class HandView : SimpleLabel
{
	public GenRect RectGen;
	protected Rect baseRect;

	public virtual void Init(ElementVO elvo)
	{
		baseRect = elvo.rect.width > 0 ? elvo.rect : new Rect(elvo.rect.x, elvo.rect.y, 80, 80);
		RectGen = elvo.genRect;
		rect = baseRect;
		image = TextureMgr.instance().LoadTexture("hand", TextureType.FTE);
	}

	public override void Update()
	{
		if (RectGen != null)
		{
			baseRect = RectGen.GetRect(baseRect);
			SetVisible(RectGen.found);
		}
		rect = baseRect;
		rect.y += Mathf.Abs(Mathf.Sin(Time.time * 4)) * 12;
	}

	public override int Draw()
	{
		if (!visible)
			return 0;
		if (image != null && Event.current.type == EventType.Repaint)
			GUI.DrawTexture(rect, image);
		return -1;
	}
}
