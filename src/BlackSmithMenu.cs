/*
 * Runs a two-tab menu for one building: tab 0 shows its details through a StandardBuildingContent
 * copied from a prefab, and tab 1 is the equipment tab. Init wires the title-tab callback, creates
 * the details content, initialises the equipment tab and fills tabArray. OnPush then takes the
 * pushed BuildingInfo, fills the header and details, and resets to tab 0. Notifications either
 * refresh or close the menu when a building queue item completes, or pass an ArmMenu pop to the
 * equipment tab. OnPopOver destroys the copied details content and clears the equipment tab.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class BlackSmithMenu : ComposedMenu
{
	public StandardBuildingContent prefabStandBuilding;

	[HideInInspector]
	public StandardBuildingContent buildingTab;

	public BlackSmithEquipTab equipTab;

	public GearInformationTip tip;

	private GearArmTip gearTip;

	private Building.BuildingInfo buildInfo;

	private bool needRebuildEquips;

	public BlackSmithMenu()
	{
		needRebuildEquips = true;
	}

	public override void Init()
	{
		BlackSmithMenu blackSmithMenu = this;
		base.Init(false);
		blackSmithMenu.InitTabControl();
		blackSmithMenu.InitStandardBuilding();
		equipTab.Init();
		blackSmithMenu.InitVariables();
		tip.CompareRequire = false;
		// The order here matches toolbarStrings: index 0 is details and index 1 is equipment,
		// which OnMenuTabChanged relies on.
		tabArray = new UIObject[2] { (UIObject)buildingTab, (UIObject)equipTab };
	}

	private void InitStandardBuilding()
	{
		// A fresh copy is made on each Init; OnPopOver destroys it and sets the field to null, so
		// Init must run again before OnPush uses buildingTab.
		buildingTab = UnityEngine.Object.Instantiate(prefabStandBuilding) as StandardBuildingContent;
		buildingTab.Init();
	}

	private void InitTabControl()
	{
		titleTab.indexChangedFunc = OnMenuTabChanged;
		titleTab.toolbarStrings = new string[2]
		{
			Datas.getArString("Common.Details"),
			Datas.getArString("Common.BlacksmithEquipTab")
		};
	}

	private void InitVariables()
	{
		buildInfo = null;
		needRebuildEquips = true;
	}

	public override void Update()
	{
		base.Update();
		equipTab.Update();
	}

	public override void OnPush(object param)
	{
		BlackSmithMenu blackSmithMenu = this;
		base.OnPush(param);
		// The param must be a Building.BuildingInfo, because SetMenuHead reads its fields
		// directly.
		buildInfo = param as Building.BuildingInfo;
		// The header runs before the details because SetBuildingInfo places buildingTab just below
		// the header's new height.
		blackSmithMenu.SetMenuHead(buildInfo);
		blackSmithMenu.SetBuildingInfo(buildInfo);
		blackSmithMenu.SetDefaultLayout();
	}

	private void SetDefaultLayout()
	{
		BlackSmithMenu blackSmithMenu = this;
		titleTab.selectedIndex = 0;
		blackSmithMenu.ShowEquipmentTab(false);
	}

	private void SetMenuHead(Building.BuildingInfo info)
	{
		menuHead.rect.height = Constant.UIRect.MENUHEAD_H2;
		HashObject prestigeDataFromRealLv = GDS_Building.instance().getPrestigeDataFromRealLv(info.typeId, info.curLevel);
		// The level and prestige shown come from the prestige data looked up by type and real
		// level, not from curLevel itself; the boxed values are unboxed to int.
		menuHead.setTitle(info.buildName, RuntimeServices.UnboxInt32(prestigeDataFromRealLv["level"].Value), RuntimeServices.UnboxInt32(prestigeDataFromRealLv["prestige"].Value));
	}

	private void SetBuildingInfo(Building.BuildingInfo info)
	{
		buildingTab.rect.y = menuHead.rect.height;
		buildingTab.UpdateData(info);
	}

	public override void OnPopOver()
	{
		base.OnPopOver();
		// The content is cleared before it is destroyed, and the reference is then dropped.
		buildingTab.Clear();
		UIObject.TryDestroy(buildingTab);
		buildingTab = null;
		equipTab.OnClear();
	}

	public override void OnPop()
	{
		base.OnPop();
	}

	private void OnMenuTabChanged(int index)
	{
		BlackSmithMenu blackSmithMenu = this;
		// Any index other than 1 hides the equipment tab; the sound and the equipment tab's own
		// tab callback fire only when switching to index 1.
		blackSmithMenu.ShowEquipmentTab(index == 1);
		if (index == 1)
		{
			SoundMgr.instance().PlayRelativeToGear(Constant.GearSoundName.BlackSmith);
			equipTab.OnMenuTabChanged(index);
		}
	}

	private void ShowEquipmentTab(bool show)
	{
		equipTab.SetVisible(show);
	}

	public override void handleNotification(string type, object body)
	{
		BlackSmithMenu blackSmithMenu = this;
		string text;
		if ((text = type) != null)
		{
			// PREVIOUS_PROGRESS_COMPLETE is ignored, BUILDING_PROGRESS_COMPLETE goes to
			// handleComplete, TOP_MENU_CHANGE goes to OnTopMenuChanged, and every other type falls
			// through without effect.
			if (text == Constant.Notice.PREVIOUS_PROGRESS_COMPLETE)
			{
				return;
			}
			if (!(text == Constant.Notice.BUILDING_PROGRESS_COMPLETE))
			{
				if (text == Constant.Notice.TOP_MENU_CHANGE)
				{
					blackSmithMenu.OnTopMenuChanged(body);
				}
			}
			else
			{
				handleComplete(body as BuildingQueueMgr.QueueElement);
			}
		}
	}

	protected override void handleComplete(BuildingQueueMgr.QueueElement qItem)
	{
		BlackSmithMenu blackSmithMenu = this;
		if (!RuntimeServices.EqualityOperator(buildInfo, null) && !RuntimeServices.EqualityOperator(qItem, null))
		{
			// A completed item at level 0 in this menu's slot closes the menu. Any other completed
			// item, including one in another slot, re-fetches this building's info by slot and
			// type and redraws the header and details.
			if (qItem.level == 0 && qItem.slotId == buildInfo.slotId)
			{
				close();
				return;
			}
			buildInfo = Building.instance().buildingInfo(buildInfo.slotId, buildInfo.typeId);
			blackSmithMenu.UpdateBuildingInfo(buildInfo);
		}
	}

	private void OnTopMenuChanged(object body)
	{
		// The body is read as an array whose entries 0 and 2 are the menu name and action, each
		// coerced to string. Only a "pop" of "ArmMenu" while tab 1 is selected reaches the
		// equipment tab.
		UnityScript.Lang.Array array = body as UnityScript.Lang.Array;
		if (!RuntimeServices.EqualityOperator(array, null))
		{
			object obj = array[0];
			if (!(obj is string))
			{
				obj = RuntimeServices.Coerce(obj, typeof(string));
			}
			string text = (string)obj;
			object obj2 = array[1];
			if (!(obj2 is string))
			{
				obj2 = RuntimeServices.Coerce(obj2, typeof(string));
			}
			string text2 = (string)obj2;
			object obj3 = array[2];
			if (!(obj3 is string))
			{
				obj3 = RuntimeServices.Coerce(obj3, typeof(string));
			}
			string text3 = (string)obj3;
			if (text3 == "pop" && text.Equals("ArmMenu") && titleTab.selectedIndex == 1)
			{
				equipTab.OnTopMenuChanged();
			}
		}
	}

	private void UpdateBuildingInfo(Building.BuildingInfo iInfo)
	{
		BlackSmithMenu blackSmithMenu = this;
		blackSmithMenu.SetMenuHead(iInfo);
		blackSmithMenu.SetBuildingInfo(iInfo);
	}
}
