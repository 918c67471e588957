/*
 * Runs the wall building menu, which has three tabs: building details, trainable defenses and the
 * current training queue. Init builds tabArray in that order (0 content, 1 wallTroops, 2 the
 * train-list group) with matching toolbar labels. OnPush and UpdateData fill the details and
 * header from a Building.BuildingInfo. Each frame, Update serves the top open submenu if there is
 * one, otherwise the selected tab. Notifications refresh the details or troop list, or close the
 * menu when the building is removed. ClickTroop opens WallTrainTroop as a submenu for one defense.
 */
using UnityEngine;

[System.Serializable]
public class WallMenu : ComposedMenu {
	// up tab [details/troops/training]
	public StandardBuildingContent clone_content;
	/// <summary>
	/// Cloned from clone_content in Init and destroyed in OnPopOver, so each Init and pop pair owns
	/// one instance.
	/// </summary>
	StandardBuildingContent content;
	public Building.BuildingInfo buildingInfo;
	public WallTroops wallTroops;

	// train list
	public ScrollList trainningList;
	public ListItem trainItem;

	// detail of certain troop/item
	public WallTrainTroop menuTrainTroop;

	public ComposedUIObj trainTab;
	public Label trainBack;	// train list bg
	public Label trainEmpty;	// no train list text


	public override void Init () {
		base.Init();

		wallTroops.Init();

		trainningList.Init(trainItem);

		// Groups the queue list with its background and empty-state text, so they act as the
		// single third tab.
		trainTab.component = new UIObject[]{trainningList,trainBack,trainEmpty};

		content = (StandardBuildingContent)GameObject.Instantiate(clone_content);

		tabArray = new UIObject[]{content,wallTroops,trainTab};
		menuTrainTroop.Init();
		
		content.rotation = rotation;
		content.Init();

		string details = Datas.getArString("Common.Details");
		string trains = Datas.getArString("Wall.TrainDefenses");
		string trainList = Datas.getArString("OpenBarracks.InTraining");		

		// Label order must match tabArray, because selectedTab indexes both.
		titleTab.toolbarStrings = new string[]{details,trains,trainList};
		trainEmpty.txt = Datas.getArString("Common.NoTrainning");
	}
	// onpush
	public override void OnPush (object param) {
		base.OnPush(param);	
		// param must be a Building.BuildingInfo; its typeId and curLevel select the prestige data
		// whose level and prestige appear in the header.
		buildingInfo = param as Building.BuildingInfo;

		content.UpdateData(param, true);

		HashObject seedBuilding = GDS_Building.instance().getPrestigeDataFromRealLv(buildingInfo.typeId,buildingInfo.curLevel);				
		menuHead.setTitle (buildingInfo.buildName, (int)seedBuilding["level"].Value, (int)seedBuilding["prestige"].Value);

		//wallQ
		trainningList.SetData(Walls.instance().Queue.GetTraiQueue ());
		trainningList.ResetPos();

		// wallTroops
		wallTroops.checRequirement();

		SoundMgr.instance().PlayOpenBuildMenu(buildingInfo.typeId);
	}


	public override void OnPopOver()
	{
		trainningList.Clear();
		wallTroops.Clear();
		menuTrainTroop.Clear();
		content.Clear();
		UIObject.TryDestroy(content);
		content = null;
		base.OnPopOver();
	}

	public override void Update()
	{
		// Only the topmost submenu is updated while one is open; tab 0 gets no per-frame update
		// here.
		if(subMenuStack.length > 0){
			(subMenuStack[subMenuStack.length-1] as Menu).Update();
		}else if(selectedTab == 1){
			wallTroops.Update();
		}else if(selectedTab == 2)
		{
			trainningList.Update();

			// The background and empty text are both empty-state elements: they are hidden while
			// the queue has entries and shown when it has none.
			if(Walls.instance().Queue.GetTraiQueue().length != 0)
			{
				trainBack.SetVisible(false);
				trainEmpty.SetVisible(false);
			}else
			{
				trainBack.SetVisible(true);
				trainEmpty.SetVisible(true);
			}
				
		}
	}
	

	public override void UpdateData (object param)
	{
		// Direct cast, so a param of another type throws here rather than yielding null as in
		// OnPush.
		buildingInfo = (Building.BuildingInfo)param;

		content.UpdateData(param, true);
		HashObject seedBuilding = GDS_Building.instance().getPrestigeDataFromRealLv(buildingInfo.typeId,buildingInfo.curLevel);				
		menuHead.setTitle (buildingInfo.buildName, (int)seedBuilding["level"].Value, (int)seedBuilding["prestige"].Value);
		
	}

	public override void handleNotification (string type, object body)
    {
		
		if (type == Constant.Notice.PREVIOUS_PROGRESS_COMPLETE)
		{
			content.setWaitingFlagTrue();
		}
		else if (type == Constant.Notice.BUILDING_PROGRESS_COMPLETE)
		{
			handleComplete(body as BuildingQueueMgr.QueueElement);
		}
		else if (type == Constant.Notice.WALL_UNITS_CNT_UP)
		{
			wallTroops.UpdateData ();
		}
		else if (type == Constant.Notice.Train || type == Constant.Notice.CANCEL_TRAINING)
		{
			wallTroops.checRequirement ();
		}
    }

	protected override void handleComplete (BuildingQueueMgr.QueueElement qItem)
	{

		if (buildingInfo == null || qItem == null)
			return;
		
		// A finished queue item at level 0 on this menu's slot closes the menu; any other
		// completion reloads the info for the same slot and type.
		if (qItem.level == 0 && qItem.slotId == buildingInfo.slotId)
		{
			close();
		}
		else
		{
			Building.BuildingInfo info = 	Building.instance().buildingInfo(buildingInfo.slotId, buildingInfo.typeId);
			this.UpdateData(info);
		}
	}
	public virtual void ClickTroop (object param)
	{

		PushSubMenu(menuTrainTroop, param);
		SoundMgr.instance().PlayEffect("modal_open", false);
	}
	
	/// <summary>
	/// Refreshes the open training submenu, if any, and always the troop list.
	/// </summary>
	public virtual void OnDismissOk() {

		if( subMenuStack.length  > 0 )  {
			menuTrainTroop.UpdateData();
		}
		wallTroops.UpdateData();
	}

	public virtual void SwitchToTrainList ()
	{
		titleTab.SelectTab(2);
		trainningList.SetData(Walls.instance().Queue.GetTraiQueue());
	}

	/// <summary>
	/// Parameterless overload that refreshes the troop list and the training submenu.
	/// </summary>
	public override void UpdateData ()
	{
		wallTroops.UpdateData ();
		menuTrainTroop.UpdateData ();
	}
}
