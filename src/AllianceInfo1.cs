/*
 * Implements the alliance tab for a player who has no alliance, using a NavigatorController that
 * stacks four panels: main info, a paged and searchable alliance list, alliance detail, and a
 * create form. Init adds each widget to its panel, pushes the main panel and hooks the push and
 * pop callbacks, which refresh the shared title and reload page 1 when the list is pushed. Buttons
 * route through buttonHandler by their string clickParam. List rows call back through
 * handleItemAction to open the detail panel, which records the alliance that a later join request
 * uses. searchStr is shared by the search bar callbacks and every page request.
 */
using System;
using UnityEngine;
using Boo.Lang;

[Serializable]
public class AllianceInfo1 : BaseAllianceTab ,IEventHandler 
{
	#region init info submenu
	public Label info_l_desc;
	public JoinAllianceDes info_l_tip;
	private JoinAllianceDes clone_info_l_tip;
	public Label info_l_joinTitle,info_l_joinContent;
	public Label info_l_creatTitle,info_l_creatContent;
	public Label info_l_errorTip;
	public Button info_btn_join,info_btn_creat;
	public Label info_l_bg0;
	
	public TouchAreaButton info_tb_join, info_tb_creat;

	#endregion
	#region init alliance list submenu
	public Button alc_btn_back;
	public Label alc_l_title;
	public Label alc_l_bg1, alc_l_bg2;
	
	/// <summary>
	/// NO.,Alliance Name and Owner,empty, Members, Might
	/// </summary>
	public Label alc_l_t1, alc_l_t2, alc_l_t3, alc_l_t4, alc_l_t5;
	
	public ScrollList alc_sv_scroll;
	public ListItem alc_sv_sitem;
	public Button4Page alc_sv_b4g;
	
	public AllianceSearchBar alc_as_bar;
	public Label alc_l_warning;
	
	#endregion
	#region init alliance detail submenu
	protected Button ald_btn_back;
	protected Label ald_l_title;
	public AllianceDetail ald_detail;
	public Button ald_btn_join;
	#endregion
	
	#region init alliance create submenu
	protected Button aln_btn_back;
	protected Label aln_l_title;
	public BottomPaper aln_l_bg1;	
	
	public Label aln_l_name;
	public InputText aln_it_name;
	
	public Label aln_l_desc;
	public InputText aln_it_desc;
	
	public Button aln_btn_creat;
	#endregion
	
	
	public Info1_Main infoCon;
	
	public ComposedUIObj allianceListCon, allianceDetailCon, allianceCreatCon;
	
	protected AllianceVO forJoinAlliance;
	
	private string searchStr;
	
	public int LINE_V;
	
	public AllianceInfo1():base()
	{
		searchStr = string.Empty;
		LINE_V = 95;
	}

	public override void  Init()
	{
		allianceListCon.Init();
		allianceDetailCon.Init();
		allianceCreatCon.Init();
		ald_detail.Init();
		infoCon.Init();
		// All four panels take the tab's own height.
		infoCon.rect.height = allianceListCon.rect.height = allianceDetailCon.rect.height = allianceCreatCon.rect.height = rect.height;
		info_tb_join.Init();	info_tb_creat.Init();		
		// The three submenus share one back button and one title label. updateTitle rewrites that
		// label according to whichever panel is on top.
		aln_btn_back = ald_btn_back = alc_btn_back;
		aln_l_title = ald_l_title = alc_l_title;
		
		// Instantiate copies the serialized tip, so the copy can be moved to y -15 and full width
		// inside infoCon without altering info_l_tip.
		clone_info_l_tip = (JoinAllianceDes)UnityEngine.Object.Instantiate(info_l_tip);
		clone_info_l_tip.Init();
		clone_info_l_tip.rect.y = -15;
		clone_info_l_tip.rect.width = rect.width;
		clone_info_l_tip.SetLayout("AllianceMenu");
		infoCon.addUIObject(clone_info_l_tip);
		infoCon.addUIObject(info_tb_join); infoCon.addUIObject(info_tb_creat);
		infoCon.addUIObject(info_l_joinTitle); infoCon.addUIObject(info_l_joinContent);
		infoCon.addUIObject(info_l_creatTitle); infoCon.addUIObject(info_l_creatContent);
		infoCon.addUIObject(info_l_errorTip);
		infoCon.addUIObject(info_btn_join); infoCon.addUIObject(info_btn_creat);
		
		alc_as_bar.Init();
		alc_as_bar.callback_x = new NoArgDelegate(this.alc_callback_x);
		alc_as_bar.callback_search = new NoArgDelegate(this.alc_callback_search);
		alc_l_warning.txt = Datas.getArString("Alliance.NO_Alliances");
		allianceListCon.addUIObject(alc_btn_back); 
		allianceListCon.addUIObject(alc_l_title);
		allianceListCon.addUIObject(alc_l_bg1);allianceListCon.addUIObject(alc_l_bg2);
		allianceListCon.addUIObject(alc_l_t1);allianceListCon.addUIObject(alc_l_t2);
		allianceListCon.addUIObject(alc_l_t3);allianceListCon.addUIObject(alc_l_t4);
		allianceListCon.addUIObject(alc_l_t5);
		allianceListCon.addUIObject(alc_sv_scroll);
		allianceListCon.addUIObject(alc_sv_b4g);
		allianceListCon.addUIObject(alc_as_bar);
		allianceListCon.addUIObject(alc_l_warning);
		alc_l_warning.SetVisible(false);
		// Rows report clicks to this object through handleItemAction.
		alc_sv_scroll.itemDelegate = this;
		alc_sv_scroll.Init(alc_sv_sitem);
		alc_sv_b4g.Init();
		// The pager requests the chosen page using the current searchStr.
		alc_sv_b4g.pageChangedHandler = new onPageChanged(this.alc_gotoPage);
		allianceDetailCon.addUIObject(ald_btn_back); 
		allianceDetailCon.addUIObject(ald_l_title);
		allianceDetailCon.addUIObject(ald_detail);
		allianceDetailCon.addUIObject(ald_btn_join);
		
		aln_l_bg1.Init();
		allianceCreatCon.addUIObject(aln_l_bg1);
		allianceCreatCon.addUIObject(aln_btn_back); 
		allianceCreatCon.addUIObject(aln_l_title);
		allianceCreatCon.addUIObject(aln_l_name);
		allianceCreatCon.addUIObject(aln_it_name);
		allianceCreatCon.addUIObject(aln_l_desc);
		allianceCreatCon.addUIObject(aln_it_desc);
		allianceCreatCon.addUIObject(aln_btn_creat);
		
		alc_btn_back.OnClick = new Action<object>(this.goBack);
		
		nc = new NavigatorController();
		nc.Init();
		nc.push(infoCon);
		nc.pushedFunc = new PopFunction(this.pushedFunc);
		nc.popedFunc = new PopFunction(this.popedFunc);
		aln_it_name.maxChar = 15;
		if(Application.platform == RuntimePlatform.OSXEditor){
			// In the OSX editor the name field is prefilled with "Alliance" plus the current unix
			// time; on other platforms it starts empty.
			aln_it_name.txt = string.Format("Alliance{0}",GameMain.unixtime());}else{
			aln_it_name.txt = string.Empty;
		}
		aln_it_name.type = TouchScreenKeyboardType.Default;
		aln_it_desc.type = TouchScreenKeyboardType.Default;
		
		initData();
	}
	
	protected virtual void  initData()
	{
		info_l_joinTitle.txt = Datas.getArString("AllianceInfo.NoAlliance");
		info_l_joinContent.txt = Datas.getArString("Alliance.JoinAlliance_Button");
		info_l_creatTitle.txt = Datas.getArString("AllianceInfo.StartOwn");
		info_l_creatContent.txt = Datas.getArString("AllianceInfo.CreateAlliance");
		info_l_errorTip.txt = Datas.getArString("AllianceInfo.EmbassyRequired");
		alc_l_t1.txt = Datas.getArString("Common.NO_");
		alc_l_t2.txt = Datas.getArString("Alliance.AllianceNameAndOwner");
		alc_l_t3.txt = string.Empty;
		alc_l_t4.txt = Datas.getArString("Alliance.Members");
		alc_l_t5.txt = Datas.getArString("Common.Might");
		// The touch area and the button share the same handler and param, so tapping either one
		// does the same thing.
		info_tb_creat.OnClick = info_btn_creat.OnClick = new Action<object>(buttonHandler);
		info_tb_creat.clickParam = info_btn_creat.clickParam = "INFO_CREAT";
		info_tb_join.OnClick = info_btn_join.OnClick = new Action<object>(buttonHandler);
		info_tb_join.clickParam = info_btn_join.clickParam = "INFO_JOIN";
		ald_btn_join.OnClick = new Action<object>(buttonHandler);
		ald_btn_join.clickParam = "INFO_REQ_JOIN";
		aln_btn_creat.OnClick = new Action<object>(buttonHandler);
		aln_btn_creat.clickParam = "INFO_REQ_CREAT";
		
		ald_btn_join.txt = Datas.getArString("Alliance.RequestJoin_Button");
		aln_btn_creat.txt = Datas.getArString("Alliance.CreateAlliance_button");
		aln_l_name.txt = Datas.getArString("Common.Name");
		aln_l_desc.txt = Datas.getArString("Common.Description");
	}
	
	/// <summary>
	/// Lays out the create row LINE_V below the join row. For example, a join title at y 100 with
	/// LINE_V 95 puts the create title at 195. A level below 1 (such as 0) hides the create row and
	/// shows the embassy-required tip. The method also repositions the detail view and empties the
	/// list.
	/// </summary>
	public virtual void setEmbassLevel(int lv)
	{
		bool isError = lv < 1;
		info_l_creatContent.rect.y = info_l_joinContent.rect.y + LINE_V;
		info_l_creatTitle.rect.y = info_l_joinTitle.rect.y + LINE_V;
		info_btn_creat.rect.y = info_btn_join.rect.y + LINE_V;
		
		info_l_creatContent.SetVisible(!isError);
		info_l_creatTitle.SetVisible(!isError);
		info_tb_creat.SetVisible(!isError);
		info_btn_creat.SetVisible(!isError);
		info_l_errorTip.SetVisible(isError);
		
		alc_sv_b4g.pageChangedHandler = new onPageChanged(this.alc_gotoPage);
		ald_detail.rect.y = 105;
		ald_detail.rect.x = 25;
		ald_detail.setRectHeight(640);
		alc_sv_scroll.Clear();
	}
	
	#region mono

	public override void  FixedUpdate()
	{
		nc.u_FixedUpdate();
	}
	public override void  Update()
	{
		nc.u_Update();
		// The list's scroll only needs per-frame updates while the list panel is visible on top.
		if(nc.topUI == allianceListCon){
			alc_sv_scroll.Update();
		}
	}
	
	#endregion
	
	#region Pushed and Poped method

	protected override void pushedFunc(NavigatorController nc)
	{
		UIObject topInfoUI = nc.topUI;
		if(topInfoUI == allianceListCon){
			// Each push of the list clears both the stored search and the search field, then loads
			// page 1.
			searchStr = alc_as_bar.it_search.txt = string.Empty;
			alc_gotoPage(1);
		}
		else if(topInfoUI == allianceCreatCon){
		}
		updateTitle();
	}
	
	protected override void popedFunc(NavigatorController nc)
	{
		updateTitle();
	}

	protected override void updateTitle()
	{
		UIObject topInfoUI = this.nc.topUI;
		// The main panel has no title of its own, so the shared label is left unchanged.
		if(topInfoUI is Info1_Main)
			return;
		
		if(topInfoUI == allianceListCon)
			alc_l_title.txt = Datas.getArString("AllianceInfo.BrowseAlliance");
		else if(topInfoUI == allianceDetailCon)
			alc_l_title.txt = Datas.getArString("Alliance.AllianceInfo");
		else if(topInfoUI == allianceCreatCon )
			alc_l_title.txt = Datas.getArString("AllianceInfo.CreateAlliance");
	}
	#endregion
	
	/// <summary>
	/// Mirrors the first two cases of buttonHandler. Any other name is ignored.
	/// </summary>
	public virtual void pushSubmenu (string submenuName)
	{
		switch(submenuName)
		{
			case "INFO_CREAT":nc.push(allianceCreatCon);break;
			case "INFO_JOIN":nc.push(allianceListCon);break;
		}
	}
	
	
	#region button click

	private void buttonHandler (object clickParam)
	{
		switch(clickParam as string){
			case "INFO_CREAT":nc.push(allianceCreatCon);break;
			case "INFO_JOIN":nc.push(allianceListCon);break;
			// Uses the alliance recorded by gotoAllianceDetail. The whole menu is popped right
			// after the request is sent, without waiting for the reply.
			case "INFO_REQ_JOIN":
				Alliance.getInstance().reqJoinAlliance(Datas.getArString("HtmlAllianceRequest.SendRequest"),forJoinAlliance.allianceId,Datas.getArString("HtmlAllianceRequest.InterestInJoining"),onRequestJoin);
				MenuMgr.getInstance().PopMenu("");
				break;
			// The name and description are sent exactly as typed, together with the current city
			// id. The fields are cleared only in onCreateSucess.
			case "INFO_REQ_CREAT":
			Alliance.getInstance().reqCreateAlliance(aln_it_name.txt,aln_it_desc.txt,GameMain.instance().getCurCityId(),onCreateSucess);
			break;
		}
	}
	
	
	void gotoAllianceDetail (AllianceVO avo)
	{
		forJoinAlliance = avo;
		nc.push(allianceDetailCon);
		updateTitle();
		ald_detail.setAllianceInfo(avo);
		int level = GameMain.instance().getPlayerLevel();
		long might = GameMain.instance().getPlayerMight();
		// If the player misses either minimum, the button is greyed and its clickParam is emptied,
		// so a click matches no case in buttonHandler. For example, a player at level 5 against a
		// minLevelCanJoin of 10 gets the grey button.
		if(level < avo.minLevelCanJoin || might < avo.minMightCanJoin){
			ald_btn_join.changeToGrey();
			ald_btn_join.clickParam = string.Empty;
		}else{
			ald_btn_join.changeToBlue();
			ald_btn_join.clickParam = "INFO_REQ_JOIN";
		}
	}
	
	/// <summary>
	/// The clear button reloads page 1 only when a search was active.
	/// </summary>
	void alc_callback_x ()
	{
		if(searchStr == string.Empty)
			return;
		searchStr = string.Empty;
		alc_gotoPage(1);
	}
	
	void alc_callback_search ()
	{
		searchStr = alc_as_bar.getSearchText();
		alc_gotoPage(1);
	}
	
	void alc_gotoPage(int page)
	{
		// alc_listload receives the result asynchronously.
		Alliance.getInstance().reqAllianceGetOtherInfO(page,searchStr,alc_listload);
	}
	
	void alc_listload(HashObject result,UnityScript.Lang.Array list)
	{
		// Scrolls back to the top before the new page is shown.
		alc_sv_scroll.ResetPos();
		alc_sv_scroll.SetData(list);
		// The "no alliances" warning appears when the list is null or empty.
		alc_l_warning.SetVisible(list == null || list.length == 0);
		// The pager reads currentPage and noOfPages from the reply.
		alc_sv_b4g.setPages(_Global.INT32(result["currentPage"]),_Global.INT32(result["noOfPages"]));
	}
	
	void goBack(object clickParam)
	{
		nc.pop();
	}
	#endregion
	
	public virtual void handleItemAction (string action, object data)
	{
		// Only ALLIANCE_ITEM_NEXT is handled; it opens the detail panel for the row's alliance.
		if(action == Constant.Action.ALLIANCE_ITEM_NEXT)
			gotoAllianceDetail(data as AllianceVO);
	}

	protected virtual void onRequestJoin ()
	{
		MenuMgr.getInstance().PushMessage(Datas.getArString("ToastMsg.Alliance_RequestJoin"));
	}

	protected virtual void onCreateSucess ()
	{
		MenuMgr.getInstance().PushMessage(Datas.getArString("ToastMsg.Alliance_CreateSucess"));
		aln_it_desc.txt = string.Empty;
		aln_it_name.txt = string.Empty;
	}
	
	/// <summary>
	/// Empties the list and every panel, including the cloned tip.
	/// </summary>
	public virtual void Clear ()
	{
		alc_sv_scroll.Clear();
		infoCon.clearUIObject();
		allianceListCon.clearUIObject();
		allianceDetailCon.clearUIObject();
		allianceCreatCon.clearUIObject();
		clone_info_l_tip.Clear();
	}
	
}
