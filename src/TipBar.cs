using System;
using UnityEngine;

/// <summary>
/// A tip that slides in from the left edge to its place (Show) and out to the right (Hide).
/// OnLineInFinish runs when it has arrived, OnLineOutFinish when it has left. With StopTime above
/// zero it hides itself that many seconds after arriving.
/// </summary>
[Serializable]
public class TipBar : Label
{
	public float StopTime = 0f;
	public float slideTime = 0.3f;
	public Action OnLineInFinish;
	public Action OnLineOutFinish;

	protected const int STATE_HIDDEN = 0;
	protected const int STATE_IN = 1;
	protected const int STATE_SHOWN = 2;
	protected const int STATE_OUT = 3;

	protected Rect m_place;
	protected int m_state = STATE_HIDDEN;
	protected float m_stateTime = 0f;

	public override void Init()
	{
		m_place = CreateRect();
		rect = m_place;
		m_state = STATE_HIDDEN;
	}

	/// <summary>
	/// Where the tip stands when shown.
	/// </summary>
	protected virtual Rect CreateRect()
	{
		return rect;
	}

	public void Show()
	{
		SetState(STATE_IN);
		rect = new Rect(-m_place.width, m_place.y, m_place.width, m_place.height);
	}

	public void Hide()
	{
		if (m_state == STATE_IN || m_state == STATE_SHOWN)
			SetState(STATE_OUT);
	}

	public bool IsShow()
	{
		return m_state == STATE_IN || m_state == STATE_SHOWN;
	}

	/// <summary>
	/// On its way out (still drawn until it has left) the tip no longer counts as shown: what
	/// closed it goes on at once (the gear list's double tap closes the first tap's tip, then drags).
	/// </summary>
	public override bool isVisible()
	{
		return base.isVisible() && m_state != STATE_OUT;
	}

	protected void SetState(int state)
	{
		m_state = state;
		m_stateTime = Time.time;
	}

	/// <summary>
	/// Moves the tip by the clock, so extra Update calls do not speed it up.
	/// </summary>
	public override void Update()
	{
		float t = slideTime > 0f ? (Time.time - m_stateTime) / slideTime : 1f;
		if (m_state == STATE_IN)
		{
			if (t >= 1f)
			{
				rect = m_place;
				SetState(STATE_SHOWN);
				if (OnLineInFinish != null)
					OnLineInFinish();
			}
			else
				rect.x = Mathf.Lerp(-m_place.width, m_place.x, t);
		}
		else if (m_state == STATE_SHOWN)
		{
			if (StopTime > 0f && Time.time - m_stateTime >= StopTime)
				Hide();
		}
		else if (m_state == STATE_OUT)
		{
			if (t >= 1f)
			{
				rect = m_place;
				SetState(STATE_HIDDEN);
				if (OnLineOutFinish != null)
					OnLineOutFinish();
			}
			else
				rect.x = Mathf.Lerp(m_place.x, MenuMgr.SCREEN_WIDTH, t);
		}
	}

	public override int Draw()
	{
		if (m_state == STATE_HIDDEN)
			return 0;
		return base.Draw();
	}
}
