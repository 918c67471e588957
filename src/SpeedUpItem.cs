/*
 * Draws one row of a speed-up item list and handles its button. SetRowData reads the row hashtable
 * and switches the row between two states. The owned state shows the count and a Use button. The
 * unowned state shows sale info and a Buy and Use button. A click applies an owned item through
 * SpeedUp, or buys one through Shop.swiftBuy and then applies it. After applying, the count is
 * read again from MyItems and the row state is redrawn.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class SpeedUpItem : ListItem
{
	public Label l_Line;

	public Label cntLabel;

	public Label sale;

	public SaleComponent saleComponent;

	private Hashtable contentData;

	private Hashtable item;

	private int itemCount;

	public override void Init()
	{
		icon.useTile = true;
		icon.tile = TextureMgr.instance().ItemSpt().GetTile(null);
		btnSelect.OnClick = new Action<object>(handleClick);
		saleComponent.Init();
	}

	public override int Draw()
	{
		GUI.BeginGroup(rect);
		icon.Draw();
		title.Draw();
		description.Draw();
		btnSelect.Draw();
		cntLabel.Draw();
		sale.Draw();
		saleComponent.Draw();
		l_Line.Draw();
		GUI.EndGroup();
		return 0;
	}

	public override void Update()
	{
		saleComponent.Update();
	}

	public override void SetRowData(object data)
	{
		l_Line.setBackground("between line_list_small", TextureType.DECORATION);
		contentData = (Hashtable)data;
		itemCount = RuntimeServices.UnboxInt32(contentData["count"]);
		item = (Hashtable)contentData["item"];
		// The sale component decides from price, salePrice, window and isShow whether a sale is
		// shown, and the sale label follows that decision.
		saleComponent.setData(RuntimeServices.UnboxInt32(item["price"]), RuntimeServices.UnboxInt32(item["salePrice"]), _Global.INT64(item["startTime"]), _Global.INT64(item["endTime"]), _Global.INT32(item["isShow"]));
		sale.SetVisible(saleComponent.isShowSale);
		if (itemCount > 0)
		{
			conHasItem();
		}
		else
		{
			conNoItem();
		}
		// Item ids above 7 all share the i7 tile: itemId 12 gives i7, while itemId 3 gives i3.
		if (_Global.INT32(contentData["itemId"]) > 7)
		{
			icon.tile.name = "i7";
		}
		else
		{
			icon.tile.name = "i" + contentData["itemId"];
		}
		title.SetFont(FontSize.SIZE_20, FontType.SIMHEI);
		Label label = title;
		object obj = contentData["itemName"];
		if (!(obj is string))
		{
			obj = RuntimeServices.Coerce(obj, typeof(string));
		}
		label.txt = (string)obj;
		Label label2 = description;
		object obj2 = contentData["itemDesc"];
		if (!(obj2 is string))
		{
			obj2 = RuntimeServices.Coerce(obj2, typeof(string));
		}
		label2.txt = (string)obj2;
	}

	private void useItem(int type, int itemId, int targetId, QueueItem targetData)
	{
		SpeedUp.instance().apply(type, itemId, targetId, targetData, new DelegateCallable(new Action(delegate
		{
			// The count is refreshed from MyItems after the apply callback runs, so using the last
			// item switches the row back to buy mode.
			itemCount = (int)MyItems.instance().countForItem(itemId);
			if (itemCount > 0)
			{
				conHasItem();
			}
			else
			{
				conNoItem();
			}
		})));
	}

	private void conNoItem()
	{
		cntLabel.SetVisible(false);
		saleComponent.SetVisible(true);
		sale.SetVisible(saleComponent.isShowSale);
		btnSelect.txt = Datas.getArString("Common.BuyAndUse_button");
		btnSelect.mystyle.normal.background = TextureMgr.instance().LoadTexture("button_60_green_normal", TextureType.BUTTON);
		btnSelect.mystyle.active.background = TextureMgr.instance().LoadTexture("button_60_green_down", TextureType.BUTTON);
		// The count text is set even though the label is hidden in this state.
		cntLabel.txt = Datas.getArString("Common.Own") + ": " + 0;
	}

	private void conHasItem()
	{
		cntLabel.SetVisible(true);
		cntLabel.txt = Datas.getArString("Common.Own") + ": " + itemCount;
		sale.SetVisible(false);
		saleComponent.SetVisible(false);
		btnSelect.txt = Datas.getArString("Common.Use_button");
		btnSelect.mystyle.normal.background = (Texture2D)Resources.Load("Textures/UI/button/button_60_blue_normal");
		btnSelect.mystyle.active.background = (Texture2D)Resources.Load("Textures/UI/button/button_60_blue_down");
	}

	private void handleClick(object param)
	{
		// The handler delegate is told about every click, even when SpeedUp then blocks the
		// action.
		if (handlerDelegate != null)
		{
			handlerDelegate.handleItemAction(Constant.Action.USE_SPEEDUP_ITEM, contentData);
		}
		if (!SpeedUp.instance().CanClickSpeedUpItem)
		{
			return;
		}
		if (itemCount > 0)
		{
			useItem(RuntimeServices.UnboxInt32(contentData["itemType"]), RuntimeServices.UnboxInt32(contentData["itemId"]), RuntimeServices.UnboxInt32(contentData["targetId"]), (QueueItem)contentData["targetData"]);
			return;
		}
		Shop.instance().swiftBuy(RuntimeServices.UnboxInt32(contentData["itemId"]), new DelegateCallable(new Action(delegate
		{
			// The count is raised locally so the row shows as owned before useItem reads the real
			// count back.
			itemCount++;
			conHasItem();
			useItem(RuntimeServices.UnboxInt32(contentData["itemType"]), RuntimeServices.UnboxInt32(contentData["itemId"]), RuntimeServices.UnboxInt32(contentData["targetId"]), (QueueItem)contentData["targetData"]);
		})));
	}
}
