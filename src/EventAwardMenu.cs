/*
 * Init fixes a 560 by 600 popup at (40, 180) with static texts and an OK button that closes it.
 * OnPush only stores the prize list, and DrawItem lays out one icon-and-name row per prize below
 * the description.
 */
using System;
using UnityEngine;

/// <summary>
/// The prize of an event just claimed (EventInfo.RealGetPrize): a popup listing the items
/// EventCenter.reqGetPrize added to the inventory, an Array of InventoryInfo (id, quant).
/// </summary>
[Serializable]
public class EventAwardMenu : PopMenu
{
	public Label description;
	public Label rowIcon;
	public Label rowName;
	public Button btnOK;

	/// <summary>
	/// Kept non-null so DrawItem can always iterate it.
	/// </summary>
	private UnityScript.Lang.Array prizes = new UnityScript.Lang.Array();

	public override void Init()
	{
		rect = new Rect(40, 180, 560, 600);
		base.Init();
		title.rect = new Rect(0, 20, rect.width, 50);
		title.txt = Datas.getArString("EventCenter.PrizeTitle");
		btnClose.rect = new Rect(rect.width - 70, 10, 60, 60);
		description.rect = new Rect(30, 80, rect.width - 60, 50);
		description.txt = Datas.getArString("EventCenter.PrizeDesc");
		rowIcon.useTile = true;
		// One tile is shared by every row and renamed just before each row is drawn.
		rowIcon.tile = TextureMgr.instance().ItemSpt().GetTile(null);
		btnOK.rect = new Rect((rect.width - 200) / 2, rect.height - 90, 200, 60);
		btnOK.txt = Datas.getArString("Common.OK_Button");
		btnOK.OnClick = new Action(close);
	}

	public override void OnPush(object param)
	{
		// A null or non-Array param leaves an empty list, so only the description and the button
		// are drawn.
		prizes = param as UnityScript.Lang.Array ?? new UnityScript.Lang.Array();
	}

	public override void DrawItem()
	{
		description.Draw();
		float y = 140;
		// Row k starts at 140 plus 70 times k; the third prize sits at y 280.
		foreach (InventoryInfo prize in prizes)
		{
			rowIcon.rect = new Rect(30, y, 60, 60);
			rowIcon.tile.name = TextureMgr.instance().LoadTileNameOfItem(prize.id);
			rowIcon.Draw();
			rowName.rect = new Rect(100, y + 15, rect.width - 130, 30);
			// Item 5 with quant 3 shows the text of "itemName.i5" followed by " x3".
			rowName.txt = Datas.getArString("itemName.i" + prize.id) + " x" + prize.quant;
			rowName.Draw();
			y += 70;
		}
		btnOK.Draw();
	}
}
