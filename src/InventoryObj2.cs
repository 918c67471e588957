/*
 * Shows one owned-item row of the inventory list, with icon, title, owned count, description, a
 * countdown of time left, a use button and a flip-and-fade effect that the detail button toggles.
 * Init must run first, because it creates the combination controller that SetRowData, Update and
 * handleDetail all call. SetRowData binds an InventoryInfo and sets the ID, count, selection
 * state, use-button handler, description and chest frame. InitContent reads m_data for the
 * category, so it depends on SetRowData having run. Selection lives in InventoryMenu's owned-item
 * set, passed as false, so a rebound row can restore its flipped state from it.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityScript.Lang;
using Boo.Lang;

[Serializable]
public class InventoryObj2 : ListItem
{
    public Label owned;
    public Label salePrice;
    public SimpleLabel line;
    public Button btnDetail;
    public Label frame;
    public Button btnPeekInside;
    public Label inforIcon;
    public Label reverseBg;
    public Label countDown;
    private bool bSale;
    /// <summary>
    /// The row's bound data, null until SetRowData runs. UpdateData and isUseOutListItem check for
    /// null, but the other members read it directly.
    /// </summary>
    private InventoryInfo m_data;
    private Rotate rotateEffect;
    private Fade fadeEffect;
    private Move moveEffect;
    private Scale scaleEffect;
    private Turnover turnover;
    private Fade nameFade;
    private Fade desFade;
    private Fade iconInforFade;
    private Fade btnPeekFade;
    public InventoryObj2()
    {
    }
    /// <summary>
    /// Created in Init. Every call on it before Init would hit a null reference.
    /// </summary>
    private CombinationController combination;

    /// <summary>
    /// The turnover and four fades go into one controller, so a single playEffect or revertEffect
    /// drives them all. The info-icon fade is initialised with 1 and the title, description and
    /// peek-button fades with 0.
    /// </summary>
    public override void Init()
    {
        this.icon.tile = TextureMgr.instance().ItemSpt().GetTile(null);
        this.icon.useTile = true;
        this.reverseBg.alphaEnable = true;                                                            
        this.reverseBg.alpha = .7f;
        this.btnDetail.OnClick = new System.Action(this.handleDetail);
        this.btnPeekInside.OnClick = new System.Action(this.handlePeekInside);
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
        this.combination = new CombinationController(0);
        this.combination.add(this.turnover);
        this.combination.add(this.iconInforFade);
        this.combination.add(this.nameFade);
        this.combination.add(this.desFade);
        this.combination.add(this.btnPeekFade);
        
        this.title.SetFont(FontSize.NORMAL, FontType.DEFAULT_FONT);
        this.countDown.SetFont(FontSize.SMALL, FontType.DEFAULT_FONT);
        this.countDown.SetNormalTxtColor(FontColor.ORANGE);
    }

    /// <summary>
    /// Items paint in call order, so the countdown is drawn last and appears above both buttons.
    /// </summary>
    public override int Draw()
    {
        UnityEngine.GUI.BeginGroup(this.rect);
        this.title.Draw();
        this.owned.Draw();
        this.line.Draw();
        this.turnover.drawItems();
        this.nameFade.drawItems();
        this.desFade.drawItems();
        this.icon.Draw();
        this.btnPeekFade.drawItems();
        this.frame.Draw();
        this.iconInforFade.drawItems();
        this.btnDetail.Draw();
        this.btnSelect.Draw();
        this.countDown.Draw();
        UnityEngine.GUI.EndGroup();
        return -1;
    }

    /// <summary>
    /// Always false.
    /// </summary>
    public virtual bool isEffectOver()
    {
        return false;
    }

    /// <summary>
    /// No space follows the colon. A count of 3 shows the localized owned text followed by ":3".
    /// </summary>
    public virtual void SetOwnedCnt(int cnt)
    {
        this.owned.txt = Datas.getArString("Common.Owned") + ":" + cnt;
    }

    public override void Update()
    {
        // The countdown is recomputed every frame.
        this.priv_updateLessTime();
        this.combination.updateEffect();
    }

    public override void InitContent()
    {
        TextureMgr textureMgr = TextureMgr.instance();
        this.icon.tile.name = textureMgr.LoadTileNameOfItem(this.ID);
        // Mystery chests take their name from MystryChest, and level chests format their name with
        // the chest's level. Every other item looks up "itemName.i" plus its ID, so ID 1200 reads
        // "itemName.i1200".
        if(this.m_data.category == MyItems.Category.MystryChest)
        {
            this.title.txt = MystryChest.instance().GetChestName(this.ID);
        }
        else if(this.m_data.category == MyItems.Category.LevelChest)
        {
            // Level-chest title and description are formatted with the chest's level.
            this.title.txt = Datas.getArString("Common.LevelChestName", (UnityScript.Lang.Array)new int[] { MystryChest.instance().GetLevelOfChest(this.ID) });
        }
        else
        {
            this.title.txt = Datas.getArString("itemName." + "i" + this.ID);
        }
    }

    /// <summary>
    /// The controller's effect state and the menu's stored selection are flipped together.
    /// SetRowData later rebuilds the effect state from that stored selection alone.
    /// </summary>
    private void handleDetail()
    {
        InventoryMenu inventoryMenu = MenuMgr.instance.getMenu("InventoryMenu") as InventoryMenu;
        if (inventoryMenu.hasSelectedId(false, this.ID))
        {
            this.combination.revertEffect();
            inventoryMenu.delSelectedId(false, this.ID);
        }
        else
        {
            this.combination.playEffect();
            inventoryMenu.addSelectedId(false, this.ID);
        }
    }

    private void handlePeekInside()
    {
        Boo.Lang.Hash value = new Boo.Lang.Hash();
        value.Add("ID", this.ID);
        value.Add("Category", this.m_data.category);
        value.Add("inShop", false);
        HashObject param = new HashObject(value);
        MenuMgr.instance.PushMenu("ChestDetail", param, "trans_pop");
        // The countdown is refreshed right after opening the chest detail menu.
        this.priv_updateLessTime();
    }

    /// <summary>
    /// Time left is read from MyItems on each call. For example, 0 keeps the countdown visible, and
    /// if the formatter returns empty text the row shows "0s".
    /// </summary>
    private void priv_updateLessTime()
    {
        MyItems instance = MyItems.instance();
        int timerLess = instance.GetItemTimeLeft(this.ID);
        // A negative time left hides the countdown. If the formatter returns an empty string, "0s"
        // is shown instead.
        if (timerLess < 0)
        {
            this.countDown.SetVisible(false);
        }
        else
        {
            this.countDown.SetVisible(true);
            this.countDown.txt = _Global.timeFormatShortStr(timerLess, true);
            if (this.countDown.txt == string.Empty)
            {
                this.countDown.txt = "0s";
            }
        }
    }

    public override void UpdateData()
    {
        // Returns quietly until SetRowData has supplied data.
        if (this.m_data == null)
        {
            return;
        }
        HashObject seed = GameMain.instance().getSeed();
        // The count comes from the bound data's quant, so it reflects the data last passed to
        // SetRowData.
        this.SetOwnedCnt(this.m_data.quant);
    }

    public virtual bool isUseOutListItem()
    {
        // True only when data is present and the quantity is exactly 0. Null data gives false.
        return ((RuntimeServices.EqualityOperator(this.m_data, null) || this.m_data.quant != 0) ? 0 : 1) != 0;
    }

    public override void SetRowData(object data)
    {
        // data must be an InventoryInfo. Anything else leaves m_data null and the next line
        // throws.
        this.m_data = (data as InventoryInfo);
        // The ID is set first because the selection lookup, the click parameter and the chest
        // lookups below all read this.ID.
        base.SetID(this.m_data.id);
        this.SetOwnedCnt(this.m_data.quant);
        InventoryMenu inventoryMenu = MenuMgr.instance.getMenu("InventoryMenu") as InventoryMenu;
        // False selects the owned-item selection set, matching handleDetail.
        if (inventoryMenu.hasSelectedId(false, this.ID))
        {
            this.combination.resetEffectState(1);
        }
        else
        {
            this.combination.resetEffectState(0);
        }
        // The handler reads "iid" from the Hashtable assigned to clickParam below, so the two must
        // stay in step.
        this.btnSelect.OnClick = new System.Action<object>(delegate(object param)
        {
            int itemId = _Global.INT32((param as Hashtable)["iid"]);
            MyItems.instance().Use(itemId);
        });
        this.btnSelect.txt = Datas.getArString("Common.Use_button");
        this.bSale = false;
        // The use button shows only for items flagged as usable from the list.
        if (!this.m_data.useInList)
        {
            this.btnSelect.SetVisible(false);
        }
        else
        {
            this.btnSelect.SetVisible(true);
        }
        Button button = this.btnSelect;
        Boo.Lang.Hash value = new Boo.Lang.Hash();
        value.Add("iid", this.ID);
        // The row itself is stored with the ID, although the handler above reads only "iid".
        value.Add("itemPtr", this);
        button.clickParam = value;
        // The peek button starts visible and is hidden only for rows that are not any kind of
        // chest.
        this.btnPeekInside.SetVisible(true);
        // Mystery and level chests show the frame, and a plain chest keeps the peek button without
        // a frame. Any other category uses the bound description and hides both.
        if (this.m_data.category == MyItems.Category.MystryChest)
        {
            this.@description.txt = MystryChest.instance().GetChestDesc(this.ID);
            this.frame.SetVisible(true);
        }
        else if(this.m_data.category == MyItems.Category.LevelChest)
        {
            this.@description.txt = Datas.getArString("Common.LevelChestDesc", (UnityScript.Lang.Array)new int[] { MystryChest.instance().GetLevelOfChest(this.ID) });
            this.frame.SetVisible(true);
        }
        else
        {
            if (this.m_data.category == MyItems.Category.Chest)
            {
                this.@description.txt = Datas.getArString("Common.LookInside");
            }
            else
            {
                this.@description.txt = this.m_data.description;
                this.btnPeekInside.SetVisible(false);
            }
            this.frame.SetVisible(false);
        }
        // The countdown is set on bind so a rebound row never shows the previous item's time.
        this.priv_updateLessTime();
    }
}
