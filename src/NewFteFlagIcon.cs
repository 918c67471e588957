/*
 * Draws a flag icon centred on one tab of a traced toolbar and calls a stored delegate when the
 * icon is touched. SetTraceObject registers the icon with NewFteDisplayMgr, SetTraceToolbarIndex
 * chooses the tab, and GetTraceRect positions the label from the toolbar's rect.
 */
using System;
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class NewFteFlagIcon : UIObject
{
	public Label iconLabel;

	private UIObject uiObject;

	private int tabIndex;

	private ICallable touchDoneDel;

	public NewFteFlagIcon()
	{
		tabIndex = -1;
	}

	public override void Init()
	{
		base.Init();
		// The label's screen rect must be computed so that Update can hit-test touches against it.
		iconLabel.NeedScreenRect = true;
		InitVariables();
	}

	private void InitVariables()
	{
		tabIndex = -1;
		uiObject = null;
	}

	public override int Draw()
	{
		if (!visible)
		{
			return 0;
		}
		base.prot_calcScreenRect();
		iconLabel.Draw();
		return 0;
	}

	public override void Update()
	{
		if (!visible)
		{
			return;
		}
		if (NewFteDisplayMgr.IsTouched())
		{
			Vector2 curTouchPos = Input.mousePosition;
			// Input.mousePosition counts y from the bottom of the screen; flipping it matches the
			// top-down screen rect.
			curTouchPos.y = Screen.height - curTouchPos.y;
			if (iconLabel.ScreenRect.Contains(curTouchPos) && null != touchDoneDel)
			{
				touchDoneDel.Call(new object[0]);
			}
		}
	}

	public virtual void SetTraceObject(UIObject uiObj)
	{
		if (null == uiObj)
		{
			return;
		}
		uiObject = uiObj;
		NewFteDisplayMgr.Instance().AddTracerGetRect(uiObj, this);
	}

	public virtual void SetTraceToolbarIndex(int index)
	{
		tabIndex = index;
	}

	private void GetTraceRect(Rect traceRect)
	{
		if (null != uiObject && uiObject as ToolBar)
		{
			CalcTraceToolbar(uiObject as ToolBar, traceRect);
		}
	}

	private void CalcTraceToolbar(ToolBar toolbar, Rect traceRect)
	{
		// Example: a width of 300, three tabs and a gap of 2 give (300-4)/3 = 98 after truncation.
		// Tab 1 then starts at x+100 and its centre is at x+149, where the icon is centred. An
		// index of -1 leaves the icon where it is.
		if (tabIndex == -1)
		{
			return;
		}
		int gap = 2;
		int singleTabWidth = (int)((traceRect.width - (float)(gap * (Extensions.get_length(toolbar.toolbarStrings) - 1))) / (float)Extensions.get_length(toolbar.toolbarStrings));
		float tabCenterX = traceRect.x + (float)((float)tabIndex * singleTabWidth) + (float)(tabIndex * gap);
		Vector2 tabCenter = new Vector2(tabCenterX + 0.5f * (float)singleTabWidth, traceRect.y + 0.5f * traceRect.height);
		iconLabel.rect.x = tabCenter.x - 0.5f * iconLabel.rect.width;
		iconLabel.rect.y = tabCenter.y - 0.5f * iconLabel.rect.height;
	}

	public virtual void SetDoneDelegate(ICallable del)
	{
		touchDoneDel = del;
	}
}
