/*
 * Shows one inventory entry in the treasure list with its localized name, owned quantity and icon.
 * SetRowData expects an InventoryInfo, and only treasure-chest items show a Use button; clicking
 * it asks Treasure to open the chest popup for that item's id.
 */
using System;
using UnityEngine;


[Serializable]
public class TreasureItem : ListItem
{
	private InventoryInfo data ;

	public Label numberLabel ;

	public Label line;
	
	public ItemPic iconPic;

	public override void Init ()
	{
		numberLabel.Init() ;
		title.Init();
		description.Init();
		btnSelect.Init();
		line.Init();
		line.setBackground("between line_list_small",TextureType.DECORATION);
		iconPic.Init() ;
		btnSelect.OnClick = new Action(handleClick);
	}

	void handleClick()
	{
		Treasure.getInstance().openTreasurePopmenu (0, 0, data.id, null);
	}
	
	public override int Draw ()
	{		
		GUI.BeginGroup (rect);
		title.Draw ();
		description.Draw ();
		numberLabel.Draw() ;
		btnSelect.Draw ();
		line.Draw();
		iconPic.Draw();
		GUI.EndGroup();		
		return 0;
	}
	
	public override void SetRowData(object _data)
	{
		data = _data as InventoryInfo;
		// Chest items get a generic open-chest description, while other items show their own
		// description and have their button hidden.
		if(data.category == MyItems.Category.TreasureChest)
		{
			btnSelect.SetVisible(true) ;
			description.txt = global::Datas.getArString("Common.OpenTreasureChest");
		}
		else
		{			
			btnSelect.SetVisible(false) ;
			description.txt = global::Datas.getArString("itemDesc.i"+ data.id) ;	
		}
		title.SetFont(EasyFontTextMesh.FontSize.FONT_32,EasyFontTextMesh.FontType.ZIHUN); 
		title.txt =global::Datas.getArString("itemName.i"+ data.id); 
		numberLabel.txt =global::Datas.getArString("Common.Owned") + ": "+ data.quant;
		btnSelect.txt =global::Datas.getArString("Common.Use_button");
		iconPic.SetId(data.id) ;
	}
}
