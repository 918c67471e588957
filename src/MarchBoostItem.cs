using System;
using UnityEngine;

/// <summary>
/// A march boost item on the march screen's last page: its picture, name, description and owned
/// count; the button uses one (or buys one and uses it when none is owned).
/// </summary>
[Serializable]
public class MarchBoostItem : UIObject
{
	public Label icon;
	public Label title;
	public Label description;
	public Label owned;
	public Button btnUse;

	private int itemId;

	public override void Init()
	{
		icon.Init();
		title.Init();
		description.Init();
		owned.Init();
		btnUse.Init();
		btnUse.OnClick = new Action(OnClickUse);
	}

	public virtual void setItemId(int id)
	{
		itemId = id;
		icon.useTile = true;
		icon.tile = TextureMgr.instance().ItemSpt().GetTile(TextureMgr.instance().LoadTileNameOfItem(id));
		title.txt = Datas.getArString("itemName.i" + id);
		description.txt = Datas.getArString("itemDesc.i" + id);
		Update();
	}

	public override void Update()
	{
		long count = MyItems.instance().countForItem(itemId);
		owned.txt = Datas.getArString("Common.Owned") + ": " + count;
		btnUse.txt = count > 0 ? Datas.getArString("Common.Use_button") : Datas.getArString("Common.BuyAndUse_button");
	}

	private void OnClickUse()
	{
		if (MyItems.instance().countForItem(itemId) > 0)
			MyItems.instance().Use(itemId);
		else
			Shop.instance().swiftBuy(itemId, new CompilerGenerated.NoArgHandler(delegate() { MyItems.instance().Use(itemId); }));
	}

	public override int Draw()
	{
		if (!visible)
			return 0;
		GUI.BeginGroup(rect);
		icon.Draw();
		title.Draw();
		description.Draw();
		owned.Draw();
		btnUse.Draw();
		GUI.EndGroup();
		return -1;
	}
}
