/*
 * Tab that lists alliances page by page, with an optional name search, and opens a detail view for
 * a chosen row. A NavigatorController switches between mainCon and allianceDetailCon, and the list
 * only updates while mainCon is on top. Every page change or search goes through alc_gotoPage. Its
 * reply, handled in alc_listload, fills the scroll list, shows a warning when the list is empty
 * and sets the page buttons.
 */
using System;
using System.Collections;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class AlliancesTab : BaseAllianceTab, IEventHandler
{
	public Label l_bg1;

	public Label l_bg2;

	public Label alc_l_t1;

	public Label alc_l_t2;

	public Label alc_l_t3;

	public Label alc_l_t4;

	public Label alc_l_t5;

	public Label alc_l_warning;

	public ScrollList alc_sv_scroll;

	public ListItem alc_sv_sitem;

	public Button4Page alc_sv_b4g;

	public ComposedUIObj mainCon;

	public AllianceDetailCon2 allianceDetailCon;

	public AllianceSearchBar asbar;

	private string searchStr = string.Empty;

	protected AllianceVO detailAlliance;

	public override void Init()
	{
		nc = new NavigatorController();
		asbar.Init();
		asbar.callback_x = new CompilerGenerated.NoArgHandler(callback_x);
		asbar.callback_search = new CompilerGenerated.NoArgHandler(callback_search);
		alc_sv_scroll.Init(alc_sv_sitem);
		alc_sv_scroll.itemDelegate = this;
		alc_sv_b4g.Init();
		alc_sv_b4g.pageChangedHandler = alc_gotoPage;
		alc_l_warning.txt = Datas.getArString("Alliance.NO_Alliances");
		alc_l_warning.SetVisible(false);
		allianceDetailCon.Init();
		allianceDetailCon.btn_send.OnClick = send_message;
		allianceDetailCon.nav_head.controller = nc;
		nc.push(mainCon);
		alc_l_t1.txt = Datas.getArString("Common.NO_");
		alc_l_t2.txt = Datas.getArString("Alliance.AllianceNameAndOwner");
		alc_l_t3.txt = string.Empty;
		alc_l_t4.txt = Datas.getArString("Alliance.Members");
		alc_l_t5.txt = Datas.getArString("Common.Might");
	}

	public override void Update()
	{
		base.Update();
		if ((UnityEngine.Object)(object)nc.topUI == (UnityEngine.Object)(object)mainCon)
		{
			alc_sv_scroll.Update();
		}
	}

	public virtual void showAllianceList()
	{
		// Clears both the stored search and the search box text before loading page 1.
		searchStr = asbar.it_search.txt = string.Empty;
		alc_gotoPage(1);
	}

	private void alc_gotoPage(int page)
	{
		// searchStr goes with every page request, so paging keeps the current search.
		Alliance.getInstance().reqAllianceGetOtherInfO(page, searchStr, alc_listload);
	}

	private void alc_listload(HashObject result, UnityScript.Lang.Array list)
	{
		alc_sv_scroll.ResetPos();
		alc_sv_scroll.SetData(list);
		// The warning shows for a null list as well as an empty one.
		alc_l_warning.SetVisible(RuntimeServices.EqualityOperator(list, null) || list.length == 0);
		alc_sv_b4g.setPages(_Global.INT32(result["currentPage"]), _Global.INT32(result["noOfPages"]));
	}

	private void callback_x()
	{
		// Clearing an empty search does nothing; otherwise the unfiltered first page is loaded.
		if (!(searchStr == string.Empty))
		{
			searchStr = string.Empty;
			alc_gotoPage(1);
		}
	}

	private void callback_search()
	{
		searchStr = asbar.getSearchText();
		alc_gotoPage(1);
	}

	private void gotoAllianceDetail(AllianceVO avo)
	{
		// detailAlliance must be set here before send_message runs, since that handler reads its
		// host fields.
		detailAlliance = avo;
		nc.push(allianceDetailCon);
		allianceDetailCon.nav_head.updateBackButton();
		// The detail view is sized to 585 high each time, before its info is set.
		allianceDetailCon.detail.setRectHeight(585);
		allianceDetailCon.detail.setAllianceInfo(avo);
	}

	protected virtual void send_message(object clickParam)
	{
		Hashtable hashtable = new Hash();
		hashtable["title"] = Datas.getArString("Alliance.MessageLeader");
		// The mail is addressed to the host user of the alliance last opened in detail.
		hashtable["toIds"] = detailAlliance.hostUserId;
		hashtable["type"] = "user";
		hashtable["tileId"] = string.Empty;
		hashtable["toname"] = detailAlliance.hostGenderAndName;
		MenuMgr.getInstance().PushMenu("AllianceMail", hashtable, "trans_pop");
	}

	public virtual void handleItemAction(string action, object data)
	{
		string text = action;
		// Only the next-item action opens details; other actions are ignored.
		if (text == Constant.Action.ALLIANCE_ITEM_NEXT)
		{
			gotoAllianceDetail(data as AllianceVO);
		}
	}

	public virtual void Clear()
	{
		alc_sv_scroll.Clear();
	}
}
