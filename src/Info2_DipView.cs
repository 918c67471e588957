/*
 * Shows the alliance's diplomacy list with paging and three status filters. showDipList takes the
 * list from Alliance into all_list, and filterChange rebuilds filter_list from the toggles and
 * jumps to page 1. pageChangedHandler updates the pager and slices filter_list into show_list for
 * the scroll list.
 */
using System;
using UnityEngine;

[System.Serializable]
public class Info2_DipView : ComposedUIObj {
    public NavigatorHead nav_head;
    public Label tl_1;
    public Label tl_2;
    public Label tl_3;
    public Label tl_4;
    public ScrollList scroll_list;
    public Dip_ViewItem ins_viewItem;
    public ComposedUIObj con;
    public Button4Page b4g;
    public ToggleButton tg1;
    public ToggleButton tg3;
    public ToggleButton tg2;

    protected UnityScript.Lang.Array all_list;
    protected UnityScript.Lang.Array show_list;

    protected UnityScript.Lang.Array filter_list;

    /// <summary>
    /// Static and non-serialized, so every instance shares one page size that the inspector does
    /// not set.
    /// </summary>
    [NonSerialized]
    public static int PAGE_NUM = 10;

    public override void Init()
    {
        this.tl_1.txt = Datas.getArString("Alliance.AllianceNameAndOwner");
        this.tl_2.txt = "";
        this.tl_3.txt = Datas.getArString("Alliance.Members");
        this.tl_4.txt = Datas.getArString("Common.Status");

        tg1.txt = Datas.getArString("Alliance.relationFriendly");
        tg2.txt = Datas.getArString("Alliance.statusPending");
        tg3.txt = Datas.getArString("Alliance.relationHostile");
        // All three filters start on, so the first view shows every status the filter matches.
        tg1.selected = tg2.selected = tg3.selected = true;
        this.scroll_list.Init(ins_viewItem);

        // Any toggle change reruns the whole filter and returns to page 1.
        tg1.valueChangedFunc = tg2.valueChangedFunc = tg3.valueChangedFunc = filterChange;


        this.nav_head.Init();
        this.nav_head.titleTxt = Datas.getArString("Common.Diplomacy");
        b4g.Init();
        b4g.pageChangedHandler = pageChangedHandler;
    }

    public virtual void setNController(NavigatorController nc)
    {
        this.nav_head.controller = nc;
    }

        
    /// <summary>
    /// filter_list starts as the whole list so the first paging call has data. The filterChange
    /// call then rebuilds it from the toggles.
    /// </summary>
    public virtual void showDipList()
    {
        this.nav_head.updateBackButton();
        this.all_list = Alliance.getInstance().dipAllianceList;
        this.filter_list = this.all_list;
        this.pageChangedHandler(1);
        this.filterChange(true);
    }
    protected virtual void pageChangedHandler(int page)
    {
        int k = (page - 1 ) * PAGE_NUM;
        int i = k + PAGE_NUM;
        
        // The pager is set before the end index is clamped. For example, 15 filtered rows give 2
        // pages, and page 2 shows rows 10 to 14.
        this.b4g.setPages(page, (this.filter_list.length - 1) / PAGE_NUM + 1);
       
        if (i > this.filter_list.length)
        {
            i = this.filter_list.length;
        }
        this.show_list = this.filter_list.slice(k, i);

        this.scroll_list.ResetPos();
        this.scroll_list.SetData(this.show_list);
    }
    public override void Update()
    {
        this.scroll_list.Update();

    }
    protected virtual void filterChange(bool b)
    {
        bool allReady = tg1.selected;
        bool reqAll	= tg2.selected;
        bool allHos = tg3.selected;
        // The list hides only when there are no alliances at all. A filter that matches nothing
        // still leaves it visible but empty.
        this.scroll_list.SetVisible(this.all_list != null && this.all_list.length > 0);
        if (null == this.all_list)
        {
            return;
        }
        int status = 0;
        this.filter_list = new UnityScript.Lang.Array();
        for (int i = 0; i < this.all_list.length; i++)
        {
            status = (this.all_list[i] as DipAllianceVO).status;
            // The first toggle matches friendly, the third hostile, and the second matches the
            // neutral status.
            if ((allReady && status == Constant.Alliance.DIP_FRIENDLY)
                || (allHos && status == Constant.Alliance.DIP_HOSTILE)
                || (reqAll && status == Constant.Alliance.DIP_NEUTRAL))
            {
                this.filter_list.push(this.all_list[i]);
            }
        }
        this.pageChangedHandler(1);
    }
    public virtual void  Clear()
    {
        this.scroll_list.Clear();
    }
}
