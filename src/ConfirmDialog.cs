using System;
using Boo.Lang;
using UnityEngine;

/// <summary>
/// A yes/no popup. MenuMgr.getConfirmDialog hands out a fresh copy (GetNewDialog); the caller sets
/// it up and pushes it with PushConfirmDialog, which calls SetAction. With autoClose a button pops
/// the dialog before calling its callable; without it the OK callable closes the dialog itself,
/// and a button with no callable just closes it.
/// </summary>
[Serializable]
public class ConfirmDialog : PopMenu
{
	public Label m_msg;
	public Button btnConfirm;
	public Button btnCancel;

	protected ICallable okFunc;
	protected ICallable cancelFunc;
	protected bool autoClose;
	// 1: the dialog asks about a build, so it closes itself once a build completes.
	protected int curNotificationType;
	private bool isCopy;

	public override void Init()
	{
		base.Init();
		btnConfirm.OnClick = new Action<object>(OnConfirm);
		btnCancel.OnClick = new Action<object>(OnCancel);
		btnClose.OnClick = new Action<object>(OnCancel);
		curNotificationType = 0;
		setDefaultButtonText();
		setDefautLayout();
	}

	/// <summary>
	/// A copy of this dialog, ready to be set up and pushed; it is destroyed once popped.
	/// </summary>
	public virtual ConfirmDialog GetNewDialog()
	{
		ConfirmDialog dialog = (ConfirmDialog)UnityEngine.Object.Instantiate(this);
		dialog.isCopy = true;
		dialog.Init();
		return dialog;
	}

	public virtual void SetAction(string content, string titleTxt, ICallable okFunc, ICallable cancelFunc, bool autoClose)
	{
		m_msg.txt = content;
		title.txt = titleTxt;
		this.okFunc = okFunc;
		this.cancelFunc = cancelFunc;
		this.autoClose = autoClose;
	}

	public virtual void SetAction(string content, string titleTxt, Action okFunc, Action cancelFunc)
	{
		SetAction(content, titleTxt, okFunc == null ? null : new CallableDelegate(okFunc), cancelFunc == null ? null : new CallableDelegate(cancelFunc), false);
	}

	protected void OnConfirm(object param)
	{
		Answer(okFunc);
	}

	protected void OnCancel(object param)
	{
		Answer(cancelFunc);
	}

	private void Answer(ICallable func)
	{
		if (autoClose || func == null)
			close();
		if (func != null)
			func.Call(new object[0]);
	}

	/// <summary>
	/// The back key answers Cancel, and does nothing while neither Cancel nor the close button is
	/// offered.
	/// </summary>
	public override bool OnBackButton()
	{
		if (btnCancel.isVisible() || btnClose.isVisible())
			OnCancel(null);
		return true;
	}

	public override void handleNotification(string type, object body)
	{
		if (curNotificationType == 1 && type == Constant.Notice.BUILDING_PROGRESS_COMPLETE)
			close();
	}

	public virtual void setCurNotificationType(int type)
	{
		curNotificationType = type;
	}

	public virtual void setButtonText(string confirmTxt, string cancelTxt)
	{
		btnConfirm.txt = confirmTxt;
		btnCancel.txt = cancelTxt;
	}

	public virtual void setDefaultButtonText()
	{
		setButtonText(Datas.getArString("Common.OK_Button"), Datas.getArString("Common.Cancel"));
	}

	public virtual void setDefautLayout()
	{
		SetCancelAble(true);
		SetCloseAble(true);
		setLayout(600, 380);
		setTitleY(60);
		setContentRect(70, 140, 0, 100);
	}

	/// <summary>
	/// Sizes the dialog and centres it on the screen; the buttons sit at its bottom.
	/// </summary>
	public virtual void setLayout(int width, int height)
	{
		rect = new Rect((MenuMgr.SCREEN_WIDTH - width) / 2, (MenuMgr.SCREEN_HEIGHT - height) / 2, width, height);
		resetLayout();
		title.rect.width = width;
		layoutButtons();
	}

	public virtual void setTitleY(int y)
	{
		title.rect.y = y;
	}

	/// <summary>
	/// A width of 0 spans the dialog less x on each side.
	/// </summary>
	public virtual void setContentRect(int x, int y, int width, int height)
	{
		m_msg.rect = new Rect(x, y, width == 0 ? rect.width - 2 * x : width, height);
	}

	public virtual void SetCancelAble(bool able)
	{
		btnCancel.SetVisible(able);
		layoutButtons();
	}

	public virtual void SetCloseAble(bool able)
	{
		btnClose.SetVisible(able);
	}

	/// <summary>
	/// OK and Cancel side by side in the middle, or OK alone in the middle.
	/// </summary>
	private void layoutButtons()
	{
		float w = 200, h = 70, y = rect.height - h - 40;
		if (btnCancel.isVisible())
		{
			btnConfirm.rect = new Rect(rect.width / 2 - w - 15, y, w, h);
			btnCancel.rect = new Rect(rect.width / 2 + 15, y, w, h);
		}
		else
			btnConfirm.rect = new Rect((rect.width - w) / 2, y, w, h);
	}

	public override void DrawItem()
	{
		m_msg.Draw();
		btnConfirm.Draw();
		btnCancel.Draw();
	}

	public override void OnPopOver()
	{
		base.OnPopOver();
		if (isCopy)
			UIObject.TryDestroy(this);
	}
}
