/*
 * Pages through the alliance's pending join approvals, PAGE_NUM per page, with a page-wide
 * select-all toggle and a "selected of shown" counter. Init wires the header, pager, scroll list
 * with this object as item delegate, and the bottom toolbar tile. showMemberList loads
 * pendingApprovals, sets the page count and shows page 1. pageChangedHandler slices the page into
 * show_list and clears its selections. Items report checkbox changes through handleItemAction,
 * which refreshes the counter. getSelectedIDs returns the userId of checked members on the visible
 * page only.
 */
using UnityEngine;

[System.Serializable]
public class Info2_Pending : ComposedUIObj, IEventHandler
{
	public NavigatorHead nav_head;
	public ComposedUIObj listCon;
	public Label l_bg1;
	public Label l_bg2;
	
	public ScrollList scroll_list;
	public ToggleButton check_all;
	public Label tb_l1;
	public Label tb_l2;
	public Label tb_l3;
	
	public Button4Page b4g;
	
	public PendingItem ins_pendingItem;
	public Label bottom_l;
	public Button btn_refuse;
	public Button btn_accept;
	private UnityScript.Lang.Array all_list;
	private UnityScript.Lang.Array show_list;
	public Texture2D texture_bottom;

	public int PAGE_NUM = 10;
	public Tile bottomTile;
	public override void Init ()
	{
		nav_head.Init();
		b4g.Init();
		
		check_all.valueChangedFunc = checkChange;
		
		scroll_list.Init(ins_pendingItem);
		scroll_list.itemDelegate = this;

		btn_refuse.txt = Datas.getArString("Common.Reject_button");
		btn_accept.txt = Datas.getArString("Common.Approve");
		
		tb_l1.txt = Datas.getArString("Common.Name");
		tb_l2.txt = Datas.getArString("Common.Cities");
		tb_l3.txt = Datas.getArString("Common.Might");
		
		bottomTile = TextureMgr.instance().BackgroundSpt().GetTile("tool bar_bottom");
		Rect tileRect = bottomTile.rect;
		tileRect.x = 0;
		tileRect.y = 705;
		tileRect.width = 640;
		bottomTile.rect = tileRect;
	}

	public override void DrawBackGround()
	{
		if (bottomTile.IsValid)
		{
			bottomTile.Draw(true);
		}	
	}

	protected virtual void resetInit()
	{
		b4g.pageChangedHandler = pageChangedHandler;
	}
	
	public override void Update ()
	{
		scroll_list.Update();
	}
	
	public virtual void showMemberList()
	{
		nav_head.titleTxt = Datas.getArString("AllianceInfo.PendingRequests");
		nav_head.updateBackButton();

		
		all_list = Alliance.getInstance().pendingApprovals;
		// Page count uses integer division. 23 approvals give 22/10+1 = 3 pages; 0 approvals give
		// -1/10+1 = 1, because the division truncates toward zero.
		b4g.setPages(1, (all_list.length-1)/PAGE_NUM+1);
		
		check_all.selected = false;
		
		// The pager handler is hooked up here rather than in Init, before page 1 is shown
		// directly.
		resetInit();
		pageChangedHandler(1);
	}
	

	protected virtual void pageChangedHandler(int page)
	{
		// Pages are 1-based. Page 3 gives start 20 and end 30, clipped to 23 when only 23
		// approvals exist.
		int start  = page*PAGE_NUM-PAGE_NUM;
		int endNum = start + PAGE_NUM;
		if(endNum > all_list.length)
			endNum = all_list.length;
		
		
		
		show_list = all_list.slice(start, endNum);
		
		// Clearing selections on each page change keeps the counter and the selected IDs limited
		// to the rows on screen.
		changeListSelected(show_list, false);
		scroll_list.ResetPos();
		scroll_list.SetData(show_list);
		
		calclNums();
	}
	
	protected virtual void checkChange(bool b)
	{
		// Select-all affects only the current page's slice, not all_list.
		changeListSelected(show_list, b);
		scroll_list.ResetPos();
		scroll_list.SetData(show_list);
		
		calclNums();
	}

	protected virtual void changeListSelected(UnityScript.Lang.Array list, bool selected)
	{
		if(list != null)
		{
			for(var i =0;i<list.length;i++)
				(list[i] as AllianceMemberVO).selected = selected;
			
		}
	}
	
	public virtual UnityScript.Lang.Array getSelectedIDs()
	{
		UnityScript.Lang.Array r = new UnityScript.Lang.Array();
		
		if(show_list != null)
		{
			for(var i=0;i<show_list.length;i++)
				if((show_list[i] as AllianceMemberVO).selected)
					r.push((show_list[i] as AllianceMemberVO).userId);
		}

		return r;
	}
	
	protected virtual void calclNums()
	{
		UnityScript.Lang.Array a = getSelectedIDs();
		// Fills the counter with the selected count and the page size, e.g. 3 selected of 10
		// shown.
		bottom_l.txt = Datas.getArString("AllianceInfo.NumSelected", new int[]{a.length,(show_list == null)?0:show_list.length});
	}
	
	
	public virtual void handleItemAction(string action, object param)
	{
		calclNums();
	}
	
	public virtual void Clear ()
	{
		scroll_list.Clear();
	}
}
