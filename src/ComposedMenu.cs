using System;
using UnityEngine;

/// <summary>
/// A menu of tabs under a menu head: titleTab picks which of tabArray is shown. A sub menu pushed
/// with PushSubMenu covers the tabs until it is popped; its OnPopOver comes in the next Update.
/// </summary>
[Serializable]
public class ComposedMenu : Menu
{
	public enum State
	{
		Normal,
		SubMenu
	}

	public MenuHead menuHead;
	public ToolBar titleTab;
	[NonSerialized]
	public UIObject[] tabArray;
	public int selectedTab;
	// The tab drawn last; a different one closes the open sub menus.
	protected int lastTab;
	[NonSerialized]
	public State curState = State.Normal;
	[NonSerialized]
	public UnityScript.Lang.Array subMenuStack = new UnityScript.Lang.Array();
	private UnityScript.Lang.Array poppedSubMenus = new UnityScript.Lang.Array();

	public override void Init()
	{
		Init(true);
	}

	/// <summary>
	/// With bindTitleTab false the subclass sets titleTab.indexChangedFunc itself; otherwise the
	/// handler keeps selectedTab in step with titleTab.SelectTab.
	/// </summary>
	public virtual void Init(bool bindTitleTab)
	{
		base.Init();
		menuHead.Init();
		titleTab.Init();
		if (bindTitleTab)
			titleTab.indexChangedFunc = OnTitleTabChanged;
		selectedTab = 0;
		lastTab = 0;
		subMenuStack = new UnityScript.Lang.Array();
		curState = State.Normal;
	}

	private void OnTitleTabChanged(int index)
	{
		selectedTab = index;
	}

	public override void OnPush(object param)
	{
		base.OnPush(param);
		ClearMenuStack();
	}

	public override void Update()
	{
		menuHead.Update();
		PopOverSubMenus();
	}

	/// <summary>
	/// OnPopOver of the sub menus popped since: they are gone once the frame of their pop is over (as
	/// MenuMgr's menus are once their transition ends).
	/// </summary>
	protected void PopOverSubMenus()
	{
		while (poppedSubMenus.length > 0)
			(poppedSubMenus.Shift() as Menu).OnPopOver();
	}

	public virtual void PushSubMenu(Menu subMenu, object param)
	{
		subMenuStack.Push(subMenu);
		curState = State.SubMenu;
		subMenu.SetVisible(true);
		subMenu.SetDisabled(false);
		subMenu.OnPush(param);
	}

	public virtual void PopSubMenu()
	{
		if (subMenuStack.length == 0)
			return;
		Menu subMenu = subMenuStack.Pop() as Menu;
		subMenu.OnPop();
		poppedSubMenus.Push(subMenu);
		if (subMenuStack.length == 0)
			curState = State.Normal;
	}

	public void ClearMenuStack()
	{
		while (subMenuStack.length > 0)
			PopSubMenu();
		curState = State.Normal;
	}

	public override void DrawBackground()
	{
		menuHead.Draw();
		if (Event.current.type != EventType.Repaint)
			return;
		DrawMiddleBg();
		frameTop.Draw();
	}

	public override void DrawTitle()
	{
		selectedTab = titleTab.Draw();
		if (lastTab != selectedTab)
		{
			ClearMenuStack();
			lastTab = selectedTab;
		}
	}

	/// <summary>
	/// Draws the top sub menu, or else the selected tab.
	/// </summary>
	public override void DrawItem()
	{
		if (subMenuStack.length > 0)
			(subMenuStack[subMenuStack.length - 1] as Menu).Draw();
		else if (tabArray != null && selectedTab >= 0 && selectedTab < tabArray.Length && tabArray[selectedTab])
			tabArray[selectedTab].Draw();
	}
}
