/*
 * Keeps a main-screen widget that shows active buff icons and an incoming-attack counter, both
 * read from the BuffAndAlert singleton. Update redraws only when BuffAndAlert raises isUpdateAlert
 * or isUpdateBuff, and clears each flag after handling it. On non-repaint events Draw stretches an
 * invisible button over the occupied buff slots that opens BuffMenu, while the alert button opens
 * the watch tower menu. The layout is read from a XAML resource chosen by screen resolution.
 */
using System;

using System.Collections.Generic;
using UnityEngine;
using Array = UnityScript.Lang.Array;

[Serializable]
public class BuffIcon : UIObject
{
	public Label iconAttack;
	public Label iconAttackNum;

	public Label iconBuff1;
	public Label iconBuff2;
	public Label iconBuff3;
	public Label iconBuff4;
	public Label iconBuff5;
	
	public SimpleButton simpleBtn;
	public SimpleButton simpleBtnAlert;
	
	public ComposedUIObj attackComponent;
	public ComposedUIObj buffComponent;
	
	/// <summary>
	/// Highest attack count shown; larger counts are displayed as this value.
	/// </summary>
	[NonSerialized]
	private static int MAX_ATTACK_NUMBER = 99;
	[NonSerialized]
	private static string PATH = "buff_";
	
	//是否显示出alert(攻击)
	private bool g_isDisplayAlert;
	/// <summary>
	/// The alert starts hidden with its button disabled, and the closing Update() call pulls the
	/// current buff and alert state at once.
	/// </summary>
	public override void Init()
	{
		((SimpleUIObj)iconAttack).Init();
		((SimpleUIObj)iconAttackNum).Init();
		iconAttack.useTile = true;
		iconAttack.drawTileByGraphics = true;
		iconAttack.tile = TextureMgr.instance().ElseIconSpt().GetTile("buff_attack");

		((SimpleUIObj)iconBuff1).Init();
		((SimpleUIObj)iconBuff2).Init();
		((SimpleUIObj)iconBuff3).Init();
		((SimpleUIObj)iconBuff4).Init();
		((SimpleUIObj)iconBuff5).Init();
		
		((SimpleUIElement)simpleBtn).Init();
		simpleBtn.OnClick = this.handleClick;
		
		((SimpleUIElement)simpleBtnAlert).Init();
		simpleBtnAlert.OnClick = this.handleClickAlert;
		
	
		g_isDisplayAlert= false;
		iconAttack.SetVisible(g_isDisplayAlert);
		iconAttackNum.SetVisible(g_isDisplayAlert);
		simpleBtnAlert.SetDisabled(!g_isDisplayAlert);
				
		attackComponent.Init();
		buffComponent.Init();

        this.priv_initLayout();
		Update();
	}
	
	/// <summary>
	/// Does nothing when there is no watch tower (position -1); otherwise it pushes WatchTowerMenu
	/// with that building's info and switches its title tab to index 1.
	/// </summary>
	private void handleClickAlert() {
        Building.BuildingInfo buildingInfo = null;
        
        int watchTowerPosition = Building.instance().getPositionForType(Constant.Building.WATCH_TOWER);
        if(watchTowerPosition == -1) return ;
        buildingInfo = Building.instance().buildingInfo(watchTowerPosition, Constant.Building.WATCH_TOWER);
        MenuMgr.getInstance().PushMenu("WatchTowerMenu", buildingInfo);
        
	    WatchTowerMenu watchTowerMenu = MenuMgr.getInstance().getMenu("WatchTowerMenu") as WatchTowerMenu;
		if (watchTowerMenu != null) {
			watchTowerMenu.titleTab.SelectTab(1);
		}
        
		return;
	}
	
	/// <summary>
	/// BuffMenu opens with a zoom transition starting from the button's centre in relative screen
	/// coordinates.
	/// </summary>
	private void handleClick()
	{
		MenuMgr.getInstance().PushMenu("BuffMenu", null, "trans_zoomComp",
			GameMain.instance().ScreenToRelativeRect(simpleBtn.ScreenRect).center);
	}
	
	/// <summary>
	/// Nothing happens here on Repaint events. Otherwise the button spans from the first occupied
	/// slot to the right edge of the last component: with three buffs it starts at slot 2; with
	/// none it covers only the last slot.
	/// </summary>
	public override int Draw()
	{
		if (Event.current.type == EventType.Repaint) {
		} else {
			Label component = null;
			
			Array buffIconForMainChrome = BuffAndAlert.instance().buffIconForMainChrome;
			if (buffIconForMainChrome.length > 0) {			
				component = buffComponent.component[5 - buffIconForMainChrome.length] as Label;
				
				simpleBtn.rect.x = component.rect.x;
				simpleBtn.rect.width = buffComponent.component[buffComponent.component.Length-1].rect.xMax - simpleBtn.rect.x;
				simpleBtn.rect.y = component.rect.y;
				simpleBtn.rect.height = component.rect.height;
				
			
			} else {
				component = buffComponent.component[buffComponent.component.Length - 1] as Label;
				simpleBtn.rect.x = component.rect.x;
				simpleBtn.rect.width = component.rect.width;
				simpleBtn.rect.y = component.rect.y;
				simpleBtn.rect.height = component.rect.height;
				
			}
			
			simpleBtn.MakeNeedScreenRectOnce();
			simpleBtn.Draw();
		}
		return 0;
	}
	
	public virtual bool isDisplayAlert {
		get {
			return g_isDisplayAlert;
		}
	}
	
	/// <summary>
	/// Attack count above zero turns the icon, the counter and the alert button on; zero or below
	/// turns them off.
	/// </summary>
	public override void  Update()
	{
		BuffAndAlert.instance().update();
		if(BuffAndAlert.instance().isUpdateAlert){
			if(BuffAndAlert.instance().attackNum>0) {
				this.g_isDisplayAlert=true;
				this.iconAttackNum.txt=this.createAttackNum(BuffAndAlert.instance().attackNum);
			}else {
				this.g_isDisplayAlert=false;
			}
				this.iconAttack.SetVisible(this.g_isDisplayAlert);
				this.iconAttackNum.SetVisible(this.g_isDisplayAlert);
				this.simpleBtnAlert.SetDisabled(!this.g_isDisplayAlert);
				BuffAndAlert.instance().setAlertFalse();
		}
		// Buff icons are right-aligned: with two buffs, entry 0 goes to slot 3 and entry 1 to slot
		// 4. With no buffs, slot 4 shows the buff_5 tile.
		if(BuffAndAlert.instance().isUpdateBuff){
			this.clearPic();
			//再重新赋值
			Label component=null;
			Array buffIconForMainChrome=BuffAndAlert.instance().buffIconForMainChrome;
			if(buffIconForMainChrome.length!=0)
			{
				for(int i = 0; i < buffIconForMainChrome.length; i++){
					component=this.buffComponent.component[5 - buffIconForMainChrome.length+i] as Label;
					component.useTile=true;
					component.tile = TextureMgr.instance().ElseIconSpt().GetTile(PATH+buffIconForMainChrome[i]);
				}
			}else{
				component=this.buffComponent.component[4] as Label;
				component.useTile=true;
				component.tile = TextureMgr.instance().ElseIconSpt().GetTile(PATH+"5");
			}
			BuffAndAlert.instance().setBuffFalse();
		}
	}
	
	/// <summary>
	/// Pads single digits and caps the value: 7 gives "07", 42 gives "42", 150 gives "99".
	/// </summary>
	private string createAttackNum(int num)
	{
		string result = null;
		
		if (num > MAX_ATTACK_NUMBER)
		{
			result = MAX_ATTACK_NUMBER + string.Empty;
		}
		else if (num < 10)
		{
			result = "0" + num;
		}
		else
		{
			result = num + string.Empty;
		}
		
		return result;
	}
	
	/// <summary>
	/// Wipes the background and tile of every buff slot so icons from an earlier refresh do not
	/// linger.
	/// </summary>
	private void clearPic()
	{
		Label component = null;
		for(int i = 0; i < buffComponent.component.Length; i=i+1){
			//cast to Label
			component=buffComponent.component[i] as Label;
			component.mystyle.normal.background = null;
			component.useTile=false;
		}
	}
	
	/// <summary>
	/// Disabling also reaches the BuffMenu button, not just this widget.
	/// </summary>
	public override void SetDisabled(bool disabled)
	{
		((UIElement)simpleBtn).SetDisabled(disabled);
		base.SetDisabled(disabled);
	}
	
	public UILayout.UIFrame m_Root;
	public UILayout.Grid m_iconsLayout;
	public UILayout.UIFrame m_attackFrame;
    private void priv_initLayout()
    {
		TextureMgr tm = TextureMgr.instance();
        TextAsset asset = null;
        if (KBN._Global.IsLargeResolution())
        {
            asset = tm.LoadUILayout("BuffIcon.high");
        }
        else
        {
            asset = tm.LoadUILayout("BuffIcon.low");
        }
		System.IO.Stream stream = new System.IO.MemoryStream(asset.bytes);
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters["@ThisMenu"] = this;
        m_Root = UILayout.XAMLResReader.ReadFile(stream, parameters) as UILayout.UIFrame;
        m_iconsLayout = m_Root.FindItem("_Main") as UILayout.Grid;
        m_attackFrame = m_Root.FindItem("AttackZone");
	}

    public virtual UILayout.UIFrame UIFrame
    {
        get
        {
            return m_Root;
        }
    }
}
