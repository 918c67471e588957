using System.Collections;
using UnityEngine;

/// <summary>
/// A scrolling list of rows made from one template: SetData makes (or reuses) one row per data
/// entry by Instantiate, Init and SetRowData, and hands each row the list's itemDelegate. The rows
/// stack from the top; pages are rowPerPage rows, turned with btnPrevPage/btnNextPage or SetToPage.
/// The list keeps the list of entries it was given: while it updates, its rows follow the entries
/// that come and go there (a training queue). The gesture manager can take the list as a touchable.
/// </summary>
[System.Serializable]
public class ScrollList : ScrollView, ITouchable
{
	public Button btnPrevPage;
	public Button btnNextPage;
	public int rowPerPage;
	public bool bindActRectToRect = true;
	public IEventHandler itemDelegate;

	private ListItem m_template;
	private float m_resposeAngle = 90f;
	private int m_zOrder;
	private Boo.Lang.ICallable m_touchableActivated;
	private IList m_data;
	private ArrayList m_bound = new ArrayList();

	/// <summary>
	/// A rowPerPage set before Init is kept; otherwise a page is as many template rows as fill the
	/// list's height.
	/// </summary>
	public void Init(ListItem template)
	{
		Init();
		m_template = template;
		if (rowPerPage <= 0)
			rowPerPage = template != null && template.rect.height > 0 ? Mathf.Max(1, (int)(rect.height / template.rect.height)) : 1;
		btnPrevPage.OnClick = new System.Action<object>(priv_turnPage);
		btnPrevPage.clickParam = -1;
		btnNextPage.OnClick = new System.Action<object>(priv_turnPage);
		btnNextPage.clickParam = 1;
	}

	/// <summary>
	/// A list of fixed rows, one for each entry it will be given, in place of rows made from a
	/// template: SetData binds entries to them in order and makes or drops none.
	/// </summary>
	public void Init(ListItem[] rows)
	{
		Init((ListItem)null);
		foreach (ListItem row in rows)
		{
			row.Init();
			newComponent.Add(row);
		}
	}

	public bool updateable
	{
		get { return scrollAble; }
		set { scrollAble = value; }
	}

	public UnityScript.Lang.Array items
	{
		get { return getUIObject(); }
	}

	public ListItem GetItem(int index)
	{
		return newComponent[index] as ListItem;
	}

	/// <summary>
	/// Rows already made are bound to the new entries in order, new rows are made for the rest and
	/// rows left over are destroyed (fixed rows are neither made nor destroyed). data is any list
	/// (Array, builtin array...); null empties the list.
	/// </summary>
	public void SetData(object data)
	{
		m_data = data as IList;
		m_bound = m_data != null ? new ArrayList(m_data) : new ArrayList();
		int n = 0;
		IEnumerable rows = data as IEnumerable;
		if (rows != null)
		{
			foreach (object row in rows)
			{
				ListItem item = null;
				if (n < newComponent.Count)
					item = newComponent[n] as ListItem;
				else if (m_template == null)
					break;
				else
				{
					item = (ListItem)UnityEngine.Object.Instantiate(m_template);
					item.Init();
					newComponent.Add(item);
				}
				item.handlerDelegate = itemDelegate;
				item.SetRowData(row);
				n++;
			}
		}
		while (m_template != null && newComponent.Count > n)
		{
			TryDestroy(newComponent[n]);
			newComponent.RemoveAt(n);
		}
		AutoLayout();
	}

	/// <summary>
	/// Every row refreshes from its data; rows may change height, so the list is stacked again.
	/// </summary>
	public void UpdateData()
	{
		for (int i = 0; i < newComponent.Count; i++)
			(newComponent[i] as ListItem).UpdateData();
		AutoLayout();
	}

	public void ClearData()
	{
		SetData(null);
	}

	public void Clear()
	{
		SetData(null);
		MoveToTop();
	}

	public void ResetPos()
	{
		AutoLayout();
		MoveToTop();
	}

	/// <summary>
	/// Scrolls so that the first row of page (from 0) is at the top.
	/// </summary>
	public void SetToPage(int page)
	{
		int row = page * rowPerPage;
		if (row < 0 || row >= newComponent.Count)
			return;
		m_nOffSet = Mathf.Clamp(-newComponent[row].rect.y, -m_nMaxOffset, 0);
		m_state = Panel_State.PANEL_IDL;
	}

	private int priv_curPage()
	{
		// Scrolled to the end: the last page, however few rows it has.
		if (m_nMaxOffset > 0 && m_nOffSet <= -m_nMaxOffset)
			return (newComponent.Count - 1) / Mathf.Max(1, rowPerPage);
		int row = 0;
		while (row + 1 < newComponent.Count && newComponent[row + 1].rect.y <= -m_nOffSet)
			row++;
		return row / Mathf.Max(1, rowPerPage);
	}

	private bool priv_dataChanged()
	{
		if (m_data.Count != m_bound.Count)
			return true;
		for (int i = 0; i < m_bound.Count; i++)
			if (!object.Equals(m_data[i], m_bound[i]))
				return true;
		return false;
	}

	private void priv_turnPage(object step)
	{
		SetToPage(priv_curPage() + (int)step);
	}

	/// <summary>
	/// A drag steeper than angle degrees from the vertical does not scroll the list (rows may use
	/// sideways drags themselves).
	/// </summary>
	public void SetResposeAngle(float angle)
	{
		m_resposeAngle = angle;
	}

	public override void Update()
	{
		if (m_data != null && priv_dataChanged())
			SetData(m_data);
		if (bindActRectToRect)
			actRect = ScreenRect;
		if (m_state == Panel_State.PANEL_DRAG && !m_moved)
		{
			// A drag that starts too flat is left to the rows until the press ends.
			Vector2 move = GetTouchPos() - m_pressPos;
			if (move.magnitude >= MOVE_THRESHOLD && Mathf.Atan2(Mathf.Abs(move.x), Mathf.Abs(move.y)) * Mathf.Rad2Deg > m_resposeAngle)
			{
				m_bTouch = false;
				m_state = Panel_State.PANEL_IDL;
			}
		}
		base.Update();
		for (int i = 0; i < newComponent.Count; i++)
			(newComponent[i] as ListItem).SetScrollPos((int)-m_nOffSet, (int)rect.height);
	}

	public override int Draw()
	{
		if (!visible)
			return -1;
		base.Draw();
		int page = priv_curPage();
		GUI.BeginGroup(rect);
		if (page > 0)
			btnPrevPage.Draw();
		if ((page + 1) * rowPerPage < newComponent.Count)
			btnNextPage.Draw();
		GUI.EndGroup();
		// Keeps the gesture manager passing this list its gestures while it is drawn.
		if (m_touchableActivated != null)
			m_touchableActivated.Call(new object[] { this });
		return 0;
	}

	public void SetZOrder(int zOrder)
	{
		m_zOrder = zOrder;
	}

	public int GetZOrder()
	{
		return m_zOrder;
	}

	public Rect GetAbsoluteRect()
	{
		return ScreenRect;
	}

	public string GetName()
	{
		return name;
	}

	public bool IsVisible()
	{
		return visible;
	}

	public void SetTouchableActiveFunction(Boo.Lang.ICallable activated)
	{
		m_touchableActivated = activated;
	}
}
