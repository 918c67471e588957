using System;
using UnityEngine;

[System.Serializable]
public class StandardBuilding : Menu
{
	protected MenuHead menuHead;
	public MenuHead clone_menuHead;
	public StandardBuildingContent clone_content;
	
	private StandardBuildingContent buildingContent;
	public Building.BuildingInfo buildInfo;
	
	/// <summary>
	/// Holds the content's vertical position as captured in OnPush, before OnPush moves the content
	/// to 90.
	/// </summary>
	protected int oldY;
	
	public override void DrawItem()
	{
		buildingContent.Draw();
	}
	
	public virtual void ClickBuildUpgrade()
	{
		buildingContent.sc_btn1.Click();
	}

	public override void Init()
	{
		// Init copies the head and content templates, so each menu owns its own instances until
		// OnPopOver destroys them; it must run before any draw or update call.
		menuHead = (MenuHead)UnityEngine.Object.Instantiate(clone_menuHead);
		menuHead.Init();
		if (background == null)
			background = TextureMgr.instance().LoadTexture("ui_bg_wood", TextureType.DECORATION);
		frameTop.rect = new Rect(0, 86, frameTop.rect.width, frameTop.rect.height);
		
		buildingContent = (StandardBuildingContent)UnityEngine.Object.Instantiate(clone_content);
		buildingContent.rotation = rotation;
		buildingContent.Init();
	}
	
	public override void UpdateData(object param)
	{
		// The param must be a Building.BuildingInfo, because buildInfo is read straight after the
		// cast.
		buildInfo = param as Building.BuildingInfo;
		buildingContent.UpdateData(param);
		
		// The title's level and prestige come from the prestige table for the building's real
		// level, not from curLevel itself.
		HashObject data = GDS_Building.instance().getPrestigeDataFromRealLv(buildInfo.typeId, buildInfo.curLevel);
		menuHead.setTitle(buildInfo.buildName, Convert.ToInt32(data["level"].Value), Convert.ToInt32(data["prestige"].Value));
	}
	
	public override void handleNotification(string type, object body)
	{
		if (type == Constant.Notice.BUILDING_PROGRESS_COMPLETE)
		{
			handleComplete(body as BuildingQueueMgr.QueueElement);
		}
		else if (type == Constant.Notice.PREVIOUS_PROGRESS_COMPLETE)
		{
			buildingContent.setWaitingFlagTrue();
		}
	}
	
	protected override void handleComplete(BuildingQueueMgr.QueueElement qItem)
	{
		if (null == buildInfo || null == qItem)
			return;
		
		// A completed item at level 0 on this menu's slot closes the menu instead of refreshing
		// it.
		if (qItem.level == 0 && qItem.slotId == buildInfo.slotId)
		{
			close();
			return;
		}
		
		// Any other completion fetches fresh info by slot and type and reruns UpdateData, so the
		// content and title both change.
		UpdateData(Building.instance().buildingInfo(buildInfo.slotId, buildInfo.typeId));
	}
	
	public override void Update()
	{
		menuHead.Update();
		buildingContent.Update();
	}
	
	public override void OnPush(object param)
	{
		base.OnPush(param);
		
		oldY = (int)buildingContent.rect.y;
		rect.y = 0;
		buildingContent.rect.y = 90;
		UpdateData(param);
		
		SoundMgr.instance().PlayOpenBuildMenu(buildInfo.typeId);
	}
	
	public override void DrawBackground()
	{
		menuHead.Draw();
		
		// The background starts at 90, lined up with the content position set in OnPush.
		bgStartY = 90;
		DrawMiddleBg();
		
		frameTop.Draw();
	}
	
	public override void OnPop()
	{
		base.OnPop();
		
		buildingContent.rect.y = 150;
	}
	
	public override void OnPopOver()
	{
		// Both fields are nulled here, so Init has to run again before this menu is reused.
		buildingContent.Clear();
		UIObject.TryDestroy(buildingContent);
		buildingContent = null;
		UIObject.TryDestroy(menuHead);
		menuHead = null;
	}
}
