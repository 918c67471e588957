/*
 * Shows one quest reward as an icon and a caption inside a GUI group. setData chooses a sprite
 * sheet and tile name from the reward type, and builds the caption from the reward's name and
 * count.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime.DynamicDispatching;

[Serializable]
public class QuestRewardItem : UIObject
{
    public Label icon;
    public Label itemName;

    public override int Draw()
    {
        // BeginGroup makes the icon and name rects relative to this item's rect.
        GUI.BeginGroup(rect);
        icon.Draw();
        itemName.Draw();
        GUI.EndGroup();

        return 0;
    }

    public virtual void setData(object _data)
    {
        Quests.DataReward data = _data as Quests.DataReward;
        var t2d = default(Texture2D);
        var tileSprite = default(TileSprite);
        string textName = null;
        // The tile name depends on the type: a unit with id 3 uses "ui_3". Any other type leaves
        // tileSprite null, so the icon keeps its previous tile.
        switch (data.type)
        {
            case "resource":
                 tileSprite = TextureMgr.instance().ElseIconSpt();
                textName = Boo.Lang.Runtime.RuntimeServices.op_Addition("icon_rec", data.id);
                break;

            case "unit":
                tileSprite = TextureMgr.instance().UnitSpt();
                textName = Boo.Lang.Runtime.RuntimeServices.op_Addition("ui_", data.id);
                break;
            case "item":
                tileSprite = TextureMgr.instance().ItemSpt();
                textName = Boo.Lang.Runtime.RuntimeServices.op_Addition("i", data.id);
                break;
            default:
                break;
        }
        if (tileSprite != null)
        {
            icon.useTile = true;
            icon.tile = tileSprite.GetTile(textName);
        }

        // A count other than 1 gives "Name 5", while a count of 1 gives "1-Name".
        if (data.count != 1)
            itemName.txt = Boo.Lang.Runtime.RuntimeServices.op_Addition(data.name + " ", data.count);
        else
            itemName.txt = Boo.Lang.Runtime.RuntimeServices.op_Addition(data.count + "-", data.name);
    }
}
