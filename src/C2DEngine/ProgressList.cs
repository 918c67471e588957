using System.Collections;
using UnityEngine;

namespace C2DEngine
{
	/// <summary>
	/// A list of the queue bar (building, training, marches, wilds): its rows (progress and shortcut
	/// slots) stack from the top, and the list opens to their full height or closes to nothing, at
	/// once (ShowAll, Hide) or over a fifth of a second (showAllWithAnimation, hideAllWithAnimation,
	/// run by Update). UpdateData refreshes the rows and drops those that are done, then tells
	/// OnProgressListRemove.
	/// </summary>
	[System.Serializable]
	public class ProgressList : UIObject
	{
		private const float ANIMATION_TIME = 0.2f;

		public UnityScript.Lang.Array items = new UnityScript.Lang.Array();
		public System.Action<ProgressList> OnProgressListRemove;

		private bool m_hide;
		private float m_height;

		public override void Init()
		{
			Clear();
		}

		/// <summary>
		/// Empties the list for the chrome that holds it, which then adds its current slots.
		/// </summary>
		public void Init(MainChrom chrome)
		{
			Init();
		}

		/// <summary>
		/// A row already in the list is not added again.
		/// </summary>
		public void AddItem(ListItem item)
		{
			if (!((IList)items).Contains(item))
				items.Push(item);
		}

		public void Clear()
		{
			items.Clear();
		}

		public int GetItemsCnt()
		{
			return items.length;
		}

		private float priv_fullHeight()
		{
			float height = 0;
			for (int i = 0; i < items.length; i++)
				height += (items[i] as ListItem).rect.height;
			return height;
		}

		public void UpdateData()
		{
			bool removed = false;
			for (int i = items.length - 1; i >= 0; i--)
			{
				ListItem item = items[i] as ListItem;
				if (item == null || item.willBeRemoved())
				{
					items.RemoveAt(i);
					removed = true;
				}
				else
					item.UpdateData();
			}
			if (isFinish())
				m_height = m_hide ? 0 : priv_fullHeight();
			rect.height = m_height;
			if (removed && OnProgressListRemove != null)
				OnProgressListRemove(this);
		}

		public void ShowAll()
		{
			m_hide = false;
			m_height = rect.height = priv_fullHeight();
		}

		public void Hide()
		{
			m_hide = true;
			m_height = rect.height = 0;
		}

		public bool IsHide()
		{
			return m_hide;
		}

		public void showAllWithAnimation()
		{
			m_hide = false;
		}

		public void hideAllWithAnimation()
		{
			m_hide = true;
		}

		public bool isFinish()
		{
			return m_height == (m_hide ? 0 : priv_fullHeight());
		}

		public override void Update()
		{
			float target = m_hide ? 0 : priv_fullHeight();
			float step = Mathf.Max(priv_fullHeight(), 1) * Time.deltaTime / ANIMATION_TIME;
			m_height = Mathf.Abs(target - m_height) <= step ? target : m_height + Mathf.Sign(target - m_height) * step;
			rect.height = m_height;
		}

		public override int Draw()
		{
			if (!visible)
				return -1;
			GUI.BeginGroup(rect);
			float y = 0;
			for (int i = 0; i < items.length; i++)
			{
				ListItem item = items[i] as ListItem;
				item.rect.y = y;
				item.Draw();
				y += item.rect.height;
			}
			GUI.EndGroup();
			return 0;
		}
	}
}
