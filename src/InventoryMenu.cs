using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Items: tab 0 the shop (Shop's catalogue, InventoryObj rows with a Buy button), tab 1 the player's
/// items (MyItems' lists, InventoryObj2 rows with Use). A second row of tabs picks the category: general,
/// speed-ups, attack, production, chests. OnPush takes {selectedTab, selectedList, isRate} (all optional);
/// isRate asks for the rating prompt when the menu closes. A row turned over to show its description
/// is remembered (addSelectedId / delSelectedId / hasSelectedId, shop rows and own rows apart).
/// </summary>
[Serializable]
public class InventoryMenu : ComposedMenu
{
	public ToolBar listTab;
	public ScrollList shopList;
	public ScrollList myItemList;
	public InventoryObj shopItem;
	public InventoryObj2 myItem;
	public Label emptyLabel;

	// The categories of listTab, in the order of the index InventoryObj's "updateDiscountInfo" sends.
	private static int[] categories = new int[] { MyItems.Category.General, MyItems.Category.Speed, MyItems.Category.Attack, MyItems.Category.Product, MyItems.Category.Chest };
	private ArrayList shopSelected = new ArrayList();
	private ArrayList mySelected = new ArrayList();
	private bool isRate;

	public override void Init()
	{
		base.Init(false);
		menuHead.rect = new Rect(0, 0, 640, Constant.UIRect.MENUHEAD_H2);
		menuHead.setTitle(Datas.getArString("Common.Inventory"));
		titleTab.rect = new Rect(20, Constant.UIRect.MENUHEAD_H2, 600, 60);
		titleTab.toolbarStrings = new string[] { Datas.getArString("Common.Shop"), Datas.getArString("Common.MyItems") };
		titleTab.indexChangedFunc = new Action<int>(delegate(int index) { ShowList(index, listTab.selectedIndex); });
		listTab.rect = new Rect(20, titleTab.rect.yMax + 10, 600, 50);
		listTab.Init();
		string[] names = new string[categories.Length];
		for (int i = 0; i < categories.Length; i++)
			names[i] = Datas.getArString("Inventory.Category" + categories[i]);
		listTab.toolbarStrings = names;
		listTab.setColorChangedValue(new Color(20 / 255.0f, 20 / 255.0f, 0f, 0f), 5, 2, new Color(155 / 255.0f, 110 / 255.0f, 60 / 255.0f, 1f));
		listTab.indexChangedFunc = new Action<int>(delegate(int index) { ShowList(titleTab.selectedIndex, index); });
		Rect listRect = new Rect(0, listTab.rect.yMax + 10, 640, rect.height - listTab.rect.yMax - 10);
		LayoutRows();
		shopList.rect = myItemList.rect = listRect;
		shopList.Init(shopItem);
		myItemList.Init(myItem);
		emptyLabel.rect = new Rect(40, listRect.y + 40, 560, 60);
		emptyLabel.txt = Datas.getArString("Inventory.Empty");
	}

	// The row templates' parts, copied to every row: the icon (a tap on it turns the row over to its
	// description), the name, the description or Look Inside, the count, the price (a shop row) or the
	// time left (an own row), the Buy / Use button.
	private void LayoutRows()
	{
		shopItem.rect = myItem.rect = new Rect(0, 0, 640, 160);
		shopItem.icon.rect = shopItem.frame.rect = shopItem.btnDetail.rect = new Rect(20, 20, 110, 110);
		myItem.icon.rect = myItem.frame.rect = myItem.btnDetail.rect = new Rect(20, 20, 110, 110);
		shopItem.inforIcon.rect = myItem.inforIcon.rect = new Rect(100, 20, 30, 30);
		shopItem.title.rect = myItem.title.rect = new Rect(150, 10, 320, 40);
		shopItem.description.rect = myItem.description.rect = new Rect(150, 50, 320, 60);
		shopItem.btnPeekInside.rect = myItem.btnPeekInside.rect = new Rect(150, 50, 200, 50);
		shopItem.owned.rect = myItem.owned.rect = new Rect(150, 110, 200, 40);
		shopItem.reverseBg.rect = myItem.reverseBg.rect = new Rect(0, 0, 640, 160);
		shopItem.saleComponent.rect = new Rect(490, 10, 130, 30);
		shopItem.sale.rect = new Rect(0, 0, 60, 30);
		myItem.countDown.rect = new Rect(490, 10, 130, 30);
		shopItem.btnSelect.rect = myItem.btnSelect.rect = new Rect(490, 80, 130, 60);
		shopItem.line.rect = myItem.line.rect = new Rect(10, 158, 620, 2);
	}

	public override void OnPush(object param)
	{
		base.OnPush(param);
		Hashtable p = param as Hashtable;
		isRate = p != null && _Global.GetBoolean(p["isRate"]);
		shopSelected.Clear();
		mySelected.Clear();
		titleTab.selectedIndex = p != null && p["selectedTab"] != null ? _Global.INT32(p["selectedTab"]) : 0;
		listTab.selectedIndex = p != null && p["selectedList"] != null ? _Global.INT32(p["selectedList"]) : 0;
		ShowList(titleTab.selectedIndex, listTab.selectedIndex);
		Shop.instance().getShopData(new CompilerGenerated.NoArgHandler(delegate()
		{
			for (int i = 0; i < categories.Length; i++)
				handleNotification("updateDiscountInfo", i);
			if (titleTab.selectedIndex == 0)
				ShowList(0, listTab.selectedIndex);
		}));
	}

	// Fills the list of the tab with the category's rows.
	private void ShowList(int tab, int list)
	{
		titleTab.selectedIndex = tab;
		listTab.selectedIndex = list;
		UnityScript.Lang.Array rows = tab == 0 ? ShopData(categories[list]) : MyItems.instance().GetList(categories[list]);
		if (rows == null)
			rows = new UnityScript.Lang.Array();
		(tab == 0 ? shopList : myItemList).SetData(rows);
		(tab == 0 ? shopList : myItemList).ResetPos();
		emptyLabel.SetVisible(rows.length == 0);
	}

	private UnityScript.Lang.Array ShopData(int category)
	{
		Shop shop = Shop.instance();
		if (category == Shop.GENERAL)
			return shop.dataGeneral;
		if (category == Shop.SPEEDUP)
			return shop.dataSpeed;
		if (category == Shop.ATTACK)
			return shop.dataAttack;
		if (category == Shop.PRODUCT)
			return shop.dataProduct;
		return shop.dataChest;
	}

	public virtual void addSelectedId(bool inShop, int id)
	{
		if (!hasSelectedId(inShop, id))
			(inShop ? shopSelected : mySelected).Add(id);
	}

	public virtual void delSelectedId(bool inShop, int id)
	{
		(inShop ? shopSelected : mySelected).Remove(id);
	}

	public virtual bool hasSelectedId(bool inShop, int id)
	{
		return (inShop ? shopSelected : mySelected).Contains(id);
	}

	public override void handleNotification(string type, object body)
	{
		if (type == "UpdateItem")
		{
			if (titleTab.selectedIndex == 0)
				shopList.UpdateData();
			else
				ShowList(1, listTab.selectedIndex);
		}
		else if (type == "updateDiscountInfo")
		{
			// The category's tab flashes while the shop has a sale in it.
			int index = _Global.INT32(body);
			bool sale = Shop.instance().HasDiscountItem(categories[index]);
			Shop.instance().setDiscountArray(index, sale);
			if (sale)
				listTab.changeColorByIndex(index);
			else
				listTab.resetColorByIndex(index);
		}
	}

	public override void Update()
	{
		base.Update();
		if (titleTab.selectedIndex == 0)
			shopList.Update();
		else
			myItemList.Update();
	}

	public override void DrawTitle()
	{
		titleTab.Draw();
		listTab.Draw();
	}

	public override void DrawItem()
	{
		if (titleTab.selectedIndex == 0)
			shopList.Draw();
		else
			myItemList.Draw();
		emptyLabel.Draw();
	}

	public override void OnPop()
	{
		if (isRate)
			GameMain.instance().CheckAndOpenRaterAlert();
	}

	public override void OnPopOver()
	{
		shopList.Clear();
		myItemList.Clear();
	}
}
