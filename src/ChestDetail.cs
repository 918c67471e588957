/*
 * A popup that shows a chest's icon, name and description and lists what the chest contains.
 * OnPush reads a HashObject and picks a branch, first by ID for the wheel-game key and then by
 * Category for plain, level and mystery chests. Each branch fills the labels and sets subItems or
 * dropGearItems, which InitSubItem turns into InventoryInfo rows for itemList. Init must run
 * first, because it builds the summary group and gives the list its row template. OnPopOver clears
 * both.
 */
using System;
using UnityEngine;
using Boo.Lang;

[System.Serializable]
public class ChestDetail : PopMenu {
	
	public ScrollList 			itemList;
	public NewSubItem			subItem;
	public Label				chestName;
	public Label				chestDesc;
	public Label				descMyst;
	public Label				descMyst2;
	public SimpleLabel			line;
	public Label				line2;
	public Label				chestBack;
	public Label				chestIcon;
	private int					chestId;
	public ComposedUIObj		chestSummary;
	
	/// <summary>
	/// Maps item keys, written either as plain numbers or with an "i" prefix, to quantities;
	/// InitSubItem reads it.
	/// </summary>
	private HashObject subItems;
	/// <summary>
	/// Gear entries, each with a "gid"; only the mystery-chest branch fills this.
	/// </summary>
	private HashObject dropGearItems;
	
	public override void Init ()
	{
		base.Init ();
		itemList.Init(subItem);

		// The background, name, icon and description are grouped so that they draw together and
		// OnPopOver clears them together.
		chestSummary.component = new Label[]{ chestBack, chestName, chestIcon, chestDesc };
		title.txt = Datas.getArString("Common.Chest");
		descMyst2.txt = Datas.getArString("itemDesc.MysteryChest_1");
		chestIcon.useTile = true;
		// Later branches either rename this tile or call TryChangeImage on it, so it has to exist
		// from Init onward.
		chestIcon.tile = TextureMgr.instance().ItemSpt().GetTile(null);
	}
	
	public override void OnPush(object param)
	{
		HashObject param_ = param as HashObject;
		base.OnPush (param_);
		
		// "ID" is always required; any ID other than the wheel-game key also needs a "Category"
		// entry, which the else-if chain reads.
		chestId = (int)param_["ID"].Value;
		
		itemList.ClearData();
		itemList.SetVisible(true);
		// This clears gear left over from an earlier push; only the mystery-chest branch sets it
		// again.
		dropGearItems = null;
		
		if (param_["WheelGamePrizeType"] != null) {
				int prizeType_ = _Global.INT32(param_["WheelGamePrizeType"]);
				// Types 0 to 3 pick CommonPrize1 to CommonPrize4 (type 2 gives
				// "WheelGame.CommonPrize3"), type 5 picks GrandPrize, and any other type keeps the
				// current title.
				if (prizeType_ < 4) {
					string title2 = Datas.getArString("WheelGame.CommonPrize" + (prizeType_ + 1));
					title.txt = title2;
				}else if (prizeType_ == 5) {
					string title2 = Datas.getArString("WheelGame.GrandPrize");
					title.txt = title2;
				}
				if (param_["WheelGamePrizeIcon"] != null) {
					chestIcon.tile = param_["WheelGamePrizeIcon"].Value as Tile;
				}
		}
		
		// The key shows only the summary; the list and both mystery lines are hidden.
		if (chestId == Constant.ItemId.WHEELGAME_KEY) {
				title.txt = Datas.getArString("WheelGame.Key");
				int count = _Global.INT32(param_["WheelGameLessKeysCount"].Value);
				chestName.txt = Datas.getArString("itemName.i" + chestId);
				chestDesc.txt = Datas.getArString("itemDesc.i" + chestId);
				// If the tile has no image named after the item, a fixed tile name is used
				// instead.
				if(!chestIcon.tile.TryChangeImage("i" + chestId)) chestIcon.tile.name = "i10005";
				itemList.SetVisible(false);
				descMyst.SetVisible(false);
				descMyst2.SetVisible(false);
				line2.SetVisible(false);
		}
		else if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(param_["Category"].Value, MyItems.Category.Chest)) {
			chestName.txt = Datas.getArString("itemName.i" + chestId);
			chestDesc.txt = Datas.getArString("itemDesc.i" + chestId);
			if(!chestIcon.tile.TryChangeImage("i" + chestId)) chestIcon.tile.name = "i10005";

			// A plain chest takes its contents from the static chest list, under the key "i" plus
			// the ID.
			subItems = Datas.instance().chestlist()["i" + chestId];
			InitSubItem(false);
			descMyst.SetVisible(false);
			descMyst2.SetVisible(false);
			line2.SetVisible(false);
		
		}
		else if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(param_["Category"].Value, MyItems.Category.LevelChest)) {
			// Level chests format the chest's level into the name. When contents are supplied,
			// they are listed with level chests first. When none are supplied, a generic level
			// description is shown instead.
			chestName.txt = Datas.getArString("Common.LevelChestName", new int[]{ MystryChest.instance().GetLevelOfChest(chestId) });
			
			string chestImageName = MystryChest.instance().GetLevelChestImage(chestId);
			subItems = param_["subItems"];
			chestIcon.tile.name = chestImageName;
			descMyst.SetVisible(false);
			
			if (subItems != null) {
				InitSubItem(true);
				chestDesc.txt = Datas.getArString("itemDesc.MysteryChest_1");
				descMyst2.SetVisible(false);
				line2.SetVisible(false);
			}
			else
			{
				chestDesc.txt = Datas.getArString("Common.LevelChestDesc", new int[]{ MystryChest.instance().GetLevelOfChest(chestId) });
				// The extra line and its divider show only when "inShop" is false.
				descMyst2.SetVisible(!Boo.Lang.Runtime.RuntimeServices.ToBool(param_["inShop"].Value));
				line2.SetVisible(!Boo.Lang.Runtime.RuntimeServices.ToBool(param_["inShop"].Value));
			}
		}
		else if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(param_["Category"].Value, MyItems.Category.MystryChest)) {
			chestName.txt = MystryChest.instance().GetChestName(chestId);
			chestDesc.txt = MystryChest.instance().GetChestDesc(chestId);
			
			string chestImageName = MystryChest.instance().GetChestImage(chestId);
			subItems = param_["subItems"];
			
			if (!chestIcon.tile.TryChangeImage(chestImageName)) chestIcon.tile.name = "i10005";
			
			dropGearItems = param_["gearDrop"];
			// Contents are listed only when both sub items and gear drops are present; otherwise
			// the mystery description text is shown. IDs from 64000 to 64999 use the Blacksmith
			// strings instead of the MysteryChest ones.
			if (subItems != null && dropGearItems != null) {
				InitSubItem(false);
				descMyst.SetVisible(false);
				if (chestId >= 64000 && chestId < 65000) chestDesc.txt = Datas.getArString("itemDesc.Blacksmith_2");
				else chestDesc.txt = Datas.getArString("itemDesc.MysteryChest_2");
				descMyst2.SetVisible(false);
				line2.SetVisible(false);
			}
			else
			{
				descMyst.SetVisible(true);
				descMyst.txt = MystryChest.instance().GetChestDescMyst(chestId);
				if (chestId >= 64000 && chestId < 65000) descMyst2.txt = Datas.getArString("itemDesc.Blacksmith_1");
				else descMyst2.txt = Datas.getArString("itemDesc.MysteryChest_1");
				descMyst2.SetVisible(!Boo.Lang.Runtime.RuntimeServices.ToBool(param_["inShop"].Value));
				line2.SetVisible(!Boo.Lang.Runtime.RuntimeServices.ToBool(param_["inShop"].Value));
			}
		}
	
	}
	
	/// <summary>
	/// The draw order sets the layout: divider, summary, list, mystery text, second divider, extra
	/// line.
	/// </summary>
	public override void DrawItem ()
	{
		line.Draw();
		chestSummary.Draw();
		itemList.Draw();
		descMyst.Draw();
		line2.Draw();
		descMyst2.Draw();
	}
	
	public override void Update ()
	{
		itemList.Update();	
	}
	
	/// <summary>
	/// Builds the list rows from subItems, then from dropGearItems.
	/// </summary>
	private void InitSubItem(bool isLevelChest)
	{
		UnityScript.Lang.Array items = new UnityScript.Lang.Array();
		InventoryInfo tmpInfo = null;
		if (subItems != null) {
			UnityScript.Lang.Array itemIds = _Global.GetObjectKeys(subItems);
			// Keys are sorted by the number after a leading "i", so "i3", "5" and "i20" sort as 3,
			// 5, 20. Keys without a leading "i" are parsed directly.
			itemIds.Sort(delegate (object a, object b) {
				int ax = (a as string).IndexOf("i") != 0 ? _Global.INT32(a) : _Global.INT32((a as string).Split("i"[0])[1]);
				int bx = (b as string).IndexOf("i") != 0 ? _Global.INT32(b) : _Global.INT32((b as string).Split("i"[0])[1]);
				return ax - bx;
			});
			for (int i = 0; i < itemIds.length; i++) {
				tmpInfo = new InventoryInfo();
				tmpInfo.id = (itemIds[i] as string).IndexOf("i") != 0 ? _Global.INT32(itemIds[i]) : _Global.INT32((itemIds[i] as string).Split("i"[0])[1]);
				tmpInfo.quant = _Global.INT32(subItems[itemIds[i] as string]);
				if (isLevelChest) {
					// Unshift puts each level chest at the front, so level chests end up first and
					// in reverse sorted order; for example, 10 and 12 are listed as 12, 10.
					if (MystryChest.instance().IsLevelChest(tmpInfo.id)) items.Unshift(tmpInfo);
					else items.Push(tmpInfo);
				}
				else items.Push(tmpInfo);
			}
		}
		
		if (dropGearItems != null) {
			UnityScript.Lang.Array gearItems = _Global.GetObjectValues(dropGearItems);
			for (int i = 0; i < gearItems.length; i++) {
				HashObject gearValue = gearItems[i] as HashObject;
				tmpInfo = new InventoryInfo();
				tmpInfo.id = _Global.INT32(gearValue["gid"]);
				// Each gear entry becomes one row with quantity 1, tagged GearItem, after all the
				// sub items.
				tmpInfo.quant = 1;
				tmpInfo.category = MyItems.Category.GearItem;
				items.Push(tmpInfo);
			}
		}
		
		// With no rows, the list keeps the empty data that OnPush cleared.
		if (items.Count != 0) {
			itemList.SetData(items);
			itemList.ResetPos();
		}
	}
	
	public override void OnPopOver ()
	{
		itemList.Clear ();
		chestSummary.clearUIObject();
	}
}
