using System;

/// <summary>
/// A button of a tutorial step (element type "Button"): a press hands its action (clickParam,
/// the element's "action") to FTEMgr.doAction. rect follows RectGen when the element has one (shown
/// only while that part is on the screen).
/// </summary>
[Serializable]
public class FTEActionButton : SimpleButton
{
	public GenRect RectGen;

	public override void Update()
	{
		if (RectGen != null)
		{
			rect = RectGen.GetRect(rect);
			SetVisible(RectGen.found);
		}
	}

	public override void Click()
	{
		FTEMgr.getInstance().doAction(clickParam as string);
	}
}
