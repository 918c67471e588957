/*
 * Shows a row in the world list with the world's name, player, date and population level, and
 * moves the client to that world with a signup request followed by a game restart. Also holds a
 * background menu drawn with a tint, and a popup wrapper that draws a faded background and passes
 * menu lifecycle calls to an inner menu. PopupMgr is a singleton that reads flags from server seed
 * data in checkPointOfSeed and builds PopupInfor records. It opens ban, maintenance and hard
 * update windows at once, and queues normal update and message popups for update() to open one at
 * a time while no window is current. Each window type is a BaseTemplate subclass stored in
 * windowHash under its type string, and close paths clear the current record so the next queued
 * popup can open.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class WorldItem : ListItem {
	
	public Label playerName;
	public Label time;
	
	/// <summary>
	/// SetRowData assigns this from the row data, and ReturnWorld, EnterNewWorld and SwitchWorldOk
	/// all read worldId from it, so those handlers need SetRowData to have run first.
	/// </summary>
	public WorldInfo worldInfo ;  // this will be set by menu

	
	//the current world map
	public Label curWorld;
	/// <summary>
	/// Set in SetRowData; Draw uses it to choose between the select button and the current-world
	/// label with its icon, and UpdateData refreshes the player name only when it is true.
	/// </summary>
	private bool bCurWorld = false;

	public ToggleButton toggle;

	public Label seperateLine;

	///Capacity of the world in; 
	///0 = Low, 1Median , 2 = High
	public Label population;

	public Label capactityPre;  //the capacity prefix text for the population label



	public Label lbManHere;

	/// <summary>
	/// Initializes only these labels; lbManHere is initialized in SetRowData instead.
	/// </summary>
	public override void Init()
	{
		btnSelect.Init ();
		capactityPre.Init ();
		title.Init ();
		curWorld.Init ();
		population.Init ();
	}
	
	//if WorldInfo's return value is not null, 
	//then the current world map is a valid return world.
	//else, this is a new world
	public override void SetRowData( object data ){


		//get the instance of TextureMgr
		TextureMgr texMgr = TextureMgr.instance();
		
		// The data must be a WorldInfo, because the lines below read its fields directly.
		worldInfo = data as WorldInfo;
		title.SetFont(FontSize._24,FontType.MYRIADPRO);

		title.txt = worldInfo.worldName;
		playerName.txt = worldInfo.playerName;
		time.txt = worldInfo.worldDate;

		//compare with the global Datas's key:worldid
		if(worldInfo.worldId == Datas.instance().worldid() ){
			// A row is the current world when its id equals the id held by Datas; Draw then hides
			// the select button for that row.
			bCurWorld = true;
		}
		else{
			bCurWorld = false;
		}

		curWorld.txt = Datas.getArString("Common.CurrentWorld");
		capactityPre.txt = Datas.getArString("ChangWorld.Capacity") +":";
		capactityPre.SetFont(FontSize._20,FontType.MYRIADPROBOLD);

		// A non-null player name gives the Return caption and a null one gives Create, but both
		// captions lead to the same ReturnWorld handler.
		if(worldInfo.playerName != null ){
			btnSelect.txt = Datas.getArString("Common.Return");
		}
		else
		{
			btnSelect.txt = Datas.getArString("Common.Create");	
		}
		btnSelect.OnClick = this.ReturnWorld;
		
		icon.mystyle.normal.background = texMgr.LoadTexture("w_51_4_1",TextureType.MAP);


		lbManHere.Init();
		lbManHere.mystyle.normal.background = texMgr.LoadTexture("Landmarks",TextureType.DECORATION);



		// Levels 0, 1 and 2 map to low, median and high text and colors; any other value leaves
		// the label's text and color as they were.
		int popLevel = worldInfo.population;

		

		if(popLevel == 0) {
			population.txt = Datas.getArString("ChangWorld.CapacityLow");
			population.SetNormalTxtColor(FontColor.Font_C_1_Y);
		} else if(popLevel == 1) {
			population.txt = Datas.getArString("ChangWorld.CapacityMedian");
			population.SetNormalTxtColor(FontColor.RED); 
		} else if(popLevel == 2) {
			population.txt = Datas.getArString("ChangWorld.CapacityHigh");
			population.SetNormalTxtColor(FontColor.Font_C_1_R);
		}

		// Places the population value 5 pixels after the prefix text, so a prefix at x 10 with
		// width 80 puts it at x 95.
		float newPopX = capactityPre.rect.x + capactityPre.GetWidth() + 5; //the new X position of the entry



		population.rect.x = newPopX;
	}
	
	public override int Draw()
	{
		// Child rects are drawn relative to this row's rect while the group is open, and EndGroup
		// must match it.
		GUI.BeginGroup(rect);
		icon.Draw();

		capactityPre.Draw();
		population.Draw();
		title.Draw();
		playerName.Draw();
		time.Draw();
		seperateLine.Draw();
		if(!bCurWorld){
			btnSelect.Draw();
		}
		else{
			curWorld.Draw();
			lbManHere.Draw();
		}
		GUI.EndGroup();
		return -1;
	}
	

	//update the world Item data
	public override void UpdateData()
	{
		// Reads the name from the seed's players table under the key "u" followed by the tvuid,
		// e.g. "u42", so that entry must exist in the seed for the current world.
		if(bCurWorld)
			playerName.txt = (string)GameMain.instance().getSeed()["players"]["u"+Datas.instance().tvuid()]["n"].Value ;
	}


	private void ReturnWorld(object param)
	{		
		// A non-test world signs up at once; a test world first shows a confirmation dialog, and
		// the signup runs only from its confirm handler.
		if(!worldInfo.isTest)
		{
		UnityNet.signup(this.worldInfo.worldId, SwitchWorldOk, null);
		}
		else
		{
			ConfirmDialog cd = MenuMgr.instance.getConfirmDialog();
			cd.setLayout( 600, 460 );
			cd.setTitleY( 40 );
			cd.setContentRect( 70,140, 0, 460 );
			cd.setDefaultButtonText();
			
			string strMessage = Datas.getArString("SpeciallWorld.Entrance_Desc"); // in arstring instance
			string strTitle = Datas.getArString("SpeciallWorld.Entrance_Title");
			// The cancel handler is null, so dismissing the dialog makes no request.
			MenuMgr.instance.PushConfirmDialog(strMessage, strTitle, new CompilerGenerated.NoArgHandler(delegate(){
					UnityNet.signup(this.worldInfo.worldId, SwitchWorldOk, null);
			        }), null);
		}
	}
	
	/// <summary>
	/// Makes the same signup request as ReturnWorld without the test-world confirmation.
	/// </summary>
	private void EnterNewWorld(object param)
	{
		UnityNet.signup(this.worldInfo.worldId, SwitchWorldOk, null);
	}

	/// <summary>
	/// The new world id is stored in Datas before restartGame is called.
	/// </summary>
	private void SwitchWorldOk()
	{
		Datas.instance().setWorldid(this.worldInfo.worldId);
		GameMain.instance().restartGame();
	}
}

/// ////////////////////////////////////////////////////////
/// 
/// 
/// BG menu
/// 
/// ////////////////////////////////////////////////////////
[System.Serializable]
public class BGMenu : Menu {
	public Label bgLabel;

	public override void Init()
	{
		bgLabel.Init();
	}
	public override int Draw()
	{
		// Saves GUI.color, tints the label with m_color, then restores it so GUI drawing after
		// this menu is not tinted.
		Color c = GUI.color;
		GUI.color = m_color;
		
		bgLabel.Draw();
		
		GUI.color = c;
		
		return 0;
	}
}

/// ////////////////////////////////////////////////////////
/// 
/// 
/// Pop Up menu
/// 
/// ////////////////////////////////////////////////////////
[System.Serializable]
public class PopMenuComponent : Menu
{
	public Menu bgMenu;
	public Menu popMenu;

	/// <summary>
	/// Gives the background a fade transition that ends at alpha 0.4; popMenu is not initialized
	/// here and is supplied through the field or SetPopMenu.
	/// </summary>
	public override void Init()
	{
		bgMenu.Init();
		Transition_Fade ft = new Transition_Fade();

		ft.SetFadeObject(bgMenu);
		ft.SetEndAlpha(0.4f);
		bgMenu.transition = ft;
	}
	
	/// <summary>
	/// Handles a view notification
	/// </summary>
	/// <param name="type">
	/// The type of notification.
	/// </param>
	/// <param name="body">
	/// the body of the notification.
	/// </param>
	public override void handleNotification(string type, object body)
	{
		// Notifications go only to the inner menu, so popMenu must be set before any arrive.
		popMenu.handleNotification(type,body);
	}

	public override int Draw()
	{
		// The background is drawn first so the popup appears over it; Draw, like Update, calls
		// popMenu without a null check.
		bgMenu.Draw ();
		popMenu.Draw();

		return 0;
	}

	public override void  Update (){
		
		bgMenu.Update();

		popMenu.Update();

	}
	
	public override void  FixedUpdate (){
		if ( popMenu != null )
			popMenu.FixedUpdate();
	}
	
	public virtual void  SetPopMenu ( Menu _menu ){
		popMenu = _menu;		
	}

	public virtual Menu GetPopMenu (){
		return popMenu;		
	}

	public override void OnPush (object param){
		if ( popMenu != null)
			popMenu.OnPush( param );
	}

	public override void OnPop (){
		if ( popMenu != null )
			popMenu.OnPop();
	}

	/// <summary>
	/// Passes the event to the inner menu, then destroys this wrapper through TryDestroy.
	/// </summary>
	public override void OnPopOver (){
		if ( popMenu != null)
			popMenu.OnPopOver();
		UIObject.TryDestroy(this);
	}
	
	/// <summary>
	/// Sets the visible.
	/// </summary>
	/// <param name="_isVisible">
	/// A <see cref="System.Boolean"/>
	/// </param>
	public override void SetVisible(bool _isVisible){
		// The background is always updated, and the inner menu only when it is set.
		bgMenu.SetVisible(_isVisible);
		if(popMenu != null)
			popMenu.SetVisible(_isVisible);
	}
	
	/// <summary>
	/// Sets the disabled.
	/// </summary>
	/// <param name="_isDisabled">
	/// A <see cref="System.Boolean"/>
	/// </param>
	public override void SetDisabled(bool _isDisabled){
		bgMenu.SetDisabled(_isDisabled);
		if(popMenu != null)
			popMenu.SetDisabled(_isDisabled);
		
	}

}

/// <summary>
/// Fields filled depend on the type: URL and version for updates, id and message for broadcasts,
/// endTime for ban and maintenance; priority is PRIORITY_1 or PRIORITY_2.
/// </summary>
[System.Serializable]
public class PopupInfor
{
	public int id ;
	public string type;
	public int priority ;
	public string message;
	public string title;
	public string URL;
	public long endTime;
	public string version;
	public bool isRepeat;
}

[System.Serializable]
public class PopupMgr
{
	/// <summary>
	/// These type strings are the keys of windowHash and the "type" values matched in
	/// parseDataFromServer.
	/// </summary>
	public static string BAN_USER = "banuser";
	public static string MAINTENCE = "maintenance";
	public static string NORMAL_UPDATE = "normalupdate";
	public static string HARD_UPDATE = "hardupdate";
	public static string MESSAGE = "1";
	

	public static int PRIORITY_1 = 1;
	public static int PRIORITY_2 = 2;
	
	/// <summary>
	/// Keys read from the seed in checkPointOfSeed.
	/// </summary>
	private string POINT_BANUSER = "banned";
	private string POINT_MAINTENCE = "maintence";
	private string POINT_MESSAGE = "broadcast";
	private string POINT_UPGRADE_VERSION = "version";
	private string POINT_UPGRADE_URL = "url";
	private string POINT_UPGRADE_FLAG = "upgrade_flag";
	
	public static string REQUEST_GAME_VERSION = "requestGameVersion";
	public static string REQUEST_MESSAGE_ID = "requestMessageId";

	/// <summary>
	/// Compared against the seed's upgrade_flag; UPDATE_STATE_IGNORE keeps its default value of 0.
	/// </summary>
	public static int UPDATE_STATE_FORCE = 2;
	public static int UPDATE_STATE_MAY = 1;
	public static int UPDATE_STATE_IGNORE ;
	
	
	private static PopupMgr instance;
	
	
	/// <summary>
	/// While non-null, update() opens nothing from the queue; forceCloseCurWindow and
	/// clearCurPopInfor set it back to null.
	/// </summary>
	private PopupInfor curWindowInfor; 
	private int curWindowPriority;
	
	/// <summary>
	/// First-in first-out queue, filled by push and drained by Shift in update(); it holds normal
	/// update and message popups.
	/// </summary>
	private UnityScript.Lang.Array popupStack; //priority 1
			
	private int localMessageID;
		
	private bool hasPriority1Mes ;
	private bool hasPriority2Mes ;
	
	private Hashtable windowHash; 
	
	
	private Hashtable popupInforHash;
	
	
	
	/// <summary>
	/// Gate checked by openWindow; checkPointOfSeed closes it and clearCurPopInfor reopens it.
	/// </summary>
	private bool m_bCanOpen;
	private bool m_bMaintanceFlag;
	
	/// <summary>
	/// Set true when a ban or hard update is parsed, and no method sets it false again, so it stays
	/// true for the life of the singleton.
	/// </summary>
	private bool _isLockScreen;
	
	public virtual bool isLockScreen {
		get{
			return _isLockScreen;
		}
	}

	
	
	/// <summary>
	/// Loads the last message id saved in PlayerPrefs and registers one window template for each of
	/// the five type strings.
	/// </summary>
	private PopupMgr ()
	{	
		m_bCanOpen = true;
		
		popupStack = new UnityScript.Lang.Array();
		
		hasPriority1Mes = false;
		hasPriority2Mes = false;
		
		curWindowPriority = 0;//initilze window priority
		
		_isLockScreen = false;
		
		localMessageID = loadMesId ();
		hasShowNormalUpdateMenu = false;
	
		windowHash = new Hashtable();		
		windowHash.Add( BAN_USER ,new BanUser());
		windowHash.Add( MAINTENCE , new Maintenance());
		windowHash.Add( HARD_UPDATE , new HardUpdate());
		windowHash.Add( NORMAL_UPDATE , new NormalUpdate());
		windowHash.Add( MESSAGE , new PopupMessage() );
	}
	
	/// <summary>
	/// return the instance
	/// </summary>
	/// <returns>
	/// A <see cref="PopupMgr"/>
	/// </returns>
	public static PopupMgr getInstance()
	{	
		if ( instance == null )
			instance = new PopupMgr();
		return instance;
	}
	
	private void openWindow( PopupInfor infor)
	{
		
		// When the gate is closed nothing is shown, but callers have already set curWindowInfor,
		// so update() opens no queued popup until that record is cleared.
		if ( m_bCanOpen  )
		{
			// infor.type must be one of the five keys registered in the constructor.
			BaseTemplate tmplt = windowHash[ infor.type ] as BaseTemplate;
			tmplt.openWindow( infor );
		}		
	}
	
	/// <summary>
	/// Calls the template's closeWindow and clears the current record so update() can open the next
	/// queued popup; the gate is left as it is.
	/// </summary>
	public virtual void forceCloseCurWindow()
	{
		if ( curWindowInfor == null )
			return ;
			
		BaseTemplate tmplt =(BaseTemplate) windowHash[ curWindowInfor.type] ;
			
		tmplt.closeWindow();
		
		curWindowInfor = null;
		
	}
	/// <summary>
	///  parse data from server
	/// </summary>
	/// <param name="_data">
	/// A <see cref="HashObject"/>
	/// </param>
	/// <returns>
	/// A <see cref="PopupInfor"/>
	/// </returns>
	private PopupInfor parseDataFromServer( HashObject _data )
	{	
		

			
			// Builds a record from the "type" field; an unmatched type returns null. Ban and hard
			// update also set the screen lock flag.
			HashObject info = _data;
			
			PopupInfor infor = null;					
			
			if ( info["type"].Value as string == NORMAL_UPDATE )
			{
				infor = new PopupInfor();
				infor.type = NORMAL_UPDATE;
				infor.URL = (string)info["url"].Value;
				infor.version = (string)info["version"].Value;
				infor.priority = PRIORITY_2;
			}
			else if ( info["type"].Value as string == HARD_UPDATE )
			{
			
				_isLockScreen = true;
				infor = new PopupInfor();
				
				infor.type = HARD_UPDATE;
				infor.URL = (string)info["url"].Value;
				infor.version = (string)info["version"].Value;
				
				infor.priority = PRIORITY_1;
				
			}
			else if ( info["type"].Value as string == MESSAGE )
			{
				infor = new PopupInfor();
				infor.id = _Global.INT32(info["messageId"]);
				infor.type = MESSAGE;
				infor.message = (string)info["message"].Value;
				infor.priority = PRIORITY_2;
			}
			else if ( info["type"].Value as string == BAN_USER )
			{
				_isLockScreen = true;
				infor = new PopupInfor();
				infor.type = BAN_USER;
				// checkPointOfSeed stores endtime as a string, which INT64 converts back to a
				// number.
				infor.endTime = _Global.INT64(info["endtime"]);
				infor.priority = PRIORITY_1;
			}
			else if ( info["type"].Value as string == MAINTENCE )
			{
				infor = new PopupInfor();
				infor.type = MAINTENCE;
				infor.endTime = _Global.INT64(info["endtime"]);
				infor.priority = PRIORITY_1;
				
			}
		
		return infor;
	}
	
	public virtual void update()
	{
		
			// Opens at most one queued popup per call, and only when no window is current.
			if ( popupStack.length > 0 && curWindowInfor == null )
			{
				curWindowInfor = popupStack.Shift() as PopupInfor;
				
				openWindow( curWindowInfor );
			}
		 
	}
	
	public static int loadMesId()
	{
		// A missing key gives an empty string and keeps id at 0; a value that fails to convert is
		// also swallowed as 0.
		string strID = PlayerPrefs.GetString( REQUEST_MESSAGE_ID );
		
		int id = 0;
		try
		{	
			if ( strID != string.Empty )
				id = _Global.INT32(strID);
			
		}catch( System.Exception )
		{
			
		}
		
		return id;
	}
	
	public static void saveMesId( int id )
	{
		// Stored as a string so loadMesId can read it back with GetString.
		PlayerPrefs.SetString( REQUEST_MESSAGE_ID, id + string.Empty);
	}

	/// <summary>
	/// Reopens the gate and allows the normal update prompt to be shown again.
	/// </summary>
	public virtual void clearCurPopInfor()
	{
		curWindowInfor = null;
		m_bCanOpen = true;
		hasShowNormalUpdateMenu = false;
	}
	
	
	/// <summary>
	/// Check Seed's point
	/// </summary>
	/// <param name="url">
	/// A <see cref="System.String"/>
	/// </param>
	/// <param name="seed">
	/// A <see cref="HashObject"/>
	/// </param>
	/// <returns>
	/// A <see cref="System.Boolean"/> true for terminate the current call, false for otherwise
	/// </returns>
	
	
	
	private bool hasShowNormalUpdateMenu;
	/// <summary>
	/// Returns true once a ban, maintenance or hard update window has been opened, telling the
	/// caller to stop handling the current call; otherwise it may queue popups and returns false.
	/// </summary>
	public virtual bool checkPointOfSeed( string url, HashObject seed ){
		
		
		// The gate is checked before the branch below closes the current window, so while a
		// priority 1 window is current, a new ban or maintenance seed replaces the record but
		// cannot open a window.
		if ( curWindowInfor != null && curWindowInfor.priority == PRIORITY_1 )
			m_bCanOpen = false;
		
		if ( m_bMaintanceFlag )
			m_bCanOpen = false;
		
		HashObject info = null;
		
		// Ban and maintenance take precedence: the queue is emptied and the current window closed,
		// and version and message checks are skipped.
		if (seed[ POINT_BANUSER ] != null || seed[MAINTENCE] != null )
		{
				
	
			//clear the normal priority 2  popupWindow
			popupStack.clear();			
			forceCloseCurWindow();
			
			
			if ( seed[POINT_BANUSER] != null  )
			{
				Boo.Lang.Hash hashObj = new Boo.Lang.Hash();
				hashObj.Add( "type", BAN_USER );
				// Appending an empty string turns the seed value into a string for the endtime
				// entry.
				hashObj.Add( "endtime", seed[ POINT_BANUSER].Value + string.Empty  );//time is a unix timestamp
				
				info = new HashObject( hashObj );
				
				curWindowInfor = parseDataFromServer( info );

			}
			else
			{
					
				// Keeps the gate closed on every later call until setMaintanceFlag(false) is
				// called.
				m_bMaintanceFlag = true;					
				
				Boo.Lang.Hash hashObj = new Boo.Lang.Hash();
				hashObj.Add( "type", MAINTENCE );
				hashObj.Add( "endtime", seed[ MAINTENCE ].Value + string.Empty  );
				
				info = new HashObject( hashObj );
					
				curWindowInfor = parseDataFromServer( info );


				// The first entry of the worldid list goes to MaintenanceChat.
				if (seed["worldid"] != null)
				{
					
					HashObject ids  = seed["worldid"];
					
					int worldId = _Global.INT32(ids[ _Global.ap + 0]);
					
					MaintenanceChat.getInstance().setWorldId( worldId );
				}
				
				
			}
			

			
			openWindow ( curWindowInfor );

			return true;
		}
		else 
		{
			//check version
			int updateFlag = seed[ POINT_UPGRADE_FLAG ] == null ? 0 : _Global.INT32(seed[ POINT_UPGRADE_FLAG ]);
			
			// A missing upgrade_flag counts as 0, so no update prompt is built.
			if ( updateFlag >= 1)
			{
				string url2 = (string)seed[ POINT_UPGRADE_URL].Value;
				string version = (string)seed[POINT_UPGRADE_VERSION].Value;
				
				
				// A forced update empties the queue and closes the current window before opening
				// the hard update window directly.
				if (updateFlag == UPDATE_STATE_FORCE )
				{
					popupStack.clear();
					forceCloseCurWindow();
					
					
					Boo.Lang.Hash hashObj = new Boo.Lang.Hash();
					hashObj.Add( "type", HARD_UPDATE );
					hashObj.Add( "version", version );
					hashObj.Add( "url", url2 );
					
					info = new HashObject( hashObj );
					
					curWindowInfor =parseDataFromServer( info );
					
					openWindow( curWindowInfor );

					return true;
				}
				else if ( updateFlag == UPDATE_STATE_MAY && !hasShowNormalUpdateMenu)
				{
					// add the getServerTime check 
					if (url.EndsWith("getServerTime.php"))
						return false;
					// getServerTime.php responses return false above before this flag is set, so
					// they neither queue the prompt nor use up its one showing.
					hasShowNormalUpdateMenu = true;
					Boo.Lang.Hash hashObj = new Boo.Lang.Hash();
					hashObj.Add( "type", NORMAL_UPDATE );
					hashObj.Add( "version", version );
					hashObj.Add( "url", url2 );
					
					info = new HashObject( hashObj );
					
					popupStack.push( parseDataFromServer( info ));				

				}
						
			}
			
			// A fetch is made only when the seed's id is nonzero and differs from the stored one:
			// stored 5 and seed 7 fetches, while seed 5 or 0 does not.
			if ( seed[ POINT_MESSAGE ] != null )
			{
				
				int identifier = _Global.INT32(seed[ POINT_MESSAGE]);
				
				if ( localMessageID != identifier && identifier != 0 )
					getMessage();
				
			}
			
		}
		
		return false;
		 
		
	}
	
	private void getMessage()
	{
		// Runs asynchronously; the message is looked up by its id as a string key, and the id is
		// saved before the popup is queued so the same broadcast is not requested again. Its type
		// comes from the message's own "type" field.
		UnityNet.reqPopupMessage( null, delegate( HashObject result ){
				
				
				if ( Boo.Lang.Runtime.RuntimeServices.ToBool( result[ "ok"].Value ) )
				{
					int id = _Global.INT32(result["messageId"]);
					HashObject message = result["message"][ id + string.Empty];
					if ( message != null )
					{
						
						localMessageID = id;
						saveMesId( localMessageID );
						PopupInfor infor = parseDataFromServer( message );
						
						
						popupStack.push( infor );
					}
					
				}
			
		}, null);
	}
		
	/// <summary>
	/// The only way to clear the maintenance flag from outside.
	/// </summary>
	public virtual void setMaintanceFlag(bool bMaintance)
	{
		m_bMaintanceFlag = bMaintance;
	}
	
	public virtual bool getMaintanceFlag()
	{
		return m_bMaintanceFlag;
	}
	
}

[System.Serializable]
public class BanUser : BaseTemplate
{
	/// <summary>
	/// Shows a locked error dialog that runs until endTime, and its action restarts the game.
	/// </summary>
	public override void openWindow( PopupInfor _infor )
	{
		base.openWindow(_infor);
		
		ErrorMgr.instance().ForcePushError( string.Empty, Datas.getArString("PopUpInfor.BannedUser")
			);
		ErrorMgr.instance().m_errorDialog.setAction( string.Empty ,  callBack );
		ErrorMgr.instance().m_errorDialog.lockScreen( true, infor.endTime);
	}
	
	private void callBack() {
		GameMain.instance().restartGame();
	}
	
	public override void closeWindow()
	{
		
	}
}

[System.Serializable]
public class BaseTemplate
{
	
	protected PopupInfor infor ;
	
	protected Datas arStrings;
	
	/// <summary>
	/// Stores the record for the subclasses' button handlers and fetches the Datas instance once.
	/// </summary>
	public virtual void openWindow( PopupInfor _infor )
	{
		infor = _infor;
		
		if ( arStrings == null )
			arStrings = Datas.instance();
	}
	
	/// <summary>
	/// Does nothing by default; of the subclasses, only PopupMessage gives it a body.
	/// </summary>
	public virtual void closeWindow()
	{
		
	}
}



[System.Serializable]
public class HardUpdate : BaseTemplate
{
	/// <summary>
	/// The confirm button opens the update URL and the close button is hidden, so the dialog cannot
	/// be dismissed from here.
	/// </summary>
	public override void openWindow( PopupInfor _infor )
	{
		base.openWindow(_infor);
		
		ErrorMgr.instance().ForcePushError( string.Empty, Datas.getArString("PopUpInfor.HardUpdate")
			);
		ErrorMgr.instance().m_errorDialog.setAction( Datas.getArString("PopUpInfor.ButtonUpdate") , null );
		
		ErrorMgr.instance().m_errorDialog.btnConfirm.OnClick = new System.Action(updateHandle);
		ErrorMgr.instance().m_errorDialog.btnClose.SetVisible( false );
	}
	
	private void updateHandle()
	{
		Application.OpenURL( infor.URL );
	}
	public override void closeWindow()
	{
		
	}

}

[System.Serializable]
public class Maintenance : BaseTemplate
{
	/// <summary>
	/// The OK button runs MaintainanceChat instead of closing the window.
	/// </summary>
	public override void openWindow( PopupInfor _infor )
	{
		base.openWindow(_infor);
		
		ErrorMgr.instance().PushError(  string.Empty,
			Datas.getArString("MaintenanceChat.GoToChatPrompt")  
			,false,
			Datas.getArString("Common.OK_Button"),
			new CompilerGenerated.NoArgHandler(MaintainanceChat));

	}
	
	private void callBack() {
		GameMain.instance().restartGame();
	}

	
	private void MaintainanceChat()
	{
		// Clears the current record and reopens the gate before the chat menu is pushed.
		PopupMgr.getInstance().clearCurPopInfor();	
		
		MenuMgr.instance.PushMenu( "MaintainanceChatMenu", null ); 
	}
	
	public override void closeWindow()
	{
		
	}

}

[System.Serializable]
public class NormalUpdate : BaseTemplate
{
	/// <summary>
	/// Both buttons call forceCloseCurWindow, which lets update() open the next queued popup.
	/// </summary>
	public override void openWindow( PopupInfor _infor )
	{
		base.openWindow(_infor);
		
		ConfirmDialog cd = MenuMgr.instance.getConfirmDialog();
		
		cd.setLayout( 600, 320 );
		cd.setContentRect( 70,80, 0, 140 );
		cd.setButtonText(Datas.getArString("PopUpInfor.ButtonView") , Datas.getArString("PopUpInfor.ButtonIgnore")  );
		
		string strMessage = Datas.getArString("PopUpInfor.NormalUpdate");


		MenuMgr.getInstance()
			.PushConfirmDialog( strMessage, 
			                    string.Empty, 
			                    new CompilerGenerated.NoArgHandler(viewHandler),
			                    new CompilerGenerated.NoArgHandler(callBack),
			                   true );
		
		// Close is turned off, so the dialog ends only through View or Ignore.
		cd.SetCloseAble(false);
		
		
	}
	
	
	private void viewHandler()
	{
		
		Application.OpenURL( infor.URL );
		PopupMgr.getInstance().forceCloseCurWindow();
	}
	
	private void callBack()
	{
		PopupMgr.getInstance().forceCloseCurWindow();
	}
	
	public override void closeWindow()
	{
		
	}
}

[System.Serializable]
public class PopupMessage : BaseTemplate
{
	public override void openWindow( PopupInfor _infor )
	{
		base.openWindow(_infor);
		
		// Its callback calls forceCloseCurWindow, which in turn calls closeWindow and pops this
		// error dialog.
		ErrorMgr.instance().PushError( string.Empty, infor.message ,false, string.Empty , new CompilerGenerated.NoArgHandler(callBack) );
	}

	
	private void callBack()
	{		
		PopupMgr.getInstance().forceCloseCurWindow();
	}
	
	public override void closeWindow()
	{
		
		ErrorMgr.instance().PopError();
	}
}
