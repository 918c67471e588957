/*
 * The members tab lays out the officers panel above the member list and makes itself the item
 * delegate of both, so taps in either reach handleItemAction. showMembers and UpdateMemberItems
 * refill both from Alliance's Members, and Draw and Update pass through to each part.
 */
using System;
using UnityEngine;

/// <summary>
/// The alliance menu's members tab: the officers (leadCon) over the list of every member. A name
/// opens the member's profile, the mail button a letter to them.
/// </summary>
[Serializable]
public class AllianceMembers : BaseAllianceTab, IEventHandler
{
	public Info2_Leaders leadCon;
	public ScrollList memberList;
	public LeadersItem ins_memberItem;

	public override void Init()
	{
		base.Init();
		// The leaders take rows 0-320 of the tab's group and the list 330-790, leaving a 10-pixel
		// gap.
		rect = new Rect(0, 150, 640, 800);
		leadCon.rect = new Rect(0, 0, 640, 320);
		memberList.rect = new Rect(0, 330, 640, 460);
		leadCon.Init();
		leadCon.scroll_list.itemDelegate = this;
		memberList.Init(ins_memberItem);
		memberList.itemDelegate = this;
	}

	public override int Draw()
	{
		if (!visible)
			return -1;
		GUI.BeginGroup(rect);
		leadCon.Draw();
		memberList.Draw();
		GUI.EndGroup();
		return -1;
	}

	public override void Update()
	{
		base.Update();
		leadCon.Update();
		memberList.Update();
	}

	protected override void updateTitle()
	{
		if (menuHead)
			menuHead.setTitle(Datas.getArString("Alliance.Members"));
	}

	public void showMembers()
	{
		leadCon.showLeaders();
		memberList.SetData(Alliance.getInstance().Members);
		// Only a fresh showing scrolls back to the top; UpdateMemberItems keeps the scroll
		// position.
		memberList.ResetPos();
		updateTitle();
	}

	// A member's post changed.
	public void UpdateMemberItems()
	{
		leadCon.showLeaders();
		memberList.SetData(Alliance.getInstance().Members);
	}

	public void handleItemAction(string action, object param)
	{
		AllianceMemberVO member = param as AllianceMemberVO;
		if (action == Constant.Action.ALLIANCE_LDITEM_NAME)
		{
			MenuMgr.getInstance().PushMenu("AllianceUserProfile", member, "trans_pop");
		}
		else if (action == Constant.Action.ALLIANCE_LDITEM_MAIL)
		{
			System.Collections.Hashtable data = new System.Collections.Hashtable();
			data["title"] = Datas.getArString("Alliance.MessageLeader");
			data["toIds"] = member.userId;
			// In reqAllianceSendMessage, "user" mails just the one player given in toIds.
			data["type"] = "user";
			data["tileId"] = string.Empty;
			data["toname"] = member.name;
			MenuMgr.getInstance().PushMenu("AllianceMail", data, "trans_pop");
		}
	}

	public void Clear()
	{
		leadCon.Clear();
		memberList.Clear();
	}
}
