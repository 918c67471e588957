/*
 * A menu showing the gear screen for one knight: a header, a two-tab control for equipment and
 * equipment info, and gear widgets shared through the GearItems singleton. Init hands its widgets
 * to GearItems, clones the header and sets up the tabs. OnPush picks the current knight in
 * GearData, forwards the push hash to the tabs and titles the header with the knight's name. When
 * ArmMenu or GenExpBoostMenu pops back, the info tab is refreshed, and OnPop stores the selected
 * tab in GearData.GearLastTab.
 */
using System;
using UnityEngine;
using UnityScript.Lang;
using Boo.Lang;

[Serializable]
public class GearMenu : Menu
{
	public MenuHead baseMenuHead;
	public TabControl tabControl;
	MenuHead mMenuHead;
	public GearScrollViewItem item;
	public Button backgroundButton;
	public Label weaponImage;
	public StarLevel star;
	public StoneItem stoneItem;
	public Label number;
	public FlashLabel flash;
	public ArcSelectControl arcSelectControl;

	public override void Init()
	{
		base.Init();
		
		InitGearItems();
		InitBackground();
		
		InitMenuHead();
		InitTabControl();
		
		canBeBottom = true;
	}
	
	void InitGearItems()
	{
		// The widgets must be handed over before GearItems.Init runs.
		GearItems.Instance().item = item;
		GearItems.Instance().backgroundButton = backgroundButton;
		GearItems.Instance().weaponImage = weaponImage;
		GearItems.Instance().stoneItem = stoneItem;
		GearItems.Instance().star = star;
		GearItems.Instance().number = number;
		GearItems.Instance().flash = flash;
		GearItems.Instance().Init();
	}
	
	void InitTabControl()
	{
		// Callbacks are set before Init; the two tab titles are set after it.
		tabControl.OnSetTitle = SetTitle;
		tabControl.OnTabChanged = TabChanged;
		tabControl.Init();
		tabControl.ToolBarNames = new string[2]{
			global::Datas.getArString("Common.KnightEquipTab"), 
			global::Datas.getArString("Common.KnightEquipInfoTab")
		};
	}
	
	void InitBackground()
	{
		m_color = new Color(1, 1, 1, 1);
		bgMiddleBodyPic = TextureMgr.instance().BackgroundSpt().GetTile("ui_bg_wood");
	}
	
	void InitMenuHead()
	{
		// A clone is used so that changes to its height and title leave baseMenuHead untouched;
		// OnPopOver destroys the clone.
		mMenuHead = (MenuHead)Instantiate(baseMenuHead);
		mMenuHead.Init();
		mMenuHead.rect.height = 150;
		mMenuHead.leftHandler = new System.Action(menuLeftHandler);
		mMenuHead.l_title.rect.x = 82.4f;		
		mMenuHead.l_title.rect.width = 400;
	}
	
	void menuLeftHandler()
	{
		MenuMgr.instance.PopMenu(string.Empty);
	}
	
	public virtual void SetTitle(string title)
	{
		mMenuHead.l_title.txt = title;
	}
	
	public override void Update()
	{
		base.Update();
		mMenuHead.Update();
		tabControl.Update();
	}
	
	public override int Draw()
	{
		base.Draw();
		return 0;
	}
	
	public override void DrawItem()
	{
		base.DrawItem();
		mMenuHead.Draw();
		frameTop.Draw();
		tabControl.Draw();
	}
	
	public override void OnPush(object hash)
	{
		base.OnPush(hash);

		// When HasFteKnight is true, the first knight in the sequence is chosen and the hash is
		// not read as an id.
		if(General.instance().HasFteKnight())
		{
			General.instance().ParseKnights(GearManager.Instance().GearKnights);
			GearData.Instance().SetKnightSequence();
			GearData.Instance().SetCurrentIndex(0);
		}
		else
		{
			General.instance().ParseKnights(GearManager.Instance().GearKnights);
			GearData.Instance().SetKnightSequence();
			
			// Otherwise the push hash itself is the knight id.
			int kid = _Global.INT32(hash);
			GearData.Instance().SetCurrentKnightID(kid);
		}
		
		tabControl.OnPush(hash);
		SetTitle(
			General.getKnightShowName(
				GearData.Instance().CurrentKnight.Name, 
				GameMain.instance().getCityOrderWithCityId(GearData.Instance().CurrentKnight.CityID)
			)
		);
	}

	public override void OnPopOver()
	{
		UIObject.TryDestroy(mMenuHead);
		tabControl.OnPopOver();
		GearItems.Instance().OnPopOver();
		// Clears every gesture registration, including those made by knight rows.
		GestureManager.Instance().Clear();
		mMenuHead = null;
	}
	
	public override void OnPop()
	{
		GearData.Instance().GearLastTab = tabControl.toolBar.selectedIndex;
		tabControl.OnPop();
	}
	
	public override void handleNotification(string type, System.Object body)
	{
		var noticeType = type;
		if(noticeType == Constant.Notice.TOP_MENU_CHANGE)
			OnTopMenuChanged(body);
	}
	
	void OnTopMenuChanged(object body)
	{
		// The body is expected to be an array of menu name, type and result; anything else is
		// ignored.
		UnityScript.Lang.Array ary = body as UnityScript.Lang.Array;
		if(ary == null)
			return;
			
		string name = ary[0] as string;
		string type = ary[1] as string;
		string ret = ary[2] as string;
		
		if(ret == "pop")
		{
			// Tab 1 holds the info panel; if it is another type, the cast gives null and nothing
			// is refreshed.
			GearGeneralsInfoPanel infoPanel = tabControl.Items[1] as GearGeneralsInfoPanel;
			if(name.Equals("ArmMenu"))
			{
				if(null != infoPanel)
					infoPanel.UpdateKnightInfo();
			}
			else if(name.Equals("GenExpBoostMenu"))
			{
				if(null != infoPanel)
					infoPanel.UpdateKnightBaseInfo();
			}
		}
	}
	
	void TabChanged(int index)
	{
	}
	
	public override bool OnBackButton()
	{
		// While IsDoingFte is true, the back button returns true without calling the base handler.
		if(NewFteMgr.Instance().IsDoingFte) return true;
		return base.OnBackButton();
	}
}
