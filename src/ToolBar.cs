using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A row of tabs across rect, one per toolbarStrings entry; clicking a tab selects it and calls
/// indexChangedFunc (an ICallable, see CallHandler) with its index. A tab can be made to flash: its
/// text color steps from the base color by the change color and back (setColorChangedValue,
/// changeColorByIndex).
/// </summary>
[System.Serializable]
public class ToolBar : UIObject
{
	public int selectedIndex;
	private object m_indexChangedFunc;

	/// <summary>
	/// A handler (of the index or of nothing) is kept as an ICallable: the tutorial reads it back as
	/// one (NewFte.ReplaceToolbarTabChanged) and puts it back after the guided tab.
	/// </summary>
	public object indexChangedFunc
	{
		get { return m_indexChangedFunc; }
		set
		{
			if (value is System.Action<int>)
				m_indexChangedFunc = new CompilerGenerated.IntHandler((System.Action<int>)value);
			else if (value is System.Action)
				m_indexChangedFunc = new NoArgDelegate((System.Action)value);
			else
				m_indexChangedFunc = value;
		}
	}

	private string[] m_strings = new string[0];
	private GUIStyle[] m_styles;
	private List<int> m_flashTabs = new List<int>();
	private Color m_changeColor;
	private Color m_baseColor;
	private int m_steps;
	private int m_framesPerStep = 1;
	private int m_frame;

	public string[] toolbarStrings
	{
		get { return m_strings; }
		set { m_strings = value; }
	}

	/// <summary>
	/// One style per tab, copies of mystyle made on first use; tabs draw with mystyle until then.
	/// </summary>
	public GUIStyle[] styles
	{
		get
		{
			if (m_styles == null || m_styles.Length != m_strings.Length)
			{
				m_styles = new GUIStyle[m_strings.Length];
				for (int i = 0; i < m_styles.Length; i++)
					m_styles[i] = new GUIStyle(mystyle);
			}
			return m_styles;
		}
	}

	/// <summary>
	/// Draws the tabs and answers the selected index.
	/// </summary>
	public override int Draw()
	{
		if (!visible || m_strings.Length == 0)
			return selectedIndex;
		if (NeedScreenRect)
			prot_calcScreenRect();
		float width = rect.width / m_strings.Length;
		for (int i = 0; i < m_strings.Length; i++)
		{
			GUIStyle style = m_styles != null && i < m_styles.Length ? m_styles[i] : mystyle;
			Color normalColor = style.normal.textColor;
			if (m_flashTabs.Contains(i))
				style.normal.textColor = priv_flashColor();
			if (GUI.Toggle(new Rect(rect.x + i * width, rect.y, width, rect.height), i == selectedIndex, m_strings[i], style) && i != selectedIndex)
				SelectTab(i);
			style.normal.textColor = normalColor;
		}
		return selectedIndex;
	}

	public void SelectTab(int index)
	{
		selectedIndex = index;
		CallHandler(indexChangedFunc, index);
	}

	public override void Update()
	{
		m_frame++;
	}

	public void SetDefaultNormalTxtColor(FontColor color)
	{
		mystyle.normal.textColor = FontMgr.GetColorFromTextColorEnum(color);
	}

	public void SetDefaultOnNormalTxtColor(FontColor color)
	{
		mystyle.onNormal.textColor = FontMgr.GetColorFromTextColorEnum(color);
	}

	public void SetTabsColor(Color color)
	{
		mystyle.normal.textColor = color;
		if (m_styles != null)
			for (int i = 0; i < m_styles.Length; i++)
				m_styles[i].normal.textColor = color;
	}

	/// <summary>
	/// A flashing tab's text goes from baseColor to baseColor + steps * changeColor and back, one
	/// step every framesPerStep updates.
	/// </summary>
	public void setColorChangedValue(Color changeColor, int steps, int framesPerStep, Color baseColor)
	{
		m_changeColor = changeColor;
		m_steps = steps;
		m_framesPerStep = Mathf.Max(1, framesPerStep);
		m_baseColor = baseColor;
	}

	public void changeColorByIndex(int index)
	{
		if (!m_flashTabs.Contains(index))
			m_flashTabs.Add(index);
	}

	public void resetColorByIndex(int index)
	{
		m_flashTabs.Remove(index);
	}

	public void clearColorOperation()
	{
		m_flashTabs.Clear();
	}

	private Color priv_flashColor()
	{
		int step = m_steps > 0 ? (int)Mathf.PingPong(m_frame / m_framesPerStep, m_steps) : 0;
		return m_baseColor + m_changeColor * step;
	}
}
