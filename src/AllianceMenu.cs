/*
 * Alliance screen that shows either a no-alliance info view or four tabs (info, members,
 * alliances, wall) once the player's alliance is known. OnPush resets the tabs, stores the embassy
 * level and requests alliance info. The ALLIANCE_INFO_LOADED notice then fills tabUI and picks
 * curUI from tabIndex. Toolbar clicks go through indexChangedFunc, which swaps curUI, restyles the
 * toolbar and refreshes the chosen tab. Drawing, updates, navigation and the back button go to
 * curUI when it is set, and an AndroidChat instance shared with the wall tab handles the chat bar.
 */
using UnityEngine;
using System.Collections;
using System;
using Boo.Lang;

[System.Serializable]
public class AllianceMenu : Menu{
	public MenuHead clone_menuHead ;
	protected UnityScript.Lang.Array tabUI;
	protected int tabIndex ; //0 , 1, 2,...
	protected BaseAllianceTab curUI;
	private AllianceVO avo;
	private UnityScript.Lang.Array tabStrings;
	
	public MenuHead menuHead ;
	public ToolBar toolBar;
	
	public AllianceInfo1 info1;
	public AllianceInfo2 info2;
	public AllianceMembers tab_member;
	public AlliancesTab tab_alliances;
	public AllianceReportTab tab_report;
	public Texture2D backgoundPaper;
	public Texture2D backgoundWood;
	
	protected int bgY = 90; 
	protected bool bgDrawable = true; 

	private AndroidChat androidChat;

    /// <summary>
    /// Last toolbar index passed to OnIndexChanged; CanShowChatBar allows the bar only at index 3,
    /// the wall tab.
    /// </summary>
    private int currentIndex;
	
	private string submenuOfInforMenu;
	
	private Color m_toolBarOnNormalColor;
	
	public override void Init(){
		menuHead = Instantiate(clone_menuHead) as MenuHead;		
		tabUI = new UnityScript.Lang.Array();
		// Label order matches the tabUI indices 0 to 3 assigned in allianceInfoLoaded.
		tabStrings = new UnityScript.Lang.Array(new string[]{Datas.getArString("Common.Info"),Datas.getArString("Alliance.Members"),Datas.getArString("Common.Alliances"),Datas.getArString("Common.AllianceWall")});
		toolBar.toolbarStrings = tabStrings.ToBuiltin(typeof(string)) as string[];
		toolBar.rect.width = 600;
		
		menuHead.Init();		
		toolBar.Init();		
		info1.Init();
		info2.Init();
		tab_member.Init();
		tab_alliances.Init();
		tab_report.Init();	
		
		
		info1.setMenuHead(menuHead);
		info2.setMenuHead(menuHead);
		tab_member.setMenuHead(menuHead);
		tab_alliances.setMenuHead(menuHead);
		tab_report.setMenuHead(menuHead);
		
		
		toolBar.selectedIndex = 0; 
		toolBar.indexChangedFunc = indexChangedFunc;
		
		toolBar.mystyle.onNormal.background= backgoundWood;
		bgMiddleBodyPic = TextureMgr.instance().BackgroundSpt().GetTile("ui_bg_wood");
		
		androidChat = new AndroidChat();
		tab_report.SetAndroidChat(androidChat);
		androidChat.TargetMenu = this;
		androidChat.OnInit();
		androidChat.CanShowBar = new CompilerGenerated.StringPredicate(CanShowChatBar);
		
		tab_report.wallCon.SetAndroidChat(androidChat);
	}

	private bool CanShowChatBar(string topMenuName) {
        // True only when this menu is on top, the wall tab is selected and the wall tab allows it;
        // a null or empty name gives false.
        if (!string.IsNullOrEmpty(topMenuName) && topMenuName.Equals(menuName) && currentIndex == 3 && tab_report.CanShowChatBar()) {
            return true;
        }
        return false;
	}
	
	private void OnIndexChanged(int index)
	{
	    currentIndex = index;
        // Asks the chat to re-check the bar against the current top menu, so it follows the new
        // tab.
        Menu menu = MenuMgr.instance.Top() as Menu;
        if (menu != null) {
            androidChat.ShowChatBar(menu.menuName);
        }
	}

	public override void DrawItem() {
		// Tab content is drawn first so the frame and toolbar appear over it.
		if (curUI) curUI.Draw();
		frameTop.Draw();
		toolBar.Draw();
	}	
	
	public virtual void SetBgDrawAble(bool b){
		bgDrawable = b;
	}	
	public override void DrawBackground() {
		menuHead.Draw();
		if(!bgDrawable) return ;
		DrawMiddleBg();
	}
	
	public override void OnPush(object param) {
		int embassLv;
		// param is either a Hashtable with the embassy level in "el" and an optional "submenu", or
		// the level itself; base.OnPush gets only the level in both cases.
		if(param is Hashtable){
			base.OnPush((param as Hashtable)["el"]);
			embassLv = _Global.INT32((param as Hashtable)["el"]);
			// Concatenating with "" turns a missing key into an empty string instead of null.
			submenuOfInforMenu = (param as Hashtable)["submenu"] + "";
		}
		else{
			base.OnPush(param);
			embassLv = _Global.INT32(param);
			submenuOfInforMenu = "";
		}
		
		bgDrawable = true;	
		bgStartY=90;
		
	
		menuHead.setTitle(Datas.getArString("ModalTitle.Alliance") );
		Alliance.getInstance().reqAllianceInfo();
		
		// A negative level is replaced by the highest embassy level in the current city.
		if (embassLv < 0 ) embassLv = Building.instance().getMaxLevelForType(Constant.Building.EMBASSY , GameMain.instance().getCurCityId()) ;
		info1.setEmbassLevel(embassLv);
		
		info1.SetVisible(false);
		info2.SetVisible(false);
		
		info1.showRoot();
		info2.showRoot();		
		tab_member.showRoot();
		tab_alliances.showRoot();
		tab_report.showRoot();
		
		toolBar.SelectTab(0);
		// The toolbar stays hidden until loaded alliance info shows the player is in an alliance.
		toolBar.SetVisible(false);
		
		// Until alliance info loads, curUI is null: tab content is neither drawn nor updated, and
		// the back button falls to the base menu.
		curUI = null;
		tabIndex = 0 ;
		bgMiddleBodyPic.name = "ui_bg_wood";
		toolBar.mystyle.onNormal.background= backgoundWood;
		m_toolBarOnNormalColor = new Color(0.9764706f,0.92941177f,0.5686275f,1f);
		toolBar.mystyle.onNormal.textColor = m_toolBarOnNormalColor;
		toolBar.mystyle.active.textColor = m_toolBarOnNormalColor;

        currentIndex = 0;
	}
	
	public override void OnPopOver(){
		info1.Clear();
		info2.Clear();					
		tab_member.Clear();
		tab_alliances.Clear();
		tab_report.Clear();
		
		
		// menuHead is the clone made in Init; it is destroyed and cleared here.
		UIObject.TryDestroy(menuHead);
        currentIndex = 0;
		menuHead = null;
	}
	
	public override void handleNotification(string type, object body){
		androidChat.handleNotification(type,body);
		if (type == Constant.Notice.ALLIANCE_INFO_LOADED) {
			allianceInfoLoaded();
		} else if (type == Constant.Notice.ALLIANCE_MEMBER_PROMOTE) {
			tab_member.UpdateMemberItems();
		} else if (type == Constant.Notice.TOP_MENU_CHANGE) {
			UnityScript.Lang.Array tmpArr = body as UnityScript.Lang.Array;
       		// The body must be an array whose second element is the new top menu name; any other
       		// body is ignored.
       		if(tmpArr == null) return;
       		string name = tmpArr[1] as string;
			androidChat.ShowChatBar(name);
		}
	}
	protected virtual void allianceInfoLoaded() {
		avo = Alliance.getInstance().myAlliance;
		// An allianceId of 0 is handled as having no alliance.
		if(avo  != null && avo.allianceId != 0 ){
			if (info2.IsDipSetAsTopUI()){
				toolBar.SetVisible(false);
			}
			else {
				toolBar.SetVisible(true);
			}
			tabUI[0] = info2;
			info2.SetVisible(true);
			
			
			tabUI[1] = tab_member;
			tabUI[2] = tab_alliances;
			tabUI[3] = tab_report;
			// With an alliance, the background and frame start at y 150 to make room for the
			// toolbar; without one they start at 90.
			bgY = 150;
			bgStartY = 150;
			frameTop.rect.y = 150;
			info2.showAllianceInfo(avo);
			tab_member.leadCon.showLeaders();
			tab_report.wallCon.setWallItemAdmin(0,avo.isAdmin() );
			
		}
		else {
			bgY = 90;
			bgStartY = 90;
			frameTop.rect.y =90;
			toolBar.SetVisible(false);
			tabUI[0] = info1;
			info1.SetVisible(true);
			
			// Only "createAlli" and "joinAlli" open a submenu; any other value, including the
			// empty default, leaves info1 at its root.
			switch(submenuOfInforMenu){
			case "createAlli":
				info1.pushSubmenu("INFO_CREAT");
				break;
			case "joinAlli":
				info1.pushSubmenu("INFO_JOIN");
				break;
			}

			
		}
		// OnPush resets tabIndex to 0, so after a fresh push this selects tabUI[0], the info view
		// in both branches.
		curUI = tabUI[tabIndex] as BaseAllianceTab;
	}
	
	public override void Update() {
		menuHead.Update();
		if (curUI) curUI.Update();
	}	
	public override void FixedUpdate(){
		if (curUI) curUI.FixedUpdate();
	}
	
	protected virtual void indexChangedFunc(int index) {
		tabIndex = index;
		curUI = tabUI[index] as BaseAllianceTab;	
		// Open text input and the wall's input keyboard are closed before the switch so they do
		// not stay over the new tab.
		InputText.closeActiveInput() ;	
		tab_report.wallCon.InputBoxKeyboard_OnOut();
        OnIndexChanged(index);
		switch (index){
			case 0 :
				bgMiddleBodyPic.name = "ui_bg_wood";
				toolBar.mystyle.onNormal.background= backgoundWood;
				toolBar.mystyle.onNormal.textColor= m_toolBarOnNormalColor;
				break;
			case 1 :
				bgMiddleBodyPic.name = "ui_bg_wood";
				toolBar.mystyle.onNormal.background= backgoundWood;
				toolBar.mystyle.onNormal.textColor= m_toolBarOnNormalColor;
				tab_member.showMembers();
				break;
			case 2 :
				bgMiddleBodyPic.name = "ui_bg_wood";
				toolBar.mystyle.onNormal.background= backgoundWood;
				toolBar.mystyle.onNormal.textColor= m_toolBarOnNormalColor;
				tab_alliances.showAllianceList();
				break;
			case 3 :
				// The wall tab uses the paper background and a brown text colour; the other three
				// tabs share the wood style.
				bgMiddleBodyPic.name = "ui_paper_bottom";
				toolBar.mystyle.onNormal.background=backgoundPaper;
				Color pencolor = new Color(0.54f,0.34f,0.165f,1);
				toolBar.mystyle.onNormal.textColor= pencolor;
				tab_report.wallCon.resetBottomOriginalPos();
				tab_report.wallCon.getWallContext();
				tab_report.showWall();
				break;
		}
	}
	
	public override NavigatorController getmyNacigator() {
		return (curUI == null ) ? null:curUI.getmyNacigator();
	}	
	/**
	 * @see Menu.OnBackButton
	 */
	public override bool OnBackButton() {
		return  curUI == null ? base.OnBackButton(): curUI.OnBackButton();
	}
}
