using System.Collections.Generic;
using UnityEngine;

namespace UILayout
{
	/// <summary>
	/// Lays out a layout tree on the screen (Reorder), keeps its UI objects (CatchElement) to draw them
	/// in order and to tell whether a screen point falls on one of them.
	/// </summary>
	public class UIElementMgr
	{
		private List<IUIElement> m_elements = new List<IUIElement>();

		public void CatchElement(UIFrame root)
		{
			m_elements.Clear();
			root.CatchElement(m_elements);
		}

		public void Reorder(UIFrame root)
		{
			root.Reorder(new Rect(0, 0, MenuMgr.SCREEN_WIDTH, _Global.ScreenHeight));
		}

		public void Draw()
		{
			foreach (IUIElement element in m_elements)
				element.Draw();
		}

		/// <summary>
		/// pos is a mouse position (pixels from the bottom left of the screen).
		/// </summary>
		public bool IsHitUI(Vector2 pos)
		{
			Vector2 point = GestureManager.AbsoluteVectore2(pos);
			foreach (IUIElement element in m_elements)
				if (element.IsShow && element.rect.Contains(point))
					return true;
			return false;
		}

		/// <summary>
		/// Sets the identity GUI matrix and returns the one in force, for RestoryMatrix.
		/// </summary>
		public static Matrix4x4 ResetMatrix()
		{
			Matrix4x4 matrix = GUI.matrix;
			GUI.matrix = Matrix4x4.identity;
			return matrix;
		}

		public static void RestoryMatrix(Matrix4x4 matrix)
		{
			GUI.matrix = matrix;
		}
	}
}
