using System;
using System.Collections.Generic;
using Boo.Lang;
using UnityEngine;

/// <summary>
/// Messages for the player, shown one at a time in an ErrorDialog over every screen (GameMain
/// draws it). Errors pushed while one is shown wait in turn. The dialog's button closes the error,
/// brings up the next and runs the error's callable (a retry, a restart...).
/// </summary>
[Serializable]
public class ErrorMgr
{
	private class ErrorInfo
	{
		public string title;
		public string msg;
		public bool closeAble;
		public string btnText;
		public ICallable func;
		public Rect size;
	}

	private static ErrorMgr singleton;

	public ErrorDialog m_errorDialog;
	private List<ErrorInfo> waiting = new List<ErrorInfo>();
	private ErrorInfo shown;

	/// <summary>
	/// Null until GameMain's ErrorMgr is initialised.
	/// </summary>
	public static ErrorMgr instance()
	{
		return singleton;
	}

	public void Init()
	{
		singleton = this;
		m_errorDialog.Init();
	}

	public void PushError(string title, string msg)
	{
		PushError(title, msg, true, null, null);
	}

	/// <summary>
	/// closeAble: the dialog has a close button (closing runs nothing). btnText: the button's text,
	/// "OK" when empty. size: the dialog's width and height (empty: the default).
	/// </summary>
	public void PushError(string title, string msg, bool closeAble, string btnText, ICallable func, Rect size = default(Rect))
	{
		ErrorInfo e = new ErrorInfo();
		e.title = title;
		e.msg = msg;
		e.closeAble = closeAble;
		e.btnText = btnText;
		e.func = func;
		e.size = size;
		if (shown == null)
			Show(e);
		else
			waiting.Add(e);
	}

	/// <summary>
	/// Shows this error at once; the one it covers comes back first after it.
	/// </summary>
	public void ForcePushError(string title, string msg)
	{
		if (shown != null)
			waiting.Insert(0, shown);
		shown = null;
		PushError(title, msg);
	}

	/// <summary>
	/// Closes the error shown and brings up the next one.
	/// </summary>
	public void PopError()
	{
		shown = null;
		if (waiting.Count > 0)
		{
			ErrorInfo e = waiting[0];
			waiting.RemoveAt(0);
			Show(e);
		}
	}

	private void Show(ErrorInfo e)
	{
		shown = e;
		m_errorDialog.SetContent(e.title, e.msg, e.closeAble, e.size);
		m_errorDialog.setAction(e.btnText, e.func == null ? null : new Action(delegate { e.func.Call(new object[0]); }));
	}

	public bool IsShowError()
	{
		return shown != null;
	}

	public bool IsShow()
	{
		return IsShowError();
	}

	public void Draw()
	{
		if (shown != null)
			m_errorDialog.Draw();
	}

	public void FixedUpdate()
	{
		if (shown != null)
			m_errorDialog.FixedUpdate();
	}
}
