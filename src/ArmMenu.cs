/*
 * Runs a gear menu with three tabs (enhance, level-up, info) inside a TabControl, under a cloned
 * menu header. Init hands shared widgets to the GearItems singleton, builds the background and
 * header, then builds the tabs: all three at once, or, while GearSysController is controlling,
 * only the tabs its switches open. OnPush loads the arm list and current arm index into GearData,
 * passes the parameter to the tabs, recomputes the layout and sets the title from the current arm.
 * In switch mode each tab change maps the tab name to a panel, checks whether it is unlocked, and
 * shows either the panel or a locked prompt. With one tab or none, drawing uses a single-tab
 * layout with no toolbar.
 */
using System;
using System.Collections;
using KBN;
using UnityEngine;

//16.锻造菜单
[Serializable]
public class ArmMenu : Menu {
    public MenuHead baseMenuHead;
    public TabControl tabControl;
    /// <summary>
    /// Clone of baseMenuHead made in InitMenuHead and destroyed in OnPopOver; SetTitle writes into
    /// it.
    /// </summary>
    MenuHead mMenuHead;

    //切换装备后，2D装备图片的位置、大小都发生了变化
    public GearScrollViewItem item;
    //背包列表页面的背景按钮（为了让3D装备消失）
    public Button backgroundButton;
    //装备的3D图片
    public Label weaponImage;
    //装备的星级
    public StarLevel star;
    //装备的2级标记
    public StoneItem stoneItem;
    //强化装备列表中，每个装备的强化等级
    public Label number;
    public FlashLabel flash;

    //===未解锁相关
    public Label lockedPrompt;
    public Label tabNameWhenNotOpened;
    /// <summary>
    /// Panel index shown by the last switch-driven tab change, or -1 when there is none, so the
    /// first change hides nothing.
    /// </summary>
    int lastMappingIndex ;

    //===其他
    public ArcSelectControl arcSelectControl1;
    public ArcSelectControl arcSelectControl2;
    public ArmMenu()
    {
        lastMappingIndex = -1;
    }
    public override void Init ()
    {


        // InitMenuHead runs before InitTabControl so that SetTitle, registered there as
        // OnSetTitle, finds mMenuHead already created.
        base.Init ();
        InitGearItems ();
        InitBackground ();
        InitMenuHead ();
        InitTabControl ();
        lockedPrompt.SetFont(FontSize.Normal);

        canBeBottom = true;
    }
	/// <summary>
	/// Copies the menu's serialized widgets into the GearItems singleton before calling its Init,
	/// so that Init sees them set.
	/// </summary>
	void InitGearItems()
	{
        GearItems.Instance().item = item;
        GearItems.Instance().backgroundButton = backgroundButton;
        GearItems.Instance().weaponImage = weaponImage;
        GearItems.Instance().stoneItem = stoneItem;
		GearItems.Instance().star = star;
        GearItems.Instance().number = number;
        GearItems.Instance().flash = flash;
		GearItems.Instance().Init ();
    }
	void InitTabControl()
	{
		// Without switch control all three tabs are listed in the fixed order enhance, level-up,
		// info, so toolbar positions equal panel indices 0, 1, 2.
		if(GearSysController.IsInControling)
			InitTabCtlBySysSwitch();
		else
		{
			tabControl.OnSetTitle = SetTitle;
        	tabControl.Init ();
        	tabControl.ToolBarNames = new string[]{Datas.getArString("Common.EquipmentEnhanceTab"), Datas.getArString("Common.EquipmentLvUpTab"),Datas.getArString("Common.EquipmentInfoTab")};

		}

	}
    /// <summary>
    /// Lists only the opened tabs, in the same order, so a toolbar position can differ from its
    /// panel index; with enhance closed, position 0 is level-up at panel 1. This is why
    /// OnTabChanged goes through OnMenuTabChangedBySwitch, which maps by name.
    /// </summary>
    void InitTabCtlBySysSwitch()
    {
		tabControl.OnSetTitle = SetTitle;
        tabControl.Init ();		
		tabControl.OnTabChanged = OnMenuTabChangedBySwitch;
		var v = new UnityScript.Lang.Array();

		if(GearSysController.IsOpenSwallow())
			v.Push(Datas.getArString("Common.EquipmentEnhanceTab"));
		if(GearSysController.IsOpenStrengthen())
			v.Push(Datas.getArString("Common.EquipmentLvUpTab"));
		if(GearSysController.IsOpenMount())
			v.Push(Datas.getArString("Common.EquipmentInfoTab"));		

		var strName = new string[v.length];
		for(int index = 0; index < v.length; ++index)
		{
			strName[index] = v[index] as string;
		}
		tabControl.ToolBarNames = strName;
		// With one name or none the toolbar is hidden; AutoLayoutByTabControl and DrawBackground
		// then switch to the single-tab layout.
		if(tabControl.ToolBarNames.Length <= 1){
			tabControl.toolBar.SetVisible(false);
		} else {
			tabControl.toolBar.SetVisible(true);
		}
		
		// Hides every panel so that the call below shows only the first opened tab, and only if it
		// is unlocked; with no names that call returns at its range check.
		foreach(var item in tabControl.Items)
			item.SetVisible(false);

		this.OnMenuTabChangedBySwitch(0);
    }
	//布局V3.1 - 不限锻造解锁条件，3个Tab始终开启
	void DefaultLayoutByTabControl()
	{
		// The body background starts at the toolbar's bottom edge and fills to the screen bottom.
		// For example, a toolbar yMax of 200 on a screen height of 960 gives y 200 and height 760.
		frameTop.rect.y = 146;
		frameTop.rect.height = 46;
		Rect bgRect = bgMiddleBodyPic.rect;
		bgRect.x = 0;
		bgRect.y = tabControl.toolBar.rect.yMax;
		bgRect.width = MenuMgr.SCREEN_WIDTH;
		bgRect.height = MenuMgr.SCREEN_HEIGHT - tabControl.toolBar.rect.yMax;
		bgMiddleBodyPic.rect = bgRect;
	}
	//布局V3.2 - 通过系统开关配置随意控制Tab的开启与关闭
	void AutoLayoutByTabControl()
	{
		DefaultLayoutByTabControl();
		
		if(tabControl.ToolBarNames.Length <= 1)			//只有一个Tab被开启
		{
			// With a single tab, the frame and the background move up to the tab control's top and
			// the background grows by the tab control's height. The label then shows the one tab
			// name in place of the toolbar.
			frameTop.rect.y = tabControl.rect.y;
			Rect bgRect = bgMiddleBodyPic.rect;
			bgRect.y = tabControl.rect.y;
			bgRect.height += tabControl.rect.height;
			bgMiddleBodyPic.rect = bgRect;

			tabNameWhenNotOpened.txt = tabControl.ToolBarNames[0];
			tabNameWhenNotOpened.SetVisible(true);
		}
		else
			tabNameWhenNotOpened.SetVisible(false);
	}
	void InitBackground ()
    {
        m_color = new Color (255 / 255f, 255 / 255f, 255 / 255f, 255 / 255f);
        bgMiddleBodyPic = TextureMgr.instance ().BackgroundSpt ().GetTile ("ui_bg_wood");
    }

    void InitMenuHead ()
    {
        // Works on an instantiated copy so the serialized baseMenuHead stays unchanged; OnPopOver
        // destroys the copy.
        mMenuHead = (MenuHead)GameObject.Instantiate (baseMenuHead);
        mMenuHead.Init ();
        mMenuHead.leftHandler = menuLeftHandler;
    }
	void menuLeftHandler()
    {
        MenuMgr.instance.PopMenu ("");
    }
    void SetDefaultLayout()
    {
		// In switch mode lockedPrompt keeps whatever OnMenuTabChangedBySwitch set, so it is hidden
		// here only outside that mode.
		if(!GearSysController.IsInControling)
		{
			lockedPrompt.SetVisible(false);
			tabNameWhenNotOpened.SetVisible(false);
		}
		AutoLayoutByTabControl();
    }
	public virtual void SetTitle(string title)
	{

		mMenuHead.l_title.txt = title;
	}
    public override void Update ()
    {
        base.Update ();
        mMenuHead.Update ();
        tabControl.Update ();
    }

    public override int Draw ()
    {
        base.Draw ();

        return 0;
    }
    public override void DrawBackground ()
    {
		if(tabControl.ToolBarNames.Length > 1)
			base.DrawBackground();
		else
		{
			// The background is painted only on Repaint events, while mMenuHead.Draw runs for
			// every event type, as IMGUI controls also need layout and input events.
			if(Event.current.type == EventType.Repaint)
  			  DrawMiddleBg(MenuMgr.SCREEN_WIDTH);
        	mMenuHead.Draw ();
		}
    }

    public override void DrawItem ()
    {
        base.DrawItem ();
        
		// The header is drawn here only with several tabs; in the single-tab case DrawBackground
		// draws it, so it is drawn once per pass either way.
		if(tabControl.ToolBarNames.Length > 1)
        	mMenuHead.Draw ();
        frameTop.Draw ();
        tabControl.Draw ();
        tabNameWhenNotOpened.Draw();
        lockedPrompt.Draw();

    }
    /// <summary>
    /// Uses the stored y and height of bgMiddleBodyPic, so the rects set by the layout methods
    /// decide where the background appears.
    /// </summary>
    public override void DrawMiddleBg (int width, int startx)
    {
        //负责画菜单里的底布
        bgMiddleBodyPic.Draw (new  Rect(startx, bgMiddleBodyPic.rect.y,width, bgMiddleBodyPic.rect.height), false);
    }

    public override void OnPush (object param)
    {
        base.OnPush (param);
        // A parameter that is not a Hashtable leaves GearData's arms and index unchanged.
        var paramHashtable = param as Hashtable;
        if (paramHashtable != null)
        {
            // Convert.ToInt32 turns a missing key's null into 0, so the first arm is selected.
            var armIndex = Convert.ToInt32 (paramHashtable ["currentarm"]);
            // Arms are replaced only when the key holds an Arm[].
            var t = paramHashtable ["arms"] as Arm[];
            if (t != null)
                GearData.Instance ().Arms = t;
            GearData.Instance ().CurrentArmIndex = armIndex;// currentarm cannot be null

        }
		// Tabs receive the parameter after GearData is updated, and the layout is recomputed
		// afterwards, once the tab names are final.
		tabControl.OnPush(param);
		this.SetDefaultLayout();

        // For example, GDSID 1203 builds the key "gearName.g1203".
        SetTitle (Datas.getArString ("gearName." + "g" + GearData.Instance().CurrentArm.GDSID));
      }

    public override void OnPopOver ()
    {
        // Destroys the header clone made in InitMenuHead.
        UIObject.TryDestroy (mMenuHead);
        tabControl.OnPopOver();
		GearItems.Instance().OnPopOver();
    }


    public override void OnPop ()
    {
        tabControl.OnPop();
    }
    #region tab1,2
    //从工匠之家切换过来后，Tab显示方式（第一个有效Tab始终显示在标题处，当仅有一个有效Tab时，不显示TabControl）
    void OnMenuTabChangedBySwitch (int index)
    {
		if(index >= tabControl.ToolBarNames.Length)
			return;
		
		var name = tabControl.ToolBarNames[index];
		// Gives -1 when the name matches none of the three tab texts.
		int mappingIndex = this.GetItemMappingIndexByName(name);
		
		// The previous panel is hidden before its index is replaced, so only one panel stays
		// visible.
		if(-1 != lastMappingIndex)
			tabControl.Items[lastMappingIndex].SetVisible(false);
		
		lastMappingIndex = mappingIndex;

		// Passed as the "no" callback. It shows lockedPrompt and collects a level and then a
		// building name for each condition of type 1, so two building conditions supply four
		// format arguments. It logs when the count differs from four, then hides the panel.
		var onCacceled = new CallableAction(delegate(UnityScript.Lang.Array resultDatas) {
			lockedPrompt.SetVisible(true);
			if(null != resultDatas)
			{
				var datas = new UnityScript.Lang.Array();
				foreach(SystemCfgCondition item in resultDatas)
				{
					int type = _Global.INT32(item.type);
					if(type == 1)		//建筑
					{
						int buildingId = _Global.INT32(item.key);
						int level = _Global.INT32(item.val);
						string bName = Datas.getArString("buildingName." + ("b" + buildingId));
						datas.Push(level);
						datas.Push(bName);
					}
				}
				if(datas.length != 4)
					_Global.Log("Not match the Gear.BlacksmithUnlockDesc paramters!!!");
				string desc = String.Format(Datas.getArString("Gear.BlacksmithUnlockDesc"), datas[0], datas[1], datas[2], datas[3]);
				lockedPrompt.txt = desc;
			}
			tabControl.Items[mappingIndex].SetVisible(false);
		});
		//Extra Logic: Check valid Tab

		if(CheckIsUnlocked(name, null, onCacceled))
		{
			lockedPrompt.SetVisible(false);
		    tabControl.Items[mappingIndex].SetVisible(true);
			// Panel 1 is the StrengthenTab, whose data is refreshed each time it is shown.
			if(mappingIndex == 1)
			{
				var strengthenTab = tabControl.Items[mappingIndex] as StrengthenTab;
				strengthenTab.UpdateData();

			}
			tabControl.MappingIndex = mappingIndex;
		}
	}
	/// <summary>
	/// Compares against localized texts, so the mapping relies on the three keys giving distinct
	/// strings.
	/// </summary>
	int GetItemMappingIndexByName(string name)
	{
		var mappingIndex = -1;
		if(name.Equals(Datas.getArString("Common.EquipmentInfoTab")))
			mappingIndex = 2;
		else if(name.Equals(Datas.getArString("Common.EquipmentEnhanceTab")))
			mappingIndex = 0;
		else if(name.Equals(Datas.getArString("Common.EquipmentLvUpTab")))
			mappingIndex = 1;
			
		return mappingIndex;
	}
    public virtual string GetNameByMapppingIndex(int index)
    {
        switch(index)
        {
            case 2: return Datas.getArString("Common.EquipmentInfoTab");
            case 0: return Datas.getArString("Common.EquipmentEnhanceTab");
            case 1: return Datas.getArString("Common.EquipmentLvUpTab");
            default: break;
        }
        return null;
    }
	
	/// <summary>
	/// Sends each tab name to its GearSysController check; names matching no tab count as unlocked.
	/// </summary>
	private bool CheckIsUnlocked(string name, Boo.Lang.ICallable yesFunc, Boo.Lang.ICallable noFunc)
	{
		if(name.Equals(Datas.getArString("Common.EquipmentInfoTab")))
			return GearSysController.CheckIsMountUnlocked(yesFunc, noFunc);
		else if(name.Equals(Datas.getArString("Common.EquipmentEnhanceTab")))
			return GearSysController.CheckIsSwallowUnlocked(yesFunc, noFunc);
		else if(name.Equals(Datas.getArString("Common.EquipmentLvUpTab")))
			return GearSysController.CheckIsStrengthenUnlocked(yesFunc, noFunc);

		return true;
	}
    #endregion    
	
	// interface IObserver --------------------

    public override void handleNotification(string type, object body)
    {
        if (type == Constant.Notice.TOP_MENU_CHANGE)
            OnTopMenuChanged(body);
    }

    private void OnTopMenuChanged(object body)
    {
        // Expects an array of name, status and type; when StrengthenMatMenu is popped, the
        // level-up tab refreshes its item data.
        var d = body as UnityScript.Lang.Array;
        if (null == d) return;
        string menuName = d[0] as string;
        string menuStatus = d[1] as string;
        string menuType = d[2] as string;
        if (menuType == "pop" && menuName.Equals("StrengthenMatMenu"))
        {
            int strengthIndex = this.GetItemMappingIndexByName(Datas.getArString("Common.EquipmentLvUpTab"));
            var tab = tabControl.Items[strengthIndex] as StrengthenTab;
            if(null != tab)
                tab.UpdateItemData();
        }
    }
    public override bool OnBackButton()   // 最后用了按键的机制
    {
        	// While NewFteMgr reports IsDoingFte, the back key returns true without calling the
        	// base handling.
        	if(NewFteMgr.Instance().IsDoingFte)return true;
        	return base.OnBackButton();
    }

    /// <summary>
    /// Adapts a C# Action to Boo's ICallable. Call passes the first argument as a UnityScript
    /// Array, or null when there are no arguments or the first has another type.
    /// </summary>
    class CallableAction : Boo.Lang.ICallable
    {
        readonly Action<UnityScript.Lang.Array> action;

        public CallableAction(Action<UnityScript.Lang.Array> action)
        {
            this.action = action;
        }

        public object Call(object[] args)
        {
            action(args != null && args.Length > 0 ? args[0] as UnityScript.Lang.Array : null);
            return null;
        }
    }
}
