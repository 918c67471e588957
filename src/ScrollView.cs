using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A ComposedUIObj whose children are stacked into a column taller than the view and scrolled by
/// dragging inside actRect: a drag moves the column, a release lets it slide on and slow down, and
/// a column pulled past either end moves back. m_nOffSet is the column's y in the view (0 at the
/// top, -m_nMaxOffset at the bottom). A horizontal view (the prefab's setting, as the chrome's button
/// strip) does the same along x: a row, m_nOffSet its x.
/// </summary>
[System.Serializable]
public class ScrollView : ComposedUIObj
{
	public enum Panel_State
	{
		PANEL_IDL,
		PANEL_DRAG,
		PANEL_SLIDE,
		PANEL_MOVE,
		PANEL_DELETE_ITEM,
	}

	/// <summary>
	/// The bar at the view's right edge; it shows while the column moves and for a second after.
	/// </summary>
	[System.Serializable]
	public class ScrollBar
	{
		public int width = 4;
		public Texture2D image;
		private Rect m_rect;
		private Rect m_lastRect;
		private float m_showTime;

		public void SetLength(int length) { m_rect.height = length; }
		public int GetLength() { return (int)m_rect.height; }

		public void MoveTo(int x, int y)
		{
			m_rect.x = x;
			m_rect.y = y;
			m_rect.width = width;
		}

		public void UpdateData()
		{
			if (m_rect != m_lastRect)
				m_showTime = 1f;
			else
				m_showTime -= Time.deltaTime;
			m_lastRect = m_rect;
		}

		public void Draw()
		{
			if (m_showTime > 0 && image != null)
				GUI.DrawTexture(m_rect, image);
		}
	}

	protected const float MOVE_THRESHOLD = 8f;
	private const float MIN_SPEED = 20f;

	public Panel_State m_state;
	public float m_nOffSet;
	public float m_nMaxOffset;
	public Rect actRect;
	public Rect windowRect;
	public bool scrollAble = true;
	public bool touchEnable = true;
	public bool HoleScreenAct;
	public bool horizontal;
	public bool m_bTouch;
	public int IntervalSize;
	public ScrollBar scrollBar = new ScrollBar();

	protected Vector2 m_pressPos;
	private Vector2 m_lastPos;
	private float m_speed;
	protected bool m_moved;

	public override void Init()
	{
		m_nOffSet = 0;
		m_state = Panel_State.PANEL_IDL;
	}

	public Rect ActRect
	{
		get { return actRect; }
		set { actRect = value; }
	}

	/// <summary>
	/// Touches count again where the view was last drawn on screen.
	/// </summary>
	public void ResetActRect()
	{
		actRect = ScreenRect;
	}

	/// <summary>
	/// The touch or mouse position, top-left origin, in the coordinates actRect is given in.
	/// </summary>
	public Vector2 GetTouchPos()
	{
		return new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
	}

	public override void Update()
	{
		if (scrollAble)
		{
			// A view that was never given an actRect takes touches where it was last drawn.
			Rect act = actRect.width > 0 ? actRect : ScreenRect;
			bool inside = HoleScreenAct || act.Contains(GetTouchPos());
			if (Input.GetMouseButtonDown(0) && inside)
				m_bTouch = true;
			else if (!Input.GetMouseButton(0))
				m_bTouch = false;
			switch (m_state)
			{
			case Panel_State.PANEL_IDL:
				UpdateIdl();
				break;
			case Panel_State.PANEL_DRAG:
				UpdateDrag();
				break;
			case Panel_State.PANEL_SLIDE:
				UpdateSlide();
				break;
			case Panel_State.PANEL_MOVE:
				UpdateMove();
				break;
			}
			scrollBar.SetLength((int)(rect.height * rect.height / Mathf.Max(windowRect.height, rect.height)));
			scrollBar.MoveTo((int)(rect.width - scrollBar.width), (int)((rect.height - scrollBar.GetLength()) * -m_nOffSet / Mathf.Max(m_nMaxOffset, 1)));
			scrollBar.UpdateData();
		}
		base.Update();
	}

	protected void UpdateIdl()
	{
		if (!m_bTouch)
			return;
		m_pressPos = m_lastPos = GetTouchPos();
		m_speed = 0;
		m_moved = false;
		m_state = Panel_State.PANEL_DRAG;
	}

	/// <summary>
	/// The column follows the finger once it has moved a few units from where it pressed, so a tap
	/// on a child stays a tap.
	/// </summary>
	protected void UpdateDrag()
	{
		if (!m_bTouch)
		{
			m_state = Mathf.Abs(m_speed) > MIN_SPEED ? Panel_State.PANEL_SLIDE : Panel_State.PANEL_MOVE;
			return;
		}
		Vector2 pos = GetTouchPos();
		if (!m_moved && Mathf.Abs(horizontal ? pos.x - m_pressPos.x : pos.y - m_pressPos.y) < MOVE_THRESHOLD)
			return;
		m_moved = true;
		float dy = horizontal ? pos.x - m_lastPos.x : pos.y - m_lastPos.y;
		m_nOffSet += dy;
		if (Time.deltaTime > 0)
			m_speed = dy / Time.deltaTime;
		m_lastPos = pos;
	}

	protected void UpdateSlide()
	{
		if (m_bTouch)
		{
			m_state = Panel_State.PANEL_IDL;
			return;
		}
		m_nOffSet += m_speed * Time.deltaTime;
		m_speed -= m_speed * Mathf.Min(1f, 3f * Time.deltaTime);
		if (Mathf.Abs(m_speed) < MIN_SPEED || m_nOffSet > 0 || m_nOffSet < -m_nMaxOffset)
			m_state = Panel_State.PANEL_MOVE;
	}

	/// <summary>
	/// Eases a column pulled past an end back to it.
	/// </summary>
	protected void UpdateMove()
	{
		if (m_bTouch)
		{
			m_state = Panel_State.PANEL_IDL;
			return;
		}
		float target = Mathf.Clamp(m_nOffSet, -m_nMaxOffset, 0);
		if (Mathf.Abs(target - m_nOffSet) < 1f)
		{
			m_nOffSet = target;
			m_state = Panel_State.PANEL_IDL;
		}
		else
			m_nOffSet += (target - m_nOffSet) * Mathf.Min(1f, 10f * Time.deltaTime);
	}

	/// <summary>
	/// True while the column is pressed or still moving.
	/// </summary>
	public bool IsMoved()
	{
		return m_bTouch || m_state != Panel_State.PANEL_IDL;
	}

	public override int Draw()
	{
		if (!visible)
			return -1;
		prot_calcScreenRect();
		GUI.BeginGroup(rect);
		DrawBackGround();
		if (horizontal)
			GUI.BeginGroup(new Rect(m_nOffSet, 0, Mathf.Max(windowRect.width, rect.width), rect.height));
		else
			GUI.BeginGroup(new Rect(0, m_nOffSet, rect.width, Mathf.Max(windowRect.height, rect.height)));
		// Only the children that reach into the view are drawn.
		for (int i = 0; i < component.Length + newComponent.Count; i++)
		{
			UIObject obj = i < component.Length ? component[i] : newComponent[i - component.Length];
			if (obj && (horizontal ? obj.rect.xMax > -m_nOffSet && obj.rect.x < rect.width - m_nOffSet
				: obj.rect.yMax > -m_nOffSet && obj.rect.y < rect.height - m_nOffSet))
				obj.Draw();
		}
		GUI.EndGroup();
		scrollBar.Draw();
		GUI.EndGroup();
		return 0;
	}

	/// <summary>
	/// Stacks the children with IntervalSize between them and measures the column (or row).
	/// </summary>
	public override void AutoLayout()
	{
		float y = 0;
		for (int i = 0; i < component.Length + newComponent.Count; i++)
		{
			UIObject obj = i < component.Length ? component[i] : newComponent[i - component.Length];
			if (!obj)
				continue;
			if (horizontal)
				obj.rect.x = y;
			else
				obj.rect.y = y;
			y += (horizontal ? obj.rect.width : obj.rect.height) + IntervalSize;
		}
		if (y > 0)
			y -= IntervalSize;
		windowRect = horizontal ? new Rect(0, 0, y, rect.height) : new Rect(0, 0, rect.width, y);
		m_nMaxOffset = Mathf.Max(0, y - (horizontal ? rect.width : rect.height));
		m_nOffSet = Mathf.Clamp(m_nOffSet, -m_nMaxOffset, 0);
	}

	public override void clearUIObject(bool clearObj = true, bool resetScroll = true)
	{
		base.clearUIObject(clearObj, resetScroll);
		if (resetScroll)
		{
			AutoLayout();
			MoveToTop();
		}
	}

	public void MoveToTop()
	{
		m_nOffSet = 0;
		m_state = Panel_State.PANEL_IDL;
	}

	public void MoveToBottom()
	{
		m_nOffSet = -m_nMaxOffset;
		m_state = Panel_State.PANEL_IDL;
	}

	public void SetAllVisible(bool visible)
	{
		for (int i = 0; i < newComponent.Count; i++)
			newComponent[i].SetVisible(visible);
	}

	public int numUIObject
	{
		get { return newComponent.Count; }
	}

	public void UnshiftUIObject(UIObject obj)
	{
		newComponent.Insert(0, obj);
	}

	/// <summary>
	/// Takes the first added object out of the view and returns it; the caller disposes of it.
	/// </summary>
	public UIObject shiftUIObject()
	{
		UIObject obj = newComponent[0];
		newComponent.RemoveAt(0);
		return obj;
	}

	public void removeUIObject(UIObject obj)
	{
		newComponent.Remove(obj);
	}

	public void forEachNewComponentObj(System.Action<UIObject> action)
	{
		for (int i = 0; i < newComponent.Count; i++)
			action(newComponent[i]);
	}
}
