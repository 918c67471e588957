/*
 * Drives the gear screen where stones and scrolls are dragged from a scrolling list onto the skill
 * panels of the current arm, and where slides move between neighbouring arms. GestureManager calls
 * OnGesture, which only acts while the top menu is "ArmMenu" and the flash border is hidden. It
 * then passes each touched object to handlers that each act only on their own type. A long press
 * on a list item starts a drag held in mDragedItem, which follows the pointer until a release
 * mounts it on a panel or returns it to inventory. Slides feed KnightTransition, whose OnFinish
 * shifts GearData's current arm. The mDragedItem and canItem fields gate the other paths, and Init
 * must run before Update, Draw or any gesture.
 */
#pragma warning disable 108
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

/// <summary>
/// The screen is its own gesture receiver and a touchable with a fixed 640x960 rect, an empty name
/// and z-order 0, so it appears among the touched objects and OnWindow and OnOnlyWindow can
/// recognise it.
/// </summary>
[Serializable]
public class GearSkillEnhancement : TabContentUIObject, GestureReceiver, ITouchable
{
  /// <summary>
  /// Skill panels, also handed to mount in InitMount. SetSkills fills slot i from arm.Skills[i],
  /// and OnLongPress and ResetPanelState walk every slot.
  /// </summary>
  public StonePanel[] panels;
  /// <summary>
  /// Created in InitArcControl. OnSelect and OnFlashFinish test it for null, but Update and Draw
  /// call it directly.
  /// </summary>
  private GearStoneSelect stoneSelect;
  public ArcSelectControl arcSelectControl;
  public StoneItem stoneItem;
  public ScrollList stonesView;
  public Button sequenceButton;
  /// <summary>
  /// Built in InitSequenceButton; its SortFunction is copied into stoneSelect, and OnSortChanged
  /// copies it again.
  /// </summary>
  private StoneSort stoneSort;
  /// <summary>
  /// Set by the gesture manager and called with this screen on every Draw through DrawInterface.
  /// </summary>
  private ICallable receiverActivated;
  /// <summary>
  /// Goes false while a slide is in progress on the list, arc or sort button, and true when it
  /// ends. While false, OnItem ignores every gesture, so a slide is not taken as a press on a
  /// stone.
  /// </summary>
  private bool canItem;
  /// <summary>
  /// Extra touchable named "ocupied" that covers the area above the scroll background. Slides on it
  /// switch arms, and OnGesture checks its name.
  /// </summary>
  private OcupiedTouchable ocupied;
  private Rect mAbsoluteRect;
  private ICallable mActivated;
  private LineGUIAnimation lineAnimation;
  /// <summary>
  /// Floating copy of the stone being dragged. Non-null means a drag is in progress, and several
  /// methods depend on that: Update stops updating the list, Begin refuses to start a transition,
  /// InputCurrent ends the transition, and Draw paints this item over the list.
  /// </summary>
  private StoneItem mDragedItem;
  public ArmSkillTip tip;
  public KnightInfoEquipItem armInformationItem;
  public Button forwardButton;
  public Button backwardButton;
  private KnightTransition transition;
  /// <summary>
  /// Cleared by Begin and set again by OnFinish, so DrawMount hides the mount panels while the
  /// transition animation runs.
  /// </summary>
  private bool canShowPanel;
  /// <summary>
  /// Repeating timer started in InitNet and stopped in OnPop; its OnTime handler has an empty body.
  /// </summary>
  private Timer netTimer;
  public Label scrollBackground;
  public MountPanel mount;
  public FlashLabel flash;
  /// <summary>
  /// Panel lit by ShowTip. HideTip darkens it and clears the field.
  /// </summary>
  private StonePanel currentPanel;
  public InfoTipsBar cannotEquipTips;
  /// <summary>
  /// One-shot timer. Its OnTime(int, object) handler freezes the stone list on the first positive
  /// tick and stops itself.
  /// </summary>
  private Timer timer;
  public FlashLabel tipHelp;

  public GearSkillEnhancement()
  {
    this.canItem = true;
  }

  public override void Init()
  {
    GearSkillEnhancement self;
    self = this;
    // InitSequenceButton has to run before InitArcControl, which reads stoneSort.SortFunction.
    // InitScrollBackground only sets up the label, but InitOcupied and InitFlash both read
    // scrollBackground.rect.
    self.InitSequenceButton();
    self.InitWeaponsView();
    this.InitArcControl();
    self.InitAbsoluteRect();
    this.InitMount();
    self.InitTransition();
    self.InitNet();
    self.InitScrollBackground();
    this.tip.Init();
    this.cannotEquipTips.Init();
    // Gives the cannot-equip bar a default text. ShowCantEquipTips replaces it for each condition.
    this.cannotEquipTips.setInfoContent(Datas.getArString("Gear.KnightsOutside"));
    self.InitFlash();
    self.InitOcupied();
    self.InitTimer();
    self.InitHelp();

    // Registration comes last, so no gesture or arm change can reach the screen before all of its
    // parts exist.
    GestureManager.Instance().RegistReceiver(this);
    GestureManager.Instance().RegistTouchable(this);
    GearData.Instance().AddArmListener(this);
    return;
  }

  public override void Update()
  {
    GearSkillEnhancement self;
    self = this;
    this.UpdateMount();
    // The list is not updated during a drag, so it cannot scroll or react under the dragged stone.
    if (this.mDragedItem == null)
      this.stonesView.Update();
    this.stoneSelect.Update();
    self.UpdateTransition();
    self.UpdateNet();
    self.UpdateFlash();
    ((TipBar)this.cannotEquipTips).Update();
    self.UpdateTimer();
    self.UpdateHelp();
    return;
  }

  /// <summary>
  /// Paints back to front: background, activation callbacks, mount and transition, then the list
  /// and arc select. The dragged stone is drawn above them, and the flash, tips, occupied area and
  /// help text come last. Always returns 0.
  /// </summary>
  public override int Draw()
  {
    GearSkillEnhancement self;
    self = this;
    this.scrollBackground.Draw();
    self.DrawInterface();
    this.DrawMount();
    self.DrawTransition();
    self.DrawSequenceButton();
    this.stonesView.Draw();
    this.stoneSelect.Draw();
    if (this.mDragedItem != null)
      this.mDragedItem.Draw();
    self.DrawFlash();
    this.tip.Draw();
    self.DrawOcupied();
    this.cannotEquipTips.Draw();
    self.DrawHelp();
    return 0;
  }

  /// <summary>
  /// Wires the arc selector to the shared arc control, stone list and current sort, and registers
  /// the arc control for touches. Choosing an entry flashes the border through OnArmSelect.
  /// </summary>
  private void InitArcControl()
  {
    this.stoneSelect = new GearStoneSelect();
    {
      this.stoneSelect.arcSelectControl = this.arcSelectControl;
      this.stoneSelect.stonesView = this.stonesView;
      this.stoneSelect.sortFunction = this.stoneSort.SortFunction;
      this.stoneSelect.OnSelect = new CompilerGenerated.IntHandler(this.OnArmSelect);
    }
    this.stoneSelect.Init();
    GestureManager.Instance().RegistTouchable(this.arcSelectControl);
    return;
  }

  /// <summary>
  /// The index is ignored; any selection only starts the flash. While the flash shows,
  /// IsGestureValid makes OnGesture drop every gesture.
  /// </summary>
  private void OnArmSelect(int index)
  {
    this.Hilighten();
    return;
  }

  private void UpdateArcSelect()
  {
    this.stoneSelect.Update();
    return;
  }

  /// <summary>
  /// Turns off arc input while a stone is being dragged, so the arc cannot change the list under
  /// the drag.
  /// </summary>
  private void DrawArcSelect()
  {
    if (this.mDragedItem != null)
      this.stoneSelect.DisableInput = true;
    else
      this.stoneSelect.DisableInput = false;

    this.stoneSelect.Draw();
    return;
  }

  public virtual GearStoneSelect StoneSelect
  {
    get
    {
      return this.stoneSelect;
    }
  }

  /// <summary>
  /// Fills the scroll list from the stoneItem template and registers the list so gestures can
  /// report it as a ScrollList.
  /// </summary>
  private void InitWeaponsView()
  {
    this.canItem = true;
    this.stonesView.SetZOrder(1);
    this.stonesView.Init(this.stoneItem);
    GestureManager.Instance().RegistTouchable(this.stonesView);
    return;
  }

  /// <summary>
  /// The StoneItem argument is not used. Any add or remove just makes stoneSelect rebuild its
  /// current view.
  /// </summary>
  private void Add(StoneItem i)
  {
    this.stoneSelect.UpdateCurrent();
    return;
  }

  private void Remove(StoneItem i)
  {
    this.stoneSelect.UpdateCurrent();
    return;
  }

  /// <summary>
  /// Puts count stones of id back in the GearManager inventory, then refreshes the list. Every path
  /// that ends a drag without mounting uses this.
  /// </summary>
  private void Add(int id, int count)
  {
    GearSkillEnhancement self;
    self = this;
    GearManager.Instance().AddItem(id, count);
    self.Add((StoneItem)null);
    return;
  }

  /// <summary>
  /// Takes count stones of id out of the inventory and refreshes the list. OnLongPress calls it
  /// with 1 when a scroll is lifted.
  /// </summary>
  private void Remove(int id, int count)
  {
    GearSkillEnhancement self;
    self = this;
    GearManager.Instance().SubstractItem(id, count);
    self.Remove((StoneItem)null);
    return;
  }

  private void Clear()
  {
    this.stonesView.Clear();
    return;
  }

  private void InitSequenceButton()
  {
    this.stoneSort = new StoneSort();
    this.stoneSort.sequenceButton = this.sequenceButton;
    this.stoneSort.OnSortChanged = new CompilerGenerated.NoArgHandler(this.OnSortChanged);
    this.stoneSort.Init();
    return;
  }

  /// <summary>
  /// stoneSelect keeps its own copy of the sort delegate, so a new sort order must be copied across
  /// before the flash and reset show it.
  /// </summary>
  private void OnSortChanged()
  {
    this.stoneSelect.sortFunction = this.stoneSort.SortFunction;
    this.Hilighten();
    return;
  }

  private void DrawSequenceButton()
  {
    this.stoneSort.Draw();
    return;
  }

  /// <summary>
  /// Runs once after the dispatch loop, unless the "seq" branch returned early. It turns item
  /// gestures back on at the end of any slide, including one that touched nothing that reset
  /// canItem itself.
  /// </summary>
  private void OnAction(GestureManager.GestureEventType type, object time)
  {
    if (type == GestureManager.GestureEventType.SlideOver)
      this.canItem = true;
    return;
  }

  /// <summary>
  /// Only a click does anything. The touchable's tag is read as a StonePanel; a tag of another type
  /// becomes null, and OnPanelClick ignores null.
  /// </summary>
  private void OnOcupiedTouchable(GestureManager.GestureEventType type, ITouchable item, object time)
  {
    GearSkillEnhancement self;
    OcupiedTouchable local;
    self = this;
    {
      local = null;
      local = item as OcupiedTouchable;
      if (RuntimeServices.EqualityOperator(local, null))
        return;

    }
    if (type == GestureManager.GestureEventType.LongPress)
      return;

    if (type == GestureManager.GestureEventType.LongRelease)
      return;

    if (type == GestureManager.GestureEventType.LongMove)
      return;

    if (type == GestureManager.GestureEventType.Clicked)
    {
      self.OnPanelClick(local.tag as StonePanel);
    }
    else if (type == GestureManager.GestureEventType.DoubleClicked)
    {
    }
    return;
  }

  /// <summary>
  /// Handles the sort button. Every gesture first hides the tips. A click or double click toggles
  /// the sort unless a tutorial is running. Long moves and releases keep a drag going over the
  /// button, and slides drive the arm transition like OnArc does.
  /// </summary>
  private void OnSequence(GestureManager.GestureEventType type, ITouchable item, object time)
  {
    GearSkillEnhancement self;
    self = this;
    self.HideTip();
    if (type == GestureManager.GestureEventType.LongMove)
      self.OnLongMove();
    else if (type == GestureManager.GestureEventType.LongRelease)
      self.OnOnlyWindowRelease();
    else if (type == GestureManager.GestureEventType.Clicked)
    {
      if (NewFteMgr.Instance().IsDoingFte)
        return;

      this.stoneSort.OnSequenceClick();
    }
    else if (type == GestureManager.GestureEventType.DoubleClicked)
    {
      if (NewFteMgr.Instance().IsDoingFte)
        return;

      this.stoneSort.OnSequenceClick();
    }
    else if (type == GestureManager.GestureEventType.SlideMove)
    {
      self.InputCurrent();
      this.canItem = false;
    }
    else if (type == GestureManager.GestureEventType.SlideOver)
    {
      self.Finish();
      this.canItem = true;
    }
    return;
  }

  /// <summary>
  /// Same drag and slide handling as OnSequence, for gestures that land on the arc control; it
  /// ignores clicks.
  /// </summary>
  private void OnArc(GestureManager.GestureEventType type, ITouchable item, object time)
  {
    GearSkillEnhancement self;
    self = this;
    self.HideTip();
    if (type == GestureManager.GestureEventType.LongMove)
      self.OnLongMove();
    else if (type == GestureManager.GestureEventType.LongRelease)
      self.OnOnlyWindowRelease();
    else if (type == GestureManager.GestureEventType.SlideMove)
    {
      self.InputCurrent();
      this.canItem = false;
    }
    else if (type == GestureManager.GestureEventType.SlideOver)
    {
      self.Finish();
      this.canItem = true;
    }
    return;
  }

  /// <summary>
  /// Lets the tutorial limit which stone may be handled. With no current step, any stone is
  /// allowed. With a drag-drop guide step, only the traced stone is allowed: a guide tracing Id 5
  /// gives false for Id 7 and true for Id 5 or a null item. Any other kind of step gives false.
  /// </summary>
  private bool IsCanOpItemByFte(StoneItem item)
  {
    NewFte fte = NewFteMgr.Instance().GetCurrentFte;
    if (fte != null && fte.CurrStep != null)
    {
      if (fte.CurrStep.Action is GuideDragDropped)
      {
        StoneItem stoneItem = fte.CurrStep.Action.TraceUIObj as StoneItem;
        if (null != stoneItem && null != item && stoneItem.Id != item.Id)
          return false;

        return true;
      }
      return false;
    }

    return true;
  }

  private void OnItem(GestureManager.GestureEventType type, ITouchable item, object time)
  {
    GearSkillEnhancement self;
    self = this;
    {
      // Item gestures are ignored while a slide is in progress.
      if (!self.canItem)
        return;

    }
    StoneItem local = null;
    StoneItem stoneItem = item as StoneItem;
    if (stoneItem == null) return;
    local = stoneItem;

    if (type == GestureManager.GestureEventType.LongPress)
    {
      // During a drag-drop guide step, only the stone the guide traces may be picked up.
      if (!self.IsCanOpItemByFte(local))
        return;
      self.OnLongPress(local);
    }
    else if (type == GestureManager.GestureEventType.LongRelease)
      self.OnLongRelease(local);
    else
    {
      // A long move on the item itself is ignored here. The window and scroll handlers later in
      // the same OnGesture pass move the dragged stone.
      if (type == GestureManager.GestureEventType.LongMove)
        return;
      else if (type == GestureManager.GestureEventType.Clicked)
        self.HideTip();
      else if (type == GestureManager.GestureEventType.DoubleClicked)
      {
        self.OnDoubleClick(local);
        self.HideTip();
      }
    }
    return;
  }

  /// <summary>
  /// Handles the stone list. A long release over the list returns the dragged stone;
  /// OnOnlyWindowRelease is then a no-op because OnScrollRelease has already cleared mDragedItem.
  /// Slide presses and moves block item gestures until the slide ends.
  /// </summary>
  private void OnScroll(GestureManager.GestureEventType type, ITouchable item, object time)
  {
    GearSkillEnhancement self;
    self = this;
    {
      ScrollList local = null;
      ScrollList scrollList = item as ScrollList;
      if (scrollList == null) return;
      local = scrollList;
    }
    if (type == GestureManager.GestureEventType.LongRelease)
    {
      self.OnScrollRelease();
      self.OnOnlyWindowRelease();
    }
    else if (type == GestureManager.GestureEventType.LongMove)
      self.OnLongMove();
    else if (type == GestureManager.GestureEventType.SlidePress)
    {
      // During a tutorial the list is frozen when a slide starts, so the guided stone stays in
      // place.
      this.canItem = false;
      if (NewFteMgr.Instance().IsDoingFte)
        this.stonesView.updateable = false;
      else
        this.stonesView.updateable = true;
    }
    else if (type == GestureManager.GestureEventType.SlideMove)
      this.canItem = false;
    else if (type == GestureManager.GestureEventType.SlideOver)
      this.canItem = true;
    else if (type == GestureManager.GestureEventType.Clicked)
      self.HideTip();
    else if (type == GestureManager.GestureEventType.DoubleClicked)
      self.HideTip();
    return;
  }

  /// <summary>
  /// Acts only when the touched object is this screen. OnGesture calls it only when the screen is
  /// the sole touchable, or one of two next to "ocupied". A long release there returns the whole
  /// dragged count to inventory.
  /// </summary>
  private void OnOnlyWindow(GestureManager.GestureEventType type, ITouchable item, object time)
  {
    GearSkillEnhancement self;
    self = this;
    {
      GearSkillEnhancement local = null;
      GearSkillEnhancement gearSkillEnhancement = item as GearSkillEnhancement;
      if (gearSkillEnhancement == null) return;
      local = gearSkillEnhancement;
    }

    self.HideTip();
    if (type == GestureManager.GestureEventType.LongPress)
      self.OnOnlyWindowPress();
    else if (type == GestureManager.GestureEventType.LongRelease)
      self.OnOnlyWindowRelease();
    else if (type == GestureManager.GestureEventType.LongMove)
      self.OnOnlyWindowMove();
    else
    {
      if (type == GestureManager.GestureEventType.Clicked)
        return;
      else if (type == GestureManager.GestureEventType.DoubleClicked)
      {
      }
    }
    return;
  }

  /// <summary>
  /// Handles the screen itself on every pass. A long release destroys any dragged stone and clears
  /// the panel highlights. When OnOnlyWindow applies, it has run earlier in the same pass and
  /// already returned the stone to inventory. Slide moves and the end of a slide drive the arm
  /// transition.
  /// </summary>
  private void OnWindow(GestureManager.GestureEventType type, ITouchable item, object time)
  {
    GearSkillEnhancement self;
    self = this;
    {
      GearSkillEnhancement local = null;
      GearSkillEnhancement gearSkillEnhancement = item as GearSkillEnhancement;
      if (gearSkillEnhancement == null) return;
      local = gearSkillEnhancement;
    }

    if (type == GestureManager.GestureEventType.LongPress)
      return;
    if (type == GestureManager.GestureEventType.LongRelease)
      self.OnWindowRelease();
    else if (type == GestureManager.GestureEventType.LongMove)
      self.OnLongMove();
    else
    {
      if (type == GestureManager.GestureEventType.Clicked)
        return;
      else if (type == GestureManager.GestureEventType.DoubleClicked)
        return;
      else if (type == GestureManager.GestureEventType.SlideMove)
        self.InputCurrent();
      else if (type == GestureManager.GestureEventType.SlideOver)
        self.Finish();
    }
    return;
  }

  /// <summary>
  /// Handles skill panels. A long release over a panel tries to mount the dragged stone there;
  /// OnPanelReleaseTran, OnPanelMove and OnPanelLongPress have empty bodies.
  /// </summary>
  private void OnStonePanel(GestureManager.GestureEventType type, ITouchable item, object time)
  {
    GearSkillEnhancement self;
    self = this;
    StonePanel local = null;
    StonePanel stonePanel = item as StonePanel;
    if (stonePanel == null) return;
    local = stonePanel;

    if (type == GestureManager.GestureEventType.LongPress)
      self.OnPanelLongPress(local);
    else if (type == GestureManager.GestureEventType.LongRelease)
    {
      self.OnPanelRelease(local);
      self.OnPanelReleaseTran(local);
    }
    else if (type == GestureManager.GestureEventType.LongMove)
      self.OnPanelMove(local);
    else if (type == GestureManager.GestureEventType.Clicked)
      self.HideTip();
    else if (type == GestureManager.GestureEventType.DoubleClicked)
    {
    }
    return;
  }

  /// <summary>
  /// Every gesture on the arm info item hides the tips. A long press calls OnArmItemLongPress,
  /// whose body is empty.
  /// </summary>
  private void OnArmItem(GestureManager.GestureEventType type, ITouchable item, object time)
  {
    GearSkillEnhancement self;
    self = this;
    {
      KnightInfoEquipItem local = null;
      KnightInfoEquipItem knightInfoEquipItem = item as KnightInfoEquipItem;
      if (knightInfoEquipItem == null) return;
      local = knightInfoEquipItem;
    }
    self.HideTip();
    if (type == GestureManager.GestureEventType.LongPress)
      self.OnArmItemLongPress();
    else
    {
      if (type == GestureManager.GestureEventType.LongRelease)
        return;
      else if (type == GestureManager.GestureEventType.LongMove)
        return;
      else if (type == GestureManager.GestureEventType.Clicked)
        return;
      else if (type == GestureManager.GestureEventType.DoubleClicked)
      {
      }
    }
    return;
  }

  /// <summary>
  /// Gestures are blocked when there is no flash object at all, and while the flash is visible,
  /// which lasts from Hilighten until OnFlashFinish.
  /// </summary>
  private bool IsGestureValid()
  {
    if (this.flash == null)
      return false;

    if (this.flash.isVisible())
      return false;

    return true;
  }

  /// <summary>
  /// Checks that the arm menu is on top, the flash is hidden and touchables is not empty, then
  /// walks the touched objects. A "seq" item goes only to OnSequence and returns, skipping
  /// OnAction. An ArcSelectControl goes to OnArc and ends the loop. Any other item is offered to
  /// every remaining handler in a fixed order, and each handler returns early unless the item has
  /// its type.
  /// </summary>
  public virtual void OnGesture(GestureManager.GestureEventType type, List<ITouchable> touchables, object time)
  {
    GearSkillEnhancement self;
    self = this;
    if (MenuMgr.instance.Top() == null)
      return;
    if (!(MenuMgr.instance.Top().menuName == "ArmMenu"))
      return;
    if (!self.IsGestureValid())
      return;
    if (RuntimeServices.EqualityOperator(touchables, null))
      return;

    if (touchables.Count <= 0)
      return;
    ArcSelectControl arc = null;
    ITouchable theItem;
    IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(touchables);
    while (enumerator.MoveNext())
    {
      object o = enumerator.Current;
      ITouchable local2;
      if (!(o is ITouchable))
        local2 = (ITouchable)RuntimeServices.Coerce(o, typeof(ITouchable));
      else
        local2 = (ITouchable)o;

      theItem = local2;
      if (theItem.GetName() == "seq")
      {
        self.OnSequence(type, theItem, time);
        UnityRuntimeServices.Update(enumerator, theItem);
        return;
      }

      arc = theItem as ArcSelectControl;
      UnityRuntimeServices.Update(enumerator, theItem);
      if (arc != null)
      {
        self.OnArc(type, theItem, time);
        UnityRuntimeServices.Update(enumerator, theItem);
        break;
      }

      self.OnItem(type, theItem, time);
      UnityRuntimeServices.Update(enumerator, theItem);
      // With exactly one touchable, or two where one is "ocupied" (for example [ocupied, screen]),
      // each item is also offered to OnOnlyWindow, which only acts on the screen itself.
      if (touchables.Count == 1)
      {
        self.OnOnlyWindow(type, theItem, time);
        UnityRuntimeServices.Update(enumerator, theItem);
      }
      else if (touchables.Count == 2)
      {
        if (touchables[0].GetName() == "ocupied" || touchables[1].GetName() == "ocupied")
        {
          self.OnOnlyWindow(type, theItem, time);
          UnityRuntimeServices.Update(enumerator, theItem);
        }
      }
      self.OnWindow(type, theItem, time);
      UnityRuntimeServices.Update(enumerator, theItem);
      self.OnScroll(type, theItem, time);
      UnityRuntimeServices.Update(enumerator, theItem);
      self.OnStonePanel(type, theItem, time);
      UnityRuntimeServices.Update(enumerator, theItem);
      self.OnArmItem(type, theItem, time);
      UnityRuntimeServices.Update(enumerator, theItem);
      self.OnOcupiedTouchable(type, theItem, time);
      UnityRuntimeServices.Update(enumerator, theItem);
      self.OnOcupied(type, theItem, time);
      UnityRuntimeServices.Update(enumerator, theItem);
    }
    self.OnAction(type, time);
    return;
  }

  public virtual void SetReceiverActiveFunction(ICallable Activated)
  {
    this.receiverActivated = Activated;
    return;
  }

  /// <summary>
  /// Sits at the origin with the screen's width and its height minus the scroll background's
  /// height; a 960 high screen with a 100 high background gives 860. Z-order 1 and the name
  /// "ocupied" let OnGesture and OnOcupied find it.
  /// </summary>
  private void InitOcupied()
  {
    this.ocupied = new OcupiedTouchable();
    this.ocupied.rect = new Rect((float)0, (float)0, this.rect.width, this.rect.height - this.scrollBackground.rect.height);
    this.ocupied.SetZOrder(1);
    this.ocupied.SetName("ocupied");
    GestureManager.Instance().RegistTouchable(this.ocupied);
    return;
  }

  private void DrawOcupied()
  {
    this.ocupied.Draw();
    return;
  }

  /// <summary>
  /// Acts only on the "ocupied" touchable. A slide press starts an arm transition, a slide move
  /// feeds it and the end of a slide finishes it.
  /// </summary>
  private void OnOcupied(GestureManager.GestureEventType type, ITouchable item, object time)
  {
    GearSkillEnhancement self;
    self = this;
    OcupiedTouchable local = null;
    OcupiedTouchable ocupiedTouchable = item as OcupiedTouchable;
    if (RuntimeServices.EqualityOperator(ocupiedTouchable, null))
      return;
    local = ocupiedTouchable;

    if (local.GetName() != "ocupied")
      return;
    if (type == GestureManager.GestureEventType.SlidePress)
      self.Begin();
    else if (type == GestureManager.GestureEventType.SlideMove)
      self.InputCurrent();
    else if (type == GestureManager.GestureEventType.SlideOver)
      self.Finish();
    return;
  }

  public virtual string GetName()
  {
    return string.Empty;
  }

  public virtual bool IsVisible()
  {
    return this.visible;
  }

  /// <summary>
  /// Fixed at 640x960, independent of this.rect.
  /// </summary>
  private void InitAbsoluteRect()
  {
    this.mAbsoluteRect = new Rect((float)0, (float)0, (float)640, (float)960);
    return;
  }

  public virtual Rect GetAbsoluteRect()
  {
    return this.mAbsoluteRect;
  }

  public virtual int GetZOrder()
  {
    return 0;
  }

  public virtual void SetTouchableActiveFunction(ICallable Activated)
  {
    this.mActivated = Activated;
    return;
  }

  /// <summary>
  /// Calls both activation callbacks on every frame, passing this screen, when they are set.
  /// </summary>
  private void DrawInterface()
  {
    if (!RuntimeServices.EqualityOperator(this.mActivated, null))
      this.mActivated.Call(new object[]
      {
        this
      });

    if (!RuntimeServices.EqualityOperator(this.receiverActivated, null))
      this.receiverActivated.Call(new object[]
      {
        this
      });

    return;
  }

  /// <summary>
  /// Closes the floating stone and clears the field; it does nothing when there is no drag. Each
  /// path that ends a drag finishes here.
  /// </summary>
  private void DestroyDragedItem()
  {
    if (this.mDragedItem == null)
      return;

    this.mDragedItem.OnPopOver();
    this.mDragedItem = null;
    return;
  }

  /// <summary>
  /// Starts a drag from a list item. It is refused for a missing tag, an item that is already a
  /// moving copy, or a running transition. If the arm's knight is not idle, a tip is shown instead.
  /// A mounted stone is taken off its panel and saved. A scroll loses one from inventory, and every
  /// panel that could take it lights up with comparison text. Either way a one-stone moving copy is
  /// created and reported to the tutorial.
  /// </summary>
  private void OnLongPress(StoneItem item)
  {
    GearSkillEnhancement self;
    self = this;
    {
      if (item == null)
        return;

    }
    if (RuntimeServices.EqualityOperator(item.tagItem, null))
      return;

    if (item.tagItem.type == StoneItem.ItemType.Move)
      return;

    if (this.transition.IsTransiting)
      return;

    int id = item.Id;
    int id2 = GearData.Instance().CurrentArm.KnightID;
    Knight knight = GearManager.Instance().GearKnights.GetKnight(id2);
    // A null knight passes this check, so the drag goes ahead.
    if (!RuntimeServices.EqualityOperator(knight, null) && General.instance().getGeneralStatus(knight.CityID, knight.KnightID) != Constant.GeneralStatus.IDLE)
      self.ShowCantEquipTips(GearEquipment.CantEquipCondition.KNIGHT_OUTSIDE);
    else
    {
      if (item.tagItem.type == StoneItem.ItemType.Mount)
      {
        if (item.tagItem.mountPanel == null)
          return;

        item.tagItem.mountPanel.Drop();
        self.Save();
      }
      else if (item.tagItem.type == StoneItem.ItemType.Scroll)
      {
        self.Remove(id, 1);
        Arm arm = GearData.Instance().CurrentArm;
        if (!RuntimeServices.EqualityOperator(this.panels, null) && !RuntimeServices.EqualityOperator(arm, null))
        {
          for (int i = 0; i < this.panels.Length; i++)
          {
            this.panels[i].SkillActive = GearManager.Instance().CanMount(arm, this.panels[i].Skill, id);
            if (this.panels[i].SkillActive)
            {
              this.panels[i].addition.SetVisible(true);
              this.panels[i].addition.txt = GearManager.Instance().GetCompareSkillData(arm, this.panels[i].Skill, id);
              this.panels[i].addition.normalTxtColor = FontColor.COLOR_WHITE_DARK_DARKER;
              this.panels[i].ShowCircle();
            }
          }
        }
      }
      this.mDragedItem = GearItems.Instance().CreateMoveStoneItem(id, 1);
      // Records whether the stone came from a panel or from the list.
      this.mDragedItem.tagItem.sourceType = item.tagItem.type;
      NewFteMgr.Instance().OnTraceDragDropBegin("mDragedItem", this);
    }
    return;
  }

  /// <summary>
  /// Releasing over a list item of scroll or mount type puts one stone back and ends the drag. Over
  /// other item types, the drag is ended without giving the stone back.
  /// </summary>
  private void OnLongRelease(StoneItem item)
  {
    GearSkillEnhancement self;
    self = this;
    {
      if (item == null)
        return;

    }
    if (this.mDragedItem == null)
      return;
    if (item.tagItem.type == StoneItem.ItemType.Scroll || item.tagItem.type == StoneItem.ItemType.Mount)
    {
      NewFteMgr.Instance().OnTraceDragDropDone(this.mDragedItem, StoneItem.ItemType.Scroll);
      self.Add(this.mDragedItem.Id, 1);
    }
    self.DestroyDragedItem();
    return;
  }

  /// <summary>
  /// Centres the dragged stone on the pointer, after converting the screen position to UI
  /// coordinates.
  /// </summary>
  private void OnLongMove()
  {
    if (this.mDragedItem != null)
    {
      Vector2 vector = default(Vector2);
      vector = Input.mousePosition;
      vector = SlotMachineProvider.Instance().TransCoordFromScrren(vector);
      Rect rect = new Rect(this.mDragedItem.rect);
      rect.x = vector.x;
      rect.y = vector.y;
      this.mDragedItem.rect = _Global.CalculateLeftTopFromCenter(rect);
    }
    return;
  }

  private void OnWindowRelease()
  {
    GearSkillEnhancement self;
    self = this;
    self.DestroyDragedItem();
    self.ResetPanelState();
    return;
  }

  /// <summary>
  /// Clears the panel highlights even when no drag is active, then returns one dragged stone to
  /// inventory.
  /// </summary>
  private void OnScrollRelease()
  {
    GearSkillEnhancement self;
    self = this;
    self.ResetPanelState();
    if (this.mDragedItem == null)
      return;

    NewFteMgr.Instance().OnTraceDragDropDone(this.mDragedItem, GearScrollViewItem.ItemType.Scroll);
    self.Add(this.mDragedItem.Id, 1);
    self.DestroyDragedItem();
    return;
  }

  private void OnOnlyWindowPress()
  {
  }

  private void OnOnlyWindowMove()
  {
  }

  /// <summary>
  /// Returns the dragged stone's full Count instead of 1 and ends the drag; it does nothing when no
  /// drag is active.
  /// </summary>
  private void OnOnlyWindowRelease()
  {
    GearSkillEnhancement self;
    self = this;
    if (this.mDragedItem == null)
      return;

    NewFteMgr.Instance().OnTraceDragDropDone(this.mDragedItem, GearScrollViewItem.ItemType.Scroll);
    self.Add(this.mDragedItem.Id, this.mDragedItem.Count);
    self.DestroyDragedItem();
    return;
  }

  /// <summary>
  /// A double click on a mounted stone unmounts it in one step. OnLongPress drops and saves the
  /// stone, then OnOnlyWindowRelease puts it back in inventory. If the knight is away, no drag
  /// starts and the release does nothing. Double clicks on other item types are ignored.
  /// </summary>
  private void OnDoubleClick(StoneItem item)
  {
    GearSkillEnhancement self;
    self = this;
    if (item.tagItem.type == StoneItem.ItemType.Mount)
    {
      if (!self.IsCanOpItemByFte(item))
        return;
      self.OnLongPress(item);
      self.OnLongMove();
      self.OnOnlyWindowRelease();
    }
    return;
  }

  private void OnPanelLongPress(StonePanel pan)
  {
  }

  /// <summary>
  /// Mounts the dragged stone on the panel when GearManager allows it for the current arm.
  /// Otherwise a tip is shown and the stone goes back to inventory. On success, the stone the panel
  /// held is given back: a panel holding 12 that receives 30 gets Add(12, 1), and a Drop result of
  /// -1 means the panel was empty. The arm is then queued for saving.
  /// </summary>
  private void OnPanelRelease(StonePanel pan)
  {
    GearSkillEnhancement self;
    self = this;
    if (this.mDragedItem == null)
      return;

    if (pan == null)
      return;

    if (RuntimeServices.EqualityOperator(pan.Skill, null))
      return;

    if (!GearManager.Instance().CanMount(GearData.Instance().CurrentArm, pan.Skill, this.mDragedItem.Id))
    {
      NewFteMgr.Instance().OnTraceDragDropDone(this.mDragedItem, StoneItem.ItemType.Scroll);
      self.ShowCantEquipTips(GearEquipment.CantEquipCondition.CANNOT_MOUNT);
      self.Add(this.mDragedItem.Id, 1);
      self.DestroyDragedItem();
    }
    else
    {
      NewFteMgr.Instance().OnTraceDragDropDone(this.mDragedItem, StoneItem.ItemType.Mount);
      int oldScrollId = pan.Drop();
      if (oldScrollId != -1)
        self.Add(oldScrollId, 1);
      pan.Mount(this.mDragedItem.Id, this.mDragedItem.Count);
      self.Save();
      self.DestroyDragedItem();
    }
    return;
  }

  private void OnPanelReleaseTran(StonePanel pan)
  {
  }

  private void OnPanelMove(StonePanel pan)
  {
  }

  /// <summary>
  /// Works as a toggle. If a tip was open, the click only closes it; otherwise it opens the skill
  /// tip for this panel and the current arm.
  /// </summary>
  private void OnPanelClick(StonePanel pan)
  {
    GearSkillEnhancement self;
    self = this;
    if (pan == null)
      return;

    if (RuntimeServices.EqualityOperator(pan.Skill, null))
      return;

    if (!self.HideTip())
    {
      this.tip.TheArm = GearData.Instance().CurrentArm;
      this.tip.Skill = pan.Skill;
      self.ShowTip(pan);
    }
    return;
  }

  private void OnArmItemLongPress()
  {
  }

  /// <summary>
  /// Refreshes the screen through OnSelect and registers the arm info item, so OnArmItem can
  /// receive it.
  /// </summary>
  public override void OnPush(object param)
  {
    GearSkillEnhancement self;
    self = this;
    base.OnPush(param);
    self.OnSelect();
    GestureManager.Instance().RegistTouchable(this.armInformationItem);
    return;
  }

  /// <summary>
  /// Hides any tip and stops the arc selector when the tab goes inactive.
  /// </summary>
  public override void OnInActive()
  {
    GearSkillEnhancement self;
    self = this;
    self.HideTip();
    this.stoneSelect.Stop();
    return;
  }

  /// <summary>
  /// Unregisters the touchables, the receiver and the arm listener added in Init, so a closed
  /// screen stops getting gestures and arm changes.
  /// </summary>
  public override void OnPopOver()
  {
    this.transition.OnPopOver();
    GestureManager.Instance().RemoveTouchable(this);
    GestureManager.Instance().RemoveTouchable(this.stonesView);
    GestureManager.Instance().RemoveTouchable(this.arcSelectControl);
    GestureManager.Instance().RemoveTouchable(this.ocupied);
    GestureManager.Instance().RemoveReceiver(this);
    GearData.Instance().RemoveArmListener(this);
    this.stonesView.Clear();
    this.transition.OnPopOver();
    this.mount.OnPopOver();
    return;
  }

  /// <summary>
  /// Sets up the transition, whose OnFinish switches the arm, and the flip buttons. Both buttons
  /// start fully opaque; TransitionOnArmChanged dims them later.
  /// </summary>
  private void InitTransition()
  {
    GearSkillEnhancement self;
    self = this;
    self.transition = new KnightTransition();
    {
      self.transition.OnTransitionFinish = this.OnFinish;
      self.canShowPanel = true;
    }
    self.transition.Init();
    self.forwardButton.OnClick = new Action(this.ForwardClick);
    self.backwardButton.OnClick = new Action(this.BackwardClick);
    self.forwardButton.alphaEnable = true;
    self.backwardButton.alphaEnable = true;
    self.forwardButton.alpha = 1f;
    self.backwardButton.alpha = 1f;
    self.forwardButton.setNorAndActBG("gear_button_flip_right_normal", "gear_button_flip_right_down");
    self.backwardButton.setNorAndActBG("gear_button_flip_left_normal", "gear_button_flip_left_down");
    return;
  }

  /// <summary>
  /// Starts a slide between arms. It is refused while menu events are forbidden, while a stone is
  /// dragged, or while a transition already runs. The transition always gets three entries in the
  /// order previous, current, next, with null where that arm does not exist. The mount panels are
  /// hidden until OnFinish.
  /// </summary>
  private void Begin()
  {
    if (NewFteMgr.Instance().IsForbidMenuEvent)
      return;

    if (this.mDragedItem != null)
      return;

    if (this.transition.IsTransiting)
      return;

    Arm previous = GearData.Instance().PreviousArm;
    Arm next = GearData.Instance().NextArm;
    Arm current = GearData.Instance().CurrentArm;
    if (!this.transition.IsTransiting)
      this.canShowPanel = false;
    KnightInfoEquipItem.UIData prevArmData = null;
    KnightInfoEquipItem.UIData curArmData = null;
    KnightInfoEquipItem.UIData nextArmData = null;
    if (!RuntimeServices.EqualityOperator(previous, null))
    {
      prevArmData = new KnightInfoEquipItem.UIData(previous, KnightInfoEquipItem.VisitSourceType.Mount);
    }
    if (!RuntimeServices.EqualityOperator(current, null))
    {
      curArmData = new KnightInfoEquipItem.UIData(current, KnightInfoEquipItem.VisitSourceType.Mount);
    }
    if (!RuntimeServices.EqualityOperator(next, null))
    {
      nextArmData = new KnightInfoEquipItem.UIData(next, KnightInfoEquipItem.VisitSourceType.Mount);
    }
    this.transition.Begin(this.mount, new KnightInfoEquipItem.UIData[] { prevArmData, curArmData, nextArmData });
    return;
  }

  private void Finish()
  {
    this.transition.Finish();
    return;
  }

  /// <summary>
  /// Ends the transition toward a set destination. ForwardClick passes 1 and BackwardClick passes
  /// -1.
  /// </summary>
  private void Finish(double destination)
  {
    this.transition.Finish(destination);
    return;
  }

  /// <summary>
  /// Does nothing when there is no next arm. Otherwise it plays a full transition, as if the user
  /// had slid all the way.
  /// </summary>
  private void ForwardClick()
  {
    GearSkillEnhancement self;
    self = this;
    if (RuntimeServices.EqualityOperator(GearData.Instance().NextArm, null))
      return;

    self.Begin();
    self.Finish(1f);
    return;
  }

  private void BackwardClick()
  {
    GearSkillEnhancement self;
    self = this;
    if (RuntimeServices.EqualityOperator(GearData.Instance().PreviousArm, null))
      return;

    self.Begin();
    self.Finish(-1f);
    return;
  }

  /// <summary>
  /// A button without a neighbouring arm is dimmed to alpha 0.2. It still takes clicks, but
  /// ForwardClick and BackwardClick return early.
  /// </summary>
  private void TransitionOnArmChanged()
  {
    if (RuntimeServices.EqualityOperator(GearData.Instance().NextArm, null))
      this.forwardButton.alpha = 0.2f;
    else
      this.forwardButton.alpha = 1f;

    if (RuntimeServices.EqualityOperator(GearData.Instance().PreviousArm, null))
      this.backwardButton.alpha = 0.2f;
    else
      this.backwardButton.alpha = 1f;

    this.mount.SetPanels(GearData.Instance().CurrentArm);
    return;
  }

  /// <summary>
  /// Side -1 moves to the previous arm and 1 to the next. Any other value keeps the current arm. In
  /// every case the panels are shown again and the info item is reloaded.
  /// </summary>
  private void OnFinish(int side)
  {
    this.canShowPanel = true;
    if (side == -1)
      GearData.Instance().ShiftPreviousArm();

    if (side == 1)
      GearData.Instance().ShiftNextArm();

    this.armInformationItem.VisitSource = KnightInfoEquipItem.VisitSourceType.Mount;
    this.armInformationItem.Data = GearData.Instance().CurrentArm;
    return;
  }

  private void UpdateTransition()
  {
    this.transition.Update();
    return;
  }

  private void DrawTransition()
  {
    this.transition.Draw();
    this.forwardButton.Draw();
    this.backwardButton.Draw();
    return;
  }

  /// <summary>
  /// Slide input ends the transition at once while a stone is being dragged, and otherwise moves it
  /// along.
  /// </summary>
  private void InputCurrent()
  {
    GearSkillEnhancement self;
    self = this;
    if (this.mDragedItem != null)
      self.Finish();
    else
      this.transition.InputCurrent();

    return;
  }

  private void InitNet()
  {
    this.netTimer = new Timer();
    this.netTimer.Init();
    this.netTimer.OnTime = new CompilerGenerated.NoArgHandler(this.OnTime);
    this.netTimer.Begin(Constant.Gear.NetInterval, null);
    return;
  }

  private void OnTime()
  {
    return;
  }

  private void UpdateNet()
  {
    this.netTimer.Update();
    return;
  }

  /// <summary>
  /// Stops the repeating net timer started in InitNet.
  /// </summary>
  public override void OnPop()
  {
    this.netTimer.Stop();
    return;
  }

  /// <summary>
  /// Queues the current arm's mount layout with GearNet. Each mount change from OnLongPress or
  /// OnPanelRelease calls this.
  /// </summary>
  private void Save()
  {
    GearNet.Instance().EnMountQueue(GearData.Instance().CurrentArm);
    return;
  }

  /// <summary>
  /// Arm listener callback registered in Init. It reloads the panels, info item, button dimming and
  /// title; n must not be null because the title key is built from n.GDSID.
  /// </summary>
  public virtual void OnCurrentArmChanged(Arm o, Arm n)
  {
    GearSkillEnhancement self;
    self = this;
    this.mount.SetPanels(n);
    {
      if (this.armInformationItem != null)
      {
        this.armInformationItem.VisitSource = KnightInfoEquipItem.VisitSourceType.Mount;
        this.armInformationItem.Data = GearData.Instance().CurrentArm;
      }
    }
    self.TransitionOnArmChanged();
    OnSetTitle.Call(new object[] { Datas.getArString("gearName.g" + n.GDSID) });
    return;
  }

  public virtual void OnExperenceChanged(int o, int n)
  {
    return;
  }

  /// <summary>
  /// Only this method checks scrollBackground for null; InitOcupied and InitFlash read its rect
  /// directly.
  /// </summary>
  private void InitScrollBackground()
  {
    if (this.scrollBackground == null)
      return;

    this.scrollBackground.useTile = false;
    this.scrollBackground.setBackground("tool bar_bottom", TextureType.BACKGROUND);
    ((SimpleUIObj)this.scrollBackground).Init();
    return;
  }

  /// <summary>
  /// Nothing is refreshed when there is no current arm. Otherwise the mount is pushed, the list is
  /// rebuilt for the current stone type, the info item is reloaded and the help flash starts.
  /// </summary>
  public override void OnSelect()
  {
    if (RuntimeServices.EqualityOperator(GearData.Instance().CurrentArm, null))
      return;

    this.mount.OnPush(null);
    {
      if (!RuntimeServices.EqualityOperator(this.stoneSelect, null))
      {
        this.stoneSelect.SetStoneType(this.stoneSelect.CurrentType);
        this.stoneSelect.UpdateCurrent();
      }
      if (this.armInformationItem != null)
      {
        this.armInformationItem.VisitSource = KnightInfoEquipItem.VisitSourceType.Mount;
        this.armInformationItem.Data = GearData.Instance().CurrentArm;
      }
    }
    this.tipHelp.Begin();
    return;
  }

  private void SetSkills(Arm arm)
  {
    int count;
    if (RuntimeServices.EqualityOperator(arm, null))
      return;

    // Fills only as many panels as both sides have: 4 skills and 3 panels fill slots 0 to 2. Any
    // extra panels keep their old skill.
    count = Mathf.Min(arm.Skills.Count, this.panels.Length);
    for (int i = 0; i < count; i++)
    {
      this.panels[i].Skill = arm.Skills[i];
      this.panels[i].Active = GearManager.Instance().IsReadyForMount(arm, arm.Skills[i]);
    }
    return;
  }

  public virtual void InitMount()
  {
    this.mount.item = this.armInformationItem;
    this.mount.panels = this.panels;
    this.mount.Init();
    return;
  }

  public virtual void UpdateMount()
  {
    this.mount.Update();
    return;
  }

  /// <summary>
  /// Skipped from Begin until OnFinish, while the transition draws the arms.
  /// </summary>
  public virtual void DrawMount()
  {
    if (this.canShowPanel)
      this.mount.Draw();
    return;
  }

  /// <summary>
  /// Undoes the highlighting from OnLongPress: clears the mountable flag, comparison text and
  /// circle, then lets GearManager set each panel's normal addition text.
  /// </summary>
  private void ResetPanelState()
  {
    Arm arm = GearData.Instance().CurrentArm;
    if (!RuntimeServices.EqualityOperator(this.panels, null) && !RuntimeServices.EqualityOperator(arm, null))
    {
      for (int i = 0; i < this.panels.Length; i++)
      {
        this.panels[i].SkillActive = false;
        this.panels[i].addition.txt = string.Empty;
        this.panels[i].HideCircle();
        GearManager.Instance().SetAdditionText(this.panels[i]);
      }
    }
    return;
  }

  /// <summary>
  /// Sets up the border flash over the scroll background's rect. It fades from 0.2 to 0.8 once,
  /// with an 8-pixel border, and starts hidden. Its finish handler resets stoneSelect and hides it
  /// again.
  /// </summary>
  private void InitFlash()
  {
    if (this.flash == null)
      return;

    this.flash.Init();
    {
      this.flash.From = 0.2f;
      this.flash.To = 0.8f;
      this.flash.Times = 1;
      this.flash.Screenplay.OnPlayFinish = this.OnFlashFinish;
      GearManager.Instance().SetImageNull(this.flash);
      this.flash.mystyle.normal.background = TextureMgr.instance().LoadTexture("kuang", TextureType.DECORATION);
      this.flash.rect = new Rect(this.scrollBackground.rect);
      this.flash.mystyle.border.left = 8;
      this.flash.mystyle.border.right = 8;
      this.flash.mystyle.border.top = 8;
      this.flash.mystyle.border.bottom = 8;
    }
    this.Darken();
    return;
  }

  /// <summary>
  /// Shows and starts the flash. IsGestureValid rejects all gestures until OnFlashFinish hides it.
  /// </summary>
  public virtual void Hilighten()
  {
    if (this.flash == null)
      return;

    this.flash.SetVisible(true);
    this.flash.Begin();
    return;
  }

  public virtual void Darken()
  {
    if (this.flash == null)
      return;
    this.flash.SetVisible(false);
    return;
  }

  /// <summary>
  /// Runs when the flash ends. It makes the selector rebuild from a reset state, then hides the
  /// flash so gestures work again.
  /// </summary>
  private void OnFlashFinish()
  {
    if (!RuntimeServices.EqualityOperator(this.stoneSelect, null))
    {
      this.stoneSelect.Reset = true;
      this.stoneSelect.UpdateCurrent();
    }
    this.Darken();
    return;
  }

  private void UpdateFlash()
  {
    if (this.flash == null)
      return;
    this.flash.Update();
    return;
  }

  private void DrawFlash()
  {
    if (this.flash == null)
      return;

    this.flash.Draw();
    return;
  }

  /// <summary>
  /// Skipped during a tutorial. It lights the given panel and remembers it, so HideTip can darken
  /// it.
  /// </summary>
  private void ShowTip(StonePanel panel)
  {
    if (NewFteMgr.Instance().IsDoingFte)
      return;

    if (this.tip == null)
      return;

    this.tip.Show();
    {
      if (panel != null)
      {
        this.currentPanel = panel;
        this.currentPanel.Hilighten();
      }
    }
    return;
  }

  /// <summary>
  /// Always darkens the remembered panel. It then closes the skill tip, or else the cannot-equip
  /// bar, at most one per call, and returns true if it closed one. It returns false when tip is
  /// null, even if the bar is showing.
  /// </summary>
  private bool HideTip()
  {
    if (this.currentPanel != null)
      this.currentPanel.Darken();
    this.currentPanel = null;
    bool result;
    if (this.tip == null)
      result = false;
    else if (this.tip.IsShow())
    {
      this.tip.Hide();
      result = true;
    }
    else if (this.cannotEquipTips.IsShow())
    {
      this.cannotEquipTips.Hide();
      result = true;
    }
    else
      result = false;
    return result;
  }

  /// <summary>
  /// Maps the condition to a text key; any condition not listed keeps the KnightsOutside text. It
  /// then shows the bar with a StopTime of 5.
  /// </summary>
  private void ShowCantEquipTips(GearEquipment.CantEquipCondition condition)
  {
    string info;
    info = "Gear.KnightsOutside";

    GearEquipment.CantEquipCondition fswitch;
    fswitch = condition;
    if (fswitch == GearEquipment.CantEquipCondition.KNIGHT_OUTSIDE)
      info = "Gear.KnightsOutside";
    else if (fswitch == GearEquipment.CantEquipCondition.KNIGHT_LV_NOT_MET)
      info = "Gear.KnightsLvNotMet";
    else if (fswitch == GearEquipment.CantEquipCondition.CANNOT_MOUNT)
      info = "Gear.EquipmentInactiveDesc";

    ((TipBar)this.cannotEquipTips).StopTime = 5f;
    this.cannotEquipTips.setInfoContent(Datas.getArString(info));
    this.cannotEquipTips.Show();
    return;
  }

  private void InitTimer()
  {
    this.timer = new Timer();
    this.timer.Init();
    this.timer.OnTime = new CallableDelegate(new Action<int, object>(this.OnTime));
    return;
  }

  /// <summary>
  /// Ignores ticks of zero or less. The first positive tick freezes the stone list and stops the
  /// timer.
  /// </summary>
  private void OnTime(int t, object p)
  {
    if (t <= 0)
      return;
    this.stonesView.updateable = false;
    this.timer.Stop();
    return;
  }

  private void UpdateTimer()
  {
    this.timer.Update();
    return;
  }

  /// <summary>
  /// Help text fades from 0 to 1 once, with Accelerate set to π/8 (about 0.39). OnSelect starts it.
  /// </summary>
  private void InitHelp()
  {
    this.tipHelp.Init();
    this.tipHelp.From = 0f;
    this.tipHelp.To = 1f;
    this.tipHelp.Times = 1;
    this.tipHelp.Accelerate = 3.14159274f / 8f;
    this.tipHelp.txt = Datas.getArString("Gear.EmbedTip");
    return;
  }

  private void UpdateHelp()
  {
    this.tipHelp.Update();
    return;
  }

  private void DrawHelp()
  {
    this.tipHelp.Draw();
    return;
  }

}
