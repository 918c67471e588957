using System;
using UnityEngine;

/// <summary>
/// The tutorial's closing panel (element type "END"): its text in a framed panel at rect, or in
/// the middle of the screen when the data gives no rect.
/// </summary>
[Serializable]
public class FTEEndView : SimpleLabel
{
	public virtual void Init(ElementVO elvo)
	{
		rect = elvo.rect.width > 0 ? elvo.rect : new Rect(70, 300, 500, 300);
		txt = elvo.text;
		mystyle.normal.background = TextureMgr.instance().LoadTexture("end_frame", TextureType.FTE);
		mystyle.alignment = TextAnchor.MiddleCenter;
		mystyle.wordWrap = true;
		SetFont(FontSize.FONT_32, FontType.NORMAL);
	}
}
