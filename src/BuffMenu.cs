/*
 * A pop-up menu that lists active buffs in a scroll list and can open a detail sub-page for one
 * buff on top of it. OnPush fills the list from BuffAndAlert and registers handleUpdateBuff as its
 * update callback. That callback rebuilds whichever page is open, chosen by the two open flags.
 * pushSubMenu and popSubMenu push and pop the sub-page on the same navigator whose root is the
 * list. Init sets the static instance, and a restart callback registered with GameMain clears it.
 */
using System;
using UnityEngine;
using Array = UnityScript.Lang.Array;

[Serializable]
public class BuffMenu : PopMenu
{
	public ScrollList scrollList;
	public BuffListItem item;
	public Label divideLine;

	public BuffSubMenu buffSubmenu;
	
	/// <summary>
	/// Navigation stack rooted at the scroll list; the sub-menu is pushed over it and popped back
	/// off.
	/// </summary>
	private NavigatorController controller;

	[NonSerialized]
	static BuffMenu g_instance;
	
	#region
	public static BuffMenu instance{
		get{
			return g_instance;	
		}
	}
	#endregion
	
	/// <summary>
	/// Read by handleUpdateBuff to choose which page to rebuild; OnPop clears both.
	/// </summary>
	bool isBuffMenuOpen = false;
	bool isSubBuffMenuOpen = false;

	public override NavigatorController getmyNacigator (){
		return controller;	
	}
	
	public override void Init(){
		base.Init();
		
		btnClose.Init();
		btnClose.OnClick = handleBack;
		
		title.Init();
		
		divideLine.Init();
		divideLine.setBackground("between line", TextureType.DECORATION );
		
		item.Init();
		scrollList.Init(item);
		
		buffSubmenu.Init();
		
		controller = new NavigatorController();
		controller.Init();
		controller.push(scrollList);
		
		g_instance = this;
		// After a game restart, instance returns null until Init runs again.
		GameMain.instance().resgisterRestartFunc(new CompilerGenerated.ObjectFunc(delegate() {
			g_instance = null;
			return null;
		}));
	}
	
	public override void DrawItem ()
	{
		divideLine.Draw();
		controller.DrawItems();	
	}
	
	private void handleBack(){
		MenuMgr.getInstance().PopMenu("BuffMenu");
	}
	
	public override void Update ()
	{
		controller.u_Update();
		BuffAndAlert.instance().update();
	}
	
	public override void FixedUpdate ()
	{
		controller.u_FixedUpdate();	
	}
	
	public override void OnPush(object param)//虚函数，弹出界面
	{
		Array arrayItems = BuffAndAlert.instance().getArrayForScrollList();
		scrollList.SetData(arrayItems);
		scrollList.ResetPos();
		title.txt = Datas.getArString("Common.Buff");
		
		// Shop data is requested only while the shop marks it for update.
		if(Shop.instance().updateShop) Shop.instance().getShopData(null);
		
		isBuffMenuOpen = true;
		// Replaces any earlier handler. Because OnPop clears isBuffMenuOpen, buff updates arriving
		// after the menu closes change nothing.
		BuffAndAlert.instance().handleBuffUpdate = new CompilerGenerated.NoArgHandler(handleUpdateBuff);
	}
	
	private void handleUpdateBuff(){
		if(isBuffMenuOpen){
			if(isSubBuffMenuOpen) buffSubmenu.resetSubmenuPage();//sub menu
			else  resetMenuPage();//BuffMenu	
		}
	}
	
	public virtual void resetMenuPage(){
		Array arrayItems = BuffAndAlert.instance().getArrayForScrollList();
		scrollList.SetData(arrayItems);
	}
	
	public override void OnPop ()
	{
		base.OnPop();
		// Unwinds any pushed sub-page so the next push starts from the list.
		if(controller.uiNumbers > 0) controller.pop2Root();
		
		isBuffMenuOpen = false;
		isSubBuffMenuOpen = false;
	}
	
	public override void OnPopOver ()
	{
		scrollList.Clear();
		buffSubmenu.OnPopOver();
	}
	
	//sub BuffMenu
	public virtual void pushSubMenu(object _data){
		buffSubmenu.setData(_data);
		controller.push(buffSubmenu);
		isSubBuffMenuOpen = true;
	}

	/// <summary>
	/// Pass true to rebuild the list from BuffAndAlert, as the sub-menu back button does; the item
	/// use paths pass false.
	/// </summary>
	public virtual void popSubMenu(bool _resetPage){
		controller.pop();
		isSubBuffMenuOpen = false;
		if(_resetPage) resetMenuPage();
	}
}
