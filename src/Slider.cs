using System;
using UnityEngine;

/// <summary>
/// A horizontal slider over whole numbers m_min..m_max. Moving it reports the new value to
/// valueChangedFunc.
/// </summary>
[Serializable]
public class Slider : UIObject
{
	public GUIStyle sliderStyle = new GUIStyle();
	public GUIStyle thumbStyle = new GUIStyle();
	/// <summary>
	/// The area that takes the drag (ResourceBar); Init makes it the slider's rect.
	/// </summary>
	public Rect actRect;
	public Action<long> valueChangedFunc;

	public long m_min = 0;
	public long m_max = 100;
	public long m_curValue = 0;
	public long tmpV = 0;
	public bool isDown = false;

	public void Init(long max)
	{
		m_min = 0;
		m_max = max;
		actRect = rect;
		if (m_curValue > m_max)
			SetCurValue(m_max);
	}

	public virtual void SetCurValue(long v)
	{
		m_curValue = v;
		tmpV = v;
	}

	public long GetCurValue()
	{
		return m_curValue;
	}

	public override int Draw()
	{
		if (!visible)
			return 0;
		tmpV = (long)Mathf.Round(GUI.HorizontalSlider(rect, m_curValue, m_min, m_max, sliderStyle, thumbStyle));
		if (tmpV != m_curValue && !disabled)
		{
			m_curValue = tmpV;
			if (valueChangedFunc != null)
				valueChangedFunc(tmpV);
		}
		return 0;
	}
}
