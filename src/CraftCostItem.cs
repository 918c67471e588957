/*
 * Renders one row of a craft's item cost: the item picture, its bold name, an owned/required count
 * and a right or wrong mark placed just after the name.
 */
using System;
using UnityEngine;

[System.Serializable]
public class CraftCostItem : ListItem
{
	public Label l_name;
	public Label l_right;
	public Label l_wrong;
	public Label l_Owned;
	public Label l_line;
	
	public ItemPic itemPic;
	
	private HashObject m_data;
	
	public override void Init()
	{
		base.Init();
	}
	
	public override int Draw()
	{
		GUI.BeginGroup(rect);
		itemPic.Draw();
		l_name.Draw();
		l_right.Draw();
		l_wrong.Draw();
		l_line.Draw();
		l_Owned.Draw();
		
		GUI.EndGroup();
		return 0;
	}
	
	/// <summary>
	/// data must be a HashObject with "id" and "num". Font and text are set before GetWidth, so the
	/// marks land 10 pixels past the measured name. Example: owning 3 of a required 5 shows "…:
	/// 3/5" with the wrong mark; owning 5 or more shows the right mark.
	/// </summary>
	public override void SetRowData(object data)
	{
		m_data = data as HashObject;
		
		int item_id = _Global.INT32( m_data["id"] );
		int require_num = _Global.INT32( m_data["num"] );
		int owened_num = (int)MyItems.instance().countForItem( item_id );

		l_name.SetFont(FontSize.Small,FontType.Bold);
		l_name.txt = Datas.getArString("itemName.i" + item_id );
		itemPic.SetId(item_id);
		
		l_Owned.txt = Datas.getArString("Common.Owned")+": "+owened_num+"/"+require_num;
		
		float name_width = l_name.GetWidth();
		l_right.rect.x =  l_name.rect.x + name_width + 10;
		l_wrong.rect.x = l_right.rect.x;

		l_right.SetVisible( owened_num >= require_num );
		l_wrong.SetVisible( owened_num < require_num );
	}


}
