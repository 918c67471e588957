/*
 * Drives a screen for placing a new building in a city slot: a scrolling list of buildable types,
 * and a detail view with requirements, build time and normal or instant build buttons. A
 * NavigatorController stacks the two views, with the list as root and the detail container pushed
 * above it. UpdateData fills the list and gives each entry a callback to gotoStandardBuilding,
 * which opens and fills the detail view. gotoStandardBuilding runs again when a building finishes,
 * and it fires a deferred build once the city's build queue is empty.
 */
using System;
using System.Collections;
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class CreatBuilding : Menu
{
	/// <summary>
	/// Template that Init clones; the copy in menuHead is the one drawn, and it is destroyed in
	/// OnPopOver.
	/// </summary>
	public MenuHead clone_menuHead;
	public MenuHead menuHead;
	public ScrollList buildingList;
	public CreatBuildingItem ins_buildingItem;
	public SubContainer con2;
	public Label st2_l_bg1;
	public Label st2_l_bg2;
	public Label st2_l_img;
	public Label st2_l_description;
	public Label st2_l_level;
	public Label st2_l_level_des;
	public Label st2_l_time;
	public Label st2_l_price;
	public Button st2_btn_buildnow;
	public Button st2_btn_build;
	public RequireContent st2_requirecon;
	public Label st2_l_error;
	public Label sc_l_instanttip;
	public SaleComponent sc_l_saleComp;
	protected UIObject curView;
	protected TransHorMove trans = new TransHorMove();
	protected int _viewIndex;
	protected int curState = 0;
	public Texture2D bgTexture;
	protected int slotId;
	/// <summary>
	/// Entries of the list for the current city and slot, set by UpdateData; gotoCreatBuilding
	/// searches it.
	/// </summary>
	protected UnityScript.Lang.Array bd_list;
	protected NavigatorController nc;
	/// <summary>
	/// Set only when a build is already queued and the player is level 4 or above; DrawItem then
	/// rewrites the time label every frame with that queue's countdown.
	/// </summary>
	private bool isStatus_time;
	public int BTN_BUILD_X1 = 140;
	public int BTN_BUILD_X2 = 420;
	public bool Test_Lv10;
	/// <summary>
	/// Building last opened in the detail view; gotoStandardBuilding keeps it when called with
	/// null.
	/// </summary>
	private Building.BuildingInfo buildingInfo;
	/// <summary>
	/// Set by the PREVIOUS_PROGRESS_COMPLETE notice; the next gotoStandardBuilding that finds the
	/// queue empty builds selectBuildingInfo and closes the menu.
	/// </summary>
	private bool isWaitingBuild = false;
	private Building.BuildingInfo selectBuildingInfo;

	public override void Init()
	{
		menuHead = (MenuHead)UnityEngine.Object.Instantiate(clone_menuHead);
		menuHead.Init();
		frameTop.rect = new Rect(0, 86, frameTop.rect.width, frameTop.rect.height);

		nc = new NavigatorController();
		nc.Init();

		buildingList.Init(ins_buildingItem);

		curView = buildingList;
		con2.addChild(st2_l_bg1);
		con2.addChild(st2_l_bg2);
		con2.addChild(st2_l_img);
		con2.addChild(st2_l_description);
		con2.addChild(st2_l_level);
		con2.addChild(st2_l_level_des);
		con2.addChild(st2_l_error);
		con2.addChild(st2_l_time);
		con2.addChild(st2_btn_build);
		con2.addChild(st2_btn_buildnow);
		con2.addChild(st2_requirecon);
		con2.addChild(st2_l_price);
		con2.addChild(sc_l_instanttip);
		con2.addChild(sc_l_saleComp);
		con2.uiName = "CON2";
		// Both buttons share btnHandler, and clickParam tells it which action was pressed.
		st2_btn_build.setOnClick(btnHandler);
		st2_btn_build.clickParam = "build";
		st2_requirecon.Init();
		st2_btn_buildnow.setOnClick(btnHandler);
		st2_btn_buildnow.clickParam = "buildnow";

		st2_btn_build.txt = Datas.getArString("ModalBuild.ManualBuild");
		st2_btn_buildnow.txt = Datas.getArString("ModalBuild.InstantBuild");

		String title = Datas.getArString("ModalTitle.Create_Building");

		// pushedFunc makes every push refresh the title, so pushing the list as root right after
		// this sets the initial title.
		nc.pushedFunc = updateTitle;
		nc.push(buildingList);
		st2_l_img.useTile = true;
		isWaitingBuild = false;
	}

	//布局渲染函数
	public override void DrawItem()
	{
		// Only the otherQueueStatus countdown changes each frame, so the label is refreshed here
		// and not in gotoStandardBuilding.
		if (isStatus_time && Boo.Lang.Runtime.RuntimeServices.EqualityOperator(buildingInfo, null) == false
			&& Boo.Lang.Runtime.RuntimeServices.EqualityOperator(buildingInfo.otherQueueStatus, null) == false)
			st2_l_time.txt = Datas.getArString("ModalBuild.AvailableTime") + _Global.timeFormatStrPlus((buildingInfo.otherQueueStatus as BuildingQueueMgr.QueueElement).timeRemaining);
		nc.DrawItems();
	}

	public override void Start()
	{
		base.Start();
		menuHead.SetVisible(true);
	}

	public override void FixedUpdate()
	{
		nc.u_FixedUpdate();

		if (sc_l_saleComp != null && sc_l_saleComp.gethasCutSale() == true)
		{
			sc_l_saleComp.Update();
		}
	}

	public override void Update()
	{
		menuHead.Update();
		nc.u_Update();

		// Requirement rows only need updating while the detail view is on top.
		if (nc.topUI.uiName == con2.uiName)
		{
			st2_requirecon.Update();
		}

	}

	protected virtual int viewIndex
	{
		get { return _viewIndex; }
		set { }
	}

	public override void OnPush(object param)
	{
		base.OnPush(param);
		// Each push starts back on the list, whatever view was open the last time the menu was
		// shown.
		nc.pop2Root();

		buildingList.rect.x = 0;
		con2.rect.x = 0;

		viewIndex = 0;
		st2_requirecon.rect.y = 320;

		updateTitle();
		// Instant building is offered only from player level 4, the same threshold
		// gotoStandardBuilding checks.
		st2_btn_buildnow.SetVisible(Player.getInstance().playerVO.level >= 4);
		UpdateData(param);
	}

	public override void handleNotification(string type, object body)
	{
		if (type == Constant.Notice.BUILDING_PROGRESS_COMPLETE)
		{
			handleComplete(body as BuildingQueueMgr.QueueElement);
		}
		else if (type == Constant.Notice.PREVIOUS_PROGRESS_COMPLETE)
		{
			setWaitingFlagTrue();
		}
	}

	protected override void handleComplete(BuildingQueueMgr.QueueElement qItem)
	{
		// If nothing was opened yet there is no detail to refresh; otherwise passing null
		// re-renders the stored building, so queue state and buttons match the finished build.
		if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(null, buildingInfo) || Boo.Lang.Runtime.RuntimeServices.EqualityOperator(null, qItem)) return;
		if (nc.topUI.uiName == con2.uiName) gotoStandardBuilding((Building.BuildingInfo)null);
	}

	//升级定向
	public virtual void gotoCreatBuilding(int typeId)
	{
		Building.BuildingInfo tmpBuildInfo = null;

		IEnumerator bd_list_iter = UnityRuntimeServices.GetEnumerator(bd_list);
		while (bd_list_iter.MoveNext())
		{
			object tmpBdInfo = bd_list_iter.Current;
			if (!(tmpBdInfo is Building.BuildingInfo))
				tmpBdInfo = Boo.Lang.Runtime.RuntimeServices.Coerce(tmpBdInfo, typeof(Building.BuildingInfo));
			tmpBuildInfo = ((Building.BuildingInfo)tmpBdInfo);
			if (tmpBuildInfo.typeId == typeId)
			{
				gotoStandardBuilding(tmpBuildInfo);
				UnityRuntimeServices.Update(bd_list_iter, (System.Object)tmpBuildInfo);
				break;
			}
		}
	}

	public override void UpdateData(object param)
	{
		// param is the slot id, converted to an int.
		slotId = _Global.INT32((System.Object)param);

		int cityId = GameMain.instance().getCurCityId();
		bd_list = Building.instance().getCreatBuildingList(cityId, slotId);

		Building.BuildingInfo tmpBd = null;
		int i;
		for (i = 0; i < bd_list.length; i++)
		{
			tmpBd = bd_list[i] as Building.BuildingInfo;
			// The callback is what CreatBuildingItem.onClick invokes, so tapping a row opens this
			// building's detail view; slotId is stored so later build calls know the target slot.
			tmpBd.callBack = new CallableDelegate(gotoStandardBuilding); //传入域的时候赋值
			tmpBd.slotId = slotId;
		}

		buildingList.ResetPos();
		buildingList.SetData(bd_list);
	}

	public override void DrawBackground()
	{
		menuHead.Draw();
		bgStartY = 90;
		DrawMiddleBg();
		frameTop.Draw();
	}

	/// <summary>
	/// Fills the detail view for one building and picks one of three button layouts: requirements
	/// met, only instant requirements met at level 4 or above, or not buildable. When the queue is
	/// empty and a build is waiting, it also starts that build.
	/// </summary>
	protected virtual void gotoStandardBuilding(Building.BuildingInfo buildingInfo)
	{
		CreatBuilding self = this;

		if (nc.topUI.uiName != con2.uiName)
		{
			nc.push(con2);
		}

		HashObject playerInfoHash = GameMain.instance().getSeed();

		menuHead.leftHandler = (System.Action)menuLeft;
		// A null argument keeps the previous building, which lets handleComplete refresh without
		// knowing it.
		if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(buildingInfo, null) == false)
			this.buildingInfo = buildingInfo;

		st2_l_img.tile = TextureMgr.instance().BuildingSpt().GetTile(this.buildingInfo.buildingTexturePath);
		selectBuildingInfo = this.buildingInfo;
		st2_l_description.txt = this.buildingInfo.description;
		// A new building always starts at level 1.
		st2_l_level.txt = Datas.getArString("Common.Lv") + " 1";
		st2_l_level_des.txt = this.buildingInfo.curLevel_description;
		st2_l_time.txt = Datas.getArString("ModalBuild.BuildTime") + _Global.timeFormatStr(this.buildingInfo.buildtime);
		st2_requirecon.SetVisible(true);
		// showRequire sets req_ok, which the branch below reads, so this call must come before it.
		st2_requirecon.showRequire(this.buildingInfo.requirements);
		sc_l_instanttip.SetVisible(false);
		st2_l_time.SetVisible(true);
		sc_l_saleComp.rect.x = st2_btn_buildnow.rect.x + 2;
		sc_l_saleComp.SetVisible(false);

		Boolean hasSomethingBuilding = default(Boolean);
		bool berger4 = default(bool);
		berger4 = Player.getInstance().playerVO.level >= 4;
		int cityId = GameMain.instance().getCurCityId();
		// Any element in the city's build queue counts as something under construction.
		hasSomethingBuilding = !Boo.Lang.Runtime.RuntimeServices.EqualityOperator(BuildingQueueMgr.instance().first(cityId), null);

		// Defaults for the normal case; the branches below move the button to BTN_BUILD_X2, grey
		// it or change its click.
		st2_btn_build.rect.x = BTN_BUILD_X1;
		st2_l_time.rect.x = BTN_BUILD_X1;
		st2_l_time.mystyle.normal.textColor = _Global.ARGB("0xFFFFFFFF");
		st2_btn_build.SetVisible(true);
		st2_btn_build.changeToBlue();
		st2_btn_build.setOnClick(btnHandler);
		isStatus_time = false;
		HashObject upgradeRate = playerInfoHash["upgradeRate"];
		float buyUpgradRateHouse = _Global.FLOAT(playerInfoHash["buyUpgradRateBuilding"].Value);
		// Gem cost scaled by the rate kept to four decimals and rounded up: gem 3, rate 0.75 gives
		// (3*7500+9999)/10000 = 3; gem 50, rate 0.8 gives (400000+9999)/10000 = 40.
		int initialPrice = _Global.INT32(Building.instance().getInstantBuildGem(this.buildingInfo.typeId, 1) * _Global.INT32((buyUpgradRateHouse * 10000)) + 9999) / 10000;
		int tmpTimeceil = (int)_Global.INT32(Building.instance().getInstantBuildGem(this.buildingInfo.typeId, 1));
		st2_l_price.txt = "" + initialPrice;
		st2_btn_buildnow.txt = Datas.getArString("ModalBuild.InstantBuild");

		if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(st2_requirecon.req_ok, true))
		{
			if (hasSomethingBuilding)
			{
				// Only one build at a time: below level 4 an error explains why; from level 4 the
				// instant button and price are shown.
				st2_l_error.SetVisible(berger4 == false);
				st2_l_error.txt = Datas.getArString("ModalBuild.BuildOneAtTime");
				st2_l_price.SetVisible(berger4);
				st2_btn_buildnow.SetVisible(berger4);
				sc_l_saleComp.SetVisible(berger4);

				int directbuyType = 0;
				if (playerInfoHash["directbuyType"] != null)
					directbuyType = _Global.INT32(playerInfoHash["directbuyType"]);
				// With directbuyType 0 the build button is greyed, but in both cases a click opens
				// openDirectBuy, which finishes the queued build with gems.
				if (directbuyType == 0)
				{
					st2_btn_build.changeToGrey();
				}

				st2_btn_build.OnClick = new System.Action(openDirectBuy);

				//建筑队列时间
				st2_l_time.mystyle.normal.textColor = _Global.ARGB("0xFFFB3C48"); // RED 占据道路中
				if (berger4)
				{
					isStatus_time = true;

					if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(this.buildingInfo.otherQueueStatus, null) == false)
						st2_l_time.txt = Datas.getArString("ModalBuild.AvaiableTime") + _Global.timeFormatStrPlus((this.buildingInfo.otherQueueStatus as BuildingQueueMgr.QueueElement).timeRemaining);
					// resetSaleComponent takes the unscaled gem count before the scaled price, and
					// shows the second one when no sale runs.
					self.resetSaleComponent(upgradeRate, tmpTimeceil, initialPrice);
				}
				else
				{
					st2_btn_build.rect.x = BTN_BUILD_X2;
					st2_l_time.rect.x = BTN_BUILD_X2;
					st2_l_time.txt = _Global.timeFormatStrPlus(this.buildingInfo.buildtime);
				}
			}
			else
			{
				st2_l_error.SetVisible(false);
				st2_btn_buildnow.SetVisible(berger4);
				if (berger4)
					self.resetSaleComponent(upgradeRate, tmpTimeceil, initialPrice);
				else
				{
					st2_l_error.SetVisible(false);
					st2_btn_buildnow.SetVisible(berger4);
					st2_l_price.SetVisible(berger4);
				}
			}
		}
		else if (Utility.instance().checkInstantRequire(this.buildingInfo.requirements) && berger4 != false)
		{
			st2_btn_buildnow.SetVisible(true);
			st2_btn_buildnow.txt = Datas.getArString("ModalBuild.InstantUpgrade");
			st2_btn_build.SetVisible(false);
			st2_btn_build.OnClick = null;

			st2_l_price.SetVisible(true);
			int placedBuildPrice = Building.instance().getInstantBuildGem(this.buildingInfo.typeId, this.buildingInfo.curLevel + 1);
			float goldNeed = Utility.instance().calResouceToGems("b", this.buildingInfo.requirements, this.buildingInfo.curLevel, this.buildingInfo.typeId);
			// Total is the rate-scaled price for curLevel+1, rounded up as above, plus the gem
			// value of missing resources times the rate, rounded up.
			int priceTTL = (int)(Mathf.Floor((_Global.INT32((placedBuildPrice * _Global.INT32((buyUpgradRateHouse * 10000)) + 9999)) / 10000)) + Mathf.Ceil((goldNeed * buyUpgradRateHouse)));
			self.resetSaleComponent(upgradeRate, (int)(placedBuildPrice + Mathf.Ceil(goldNeed)), priceTTL);
			sc_l_instanttip.SetVisible(true);
			sc_l_instanttip.txt = Datas.getArString("ModalBuild.InstantDesc");
			st2_l_error.SetVisible(false);
			st2_l_time.SetVisible(false);
		}
		else
		{
			st2_l_price.SetVisible(false);
			sc_l_saleComp.SetVisible(false);
			st2_btn_buildnow.SetVisible(false);
			st2_l_error.SetVisible(true);
			st2_l_time.SetVisible(true);

			st2_btn_build.SetVisible(true);
			st2_btn_build.changeToGrey();
			st2_btn_build.OnClick = null;
			st2_btn_build.rect.x = BTN_BUILD_X2;
			st2_l_time.rect.x = BTN_BUILD_X2;
			st2_l_time.txt = _Global.timeFormatStrPlus(this.buildingInfo.buildtime);
			st2_l_time.mystyle.normal.textColor = _Global.ARGB("0xFFFB3C48");
			st2_l_error.txt = Datas.getArString("ModalBuild.ReqNotMet");
		}

		if (sc_l_saleComp.gethasCutSale()) sc_l_saleComp.cutTimeLeftLabel();

		// Deferred build: once PREVIOUS_PROGRESS_COMPLETE has set the flag and the queue is empty,
		// the chosen building is queued and the menu closes.
		if (hasSomethingBuilding == false && isWaitingBuild == true)
		{
			Building.instance().buildAction(selectBuildingInfo.typeId, selectBuildingInfo.curLevel, selectBuildingInfo.slotId);
			isWaitingBuild = false;
			close();
		}
	}

	public virtual void setWaitingFlagTrue()
	{
		isWaitingBuild = true;
	}

	/// <summary>
	/// 初始化打折系统
	/// </summary>
	private void resetSaleComponent(HashObject rateSale, int initialPrice, int tmpTimeceil)
	{
		// rateSale.building with isShow 1 turns on the sale display with its start and end times;
		// any missing key falls back to the plain price label.
		bool berger4 = Player.getInstance().playerVO.level >= 4;
		if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(rateSale, null) == false
			&& rateSale["building"] != null
			&& rateSale["building"]["isShow"] != null
			&& _Global.INT32(rateSale["building"]["isShow"]) == 1
		)
		{
			sc_l_saleComp.setData(initialPrice, tmpTimeceil, _Global.INT64(rateSale["building"]["startTime"]), _Global.INT64(rateSale["building"]["endTime"]), 1, false);
			st2_l_price.SetVisible(false);
			sc_l_saleComp.SetVisible(berger4);
		}
		else
		{
			st2_l_price.SetVisible(berger4);
			sc_l_saleComp.SetVisible(false);
			st2_l_price.txt = "" + tmpTimeceil;
		}
	}

	private void openDirectBuy()
	{
		QueueItem firstProgress = BuildingQueueMgr.instance().first(GameMain.instance().getCurCityId());
		// Gem cost comes from the queued item's remaining time.
		int costGem = SpeedUp.instance().getTotalGemCost((int)firstProgress.timeRemaining);
		Utility.instance().instantFinishPreQueue(firstProgress, costGem, SpeedUp.PLAYER_ACTION_CONSTRUCT);
	}

	protected virtual void btnHandler(object param)
	{
		object str_param = param;
		if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(str_param, "back"))
		{
			nc.pop(con2);
		}
		else if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(str_param, "build"))
		{
			Building.instance().buildAction(selectBuildingInfo.typeId, selectBuildingInfo.curLevel, selectBuildingInfo.slotId);
			close();
		}
		else if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(str_param, "buildnow"))
		{
			// Gems for missing resources are added only when instant requirements pass; otherwise
			// 0 goes to instantBuild.
			float timeNeed = 0;
			if (Utility.instance().checkInstantRequire(buildingInfo.requirements))
				timeNeed = Utility.instance().calResouceToGems("b", selectBuildingInfo.requirements, selectBuildingInfo.curLevel, selectBuildingInfo.typeId);
			Building.instance().instantBuild(selectBuildingInfo.typeId, selectBuildingInfo.curLevel, selectBuildingInfo.slotId, timeNeed);
			close();
		}
	}

	protected virtual void updateTilte(NavigatorController nc)
	{
		updateTitle();
	}

	protected virtual void updateTitle()
	{
		UIObject top = nc.topUI;
		// List view shows the generic title and the detail view shows the selected building's
		// name.
		if (top == buildingList)
		{
			menuHead.setTitle(Datas.getArString("ModalTitle.Create_Building"));
		}
		else if (top == con2)
		{
			menuHead.setTitle(selectBuildingInfo.buildName);
		}
		FTEMgr.getInstance().showFTENext(FTEConstant.Step.BUILD_HOUSE_CLICK_BUILD);
	}

	protected virtual void menuLeft()
	{
		// The back handler is cleared here and set again by each gotoStandardBuilding.
		menuHead.leftHandler = null;
		nc.pop(con2);
		updateTitle();
	}
	public override void OnPop() { menuLeft(); }
	/// <summary>
	/// Releases list rows, requirement rows, detail children and the cloned header once the menu is
	/// fully popped.
	/// </summary>
	public override void OnPopOver()
	{
		buildingList.Clear();
		st2_requirecon.Clear();
		con2.ClearChild();
		UIObject.TryDestroy(menuHead);
		menuHead = null;
	}

	public override void close()
	{
		// Pops only when this menu is on top, so closing again after another menu opened has no
		// effect.
		if (MenuMgr.instance.GetCurMenu() == this)
			MenuMgr.instance.PopMenu("");
	}

	public override NavigatorController getmyNacigator()
	{
		return nc;
	}

}
