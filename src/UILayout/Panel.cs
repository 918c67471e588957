using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

namespace UILayout
{
	/// <summary>
	/// Frames laid over one another, each in the whole area of the panel. A panel may register
	/// properties (RegistProperty) that the reader sets from the objects it is given by name.
	/// </summary>
	public class Panel : UIFrame
	{
		private List<UIFrame> m_children = new List<UIFrame>();
		private Dictionary<string, Action<object>> m_properties = new Dictionary<string, Action<object>>();

		public void RegistProperty<T>(string name, ModifyProperty<T> prop)
		{
			m_properties[name] = delegate(object value)
			{
				if (value is T)
					prop.Value = (T)value;
			};
		}

		public override List<UIFrame> Children
		{
			get { return new List<UIFrame>(m_children); }
		}

		public override void ReadXml(XmlElement node, Dictionary<string, object> props)
		{
			foreach (KeyValuePair<string, Action<object>> prop in m_properties)
				if (props.ContainsKey(prop.Key))
					prop.Value(props[prop.Key]);
			base.ReadXml(node, props);
		}

		protected override void AddChild(UIFrame child, XmlElement childNode)
		{
			m_children.Add(child);
			child.Parent = this;
		}

		public override void Reorder(Rect area)
		{
			base.Reorder(area);
			foreach (UIFrame child in m_children)
				child.Reorder(area);
		}
	}
}
