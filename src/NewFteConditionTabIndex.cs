using System;

/// <summary>
/// Reached while the toolbar at toolbarName (a member path from a menu, as NewFteMgr resolves it:
/// "GearMenu.tabControl.toolBar") shows the tab tabIndex.
/// Data: {"Type": "TabIndex", "ToolbarName": "...", "TabIndex": 1}.
/// </summary>
[Serializable]
public class NewFteConditionTabIndex : NewFteCondition
{
	public string toolbarName;
	public int tabIndex;

	protected override void ParseJson(HashObject jsonData)
	{
		toolbarName = _Global.GetString(jsonData["ToolbarName"]);
		tabIndex = _Global.INT32(jsonData["TabIndex"]);
	}

	public override bool IsReached()
	{
		// The path's first part names a menu; one not loaded yet shows no tab.
		if (UtilityTools.GetMenuObject(toolbarName.Split('.')[0]) == null)
			return false;
		ToolBar toolbar = NewFteMgr.GetMenuMemberObject(toolbarName) as ToolBar;
		return toolbar != null && toolbar.selectedIndex == tabIndex;
	}
}
