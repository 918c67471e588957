using System;
using UnityEngine;

/// <summary>
/// A story card of the tutorial (step type "StoryCard"): its lines are shown on an opaque card
/// that covers the whole screen, whatever the step's mask says, and a tap while they are still
/// coming shows them all at once.
/// </summary>
[Serializable]
public class FTEStoryCardStepView : FTEStepView
{
	public override bool HasMask()
	{
		return true;
	}

	public override void Update()
	{
		base.Update();
		if (Input.GetMouseButtonDown(0) && IsTextShowing())
			ShowAllText();
	}

	protected override void DrawMask()
	{
		if (Event.current.type != EventType.Repaint)
			return;
		Color oldColor = GUI.color;
		GUI.color = new Color(0, 0, 0, oldColor.a);
		GUI.DrawTexture(new Rect(0, 0, rect.width, rect.height), TextureMgr.instance().LoadTexture("mask", TextureType.FTE));
		GUI.color = oldColor;
		GUI.DrawTexture(new Rect(0, 0, rect.width, rect.height), TextureMgr.instance().LoadTexture("story_card", TextureType.FTE));
	}
}
