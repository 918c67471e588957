// The engine's plain stand-in (UnityEngine): immediate-mode GUI that draws nothing, records the text of each control, and answers fed input.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class GUI
	{
		public static Color color = Color.white;
		public static int depth;
		public static string tooltip = "";
		public static Matrix4x4 matrix = Matrix4x4.identity;
		static GUISkin m_skin, defaultSkin = new GUISkin();
		public static GUISkin skin { get { return m_skin ?? defaultSkin; } set { m_skin = value; } }

		internal static bool recording;
		internal static Rect? hot, focus;
		// Groups and scroll views: offset of local coordinates and clip rect, both before GUI.matrix.
		static Stack<KeyValuePair<Vector2, Rect>> groups = new Stack<KeyValuePair<Vector2, Rect>>();
		static Vector2 offset;
		static Rect clip = new Rect(-1e6f, -1e6f, 2e6f, 2e6f);

		// Unity resets the GUI state before each OnGUI.
		internal static void BeginCall(int scriptDepth)
		{
			matrix = Matrix4x4.identity;
			color = Color.white;
			m_skin = null;
			depth = scriptDepth;
			tooltip = "";
			groups.Clear();
			offset = Vector2.zero;
			clip = new Rect(-1e6f, -1e6f, 2e6f, 2e6f);
		}

		internal static Vector2 ScreenToLocal(Vector2 screen) { return (Vector2)matrix.inverse.MultiplyPoint3x4(screen) - offset; }
		internal static Vector2 LocalToScreen(Vector2 local) { return matrix.MultiplyPoint3x4(local + offset); }

		internal static Rect ToScreen(Rect r)
		{
			Vector2 a = LocalToScreen(new Vector2(r.xMin, r.yMin)), b = LocalToScreen(new Vector2(r.xMax, r.yMax));
			return Rect.MinMaxRect(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Max(a.x, b.x), Math.Max(a.y, b.y));
		}

		static bool Hit(Rect r)
		{
			Event e = Event.current;
			if (e == null) return false;
			Vector2 p = matrix.inverse.MultiplyPoint3x4(e.screenMouse);
			return clip.Contains(p) && r.Contains(p - offset);
		}

		static void Record(string kind, Rect r, string text)
		{
			if (recording && Event.current != null && Event.current.type == EventType.Repaint)
			{
				DrawnControl d = new DrawnControl();
				d.kind = kind; d.text = text ?? ""; d.rect = ToScreen(r);
				PlayerLoop.drawn.Add(d);
			}
		}

		static void Record(string kind, Rect r, GUIContent c)
		{
			if (c != null && !string.IsNullOrEmpty(c.tooltip) && Hit(r)) tooltip = c.tooltip;
			Record(kind, r, c == null ? "" : c.text);
		}

		// Unity's button: MouseDown inside makes it hot, MouseUp inside the hot one is the click.
		static bool Clicked(Rect r)
		{
			Event e = Event.current;
			if (e == null) return false;
			if (e.type == EventType.MouseDown && Hit(r)) { hot = ToScreen(r); e.Use(); return false; }
			if (e.type == EventType.MouseUp && hot == ToScreen(r))
			{
				hot = null;
				e.Use();
				return Hit(r);
			}
			return false;
		}

		public static void Label(Rect position, string text) { Record("Label", position, text); }
		public static void Label(Rect position, Texture image) { Record("Label", position, ""); }
		public static void Label(Rect position, GUIContent content) { Record("Label", position, content); }
		/// <summary>
		/// Every control in this class ignores its GUIStyle argument; Unity draws and measures the
		/// control with it.
		/// </summary>
		public static void Label(Rect position, string text, GUIStyle style) { Record("Label", position, text); }
		public static void Label(Rect position, Texture image, GUIStyle style) { Record("Label", position, ""); }
		public static void Label(Rect position, GUIContent content, GUIStyle style) { Record("Label", position, content); }

		public static bool Button(Rect position, string text) { return Button(position, new GUIContent(text), null); }
		public static bool Button(Rect position, Texture image) { return Button(position, new GUIContent(image), null); }
		public static bool Button(Rect position, GUIContent content) { return Button(position, content, null); }
		public static bool Button(Rect position, string text, GUIStyle style) { return Button(position, new GUIContent(text), style); }
		public static bool Button(Rect position, Texture image, GUIStyle style) { return Button(position, new GUIContent(image), style); }
		public static bool Button(Rect position, GUIContent content, GUIStyle style) { Record("Button", position, content); return Clicked(position); }

		public static bool Toggle(Rect position, bool value, string text) { return Toggle(position, value, new GUIContent(text), null); }
		public static bool Toggle(Rect position, bool value, Texture image) { return Toggle(position, value, new GUIContent(image), null); }
		public static bool Toggle(Rect position, bool value, GUIContent content) { return Toggle(position, value, content, null); }
		public static bool Toggle(Rect position, bool value, string text, GUIStyle style) { return Toggle(position, value, new GUIContent(text), style); }
		public static bool Toggle(Rect position, bool value, Texture image, GUIStyle style) { return Toggle(position, value, new GUIContent(image), style); }
		public static bool Toggle(Rect position, bool value, GUIContent content, GUIStyle style)
		{
			Record("Toggle", position, content);
			return Clicked(position) ? !value : value;
		}

		/// <summary>
		/// Unlike Unity's field, there is no cursor or selection. A typed character is always
		/// appended at the end and Backspace always removes the last one, so typing a, b and then
		/// Backspace into "xy" gives "xya".
		/// </summary>
		public static string TextField(Rect position, string text) { return Edit("TextField", position, text, '\0'); }
		public static string PasswordField(Rect position, string password, char maskChar) { return Edit("PasswordField", position, password, maskChar); }

		// A click focuses the field; typed characters then edit the focused one.
		static string Edit(string kind, Rect r, string text, char mask)
		{
			text = text ?? "";
			Record(kind, r, mask == '\0' ? text : new string(mask, text.Length));
			Event e = Event.current;
			if (e == null) return text;
			if (e.type == EventType.MouseDown && Hit(r)) { focus = ToScreen(r); e.Use(); }
			else if (e.type == EventType.KeyDown && focus == ToScreen(r))
			{
				if (e.character == '\b' || e.keyCode == KeyCode.Backspace) { if (text.Length > 0) text = text.Substring(0, text.Length - 1); }
				else if (e.character >= ' ') text += e.character;
				else return text;
				e.Use();
			}
			return text;
		}

		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue) { return HorizontalSlider(position, value, leftValue, rightValue, null, null); }
		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue, GUIStyle slider, GUIStyle thumb)
		{
			Record("HorizontalSlider", position, "");
			Event e = Event.current;
			if (e == null) return value;
			if ((e.type == EventType.MouseDown && Hit(position)) || (e.type == EventType.MouseDrag && hot == ToScreen(position)))
			{
				if (e.type == EventType.MouseDown) hot = ToScreen(position);
				float t = position.width > 0 ? Mathf.Clamp01((e.mousePosition.x - position.x) / position.width) : 0;
				value = leftValue + (rightValue - leftValue) * t;
				e.Use();
			}
			return value;
		}

		public static void DrawTexture(Rect position, Texture image) { }
		public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords) { }

		public static void BeginGroup(Rect r)
		{
			groups.Push(new KeyValuePair<Vector2, Rect>(offset, clip));
			Rect abs = new Rect(r.x + offset.x, r.y + offset.y, r.width, r.height);
			clip = Rect.MinMaxRect(Math.Max(clip.xMin, abs.xMin), Math.Max(clip.yMin, abs.yMin), Math.Min(clip.xMax, abs.xMax), Math.Min(clip.yMax, abs.yMax));
			offset = abs.position;
		}

		public static void EndGroup()
		{
			if (groups.Count == 0) { Debug.LogError("You are popping more GUIClips than you are pushing. Make sure they are balanced."); return; }
			KeyValuePair<Vector2, Rect> g = groups.Pop();
			offset = g.Key;
			clip = g.Value;
		}
	}

	public static class GUIUtility
	{
		public static Vector2 GUIToScreenPoint(Vector2 guiPoint) { return GUI.LocalToScreen(guiPoint); }
		public static Vector2 ScreenToGUIPoint(Vector2 screenPoint) { return GUI.ScreenToLocal(screenPoint); }
	}

	public class Event
	{
		public EventType type;
		internal Vector2 screenMouse;
		public KeyCode keyCode;
		public char character;

		public static Event current { get; set; }

		// In the coordinates of the GUI code that reads it (GUI.matrix and groups applied), as in Unity.
		public Vector2 mousePosition { get { return GUI.ScreenToLocal(screenMouse); } set { screenMouse = GUI.LocalToScreen(value); } }
		public void Use() { type = EventType.Used; }
	}
}
