/*
 * Draws a knight's equipment figure: a body image, a hand layer, one gear item per slot placed at
 * KnightArmDestinations, a portrait, stat labels and detail buttons. Each Update reads
 * knight.Arms, and SwitchItem replaces a slot's item only when its Arm reference changed, then
 * refreshes the stats through DisplayChanged. drawSequence sets the order in which slots are
 * synced and drawn, and draws the hand right after the sword slot. While the tutorial is
 * unfinished, blank placeholder items are drawn under the real ones and can be mapped to them with
 * GetMatchItem. Assigning a different knight disposes all slot items so the next Update rebuilds
 * them.
 */
using System;

[Serializable]
public class KnightPanel : UIObject
{
    // some labels to setting background
    public Label nakedKnight;
    public Label hand;
    /// <summary>
    /// Indexed by slot position, the same index used for items; the sword's slot is
    /// Constant.ArmType.Sword - 1.
    /// </summary>
    public UnityEngine.Rect[] KnightArmDestinations;
    /// <summary>
    /// Per-slot touch area, copied into an item's SensingArea whenever SwitchItem creates that
    /// item.
    /// </summary>
    public UnityEngine.Rect[] KnightArmSensingArea;
    public Label photo;
    public Label level;
    public Label attack;
    public Label life;
    public Label leveltxt;
    public Label attacktxt;
    public Label lifetxt;
    public Button detail;
    // TroopLimit 武将加兵限数
    public Label troop;
    public Label troopTxt;
    private Knight knight;
    /// <summary>
    /// Maps a draw step to a slot index.
    /// </summary>
    private int[] drawSequence;
    /// <summary>
    /// Indexed by draw step, not by slot: transitItems[i] is the placeholder for slot
    /// drawSequence[i].
    /// </summary>
    private GearScrollViewItem[] transitItems;
    private GearScrollViewItem[] items;
    public Button detailButton_back;






    void  InitItems()
    {
        // One entry per arm category; a null entry means the slot is empty.
        items = new GearScrollViewItem[Constant.Gear.ArmCategoryNumber];
    }

    void  UpdateItems()
    {
    }

    /// <summary>
    /// Walks slots in drawSequence order, reading drawSequence at every index of items, so
    /// drawSequence needs at least items.Length entries. With {1, 0, 4, 2, 3}, slot 1 is drawn
    /// first and slot 3 last, so later slots overlap earlier ones.
    /// </summary>
    void  DrawItems()
    {
        if(null == items) items = new GearScrollViewItem[Constant.Gear.ArmCategoryNumber];   
        for (int i=0;i<items.Length;i++)
        {
            int position;
            position = drawSequence[i];
            if(items[position] == null)
            {
                // The hand is drawn right after the sword slot whether or not that slot holds an
                // item, so it appears over the sword and under every slot drawn later.
                if(position == Constant.ArmType.Sword - 1)
                    DrawHand();
                continue;
            }
            else if(items[position] != null)
            {
                // The rect is reset from the destination every frame, so any change to
                // KnightArmDestinations takes effect on the next Draw.
                items[position].SetRect(KnightArmDestinations[position]);
                items[position].Draw();
            }

            if(position == Constant.ArmType.Sword - 1)
                DrawHand();
        }
    }



    // Switch the specify item in array
    void  SwitchItem(int position,Arm arm)
    {
        // Positions outside the slot range are ignored.
        if(position < 0 || position >= items.Length) return;
        
        if(null == items) items = new GearScrollViewItem[Constant.Gear.ArmCategoryNumber];
        // if switch to null(discard current item)
        if(arm == null)
        {
            // Stats are refreshed only if an item was actually removed; clearing an empty slot
            // changes nothing.
            if(items[position] != null)
            {
                items[position].OnPopOver();
                
                DisplayChanged(knight);
            }

            items[position] = null;
        }
        else
        {
            // create a new item
            if(items[position] == null)
                items[position] = GearItems.Instance().CreateKnightArmItem(arm);
            else
            {
                // never mind let it go on
                if(items[position].TheArm == arm)
                    return;
                
                // If the slot holds the same Arm reference, the method returns early, so the
                // per-frame UpdateKnight does not rebuild items. A different Arm disposes the old
                // item before its replacement is created.
                items[position].OnPopOver();
                
                items[position] = GearItems.Instance().CreateKnightArmItem(arm);
                 
            }

            // init arm sensing area
            if(null != KnightArmSensingArea && null != items && items[position] != null && KnightArmSensingArea.Length>position && position>=0)
                items[position].SensingArea = KnightArmSensingArea[position];
            
            // DisplayChanged uses the knight field, so stats follow the panel's current knight.
            DisplayChanged(knight);
        }
    }

    // kill the items when changing knight.
    void  DestroyItem()
    {
        // Disposes each item and nulls its slot, so the next UpdateKnight recreates every slot
        // from the knight's arms.
        if(null == items) items = new GearScrollViewItem[Constant.Gear.ArmCategoryNumber];
        for (int i=0;i<items.Length;i++) 
        {
            if(items[i] == null)
            {
                continue;
            }
            items[i].OnPopOver();
            items[i] =null;
        }
    }
    /// <summary>
    /// In the setter, stats are shown for the new knight first. OnKnightChanged still sees the old
    /// knight in the field and disposes items only if the reference differs; only then is the field
    /// assigned.
    /// </summary>
    public virtual Knight TheKnight
    {
        get
        {
            return knight;
        }
        set
        {
            DisplayChanged(value);
            
            OnKnightChanged(knight, value);
            
            knight = value;
        }
    }


    // Changed the display according to knight .
    void  DisplayChanged(Knight knight)
    {
        // The portrait tile is picked from the knight's name together with the current city order.
        int cityOrder = GameMain.instance().getCurCityOrder();
        photo.useTile = true;
        photo.tile = TextureMgr.instance().GeneralSpt().GetTile(General.getGeneralTextureName(knight.Name, cityOrder));

        // The text labels are optional in the layout, so each is null-checked; prefixing with ""
        // turns the number into a string.
        if (leveltxt != null) leveltxt.txt = "" + GearManager.Instance().GetKnightLevel(knight);
        if (attacktxt != null) attacktxt.txt = "" + GearManager.Instance().GetShowKnightAttack(knight);
        if (lifetxt != null) lifetxt.txt = "" + GearManager.Instance().GetShowKnightLife(knight);
        if (troopTxt != null) troopTxt.txt = "" + GearManager.Instance().GetKnightTroop(knight);
    }

    void  OnKnightChanged(Knight o, Knight n)
    {
        if(o == n)
            return;
    
        DestroyItem();
    }






    /// <summary>
    /// Both this button and detailButton_back open the same KnightInformationPopMenu through
    /// ClickDetail.
    /// </summary>
    void  InitDetail()
    {
        if (detail == null)
            return;
        detail.Init();
        detail.txt = Datas.getArString("Gear.CheckDetailBtn");
        detail.setNorAndActBG("button_blue", "button_blue_down");
        detail.OnClick = new System.Action(ClickDetail);
    }

    void  ClickDetail()
    {

        MenuMgr.instance.PushMenu("KnightInformationPopMenu", null, "trans_pop");

    }
    /// <summary>
    /// Order matters: InitNullTransitItems reads drawSequence and KnightArmDestinations, so
    /// InitDrawSequence must run first. Destinations are not computed here because
    /// InitKnightArmDestinations is empty, so they come from the serialized field.
    /// </summary>
    public override void Init()
    {
        InitNakedNight();
        InitKnightArmDestinations();
        InitDrawSequence();
        InitLabels();
        InitDetail();
        InitItems();
        InitNullTransitItems();
        InitBackForwardButton();

    }

    void  InitLabels()
    {
        level.mystyle.normal.background = ItemPropertyKind.GetTextureByKind(Constant.ItemPropType.Level);
        attack.mystyle.normal.background = ItemPropertyKind.GetTextureByKind(Constant.ItemPropType.Attack);
        life.mystyle.normal.background = ItemPropertyKind.GetTextureByKind(Constant.ItemPropType.Life);
        if (troop != null)troop.mystyle.normal.background = ItemPropertyKind.GetTextureByKind(Constant.ItemPropType.Troops);
        leveltxt.setBackground("Black_Gradients", TextureType.DECORATION);
        attacktxt.setBackground("Black_Gradients", TextureType.DECORATION);
        lifetxt.setBackground("Black_Gradients", TextureType.DECORATION);
        if (troopTxt != null) troopTxt.setBackground("Black_Gradients", TextureType.DECORATION);
    }


    void  InitDrawSequence()
    {
        drawSequence = new int[5]{1, 0, 4, 2, 3};
    }

    void  InitNakedNight()
    {
        nakedKnight.Init();
        hand.Init();
        
        // SetImage returns a Label that replaces the field, so the references initialized just
        // above may be swapped out.
        hand = GearManager.Instance().SetImage(hand, "Hand");
        nakedKnight = GearManager.Instance().SetImage(nakedKnight, "body");
    }

    void  InitKnightArmDestinations()
    {
    }
    public virtual UnityEngine.Rect[] Destinations
    {
        get
        {
            return KnightArmDestinations;
        }
    }
    public override void Update()
    {
        // UpdateItems is empty, so the per-frame work is syncing slots with the knight's arms and
        // updating the back button.
        UpdateItems();
        
        UpdateKnight();
        
        UpdateBackForwardButton();
    }

    // there is only few graphics composite the knight , the sequence 
    // is a bit important
    public override int Draw()
    {
        // Layering runs from the body, through the tutorial placeholders, to the items with the
        // hand, then the stat text and icons and finally the buttons, all relative to rect.
        if(!visible) return 0;

        UnityEngine.GUI.BeginGroup(rect);

        nakedKnight.Draw();

        DrawNullTransitItems();

        DrawItems();

        leveltxt.Draw();
        attacktxt.Draw();
        lifetxt.Draw();
        photo.Draw();
        level.Draw();
        attack.Draw();
        life.Draw();
        if (troop != null)troop.Draw();
        if (troopTxt != null) troopTxt.Draw();
        if (detail != null) detail.Draw();
        DrawBackForwardButton();
        UnityEngine.GUI.EndGroup();

        return 0;
    }

    public virtual void DrawHand() {
        hand.Draw();
    }

    void  UpdateKnight()
    {
        // With no knight the existing items are left unchanged.
        if(knight == null) return;
        
        Arm[] arms = knight.Arms;
        
        int cnt = arms.Length;
        
        // Runs one step per arm, indexing arms by slot through drawSequence: with five arms, step
        // 0 syncs slot 1 from arms[1], and step 1 syncs slot 0 from arms[0].
        for(int i = 0; i < cnt; i++) { SwitchItem(drawSequence[i], arms[drawSequence[i]]); }
    }

    void  InitNullTransitItems()
    {
        // Placeholders are built only while the tutorial is unfinished; otherwise transitItems
        // stays null. The loop always takes five entries, one blank item per slot, and positions
        // each one once at its slot's destination.
        if (!NewFteMgr.Instance().IsAllFteCompleted)        
        {
            transitItems = new GearScrollViewItem[drawSequence.Length];
            GearItems.Instance().InitBlankItems();
            for(int i = 0; i< 5; i++)
            {
                int position;
                position = drawSequence[i];
                transitItems[i] = GearItems.Instance().BlankArmItem[position];
                transitItems[i].SetRect(KnightArmDestinations[position]);
            }
        }
    }

    /// <summary>
    /// Matches by reference, so only the exact placeholder instances built in InitNullTransitItems
    /// count.
    /// </summary>
    public virtual bool CheckIsNullTransitItem(GearScrollViewItem item)
    {
        if(transitItems!=null)
        {
            for(int i=0; i<5; i++)
            {
                if(transitItems[i] == item)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Finding the placeholder at step i returns the real item in slot drawSequence[i]. The result
    /// is null if the item is not a placeholder or that slot is empty.
    /// </summary>
    public virtual GearScrollViewItem GetMatchItem(GearScrollViewItem fteNullItem)
    {
        if(transitItems!=null && items!=null)
        {
            for(int i=0; i<5; i++)
            {
                if(transitItems[i] == fteNullItem)
                {
                    return items[drawSequence[i]];
                }
            }
        }
        return null;
    }
  
    /// <summary>
    /// Disposes all five placeholders and drops the array, so CheckIsNullTransitItem and
    /// GetMatchItem then return false and null.
    /// </summary>
    void  DestroyNullTransitItems()
    {       
        if(transitItems!=null)
        {
            for(int i=0; i<5; i++)
                transitItems[i].OnPopOver();
        }
        transitItems = null;
    }

    void  DrawNullTransitItems()
    {
        // Checks the tutorial flag again each frame and iterates transitItems, which was only
        // built if the flag was unset during Init.
        if (!NewFteMgr.Instance().IsAllFteCompleted)        
        {
            foreach (GearScrollViewItem item in transitItems) { item.Draw(); }
        }
    }

    public virtual void SetUIData(object data)
    {
        // Any value that is not a Knight is passed on as null.
        TheKnight = data as Knight;
    }

    public override void OnPopOver()
    {   
        // Releases the child labels, the slot items and the placeholders, then the panel itself.
        nakedKnight.OnPopOver();
        hand.OnPopOver();
        photo.OnPopOver();
        level.OnPopOver();
        attack.OnPopOver();
        life.OnPopOver();
        leveltxt.OnPopOver();
        attacktxt.OnPopOver();
        lifetxt.OnPopOver();
        DestroyItem();
        
        DestroyNullTransitItems();
        TryDestroy(this);
    }
    
#region detailButton
    // handle detail button
    void  InitBackForwardButton()
    {
				// The back button is optional and opens the same menu as the detail button.
				if (detailButton_back == null)
						return;
				detailButton_back.Init();
        detailButton_back.OnClick = new System.Action(ClickDetail);
    }
    // handle detail button
    void  UpdateBackForwardButton()
    {
				if (detailButton_back == null)
						return;
				detailButton_back.Update();
    }
    void  DrawBackForwardButton()
    {
				if (detailButton_back == null)
						return;
				detailButton_back.Draw();
    }
#endregion detailButton
}
