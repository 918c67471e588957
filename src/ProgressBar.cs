using System;
using UnityEngine;

/// <summary>
/// A bar filled from the left: the label itself is the empty bar, thumb the filled part, as wide
/// as the current value's share of min..max.
/// </summary>
[Serializable]
public class ProgressBar : Label
{
	public Label thumb;

	protected float m_min = 0f;
	protected float m_max = 1f;
	protected float m_cur = 0f;

	public override void Init()
	{
		Init(null, 0f, 1f);
	}

	public void Init(object data, float min, float max)
	{
		m_min = min;
		m_max = max;
		m_cur = min;
	}

	public void SetCurValue(float v)
	{
		m_cur = v;
	}

	public float GetCurValue()
	{
		return m_cur;
	}

	public override int Draw()
	{
		if (!visible)
			return 0;
		base.Draw();
		float share = m_max > m_min ? Mathf.Clamp01((m_cur - m_min) / (m_max - m_min)) : 0f;
		thumb.rect = new Rect(rect.x, rect.y, rect.width * share, rect.height);
		thumb.Draw();
		return -1;
	}
}
