using System;
using Boo.Lang;
using UnityEngine;

/// <summary>
/// A text field edited through the device keyboard. A press opens the keyboard (one field owns it at
/// a time: activeTarget); while it is open each edit goes through filterInputFunc(old, new) and
/// maxChar. The field ends with DT_DONE (done key), DT_HIDE (keyboard hidden) or DT_FOCUSOUT
/// (another field took the keyboard); txt then goes through inputDoneFunc and endInput is told.
/// </summary>
[Serializable]
public class InputText : Label
{
	public const int DT_DONE = 0;
	public const int DT_FOCUSOUT = 1;
	public const int DT_HIDE = 2;

	[NonSerialized]
	public static TouchScreenKeyboard keyboard;
	[NonSerialized]
	public static InputText activeTarget;

	public TouchScreenKeyboardType type = TouchScreenKeyboardType.Default;
	/// <summary>
	/// Hides the device's own input line above the keyboard.
	/// </summary>
	public bool hidInput = true;
	public bool isMultiLine = false;
	/// <summary>
	/// Switches the background between the plain and the active type box.
	/// </summary>
	public bool AutoChangeStatus = true;
	public ICallable handleTextClicked;
	public Func<string, string, string> filterInputFunc;
	public Func<string, string> inputDoneFunc;
	public Action startInput;
	public Action<string> endInput;

	protected bool done = true;
	protected bool lastVisible = false;
	protected bool readEndEnable = false;

	public override int Draw()
	{
		if (!visible)
			return 0;
		SetFont();
		Event e = Event.current;
		if (e == null || e.type == EventType.Repaint)
		{
			if (keyboard != null && TouchScreenKeyboard.visible && activeTarget == this)
			{
				if (keyboard.text != txt)
				{
					txt = filterInput(keyboard.text);
					keyboard.text = txt;
				}
				done = false;
				lastVisible = true;
			}
			GUI.Label(rect, ShownTxt(), mystyle);
		}
		else if (!disabled && GUI.Button(rect, string.Empty, GUIStyle.none))
		{
			inner_Click(true);
		}

		if (!TouchScreenKeyboard.visible && activeTarget == this && lastVisible && !done)
			finishInput(DT_HIDE);
		else if (activeTarget == this && keyboard != null && keyboard.done && !done)
			finishInput(DT_DONE);
		return -1;
	}

	/// <summary>
	/// With readEndEnable a text wider than the field shows its end.
	/// </summary>
	protected override string ShownTxt()
	{
		string s = base.ShownTxt();
		if (!readEndEnable || string.IsNullOrEmpty(s) || mystyle.CalcSize(new GUIContent(s)).x <= rect.width)
			return s;
		while (s.Length > 1 && mystyle.CalcSize(new GUIContent(s)).x > rect.width)
			s = s.Substring(1);
		return s;
	}

	/// <summary>
	/// The field was pressed: it takes the keyboard (ending the field that had it).
	/// </summary>
	protected virtual void inner_Click(bool _bool)
	{
		if (AutoChangeStatus)
			mystyle.normal.background = TextureMgr.instance().LoadTexture("type_box2", TextureType.DECORATION);
		if (activeTarget != this && activeTarget != null)
			activeTarget.finishInput(DT_FOCUSOUT);
		if (keyboard == null || !keyboard.active || activeTarget != this)
		{
			txt = filterInput(txt);
			TouchScreenKeyboard.hideInput = hidInput;
			keyboard = TouchScreenKeyboard.Open(txt, type, true, isMultiLine, false);
			if (handleTextClicked != null)
				handleTextClicked.Call(new object[0]);
		}
		else
		{
			keyboard.text = filterInput(txt);
		}
		activeTarget = this;
		done = false;
		if (startInput != null)
			startInput();
	}

	protected internal virtual void finishInput(int type)
	{
		lastVisible = false;
		done = true;
		if (AutoChangeStatus)
			mystyle.normal.background = TextureMgr.instance().LoadTexture("type_box", TextureType.DECORATION);
		if (activeTarget == this)
			activeTarget = null;
		txt = inputDone(txt);
		if (endInput != null)
			endInput(txt);
	}

	/// <summary>
	/// An edit: at most maxChar characters, then filterInputFunc(old text, new text).
	/// </summary>
	protected virtual string filterInput(string newStr)
	{
		if (newStr == null)
			newStr = string.Empty;
		if (maxChar > 0 && newStr.Length > maxChar)
			newStr = newStr.Substring(0, maxChar);
		if (filterInputFunc != null)
			newStr = filterInputFunc(txt, newStr);
		return newStr;
	}

	protected virtual string inputDone(string str)
	{
		return inputDoneFunc != null ? inputDoneFunc(str) : str;
	}

	public void openKeyboard(bool _bool)
	{
		inner_Click(_bool);
	}

	/// <summary>
	/// Ends the input now, as the done key would, keeping what was typed.
	/// </summary>
	public void setDone()
	{
		if (activeTarget != this)
			return;
		if (keyboard != null)
		{
			txt = filterInput(keyboard.text);
			keyboard.active = false;
		}
		finishInput(DT_DONE);
	}

	public void setKeyboardTxt(string str)
	{
		txt = str;
		if (activeTarget == this && keyboard != null)
			keyboard.text = str;
	}

	public void setKeyboardMultiLine()
	{
		isMultiLine = true;
	}

	public void setReadEndEnable(bool enable)
	{
		readEndEnable = enable;
	}

	public static TouchScreenKeyboard getKeyBoard()
	{
		return keyboard;
	}

	/// <summary>
	/// Closes the keyboard and ends the field that had it.
	/// </summary>
	public static void closeActiveInput()
	{
		if (keyboard != null)
			keyboard.active = false;
		if (activeTarget != null)
			activeTarget.finishInput(DT_FOCUSOUT);
	}

	/// <summary>
	/// A filterInputFunc that keeps only the digits.
	/// </summary>
	public static string FilterInputForNumber(string oldStr, string newStr)
	{
		return _Global.FilterStringToNumberStr(newStr);
	}
}
