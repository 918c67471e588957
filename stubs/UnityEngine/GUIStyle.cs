// The engine's plain stand-in (UnityEngine): GUIStyle, GUIStyleState, RectOffset, GUIContent, GUISkin (no fonts: sizes are estimated).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[Serializable]
	public class GUIStyleState
	{
		public Texture2D background;
		public Color textColor = Color.black;
	}

	[Serializable]
	public class RectOffset
	{
		public int left, right, top, bottom;
		public RectOffset() { }
		public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
		public int horizontal { get { return left + right; } }
		public int vertical { get { return top + bottom; } }
		internal RectOffset Copy() { return new RectOffset(left, right, top, bottom); }
	}

	[Serializable]
	public class GUIStyle
	{
		public string name = "";
		public GUIStyleState normal = new GUIStyleState(), hover = new GUIStyleState(), active = new GUIStyleState(), onNormal = new GUIStyleState();
		public RectOffset border = new RectOffset(), padding = new RectOffset(), overflow = new RectOffset();
		public Font font;
		public int fontSize;
		public FontStyle fontStyle;
		public TextAnchor alignment;
		public bool wordWrap;
		public TextClipping clipping;
		public Vector2 contentOffset;

		public GUIStyle() { }
		public GUIStyle(GUIStyle other)
		{
			name = other.name;
			normal = Copy(other.normal); hover = Copy(other.hover); active = Copy(other.active); onNormal = Copy(other.onNormal);
			border = other.border.Copy(); padding = other.padding.Copy(); overflow = other.overflow.Copy();
			font = other.font; fontSize = other.fontSize; fontStyle = other.fontStyle; alignment = other.alignment;
			wordWrap = other.wordWrap; clipping = other.clipping; contentOffset = other.contentOffset;
		}

		static GUIStyleState Copy(GUIStyleState s) { GUIStyleState c = new GUIStyleState(); c.background = s.background; c.textColor = s.textColor; return c; }

		public static GUIStyle none { get { return new GUIStyle(); } }

		// No fonts: a glyph is taken as 0.55 of the font size wide and a line as 1.2 of it high (size 0 is 14).
		float Size { get { return fontSize > 0 ? fontSize : 14; } }
		public float lineHeight { get { return (float)Math.Round(Size * 1.2f); } }
		float TextWidth(string line) { return (float)Math.Ceiling(line.Length * Size * 0.55f); }

		public Vector2 CalcSize(GUIContent content)
		{
			string text = content == null || content.text == null ? "" : content.text;
			string[] lines = text.Split('\n');
			float w = 0;
			foreach (string l in lines) w = Math.Max(w, TextWidth(l));
			float h = lines.Length * lineHeight;
			if (content != null && content.image != null) { w += content.image.width; h = Math.Max(h, content.image.height); }
			return new Vector2(w + padding.horizontal, h + padding.vertical);
		}

		/// <summary>
		/// Wrapping is estimated from text width alone, not broken at spaces as Unity does. A
		/// 20-character line at fontSize 20 is ceil(20 × 20 × 0.55) = 220 wide, so in a 100-wide
		/// box with no padding it takes 3 lines of 24, height 72.
		/// </summary>
		public float CalcHeight(GUIContent content, float width)
		{
			if (!wordWrap) return CalcSize(content).y;
			float inner = Math.Max(1, width - padding.horizontal);
			int lines = 0;
			foreach (string l in (content == null || content.text == null ? "" : content.text).Split('\n'))
				lines += Math.Max(1, (int)Math.Ceiling(TextWidth(l) / inner));
			return lines * lineHeight + padding.vertical;
		}

		public void CalcMinMaxWidth(GUIContent content, out float minWidth, out float maxWidth) { minWidth = maxWidth = CalcSize(content).x; }
		public override string ToString() { return "GUIStyle '" + name + "'"; }
	}

	[Serializable]
	public class GUIContent
	{
		public string text = "";
		public Texture image;
		public string tooltip = "";

		public GUIContent() { }
		public GUIContent(string text) { this.text = text; }
		public GUIContent(Texture image) { this.image = image; }
		public GUIContent(string text, Texture image) { this.text = text; this.image = image; }
		public GUIContent(string text, string tooltip) { this.text = text; this.tooltip = tooltip; }
		public GUIContent(Texture image, string tooltip) { this.image = image; this.tooltip = tooltip; }
		public GUIContent(string text, Texture image, string tooltip) { this.text = text; this.image = image; this.tooltip = tooltip; }
		public GUIContent(GUIContent src) { text = src.text; image = src.image; tooltip = src.tooltip; }
	}

	/// <summary>
	/// This skin holds no styles; Unity's GUISkin carries the label, button, box and other control
	/// styles.
	/// </summary>
	public class GUISkin : ScriptableObject { }
}
