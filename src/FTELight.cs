using System;
using UnityEngine;

/// <summary>
/// A lit spot of a tutorial step (element type "Light"): while the step's mask is up, a touch
/// inside a light goes through to the screen underneath (FTEMgr.isForbiddenMenuMgrEvent), so the
/// player can press the control it shows. rect follows RectGen when the element has one, and the
/// light shows only while that part is on the screen.
/// </summary>
[Serializable]
public class FTELight : SimpleLabel
{
	public GenRect RectGen;

	public virtual void Init(ElementVO elvo)
	{
		rect = elvo.rect;
		mystyle.normal.background = TextureMgr.instance().LoadTexture("light", TextureType.FTE);
	}

	public override void Update()
	{
		if (RectGen != null)
		{
			rect = RectGen.GetRect(rect);
			SetVisible(RectGen.found);
		}
	}
}
