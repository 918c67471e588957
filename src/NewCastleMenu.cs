/*
 * A castle building menu with three tabs (details, overview and conquests) switched by a toolbar.
 * tabUI holds the content objects in toolbar order, so the toolbar index selects curUI, and Update
 * runs only the selected tab. OnPush accepts either a BuildingInfo, which opens the details tab,
 * or a HashObject that carries toolbarIndex and infor. It then sets the tab labels and the
 * header's level and prestige, and loads data for the opened tab. Notifications pass building
 * progress and speed-up events to the content objects.
 */
using UnityEngine;
using System;
using Array = UnityScript.Lang.Array;

[Serializable]
public class NewCastleMenu : Menu
{
    public ToolBar toolBar;
    public MenuHead menuHead;
	/// <summary>
	/// Template; when set, Init uses a private copy as menuHead and OnPopOver destroys that copy.
	/// </summary>
	public MenuHead clone_menuHead;
    public ConquerContent conquerContent;
    public StandardBuildingContent standardBuildingContent;
    public OverviewContent overviewContent;
    private Array tabString;
    private Array tabUI;
    private UIObject curUI;
    private Building.BuildingInfo g_buildInfor;
	/// <summary>
	/// Tab last opened through indexChangedFunc or OnPush; getmyNacigator returns the overview
	/// navigator only when this is 1.
	/// </summary>
	private int mCurrentIndex;

	public override void Init()
	{
		if(clone_menuHead != null) menuHead = (MenuHead)Instantiate(clone_menuHead);
        if(menuHead != null) menuHead.Init();
		
		toolBar.Init();
		toolBar.selectedIndex = 0;
		toolBar.indexChangedFunc = indexChangedFunc;
		conquerContent.Init();
		standardBuildingContent.Init();
		overviewContent.Init();
		// This order must match the tab labels set in OnPush and the indices checked in Update.
		tabUI = new UIObject[]{standardBuildingContent, overviewContent, conquerContent};
		curUI = tabUI[0] as UIObject;	
	}

	/// <summary>
	/// Only the overview and conquest tabs load data on switch; the details tab is filled through
	/// UpdateData.
	/// </summary>
	protected virtual void indexChangedFunc(int index)
	{
		curUI = tabUI[index] as UIObject;
		if (index == 1) {
			(curUI as OverviewContent).setData();
			mCurrentIndex = 1;
		}else if (index == 2) {
			(curUI as ConquerContent).setData(g_buildInfor);
			mCurrentIndex = 2;
		}
	}
	
	public override NavigatorController getmyNacigator ()
	{
		if(!curUI) return null;
		OverviewContent content = curUI as OverviewContent;
		if(content == null) return null;
		return mCurrentIndex == 1 ? content.navigatorController : null;
	}
	
	public override void DrawItem ()
	{
        if(curUI) curUI.Draw();
        frameTop.Draw();
        toolBar.Draw();
	}
	#region implemented abstract members of Menu
	public override void DrawBackground ()
	{
		DrawMiddleBg();
	}
	public override void DrawTitle ()
	{
        menuHead.Draw();	
	}
	public override void Update ()
	{
        menuHead.Update();
        if(toolBar.selectedIndex == 1)
		{
			overviewContent.Update();
		}else if (toolBar.selectedIndex == 2) {
			conquerContent.Update();
		}else if (toolBar.selectedIndex == 0) {
			standardBuildingContent.Update();
		}
	}
	#endregion
	
	
	public override void OnPop ()
	{	
        overviewContent.navigatorController.pop3Root();
        // Returns the overview's own navigator and inner toolbar to their first page, so the next
        // opening starts there.
        overviewContent.toolBar.selectedIndex = 0 ; 	            
		standardBuildingContent.rect.y = 150;
		base.OnPop();
	}
	
	public override void OnPopOver ()
	{
		if(clone_menuHead != null && menuHead!= null)
		{
            UIObject.TryDestroy(menuHead);
			menuHead = null;
		}
	    conquerContent.Clear();
    	standardBuildingContent.Clear();
	}
	
	public override void OnPush (object param)
	{
		// Example: a HashObject with toolbarIndex 2 opens the conquests tab and calls
		// ConquerContent.setData with its infor.
		if(param is Building.BuildingInfo){
			g_buildInfor = param as Building.BuildingInfo;
			toolBar.selectedIndex = 0;
		}else{
			HashObject p = param as HashObject;
			toolBar.selectedIndex = _Global.INT32(p["toolbarIndex"].Value);
			g_buildInfor = p["infor"].Value as Building.BuildingInfo;
		}
		
		// The base class receives the BuildingInfo in both cases.
		base.OnPush(g_buildInfor);
		tabString = new string[]{Datas.getArString("Common.Details") as string,
									Datas.getArString("Common.Overview") as string,
									Datas.getArString("Common.Conquests") as string};
		// The toolbar needs a plain string array, so the script array is converted.
		toolBar.toolbarStrings = tabString.ToBuiltin(typeof(string)) as string[];
		standardBuildingContent.rect.y = 156;
		UpdateData(g_buildInfor);
		curUI = tabUI[toolBar.selectedIndex] as UIObject;
		mCurrentIndex = toolBar.selectedIndex;
		if (toolBar.selectedIndex == 1) {
			(curUI as OverviewContent).setData();
		}else if (toolBar.selectedIndex == 2) {
			(curUI as ConquerContent).setData(g_buildInfor);
		}
        SoundMgr.instance().PlayOpenBuildMenu(g_buildInfor.typeId);
	}
	
	
	public override void UpdateData (object buildingInfo)
	{
		g_buildInfor = buildingInfo as Building.BuildingInfo;
		HashObject row = GDS_Building.instance().getPrestigeDataFromRealLv(g_buildInfor.typeId,g_buildInfor.curLevel);
		// The header's level and prestige come from the prestige row for this building type at its
		// current level.
		menuHead.setTitle(Datas.getArString("ModalTitle.Castle"), Convert.ToInt32(row["level"].Value), Convert.ToInt32(row["prestige"].Value));
		//No upgrade in menu,just update data
		standardBuildingContent.UpdateData(g_buildInfor);
	}

	public override void handleNotification (string type, object body)
	{
		switch(type)
		{
		case Constant.Notice.PREVIOUS_PROGRESS_COMPLETE:
			standardBuildingContent.setWaitingFlagTrue();
			break;
		case  Constant.Notice.BUILDING_PROGRESS_COMPLETE:
			handleComplete(body as BuildingQueueMgr.QueueElement);
			break;
		case Constant.Notice.SPEED_WILDER_OK:
     		handleColddownSpeedup(body);
			break;
		}
	}
	
	private void handleColddownSpeedup(object param){
		conquerContent.updateConquerItem(Convert.ToInt32(param));
	}
	
	protected override void handleComplete (BuildingQueueMgr.QueueElement qItem)
	{
		if(g_buildInfor == null || qItem == null) return;
		// A finished queue item at level 0 for this building's slot closes the menu. Any other
		// completion rereads the building info and refreshes the details.
		if(qItem.level == 0 && (qItem.slotId == g_buildInfor.slotId))
			close();
		else
			UpdateData(Building.instance().buildingInfo (g_buildInfor.slotId, g_buildInfor.typeId));
	}


}
