// The engine's plain stand-in (UnityEngine): Input, fed by the start (mouse, touch from the mouse, keys, typed text), and the on-screen keyboard.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		// A fed step; the player loop applies one a frame, in the order they were fed.
		class Step
		{
			public Vector2 pos;
			public int press; // 1 press, -1 release, 0 move only
			public KeyCode key;
			public string text;
			public bool hasPos;
		}

		static Queue<Step> steps = new Queue<Step>();
		internal static Vector2 guiMouse; // top-left origin, screen pixels
		static bool held, down, up;
		static KeyCode keyDown = KeyCode.None;
		static Touch[] m_touches = new Touch[0];

		// ---- feeding (the start and tests); positions are in GUI coordinates: pixels, origin top-left ----
		public static void MoveMouse(float x, float y) { Feed(x, y, 0); }
		public static void PressMouse(float x, float y) { Feed(x, y, 1); }
		public static void ReleaseMouse(float x, float y) { Feed(x, y, -1); }
		// Press in one frame, release in the next: what a tap or click gives.
		public static void Click(float x, float y) { PressMouse(x, y); ReleaseMouse(x, y); }
		public static void Click(Vector2 p) { Click(p.x, p.y); }
		public static void PressKey(KeyCode key) { Step s = new Step(); s.key = key; steps.Enqueue(s); }
		// Characters for the focused GUI text field and the open on-screen keyboard; '\b' erases, '\n' closes the keyboard as done.
		public static void TypeText(string text) { Step s = new Step(); s.text = text; steps.Enqueue(s); }
		public static int pendingSteps { get { return steps.Count; } }

		static void Feed(float x, float y, int press)
		{
			Step s = new Step();
			s.pos = new Vector2(x, y); s.hasPos = true; s.press = press;
			steps.Enqueue(s);
		}

		internal static void Reset()
		{
			steps.Clear();
			held = down = up = false;
			keyDown = KeyCode.None;
			m_touches = new Touch[0];
		}

		// Applies the next fed step and gives the GUI events it makes.
		internal static List<Event> BeginFrame()
		{
			List<Event> events = new List<Event>();
			down = up = false;
			keyDown = KeyCode.None;
			Vector2 before = guiMouse;
			if (steps.Count > 0)
			{
				Step s = steps.Dequeue();
				if (s.hasPos) guiMouse = s.pos;
				if (s.press == 1 && !held) { held = down = true; events.Add(MouseEvent(EventType.MouseDown)); }
				else if (s.press == -1 && held) { held = false; up = true; events.Add(MouseEvent(EventType.MouseUp)); }
				else if (s.hasPos && held && guiMouse != before) events.Add(MouseEvent(EventType.MouseDrag));
				if (s.key != KeyCode.None)
				{
					keyDown = s.key;
					Event e = new Event();
					e.type = EventType.KeyDown; e.keyCode = s.key; e.screenMouse = guiMouse;
					e.character = s.key == KeyCode.Return ? '\n' : s.key == KeyCode.Backspace ? '\b' : '\0';
					events.Add(e);
					if (s.key == KeyCode.Return) TouchScreenKeyboard.Type("\n");
				}
				if (s.text != null)
				{
					foreach (char c in s.text)
					{
						Event e = new Event();
						e.type = EventType.KeyDown; e.character = c; e.screenMouse = guiMouse;
						e.keyCode = c == '\b' ? KeyCode.Backspace : c == '\n' ? KeyCode.Return : KeyCode.None;
						events.Add(e);
					}
					TouchScreenKeyboard.Type(s.text);
				}
			}
			// One touch follows the mouse button, as a finger on the device.
			if (held || up)
			{
				Touch t = new Touch();
				t.position = mousePosition;
				t.phase = down ? TouchPhase.Began : up ? TouchPhase.Ended : guiMouse != before ? TouchPhase.Moved : TouchPhase.Stationary;
				m_touches = new Touch[] { t };
			}
			else m_touches = new Touch[0];
			return events;
		}

		static Event MouseEvent(EventType type)
		{
			Event e = new Event();
			e.type = type; e.screenMouse = guiMouse;
			return e;
		}

		// ---- Unity's reading side ----
		public static Vector3 mousePosition { get { return new Vector3(guiMouse.x, Screen.height - guiMouse.y, 0); } }
		public static bool GetMouseButton(int button) { return button == 0 && held; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
		public static bool GetKeyDown(KeyCode key) { return key != KeyCode.None && keyDown == key; }
		public static int touchCount { get { return m_touches.Length; } }
		public static Touch[] touches { get { return (Touch[])m_touches.Clone(); } }
	}

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	public class TouchScreenKeyboard
	{
		internal static TouchScreenKeyboard current;
		public static bool hideInput;
		public static bool visible { get { return current != null && current.active; } }

		public string text;
		public bool active, done;

		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType = TouchScreenKeyboardType.Default, bool autocorrection = true, bool multiline = false, bool secure = false, bool alert = false, string textPlaceholder = "")
		{
			if (current != null) current.active = false;
			current = new TouchScreenKeyboard();
			current.text = text ?? "";
			current.active = true;
			return current;
		}

		internal static void Type(string s)
		{
			TouchScreenKeyboard k = current;
			if (k == null || !k.active) return;
			foreach (char c in s)
			{
				if (c == '\n') { k.done = true; k.active = false; break; }
				if (c == '\b') { if (k.text.Length > 0) k.text = k.text.Substring(0, k.text.Length - 1); }
				else k.text += c;
			}
		}
	}
}
