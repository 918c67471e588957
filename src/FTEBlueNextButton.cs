using System;
using UnityEngine;

/// <summary>
/// The blue "Next" button of a tutorial step (element type "BlueNext"): a press moves the tutorial
/// on. It sits at the element's rect, or at the bottom right when the data gives none.
/// </summary>
[Serializable]
public class FTEBlueNextButton : SimpleButton
{
	public virtual void Init(ElementVO elvo)
	{
		rect = elvo.rect.width > 0 ? elvo.rect : new Rect(440, 880, 180, 64);
		EnableBlueButton(true);
		mystyle.alignment = TextAnchor.MiddleCenter;
		SetFont(FontSize.FONT_32, FontType.NORMAL);
		SetNormalTxtColor(FontColor.COLOR_WHITE);
	}

	public override void Click()
	{
		FTEMgr.getInstance().doAction("next");
	}
}
