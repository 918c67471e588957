/*
 * Runs the rally point building menu, with three tabs picked by the toolbar: building details,
 * troops at home and troop movements. The movement tab lives in a NavigatorController whose root
 * is the movement list. handleItemAction pushes RallyMarchInfo on top of it for the clicked march.
 * refreshData rebuilds both lists when march notifications arrive. OnPush resets the menu to the
 * details tab and the list root, and OnPopOver clears and destroys the parts that Init created.
 */
using Boo.Lang.Runtime;
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class RallyPointBuilding : Menu, IEventHandler
{
	[NonSerialized]
	public static string ACTION_2March = "2march";

	public MenuHead clone_menuHead;

	public MenuHead menuHead;

	public Button btn_2March;

	public ToolBar toolBar;

	public Texture2D bottom_Texture;

	public float btY;

	public Label blankTip;

	public StandardBuildingContent clone_content;

	protected StandardBuildingContent detailContent;

	public ScrollList con2_troopScroll;

	public RallyTroopItem ins_troopItem;

	public ScrollList con3_moveScroll;

	public RallyMoveItem ins_moveItem;

	public RallyMarchInfo rmInfo;

	protected int viewIndex;

	protected Building.BuildingInfo buildInfo;

	protected NavigatorController nc;

	protected UnityScript.Lang.Array tlist;

	protected UnityScript.Lang.Array mlist;

	public Tile bottomTile;

	protected MarchVO viewMarchVO;

	public RallyPointBuilding()
	{
		btY = 800;
	}

	public override void Awake()
	{
		base.Awake();
	}

	public override void Init()
	{
		base.Init();
		// menuHead and detailContent are copies of templates; OnPopOver destroys them and sets
		// both fields to null.
		menuHead = (MenuHead)UnityEngine.Object.Instantiate(clone_menuHead);
		menuHead.Init();
		detailContent = (StandardBuildingContent)UnityEngine.Object.Instantiate(clone_content);
		nc = new NavigatorController();
		// The movement list is the navigator's root, so pop2Root and BACK return to it.
		nc.push(con3_moveScroll);
		btn_2March.OnClick = new CompilerGenerated.ObjectHandler(buttonHandler);
		btn_2March.clickParam = ACTION_2March;
		btn_2March.txt = Datas.getArString("OpenRallyPoint.MarchTroops");
		con2_troopScroll.Init(ins_troopItem);
		con3_moveScroll.Init(ins_moveItem);
		con3_moveScroll.rect.x = 20;
		toolBar.Init();
		// The tab order must match the viewIndex cases 0, 1 and 2 in DrawItem, Update, FixedUpdate
		// and updateBlankTip.
		toolBar.toolbarStrings = new string[3]
		{
			Datas.getArString("Common.Details"),
			Datas.getArString("OpenRallyPoint.MyTroops"),
			Datas.getArString("OpenRallyPoint.TroopMovement")
		};
		toolBar.indexChangedFunc = new CompilerGenerated.IntHandler(changeTab);
		detailContent.Init();
		rmInfo.Init(nc);
		rmInfo.rect.x = 0;
		// Lets movement rows reach handleItemAction when clicked.
		con3_moveScroll.itemDelegate = this;
		bottomTile = TextureMgr.instance().BackgroundSpt().GetTile("tool bar_bottom");
		// Rect is a struct, so each change is made on a copy and written back to bottomTile.rect.
		Rect tileRect = bottomTile.rect;
		tileRect.x = 0;
		bottomTile.rect = tileRect;
		tileRect = bottomTile.rect;
		tileRect.y = 855;
		bottomTile.rect = tileRect;
		tileRect = bottomTile.rect;
		tileRect.width = 640;
		bottomTile.rect = tileRect;
		frameTop.rect = new Rect(0, 146, frameTop.rect.width, frameTop.rect.height);
	}

	public override void DrawItem()
	{
		drawTexture(bottom_Texture, 0f, btY);
		switch (viewIndex)
		{
		case 0:
			detailContent.Draw();
			break;
		case 1:
			con2_troopScroll.Draw();
			blankTip.Draw();
			break;
		case 2:
			nc.DrawItems();
			blankTip.Draw();
			break;
		}
		btn_2March.Draw();
	}

	/// <summary>
	/// Only the movement tab forwards FixedUpdate, to the navigator's top view.
	/// </summary>
	public override void FixedUpdate()
	{
		switch (viewIndex)
		{
		case 2:
			nc.u_FixedUpdate();
			break;
		}
	}

	public override void Update()
	{
		menuHead.Update();
		switch (viewIndex)
		{
		case 0:
			detailContent.Update();
			break;
		case 1:
			con2_troopScroll.Update();
			break;
		case 2:
			nc.u_Update();
			break;
		}
	}

	public override void OnPush(object param)
	{
		base.OnPush(param);
		toolBar.selectedIndex = 0;
		rmInfo.rect.y = 150;
		// Clearing viewMarchVO stops refreshMoveMent from popping a detail left from an earlier
		// visit.
		viewMarchVO = null;
		updateData(param);
		detailContent.rect.y = Constant.UIRect.MENUHEAD_H2;
		nc.pop2Root();
		con3_moveScroll.ResetPos();
		// param must be a Building.BuildingInfo, because updateData and this line read buildInfo.
		SoundMgr.instance().PlayOpenBuildMenu(buildInfo.typeId);
	}

	protected virtual void updateData(object buildingInfo)
	{
		buildInfo = buildingInfo as Building.BuildingInfo;
		// Level and prestige for the title come from the building's prestige data, looked up by
		// type and current level.
		HashObject prestigeDataFromRealLv = GDS_Building.instance().getPrestigeDataFromRealLv(buildInfo.typeId, buildInfo.curLevel);
		menuHead.setTitle(buildInfo.buildName, RuntimeServices.UnboxInt32(prestigeDataFromRealLv["level"].Value), RuntimeServices.UnboxInt32(prestigeDataFromRealLv["prestige"].Value));
		detailContent.UpdateData(buildingInfo);
		refreshData();
	}

	public override void handleNotification(string type, object body)
	{
		string obj = type;
		// Any of these march notifications rebuilds the troop and movement lists.
		if (obj == Constant.Notice.ON_MARCH_OK || obj == Constant.Notice.MARCH_ITEM_REMOVED || obj == Constant.Notice.SPEED_MARCH_OK || obj == Constant.Notice.SPEED_WILDER_OK)
		{
			refreshData();
		}
		else if (obj == Constant.Notice.PREVIOUS_PROGRESS_COMPLETE)
		{
			detailContent.setWaitingFlagTrue();
		}
		else if (obj == Constant.Notice.BUILDING_PROGRESS_COMPLETE)
		{
			handleComplete(body as BuildingQueueMgr.QueueElement);
		}
	}

	protected override void handleComplete(BuildingQueueMgr.QueueElement qItem)
	{
		if (!(buildInfo == null) && !(qItem == null))
		{
			// A completed queue item with level 0 on this building's slot closes the menu. Any
			// other completion reloads this building's info.
			if (qItem.level == 0 && qItem.slotId == buildInfo.slotId)
			{
				close();
			}
			else
			{
				updateData(Building.instance().buildingInfo(buildInfo.slotId, buildInfo.typeId));
			}
		}
	}

	/// <summary>
	/// The troop list omits zero counts. The blank tip is updated after both lists are set, so it
	/// matches them.
	/// </summary>
	public virtual void refreshData()
	{
		RallyPointBuilding rallyPointBuilding = this;
		tlist = Barracks.instance().GetTroopListWithOutZero();
		con2_troopScroll.SetData(tlist);
		rallyPointBuilding.refreshMoveMent();
		updateBlankTip();
	}

	/// <summary>
	/// Reloads movements for the current city. If the open detail's march (matched by marchId) is no
	/// longer listed, the detail is popped so it does not show a finished march.
	/// </summary>
	private void refreshMoveMent()
	{
		int curCityId = GameMain.instance().getCurCityId();
		mlist = RallyPoint.instance().getMoveMentList(curCityId);
		// The movement list scrolls back to its start on every refresh.
		con3_moveScroll.ResetPos();
		con3_moveScroll.SetData(mlist);
		bool flag = true;
		if (viewMarchVO != null && mlist != null && nc.topUI == rmInfo)
		{
			for (int i = 0; i < mlist.length; i++)
			{
				if ((mlist[i] as MarchVO).marchId == viewMarchVO.marchId)
				{
					flag = false;
					break;
				}
			}
			if (flag)
			{
				nc.pop();
			}
		}
	}

	public override void DrawTitle()
	{
		menuHead.Draw();
		toolBar.Draw();
		// The March Troops button is hidden only while the movement tab shows a march detail.
		bool flag = viewIndex != 2;
		if (!flag)
		{
			flag = nc.topUI != rmInfo;
		}
		btn_2March.SetVisible(flag);
	}

	public override void DrawBackground()
	{
		base.DrawBackground();
		frameTop.Draw();
		if (bottomTile.IsValid)
		{
			bottomTile.Draw(true);
		}
	}

	protected virtual void buttonHandler(object clickParam)
	{
		object obj = clickParam;
		if (RuntimeServices.EqualityOperator(obj, ACTION_2March))
		{
			MenuMgr.instance.PushMenu("MarchMenu", null, "trans_pop");
		}
	}

	protected virtual void changeTab(int index)
	{
		viewIndex = index;
		updateBlankTip();
	}

	/// <summary>
	/// Tab 0 never shows the tip. Tabs 1 and 2 show it when their list is null or empty.
	/// </summary>
	protected virtual void updateBlankTip()
	{
		blankTip.SetVisible(false);
		switch (viewIndex)
		{
		case 1:
			if (tlist == null || tlist.length == 0)
			{
				blankTip.SetVisible(true);
				blankTip.txt = Datas.getArString("March.NO_Troop");
			}
			break;
		case 2:
			if (mlist == null || mlist.length == 0)
			{
				blankTip.SetVisible(true);
				blankTip.txt = Datas.getArString("March.NO_MoveMent");
			}
			break;
		}
	}

	public override void handleItemAction(string action, object @params)
	{
		// Gives the detail this menu's navigator before pushing it. viewMarchVO is set only for
		// MarchVO params, so refreshMoveMent checks only those.
		rmInfo.resetNC(nc);
		nc.push(rmInfo);
		viewMarchVO = (@params as MarchVO);
		rmInfo.showMarchInfo(@params);
	}

	/// <summary>
	/// Clears all lists and destroys the copied parts. Init must run again before the menu can be
	/// reused.
	/// </summary>
	public override void OnPopOver()
	{
		con2_troopScroll.Clear();
		con3_moveScroll.Clear();
		rmInfo.Clear();
		detailContent.Clear();
		UIObject.TryDestroy(detailContent);
		detailContent = null;
		UIObject.TryDestroy(menuHead);
		menuHead = null;
	}

	public override NavigatorController getmyNacigator()
	{
		return nc;
	}
}
