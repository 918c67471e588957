using System.Collections.Generic;
using System.Xml;
using UnityEngine;

namespace UILayout
{
	/// <summary>
	/// A node of a screen layout read from a layout file (XAMLResReader): a Grid, a Panel or a
	/// UIObjContainForLayout that holds the UI objects. Reorder gives each node its area, top-down;
	/// CatchElement collects the UI objects in drawing order.
	/// </summary>
	public class UIFrame
	{
		public string Name;
		public UIFrame Parent;
		public UISize Width = new UISize();
		public UISize Height = new UISize();

		/// <summary>
		/// name is a node's Name, or a path of Names separated by dots, each found below the one
		/// before; the first is this node or the nearest node of that name below it.
		/// </summary>
		public UIFrame FindItem(string name)
		{
			UIFrame found = this;
			string[] parts = name.Split('.');
			for (int i = 0; i < parts.Length && found != null; i++)
				found = found.priv_find(parts[i], i == 0);
			return found;
		}

		private UIFrame priv_find(string name, bool withSelf)
		{
			List<UIFrame> queue = withSelf ? new List<UIFrame> { this } : Children;
			for (int i = 0; i < queue.Count; i++)
			{
				if (queue[i].Name == name)
					return queue[i];
				queue.AddRange(queue[i].Children);
			}
			return null;
		}

		public virtual List<UIFrame> Children
		{
			get { return new List<UIFrame>(); }
		}

		public virtual void Reorder(Rect area)
		{
			Width.Min = (uint)area.width;
			Height.Min = (uint)area.height;
		}

		public virtual void CatchElement(List<IUIElement> elements)
		{
			foreach (UIFrame child in Children)
				child.CatchElement(elements);
		}

		/// <summary>
		/// Reads the node's attributes (Name, Width, Height) and its child nodes.
		/// </summary>
		public virtual void ReadXml(XmlElement node, Dictionary<string, object> props)
		{
			Name = node.GetAttribute("Name");
			if (node.HasAttribute("Width"))
				Width = UISize.Parse(node.GetAttribute("Width"));
			if (node.HasAttribute("Height"))
				Height = UISize.Parse(node.GetAttribute("Height"));
			foreach (XmlNode child in node.ChildNodes)
			{
				XmlElement childNode = child as XmlElement;
				if (childNode != null)
					AddChild(XAMLResReader.ReadFrame(childNode, props), childNode);
			}
		}

		protected virtual void AddChild(UIFrame child, XmlElement childNode)
		{
			throw new XmlException(GetType().Name + " takes no child nodes: " + childNode.Name);
		}
	}
}
