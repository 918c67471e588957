/*
 * Shows another alliance member's profile and the actions the viewer may take on them. OnPush
 * hides the action buttons, sets whether city coordinates are visible from the View_Info right,
 * and asks for the member's general info. When that info arrives, info_loaded stores it in gvo,
 * fills the labels and coordinate buttons, and calls setButtonStatus to enable actions by rank and
 * rights. The position button opens AllianceMemberRightsMenu, whose callback runs
 * priv_whenChangedPositionOpt: it may show a confirm dialog, sends the request, and applies the
 * result in mote_result1. CallableDelegate wraps .NET delegates as Boo ICallable callbacks for the
 * Alliance and menu APIs.
 */
using System;
using System.Collections;
using UnityEngine;
using Boo.Lang;

[System.Serializable]
public class AllianceUserProfile : PopMenu
{
    public Label l_name;
    public Label l_city;
    public Label l_might;
    public Label l_alliance;
    public Label l_apos;
    public Label l_adip;
    public Label l_time;

    public Button btn_send;
    public Button btn_position;
    public Button btn_makeMVP;
    public Button btn_remove;

    public Texture2D line_texure;
    public Label l_line1;
    public Label l_line2;

    public Label lb_mvp;
    /// <summary>
    /// Assigned only in info_loaded, so it stays null until the profile reply arrives. The action
    /// buttons stay hidden until then.
    /// </summary>
    protected GeneralUserInfoVO gvo;

    public Button[] lb_cityPos;
    public Label[] lb_cityName;

    public UIDisableCtrl color_choice;

    public Label l_sLine1;
    public Label l_sLine2;
    public Label l_sLine3;
    public Label l_sLine4;
    public Label l_sLine5;
    public Label l_sLine6;

    /// <summary>
    /// Adapts a .NET delegate to ICallable so Boo-side code can call it with an untyped argument
    /// array.
    /// </summary>
    private sealed class CallableDelegate : ICallable
    {
        private readonly Delegate target;

        public CallableDelegate(Delegate target)
        {
            this.target = target;
        }

        public object Call(object[] args)
        {
            // Fits the incoming arguments to the delegate's parameter count. Extra arguments are
            // dropped and missing ones are passed as null. For example, an Action called with two
            // arguments is invoked with none.
            int count = target.Method.GetParameters().Length;
            object[] callArgs = new object[count];
            if (args != null)
                System.Array.Copy(args, callArgs, Math.Min(count, args.Length));
            return target.DynamicInvoke(callArgs);
        }
    }

    override public void DrawItem()
    {
        l_line1.Draw();
        l_line2.Draw();

        l_sLine1.Draw();
        l_sLine2.Draw();
        l_sLine3.Draw();
        l_sLine4.Draw();
        l_sLine5.Draw();
        l_sLine6.Draw();

        l_name.Draw();
        l_city.Draw();
        l_time.Draw();
        l_might.Draw();
        l_alliance.Draw();
        l_apos.Draw();
        l_adip.Draw();
       
        
        btn_send.Draw();
        btn_position.Draw();
        btn_makeMVP.Draw();
        btn_remove.Draw();
        title.Draw();
        btnClose.Draw();
        lb_mvp.Draw();
        foreach (Button ui in lb_cityPos)
        {
            ui.Draw();
        }
        foreach (Label ut in lb_cityName)
        {
            ut.Draw();
        }
    }
    public override void Init()
    {
        base.Init();
        // buttonHandler chooses its action by each button's clickParam string. btn_makeMVP has no
        // clickParam here, and setButtonStatus replaces its handler.
        btnClose.OnClick = new Action<object>(buttonHandler);
        btn_send.OnClick = new Action<object>(buttonHandler);
        btn_makeMVP.OnClick = new Action<object>(buttonHandler);
        btn_remove.OnClick = new Action<object>(buttonHandler);

        btn_send.clickParam = "SEND";
        btn_position.OnClick = new Action(priv_setAllianceRights);
        btn_remove.clickParam = "REMOVE";
        btnClose.clickParam = "CLOSE";

        title.txt = Datas.getArString("Alliance.UserProfile");
        btn_send.txt = Datas.getArString("Common.SendMessage");
        btn_position.txt = Datas.getArString("Alliance.PositionLabel");
        btn_makeMVP.txt = Datas.getArString("Alliance.MakeMvpBtn");
        btn_remove.txt = Datas.getArString("Common.Remove");

        // The suffix is 1-based, so index 0 gets "1".
        for (int i = 0; i != lb_cityName.Length; i++)
            lb_cityName[i].txt = Datas.getArString("Common.City") + (i + 1);
        // Every coordinate button starts as the not-applicable placeholder in the disabled style
        // until info_loaded fills real coordinates.
        string notAppliableStr = string.Format("({0})", Datas.getArString("Alliance.CoordNotAppliable"));
        for (int i = 0; i != lb_cityPos.Length; i++)
        {
            Button ui = lb_cityPos[i];
            ui.txt = notAppliableStr;
            color_choice.FillStyleWithCtrlState(ui.mystyle, false);
        }

		TextureMgr  texMgr = TextureMgr.instance();

		lb_mvp.mystyle.normal.background = texMgr.LoadTexture( "mvp" , TextureType.ICON );

        l_name.txt = Datas.getArString("Common.Name") + ":";
        l_city.txt = Datas.getArString("Common.Cities") + ":";
        l_might.txt = Datas.getArString("Common.Might") + ":";
        l_alliance.txt = Datas.getArString("Common.Alliance") + ":";
        l_apos.txt = Datas.getArString("Profile.AlliancePosition");
        l_adip.txt = Datas.getArString("Profile.AllianceDiplomacy");
        l_time.txt = Datas.getArString("MembersInfo.LastOnline") + ":";

        l_sLine1.setBackground("between line_list_small", TextureType.DECORATION);
        l_sLine2.setBackground("between line_list_small", TextureType.DECORATION);
        l_sLine3.setBackground("between line_list_small", TextureType.DECORATION);
        l_sLine4.setBackground("between line_list_small", TextureType.DECORATION);
        l_sLine5.setBackground("between line_list_small", TextureType.DECORATION);
    }
    override public void OnPush(object data)
    {
        AllianceMemberVO vo = data as AllianceMemberVO;
        Alliance alliance = Alliance.getInstance();
        // The request is asynchronous. The title and last-online text come straight from the
        // member VO, and the rest waits for info_loaded.
        alliance.reqGetUserGeneralInfo(vo.userId, new CallableDelegate(new Action<GeneralUserInfoVO>(info_loaded)));
        title.txt = vo.name;
        string strLastOnline = vo.lastLogin;
        // A null lastLogin shows as an empty string instead of failing the concatenation.
        strLastOnline = strLastOnline != null ? strLastOnline : string.Empty;
        l_time.txt = Datas.getArString("MembersInfo.LastOnline") + ": " + strLastOnline;

        bool canViewCities = alliance.myAlliance.HaveRights(AllianceRights.RightsType.View_Info);
        foreach (Button ui in lb_cityPos)
        {
            ui.SetVisible(canViewCities);
        }
        foreach (Label ut in lb_cityName)
        {
            ut.SetVisible(canViewCities);
        }

        // All actions stay hidden until info_loaded runs setButtonStatus, because their handlers
        // depend on gvo.
        btn_send.SetVisible(false);
        btn_position.SetVisible(false);
        btn_makeMVP.SetVisible(false);
        btn_remove.SetVisible(false);
        lb_mvp.SetVisible(false);
    }
    private static bool priv_isCanRemove(AllianceVO avo, GeneralUserInfoVO gvo)
    {
        // Smaller officer type values rank higher; mote_result1 also treats a drop in value as a
        // promotion. So removal needs the Remove_Member right and a strictly higher rank than the
        // target.
        return AllianceRights.IsHaveRights(avo.userOfficerType, AllianceRights.RightsType.Remove_Member) && avo.userOfficerType < gvo.officerType;
    }
    protected virtual void setButtonStatus(bool isself)
    {
        AllianceVO avo = Alliance.getInstance().myAlliance;
        if (isself == true)
            btn_send.changeToGrey();
        else
            btn_send.changeToBlue();

        if (priv_isCanRemove(avo, gvo))
            btn_remove.changeToBlue();
        else
            btn_remove.changeToGrey();
        // A target whose officer type is 0 gets a grey position button.
        if (gvo.officerType != 0)
            btn_position.changeToBlue();
        else
            btn_position.changeToGrey();
        // MVP is offered only when the viewer has Set_MVP, the target is not already MVP, and the
        // target's officer type is non-zero. Otherwise the click handler is cleared, so the grey
        // button does nothing.
        if (!AllianceRights.IsHaveRights(avo.userOfficerType, AllianceRights.RightsType.Set_MVP)
            || gvo.isMVP || gvo.officerType == 0)
        {
            btn_makeMVP.OnClick = null;
            btn_makeMVP.changeToGrey();
        }
        else
        {
            btn_makeMVP.OnClick = new Action(priv_setMVP);
            btn_makeMVP.changeToBlue();
        }
        // Viewing your own profile hides all four actions, so the grey send state only matters if
        // visibility is changed later.
        btn_send.SetVisible(!isself);
        btn_position.SetVisible(!isself);
        btn_makeMVP.SetVisible(!isself);
        btn_remove.SetVisible(!isself);
        lb_mvp.SetVisible(gvo.isMVP);
    }
    void priv_whenChangedPosition(int userID, int newOfficer)
    {
        // The close action passed on here pops the rights menu once the change is done or found
        // unnecessary.
        priv_whenChangedPositionOpt(userID, newOfficer, new CallableDelegate(new Action(() =>
        {
            MenuMgr mgr = MenuMgr.getInstance();
            mgr.PopMenu("AllianceMemberRightsMenu");
        })));
    }
    void priv_whenChangedPositionOpt(int userID, int newOfficer, ICallable fnNeedClose)
    {
        MenuMgr mgr = MenuMgr.getInstance();
        Alliance alliance = Alliance.getInstance();
        ConfirmDialog cfd;

        // Choosing the current position sends nothing and just closes the rights menu.
        if (newOfficer == gvo.positionType)
        {
            fnNeedClose.Call(new object[0]);
            return;
        }

        // When no vice-chancellor slot is free, an information dialog with no confirm callback is
        // shown and nothing is sent. The rights menu stays open.
        if (newOfficer == Constant.Alliance.ViceChancellor && !alliance.isAvailablePosForViceChancellor())
        {
            cfd = mgr.getConfirmDialog();
            if (null != cfd)
            {
                cfd.SetCancelAble(false);
                cfd.setButtonText(Datas.getArString("Common.Confirm"), Datas.getArString("Common.Cancel"));
            }
            mgr.PushConfirmDialog(Datas.getArString("Alliance.PostOccupiedByMembers"), string.Empty, null, null, true);
            return;
        }

        // Sends the position change. On reply, mote_result1 applies the returned type,
        // gvo.positionType is updated, and the rights menu is closed.
        ICallable cbOk = new CallableDelegate(new Action(() =>
        {
            Alliance.getInstance().reqAllianceSetMembersPosition(userID, newOfficer, new CallableDelegate(new Action<object>((newType) =>
            {
                mote_result1(Boo.Lang.Runtime.RuntimeServices.UnboxInt32(newType));
                gvo.positionType = newOfficer;
                fnNeedClose.Call(new object[0]);
            })));
        }));
		
        string strConfirmMsg = null;
        int wndWidth = 320;
        int wndHeight = 90;
        // Chancellor always needs a warning confirmation. The other branch asks for confirmation
        // only for single-holder posts (not vice chancellor, member or officer) that someone
        // already holds.
        if (newOfficer == Constant.Alliance.Chancellor)
        {
            strConfirmMsg = Datas.getArString("Alliance.PromotRegentWarning");
            wndWidth = 320;
            wndHeight = 90;
        }
        else if (newOfficer != Constant.Alliance.ViceChancellor
            && newOfficer != Constant.Alliance.Member
            && newOfficer != Constant.Alliance.Officer
            && alliance.FindMemberCountByOfficer((int)newOfficer) != 0)
        {
            // There are already someone holding this position.
            string memberName = string.Empty;
            // The first member found holding the post is named in the message. If none is found,
            // the name stays empty.
            foreach (AllianceMemberVO i_avo in alliance.Members)
            {
                if (i_avo.positionType == newOfficer)
                {
                    memberName = i_avo.name;
                    break;
                }
            }
            strConfirmMsg = string.Format(Datas.getArString("Alliance.PostOccupiedByAMember"), memberName, gvo.name);
            wndWidth = 500;
            wndHeight = 140;
        }
        // With no message to confirm, the request goes out at once.
        if (null == strConfirmMsg) // don't need confirm
        {
            cbOk.Call(new object[0]);
            return;
        }

        cfd = mgr.getConfirmDialog();
        if (null != cfd)
        {
            // The dialog is sized per case: 320x90 for the chancellor warning and 500x140 for the
            // longer occupied-post message.
            cfd.setLayout(600, wndWidth);
            cfd.setTitleY(60);
            cfd.setContentRect(70, wndHeight, 0, 260);
            cfd.setButtonText(Datas.getArString("Common.Confirm"), Datas.getArString("Common.Cancel"));
        }
      
        mgr.PushConfirmDialog(strConfirmMsg, string.Empty, cbOk, null, true);
    }
    void priv_setAllianceRights()
    {
        MenuMgr.instance.PushMenu("AllianceMemberRightsMenu", null, "trans_pop");
        AllianceMemberRightsMenu memu = MenuMgr.instance.getMenu("AllianceMemberRightsMenu") as AllianceMemberRightsMenu;
        if (null == memu)
            return;

        // Read-only when the target is the viewer, when the viewer does not strictly outrank the
        // target, or when the viewer lacks Set_Rights.
        bool isReadOnly = priv_getIsReadOnly(Alliance.getInstance().myAlliance, gvo);

        // The rights menu calls back with the user id and the chosen officer type, which go to
        // priv_whenChangedPosition.
        memu.SetData(gvo.userId, gvo.officerType, isReadOnly, new CallableDelegate(new Action<int, int>(priv_whenChangedPosition)));
    }

    /// <summary>
    /// strPos is the int[] {x, y} that info_loaded stores in the button's clickParam. The method
    /// jumps the map there and switches to the main view.
    /// </summary>
    static void priv_showPos(object strPos)
    {
        int[] coord = strPos as int[];
        int x = coord[0];
        int y = coord[1];

        GameMain main = GameMain.instance();
        main.gotoMap(x, y);
        MenuMgr.instance.SwitchMenu("MainChrom", null, "trans_pop");
    }

    void priv_setMVP()
    {
        Alliance.getInstance().reqAllianceSetMVP(gvo.userId, new CallableDelegate(new Action<object>((newType) =>
        {
			MenuMgr.getInstance().sendNotification(Constant.Notice.ALLIANCE_INFO_LOADED, null);
		 
            // l_name.txt already carries the "Name: " prefix set in info_loaded, so the toast
            // shows that full label.
            string msg = string.Format(Datas.getArString("Alliance.ToasterMvpIsMade"), l_name.txt);
            MenuMgr.getInstance().PushMessage(msg);

            // Updates local state so the MVP badge appears and the button greys without reloading
            // the profile.
            gvo.isMVP = true;
            lb_mvp.SetVisible(true);
            btn_makeMVP.changeToGrey();
        })));
    }
    bool priv_getIsReadOnly(AllianceVO theSelf, GeneralUserInfoVO theOther)
    {
        return
            Datas.instance().tvuid() == theOther.userId ||
            theSelf.userOfficerType >= theOther.officerType ||
            !AllianceRights.Rights[theSelf.userOfficerType].haveRights[(int)AllianceRights.RightsType.Set_Rights];
    }
    /// <summary>
    /// Dispatches on the clickParam strings set in Init. Unknown or missing params do nothing.
    /// </summary>
    virtual protected void buttonHandler(object clickParam)
    {
        switch (clickParam as string)
        {
            case "CLOSE":
                close();
                break;
            case "SEND":
                {
                    Hashtable table = new Hashtable();
                    table["title"] = Datas.getArString("Alliance.MessageCouncil");
                    table["toIds"] = gvo.userId;
                    table["type"] = "user";
                    table["tileId"] = string.Empty;
                    table["toname"] = gvo.name;
                    MenuMgr.getInstance().PushMenu("AllianceMail", table, "trans_pop");
                }
                break;
            case "REMOVE":
                // Both the old and the current officer types of the target are sent with the
                // removal request.
                Alliance.getInstance().reqAllianceRemoveMember(gvo.userId,gvo.oldOfficerType, gvo.officerType, new CallableDelegate(new Action(removeM_result)));
                break;
            default:
                break;
        }
    }

    public override void OnPop()
    {
		// Notifies listeners on close so member lists can refresh after promotions, demotions or
		// removals made here.
		sendNotification( Constant.Notice.ALLIANCE_MEMBER_PROMOTE, null );
    }
    protected virtual void mote_result1(int newType)
    {
        // The old type is captured before the change so the toast can tell a promotion from a
        // demotion. For example, going from 4 to 3 shows the promote message.
        int oldType = gvo.officerType;
        gvo.changeOfficeType(newType);

        AllianceVO avo = Alliance.getInstance().myAlliance;
        // Handing over chancellorship demotes the viewer to Member locally and clears the previous
        // chancellor from the leader list. It then re-adds the target under the new type.
        if (newType == Constant.Alliance.Chancellor)
        {
            avo.setUserOfficerType(Constant.Alliance.Member);
            Alliance.getInstance().removeLeaderByType(Constant.Alliance.Chancellor);
            Alliance.getInstance().removeLeaderById(gvo.userId);
            Alliance.getInstance().addLeaderbyId(gvo.userId, newType);
        }
        else if (newType == Constant.Alliance.ViceChancellor)
        {
            Alliance.getInstance().addLeaderbyId(gvo.userId, newType);
        }
        MenuMgr.getInstance().sendNotification(Constant.Notice.ALLIANCE_INFO_LOADED, null);
        // Re-running info_loaded on the updated gvo refreshes the labels and button states.
        info_loaded(gvo);


        if (oldType > newType)
            MenuMgr.getInstance().PushMessage(Datas.getArString("ToastMsg.Alliance_PromoteSuccess"));
        else
            MenuMgr.getInstance().PushMessage(Datas.getArString("ToastMsg.Alliance_DemoteSuccess"));

    }
    protected virtual void removeM_result()
    {
        close();
        MenuMgr.getInstance().PushMessage(Datas.getArString("ToastMsg.Alliance_Kicksuccess"));
    }
    protected virtual void info_loaded(GeneralUserInfoVO gvo)
    {
        // Stores the loaded info for every later action on this profile.
        this.gvo = gvo;
        l_name.txt = Datas.getArString("Common.Name") + ": " + gvo.name;
        l_city.txt = Datas.getArString("Common.Cities") + ": " + gvo.cities;
        l_might.txt = Datas.getArString("Common.Might") + ": " + gvo.might;

        l_alliance.txt = Datas.getArString("Common.Alliance") + ": " + gvo.allianceName;
        if (gvo.officerType != 0)
            l_apos.txt = Datas.getArString("Profile.AlliancePosition") + " " + gvo.positionStr;
        else
            l_apos.txt = Datas.getArString("Profile.AlliancePosition");

        l_adip.txt = Datas.getArString("Profile.AllianceDiplomacy") + " " + Datas.getArString("Alliance.relationFriendly");

        string notAppliableStr = string.Format("({0})", Datas.getArString("Alliance.CoordNotAppliable"));
        for (int i = 0; i != lb_cityPos.Length; i++)
        {
            Button ui = lb_cityPos[i];
            // A slot shows the placeholder and loses its click handler when coordinates are
            // missing, shorter than the button list, or negative. For example, with two
            // coordinates and three buttons, the third shows the placeholder.
            if (gvo.coords == null || i >= gvo.coords.Length || gvo.coords[i].x < 0 || gvo.coords[i].y < 0)
            {
                ui.txt = notAppliableStr;
                color_choice.FillStyleWithCtrlState(ui.mystyle, false);
                ui.OnClick = null;

            }
            else
            {
                // The coordinates are cast to int, and the same ints go into clickParam for
                // priv_showPos.
                int x = (int)gvo.coords[i].x;
                int y = (int)gvo.coords[i].y;
                ui.txt = string.Format("({0},{1})", x.ToString(), y.ToString());
                color_choice.FillStyleWithCtrlState(ui.mystyle, true);
                ui.clickParam = new int[] { x, y };
                ui.OnClick = new Action<object>(priv_showPos);
            }
        }

        // The profile counts as the viewer's own when its user id matches tvuid. That hides the
        // actions in setButtonStatus.
        setButtonStatus(gvo.userId == Datas.instance().tvuid());
    }
}
