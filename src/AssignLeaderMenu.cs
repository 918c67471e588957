/*
 * Popup that lists alliance members and, when one is picked, asks the server to make that member
 * the new chancellor, then shows a toast and closes. OnPush requests the names and memberLoaded
 * fills the list; OnPopOver empties it again.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class AssignLeaderMenu : PopMenu, IEventHandler
{
	public Texture2D line_texture;

	public Label l_name;

	public Label l_might;

	public ScrollList scroll_list;

	public AllianceLeaveItem ins_leadItem;

	public override void Init()
	{
		base.Init();
		btnClose.OnClick = buttonHandler;
		l_name.txt = Datas.getArString("Common.Name");
		l_might.txt = Datas.getArString("Common.Might");
		title.txt = Datas.getArString("ResignAlliance.Assign_Leader");
		scroll_list.Init(ins_leadItem);
		scroll_list.itemDelegate = this;
	}

	public override void DrawTitle()
	{
		title.Draw();
	}

	public override void DrawItem()
	{
		l_name.Draw();
		l_might.Draw();
		scroll_list.Draw();
		btnClose.Draw();
	}

	public override void Update()
	{
		scroll_list.Update();
	}

	public override void OnPush(object param)
	{
		Alliance.getInstance().reqAllianceMemberNames(memberLoaded);
	}

	protected virtual void memberLoaded(UnityScript.Lang.Array list)
	{
		scroll_list.SetData(list);
	}

	public override void handleItemAction(string action, object param)
	{
		Alliance alliance = Alliance.getInstance();
		// param is expected to be a row hash like the one AllianceLeaveItem passes; userId and
		// displayName are coerced to strings when they arrive as other types.
		object value = (param as HashObject)["userId"].Value;
		if (!(value is string))
		{
			value = RuntimeServices.Coerce(value, typeof(string));
		}
		string text = (string)value;
		object value2 = (param as HashObject)["displayName"].Value;
		if (!(value2 is string))
		{
			value2 = RuntimeServices.Coerce(value2, typeof(string));
		}
		// onLeaved runs from this request's callback, so the menu stays open until the server
		// answers.
		alliance.reqAllianceNewChancellor(text, (string)value2, 6, onLeaved);
	}

	private void buttonHandler(object param)
	{
		close();
	}

	private void onLeaved()
	{
		MenuMgr.getInstance().PushMessage(Datas.getArString("ToastMsg.Alliance_AssignSucess"));
		close();
	}

	public override void DrawBackground()
	{
		base.DrawBackground();
		// The separator under the column headers is drawn after the base background so it sits on
		// top.
		drawTexture(line_texture, 40f, 126f, 500f, 17f);
	}

	public override void OnPopOver()
	{
		scroll_list.Clear();
	}
}
