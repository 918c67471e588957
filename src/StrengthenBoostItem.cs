/*
 * Provides the immediate-mode GUI pieces of a gear-strengthening screen: a list row for boost
 * items, a slot for a hammer item with its gem cost, a pop-up menu that lists buyable items for
 * one required item, a success/fail banner, and a drag copy of a slot. StrengthenMatMenu.OnPush
 * reads the required item id. SetItems then builds one Hashtable per buyable item, with keys ID,
 * count and itemData, and hands the list to scrollList, whose template is boostItem;
 * StrengthenBoostItem.SetRowData reads those same keys. StrengthenItem is fed a small array
 * (hammer id, needed item id, needed count, gem cost) and writes the computed cost back into it.
 * DragDropedObject clones a StrengthenItem at its screen rect and shows only the hammer icon.
 */
using UnityEngine;
using System.Collections;
using Boo.Lang;

/// <summary>
/// A boost-item row whose button either uses an owned copy or buys the item through the shop and
/// then uses it, depending on the locally held owned count.
/// </summary>
[System.Serializable()]
public class StrengthenBoostItem : ListItem
{
    //ats
    private int itemId = 0;
    private Hashtable itemData = null;
    public SimpleLabel line;
    public Label sale;
    public Label owned;
    public SaleComponent saleComponent;
    /// <summary>
    /// Taken from the row's "count" entry and then decremented locally on each use; it is not
    /// re-read from MyItems afterwards.
    /// </summary>
    private int ownedNum;
    //interface of ancestor
    public override void Init()
    {
        // Every click goes to handleClick, which branches on ownedNum.
        this.btnSelect.OnClick = new System.Action(this.handleClick);
        this.line.setBackground("between line_list_small", TextureType.DECORATION);
        this.saleComponent.Init();

    }

    public override int Draw()
    {
        // Inside the group, the child rects are relative to this row's rect.
        GUI.BeginGroup(this.rect);

        this.line.Draw();
        this.icon.Draw();
        this.title.Draw();
        this.description.Draw();
        this.owned.Draw();
        this.saleComponent.Draw();
        this.btnSelect.Draw();
        // Drawn last, so the sale tag renders over anything drawn earlier in the row where they
        // overlap.
        this.sale.Draw();

        GUI.EndGroup();

        return 0;
    }
    
    public override void Update()
    {
        this.saleComponent.Update();
    }

    /// <summary>
    /// With a positive count, the sale tag and sale component are hidden and the button turns blue
    /// "Use". Otherwise the button turns green "Buy and use" and the sale visibility set by
    /// SetRowData is left as it is.
    /// </summary>
    private void setButtonState(int ownedNum)
    {
        if (ownedNum>0)
        {
            this.saleComponent.SetVisible(false);
            this.sale.SetVisible(false);
            this.btnSelect.txt = Datas.getArString("Common.Use_button");
            this.btnSelect.mystyle.normal.background = TextureMgr.instance().LoadTexture("button_60_blue_normal",TextureType.BUTTON);
            this.btnSelect.mystyle.active.background = TextureMgr.instance().LoadTexture("button_60_blue_down",TextureType.BUTTON);
            this.owned.txt=Datas.getArString("Common.Owned")+": "+ownedNum;
        }
        else
        {
            this.btnSelect.txt = Datas.getArString("Common.BuyAndUse_button");
            this.btnSelect.mystyle.normal.background = TextureMgr.instance().LoadTexture("button_60_green_normal",TextureType.BUTTON);
            this.btnSelect.mystyle.active.background = TextureMgr.instance().LoadTexture("button_60_green_down",TextureType.BUTTON);
            this.owned.txt = Datas.getArString("Common.Owned")+": 0";
        }
    }
    public override void SetRowData(object data)
    {
        // data must be a Hashtable holding "ID", "itemData" and "count". A missing key gives null,
        // and the ToString call on it then throws.
        this.itemId = System.Int32.Parse((data as Hashtable)["ID"].ToString());
        this.itemData = (data as Hashtable)["itemData"] as Hashtable;

        this.icon.useTile = true;
        this.icon.tile = TextureMgr.instance().ElseIconSpt().GetTile(TextureMgr.instance().LoadTileNameOfItem(this.itemId));

        this.ownedNum = System.Int32.Parse((data as Hashtable)["count"].ToString());

        // itemData must hold price, salePrice, startTime, endTime and isShow. For non-chest items,
        // StrengthenMatMenu.GetItemData supplies the same value for both prices, zero times and
        // isShow 0.
        this.saleComponent.setData(System.Int32.Parse(this.itemData["price"].ToString()),System.Int32.Parse(this.itemData["salePrice"].ToString()) 
          , _Global.INT64(this.itemData["startTime"]), _Global.INT64(this.itemData["endTime"]) 
          , System.Int32.Parse(this.itemData["isShow"].ToString()));
        // Follows the sale state computed by setData; setButtonState, called next, hides the tag
        // again when the item is owned.
        this.sale.SetVisible(this.saleComponent.isShowSale);
        //-------------state

        this.setButtonState(ownedNum);
        //--------description
        this.title.SetFont(FontSize.Normal,FontType.DEFAULT);
        // Localization keys are built from the id, so item 1234 reads "itemName.i1234" and
        // "itemDesc.i1234".
        this.title.txt = Datas.getArString("itemName.i"+this.itemId);
        this.description.txt = Datas.getArString("itemDesc.i"+this.itemId);
    }
    private void handleClick()
    {
        // Use path: the count drops right after Use is called. When it reaches 0, setButtonState
        // switches the button to buy mode.
        if (ownedNum >0)//use
        {
            MyItems.instance().Use(itemId);
            ownedNum--;
            this.setButtonState(ownedNum);
            this.owned.txt=Datas.getArString("Common.Owned")+": "+ownedNum;
        }
        else//buy
        {
            // Buy path: ownedNum is not changed here. The callback, when invoked, only asks
            // MyItems to use the item.
            Boo.Lang.ICallable buyCallback = new UseItemCallback(this);
            Shop.instance().swiftBuy(itemId,buyCallback);
        }
    }

    /// <summary>
    /// Adapts the buy completion to Boo's ICallable. It ignores its arguments, returns null and
    /// reads the owner's itemId at call time.
    /// </summary>
    private class UseItemCallback : Boo.Lang.ICallable
    {
        private StrengthenBoostItem owner;

        public UseItemCallback(StrengthenBoostItem owner)
        {
            this.owner = owner;
        }

        public object Call(object[] args)
        {
            MyItems.instance().Use(this.owner.itemId);
            return null;
        }
    }
}





/// <summary>
/// A strengthening slot that shows a hammer item and what it costs to use. It implements ITouchable
/// so GestureManager can hit-test it through its screen rect.
/// </summary>
[System.Serializable]
public class StrengthenItem : ListItem,ITouchable
{
    //ats
    public Button itemBackgroundBtn;
    public Label itemIcon;                //equip icon or hammer icon
    public Label itemCnt;                 //my gems cnt or owned numerals must be used
    public Label itemGems;
    public FlashLabel hilight;
    /// <summary>
    /// Layout: [0] hammer id (-1 means empty slot), [1] needed item id (-1 or 0 means none), [2]
    /// needed count, [3] total gem cost written by UpdateItemDatas.
    /// </summary>
    private UnityScript.Lang.Array dataArray = null;
    private int hammerId;
    private bool isCanUse;
    /// <summary>
    /// Set through SetTouchableActiveFunction and called with this slot on every visible Draw.
    /// </summary>
    private Boo.Lang.ICallable touchableActivated;
    /// <summary>
    /// Refreshed on every visible Draw by Local2ScreenRect and returned by GetAbsoluteRect.
    /// </summary>
    private Rect screenAbsoluteRect;
    public override void Init()
    {
        this.InitItemBackground();
        this.InitHilight();
        // The registration made here is removed only in OnClear.
        this.RegisterGesture();
        
        // Starts as an empty slot until Data is assigned.
        this.hammerId = -1;
        this.isCanUse = true;
    }
    private void InitItemBackground()
    {
        // The background button fills the whole slot at the group's origin.
        this.itemBackgroundBtn.rect.x = this.itemBackgroundBtn.rect.y = 0;
        this.itemBackgroundBtn.rect.width = this.rect.width;
        this.itemBackgroundBtn.rect.height = this.rect.height;
        string normalBackground = "Equipment_bg";
        string disableBackground = "Equipment_bg2";
        this.itemBackgroundBtn.mystyle.normal.background = TextureMgr.instance().LoadTexture(normalBackground,TextureType.BUTTON);
        // The pressed state uses the second background texture.
        this.itemBackgroundBtn.mystyle.active.background = TextureMgr.instance().LoadTexture(disableBackground,TextureType.BUTTON);
    }

    public override int Draw()
    {
        if(!visible)
            return 0;

        // The screen rect is updated before the gesture callback runs, so the callback sees this
        // frame's position.
        this.prot_calcScreenRect();
        this.Local2ScreenRect();
        this.UpdateGestures();

        GUI.BeginGroup(this.rect);

        // Later draws sit on top: background, then highlight frame, icon, count text and gem icon.
        this.itemBackgroundBtn.Draw();
        
        this.DrawHilight();
        
        this.itemIcon.Draw();
        
        this.itemCnt.Draw();
        
        this.itemGems.Draw();

        GUI.EndGroup();

        return 0;
    }
    
    public override void Update()
    {
        base.Update();
        this.UpdateHilight();
    }
    
    public override void OnClear()
    {
        base.OnClear();
        this.UnregisterGesture();
    }
    private void RegisterGesture()
    {
        GestureManager.Instance().RegistTouchable(this);
    }
    private void UnregisterGesture()
    {
        GestureManager.Instance().RemoveTouchable(this);
    }
    /// <summary>
    /// Opens this item's group so GUIToScreenPoint of (0,0) gives the slot's top-left corner on
    /// screen, enclosing groups included. The width and height are copied unchanged.
    /// </summary>
    private void Local2ScreenRect()
    {
        GUI.BeginGroup(this.rect);

        Vector2 screenPos = GUIUtility.GUIToScreenPoint(new Vector2(0,0));
        
        GUI.EndGroup();
        
        this.screenAbsoluteRect.x = screenPos.x;
        this.screenAbsoluteRect.y = screenPos.y;
        this.screenAbsoluteRect.width = this.rect.width;
        this.screenAbsoluteRect.height = this.rect.height;
    }

    /// <summary>
    /// Inside the group, localPos is screenPos minus the group's screen origin. Adding it to
    /// rect.x/y moves the rect's top-left onto screenPos, expressed in the parent's coordinates.
    /// </summary>
    public virtual void Screen2LocalPos(Vector2 screenPos)
    {
        GUI.BeginGroup(this.rect);

        Vector2 localPos = GUIUtility.ScreenToGUIPoint(screenPos);
        
        GUI.EndGroup();
        
        _Global.Log("Screen: "+screenPos+" GUI: "+localPos);
        
        this.rect.x += localPos.x;
        this.rect.y += localPos.y;
    }

    public virtual Rect GetAbsoluteRect()
    {
        return this.screenAbsoluteRect;
    }

    public virtual string GetName()
    {
        return string.Empty;
    }

    public virtual bool IsVisible()
    {
        return this.visible;
    }

    /// <summary>
    /// The gesture interface gets no tag from this slot; the method returns null.
    /// </summary>
    [Boo.Lang.DuckTyped]
    public virtual object GetTag()
    {
        return null;
    }

    public virtual int GetZOrder()
    {
        // Reports a fixed z-order of 10.
        return 10;
    }

    public virtual void SetTouchableActiveFunction (Boo.Lang.ICallable activated)
    {
        this.touchableActivated = activated;
    }
    
    private void UpdateGestures()
    {
        if (this.touchableActivated != null)
        {
            this.touchableActivated.Call(new object[1]{this});
        }
    }

    /// <summary>
    /// A value that is not a UnityScript Array becomes null, and the Data setter then throws when
    /// it reads element 0.
    /// </summary>
    public override void SetRowData(object @object)
    {
        this.Data = @object as UnityScript.Lang.Array;
    }
    public virtual UnityScript.Lang.Array Data
    {
        get
        {
            return this.dataArray;
        }
        set
        {
            this.dataArray = value;
            // The elements are parsed through ToString, so they may be numbers or numeric strings.
            // At least three elements are required.
            this.hammerId = System.Int32.Parse(this.dataArray[0].ToString());
            int needItemId = System.Int32.Parse(this.dataArray[1].ToString());
            int needItemCnt = System.Int32.Parse(this.dataArray[2].ToString());

            //if null return
            if(-1 == this.hammerId)
            {
                // An empty slot only clears its visuals; isCanUse and dataArray[3] keep their
                // previous values.
                this.NullStrengthenItemData();
            }
            else
            {
                UpdateItemDatas(this.hammerId,needItemId,needItemCnt);
            }
        }
    }

    /// <summary>
    /// Used by the drag copy so that only the icon follows the pointer.
    /// </summary>
    public virtual void OnlyShowHammer()
    {
        this.itemIcon.SetVisible(true);
        this.itemBackgroundBtn.SetVisible(false);
        this.itemCnt.SetVisible(false);
        this.itemGems.SetVisible(false);
    }
    
    /// <summary>
    /// Reads element 0 again instead of the hammerId field; both match after the Data setter.
    /// </summary>
    public virtual int GetHammerId()
    {
        return System.Int32.Parse(this.dataArray[0].ToString());
    }
    public virtual int GetCostGems()
    {
        // Holds the total written by UpdateItemDatas; for an empty slot it holds whatever the
        // array was given.
        return System.Int32.Parse(this.dataArray[3].ToString());
    }
    public virtual bool IsCanUse()
    {
        return this.isCanUse;
    }
    
    /// <summary>
    /// Recomputes with the stored hammer and new needed values; does nothing for an empty slot.
    /// </summary>
    public virtual void UpdateItemDatas (int needItemId, int needItemCnt)
    {
        if(-1 != this.hammerId)
            this.UpdateItemDatas(this.hammerId,needItemId,needItemCnt);
    }
    
    /// <summary>
    /// Decides whether the hammer is usable and its gem cost. For a shop item, any shortfall (too
    /// few needed items, or no hammer owned) charges both the scaled hammer price and the scaled
    /// needed-item cost. For an item not in the shop, a missing hammer makes it unusable, while
    /// missing needed items charge only their cost.
    /// </summary>
    public virtual void UpdateItemDatas (int itemId, int needItemId, int needItemCnt)
    {
        string disableBackground = "Equipment_bg2";

        // Restores the pressed texture that NullStrengthenItemData sets to null.
        this.itemBackgroundBtn.mystyle.active.background = TextureMgr.instance().LoadTexture(disableBackground,TextureType.BUTTON);


        GearSysHelpUtils.SetMyItemIcon(this.itemIcon,itemId);

        int totalCostGems = 0;
        int needItemCost = 0;
        // Despite its name, this holds the owned count of the hammer item itself.
        int myItemCost = (int)MyItems.instance().countForItem(itemId);
        int myNeedItemCnt = 0;
        // With no needed item (-1), the owned needed count stays 0.
        if(-1 != needItemId)
            myNeedItemCnt = (int)MyItems.instance().countForItem(needItemId);

        this.isCanUse = true;
        HashObject itemlist = null;
        if(Shop.instance().IsInShopList(itemId))
        {
            if( myNeedItemCnt < needItemCnt || myItemCost <= 0)
            {
                itemlist = Datas.instance().itemlist()["i"+itemId];
                float itemPrice = Shop.instance().getCurPriceOfItem(_Global.INT32(itemlist["category"]),itemId);
                itemPrice *= GearSysHelpUtils.UseToolsRate;
                // Adding 0.5 before the int cast rounds a positive price half up, so a scaled
                // price of 12.6 costs 13 gems and 12.4 costs 12.
                totalCostGems =(int)(itemPrice + 0.5f);

                //need item
                if(-1 != needItemId && needItemId != 0)
                {
                    //need t calc need cost gems
                    float needItemPrice = needItemCnt * _Global.INT32(Datas.instance().itemlist()["i"+needItemId]["price"]);
                    // Example: 3 needed items at price 10 give 30 before UseItemRate scaling and
                    // rounding.
                    needItemPrice *= GearSysHelpUtils.UseItemRate;
                    needItemCost = (int)(needItemPrice + 0.5f);
                }
            }
        }
        else//is not in the shop
        {
            // Not sold and not owned: the slot is marked unusable. No cost is added, so it
            // displays "x0".
            if(myItemCost <= 0)
            {
                this.isCanUse = false;
                needItemCost = 0;
            }
            else if(myNeedItemCnt < needItemCnt && needItemId != -1 && needItemId != 0)
            {
                // Same needed-item formula as the shop branch, charged only when the needed items
                // are short.
                float needItemPrice = needItemCnt * _Global.INT32(Datas.instance().itemlist()["i"+needItemId]["price"]);
                needItemPrice *= GearSysHelpUtils.UseItemRate;
                needItemCost = (int)(needItemPrice + 0.5f);
            }
        }
        totalCostGems += needItemCost;

        // A positive cost shows the gem icon followed by the number. Otherwise the slot shows the
        // owned hammer count, for example "x3".
        if(totalCostGems > 0)
        {
            this.itemCnt.SetVisible(true);
            this.itemCnt.txt = totalCostGems.ToString();

            this.itemGems.SetVisible(true);
            this.itemGems.txt = string.Empty;
            int textWidth = (int)_Global.GUICalcWidth(this.itemCnt.mystyle,this.itemCnt.txt);
            this.itemGems.rect.x = -5;
            // The count text starts 2 pixels right of the gem icon, which sits at x = -5.
            this.itemCnt.rect.x = this.itemGems.rect.x+this.itemGems.rect.width+2;
            GearSysHelpUtils.SetLabelTexture(itemGems,"resource_icon_gems",TextureType.ICON);
        }
        else
        {
            this.itemCnt.SetVisible(true);
            string cntTxt = "x{0}";
            this.itemCnt.txt = string.Format(cntTxt,myItemCost);
            this.itemCnt.rect.x = -5;
            this.itemGems.SetVisible(false);
        }
        
        //update itemDatas
        this.dataArray[1] = needItemId;
        // Written back so GetCostGems and the Data getter reflect the values just computed.
        this.dataArray[2] = needItemCnt;
        this.dataArray[3] = totalCostGems;
    }
    
    //the item btn's OnClick
    public virtual void SetOnClickDelegate(Boo.Lang.ICallable del)
    {
        // Empty slots never get a click handler. clickParam hands this slot to the delegate.
        if(-1 != this.hammerId)
        {
            this.itemBackgroundBtn.clickParam = this;
            this.itemBackgroundBtn.OnClick = del;
        }
    }
    
    //private
    private void NullStrengthenItemData()
    {
        // Clears the pressed texture and the icon; UpdateItemDatas restores the texture when a
        // hammer is set.
        this.itemBackgroundBtn.mystyle.active.background = null;
        GearSysHelpUtils.SetLabelTexture(itemIcon,(Texture2D)null);
        this.itemCnt.SetVisible(false);
        this.itemGems.SetVisible(false);
    }
    
    //flash border about hilighten
    private void InitHilight()
    {
        // The highlight is optional, and every highlight method returns early when it is null.
        if(null == this.hilight)
            return;
        this.hilight.Init();
        if(null != this.itemBackgroundBtn)
            this.hilight.rect = new Rect(0,0,this.itemBackgroundBtn.rect.width,this.itemBackgroundBtn.rect.height);
        else 
            this.hilight.rect = new Rect(0,0,this.rect.width,this.rect.height);
        GearManager.Instance().SetImageNull(this.hilight);
        this.hilight.mystyle.normal.background = TextureMgr.instance().LoadTexture("kuang1",TextureType.DECORATION);
        // A 10-pixel border on each side lets the frame texture stretch as a nine-slice without
        // distorting its corners.
        this.hilight.mystyle.border.left = this.hilight.mystyle.border.right = this.hilight.mystyle.border.top 
            = this.hilight.mystyle.border.bottom = 10;
        // The frame starts hidden until Hilighten is called.
        this.Darken();
        this.hilight.Screenplay.OnPlayFinish = OnFlashFinish;
        this.hilight.From = 1f;
        this.hilight.To = 1f;
        this.hilight.Times = 0;
    }
    
    private void OnFlashFinish(IScreenplay screenplay)
    {
    }
    
    private void DrawHilight()
    {
        if(this.hilight == null)
            return;
        this.hilight.Draw();
    }

    private void UpdateHilight()
    {
        if(this.hilight == null)
            return;
        this.hilight.Update();
    }
    
    /// <summary>
    /// Shows the frame and starts its flash. Darken only hides it.
    /// </summary>
    public virtual void Hilighten()
    {
        if(this.hilight == null)
            return;
        this.hilight.SetVisible(true);
        this.hilight.Begin();
    }
    
    public virtual void Darken()
    {
        if(this.hilight == null)
            return;
        this.hilight.SetVisible(false);
    }
}

/// <summary>
/// Pop-up menu for one required item. It shows the item's name, icon, description and owned count,
/// plus a scroll list of buyable items that can supply it.
/// </summary>
[System.Serializable]
public class StrengthenMatMenu : PopMenu
{
    //ats
    public Label seperateLine;
    public Label seperateLine1;
    public ScrollList scrollList;
    public StrengthenBoostItem boostItem;
    public ComposedUIObj composed;
    public Label buff;
    public Label label1;
    public Label label2;
    public Label label3;
    public Label label4;
    public Label itemName;
    public Label icon;
    private int resourceId;
    private Hashtable m_data;
    private long buffEndTime;
    private long lastTime;
    private long remainTime;
    private int reqItemId;
    private Label aniOwnedLabel = null;
    private Label aniBuffLabel = null;
    private long ownedNum;
    private long buffNum;
    private int countForOwned;
    private int countForBuff;
    /// <summary>
    /// Blink timer for the owned-count label, compared against duration multiplied by the step
    /// number.
    /// </summary>
    private float timerOwned;
    private float timerbuff;
    /// <summary>
    /// Seconds between blink steps; maxCount is the number of toggling steps.
    /// </summary>
    private float duration = 0.2f;
    private int maxCount = 8;
    //interface of ancestor
    public override void Init()
    {
        base.Init();
        this.title.txt = Datas.getArString("Gear.UpgradeItemTitle");
        this.scrollList.Init(this.boostItem);
        seperateLine.setBackground("between line",TextureType.DECORATION);
        seperateLine1.setBackground("between line",TextureType.DECORATION);
        (this.buff as SimpleUIObj).Init();
        (this.label1 as SimpleUIObj).Init();
        (this.label2 as SimpleUIObj).Init();
        (this.label3 as SimpleUIObj).Init();
        (this.label4 as SimpleUIObj).Init();
        (this.itemName as SimpleUIObj).Init();
        (this.icon as SimpleUIObj).Init();
        (this.seperateLine1 as SimpleUIObj).Init();
        (this.seperateLine as SimpleUIObj).Init();
        // These six labels are drawn through composed in DrawItem instead of one by one.
        this.composed.component = new Label[6]{this.itemName,this.buff,this.label1,this.label2,this.label3,this.label4};
    }
    public override void OnPush(object param)
    {
        base.OnPush(param);

        // A blink left running from an earlier push is stopped: the label is shown again and the
        // reference is dropped so playAnimation returns early.
        if(this.aniOwnedLabel)
        {
            this.aniOwnedLabel.SetVisible(true);
            this.aniOwnedLabel = null;
        }

        if(this.aniBuffLabel)
        {
            this.aniBuffLabel.SetVisible(true);
            this.aniBuffLabel = null;
        }

        // param must be a Hashtable whose "data" entry holds the required item id.
        this.reqItemId = System.Int32.Parse((param as Hashtable)["data"].ToString());
        this.newInitComponent(true);
        this.SetItems();
    }
    public override void OnPopOver()
    {
        // The rows are released once the pop-up has finished closing.
        this.scrollList.Clear();
    }
    public override void Update()
    {
        this.scrollList.Update();
    }

    public override void DrawItem()
    {

        icon.Draw();
        this.composed.Draw();
        seperateLine.Draw();
        seperateLine1.Draw();
        scrollList.Draw();
    }
    
    private void SetItems()
    {
        // When null comes back, no new data is set on the list.
        UnityScript.Lang.Array arr = GearItemChestListGDS.instance().GetCanBuyItemList(this.reqItemId);
        if (null == arr)
            return;
        
        Hashtable dataObj = null;
        UnityScript.Lang.Array data = new UnityScript.Lang.Array();
        for (int i=0;i<arr.length;i++)
        {
            int itemId =_Global.INT32(arr[i]);
            int count = (int)MyItems.instance().countForItem(itemId);
            
            Hashtable itemData = this.GetItemData(itemId);
            
            // The keys match what StrengthenBoostItem.SetRowData reads.
            dataObj = new Hashtable{{"ID",itemId},{"count",count},{"itemData",itemData}};
            
            data.Push(dataObj);
        }
        
        this.scrollList.SetData(data);
    }
    
    /// <summary>
    /// Chest items take their price and sale data from MystryChest. Other items get a no-sale entry
    /// whose sale price equals the list price.
    /// </summary>
    private Hashtable GetItemData(int itemId)
    {
        Hashtable itemData = null;
        
        if(MystryChest.instance().IsMystryChest(itemId) || MystryChest.instance().IsLevelChest(itemId))
        {
            itemData = MystryChest.instance().GetChestItemData(itemId);
        }
        else
        {
            // handle the others
            int price = _Global.INT32(Datas.instance().itemlist()["i"+itemId]["price"]);
            itemData = new Hashtable{{"price",price},{"salePrice",price},{"startTime",0},{"endTime",0},{"isShow",0}};
        }
        return itemData;
    }
    /// <summary>
    /// Refreshes the header labels; label3 shows the owned count read fresh from MyItems.
    /// </summary>
    public virtual void newInitComponent(bool isInit)
    {
        itemName.txt = Datas.getArString("itemName.i"+this.reqItemId);
        GearSysHelpUtils.SetMyItemIcon(icon,reqItemId);
        ownedNum = MyItems.instance().countForItem(this.reqItemId);
        label1.txt = Datas.getArString("itemDesc.i"+this.reqItemId);
        label2.txt = string.Empty;
        label3.txt = Datas.getArString("Common.Owned")+": "+ownedNum;
        label4.txt = string.Empty;
        buff.txt = string.Empty;
    }
    /// <summary>
    /// Arms the blink on the owned-count label, starting from step 0.
    /// </summary>
    public virtual void setAnimation()
    {
        this.aniOwnedLabel = label3;
        countForOwned = 0;
        timerOwned = 0;
    }
    
    /// <summary>
    /// Step n fires once the timer passes 0.2 multiplied by n, and only one step fires per call.
    /// Steps 0 to 7 hide on even and show on odd, step 8 only advances, and step 9 (after 1.8 s)
    /// writes the formatted count, shows the label and ends the blink.
    /// </summary>
    public virtual void playAnimation ()
    {
        if(!aniOwnedLabel)
            return;

        timerOwned += Time.deltaTime;
        if(timerOwned > (duration * countForOwned))
        {
            if(countForOwned < maxCount)
                aniOwnedLabel.SetVisible((countForOwned % 2 > 0)?true:false);

            countForOwned++;
            if(countForOwned > maxCount + 1)
            {
                aniOwnedLabel.txt = Datas.getArString("Common.Owned")+": "+_Global.NumFormat(ownedNum);
                aniOwnedLabel.SetVisible(true);
                aniOwnedLabel = null;
                countForOwned = 0;
            }
        }
    }
    
    public override void handleNotification (string type, object body)
    {
        // After a chest item is used, the header is re-read and the owned count blinks.
        if (type == Constant.Notice.ITEM_USE_CHEST)
        {
            this.newInitComponent(false);
            this.setAnimation();
        }
    }
}

/// <summary>
/// Banner announcing the success or failure of a strengthen attempt. It animates open, stays for a
/// while, then hides itself.
/// </summary>
[System.Serializable]
public class StrengthenSuccFail : UIObject
{
    //ats
    public Label frameBackground;
    public Label succFailPicLH;
    public Label succFailPicRH;
    public Label succFailText;
    public Label succEffectBG;
    public Label mightText;
    public Label bottomText;
    
    public override void Init()
    {
        this.InitLabel();
        this.InitVariables();
        // Stays hidden until SetSuccessOrFail is called.
        this.SetVisible(false);
    }
    
    private void InitLabel()
    {
        this.succEffectBG.useTile = true;
        this.succEffectBG.tile = TextureMgr.instance().GetGearSpt().GetTile("StrengthenSuccessBG");
        this.succFailPicLH.setBackground("StrengthenSuccess", TextureType.GEAR);
        this.succFailPicRH.setBackground("StrengthenSuccess", TextureType.GEAR);
    }
    
    private void InitVariables()
    {
        
    }
    
    public override int Draw()
    {
        if(!this.visible)
            return 0;
        
        // The banner's alpha is applied to GUI.color for all of its children and restored
        // afterwards, so a fade does not leak into later GUI drawing.
        float oldAlpha = GUI.color.a;
        Color color = GUI.color;
        color.a = this.alpha;
        GUI.color = color;
        
        GUI.BeginGroup(this.rect);

        this.frameBackground.Draw();
        
        this.succEffectBG.Draw();

        this.succFailPicLH.Draw();
        
        this.succFailPicRH.Draw();

        this.succFailText.Draw();
        
        this.bottomText.Draw();
        
        this.mightText.Draw();

        GUI.EndGroup();

        color = GUI.color;
        color.a = oldAlpha;
        GUI.color = color;
        
        return 0;
    }
    
    public virtual void SetSuccessOrFail(bool success)
    {
        this.SetVisible(true);

        // The glow background appears only on success.
        this.succEffectBG.SetVisible(success);
        this.succFailText.txt = (success==false)?Datas.getArString("Gear.LvUpFailPopTitle"):Datas.getArString("Gear.LvUpSuccessPopTitle");
        this.bottomText.txt = (success==false)?Datas.getArString("Gear.LvUpFailPopDesc"):Datas.getArString("Gear.LvUpSuccessPopDesc");

        if (success)
        {
            SoundMgr.instance().PlayRelativeToGear(Constant.GearSoundName.LevelUpGearSuccess);
        }
        else
        {
            SoundMgr.instance().PlayRelativeToGear(Constant.GearSoundName.LevelUpGearFail);

        }
        this.BeginExtendAnim();
    }
    
    public virtual void SetMight(int val)
    {
        this.mightText.txt = Datas.getArString("Common.Might")+"+"+val.ToString();
    }
    
    /// <summary>
    /// Resets to a fixed 640x390 rect at y = 300 before every animation, overwriting any earlier
    /// layout.
    /// </summary>
    private void ResetRect()
    {
        this.rect.x = 0;
        this.rect.y = 300;
        this.rect.width = 640;
        this.rect.height = 390;
    }
    
    private void BeginExtendAnim()
    {
        this.ResetRect();
        
        // Chain: the up-down extend animation (1.2) runs, then its completion starts a stay
        // animation (1.0), whose completion hides the banner.
        BothwayExtendAnim.StartAnim(this,BothwayExtendAnim.ExtendStyle.UpDown,1.2f,new System.Action(() => TimeStayAnimation.StartAnim(this,1.0f,new System.Action(() => this.SetVisible(false)))));

    }
}

/// <summary>
/// The floating copy of a StrengthenItem being dragged, together with the rect where the drag
/// began.
/// </summary>
[System.Serializable]
public class DragDropedObject
{
    //data
    public StrengthenItem dragedItem;
    public Rect beginRect;
    public DragDropEvent evt;
    
    public static DragDropedObject InstantiateFrom(StrengthenItem source)
    {
        DragDropedObject newObj = new DragDropedObject();
        
        newObj.dragedItem = Object.Instantiate(source) as StrengthenItem;
        // Init registers the clone with GestureManager as well. Setting Data recomputes costs and
        // stores the source's own array, so later writes through UpdateItemDatas change both
        // items.
        newObj.dragedItem.Init();
        newObj.dragedItem.Data = source.Data;
        // Both rects are in screen coordinates taken from the source. beginRect keeps the starting
        // position while dragedItem.rect moves.
        newObj.dragedItem.rect = new Rect(source.GetAbsoluteRect());
        newObj.beginRect = new Rect(source.GetAbsoluteRect());
        
        newObj.dragedItem.OnlyShowHammer();
        
        return newObj;
    }
}
