using System;
using UnityEngine;

/// <summary>
/// A SimpleLabel that can be pressed. OnClick (UIElement's) holds the handler (any delegate with no parameter or
/// one, which gets clickParam, or an ICallable). A hidden or disabled button does not fire.
/// </summary>
[Serializable]
public class SimpleButton : SimpleLabel
{
	protected bool m_needScreenRectOnce = false;

	public override int Draw()
	{
		if (!visible)
			return 0;
		if (NeedScreenRect || m_needScreenRectOnce)
		{
			prot_calcScreenRect();
			m_needScreenRectOnce = false;
		}
		Event e = Event.current;
		if (disabled && (e == null || e.type != EventType.Repaint))
			return -1;
		SetFont();
		SetNormalTxtColor();
		Color oldColor = GUI.color;
		GUI.color = new Color(oldColor.r, oldColor.g, oldColor.b, oldColor.a * alpha);
		bool clicked = GUI.Button(rect, new GUIContent(txt, image, tips), mystyle);
		GUI.color = oldColor;
		if (clicked && !disabled)
			Click();
		return -1;
	}

	public virtual void Click()
	{
		CallHandler(m_onClick, clickParam);
	}

	/// <summary>
	/// The next Draw also works out ScreenRect.
	/// </summary>
	public void MakeNeedScreenRectOnce()
	{
		m_needScreenRectOnce = true;
	}

	/// <summary>
	/// Enabled: the blue button, clickable. Otherwise the grey one, disabled.
	/// </summary>
	public void EnableBlueButton(bool enable)
	{
		SetDisabled(!enable);
		if (enable)
			setNorAndActBG("button_60_blue_normal", "button_60_blue_down");
		else
			setNorAndActBG("button_60_grey_normal", "button_60_grey_down");
	}

	public void SetOnNormalTxtColor(FontColor color)
	{
		mystyle.onNormal.textColor = FontMgr.GetColorFromTextColorEnum(color);
	}
}
