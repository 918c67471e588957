/*
 * Runs the maintenance chat screen. Init wires the widgets, header, backgrounds and an AndroidChat
 * bridge, and OnPush resets the layout and requests history at once. Update polls MaintenanceChat
 * every INTERVAL seconds; SuccessGetChat queues the returned entries in m_DataList, and Update
 * moves them into the scroll view one every 0.2 s, keeping at most 30 rows. On platforms other
 * than Android, setMoveSpeed and Hide start a stepwise slide of the input panel while the chat
 * view resizes, and resetBottomOriginalPos restores the resting layout. SendChat trims the text
 * and passes it to reqSendMaintenanceChat.
 */
using UnityEngine;
using System.Text;
using UnityScript.Lang;

[System.Serializable]
public class MaintainanceChatMenu : Menu {
	
	#region GUI Components
    public MenuHead clone_headMenu;
   	public MenuHead g_headMenu;

    public Button g_buttonSend;
	public InputBox g_messageTxt;
	public ListItem tempItem;
	public ScrollView chat_ScrollView;

	public Label g_bgMiddleBodyTop;
	public Label g_bgBottom;
	
	public Label inputImply;		
	
	public Label l_notice;
		
	public ComposedUIObj componentMove;
	
	#endregion

	#region setting
	int moveToYPosition;
	/// <summary>
	/// The chat view's resting height. resetBottomOriginalPos restores it, and GetViewHeight
	/// reports it to AndroidChat.
	/// </summary>
	static int VIEW_HEIGHT = 650;
	/// <summary>
	/// Pixels per slide step. setMoveSpeed sets it to keyboardHeight / maxStep, so 400 / 5 = 80,
	/// and on Android _Global.CalculateKeyboardSpeed supplies it.
	/// </summary>
	int moveSpeed = 0;
	int maxStep = 5;
	int OriginalYPosition = 0;
	int framePerMove = 2;
	
	/// <summary>
	/// isMoveComponent lets Update run the slide. isMoveUp picks the direction, and moveStep counts
	/// the steps taken, from 0 up to maxStep + 1.
	/// </summary>
	bool isMoveComponent = false;  
	bool isMoveUp = true;
	int moveStep = 0;
	
	/// <summary>
	/// Set only when an upward slide has finished. setMoveSpeed checks it so a repeated keyboard
	/// report does not restart the slide.
	/// </summary>
	bool componentMoveIsTop = false;
	
	/// <summary>
	/// The keyboard height from the previous setMoveSpeed call, used to work out how much the
	/// keyboard changed.
	/// </summary>
	private float keyboardViewHeight;	

	/// <summary>
	/// A FIFO of received chat entries waiting to become rows.
	/// </summary>
	Array m_DataList = new Array();
	int g_MessageMaxNum = 30;
	float m_TimeIntervalForGet;
	float m_TimeIntervalForAdd;
	/// <summary>
	/// Static, so every instance shares it, and each server reply overwrites it.
	/// </summary>
	static int INTERVAL = 10;

	AndroidChat androidChat;	
	#endregion
	
	public override void Init(){
		
		g_headMenu = (MenuHead)UnityEngine.Object.Instantiate( clone_headMenu );
		inputImply.Init();
		inputImply.txt = Datas.getArString("Common.MaxCharacters");
		
	    chat_ScrollView.Init();

	    // OnOutInputBox is static on InputBox, so this assignment replaces any handler set before
	    // it.
	    g_messageTxt.ActiveClick = new CompilerGenerated.NoArgHandler(handleClickText);
	    g_messageTxt.Guid = Constant.InputBoxGuid.MAINTAINANCECHAT_INPUT;
	    InputBox.OnOutInputBox = new CompilerGenerated.NoArgHandler(InputBoxKeyboard_OnOut);
	    g_messageTxt.SetInputBoxMaxChars(Constant.ChatMaxLength);
	    g_messageTxt.Init();
	    	    	    
		g_bgMiddleBodyTop.Init();
		g_bgBottom.Init();
		
		l_notice.Init();
		l_notice.txt = Datas.getArString("MaintenanceChat.ChatBanner");
		
	    g_headMenu.Init();
		g_headMenu.setPaymentContentsVisible(false);
		
		// Rect is a struct, so it is copied, shortened to 85 and written back.
		int tmpHeight = 85;
		Rect headRect = g_headMenu.backTile.rect;
		headRect.height = tmpHeight;
		g_headMenu.backTile.rect = headRect;
		
		if( RuntimePlatform.Android == Application.platform )
			moveSpeed = _Global.CalculateKeyboardSpeed(maxStep);
		
		// With a 100-high panel, y = 960 - 100 + 5 = 865.
		OriginalYPosition = (int) (960 - componentMove.rect.height + 5);
		
		g_bgMiddleBodyTop.useTile = false;
		g_bgMiddleBodyTop.mystyle.normal.background = TextureMgr.instance().LoadTexture("frame_metal_top", TextureType.DECORATION);
		g_bgMiddleBodyTop.mystyle.border = new RectOffset( 27,27,0,0);		

		
		Texture2D tx = TextureMgr.instance().LoadTexture("ui_paper_bottom",TextureType.BACKGROUND);
		this.bgMiddleBodyPic = TileSprite.CreateTile(tx, "ui_paper_bottom");
		// The number of background tiles needed to cover the menu. With height 960 and tile 100,
		// (959 / 100) + 1 = 10.59, which truncates to 10.
		repeatTimes = (int)((this.rect.height - 1) / this.bgMiddleBodyPic.rect.height + 1);

		g_bgBottom.useTile = false;
		g_bgBottom.setBackground("small_bar_bottom", TextureType.BACKGROUND);
		
		g_buttonSend.OnClick = new System.Action(handleBtnSend);
		g_buttonSend.txt = Datas.getArString("Common.Send_button");
		
		androidChat = new AndroidChat();
		androidChat.OnBackKey = new CompilerGenerated.NoArgHandler(OnBackKey);
		androidChat.sendChat = new CompilerGenerated.StringHandler(AndroidSendChat);
		androidChat.SetChatHistoryHeight = new CompilerGenerated.IntHandler(SetChatHistoryHeight);
		androidChat.GetViewY = new CompilerGenerated.IntFunc(GetViewY);
		androidChat.GetViewHeight = new CompilerGenerated.IntFunc(GetViewHeight);
		androidChat.TargetMenu = this;
		// The Android chat bar shows only while this menu's name is the top menu, and its plus
		// button never shows.
		androidChat.CanShowBar = new CompilerGenerated.StringPredicate(delegate(string topMenuName){return topMenuName.Equals(menuName);});
		androidChat.CanShowPlus = new CompilerGenerated.BoolFunc(delegate(){return false;});
		androidChat.OnInit();	
			    

	}
	
	void OnBackKey()
	{
		androidChat.ShowChatBar("MaintainanceChatMenu");
	}
	
	/// <summary>
	/// AndroidChat calls this and GetViewHeight through the delegates set in Init.
	/// </summary>
	public virtual int GetViewY()	 
	{
		return (int)chat_ScrollView.rect.y;
	}
	
	public virtual int GetViewHeight() 
	{	
		return VIEW_HEIGHT;
	}
	
	/// <summary>
	/// AndroidChat sets the history height. The view is laid out again and scrolled to the bottom
	/// so the newest message stays visible.
	/// </summary>
	void SetChatHistoryHeight(int height)
	{
		chat_ScrollView.rect.height = height;
		chat_ScrollView.AutoLayout();
		chat_ScrollView.MoveToBottom();
	}

	
	public override void DrawItem(){
	    l_notice.Draw();
		chat_ScrollView.Draw();
		if( RuntimePlatform.Android != Application.platform ){
			componentMove.Draw();
			inputImply.Draw();
		}
	}
	
	public override void DrawBackground () {
		
		// Painting happens only on Repaint, so the layout and input passes skip the background.
		if (Event.current.type != EventType.Repaint)
			return;
		
		DrawMiddleBg();
		g_bgMiddleBodyTop.Draw();
	}
	
	public override void DrawTitle(){
		g_headMenu.Draw();	
	}
	
	void handleClickText(){
		if( RuntimePlatform.Android == Application.platform ){
			isMoveUp = true;
			isMoveComponent = true;
		}
	}

	
	public override void Update(){
		
		g_headMenu.Update();

		m_TimeIntervalForAdd += Time.deltaTime;
		m_TimeIntervalForGet += Time.deltaTime;
		
		// At most one queued message is added per 0.2 s, so a large batch scrolls in gradually.
		if( m_TimeIntervalForAdd >= 0.2f ){
			m_TimeIntervalForAdd = 0;
			addComponentForScrollView();
		}
		
		// INTERVAL comes from the last reply. With 10, a request goes out every 10 s of frame
		// time.
		if( m_TimeIntervalForGet >= MaintainanceChatMenu.INTERVAL ){
			m_TimeIntervalForGet = 0;
            MaintenanceChat.getInstance().reqGetMaintenanceChat(new CompilerGenerated.HashObjectHandler(SuccessGetChat));
		}
		
		chat_ScrollView.Update();
		
		// The slide advances one step per frame and never runs on Android.
		if( isMoveComponent && Application.platform != RuntimePlatform.Android){
		moveBottomUpAndDown();
		}
		
		// The hint shows only when the box is unfocused and empty.
		if( g_messageTxt.OnFocus || g_messageTxt.GetText() != string.Empty)		
			inputImply.visible = false;
		else		
			inputImply.visible = true;		
	}

	
	public override void OnPush (object param){
		// Hides the back button, resets the layout and fetches history now instead of waiting for
		// the first interval.
		g_headMenu.setTitle( Datas.getArString("MantenanceChat.ChatTitle"));
		g_headMenu.btn_back.SetVisible( false );		
		resetBottomOriginalPos();
        MaintenanceChat.getInstance().reqGetMaintenanceChat(new CompilerGenerated.HashObjectHandler(SuccessGetChat));
		
		androidChat.ShowChatBar("MaintainanceChatMenu");
	}
	
	public override bool OnBackButton () {
		androidChat.ShowChatBar("MaintainanceChatMenu");
		return true;
	}
	
	#region AddComponentToScrollView
	/// <summary>
	/// Going up, steps 1 to maxStep each shrink the view and raise the panel by moveSpeed. Step
	/// maxStep + 1 stops, marks the panel as top and moves the native input box to the panel. Going
	/// down, the steps count back, and at 0 resetBottomOriginalPos snaps everything to rest. With
	/// maxStep 5 and speed 80, the panel rises 400.
	/// </summary>
	void moveBottomUpAndDown(){
		if( isMoveUp ){
			moveStep++;
			if( moveStep > maxStep ){
				isMoveComponent = false;
				isMoveUp = false;
				componentMoveIsTop = true;
				Rect rect = RealInputRect();
				g_messageTxt.ChangeInputBoxAt(rect.x,rect.y,rect.width,rect.height);			
			}
			else{
				chat_ScrollView.rect.height = chat_ScrollView.rect.height - moveSpeed;
				chat_ScrollView.AutoLayout();
			    chat_ScrollView.MoveToBottom();
				componentMoveIsTop = false;
				componentMove.rect.y = componentMove.rect.y - moveSpeed;
			}
		}
		else{
			moveStep--;
			componentMoveIsTop = false;
			if( moveStep <= 0 ){
				isMoveComponent = false;
				isMoveUp = true;
				resetBottomOriginalPos();	
			}
			else{	
				chat_ScrollView.rect.height = chat_ScrollView.rect.height + moveSpeed;
				chat_ScrollView.AutoLayout();
			    chat_ScrollView.MoveToBottom();				
				componentMove.rect.y =  componentMove.rect.y + moveSpeed;			
			}
		}
		
	}
	
	/// <summary>
	/// The box's position is the panel origin plus the box offset, inset 10 left and 15 top and 20
	/// narrower, then converted by _Global.UnitySizeToReal.
	/// </summary>
	Rect RealInputRect() {
		float x = componentMove.rect.x + g_messageTxt.rect.x + 10;
		float y = componentMove.rect.y + g_messageTxt.rect.y + 15;
		
		float width = g_messageTxt.rect.width - 20;
		float height = g_messageTxt.rect.height;
		
		return _Global.UnitySizeToReal(new Rect (x,y,width,height));
	}
	
	void handleBtnSend(){
		// A send while the panel is sliding is ignored.
		if( isMoveComponent )
			return;
		SendChat();
	}

	public virtual void AndroidSendChat(string s)
	{
		androidChat.TempString = s;
		SendChat();
	}
	
	public virtual void SendChat ()
	{
		// The null check reads the in-game box on every platform. On Android the text is then
		// replaced by TempString, which AndroidSendChat set.
		string txt = g_messageTxt.GetText();
		
		if (txt == null)
			return;
		
		if (RuntimePlatform.Android == Application.platform)
			txt = androidChat.TempString;
		
		// Both input boxes are cleared before trimming, so even a blank message empties them.
		g_messageTxt.SetText(string.Empty);
		//android输入框清空
		androidChat.SetText(string.Empty);
		txt = txt.Trim();
		// In the OSX editor, every send becomes a timestamped test message.
		if (Application.platform == RuntimePlatform.OSXEditor)
			txt = "Test chat message " + _Global.DateTime(GameMain.unixtime());
		if (txt.Length < 1)
			return;

        MaintenanceChat.getInstance().reqSendMaintenanceChat(txt, new CompilerGenerated.NoArgHandler(SuccessSendChat));
	}
	
	public virtual void SuccessGetChat( HashObject data ){
		// Any value other than "0" shows a restart prompt. The reply also resets the poll
		// interval, and its entries join the queue in order.
		if (_Global.GetString(data["maintenanceOver"]) != "0")
		    ErrorMgr.instance().PushError(string.Empty, Datas.getArString("MaintenanceChat.GameRestartPrompt"), false, Datas.getArString("FTE.Restart"), new CompilerGenerated.NoArgHandler(restartGame));
		INTERVAL = _Global.INT32(data["interval"]);
		Array arr = _Global.GetObjectValues(data["entry"]);
		for (int i=0; i<arr.length; ++i)
		{
			m_DataList.Push(arr[i]);
		}
	}

	public virtual void restartGame()
	{
		PopupMgr.getInstance().clearCurPopInfor();
		PopupMgr.getInstance().setMaintanceFlag(false);
		GameMain.instance().restartGame();
	}

	public virtual void SuccessSendChat (){
	}
	
	/// <summary>
	/// Takes the oldest queued entry. If the view already holds g_MessageMaxNum (30) rows, its
	/// first row is removed, then a row cloned from tempItem is filled, added and scrolled to. The
	/// removed row is destroyed after the new one is in place.
	/// </summary>
	public virtual void addComponentForScrollView()
	{
		object o = null;
		ListItem li = null;
		UIObject old = null;
		if( m_DataList.length > 0 ){
			o = m_DataList.shift();
			if( chat_ScrollView.numUIObject >= g_MessageMaxNum ){
				old = chat_ScrollView.shiftUIObject();
			}
			li = (ListItem)UnityEngine.Object.Instantiate( tempItem );
			li.SetRowData(o);
			chat_ScrollView.addUIObject(li);
			chat_ScrollView.AutoLayout();
			chat_ScrollView.MoveToBottom();
		}
		if(old)
		  UIObject.TryDestroy(old);
	}	
	
	#endregion
	
	/// <summary>
	/// A keyboard height report sets the per-step speed and starts an upward slide unless the panel
	/// is already at the top. The stored height is updated only after the adjustment, which needs
	/// the old value.
	/// </summary>
	public virtual void setMoveSpeed(float keyboardHeight){
		moveSpeed = (int)(keyboardHeight / maxStep);
		
		if( !componentMoveIsTop){
			isMoveUp = true;
			isMoveComponent = true;
		}
		
		AdjustInputLayout_AfterInputModeChanged(keyboardHeight);
		this.keyboardViewHeight = keyboardHeight;
	}
	
	public virtual void AdjustInputLayout_AfterInputModeChanged(float keyboardHeight)
	{
		// When the keyboard grows from 300 to 360 with the panel raised, changedHeight is 60. The
		// panel rises 60, the view shrinks 60, and the native box follows. This happens only when
		// the box is focused, a previous height is known, the panel is marked top, and it sits
		// above its original y.
		float changedHeight = keyboardHeight - this.keyboardViewHeight;
		
		if (g_messageTxt.OnFocus && keyboardViewHeight > 0 && componentMoveIsTop == true && componentMove.rect.y < OriginalYPosition) {
			componentMove.rect.y = componentMove.rect.y - changedHeight;
			chat_ScrollView.rect.height = chat_ScrollView.rect.height - changedHeight;
			chat_ScrollView.AutoLayout();
	  	    chat_ScrollView.MoveToBottom();
			Rect r = RealInputRect();
			g_messageTxt.ChangeInputBoxAt(r.x,r.y,r.width,r.height);
		}
	}
	
	/// <summary>
	/// Returns to rest: flags cleared, moveStep 0, panel at OriginalYPosition, and the view at
	/// VIEW_HEIGHT and scrolled down.
	/// </summary>
	void resetBottomOriginalPos(){
		componentMoveIsTop = false;
		isMoveComponent = false;
		isMoveUp = true;
		moveStep = 0;
		componentMove.rect.y = OriginalYPosition;
		chat_ScrollView.rect.height = VIEW_HEIGHT;
		chat_ScrollView.AutoLayout();
		chat_ScrollView.MoveToBottom();
	}
	
	public virtual void InputBoxKeyboard_OnOut ()
	{
		resetBottomOriginalPos();
		g_messageTxt.Done();
	}
	
	/// <summary>
	/// Starts a downward slide (off Android) and ends editing.
	/// </summary>
	public virtual void Hide () {
		isMoveComponent = true;
		isMoveUp = false;
		g_messageTxt.Done();
	}
	
	public virtual void Return () {
		g_messageTxt.Done();				
	}

}
