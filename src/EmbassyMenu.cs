/*
 * Init stacks the head, the toolbar and the two tabs' bodies into fixed rects. OnPush resets the
 * tab and loads everything through UpdateData, which also reads the allies once; nothing reloads
 * them until a building job on this slot completes. Update and DrawItem branch on the toolbar's
 * index, so only the visible tab is updated and drawn. Building-queue notifications either mark
 * the content as waiting, reload the slot or close the menu.
 */
using System;
using UnityEngine;

/// <summary>
/// The embassy (Building.openStandardBuilding pushes it with the Building.BuildingInfo): tab 0 the
/// building (level, upgrade), tab 1 the allies' troops encamped in this city (Embassy.encampedAllies:
/// who sent them, from where, their upkeep), or a note when the player is in no alliance.
/// </summary>
[Serializable]
public class EmbassyMenu : Menu
{
	public MenuHead menuHead;
	public ToolBar toolBar;
	public StandardBuildingContent buildingContent;
	public Label alliesNote;
	public Label allyName;
	public Label allyFrom;
	public Label allyUpkeep;

	private Building.BuildingInfo buildInfor;
	private UnityScript.Lang.Array allies;

	public override void Init()
	{
		base.Init();
		menuHead.rect = new Rect(0, 0, 640, Constant.UIRect.MENUHEAD_H2);
		menuHead.Init();
		toolBar.rect = new Rect(20, menuHead.rect.height, 600, 60);
		toolBar.Init();
		// The building tab fills whatever lies below the toolbar, so its height is the menu height
		// minus the head and the 60-pixel toolbar.
		buildingContent.rect = new Rect(0, toolBar.rect.yMax, 640, rect.height - toolBar.rect.yMax);
		buildingContent.Init();
		alliesNote.rect = new Rect(40, toolBar.rect.yMax + 20, 560, 60);
	}

	public override void OnPush(object param)
	{
		// Each push starts on the building tab, whichever tab was open last time.
		toolBar.selectedIndex = 0;
		UpdateData(param);
		SoundMgr.instance().PlayOpenBuildMenu(buildInfor.typeId);
	}

	public override void UpdateData(object param)
	{
		// param must be a Building.BuildingInfo; every line below dereferences buildInfor.
		buildInfor = param as Building.BuildingInfo;
		toolBar.toolbarStrings = new string[] { buildInfor.buildName, Datas.getArString("Embassy.EncampedAllies") };
		HashObject prestigeInfo = GDS_Building.instance().getPrestigeDataFromRealLv(buildInfor.typeId, buildInfor.curLevel);
		menuHead.setTitle(buildInfor.buildName, _Global.INT32(prestigeInfo["level"]), _Global.INT32(prestigeInfo["prestige"]));
		buildingContent.UpdateData(buildInfor);
		allies = Embassy.instance().encampedAllies();
		// A null list means the player has no alliance, while an empty list means there are no
		// troops; in both cases the note replaces the rows.
		if (allies == null)
			alliesNote.txt = Datas.getArString("Embassy.NotInAlliance");
		else if (allies.length == 0)
			alliesNote.txt = Datas.getArString("Embassy.NoAllies");
		else
			alliesNote.txt = string.Empty;
	}

	public override void Update()
	{
		menuHead.Update();
		if (toolBar.selectedIndex == 0)
			buildingContent.Update();
	}

	public override void DrawTitle()
	{
		menuHead.Draw();
		toolBar.Draw();
	}

	public override void DrawItem()
	{
		if (toolBar.selectedIndex == 0)
		{
			buildingContent.Draw();
			return;
		}
		alliesNote.Draw();
		float y = alliesNote.rect.yMax;
		// Each ally takes 90 pixels: a 40-high name line, then "from" and upkeep side by side on
		// the next 40, leaving a 10-pixel gap. The second ally starts at the note's bottom plus
		// 90.
		for (int i = 0; allies != null && i < allies.length; i++, y += 90)
		{
			Embassy.EncampedAlliesInfo info = allies[i] as Embassy.EncampedAlliesInfo;
			allyName.rect = new Rect(40, y, 560, 40);
			allyName.txt = info.allyName;
			allyName.Draw();
			allyFrom.rect = new Rect(40, y + 40, 300, 40);
			allyFrom.txt = Datas.getArString("Common.From") + ": (" + info.x + "," + info.y + ")";
			allyFrom.Draw();
			allyUpkeep.rect = new Rect(340, y + 40, 260, 40);
			allyUpkeep.txt = Datas.getArString("Common.Upkeep") + ": " + info.upkeep;
			allyUpkeep.Draw();
		}
	}

	public override void handleNotification(string type, object body)
	{
		if (type == Constant.Notice.PREVIOUS_PROGRESS_COMPLETE)
			buildingContent.setWaitingFlagTrue();
		else if (type == Constant.Notice.BUILDING_PROGRESS_COMPLETE)
			handleComplete(body as BuildingQueueMgr.QueueElement);
	}

	protected override void handleComplete(BuildingQueueMgr.QueueElement qItem)
	{
		// Only a finished job on this menu's own slot matters; others are ignored.
		if (buildInfor == null || qItem == null || qItem.slotId != buildInfor.slotId)
			return;
		// A job ending at level 0 closes the menu; otherwise fresh info for the same slot and type
		// is loaded, so the title, the level and the allies all refresh.
		if (qItem.level == 0)
			close();
		else
			UpdateData(Building.instance().buildingInfo(buildInfor.slotId, buildInfor.typeId));
	}

	public override void OnPopOver()
	{
		buildingContent.Clear();
	}
}
