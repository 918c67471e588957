using System.Collections.Generic;
using System.Xml;
using UnityEngine;

namespace UILayout
{
	/// <summary>
	/// A table of cells: each column and row has a size (Col, Row), fixed or a share of what the fixed
	/// ones leave, and each cell holds one frame (AddItem). A file gives the sizes as Cols="120,*" and
	/// Rows="..." and places child nodes with Grid.Column and Grid.Row.
	/// </summary>
	public class Grid : UIFrame
	{
		private UISize[] m_cols;
		private UISize[] m_rows;
		private UIFrame[,] m_cells;

		public Grid() : this(1, 1)
		{
		}

		public Grid(int cols, int rows)
		{
			m_cols = priv_sizes(new string[cols]);
			m_rows = priv_sizes(new string[rows]);
			m_cells = new UIFrame[cols, rows];
		}

		/// <summary>
		/// A size left out is a share ("*").
		/// </summary>
		private static UISize[] priv_sizes(string[] texts)
		{
			UISize[] sizes = new UISize[texts.Length];
			for (int i = 0; i < texts.Length; i++)
				sizes[i] = UISize.Parse(string.IsNullOrEmpty(texts[i]) ? "*" : texts[i]);
			return sizes;
		}

		public UISize Col(int index)
		{
			return m_cols[index];
		}

		public UISize Row(int index)
		{
			return m_rows[index];
		}

		/// <summary>
		/// Puts item in the cell, in place of what was there; null empties the cell.
		/// </summary>
		public void AddItem(UIFrame item, uint col, uint row)
		{
			m_cells[col, row] = item;
			if (item != null)
				item.Parent = this;
		}

		public override List<UIFrame> Children
		{
			get
			{
				List<UIFrame> children = new List<UIFrame>();
				foreach (UIFrame cell in m_cells)
					if (cell != null)
						children.Add(cell);
				return children;
			}
		}

		public override void ReadXml(XmlElement node, Dictionary<string, object> props)
		{
			m_cols = priv_sizes(node.GetAttribute("Cols").Split(','));
			m_rows = priv_sizes(node.GetAttribute("Rows").Split(','));
			m_cells = new UIFrame[m_cols.Length, m_rows.Length];
			base.ReadXml(node, props);
		}

		protected override void AddChild(UIFrame child, XmlElement childNode)
		{
			AddItem(child, (uint)_Global.INT32(childNode.GetAttribute("Grid.Column")), (uint)_Global.INT32(childNode.GetAttribute("Grid.Row")));
		}

		public override void Reorder(Rect area)
		{
			base.Reorder(area);
			float[] widths = priv_split(m_cols, area.width);
			float[] heights = priv_split(m_rows, area.height);
			float x = area.x;
			for (int c = 0; c < m_cols.Length; c++)
			{
				float y = area.y;
				for (int r = 0; r < m_rows.Length; r++)
				{
					if (m_cells[c, r] != null)
						m_cells[c, r].Reorder(new Rect(x, y, widths[c], heights[r]));
					y += heights[r];
				}
				x += widths[c];
			}
		}

		/// <summary>
		/// Fixed sizes first; the shares split what is left evenly.
		/// </summary>
		private static float[] priv_split(UISize[] sizes, float total)
		{
			float rest = total;
			int stars = 0;
			foreach (UISize size in sizes)
			{
				if (size.Star)
					stars++;
				else
					rest -= size.Value;
			}
			float[] result = new float[sizes.Length];
			for (int i = 0; i < sizes.Length; i++)
			{
				result[i] = sizes[i].Star ? Mathf.Max(0, rest) / stars : sizes[i].Value;
				sizes[i].Min = (uint)result[i];
			}
			return result;
		}
	}
}
