/*
 * Runs the gear equipment tab. It shows the current knight's panel, an arc selector of arm types
 * and a scrolling list of arms. The user can drag arms between the list and the knight, flip
 * between knights, and open arm tips. Init builds every sub-control and registers them and this
 * object with GestureManager. OnGesture then routes each gesture to typed handlers, while Update
 * and Draw tick every sub-control each frame. A drag lives in mDragedItem: a long press creates
 * it, long moves follow the pointer, and a release either destroys it or starts a line animation.
 * That animation's finish callback puts or removes the arm through GearManager, queues a GearNet
 * save and refreshes the selector. Knight flipping runs through KnightTransition as Begin followed
 * by Finish, and OnFinish shifts GearData's current knight.
 */
using System;
using UnityEngine;
using Boo.Lang;
using Boo.Lang.Runtime;
using System.Collections.Generic;

[Serializable]
public class GearEquipment : TabContentUIObject, GestureReceiver, ITouchable
{
    public Label[] armDrawLabels;
    public KnightPanel panel;
    public Label photoFrame;
    public Label flowerLeftBottom;
    public Label flowerRightTop;
    /// <summary>
    /// Drives the effect on the top-right corner flower; DrawPhotoFrames draws it in place of
    /// flowerRightTop's own Draw.
    /// </summary>
    Rotate m_rotate;
    public Label scrollBackground;
    public InfoTipsBar cannotEquipTips;
    /// <summary>
    /// Copied into the panel by InitPanel.
    /// </summary>
    public Rect[] KnightArmDestinations;
    public GearInformationTip tip;
    /// <summary>
    /// Wraps the inspector-assigned tip; tipItem is the list item highlighted while that tip is
    /// open, so HideTip can darken it again.
    /// </summary>
    private GearArmTip gearTip;
    private GearScrollViewItem tipItem;
    private GearArmSelect armSelect;
    public ArcSelectControl arcSelectControl;
    public ScrollList weaponsView;
    private List<Arm> arms;
    /// <summary>
    /// Touch area over the window above the scroll bar; its slide gestures drive knight flipping in
    /// OnOcupied.
    /// </summary>
    private OcupiedTouchable ocupied;
    private ICallable receiverActivated;
    /// <summary>
    /// Cleared while the scroll list is being slid so a long press during scrolling does not start
    /// a drag; restored on SlideOver.
    /// </summary>
    private bool canItem = true;
    /// <summary>
    /// Started for 4 seconds when a slide ends in OnAction; OnTime then stops the scroll list from
    /// updating.
    /// </summary>
    private Timer timer;
	
	private LineGUIAnimation putLineAnimation = null;
	private LineGUIAnimation removeLineAnimation = null;
	
	/// <summary>
	/// The floating copy of the arm being dragged, or null when no drag is active; most gesture
	/// handlers return early on null.
	/// </summary>
	private GearScrollViewItem mDragedItem;
	/// <summary>
	/// Set by LineAnimate and cleared by the finish callbacks. While set, new drags, pointer
	/// following, tips and the idle timeout in DrawDragedItem are all held off.
	/// </summary>
	private bool isAnimated;
	/// <summary>
	/// The item whose tip is open. HideTip nulls it, so tapping an item while its tip is open
	/// closes the tip instead of reopening it.
	/// </summary>
	private GearScrollViewItem showItem;
    public Button sequenceButton;
    private GearArmSort armSort;
	/// <summary>
	/// Fixed 640x960 rect returned by GetAbsoluteRect, so the window itself is a touchable across
	/// the whole screen area.
	/// </summary>
	private Rect mAbsoluteRect;
    /// <summary>
    /// Activation callbacks handed in by GestureManager; DrawInterface invokes both every frame
    /// with this object.
    /// </summary>
    private ICallable mActivated;
    public Button forwardButton;
    public Button backwardButton;
    private KnightTransition transition;
    private Timer netTimer;
    private double saveInterval;
    /// <summary>
    /// Frame that flashes over the scroll area. While it is visible, or if it is null,
    /// IsGestureValid rejects every gesture.
    /// </summary>
    public FlashLabel flash;
    public Button skillButton;

    /// <summary>
    /// Seconds since the last gesture: OnGesture resets it and UpdateEventTime adds frame time.
    /// DrawDragedItem drops a non-animating drag once it reaches 1 second.
    /// </summary>
    private double eventTime;
    public Button backButton_back;
    public Button forwardButton_back;
    public Button iButton_back;
    public Button detailButton_back;

    /// <summary>
    /// Help text faded in from alpha 0 to 1 once each time the tab is selected.
    /// </summary>
    public FlashLabel tipHelp;

    /// <summary>
    /// CANNOT_MOUNT has no case in ShowCantEquipTips, so it falls back to the "Gear.KnightsOutside"
    /// text.
    /// </summary>
    [Serializable]
    public enum CantEquipCondition
    {
        KNIGHT_OUTSIDE,
        KNIGHT_LV_NOT_MET,
        CANNOT_MOUNT,
    }

    /// <summary>
    /// Adapts a plain Action to the ICallable that LineAnimate takes as its finish callback; Call
    /// ignores its arguments and returns null.
    /// </summary>
    private class CallableAction : ICallable
    {
        private readonly Action action;

        public CallableAction(Action action)
        {
            this.action = action;
        }

        public object Call(object[] args)
        {
            action();
            return null;
        }
    }
	
	/// <summary>
	/// Order matters here. armSort must exist before InitArcControl reads its SortFunction, and
	/// scrollBackground's rect must be set before InitOcupied and InitFlash size themselves from
	/// it. The panel must be initialised before InitTransition touches panel.hand.
	/// </summary>
	public override void Init() 
    {				
        putLineAnimation = null;
        removeLineAnimation = null;
				
		InitScrollBackground();		
        InitSequenceButton();
		InitButton();
		
		InitWeaponsView();
		InitArcControl();	
		InitPanel();
		InitTip();		
		InitAbsoluteRect();
		InitData();
        InitTransition();
        InitNet();
        InitFlash();
        InitSkillButton();
        InitPhotoFrames();
		
		InitOcupied();

        InitBackForwardButton();

        // Each registered touchable feeds OnGesture; OnPopOver removes the same set, plus the
        // skill button registered in InitSkillButton.
        GestureManager.Instance().RegistTouchable(arcSelectControl);
		GestureManager.Instance().RegistReceiver(this);
		GestureManager.Instance().RegistTouchable(this);
		GestureManager.Instance().RegistTouchable(weaponsView);
		GestureManager.Instance().RegistTouchable(ocupied);

        //help
        InitHelp();
		
		InitTimer();

		isAnimated = false;
        InitTest();
    }

    private void InitScrollBackground()
    {
        // Disables tiling so the bar texture is drawn once across the rect.
        scrollBackground.useTile = false;
		scrollBackground.setBackground("tool bar_bottom", TextureType.BACKGROUND);
        scrollBackground.Init();
    }
	
	private void InitPanel()
	{
		panel.Init();
		// The panel uses these rects as the slot positions for each arm category.
		panel.KnightArmDestinations = KnightArmDestinations;
	}

    private void InitPhotoFrames()
    {
        photoFrame.Init();
        photoFrame.setBackground("double_deck", TextureType.DECORATION);
        flowerLeftBottom.Init();
        flowerLeftBottom.setBackground("corner_pattern", TextureType.DECORATION);
        flowerRightTop.Init();
        flowerRightTop.setBackground("corner_pattern", TextureType.DECORATION);
        m_rotate = new Rotate();
        // Started once here and drawn each frame by DrawPhotoFrames.
        m_rotate.init(flowerRightTop, 2, 0, 0, 180);
        m_rotate.playEffect();
    }

    private void InitTest()
    {
    }

    /// <summary>
    /// Loads normal and pressed textures for the knight flip arrows and hooks them to ForwardClick
    /// and BackwardClick.
    /// </summary>
    private void InitButton()
    {
        forwardButton.Init();
        backwardButton.Init();
        forwardButton.mystyle.normal.background = TextureMgr.instance().LoadTexture("gear_button_flip_right_normal", TextureType.BUTTON);
        forwardButton.mystyle.active.background = TextureMgr.instance().LoadTexture("gear_button_flip_right_down", TextureType.BUTTON);
        backwardButton.mystyle.normal.background = TextureMgr.instance().LoadTexture("gear_button_flip_left_normal", TextureType.BUTTON);
        backwardButton.mystyle.active.background = TextureMgr.instance().LoadTexture("gear_button_flip_left_down", TextureType.BUTTON);

        // Z-order 10 places the arrows above the scroll list and ocupied, which both use 1.
        backwardButton.SetZOrder(10);
        backwardButton.SetName("backwardButton");
        forwardButton.SetZOrder(10);
        forwardButton.SetName("forwardButton");

        forwardButton.OnClick = new Action(ForwardClick);
        backwardButton.OnClick = new Action(BackwardClick);

        forwardButton.alphaEnable = true;
        backwardButton.alphaEnable = true;
        forwardButton.alpha = 1f;
        backwardButton.alpha = 1f;

        // Widens the hit area by 20 px on each side and 50 px above and below. For example, a
        // 40x60 button at (100,200) gets the touch rect (80,150,80,160).
        forwardButton.TouchRect = new Rect(forwardButton.rect.x - 20, forwardButton.rect.y - 50, forwardButton.rect.width + 40, forwardButton.rect.height + 100);
        backwardButton.TouchRect = new Rect(backwardButton.rect.x - 20, backwardButton.rect.y - 50, backwardButton.rect.width + 40, backwardButton.rect.height + 100);
    }

    /// <summary>
    /// Called for every touchable in OnGesture and matched by name, so a click on either arrow
    /// flips the knight through the gesture path.
    /// </summary>
    private void OnBackForward(GestureManager.GestureEventType type, ITouchable item, object time)
    {
        if (item == null)
            return;

        if (type == GestureManager.GestureEventType.Clicked)
        {
            if (item.GetName() == "backwardButton")
                BackwardClick();
            else if (item.GetName() == "forwardButton")
                ForwardClick();
        }
    }

    /// <summary>
    /// The scroll list is not updated while an arm is being dragged, so it stays still under the
    /// dragged copy.
    /// </summary>
    public override void Update()
    {
        UpdateArcSelect();
		if(mDragedItem == null)
			weaponsView.Update();
        UpdateTransition();
        UpdateNet();
        UpdateFlash();
        UpdateSkillButton();
        panel.Update();
        UpdateEventTime();
        cannotEquipTips.Update();
		UpdateTimer();

        UpdateBackForwardButton();

        UpdateHelp();
    }

    private void InitTip()
    {
        gearTip = new GearArmTip();
        gearTip.tip = tip;
        gearTip.Init();
        tipItem = null;
        cannotEquipTips.Init();
        // Preloads the default text; ShowCantEquipTips replaces it per condition.
        cannotEquipTips.setInfoContent(Datas.getArString("Gear.KnightsOutside"));
    }
	
    /// <summary>
    /// Also draws the flip arrows, so they render above the panel, list and dragged item.
    /// </summary>
    private void DrawTip()
    {
        forwardButton.Draw();
        backwardButton.Draw();

        gearTip.Draw();
        cannotEquipTips.Draw();
    }

    /// <summary>
    /// Skipped during a tutorial step. Otherwise it opens the comparison tip for the item's arm and
    /// highlights the item.
    /// </summary>
    private void ShowTip(GearScrollViewItem item)
    {
        if (NewFteMgr.Instance().IsDoingFte)
            return;
        gearTip.SetIsShowCompare(true);
        gearTip.ShowTip(item.TheArm);
        tipItem = item;
        tipItem.Hilighten();
        showItem = item;
    }

    /// <summary>
    /// Returns true if a tip was actually closed. Callers such as OnLongPress and OnShortPressed
    /// use this so a tap first dismisses a tip instead of acting.
    /// </summary>
    private bool HideTip()
    {
        bool closed = false;
        if (gearTip.IsShowTip())
        {
            gearTip.CloseTip();
            if (tipItem != null)
                tipItem.Darken();
            showItem = null;
            closed = true;
        }

        if (cannotEquipTips.IsShow())
        {
            cannotEquipTips.Hide();
            closed = true;
        }
        return closed;
    }

    /// <summary>
    /// Draws back to front: frames and panel first, then the selector, list and overlays. The
    /// dragged item, tips and help are drawn last so they sit on top. Always returns 0.
    /// </summary>
    public override int Draw()
    {
        DrawPhotoFrames();
        scrollBackground.Draw();
        DrawSkillButton();
	
		panel.Draw();
		
        DrawArcSelect();

		weaponsView.Draw();

        DrawSequenceButton();
        DrawInterface();
        DrawTransition();
        DrawOcupied();
        DrawFlash();
        DrawDragedItem();
        DrawTip();


        DrawBackForwardButton();

        DrawHelp();

        return 0;
    }
       
    /// <summary>
    /// Reads armSort.SortFunction, so InitSequenceButton must have run first. The selector starts
    /// on unarmed items and reports picks through OnArmSelect.
    /// </summary>
    private void InitArcControl()
    {
        armSelect = new GearArmSelect();
        armSelect.arcSelectControl = arcSelectControl;
        armSelect.weaponsView = weaponsView;
        armSelect.sortFunction = armSort.SortFunction;
        armSelect.OnSelect = OnArmSelect;
		armSelect.ArmsType = GearArmSelect.ArmsState.NotArmed;
        armSelect.ShowRedRect = true;
        armSelect.Init();
    }

    /// <summary>
    /// Any selection flashes the scroll frame; the index is not used.
    /// </summary>
    private void OnArmSelect(int index)
    {
        Hilighten();
    }

	private void UpdateArcSelect()
	{
		armSelect.Update();
	}
	/// <summary>
	/// Blocks selector input while a drag is in progress so the drag cannot change the arm type
	/// underneath it.
	/// </summary>
	private void DrawArcSelect()
	{
		if(mDragedItem != null)
			armSelect.DisableInput = true;
		else
			armSelect.DisableInput = false;
		
		armSelect.Draw();
	}
	
    private void InitData()
    {
        GearData.Instance().AddKnightListener(this);
    }

    public override void OnPush(object param)
    {
        base.OnPush(param);
        OnSelect();
    }

    /// <summary>
    /// Passes the index to GearData and always returns false.
    /// </summary>
    private bool SetCurrentIndex(int index)
    {
        GearData.Instance().SetCurrentIndex(index);
        return false;
    }

    /// <summary>
    /// Closes any open tip and stops the selector when the tab goes inactive.
    /// </summary>
    public override void OnInActive()
    {
        HideTip();
        armSelect.Stop();
    }

    /// <summary>
    /// A null new knight leaves the panel's knight as it was. The title and arrows read
    /// CurrentKnight from GearData rather than n.
    /// </summary>
    public virtual void OnCurrentKnightChanged(Knight o, Knight n)
    {
        if (n != null)
            panel.TheKnight = n;
        SetMenuTitle();
        TransitionOnKnightChanged();
        ScrollOnCurrentKnightChanged(n);
    }

    private void ScrollOnCurrentKnightChanged(Knight knight)
    {
        if (knight == null)
            return;

        armSelect.UpdateCurrent();
    }

    private Knight CurrentKnight
    {
        get
        {
            return GearData.Instance().CurrentKnight;
        }
    }

    private void SetMenuTitle()
    {
        if (OnSetTitle != null)
            OnSetTitle.Call(new object[] { General.getKnightShowName(CurrentKnight.Name, GameMain.instance().getCityOrderWithCityId(CurrentKnight.CityID)) });
    }

    /// <summary>
    /// Undoes the registrations made in Init and InitSkillButton, stops listening to GearData, and
    /// releases helpers and any drag in progress.
    /// </summary>
    public override void OnPopOver()
    {
        GestureManager.Instance().RemoveTouchable(ocupied);
        GestureManager.Instance().RemoveTouchable(arcSelectControl);
		GestureManager.Instance().RemoveReceiver(this);
		GestureManager.Instance().RemoveTouchable(this);
		GestureManager.Instance().RemoveTouchable(weaponsView);
		GestureManager.Instance().RemoveTouchable(ocupied);
        GestureManager.Instance().RemoveTouchable(skillButton);
        GearData.Instance().RemoveKnightListener(this);
        armSelect.OnPopOver();
        transition.OnPopOver();
        gearTip.OnPopOver();
        weaponsView.Clear();
		if(mDragedItem != null)
			DestroyDragedItem();
        armSort.OnPopOver();
    }
	
	/// <summary>
	/// Tags the shared GearItems template item as Scroll before the list is built from it, so the
	/// list's items report the Scroll type to the drag handlers.
	/// </summary>
	private void InitWeaponsView()
    {
		weaponsView.SetZOrder(1);
		GearScrollViewItem.Tag scrollTag = new GearScrollViewItem.Tag();
		scrollTag.type = GearScrollViewItem.ItemType.Scroll;
		GearItems.Instance().item.tagItem = scrollTag;
		GearItems.Instance().item.Init();
		weaponsView.Init(GearItems.Instance().item);
        canItem = true;
    }

    /// <summary>
    /// Add and Remove both only re-read the selector's current selection.
    /// </summary>
    private void Add()
    {
        Refresh();
    }

    private void Remove()
    {
        Refresh();
    }

    private void Refresh()
    {
        armSelect.UpdateCurrent();
    }

    private void Clear()
    {
        weaponsView.Clear();
    }
	
	/// <summary>
	/// Gestures on the sort button: slides still move the knight transition, clicks toggle the sort
	/// outside tutorials, and an active drag keeps following or ends on release.
	/// </summary>
	private void OnSequence(GestureManager.GestureEventType type, ITouchable item, object time)
	{
        HideTip();
		if(type == GestureManager.GestureEventType.SlideMove)
			InputCurrent();
		else if(type == GestureManager.GestureEventType.SlideOver)
            Finish();
        else if (type == GestureManager.GestureEventType.Clicked)
        {
            if (NewFteMgr.Instance().IsDoingFte)
                return;
            armSort.OnSequenceClick();
        }
        else if (type == GestureManager.GestureEventType.DoubleClicked)
        {
            if (NewFteMgr.Instance().IsDoingFte)
                return;
            armSort.OnSequenceClick();
        }
		
		if(mDragedItem == null)
			return;
		
		if(type == GestureManager.GestureEventType.LongMove)
			OnLongMove();
		else if(type == GestureManager.GestureEventType.LongRelease)
		    OnOnlyWindowRelease();
	}

    /// <summary>
    /// Same slide and drag handling as OnSequence, for gestures that land on the arc selector.
    /// </summary>
    private void OnArc(GestureManager.GestureEventType type, ITouchable item, object time)
    {
        HideTip();
        if (type == GestureManager.GestureEventType.SlideMove)
            InputCurrent();
        else if (type == GestureManager.GestureEventType.SlideOver)
            Finish();
		
		if(mDragedItem == null)
			return;
		
		if(type == GestureManager.GestureEventType.LongMove)
			OnLongMove();
		else if(type == GestureManager.GestureEventType.LongRelease)
		    OnOnlyWindowRelease();
    }

	private void InitOcupied()
	{
		ocupied = new OcupiedTouchable();
		// Covers the window minus the scroll bar height. For example, a 640x960 window with a 200
		// px bar gives a 640x760 area.
		ocupied.rect = new Rect(0, 0, rect.width, rect.height - scrollBackground.rect.height);
		ocupied.SetZOrder(1);
		ocupied.SetName("ocupied");
	}
	
	private void DrawOcupied()
	{
		ocupied.Draw();
	}
	
	/// <summary>
	/// Slide press starts a knight transition, slide move feeds it, and slide over ends it.
	/// </summary>
	private void OnOcupied(GestureManager.GestureEventType type, ITouchable item, object time)
	{
		OcupiedTouchable os = null;
        os = item as OcupiedTouchable;
        if (os == null)
            return;
		if(os.GetName() != "ocupied")
			return;
		
		if(type == GestureManager.GestureEventType.SlidePress)
			Begin();
		else if(type == GestureManager.GestureEventType.SlideMove)
			InputCurrent();
        else if (type == GestureManager.GestureEventType.SlideOver)
            Finish();
	}

    /// <summary>
    /// Outside a tutorial step this always returns true. During a step, only drag-drop steps allow
    /// anything, and only on the item the step traces, or on its match in the panel when that slot
    /// is still empty.
    /// </summary>
    private bool IsCanOpItemByFte(GearScrollViewItem item)
    {
        NewFte fte = NewFteMgr.Instance().GetCurrentFte;
        if (fte != null && fte.CurrStep != null)
        {
            if (!(fte.CurrStep.Action is GuideDragDropped))
                return false;

            GearScrollViewItem findItem = fte.CurrStep.Action.TraceUIObj as GearScrollViewItem;
            if (panel.CheckIsNullTransitItem(findItem))//还没有放，说明下一步是要放，但放之前要点全部放
                findItem = panel.GetMatchItem(findItem);

            if ( findItem != item)
                return false;
        }
        return true;
    }

	/// <summary>
	/// The item's arm must match the tutorial step before a long press starts a drag; long moves
	/// are handled elsewhere.
	/// </summary>
	private void OnItem(GestureManager.GestureEventType type, ITouchable item, object time)
	{
        GearScrollViewItem i = null;
		i = item as GearScrollViewItem;
        if (i == null)
            return;

        if (type == GestureManager.GestureEventType.LongPress)
        {
            if (!IsCanOpItemByFte(i))
                return;
            OnLongPress(i);
        }
        else if (type == GestureManager.GestureEventType.LongRelease)
            OnLongRelease(i);
        else if (type == GestureManager.GestureEventType.LongMove)
            return;
        else if (type == GestureManager.GestureEventType.Clicked)
            OnShortPressed(i);
        else if (type == GestureManager.GestureEventType.DoubleClicked)
            OnDoubleClick(i);
	}

	/// <summary>
	/// Releasing over the list first returns a knight-sourced arm to the list. If OnScrollRelease
	/// leaves the drag alive, OnOnlyWindowRelease then animates it back. During a tutorial the list
	/// is kept from scrolling.
	/// </summary>
	private void OnScroll(GestureManager.GestureEventType type, ITouchable item, object time)
	{
		ScrollList list = null;
        list = item as ScrollList;
        if (list == null)
            return;
		
		if(type == GestureManager.GestureEventType.LongRelease)
		{
			OnScrollRelease();
			OnOnlyWindowRelease();
		}
		else if(type == GestureManager.GestureEventType.LongMove)
			OnLongMove();
		else if(type == GestureManager.GestureEventType.SlidePress)
			canItem = false;
		else if(type == GestureManager.GestureEventType.SlideMove)
        {
            canItem = false;

            if (NewFteMgr.Instance().IsDoingFte)
                weaponsView.updateable = false;
            else
                weaponsView.updateable = true;
        }
		else if(type == GestureManager.GestureEventType.SlideOver)
			canItem = true;
	}
	
	/// <summary>
	/// Handles gestures that reach only the window, or the window together with ocupied; any of
	/// them closes the tip first.
	/// </summary>
	private void OnOnlyWindow(GestureManager.GestureEventType type, ITouchable item, object time)
	{
        GearEquipment gearEqui = null;
        gearEqui = item as GearEquipment;
        if (gearEqui == null)
            return;
		HideTip();
		if(type == GestureManager.GestureEventType.LongPress)
			OnOnlyWindowLongPress();
		else if(type == GestureManager.GestureEventType.LongRelease)
			OnOnlyWindowRelease();
		else if(type == GestureManager.GestureEventType.LongMove)
			OnOnlyWindowMove();
		else if(type == GestureManager.GestureEventType.Clicked)
			return;
		else if(type == GestureManager.GestureEventType.DoubleClicked)
		{
		
		}
	}
	
	/// <summary>
	/// A release over the window only clears drags whose source is neither Scroll nor Knight. Those
	/// two sources are finished by OnOnlyWindowRelease or OnScrollRelease.
	/// </summary>
	private void OnWindow(GestureManager.GestureEventType type, ITouchable item, object time)
	{
        GearEquipment gearEqui = null;
        gearEqui = item as GearEquipment;
        if (gearEqui == null)
			return;
		if(type == GestureManager.GestureEventType.LongPress)
			return;
		else if(type == GestureManager.GestureEventType.LongRelease)
			OnWindowRelease();
		else if(type == GestureManager.GestureEventType.LongMove)
			OnLongMove();
		else if(type == GestureManager.GestureEventType.Clicked)
        {
			return;
        }
		else if(type == GestureManager.GestureEventType.DoubleClicked)
			return;
		else if(type == GestureManager.GestureEventType.SlideMove)
			InputCurrent();
        else if (type == GestureManager.GestureEventType.SlideOver)
            Finish();
	}

    /// <summary>
    /// A null flash also makes every gesture invalid.
    /// </summary>
    private bool IsGestureValid()
    {
        if (flash == null)
            return false;
        if (flash.isVisible())
            return false;
        return true;
    }
	
	/// <summary>
	/// Only acts when GearMenu is the top menu. Touchables are walked in order: skill, popup, sort
	/// and arc hits end the walk, and only the first remaining touchable gets OnItem. The window,
	/// scroll and ocupied handlers each cast the touchable and ignore the wrong type, so calling
	/// all three per touchable is harmless.
	/// </summary>
	public virtual void OnGesture(GestureManager.GestureEventType type, List<ITouchable> touchables, object time)
	{
        if (MenuMgr.instance.Top() == null)
            return;
        if (MenuMgr.instance.Top().menuName != "GearMenu")
            return;
        eventTime = 0;
        if (!IsGestureValid())
            return;
        if (touchables == null)
            return;
		if(touchables.Count <= 0)
			return;
        bool firstItem = true;
        ArcSelectControl a = null;
        foreach (ITouchable t in touchables)
        {
            SkillInformationMenu skMenu = null;
            skMenu = t as SkillInformationMenu;
            if (skMenu != null)
                return;

            if (t.GetName() == "skillbutton")
            {
                OnSkillButton(type, t, time);
                return;
            }

            KnightInformationPopMenu knightInMenu = null;
            knightInMenu = t as KnightInformationPopMenu;
            if(knightInMenu != null)
                return;

            OnBackForward(type, t, time);

            if (t.GetName() == "seq")
            {
                OnSequence(type, t, time);
                return;
			}

			a = t as ArcSelectControl;
			if(a != null)
			{
				OnArc(type, t, time);
				return;
			}

            if (firstItem)
            {
                OnItem(type, t, time);
                firstItem = false;
            }
            if (touchables.Count == 1)
                OnOnlyWindow(type, t, time);
            else if (touchables.Count == 2)
                if (touchables[0].GetName() == "ocupied" || touchables[1].GetName() == "ocupied")
                    OnOnlyWindow(type, t, time);
			OnWindow(type, t, time);
			OnScroll(type, t, time);
			OnOcupied(type, t, time);
        }

		OnAction(type, time);
	}
	
	/// <summary>
	/// Runs once after the touchable loop. SlideOver ends the transition, re-enables item drags and
	/// starts the 4-second timer.
	/// </summary>
	public virtual void OnAction(GestureManager.GestureEventType type, object time)
	{
        if(type == GestureManager.GestureEventType.SlideOver)
		{
			Finish();
			canItem = true;
			timer.Begin(4f, null);
		}
		else if(type == GestureManager.GestureEventType.SlideMove)
			InputCurrent();
	}

    public virtual void SetReceiverActiveFunction(ICallable Activated)
    {
        receiverActivated = Activated;
    }

	private void InitTimer()
	{
		timer = new Timer();
		timer.Init();
		timer.OnTime = new CallableDelegate(OnTime);
	}

	/// <summary>
	/// Non-positive ticks are ignored; the first positive tick freezes list updates and stops the
	/// timer.
	/// </summary>
	private void OnTime(int t, object p)
	{
		if(t <= 0)
			return;
		
		weaponsView.updateable = false;
		timer.Stop();
	}
	
	private void UpdateTimer()
	{
		timer.Update();
	}
	
	/// <summary>
	/// A drag still alive one second after the last gesture, for example when the pointer left
	/// without a release, is dropped and the selector refreshed. Animations are exempt because
	/// isAnimated is set.
	/// </summary>
	private void DrawDragedItem()
	{
		if(mDragedItem != null)
		{
			mDragedItem.Draw();
			if(eventTime >= 1f && isAnimated == false)
			{
				DestroyDragedItem();
				Refresh();
			}
		}
		else
		{
			isAnimated = false;
		}
	}

	/// <summary>
	/// Unloads the dragged copy's icon texture before popping it, since the copy owns that asset.
	/// </summary>
	private void DestroyDragedItem()
	{
		if(mDragedItem == null)
			return;
		if(mDragedItem.lblIcon != null)
			Resources.UnloadAsset(mDragedItem.lblIcon.mystyle.normal.background);
		mDragedItem.OnPopOver();
		mDragedItem = null;
	}
    /// <summary>
    /// Returns null without animating, and leaves isAnimated unchanged, when there is no drag, no
    /// arm, or an invalid category. The animation starts from the dragged item's rect with spring
    /// 1.8 and acceleration -1.45.
    /// </summary>
    private LineGUIAnimation LineAnimate(LineGUIAnimation lineAnimation, Rect to, ICallable OnLineFinish)
    {
        if (mDragedItem == null)
            return null;

        if (mDragedItem.TheArm == null)
            return null;

        if (!mDragedItem.TheArm.IsValidCategory())
            return null;

        double delay = 0;
        double spring = 1.8f;
        double accelerate = -1.45f;
        Rect from = new Rect(mDragedItem.rect);
        UIObject obj = mDragedItem;
        lineAnimation = GUIAnimationManager.Instance().CreateLineAnimation(OnLineFinish, from, to, obj);
        {
            lineAnimation.SetDefault(true);
            lineAnimation.From = from;
            lineAnimation.To = to;
            lineAnimation.TheObject = obj;
        }
        GUIAnimationManager.Instance().Start(lineAnimation, delay, spring, accelerate);
        isAnimated = true;
        return lineAnimation;
    }
	
	/// <summary>
	/// Completes an equip. It saves the knight, swaps out any arm already in that category and puts
	/// the dragged arm on. The rect is captured before destroying the drag so a displaced arm can
	/// be animated away from the same spot.
	/// </summary>
	private void OnLinePutFinish()
	{
        if (mDragedItem == null)
            return;
		
        if (CurrentKnight == null)
            return;
		
		Save(CurrentKnight);
		isAnimated = false;
		Arm originArm = CurrentKnight.GetArm(mDragedItem.TheArm.Category);
		if(originArm != null)
			GearManager.Instance().RemoveArm(originArm, CurrentKnight.KnightID);
        GearManager.Instance().PutArm(mDragedItem.TheArm, CurrentKnight.KnightID);
        
		Remove();
        NewFteMgr.Instance().OnTraceDragDropDone(mDragedItem, GearScrollViewItem.ItemType.Knight);
        
		Rect r = mDragedItem.rect;
		DestroyDragedItem();
		// Mounting or Unmounting
        SoundMgr.instance().PlayRelativeToGear(Constant.GearSoundName.EquipOrUnEquip);
		// Oh, already has one.
		if (originArm != null)
		{
			// The displaced arm becomes a new drag item, and its removal animation ends in
			// OnLineRemoveAfterPutFinish.
			mDragedItem = GearItems.Instance().CreateMoveArmItem(originArm);
			mDragedItem.rect = r;
			removeLineAnimation = LineAnimate(removeLineAnimation, new Rect(300,1000,10,10), new CallableAction(OnLineRemoveAfterPutFinish));
			OnRevomeLineStart();
		}
    }
	
	private void OnRevomeLineStart()
	{
		SoundMgr.instance().PlayRelativeToGear(Constant.GearSoundName.EquipOrUnEquip);
	}
	
	/// <summary>
	/// Completes an unequip. If the returned arm's category differs from the selector's current
	/// type, the selector switches to it and flashes so the arm is visible.
	/// </summary>
	private void OnLineRemoveFinish()
	{
        if (mDragedItem == null)
            return;
		
        if (CurrentKnight == null)
            return;
		
        Save(CurrentKnight);
        isAnimated = false;
		priv_doAdd(GearScrollViewItem.ItemType.Scroll);

		if(mDragedItem.TheArm.Category != armSelect.CurrentType)
		{
            armSelect.SetArmType(mDragedItem.TheArm.Category);
			Hilighten();
		}
        DestroyDragedItem();
	}


	/// <summary>
	/// Reports to the tutorial where the drop landed, then refreshes.
	/// </summary>
	private void priv_doAdd(GearScrollViewItem.ItemType tgtPosition)
	{
        GearItems items = GearItems.Instance();
		NewFteMgr.Instance().OnTraceDragDropDone(mDragedItem, tgtPosition);
		Add();
	}
	
	/// <summary>
	/// Finishes the second leg of a swap, where the displaced arm returns to the list.
	/// </summary>
	private void OnLineRemoveAfterPutFinish()
	{
        if (mDragedItem == null)
            return;
		
        if (CurrentKnight == null)
            return;
		
        Save(CurrentKnight);
        isAnimated = false;
		priv_doAdd(GearScrollViewItem.ItemType.Move);
        DestroyDragedItem();
    }
	
	/// <summary>
	/// Starts a drag only when no tip was just closed, items are enabled, the item is real and not
	/// blank, and nothing is animating or transiting. The knight must be idle and allowed the arm;
	/// otherwise a reason tip is shown instead.
	/// </summary>
	private void OnLongPress(GearScrollViewItem item)
	{
		if(HideTip())
			return;
		if(!canItem)
			return;
        if (item == null)
            return;
		if(item.tagItem == null)
			return;
		if(item.tagItem.type == GearScrollViewItem.ItemType.Blank)
			return;
		if(isAnimated)
			return;
		if(transition.IsTransiting)
			return;
        double duration = 0.6f;
        if (General.instance().getGeneralStatus(GearData.Instance().CurrentKnight.CityID, GearData.Instance().CurrentKnight.KnightID) != Constant.GeneralStatus.IDLE)
        {
            ShowCantEquipTips(CantEquipCondition.KNIGHT_OUTSIDE);
        }
        else if (!GearManager.Instance().CanPutArm(item.TheArm, GearData.Instance().CurrentKnight))
        {
            ShowCantEquipTips(CantEquipCondition.KNIGHT_LV_NOT_MET);
        }
		else
		{
			if(item.tagItem.type == GearScrollViewItem.ItemType.Knight)
			{
				// An arm taken from the knight is removed at once. Later release paths either
				// animate it back to the list or put it back when the knight is not idle.
				GearManager.Instance().RemoveArm(item.TheArm, CurrentKnight.KnightID);
				duration = 1f;
			}
			else if(item.tagItem.type == GearScrollViewItem.ItemType.Scroll)
			{
                Remove();
				duration = 0.6f;
			}
				 
			// The dragged copy keeps the source item's size, and sourceType records where it came
			// from for the release handlers.
			mDragedItem = GearItems.Instance().CreateMoveArmItem(item.TheArm);
            mDragedItem.SetRect(new Rect(mDragedItem.rect.x, mDragedItem.rect.y, item.rect.width, item.rect.height));	
			mDragedItem.tagItem.sourceType = item.tagItem.type;
			mDragedItem.tagItem.type = GearScrollViewItem.ItemType.Move;
			OnLongMove();

            NewFteMgr.Instance().OnTraceDragDropBegin("mDragedItem", this);
		}
	}
	
	/// <summary>
	/// Handles a drop onto another item. A knight-sourced arm returns to the list. A scroll-sourced
	/// arm dropped on a blank or knight slot is equipped if allowed. A scroll-sourced arm dropped
	/// on another scroll item just goes back to the list.
	/// </summary>
	private void OnLongRelease(GearScrollViewItem item)
	{
        if (mDragedItem == null)
            return;
        if (item == null)
            return;
		if(mDragedItem.tagItem == null)
			return;
		if(mDragedItem == item)
			return;
		if(mDragedItem.tagItem.sourceType == GearScrollViewItem.ItemType.Knight && item.TheArm != mDragedItem.TheArm)
            {
                if (General.instance().getGeneralStatus(GearData.Instance().CurrentKnight.CityID, GearData.Instance().CurrentKnight.KnightID) != Constant.GeneralStatus.IDLE)
                {
                    ShowCantEquipTips(CantEquipCondition.KNIGHT_OUTSIDE);
                    GearManager.Instance().RemoveArm(mDragedItem.TheArm, CurrentKnight.KnightID);
                    DestroyDragedItem();
                }
                else
                {
                    GearManager.Instance().RemoveArm(mDragedItem.TheArm, CurrentKnight.KnightID);
                    removeLineAnimation = LineAnimate(removeLineAnimation, new Rect(300, 1000, 10, 10), new CallableAction(OnLineRemoveFinish));
                    OnRevomeLineStart();
                }
			}
		else
        {
            if (mDragedItem.tagItem.sourceType == GearScrollViewItem.ItemType.Scroll)
            {
                if (item.tagItem.type == GearScrollViewItem.ItemType.Blank || item.tagItem.type == GearScrollViewItem.ItemType.Knight)
                {
                    if (General.instance().getGeneralStatus(GearData.Instance().CurrentKnight.CityID, GearData.Instance().CurrentKnight.KnightID) != Constant.GeneralStatus.IDLE)
                    {
                        ShowCantEquipTips(CantEquipCondition.KNIGHT_OUTSIDE);
                        priv_doAdd(GearScrollViewItem.ItemType.Blank);
                        DestroyDragedItem();
                        return;
                    }


                    if (GearManager.Instance().CanPutArm(mDragedItem.TheArm, GearData.Instance().CurrentKnight))
                    {
                        // Destinations are indexed by category minus one, so categories start at
                        // 1; for example, category 3 uses Destinations[2]. The slot is offset by
                        // the panel's position into window coordinates.
                        Rect r = panel.Destinations[mDragedItem.TheArm.Category - 1];
                        r.x += panel.rect.x;
                        r.y += panel.rect.y;
                        putLineAnimation = LineAnimate(putLineAnimation, r, new CallableAction(OnLinePutFinish));
                    }
                    else
                        ShowCantEquipTips(CantEquipCondition.KNIGHT_LV_NOT_MET);
                    return;
                }
                else if (item.tagItem.type == GearScrollViewItem.ItemType.Scroll)
                {
                    priv_doAdd(GearScrollViewItem.ItemType.Blank);
                    DestroyDragedItem();
                }
            }
            
        }
	}
	
	/// <summary>
	/// Centers the dragged copy on the pointer, converted to UI coordinates, then lifts it by half
	/// its height. For example, a 100 px tall item sits 50 px higher so the finger does not cover
	/// it.
	/// </summary>
	private void OnLongMove()
    {
		if(mDragedItem == null)
			return;
		
		if(isAnimated)
			return;
		
		Vector2 p = new Vector2();
		p = Input.mousePosition;
		p = SlotMachineProvider.Instance().TransCoordFromScrren(p);
		Rect r = new Rect(mDragedItem.rect);
		r.x = p.x;
		r.y = p.y;
		mDragedItem.rect = _Global.CalculateLeftTopFromCenter(r);
        mDragedItem.rect.y = mDragedItem.rect.y - mDragedItem.rect.height / 2;
	}
	
	/// <summary>
	/// A tap closes an open tip; otherwise it opens the tip for a non-blank item, unless a
	/// transition or animation is running.
	/// </summary>
	private void OnShortPressed(GearScrollViewItem item)
	{
        if (item == null)
            return;
		if(item.tagItem.type == GearScrollViewItem.ItemType.Blank)
			return;
		if(transition.IsTransiting)
			return;
		if(isAnimated)
			return;
		if(HideTip())
			return;
		if(item != showItem)
			ShowTip(item);
    }
	
	private void OnWindowRelease()
	{
        if (mDragedItem == null)
            return;
		if(mDragedItem.tagItem.sourceType != GearScrollViewItem.ItemType.Scroll
            && mDragedItem.tagItem.sourceType != GearScrollViewItem.ItemType.Knight)
			DestroyDragedItem();
	}
	
	/// <summary>
	/// Knight-sourced drags released over the list either go back on a non-idle knight or are
	/// reported as dropped into the list, with the drag kept alive for OnOnlyWindowRelease to
	/// animate. Drags from any other source are dropped here.
	/// </summary>
	private void OnScrollRelease()
	{
        if (mDragedItem == null)
            return;
        if (mDragedItem.tagItem == null)
            return;
        if (mDragedItem.tagItem.sourceType == GearScrollViewItem.ItemType.Knight)
        {
            if (General.instance().getGeneralStatus(GearData.Instance().CurrentKnight.CityID, GearData.Instance().CurrentKnight.KnightID) != Constant.GeneralStatus.IDLE)
            {
                ShowCantEquipTips(CantEquipCondition.KNIGHT_OUTSIDE);
                GearManager.Instance().PutArm(mDragedItem.TheArm, GearData.Instance().CurrentKnight);
                DestroyDragedItem();
                return;
            }
        }
        else
        {
            DestroyDragedItem();
            return;
        }
        priv_doAdd(GearScrollViewItem.ItemType.Scroll);
    }
	
	/// <summary>
	/// Finishes a release that no item took. A knight arm is animated back to the list, or restored
	/// if the knight is not idle. A scroll arm is flown to its panel slot when CanPutArm allows it.
	/// </summary>
	private void OnOnlyWindowRelease()
	{
        if (mDragedItem == null)
            return;
        if (mDragedItem.tagItem == null)
            return;
        if (mDragedItem.tagItem.sourceType == GearScrollViewItem.ItemType.Knight)
        {
            if (General.instance().getGeneralStatus(GearData.Instance().CurrentKnight.CityID, GearData.Instance().CurrentKnight.KnightID) != Constant.GeneralStatus.IDLE)
            {
                ShowCantEquipTips(CantEquipCondition.KNIGHT_OUTSIDE);
                GearManager.Instance().PutArm(mDragedItem.TheArm, GearData.Instance().CurrentKnight);
                DestroyDragedItem();
            }
            else
            {
                removeLineAnimation = LineAnimate(removeLineAnimation, new Rect(300, 1000, 10, 10), new CallableAction(OnLineRemoveFinish));
                OnRevomeLineStart();
            }
        }
        else if (mDragedItem.tagItem.sourceType == GearScrollViewItem.ItemType.Scroll)
        {
            if (General.instance().getGeneralStatus(GearData.Instance().CurrentKnight.CityID, GearData.Instance().CurrentKnight.KnightID) != Constant.GeneralStatus.IDLE)
            {
                ShowCantEquipTips(CantEquipCondition.KNIGHT_OUTSIDE);
                priv_doAdd(GearScrollViewItem.ItemType.Blank);
                DestroyDragedItem();
            }
            else
            if (GearManager.Instance().CanPutArm(mDragedItem.TheArm, GearData.Instance().CurrentKnight))
            {
                Rect r = panel.Destinations[mDragedItem.TheArm.Category - 1];
                r.x += panel.rect.x;
                r.y += panel.rect.y;
                putLineAnimation = LineAnimate(putLineAnimation, r, new CallableAction(OnLinePutFinish));
            }
            else
                ShowCantEquipTips(CantEquipCondition.KNIGHT_LV_NOT_MET);
        }
	}
	
	private void OnOnlyWindowMove()
	{
	
	}
	
	private void OnOnlyWindowLongPress()
	{
	
	}

    /// <summary>
    /// Runs press, move and release in one step, so a double click equips a list arm or unequips a
    /// knight arm without dragging.
    /// </summary>
    public virtual void OnDoubleClick(GearScrollViewItem item)
    {
        if (!IsCanOpItemByFte(item))
            return;
        HideTip();
        if (mDragedItem != null)
            return;
        OnLongPress(item);
        OnLongMove();
        OnOnlyWindowRelease();
    }

    /// <summary>
    /// Defaults to the outside-city text for conditions without a case.
    /// </summary>
    private void ShowCantEquipTips(CantEquipCondition condition)
    {
        string key = "Gear.KnightsOutside";
        switch (condition)
        {
            case CantEquipCondition.KNIGHT_OUTSIDE:
                key = "Gear.KnightsOutside";
                break;
            case CantEquipCondition.KNIGHT_LV_NOT_MET:
                key = "Gear.KnightsLvNotMet";
                break;
        }
        // Keeps the tip up for 5 units of the tips bar's timer.
        cannotEquipTips.StopTime = 5f;
        cannotEquipTips.setInfoContent(Datas.getArString(key));
        cannotEquipTips.Show();
    }

    /// <summary>
    /// Sort changes push the new sort function into the selector and flash the frame.
    /// </summary>
    private void InitSequenceButton()
    {
        armSort = new GearArmSort();
        armSort.sequenceButton = sequenceButton;
        armSort.OnSortChanged = new CompilerGenerated.NoArgHandler(OnSortChanged);
        armSort.Init();
    }

    private void OnSortChanged()
    {
        armSelect.sortFunction = armSort.SortFunction;
        Hilighten();
    }

    private void DrawSequenceButton()
    {
        armSort.Draw();
    }

	private void InitAbsoluteRect(){
		mAbsoluteRect = new Rect(0, 0, 640, 960);
	}	
	
	/// <summary>
	/// An empty name means the name checks in OnGesture and OnBackForward never match the window
	/// itself.
	/// </summary>
	public virtual string GetName()
	{
		return string.Empty;
	}
	
	public virtual bool IsVisible()
	{
		return visible;
	}
	
	public virtual Rect GetAbsoluteRect()
	{
		return mAbsoluteRect;
	}
	
	public virtual int GetZOrder()
	{
		// Z-order 0 places the window beneath every other registered touchable.
		return 0;
	}

	public virtual void SetTouchableActiveFunction(ICallable Activated)
	{
		mActivated = Activated;
	}
	
	/// <summary>
	/// Reports this object as active to GestureManager's callbacks every frame it is drawn.
	/// </summary>
	private void DrawInterface()
	{
		if(mActivated != null)
			mActivated.Call(new object[] { this });
        if (receiverActivated != null)
            receiverActivated.Call(new object[] { this });
	}

    /// <summary>
    /// The panel is made visible here and again in OnFinish because Begin hides it while the
    /// transition draws the knights.
    /// </summary>
    private void InitTransition()
    {
        transition = new KnightTransition();
        transition.OnTransitionFinish = OnFinish;
        // important
        panel.SetVisible(true);
        panel.hand.SetVisible(true);
        transition.Init();
    }

    /// <summary>
    /// Refused while the tutorial forbids menu events, a tip is open, a drag is active or a
    /// transition is running. The transition gets the previous, current and next knights, and the
    /// real panel is hidden meanwhile.
    /// </summary>
    private void Begin()
    {
        if (NewFteMgr.Instance().IsForbidMenuEvent)
            return;
        if (gearTip.IsShowTip())
            return;
        if (mDragedItem != null)
            return;
        if (transition.IsTransiting)
            return;
        Knight left = GearData.Instance().PreviousKnight;
        Knight right = GearData.Instance().NextKnight;
        Knight current = GearData.Instance().CurrentKnight;

        if (!transition.IsTransiting)
        {
            panel.SetVisible(false);
            panel.hand.SetVisible(false);
        }

        transition.Begin(panel, left, current, right);
    }

    private void Finish()
    {
        transition.Finish();
    }

    private void Finish(double destination)
    {
        transition.Finish(destination);
    }

    /// <summary>
    /// Dims an arrow to 0.2 alpha when there is no knight in that direction.
    /// </summary>
    private void TransitionOnKnightChanged()
    {
        if (GearData.Instance().NextKnight == null)
            forwardButton.alpha = 0.2f;
        else
            forwardButton.alpha = 1f;

        if (GearData.Instance().PreviousKnight == null)
            backwardButton.alpha = 0.2f;
        else
            backwardButton.alpha = 1f;
    }

    /// <summary>
    /// Drives a full transition in code: Begin, then Finish toward +1, which OnFinish turns into
    /// ShiftNextKnight. BackwardClick mirrors this with -1.
    /// </summary>
    private void ForwardClick()
    {
        if (GearData.Instance().NextKnight == null)
            return;
        if (mDragedItem != null)
            return;
        Begin();
        Finish(1);
    }

    private void BackwardClick()
    {
        if (GearData.Instance().PreviousKnight == null)
            return;
        if (mDragedItem != null)
            return;
        Begin();
        Finish(-1);
    }

    /// <summary>
    /// Only -1 and 1 shift the knight; any other side leaves the current knight in place.
    /// </summary>
    private void OnFinish(int side)
    {
        // important
        panel.SetVisible(true);
        panel.hand.SetVisible(true);
        if (side == -1)
            GearData.Instance().ShiftPreviousKnight();
        if (side == 1)
            GearData.Instance().ShiftNextKnight();
    }

    private void UpdateTransition()
    {
        transition.Update();
    }

    private void DrawTransition()
    {
        transition.Draw();
    }

    /// <summary>
    /// During a drag, a slide move ends the transition instead of feeding it, so the knights do not
    /// flip under the dragged arm.
    /// </summary>
    private void InputCurrent()
    {
        if (mDragedItem != null)
            Finish();
        else
            transition.InputCurrent();
    }

    private void InitNet()
    {
        netTimer = new Timer();
        netTimer.Init();
        netTimer.OnTime = new CompilerGenerated.NoArgHandler(OnNetTime);
        saveInterval = 0;
        // After a knight save error, the selector re-reads its current selection.
        GearNet.Instance().OnAfterKnightError = new CompilerGenerated.NoArgHandler(OnAfterKnightError);
    }

    private void OnAfterKnightError()
    {
        armSelect.UpdateCurrent();
    }

    private void OnNetTime()
    {
    }

    private void UpdateNet()
    {
        netTimer.Update();
        saveInterval += Time.deltaTime;
    }

    public override void OnPop()
    {
        netTimer.Stop();
    }

    /// <summary>
    /// Equips and unequips queue the knight through GearNet instead of saving inline.
    /// </summary>
    private void Save(Knight knight)
    {
        GearNet.Instance().EnKnightQueue(knight);
    }

    /// <summary>
    /// Forces the selector to rebuild with the current sort and type, then reapplies the current
    /// knight as if it had just changed and restarts the help text.
    /// </summary>
    public override void OnSelect()
    {
		if(armSelect != null)
		{
            if (null != armSort)
                armSelect.sortFunction = armSort.SortFunction;
            armSelect.Reset = true;
            armSelect.SetArmType(armSelect.CurrentType);
			armSelect.UpdateCurrent();
		}
		
		OnCurrentKnightChanged(null, GearData.Instance().CurrentKnight);
        tip.CompareRequire = true;
		HideTip();
        tipHelp.Begin();
    }
	
    /// <summary>
    /// 8 px borders keep the frame texture's edges unscaled. The flash covers the scroll
    /// background, runs once between alpha 0.2 and 0.8, and starts hidden.
    /// </summary>
    private void InitFlash()
    {
        if (flash == null)
            return;
        flash.Init();
        flash.From = 0.2f;
        flash.To = 0.8f;
        flash.Times = 1;
        flash.Screenplay.OnPlayFinish = OnFlashFinish;
        GearManager.Instance().SetImageNull(flash);
        flash.mystyle.normal.background = TextureMgr.instance().LoadTexture("kuang", TextureType.DECORATION);
        flash.rect = new Rect(scrollBackground.rect);
        flash.mystyle.border.left = 8;
        flash.mystyle.border.right = 8;
        flash.mystyle.border.top = 8;
        flash.mystyle.border.bottom = 8;
        Darken();
    }

    public virtual void Hilighten()
    {
        if (flash == null)
            return;
        flash.SetVisible(true);
        flash.Begin();
    }
    public virtual void Darken()
    {
        if (flash == null)
            return;
        flash.SetVisible(false);
    }

    /// <summary>
    /// When one flash finishes, the selector is reset and refreshed and the frame is hidden again.
    /// </summary>
    private void OnFlashFinish()
    {
        if (armSelect != null)
        {
            armSelect.Reset = true;
            armSelect.UpdateCurrent();
        }
        Darken();
    }

    private void UpdateFlash()
    {
        if (flash == null)
            return;
        flash.Update();
    }

    private void DrawFlash()
    {
        if (flash == null)
            return;
        flash.Draw();
    }

    /// <summary>
    /// Z-order 1000 puts the info button above everything else. Its touch area is 15 px larger on
    /// each side, and it is registered here rather than in Init.
    /// </summary>
    private void InitSkillButton()
    {
        skillButton.Init();
        skillButton.mystyle.normal.background = TextureMgr.instance().LoadTexture("icon_i",TextureType.DECORATION);
        skillButton.SetName("skillbutton");
        skillButton.SetZOrder(1000);
        skillButton.TouchRect = new Rect(skillButton.rect.x - 15, skillButton.rect.y - 15, skillButton.rect.width + 30, skillButton.rect.height + 30);
        GestureManager.Instance().RegistTouchable(skillButton);
    }

    /// <summary>
    /// Besides a click opening skill info outside tutorials, a drag passing over the button keeps
    /// following and can be released there.
    /// </summary>
    private void OnSkillButton(GestureManager.GestureEventType type, ITouchable item, object time)
    {
        if (type == GestureManager.GestureEventType.Clicked)
        {
            if (NewFteMgr.Instance().IsDoingFte)
                return;
            OnSkillButtonClick();
        }
        else if (type == GestureManager.GestureEventType.LongMove)
            OnLongMove();
        else if (type == GestureManager.GestureEventType.LongRelease)
            OnOnlyWindowRelease();
    }

    private void OnSkillButtonClick()
    {
        MenuMgr.instance.PushMenu("SkillInformationMenu", SkillInformationMenu.MenuType.Knight, "trans_horiz");
    }
    private void UpdateSkillButton()
    {
        skillButton.Update();
    }

    private void DrawSkillButton()
    {
        skillButton.Draw();
    }
    
    private void DrawPhotoFrames()
    {
        photoFrame.Draw();
        flowerLeftBottom.Draw();
        m_rotate.drawItems();
    }

    private void UpdateEventTime()
    {
        eventTime += Time.deltaTime;
    }

    /// <summary>
    /// A second set of back, forward and info buttons that reuse the same handlers as the main
    /// arrows and skill button.
    /// </summary>
    private void InitBackForwardButton()
    {
        backButton_back.Init();
        forwardButton_back.Init();
        iButton_back.Init();

        forwardButton_back.OnClick = new Action(ForwardClick);
        backButton_back.OnClick = new Action(BackwardClick);
        iButton_back.OnClick = new Action(OnSkillButtonClick);
    }

    private void UpdateBackForwardButton()
    {
        backButton_back.Update();
        forwardButton_back.Update();
        iButton_back.Update();
    }

    private void DrawBackForwardButton()
    {
        backButton_back.Draw();
        forwardButton_back.Draw();
        iButton_back.Draw();
    }

    private void InitHelp()
    {
        tipHelp.Init();
        tipHelp.From = 0;
        tipHelp.To = 1;
        tipHelp.Times = 1;
        tipHelp.Accelerate = 0.19634955f;
        tipHelp.txt = Datas.getArString("Gear.HelpEquip");
    }

    private void UpdateHelp()
    {
        tipHelp.Update();
    }

    private void DrawHelp()
    {
        tipHelp.Draw();
    }
}
