using System;
using UnityEngine;

/// <summary>
/// A button that stays on or off (selected). A press flips it and reports the new value to
/// valueChangedFunc(value) and valueChangedFunc2(this, value); setting selected reports nothing.
/// </summary>
[Serializable]
public class ToggleButton : Button
{
	public bool selected = false;
	public Action<bool> valueChangedFunc;
	public Action<ToggleButton, bool> valueChangedFunc2;

	public override int Draw()
	{
		if (!visible)
			return 0;
		Event e = Event.current;
		if (disabled && (e == null || e.type != EventType.Repaint))
			return -1;
		SetFont();
		bool value = GUI.Toggle(rect, selected, new GUIContent(ShownTxt(), image), mystyle);
		if (value != selected && !disabled)
		{
			selected = value;
			if (valueChangedFunc != null)
				valueChangedFunc(value);
			if (valueChangedFunc2 != null)
				valueChangedFunc2(this, value);
		}
		return -1;
	}
}
