/*
 * Panel for searching alliances and setting diplomacy with them. A search result is kept in
 * all_list and cut into pages of PAGE_NUM, and the current page goes into show_list, which the
 * scroll list shows. The check-all toggle, the selected-id collection and the three relation
 * buttons all act only on show_list, the visible page. All the buttons share buttonHandler and
 * tell each other apart by their clickParam string.
 */
using System;
using UnityEngine;

[System.Serializable]
public class Info2_DipSet : ComposedUIObj {
    public Label l_t1;
    public Label l_t2;
    public InputText it_in;
    public Button btn_search;
    public ComposedUIObj rcon;
    public ToggleButton check_all;
    public Label tl_1;
    public Label tl_2;
    public Label tl_3;
    public Label tl_4;
    public ScrollList scroll_list;
    public Label rl_bg1;
    public Label rl_bg2;
    public ListItem ins_setItem;
    public Button4Page b4g;

    public Button btn_friendly;
    public Button btn_neutral;
    public Button btn_hostile;

    /// <summary>
    /// all_list holds the whole last search result, and show_list holds the slice for the current
    /// page.
    /// </summary>
    protected UnityScript.Lang.Array all_list;
    protected UnityScript.Lang.Array show_list;
    
    public int PAGE_NUM = 10;
    public Label frameTop;
    public Label bgMiddleBodyPic;
    public Tile bottomTile;
    protected int repeatTimes;
    public override void Init()
    {
        this.scroll_list.Init(this.ins_setItem);

        // Each button passes its clickParam string to the shared handler, which branches on it.
        btn_friendly.OnClick = new System.Action<object>(buttonHandler);
        btn_friendly.clickParam = "FRIEND";
        btn_friendly.txt = Datas.getArString("Alliance.relationFriendly");

        btn_neutral.OnClick = new System.Action<object>(buttonHandler);
        btn_neutral.clickParam = "NEUTRAL";
        btn_neutral.txt = Datas.getArString("Alliance.relationNeutral");

        btn_hostile.OnClick = new System.Action<object>(buttonHandler);
        btn_hostile.clickParam = "HOSTILE";
        btn_hostile.txt = Datas.getArString("Alliance.relationHostile");

        this.btn_search.OnClick = new System.Action<object>(buttonHandler);
        this.btn_search.clickParam = "SEARCH";
        this.btn_search.txt = Datas.getArString("Common.Search");

        this.l_t1.txt = Datas.getArString("Common.Search");
        this.l_t2.txt = Datas.getArString("Common.SearchResults");

        this.b4g.Init();
        this.b4g.pageChangedHandler = pageChangedHandler;

        this.check_all.valueChangedFunc = checkChange;

        this.tl_1.txt =Datas.getArString("Alliance.AllianceNameAndOwner");
        this.tl_2.txt = "";
        this.tl_3.txt = Datas.getArString("Common.Ranking" );
        this.tl_4.txt = Datas.getArString("Common.Might");
        this.it_in.type = TouchScreenKeyboardType.Default;
        // The bottom bar tile is placed at y = 775 across the full 640 width and is drawn only
        // when valid.
        bottomTile = TextureMgr.instance().BackgroundSpt().GetTile("tool bar_bottom");
        bottomTile.rect.x = 0;
        bottomTile.rect.y = 775;
        bottomTile.rect.width = 640;
    }
    public virtual void show()
    {
    }

    public override void Update()
    {
        this.scroll_list.Update();
    }
    /// <summary>
    /// The page count rounds up. For example, 23 results give (22) / 10 + 1 = 3 pages, and an empty
    /// list gives 0 + 1 = 1 page.
    /// </summary>
    protected virtual void resultLoaded(UnityScript.Lang.Array list)
    {
        this.all_list = list;
        this.pageChangedHandler(1);
        this.b4g.setPages(1, (this.all_list.length - 1) / this.PAGE_NUM + 1);
    }
    protected virtual void pageChangedHandler(int page)
    {   
        // For example, page 3 of 23 results gives k = 20, and i = 30 is clamped to 23, so rows 20
        // to 22 show.
        int k = (page - 1 ) * this.PAGE_NUM;
        int i = k + this.PAGE_NUM;
        if (i > this.all_list.length)
        {
            i = this.all_list.length;
        }
        this.scroll_list.ResetPos();
        this.show_list = this.all_list.slice(k, i);
        this.scroll_list.SetData(this.show_list);
        // The row template takes the first row when the page has one.
        if (this.show_list.length > 0)
        {
            this.ins_setItem.SetRowData(this.show_list[0]);
        }
    }
    protected virtual void checkChange(bool b)
    {
        // Check-all changes only the rows on the current page, not all_list.
        this.changeListSelected(this.show_list, b);
    }

    protected virtual void changeListSelected(UnityScript.Lang.Array list, bool selected)
    {
        if (list!=null)
        {
            for (int i = 0; i < list.length; i++)
            {
                (list[i] as DipAllianceVO).selected = selected;
            }
        }
    }

    protected virtual void buttonHandler(System.Object clickParam)
    {
        // -1 marks a search click, so the diplomacy branch below is skipped for it.
        int status = -1;
        if (clickParam.Equals("SEARCH"))
        {
			string str = this.it_in.txt;
			// At least three non-space characters are needed. The untrimmed text is what gets
			// sent.
			if(string.IsNullOrEmpty(str) || str.Trim().Length < 3)
			{
                ErrorMgr.instance().PushError("", Datas.getArString("GetAllianceSearchResults.EntryAtleast"));
			}
			else
			{
				Alliance.getInstance().reqAllianceSearch(it_in.txt,resultLoaded);
			}
        }
        else if (clickParam.Equals("FRIEND"))
        {
            // The relation codes sent to the server are 1 for friendly, 0 for neutral and 2 for
            // hostile.
            status = 1;
        }
        else if (clickParam.Equals("NEUTRAL"))
        {
            status = 0;
        }
        else if (clickParam.Equals("HOSTILE"))
        {
            status = 2;
        }

        if (status >= 0)
        {
            UnityScript.Lang.Array ids = this.getSelectedIDs();
            // With nothing checked on the current page, an error is shown and no request is sent.
            if (ids.length == 0)
            {
                ErrorMgr.instance().PushError("", Datas.getArString("SetAllianceDiplomacies.SelectAtLeastOne"));
                return;
            }
            Alliance.getInstance().reqSetAllianceDiplomacies(ids,status,dip_result);
        }
    }

    /// <summary>
    /// Only rows on the visible page count, so alliances checked on another page are not included.
    /// </summary>
    public virtual UnityScript.Lang.Array getSelectedIDs()
    {
        UnityScript.Lang.Array ids = new UnityScript.Lang.Array();
        if (this.show_list != null)
        {
            for (int i = 0; i < this.show_list.length; i++)
            {
                if ((this.show_list[i] as DipAllianceVO).selected)
                {
                    ids.push((this.show_list[i] as DipAllianceVO).allianceId);
                }
            }
        }
        return ids;
    }

    protected virtual void dip_result()
    {
    }

    public override void DrawBackGround()
    {
        bgMiddleBodyPic.Draw();
        frameTop.Draw();
        if (bottomTile.IsValid)
        {
            bottomTile.Draw(true);
        }

    }
    public virtual void Clear()
    {
        this.scroll_list.Clear();
    }
}
