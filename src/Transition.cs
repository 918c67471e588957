using System;
using UnityEngine;

/// <summary>
/// How a menu comes onto and leaves MenuMgr's stack. StartTrans takes the menu that was on top and
/// the one to show; MenuMgr then calls FadeinUpdate (push) or FadeoutUpdate (pop) each fixed frame
/// until IsFin. This base, MenuMgr's "trans_up", slides the pushed menu up from below the screen
/// and the popped one back down; at the end the menu left on top takes input, the popped menu is
/// hidden, and both rects are as they were.
/// </summary>
[Serializable]
public class Transition
{
	protected UIObject m_curMenu;
	protected UIObject m_nextMenu;
	protected Rect rectCurMenu;
	protected Rect rectNextMenu;
	protected bool m_bFin = true;
	// Where the menu enters from, as a fraction of the screen size.
	protected Vector2 direction = new Vector2(0, 1);
	private float elapsed;
	private const float DURATION = 0.25f;

	public virtual void StartTrans()
	{
		m_bFin = false;
		elapsed = 0;
	}

	public virtual void StartTrans(UIObject curMenu, UIObject nextMenu)
	{
		StartTrans();
		m_curMenu = curMenu;
		m_nextMenu = nextMenu;
		if (curMenu)
			rectCurMenu = curMenu.rect;
		if (nextMenu)
			rectNextMenu = nextMenu.rect;
	}

	public virtual void SetStartPos(Vector2 pos)
	{
	}

	public virtual void FadeinUpdate()
	{
		if (IsFin())
			return;
		float k = Step();
		m_nextMenu.rect = Offset(rectNextMenu, 1 - k);
		if (k >= 1)
		{
			m_nextMenu.SetDisabled(false);
			m_curMenu = null;
			m_nextMenu = null;
			m_bFin = true;
		}
	}

	public virtual void FadeoutUpdate()
	{
		if (IsFin())
			return;
		float k = Step();
		m_curMenu.rect = Offset(rectCurMenu, k);
		if (k >= 1)
		{
			if (m_nextMenu)
				m_nextMenu.SetDisabled(false);
			m_curMenu.SetVisible(false);
			m_curMenu.rect = rectCurMenu;
			m_curMenu = null;
			m_nextMenu = null;
			m_bFin = true;
		}
	}

	public bool IsFin()
	{
		return m_bFin;
	}

	private float Step()
	{
		elapsed += Time.deltaTime;
		return Mathf.Clamp01(elapsed / DURATION);
	}

	private Rect Offset(Rect r, float part)
	{
		r.x += direction.x * part * MenuMgr.SCREEN_WIDTH;
		r.y += direction.y * part * MenuMgr.SCREEN_HEIGHT;
		return r;
	}
}
