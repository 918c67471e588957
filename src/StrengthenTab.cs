/*
 * Runs the gear strengthening tab. It shows the current arm's skills, the material the next level
 * needs and a success-rate bar, and lets the player drag or double-click a hammer item onto the
 * arm to send a strengthen request. Init wires textures, gestures, the arm transition and the
 * hammer scroll view. The Data setter, reached from OnSelect, OnCurrentArmChanged and
 * OnResponseServer, refills every label. OnGesture routes item gestures into drag-and-drop and
 * slide gestures into KnightTransition for switching arms. The network callbacks only store
 * protocolState and protocolResult, and UpdateHammerAnim applies them later through
 * OnResponseServer, so Update and Draw must both run each frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[ System.Serializable ]
public class StrengthenTab : TabContentUIObject, GestureReceiver, ITouchable
{
	/// <summary>
	/// Template used by InitStrengthenItems to create one scroll-view entry per id in
	/// GearSysHelpUtils.StrengthenItemIds.
	/// </summary>
	public StrengthenItem prefabStrengthenItem;

	public Label toastText;
	public Label hammerAnimLabel;
	public Label selectItemAnimLabel;
	public Label topBG;
	public Label nextLevel;
	/// <summary>
	/// One slot per arm skill, filled in the order data.ArmSkills enumerates. Skills beyond the
	/// array length are not shown.
	/// </summary>
	public ItemSkillProperty[] currProps;
	public Label maxLevelPrompt;
	/// <summary>
	/// Runs parallel to currProps: slot i shows how much skill i grows at the next level, or stays
	/// blank at max level.
	/// </summary>
	public Label[] incProps;
	public Label splitLineLabel;
	public Label strengthenItemIcon;
	public Label strengthenItemFireBG;
	public Button needItemEventBtn;
	public Label needItemIcon;
	public Label needItemCount;
	public Label needItemIconBG;
	public Label stoveBGLabel;
	public Label stoveLeftPlate;
	public Label stoveRightPlate;
	public Label stoveExterior;
	public Label stoveFireAnim0;
	public Label stoveFireAnim1;
	public Label stoveFireAnim2;
	/// <summary>
	/// The rects of the two range masks act as clipping groups for the stove plates in DrawOthers,
	/// so a plate that slides past its mask is cut off.
	/// </summary>
	public Label stoveLeftRangeMask;
	public Label stoveRightRangeMask;
	/// <summary>
	/// Holds the success rate as a fraction. SetStrengthenSuccessRate animates it to showRate /
	/// 10000 of the chosen hammer.
	/// </summary>
	public ProgressBar successRateBar;
	public Label successRateSlider;
	public Label successRateLow;
	public Label successRateHigh;
	public Label strengthenItemsBG;
	public ScrollView strengthenItemsView;

	/// <summary>
	/// Shown with the might gain only when a strengthen reply raises the arm's level.
	/// </summary>
	public StrengthenSuccFail succFailDialog;

	/// <summary>
	/// The arm currently shown. It is assigned through the Data setter and reset to null by
	/// InitVariables. Handlers that use it check for null first.
	/// </summary>
	private Arm data;
    
	/// <summary>
	/// The drop zone in screen coordinates, recomputed every frame by CalcCanDropedAbsRect. A
	/// released hammer counts as dropped only inside it.
	/// </summary>
	private Rect canDropedAbsRect;
	/// <summary>
	/// The screen rect of the arm icon, recomputed every frame. Both the Done line animation and
	/// the need-item mirror fly to it.
	/// </summary>
	private Rect dragDropedTargetAbsRect;
	/// <summary>
	/// The screen rect of the need-item icon, used as the starting rect of the mirror created by
	/// InstantiateNeedItemMirror.
	/// </summary>
	private Rect needItemAbsRect;

	private readonly float stovePlateMoveMax = 70f;				// this value must be adjust refrenced to stoveLeftPlate.rect.width
																// when success rate is 100%
																// will the stove plate had opend to max
	private float stoveLeftPlateStartX;							// these two values must be adjust refrenced to the UI graphics
	private float stoveRightPlateStartX;
	private readonly float hammerMiniTime = 1.5f;				// waiting server response at least how many seconds
	private readonly float hammerMaxiTime = 5.5f;
	/// <summary>
	/// Seconds since PlayHammerAnim. It only advances while isHammerAniming is true and is compared
	/// with hammerMiniTime and hammerMaxiTime.
	/// </summary>
	private float hammerTimer;
	private bool isHammerAniming;

	/// <summary>
	/// The request lifecycle runs None → Sended (UnityNetReqStrengthen) → ResponseOk or
	/// ResponseFail (the callbacks) → None (OnResponseServer).
	/// </summary>
	private readonly int protocolStateNone = 0;
	private readonly int protocolStateSended = 1;
	private readonly int protocolStateResponseOk = 2;
	private readonly int protocolStateResponseFail = 3;
	private int protocolState = 0;
	/// <summary>
	/// The stored reply. For failures it is a synthetic hash with ok = false. It is read only by
	/// OnResponseServer and cleared there.
	/// </summary>
	private HashObject protocolResult = null;

	private int currHammerItemId = -1;		// need record use hammer item id
											// when request server is successed

	private HammerProceduralAnim hammerAnim;

	/// <summary>
	/// At most one drag exists at a time. OnDragDroppedBegin ignores new long presses while this is
	/// set, and OnGesture skips arm sliding for as long as it is non-null.
	/// </summary>
	DragDropedObject dragDropedHammer;		// inidcate current is drag drop a hammer
	Label needItemMirror;					// when dragdroped finish (dragDropedHammer.evt == DragDropEvent.Done)
											// need this to know target item still not modify true

	Boo.Lang.ICallable receiverActivated;

	/// <summary>
	/// Replaced by OnCurrentArmChanged. Update calls into it without a check, so an arm must have
	/// been delivered before the tab updates.
	/// </summary>
	GearScrollViewItem centerArm = null;	// current arm

	/// <summary>
	/// The hammer highlighted by a tap. It is darkened when another one is tapped or when a reply
	/// is applied.
	/// </summary>
	StrengthenItem selectHammerItem = null;

	public Button forwardButton = null;     // button for front arm
	public Button backwardButton = null;	// button for back arm
	KnightTransition transition = null;		// transition between arms
	bool canShowPanel;						// can show panel or not

	/// <summary>
	/// Computed once in InitAbsoluteRect and returned unchanged by GetAbsoluteRect.
	/// </summary>
	private Rect mAbsoluteRect;
	/// <summary>
	/// The callback handed in by the gesture manager. DrawInterface invokes it with this object on
	/// every visible Draw.
	/// </summary>
	private Boo.Lang.ICallable mActivated = null;

	public Button skillButton;
	public FlashLabel tipHelp = null;
	public FlashLabel tipHelp2 = null;
	
	// >> OverrideFuncs
	
	public override void Init()
	{
		base.Init();

		// Subscribes to arm changes so OnCurrentArmChanged fires. OnClear and OnPopOver both
		// remove this listener.
		GearData.Instance().AddArmListener( this );

		InitLabel();
		RegisterGUIEvents();
		RegisterGesture();

		InitAbsoluteRect();

		InitTransition(); // transition between arms

		InitItemsScrollView();
		InitStoveFireEffect();

		succFailDialog.Init();

		LocalizeWords();
		// Runs after the scroll view and fire setup. It clears data and sets the plate start
		// positions, which is why the plate rects are only placed at the end of Init.
		InitVariables();

		toastText.SetVisible( false );
		toastText.SetFont( FontSize.FONT_XL );

		hammerAnimLabel.SetVisible( false );

		selectItemAnimLabel.SetVisible( false );

		successRateBar.Init();
		successRateBar.SetCurValue( 0 );
		// The bar starts at 0, matching the fully closed stove plates placed below.
		successRateBar.mystyle.normal.background = TextureMgr.instance().LoadTexture( "Success_rate", TextureType.GEAR );

		InitSkillButton();
		InitHelp();

		// Places both plates at their closed positions, which corresponds to a success rate of 0.
		stoveLeftPlate.rect.x  = stoveLeftPlateStartX;
		stoveRightPlate.rect.x = stoveRightPlateStartX;
	}	

	void InitLabel()
	{
		needItemIconBG.tile		 = TextureMgr.instance().GetGearIcon( "Accelerant_panel" );
		needItemIconBG.useTile	 = true;

		stoveBGLabel.tile		 = TextureMgr.instance().GetGearIcon( "Stove" ); 
		stoveBGLabel.useTile	 = true;
		                         
		stoveExterior.tile		 = TextureMgr.instance().GetGearIcon( "Stove_exterior" );
		stoveExterior.useTile	 = true;
		strengthenItemFireBG.tile= TextureMgr.instance().GetGearIcon( "Stove_light" );
		strengthenItemFireBG.useTile = true;
		                         
		successRateSlider.tile= TextureMgr.instance().GetGearIcon( "Success_rate_cursors" );
		successRateSlider.useTile = true;

		stoveRightPlate.setBackground( "Stove_Door", TextureType.GEAR );
		stoveLeftPlate.setBackground ( "Stove_Door", TextureType.GEAR );

		selectItemAnimLabel.setBackground( "city_background2", TextureType.BACKGROUND);
	}

	void InitItemsScrollView()
	{
		// bg
		strengthenItemsBG.useTile = false;
		strengthenItemsBG.setBackground( "tool bar_bottom", TextureType.BACKGROUND );
		// scroll view
		strengthenItemsView.Init();
		strengthenItemsView.SetVisible( true );
		strengthenItemsView.AutoLayout();
		// Fills the view with one StrengthenItem per hammer id. They start without need-item data
		// until the Data setter calls UpdateMyStrengthenItems.
		InitStrengthenItems();				// init hammers to scroll view
	}

	void InitStoveFireEffect()
	{
		stoveLeftRangeMask.SetVisible( false );
		stoveRightRangeMask.SetVisible( false );


		// Each of the three fire labels is given an empty tile before a looping "Fire" animation
		// is started on it.
		stoveFireAnim0.tile		= TextureMgr.instance().GetGearSpt().GetTile( null );
		stoveFireAnim0.useTile	= true;
		TextureAnimation anim	= TextureAnimation.StartAnim( stoveFireAnim0, true, "Fire", TextureType.GEAR,
															  7, null );
		anim.timePerFrame		= 0.15f;					// anim FPS = 6.666

		stoveFireAnim1.tile		= TextureMgr.instance().GetGearSpt().GetTile( null );
		stoveFireAnim1.useTile	= true;
		anim	= TextureAnimation.StartAnim( stoveFireAnim1, true, "Fire", TextureType.GEAR,
													  7, null );
		anim.timePerFrame		= 0.15f;

		stoveFireAnim2.tile		= TextureMgr.instance().GetGearSpt().GetTile( null );
		stoveFireAnim2.useTile	= true;
		anim	= TextureAnimation.StartAnim( stoveFireAnim2, true, "Fire", TextureType.GEAR,
													  7, null );
		anim.timePerFrame		= 0.15f;
	}

	void InitVariables() // re-call when data is changed
	{
		data					= null;
		canDropedAbsRect		= new Rect( 0, 0, 1, 1 );
		dragDropedTargetAbsRect = new Rect( 0, 0, 1, 1 );
		needItemAbsRect			= new Rect( 0, 0, 1, 1 );

		// The closed-plate x positions. SetStrengthenSuccessRate subtracts the opening offset from
		// the left plate and adds it to the right one.
		stoveLeftPlateStartX	= 54.4f;
		stoveRightPlateStartX	= 23.1f;

		hammerTimer				= 0;
		isHammerAniming			= false;
		protocolState = protocolStateNone;
		protocolResult = null;


		currHammerItemId		= -1;

		dragDropedHammer		= null;
		needItemMirror			= null;
		hammerAnim				= null;

		selectHammerItem		= null;
	}

	void LocalizeWords()
	{
		successRateLow.txt		= Datas.getArString( "Gear.LowRate" );
		successRateHigh.txt		= Datas.getArString( "Gear.MaxRate" );

		// put two label together
		maxLevelPrompt.SetFont( FontSize.FONT_M );
		maxLevelPrompt.txt = Datas.getArString( "Gear.EquipmentMaxLvPopDesc" );   // this is not a UI text
	}

	void RegisterGUIEvents()
	{
		needItemEventBtn.OnClick = OnClickNeedItemBtn;
	}

	void RegisterGesture()
	{
		// Registering as a receiver makes OnGesture fire. Registering as a touchable lets the
		// manager hit-test this tab through GetAbsoluteRect.
		GestureManager.Instance().RegistReceiver( this );
		GestureManager.Instance().RegistTouchable( this );
	}
	void UnregisterGesture()
	{
		GestureManager.Instance().RemoveReceiver( this );
		GestureManager.Instance().RemoveTouchable( this );
	}

	public override int Draw()
	{
        // A hidden tab draws nothing and also skips UpdateGestures and DrawInterface, so neither
        // gesture callback is invoked that frame.
        if (!visible)
        {
            return 0;
        }

		// Both of these pass this object back to the callbacks the gesture manager supplied.
		UpdateGestures();

		DrawInterface();
	
		// all of ui object must draw in the window(Tab2.cs -> UIObj.mRect)
		GUI.BeginGroup( rect );
		{
			DrawOthers();
		}
		GUI.EndGroup();

		// The center arm panel is hidden while a transition runs. OnFinish turns it back on.
		if( canShowPanel ) centerArm.Draw();
		DrawTransition();			// draw transition button

		// Everything from here on is drawn outside the tab's group, in absolute coordinates and on
		// top. The dragged copy, the need-item mirror and the hammer animation come last so they
		// overlay the rest.
		selectItemAnimLabel.Draw();
		toastText.Draw();
		succFailDialog.Draw();

		// Over gui has dragDropedHammer.dragedItem
		if( dragDropedHammer != null && null != dragDropedHammer.dragedItem )
		{
			dragDropedHammer.dragedItem.Draw();
		}
		if( null != needItemMirror )
		{
			needItemMirror.Draw();
		}
		if( null != hammerAnim ) hammerAnim.Draw();

		DrawSkillButton();
		DrawHelp();

		return 0;
	}

    public virtual void DrawOthers()
    {
        // These run inside the tab's GUI group, so GUIToScreenPoint includes the group offset. The
        // gesture handlers read the results later.
        CalcCanDropedAbsRect();
        CalcDragDropedTargetAbsRect();
        CalcNeedItemAbsRect();
		
		// it is after center display, or will be hide many ui

        topBG.Draw();
        nextLevel.Draw();
		
		if( null != currProps )
		{
			for( int i=0; i< currProps.Length;i++)
				 currProps[i].Draw();
		}
		
		if( null != incProps )
		{
			for( int i=0; i<incProps.Length;i++)
				 incProps[i].Draw();
		}
		
		splitLineLabel.Draw();
		maxLevelPrompt.Draw();
		strengthenItemFireBG.Draw();
		                               
		stoveBGLabel.Draw();
		stoveFireAnim0.Draw();
		stoveFireAnim1.Draw();
		stoveFireAnim2.Draw();
		// draw stove mask
		GUI.BeginGroup( stoveLeftRangeMask.rect );
		{
			stoveLeftPlate.Draw();
		}
		GUI.EndGroup(); 
		GUI.BeginGroup( stoveRightRangeMask.rect );
		{
			stoveRightPlate.Draw();
		}
		GUI.EndGroup();

		stoveExterior.Draw();
		stoveLeftRangeMask.Draw();
		stoveRightRangeMask.Draw();
		                                   
		needItemIconBG.Draw();
		needItemIcon.Draw();
		needItemEventBtn.Draw();
		needItemCount.Draw();

		successRateBar.Draw();
         // Keeps the slider centered on the thumb's right edge. For example, thumb xMax 200 and
         // slider width 20 give x = 190.
         if (successRateSlider.rect.x != successRateBar.thumb.rect.xMax - 0.5f * successRateSlider.rect.width)
            successRateSlider.rect.x = successRateBar.thumb.rect.xMax - 0.5f * successRateSlider.rect.width;
            
		successRateLow.Draw();
		successRateHigh.Draw();
		successRateSlider.Draw();
		                      
		strengthenItemsBG.Draw();
        strengthenItemsView.Draw();

    }

    public override void Update()
    {
		strengthenItemsView.Update();
		UpdateTransition();
		centerArm.Update();

 		UpdateHammerAnim();
		UpdateSkillButton();
		UpdateHelp();
    }

	public override void OnClear()
	{
		ReleaseInstantiateItems();							// when swap to other tab,
															// must recycle these items
		// remove items
		strengthenItemsView.clearUIObject();

		base.OnClear();
		
		// Undoes the listener and gesture registration done in Init.
		GearData.Instance().RemoveArmListener( this );
		UnregisterGesture();
	}

	// Closing the screen lets go of the arm listener and the gestures taken in Init.
	public override void OnPopOver()
	{
		GearData.Instance().RemoveArmListener( this );
		UnregisterGesture();
	}

	public virtual void UpdateData()
	{
	}

	// >> implement from GestureReceiver
	
	public virtual void SetReceiverActiveFunction( Boo.Lang.ICallable activated )
	{
		receiverActivated = activated;
	}

	private void UpdateGestures()
	{
		if( receiverActivated != null )
			receiverActivated.Call( new object[]{ this } );
	}

	public virtual void OnGesture( GestureManager.GestureEventType type, List<ITouchable> touchables, System.Object time )
	{
		// can't do any action when current menu is not ArmMenu
		if( null == MenuMgr.instance.Top() ) return;
		if( MenuMgr.instance.Top().menuName != "ArmMenu" ) return;
		if( null == touchables ) return;
		if( touchables.Count == 0) return;
		
		// Item gestures are handled first for every gesture type.
		OnStrengthenItemGesture( type, touchables, time );
		
		// While a hammer is being dragged, slide gestures do not move the arm carousel.
		if( null != dragDropedHammer ) return;
		
		foreach( ITouchable touchable in touchables )
		{
			// Only touchables of this tab's type drive the transition. Hammer items are skipped
			// here.
			StrengthenTab tab = touchable as StrengthenTab;
			if( tab == null ) continue;
			switch( type )
			{
			// Long gestures are left to the hammer drag handling above.
			case GestureManager.GestureEventType.LongPress:
				continue;
			case GestureManager.GestureEventType.LongRelease:
				continue;
			case GestureManager.GestureEventType.LongMove:
				continue;
			}	

			// A slide press starts the transition, a slide move feeds it, and a slide release
			// finishes it.
			if     ( type == GestureManager.GestureEventType.SlidePress ) Begin();
			else if( type == GestureManager.GestureEventType.SlideMove  ) InputCurrent();
			else if( type == GestureManager.GestureEventType.SlideOver  ) Finish();
		}
	}

	// >> define self's function

	private void PlaySelectItemAnim()
	{
		selectItemAnimLabel.SetVisible( true );
		// begin flare anim
		AlphaFlareAnim anim = AlphaFlareAnim.StartAnim( selectItemAnimLabel, -1, null );
		anim.UpperLimit = 0.8f;
	}

	private void StopSelectItemAnim()
	{
		selectItemAnimLabel.SetVisible ( false );
		AlphaFlareAnim.StopAnim ( selectItemAnimLabel, true );
	}

	#region add helper animations to tip ui to player must patient to waiting equip strengthen result

	// called when a strengthen request is ok and wait server response ok
	private void PlayHammerAnim( int hammerItemId )
	{
		// Resetting the timer makes the minimum and maximum wait windows count from this call.
		hammerTimer			= 0;
		isHammerAniming		= true;

		// anim		
		hammerAnimLabel.SetVisible( true );
        SoundMgr.instance().PlayRelativeToGear(Constant.GearSoundName.Hammer);
		// An id of -1 leaves the label's current icon in place.
		if( -1 != hammerItemId ) GearSysHelpUtils.SetMyItemIcon( hammerAnimLabel, hammerItemId );
		hammerAnim = HammerProceduralAnim.StartAnim( hammerAnimLabel, true, null );
	}

	// called when received server response
	private void StopHammerAnim()
	{
		// Does not touch protocolState, so a reply that is already stored is still applied by
		// UpdateHammerAnim on the next frame.
		hammerTimer			= 0;
		isHammerAniming		= false;

	// anim
		hammerAnimLabel.SetVisible( false );
		HammerProceduralAnim.StopAnim( hammerAnimLabel, true );
		hammerAnim = null;
	}

	private void ShowToastText( string text )
	{
		// The toast is a 640-wide strip at y 420. It is 80 tall when the text, measured at
		// Screen.width, is taller than one line, and 70 otherwise.
		toastText.rect.x = 0;
		toastText.rect.y = 420;
		toastText.rect.width = 640;
		float prefliterHeight = toastText.mystyle.CalcHeight( new GUIContent(text), Screen.width );
		if( prefliterHeight > toastText.mystyle.lineHeight ) toastText.rect.height = 80;
		else toastText.rect.height = 70;
		
		toastText.SetVisible( true );
		toastText.txt = text;
 
		// The toast expands, then stays for 1.0 after the expansion finishes, then hides itself in
		// the final callback.
		BothwayExtendAnim.StartAnim( toastText, BothwayExtendAnim.ExtendStyle.UpDown, 1.2f,
									 () =>
									 {
										TimeStayAnimation.StartAnim( toastText, 1.0f,
																    () =>
																    {
																		toastText.SetVisible( false );
																    } );
									 } );
 

	}

	#endregion

	public override void OnSelect()
	{
		UpdateData();

		// Re-reads the current arm each time the tab is selected, so labels and hammer items
		// reflect its latest level.
		Data = GearData.Instance().CurrentArm;

		tipHelp.Begin();
		tipHelp2.Begin();
	}

	void InitTransition() // transition between arms
	{
		// init transition control
		transition				    = new KnightTransition();
		// OnFinish receives the side the transition ended on and shifts the current arm.
		transition.OnTransitionFinish = OnFinish;

		canShowPanel			= true;		// bug fixed: if player move to other arm,but not use the finish
											//			  animation. it will be not can open this tab

		transition.Init();


		// init forward and backward buttons
		forwardButton.OnClick  = ForwardClick;
		backwardButton.OnClick = BackwardClick;
		forwardButton.alphaEnable  = true;
		backwardButton.alphaEnable = true;
		forwardButton.alpha  = 1.0f;
		backwardButton.alpha = 1.0f;

		forwardButton.setNorAndActBG(
			"gear_button_flip_right_normal"	,
			"gear_button_flip_right_down"	);

		backwardButton.setNorAndActBG(
			"gear_button_flip_left_normal"	,
			"gear_button_flip_left_down"	);
	}

	private void Begin()
	{
		// Arm switching is refused while a guide blocks menu events, while the hammer animation
		// runs or a request is pending, and during a running transition.
		if( NewFteMgr.Instance().IsForbidMenuEvent ) return;
		if( isHammerAniming || protocolState == protocolStateSended ) return;		// if is no waiting server response ok can't change arm.
		if( transition.IsTransiting ) return;
		
		// set knight transition
		object[] values = new object[3];
		// The previous, current and next arms are handed to the transition. The previous or next
		// one can be null at either end of the list.
		values[0] = GearData.Instance().PreviousArm;
		values[1] = GearData.Instance().CurrentArm;
		values[2] = GearData.Instance().NextArm;

		// bug fixed: if player transition so slow and not finish
		//			  will be can't click by user to transition
		// this must put before : transition.Begin
		if( !transition.IsTransiting ) canShowPanel = false;

		transition.Begin(centerArm, values);
	}

	private void Finish()
	{
		transition.Finish();
	}

	private void Finish( double destination )
	{
		transition.Finish( destination );
	}
	
	private void ForwardClick()
	{	
		// With no next arm the click does nothing. Otherwise the transition is begun and
		// immediately asked to finish toward 1.0, the forward direction.
		if( GearData.Instance().NextArm	== null ) return;
		
		Begin();
		Finish( 1.0f );
	}
	
	private void BackwardClick()
	{
		// Mirror of ForwardClick: it does nothing without a previous arm and finishes toward -1.0.
		if( GearData.Instance().PreviousArm == null ) return;
		Begin();
		Finish( -1.0f );
	}

	void TransitionOnArmChanged()
	{
		// Buttons with no neighbour are dimmed to 0.2. They stay clickable, but the click handlers
		// return early.
		if      ( GearData.Instance().NextArm		== null ) forwardButton.alpha	= 0.2f;
		else											      forwardButton.alpha	= 1.0f;

		if      ( GearData.Instance().PreviousArm	== null ) backwardButton.alpha  = 0.2f;
		else											      backwardButton.alpha  = 1.0f;
	}
	
	void OnFinish( int side )
	{
		canShowPanel = true;  // transition success after show center arm items,
							  // this will avoid flush


		if( side == -1 )
			GearData.Instance().ShiftPreviousArm();

		if( side ==  1 )
			GearData.Instance().ShiftNextArm();
	}

	void UpdateTransition()
	{
		transition.Update();
	}

	void DrawTransition()
	{
		transition.Draw();
		forwardButton.Draw();
		backwardButton.Draw();
	}

	private void InputCurrent()
	{
		transition.InputCurrent();
	}

	// >> implement from ITouchable

	private void InitAbsoluteRect()
	{
        // The touch area is the 640-wide column above the hammer scroll view. For example, a view
        // height of 160 gives a height of 800.
        mAbsoluteRect = new Rect(
            0,
            0,
            640,
            960 - strengthenItemsView.rect.height
		);
	}

	public virtual Rect GetAbsoluteRect()
	{
		return mAbsoluteRect;
	}

	public virtual string GetName()
	{
		// An empty name and z-order 0 are what the gesture manager receives for this tab.
		return string.Empty;
	}

	public virtual bool IsVisible()
	{
		return visible;
	}

	public virtual int GetZOrder()
	{
		return 0;
	}

	public virtual void SetTouchableActiveFunction( Boo.Lang.ICallable Activated )
	{
		mActivated = Activated;
	}

	private void DrawInterface()
	{
		if( mActivated != null )
			mActivated.Call( new object[]{ this } );
	}

	// >> implement from UIObject

	public virtual void OnCurrentArmChanged ( Arm o, Arm n )
	{
		// A null new arm is ignored and the old panel stays.
		if( null == n ) return;

		// The previous panel is told it is being removed before a new one is created for the new
		// arm at a fixed rect.
		if( centerArm != null ) centerArm.OnPopOver();
		
		centerArm = GearItems.Instance().CreateKnightArmItem( n );
		centerArm.WithinRect( new Rect( 234.5f, 339.0f, 171.0f, 151.0f ) );

		TransitionOnArmChanged();
	
		// Refreshes every label and hammer item for the newly current arm.
		Data = GearData.Instance().CurrentArm;

	}

	// when animation is animing, update animation here
	private void UpdateHammerAnim()
	{
		if( !isHammerAniming )
		{
			// a reply that arrived after the animation stopped is applied now
			if( protocolState == protocolStateResponseOk ||
				protocolState == protocolStateResponseFail ) OnResponseServer();
			return;
		}

		// animation ani time is always in
		hammerTimer				+= Time.deltaTime;
	
		// update network protocol state
		// must do first. if not 'OnResponseServer()' will be stop this animation
		// though server has response
		if( protocolState == protocolStateResponseOk ||
			protocolState == protocolStateResponseFail )
		{
			// A reply that arrives before 1.5 s is held until the timer reaches it, so the hammer
			// animation always plays for at least that long.
			if( hammerTimer >= hammerMiniTime )
			{
				OnResponseServer();
				StopHammerAnim();
			}
		}
		else												// when no-response, always waiting but must not too longer
		{
			// With no reply after hammerMaxiTime (5.5 s) the animation stops, but the request
			// stays pending and a reply that arrives later is applied as soon as it is stored.
			if( hammerTimer >= hammerMaxiTime )
			{
				// Keeping Sended also keeps Begin refusing arm changes until the late reply is
				// applied.
				protocolState		= protocolStateSended;
				StopHammerAnim();
			}
		}
	}

	// >> implement from UIObject

	public virtual void OnStrengthenItemGesture( GestureManager.GestureEventType type, List<ITouchable> touchables, System.Object time )
	{
		// step 1: find out StrengthenItem
		StrengthenItem uiObj = null;
		// Takes the first StrengthenItem among the hits. It is null when none was hit, and each
		// handler copes with that.
		for( int i=0; i<touchables.Count; i++ )
		{
			if( touchables[i] is StrengthenItem )
			{
				uiObj = touchables[i] as StrengthenItem;
				break;
			}
		}
		
		// step 2: guide check, ungiven guide can't operate
		NewFte fte = NewFteMgr.Instance().GetCurrentFte;
		// While a guide step is active, item gestures are allowed only for GuideDragDropped steps.
		// Long press and double click must then target the object that step traces.
		if( fte != null && fte.CurrStep != null )
		{
			if( fte.CurrStep.Action is GuideDragDropped )
			{
				UIObject guideObj = fte.CurrStep.Action.TraceUIObj;
				if(      type == GestureManager.GestureEventType.LongPress ||
						 type == GestureManager.GestureEventType.DoubleClicked )
					if( guideObj != uiObj ) return;
			}
			else  return;
		}		
		
		// step 3: dispatch
		switch( type )
		{
		case GestureManager.GestureEventType.LongPress:
			OnLongPressed( uiObj );
			break;
		case GestureManager.GestureEventType.LongMove:
			OnLongMoved( uiObj );
			break;
		case GestureManager.GestureEventType.LongRelease:
			OnLongPressReleased( uiObj );
			break;
		case GestureManager.GestureEventType.DoubleClicked:
			OnDoubleClicked( uiObj );
			break;
		default:
			break;
		}
	}

	// before storage,  if user long pressed (user will be dragDrop it) - begin dragging
	private void OnLongPressed( StrengthenItem uiObj )
	{
		if( uiObj == null ) return;
		// A hammer id of -1 marks an entry with no hammer, which cannot be dragged.
		if( -1 == uiObj.GetHammerId() ) return;
		OnDragDroppedBegin( uiObj );
	}

	private void OnLongMoved( StrengthenItem uiObj )
	{
		// finger may be was moved from drag dropped item
		if( null == dragDropedHammer || null == dragDropedHammer.dragedItem ) return;

		if( dragDropedHammer != null ) 
		if( dragDropedHammer.evt  != DragDropEvent.Canceled ||
			dragDropedHammer.evt  != DragDropEvent.Done )
		{
			// update mouse during position
			Vector2 mouseScreenPosition;
			mouseScreenPosition = new Vector2();
			// The mouse position is converted from screen coordinates into the coordinate space
			// used by the GUI rects.
			mouseScreenPosition	= Input.mousePosition;
			mouseScreenPosition	= SlotMachineProvider.Instance().TransCoordFromScrren( mouseScreenPosition );
			
			Rect temp = new Rect(dragDropedHammer.dragedItem.rect);
            temp.x = mouseScreenPosition.x;
            temp.y = mouseScreenPosition.y;
			// The copy is centered on the finger and then raised by half its height, so it sits
			// above the finger rather than under it.
			dragDropedHammer.dragedItem.rect	= _Global.CalculateLeftTopFromCenter( temp );
            dragDropedHammer.dragedItem.rect.y = dragDropedHammer.dragedItem.rect.y - dragDropedHammer.dragedItem.rect.height * 0.5f;
            
			dragDropedHammer.evt				= DragDropEvent.Update;

			OnDragDropEvents( dragDropedHammer );
		}
	}

	// Long Pressing is released - end dragging
	// user dragdrop the item
	private void OnLongPressReleased( StrengthenItem uiObj )
	{
		// finger may be was moved from drag dropped item
		if( null != dragDropedHammer && null != data )
		{
            //add max level click prompt
            if (data.IsMaxLevel)
            {
                ShowToastText(Datas.getArString("Gear.MaxLvNoUpgrade")); 
                // At max level the drop is cancelled, and the copy flies back to its slot.
                dragDropedHammer.evt = DragDropEvent.Canceled;
                OnDragDropEvents(dragDropedHammer);
                return;
            }

			// compare drag absolute position with mirrir of strengthenItemIcon abs position
			Vector2 mouseScreenPosition;
			mouseScreenPosition				= Input.mousePosition;
			mouseScreenPosition				= SlotMachineProvider.Instance().TransCoordFromScrren( mouseScreenPosition );
			
			// Any point in the drop zone counts: the full width between the arm icon's top and the
			// scroll view's top.
			if     (  canDropedAbsRect.Contains( mouseScreenPosition ) )
			{
				dragDropedHammer.evt		= DragDropEvent.Done;
			}
			else
			{
				dragDropedHammer.evt		= DragDropEvent.Canceled;
			}

			OnDragDropEvents( dragDropedHammer );
		}
	}
	
	// double click to use that hammer
	private void OnDoubleClicked( StrengthenItem uiObj )
	{
		if( uiObj == null ) return;
		if( -1 == uiObj.GetHammerId() ) return;
		if( null != data )
		{
            //add max level click prompt
            if (data.IsMaxLevel)
            {
                ShowToastText(Datas.getArString("Gear.MaxLvNoUpgrade")); 
                return;
            }

			// Any leftover drag copy or mirror is destroyed so a fresh copy can be made.
			ReleaseInstantiateItems();									// delete current remaind strengthen item

			// Double click skips Begin and Update and goes straight to Done, so the copy flies
			// from its slot to the arm.
			dragDropedHammer			= DragDropedObject.InstantiateFrom( uiObj );
			dragDropedHammer.evt		= DragDropEvent.Done;
			
			OnDragDropEvents( dragDropedHammer );
		}
	}

	// >> private
	private void CalcCanDropedAbsRect()
	{
		// For example, arm icon y 300 and view y 800 give a zone 500 tall across the full 640
		// width.
		canDropedAbsRect.x		= 0;
		canDropedAbsRect.y		= strengthenItemIcon.rect.y;
		canDropedAbsRect.width	= 640;
		canDropedAbsRect.height = strengthenItemsView.rect.y - strengthenItemIcon.rect.y;

		// convert to absolutely position
		GUI.BeginGroup( canDropedAbsRect );
		{
			Vector2 convert		= GUIUtility.GUIToScreenPoint( new Vector2( 0, 0 ) );
			canDropedAbsRect.x  = convert.x;
			canDropedAbsRect.y  = convert.y;
		}
		GUI.EndGroup();
	}

	private void CalcDragDropedTargetAbsRect()
	{
		dragDropedTargetAbsRect	= strengthenItemIcon.rect;
		
		// convert to absolutely position
		GUI.BeginGroup( dragDropedTargetAbsRect );
		{
			Vector2 convert		       = GUIUtility.GUIToScreenPoint( new Vector2( 0, 0 ) );
			dragDropedTargetAbsRect.x  = convert.x;
			dragDropedTargetAbsRect.y  = convert.y;
		}
		GUI.EndGroup();
	}

	private void CalcNeedItemAbsRect()
	{
		needItemAbsRect	= needItemIcon.rect;
		
		// convert to absolutely position
		GUI.BeginGroup( needItemAbsRect );
		{
			Vector2 convert				= GUIUtility.GUIToScreenPoint( new Vector2( 0, 0 ) );
			needItemAbsRect.x			= convert.x;
			needItemAbsRect.y			= convert.y;
		}
		GUI.EndGroup();
	}

	private void OnDragDroppedBegin( StrengthenItem uiObj )
	{
		if( null != dragDropedHammer ) return;				// only one instance, 
															// if currently has instance, use only it
		dragDropedHammer			= DragDropedObject.InstantiateFrom( uiObj );
		dragDropedHammer.evt		= DragDropEvent.Begin;

		OnDragDropEvents( dragDropedHammer );

		PlaySelectItemAnim();
		SetStrengthenSuccessRate( uiObj );					// dragging is hit its target will update success rate
	}

	private void OnDragDropEvents( DragDropedObject dragObj )
	{
        // Without a dragged copy the drag state is simply dropped and no animation runs.
        if (dragObj.dragedItem == null ) dragDropedHammer = null; else
        switch( dragObj.evt )
        {
        case DragDropEvent.Begin:
            // Lets an active guide follow the drag from its start.
            NewFteMgr.Instance().OnTraceDragDropBegin( "dragedItem", dragObj );
            break;

        case DragDropEvent.Update:
            break;

        case DragDropEvent.Canceled:
 
            // The copy flies back to where the drag began and is destroyed when it arrives, which
            // also frees dragDropedHammer for a new drag.
            StartLineAnimation( dragObj.dragedItem, dragObj.dragedItem.rect, dragObj.beginRect,
                new CompilerGenerated.NoArgHandler(delegate()
                {
                    UIObject.TryDestroy( dragObj.dragedItem );
                    dragDropedHammer = null;
                }) );
            // clear all 
            break;

        case DragDropEvent.Done:
            // line animation from dragpoint -> target
            StartLineAnimation( dragObj.dragedItem, dragObj.dragedItem.rect, dragDropedTargetAbsRect,
                        		new CompilerGenerated.NoArgHandler(delegate()
                                {
                                    // Runs when the copy reaches the arm icon: the guide is
                                    // notified, then usability and gem checks decide whether a
                                    // request is sent.
                                    NewFteMgr.Instance().OnTraceDragDropDone( dragObj.dragedItem, DragDropEvent.Done );

                                    // do logic when hited target

                                    int hitItemId = dragObj.dragedItem.GetHammerId();
                                    int count = (int)MyItems.instance().countForItem( hitItemId );

                                    if ( !dragObj.dragedItem.IsCanUse() )
                                    {
                                        ShowToastText( Datas.getArString( "Gear.TipsOfNoHammer" ) );
                                    }
                                    else
                                    {
                                        // The arm's PlayerID is sent as uniqId. The request and
                                        // the hammer animation start only when CheckGems accepts
                                        // the hammer's gem cost.
                                        int strengthenItemUniqId	= data.PlayerID;
                                        int costGems				= dragObj.dragedItem.GetCostGems();
                                        if( Payment.instance().CheckGems( costGems ) )
                                        {
                                            UnityNetReqStrengthen( strengthenItemUniqId, hitItemId, costGems );
                                            PlayHammerAnim ( hitItemId );
                                        }
                                    }

                                    // The copy is destroyed and the drag cleared whatever the
                                    // outcome of the checks.
                                    UIObject.TryDestroy( dragObj.dragedItem );
                                    dragDropedHammer = null;
                                }) );

            // generate need item mirror on the top and move from item -> target
            needItemMirror          = InstantiateNeedItemMirror();
			StartLineAnimation( needItemMirror, needItemMirror.rect, dragDropedTargetAbsRect,
                                new CompilerGenerated.NoArgHandler(delegate()
                                {
                                    UIObject.TryDestroy( needItemMirror );
                                    needItemMirror = null;
                                }) );
            // clear all
            break;
        }
	}

	// instantiate a need item mirror
	Label InstantiateNeedItemMirror()
	{
		// The mirror is a clone of needItemIcon, so it starts with the same style before its icon
		// and rect are set.
		Label mirror			= (Label)GameObject.Instantiate( needItemIcon ) as Label;
		
		int needItemId			= GetNeedItemId( data );
		if( -1 == needItemId ) GearSysHelpUtils.SetEquipItemIcon( needItemIcon, null );
		else                   GearSysHelpUtils.SetMyItemIcon( mirror, needItemId );
		mirror.rect				= new Rect( needItemAbsRect );	// assignment by value
		return mirror;
	}

 

	void StartLineAnimation( UIObject uiObj, Rect start, Rect end, Boo.Lang.ICallable endDel )
	{
		// All line animations in this tab share the same delay, duration and speed values.
		double delayTime		= 0;
        double lastTime = 1.8f;
		double speed			= -1.45f;
		GUIAnimationManager.Instance().CreateLineAnimation( endDel, start, end, uiObj, delayTime, lastTime, speed );
	}

	void ReleaseInstantiateItems()
	{
		// Used when leaving the tab and before a double click, so no drag copy or mirror outlives
		// its use.
		if( null != needItemMirror )	              UIObject.TryDestroy( needItemMirror );
		needItemMirror			= null;
		if( null != dragDropedHammer &&
			null != dragDropedHammer.dragedItem )     UIObject.TryDestroy( dragDropedHammer.dragedItem );
		dragDropedHammer		= null;
	}

	public virtual void SetRowData ( System.Object data ) { Data = data; }
	public virtual System.Object Data
	{
		set 
		{
			// A null value is ignored and the current arm stays shown.
			if( value ==  null ) return;

			// set has new target data
			data								= value as Arm;
			SetItemData( data );

			// Every hammer entry learns the need item and count for the arm's current level.
			UpdateMyStrengthenItems( GetNeedItemId( data ), GetNeedItemCount( data ) );
		}
	}

	public virtual void UpdateItemData() 
	{
		// Refreshes only the need-item display and the hammer entries, leaving the skill labels as
		// they are.
		SetNeedItemData( data );
		UpdateMyStrengthenItems( GetNeedItemId( data ), GetNeedItemCount( data ) );
	}

	private void SetItemData( Arm data )
	{
		// max level
		maxLevelPrompt.SetVisible( data.IsMaxLevel );
		
		// next level prompt
		if( data.IsMaxLevel ) nextLevel.txt = Datas.getArString( "Gear.EquipmentMaxLvDesc" );
		else                  nextLevel.txt = Datas.getArString( "Gear.EquipmentNextLvDesc" ) + ":" + (data.SkillLevel + 1).ToString();
		
		// cur and inc properties
		SetItemProps ( data );
		SetItemIncreaseProps( data );

		// icon
		GearSysHelpUtils.SetEquipItemIcon( strengthenItemIcon, data );
		SetNeedItemData( data );
	}
 


	void OnClickNeedItemBtn()
	{
		// Nothing opens at max level or without an arm, because no need item applies then.
		if( null == data || data.IsMaxLevel ) return;

		// load data
		// get need item id
		int needItemId = GetNeedItemId( data );
		if( -1 == needItemId ) return;

		// load top menu
		// copy by value
		Boo.Lang.Hash hash = new Boo.Lang.Hash();
		// StrengthenMatMenu receives the need item id under the key "data".
		hash.Add( "data", needItemId );
		object stackData = hash;

		MenuMgr.instance.PushMenu( "StrengthenMatMenu", stackData, "trans_zoomComp" );
	}
	
	void SetItemProps( Arm data )
	{
		if( null == currProps ) return;

		// remove all
		int i = 0;
		// All slots are cleared first, so slots beyond the arm's skill count stay empty.
		for( i=0; i<currProps.Length; i++ )
		{
			 currProps[i].ArmData = null;
			 currProps[i].Data    = null;
		}
		
		if( data != null )
		{
			i = 0;
			foreach( KeyValuePair<int, ArmSkill> pair in data.ArmSkills )
			{
				if( i >= currProps.Length ) return;
				
				currProps[i].ArmData = data;
				currProps[i].Data	= pair.Value as ArmSkill;	

				// Default is 0
				currProps[i].SetPropLabelLight( i < data.StarLevel );

				i++;
			}
		}
	}

	// remark: += 2 for diagram specify this field
	void SetItemIncreaseProps( Arm data )
	{
		if( null == incProps ) return;

		// set increate label here
		if( data != null )
		{
			// generate some datas for sorter
			bool isMax		= data.IsMaxLevel;

			// upper
			int i = 0;

			foreach( KeyValuePair<int, ArmSkill> pair in data.ArmSkills )
			{

				if( i >= incProps.Length ) return;
				
				incProps[i].SetNormalTxtColor( FontColor.ORANGE );
				
				if(isMax)
				{
					incProps[i].txt = string.Empty;
                    GearSysHelpUtils.SetLabelTexture(incProps[i], null);
				}
				else
				{
					// get current skill value
					int currSkillValue = GearSkillGDS.instance().GetLevelData( pair.Value.ID, data.SkillLevel );
					
					// get next skill value
					int nextSkillValue = GearSkillGDS.instance().GetLevelData( pair.Value.ID, data.SkillLevel + 1 );
					
					// percent mark
					bool isPercentShow = GearManager.Instance().IsPercent( pair.Value.ID );
			
					// display text
					int	 showValue = nextSkillValue - currSkillValue;
					string showText    = string.Empty;
					// Percent skills are stored in units of 1/10000. For example, a delta of 250
					// becomes 0.025 and is shown as "2.50 %".
					if( isPercentShow ) showText = (showValue/10000.0f).ToString( "P2", System.Globalization.CultureInfo.InvariantCulture  );
					else                showText = showValue.ToString();
					
					string format      = "<color={0}>+{1}</color>";
					string color       = Constant.ColorValue.ToHTMLHexString(143, 195, 31); //8FC31F

					// The text is wrapped in a color tag and prefixed with "+", and a "Rise" tile
					// is set on the label.
					incProps[i].txt = string.Format( format, color, showText );
                    GearSysHelpUtils.ChangeLabelToTile(incProps[i], "Rise");
                }
				
				//if arm no extraProp
				if (pair.Value.ID == Constant.Gear.NullSkillID)
				{
					incProps[i].txt = string.Empty;
				    GearSysHelpUtils.SetLabelTexture(incProps[i], null);
				}
		
				
                i++;
			}
		}
	
	}

	void SetNeedItemData( Arm data )
	{
		if( null == data ) return;		// no data, no show needded item

		// max level can't display item
		if( data.IsMaxLevel )
		{
			needItemIcon.SetVisible ( false );
			needItemCount.SetVisible( false );
		}
		else
		{
			needItemIcon.SetVisible ( true );
			needItemCount.SetVisible( true );

			GearLevelUpData.GearArmLevelData data_1 = GearLevelUpGDS.instance().GetArmLevelData( data.GDSID, data.SkillLevel );
			// Without level data the previous count text and icon stay as they were.
			if( null == data_1 ) return;
			int needItemId	= data_1.baseItem;
			int needItemCnt	= data_1.baseNum;
			int nowItemCnt	= (int)MyItems.instance().countForItem( needItemId ); 

			// display item icon
			string format = "{0}/{1}";
			// A shortfall colors the owned count, as in 3/5. Otherwise it shows plain
			// "owned/needed".
			if( nowItemCnt < needItemCnt )
			{
				format		       = "<color={0}>{1}</color>/{2}";
				needItemCount.txt = string.Format( format, "#ef1639FF", nowItemCnt, needItemCnt );
			}
			else
			needItemCount.txt = string.Format( format, nowItemCnt, needItemCnt );

			// show icon as last since after 'SetMyItemIcon( needItemIcon, important = level_1 )'  make currentData = null
			GearSysHelpUtils.SetMyItemIcon( needItemIcon, needItemId );
		}
    }

	private bool HasEnoughNeedItems( Arm data )
	{
		GearLevelUpData.GearArmLevelData data_1 = GearLevelUpGDS.instance().GetArmLevelData( data.GDSID, data.SkillLevel );
		// Missing level data counts as not having enough.
		return null == data_1 ? false :	(int)MyItems.instance().countForItem( data_1.baseItem ) >= data_1.baseNum ;
	}
	
	private int GetNeedItemId( Arm data )
	{
		if( null == data ) return -1;		// no data, no show needded item

		GearLevelUpData.GearArmLevelData data_1 = GearLevelUpGDS.instance().GetArmLevelData( data.GDSID, data.SkillLevel );
		// -1 is the "no need item" value that callers compare against.
		if( null == data_1 ) return -1;
		return data_1.baseItem;
	}

	private int GetNeedItemCount( Arm data )
	{
		if( null == data ) return -1;		// no data, no show needded item

		GearLevelUpData.GearArmLevelData data_1 = GearLevelUpGDS.instance().GetArmLevelData( data.GDSID, data.SkillLevel );
		if( null == data_1 ) return -1;
		return data_1.baseNum;
	}
	
	void SubtractNeedItem( Arm data )
	{
		// Uses the arm's level at call time. OnResponseServer calls it before overwriting
		// SkillLevel, so it deducts the cost of the level that was attempted.
		GearLevelUpData.GearArmLevelData data_1 = GearLevelUpGDS.instance().GetArmLevelData( data.GDSID, data.SkillLevel );
		if( null == data_1 ) return;
		
		int needItemId	= data_1.baseItem;
		int needItemCnt	= data_1.baseNum;
		
		if( -1 != needItemId )
			MyItems.instance().subtractItem( needItemId, needItemCnt ); 
	}

	#region strengthen items;

	// init hammer item to scroll view
	// init only one;
	void InitStrengthenItems()
	{
		// Clears the view first so repeated calls do not duplicate entries.
		strengthenItemsView.clearUIObject();
		// create a menu to represent that tuozhe
		StrengthenItem main		= null;
		for( int i = 0; i < GearSysHelpUtils.StrengthenItemIds.Length; i++ )
		{
			// Each entry gets the hammer id followed by three -1 values.
			UnityScript.Lang.Array stackData = new UnityScript.Lang.Array();
			stackData.Add( GearSysHelpUtils.StrengthenItemIds[i] );
			stackData.Add( -1 );
			stackData.Add( -1 );
			stackData.Add( -1 );

			main				= PrivateChatSheet.AddListItem( strengthenItemsView, (int)PrivateMessageItem.Type.TITANS, stackData, prefabStrengthenItem ) as StrengthenItem;
			main.SetOnClickDelegate( new CompilerGenerated.ObjectHandler(OnClickStrengthenItem) );
		}
		
		strengthenItemsView.AutoLayout();
	}
	
	// update all StrengthenItem to new need item
	void UpdateMyStrengthenItems( int needItemId, int needItemCnt )
	{

		StrengthenItem item = null;
		for( int i = 0; i < GearSysHelpUtils.StrengthenItemIds.Length; i++ )
		{
			// Relies on the view holding one entry per hammer id, in the order InitStrengthenItems
			// created them.
			item = strengthenItemsView.getUIObjectAt(i) as StrengthenItem;

			item.UpdateItemDatas( needItemId, needItemCnt );
		}
	}

	void OnClickStrengthenItem( System.Object clickParam )
	{
		PlaySelectItemAnim();

		StrengthenItem item = clickParam as StrengthenItem;
		// clear prev selecting state
		if( null != selectHammerItem ) selectHammerItem.Darken();
		selectHammerItem = item;
		selectHammerItem.Hilighten();

		SetStrengthenSuccessRate( item );
	}
	
	#endregion

	#region anim

	private void SetStrengthenSuccessRate( StrengthenItem uiObj )
	{
		int hitItemId	= uiObj.GetHammerId();
		
		// With no arm or at max level the bar is set to 0 without moving the plates.
		if     ( null == data || data.IsMaxLevel ) successRateBar.SetCurValue( 0 );
		else
		{
			// check hitItemId is current target strengthen need item
			GearLevelUpData.GearArmLevelData levelUp = GearLevelUpGDS.instance().GetArmLevelData( data.GDSID, data.SkillLevel );
			// Scans every hammer type from HAMMER_NONE to HAMMER_SUPER inclusive for the entry
			// matching this hammer. With no match, the bar and plates stay as they are.
			for( int i=(int)GearLevelUpData.IdItemType.HAMMER_NONE; i<=(int)GearLevelUpData.IdItemType.HAMMER_SUPER; i++ )
			{
				GearLevelUpData.GearItemLevelupData item = levelUp.GetItem( i );
				if( null == item )
				{
					continue;
				}
				
				if( item.id == hitItemId )	// if success
				{
					int currRate	= item.showRate;
					float predictRate0 = successRateBar.GetCurValue();
					// For example, a showRate of 7500 gives 0.75.
					float predictRate1 = currRate / 10000.0f;
					// A change under 0.001 is skipped, so the same hammer does not re-run the
					// animation.
					if( Mathf.Abs( predictRate0 - predictRate1 ) < 0.001f ) return;

					// The completion callback snaps the bar to the exact target after the animated
					// steps.
					AdvancedValueAnim.StartAnim( successRateBar, predictRate0, predictRate1,
								 				 			      ( float currVal ) => successRateBar.SetCurValue( currVal ),
											 											   () => successRateBar.SetCurValue( predictRate1 ) );

					// The plates open by 70 × rate. At 0.75 that is 52.5, so the left plate moves
					// to 54.4 − 52.5 = 1.9 and the right one to 23.1 + 52.5 = 75.6.
					float stovePlateMoveVal0 = stovePlateMoveMax * predictRate0;
					float stovePlateMoveVal1 = stovePlateMoveMax * predictRate1;
					AdvancedValueAnim.StartAnim( stoveLeftPlate, stovePlateMoveVal0, stovePlateMoveVal1,
					             												( float currMoveVal ) =>
																			  {
																				stoveLeftPlate.rect.x  = stoveLeftPlateStartX  - currMoveVal;
																			    stoveRightPlate.rect.x = stoveRightPlateStartX + currMoveVal;
																			  },
																			  () =>
																			  {
																				stoveLeftPlate.rect.x  = stoveLeftPlateStartX  - stovePlateMoveVal1;
																			    stoveRightPlate.rect.x = stoveRightPlateStartX + stovePlateMoveVal1;
																			  } );	// move as rate[0,1] value
					break;
				}
			}
		}
	}
	#endregion

	#region network request

	private void UnityNetReqStrengthen( int strengthenItemUniqId, int hammerItemId, int costGems )
	{
		System.Collections.Hashtable hash = new System.Collections.Hashtable();
		hash.Add( "uniqId", strengthenItemUniqId );
		hash.Add( "itemId", hammerItemId );

		// A positive gem cost sends type "gems" with the amount. Otherwise it sends type "items".
		if( costGems > 0 )
		{
			hash.Add( "gems", costGems );
			hash.Add( "type", "gems" );
		}
		else
		hash.Add( "type", "items" );

		// Set before the call, so Begin blocks arm changes and UpdateHammerAnim waits for a reply.
		protocolState		= protocolStateSended;
		currHammerItemId	= hammerItemId;

		_Global.Log("UnityNetReqStrengthen");
		
		UnityNet.ReqGearStrengthen( hash, ReqStrengthenOk, ReqStrengthenError );		
	}
	
	private void ReqStrengthenOk( HashObject result )
	{
		_Global.Log("ReqStrengthenOk");
		// Only stores the reply. UpdateHammerAnim applies it on a later frame once the minimum
		// animation time has passed.
		protocolState		= protocolStateResponseOk;
		protocolResult		= result;
	}
	
	private void ReqStrengthenError( string msg, string errorCode )
	{
		_Global.Log("ReqStrengthenError.errorCode:" + errorCode + " and errorMsg:" + msg);

		// The failure is stored in the same form as a success: a result whose ok is false.
		// OnResponseServer then only shows a failure toast.
		protocolState		= protocolStateResponseFail;

		// use can try this request again
		Boo.Lang.Hash retVal	= new Boo.Lang.Hash();
		retVal.Add( "ok"			, false );
		retVal.Add( "errorCode"		, errorCode );
		retVal.Add("errorMsg"		, msg);
		protocolResult			= new HashObject( retVal );

		if( errorCode.Equals( "UNKNOWN" ) )
		{
			return;
		}
	}

	// real response
	private void OnResponseServer()
	{
		// logic do
		if( protocolState == protocolStateResponseOk )
		{
			// The reply's costGems decides whether gems or items are deducted locally.
			int costGems	= _Global.INT32( protocolResult[ "costGems" ] );
			if( costGems > 0 )
			{
				// isWorldGem is true when the field is absent or equals false.
				bool isWorldGem		= protocolResult[ "isWorldGem" ] == null ||
									  object.Equals( protocolResult[ "isWorldGem" ].Value, false );	// api is country gem by default.

				Payment.instance().SubtractGems ( costGems, isWorldGem );				// sub gem

				// not in the shown hammers list so need pay item(sub it again)
				if( Shop.instance().IsInShopList( currHammerItemId ) ) { }   // payed ingot by gem
				else MyItems.instance().subtractItem( currHammerItemId );
			}
			else
			{
				// Without gems, the hammer and this level's base items are both deducted.
				MyItems.instance().subtractItem( currHammerItemId );

				// In Strengthen net response method, can sub items after success
				SubtractNeedItem ( data );											// sub based items
			}

			// receive
			int currLevel			= data.SkillLevel;
			data.SkillLevel			= _Global.INT32( protocolResult[ "currentLevel" ] );

			// equip
			Data					= data;

			int might               = 0;

			// An unchanged level means the attempt failed: a toast shows the might for the next
			// level with the false flag. A raised level opens the success dialog instead.
			if( currLevel == data.SkillLevel )
			{
				might = GearLevelUpGDS.instance().GetStrengthenMight( data.GDSID,
												                  data.SkillLevel + 1, false );
				string toastMessage     = Datas.getArString("Common.Might") + "+" + might;
                ShowToastText(Datas.getArString("Gear.LvUpFailPopTitle") + " " + toastMessage);
                SoundMgr.instance().PlayRelativeToGear(Constant.GearSoundName.LevelUpGearFail);
			}
			else
			{
				might = GearLevelUpGDS.instance().GetStrengthenMight( data.GDSID,
												                  data.SkillLevel, true );
                succFailDialog.SetMight(might);
				succFailDialog.SetSuccessOrFail( true );
			}

            GameMain.instance().seedUpdate(false);

		}
		else if( protocolState == protocolStateResponseFail )
		{
			ShowToastText( Datas.getArString( "Gear.LvUpFailPopTitle" ) );
		}
		
		// stop all gui animation
		protocolState		= protocolStateNone;
		protocolResult		= null;
		currHammerItemId    = -1;
		if( null != selectHammerItem ) selectHammerItem.Darken();
		selectHammerItem = null;

		StopSelectItemAnim();
	}

	#endregion

	#region skill button  and the animation
	void InitSkillButton()
	{
		skillButton.Init();
		skillButton.OnClick				= OnSkillButtonClick;
		skillButton.mystyle.normal.background   = TextureMgr.instance().LoadTexture("icon_i", TextureType.DECORATION);
		skillButton.SetName( "skillbutton" );	
		skillButton.SetZOrder( 1000 );
		// add the rect range.
		skillButton.TouchRect = new Rect(skillButton.rect.x - 15, skillButton.rect.y - 15,  
			                             skillButton.rect.width + 30 ,skillButton.rect.height + 30);
		// Registered as a touchable of its own, separate from this tab's registration.
		GestureManager.Instance().RegistTouchable( skillButton );	
	}

	void OnSkillButtonClick()
	{
        MenuMgr.instance.PushMenu("SkillInformationMenu", SkillInformationMenu.MenuType.Strenthen, "trans_horiz");
	}
	
	void UpdateSkillButton()
	{
		skillButton.Update();
	}
	
	void DrawSkillButton()
	{
		skillButton.Draw();
	}
	#endregion

    void InitHelp()
    {
        //Equipment Forge
        tipHelp.Init();
        // tipHelp runs from 0 to 1 once. tipHelp2 stays at 1 with Times 0 and is visible from the
        // start. OnSelect calls Begin on both.
        tipHelp.From = 0f;
        tipHelp.To = 1f;
        tipHelp.Times = 1;
        tipHelp.Accelerate = 0.19634955f;
        tipHelp.txt = Datas.getArString("Gear.HelpForge");

        tipHelp2.Init();
        tipHelp2.From = 1f;
        tipHelp2.To = 1f;
        tipHelp2.Times = 0;
        tipHelp2.Accelerate = 0.19634955f;
        tipHelp2.txt = Datas.getArString("Gear.UpgradeTip");
        tipHelp2.SetVisible(true);
    }

    void UpdateHelp()
    {
        tipHelp.Update();
        tipHelp2.Update();
    }

    void DrawHelp()
    {
        tipHelp.Draw();
        tipHelp2.Draw();
    }
}
