/*
 * A list row that shows one knight: avatar, name, level, attack, life, troop limit, an experience
 * bar and five equipment slots, plus a popup tip for a tapped piece of gear. Data comes in as a
 * knight id through SetRowData or as an object through SetUIData, and the Data setter fills the
 * labels and slots from it. Init must run first, since it wires the slots, the tip and the button.
 * Each Draw recomputes the row's screen rectangle and calls the gesture activation callbacks,
 * while Update runs two timers that decide when a screen tap may close the tip. OnClear and
 * OnPopOver undo what RegisterGesture adds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ArrayList = System.Collections.ArrayList;
using UnityScript.Lang;
using Boo.Lang;

[Serializable]
public class GearKnightInfoMenu : ListItem, GestureReceiver, ITouchable
{
	public KnightInfoEquipItem prefabEquipItem;
	public KnightInfoEquipItem prefabEquipItem1;
	public KnightInfoEquipItem prefabEquipItem2;
	public KnightInfoEquipItem prefabEquipItem3;
	public KnightInfoEquipItem prefabEquipItem4;
	public Label knightBackground;
	public Label underLineLabel;
	public Label knightAvatar;
	public Label knightName;
	public Label knightPropLevel;
	public Label knightPropAttack;
	public Label knightPropLife;
	public Label knightPropTroopLimit;
	public ProgressBar knightExpProgress;
	public Label knightExpLabel;
	public Button gotoExpBtn;
	public Label[] knightPropExtras;
	/// <summary>
	/// Set to 2 in the constructor, the same count of extra labels that SetKnightVolatiteProps
	/// writes.
	/// </summary>
	readonly
	int PropMaxExtraCnt;
	readonly
	int EquipMaxCnt;
	object data;
	/// <summary>
	/// Callbacks supplied by the gesture system through the Set...ActiveFunction methods;
	/// UpdateGestures calls each one once per Draw, passing this row.
	/// </summary>
	ICallable touchableActivated;
	ICallable receiverActivated;
	/// <summary>
	/// The row's rectangle in screen coordinates, rebuilt on every Draw by Local2ScreenRect and
	/// returned by GetAbsoluteRect.
	/// </summary>
	Rect screenAbsoluteRect;
	[HideInInspector]
	public ICallable OnLongPressedDelegate;
	
	[HideInInspector]
	public ICallable OnLongPressReleasedDelegate;
	
	public GearInformationTip tip;
	GearArmTip gearTip;
	/// <summary>
	/// True while the 0.6 s window runs that Update starts when a screen tap closes the tip.
	/// </summary>
	bool isCanTimeCounter;
	float tipShowTimeCounter;
	/// <summary>
	/// Seconds since the tip was opened, counted only while lastIsTipShow is true; a tap closes the
	/// tip only once this reaches 0.55.
	/// </summary>
	float tipCanHideCounter;
	/// <summary>
	/// Set when a tip opens and cleared 0.6 s after a tap closes it; while true, background clicks
	/// are ignored and an icon click only clears this flag instead of opening a tip.
	/// </summary>
	bool lastIsTipShow;
	/// <summary>
	/// Slot whose icon is highlighted; ClearSelectEquipItem darkens it and resets this to null.
	/// </summary>
	KnightInfoEquipItem selectItem;

	public GearKnightInfoMenu() : base()
	{
		PropMaxExtraCnt = 2;
		EquipMaxCnt = 5;
	}
	
	public override void Init()
	{
		base.Init();
		
		knightExpProgress.Init();
		// Shows half progress until SetKnightInfo sets the real ratio.
		knightExpProgress.SetCurValue(0.5f);
		
		InitBackground();
		InitEquipItems();
		InitTip();
		RegisterGUIEvents();
		LocalizeWords();
		InitVariables();
		// The extra property labels start hidden; ShowKnightVolatiteProps is the only place their
		// visibility changes.
		ShowKnightVolatiteProps(false);
	}
	
	void InitVariables()
	{
		isCanTimeCounter = false;
		tipShowTimeCounter = 0f;
		lastIsTipShow = false;
		selectItem = null;
	}
	
	void InitBackground()
	{
		GearSysHelpUtils.SetLabelTexture(knightBackground, "Brown_Gradients", TextureType.DECORATION);
	}
	
	void InitEquipItems()
	{
		prefabEquipItem.Init();
		prefabEquipItem1.Init();
		prefabEquipItem2.Init();
		prefabEquipItem3.Init();
		prefabEquipItem4.Init();
		
		// Slot indexes 0 to 4 follow the arm order in GetKnightArmByIndex: Sword, Shield, Helmet,
		// Armer, Pants.
		prefabEquipItem.IndexInList = 0;
		prefabEquipItem1.IndexInList = 1;
		prefabEquipItem2.IndexInList = 2;
		prefabEquipItem3.IndexInList = 3;
		prefabEquipItem4.IndexInList = 4;
		
		// Icon clicks open or close the gear tip; background button clicks (below) ask the slot to
		// reinforce.
		prefabEquipItem.SetClickItemIcon(new CompilerGenerated.ObjectHandler(OnClickEquipItem));
		prefabEquipItem1.SetClickItemIcon(new CompilerGenerated.ObjectHandler(OnClickEquipItem));
		prefabEquipItem2.SetClickItemIcon(new CompilerGenerated.ObjectHandler(OnClickEquipItem));
		prefabEquipItem3.SetClickItemIcon(new CompilerGenerated.ObjectHandler(OnClickEquipItem));
		prefabEquipItem4.SetClickItemIcon(new CompilerGenerated.ObjectHandler(OnClickEquipItem));
		
		prefabEquipItem.SetOnClickBGBtn(new CompilerGenerated.ObjectHandler(OnClickEquipItemBGBtn));
		prefabEquipItem1.SetOnClickBGBtn(new CompilerGenerated.ObjectHandler(OnClickEquipItemBGBtn));
		prefabEquipItem2.SetOnClickBGBtn(new CompilerGenerated.ObjectHandler(OnClickEquipItemBGBtn));
		prefabEquipItem3.SetOnClickBGBtn(new CompilerGenerated.ObjectHandler(OnClickEquipItemBGBtn));
		prefabEquipItem4.SetOnClickBGBtn(new CompilerGenerated.ObjectHandler(OnClickEquipItemBGBtn));
	}
	
	public virtual void OnSelect()
	{
		tip.CompareRequire = true;
	}
	
	void InitTip()
	{
		// The tip must be assigned before Init is called on the wrapper.
		gearTip = new GearArmTip();
		gearTip.tip = tip;
		gearTip.Init();
	}
	
	void LocalizeWords()
	{
		gotoExpBtn.txt = global::Datas.getArString("Common.PlusExp_button");
	}
	
	void RegisterGUIEvents()
	{
		gotoExpBtn.OnClick = OnClickGotoExpBtn;
	}
	
	public virtual void RegisterGesture()
	{
		// Each registration is removed by UnregisterGesture, which OnClear and OnPopOver both
		// call.
		GestureManager.Instance().RegistReceiver(this);
		GestureManager.Instance().RegistTouchable(this);
	}
	
	void UnregisterGesture()
	{
		GestureManager.Instance().RemoveReceiver(this);
		GestureManager.Instance().RemoveTouchable(this);
	}
	
	public override int Draw()
	{
		if(ReferenceEquals(this, null))
		{
			return 0;
		}
		// The screen rectangle is taken before the group opens so that it matches the rect the
		// group uses this frame.
		prot_calcScreenRect();
		Local2ScreenRect();
		UpdateGestures();
		GUI.BeginGroup(rect);
		
		prefabEquipItem.Draw();
		prefabEquipItem1.Draw();
		prefabEquipItem2.Draw();
		prefabEquipItem3.Draw();
		prefabEquipItem4.Draw();
		knightBackground.Draw();
		underLineLabel.Draw();
		knightAvatar.Draw();
		knightName.Draw();
		knightPropLevel.Draw();
		knightPropAttack.Draw();
		knightPropLife.Draw();
		knightPropTroopLimit.Draw();
		knightExpProgress.Draw();
		knightExpLabel.Draw();
		gotoExpBtn.Draw();
		// The extra labels array may be unassigned, so it is checked before drawing.
		if(null != knightPropExtras)
		{
			for(int i = 0; i < knightPropExtras.Length; i++)
				knightPropExtras[i].Draw();
		}
		
		// Later IMGUI calls paint over earlier ones, so the tip, drawn last, sits above every
		// other element.
		DrawTip();
		
		GUI.EndGroup();
		
		return 0;
	}
	
	void DrawTip()
	{
		if(null != gearTip)
			gearTip.Draw();
	}
	
	public override void Update()
	{
		prefabEquipItem.Update();
		prefabEquipItem1.Update();
		prefabEquipItem2.Update();
		prefabEquipItem3.Update();
		prefabEquipItem4.Update();
		
		// Counts only while a tip is open, measuring how long it has been shown.
		if(lastIsTipShow)
		{
			tipCanHideCounter += Time.deltaTime;
		}
		
		if(isCanTimeCounter)
		{
			tipShowTimeCounter += Time.deltaTime;
			// Once 0.6 s have passed after a close, the tip state resets, so the next icon click
			// opens a new tip instead of only clearing the flag.
			if(!(tipShowTimeCounter < 0.6f))
			{
				lastIsTipShow = false;
				tipCanHideCounter = 0;
				isCanTimeCounter = false;
			}
		}
		
		// Only a first-finger touch that began this frame goes on to the close check.
		if(!IsTouched()) return;
		
		if(null != gearTip && gearTip.IsShowTip())
		{
			// A tap less than 0.55 s after the tip opened leaves it shown.
			if(tipCanHideCounter < 0.55f) return;
			
			// Starts the 0.6 s window during which lastIsTipShow stays true, then closes the tip
			// and removes the highlight.
			isCanTimeCounter = true;
			tipShowTimeCounter = 0;
			ClearSelectEquipItem();
		}
	}
	
	public override void OnClear()
	{
		prefabEquipItem.OnClear();
		prefabEquipItem1.OnClear();
		prefabEquipItem2.OnClear();
		prefabEquipItem3.OnClear();
		prefabEquipItem4.OnClear();
		
		if(null != gearTip)
			gearTip.OnPopOver();
			
		UnregisterGesture();
	}
	
	public override void SetVisible(bool visible)
	{
		base.SetVisible(visible);
	}
	
	public override void SetRowData(object data)
	{
		// The row data must be a boxed knight id, which is resolved through GearManager's knight
		// list.
		var knightId = Boo.Lang.Runtime.RuntimeServices.UnboxInt32(data);
		Knight info = GearManager.Instance().GearKnights.GetKnight(knightId);
		Data = info;
	}
	
	public virtual void SetUIData(object data)
	{
		Data = data;
	}
	
	/// <summary>
	/// Null data goes to NullKnightData, which does nothing, so labels and slots keep their
	/// previous values; non-null data is expected to be a Knight.
	/// </summary>
	public virtual object Data
	{
		[DuckTyped]
		get { return data; }
		set
		{
			data = value;
			if(null == data)
			{
				NullKnightData();
				return;
			}
			Knight info = data as Knight;
			SetKnightInfo(info);
			SetEquipItems(info);
		}
	}
	
	void NullKnightData()
	{
	}
	
	public virtual void SetKnightInfo(Knight info)
	{
		// The avatar texture uses the current city's order, while the name uses the order of the
		// knight's own city.
		int cityOrder = GameMain.instance().getCurCityOrder();
		knightAvatar.useTile = true;
		knightAvatar.tile = TextureMgr.instance().GeneralSpt().GetTile(General.getGeneralTextureName(info.Name, cityOrder));
		knightName.txt = General.getKnightShowName(info.Name, GameMain.instance().getCityOrderWithCityId(info.CityID));
		
		GearSysHelpUtils.SetKnightProp(knightPropLevel, GearDef.InformationPropertyType.LEVEL, info.Level);
		double attack = GearManager.Instance().GetShowKnightAttack(info);
		GearSysHelpUtils.SetKnightProp(knightPropAttack, GearDef.InformationPropertyType.ATTACK, attack);
		double life = GearManager.Instance().GetShowKnightLife(info);
		GearSysHelpUtils.SetKnightProp(knightPropLife, GearDef.InformationPropertyType.LIFE, life);
		int troop = GearManager.Instance().GetKnightTroop(info);
		GearSysHelpUtils.SetKnightProp(knightPropTroopLimit, GearDef.InformationPropertyType.TROOP_LIMIT, troop);
		SetKnightVolatiteProps(info);
		
		// By how it is read, element 0 is the current experience and element 2 the amount needed;
		// for example 300 and 1200 give "300/1200" and a bar at 0.25.
		UnityScript.Lang.Array ary = General.instance().calcExpLvl(info.KnightID.ToString());
		int exp = _Global.INT32(ary[0]);
		int needExp = _Global.INT32(ary[2]);
		knightExpLabel.txt = exp.ToString() + "/" + needExp.ToString();
	
		// Converting to float first avoids integer division, which would make every partial bar 0;
		// a needExp of 0 yields infinity or NaN instead of throwing.
		float exptmp = _Global.FLOAT(exp);
		knightExpProgress.SetCurValue(exptmp/needExp);
	}
	
	void SetKnightVolatiteProps(Knight info)
	{
		// Needs at least two labels in knightPropExtras.
		GearSysHelpUtils.SetKnightProp(knightPropExtras[0], GearDef.InformationPropertyType.TROOP_LIMIT, info.Level);
		GearSysHelpUtils.SetKnightProp(knightPropExtras[1], GearDef.InformationPropertyType.TROOP_LIMIT, info.Level);
	}
	
	void ShowKnightVolatiteProps(bool show)
	{
		if(null != knightPropExtras)
		{
			for(int i = 0; i < knightPropExtras.Length; i++)
				knightPropExtras[i].SetVisible(show);
		}
	}
	
	void SetEquipItems(Knight info)
	{
		// A knight with no arms leaves all five slots holding their previous data.
		if(info.Arms.Length == 0) return;
		
		prefabEquipItem.Data = GetKnightArmByIndex(info, 0);
		prefabEquipItem1.Data = GetKnightArmByIndex(info, 1);
		prefabEquipItem2.Data = GetKnightArmByIndex(info, 2);
		prefabEquipItem3.Data = GetKnightArmByIndex(info, 3);
		prefabEquipItem4.Data = GetKnightArmByIndex(info, 4);
	}
	
	/// <summary>
	/// Maps a slot index to its arm type; an index outside 0 to 4 returns null.
	/// </summary>
	Arm GetKnightArmByIndex(Knight info, int index)
	{
		Arm arm = null;
		switch(index)
		{
		case 0:
			arm = info.GetArm(Constant.ArmType.Sword);
			break;
		case 1:
			arm = info.GetArm(Constant.ArmType.Shield);
			break;
		case 2:
			arm = info.GetArm(Constant.ArmType.Helmet);
			break;
		case 3:
			arm = info.GetArm(Constant.ArmType.Armer);
			break;
		case 4:
			arm = info.GetArm(Constant.ArmType.Pants);
			break;
		}
		return arm;
	}
	
	void OnClickEquipItemBGBtn(object param)
	{
		KnightInfoEquipItem uiObject = param as KnightInfoEquipItem;
		// Empty slots, and any click while a tip is open or in its closing window, are ignored.
		if(null == uiObject || null == uiObject.Data) return;
		if(lastIsTipShow) return;
		
		uiObject.OnClickReinforceBtn();
	}
	
	void OnClickEquipItem(object param)
	{
		KnightInfoEquipItem uiObject = param as KnightInfoEquipItem;
		// Clicking an empty slot closes any open tip and removes the highlight.
		if(null == uiObject || null == uiObject.Data)
		{
			ClearSelectEquipItem();
			return;
		}
		
		// Any click on a filled slot cancels a running close window.
		isCanTimeCounter = false;
		
		if(lastIsTipShow)
		{
			lastIsTipShow = false;
			tipCanHideCounter = 0;
		}
		else
		{
			SelectEquipItem(uiObject);
		}
	}
	
	void SelectEquipItem(KnightInfoEquipItem uiObject)
	{
		if(null != gearTip)
		{
			// The tip shows the arm alone, without a comparison.
			gearTip.SetIsShowCompare(false);
			gearTip.ShowTip(uiObject.Data as Arm);
			lastIsTipShow = true;
			tipCanHideCounter = 0;
		}
		
		selectItem = uiObject;
		selectItem.itemIcon.Hilighten();
	}
	
	void ClearSelectEquipItem()
	{
		if(null != gearTip)
			gearTip.CloseTip();
		
		if(selectItem)
			selectItem.itemIcon.Darken();
		
		selectItem = null;
	}
	
	void OnClickGotoExpBtn()
	{
		// Uses GearData's current knight, not this row's Data, as the "kid" passed to the boost
		// menu.
		int kId = GearData.Instance().CurrentKnight.KnightID;
		MenuMgr.instance.PushMenu("GenExpBoostMenu", new Hash {{"kid", kId}}, "trans_pop");
	}
	
	void Local2ScreenRect()
	{
		// GUIToScreenPoint of (0,0) inside the group gives the group's top-left corner on screen;
		// the group is opened only for this measurement.
		GUI.BeginGroup(rect);
		Vector2 offset = GUIUtility.GUIToScreenPoint(new Vector2(0, 0));
		GUI.EndGroup();	
		
		screenAbsoluteRect.x = offset.x;
		screenAbsoluteRect.y = offset.y;
		screenAbsoluteRect.width = rect.width;
		screenAbsoluteRect.height = rect.height;
	}
	
	public virtual Rect GetAbsoluteRect()
	{
		return screenAbsoluteRect;
	}

	public virtual string GetName()
	{
		return string.Empty;
	}
	
	public virtual bool IsVisible()
	{
		return visible;
	}

	[DuckTyped]
	public virtual object GetTag()
	{
		return null;
	}
	
	public virtual int GetZOrder()
	{
		// Fixed depth used by the gesture system to order touchables.
		return 10;
	}
	
	public virtual void SetTouchableActiveFunction(ICallable activated)
	{
		touchableActivated = activated;
	}
	
	public virtual void SetReceiverActiveFunction(ICallable activated)
	{
		receiverActivated = activated;
	}
	
	void UpdateGestures()
	{
		if(null != touchableActivated)
			touchableActivated.Call((new object[]{this}));
		if(null != receiverActivated)
			receiverActivated.Call((new object[]{this}));
	}
	
	public virtual void OnGesture(GestureManager.GestureEventType type, System.Collections.Generic.List<ITouchable> touchables, object t)
    {
	}
	
	/// <summary>
	/// Returns true only when the first touch began this frame; no touches, or a touch that is
	/// moving, stationary, ended or canceled, gives false, and mouse input is not checked.
	/// </summary>
	bool IsTouched()
	{
		bool isTouched = false;
		if(Input.touchCount > 0)
		{
			Touch touch = Input.touches[0];
			
			if(TouchPhase.Began == touch.phase)
				isTouched = true;
			else if(TouchPhase.Canceled == touch.phase)
				isTouched = false;
		}
		return isTouched;
	}
	
	public override void OnPopOver()
	{
		prefabEquipItem.OnPopOver();
		prefabEquipItem1.OnPopOver();
		prefabEquipItem2.OnPopOver();
		prefabEquipItem3.OnPopOver();
		prefabEquipItem4.OnPopOver();
		knightBackground.OnPopOver();
		underLineLabel.OnPopOver();
		knightAvatar.OnPopOver();
		knightName.OnPopOver();
		knightPropLevel.OnPopOver();
		knightPropAttack.OnPopOver();
		knightPropLife.OnPopOver();
		knightPropTroopLimit.OnPopOver();
		knightExpProgress.OnPopOver();
		knightExpLabel.OnPopOver();
		gotoExpBtn.OnPopOver();
		// Unregisters gestures before destroying the row so the gesture manager keeps no reference
		// to it.
		UnregisterGesture();
		UIObject.TryDestroy(this);
	}
}
