using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

namespace UILayout
{
	/// <summary>
	/// The frame that holds UI objects (as IUIElement, in numbered slots) and sizes them to its area
	/// by their fill and lock rules; it may also hold frames, laid out over its whole area. In a file:
	/// Object="@ThisMenu.field" (an object given to the reader, then its fields) with FillHorizon,
	/// FillVertical and LockType (left out: the first member of each, so the element fills the area);
	/// without Object the slot holds an element that only takes the area.
	/// </summary>
	public class UIObjContainForLayout : UIFrame
	{
		public enum FillHorizon
		{
			UIFILL_ABS_ALLFILL,	// as wide as the area
			UIFILL_NO,			// keeps its width
			KEEP_MIN_SIZE,		// keeps its width
		}

		public enum FillVertical
		{
			UIFILL_ABS_BKEEPMIN,	// as high as the area, but not lower than itself
			UIFILL_NO,				// keeps its height
			KEEP_MIN_SIZE,			// keeps its height
		}

		public enum LockType
		{
			ULT_KEEPMIN_OUTSIDE,	// at the area's top left, may reach outside it
			ULT_KEEPMAX_INSIDE,		// no bigger than the area, centred in it
			LOCK_WIDTH,				// keeps its width whatever the fill
			LOCK_WIDTH_HEIGHT,		// keeps its width and height whatever the fill
		}

		/// <summary>
		/// A size given here (not 0) is the one the elements take instead of the area's.
		/// </summary>
		public class Area
		{
			public UISize Width = new UISize();
			public UISize Height = new UISize();
		}

		private class Slot
		{
			public IUIElement element;
			public FillHorizon fillHorizon;
			public FillVertical fillVertical;
			public LockType lockType;
		}

		public Area TargetArea = new Area();
		private List<Slot> m_slots = new List<Slot>();
		private List<UIFrame> m_frames = new List<UIFrame>();

		/// <summary>
		/// Puts element in slot index, in place of what was there.
		/// </summary>
		public void AddItem(IUIElement element, int index, FillHorizon fillHorizon, FillVertical fillVertical, LockType lockType)
		{
			while (m_slots.Count <= index)
				m_slots.Add(null);
			Slot slot = new Slot();
			slot.element = element;
			slot.fillHorizon = fillHorizon;
			slot.fillVertical = fillVertical;
			slot.lockType = lockType;
			m_slots[index] = slot;
		}

		public void AddItem(UIFrame frame)
		{
			m_frames.Add(frame);
			frame.Parent = this;
		}

		/// <summary>
		/// Makes frame the only frame held.
		/// </summary>
		public void SetChrFrame(UIFrame frame)
		{
			m_frames.Clear();
			AddItem(frame);
		}

		public IUIElement GetElement(int index)
		{
			return index < m_slots.Count && m_slots[index] != null ? m_slots[index].element : null;
		}

		public override List<UIFrame> Children
		{
			get { return new List<UIFrame>(m_frames); }
		}

		public override void ReadXml(XmlElement node, Dictionary<string, object> props)
		{
			IUIElement element = ObjToUI.CreateNullElement();
			if (node.HasAttribute("Object"))
				element = priv_toElement(XAMLResReader.GetObject(node.GetAttribute("Object"), props));
			AddItem(element, 0,
				priv_enum<FillHorizon>(node, "FillHorizon"),
				priv_enum<FillVertical>(node, "FillVertical"),
				priv_enum<LockType>(node, "LockType"));
			base.ReadXml(node, props);
		}

		private static T priv_enum<T>(XmlElement node, string name)
		{
			return node.HasAttribute(name) ? (T)Enum.Parse(typeof(T), node.GetAttribute(name)) : default(T);
		}

		private static IUIElement priv_toElement(object obj)
		{
			if (obj is UIObject)
				return ObjToUI.Cast((UIObject)obj);
			if (obj is UIElement)
				return ObjToUI.Cast((UIElement)obj);
			return ObjToUI.Cast(obj as Tile);
		}

		protected override void AddChild(UIFrame child, XmlElement childNode)
		{
			AddItem(child);
		}

		public override void Reorder(Rect area)
		{
			base.Reorder(area);
			foreach (Slot slot in m_slots)
				if (slot != null && slot.element != null)
					slot.element.rect = priv_place(slot, slot.element.rect, area);
			foreach (UIFrame frame in m_frames)
				frame.Reorder(area);
		}

		private Rect priv_place(Slot slot, Rect own, Rect area)
		{
			float width = TargetArea.Width.Value > 0 ? TargetArea.Width.Value : area.width;
			float height = TargetArea.Height.Value > 0 ? TargetArea.Height.Value : area.height;
			if (slot.fillHorizon == FillHorizon.UIFILL_ABS_ALLFILL && slot.lockType != LockType.LOCK_WIDTH && slot.lockType != LockType.LOCK_WIDTH_HEIGHT)
				own.width = width;
			if (slot.fillVertical == FillVertical.UIFILL_ABS_BKEEPMIN && slot.lockType != LockType.LOCK_WIDTH_HEIGHT)
				own.height = Mathf.Max(own.height, height);
			if (slot.lockType == LockType.ULT_KEEPMAX_INSIDE)
			{
				own.width = Mathf.Min(own.width, area.width);
				own.height = Mathf.Min(own.height, area.height);
				return new Rect(area.x + (area.width - own.width) / 2, area.y + (area.height - own.height) / 2, own.width, own.height);
			}
			return new Rect(area.x, area.y, own.width, own.height);
		}

		public override void CatchElement(List<IUIElement> elements)
		{
			foreach (Slot slot in m_slots)
				if (slot != null && slot.element != null)
					elements.Add(slot.element);
			base.CatchElement(elements);
		}
	}
}
