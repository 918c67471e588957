using System;
using UnityEngine;

/// <summary>
/// Text colors of a control that can be switched off: FillStyleWithCtrlState gives a style the
/// colors of the enabled or the disabled state.
/// </summary>
[Serializable]
public class UIDisableCtrl
{
	public Color enabledColor = new Color(0.2f, 0.6f, 1f, 1f);
	public Color disabledColor = new Color(0.5f, 0.5f, 0.5f, 1f);

	public virtual void FillStyleWithCtrlState(GUIStyle style, bool enabled)
	{
		Color c = enabled ? enabledColor : disabledColor;
		style.normal.textColor = c;
		style.hover.textColor = c;
		style.active.textColor = c;
	}
}
