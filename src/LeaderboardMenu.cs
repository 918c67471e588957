using System;
using UnityEngine;

/// <summary>
/// The leaderboard (the main chrome's Rank button): players ranked by might, by troops killed or by
/// might gained (titleTab), over all time, last week or this week (dateTab). Leaderboard.ReqLeaderBoard
/// brings a page of MightItem rows (LeaderboardItem: rank, name and alliance, might); the pager turns
/// the pages, the search bar asks for the players whose name holds a word (its x: the whole board
/// again). A row opens the player's profile. Under the list: when the board was last counted. The
/// reply may ask for the rating prompt (Leaderboard.shouldPopUp): it opens when the menu closes.
/// </summary>
[Serializable]
public class LeaderboardMenu : ComposedMenu
{
	public ToolBar dateTab;
	public AllianceSearchBar searchBar;
	public ScrollList rankList;
	public LeaderboardItem rankItem;
	public Input2Page pager;
	public Label tipLabel;
	public Label emptyLabel;

	// The values of the tabs, in their order.
	private static string[] types = new string[] { Leaderboard.Type.Might, Leaderboard.Type.Killed, Leaderboard.Type.Gained };
	private static string[] dates = new string[] { Leaderboard.DateType.All, Leaderboard.DateType.LastWeek, Leaderboard.DateType.ThisWeek };
	private string keyword = string.Empty;

	/// <summary>
	/// Hands Leaderboard's page (rows, players in all, rows a page, the page) to the menu.
	/// </summary>
	private class PageCallback : Boo.Lang.ICallable
	{
		private LeaderboardMenu menu;

		public PageCallback(LeaderboardMenu menu)
		{
			this.menu = menu;
		}

		public object Call(object[] args)
		{
			menu.ShowPage(args[0] as UnityScript.Lang.Array, (int)args[1], (int)args[2], (int)args[3]);
			return null;
		}
	}

	public override void Init()
	{
		base.Init(false);
		menuHead.rect = new Rect(0, 0, 640, Constant.UIRect.MENUHEAD_H2);
		menuHead.setTitle(Datas.getArString("Common.Rank"));
		titleTab.rect = new Rect(20, Constant.UIRect.MENUHEAD_H2, 600, 60);
		titleTab.toolbarStrings = new string[] { Datas.getArString("Common.Might"), Datas.getArString("Leaderboard.Killed"), Datas.getArString("Leaderboard.Gained") };
		titleTab.indexChangedFunc = new Action<int>(delegate(int index) { ReqPage(1); });
		dateTab.rect = new Rect(20, titleTab.rect.yMax + 10, 600, 50);
		dateTab.Init();
		dateTab.toolbarStrings = new string[] { Datas.getArString("Leaderboard.All"), Datas.getArString("Leaderboard.LastWeek"), Datas.getArString("Leaderboard.ThisWeek") };
		dateTab.indexChangedFunc = new Action<int>(delegate(int index) { ReqPage(1); });
		searchBar.rect = new Rect(20, dateTab.rect.yMax + 10, 600, 60);
		searchBar.it_search.rect = new Rect(0, 0, 380, 60);
		searchBar.btn_x.rect = new Rect(390, 0, 60, 60);
		searchBar.btn_search.rect = new Rect(460, 0, 140, 60);
		searchBar.Init();
		searchBar.callback_search = new CompilerGenerated.NoArgHandler(delegate() { keyword = searchBar.getSearchText(); ReqPage(1); });
		searchBar.callback_x = new CompilerGenerated.NoArgHandler(delegate() { keyword = string.Empty; ReqPage(1); });
		rankItem.rect = new Rect(0, 0, 640, 90);
		rankItem.lblRank.rect = new Rect(20, 0, 80, 90);
		rankItem.lblName.rect = new Rect(110, 0, 330, 90);
		rankItem.lblMight.rect = new Rect(450, 0, 170, 90);
		rankItem.line.rect = new Rect(10, 88, 620, 2);
		rankList.rect = new Rect(0, searchBar.rect.yMax + 10, 640, rect.height - searchBar.rect.yMax - 150);
		rankList.Init(rankItem);
		pager.rect = new Rect(120, rankList.rect.yMax + 10, 400, 60);
		pager.btnPre.rect = new Rect(0, 0, 100, 60);
		pager.inputPage.rect = new Rect(110, 0, 80, 60);
		pager.labelOF.rect = new Rect(200, 0, 90, 60);
		pager.btnNext.rect = new Rect(300, 0, 100, 60);
		pager.btnPre.txt = Datas.getArString("Common.Prev");
		pager.btnNext.txt = Datas.getArString("Common.Next");
		pager.Init();
		pager.pageChangedHandler = ReqPage;
		tipLabel.rect = new Rect(20, pager.rect.yMax + 10, 600, 40);
		emptyLabel.rect = new Rect(40, rankList.rect.y + 40, 560, 60);
		emptyLabel.txt = Datas.getArString("Leaderboard.NoPlayer");
	}

	public override void OnPush(object param)
	{
		base.OnPush(param);
		titleTab.selectedIndex = 0;
		dateTab.selectedIndex = 0;
		keyword = searchBar.it_search.txt = string.Empty;
		tipLabel.txt = string.Empty;
		emptyLabel.SetVisible(false);
		pager.setPages(1, 1);
		ReqPage(1);
	}

	// pageIndex from 1.
	private void ReqPage(int pageIndex)
	{
		Leaderboard.ReqLeaderBoard(new PageCallback(this), pageIndex, keyword, types[titleTab.selectedIndex], dates[dateTab.selectedIndex]);
	}

	private void ShowPage(UnityScript.Lang.Array rows, int total, int pageSize, int pageIndex)
	{
		pager.setPages(pageIndex, Mathf.Max(1, (total + pageSize - 1) / pageSize));
		rankList.SetData(rows);
		rankList.ResetPos();
		emptyLabel.SetVisible(rows.length == 0);
		tipLabel.txt = Datas.getArString("Leaderboard.tipPre") + " " + _Global.HourTime24WithoutSecond(Leaderboard.GetLastUpdate());
	}

	public override void Update()
	{
		base.Update();
		rankList.Update();
	}

	public override void DrawTitle()
	{
		titleTab.Draw();
		dateTab.Draw();
		searchBar.Draw();
	}

	public override void DrawItem()
	{
		rankList.Draw();
		emptyLabel.Draw();
		pager.Draw();
		tipLabel.Draw();
	}

	public override void OnPop()
	{
		InputText.closeActiveInput();
		if (Leaderboard.shouldPopUp)
			GameMain.instance().CheckAndOpenRaterAlert();
	}

	public override void OnPopOver()
	{
		rankList.Clear();
	}
}
