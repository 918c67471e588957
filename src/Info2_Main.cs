/*
 * Shows an alliance summary panel: name, leader, member count with the viewer's role, ranking and
 * might, plus buttons that open popups for join conditions, description and member rights. Init
 * must run first; it clones three Info_Button rows from the ins_InfoButton template, sets the
 * icons and fixed texts, and lays out sv_box. showAllianceInfo then fills every label from one
 * AllianceVO, wires click handlers that capture that object, and refills sv_box with only the rows
 * the viewer's officer type permits. Clear destroys the three cloned rows and empties the box.
 */
using UnityEngine;
using System;

[System.Serializable]
public class Info2_Main : ComposedUIObj
{
    public ComposedUIObj detailCon;
    public Label l_bg1;
	public Label sv_l_name;
	public Label ld_name;
	public Label l_nameIcon;
	
	public Label sv_l_leader;
	public Label ld_leader;
	public Label l_leaderIcon;
	
	public Label sv_l_members;
	public Label ld_members;
	public Label l_membersIcon;
	
	public Label sv_l_ranking;
	public Label ld_ranking;
	public Label l_rankingIcon;
	
	public Label sv_l_might;
	public Label ld_might;
	public Label l_mightIcon;
	
	public Label sv_l_joinCondition;
	public Button btn_joinCondition;
	
	public Label sv_l_des;
	public Button btn_des;
	
	public VBox sv_box;
	public Info_Button sv_b_ib1;
	public Info_Button sv_b_ib2;
	public Info_Button sv_b_ib3;
	public Button btn_message;
	
	public Button btn_leave;
	public Button btn_position;
	public Texture2D texture_line;
	public Texture2D texture_bottom;
	public Info_Button ins_InfoButton;
	public Info2_Main()
	{
	}

	public override void DrawBackGround()
	{
		drawTexture(texture_line, 13, 397, 620, 4);
		drawTexture(texture_bottom, 0, 707);
	}
	public override void Init ()
	{
		// Each row is a separate copy of the template so the rows can carry different texts; the
		// first row's text is filled in showAllianceInfo because it contains the current pending
		// count.
		sv_b_ib1 =(Info_Button)GameObject.Instantiate(ins_InfoButton);
		sv_b_ib3 =(Info_Button)GameObject.Instantiate(ins_InfoButton);		
		sv_b_ib2 =(Info_Button)GameObject.Instantiate(ins_InfoButton);
		sv_b_ib1.Init();
		sv_b_ib2.Init();
		sv_b_ib3.Init();
		
		l_nameIcon.setBackground("icon_A_name", TextureType.ICON);
		l_leaderIcon.setBackground("icon_A_Chancellor", TextureType.ICON);
		l_membersIcon.setBackground("icon_A_Members", TextureType.ICON);
		l_mightIcon.setBackground("icon_A_Might", TextureType.ICON);
		l_rankingIcon.setBackground("icon_A_Ranking", TextureType.ICON);
		
		btn_message.txt = Datas.getArString("MembersInfo.MsgEveryone");
		btn_leave.txt = Datas.getArString("AllianceInfo.LeaveAlliance");
		
		sv_b_ib2.setStrings(Datas.getArString("AllianceInfo.SetDiplomacy_Content"), Datas.getArString("AllianceInfo.SetDiplomacy"));
		sv_b_ib3.setStrings(Datas.getArString("AllianceInfo.ViewDiplomacy_Content"), Datas.getArString("AllianceInfo.ViewDiplomacy"));
		
		sv_box.reLayout();
	}
	
	/// <summary>
	/// Makes btn_position look like part of the ld_members text: the button is placed right after
	/// "count (YourPosition " and the label is padded with non-breaking spaces wide enough that its
	/// closing bracket falls after the button.
	/// </summary>
	private void priv_setPositionInfo(AllianceVO avo)
	{
		float min = 0, max = 0;

		// Starting from the members label's rect keeps the button on the same row and height as
		// that label.
		btn_position.rect = ld_members.rect;
		btn_position.txt = avo.role;

		string yourPosition = Datas.getArString("Alliance.YourPosition");
		string fill0 = string.Format("{0} ({1} ", avo.membersCount.ToString(), yourPosition);
		// max is the single-line width of the text that will come before the button, measured in
		// the label's own style.
		ld_members.mystyle.CalcMinMaxWidth(new GUIContent(fill0), out min, out max);

		// Shifts the button right by that width, rounded up to a whole pixel.
		btn_position.rect.x = Mathf.Ceil(btn_position.rect.x + max);

		float max1 = 0;
		btn_position.mystyle.CalcMinMaxWidth(new GUIContent(btn_position.txt), out min, out max1);
		btn_position.rect.width = max1;
		string fill1= "\xa0";
		float max2 = 0; //'\xa0' Width
		// Width of one non-breaking space in the label's style, used as the padding unit.
		ld_members.mystyle.CalcMinMaxWidth(new GUIContent(fill1), out min, out max2);

		// Number of spaces needed to cover the button. For a 45 px role and a 4 px space this is
		// ceil(11.25) = 12. If the space measures 0, the button width is divided by itself
		// instead.
		var iFill = Mathf.Ceil(max1 / (max2 != 0 ? max2 : max1));
		var fillBuilder = new System.Text.StringBuilder((int)iFill);
		for(var i = 0; i != iFill; ++i)
			fillBuilder.Append(fill1);
		// The padding sits inside the brackets, so the label reads "count (YourPosition" followed
		// by a blank gap for the button and then ")".
		ld_members.txt = String.Format("{0} ({1} {2})", avo.membersCount.ToString(), yourPosition, fillBuilder.ToString());
	}

	public virtual void showAllianceInfo(AllianceVO avo)
	{
		sv_l_name.txt = Datas.getArString("Common.Name") + ":";
		ld_name.txt = avo.name;
		
		sv_l_leader.txt = Datas.getArString("allianceTitle.title1") + ":";
		ld_leader.txt = avo.leaderName;
		
		sv_l_members.txt = Datas.getArString("Alliance.Members") + ":";
		priv_setPositionInfo(avo);
		
		sv_l_ranking.txt = Datas.getArString("Common.Ranking") + ":";
		ld_ranking.txt = "" + avo.ranking;

		sv_l_might.txt = Datas.getArString("Common.Might") + ":";
		ld_might.txt = "" + avo.might;
		
		sv_l_joinCondition.txt = Datas.getArString("Alliance.InfoJoinReqs");
		sv_l_des.txt = Datas.getArString("Common.Description") + ":";

		// The button texts only switch between change and view wording; the popup opened on click
		// is the same either way.
		if(AllianceRights.Rights[avo.userOfficerType].haveRights[3])
			btn_joinCondition.txt = Datas.getArString("Alliance.ChangeAllianceDescription");
		else
			btn_joinCondition.txt = Datas.getArString("Alliance.ViewAllianceDescription");

		if(AllianceRights.Rights[avo.userOfficerType].haveRights[2])
			btn_des.txt = Datas.getArString("Alliance.ChangeAllianceDescription");
		else
			btn_des.txt = Datas.getArString("Alliance.ViewAllianceDescription");
		
		// The handlers capture avo, so a popup opened later receives the alliance passed to the
		// most recent call; each call replaces the previous handlers.
		btn_des.OnClick = new System.Action(delegate()
		{
			MenuMgr.instance.PushMenu("AllianceDesPopup", avo , "trans_pop");
		});
		
		btn_joinCondition.OnClick = new System.Action(delegate()
		{
			MenuMgr.instance.PushMenu("AllianceConditionPopup", avo , "trans_pop");
		});
		btn_position.OnClick = new System.Action(delegate()
		{
			MenuMgr.instance.PushMenu("AllianceMemberRightsMenu", null , "trans_pop");
			// The menu is looked up after PushMenu and given the viewer's officer type; nothing is
			// set if the lookup does not return an AllianceMemberRightsMenu.
			AllianceMemberRightsMenu m=MenuMgr.instance.getMenu("AllianceMemberRightsMenu") as AllianceMemberRightsMenu;
			if(m!=null)
				m.SetData(-1,avo.userOfficerType,true,null);	
		});
		
		// The box is emptied before rows are added again, so repeated calls do not stack
		// duplicates; the cloned rows are destroyed only in Clear.
		sv_box.clearUIObject(false, false);

		if (AllianceRights.IsHaveRights(avo.userOfficerType, AllianceRights.RightsType.Accept_Disband_Request))
			sv_box.addUIObject(sv_b_ib1);

		if (AllianceRights.IsHaveRights(avo.userOfficerType, AllianceRights.RightsType.Change_Diplomacy_With_Other_Alliance))
			sv_box.addUIObject(sv_b_ib2);

		// The view-diplomacy row is added for every officer type.
		sv_box.addUIObject(sv_b_ib3);
		sv_box.reLayout();	
		
		int pendings = 0;		
		// With no pending list the count shows 0; the text is set even when the first row is not
		// in the box.
		if(Alliance.getInstance().pendingApprovals != null)
		{
			pendings = Alliance.getInstance().pendingApprovals.length;
		}
		sv_b_ib1.setStrings(Datas.getArString("Alliance.Pending_Member_Content", new int[]{pendings}), Datas.getArString("Alliance.ShowPending"));
	}
	
	public virtual void Clear()
	{
		UIObject.TryDestroy(sv_b_ib1);
		UIObject.TryDestroy(sv_b_ib2);
		UIObject.TryDestroy(sv_b_ib3);
		
		sv_box.clearUIObject();
	}
}
