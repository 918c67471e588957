using System;
using UnityEngine;

/// <summary>
/// A bar showing cur out of max: the label is the empty bar, thumb the filled part. The value can
/// move to a new one (or to full) through a short animation; the bar state is 0 when none runs.
/// </summary>
[Serializable]
public class PercentBar : Label
{
	public Label thumb;
	/// <summary>
	/// Seconds an animated change takes.
	/// </summary>
	public float animationTime = 0.5f;

	protected float m_cur = 0f;
	protected float m_max = 1f;
	protected float m_shown = 0f;
	protected float m_from = 0f;
	protected float m_to = 0f;
	protected float m_animBegin = 0f;
	protected int m_state = 0;

	public override void Init()
	{
		Init(0f, 1f);
	}

	public void Init(float cur, float max)
	{
		m_max = max;
		m_cur = cur;
		m_shown = cur;
		m_state = 0;
		FocusRecalcPercentBarWidth();
	}

	/// <summary>
	/// With animate the bar grows from empty to cur.
	/// </summary>
	public void Init(float cur, float max, bool animate)
	{
		Init(cur, max);
		if (animate)
		{
			m_shown = 0f;
			updateWithAnimation(cur);
		}
	}

	/// <summary>
	/// A new value, shown at once unless an animation is running.
	/// </summary>
	public void update(float cur)
	{
		m_cur = cur;
		if (m_state == 0)
			m_shown = cur;
	}

	public void updateWithAnimation(float cur)
	{
		m_cur = cur;
		m_from = m_shown;
		m_to = cur;
		m_animBegin = Time.time;
		m_state = 1;
	}

	public void updateWithCompleteAnimation()
	{
		updateWithAnimation(m_max);
		m_state = 2;
	}

	/// <summary>
	/// 0: no animation; 1: moving to a value; 2: filling up.
	/// </summary>
	public int getCurBarState()
	{
		return m_state;
	}

	public int GetCurstate()
	{
		return m_state;
	}

	public override void Update()
	{
		if (m_state == 0)
			return;
		float t = animationTime > 0f ? (Time.time - m_animBegin) / animationTime : 1f;
		if (t >= 1f)
		{
			m_shown = m_to;
			m_state = 0;
		}
		else
		{
			m_shown = Mathf.Lerp(m_from, m_to, t);
		}
	}

	/// <summary>
	/// Sizes the filled part to the shown value now (after the bar's rect changed).
	/// </summary>
	public void FocusRecalcPercentBarWidth()
	{
		float share = m_max > 0f ? Mathf.Clamp01(m_shown / m_max) : 0f;
		thumb.rect = new Rect(rect.x, rect.y, rect.width * share, rect.height);
	}

	public override int Draw()
	{
		if (!visible)
			return 0;
		base.Draw();
		FocusRecalcPercentBarWidth();
		thumb.Draw();
		return -1;
	}
}
