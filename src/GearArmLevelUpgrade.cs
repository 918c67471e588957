/*
 * Runs an equipment upgrade tab where the player drags a gear item out of a scrolling list onto an
 * item tagged Knight, so the current arm absorbs it as experience, and then animates the gain.
 * GestureManager events come in through OnGesture, which routes each touched object by name or
 * type to handlers for the sort button, arc selector, list items, window, ocupied strip and skill
 * buttons. A drag lives in mDragedItem from OnLongPress until release. A drop on a Knight item
 * goes through SwallowArm, Save, an optional confirm dialog and RareOK, which flies the copy away,
 * removes the fed arm locally and sends the unlock request; OnUnLockOK then builds a composed
 * screenplay that sweeps the experience readout and flashes the skill slots that level up. The
 * flags canEat, isAnimated, isBonusTip, isLevelupTip and isComposedAnimated are shared between
 * these phases to block input and choose what gets drawn. Init must run before OnSelect, Update
 * and Draw, because it creates the helper objects they use.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[System.Serializable]
public class GearArmLevelUpgrade : TabContentUIObject, GestureReceiver, ITouchable
{
    /// <summary>
    /// Floating copy of the item being dragged, created in OnLongPress by
    /// GearItems.CreateMoveArmItem. A non-null value means a drag is in progress, and Begin, the
    /// arrow clicks, DrawArcSelect and Update's list refresh all check for it. It is set to null
    /// only in DestroyDragedItem.
    /// </summary>
    private GearScrollViewItem mDragedItem;

    #region 事件委托
    /// <summary>
    /// 激活时触发
    /// </summary>
    private Boo.Lang.ICallable receiverActivated;
    #endregion

    /// <summary>
    /// Becomes false on a SlidePress over the list and true again on SlideOver. OnLongPress ignores
    /// items while it is false, so scrolling the list does not also start a drag.
    /// </summary>
    private bool canItem = true;

    /// <summary>
    /// Invisible touch strip over the window above the scroll background. Slides over it drive the
    /// previous/next arm transition through OnOcupied.
    /// </summary>
    private OcupiedTouchable ocupied;

    /// <summary>
    /// The list item whose detail tip is open. HideTip clears it, and OnShortPressed compares
    /// against it so the same item does not reopen its tip.
    /// </summary>
    private GearScrollViewItem showItem;
    #region 界面布局及状态变化相关
    /// <summary>
    /// 绝对坐标矩形
    /// </summary>
    private Rect mAbsoluteRect;
    /// <summary>
    /// 激活事件
    /// </summary>
    private Boo.Lang.ICallable mActivated;
    /// <summary>
    /// 装备的间隔选择器
    /// </summary>
    public ArmPanel armPanel;
    /// <summary>
    /// 装备序列选择器
    /// </summary>
    private GearArmSelect armSelect;
    /// <summary>
    /// 装备序列选择器
    /// </summary>
    public ArcSelectControl arcSelectControl;
    /// <summary>
    /// 排序按钮
    /// </summary>
    public Button sequenceButton;
    /// <summary>
    /// 装备排序器
    /// </summary>
    private GearArmSort armSort;
    /// <summary>
    /// 滚动列表
    /// </summary>
    public ScrollList weaponsView;
    /// <summary>
    /// 详细提示面板
    /// </summary>
    public GearInformationTip tip;
    /// <summary>
    /// 武器提示界面
    /// </summary>
    GearArmTip gearTip;

    /// <summary>
    /// Item that was highlighted when its tip opened. HideTip darkens it again when it closes
    /// gearTip.
    /// </summary>
    private GearScrollViewItem tipItem;

    /// <summary>
    /// One-line message bar, used for the "no attribute" notice in SwallowArm. InitTip sets its
    /// StopTime to 1.
    /// </summary>
    public InfoTipsBar singleTip;

    /// <summary>
    /// 上一个被选中的按钮
    /// </summary>
    private ArmSkillButton currentButton;

    /// <summary>
    /// Started with 4 at the end of every slide (OnAction). Its first positive tick in OnTime
    /// freezes list updates and stops the timer.
    /// </summary>
    private Timer timer;

    //动画综合
    private LineGUIAnimation lineAnimation;

    /// <summary>
    /// Overwritten on every CalculateDestination call with a fixed zero-size point, which is the
    /// end rect of the fly-away line animation.
    /// </summary>
    public Rect Destination;


    #endregion

    #region 左右箭头按钮
    /// <summary>
    /// 快速跳转装备的按钮
    /// </summary>
    public Button forwardButton;

    /// <summary>
    /// Its alpha drops to 0.2 in TransitionOnArmChanged when there is no previous arm;
    /// forwardButton does the same when there is no next arm.
    /// </summary>
    public Button backwardButton;
    #endregion
    /// <summary>
    /// Transition转换器
    /// </summary>
    private KnightTransition transition;

    /// <summary>
    /// PlayerID of the arm being fed. Save stores it, and RareOK reads it after the confirm dialog
    /// to find and remove that arm.
    /// </summary>
    private int saveid;

    /// <summary>
    /// Keeps the dragged item across Save, which destroys the visible copy, so that RareOK can put
    /// it back into mDragedItem for the fly-away animation.
    /// </summary>
    private GearScrollViewItem backDrag;

    /// <summary>
    /// False while a feed is pending or the composed animation is playing. SwallowArm then puts the
    /// item back instead of feeding it. UpdateCanTime turns it back on after 15 seconds, so a reply
    /// that never arrives cannot block feeding for good.
    /// </summary>
    private bool canEat;

    /// <summary>
    /// Seconds collected while canEat is false. SetCanEat(false) resets it to zero.
    /// </summary>
    private double canTime = 0;

    public Label scrollBackground;

    #region 吞噬提示图标
    public FlashLabel flash;

    /// <summary>
    /// One clone of the flash template for each armPanel skill slot, laid over that slot. Both the
    /// drag preview and the level-up sequence play these flashes.
    /// </summary>
    private FlashLabel[] flashes;

    /// <summary>
    /// Flash over the panel's centre piece that shows how much experience the dragged arm would
    /// give.
    /// </summary>
    private FlashLabel flashMain;

    /// <summary>
    /// True from the level-up branch of OnBeginFlash until FlashFinish. DrawFlash and DrawBonus
    /// draw only while it or isBonusTip is set.
    /// </summary>
    private bool isLevelupTip = false;
    #endregion

    #region 动画
    private ArcOutScreenplay singleScreenplay;

    /// <summary>
    /// Sequence built in OnUnLockOK from arc segments and slot flashes. UpdateProgress reads the
    /// "from"/"to" values of whichever child is playing to move the experence readout.
    /// </summary>
    private IComposedScreenplay progressScreenplay;
    //文字
    public FloatingLabel floating;

    public FloatingLabel floatingSmall;

    //动画中
    private bool isComposedAnimated = false;
    #endregion
    /// <summary>
    /// Frame flash over the scroll background. While it is visible, IsGestureValid rejects all
    /// gestures.
    /// </summary>
    public FlashLabel flashhilight;
    #region 技能
    public Button skillButton;
    #endregion
    #region 装备加成
    public FlashLabel bonus;

    /// <summary>
    /// True while the main flash shows the experience bonus of a drag in progress. OnBeginFlash
    /// checks it to decide whether a slot flash is a preview or a real level-up, and every release
    /// resets it.
    /// </summary>
    private bool isBonusTip = false;
    #endregion
    //吃装备时，底座的提示框
    public InfoTipsBar cannotEquipTips;

    /// <summary>
    /// True while LineAnimate's fly-away runs. It blocks new drags and drag moves, and it keeps
    /// DrawDragedItem from discarding the copy early.
    /// </summary>
    private bool isAnimated;

    /// <summary>
    /// Seconds since the last gesture. OnGesture sets it back to zero, and once it reaches 1 with
    /// no animation running, DrawDragedItem drops the dragged copy.
    /// </summary>
    private double eventTime=0;

    public FlashLabel tipHelp;

    public FlashLabel tipHelp2;
    public GearArmLevelUpgrade()
    {
    }

    /// <summary>
    /// The order matters. InitTip creates gearTip before InitArmPanel hands it to the panel.
    /// InitSequenceButton creates armSort before InitArcControl reads its SortFunction.
    /// InitScrollBackground runs before InitOcupied and InitFlashHilight size themselves from its
    /// rect.
    /// </summary>
    public override void Init()
    {
        this.InitTip();
        this.InitArmPanel();
        this.InitSequenceButton();
        this.InitWeaponsView();
        this.InitArcControl();
        this.InitAbsoluteRect();
        this.InitTransition();
        this.InitScrollBackground();
        this.InitFlash();
        this.InitFlashMain();
        this.InitFloating();
        this.InitFlashHilight();
        this.InitSkillButton();
        this.InitBonus();
        this.InitOcupied();
        this.InitButton();
        this.InitTimer();
        this.InitHelp();
        cannotEquipTips.Init();
        // Default text for the cannot-equip bar; ShowCantEquipTips replaces it for each condition.
        cannotEquipTips.setInfoContent(Datas.getArString("Gear.KnightsOutside"));
        // The GearNet singleton holds one handler of each kind, so these assignments replace any
        // handlers that another tab set before.
        GearNet.Instance().OnUnLockOK = new CompilerGenerated.Callable<Action<int, int, int>>(OnUnLockOK);
        GearNet.Instance().OnUnLockNotOK = new CompilerGenerated.ErrorHandler(OnUnLockNotOK);
        SetCanEat(true);
        isAnimated = false;
        canTime = 0;
    }

    /// <summary>
    /// Handles gestures on the object named "seq", the sort button. A click or double click both
    /// step the sort order, except while an Fte is running. Long moves carry the dragged copy, a
    /// long release drops it as if over the window, and slide events drive the arm transition.
    /// </summary>
    private void OnSequence(GestureManager.GestureEventType type, ITouchable item, object time)
    {
        HideTip();
        if (type == GestureManager.GestureEventType.LongMove)
        {
            OnArcMove();
            OnLongMove();
        }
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
        else if (type == GestureManager.GestureEventType.LongRelease)
        {
            OnOnlyWindowRelease();
        }
        else if (type == GestureManager.GestureEventType.SlideMove)
        {
            InputCurrent();
        }
        else if (type == GestureManager.GestureEventType.SlideOver)
        {
            Finish();
            canItem = true;
        }


    }

    /// <summary>
    /// Gestures on the arc selector. The long-move, long-release and slide handling is the same as
    /// for the sort button, and there is no click handling.
    /// </summary>
    private void OnArc(GestureManager.GestureEventType type, ITouchable item, object time)
    {
        ArcSelectControl touchable = null;
        touchable = item as ArcSelectControl;
        if (touchable == null) return;
        HideTip();
        if (type == GestureManager.GestureEventType.LongMove)
        {
                OnArcMove();
                OnLongMove();

        }
        else if (type == GestureManager.GestureEventType.LongRelease)
        {
            OnOnlyWindowRelease();

        }
        else if (type == GestureManager.GestureEventType.SlideMove)
        {
            InputCurrent();

        }
        else if (type == GestureManager.GestureEventType.SlideOver)
        {
            Finish();
            canItem = true;
        }
    }

    /// <summary>
    /// While an Fte step is active, an item may be handled only if the step's action is
    /// GuideDragDropped and, when the step traces a GearScrollViewItem, only if the item holds the
    /// same arm. For example, a step tracing arm A refuses an item holding arm B. With no active
    /// step, every item passes.
    /// </summary>
    private bool IsCanOpItemByFte(GearScrollViewItem item)
    {
        if (NewFteMgr.Instance().GetCurrentFte != null &&
            NewFteMgr.Instance().GetCurrentFte.CurrStep != null)
        {
            if (!(NewFteMgr.Instance().GetCurrentFte.CurrStep.Action is GuideDragDropped))
                return false;
            GearScrollViewItem traceItem = NewFteMgr.Instance().GetCurrentFte.CurrStep.Action.TraceUIObj as GearScrollViewItem;
            if (traceItem != null && item != null &&
                !Boo.Lang.Runtime.RuntimeServices.EqualityOperator(traceItem.TheArm, item.TheArm))
                return false;
        }

        return true;
    }

    // 滚动列表中的物品
    private void OnItem(GestureManager.GestureEventType type, ITouchable item, object time)
    {
        GearScrollViewItem touchable = null;
        touchable = item as GearScrollViewItem;
        if (touchable == null) return;
        if (type == GestureManager.GestureEventType.LongPress)
        {
            if (!IsCanOpItemByFte(touchable))
                return;

            OnLongPress(touchable);
        }
        else if (type == GestureManager.GestureEventType.LongRelease)
        {
            OnLongRelease(touchable);
        }
        else if (type == GestureManager.GestureEventType.LongMove)
        {

        }
        else if (type == GestureManager.GestureEventType.Clicked)
        {
            OnShortPressed(touchable);
        }
        else if (type == GestureManager.GestureEventType.DoubleClicked)
        {
            OnDoubleClick(touchable);
        }
    }

    /// <summary>
    /// Gestures on the list itself. SlidePress turns off item drags until SlideOver. SlideMove
    /// turns list updating back on, which the timer turned off, except while an Fte is running.
    /// </summary>
    private void OnScroll(GestureManager.GestureEventType type, ITouchable item, object time)
    {
        ScrollList touchable = null;
        touchable = item as ScrollList;
        if (touchable == null) return;
        if (type == GestureManager.GestureEventType.LongRelease)
        {
            OnScrollRelease();
        }
        else if (type == GestureManager.GestureEventType.LongMove)
        {
            OnLongMove();
        }
        else if (type == GestureManager.GestureEventType.SlidePress)
        {
            canItem = false;
        }
        else if (type == GestureManager.GestureEventType.SlideMove)
        {
            if (NewFteMgr.Instance().IsDoingFte)
                weaponsView.updateable = false;
            else
                weaponsView.updateable = true;
        }
        else if (type == GestureManager.GestureEventType.SlideOver)
        {
            canItem = true;
        }
    }

    /// <summary>
    /// Clicks on a skill slot open its tip, unless an Fte is running. A long release over a slot
    /// returns the dragged item.
    /// </summary>
    private void OnArmSkillButton(GestureManager.GestureEventType type, ITouchable item, object time)
    {
        ArmSkillButton touchable = null;
        touchable = item as ArmSkillButton;
        if (touchable == null) return;

        if (type == GestureManager.GestureEventType.Clicked)
        {
            if (NewFteMgr.Instance().IsDoingFte)
                return;
            OnButtonClicked(touchable);
        }
        else if (type == GestureManager.GestureEventType.LongMove)
        {
            OnButtonMove(touchable);
        }
        else if (type == GestureManager.GestureEventType.LongRelease)
        {
            OnButtonRelease(touchable);
        }
    }
    #region 窗口事件
    /// <summary>
    /// Called when the window is the only touchable under the finger, or when the only other one is
    /// the ocupied strip. A long release there drops the dragged copy and returns it to the list.
    /// </summary>
    private void OnOnlyWindow(GestureManager.GestureEventType type, ITouchable item, object time)
    {
        GearArmLevelUpgrade touchable = null;
        touchable = item as GearArmLevelUpgrade;
        if (touchable == null) return;
        HideTip();
        if (type == GestureManager.GestureEventType.LongPress)
        {
            OnOnlyWindowPress();
        }
        else if (type == GestureManager.GestureEventType.LongRelease)
        {
            OnOnlyWindowRelease();
        }
        else if (type == GestureManager.GestureEventType.LongMove)
        {
            OnOnlyWindowMove();

        }
        else if (type == GestureManager.GestureEventType.Clicked)
            {}
    }

    /// <summary>
    /// Called for the window whatever else is touched. A long release only clears the bonus flag,
    /// while long moves and slides keep the drag and the transition going.
    /// </summary>
    private void OnWindow(GestureManager.GestureEventType type, ITouchable item, object time)
    {
        GearArmLevelUpgrade touchable = null;
        touchable = item as GearArmLevelUpgrade;
        if (touchable == null) return;

        if (type == GestureManager.GestureEventType.LongPress)
        {
        }
        else if (type == GestureManager.GestureEventType.LongRelease)
        {
            OnWindowRelease();
        }
        else if (type == GestureManager.GestureEventType.LongMove)
        {
            OnLongMove();
        }
        else if (type == GestureManager.GestureEventType.Clicked)
        {
        }
        else if(type==	 GestureManager.GestureEventType.SlideMove)
        {
            InputCurrent();
        }
        else if (type == GestureManager.GestureEventType.SlideOver)
        {
            Finish();
            canItem = true;
        }
    }
    #endregion
    /// <summary>
    /// The strip covers the full width and the window height minus the scroll background, at z
    /// order 1. For example, a 640x960 window with a 200-high background gives a 640x760 strip.
    /// </summary>
    private void InitOcupied()
    {
        ocupied = new OcupiedTouchable();
        ocupied.rect=new Rect(0,0,rect.width,rect.height-scrollBackground.rect.height);
        ocupied.SetZOrder(1);
        ocupied.SetName("ocupied");
        GestureManager.Instance().RegistTouchable(ocupied);
    }
    private void DrawOcupied()
    {
        ocupied.Draw();
    }
    /// <summary>
    /// The name check accepts only this strip. Outside an Fte, a press, move and release over it
    /// start, feed and end an arm transition.
    /// </summary>
    private void OnOcupied(GestureManager.GestureEventType type, ITouchable item, object time)
    {
        OcupiedTouchable touchable = null;
        touchable = item as OcupiedTouchable;
        if (touchable == null) return;
        if (touchable.GetName() != "ocupied") return;
        if (NewFteMgr.Instance().IsDoingFte)
            return ;
        if (type == GestureManager.GestureEventType.SlidePress)
        {
            Begin();
        }
        else if (type == GestureManager.GestureEventType.SlideMove)
        {
            InputCurrent();
        }
        else if (type == GestureManager.GestureEventType.SlideOver)
        {
            Finish();
        }

    }
    #region 手势派发
    /// <summary>
    /// Returns false when flashhilight is missing or while its highlight flash is showing, so no
    /// gesture is handled during the flash that follows a sort or selection change.
    /// </summary>
    private bool IsGestureValid()
    {
        if (flashhilight == null)
            return false;
        if (flashhilight.isVisible())
            return false;
        return true;
    }
    /// <summary>
    /// Runs only while the top menu is "ArmMenu". Touchables are checked in order. An open
    /// SkillInformationMenu, the skill button, the sort button or the arc selector ends dispatch at
    /// once, and OnAction is then skipped too. Any other touchable is passed to every remaining
    /// handler, and each handler ignores objects of the wrong type. OnAction then runs once for the
    /// whole list. A null or empty list does nothing.
    /// </summary>
    public virtual void OnGesture(GestureManager.GestureEventType type, System.Collections.Generic.List<ITouchable> touchables, object time)
    {
        if (MenuMgr.instance.Top() == null) return;
        if (MenuMgr.instance.Top().menuName != "ArmMenu") return;
        // Any gesture resets the idle time, which keeps a held drag alive in DrawDragedItem.
        eventTime = 0;
        if (!IsGestureValid()) return;
        if (touchables == null)//必须为空，如果为Empty的List节点数目为0.
        {
            return;
        }
        else if (touchables.Count > 0)
        {
            ArcSelectControl poppedArc2 = null;

            foreach (ITouchable touchable in touchables)
            {
                SkillInformationMenu skillInformationMenu = null;
                skillInformationMenu = touchable as SkillInformationMenu;

                // 如果有技能界面，则什么都不做
                if (skillInformationMenu != null) return;

                if (touchable.GetName() == "skillbutton")
                {
                    OnSkillButton(type, touchable, time);
                    return;
                }

                if (touchable.GetName() == "seq")
                {
                    OnSequence(type, touchable, time);
                    return;
                }

                poppedArc2 = touchable as ArcSelectControl;
                if (poppedArc2 != null)
                {
                    OnArc(type, touchable, time);
                    return;
                }

                OnItem(type, touchable, time);



                // With two touchables, the window counts as "only" when the other one is the
                // ocupied strip.
                if (touchables.Count == 1)
                {
                    OnOnlyWindow(type, touchable, time);
                }
                else if(touchables.Count == 2)
                    if (touchables[0].GetName() == "ocupied"
                        || touchables[1].GetName() == "ocupied")
                    {
                        OnOnlyWindow(type, touchable, time);
                    }
                OnWindow(type, touchable, time);


                OnScroll(type, touchable, time);

                OnArmSkillButton(type, touchable, time);

                OnOcupied(type, touchable, time);

            }


            OnAction(type, time);

        }
    }


    /// <summary>
    /// At the end of a slide this settles the transition, turns item drags back on and starts the
    /// timer, whose tick later freezes list updates.
    /// </summary>
    public virtual void OnAction(GestureManager.GestureEventType type, object time)
    {
        if (type == GestureManager.GestureEventType.SlideOver)
        {
            Finish();
            canItem = true;
            timer.Begin(4, null);
        }
        else if (type == GestureManager.GestureEventType.SlideMove)
        {
            InputCurrent();
        }
    }
    #endregion


    private void OnArcMove()
    {
    }

 
    /// <summary>
    /// 处理长按事件
    /// </summary>
	private void OnLongPress(GearScrollViewItem item)
    {
        HideTip();
        if (!canItem) return;
        if (item == null) return;//没找到的处理
        if (item.tagItem == null)
            return;
        if (item.tagItem.type == GearScrollViewItem.ItemType.Blank)
            return;

        if (isAnimated)
            return;

        if (item.tagItem.type == GearScrollViewItem.ItemType.Knight)
            return;
        bool canfte = false;
        NewFte newFte = NewFteMgr.Instance().GetCurrentFte;
        if (newFte != null && newFte.CurrStepData != null)
        {
            // If an Fte exists but its step data is null, the drag is allowed.
            canfte = newFte.CurrStepData.guideAction.Equals("GuideDragDrop");
            if(!canfte)
            return;
        }
			mDragedItem = GearItems.Instance().CreateMoveArmItem (item.TheArm);
		mDragedItem.SetRect(new Rect(mDragedItem.rect.x, mDragedItem.rect.y, item.rect.width, item.rect.height));
        mDragedItem.tagItem.sourceType = item.tagItem.type;
        if (item.tagItem.type == GearScrollViewItem.ItemType.Scroll&&armPanel.CanEat())
            BeginMainFlash();
        NewFteMgr.Instance().OnTraceDragDropBegin("mDragedItem", this);
    }

    /// <summary>
    /// A drop on another list item only refreshes the selection, which puts the item back. A drop
    /// on a Knight item feeds it through SwallowArm. The copy is destroyed afterwards on every path
    /// that reaches the end; if SwallowArm already destroyed it, that call returns early.
    /// </summary>
    private void OnLongRelease(GearScrollViewItem item)
    {
        if (mDragedItem == null) return;
        if (item == null) return;//没找到的处理
        if (mDragedItem.tagItem == null)
            return;
        // A release over the drag copy itself keeps the drag going.
        if (mDragedItem == item) return;
        if (isAnimated)
            return;
        isBonusTip = false;
        // 排除鼠标松开时，仍在滚动列表范围内的情况。宝珠合成
        if (mDragedItem.tagItem.sourceType == GearScrollViewItem.ItemType.Scroll
                && item.tagItem.type == GearScrollViewItem.ItemType.Scroll)
        {
                Add();
        }
        //吞噬
        else if (mDragedItem.tagItem.sourceType == GearScrollViewItem.ItemType.Scroll
                && item.tagItem.type == GearScrollViewItem.ItemType.Knight
            && mDragedItem != null)
        {
                    if (mDragedItem.tagItem.sourceType == GearScrollViewItem.ItemType.Scroll)
                    SwallowArm();
        }
        DestroyDragedItem();
    }

    private void OnWindowRelease()
    {
        isBonusTip = false;
    }

    /// <summary>
    /// Moves the copy to the pointer. Input.mousePosition is first changed into the UI's
    /// coordinates, the copy is centred there, and it is then lifted by half its height; a 100-high
    /// copy ends up 50 higher.
    /// </summary>
    private void OnLongMove()
    {
        if (mDragedItem == null)
            return;
        if (isAnimated)
            return;
        Vector2 windowPosition = new Vector2();
        windowPosition = Input.mousePosition;
        windowPosition = SlotMachineProvider.Instance().TransCoordFromScrren(windowPosition);

        //拖动宝剑
        Rect rt = new Rect(mDragedItem.rect);

        rt.x = windowPosition.x;
        rt.y = windowPosition.y;
        mDragedItem.rect = _Global.CalculateLeftTopFromCenter(rt);
        mDragedItem.rect.y -= mDragedItem.rect.height / 2;
    }

    /// <summary>
    /// A tap first closes any open tip. A new detail tip opens only if nothing was closed, the item
    /// is not the one already shown, and the panel tip is hidden. So with a tip open, a tap on
    /// another item only closes it.
    /// </summary>
    private void OnShortPressed(GearScrollViewItem item)
    {
        if (item == null) return;
        if (item.tagItem.type == GearScrollViewItem.ItemType.Blank)
            return;
        if (!HideTip())
            if (item != showItem)
                if (!armPanel.tip.IsShow())
                    ShowTip(item);     
    }

    private void OnOnlyWindowRelease()
    {
        isBonusTip = false;
        if (mDragedItem != null)
        {
            DestroyDragedItem();
            Add();
        }
    }

    private void OnOnlyWindowMove()
    {
     
    }
    private void OnOnlyWindowPress()
    {
    }
    /// <summary>
    /// Releasing over the list: a copy without a tag is just discarded, and a copy dragged from the
    /// list refreshes the selection so the item shows again.
    /// </summary>
    private void OnScrollRelease()
    {
        if (mDragedItem == null) return;
        if (mDragedItem.tagItem == null)
        {
            DestroyDragedItem();
            return;
        }
        if (mDragedItem.tagItem.sourceType == GearScrollViewItem.ItemType.Scroll)
            Add();
        DestroyDragedItem();
    }

    public virtual void OnButtonMove(ArmSkillButton button)
    {
    }


    /// <summary>
    /// 释放时放回拖拽中的装备
    /// </summary>
    /// <param name="button">Button.</param>
    public virtual void OnButtonRelease(ArmSkillButton button)
    {
        if (mDragedItem != null)
        {
            DestroyDragedItem();
            Add();
        }

    }

    /// <summary>
    /// 按钮点击事件响应，显示技能提示
    /// </summary>
    /// <param name="button">Button.</param>
    public virtual void OnButtonClicked(ArmSkillButton button)
    {
        if (button == null) return;
        if (button.Skill == null) return;

        if (button.Skill.ID == Constant.Gear.NullSkillID)
        {
            HideTip();
        }
        else
        {
            if (!HideTip())
                if (!armPanel.armtip.IsShowTip())
                    ShowArmPanelTip(button, GearData.Instance().CurrentArm, button.Skill);
        }
    }

    #region 与窗口相关

    public virtual void SetReceiverActiveFunction(Boo.Lang.ICallable Activated)
    {
        receiverActivated = Activated;
    }

    /// <summary>
    /// Returns an empty name, so the checks for "ocupied", "seq" and "skillbutton" never match the
    /// window.
    /// </summary>
    public virtual string GetName()
    {
        return string.Empty;
    }

    public virtual bool IsVisible()
    {
        return visible;
    }

    private void InitAbsoluteRect()
    {
        // Fixed rect returned to GestureManager as this window's touch area.
        mAbsoluteRect = new Rect(0, 0, 640, 960);
    }
    public virtual Rect GetAbsoluteRect()
    {
        return mAbsoluteRect;
    }

    public virtual int GetZOrder()
    {
        return 0;
    }

    public virtual void SetTouchableActiveFunction(Boo.Lang.ICallable Activated)
    {
        mActivated = Activated;
    }

    /// <summary>
    /// 画接口相关，窗口激活状态、接收手势对象激活手势等
    /// </summary>
    private void DrawInterface()
    {
        if (mActivated != null)
            mActivated.Call(new object[] { this });
        if (receiverActivated != null)
            receiverActivated.Call(new object[] { this });
    }
    #endregion
    #region 装备面板功能以及状态设置

    #region 装备面板的初始化
    /// <summary>
    /// 初始化装备面板
    /// </summary>
    private void InitArmPanel()
    {
        armPanel.armtip = gearTip;
        armPanel.Init();
    }
    #endregion

    #region 装备面板展示相关
    /// <summary>
    /// 装备面板的弧形滚动选择器初始化
    /// </summary>
    private void InitArcControl()
    {
        armSelect = new GearArmSelect();
        armSelect.arcSelectControl = arcSelectControl;
        armSelect.weaponsView = weaponsView;
        armSelect.sortFunction = armSort.SortFunction;
        armSelect.OnSelect = OnArmSelect;
        armSelect.ArmsType = GearArmSelect.ArmsState.UnlockedNotArmedNotCurrentArms;
        armSelect.ShowRedRect = false;
        armSelect.Init();
        GestureManager.Instance().RegistTouchable(arcSelectControl);
    }
    /// <summary>
    /// The selected index is not used; a selection only plays the highlight flash and closes tips.
    /// </summary>
    private void OnArmSelect(int index)
    {
        Hilighten();
        HideTip();
    }
    /// <summary>
    /// 装备面板的每帧更新
    /// </summary>
    private void UpdateArcSelect()
    {
        armSelect.Update();
    }
    /// <summary>
    /// 装备面板的绘制
    /// </summary>
    private void DrawArcSelect()
    {
        // Arc input is switched off during a drag, so swipes do not spin the selector under the
        // copy.
        if (mDragedItem != null)
            armSelect.DisableInput = true;
        else
            armSelect.DisableInput = false;
        armSelect.Draw();
    }

    /// <summary>
    /// 装备面板的装备序列选择器的getter
    /// </summary>
    /// <value>
    /// 装备面板的装备序列选择器
    /// </value>
    public virtual GearArmSelect ArmSelect
    {
        get { return armSelect; }
    }
    #endregion
    #endregion
    #region 排序相关
    /// <summary>
    /// 排序按钮初始化
    /// </summary>
    private void InitSequenceButton()
    {
        armSort = new GearArmSort();
        armSort.sequenceButton = sequenceButton;
        armSort.OnSortChanged = new CompilerGenerated.NoArgHandler(OnSortChanged);
        armSort.Init();
    }
    /// <summary>
    /// Hands the new sort order to the selector and plays the highlight flash. OnFlashFinish then
    /// resets and refreshes the selection.
    /// </summary>
    private void OnSortChanged()
    {
        armSelect.sortFunction = armSort.SortFunction;
        Hilighten();
    }
    /// <summary>
    /// 排序按钮的绘制
    /// </summary>
    private void DrawSequenceButton()
    {
        armSort.Draw();
    }
    #endregion
    #region 滚动列表
    /// <summary>
    /// 滚动列表初始化
    /// </summary>
    private void InitWeaponsView()
    {
       weaponsView.SetZOrder(1);
        GearScrollViewItem.Tag tag = new GearScrollViewItem.Tag();
        tag.type = GearScrollViewItem.ItemType.Scroll;
        GearItems.Instance().item.tagItem = tag;
        GearItems.Instance().item.Init();
        weaponsView.Init(GearItems.Instance().item);
        GestureManager.Instance().RegistTouchable(weaponsView);
        canItem = true;
    }
    /// <summary>
    /// 滚动列表添加
    /// </summary>
    private void Add()
    {
        armSelect.UpdateCurrent();
    }

    /// <summary>
    /// 移除装备
    /// </summary>
    private void Remove()
    {
        armSelect.UpdateCurrent();
    }

    /// <summary>
    /// 清空滚动列表
    /// </summary>
    private void Clear()
    {
        weaponsView.Clear();
    }

    #endregion
    #region 提示相关

    /// <summary>
    /// 初始化提示
    /// </summary>
    private void InitTip()
    {
        gearTip = new GearArmTip();
        gearTip.tip = tip;
        gearTip.Init();
        tipItem = null;
        singleTip.Init();
        singleTip.StopTime = 1f;
        currentButton = null;
        tip.CompareRequire = false;
    }

    /// <summary>
    /// 绘制提示信息
    /// </summary>
    private void DrawTip()
    {
        gearTip.Draw();
        singleTip.Draw();
    }

    /// <summary>
    /// 装备显示详细信息
    /// </summary>
    /// <param name="item">Item.</param>
    private void ShowTip(GearScrollViewItem item)
    {

            tip.CompareRequire = false;
            if (NewFteMgr.Instance().IsDoingFte)
                return;
            gearTip.SetIsShowCompare(false);
        gearTip.ShowTip(item.TheArm);

        tipItem = item;

        tipItem.Hilighten();
        showItem = item;
    }

    /// <summary>
    /// 装备显示详细信息
    /// </summary>
    /// <param name="arm">Arm.</param>
    private void ShowArmPanelTip(ArmSkillButton button, Arm arm, ArmSkill skill)
    {

        if (button == null) return;
        if (arm == null) return;
        if (skill == null) return;
        armPanel.tip.TheArm = arm;
        armPanel.tip.Skill = skill;
        currentButton = button;
        currentButton.Hilighten();
        armPanel.tip.Show();
    }

    /// <summary>
    /// Hides the tip.
    /// </summary>
    private bool HideTip()
    {
        bool ret=false;
        if (currentButton != null)
            currentButton.Darken();
        if (gearTip.IsShowTip())
        {
            gearTip.CloseTip();
            if (tipItem != null)
                tipItem.Darken();
            showItem = null;
        ret=true;
        }
        if (armPanel.tip.IsShow())
        {
            armPanel.tip.Hide();
            ret = true;
        }
        if (singleTip.IsShow()) 
        {
            singleTip.Hide();
            ret = true;
        }
       if( cannotEquipTips.IsShow())
        {
            cannotEquipTips.Hide();
            return true;
        }
       return ret;
    }


    #endregion
    /// <summary>
    /// The list is not updated during a drag, so the items stay still under the copy.
    /// </summary>
    public override void Update()
    {
        UpdateArcSelect();
        if (mDragedItem == null)
            weaponsView.Update();
        UpdateTransition();
        armPanel.Update();
        UpdateFlash();
        UpdateFlashMain();
        UpdateFloating();
        UpdateFlashHilight();
        UpdateSkillButton();
        UpdateBonus();
        singleTip.Update();
        UpdateEventTime();
       cannotEquipTips.Update();
        UpdateCanTime();
        UpdateTimer();
        UpdateHelp();
    }

    /// <summary>
    /// The call order sets which elements are drawn after which. The strip, the dragged copy, the
    /// floating text, the tips, the help and the cannot-equip bar come last.
    /// </summary>
    public override int Draw()
    {
        DrawInterface();
        scrollBackground.Draw();
        weaponsView.Draw();
        armSort.Draw();
        forwardButton.Draw();
        backwardButton.Draw();
        DrawSkillButton();
        armPanel.Draw();
        DrawTransition();
        DrawArcSelect();
        DrawFlash();
        DrawFlashMain();
        DrawFlashHilight();
        DrawBonus();
  DrawOcupied();
        DrawDragedItem();
        DrawFloating();
        DrawTip();
        DrawHelp();
       cannotEquipTips.Draw();
        return 0;
    }

    /// <summary>
    /// Unregisters this window as touchable and receiver, along with the list, the arc selector and
    /// the strip. It stops listening for arm changes, and it destroys the cloned slot flashes and
    /// pops over the main flash.
    /// </summary>
    public override void OnPopOver()
    {
        this.HideTip();
        armPanel.OnPopOver();
        GestureManager.Instance().RemoveTouchable(this);
        GestureManager.Instance().RemoveTouchable(weaponsView);
        GestureManager.Instance().RemoveReceiver(this);
        GestureManager.Instance().RemoveTouchable(arcSelectControl);
        GestureManager.Instance().RemoveTouchable(ocupied);
        GearData.Instance().RemoveArmListener(this);
        OnPopOverFlash();
        transition.OnPopOver();
        flashMain.OnPopOver();
        weaponsView.Clear();
    }

    /// <summary>
    /// OnSelect does the gesture and listener registration that OnPopOver undoes.
    /// </summary>
    public override void OnPush(object param)
    {
        OnSelect();
    }

    public override void OnInActive()
    {
        HideTip();
        armSelect.Stop();
    }
    #region timer
    private void InitTimer()
    {
        timer = new Timer();
        timer.Init();
        timer.OnTime = new CallableDelegate(OnTime);
    }
    /// <summary>
    /// Ticks with t at zero or below are ignored. The first positive tick freezes the list until
    /// the next slide move on the list turns it back on.
    /// </summary>
    private void OnTime(int t, object p)
    {
        if (t <= 0) return;
        weaponsView.updateable = false;
        timer.Stop();
    }
    private void UpdateTimer()
    {
        timer.Update();
    }
    #endregion
    #region linedraw动画
    /// <summary>
    /// Fixed target point of the fly-away animation.
    /// </summary>
    private Rect CalculateDestination()
    {
        Destination.x = 319;
        Destination.y = 403;
        Destination.width = 0;
        Destination.height = 0;

        return Destination;
    }

    /// <summary>
    /// Flies the copy from where it is now to the fixed destination, using duration 1.8 and
    /// accelerate -1.35 with no delay. isAnimated blocks drags until OnLineFinish.
    /// </summary>
    private void LineAnimate()
    {
        if (mDragedItem == null) return;
        Rect from = new Rect(mDragedItem.rect);
        Rect to = new Rect(CalculateDestination());
        UIObject theObject = mDragedItem;
        double delay = 0;
        double times = 1.8f;
        double accelerate = -1.35f;

        lineAnimation = GUIAnimationManager.Instance().CreateLineAnimation(new CallableAction(OnLineFinish), from, to, theObject);
        lineAnimation.SetDefault(true);
        lineAnimation.From = from;
        lineAnimation.To = to;
        lineAnimation.TheObject = theObject;
        GUIAnimationManager.Instance().Start(lineAnimation, delay, times, accelerate);
        isAnimated = true;
    }

    /// <summary>
    /// Clears the animation flag, refreshes the selection and frees the copy. If the copy is
    /// already gone, only the flag is cleared.
    /// </summary>
    private void OnLineFinish()
    {
        isAnimated = false;
        if (mDragedItem == null) return;
        Remove();
        DestroyDragedItem();
    }
    #endregion



    /// <summary>
    /// A double tap on an item feeds it without a drag: it runs the long press and the move, then
    /// swallows right away if the press created a copy from the list.
    /// </summary>
    public virtual void OnDoubleClick(GearScrollViewItem item)
    {
        if (!IsCanOpItemByFte(item))
            return;

        HideTip();
        OnLongPress(item);
        OnLongMove();
        isBonusTip = false;
        // 排除鼠标松开时，仍在滚动列表范围内的情况。宝珠合成
            if (mDragedItem != null)
                if (mDragedItem.tagItem.sourceType == GearScrollViewItem.ItemType.Scroll)
                    SwallowArm();
 
          
        return;
    }
    #region 前后转换
    /// <summary>
    /// The arm transition calls OnFinish when it settles. The arrow buttons step it, and their
    /// alpha later dims in TransitionOnArmChanged.
    /// </summary>
    private void InitTransition()
    {
        transition = new KnightTransition();
        transition.OnTransitionFinish = OnFinish;
        armPanel.CanShowArm = true;
        transition.Init();
        forwardButton.OnClick = new Action(ForwardClick);
        backwardButton.OnClick = new Action(BackwardClick);
        forwardButton.alphaEnable = true;
        backwardButton.alphaEnable = true;
        forwardButton.alpha = 1f;
        backwardButton.alpha = 1f;
    }

    /// <summary>
    /// Starts a swipe between arms, but not during a drag, the composed animation or a running
    /// transition. The panel's centre arm is hidden while the transition shows the previous,
    /// current and next arms.
    /// </summary>
    private void Begin()
    {
        if (mDragedItem != null)
            return;
        if (isComposedAnimated)
            return;
        if (transition.IsTransiting)
            return;
        Arm prePrevArm = GearData.Instance().PreviousArm;
        Arm nextArm = GearData.Instance().NextArm;
        Arm currentArm = GearData.Instance().CurrentArm;
        if (!transition.IsTransiting)
            armPanel.CanShowArm = false;
        transition.Begin(armPanel.centerArm, new object[] { prePrevArm, currentArm, nextArm });
    }

    /// <summary>
    /// Ends the transition with no fixed target; the outcome is passed back to OnFinish.
    /// </summary>
    private void Finish()
    {
        transition.Finish();
    }

    private void Finish(double destination)
    {
        transition.Finish(destination);
    }

    /// <summary>
    /// Steps to the next arm when there is one and no drag is in progress. Finish(1) makes OnFinish
    /// shift to the next arm.
    /// </summary>
    private void ForwardClick()
    {
        if (GearData.Instance().NextArm == null)
            return;
        if (mDragedItem != null)
            return;
        Begin();
        Finish(1);
    }

    /// <summary>
    /// Same as ForwardClick, towards the previous arm, with side -1.
    /// </summary>
    private void BackwardClick()
    {
        if (GearData.Instance().PreviousArm == null)
            return;
        if (mDragedItem != null)
            return;
        Begin();
        Finish(-1);
    }

    /// <summary>
    /// An arrow with no arm in its direction is dimmed to alpha 0.2; otherwise it is fully opaque.
    /// </summary>
    private void TransitionOnArmChanged()
    {
        if (GearData.Instance().NextArm == null)
            forwardButton.alpha = 0.2f;
        else
            forwardButton.alpha = 1;

        if (GearData.Instance().PreviousArm == null)
            backwardButton.alpha = 0.2f;
        else
            backwardButton.alpha = 1;
    }
    /// <summary>
    /// Shows the centre arm again. Side -1 or 1 shifts the current arm; any other side leaves it
    /// where it was.
    /// </summary>
    private void OnFinish(int side)
    {
        armPanel.CanShowArm = true;
        if (side == -1)
            GearData.Instance().ShiftPreviousArm();
        if (side == 1)
            GearData.Instance().ShiftNextArm();
    }

    private void UpdateTransition()
    {
        transition.Update();
    }

    /// <summary>
    /// 绘制transition
    /// </summary>
    private void DrawTransition()
    {
        transition.Draw();
    }

    /// <summary>
    /// During a drag, a slide ends the transition instead of feeding it input.
    /// </summary>
    private void InputCurrent()
    {
        if (mDragedItem != null)
            Finish();
        else
            transition.InputCurrent();
    }
    #endregion

    /// <summary>
    /// Only turning feeding off resets the timer, so each new pending feed starts a fresh 15-second
    /// count.
    /// </summary>
    private void SetCanEat(bool c)
    {
        canEat = c;
        if (!canEat)
            canTime = 0;
    }

    /// <summary>
    /// For example, after SetCanEat(false) at time 0, the frame whose sum first goes past 15
    /// seconds sets canEat back to true, even if no reply came.
    /// </summary>
    private void UpdateCanTime()
    {
        if (!canEat)
        {
            canTime += Time.deltaTime;
            if (canTime > 15)
                canEat = true;
        }
    }

    /// <summary>
    /// 保存装备，进行追尘判断
    /// </summary>
    private void Save(int id)
    {
        if (GearData.Instance().CurrentArm == null)
            return;
        SetCanEat(false);
		backDrag = null;
        saveid = id;
		backDrag = mDragedItem;
        DestroyDragedItem();

        Arm arm = GearManager.Instance().GearWeaponry.GetArm(id);
        
        // 如果需要显示提示弹窗
        if (WillReConsider(arm))
        {
            if (NewFteMgr.Instance().IsForbidMenuEvent)
                RareOK();
            else
                OpenRareDialog();             
        }
        else
            RareOK();
    }
    /// <summary>
    /// 吞噬宝剑
    /// </summary>
    /// 
    private void SwallowArm()
    {

        if (!canEat)
        {
            if (mDragedItem != null)
            {
                Add();
                DestroyDragedItem();
            }
        }
        else
        {
            if (armPanel.CanEat())
                Save(mDragedItem.TheArm.PlayerID);
            else
            {
                if (mDragedItem != null)
                {
                    Add();
                    DestroyDragedItem();
                    singleTip.setInfoContent(Datas.getArString("Gear.EquipmentNoAttributPopDesc"));
                    singleTip.Show();
                }
            }


        }
     }




    /// <summary>
    /// Returns true when the arm's star level is at least LevelTip or its total rarity is at least
    /// RareTotal; a null arm returns false.
    /// </summary>
    private bool WillReConsider(Arm arm)
    {
        if (arm != null)
            if ((arm.StarLevel >= GearManager.Instance().LevelTip) ||
                (GearManager.Instance().GetTotalArmRare(arm) >= GearManager.Instance().RareTotal))
                return true;
        return false;
    }

    /// <summary>
    /// A cancelled dialog turns feeding back on and refreshes the selection, so the arm shows in
    /// the list again.
    /// </summary>
    private void RareCancel()
    {
        SetCanEat(true);
        armSelect.UpdateCurrent();
    }

    /// <summary>
    /// Turns feeding back on, then stops if the current arm no longer exists or if it is the arm
    /// being fed. Otherwise it puts the stored copy back, reports the drop to the Fte, flies the
    /// copy away, removes the fed arm from the weaponry and from GearData, and sends the unlock
    /// request that OnUnLockOK or OnUnLockNotOK answers.
    /// </summary>
    private void RareOK()
    {
        SetCanEat(true);

        int id = GearData.Instance().CurrentArm.PlayerID;
        if (GearManager.Instance().GearWeaponry.GetArm(id) == null)
            return;
            if (id == saveid)
                return;
		mDragedItem = backDrag;
		backDrag=null;
		NewFteMgr.Instance().OnTraceDragDropDone(mDragedItem, GearScrollViewItem.ItemType.Scroll);
        LineAnimate();
        Remove();
        Arm arm = GearManager.Instance().GearWeaponry.GetArm(saveid);
        GearManager.Instance().GearWeaponry.RemoveArm(arm);
        GearData.Instance().RemoveArm(arm);
        GearNet.Instance().knightGearUnlockSkill(id, new int[] { saveid });
    }

    /// <summary>
    /// A null new arm is ignored. Otherwise the panel shows the new arm, the arrows are dimmed or
    /// lit, and the selector refreshes.
    /// </summary>
    public virtual void OnCurrentArmChanged(Arm o, Arm n)
    {
        if (n == null)
            return;
        armPanel.TheArm = n;
        TransitionOnArmChanged();

        if (armSelect != null)
            armSelect.UpdateCurrent();
    }

    public virtual void OnExperenceChanged(int o, int n)
    {

    }

    private void InitScrollBackground()
    {
        scrollBackground.useTile = false;
        scrollBackground.setBackground("tool bar_bottom", TextureType.BACKGROUND);
        scrollBackground.Init();
    }

    /// <summary>
    /// Rebuilds the selector from its current type, syncs the panel with the current arm and
    /// experience, registers for gestures and arm changes, and starts the help flashes.
    /// </summary>
    public override void OnSelect()
    {
        if (armSelect != null)
        {
            armSelect.Reset = true;
            armSelect.SetArmType(armSelect.CurrentType);
            armSelect.UpdateCurrent();
        }
        OnCurrentArmChanged(null, GearData.Instance().CurrentArm);
        armPanel.OnExperenceChanged(GearData.Instance().Experence);
        GestureManager.Instance().RegistReceiver(this);
        GestureManager.Instance().RegistTouchable(this);
        GearData.Instance().AddArmListener(this);
        tipHelp.Begin();
        tipHelp2.Begin();
    }
    #region 升级提示图片
    /// <summary>
    /// Each slot gets a clone of the flash template, shrunk by 30 and placed relative to the panel
    /// with a 15 inset. For example, a 100x100 slot at (10,20) in a panel at (50,300) gives a flash
    /// at (75,335) sized 70x70. Each flash's screenplay stores its own label and slot index for the
    /// callbacks.
    /// </summary>
    private void InitFlash()
    {
        flashes = new FlashLabel[armPanel.skills.Length];
        for (int i = 0; i < armPanel.skills.Length; i++)
        {
            flashes[i] = (FlashLabel)Instantiate(flash);
            flashes[i].Init();

            flashes[i].rect = new Rect(armPanel.skills[i].rect);
            flashes[i].rect.width -= 30;
            flashes[i].rect.height -= 30;
            flashes[i].rect.x = flashes[i].rect.x + armPanel.rect.x + 15;
            flashes[i].rect.y = flashes[i].rect.y + armPanel.rect.y + 15;
            flashes[i].useTile = true;
            flashes[i].tile = TextureMgr.instance().ElseIconSpt().GetTile("city_background2");
            flashes[i].mystyle.normal.textColor = new Color(0x0E / 255F, 0xE3 / 255F, 0x10 / 255F, 1f);
            flashes[i].SetVisible(false);
            flashes[i].From = 0.5f;
            flashes[i].To = 0.8f;
            flashes[i].Times = 3;
            flashes[i].Screenplay.OnBegin = OnBeginFlash;
            flashes[i].Screenplay.OnPlayFinish = FlashFinish;
            flashes[i].Screenplay.SetValue("flash", flashes[i]);
            flashes[i].Screenplay.SetValue("index", i);
        }

        progressScreenplay = new IComposedScreenplay();
        progressScreenplay.Init();
        progressScreenplay.OnBegin = OnComposedBegin;
        progressScreenplay.OnPlayFinish = OnComposedFinish;
        Darken();
    }

    /// <summary>
    /// If a drag preview is active and this slot was marked as a predicted level-up, the slot
    /// itself shows the might bonus of star index+1. Otherwise the flash belongs to the level-up
    /// sequence: it sets isLevelupTip, plays the unlock sound and floats the same text just below
    /// the slot.
    /// </summary>
    private void OnBeginFlash(IScreenplay screenplay)
    {
        FlashLabel flLabel = screenplay.GetValue("flash") as FlashLabel;
        int index = _Global.INT32(screenplay.GetValue("index"));
        int flashindex = _Global.INT32(screenplay.GetValue("flashindex"));
        if (flLabel == null)
            return;
        flLabel.SetVisible(true);
        flLabel.txt = string.Empty;

        bonus.Begin();
        Arm arm = GearData.Instance().CurrentArm;
        if (isBonusTip && flashindex == index)
        {
                flLabel.txt = Datas.getArString("Gear.EquipmentMight") + "+" + GearManager.Instance().GetArmMight(arm.GDSID, index + 1);
                flLabel.mystyle.normal.textColor = new Color(0x0E / 255F, 0xE3 / 255F, 0x10 / 255F, 1f);
                flLabel.mystyle.alignment = TextAnchor.MiddleCenter;
        }
        else
        {

            isLevelupTip = true;
            SoundMgr.instance().PlayRelativeToGear(Constant.GearSoundName.OnlockGear);

            floatingSmall.txt = Datas.getArString("Gear.EquipmentMight") + "+" + GearManager.Instance().GetArmMight(arm.GDSID, index + 1);
            floatingSmall.mystyle.normal.textColor = new Color(0x0E / 255F, 0xE3 / 255F, 0x10 / 255F, 1f);
            floatingSmall.BackRect = new Rect(flLabel.rect.x, flLabel.rect.y + flLabel.rect.height / 2, flLabel.rect.width, 20);
            floatingSmall.Begin();
        }
    }

    /// <summary>
    /// A preview flash for the marked slot starts again while the bonus preview lasts. Any other
    /// flash is reset to 3 times and hidden, and its flashindex is set to -1, so it counts as a
    /// level-up the next time it plays.
    /// </summary>
    private void FlashFinish(IScreenplay screenplay)
    {
        FlashLabel flLabel = screenplay.GetValue("flash") as FlashLabel;
        int index = _Global.INT32(screenplay.GetValue("index"));
        int flashindex = _Global.INT32(screenplay.GetValue("flashindex"));
        if (flLabel == null)
            return;
        isLevelupTip = false;
        if (isBonusTip && flashindex == index)
        {
                flLabel.Begin();
        }
        else
        {
            flLabel.Times = 3;
            flLabel.SetVisible(false);
            screenplay.SetValue("flashindex", -1);
        }
    }

    /// <summary>
    /// Also advances the composed level-up sequence and the experience readout it drives.
    /// </summary>
    private void UpdateFlash()
    {
        for (int i = 0; i < armPanel.skills.Length; i++)
            flashes[i].Update();
        progressScreenplay.Update();
        UpdateProgress();
    }

    /// <summary>
    /// The slot flashes are drawn only while a level-up or a bonus preview is running.
    /// </summary>
    private void DrawFlash()
    {
        if (!isLevelupTip && !isBonusTip)
            return;
        for (int i = 0; i < armPanel.skills.Length; i++)
            flashes[i].Draw();
    }

    /// <summary>
    /// Destroys the slot flash clones; InitFlash makes new ones.
    /// </summary>
    private void OnPopOverFlash()
    {
        for (int i = 0; i < armPanel.skills.Length; i++)
        {
            flashes[i].OnPopOver();
            TryDestroy(flashes[i]);
        }
    }
    #endregion

    #region 吞噬动画
    /// <summary>
    /// When Init runs again, the previous clone is popped over before a new one is made. It uses
    /// the same 15 inset as the slot flashes, over the panel's centre piece.
    /// </summary>
    private void InitFlashMain()
    {
        if (flashMain != null)
        {
            flashMain.OnPopOver();
            flashMain = null;
        }
        flashMain = (FlashLabel)Instantiate(flash);
        flashMain.Init();

        flashMain.rect = new Rect(armPanel.centerFore.rect);
        flashMain.rect.width -= 30;
        flashMain.rect.height -= 30;
        flashMain.rect.x = flashMain.rect.x + armPanel.rect.x + 15;
        flashMain.rect.y = flashMain.rect.y + armPanel.rect.y + 15;
        flashMain.useTile = true;
        flashMain.tile = TextureMgr.instance().ElseIconSpt().GetTile("city_background2");
        flashMain.mystyle.normal.textColor = new Color(0x0E / 255F, 0xE3 / 255F, 0x10 / 255F, 1f);
        flashMain.SetVisible(false);
        flashMain.From = 0.5f;
        flashMain.To = 0.8f;
        flashMain.Times = 3;
        flashMain.Screenplay.OnBegin = OnBeginMainFlash;
        flashMain.Screenplay.OnPlayFinish = MainFlashFinish;
        flashMain.Screenplay.SetValue("flash", flashMain);
    }

    private void BeginMainFlash()
    {
        flashMain.Begin();
    }
    /// <summary>
    /// Shows the experience the dragged arm would add. It asks the panel which slots would level
    /// between the current experience and that total, and starts a one-time preview flash on each
    /// of them marked with its index. For example, experience 80 and ToExperence 50 check the range
    /// 80 to 130.
    /// </summary>
    private void OnBeginMainFlash(IScreenplay screenplay)
    {
        if (screenplay == null)
            return;
        FlashLabel flLabel = screenplay.GetValue("flash") as FlashLabel;
        if (flLabel == null)
            return;
        flLabel.SetVisible(true);
        if (mDragedItem == null)
            return;
        if (mDragedItem.TheArm == null)
            return;
        isBonusTip = true;
        flLabel.txt = Datas.getArString("Gear.EquipmentEXP") + "+" + mDragedItem.TheArm.ToExperence;
        flLabel.mystyle.normal.textColor = new Color(0x0E / 255F, 0xE3 / 255F, 0x10 / 255F, 1f);
        flLabel.mystyle.alignment = TextAnchor.MiddleCenter;
        List<int> indexes = armPanel.GetLevelUpIndex(armPanel.Experence, armPanel.Experence + mDragedItem.TheArm.ToExperence);
        int count = indexes.Count;
        if (count <= 0)
            return;
        for (int i = 0; i < count; i++)
        {
            int index = indexes[i];
            flashes[index].Screenplay.SetValue("flashindex", index);
            flashes[index].Times = 1;
            flashes[index].Begin();
        }
    }
    /// <summary>
    /// Clears the bonus flag. If the drag is still in progress the flash starts again; otherwise it
    /// is hidden.
    /// </summary>
    private void MainFlashFinish(IScreenplay screenplay)
    {
        isBonusTip = false;
        if (screenplay == null)
            return;
        FlashLabel flLabel = screenplay.GetValue("flash") as FlashLabel;
        if (flLabel == null)
            return;
        if (mDragedItem == null)
            flLabel.SetVisible(false);
        else
            BeginMainFlash();

    }
    /// <summary>
    /// Hides the main flash as soon as no drag is in progress.
    /// </summary>
    private void UpdateFlashMain()
    {
        if (this.mDragedItem == null)
            flashMain.SetVisible(false);
        flashMain.Update();
    }
    private void DrawFlashMain()
    {
        flashMain.Draw();
    }
    #endregion

    #region 动画播放
    //动画综合，经验值增减,弧线增加，数字闪到绿色
    private void UpdateProgress()
    {

        object currentisCircle = progressScreenplay.GetCurrentValue("isCircle");
        if (currentisCircle != null)
        {
            double from = _Global.DOULBE64(progressScreenplay.GetCurrentValue("from"));
            double to = _Global.DOULBE64(progressScreenplay.GetCurrentValue("to"));
            armPanel.OnExperenceChanged((int)(progressScreenplay.data.S * (to - from) + from));
        }
    }

    //最右侧飘字
    private void InitFloating()
    {
        floating.Init();
        floatingSmall.Init();
        isComposedAnimated = false;
    }

    /// <summary>
    /// The small floating text is not drawn while a bonus preview runs and the main flash is
    /// hidden.
    /// </summary>
    private void DrawFloating()
    {
        floating.Draw();
        if (!flashMain.isVisible()&&isBonusTip)
            return;
        floatingSmall.Draw();
    }

    private void UpdateFloating()
    {
        floating.Update();
        floatingSmall.Update();
    }
    #endregion
    /// <summary>
    /// A failed feed turns feeding back on.
    /// </summary>
    private void OnUnLockNotOK(string msg, string errorCode)
    {
        SetCanEat(true);
        if (errorCode.Equals("3116"))
        { 
        }
    }
    /// <summary>
    /// Turns feeding back on, and ignores replies for an arm that is not the current one. The
    /// floating text shows the gain, new minus old. For each threshold i above the old experience
    /// whose slot has a real skill, an arc segment starts at the larger of exps[i-1] and old. If
    /// the new value reaches exps[i], the segment ends there, slot i-1 flashes, the star level
    /// becomes i and the star's might is added. Otherwise it ends at the new value and the loop
    /// stops.
    /// </summary>
    private void OnUnLockOK(int id, int old, int experence)
    {
        SetCanEat(true);
        if (GearData.Instance().CurrentArm.PlayerID != id)
            return;
        floating.txt = Datas.getArString("Gear.EquipmentEXP") + "+" + (experence - old);
        floating.mystyle.normal.textColor = new Color(0x0E / 255F, 0xE3 / 255F, 0x10 / 255F, 1f);
        if (armPanel != null && armPanel.centerArm != null)
            floating.BackRect = new Rect(armPanel.centerArm.rect.x, armPanel.centerArm.rect.y + armPanel.centerArm.rect.height / 2, armPanel.centerArm.rect.width, 20);
        DestroyDragedItem();
        #region startAnimetion
        // Example with exps {0,100,300,600}, old 150 and new 350: i=1 is skipped; i=2 runs 150 to
        // 300 and sets star 2; i=3 runs 300 to 350 and breaks.
        int[] exps = armPanel.LevelExperence;
        if (exps == null)
            return;
        // Missing thresholds, or no gain, mean no animation, and the Remove and Finish at the end
        // are skipped as well.
        if (old >= experence)
            return;
        progressScreenplay.Clear();
        progressScreenplay.SetValue("experence", experence);
        for (int i = 1; i < exps.Length; i++)
        {
            if (old < exps[i])
            {
                if (GearData.Instance().CurrentArm.Skills[i - 1].ID == Constant.Gear.NullSkillID)
                {
                    continue;
                }
                ArcOutScreenplay screenplay = new ArcOutScreenplay();
                screenplay.Init();
                double from = Mathf.Max(exps[i - 1], old);
                screenplay.SetValue("isCircle", screenplay);
                screenplay.SetValue("from", from);
                screenplay.OnPlayFinish = OnPlayFinish;
                screenplay.Stop();
                progressScreenplay.Add(screenplay);
                if (experence >= exps[i])
                {
                    double to = exps[i];
                    screenplay.SetValue("to", to);
                    flashes[i - 1].Screenplay.Stop();
                    progressScreenplay.Add(flashes[i - 1].Screenplay);
                    if (GearData.Instance().CurrentArm != null)
                        GearData.Instance().CurrentArm.StarLevel = i;
                    #region update armpanel mightText
                    // The might of the newly reached star is added to the player's total might.
                    int might = GearManager.Instance().GetArmMight(GearData.Instance().CurrentArm.GDSID, i);
                    might = (int)(might + KBNPlayer.Instance().getMight());
                    KBNPlayer.Instance().setMight(might);
                    #endregion

                }
                else if (experence < exps[i])
                {
                    screenplay.SetValue("to", experence);
                    break;
                }
            }
        }
        progressScreenplay.Begin(0, 0, 2 * Mathf.PI);
        #endregion
        
        Remove();
        Finish();
    }

    private void OnPlayFinish(IScreenplay screenplay)
    {
    }

    /// <summary>
    /// During the sequence, feeding is blocked and Begin refuses transitions.
    /// </summary>
    private void OnComposedBegin(IScreenplay screenplay)
    {
        SetCanEat(false);
        isComposedAnimated = true;
        SoundMgr.instance().PlayRelativeToGear(Constant.GearSoundName.IncreaseGearEXP);
    }

    /// <summary>
    /// Turns feeding back on, sets the readout to the final experience kept under "experence",
    /// restores the usual finish handler on every slot flash and starts the floating gain text.
    /// </summary>
    private void OnComposedFinish(IScreenplay screenplay)
    {
        SetCanEat(true);
        isComposedAnimated = false;
        progressScreenplay.Clear();
        int experence =_Global.INT32( progressScreenplay.GetValue("experence"));
        armPanel.OnExperenceChanged(experence);
        for (int i = 0; i < armPanel.skills.Length; i++)
            flashes[i].Screenplay.OnPlayFinish = FlashFinish;
        floating.Begin();
    }
    #region 点击拉伸
    /// <summary>
    /// A bordered frame over the scroll background that fades once from 0.2 to 0.8. It starts
    /// hidden, and its end triggers OnFlashFinish.
    /// </summary>
    private void InitFlashHilight()
    {
        if (flashhilight == null)
            return;
        flashhilight.Init();
        flashhilight.From = 0.2f;
        flashhilight.To = 0.8f;
        flashhilight.Times = 1;
        flashhilight.Screenplay.OnPlayFinish = OnFlashFinish;
        GearManager.Instance().SetImageNull(flashhilight);
        flashhilight.mystyle.normal.background = TextureMgr.instance().LoadTexture("kuang", TextureType.DECORATION);
        flashhilight.rect = new Rect(scrollBackground.rect);
        flashhilight.mystyle.border.left = 8;
        flashhilight.mystyle.border.right = 8;
        flashhilight.mystyle.border.top = 8;
        flashhilight.mystyle.border.bottom = 8;
        Darken();
    }

    public virtual void Hilighten()
    {
        if (flashhilight == null)
            return;
        flashhilight.SetVisible(true);
        flashhilight.Begin();
    }
    public virtual void Darken()
    {
        if (flashhilight == null)
            return;
        flashhilight.SetVisible(false);
    }

    /// <summary>
    /// When the highlight ends, the selector is reset and refreshed, and the frame is hidden, so
    /// IsGestureValid accepts gestures again.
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

    private void UpdateFlashHilight()
    {
        if (flashhilight == null)
            return;
        flashhilight.Update();
    }

    private void DrawFlashHilight()
    {
        if (flashhilight == null)
            return;
        flashhilight.Draw();
    }
    #endregion
    #region 弹窗
    /// <summary>
    /// OK goes on with the feed in RareOK; cancel gives the item back in RareCancel.
    /// </summary>
    private void OpenRareDialog()
    {
        OpenDialog(Datas.getArString("Gear.UseGearPopDesc"), new CallableAction(RareOK), new CallableAction(RareCancel));
    }

    private void OpenDialog(string content, Boo.Lang.ICallable okFunc, Boo.Lang.ICallable cancelFunc)
    {
        ConfirmDialog confirmDialog = MenuMgr.getInstance().getConfirmDialog();
        confirmDialog.setLayout(600, 380);
        confirmDialog.setTitleY(60);
        confirmDialog.setContentRect(70, 140, 0, 100);
        MenuMgr.getInstance().PushConfirmDialog(content, string.Empty, okFunc, cancelFunc, true);
        // The close button is hidden, so the dialog can only be left through OK or cancel.
        MenuMgr.getInstance().Top().btnClose.SetVisible(false);
    }
    #endregion
    #region 技能说明
    /// <summary>
    /// The name lets OnGesture route this button first. Its touch area reaches 15 beyond each edge,
    /// and z order 1000 puts it above the other touchables.
    /// </summary>
    private void InitSkillButton()
    {
        skillButton.Init();
        skillButton.mystyle.normal.background = TextureMgr.instance().LoadTexture("icon_i", TextureType.DECORATION);
        skillButton.SetName("skillbutton");
        skillButton.SetZOrder(1000);
        skillButton.TouchRect = new Rect(
               skillButton.rect.x-15
            , skillButton.rect.y-15
            , skillButton.rect.width + 30
            , skillButton.rect.height + 30);
        GestureManager.Instance().RegistTouchable(skillButton);
    }

    private void OnSkillButton(GestureManager.GestureEventType type, ITouchable item, object time)
    {
        if (type == GestureManager.GestureEventType.Clicked)
        {
            if (NewFteMgr.Instance().IsDoingFte)
                return;
            OnSkillButtonClick();
        }
        else if (type == GestureManager.GestureEventType.LongMove)
        {
            OnLongMove();
        }
        else if (type == GestureManager.GestureEventType.LongRelease)
        {
            OnOnlyWindowRelease();
        }
    }

    /// <summary>
    /// While this menu is open, OnGesture finds its SkillInformationMenu touchable and ignores all
    /// gestures.
    /// </summary>
    private void OnSkillButtonClick()
    {
        MenuMgr.instance.PushMenu("SkillInformationMenu", SkillInformationMenu.MenuType.Grade, "trans_horiz");
    }

    private void UpdateSkillButton()
    {
        skillButton.Update();
    }

    private void DrawSkillButton()
    {
        skillButton.Draw();
    }
    #endregion
    #region 加成

    /// <summary>
    /// Sits over the panel's star, shifted 5 up. It shows only between its begin and finish
    /// callbacks, and DrawBonus draws it only during a preview or a level-up.
    /// </summary>
    private void InitBonus()
    {
        bonus.Init();
        bonus.From = 0.2f;
        bonus.To = 0.8f;
        bonus.Times = 3;
        bonus.mystyle.normal.background = TextureMgr.instance().LoadTexture("payment_light", TextureType.DECORATION);
        Rect rec = new Rect(armPanel.star.rect);
        rec.x = rec.x + armPanel.rect.x;
        rec.y = rec.y + (armPanel.rect.y - 5);
        bonus.rect = rec;
        bonus.SetVisible(false);
        bonus.Screenplay.OnPlayFinish = BonusFlashFinish;
        bonus.Screenplay.OnBegin = BonusFlashBegin;
    }

    private void UpdateBonus()
    {
        bonus.Update();
    }

    private void BonusFlashBegin(IScreenplay screenplay)
    {
        bonus.SetVisible(true);
    }

    private void BonusFlashFinish(IScreenplay screenplay)
    {
        bonus.SetVisible(false);
    }

    private void DrawBonus()
    {
        if (!isLevelupTip && !isBonusTip)
            return;
        bonus.Draw();
    }
    #endregion
    /// <summary>
    /// Conditions other than the two listed keep the "Gear.KnightsOutside" text. The bar stays up
    /// for 5.
    /// </summary>
    private void ShowCantEquipTips(GearEquipment.CantEquipCondition condition)
    {
        string key = "Gear.KnightsOutside";
        switch (condition)
        {
            case GearEquipment.CantEquipCondition.KNIGHT_OUTSIDE:
                key = "Gear.KnightsOutside";
                break;
            case GearEquipment.CantEquipCondition.KNIGHT_LV_NOT_MET:
                key = "Gear.KnightsLvNotMet";
                break;
        }
        cannotEquipTips.StopTime = 5f;
        cannotEquipTips.setInfoContent(Datas.getArString(key));
        cannotEquipTips.Show();
    }
    /// <summary>
    /// If no gesture comes for 1 second and nothing is animating, a drag copy is dropped and the
    /// selection refreshed. When no copy exists, the animation flag is cleared.
    /// </summary>
    private void DrawDragedItem()
    {
        if (mDragedItem != null)
        {
            mDragedItem.Draw();
			if (eventTime >= 1 && !isAnimated) {
					DestroyDragedItem ();
					armSelect.UpdateCurrent ();
			}
        }
		else
			isAnimated = false;
    }

    /// <summary>
    /// Unloads the copy's icon texture unless the dragged arm has the same GDSID as the current
    /// arm, then pops over the copy and clears the drag.
    /// </summary>
    private void DestroyDragedItem()
    {
        if (mDragedItem == null)
            return;
        if (mDragedItem.lblIcon != null)
            if (mDragedItem.TheArm.GDSID != GearData.Instance().CurrentArm.GDSID)
                Resources.UnloadAsset(mDragedItem.lblIcon.mystyle.normal.background);
        mDragedItem.OnPopOver();
        mDragedItem = null;
    }
    private void UpdateEventTime()
    {
        eventTime+= Time.deltaTime;
    }

    private void InitButton()
    {
        forwardButton.setNorAndActBG("gear_button_flip_right_normal", "gear_button_flip_right_down");
        backwardButton.setNorAndActBG("gear_button_flip_left_normal", "gear_button_flip_left_down");
    }

    /// <summary>
    /// tipHelp fades once from 0 to 1. tipHelp2 stays at 1 with Times 0.
    /// </summary>
    private void InitHelp()
    {
        tipHelp.Init();
        tipHelp.From = 0f;
        tipHelp.To = 1f;
        tipHelp.Times = 1;
        tipHelp.Accelerate = Mathf.PI / 16;
        tipHelp.txt = Datas.getArString("Gear.HelpStrengthen");

        tipHelp2.Init();
        tipHelp2.From = 1f;
        tipHelp2.To = 1f;
        tipHelp2.Times = 0;
        tipHelp2.Accelerate = Mathf.PI / 16;
        tipHelp2.txt = Datas.getArString("Gear.StrenthenTip");
    }
    private void UpdateHelp()
    {
        tipHelp.Update();
        tipHelp2.Update();
    }
    private void DrawHelp()
    {
        tipHelp.Draw();
        tipHelp2.Draw();
    }

    /// <summary>
    /// 将无参方法包装为可调用对象
    /// </summary>
    private class CallableAction : Boo.Lang.ICallable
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
}
