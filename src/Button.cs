using System;
using Boo.Lang;
using UnityEngine;

/// <summary>
/// A Label that can be pressed. OnClick (UIElement's) holds the handler: any delegate (with no
/// parameter or one, which gets clickParam) or an ICallable. A hidden or disabled button does not
/// fire; a disabled one is still drawn. It is also a touchable for GestureManager (SetName,
/// SetZOrder, TouchRect).
/// </summary>
[Serializable]
public class Button : Label, ITouchable
{
	protected bool m_onlyDownBackground = false;
	protected string m_name = string.Empty;
	protected int m_zOrder = 0;
	protected Rect m_touchRect;
	protected Rect m_absoluteRect;
	protected ICallable m_touchableActivated;

	public void setOnClick(object handler)
	{
		m_onClick = handler;
	}

	public override int Draw()
	{
		if (!visible)
			return 0;
		if (NeedScreenRect)
			prot_calcScreenRect();
		m_absoluteRect = LocalToScreen(m_touchRect.width > 0 ? m_touchRect : rect);
		if (m_touchableActivated != null)
			m_touchableActivated.Call(new object[] { this });

		// Disabled: only repaint gets through, so the button shows but takes no input.
		Event e = Event.current;
		if (disabled && (e == null || e.type != EventType.Repaint))
			return -1;
		SetFont();
		Color oldColor = GUI.color;
		if (alphaEnable)
			GUI.color = new Color(oldColor.r, oldColor.g, oldColor.b, oldColor.a * alpha);
		GUIStyle style = mystyle;
		if (m_onlyDownBackground)
		{
			style = new GUIStyle(mystyle);
			style.normal.background = null;
		}
		if (useTile && tile != null && tile.IsValid)
		{
			tile.rect = rect;
			tile.Draw(drawTileByGraphics);
		}
		bool clicked = GUI.Button(rect, new GUIContent(ShownTxt(), image), style);
		if (alphaEnable)
			GUI.color = oldColor;
		if (clicked && !disabled)
			Click();
		return -1;
	}

	/// <summary>
	/// Runs the handler with clickParam.
	/// </summary>
	public virtual int Click()
	{
		return Click(clickParam);
	}

	public virtual int Click(object param)
	{
		CallHandler(m_onClick, param);
		return 0;
	}

	public void SetOnNormalTxtColor(FontColor color)
	{
		mystyle.onNormal.textColor = FontMgr.GetColorFromTextColorEnum(color);
	}

	/// <summary>
	/// Border widths of the stretched background, in the order left, top, right, bottom.
	/// </summary>
	public void setBorder(int left, int top, int right, int bottom)
	{
		mystyle.border = new RectOffset(left, right, top, bottom);
	}

	/// <summary>
	/// With true the normal background is not drawn: the button shows only while pressed.
	/// </summary>
	public void hasOnlyDownBackground(bool only)
	{
		m_onlyDownBackground = only;
	}

	public void changeToBlue()
	{
		setNorAndActBG("button_60_blue_normal", "button_60_blue_down");
	}

	public void changeToGreen()
	{
		setNorAndActBG("button_60_green_normal", "button_60_green_down");
	}

	public void changeToGrey()
	{
		setNorAndActBG("button_60_grey_normal", "button_60_grey_down");
	}

	public void changeToOrange()
	{
		setNorAndActBG("button_60_orange_normal", "button_60_orange_down");
	}

	//---------------- ITouchable ----------------//

	/// <summary>
	/// The area GestureManager hit-tests, in the button's own GUI space; none set means rect.
	/// </summary>
	public Rect TouchRect
	{
		get { return m_touchRect; }
		set { m_touchRect = value; }
	}

	public void SetName(string name)
	{
		m_name = name;
	}

	public virtual string GetName()
	{
		return m_name;
	}

	public void SetZOrder(int zOrder)
	{
		m_zOrder = zOrder;
	}

	public virtual int GetZOrder()
	{
		return m_zOrder;
	}

	public virtual bool IsVisible()
	{
		return visible;
	}

	public virtual Rect GetAbsoluteRect()
	{
		return m_absoluteRect;
	}

	public virtual void SetTouchableActiveFunction(ICallable activated)
	{
		m_touchableActivated = activated;
	}
}
