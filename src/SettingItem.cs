using System;
using Boo.Lang;
using UnityEngine;

/// <summary>
/// A row of a settings screen: a title over a whole-row button, a line under it. Unless
/// ManualSized (its parts placed by the screen), Init lays the title out across the row.
/// </summary>
[Serializable]
public class SettingItem : FullClickItem
{
	public bool ManualSized;

	public override void Init()
	{
		base.Init();
		if (!ManualSized)
			title.rect = new Rect(20, 0, rect.width - 40, rect.height);
	}

	// The row's click (a CompilerGenerated adapter or any ICallable).
	public void SetClickFunc(ICallable func)
	{
		btnDefault.OnClick = func;
	}

	public override int Draw()
	{
		if (!visible)
			return -1;
		GUI.BeginGroup(rect);
		DrawDefaultBtn();
		title.Draw();
		line.Draw();
		GUI.EndGroup();
		return -1;
	}
}
