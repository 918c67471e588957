/*
 * Runs the barracks building menu, whose three title tabs show the building details, the trainable
 * troops and the training queue. Init creates the per-menu details content from clone_content,
 * builds the lists and sorts the city's trainable troops into low-tier and high-tier arrays.
 * OnPush fills both tier lists, uses the barracks unlock effect to decide which tier list
 * troopList points at, and re-evaluates every troop's requirements. Clicking a troop pushes the
 * TrainTroop submenu, which then receives Update calls in place of the tabs. Training and cancel
 * notifications re-run the requirement check. OnPopOver destroys the details content, and only
 * Init creates it again.
 */
using System;
using System.Threading;

[Serializable]
public class BarrackMenu : ComposedMenu
{
	public StandardBuildingContent clone_content;
	/// <summary>
	/// Per-menu copy of clone_content. It is created in Init and destroyed and set to null in
	/// OnPopOver.
	/// </summary>
	private StandardBuildingContent content;
	
	public Building.BuildingInfo 	buildingInfo		=	null	;
	public ComposedUIObj troopTab		=	null	;
	/// <summary>
	/// After Init this aliases troopList_L or troopList_H, whichever tier the troop tab currently
	/// shows.
	/// </summary>
	public ScrollList		troopList;
	public ToolBar		troopSubTab;
	/// <summary>
	/// Set to 1 when ClickTroop pushes the troop submenu and back to 0 in PopSubMenu.
	/// </summary>
	private int troopList_Detail;
	public ScrollList		troopList_L;
	public ScrollList		troopList_H;
	public ScrollList		trainningList;
	
	/// <summary>
	/// Filled by getTrainableTrooplist: trainable troops with appearTab 1 go here, and those with
	/// appearTab 2 go into troopData_H.
	/// </summary>
	public UnityScript.Lang.Array		troopData_L;
	public UnityScript.Lang.Array		troopData_H;
	
	public ListItem		troopItem;
	public ListItem		trainItem;
	
	public TrainTroop	menuTrainTroop;
	
	public Thread checkReqThread = null;							// 检查前提条件的线程

	public Label trainBack = null;		// 训练队列页面空白区域
	public Label trainEmpty = null;		// 训练队列为空时显示
	
	public ComposedUIObj		trainTab;

	/// <summary>
	/// Keeps CheckTroopReq from being entered again while it is still running.
	/// </summary>
	private bool isCheck;
	public ListItem[] troopArray;
	public ListItem[] trainArray;
	
	public override void Init()
	{
		base.Init();
		troopList.Init(troopItem);
		troopList_L.Init(troopItem);
		troopList_H.Init(troopItem);
		troopSubTab.Init();
		trainningList.Init(trainItem);
		trainTab.component = new UIObject[3] {
			trainningList,
			trainBack,
			trainEmpty
		};
		content = (StandardBuildingContent)UnityEngine.Object.Instantiate(clone_content);
		// The tab order here has to match the selectedTab indexes that Update checks: 0 is
		// details, 1 is troops and 2 is the training queue.
		tabArray = new UIObject[]{content, this.troopTab, this.trainTab};
		content.rotation = this.rotation;
		content.Init();
		menuTrainTroop.Init();
		base.selectedTab = 0;
		this.titleTab.SelectTab(0);
		
		string text = Datas.getArString("Common.Details");
		string text2 = Datas.getArString("OpenBarracks.TrainTroops");
		string text3 = Datas.getArString("OpenBarracks.InTraining");
		trainEmpty.txt = Datas.getArString("Common.NoTrainning");
		this.titleTab.toolbarStrings = new string[3] {
			text,
			text2,
			text3
		};
		// The arrays must exist before getTrainableTrooplist clears and fills them.
		troopData_L = new UnityScript.Lang.Array();
		troopData_H = new UnityScript.Lang.Array();
		getTrainableTrooplist();
		trainBack.SetVisible (false);
		trainEmpty.SetVisible (false);
		// The troop tab starts on the low tier, matching sub-tab index 0.
		troopList = troopList_L;
		this.troopTab.component = new UIObject[2]{ troopSubTab, troopList};
		troopSubTab.toolbarStrings = new string[2]{ Datas.getArString("OpenBarracks.LowTier"), Datas.getArString("OpenBarracks.HighTier")};
		troopSubTab.indexChangedFunc = TroopSubTabChanged;
	}
	
	public override void OnPush(object param)
	{
		base.OnPush(param);
		// The unlock-unit-type effect of the highest barracks level in the current city decides
		// which tiers are offered.
		int maxLevelForType = Building.instance().getMaxLevelForType(Constant.Building.BARRACKS, GameMain.instance().getCurCityId());
		int buildingEffect = GDS_Building.instance().getBuildingEffect(Constant.Building.BARRACKS, maxLevelForType, Constant.BuildingEffectType.EFFECT_TYPE_UNLOCK_UNIT_TYPE);
		
		SetTroopList();
		SetTroopSubTab(buildingEffect);
		
		// param is dereferenced a few lines below, so it must be a Building.BuildingInfo.
		buildingInfo = (param as Building.BuildingInfo);
		content.UpdateData(param);
		HashObject prestigeDataFromRealLv = GDS_Building.instance().getPrestigeDataFromRealLv(this.buildingInfo.typeId, this.buildingInfo.curLevel);
		menuHead.setTitle(this.buildingInfo.buildName, (int)prestigeDataFromRealLv["level"].Value, (int)prestigeDataFromRealLv["prestige"].Value);
		trainningList.SetData(Barracks.instance().Queue.GetTraiQueue());
		trainningList.ResetPos();
		content.rect.y = 150;
		menuHead.rect.height = 150;
		// Fills each troop's requirements and bLocked flag and pushes the refreshed data into both
		// tier lists.
		CheckTroopReq();
		SoundMgr.instance().PlayOpenBuildMenu(this.buildingInfo.typeId);
	}

	public override void OnPopOver()
	{
		troopList_L.Clear();
		troopList_H.Clear();
		troopList.Clear();
		trainningList.Clear();
		menuTrainTroop.Clear();
		// 清除相关内容.
		content.Clear();
		UIObject.TryDestroy(content);
		content = null;
		base.OnPopOver();
	}
	
	/// <summary>
	/// 检查士兵界面的前提条件.
	/// </summary>
	private void CheckTroopReq()
	{
		// A troop is locked as soon as one of its requirements is not ok. For example, with
		// requirements [ok, not ok] bLocked becomes true and the inner loop stops at the second
		// entry. Both tiers go through the same steps.
		if (isCheck)	return;
		isCheck = true;

		Utility ut = Utility.instance();
		
		for (int i = 0; i < troopData_L.length; i++) {
			Barracks.TroopInfo item = troopData_L[i] as Barracks.TroopInfo;
			item.requirements = ut.checkreq("u", item.typeId, 1);
			item.bLocked = false;

			for (int k = 0; k < item.requirements.length; ++k)
			{
				Requirement require = item.requirements[k] as Requirement;
				if (!require.ok)
				{
					item.bLocked = true;
					break;
				}
			}
		}
		troopList_L.SetData(troopData_L);
		
		for (int i = 0; i < troopData_H.length; i++) {
			Barracks.TroopInfo item = troopData_H[i] as Barracks.TroopInfo;
			item.requirements = ut.checkreq("u", item.typeId, 1);
			item.bLocked = false;
			
			for (int k = 0; k < item.requirements.length; ++k)
			{
				Requirement require = item.requirements[k] as Requirement;
				if (!require.ok)
				{
					item.bLocked = true;
					break;
				}
			}
		}
		troopList_H.SetData(troopData_H);
		
		isCheck = false;
	}
	
	public override void Update()
	{
		base.Update();
		// While a submenu is open, only the topmost one is updated and the tab contents stay
		// frozen.
		if (subMenuStack.length > 0)
		{
			(subMenuStack[subMenuStack.length - 1] as SubMenu).Update();
			return;
		}
		
		if (this.curState == ComposedMenu.State.Normal)
		{
			if (selectedTab == 0)
			{
				content.Update();
			}
			
			if (selectedTab == 1)
			{
				troopList.Update();
			}
			else if (selectedTab == 2)
			{
				trainningList.Update();
				
				// With an empty training queue, the blank background and the no-training text are
				// shown instead of the list.
				if (Barracks.instance().Queue.GetTraiQueue().length != 0)
				{
					trainBack.SetVisible (false);
					trainEmpty.SetVisible (false);
				}
				else
				{
					trainBack.SetVisible (true);
					trainEmpty.SetVisible (true);
				}
			}
		}
		
	}
	
	public override void UpdateData(object param)
	{
		this.buildingInfo = (param as Building.BuildingInfo);
		content.UpdateData(param);
		HashObject prestigeDataFromRealLv = GDS_Building.instance().getPrestigeDataFromRealLv(this.buildingInfo.typeId, this.buildingInfo.curLevel);
		menuHead.setTitle(this.buildingInfo.buildName, (int)prestigeDataFromRealLv["level"].Value, (int)prestigeDataFromRealLv["prestige"].Value);
	}
	
	public override void handleNotification(string type, object body)
	{
		// The two progress notices return at once, so the troop handling below never runs for
		// them.
		if (string.Equals(type, Constant.Notice.PREVIOUS_PROGRESS_COMPLETE))
		{
			content.setWaitingFlagTrue();
			return;
		}
		if (string.Equals(type, Constant.Notice.BUILDING_PROGRESS_COMPLETE))
		{
			handleComplete(body as BuildingQueueMgr.QueueElement);
			return;
		}
		
		if (string.Equals(type, Constant.Notice.BARRACK_UNITS_CNT_UP))
		{
			this.troopList.UpdateData();
			this.menuTrainTroop.UpdateData();
		}
		else if (string.Equals(type, Constant.Notice.Train) || string.Equals(type, Constant.Notice.CANCEL_TRAINING))
		{
			CheckTroopReq();
		}
	}
	
	protected override void handleComplete(BuildingQueueMgr.QueueElement qItem)
	{
		if (this.buildingInfo == null || qItem == null)	return;
		
		// A queue element at level 0 in this menu's own slot closes the menu. Any other completion
		// reloads this slot's building info into the title and content.
		if (qItem.level == 0 && qItem.slotId == this.buildingInfo.slotId)
		{
			close();
		}
		else
		{
			this.UpdateData(Building.instance().buildingInfo(this.buildingInfo.slotId, this.buildingInfo.typeId));
		}
	}

	public virtual void SetTroopList()
	{
		troopList_L.SetData(this.troopData_L);
		troopList_L.ResetPos();
		troopList_H.SetData(this.troopData_H);
		troopList_H.ResetPos();
	}
	
	/// <summary>
	/// Intentionally empty.
	/// </summary>
	public virtual void GetTrainningList()
	{
	}
	
	public virtual void ClickTroop(object param)
	{
		PushSubMenu(menuTrainTroop, param);
		
		//设置并播放对应的士兵选择音效
		Barracks.TroopInfo item=param as Barracks.TroopInfo;
		if(item!=null)
		{
			SoundMgr sndMgr=SoundMgr.instance();
			sndMgr.PlaySoundOnSelectTroop(item.typeId);
		}
		troopList_Detail = 1;
	}
	
	public virtual void OnDismissOk()
	{
		if (this.subMenuStack.length > 0)
		{
			// The train submenu is refreshed only when a submenu is open. Only the low-tier list
			// is refreshed.
			this.menuTrainTroop.UpdateData();
		}
		this.troopList_L.UpdateData();
	}
	
	public virtual void SwitchToTrainList()
	{
		// Switching the title tab alone does not reload the queue, so the list is reset to the
		// current training queue here.
		this.titleTab.SelectTab(2);
		this.trainningList.SetData(Barracks.instance().Queue.GetTraiQueue());
	}
	
	public override void UpdateData()
	{
		this.troopList.UpdateData();
		this.menuTrainTroop.UpdateData();
	}
	
	public virtual void getTrainableTrooplist()
	{
		troopData_L.Clear ();
		troopData_H.Clear ();
		// Entries that are null, not trainable, or whose appearTab is neither 1 nor 2 are left out
		// of both arrays.
		UnityScript.Lang.Array array = Barracks.instance().GetTroopListInCurCity();
		for (int i = 0; i < array.length; i++)
		{
			Barracks.TroopInfo item = (array[i] as Barracks.TroopInfo);
			if  (item != null && item.trainable)
				if (item.appearTab == 1)
					troopData_L.push(array[i] as Barracks.TroopInfo);
				else if (item.appearTab == 2)
					troopData_H.push(array[i] as Barracks.TroopInfo);
		}
		
		// Both tiers are ordered by Barracks.TroopInfo.CompareByLevelAndType.
		troopData_L.Sort(new Comparer(Barracks.TroopInfo.CompareByLevelAndType));
		troopData_H.Sort(new Comparer(Barracks.TroopInfo.CompareByLevelAndType));
	}
	
	public virtual void TroopSubTabChanged(int index)
	{
		switch (index)
		{
		case 0:
			troopList = troopList_L;
			// The component array is rebuilt so that the troop tab draws the newly chosen list.
			// Indexes other than 0 and 1 change nothing.
			this.troopTab.component = new UIObject[]{ troopSubTab, troopList};
			break;
			
		case 1:
			troopList = troopList_H;
			this.troopTab.component = new UIObject[]{ troopSubTab, troopList};
			break;
		}
	}
	
	public override void PopSubMenu()
	{
		base.PopSubMenu();
		troopList_Detail = 0;
	}
	
	/// <summary>
	/// tabLevel comes from the unlock effect. At 0 the troop list is hidden, at 1 only the low tier
	/// is shown, at 2 only the high tier is shown, and any other value shows the sub-tab starting
	/// on the low tier.
	/// </summary>
	public virtual void SetTroopSubTab(int tabLevel)
	{
		if (tabLevel == 0)
		{
			this.troopSubTab.SetVisible(false);
			this.troopList.SetVisible(false);
		}
		else if(tabLevel == 1)
		{
			this.troopSubTab.SetVisible(false);
			this.troopList.SetVisible(true);
			this.troopList = this.troopList_L;
			
		}
		else if (tabLevel == 2)
		{
			this.troopSubTab.SetVisible(false);
			this.troopList.SetVisible(true);
			this.troopList = this.troopList_H;
		}
		else
		{
			this.troopSubTab.SetVisible(true);
			this.troopList.SetVisible(true);
			this.troopList = this.troopList_L;
		}
		
		// The tier switch is hidden whenever either tier has no troops, whatever the tabLevel.
		if (troopData_L.length == 0 || troopData_H.length == 0)
		{
			this.troopSubTab.SetVisible(false);
		}
			
		this.troopTab.component = new UIObject[]{ this.troopSubTab, this.troopList};
	}
}
