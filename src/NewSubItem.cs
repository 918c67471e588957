using System;
using UnityEngine;

/// <summary>
/// A row of a chest's contents or of event rewards: row data an InventoryInfo (category GearItem:
/// id is an arm's GDSID), shown as its picture, name and count.
/// </summary>
[Serializable]
public class NewSubItem : ListItem
{
	public override void SetRowData(object data)
	{
		InventoryInfo info = data as InventoryInfo;
		if (info == null)
			return;
		if (info.category == MyItems.Category.GearItem)
		{
			GearSysHelpUtils.SetEquipItemIcon(icon, info.id);
			title.txt = Datas.getArString("gearName.g" + info.id);
		}
		else
		{
			GearSysHelpUtils.SetMyItemIcon(icon, info.id);
			if (MystryChest.instance().IsMystryChest(info.id))
				title.txt = MystryChest.instance().GetChestName(info.id);
			else if (MystryChest.instance().IsLevelChest(info.id))
				title.txt = Datas.getArString("Common.LevelChestName", new int[] { MystryChest.instance().GetLevelOfChest(info.id) });
			else
				title.txt = Datas.getArString("itemName.i" + info.id);
		}
		description.txt = "x" + info.quant;
	}
}
