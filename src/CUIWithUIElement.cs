using System;
using UnityEngine;

/// <summary>
/// Passes rect, drawing, visibility, font, alignment and (for a Label) text through to the wrapped
/// UI element.
/// </summary>
[Serializable]
public class CUIWithUIElement : IUIElement
{
	private UIElement m_element;

	/// <summary>
	/// There is no null check here; ObjToUI.Cast returns null instead of wrapping null.
	/// </summary>
	public CUIWithUIElement(UIElement element)
	{
		m_element = element;
	}

	public virtual object RealObj
	{
		[Boo.Lang.DuckTyped]
		get
		{
			return m_element;
		}
	}

	public virtual Rect rect
	{
		get { return m_element.rect; }
		set { m_element.rect = value; }
	}

	public virtual void Draw()
	{
		m_element.Draw();
	}

	public virtual bool IsShow
	{
		get { return m_element.isVisible(); }
	}

	public virtual FontSize FontSizeEnum
	{
		set { m_element.font = value; }
	}

	public virtual FontType FontTypeEnum
	{
		set { m_element.fontType = value; }
	}

	public virtual FontColor NormalTextColorEnum
	{
		set { m_element.normalTxtColor = value; }
	}

	public virtual TextAnchor Alignment
	{
		get { return m_element.mystyle.alignment; }
		set { m_element.mystyle.alignment = value; }
	}

	public virtual string Text
	{
		get
		{
			Label label = m_element as Label;
			return label != null ? label.txt : null;
		}
		set
		{
			Label label = m_element as Label;
			if (label != null)
				label.txt = value;
		}
	}
}
