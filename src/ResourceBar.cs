/*
 * Slider that reports each step change while it is dragged, in addition to the base slider's
 * value-changed callback.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class ResourceBar : Slider
{
	public ICallable valueChangingFunc;

	public override int Draw()
	{
		if (Event.current.type == EventType.MouseDown && rect.Contains(Event.current.mousePosition))
		{
			isDown = true;
		}
		else if (Event.current.type == EventType.MouseUp)
		{
			isDown = false;
		}
		if (actRect.Contains(Event.current.mousePosition))
		{
			// Only a drag over actRect updates tmpV, and the float is truncated, so 2.7 becomes
			// step 2.
			tmpV = (long)GUI.HorizontalSlider(rect, m_curValue, m_min, m_max, sliderStyle, thumbStyle);
		}
		else
		{
			GUI.HorizontalSlider(rect, m_curValue, m_min, m_max, sliderStyle, thumbStyle);
		}
		if (!isDown && Event.current.type != EventType.Repaint && !RuntimeServices.EqualityOperator(valueChangedFunc, null))
		{
			valueChangedFunc(tmpV);
		}
		// Outside a drag over actRect, only repaint events go on to compare and store the value.
		if ((!isDown || !actRect.Contains(Event.current.mousePosition)) && Event.current.type != EventType.Repaint)
		{
			return 0;
		}
		if (tmpV != m_curValue && valueChangingFunc != null)
		{
			valueChangingFunc.Call(new object[] { tmpV });
		}
		m_curValue = tmpV;
		return 0;
	}

	public override void SetCurValue(long v)
	{
		m_curValue = v;
		// Setting both values keeps the next Draw from reporting a change.
		tmpV = v;
	}
}
