/*
 * Row in the barracks troop list. SetRowData binds a Barracks.TroopInfo to the title, description,
 * owned count, unit icon and sale badge, and wires both buttons to pass the troop to the
 * BarrackMenu's ClickTroop. Draw lays the controls out inside a GUI group at the row's rect and
 * shows the lock icon only for locked troops.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[System.Serializable]
public class TroopItem : FullClickItem
{
	protected Barracks.TroopInfo troopInfo;
	public Label owned;
	public Label seperateLine;
	public SimpleLabel lockIcon;
	public StarRating level;
	public Label l_type;
	public Label l_ribbon;
	public UnitIcon unitIcon;
	public Label l_Sale;

	private bool isLocked;

	/// <summary>
	/// Must run before Draw or UpdateData, since both read troopInfo; data that is not a TroopInfo
	/// leaves troopInfo null.
	/// </summary>
	public override void SetRowData(object data)
	{
		troopInfo = (data as Barracks.TroopInfo);
		title.SetFont(FontSize.FONT_LARGE, FontType.FONT_REGULAR);
		title.SetNormalTxtColor(FontColor.BROWN);
		title.txt = troopInfo.troopName;
		description.txt = troopInfo.description;
		owned.txt = RuntimeServices.op_Addition(RuntimeServices.op_Addition(Datas.getArString("Common.Owned"), ": "), troopInfo.owned);
		btnSelect.clickParam = troopInfo;
		btnSelect.OnClick = new Action<object>((object param) =>
		{
			BarrackMenu barrackMenu = MenuMgr.getInstance().getMenu("BarrackMenu") as BarrackMenu;
			if ((bool)barrackMenu)
			{
				barrackMenu.ClickTroop(param);
			}
		});
		btnDefault.clickParam = troopInfo;
		btnDefault.OnClick = btnSelect.OnClick;
		unitIcon.UnitId = troopInfo.typeId;
		unitIcon.UnitType = troopInfo.actType;
		unitIcon.UnitLevel = troopInfo.level;
		// The sale badge shows when the seed data holds a sale entry for this unit type.
		l_Sale.SetVisible(!RuntimeServices.EqualityOperator(GameMain.instance().getTroopSaleDataFromSeed(Constant.TroopType.UNITS , troopInfo.typeId), null));
	}

	public override int Draw()
	{
		base.Draw();
		GUI.BeginGroup(rect);
		title.Draw();
		unitIcon.Draw();
		if (troopInfo.bLocked)
		{
			lockIcon.Draw();
		}
		l_Sale.Draw();
		owned.Draw();
		description.Draw();
		btnSelect.Draw();
		GUI.EndGroup();
		return -1;
	}

	/// <summary>
	/// Refreshes only the owned count.
	/// </summary>
	public override void UpdateData()
	{
		owned.txt = RuntimeServices.op_Addition(RuntimeServices.op_Addition(Datas.getArString("Common.Owned"), ": "), troopInfo.owned);
	}

	public override void Init()
	{
		base.Init();
		unitIcon.Init();
		lockIcon.setBackground("icon_lock", TextureType.ICON);
		l_Sale.tile = TextureMgr.instance().ItemSpt().GetTile("sale_king");
		l_Sale.useTile = true;
	}

	public override void SetScrollPos(int pos, int listHeight)
	{
		base.SetScrollPos(pos, listHeight);
		// Example: a row at y 100 with height 80, scroll position 50 and list height 120 ends at
		// 130, past 120, so it is treated as partly outside and the icon's graphics drawing is
		// turned off.
		if (rect.y - (float)pos < 0 || rect.y + rect.height - (float)pos > (float)listHeight)
		{
			unitIcon.DrawTileByGraphics = false;
		}
		else
		{
			unitIcon.DrawTileByGraphics = true;
		}
	}
}
