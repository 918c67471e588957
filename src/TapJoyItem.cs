/*
 * Store list row that opens TapJoy's offer wall when clicked. It draws its button and localized
 * label inside its own rect.
 */
using System;
using UnityEngine;

[Serializable]
public class TapJoyItem : UIObject
{
	public Label CenterContent;
	
	public Button DefaultButton;
	
	public override void Init()
	{
		CenterContent.Init();
		CenterContent.txt = Datas.getArString("Temple_BuyGoldModal.EarnGold_Button");
		DefaultButton.Init();
		// The button's handler is bound here, so Init must run before the row is clicked.
		DefaultButton.OnClick = selectClick;
		base.Init();
	}
	
	protected virtual void selectClick(object clickParam)
	{
		NativeCaller.ShowTapJoyOffers();
	}
	
	public override int Draw()
	{
		base.Draw();
		GUI.BeginGroup(rect);
		DefaultButton.Draw();
		CenterContent.Draw();
		GUI.EndGroup();
		return 0;
	}
}
