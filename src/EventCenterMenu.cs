/*
 * Hosts the event list and the event detail view under one header, using a NavigatorController
 * stack with the list at its root. Choosing a row asks EventCenter for the detail; its callback
 * pushes detailInfo and sets the header's left button to pop back. OnPush returns the stack to the
 * list and reloads the data, and OnPopOver clears both views and destroys the header copy.
 */
using System;
using UnityEngine;
using Boo.Lang;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;

[Serializable]
public class EventCenterMenu : Menu, IEventHandler
{
	public MenuHead clone_menuHead;
	public MenuHead g_headMenu;
	public ScrollList eventList;
	public EventCenterItem listItem;
	public EventInfo detailInfo;
	
	protected NavigatorController nc;
	
	public EventCenterMenu()
	{
	}

	public override void Init()
	{
		base.Init();
		eventList.Init(listItem);
		eventList.itemDelegate = this;
		// The header is a fresh copy of the template, destroyed and set to null again in
		// OnPopOver.
		g_headMenu = (MenuHead)GameObject.Instantiate(clone_menuHead);
		g_headMenu.Init();
		nc = new NavigatorController();
		nc.push(eventList);
		detailInfo.Init(nc);
		Texture2D texture2D = TextureMgr.instance().LoadTexture("ui_paper_bottom", TextureType.BACKGROUND);
		bgMiddleBodyPic = TileSprite.CreateTile(texture2D,"ui_paper_bottom");
		// This is the ceiling of rect.height over the tile height; for example, 900 and 100 give
		// (int)(8.99 + 1) = 9 repeats.
		repeatTimes = (int)((rect.height - 1) / bgMiddleBodyPic.rect.height + 1);
		frameTop.rect = new Rect(0, 85, frameTop.rect.width, frameTop.rect.height);
	}

	public override void DrawBackground()
	{
		g_headMenu.Draw();
		DrawMiddleBg();
		frameTop.Draw();
	}

	public override void DrawItem()
	{
		nc.DrawItems();
	}

	public override void FixedUpdate()
	{
		nc.u_FixedUpdate();
	}

	public override void Update()
	{
		g_headMenu.Update();
		nc.u_Update();
	}
	
	public override void OnPush(object param)
	{
		base.OnPush(param);
		string title = Datas.getArString("EventCenter.EventCenter");
		g_headMenu.setTitle(title);
		bgMiddleBodyPic.TryChangeImage("ui_paper_bottom",true);
		frameTop.rect = new Rect(0, 85, frameTop.rect.width, frameTop.rect.height);
		// Popping to the root makes a reopened menu start on the list, not on a detail left from
		// an earlier visit.
		nc.pop2Root();
		eventList.SetData(EventCenter.getInstance().getEventListData());
	}

	public override void OnPopOver()
	{
		eventList.Clear();
		detailInfo.Clear();
		UIObject.TryDestroy(g_headMenu);
		g_headMenu = null;
	}
	
	public override void OnPop()
	{
	}
	
	public override void handleItemAction(string action, object @params)
	{
		HashObject eventData = @params as HashObject;
		// eventId is read for every action, but only the next-item action uses it.
		string eventId = _Global.GetString(eventData["eventId"].Value);

		if (action == Constant.Action.EVENTCENTER_ITEM_NEXT)
		{
			EventCenter.getInstance().reqGetEventDetailInfo(eventId, ViewEventDetail);
		}
	}

	protected virtual void menuLeft()
	{
		// Clearing the handler stops the header's left button from popping again once back on the
		// list.
		g_headMenu.leftHandler = null;
		nc.pop(detailInfo);
	}

	protected virtual void ViewEventDetail(HashObject eventData, HashObject detail, Array rankData)
	{
		// An empty response is ignored, so the list stays on top.
		if (null == eventData || null == detailInfo)
		{
			return;
		}
		detailInfo.resetNC(nc);
		nc.push(detailInfo);
		g_headMenu.leftHandler = new Action(menuLeft);
		detailInfo.showDetailInfo(eventData, detail, rankData);
		// Paging values come from EventCenter after the detail has been filled in.
		detailInfo.setPage(EventCenter.getInstance().getRankCurPage(), EventCenter.getInstance().getRankTotalPage());
	}
}
