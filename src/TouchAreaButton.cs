using System;
using UnityEngine;

/// <summary>
/// An invisible button: a pressable area over other parts (nothing of its own is drawn).
/// </summary>
[Serializable]
public class TouchAreaButton : Button
{
	public override int Draw()
	{
		if (!visible)
			return 0;
		Event e = Event.current;
		if (disabled && (e == null || e.type != EventType.Repaint))
			return -1;
		if (GUI.Button(rect, string.Empty, GUIStyle.none) && !disabled)
			Click();
		return -1;
	}
}
