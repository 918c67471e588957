/*
 * Shows the academy building menu, with a details tab and a technology research tab.
 * AcademyBuilding makes its head and building panel from templates in Init and keeps a
 * NavigatorController whose root is the technology list. selectedIndex, read from the toolbar each
 * frame, picks the tab, and t_index picks the list or one technology inside the technology tab.
 * updateShow turns these two values into a push or pop of the detail panel, and game notifications
 * either close the menu or refresh its data. TechnologyContent shows one TechVO, picks a status
 * container from the research queue and requirements, and turns button clicks into Research calls.
 */
using UnityEngine;
using System;
using Boo.Lang;
using System.Threading;
using Array = UnityScript.Lang.Array;
	
/// <summary>
/// selectedIndex (0 details, 1 technology) and t_index (0 list, 1 single technology) together
/// decide what updateShow and DrawItem show.
/// </summary>
[Serializable]
	public class AcademyBuilding : Menu, IEventHandler
	{
		/// <summary>
		/// Template object; Init draws a fresh copy into menuHead, and OnPopOver destroys that copy
		/// and sets it to null.
		/// </summary>
		public MenuHead clone_menuHead;
		public MenuHead menuHead;
		public ToolBar toolBar;
		
		/// <summary>
		/// Template copied into buildingContent by Init; the copy is destroyed in OnPopOver.
		/// </summary>
		public StandardBuildingContent clone_content;
		protected StandardBuildingContent buildingContent;
		
		public TechnologyList technologyList;
		public TechnologyContent technologyContent;
		protected UIObject _curShowObject;
		
		private Building.BuildingInfo buildInfo;
		/// <summary>
		/// Technology list for the current city, taken from Research; OnPush swaps a null value for
		/// an empty Array before handing it to the list.
		/// </summary>
		private Array tch_list;
		[NonSerialized] static public string TAB_BUILD = "build";
		[NonSerialized] static public string TAB_TECHNOLOGY = "technology";
		protected int selectedIndex;
		protected int t_index;
		protected NavigatorController nc;
		private Thread updateTListThread;
		/// <summary>
		/// True only while updateTList is running, so a nested call made during the refresh returns
		/// at once.
		/// </summary>
		private bool isUpdateTList;
		/// <summary>
		/// One-shot tab override: OnPush uses it when it is non-negative, then resets it to -1 so
		/// later opens start on tab 0.
		/// </summary>
		[NonSerialized] static public int gm_startPageIndex = -1;
		/// <summary>
		/// Copies must be made before their Init calls. Setting scroll.itemDelegate to this routes
		/// list item actions to handleItemAction, and the back button of technologyContent returns
		/// to the list through showTechnologyList.
		/// </summary>
		public override void Init()
		{
			base.Init();
			menuHead = Instantiate(clone_menuHead) as MenuHead;
			buildingContent = Instantiate(clone_content) as StandardBuildingContent;
			
			menuHead.Init();
			menuHead.SetVisible(true);

			toolBar.Init();
			toolBar.toolbarStrings = new string[]{Datas.getArString("Common.Details"),Datas.getArString("Common.Technology")};
			
			technologyList.Init();
			
			buildingContent.Init();
			technologyList.scroll.itemDelegate = this;
			technologyContent.Init();
			technologyContent.f_click_callBack = new ActionCallable(showTechnologyList);
			technologyContent.uiName="TECHNOLOGYCONTENT";

			nc = new NavigatorController();
			nc.pushedFunc = pushedFunc;
			nc.push(technologyList);
			
			isUpdateTList = false;
			int cityId = GameMain.instance().getCurCityId();
			tch_list = Research.instance().getTechnologyList(cityId);
			
			nc.popedFunc = popedFunc;
		}
		/// <summary>
		/// Runs when the navigator pops a panel: switches back to the list view and empties the
		/// requirement list of the detail panel.
		/// </summary>
		protected virtual void popedFunc(NavigatorController nc)
		{

			showTechnologyList();
			if(technologyContent!=null)
				technologyContent.ClearScrollListOfRequireCon();

		}
		/// <summary>
		/// The technology tab draws through the navigator, so it shows whichever panel is on top,
		/// list or detail.
		/// </summary>
		public override void DrawItem()
		{
			switch (selectedIndex) 
			{
			case 0:
				buildingContent.Draw();
				break;
			case 1:
				nc.DrawItems();
			break;
			}
		}
		
		public override void DrawTitle()
		{
			menuHead.Draw();
			// The toolbar's return value becomes the tab index each frame, so updateShow runs
			// every time the title is drawn.
			selectedIndex = toolBar.Draw();
						updateShow();
		}
		
		public override void FixedUpdate()
		{
			nc.u_FixedUpdate();
		}
		
		/// <summary>
		/// The navigator is updated on both tabs; only the details tab has its own per-frame
		/// update.
		/// </summary>
		public override void Update()
		{
			menuHead.Update();
			nc.u_Update();
			switch (selectedIndex) 
			{
			case 0:
				buildingContent.Update();
				break;
			case 1:
				break;
			}
		}
		
		
		/// <summary>
		/// param must be a Building.BuildingInfo, because buildInfo.typeId is read at the end to
		/// pick the opening sound.
		/// </summary>
		public override void OnPush(object param)
		{
			base.OnPush(param);
			buildInfo = param as Building.BuildingInfo;
			menuHead.rect.height = Constant.UIRect.MENUHEAD_H2;
			buildingContent.rect.y = menuHead.rect.height;
			if(gm_startPageIndex<0)
				toolBar.selectedIndex = 0;
			else
				toolBar.selectedIndex = gm_startPageIndex;
			gm_startPageIndex = -1;
			t_index = 0;
			// Each open starts the technology tab at its root list, which matches t_index 0.
			nc.pop2Root();
			updateShow();
			if(tch_list == null)tch_list = new Array();
			technologyList.updateData(tch_list);
			UpdateData(param);
			
			SoundMgr.instance().PlayOpenBuildMenu(buildInfo.typeId);
		}
		
		/// <summary>
		/// After this, menuHead and buildingContent are null, so the menu needs Init again before
		/// it is drawn again.
		/// </summary>
		public override void OnPopOver()
		{
			technologyList.clear();
			technologyContent.Clear();
			buildingContent.Clear();
			
			UIObject.TryDestroy(buildingContent);
			buildingContent = null;
			UIObject.TryDestroy(menuHead);
			menuHead = null;
		}
		
		/// <summary>
		/// A PREVIOUS_PROGRESS_COMPLETE notice marks a waiting flag on the panel of the visible
		/// tab. For the technology panel, updateData later uses that flag to start the research.
		/// </summary>
		public override void handleNotification(string type, object body)
		{
			if(type == Constant.Notice.RESEARCH_START)
			{
				close();
			}
			else if(type == Constant.Notice.RESEARCH_COMPLETE)
			{
				// A null argument makes the panel rebuild the technology it already holds.
				technologyContent.updateData(null);
				UpdateData(null);
			}
			else if(type == Constant.Notice.BUILDING_PROGRESS_COMPLETE)
			{
				handleComplete(body as BuildingQueueMgr.QueueElement);
			}
			else if(type == Constant.Notice.PREVIOUS_PROGRESS_COMPLETE)
			{
				if(selectedIndex == 0)
					buildingContent.setWaitingFlagTrue();
				else
					technologyContent.setWaitingFlagTrue();
			}
		}
		
		public override void handleItemAction(string action, object param)
		{
			if(action == Constant.Action.ACADEMY_TECH_ITEM_NEXT)
			{
				showTechnologyContent(param as TechVO);
			}
		}
		
		/// <summary>
		/// A completed queue item at level 0 for this same slot closes the menu. Any other
		/// completion reloads the slot's building info and refreshes both tabs.
		/// </summary>
		protected override void handleComplete(BuildingQueueMgr.QueueElement qItem)
		{
			if(null == buildInfo || null == qItem) return;
			if(qItem.level == 0 && qItem.slotId == buildInfo.slotId)
			{
				close();
			}
			else
			{
				UpdateData(Building.instance().buildingInfo(buildInfo.slotId, buildInfo.typeId));
			}
		}
		
		/// <summary>
		/// Re-reads the city's technology list, refreshes every TechVO, and feeds the list. The
		/// detail panel is rebuilt only when it is the navigator's top panel.
		/// </summary>
		protected virtual void updateTList()
		{
			if(isUpdateTList) return;
			isUpdateTList = true;
			int cityId = GameMain.instance().getCurCityId();
			tch_list = Research.instance().getTechnologyList(cityId);
			Research.instance().updateAllTVO();
			isUpdateTList = false;
			technologyList.updateData(tch_list);
			if(nc.topUI.uiName == technologyContent.uiName)
				technologyContent.updateData(null);
		}
		
		/// <summary>
		/// The explicit cast throws if a non-null param is not BuildingInfo. The technology list is
		/// refreshed even when param is null.
		/// </summary>
		public override void UpdateData(object param)
		{
			
			if(param != null)
			{
				this.buildInfo = (Building.BuildingInfo)param;
				// The title shows the prestige level and prestige looked up from the building's
				// real level, not curLevel itself.
				HashObject h = GDS_Building.instance().getPrestigeDataFromRealLv(buildInfo.typeId, buildInfo.curLevel);
				menuHead.setTitle(buildInfo.buildName, Convert.ToInt32(h["level"].Value), Convert.ToInt32(h["prestige"].Value));
				buildingContent.UpdateData(param);
			}
			updateTList();
		}
		
		/// <summary>
		/// Linear search by tid; if no entry matches, nothing is shown.
		/// </summary>
		public virtual void showTechnologyContent(int tid)
		{
			foreach(TechVO node in tch_list)
			{
				if(node.tid == tid)
				{
					showTechnologyContent(node);
					break;
				}
			}
		}
		
		/// <summary>
		/// Sets t_index to 1 before updateShow, so the navigator pushes the detail panel.
		/// </summary>
		public virtual void showTechnologyContent(TechVO vo)
		{
			this.t_index = 1;
			this.technologyContent.updateData(vo as TechVO);
			updateShow();
		}
		
		public virtual void showTechnologyList()
		{
			this.t_index = 0;
			updateShow();
		}
		
		/// <summary>
		/// Tab strings other than TAB_BUILD and TAB_TECHNOLOGY leave selectedIndex unchanged, but
		/// updateShow still runs.
		/// </summary>
		protected virtual void buttonHandler(string clickParam)
		{
			if(clickParam == TAB_BUILD)
			{
				selectedIndex = 0;
			}
			else if(clickParam == TAB_TECHNOLOGY)
			{
				selectedIndex = 1;
			}
			updateShow();
			
		}
		
		/// <summary>
		/// Inside the technology tab, t_index 0 pops the detail panel and t_index 1 pushes it. A
		/// selectedIndex outside 0 and 1 leaves curShowObject as it was.
		/// </summary>
		private void updateShow()
		{
			switch (selectedIndex)
			{
				case 0:
					curShowObject = buildingContent;
					break;
				case 1:
					switch (t_index)
					{
						case 0:
							curShowObject = technologyList;
							nc.pop(technologyContent);
						break;
						case 1:
							curShowObject = technologyContent;
							nc.push(technologyContent);
						break;
					}
				break;
			}
		}
		protected virtual UIObject curShowObject
		{
			get
			{
				return this._curShowObject;
			}
			set
			{
				this._curShowObject = value;
			}
		}
		/// <summary>
		/// Each push on the navigator moves the tutorial to its research-click step.
		/// </summary>
		protected virtual void  pushedFunc(NavigatorController nc)
		{
			FTEMgr.getInstance().showFTENext(FTEConstant.Step.UP_TECH_CLICK_RESEARCH);
		}
		public override void DrawBackground()
		{
			base.DrawBackground();
			frameTop.Draw();
		}
		public override NavigatorController getmyNacigator()
		{
			return nc;
		}
	}
	
	[Serializable]
	public class ResourceRequire : ComposedUIObj
	{
		public virtual void UpdateData( object param)
		{
		}
	}
	/// <summary>
	/// Detail panel for one technology. updateData chooses cur_statuc_con and fills labels; Draw
	/// refreshes the timers every frame.
	/// </summary>
	[Serializable]
	public class TechnologyContent : UIObject
	{
		public Button btn_back;
		public Label l_title;
		public Label l_icon;
		public Label l_description;
			
		/// <summary>
		/// Research-available container, used when requirements are met.
		/// </summary>
		public ComposedUIObj status_con1;
		public Button btn_research;
		public Label l_cm_time;
		
					
		/// <summary>
		/// In-progress container, used when this technology sits in queue slot 0.
		/// </summary>
		public ComposedUIObj status_con2;
		public Button btn_cancel;
		public Button btn_speedup;
		
		public Button btn_instantResearch;
		public Label l_up_status;
		public Label l_up_time;
		public Label l_price;
		
		public SaleComponent sc_l_saleComp;
		
		/// <summary>
		/// Blocked container: research is running in another city, requirements are unmet, or the
		/// technology is at top level.
		/// </summary>
		public ComposedUIObj status_con3;
		public Label l_notmet;

		public Label l_bg;
		
		
		/// <summary>
		/// Instant-only container, used when requirements fail but checkInstantRequire passes.
		/// </summary>
		public ComposedUIObj status_con4;
		public Label l_instanttip;		
			
 		/// <summary>
 		/// Template; Init places its copy, requirecon, at y 255 inside the panel.
 		/// </summary>
 		public RequireContent clone_requirecon;
		protected RequireContent requirecon;
		[NonSerialized] static public string ACTION_RESEARCH = "research";
		[NonSerialized] static public string ACTION_CANCEL = "cancel";
		[NonSerialized] static public string ACTION_SPEEDUP = "speed_up";
		[NonSerialized] static public string ACTION_INSTANT = "Instant";
		[NonSerialized] static public string ACTION_RESEARCH_PREVIOUS = "previous_research";
		public ComposedUIObj cur_statuc_con;
		public ICallable f_click_callBack;
		protected Array requirements;
		
		protected TechVO tvo;
		protected bool req_ok;
		
		/// <summary>
		/// Set by setWaitingFlagTrue; consumed in updateData, which starts the research once queue
		/// slot 0 is empty.
		/// </summary>
		private bool isWaitingTech = false;
		/// <summary>
		/// All four buttons share buttonHandler and are told apart only by their clickParam
		/// strings.
		/// </summary>
		public override void Init()
		{
			requirecon = Instantiate(clone_requirecon) as RequireContent;
			requirecon.rect.y = 255;
			
			sc_l_saleComp.Init();
			
			btn_research.clickParam = ACTION_RESEARCH;
			btn_speedup.clickParam = ACTION_SPEEDUP;
			btn_cancel.clickParam = ACTION_CANCEL;
			btn_instantResearch.clickParam = ACTION_INSTANT;
			
			btn_research.OnClick = new Action<object>(buttonHandler);
			btn_cancel.OnClick = new Action<object>(buttonHandler);
			btn_speedup.OnClick = new Action<object>(buttonHandler);
			btn_instantResearch.OnClick = new Action<object>(buttonHandler);
			
			
			btn_cancel.txt = Datas.getArString("Common.Cancel");
			btn_speedup.txt = Datas.getArString("Common.Speedup");
			btn_research.txt = Datas.getArString("Common.Research");
			btn_instantResearch.txt = Datas.getArString("OpenAcademy.InstantResearch");
			requirecon.Init();
			l_up_status.SetVisible(false);
			btn_cancel.SetVisible(false);
			l_icon.useTile = true;
			isWaitingTech = false;
		}
		public override void Update()
		{
			requirecon.Update();
		}
		public override int Draw()
		{
			GUI.BeginGroup(rect);
			btn_back.Draw();
			l_title.Draw();
			l_icon.Draw();
			l_description.Draw();
			
			// For a queued technology, the remaining time is shown. Otherwise the time left on
			// queue slot 0 is written into l_cm_time as the time the queue becomes free.
			if(this.tvo!=null && this.tvo.queueStatus!=null)
				l_up_time.txt = Datas.getArString("Common.TimeRemining")+_Global.timeFormatStr(tvo.queueStatus.timeRemaining);
			else
			{
				Research.ResearchQueueElement r_item = (Research.ResearchQueueElement)Research.instance().getItemAtQueue(0, GameMain.instance().getCurCityId());
				if(r_item!=null)
					l_cm_time.txt=Datas.getArString("ModalBuild.AvailableTime")+_Global.timeFormatStrPlus(r_item.timeRemaining);
			}

			// Unity object truth test: a null or destroyed container is skipped.
			if(cur_statuc_con)
				cur_statuc_con.Draw();
			requirecon.Draw();
			GUI.EndGroup();
			return 0;
		}
		
		public virtual void setWaitingFlagTrue()
		{
			isWaitingTech = true;
		}
		
		/// <summary>
		/// A null param reuses the stored tvo; with no tvo at all, nothing is updated. The back
		/// button handler is bound again on every call.
		/// </summary>
		public virtual void updateData(object param)
		{
			btn_back.OnClick = new Action<object>(onClick);
			if(param != null)
			{
				
				this.tvo = param as TechVO;
			}
			if(tvo == null) return;
			requirements = Research.instance().getTechnologyRequirements(tvo);
			requirecon.showRequire(requirements);
			tvo.need_time = Research.getResearchAloneTime(tvo.tid, tvo.level);
			HashObject seed = GameMain.instance().getSeed();
			l_description.txt 	= this.tvo.description;
			l_title.txt			= this.tvo.name+" ("+Datas.getArString("Common.Lv")+tvo.level+")";
			l_cm_time.txt 		= Datas.getArString("Common.Time")+":"+_Global.timeFormatStr(tvo.need_time);
			l_icon.tile		= TextureMgr.instance().ResearchSpt().GetTile(tvo.texturePath);
			
			req_ok = this.requirecon.req_ok;
			
			float buyUpgradeRateTech = _Global.FLOAT(seed["buyUpgradeRateTech"].Value);
			HashObject upgradeRate = seed["upgradeRate"];
			
			// Adding 9999 before the integer division rounds up. Example: base 151 with rate 0.8
			// gives (151*8000+9999)/10000 = 121, not 120.8.
			int instantGem = (Research.instance().getInstantResearchGold(tvo.tid, tvo.level) * _Global.INT32(buyUpgradeRateTech*10000)+9999)/10000; //消耗的钻石数
			int baseGem = Research.instance().getInstantResearchGold(tvo.tid, tvo.level);
			l_price.txt 	= string.Empty+instantGem;
			btn_instantResearch.txt = Datas.getArString("OpenAcademy.InstantResearch");
			
			// Requirements are hidden from level 10 on; setStatusConData case 3 treats level 10 as
			// the top level.
			requirecon.SetVisible(tvo.level<10);
			int curCityId = GameMain.instance().getCurCityId();
			Research.ResearchQueueElement r_item = (Research.ResearchQueueElement)Research.instance().getItemAtQueue(0, curCityId);
			bool otherCityIsResearch = Research.instance().otherCityIsResearching(tvo.tid);
			// queueStatus is cleared here and set again only when this technology is in slot 0,
			// which Draw relies on.
			tvo.queueStatus = null;
			if(otherCityIsResearch)
			{
				cur_statuc_con = status_con3;
				setStatusConData(5);
			}
			else if(r_item != null && r_item.id == tvo.tid)
			{
				cur_statuc_con = status_con2;
				setStatusConData(2);
				tvo.queueStatus = r_item;
			}
			else if(req_ok)
			{
				// With another item already queued, the research button turns grey when
				// directbuyType is missing or 0. Its click becomes previous_research, and the time
				// label turns red.
				int directTime = 0;
					btn_research.changeToBlue();
				if (r_item!=null) {
					if(seed["directbuyType"]!=null)
						directTime = _Global.INT32(seed["directbuyType"]);
					if(0==directTime)
						btn_research.changeToGrey();
					btn_research.clickParam = ACTION_RESEARCH_PREVIOUS;
					l_cm_time.mystyle.normal.textColor = _Global.ARGB("0xFFFB3C48");
				}
				else { 
					btn_research.clickParam = ACTION_RESEARCH;
					l_cm_time.mystyle.normal.textColor = _Global.ARGB("0xFFFFFFFF");
				}
				cur_statuc_con = status_con1;
				btn_research.rect.x = 115;

				// Instant research is offered only from player level 4 and only while the queue is
				// empty.
				if(Player.getInstance().playerVO.level>=4 && r_item==null) {
					btn_instantResearch.SetVisible(true);
					resetSaleComponent(upgradeRate,baseGem,instantGem);

				}
				else
				{
					btn_instantResearch.SetVisible(false);
					l_price.SetVisible(false);
					sc_l_saleComp.SetVisible(false);
				}

				l_cm_time.rect.x = btn_research.rect.x+4;
				l_price.rect.x = btn_instantResearch.rect.x;
				sc_l_saleComp.rect.x = btn_instantResearch.rect.x+2;
				setStatusConData(1);
			}
			else 
			{
				if(Utility.instance().checkInstantRequire(requirements) && Player.getInstance().playerVO.level>=4 && r_item==null)
				{
					btn_research.rect.x = 115;
					btn_instantResearch.txt = Datas.getArString("ModalBuild.InstantUpgrade");
					btn_instantResearch.SetVisible(true);
					
					int resMaxGemsOri = Research.instance().getInstantResearchGold(tvo.tid, tvo.level);
					float resGems = Utility.instance().calResouceToGems("t",requirements,tvo.level,tvo.tid);
					// The resource shortfall is converted to a price and added to the base price;
					// both parts are scaled by the rate and rounded up. The unscaled sum is passed
					// as the sale component's initial price.
					int maxGem = (int)((resMaxGemsOri*_Global.INT32(buyUpgradeRateTech*10000)+9999)/10000 + Mathf.Ceil(resGems*buyUpgradeRateTech));
					resetSaleComponent(upgradeRate,(int)(resMaxGemsOri + Mathf.Ceil(resGems)),maxGem);

					l_cm_time.rect.x = btn_research.rect.x+4;
					l_price.rect.x = btn_instantResearch.rect.x;
					sc_l_saleComp.rect.x = btn_instantResearch.rect.x+2;
					l_instanttip.txt = Datas.getArString("ModalBuild.InstantDesc");
					cur_statuc_con = status_con4;
				}
				else
				{
					btn_instantResearch.SetVisible(false);
					l_price.SetVisible(false);
					sc_l_saleComp.SetVisible(false);
					cur_statuc_con = status_con3;
					setStatusConData(3);
				}
				
			}
			if(sc_l_saleComp.gethasCutSale())
				sc_l_saleComp.cutTimeLeftLabel();
			
			// A deferred research request: once slot 0 is free, the next level is started
			// automatically, and the flag is cleared so it runs only once.
			if(r_item==null && isWaitingTech)
			{
				Research.instance().upgrade(tvo.tid,tvo.level+1);
				isWaitingTech = false;
			}
		}

		public override void FixedUpdate()
		{
			if(sc_l_saleComp.gethasCutSale())
				sc_l_saleComp.Update();
		}

		/// <summary>
		/// A sale display is used only when upgradeRate.research.isShow equals 1; otherwise the
		/// plain price label shows tmpTimeceil. Both stay hidden below player level 4.
		/// </summary>
		private void resetSaleComponent(HashObject rateSale,int initialPrice,int tmpTimeceil)
		{
			bool bShowTaiInfo = Player.getInstance().playerVO.level>=4;

			if(rateSale!=null && rateSale["research"]!=null && rateSale["research"]["isShow"]!=null
			   && _Global.INT32(rateSale["research"]["isShow"])==1)
			{
				sc_l_saleComp.setData(initialPrice,tmpTimeceil,_Global.INT64(rateSale["research"]["startTime"]),_Global.INT64(rateSale["research"]["endTime"]),1,false);
				l_price.SetVisible(false);
				sc_l_saleComp.SetVisible(bShowTaiInfo);
			}
			else
			{
				l_price.SetVisible(bShowTaiInfo);
				sc_l_saleComp.SetVisible(false);
				l_price.txt = string.Empty+tmpTimeceil;
			}
		}
		
		/// <summary>
		/// Case 1 sets no text, and case 4 is never passed from updateData.
		/// </summary>
		protected virtual void setStatusConData(int conIndex)
		{
			switch(conIndex)
			{
				case 1:
					break;
				case 2:
					l_up_status.txt = Datas.getArString("OpenAcademy.CurrentlyResearching");
					break;
				case 3:
					if(tvo !=null && tvo.level==10)
						l_notmet.txt = Datas.getArString("BuildingModal.TopLevel");
					else			
						l_notmet.txt = Datas.getArString("OpenAcademy.ReqNotMet");
					break;
				case 4:
					l_notmet.txt = Datas.getArString("OpenAcademy.ReseachAtOneTime");
					break;
				case 5:
					l_notmet.txt = Datas.getArString("OpenAcademy.ReseachAtOtherCity");
					break;
			}
		}
		
		/// <summary>
		/// Research and instant actions request level + 1. Speed-up opens SpeedUpMenu for queue
		/// slot 0. previous_research finishes slot 0 at a cost derived from its remaining time.
		/// </summary>
		protected virtual void buttonHandler(object param)
		{
			if(ACTION_RESEARCH.Equals(param))
			{
					Research.instance().upgrade(tvo.tid, tvo.level+1);
			}
			else if(ACTION_CANCEL.Equals(param))
			{
					MyDebug.Log("");
			}
			else if(ACTION_SPEEDUP.Equals(param))
			{
					int curCityId = GameMain.instance().getCurCityId();
					Research.ResearchQueueElement r_item = (Research.ResearchQueueElement)Research.instance().getItemAtQueue(0, curCityId);
					MenuMgr.instance.PushMenu("SpeedUpMenu", r_item, "trans_pop");
					MyDebug.Log("speedup");
			}
			else if(ACTION_INSTANT.Equals(param))
			{
					// Resource shortfall value is sent only when checkInstantRequire passes;
					// otherwise 0.
					float resMaxGems = !Utility.instance().checkInstantRequire(requirements)?0:Utility.instance().calResouceToGems("t",requirements,tvo.level,tvo.tid);
					Research.instance().instantResearch(tvo.tid, tvo.level + 1, new ActionCallable(playEndSound), requirements, resMaxGems);
			}
			else if(ACTION_RESEARCH_PREVIOUS.Equals(param))
			{
					QueueItem pre_item = Research.instance().getItemAtQueue(0, GameMain.instance().getCurCityId());
					int curCost = global::SpeedUp.instance().getTotalGemCost((int)pre_item.timeRemaining);
					Utility.instance().instantFinishPreQueue(pre_item, curCost, SpeedUp.PLAYER_ACTION_RESEARCH);
			}
		}
		/// <summary>
		/// Invoke finds playSound by name after 1.5 seconds, so renaming that method silently stops
		/// the sound.
		/// </summary>
		private void playEndSound()
		{
			this.Invoke("playSound",1.5f);
		}
		
		private void playSound()
		{
			SoundMgr.instance().PlayEffect("end_construction");
		}
		
		/// <summary>
		/// Back button; AcademyBuilding sets the callback to showTechnologyList.
		/// </summary>
		private void onClick(object param)
		{
			if(f_click_callBack!=null)
				f_click_callBack.Call(new object[0]);
		}
		
		/// <summary>
		/// Destroys requirecon, unlike ClearScrollListOfRequireCon, which only empties it and
		/// accepts null.
		/// </summary>
		public virtual void Clear()
		{
			requirecon.Clear();
			TryDestroy(requirecon);
		}
		
		public virtual void ClearScrollListOfRequireCon()
		{
			if(requirecon!=null)
				requirecon.Clear();
		}		
	}
	/// <summary>
	/// Data record for one technology; TechnologyContent.updateData writes need_time and
	/// queueStatus into it.
	/// </summary>
	[Serializable]
	public class TechVO
	{
		public int tid;
		public string name;
		public int level;
		public int cityId;		
		
		public string texturePath;
		
		public Array requirements;
		public string description;
		public ICallable ast_callBack;
		
		public long need_time;
		
		public bool req_ok;
		public Research.ResearchQueueElement queueStatus;
		public bool isOtherUpgrading;
	}
