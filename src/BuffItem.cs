/*
 * Holds one shop buff entry: its id, type, localized name and description, owned count, and price
 * and time data copied from the shop item for a given category. parseBuffItem fills every field;
 * the icon name and the string keys are built from the id, so id 12 gives "i12".
 */
using System;
using System.Collections;

using UnityScript.Lang;
[Serializable]
public class BuffItem
{
	public int id;
    public int type;
    public string sub_icon;
    public string sub_des;
    public string sub_name;
    public int sub_owned;
    public int sub_price;
    public int sub_salePrice;
    public long startTime;
    public long endTime;
    public int isShow;

    
    /// <summary>
    /// Reads price, salePrice, startTime, endTime and isShow from the Shop item found by category
    /// and id.
    /// </summary>
    public virtual void parseBuffItem(int buffType, int Id,int shopCategory)
    {
        id=Id;
        type=buffType;
        sub_icon = "i"+id;
        sub_des=Datas.getArString("itemDesc.i"+id);
        sub_name=Datas.getArString("itemName.i"+id);
        sub_owned=getItemCount(id);
        Hashtable item=Shop.instance().getItem(shopCategory,id);
        sub_price=(int)item["price"];
        sub_salePrice=(int)item["salePrice"];
        startTime=_Global.INT64(item["startTime"]);
        endTime=_Global.INT64(item["endTime"]);
        isShow=(int)item["isShow"];
    }
    /// <summary>
    /// Returns 0 when the seed's items table has no "i" + id entry.
    /// </summary>
    private int getItemCount(int id)
    {
    	HashObject seed=GameMain.instance().getSeed();
    	return seed["items"]["i"+id]==null?0:_Global.INT32(seed["items"]["i"+id]);
    }
}
