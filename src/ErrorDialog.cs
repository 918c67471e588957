using System;
using UnityEngine;

/// <summary>
/// The dialog of ErrorMgr: a title, the message and one button. The button (and the close button)
/// closes the error; the button then runs its action. A locked dialog cannot be closed, and its
/// button waits for the lock's end time.
/// </summary>
[Serializable]
public class ErrorDialog : PopMenu
{
	public Label m_msg;
	public Button btnConfirm;

	private Action confirmFunc;
	private bool locked;
	private long lockEndTime;

	public override void Init()
	{
		base.Init();
		m_msg.mystyle.wordWrap = true;
		m_msg.mystyle.alignment = TextAnchor.MiddleCenter;
		title.mystyle.alignment = TextAnchor.MiddleCenter;
	}

	/// <summary>
	/// size: width and height of the dialog, centred on the screen (560 x 360 when empty).
	/// </summary>
	public virtual void SetContent(string titleTxt, string msg, bool closeAble, Rect size)
	{
		float w = size.width > 0 ? size.width : 560;
		float h = size.height > 0 ? size.height : 360;
		rect = new Rect((MenuMgr.SCREEN_WIDTH - w) / 2, (MenuMgr.SCREEN_HEIGHT - h) / 2, w, h);
		resetLayout();
		title.txt = titleTxt;
		title.rect = new Rect(0, 30, w, 50);
		m_msg.txt = msg;
		m_msg.rect = new Rect(40, 80, w - 80, h - 190);
		btnConfirm.rect = new Rect((w - 200) / 2, h - 100, 200, 70);
		btnClose.SetVisible(closeAble);
		btnConfirm.SetDisabled(false);
		locked = false;
	}

	/// <summary>
	/// The button's text ("OK" when empty) and what it runs after closing the error.
	/// </summary>
	public virtual void setAction(string btnTxt, Action onConfirm)
	{
		btnConfirm.txt = string.IsNullOrEmpty(btnTxt) ? Datas.getArString("Common.OK_Button") : btnTxt;
		btnConfirm.OnClick = new Action<object>(OnConfirm);
		confirmFunc = onConfirm;
	}

	/// <summary>
	/// Locks the dialog up to endTime (server unix time): no close button, and the button does
	/// nothing until then.
	/// </summary>
	public virtual void lockScreen(bool lockIt, long endTime)
	{
		locked = lockIt;
		lockEndTime = endTime;
		btnClose.SetVisible(!lockIt);
	}

	private bool IsLocked()
	{
		return locked && GameMain.unixtime() < lockEndTime;
	}

	private void OnConfirm(object param)
	{
		if (IsLocked())
			return;
		Action func = confirmFunc;
		close();
		if (func != null)
			func();
	}

	public override void close()
	{
		ErrorMgr.instance().PopError();
	}

	public override void FixedUpdate()
	{
		btnConfirm.SetDisabled(IsLocked());
	}

	public override void DrawItem()
	{
		m_msg.Draw();
		btnConfirm.Draw();
	}
}
