using System;
using UnityEngine;

/// <summary>
/// A check box: a press flips IsSelect and reports it to OnSelectChanged(this, value), unless
/// LockState holds it. The box shows picOnSelected or picOnUnselected when they are given.
/// </summary>
[Serializable]
public class CheckBox : Button
{
	public bool IsSelect = false;
	public bool LockState = false;
	public Texture2D picOnSelected;
	public Texture2D picOnUnselected;
	public Action<CheckBox, bool> OnSelectChanged;

	public override int Draw()
	{
		if (!visible)
			return 0;
		SetFont();
		Texture2D pic = IsSelect ? picOnSelected : picOnUnselected;
		if (pic != null)
			mystyle.normal.background = pic;
		bool value = GUI.Toggle(rect, IsSelect, txt, mystyle);
		if (value != IsSelect && !LockState && !disabled)
		{
			IsSelect = value;
			if (OnSelectChanged != null)
				OnSelectChanged(this, value);
		}
		return -1;
	}
}
