/*
 * Keeps the game's stack of UI menus and animates push, pop and switch through a small state
 * machine. Push and pop requests run as coroutines that wait for the Show state, load a menu's
 * prefab on demand, change menuStack, start a Transition and enter FadeIn or FadeOut. FixedUpdate
 * then advances that transition and, once it finishes, returns to Show and fires the OnPushOver or
 * OnPopOver hooks. Each stack change is broadcast to all stacked menus as a TOP_MENU_CHANGE
 * notification. InitMainMenu must run before any menu is loaded, because it fills the lookup
 * tables.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using KBN;
using Boo.Lang;

[Serializable]
public class MenuMgr : KBN.MenuMgr
{
	/// <summary>
	/// Stack of Menu objects; the last element is the top, the menu that gets Update, input and the
	/// final Draw.
	/// </summary>
	public UnityScript.Lang.Array menuStack;	
	/// <summary>
	/// Push and pop coroutines wait until this is Show; FadeIn and FadeOut last until FixedUpdate
	/// sees the current transition finish.
	/// </summary>
	protected MENUSTATE state;
	/// <summary>
	/// Transition being animated; FixedUpdate drives it while state is FadeIn or FadeOut.
	/// </summary>
	protected Transition curTransition;
	public MainChrom MainChrom;
	public PopMenuComponent popMenuComp;
	public ChatMenu Chat;
	public NetConnectMenu netConnectMenu;
	public NewShareMenu shareMenu;
	public EventDoneDialog EventDonePopup;
	public ConfirmDialog confirmDialog;
	
	[UnityEngine.HideInInspector]
	public ConfirmDialog catch_confirmDialog;
	
	
	/// <summary>
	/// passTime and frame give the running frame rate in Update; both are reset to zero whenever a
	/// transition finishes.
	/// </summary>
	private float passTime;
	private long frame;
	/// <summary>
	/// Menu that currently has focus; it usually matches the stack top, and it is compared against
	/// menuArray entries to skip redundant pushes.
	/// </summary>
	private Menu curMenu;
	/// <summary>
	/// Menu animating out during FadeOut; OnGUI draws it above the stack, and FixedUpdate unloads
	/// it once the transition finishes.
	/// </summary>
	private Menu popMenu;
	
    [NonSerialized]
    public static MenuMgr instance;
	public UnityEngine.GUISkin mySkin;
	
	// system transition
	public Transition default_trans;
	public FloatMessage floatMessage;
	public FloatMessage scenceMessage; 
	
	/// <summary>
	/// Maps transition names such as "trans_pop" to the shared Transition instances built in
	/// InitMainMenu.
	/// </summary>
	private Hashtable transitionTable;	
	/// <summary>
	/// Menus loaded so far, keyed by class name; loadMenu adds entries and unloadMenu removes them.
	/// </summary>
	private Hashtable menuArray;
	/// <summary>
	/// Maps a menu class name to the prefab path that loadMenu passes to TextureMgr.
	/// </summary>
	private Hashtable prefabs;
	/// <summary>
	/// Names whose prefab is cloned with Instantiate instead of used directly; unloadMenu destroys
	/// their GameObject.
	/// </summary>
	private Hashtable needInstanceMenuList;
	private float frameRate;
	public  float messageTime;
	public Label mask;
	
	private bool bNetBlock = false;
	
	private bool bError = false;
	
	/// <summary>
	/// Menus popped without their own transition; OnGUI calls OnPopOver on each one and then clears
	/// the list.
	/// </summary>
	private LinkedList<Menu> m_needOnPopOverMenu=new LinkedList<Menu>();
	
	/// <summary>
	/// Menus that exist in the scene and are set by InitMainMenu; fromPrefab rejects these names,
	/// so loadMenu and unloadMenu never touch them.
	/// </summary>
	public Hashtable menuTestArray;
  /// <summary>
  /// Callback lists keyed by phase name ("OnPushPrev", "OnPush", "OnPushOver", "OnPop",
  /// "OnPopOver"), filled by the Register methods.
  /// </summary>
  private Hashtable menuActionDelegates;

    /// <summary>
    /// Time since the last handled Android back key; OnGUI handles Escape only after it reaches 0.2
    /// seconds, and then resets it.
    /// </summary>
    public double backTime = 0.2f;
	
	public MenuMgr(){
		// The state stays Disappear until InitMainMenu sets Show, so push and pop coroutines
		// started earlier keep waiting.
		state	  = MENUSTATE.Disappear;
		menuArray = new Hashtable();
		needInstanceMenuList = new Hashtable();
	}
	
	/// <summary>
	/// Registers this object as the singleton, creates an empty menu stack, and routes the toast
	/// start and finish events into notifications.
	/// </summary>
	public override void Awake(){
		this.enabled = true;
		instance = this;
		menuStack = new UnityScript.Lang.Array();
		
		
		floatMessage.OnStartShow = OnStartToast;
		floatMessage.OnFinishShow = OnFinishToast;
    this.InitMenuDelegates();
	}
	
	public override bool netBlock
	{
		get { return bNetBlock; }
		set { bNetBlock = value; }
	}
	
	// from MenuMgr
  public static MenuMgr getInstance(){
    return instance;
  }
  
  public static void free() {
    instance = null;
  }

  /// <summary>
  /// Returns 0 before Awake has created the stack.
  /// </summary>
  public override int getStackNum()
  {
	return (menuStack==null
			? 0 
			: menuStack.length);
  }
  
  /// <summary>
  /// Looks up the loaded menu for the name and checks whether that same object is on the stack; an
  /// unloaded name looks up null.
  /// </summary>
  public override bool hasMenuByName(String _menuName){
  	if(menuStack != null){
			for(int indx = 0; indx<menuStack.length ; indx++){
				if(menuStack[indx] == menuArray[_menuName]){
					return true;
				}
			}
	}
		return false;
  }
  
  /// <summary>
  /// Returns false for the scene menus listed in menuTestArray and true for every other name; it
  /// iterates menuTestArray, so it needs InitMainMenu to have run.
  /// </summary>
  bool fromPrefab( String menuClassName )
{
  foreach( DictionaryEntry i_entry in menuTestArray )
  {
    if( object.Equals(menuClassName, i_entry.Key) )
      return false;
  }
  
  return true;
}
  
  /// <summary>
  /// For a menu that is already loaded, it calls OnPop if the menu is on the stack, then OnPopOver
  /// and Init again, so a re-pushed menu starts fresh. Otherwise it loads the prefab, clones it
  /// when the name is in needInstanceMenuList, takes the component named like the class, calls Init
  /// and stores it.
  /// </summary>
  void loadMenu(String menuClassName){
  	if(!fromPrefab(menuClassName))
  		return;
  		
  	if (menuArray.ContainsKey(menuClassName))
  	{
  		Menu curMenu = (Menu)menuArray[menuClassName];
  		foreach (Menu m in menuStack)
  		{
  			if (m == curMenu)
  			{
  				curMenu.OnPop();
  				break;
  			}
  		}
      curMenu.OnPopOver();
  		curMenu.Init(); 
  	}
  	else
  	{
  		UnityEngine.GameObject newObj = null;
  		
  		if (needInstanceMenuList.ContainsKey(menuClassName))
  		{
  			// A cloned copy is renamed after the class, so its name matches the menuArray key.
  			newObj = UnityEngine.Object.Instantiate((UnityEngine.Object)TextureMgr.instance().LoadPrefab((string)prefabs[menuClassName])) as UnityEngine.GameObject;
  			newObj.name = menuClassName;
  		}
  		else
  		{
  			newObj = TextureMgr.instance().LoadPrefab((string)prefabs[menuClassName]) as UnityEngine.GameObject;
  		}
  		
  		// The component is looked up by its type name, so the prefab must carry a Menu component
  		// whose class name equals the key.
  		Menu newMenu = (Menu)newObj.GetComponent(menuClassName);
  		newMenu.Init();
  		newMenu.menuName=menuClassName;
  		menuArray.Add(menuClassName , newMenu);
  	}
  }
  
  /// <summary>
  /// Only prefab-based menus are released: cloned ones are destroyed, all are dropped from
  /// menuArray, and TextureMgr is then asked to free unused assets. A later push loads them again.
  /// </summary>
  void unloadMenu(Menu menu){
  	if(menu==null)
  	   return;
  	   
  	string menuClassName = menu.menuName;
  	
  	if(!fromPrefab(menuClassName))
  		return;
  		
  	if (needInstanceMenuList.ContainsKey(menuClassName))
  	{
  		UnityEngine.Object.Destroy(menu.gameObject);
  	}
  	
  	menuArray.Remove(menuClassName);  		

  	TextureMgr.instance().unloadUnusedAssets();
  }
    
  public override Menu getMenu(Object menuClassName){
  	return this.getMenu((String)menuClassName, false);
  }
  
  /// <summary>
  /// After a zoom-component push, menuArray holds a PopMenuComponent wrapper. Unless bOrig is true,
  /// the wrapped menu is returned instead of the wrapper.
  /// </summary>
  public override Menu getMenu(String menuClassName, bool bOrig){
  		Menu amenu;
  		if(((menuArray[menuClassName]) as PopMenuComponent)!=null && !bOrig)
  			amenu = ((menuArray[menuClassName]) as PopMenuComponent).GetPopMenu();
  		else			
  			amenu= (Menu)menuArray[menuClassName];
  		return amenu;
	
  }

  // function for update
  public override void InitMainMenu(){
  	 bNetBlock = false;
  	 bError = false;
  	 netConnectMenu.Init();
  	 confirmDialog.Init();
  	 
  	 catch_confirmDialog=null;

	// ---load menus ---

    needInstanceMenuList = new Hashtable{{"GearMenu", "menu/Gear/GearMenu"}
		,{"ArmMenu", "menu/Gear/ArmMenu"}
    };

   prefabs = new Hashtable{{"LoginMenu", "menu/LoginMenu"},
	 {"MainChrom", "menu/MainChrome"},
	 {"InventoryMenu", "menu/inventory"},
	 {"StandardBuilding", "menu/standardBuilding/StandardBuilding"},
	 {"CreatBuilding", "menu/standardBuilding/CreatBuilding"},
	 {"ResourceMenu", "menu/CityResource/ResourceMenu"},
	 {"EventCenterMenu", "menu/EventCenter/EventCenterMenu"},
	 {"EventRankAwardPreviewMenu", "menu/EventCenter/EventRankAwardPreviewMenu"},
	 {"AcademyBuilding", "menu/academy/AcademyBuilding"},
	 {"MuseumBuilding","menu/Museum/MuseumBuilding"},
	 {"PropUseDialog", "menu/prop/PropUseDialog"},
	 {"Mission", "menu/Quest/Mission"},
	 {"NewCastleMenu", "menu/Castle/NewCastleMenu"},
	 {"StoreHouseMenu", "menu/StoreHouse/StoreHouse"},
	 {"BarrackMenu", "menu/Barrack"},
	 {"WatchTowerMenu", "menu/WatchTower/WatchTower"},
	 {"EmailMenu", "menu/Email/EmailMenu"},
	 {"SubEmailDetail", "menu/Email/subEmail/SubEmailDetail"},
	 {"GambleMenu", "menu/Gamnble/GambleMenu"},
	 {"TOSMenu", "menu/TOS/TOSMenu"},
	 {"TreasurePopmenu", "menu/Treasure/popup/TreasurePopmenu"},
	 {"BeginnerOffer", "menu/activity/beginnerOffer"},
	 {"BlueLight", "menu/activity/BlueLight"},
	 {"BlueLightPrize", "menu/activity/BlueLightPrize"},
	 {"BuffMenu", "menu/BuffMenu/BuffMenu"},
	 {"EventRulesMenu", "menu/EventCenter/EventRules"},
	 {"EventAwardMenu", "menu/EventCenter/EventAwardMenu"},
	 {"UserSettingMenu", "menu/UserSetting/UserSettingMenu"},
	 {"BugsAndIssues", "menu/PlayerInfo/BugAndIssue"},
	 {"RallyPointBuilding", "menu/rally/RallyPointBuilding"},
	 {"SpeedUpMenu", "menu/SpeedUp/SpeedUpMenu"},
	 {"GeneralMenu", "menu/general/GeneralMenu"},
	 {"WallMenu", "menu/Wall/WallMenu"},
	 {"PaymentMenu", "menu/Payment/PaymentMenu"},
	 {"PaymentMenuRS", "menu/PaymentReskin/PaymentMenuRS"},
	 {"BookmarkMenu", "menu/Bookmark/BookmarkMenu"},
	 {"TileTroopMenu", "World/TileTroopMenu/TileTroopMenu"},
	 {"ScoutMenu", "World/ScoutMenu/ScoutMenu"},
	 {"EmbassyMenu", "menu/Embassy/EmbassyMenu"},
	 {"AssignGeneralMenu", "menu/general/AssignGeneralMenu"},
	 {"GenExpBoostMenu", "menu/general/GenExpBoostMenu"},
	 {"MarchMenu", "menu/march/march2/MarchMenu"},
	 {"MarchConfirmDialog", "menu/march/march2/MarchConfirmDialog"},
	 {"PlayerInfo", "menu/PlayerInfo/PlayerInfo"},
	 {"PlayerProfile", "menu/PlayerInfo/PlayerProfile"},
	 {"AllianceMenu", "menu/alliance/AllianceMenu"},
	 {"JoinAlliancePopupMenu", "menu/alliance/joinAllianceTip/JoinAlliancePopupMenu"},
	 {"AllianceInfoPopup","menu/alliance/info/AllianceInfoPopup"},
	 {"AllianceDesPopup","menu/alliance/info/AllianceDesPopup"},
	 {"AllianceConditionPopup","menu/alliance/info/AllianceConditionPopup"},
	 {"NoticePopup", "menu/activity/NoticeListPopup"},
	 {"AssignLeaderMenu", "menu/alliance/leave/AssignLeaderMenu"},
	 {"AllianceUserProfile","menu/alliance/AllianceUserProfile"},
	 {"AllianceMail","menu/alliance/AllianceMail"},
	 {"BoostResource","menu/CityResource/BoostMenu"},
	 {"LevelupMenu", "menu/LevelUp/LevelUp"},
	 {"TeleportProvince","menu/Teleport/TeleportProvince"},
	 {"TeleportLocation","menu/Teleport/TeleportLocation"},
	 {"PlayerSetting","menu/Setting/Setting"},
	 {"ChestDetail","menu/Chest/ChestDetail"},
	 {"LevelRewards","menu/LevelUp/LevelRewards"},
	 {"PasswordChange","menu/Setting/PasswordChanged"},
	 {"InGameHelp","menu/InGameHelp"},
	 {"Cities", "menu/NewCity/Cities"},
	 {"CreatNewCity", "menu/NewCity/CreatNewCity"},
	 {"NetConnectMenu",netConnectMenu},
	 {"LeaderboardMenu","menu/LeaderBoard/LeaderBoardMenu"},
	 {"LotteryPopupMenu", "menu/LotteryMenu/LotteryMenu"},
	 {"WorkShopMenu","menu/WorkShopMenu/WorkShopMenu"},
	 {"DirectPurchaseDlg","menu/Payment/DirectPurchaseDlg"},
	 {"AllianceRequestPopup","menu/alliance/request/AllianceRequestPopup"},
	 {"PrestigeConfirmMenu", "menu/Prestige/PrestigeConfirmMenu"},
	 {"AllianceMemberRightsMenu",  "menu/alliance/info/AllianceMemberRightsMenu"},
	 {"GearMenu", "menu/Gear/GearMenu"},
	 {"ArmMenu", "menu/Gear/ArmMenu"},
	 {"BlackSmithMenu","menu/BlackSmithMenu"},
	 {"MaintainanceChatMenu" ,"menu/MaintainanceChatMenu"},
	 {"GearReportPopMenu", "menu/Gear/Report/GearReportPopMenu"},
     {"KnightInformationPopMenu", "menu/Gear/KnightInformationPopMenu"},
     {"SkillInformationMenu", "menu/Gear/SkillInformationMenu"},
     {"StrengthenMatMenu", "menu/Gear/StrengthenMatMenu"},
	 {"WheelGameMenu", "menu/WheelGames/WheelGameMenu"},
     {"WheelGameChestPopMenu","menu/WheelGames/WheelGameChestPopMenu"}
        };

    // Scene menus are registered as already loaded and are given their names here, because
    // loadMenu never handles them.
    menuArray = new Hashtable{{"MainChrom",this.MainChrom},
		{"ChatMenu", Chat},
		{"NetConnectMenu", netConnectMenu},
    {"ShareMenu", shareMenu}
	};

	menuTestArray = new Hashtable{{"MainChrom",this.MainChrom},
		{"ChatMenu", Chat},
		{"NetConnectMenu", netConnectMenu},
    {"ShareMenu", shareMenu}
	};

	foreach(DictionaryEntry entry in menuArray){
		(entry.Value as Menu).menuName = (String)entry.Key;
    }
    // transition
	transitionTable = new Hashtable{{"trans_pop", new Transition_ZoomMovePop()},
	{"trans_up", new Transition()},
    {"trans_horiz", new TransHorMove()},
    {"trans_immediate", new Transition_immediate()},
    {"trans_zoomComp", new Transition_ZoomComponent()},
	};
	// Pushes and pops with an empty or "default_transition" name fall back to this slide
	// transition.
	default_trans = transitionTable["trans_up"] as Transition;	
	state = MENUSTATE.Show;		
  }
  
  /// <summary>
  /// Initialises the scene menus that InitMainMenu registered in menuArray, plus the event-done
  /// popup.
  /// </summary>
  public override void InitInGameMenu(){

	EventDonePopup.Init(); 
    
    // the same as menuArray
    MainChrom.Init();
    Chat.Init();
    shareMenu.Init();
  }

  public override void InitInGameMenuAfterChangeCity()
	{
		MainChrom.InitAfterChangeCity();
		Watchtower.instance().SynDataWithSeed();
		BuffAndAlert.instance().resetBuffAndAlert();
  }
  
	public override ChatMenu getChatMenu(){
    return Chat;
  }
  
  //====API for Javascript====
  public override void PushMenu(String menuName, Object param){
    StartCoroutine(PushMenu(menuName, param, default_trans, UnityEngine.Vector2.zero));
  }
   
  /// <summary>
  /// An unknown transition name fails the table lookup and the push is silently skipped.
  /// </summary>
  public override void PushMenu(String menuName, Object param, String transition){
    if(transition == String.Empty || transition == "default_transition")
      StartCoroutine(PushMenu(menuName, param, default_trans, UnityEngine.Vector2.zero));
    else if(transitionTable[transition] != null)
      StartCoroutine(PushMenu(menuName, param, transitionTable[transition] as Transition, UnityEngine.Vector2.zero));
  }

  public override void PushMenu(String menuName, Object param, String transition, UnityEngine.Vector2 startPosition)
  {
    if (transition == String.Empty || transition == "default_transition")
      StartCoroutine(PushMenu(menuName, param, default_trans, startPosition));
    else if (transitionTable[transition] != null)
      StartCoroutine(PushMenu(menuName, param, transitionTable[transition] as Transition, startPosition));
  }
  
  public override void PushMenu(String menuName, Object param, Transition transition){
    StartCoroutine(PushMenu(menuName, param, transition, UnityEngine.Vector2.zero));
  }
  /// <summary>
  /// Waits for Show, then stops if the menu is already current or cannot be loaded. The previous
  /// menu is disabled, the new one is moved to the top (removed first, so it is never stacked
  /// twice), and the callbacks run in this order: OnPushPrev, OnPush(param), the first fade-in
  /// step, then the OnPush delegates. FixedUpdate finishes the animation.
  /// </summary>
  IEnumerator PushMenu(string menuName, Object param, Transition transition, UnityEngine.Vector2 startPosition){
		while(state != MENUSTATE.Show){
      yield return null;
    }
	
    GameMain.instance().hideTileInfoPopup();
    
     if (menuArray.ContainsKey(menuName) && menuArray[menuName] == curMenu){
			yield break;
		}
		loadMenu(menuName);

     if (menuArray[menuName] == null){
     		yield break;
     }

    	if(curMenu)
    		curMenu.SetDisabled(true);

			Menu oldMenu = curMenu;
			curMenu = (Menu)menuArray[menuName];

		   if(curMenu == null){
		     yield break;
        }
		
			// A zoom-component push wraps the menu in a fresh copy of popMenuComp. The inner menu
			// keeps trans_pop, and the wrapper replaces the menu in menuArray and on the stack.
			if(transition is Transition_ZoomComponent)
			{
        curMenu.transition = (Transition)transitionTable["trans_pop"];
        PopMenuComponent pmComponent;
        
        pmComponent = (PopMenuComponent)UnityEngine.Object.Instantiate(popMenuComp);
        pmComponent.SetPopMenu(curMenu);
        
        pmComponent.Init();
				pmComponent.menuName=menuName;
        
        curMenu = pmComponent;
        menuArray[menuName] = curMenu;
			}
			menuStack.Remove(curMenu);
			// priv_PushMenu sends TOP_MENU_CHANGE before OnPush runs, so stacked menus see the new
			// top first.
			priv_PushMenu(curMenu);
			curMenu.SetVisible(true);
			curMenu.SetDisabled(false);
			curMenu.transition = transition;
			curTransition = transition;
      
      UnityScript.Lang.Array methodArray;
      // The Hashtable indexer returns null for a phase with no registrations, hence the null check
      // before iterating.
      methodArray = menuActionDelegates["OnPushPrev"] as UnityScript.Lang.Array;
      if(methodArray != null)
      foreach(ICallable method in methodArray){
        method.Call(new System.Object[]{curMenu});
      }
			curMenu.OnPush(param);
			state = MENUSTATE.FadeIn;
      curTransition.StartTrans(oldMenu, curMenu);
      curTransition.SetStartPos(startPosition);
      	oldMenu = null;
      	popMenu = null;
      curTransition.FadeinUpdate();
	
		
		// Hides any on-screen keyboard and text input box so it does not carry over to the new
		// menu.
		if(InputText.getKeyBoard() != null)
			InputText.getKeyBoard().active = false;
		
		InputBox.OutInputBox_OnPop();
		
		methodArray = menuActionDelegates["OnPush"] as UnityScript.Lang.Array;
		if(methodArray != null)
		foreach(ICallable method in methodArray)
		{
			method.Call(new System.Object[]{curMenu});
		}
  }

	/// <summary>
	/// Creates the callback table once; Awake calls it before any Register method can run.
	/// </summary>
	void InitMenuDelegates()
	{
		if(null == menuActionDelegates)
			menuActionDelegates = new Hashtable();
	}
  /// <summary>
  /// Each Register method creates the phase list on first use and appends to it. Duplicates are
  /// kept, and callbacks run in registration order with the affected menu as their only argument.
  /// </summary>
  public override void RegisterMenuOnPushPrev(ICallable del)
  {
	  UnityScript.Lang.Array methodArray=null;
	  if(menuActionDelegates.ContainsKey("OnPushPrev")){
	  	methodArray = menuActionDelegates["OnPushPrev"] as UnityScript. Lang.Array;
	  }
	  else{
	  	methodArray = new UnityScript.Lang.Array();
	  	menuActionDelegates["OnPushPrev"] = methodArray;
	  }
	   methodArray.Push(del);
  }
  
  public override void RegisterMenuOnPush(ICallable del)
  {
  	UnityScript.Lang.Array methodArray =null;
	  if(menuActionDelegates.ContainsKey("OnPush")){
	  	methodArray = menuActionDelegates["OnPush"] as UnityScript. Lang.Array;
	  }
	  else{
	  	methodArray = new UnityScript.Lang.Array();
	  	menuActionDelegates["OnPush"] = methodArray;
	  }
	   methodArray.Push(del);
  }
  public override void RegisterMenuOnPushOver(ICallable del)
  {
  	UnityScript.Lang.Array methodArray =null;
	  if(menuActionDelegates.ContainsKey("OnPushOver")){
	  	methodArray = menuActionDelegates["OnPushOver"] as UnityScript. Lang.Array;
	  }
	  else{
	  	methodArray = new UnityScript.Lang.Array();
	  	menuActionDelegates["OnPushOver"] = methodArray;
	  }
	   methodArray.Push(del);
  }
  
  public override void RegisterMenuOnPopPrev(ICallable del)
  {
	  UnityScript.Lang.Array methodArray = null;
	  if(menuActionDelegates.ContainsKey("OnPopPrev")){
	  	methodArray = menuActionDelegates["OnPopPrev"] as UnityScript. Lang.Array;
	  }
	  else{
	  	methodArray = new UnityScript.Lang.Array();
	  	menuActionDelegates["OnPopPrev"] = methodArray;
	  }
	   methodArray.Push(del);
  }
  
  public override void RegisterMenuOnPop(ICallable del)
  {
  	UnityScript.Lang.Array methodArray =null;
  	if(menuActionDelegates.ContainsKey("OnPop")){
	  	methodArray = menuActionDelegates["OnPop"] as UnityScript. Lang.Array;
	  }
	  else{
	  	methodArray = new UnityScript.Lang.Array();
	  	menuActionDelegates["OnPop"] = methodArray;
	  } 
	   methodArray.Push(del);
  }
  public override void RegisterMenuOnPopOver(ICallable del)
  {
  	UnityScript.Lang.Array methodArray =null;
  	if(menuActionDelegates.ContainsKey("OnPopOver")){
	  	methodArray = menuActionDelegates["OnPopOver"] as UnityScript. Lang.Array;
	  }
	  else{
	  	methodArray = new UnityScript.Lang.Array();
	  	menuActionDelegates["OnPopOver"] = methodArray;
	  } 
	   methodArray.Push(del);
  }

  public override void PopMenu(String menuName){
    StartCoroutine(PopMenu(menuName, default_trans));
  }
  
  public override void PopMenu(String menuName, String transition){
    if(transition == String.Empty || transition == "default_transition")
      PopMenu(menuName);
    else if(transitionTable[transition] != null)
      StartCoroutine(PopMenu(menuName, transitionTable[transition] as Transition));
  }
  /// <summary>
  /// Returns at once on an empty stack, otherwise waits for Show. An empty name pops only the top
  /// menu. A stacked menu's name pops every menu above it and then that menu as well, so the menu
  /// below becomes current. The animation uses the popped menu's stored transition, and FixedUpdate
  /// unloads it when the animation ends.
  /// </summary>
  public override System.Collections.IEnumerator PopMenu(String menuName, Transition transition){
    
    if(menuStack.length<1)
		 yield break;
	
		while(state != MENUSTATE.Show)
      		yield return null;
      		
			if(menuName == String.Empty){
				state = MENUSTATE.FadeOut;
				// priv_PopMenu sends TOP_MENU_CHANGE (popped menu, new top, "pop") before it
				// removes the entry.
				popMenu = priv_PopMenu();
				if(menuStack.length >= 1){
					curMenu = (Menu)menuStack[menuStack.length-1];
					curMenu.SetVisible(true);
					curMenu.SetDisabled(false);
				}
				else
				 curMenu = null;
				curTransition = popMenu.transition;
				popMenu.OnPop();
				popMenu.SetDisabled(true);
				curTransition.StartTrans(popMenu, curMenu);
				curTransition.FadeoutUpdate();
			}
			else if ( _Global.IsValueInArray(menuStack, menuArray[menuName]))
      {
				state = MENUSTATE.FadeOut;
				curMenu = (Menu)menuArray[menuName];
				
				while( menuStack[menuStack.length-1] != curMenu ){
					// The search stops before emptying the stack; a yield break here skips the
					// keyboard cleanup and the OnPop delegates.
					if( menuStack.length <= 1 )
						yield break;
					Menu localPopMenu = priv_PopMenu();
                    localPopMenu.OnPop();
					m_needOnPopOverMenu.AddLast(localPopMenu);
					localPopMenu.SetDisabled(true);
					unloadMenu(localPopMenu);
				}
			
				popMenu = priv_PopMenu();
				
				curMenu = (Menu)menuStack[menuStack.length-1];
				curTransition = popMenu.transition;
				curTransition.StartTrans(popMenu, curMenu);
				popMenu.OnPop();
				popMenu.SetDisabled(true);
				curMenu.SetVisible(true);
				curMenu.SetDisabled(false);
				curTransition.FadeoutUpdate();
			}
		
		if(InputText.getKeyBoard() != null)
			InputText.getKeyBoard().active = false;
		
		InputBox.OutInputBox_OnPop();
		
		// These delegates receive the menu that is now current, not the one that was popped.
		UnityScript.Lang.Array methodArray = menuActionDelegates["OnPop"] as UnityScript.Lang.Array;
		if(methodArray != null)
		foreach(ICallable method in methodArray)
		{
			method.Call(new System.Object[]{curMenu});
		}
  }
  
  public override void SwitchMenu(String menuName, Object param) { StartCoroutine(SwitchMenu(menuName, param, default_trans));        }
  public override void SwitchMenu(String menuName, Object param, String transition){
    if(transition == String.Empty || transition == "default_transition")
      SwitchMenu(menuName, param);
    else if(transitionTable[transition] != null)
      StartCoroutine(SwitchMenu(menuName, param, transitionTable[transition] as Transition));
  }

  /// <summary>
  /// Makes a stacked menu current by popping everything above it, but keeps that menu. Only the
  /// last menu removed animates out; earlier ones are queued and unloaded at once. A menu that is
  /// not on the stack is pushed instead. Example: for [Main, A, B, C], SwitchMenu("A") pops C
  /// (queued), then B, which fades out while A shows.
  /// </summary>
  public override System.Collections.IEnumerator SwitchMenu(String menuName, Object param, Transition transition){

  	if(menuArray[menuName] == curMenu)
  		yield break;

	if ( _Global.IsValueInArray(menuStack, menuArray[menuName]) ){
		while(state != MENUSTATE.Show)
			yield return null;
		Menu localPopMenu = null;
		curMenu = (Menu)menuArray[menuName];
		while(menuStack[menuStack.length-1] != curMenu){
			if (menuStack.length == 0)
				break;
				
			// localPopMenu is only queued and unloaded once the next pop replaces it; the final
			// one is kept for the fade-out.
			if (localPopMenu != null)
			{
				m_needOnPopOverMenu.AddLast(localPopMenu);
				unloadMenu(localPopMenu);
			}
			
			localPopMenu = priv_PopMenu();
			localPopMenu.OnPop();
		}
		popMenu = localPopMenu;
		
		curTransition = popMenu.transition;
		curTransition.StartTrans(popMenu, curMenu);
		popMenu.SetDisabled(true);
		curMenu.SetVisible(true);
		state = MENUSTATE.FadeOut;
		curTransition.FadeoutUpdate();
	}
	else{
		PushMenu(menuName, param, transition);
  }
  }

  /// <summary>
  /// Pops down to a stacked menu synchronously, with no transition and no state change. Each menu
  /// above it gets OnPop, is queued for OnPopOver, and is unloaded and disabled. A name that is not
  /// on the stack does nothing.
  /// </summary>
  public override void pop2Menu(String menuName)
  {
	if(_Global.IsValueInArray(menuStack, menuArray[menuName]))
	{
		curMenu = (Menu)menuArray[menuName];
		while(menuStack[menuStack.length-1] != curMenu){
			if (menuStack.length == 0)
				break;
        popMenu = priv_PopMenu();
				popMenu.OnPop();
				m_needOnPopOverMenu.AddLast(popMenu);
				unloadMenu(popMenu);
				popMenu.SetDisabled(true);
        popMenu = null;
		}
		curMenu.SetVisible(true);
		curMenu.SetDisabled(false);
   }
  }
  
  /// <summary>
  /// Pushes first, then reports the menu just below (null if the stack was empty) as the old top.
  /// </summary>
  void priv_PushMenu(Menu menu){
    menuStack.Push(menu);
    Menu oldMenu = null;
    if (menuStack.length > 1){
    	oldMenu = (Menu)menuStack[menuStack.length - 2];
    }
    else{
    	oldMenu = null;
    }
    OnChangeMenu(oldMenu, menu, "push");
  }
  
  /// <summary>
  /// Reads the old top and the menu below it before popping, so listeners get the same pair as a
  /// push but reversed.
  /// </summary>
  Menu priv_PopMenu(){
  	Menu oldMenu = null;
    if (menuStack.length > 1){
    	oldMenu = (Menu)menuStack[menuStack.length - 2];
    }
    else{
    	oldMenu = null;
    }
    OnChangeMenu(Top(), oldMenu, "pop");
    
    return menuStack.Pop() as Menu;
  }

  /// <summary>
  /// Builds [old name, new name, tag], using null for a missing menu, and broadcasts it to every
  /// menu on the stack.
  /// </summary>
  private void OnChangeMenu(Menu oldMenu, Menu newMenu, string tag)
  {
    UnityScript.Lang.Array menuNames = new UnityScript.Lang.Array();
    menuNames.push((oldMenu == null) ? null : oldMenu.menuName);
    menuNames.push((newMenu == null) ? null : newMenu.menuName);
    menuNames.push(tag);
    sendNotification(Constant.Notice.TOP_MENU_CHANGE, menuNames);
  }
  
  void OnStartToast()
  {
  		sendNotification(Constant.Notice.TOAST_START,null);
  }
  void OnFinishToast()
  {
  		sendNotification(Constant.Notice.TOAST_FINISH,null); 
  }
  
  /// <summary>
  /// Hands out one cached dialog until it is pushed, so callers can configure it, as
  /// UpdateAndroidBackKey does, before PushConfirmDialog shows that same instance.
  /// </summary>
  public override ConfirmDialog getConfirmDialog()
  {	
  	if(catch_confirmDialog==null)
  		catch_confirmDialog = (ConfirmDialog)confirmDialog.GetNewDialog();
  	
   return catch_confirmDialog;
  }
 
  public override void PushConfirmDialog(string strContent,  string titleContent, ICallable okFunc,  ICallable cancelFunc, bool autoClose)
  {
   StartCoroutine(PushConfirmDialog_Wrapper(strContent, titleContent, okFunc, cancelFunc, autoClose));
  }
  /// <summary>
  /// Does nothing while NewFteMgr reports IsDoingFte. The dialog is taken and its cache cleared
  /// before the Show wait, so a later request gets a separate dialog. Unlike PushMenu, it uses
  /// trans_pop and runs no OnPushPrev or OnPush delegates.
  /// </summary>
  public override System.Collections.IEnumerator  PushConfirmDialog_Wrapper(string strContent, string titleContent, ICallable okFunc, ICallable cancelFunc, bool autoClose)
  {
	if(NewFteMgr.Instance().IsDoingFte)
		yield break;
    ConfirmDialog localDlg = getConfirmDialog();
    catch_confirmDialog = null;
    GameMain.instance().hideTileInfoPopup();
		localDlg.SetAction(strContent, titleContent, okFunc, cancelFunc, autoClose);
		while(state != MENUSTATE.Show)
      		yield return null;
		Menu oldMenu = curMenu;
    
    if(curMenu)
      curMenu.SetDisabled(true);
      
    curMenu = localDlg;
		priv_PushMenu(curMenu);
    
		curMenu.SetVisible(true);
		curMenu.SetDisabled(false);
    curMenu.transition = (Transition)transitionTable["trans_pop"];
    curTransition = (Transition)transitionTable["trans_pop"];
    curTransition.StartTrans(oldMenu, curMenu);
    curTransition.SetStartPos(UnityEngine.Vector2.zero);
    
		curMenu.OnPush(null);
		state = MENUSTATE.FadeIn;
		curTransition.FadeinUpdate();
		yield break;
	}
  
  public override void PushConfirmDialog(string strContent,  string titleContent, ICallable okFunc,  ICallable cancelFunc){
    PushConfirmDialog(strContent, titleContent, okFunc, cancelFunc, false);
  }

  // event done dialog
  public override EventDoneDialog getEventDoneDialog()
  {
    return EventDonePopup;
  }
  
  public override void PushEventDoneDialog(Object param)
  {
    StartCoroutine(priv_PushEventDoneDialog(param));
  }
  /// <summary>
  /// Skips the push if the popup is already current. The previous menu is disabled and remembered
  /// before the Show wait, then the popup is pushed with trans_pop like a confirm dialog.
  /// </summary>
  IEnumerator priv_PushEventDoneDialog(Object param){
    if(curMenu == EventDonePopup)
      yield break;
    GameMain.instance().hideTileInfoPopup();
    Menu oldMenu = curMenu;
    if(curMenu)
      curMenu.SetDisabled(true);
      
    while(state != MENUSTATE.Show)
      yield return null;
    curMenu = EventDonePopup;
		priv_PushMenu(EventDonePopup);
		curMenu.SetVisible(true);
		curMenu.SetDisabled(false);
    curMenu.transition = (Transition)transitionTable["trans_pop"];
    
    curTransition = (Transition)transitionTable["trans_pop"];
    curTransition.StartTrans(oldMenu, curMenu);
    curTransition.SetStartPos(UnityEngine.Vector2.zero);
    
    curMenu.OnPush(param);
    state = MENUSTATE.FadeIn;
    curTransition.FadeinUpdate();
    
  }
  
  
public override void PushPaymentMenu()
{
  Payment.instance().PushPaymentMenu(Constant.PaymentBI.BuyOpen);	
}

public override void PushPaymentMenu( int biType )
{
	Payment.instance().PushPaymentMenu( biType );
}

public override Menu GetCurMenu()
{ return curMenu; }
  
  /// <summary>
  /// Frame rate is frames divided by elapsed time, for example 30 frames over 0.5 s gives 60. With
  /// the network blocked, only the connect menu updates. While the tutorial forbids menu events,
  /// only MainChrom, SpeedUpMenu or MaintainanceChatMenu are updated if current. Otherwise an error
  /// screen stops all further updates, and only the top menu updates, and only in Show.
  /// </summary>
  public override void Update() {
    if (!instance)
      return;
    
    GearNet.Instance().Update();
    GUIAnimationManager.Instance().Update();
    
    this.passTime += UnityEngine.Time.deltaTime;
    this.frame++;
      this.frameRate = (float)this.frame / this.passTime; 
    
    FTEMgr.getInstance().Update();
    PopupMgr.getInstance().update();
    if(NewFteMgr.Instance() != null && !NewFteMgr.Instance().IsAllFteCompleted)
		NewFteMgr.Instance().Update();
    if(this.bNetBlock) {
      this.netConnectMenu.Update();
	} else if (FTEMgr.getInstance().isForbiddenMenuMgrEvent || NewFteMgr.Instance().IsForbidMenuEvent) {
		if (curMenu == ((Menu)this.MainChrom) || curMenu is SpeedUpMenu || curMenu is MaintainanceChatMenu)	
			curMenu.Update();

		floatMessage.Update();
		if(scenceMessage)scenceMessage.Update();
	}
    else {
       if ((bool)ErrorMgr.instance().IsShowError())
            return;
        else if(state == MENUSTATE.Show && this.menuStack.length > 0) 
         (this.menuStack[this.menuStack.length-1] as Menu).Update();
        floatMessage.Update();
        if(scenceMessage)scenceMessage.Update();
        ChatNotices.instance().Update((double)UnityEngine.Time.deltaTime);
    }
    
  }
  
  /// <summary>
  /// Returns the last stack entry, or null on an empty stack.
  /// </summary>
  public override Menu Top(){
    if(this.menuStack.length > 0)
       return this.menuStack[this.menuStack.length -1] as Menu;
    return null;
  }
  
  /// <summary>
  /// Handles a back press only on Android, with no network block, the tutorial complete, state Show
  /// and no error shown. With more than one menu, the top may consume it through OnBackButton; if
  /// it does not, the top is popped. With a single menu, the world tile popup is stepped back or
  /// hidden first; otherwise a quit confirmation is shown.
  /// </summary>
  public override void UpdateAndroidBackKey()
  {
    if(instance == null)
      return;
    if (UnityEngine.RuntimePlatform.Android != UnityEngine.Application.platform)
      return;
      
    if (bNetBlock)
      return;
     
	if(!FTEMgr.isCurrentCompleteFTE())
		return;
    
    if (this.state != MENUSTATE.Show)
      return;
    
    if(ErrorMgr.instance().IsShow())
      return;
    
    Menu top = Top();
    int stackLength = menuStack.length;

    if( stackLength > 1 && curMenu != null ) 
    {
        if( !top.OnBackButton() )
          PopMenu(String.Empty);
    }
    else if( stackLength > 0  && curMenu != null) 
    {   
        {
             TileInfoPopUp tileInfoPopUp  = GameMain.instance().GetTileInfoPopup();
          
            //skip processing TileInfoPopUp when in not world scence
            if( GameMain.instance().getScenceLevel() == GameMain.WORLD_SCENCE_LEVEL 
                    && tileInfoPopUp != null 
                    && tileInfoPopUp.IsDisplaying() )
            {
                if( tileInfoPopUp.getmyNacigator() != null 
                        && tileInfoPopUp.getmyNacigator().NCStack.length > 1 )
                    tileInfoPopUp.getmyNacigator().pop();
                else
                GameMain.instance().hideTileInfoPopup();
        
            }
            else{
//              quit game	        
				
                if("MaintainanceChatMenu"== (top as Menu).menuName){
                	((Menu)top).OnBackButton();
                	return;
                }
		        // Configures the cached confirm dialog; PushConfirmDialog below pushes this same
		        // instance, so the layout applies.
		        ConfirmDialog dialog=instance.getConfirmDialog();
                dialog.setDefaultButtonText();
                String content=Datas.getArString("MessagesModal.QuitVerify");
                String title=string.Empty;
                dialog.setLayout(580, 320);
                dialog.setContentRect(70, 80, 0, 100);
                
                dialog.SetCancelAble(true);
        	    instance.PushConfirmDialog(content,title,new CompilerGenerated.NoArgHandler(Quit),null);
            }
        }
    }
  }
  
  void Quit(){
  	UnityEngine.Application.Quit();
  }
  
  /// <summary>
  /// Runs once per GUI event. Only Repaint events draw the stack, and other events are dropped
  /// while animating or network-blocked, so input cannot reach menus mid-transition. Deferred
  /// OnPopOver calls are flushed here before drawing.
  /// </summary>
  public override void OnGUI ()
  {
    UnityEngine.GUI.depth = 1;
    this.backTime += UnityEngine.Time.deltaTime;
   
   	if(UnityEngine.RuntimePlatform.Android == UnityEngine.Application.platform &&
       UnityEngine.Input.GetKeyDown(UnityEngine.KeyCode.Escape) &&
       this.backTime >= 0.2f)
    {
        UpdateAndroidBackKey();
        this.backTime = 0;
    }
   
    foreach( Menu _menu in m_needOnPopOverMenu )
    {
      _menu.OnPopOver();
    }
    m_needOnPopOverMenu.Clear();
		
    if( this.curTransition != null && this.curTransition.IsFin() )
        GestureManager.Instance().Draw();
    
    KBN._Global.setGUIMatrix();
    if(instance == null)
    {
    	if(UnityEngine.Event.current.type == UnityEngine.EventType.Repaint){	
			((Menu)this.MainChrom).SetVisible(true);
			this.MainChrom.Draw();	
		}
        return;
    }
    
    if(this.state != MENUSTATE.Show || this.bNetBlock)
      if(UnityEngine.Event.current.type != UnityEngine.EventType.Repaint)
        return;
    
    UnityEngine.GUI.skin = this.mySkin;
    
    // Walks down from the top to the nearest menu with CanBeBottom set, so menus hidden beneath it
    // are not drawn. Example: for [Main, A(CanBeBottom), B], drawing starts at A, then B is drawn
    // as the top.
    int startIndex = this.menuStack.length - 1;
    while(startIndex >= 0)
    {
      if(UnityEngine.Event.current.type == UnityEngine.EventType.Repaint)
      {
        if((this.menuStack[startIndex] as Menu) == null) 
        {
            --startIndex;
            continue;
        }
      
        if((this.menuStack[startIndex] as Menu).CanBeBottom) 
        {
            break;
        }
      }
      --startIndex;
    }
    
    if(startIndex < 0)
      startIndex = 0;
    
    // Draws everything below the top; the top is drawn separately so tutorial and error rules can
    // filter its events.
    for(int cnt = startIndex; cnt < this.menuStack.length - 1; ++cnt )
    {
        if(UnityEngine.Event.current.type == UnityEngine.EventType.Repaint)
            (this.menuStack[cnt] as Menu).Draw();
    }
    
   // MenuMgr draw last menu only.
  if( this.menuStack.length > 0 )
   {
   	if(UnityEngine.Event.current.type != UnityEngine.EventType.Repaint &&
   		NewFteMgr.Instance().IsForbidMenuEvent)
   	;	// not draw anything if this fte forbid's others event.
	else if(((!FTEMgr.getInstance().isForbiddenMenuMgrEvent&& (!(bool)ErrorMgr.instance().IsShowError())))
						||UnityEngine.Event.current.type ==UnityEngine.EventType.Repaint
						||(FTEMgr.getInstance().isForbiddenMenuMgrEvent
						&& PopupMgr.getInstance().getMaintanceFlag()))
		(this.menuStack[this.menuStack.length -1] as Menu).Draw();
   }
    
    
    
    // The menu animating out is drawn above the stack, followed by the network overlay, messages
    // and tutorial layers, in that order.
    if(this.popMenu)
      this.popMenu.Draw();
    
    
    if(this.bNetBlock)
      ((Menu)this.netConnectMenu).Draw();
   if(this.scenceMessage)
       this.scenceMessage.Draw();
    if(this.floatMessage)
     this.floatMessage.Draw();
	if(instance&&!PopupMgr.getInstance().getMaintanceFlag()){         
        FTEMgr.getInstance().Draw();
	}
     if(NewFteMgr.Instance() != null && !NewFteMgr.Instance().IsAllFteCompleted)	
		NewFteMgr.Instance().Draw();
  }

  /// <summary>
  /// Moves the transition animation forward. When a push finishes, the state returns to Show, the
  /// new top gets PushDone, OnPushOver and the OnPushOver delegates. When a pop finishes, the
  /// popped menu gets OnPopOver and its delegates and is unloaded. In Show, only the top menu gets
  /// FixedUpdate.
  /// </summary>
  public override void FixedUpdate() {
    if(instance == null)
		return;
    if(this.state == MENUSTATE.FadeIn){
      this.curTransition.FadeinUpdate();
      if(this.curTransition.IsFin()){
        this.state = MENUSTATE.Show;
        this.passTime = 0;
        this.frame = 0;
        
        Menu pushMenu = menuStack[menuStack.length-1] as Menu;
        pushMenu.PushDone();
            
        pushMenu.OnPushOver();
        
        UnityScript.Lang.Array methodArray = menuActionDelegates["OnPushOver"] as UnityScript.Lang.Array;
        if(methodArray != null)
        foreach(ICallable method in methodArray)
        {
          method.Call(new System.Object[]{pushMenu});
        }
            }
    }
    else if(this.state == MENUSTATE.FadeOut){
      this.curTransition.FadeoutUpdate();
      if(this.curTransition.IsFin()){
        this.popMenu.OnPopOver();
        
        UnityScript.Lang.Array methodArray = menuActionDelegates["OnPopOver"] as UnityScript.Lang.Array;
        if(methodArray != null)
        foreach(ICallable method in methodArray)
        {
          method.Call(new System.Object[]{popMenu});
        }
        this.state = MENUSTATE.Show;        
        unloadMenu(popMenu);
        this.popMenu = null;
        this.passTime = 0;
        this.frame = 0;
      }
    }
    else if(this.state == MENUSTATE.Show){
    	if(this.menuStack.length > 0)
   			(this.menuStack[this.menuStack.length - 1] as Menu).FixedUpdate();
   	}
   	
   	floatMessage.FixedUpdate();
   	if(scenceMessage)scenceMessage.FixedUpdate();
   	
    if(FTEMgr.getInstance() != null)
	      FTEMgr.getInstance().FixedUpdate();
  }
  
  
  public override void OnStartBuild(QueueItem qItem){
   this.MainChrom.AddBuildProgress(qItem);
  }
  
  public override void OnStartMarch(QueueItem qItem){
   this.MainChrom.addMarchProgress(qItem);
  }
  
  public override void OnAddConqueredWild( QueueItem qItem ) {
    this.MainChrom.AddConqueredWild( qItem );
  }
  
  public override void onResearch( QueueItem qItem ){
    this.MainChrom.addBuildProgress(qItem);
  }
  
  /// <summary>
  /// Only acts when the barrack or wall menu is current; both switch to the training list and send
  /// a Train notification, in different orders.
  /// </summary>
  public override void OnTrain(){
    if(this.curMenu == this.menuArray["BarrackMenu"]){
      (this.menuArray["BarrackMenu"] as BarrackMenu).SwitchToTrainList();
      this.sendNotification(Constant.Notice.Train, null);
	}
	else if(this.curMenu == this.menuArray["WallMenu"])
	{
		this.sendNotification(Constant.Notice.Train, null);
		(this.menuArray["WallMenu"] as WallMenu).SwitchToTrainList();
	}
  }
  
  public override void UpdateTrainProgress() {
    this.MainChrom.AddTrainProgress();
  }
  
  public override void OnDismiss(){
    if(this.curMenu == this.menuArray["BarrackMenu"]){
      (this.menuArray["BarrackMenu"] as BarrackMenu).OnDismissOk();
    }
  }
  
  public override int GetStackLength(){
  	return this.menuStack.length;
  }
  
  /// <summary>
  /// Map touches are allowed only in Show, with at most one stacked menu, no network block, no
  /// error shown and the tutorial allowing content touch.
  /// </summary>
  public override bool CanTouchMap(){
    return this.state == MENUSTATE.Show && this.menuStack.length <=1 
      && !this.bNetBlock && !(bool)ErrorMgr.instance().IsShowError() && FTEMgr.getInstance().isAllowContentTouch;
  }
  
  public override void UpdateData(){
    for(int indx = 0; indx < menuStack.length ; indx++){
      (menuStack[indx] as Menu).UpdateData();
    }
  }
  
  /// <summary>
  /// Wraps the values as {"type", "body"} so every stacked menu gets the same Hashtable shape.
  /// </summary>
  public override void sendNotification(String type, Object body)
  {
		sendNotification(new Hashtable{
		{"type", type},
	  {"body", body}
	});
  }
  
  /// <summary>
  /// Delivers the note to every stacked menu from bottom to top, including ones hidden under the
  /// top.
  /// </summary>
  public override void sendNotification(Object note){
    Menu m = null;
    // to all menu
    for(int indx = 0; indx <menuStack.length; indx++){
      m = menuStack[indx] as Menu;
      m.handleNotification(note as Hashtable);
    }
  }
  
  public override void PushMessage(String msg,UnityEngine.Rect position){
    floatMessage.StartShow(msg, position, 2f);
  }
  
  /// <summary>
  /// Uses a fixed 640x160 band starting at y=800 and shows the message for 2 seconds.
  /// </summary>
  public override void PushMessage(String msg){
    UnityEngine.Rect position = new UnityEngine.Rect(0, 800, 640, 160);
    floatMessage.StartShow(msg, position, 2f);
  }
  
  public override void PushMessage(String msg, float showTime, bool showImage)
  {
    UnityEngine.Rect position = new UnityEngine.Rect(0, 800, 640, 160);
   floatMessage.StartShow(msg, position, showTime, showImage);
  }
  
  public override void PushMessage(String msg,  UnityEngine.Rect startPosition,  UnityEngine.Rect endPosition){
   floatMessage.StartShow(msg, startPosition, endPosition, 2f, false, true);
  }
  
	public override void PushScenceMessage(String msg, UnityEngine.Rect startPosition, UnityEngine.Rect endPosition){
   		scenceMessage.StartShow(msg, startPosition, endPosition, 2f, false, true);
  }
  
  /// <summary>
  /// Closes the chat bar when this manager is destroyed.
  /// </summary>
  public override void OnDestroy ()
	{
		KChatBarMgr.closeChatBar();
  }
}
