/// <summary>
/// Shows a storehouse building's menu with two toolbar tabs: tab 0 holds the standard building
/// content and tab 1 a scrolling list of treasure chests and treasure items. Init clones the header
/// and building content from their templates. OnPush lays out the treasure tab by whether surveying
/// is open and passes the building info to UpdateData. DrawTitle stores the toolbar's choice in
/// selectedIndex, which Update and DrawItem read to pick a tab. Notifications rebuild the treasure
/// list, refresh the building data, or close the menu when its building reaches level 0.
/// </summary>
[System.Serializable]
public class StoreHouseMenu : Menu, IEventHandler
{
    public ToolBar toolBar;
    
    public MenuHead clone_menuHead;
    
    public MenuHead menuHead;
    
    public TreasureItem itemTreasure;
    
    public ScrollList treasureList;
    
    public Label lockIcon;
    
    public Label lockDes;
    
    public Label treasureDes;
    
    public StandardBuildingContent clone_content;
    
    protected StandardBuildingContent buildingContent;
    
    /// <summary>
    /// Tab index from the last toolbar draw; 0 is the building tab and any other value the treasure
    /// tab.
    /// </summary>
    private int selectedIndex = 0;
    
    /// <summary>
    /// Set by UpdateData; handleComplete uses its slot and type to fetch fresh info.
    /// </summary>
    private Building.BuildingInfo buildInfor;
    
    public override void  Init()
    {
        base.Init();
        // Header and content are cloned so the menu owns its own instances; OnPopOver destroys
        // them and nulls the references.
        this.menuHead = ((MenuHead)(UnityEngine.Object.Instantiate(this.clone_menuHead)));
        this.buildingContent = ((StandardBuildingContent)(UnityEngine.Object.Instantiate(this.clone_content)));
        this.buildingContent.Init();
        this.menuHead.Init();
        this.menuHead.SetVisible(true);
        this.itemTreasure.Init();
        this.treasureList.Init(this.itemTreasure);
        this.treasureDes.Init();
        this.lockIcon.Init();
        this.lockDes.Init();
        this.lockIcon.useTile = true;
        this.lockIcon.tile = TextureMgr.instance().ElseIconSpt().GetTile("Multi_city_Lock");
        this.toolBar.Init();
    }
    
    public override void  Update()
    {
        this.menuHead.Update();
        // Only the visible tab is updated.
        if ((this.selectedIndex != 0))
        {
            this.treasureList.Update();
        }
        else
        {
            this.buildingContent.Update();
        }
    }
    
    public override void  OnPush(object param)
    {
        StoreHouseMenu b = this;
        base.OnPush(param);
        this.menuHead.rect.height = ((float)(Constant.UIRect.MENUHEAD_H2));
        // The content sits directly under the header, so its y follows the header height set just
        // above.
        this.buildingContent.rect.y = this.menuHead.rect.height;
        // When surveying is closed, the lock icon and text show and the list starts lower and is
        // shorter: y 285 and height 670 instead of 243 and 720.
        bool val = March.instance().isSurveyOpen();
        this.lockIcon.SetVisible(!(val));
        this.lockDes.SetVisible(!(val));
        this.treasureDes.SetVisible(val);
        if (val)
        {
            this.treasureList.rect.y = ((float)(243));
            this.treasureList.rect.height = ((float)(720));
        }
        else
        {
            this.treasureList.rect.y = ((float)(285));
            this.treasureList.rect.height = ((float)(670));
        }
        this.lockDes.txt = global::Datas.getArString("MessagesModal.SurveyingLevel15");
        // Each opening starts on the building tab with a freshly rebuilt treasure list.
        this.toolBar.selectedIndex = 0;
        b.resetTreasureList();
        this.frameTop.rect = new UnityEngine.Rect(((float)(0)), ((float)(150)), ((float)(640)), ((float)(52)));
        // UpdateData must run before the sound call because it sets buildInfor, whose typeId picks
        // the sound.
        this.UpdateData(param);
        SoundMgr.instance().PlayOpenBuildMenu(this.buildInfor.typeId);
    }
    
    public override void  DrawTitle()
    {
        this.menuHead.Draw();
        // The toolbar returns the chosen tab, which DrawItem and Update then follow.
        this.selectedIndex = this.toolBar.Draw();
    }
    
    public override void  DrawItem()
    {
        // The lock icon is drawn on both tabs; OnPush set whether it is visible.
        this.lockIcon.Draw();
        if ((this.selectedIndex != 0))
        {
            this.treasureDes.Draw();
            this.treasureList.Draw();
            this.lockDes.Draw();
        }
        else
        {
            this.buildingContent.Draw();
        }
    }
    
    public override void  DrawBackground()
    {
        base.DrawBackground();
        this.frameTop.Draw();
    }
    
    public override void  handleNotification(string type, object body)
    {
        StoreHouseMenu b = this;
        string action_004 = type;
        if ((action_004 == Constant.Notice.PREVIOUS_PROGRESS_COMPLETE))
        {
            this.buildingContent.setWaitingFlagTrue();
        }
        else
        {
            if ((action_004 == Constant.Notice.BUILDING_PROGRESS_COMPLETE))
            {
                this.handleComplete(body as BuildingQueueMgr.QueueElement);
            }
            else
            {
                // A change in treasure items rebuilds the list from the item store.
                if ((action_004 == "updateTreasureItems"))
                {
                    b.resetTreasureList();
                }
            }
        }
    }
    
    protected  override void  handleComplete(BuildingQueueMgr.QueueElement qItem)
    {
        if ((this.buildInfor == null))
        {
            return;
        }
        if ((qItem == null))
        {
            return;
        }
        // A level-0 completion for this building's slot closes the menu; any other completion,
        // including one from another slot, fetches this slot's info again.
        if (((qItem.level == 0) && (qItem.slotId == this.buildInfor.slotId)))
        {
// close itself if the level is 0
            this.close();
        }
        else
        {
            this.UpdateData(Building.instance().buildingInfo(this.buildInfor.slotId, this.buildInfor.typeId));
        }
    }
    
    public  override void  UpdateData(object buildingInfo)
    {
        this.buildInfor = (buildingInfo as Building.BuildingInfo);
        // Tab labels are the building's name, then the treasure label.
        this.toolBar.toolbarStrings = new string[] {
                this.buildInfor.buildName,
                global::Datas.getArString("Common.Treasure")};
        // The title's level and prestige come from GDS_Building's data for the current level.
        HashObject prestigeInfo = GDS_Building.instance().getPrestigeDataFromRealLv(this.buildInfor.typeId, this.buildInfor.curLevel);
        this.menuHead.setTitle(this.buildInfor.buildName, Boo.Lang.Runtime.RuntimeServices.UnboxInt32(prestigeInfo["level"].Value), Boo.Lang.Runtime.RuntimeServices.UnboxInt32(prestigeInfo["prestige"].Value));
        this.buildingContent.UpdateData(this.buildInfor);
    }
    
    private  void  resetTreasureList()
    {
        MyItems item = MyItems.instance();
        // Chests are refreshed before the lists are read, so the list reflects current stock.
        item.updateTreasureChest();
        UnityScript.Lang.Array list1 = item.GetList(MyItems.Category.TreasureChest);
        UnityScript.Lang.Array list2 = item.GetList(MyItems.Category.TreasureItem);
        UnityScript.Lang.Array list = new UnityScript.Lang.Array();
        // Chests come first, then treasure items, in one combined list.
        for (int i = 0; (i < list1.length); i++)
        {
            list.Push(list1[i]);
        }
        for (int i = 0; (i < list2.length); i++)
        {
            list.Push(list2[i]);
        }
        // The description depends only on whether there are chests, not on treasure items.
        if ((list1.length == 0))
        {
            this.treasureDes.txt = global::Datas.getArString("MainChrome.TreasureTabDesc");
        }
        else
        {
            this.treasureDes.txt = global::Datas.getArString("MainChrome.TreasureTabDesc2");
        }
        // The label's height is measured for the chosen text at the label's width, so the label
        // grows to fit the wrapped text.
        float height = this.treasureDes.mystyle.CalcHeight(new UnityEngine.GUIContent(this.treasureDes.txt), this.treasureDes.rect.width);
        this.treasureDes.rect.height = height;
        this.treasureList.SetData(list);
        this.treasureList.ResetPos();
    }
    
    public override void  OnPopOver()
    {
        // Both lists are cleared before the clones are destroyed; the references are then nulled
        // so the destroyed clones are not reused.
        this.treasureList.Clear();
        this.buildingContent.Clear();
        UIObject.TryDestroy(this.buildingContent);
        this.buildingContent = null;
        UIObject.TryDestroy(this.menuHead);
        this.menuHead = null;
    }
}
