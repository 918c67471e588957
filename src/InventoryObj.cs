/*
 * Shows one shop item as a list row with its name, description, icon, owned count, price and sale
 * state, and lets the player buy it or open a chest preview. SetRowData loads the row's hashtable,
 * which InitContent and Update then read to drive the SaleComponent and the sale label. The detail
 * button flips the row between two views through a CombinationController of Turnover and Fade
 * effects, and records the choice in InventoryMenu's selected IDs. Init must run before
 * SetRowData, because SetRowData resets the effect state on the controller that Init creates.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using Boo.Lang;

[Serializable]
public class InventoryObj : ListItem
{
    public Label owned;
    public Label price;
    public Label inforIcon;
    public SimpleLabel line;
    public Button btnDetail;
    public Button btnPeekInside;
    public Label sale;
    public Label frame;
    public Label reverseBg;
    public SaleComponent saleComponent;
    public bool bNew;
    private int salePriceNum;
    private Hashtable m_data;
    private bool oldSaleState;
    private Turnover turnover;
    private Fade nameFade;
    private Fade desFade;
    private Fade btnPeekFade;
    private Fade iconInforFade;
    public InventoryObj()
    {
    }

    /// <summary>
    /// True only when the price is cut and the sale is also meant to be shown.
    /// </summary>
    public virtual bool getbSale()
    {
        bool result = this.saleComponent.isCutSale;
        if (result)
        {
            result = this.saleComponent.isShowSale;
        }
        return result;
    }

    public override void Init()
    {
        base.Init();
        this.saleComponent.Init();
        this.icon.tile = TextureMgr.instance().ItemSpt().GetTile(null);
        this.icon.useTile = true;
        this.reverseBg.alphaEnable = true;
        this.reverseBg.alpha = 0.7f;
        this.btnPeekInside.txt = Datas.getArString("Common.LookInside");
        this.turnover = new Turnover();
        this.turnover.init(null, this.reverseBg, true);
        this.nameFade = new Fade();
        this.nameFade.init(this.title, 0);
        this.desFade = new Fade();
        this.desFade.init(this.@description, 0);
        this.btnPeekFade = new Fade();
        this.btnPeekFade.init(this.btnPeekInside, 0);
        this.iconInforFade = new Fade();
        this.iconInforFade.init(this.inforIcon, 1);
        // Effects are grouped so a single playEffect or revertEffect call drives the background
        // turn and all four fades together.
        this.combination = new CombinationController(0);
        this.combination.add(this.turnover);
        this.combination.add(this.iconInforFade);
        this.combination.add(this.nameFade);
        this.combination.add(this.desFade);
        this.combination.add(this.btnPeekFade);
        this.btnPeekInside.OnClick = new System.Action(this.handlePeek);
        this.btnDetail.OnClick = new System.Action(this.handleDetail);
    }
    
    /// <summary>
    /// Created in Init and used by SetRowData, handleDetail and Update.
    /// </summary>
    private CombinationController combination;

    private void handlePeek()
    {
        // ChestDetail receives the item ID and category, with inShop set to true.
        Boo.Lang.Hash value = new Boo.Lang.Hash();
        value.Add("ID", this.ID);
        value.Add("Category", this.m_data["Category"]);
        value.Add("inShop", true);
        HashObject param = new HashObject(value);
        MenuMgr.instance.PushMenu("ChestDetail", param, "trans_pop");
    }

    /// <summary>
    /// Toggles this ID in the menu's selection set and plays or reverts the effects to match. A
    /// second click undoes the first.
    /// </summary>
    private void handleDetail()
    {
        InventoryMenu inventoryMenu = MenuMgr.instance.getMenu("InventoryMenu") as InventoryMenu;
        if (inventoryMenu.hasSelectedId(true, this.ID))
        {
            this.combination.revertEffect();
            inventoryMenu.delSelectedId(true, this.ID);
        }
        else
        {
            this.combination.playEffect();
            inventoryMenu.addSelectedId(true, this.ID);
        }
    }

    public override int Draw()
    {
        // Draw order sets the layering, so later items such as the frame, info icon and buttons
        // are painted over the icon and text. Everything is drawn relative to this row's rect.
        UnityEngine.GUI.BeginGroup(this.rect);
        this.title.Draw();
        this.saleComponent.Draw();
        this.owned.Draw();
        this.line.Draw();
        this.turnover.drawItems();
        this.nameFade.drawItems();
        this.desFade.drawItems();
        this.icon.Draw();
        this.sale.Draw();
        this.btnPeekFade.drawItems();
        this.frame.Draw();
        this.iconInforFade.drawItems();
        this.btnDetail.Draw();
        this.btnSelect.Draw();
        UnityEngine.GUI.EndGroup();
        return -1;
    }

    private void SetOwnedCnt(int cnt)
    {
        this.owned.txt = Datas.getArString("Common.Owned") + ": " + cnt;
    }

    public override void Update()
    {
        this.saleComponent.Update();
        this.combination.updateEffect();
        // Reacts only when the cut-sale state changes, so the notification is not sent every
        // frame.
        if (this.oldSaleState != this.saleComponent.isCutSale)
        {
            this.oldSaleState = this.saleComponent.isCutSale;
            this.sale.SetVisible(this.saleComponent.isShowSale);
            // Sends the category minus one. Mystery chests are forced to 5, so they report 4
            // whatever their stored category is.
            int num = _Global.INT32(this.m_data["Category"]);
            if (RuntimeServices.EqualityOperator(this.m_data["Category"], MyItems.Category.MystryChest))
            {
                num = 5;
            }
            MenuMgr.getInstance().sendNotification("updateDiscountInfo", num - 1);
        }
    }

    public override void InitContent()
    {
        this.icon.tips = Datas.getArString("itemDesc." + "i" + this.ID);
        long num = _Global.INT64(this.m_data["startTime"]);
        long num2 = _Global.INT64(this.m_data["endTime"]);
        if (RuntimeServices.EqualityOperator(this.m_data["Category"], MyItems.Category.MystryChest))
        {
            // A mystery chest with a zero salePrice gets start and end times of 0 instead of its
            // discount times.
            num = _Global.INT64((!RuntimeServices.EqualityOperator(this.m_data["salePrice"], 0)) ? this.m_data["discountStartTime"] : 0);
            num2 = _Global.INT64((!RuntimeServices.EqualityOperator(this.m_data["salePrice"], 0)) ? this.m_data["discountEndTime"] : 0);
        }
        // oldSaleState is set from the new data straight away, so Update does not treat the first
        // load as a change.
        this.saleComponent.setData(_Global.INT32(this.m_data["price"]), _Global.INT32(this.m_data["salePrice"]), num, num2, _Global.INT32(this.m_data["isShow"]));
        this.oldSaleState = this.saleComponent.isCutSale;
        this.sale.SetVisible(this.saleComponent.isShowSale);
        TextureMgr textureMgr = TextureMgr.instance();
        this.icon.tile.name = textureMgr.LoadTileNameOfItem(this.ID);
        // Only Chest and MystryChest items show the Look Inside button.
        if (!RuntimeServices.EqualityOperator(this.m_data["Category"], MyItems.Category.Chest) && !RuntimeServices.EqualityOperator(this.m_data["Category"], MyItems.Category.MystryChest))
        {
            this.btnPeekInside.SetVisible(false);
        }
        else
        {
            this.btnPeekInside.SetVisible(true);
        }
    }

    public override void UpdateData()
    {
        HashObject seed = GameMain.instance().getSeed();
        InventoryObj inventoryObj = this;
        object obj = seed["items"]["i" + this.ID];
        // The owned count falls back to 0 when the seed has no entry under "i" plus the ID.
        inventoryObj.SetOwnedCnt((obj != null) ? _Global.INT32(seed["items"]["i" + this.ID]) : 0);
    }

    public virtual int GetID()
    {
        return this.ID;
    }

    private void buyInventory()
    {
        Hashtable hashtable = null;
        // The request carries salePrice while the sale is active, and the normal price otherwise.
        if (this.saleComponent.isCutSale)
        {
            Boo.Lang.Hash value = new Boo.Lang.Hash();
            value.Add("iid", this.ID);
            value.Add("price", this.m_data["salePrice"]);
            hashtable = value;
        }
        else
        {
            Boo.Lang.Hash value2 = new Boo.Lang.Hash();
            value2.Add("iid", this.ID);
            value2.Add("price", this.m_data["price"]);
            hashtable = value2;
        }
        hashtable["tMayDropGear"] = this.m_data["tMayDropGear"];
        Shop.instance().BuyInventory(hashtable);
    }

    /// <summary>
    /// Coerces the row data to a Hashtable, then sets the ID, effect state, buy handler, owned
    /// count, description and title from it.
    /// </summary>
    public override void SetRowData(object data)
    {
        InventoryObj inventoryObj = this;
        object obj = data;
        if (!(data is Hashtable))
        {
            obj = RuntimeServices.Coerce(obj, typeof(Hashtable));
        }
        this.m_data = (Hashtable)obj;
        base.SetID(_Global.INT32(this.m_data["ID"]));
        InventoryMenu inventoryMenu = MenuMgr.instance.getMenu("InventoryMenu") as InventoryMenu;
        // State 1 or 0 puts the effects straight into the flipped or unflipped view that matches
        // this ID's selection, without playing an animation.
        if (inventoryMenu.hasSelectedId(true, this.ID))
        {
            this.combination.resetEffectState(1);
        }
        else
        {
            this.combination.resetEffectState(0);
        }
        this.btnSelect.OnClick = new System.Action(this.buyInventory);
        this.btnSelect.txt = Datas.getArString("Common.Buy");
        // Rows that carry a price take the owned count from MyItems. Rows without one use their
        // own Count field.
        if (this.m_data["price"] != null)
        {
            inventoryObj.SetOwnedCnt((int)MyItems.instance().countForItem(this.ID));
        }
        else
        {
            inventoryObj.SetOwnedCnt(_Global.INT32(this.m_data["Count"]));
        }
        // Mystery chests take their description and name from MystryChest and show the frame.
        // Chests use the Look Inside text, and other items use itemDesc and itemName entries keyed
        // by "i" plus the ID.
        if (RuntimeServices.EqualityOperator(this.m_data["Category"], MyItems.Category.MystryChest))
        {
            this.@description.txt = MystryChest.instance().GetChestDesc(this.ID);
            this.frame.SetVisible(true);
        }
        else
        {
            this.frame.SetVisible(false);
            if (RuntimeServices.EqualityOperator(this.m_data["Category"], MyItems.Category.Chest))
            {
                this.@description.txt = Datas.getArString("Common.LookInside");
            }
            else
            {
                this.@description.txt = Datas.getArString("itemDesc." + "i" + this.ID);
            }
        }
        if (RuntimeServices.EqualityOperator(this.m_data["Category"], MyItems.Category.MystryChest))
        {
            this.title.txt = MystryChest.instance().GetChestName(this.ID);
        }
        else
        {
            this.title.txt = Datas.getArString("itemName." + "i" + this.ID);
        }
        this.title.SetFont();
    }
}
