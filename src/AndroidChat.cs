/*
 * Connects an Android chat input bar to the game's chat screen. Native events come in as type
 * strings through handleAndroid, and game notifications come through handleNotification. Both end
 * in private handlers that do nothing off Android. Layout, sending and visibility are delegated to
 * ICallable hooks (sendChat, SetChatHistoryHeight, GetViewY, GetViewHeight, CanShowBar,
 * CanShowPlus, OnBackKey) that are assigned from outside and skipped while null. The bar itself is
 * driven through the AndroidKeyboard singleton. The static mBackendHeight is shared by all
 * instances and must be set through SetBackendHeight before AndroidMoveDefault can use it.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;
using Object=System.Object;

[Serializable]
public class AndroidChat {
	public virtual void  OnInit (){
		if (RuntimePlatform.Android != Application.platform)
			return;
	}
	
	void  CallMethod (object obj, string method, object[] p){
	}
	
	/// <summary>
	/// Compares type against fixed names; any other type string is ignored, and the message is only
	/// read by "send" (as text) and "position" (converted with _Global.INT32).
	/// </summary>
	public virtual void handleAndroid (string type, object message){
		if (RuntimePlatform.Android != Application.platform)
			return;
		
		if (type == "send")
		{
			AndroidSend(message.ToString());
		}
		else if(type == "position")
		{
			AndroidMoveTo(_Global.INT32(message));
		}
		else if(type == "show")
		{
			AndroidMoveDefault();
		}
		else if(type == "hide")
		{
			AndroidMoveBottom();
		}
		else if(type == "resume")
		{
			AndroidResume();	
		}
		else if(type == "backpress")
		{
			AndroidBackPressed();	
		}
		else if (type == "plusclicked")
		{
			OnPlusClicked();	
		}
	}
    public Boo.Lang.ICallable allianceRequestPop = null;
	void  OnPlusClicked (){
		if (RuntimePlatform.Android != Application.platform)
			return;
        if (null != allianceRequestPop) allianceRequestPop.Call(new object[0]);
	}
	void  AndroidSend (string message){
		if (RuntimePlatform.Android != Application.platform)
			return;
		
		// A null message is dropped here so sendChat never receives null.
		if (message == null)
			return;
		
		if (null != sendChat)
  			sendChat.Call(new object[]{message});
	}
	void  AndroidMoveDefault (){
		if (RuntimePlatform.Android != Application.platform)
			return;
		
		// A positive stored backend height is scaled through CalculateViewHeight; otherwise the
		// history height falls back to a fixed 180.
		if (mBackendHeight>0)
		{
			if(null != SetChatHistoryHeight)
				SetChatHistoryHeight.Call(new object[]{CalculateViewHeight(mBackendHeight)});
		}
		else
		{
			if (null != SetChatHistoryHeight)
				SetChatHistoryHeight.Call(new object[]{180});
		}
	}
	void  AndroidMoveTo (int height){
		if (RuntimePlatform.Android != Application.platform)
			return;
		// Heights of 10 or less are ignored and leave the current history height unchanged.
		if (height<=10)
			return;
		if (null != SetChatHistoryHeight)
			SetChatHistoryHeight.Call(new object[]{CalculateViewHeight(height)});
	}
	int  CalculateViewHeight (int rawHeight){
		if (RuntimePlatform.Android != Application.platform)
			return 0;
		// Scales the raw pixel height to a 960-unit screen, e.g. 480 on a 1920-pixel-tall screen
		// gives 240, then subtracts the GetViewY result; without that hook the result is always
		// 180.
		int Y1k = ((rawHeight * 960) / Screen.height);
		if (null != GetViewY)
		{
			return Y1k - _Global.INT32(GetViewY.Call(new object[0]));
		}
		else 
		{
			return 180;
		}
	}
	void  AndroidMoveBottom (){
		// Has no platform check, and it needs both hooks, setting the history height straight to
		// GetViewHeight's value.
		if (null != SetChatHistoryHeight && null != GetViewHeight)
			SetChatHistoryHeight.Call(new object[]{_Global.INT32(GetViewHeight.Call(new object[0]))});
	}
	void  AndroidResume (){
		if (RuntimePlatform.Android != Application.platform)
			return;
		
		if (null != CanShowBar)
		{
            Menu topMenu = MenuMgr.instance.Top();
            // Only opens the bar when a top menu exists and CanShowBar accepts its name; it never
            // closes the bar.
            if (topMenu && RuntimeServices.ToBool(CanShowBar.Call(new object[]{topMenu.menuName}))) Open();
		}
	}
	void  AndroidBackPressed (){
		if (RuntimePlatform.Android != Application.platform)
			return;
		
		// The game's back handling runs first, then the bar closes, and only then is OnBackKey
		// called.
		GameMain.instance().OnBackButtonClicked(String.Empty);
		CloseChatBar();
		if (null != OnBackKey)
			OnBackKey.Call(new object[0]);
	}
	public virtual void  Open (){
		ShowChatBar(false);
		// The plus button state is updated only when CanShowPlus is set, using its boolean result.
		if (null != CanShowPlus) AndroidKeyboard.Instance().ShowPlus(RuntimeServices.UnboxBoolean(CanShowPlus.Call(new object[0])));
	}
	public static void  SetBackendHeight (int h){
		if (RuntimePlatform.Android != Application.platform)
			return;
		
		mBackendHeight = h;
	}
	public virtual void  handleNotification (String type, Object body){
		if (RuntimePlatform.Android != Application.platform)
			return;
		if (type == Constant.Notice.TOP_MENU_CHANGE)
		{
			// The body must be an array holding the current and the pushed menu names; only the
			// pushed name decides visibility, and any other body is ignored.
			UnityScript.Lang.Array res = body as UnityScript.Lang.Array;
			if (null == res)
				return;
			
			String curMenu = (String)res[0];
			String pushMenu = (String)res[1];
			ShowChatBar(pushMenu);
			
		}
		else if(type == Constant.Notice.TOAST_START)
		{
			//在toast开始查看时隐藏聊天栏
			CloseChatBar();
		}
		else if(type == Constant.Notice.TOAST_FINISH)
		{
			//在toast结束查看时显示聊天栏
		    Menu curMenu = MenuMgr.instance.Top() as Menu;
            if (null != curMenu) ShowChatBar(curMenu.menuName);
		}
	}
	public virtual void  ShowChatBar (String top){
		// Without CanShowBar the bar is left as it is; otherwise the bar is opened or closed by
		// that hook's answer.
		if (null == CanShowBar)
			return;
		if (RuntimeServices.ToBool(CanShowBar.Call(new object[]{top})))
            Open();
		else
			CloseChatBar();
	}
	public virtual void  OnIndexChanged (bool isGlobal, bool isJoinAlliance){
		if (RuntimePlatform.Android != Application.platform)
			return;
		
        Menu curMenu = MenuMgr.instance.Top() as Menu;
        if (curMenu != null)
            ChatMenu.getInstance().androidChat.ShowChatBar(curMenu.menuName);
		
		// The plus button shows only outside the global tab and only when an alliance has been
		// joined.
		AndroidKeyboard.Instance().ShowPlus(isGlobal ? false : isJoinAlliance);
		AndroidMoveBottom();
	}
	public virtual void  ShowChatBar (bool show){
		if (RuntimePlatform.Android != Application.platform)
			return;
		// The keyboard is re-initialised with this instance each time, then shown, and its send
		// label, length limit and hint are reapplied.
		AndroidKeyboard.Instance().Initialize(this);
		AndroidKeyboard.Instance().ShowChatBar(show);
		AndroidKeyboard.Instance().SetSendButtonText(Datas.getArString("Common.Send_button"));
		AndroidKeyboard.Instance().SetMaxChars(Constant.ChatMaxLength);
		AndroidKeyboard.Instance().SetHint(Datas.getArString("Common.MaxCharacters"));
		
	}
	public virtual void  CloseChatBar (){
		if (RuntimePlatform.Android != Application.platform)
			return;
		AndroidKeyboard.Instance().CloseChatBar();
	}
	/// <summary>
	/// These pass-throughs have no platform check and call AndroidKeyboard directly.
	/// </summary>
	public virtual void  SetText (String text){
		AndroidKeyboard.Instance().SetText(text);
	}
	public virtual String  GetText (){
		return AndroidKeyboard.Instance().GetText();
	}
	public virtual void  ShowKeyboard (bool willShow){
		AndroidKeyboard.Instance().ShowKeyboard(willShow);
	}
	public Boo.Lang.ICallable sendChat = null;
	public Boo.Lang.ICallable SetChatHistoryHeight = null;
	public Boo.Lang.ICallable CanShowPlus = null;
	public Boo.Lang.ICallable GetViewY = null;
	public Boo.Lang.ICallable GetViewHeight = null;
	[NonSerialized()]
	public static int mBackendHeight = 0;
	public Menu TargetMenu = null;
	public Boo.Lang.ICallable CanShowBar = null;
	public String TempString;
	public Boo.Lang.ICallable OnBackKey = null;
}
