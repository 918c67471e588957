/*
 * Provides several unrelated UI pieces: a price widget, two keyboard-layout tables and a building
 * menu. SalePriceObj reads an item's category and its two prices in setItemId, then lays out and
 * styles its labels from them. Draw then uses the bSale flag and the label positions that
 * setItemId stored, so setItemId has to run before the prices display correctly. BuildMenu draws
 * its close button and building list, and sets the close button to call MenuMgr.PopMenu when the
 * menu is pushed.
 */
using System;
using System.Collections;
using Boo.Lang;
using UnityEngine;

[System.Serializable]
public class SalePriceObj : UIObject {
    /// <summary>
    /// the bottom DeleteLine to indicate the original price is abandanded.
    /// </summary>
    public Label l_del_line;
    /// <summary>
    /// the original price
    /// </summary>
    public Label l_original_price;
    public Label l_sale_price;
    /// <summary>
    /// Set only by setItemId and false until then, so Draw shows only the original price before any
    /// item is set.
    /// </summary>
    private bool bSale;

    public override int  Draw(){
        // A hidden object draws nothing, and Draw returns 0 on every path.
        if ( !visible ) return 0;
        // Inside the group, the label rects are offsets from this object's rect.
        GUI.BeginGroup( rect );

        l_original_price.Draw ();
        if( bSale  ) {
            l_del_line.Draw();
            l_sale_price.Draw ();
        }

        GUI.EndGroup();
        return 0;
    }

    public override void Init(){}

    
    public virtual void  setItemId( int itemId   )
    {
        // Item records are keyed by "i" plus the id, so id 42 looks up "i42".
        HashObject item =Datas.instance().itemlist()["i"+itemId  ];
        int category = _Global.INT32( item["category"] );

        // The true and false flags fetch the two prices that are compared below to decide whether
        // a sale exists.
        int original_price = Shop.instance().getPriceOfItem (category,itemId,true  );
        int sale_price = Shop.instance().getPriceOfItem (category,itemId,false );

        l_original_price.txt = "" + original_price;
        l_sale_price.txt = "" + sale_price;

        /// If no sale , hide the DeleteLine
        bSale = original_price!=sale_price;

        l_original_price.mystyle.normal.background = Resources.Load ("Textures/UI/icon/resource_icon_gems") as Texture2D;

        // gem icon join price component
        l_original_price.image = null;
        l_original_price.rect.width = 200;
        l_original_price.mystyle.padding.left = Constant.SalePrice.Text_OffsetX1;
        l_original_price.mystyle.overflow.right = -170;
        l_original_price.mystyle.alignment = TextAnchor.MiddleLeft;
        l_sale_price.mystyle.alignment = TextAnchor.MiddleLeft;

        /// Delete Logic
        l_del_line.rect.height = Constant.SalePrice.DeLine_Height;
        /// Set Position of the DeleteLine
        l_del_line.rect.y = l_original_price.rect.y + Constant.SalePrice.DeLine_OffsetY;
        l_del_line.rect.x = l_original_price.rect.x + Constant.SalePrice.DeLine_OffsetX;
        // With a sale, the original price shrinks and takes the sale label's active colour, and
        // the strike line's width follows its digit count: 7 gives Wid1, 85 gives Wid2 and 250
        // gives Wid3.
        if( bSale ) {
            l_original_price.mystyle.normal.textColor = l_sale_price.mystyle.active.textColor;
            l_original_price.font = FontSize.Small;

            /// Set DeleteLine Width
            if ( original_price < 10 )  l_del_line.rect.width = Constant.SalePrice.DeLine_Wid1;
            else if ( original_price < 100 ) l_del_line.rect.width = Constant.SalePrice.DeLine_Wid2;
            else l_del_line.rect.width = Constant.SalePrice.DeLine_Wid3;
        } else  {
            l_original_price.mystyle.normal.textColor = l_sale_price.mystyle.normal.textColor;
            l_original_price.font = FontSize.Middle;
        }
        // Puts the sale price on the same row as the original price, shifted right by a fixed
        // offset.
        l_sale_price.rect.x = l_original_price.rect.x + Constant.SalePrice.Text_OffsetX2;
        l_sale_price.rect.y = l_original_price.rect.y;
    }
}

[System.Serializable]
public class TemporaryKeyboard {
}

/// <summary>
/// 描述AndroidKeyboard的所有常量，
/// </summary>
[System.Serializable]
public class AndroidKeyboardConstant {
    [System.NonSerialized]
    public static Hashtable ASCII = new Hash {
        {"width","640"},
        {"height","200"},

        {"Keys", new Hash[]   {
                        new Hash   { {"name","q"},      {"image","q.png"},      {"x",""},{"y",""},{"width",""},{"height",""},{"text","Q"}},
                 }
        },
        {"image","keyboardbackground.png"},
    };

    /// <summary>
    /// 数字小键盘
    /// </summary>
    [System.NonSerialized]
    public static Hashtable NumberPad = new Hash{

    };

}


[System.Serializable]
public class BuildMenu : Menu {
    public Button btnBuild;
    
    public ScrollList buildingList;
    
    public BuildingItem buidingItem; 
    
    public override void  DrawItem()
    {
        btnClose.Draw ();
        buildingList.Draw ();
    }
    
    public override void  OnPush( object param  ){
	    base.OnPush( param );
        // Plain assignment replaces any earlier handler, so pushing the menu again does not stack
        // close actions.
        btnClose.OnClick = delegate(object clickParam) {
            MenuMgr.instance.PopMenu("");
        };
    }
}
