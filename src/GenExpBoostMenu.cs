/*
 * Pop-up listing the experience items that can be used on one knight, whose id arrives as "kid" in
 * the pushed Hashtable. OnPush clears the list and stores the parameter. If the shop reports stale
 * data it reloads that data first, then resetDisplay builds the rows. The rows are three fixed
 * items, then owned items 2201–2210 and owned shop-priced items 2300–2350 under a level cap. Each
 * row uses the keys that GenExpBoostItem.SetRowData reads.
 */
using UnityEngine;
using System.Collections;
using UnityScript.Lang;

[System.Serializable]
public class GenExpBoostMenu : PopMenu {
	
	public Label lineLabel;
	public ScrollList listView;
	public GenExpBoostItem genExpBoostItem;
	
	private Hashtable hash;
	/// <summary>
	/// These three are listed even when none are owned, so their rows offer buy-and-use.
	/// </summary>
	private int[] itemIds = {361, 362, 363};
	private int GENERAL_LEVEL_UP1_START = 2201;
	private int GENERAL_LEVEL_UP1_END = 2210;
	private int GENERAL_LEVEL_UP1_COMPARE_MINUS = 2200;
	
	private int GENERAL_LEVEL_ITEM_MIN_ID = 2300;
	private int GENERAL_LEVEL_ITEM_MAX_ID = 2350;
	private int GENERAL_LEVEL_COMPARE_MINUS = 2100;
	
	public override void Init() {
		base.Init();
		listView.Init(genExpBoostItem);
		title.txt = Datas.getArString("Generals.Experience");
	}
	
	public override void DrawItem() {
		lineLabel.Draw();
		
		listView.Draw();
	}
	
	public override void Update() {
		listView.Update();
	}
	
	private void resetDisplay() {
	
		Array list = new Array();
		int count = 0;
		
		HashObject shop_itemList = Datas.instance().itemlist();
		
		Hashtable dataitem = null;
		for (int i = 0; i < itemIds.Length; ++i) {
			count = (int)MyItems.instance().countForItem(itemIds[i]);
			dataitem = Shop.instance().getItem(Shop.ATTACK, itemIds[i]);
			list.Push(new Hashtable {
				{"itemId", itemIds[i]},
				{"itemName", Datas.getArString("itemName.i" + itemIds[i])},
				{"desc", Datas.getArString("itemDesc.i" + itemIds[i])},
				{"item", dataitem},
				{"count", count},
				{"kid", hash["kid"]},
			});
		}
		
		// The knight level is read from the seed under the current city and the key "knt" plus
		// kid.
		int genLevel = _Global.INT32(GameMain.instance().getSeed()["knights"]["city" + GameMain.instance().getCurCityId()]["knt" + hash["kid"]]["knightLevel"]);
		for (int index = GENERAL_LEVEL_UP1_START; index <= GENERAL_LEVEL_UP1_END; index++)
		{			
			count = (int)MyItems.instance().countForItem(index);
			dataitem = Shop.instance().getItem(Shop.ATTACK, index);
			// The cap is (index − 2200) × 5 + 200, so 2203 gives 215; a knight at 215 or higher
			// skips it, as does any unowned item.
			if(count == 0 || genLevel >= (index-GENERAL_LEVEL_UP1_COMPARE_MINUS)*5 + 200)
				continue;
			list.Push(new Hashtable {
				{"itemId", index},
				{"itemName", Datas.getArString("itemName.i" + index)},
				{"desc", Datas.getArString("itemDesc.i" + index)},
				{"item", dataitem},
				{"count", count},
				{"kid", hash["kid"]},
			});
		}
		
		for (int id = GENERAL_LEVEL_ITEM_MIN_ID; id <= GENERAL_LEVEL_ITEM_MAX_ID; id++)
		{
			// Here the cap is id − 2100, so 2320 gives 220; the id also needs a shop entry with a
			// price.
			if((object)shop_itemList["i" + id] == null || (object)shop_itemList["i" + id]["price"] == null || genLevel >= id - GENERAL_LEVEL_COMPARE_MINUS)
				continue;
			count = (int)MyItems.instance().countForItem(id);
			dataitem = Shop.instance().getItem(Shop.ATTACK, id);
			if(count == 0)
				continue;
			list.Push(new Hashtable {
				{"itemId", id},
				{"itemName", Datas.getArString("itemName.i" + id)},
				{"desc", Datas.getArString("itemDesc.i" + id)},
				{"item", dataitem},
				{"count", count},
				{"kid", hash["kid"]},
			});
		}
		
		listView.SetData(list);
		listView.ResetPos();
		
		// Layout is reset after the new rows are set.
		base.resetLayout();
	}
	
	public override void OnPush(object p) {
		listView.Clear();
		hash = p as Hashtable;
		if (Shop.instance().updateShop)
		{
			// resetDisplay runs as the callback, so rows are built only after the shop data
			// arrives.
			Shop.instance().getShopData(new CompilerGenerated.NoArgHandler(resetDisplay));
		}
		else
			resetDisplay();
	}
	
	public override void OnPopOver()
	{
		listView.Clear();
	}
}
