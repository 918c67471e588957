/*
 * The tab for players already in an alliance. Init points every button at one buttonHandler, which
 * branches on the button's clickParam string, and pushes info2_main as the root page of nc.
 * showAllianceInfo stores the alliance that buttonHandler later reads for rights, officer type,
 * member count, id and name, so it has to run before those buttons are used. Pages are pushed and
 * popped on nc, and updateTitle sets the header for the page on top. The settings page also hides
 * parts of the surrounding menu, and menuLeftHandler or OnBackButton shows them again.
 */
using System;
using System.Collections;
using UnityEngine;
using Boo.Lang;

/// <summary>
/// Tab for alliance members: main page, pending requests, diplomacy view and the full-screen
/// diplomacy settings, all on one NavigatorController.
/// </summary>
[Serializable]
public class AllianceInfo2 : BaseAllianceTab ,IEventHandler
{
	public Info2_Main info2_main;
	public Info2_Pending info2_pend;
	public Info2_Leaders info2_leader;
	public Info2_DipView info2_dipView;
	public Info2_DipSet info2_dipSet;
	/// <summary>
	/// Set by showAllianceInfo. IB1, IB2, IM_LEAVE and IM_MESSAGE all read it, so they need a prior
	/// show.
	/// </summary>
	protected AllianceVO avo;
	
	
	public AllianceInfo2():base()
	{}
	public override void  Init()
	{
		// base.Init runs first, before nc is read further down in this method.
		base.Init();
		info2_main.Init();
		info2_main.btn_leave.OnClick = new Action<object>(buttonHandler);
		info2_main.btn_leave.clickParam = "IM_LEAVE";
		info2_main.btn_message.OnClick = new Action<object>(buttonHandler);
		info2_main.btn_message.clickParam = "IM_MESSAGE";
		// The three scroll items report through nextHandler rather than OnClick, but they share
		// buttonHandler, and their clickParam picks the case.
		info2_main.sv_b_ib1.nextHandler = new CompilerGenerated.ObjectHandler(buttonHandler);
		info2_main.sv_b_ib2.nextHandler = new CompilerGenerated.ObjectHandler(buttonHandler);
		info2_main.sv_b_ib3.nextHandler = new CompilerGenerated.ObjectHandler(buttonHandler);
		info2_main.sv_b_ib1.clickParam = "IB1";
		info2_main.sv_b_ib2.clickParam = "IB2";
		info2_main.sv_b_ib3.clickParam = "IB3";
		info2_pend.Init();
		info2_pend.btn_accept.OnClick = new Action<object>(buttonHandler);
		info2_pend.btn_accept.clickParam = "PM_ACCEPT";
		info2_pend.btn_refuse.OnClick = new Action<object>(buttonHandler);
		info2_pend.btn_refuse.clickParam = "PM_REFUSE";
		info2_pend.nav_head.controller = nc;
		info2_dipView.Init();
		info2_dipView.nav_head.controller = nc;
		info2_dipSet.Init();
		
		// info2_main is pushed last, after every sub-page is set up, and it stays at the bottom of
		// the stack. OnBackButton stops popping at it because uiNumbers is then 1.
		nc.push(info2_main);
	}
	
	public virtual void showAllianceInfo (AllianceVO avo)
	{
		this.avo = avo;
		// The controller is reassigned on each show, not only in Init.
		info2_pend.nav_head.controller = nc;
		info2_main.showAllianceInfo(avo);
	}
	public override void  FixedUpdate()
	{
		nc.u_FixedUpdate();
	}
	public override void  Update()
	{
		nc.u_Update();
	}
	
	
	#region interface
	protected override void updateTitle ()
	{
		UIObject topInfoUI = this.nc.topUI;
		if(topInfoUI == info2_main || topInfoUI == info2_pend
			|| topInfoUI == info2_dipView ){
			// The main, pending and diplomacy-view pages share the generic alliance title.
			menuHead.setTitle(Datas.getArString("Common.Alliance"));
		}else if(topInfoUI == info2_dipSet ){
			// Settings is full-screen, so the menu background, toolbar and top frame are hidden.
			// If no AllianceMenu is found, only the title and the left handler change.
			AllianceMenu aMenu = MenuMgr.getInstance().getMenu("AllianceMenu") as AllianceMenu;
			if(aMenu){
				aMenu.SetBgDrawAble(false);
				aMenu.toolBar.SetVisible(false);
				aMenu.frameTop.SetVisible(false);
			}
			menuHead.setTitle(Datas.getArString("AllianceInfo.SetDiplomacy"));
			menuHead.leftHandler = new NoArgDelegate(this.menuLeftHandler);
		}
	}
	
	protected virtual void menuLeftHandler ()
	{
		// The handler clears itself so the next header back press does nothing extra once settings
		// close.
		menuHead.leftHandler = null;
		AllianceMenu aMenu = MenuMgr.getInstance().getMenu("AllianceMenu") as AllianceMenu;
		if(aMenu){
			aMenu.SetBgDrawAble(true);
			aMenu.toolBar.SetVisible(true);
			aMenu.frameTop.SetVisible(true);
		}
		nc.pop(info2_dipSet);
	}
	#endregion
	
	void buttonHandler (object clickParam)
	{
		switch(clickParam as string){
			case "IB1":
				// IB1 and IB2 do nothing without the matching right; IB3 is open to every member.
				if(avo.HaveRights( AllianceRights.RightsType.applyJoin )){
				nc.push(info2_pend);
				info2_pend.showMemberList();
				}
				break;
			case "IB2":
				if(avo.HaveRights( AllianceRights.RightsType.diplomacyTab )){
				nc.push(info2_dipSet);
				info2_dipSet.show();
				}
				break;
			case "IB3":
				nc.push(info2_dipView);info2_dipView.setNController(nc);
				info2_dipView.showDipList();
				break;
			
			case "IM_LEAVE":
				{
				ConfirmDialog cDialog = MenuMgr.getInstance().getConfirmDialog();
				
				// The chancellor must hand over leadership when others remain; as sole member they
				// leave directly.
				if(avo.userOfficerType == Constant.Alliance.Chancellor){
					// The chancellor dialog is 540 tall with a 260-high content area, against 380
					// and 100 for ordinary members. The layout is set before PushConfirmDialog,
					// and the button labels are set after it.
					cDialog.setLayout(600,540);
					cDialog.setTitleY(60);
					cDialog.setContentRect(70,140,0,260);
					if(avo.membersCount > 1)
					{
						MenuMgr.getInstance().PushConfirmDialog(Datas.getArString("AllianceInfo.ResignDescription"),Datas.getArString("AllianceInfo.LeaveAlliance"),new CompilerGenerated.NoArgHandler(IM_showAssign),null,true);
						cDialog.setButtonText(Datas.getArString("AllianceInfo.Resign"),Datas.getArString("Common.Cancel"));
					}
					else{
					MenuMgr.getInstance().PushConfirmDialog(Datas.getArString("AllianceInfo.YouAreOnlyPersonDescription"),Datas.getArString("AllianceInfo.LeaveAlliance"),new CompilerGenerated.NoArgHandler(IM_leaveAlliance),null,true);
						cDialog.setButtonText(Datas.getArString("Common.Leave"),Datas.getArString("Common.Cancel"));
					}
				}
				else{
					cDialog.setLayout(600,380);
					cDialog.setTitleY(60);
					cDialog.setContentRect(70,140,0,100);
					MenuMgr.getInstance().PushConfirmDialog(Datas.getArString("Alliance.LeaveAllianceDescription"),Datas.getArString("AllianceInfo.LeaveAlliance"),new CompilerGenerated.NoArgHandler(IM_leaveAlliance),null,true);
					cDialog.setButtonText(Datas.getArString("Common.Leave"),Datas.getArString("Common.Cancel"));
				}
				break;
				}
			case "IM_MESSAGE":
				// The whole-alliance mail uses type "allianceall" with the alliance id in toIds
				// and the alliance name as the recipient name.
				Hashtable ht = new Hash();
				ht["title"] = Datas.getArString("MembersInfo.MsgEveryone");
				ht["toIds"] = avo.allianceId;
				ht["type"] = "allianceall";
				ht["tileId"] = string.Empty;
				ht["toname"] = avo.name;
				MenuMgr.getInstance().PushMenu("AllianceMail",ht,"trans_pop");
				break;
			case "PM_ACCEPT":
			case "PM_REFUSE":
				UnityScript.Lang.Array array = info2_pend.getSelectedIDs();
				// At least one request must be selected before approving or rejecting.
				if(array.length == 0){
					ErrorMgr.instance().PushError(string.Empty,Datas.getArString("AllianceInfo.SelectAtLeastOne"));
				}else{
					// Defaults to approve; only PM_REFUSE switches it to reject. Both send the
					// same selected ids.
					string opStr = "approve";
					if(clickParam as string == "PM_REFUSE")
						opStr = "reject";
					Alliance.getInstance().reqPendingAction(array,opStr,pending_result);
					// The page is popped at once; pending_result pops info2_pend again when the
					// server answers.
					nc.pop();
				}
				break;
		}
	}
	
	
	
	void IM_showAssign ()
	{
		// This is the confirm action for a chancellor who is not alone. It opens leader assignment
		// instead of leaving.
		MenuMgr.getInstance().PushMenu("AssignLeaderMenu",null,"trans_zoomComp");
	}
	
	/// <summary>
	/// The confirm action for everyone else, and for a chancellor who is the sole member. It only
	/// sends the request; IM_leaveResult handles the outcome.
	/// </summary>
	void IM_leaveAlliance ()
	{
		Alliance.getInstance().reqLeaveAlliance(IM_leaveResult);
	}
	
	void IM_leaveResult ()
	{
		// After a successful leave, the whole alliance menu is closed, a toast is shown and the
		// alliance chat is emptied.
		MenuMgr.getInstance().PopMenu("AllianceMenu");
		MenuMgr.getInstance().PushMessage(Datas.getArString("ToastMsg.Alliance_LeaveSucess"));
		MenuMgr.getInstance().Chat.clearAllianceChat();
	}
	
	void pending_result ()
	{
		nc.pop(info2_pend);
	}
	
	public virtual void handleItemAction (string action, object param)
	{
		// Row actions from the leader list. The name action passes param straight to the profile
		// menu. The mail action casts param to AllianceMemberVO to address a single user.
		if(action == Constant.Action.ALLIANCE_LDITEM_NAME)
		{
			MenuMgr.getInstance().PushMenu("AllianceUserProfile",param,"trans_pop");
		}
		else if(action == Constant.Action.ALLIANCE_LDITEM_MAIL)
		{
			Hashtable ht = new Hash();
			ht["title"] = "Message Leader";
			ht["toIds"] = (param as AllianceMemberVO).userId;
			ht["type"] = "user";
			ht["tileId"] = string.Empty;
			ht["toname"] = (param as AllianceMemberVO).name;
			MenuMgr.getInstance().PushMenu("AllianceMail",ht,"trans_pop");
		}
	}

	public virtual void Clear ()
	{
		// Clears each of the five sub-pages; the navigation stack itself is left as it is.
		info2_main.Clear();info2_pend.Clear();
		info2_leader.Clear();
		info2_dipView.Clear();info2_dipSet.Clear();
	}

	/// <summary>
	/// Returns true when a sub-page was closed; false at the root lets the caller handle back.
	/// </summary>
	public override bool OnBackButton ()
	{
		if(nc.uiNumbers>1){
			// The settings page closes through menuLeftHandler so the hidden menu parts come back.
			if(nc.topUI == info2_dipSet){
				this.menuLeftHandler();
			}
			else{
				this.nc.pop();
			}
			return true;
		}
		return false;
	}

	public virtual bool IsDipSetAsTopUI ()
	{
		// True while the full-screen settings page is on top, which is when the menu's background,
		// toolbar and top frame are hidden.
		return nc.topUI == info2_dipSet;
	}
}
