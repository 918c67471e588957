/*
 * Runs the private-chat page of the chat menu, which has a list of conversations with other
 * players and a one-to-one detail view held in chatDetailMenu. Conversation data lives in
 * conversationDatas. Init seeds it from the ChatMsgDB cache, and it is then merged with server
 * list results and one-to-one pushes, sorted newest first by chat id, trimmed to ConvListToplimit
 * and saved back to the cache. On the list page, Update polls the server every FixedReqInterval
 * seconds and turns data into scroll rows a few at a time, with convListDrawIndex marking how far
 * it has got. Edit mode pauses both, so the user can select rows and delete them locally, on the
 * server and in the cache. Init must run before Update or Draw, because it creates the list and
 * wires the buttons.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The controls are assigned from outside this class, and Init must be called on the instance
/// before it is drawn or updated.
/// </summary>
[Serializable]
public class PrivateChatSheet : MonoBehaviour
{
	//Controls
	public ListItem prefabChatRecordItem;
	/// <summary>
	/// The one-to-one view. Init hands it this sheet, Draw always draws it, and Update only updates
	/// it while the one-to-one page is current.
	/// </summary>
	public PrivateChatDetail chatDetailMenu;
	public Label blankConvListPrompt;
	public ScrollView conversationScrollView;
    public Label msgCountLabel;
    public Label newMsgCountLabel;
    public Label msgCountSuffix;
    public Label newMsgCountSuffix;
    public CheckBox selectAllConvs;
	public Button editBtn;
	public Button cancelBtn;
	public Button emptyBtn;
	public Button deleteBtn;
	public Label bottomBGLabel;
	public ConversationItem tmpConvItem;
	
	//Variables
	[HideInInspector]
	public int NewestChatId = -1;
	[NonSerialized]
	public static int ConvListToplimit = 20;
	[NonSerialized]
    public static int One2OneMsgRecordCnt = 5;
    [NonSerialized]
    public static int ChatingMsgTopLimit = 30;
	[NonSerialized]
    public static float FixedReqInterval = 30;
    [NonSerialized]
    public static int SynCntPerFrame = 2;
    [NonSerialized]
    public static float FixedAysnAddItemInterval = 0.1f;

    //Tab
	[NonSerialized]
	public static int PrivatePageConvList = 0;
	[NonSerialized]
    public static int PrivatePageOne2OneList = 1;

	/// <summary>
	/// InitVariables writes this field directly rather than through CurrPageIndex, so resetting it
	/// sends no request and touches no controls.
	/// </summary>
	private int currPage = PrivatePageConvList;
	private List<SingleConvData> conversationDatas;
	private SingleConvData currDetailConvData;
	/// <summary>
	/// Index into conversationDatas of the next entry that still needs a scroll row.
	/// </summary>
	private int convListDrawIndex;
	/// <summary>
	/// Accumulates frame time toward the next poll. The leftover is kept rather than reset.
	/// </summary>
	private float fixedReqTiming;
	private float fixedAysnAddConvItemTiming;
	/// <summary>
	/// Set by the Edit button and cleared by Cancel or Delete. While true, polling and row creation
	/// stop and GetConvDatasOk discards results, so selected rows don't shift.
	/// </summary>
	private bool isInEdit;
	/// <summary>
	/// The notice state seen last frame, so the layout shift is applied only when that state
	/// changes.
	/// </summary>
	private bool lastHasNotice;
	/// <summary>
	/// Drives push/pop transitions to sub menus, and is advanced every frame in Update.
	/// </summary>
	private SingleObjTransition objTrans = new SingleObjTransition();

    public virtual void Init()
	{
		active = true;
		enabled = true;
		// chatDetailMenu.Init(this) runs first, so the detail view can call back into this sheet.
		chatDetailMenu.Init(this);
		conversationScrollView.Init();
		// The list starts with no rows. AsynAddConvItems builds them later, starting from
		// convListDrawIndex 0.
		conversationScrollView.clearUIObject();
		
		// Must come before the cache load, because it allocates the list that
		// LoadConvDatasFromLocalCaches fills.
		InitVariables();
		LocalizeWords();
		RegisterControlsEvent();
		DefaultRectNoNotice();
		LoadConvDatasFromLocalCaches();
		
		ShowConversationControls(true);
		ShowEditStatusControls(false);
		blankConvListPrompt.SetVisible(false);
	}
	
	/// <summary>
	/// Draws every control each call. Their own visibility flags decide which ones actually appear.
	/// </summary>
	public virtual void Draw()
	{
		chatDetailMenu.Draw();
		
		conversationScrollView.Draw();
		blankConvListPrompt.Draw();
		bottomBGLabel.Draw();
		
		msgCountLabel.Draw();
		newMsgCountLabel.Draw();
		
		newMsgCountSuffix.Draw();
		selectAllConvs.Draw();
		
		editBtn.Draw();
		cancelBtn.Draw();
		emptyBtn.Draw();
		deleteBtn.Draw();
	}
	

	public virtual void Update()					// Update is called once per frame
	{
		// SetVisible(false) clears enabled, which halts polling, row creation and transitions
		// here.
		if(enabled == false) return;
		if(CurrPageIndex == PrivatePageConvList)
		{
			conversationScrollView.Update();
	        if (!isInEdit)
	        {
		        // Skipped in edit mode so the row set stays fixed while the user is selecting.
		        FixedRequestGetConvDatas();
		        AsynAddConvItems();
	        }
		}
		else if(CurrPageIndex == PrivatePageOne2OneList)
			chatDetailMenu.Update();
		
		// Runs on both pages, since the notice shifts the list and the detail view alike.
		AdjustRectByChatNotice();
		
		objTrans.Update();
	}
	
	public virtual void OnClear()
	{
		chatDetailMenu.OnClear();
	}

	
	/// <summary>
	/// When shown on the list page, it asks for fresh data, recounts and rebinds the existing rows
	/// to the current data order. Hiding only clears enabled.
	/// </summary>
	public virtual void SetVisible(bool visible)
	{
		if(visible)
		{
			ChatMenu chatMenu = MenuMgr.instance.getChatMenu ();
			if(CurrPageIndex == PrivatePageConvList)
			{
				RequestGetConvDatas();
				ShowTextField(false);
				CalcConvListMsgsCount();
				SynConvItemsDisplay();
				chatMenu.g_headMenu.setPaymentContentsVisible(false);
			}
			else if(CurrPageIndex == PrivatePageOne2OneList)
			{
				ShowTextField(true);
				chatDetailMenu.SetVisible(visible);
				chatMenu.g_headMenu.setPaymentContentsVisible(true);
			}
		}

		enabled = visible;
	}
	
	/// <summary>
	/// The setter has side effects. Assigning the list page, even when it is already current, sends
	/// a new list request and resets the control visibility.
	/// </summary>
	public virtual int CurrPageIndex
	{
		get{return currPage;}
		set
		{
			currPage = value;
			ChatMenu chatMenu = MenuMgr.instance.getChatMenu ();
	        if (CurrPageIndex == PrivatePageConvList)
	        {
		        RequestGetConvDatas();
		        ShowTextField(false);
		        ShowConversationControls(true);
		        ShowEditStatusControls(false);
		        chatMenu.g_headMenu.setPaymentContentsVisible(false);
	        }
	        else if (CurrPageIndex == PrivatePageOne2OneList)
	        {
		        ShowTextField(true);
		        ShowConversationControls(false);
		        chatDetailMenu.SetVisible(true);
		        chatMenu.g_headMenu.setPaymentContentsVisible(true);
		        chatMenu.androidChat.OnIndexChanged(true,false);
	        }
		}
	}

    /// <summary>
    /// Starts a pop transition of subMenu through objTrans, passing endDel along.
    /// </summary>
    public virtual void PopSubMenu(UIObject subMenu, Boo.Lang.ICallable endDel)
    {
        objTrans.BeginPop(subMenu, endDel);
    }
	
	private void InitVariables()
	{
		currPage = PrivatePageConvList;
		conversationDatas = new List<SingleConvData>();
        
		convListDrawIndex = 0;
		fixedReqTiming = 0;
		fixedAysnAddConvItemTiming = 0;
		
		isInEdit = false;
		lastHasNotice = false;
	}
	
	/// <summary>
	/// Both suffix labels use the same localized key.
	/// </summary>
	private void LocalizeWords()
	{
		blankConvListPrompt.txt = Datas.getArString("Chat.BlankConversationList");
		editBtn.txt = Datas.getArString("Common.Edit");
		cancelBtn.txt = Datas.getArString("Common.Cancel");
		emptyBtn.txt = Datas.getArString("Common.Empty");
		deleteBtn.txt = Datas.getArString("MessagesModal.Delete_button");
		msgCountSuffix.txt = Datas.getArString("Common.New");
		newMsgCountSuffix.txt = Datas.getArString("Common.New");
	}
	
	private void RegisterControlsEvent()
	{
        // Applies the select-all state to every ConversationItem row. Other objects in the scroll
        // view are skipped.
        selectAllConvs.OnSelectChanged = delegate(CheckBox self, bool isSelected) 
        {
            ConversationItem item = null;
	        for(int i = 0; i < conversationScrollView.numUIObject; i++)
	        {
		        item = conversationScrollView.getUIObjectAt(i) as ConversationItem;
		        if(null == item) continue;
		        item.SetSelect(isSelected);
	        }
        };
		
		// Enters edit mode with every row and the select-all box unselected.
		editBtn.OnClick = (Action)delegate ()
		{
			isInEdit = true;
	        selectAllConvs.IsSelect = false;
	
	        ShowEditStatusControls(true);
	        ConversationItem item = null;
	        for (int i = 0; i < conversationScrollView.numUIObject; i++)
	        {
		        item = conversationScrollView.getUIObjectAt(i) as ConversationItem;
		        if (null == item) continue;
		        item.SetSelect(false);
	        }
		};
		
		cancelBtn.OnClick = (Action)delegate ()
		{
			isInEdit = false;
	        ShowEditStatusControls(false);
		};
		
		// Does nothing on an empty list. Otherwise it asks for confirmation, and on OK wipes
		// everything, including the local cache file.
		emptyBtn.OnClick = (Action)delegate ()
		{
			if(conversationDatas.Count == 0) return;
			Boo.Lang.ICallable okDel = new CallableAction(delegate(object[] args)
			{
				// Must run before the Clear below, because it reads targetId and newestChatId from
				// this same list to build the request.
				RequestDeleteConvDatas(conversationDatas);
	            convListDrawIndex = 0;
	            conversationDatas.Clear();
	            conversationScrollView.clearUIObject();
	            selectAllConvs.IsSelect = false;
	            CalcConvListMsgsCount();
                ChatMsgDB.GetInstance().DeleteDBFile();
				return null;
			});
			OpenDialog(Datas.getArString("Chat.DeleteAllConversation"), okDel, null);
		};
		
		// Deletes the checked rows, then sends the delete request, leaves edit mode and rewrites
		// the cache.
		deleteBtn.OnClick = (Action)delegate ()
		{
			ConversationItem item = null;
	        int numUIObject = conversationScrollView.numUIObject;
	        if (numUIObject == 0) return;
	
	        List<ConversationItem> deleteConvList = new List<ConversationItem>();
	        List<SingleConvData> deleteConvDatas = new List<SingleConvData>();
	
	        for (int i = 0; i < numUIObject; i++)
	        {
		        item = conversationScrollView.getUIObjectAt(i) as ConversationItem;
		        if (null == item) continue;
		        if (item.IsSelected())
		        {
			        deleteConvList.Add(item);
			        // The data is looked up by name before RemoveSingleConvData drops it from
			        // conversationDatas, so the server request can still be built from it.
			        deleteConvDatas.Add(GetSingleConvData(item.Data.targetName));
			        RemoveSingleConvData(item.Data.targetName);
		        }
	        }
	
	        // Rows are removed in a second pass so the indices used by the scan above stay valid.
	        for (int i = 0; i < deleteConvList.Count; i++)
	        {
		        conversationScrollView.removeUIObject(deleteConvList[i]);
		        deleteConvList[i].OnClear();
                UIObject.TryDestroy(deleteConvList[i]);
	        }
	        conversationScrollView.AutoLayout();
	        conversationScrollView.MoveToTop();
	
	        RequestDeleteConvDatas(deleteConvDatas);
            // Keeps the row cursor in step with the shorter list. For example, 10 rows drawn and 3
            // deleted gives 7.
            convListDrawIndex -= deleteConvDatas.Count;
            isInEdit = false;
	        selectAllConvs.IsSelect = false;
	        ShowEditStatusControls(false);
	        CalcConvListMsgsCount();
            SaveConvDatas();
            deleteConvList.Clear();
            deleteConvList = null;
            deleteConvDatas.Clear();
            deleteConvDatas = null;
		};
	}
	
	/// <summary>
	/// Layout with no chat notice: the list and the blank prompt sit at y 172, and the list is 660
	/// tall.
	/// </summary>
	private void DefaultRectNoNotice()
	{
		blankConvListPrompt.rect.y = 172;
		conversationScrollView.rect.y = 172;
		conversationScrollView.rect.height = 660;
	}

	/// <summary>
	/// Reacts only to a change in the notice state. Gaining a notice moves the list down 78 and
	/// shortens it by 78, for example y 172 to 250 and height 660 to 582, which keeps the bottom
	/// edge at 832. Losing it restores the defaults.
	/// </summary>
	private void AdjustRectByChatNotice()
	{
		Notice notice = ChatNotices.instance().GetCurrentNotice();
		bool hasNotice = (null != notice);
		// Applied only on the change, because adding 78 every frame would keep sliding the list
		// down.
		if(!lastHasNotice && hasNotice != false)
		{
			blankConvListPrompt.rect.y += 78;
			conversationScrollView.rect.y += 78;
			conversationScrollView.rect.height -= 78;
		}
		else if(lastHasNotice && !hasNotice)
			DefaultRectNoNotice();
		
		chatDetailMenu.AdjustRectByChatNotice();
		lastHasNotice = hasNotice;
	}
	
	public virtual void AdjustRectByInputboxMoving(int moveSpeed)
	{
        Debug.Log("AdjustRectByInputboxMoving");
        if(CurrPageIndex == PrivatePageOne2OneList)
        {
            Debug.Log("AdjustRectByInputboxMoving:CurrPageIndex == PrivatePageOne2OneList");
        	chatDetailMenu.AdjustRectByInputboxMoving(moveSpeed);
        }
	}
	
	public virtual void resetBottomOriginalPos()
	{
		chatDetailMenu.resetBottomOriginalPos();
	}
	
	/// <summary>
	/// Shows or hides the chat input bar. The request button is hidden in both cases. Hiding also
	/// calls Done on the message field.
	/// </summary>
	private void ShowTextField(bool show)
	{
        ChatMenu.getInstance().g_messageTxt.SetVisible(show);
        ChatMenu.getInstance().g_buttonSend.SetVisible(show);
        ChatMenu.getInstance().inputImply.SetVisible(show);
        ChatMenu.getInstance().g_bgBottom.SetVisible(show);
        if (show)
        {
        	ChatMenu.getInstance().androidChat.OnIndexChanged(false,false);
        	// The chat bar is shown under the top menu's name only when the top of the menu stack
        	// is a Menu.
        	Menu menu = MenuMgr.instance.Top() as Menu;
        	if(menu != null)
        		ChatMenu.getInstance().androidChat.ShowChatBar(menu.menuName);
        }
        else
        	ChatMenu.getInstance().androidChat.CloseChatBar();
        ChatMenu.getInstance().g_buttonRequest.SetVisible(false);
      
        if (show)   ChatMenu.getInstance().g_buttonSend.rect.width = 170;
        else ChatMenu.getInstance().g_messageTxt.Done();
	}
	
	private void ShowConversationControls(bool show)
	{
		conversationScrollView.SetAllVisible(show);
		msgCountLabel.SetVisible(show);
		newMsgCountLabel.SetVisible(show);
		
		msgCountSuffix.SetVisible(show);
		newMsgCountSuffix.SetVisible(show);
		selectAllConvs.SetVisible(show);
		
		editBtn.SetVisible(show);
		cancelBtn.SetVisible(show);
		emptyBtn.SetVisible(show);
		deleteBtn.SetVisible(show);
		bottomBGLabel.SetVisible(show);
	}
	
	/// <summary>
	/// With show true (edit mode), the row select boxes, Cancel, Delete and select-all appear,
	/// while Edit, Empty and the count labels hide. With show false it is the reverse.
	/// </summary>
	private void ShowEditStatusControls(bool show)
	{
		ConversationItem item = null;
		for(int i = 0; i < conversationScrollView.numUIObject; i++)
		{
			item = conversationScrollView.getUIObjectAt(i) as ConversationItem;
			if(null == item) continue;
			item.ShowSelect(show);
		}
		
		editBtn.SetVisible(!show);
		emptyBtn.SetVisible(!show);
		
		cancelBtn.SetVisible(show);
		deleteBtn.SetVisible(show);
		selectAllConvs.SetVisible(show);
		msgCountLabel.SetVisible(!show);
		newMsgCountLabel.SetVisible(!show);
		
		msgCountSuffix.SetVisible(!show);
		newMsgCountSuffix.SetVisible(!show);
	}
    
    /// <summary>
    /// Marks every message of the tapped conversation as read. It then switches to the one-to-one
    /// page through the property setter, which swaps the controls, and pushes the detail menu with
    /// the target's name in the options.
    /// </summary>
    private void OnConvItemGotoDetail(ConversationItem item)
    {
        if(null != item.Data)
        {
            SingleConvData singleData = GetSingleConvData(item.Data.targetName);
            if(null!=singleData) singleData.MarkReaded(0, singleData.Count);
            CurrPageIndex = PrivatePageOne2OneList;
            Hashtable options = new Hashtable();
            options["targetName"] = item.Data.targetName;
            objTrans.BeginPush(chatDetailMenu, options, null);
        }
    }
	
	/// <summary>
	/// Counts conversations that have any unread message, not unread messages. With 20
	/// conversations and a limit of 20, the label turns red.
	/// </summary>
	private void CalcConvListMsgsCount()
	{
		int convsCnt = conversationDatas.Count;
		int AllNewMsgsCnt = 0;
		for(int i=0; i<convsCnt; i++)
			if(conversationDatas[i].HasUnreadMsg()) AllNewMsgsCnt++;
		
		msgCountLabel.txt 	 = string.Format(Datas.getArString("Chat.ConversationNumber"), convsCnt, ConvListToplimit);
		newMsgCountLabel.txt = AllNewMsgsCnt.ToString();
		
		if(convsCnt >= ConvListToplimit) SetTextColor(msgCountLabel, Color.red);
		else SetTextColor(msgCountLabel, Color.white);
		blankConvListPrompt.SetVisible(convsCnt <= 0);
	}
	
	private void CalcOne2OneMsgsCount()
	{
		int msgCnt = 20;
		int unreadCnt = 10;
		msgCountLabel.txt 	 = msgCnt.ToString();
		newMsgCountLabel.txt = unreadCnt.ToString();
	}
	
	/// <summary>
	/// The dialog layout is set before the push. Either callback may be null.
	/// </summary>
	private void OpenDialog(string content, Boo.Lang.ICallable okFunc, Boo.Lang.ICallable cancelFunc)
	{
		ConfirmDialog dialog = MenuMgr.getInstance().getConfirmDialog();
		dialog.setLayout(600, 380);
		dialog.setTitleY(60);
		dialog.setContentRect(70, 140, 0, 100);
		MenuMgr.getInstance().PushConfirmDialog(content,string.Empty,okFunc,cancelFunc,true);
	}

	#region One2OneUI
	public virtual void SendChat(string message)
	{
		chatDetailMenu.SendChat(message);
	}
	#endregion
	
	#region DataOpt
	/// <summary>
	/// Flattens each conversation into a (targetId, newestChatId) pair. An empty list sends a
	/// request with a count of 0.
	/// </summary>
	private void RequestGetConvDatas()
	{
		UnityScript.Lang.Array @params = new UnityScript.Lang.Array();
		for(int i=0; i<conversationDatas.Count; i++)
		{
			@params.Add(conversationDatas[i].targetId);
			@params.Add(conversationDatas[i].newestChatId);
		}
		UnityNetGetConversationDatas(@params);
		@params = null;
	}
	
	private void RequestDeleteConvDatas(List<SingleConvData> deleteList)
	{
		UnityScript.Lang.Array @params = new UnityScript.Lang.Array();
		for(int i=0; i<deleteList.Count; i++)
		{
			@params.Add(deleteList[i].targetId);
			@params.Add(deleteList[i].newestChatId);
		}
		UnityNetDeleteConversationDatas(@params);
		@params = null;
	}
	
	/// <summary>
	/// Subtracting the interval keeps the overshoot. For example, 30.02 s of accumulated time
	/// leaves 0.02 s toward the next poll.
	/// </summary>
	private void FixedRequestGetConvDatas()
	{
		fixedReqTiming += Time.deltaTime;
		if(fixedReqTiming < FixedReqInterval) return;
		fixedReqTiming -= FixedReqInterval;
		
		RequestGetConvDatas();
	}
	
	/// <summary>
	/// Expects the list already sorted newest first, so entries past the limit are the ones
	/// dropped. For example, 23 entries with a limit of 20 sends a delete for indices 20 to 22 and
	/// removes 3. NewestChatId is then recomputed.
	/// </summary>
	private void TrimConvDatas()
	{
        List<SingleConvData> deleteList = null;
        int trimCnt;
        int i;

        if (conversationDatas.Count > ConvListToplimit)
        {
            deleteList = new List<SingleConvData>();
            trimCnt = conversationDatas.Count - ConvListToplimit;
            for (i = ConvListToplimit; i < conversationDatas.Count; i++)
                deleteList.Add(conversationDatas[i]);
            RequestDeleteConvDatas(deleteList);
            deleteList = null;

            conversationDatas.RemoveRange(ConvListToplimit, trimCnt);
        }

		NewestChatId = -1;
		for(i = 0; i < conversationDatas.Count; i++)
			NewestChatId = (NewestChatId >= conversationDatas[i].newestChatId ? NewestChatId : conversationDatas[i].newestChatId);
	}
	
	/// <summary>
	/// For each player in playerInfos other than the local player, it finds the playerChats entry
	/// with the same key. It builds unread ChatItemData from the new chats, sorts them by chat id
	/// and appends them to the existing conversation or a new one. Finally it sorts and trims the
	/// whole list.
	/// </summary>
	public virtual void CombineConvDatasAndSort(GetConversationsReponse newDatas)
	{
		if(null == newDatas.playerInfos || null == newDatas.playerChats || newDatas.playerChats.Count == 0) return;
		
		HashObject theP = GameMain.instance().getSeed()["players"]["u"+ Datas.instance().tvuid()]["n"];
		string selfUserName = (string)theP.Value;
		// Entries keyed by the local player's own id are skipped below.
		var selfUser = Datas.instance().tvuid();
		foreach(DictionaryEntry pInfo in  newDatas.playerInfos)
		{
			var curTargetId = _Global.INT32(pInfo.Key);
            if (curTargetId == selfUser) continue;
			bool newCreate = false;
			foreach(DictionaryEntry pChat in newDatas.playerChats)
			{
                SingleConvData convData = null;
				if(pInfo.Key.Equals(pChat.Key))
				{
				    GetConversationsReponse.PlayerInfo playerInfo = pInfo.Value as GetConversationsReponse.PlayerInfo;
                    string userName = playerInfo.userName;
                    convData = GetSingleConvData(curTargetId);
                    bool isIgnored = UserSetting.getInstance().isIgnoredUser(curTargetId);
                    // A player who has no conversation yet and is ignored gets none created, so
                    // their chats are dropped.
                    if(null == convData && isIgnored != false) break;
				    if(null == convData)
				    {
				        newCreate = true;
				        convData = new SingleConvData();
				    }
				
				    GetConversationsReponse.PlayerChatInfo pchatInfo = pChat.Value as GetConversationsReponse.PlayerChatInfo;
				    List<ChatItemData> temChatItemDatas = new List<ChatItemData>();
				    foreach(DictionaryEntry curChat in pchatInfo.newChats)
				    {
				        int chatId = _Global.INT32(curChat.Key);
				        GetConversationsReponse.PlayerChatInfo.NewChat chatInfo = curChat.Value as GetConversationsReponse.PlayerChatInfo.NewChat;
				        ChatItemData chatItemData = ChatItemData.GetChatItemData(curTargetId, playerInfo.userName, playerInfo.allianceName, chatId, chatInfo.message, chatInfo.dateTime);
				        // Server list results are marked unread, as are the one-to-one pushes below.
				        chatItemData.chatState = ChatItemData.ChatStateUnread;
				        chatItemData.isIgnored = isIgnored;
				        temChatItemDatas.Add(chatItemData);
				    }
				    // Sorting before the appends hands convData the new messages in
				    // SortCompareByChatId order.
				    temChatItemDatas.Sort(SingleConvData.SortCompareByChatId);
				    for(int i=0; i<temChatItemDatas.Count; i++)
				    	convData.Add(temChatItemDatas[i]);
				    
				    // The new conversation is added after it has been filled. SortConvDatas then
				    // moves it to its place.
				    if(newCreate == true)
				    	conversationDatas.Add(convData);
				}
			}
		}
		
		SortConvDatas();
		TrimConvDatas();
	}
	
	/// <summary>
	/// Handles a push from a single sender. An ignored sender with no existing conversation is
	/// dropped. An existing conversation still takes the messages, each flagged with isIgnored.
	/// </summary>
	public virtual void CombineConvDatasAndSort(GetOne2OneChatReponse newDatas)
	{
		if(null == newDatas.newChats || newDatas.newChats.Count == 0) return;

	    bool isIgnored = UserSetting.getInstance().isIgnoredUser(newDatas.userId);
	    bool newCreate = false;
	    SingleConvData convData = GetSingleConvData(newDatas.userId);
	    if(null == convData)
	    {
	        if(isIgnored) return;
	    }
	    if(null == convData)
	    {
	    	newCreate = true;
	        convData = new SingleConvData();
	    }
	
	    List<ChatItemData> temChatLst = new List<ChatItemData>();
	    foreach(KeyValuePair<int, GetOne2OneChatReponse.NewChat> curChat in newDatas.newChats)
	    {
	     	ChatItemData chatItemData = ChatItemData.GetChatItemData(newDatas.userId, newDatas.userName, newDatas.allianceName, curChat.Key, curChat.Value.message,  curChat.Value.dateTime);
	        chatItemData.chatState = ChatItemData.ChatStateUnread;
			chatItemData.isIgnored = isIgnored;
	        temChatLst.Add(chatItemData);
	    }
	    
	    temChatLst.Sort(SingleConvData.SortCompareByChatId);
	    for(int i=0; i<temChatLst.Count; i++)
	    	convData.Add(temChatLst[i]);
	    if(newCreate == true)
	    	conversationDatas.Add(convData);
	    
		SortConvDatas();
		TrimConvDatas();
	}

    private void LoadConvDatasFromLocalCaches()
    {
        conversationDatas.Clear();
        ChatMsgDB.GetInstance().ReadData(conversationDatas);
    }
	
	private void SortConvDatas()
	{
		conversationDatas.Sort(SortConvDataByChatId);
	}
	
	/// <summary>
	/// Newest first: the difference is negated, so the larger newestChatId sorts earlier, and nulls
	/// go last. For example, ids 50 and 80 give -30, which becomes 30, so the 80 entry comes first.
	/// </summary>
	private int SortConvDataByChatId(SingleConvData obj1, SingleConvData obj2)
	{
		int result = 0;
		if(null == obj1 && null == obj2) result = 0;
		else if(null != obj1 && null == obj2) result = 1;
		else if(null == obj1 && null != obj2) result = -1;
		else result = obj1.newestChatId - obj2.newestChatId;
		return -result;
	}
	
	/// <summary>
	/// Same shape as the chat-id comparer, but uses String.Compare on newestDateTime, giving
	/// descending string order.
	/// </summary>
	private int SortConvDataByDateTime(SingleConvData obj1, SingleConvData obj2)
	{
		int result = 0;
		if(null == obj1 && null == obj2) result = 0;
		else if(null != obj1 && null == obj2) result = 1;
		else if(null == obj1 && null != obj2) result = -1;
		else result = String.Compare(obj1.newestDateTime, obj2.newestDateTime);
		return -result;
	}
	
	/// <summary>
	/// Linear search that returns the first entry with the id. -1 means no id and returns null.
	/// </summary>
	public virtual SingleConvData GetSingleConvData(int targetId)
	{
		if(-1 == targetId) return null;
		
        foreach (var obj in conversationDatas)
		{
			SingleConvData convData = obj as SingleConvData;
			if(null != convData && convData.targetId == targetId)
				return convData;
		}
		return null;
	}
	
	/// <summary>
	/// Matches names case-insensitively under the current culture. A null or empty name returns
	/// null.
	/// </summary>
	public virtual SingleConvData GetSingleConvData(string targetName)
	{
		if(String.IsNullOrEmpty(targetName)) return null;
		
        foreach (var obj in conversationDatas)
		{
		    SingleConvData convData = obj as SingleConvData;
			if(null != convData && String.Equals(convData.targetName, targetName, StringComparison.CurrentCultureIgnoreCase))
				return convData;
		}
		return null;
	}
	
	/// <summary>
	/// Finds the conversation by id, or creates it at index 0 and trims. Because the new entry sits
	/// at the front, trimming removes tail entries rather than the new one. The return value is
	/// always null.
	/// </summary>
	public virtual object AddSingleConvData(int targetId,  ChatItemData chatItemData) 
	{
		if(-1 == targetId) return null;
		
		SingleConvData singleData = null;
	    foreach (var obj in conversationDatas)
		{
		    SingleConvData convData = obj as SingleConvData;
			if(null != convData && convData.targetId == targetId)
			{
				singleData = convData;
				break;
			}
		}
		
		if(null == singleData)
		{
			singleData = new SingleConvData();
			singleData.targetId = targetId;
			conversationDatas.Insert(0, singleData);
			TrimConvDatas();
		}
		
		singleData.Add(chatItemData);
        return null;
	}
	
	/// <summary>
	/// Like the id overload, but a matching entry also takes the incoming spelling of the name.
	/// </summary>
	public virtual object AddSingleConvData(string targetName, ChatItemData chatItemData) 
	{
		if(String.IsNullOrEmpty(targetName)) return null;
		
		SingleConvData singleData = null;
        foreach (var obj in conversationDatas)
		{
		    SingleConvData convData = obj as SingleConvData;
			if(null != convData && String.Equals(convData.targetName, targetName, StringComparison.CurrentCultureIgnoreCase))
			{
				convData.targetName = targetName;
				singleData = convData;
				break;
			}
		}

		if(null == singleData)
		{
			singleData = new SingleConvData();
			singleData.targetName = targetName;
			conversationDatas.Insert(0, singleData);
			TrimConvDatas();
		}
		
		singleData.Add(chatItemData);
        return null;
	}
	
	/// <summary>
	/// Links a name to an id. If one entry has this id and a different entry has this name, the
	/// named entry takes the id and gets the other entry's messages placed ahead of its own, and
	/// the id entry is removed. Otherwise the first entry with the name takes the id.
	/// </summary>
	public virtual object UpdateSingleConvData(string targetName, int targetId) 
	{
		if(String.IsNullOrEmpty(targetName)) return null;
		
		SingleConvData singleData = null;
        foreach (var obj in conversationDatas)
		{
		    SingleConvData convData = obj as SingleConvData;
			if(null != convData && convData.targetId == targetId)
			{
				singleData = convData;
				break;
			}
		}

		if(null != singleData)
		{
			SingleConvData tem = GetSingleConvData(targetName);
			if(null != tem && tem.targetId != singleData.targetId)
			{
				tem.targetId = targetId;
				tem.InsertRange(0, singleData);
				conversationDatas.Remove(singleData);
				Debug.Log("A old user, but change a new name!!!");
				return null;
			}
		}
		
	    foreach (var obj in conversationDatas)
		{
		    SingleConvData convData = obj as SingleConvData;
			if(null != convData && String.Equals(convData.targetName, targetName, StringComparison.CurrentCultureIgnoreCase))
			{
				convData.targetId = targetId;
				break;
			}
		}
        return null;
	}
	
	/// <summary>
	/// Forwards the sent chat id to the first conversation matching the name, case-insensitively.
	/// </summary>
	public virtual object UpdateSendNewChatId(string targetName, int chatId) 
	{
		if(String.IsNullOrEmpty(targetName)) return null;
		
		foreach (var obj in conversationDatas)
		{
		    SingleConvData convData = obj as SingleConvData;
			if(null != convData && String.Equals(convData.targetName, targetName, StringComparison.CurrentCultureIgnoreCase))
			{
				convData.UpdateSendNewChatId(chatId);
				break;
			}
		}
        return null;
	}
	
	/// <summary>
	/// Removes only the first entry with the id. -1 is ignored.
	/// </summary>
	public virtual void RemoveSingleConvData(int targetId) 
	{
		if(-1 == targetId) return;
		
	    foreach (var obj in conversationDatas)
		{
		    SingleConvData convData = obj as SingleConvData;
			if(null != convData && convData.targetId == targetId)
			{
				conversationDatas.Remove(convData);
				break;
			}
		}
	}

	public virtual object RemoveSingleConvData(string targetName) 
	{
		if(String.IsNullOrEmpty(targetName)) return null;

	    foreach (var obj in conversationDatas)
		{
		    SingleConvData convData = obj as SingleConvData;
			if(null != convData && String.Equals(convData.targetName, targetName, StringComparison.CurrentCultureIgnoreCase))
			{
				conversationDatas.Remove(convData);
				break;
			}
		}
        return null;
	}
	
	/// <summary>
	/// Copies up to the last ConvListToplimit entries, skipping those whose targetId is still -1.
	/// Each copy keeps only its latest One2OneMsgRecordCnt messages. For example, 8 messages with a
	/// limit of 5 removes the first 3 from the copy.
	/// </summary>
	public virtual void SaveConvDatas ()
	{
		List<SingleConvData> dataForSave = new List<SingleConvData>();
		int sIdx = conversationDatas.Count - ConvListToplimit;
        if (sIdx < 0) sIdx = 0;
		SingleConvData temData = null;
		for(int i=sIdx; i<conversationDatas.Count; i++)
		{
			if(conversationDatas[i].targetId == -1)
				continue;
			
			temData = new SingleConvData();
			temData.CopyFrom(conversationDatas[i]);
			int tCnt = temData.Count - One2OneMsgRecordCnt;
			if(tCnt > 0)
				temData.RemoveRange(0,tCnt);
			dataForSave.Add(temData);
		}
        // When nothing qualifies, no write happens and the cache is left as it was.
        if (dataForSave.Count > 0)
            ChatMsgDB.GetInstance().WriteData(dataForSave);
        dataForSave.Clear();
        dataForSave = null;
    }
	#endregion
	
	#region Net
	/// <summary>
	/// Expects (recipient, chatId) pairs and throws on an odd count. For example, [7,120,9,95]
	/// sends conversationCount 2, recipient0=7, chatId0=120, recipient1=9 and chatId1=95.
	/// </summary>
	private void UnityNetGetConversationDatas(UnityScript.Lang.Array @params)
	{
		int paramUnitCnt = 2;
		if(@params.Count % paramUnitCnt != 0) 
            throw new Exception("The method incoming params is not match with paramUnitCnt, See UnityNetGetConversationDatas");
		
		Hashtable sendParams = new Hashtable();
		// Halving is exact here because the check above guarantees an even count.
		int requestCnt = (int)(@params.Count * 0.5f);
		sendParams.Add("type","list");
		sendParams.Add("conversationCount",requestCnt);
		for(int i = 0; i < requestCnt; i++)
		{
			sendParams.Add("recipient" + i, @params[i*paramUnitCnt]);
			sendParams.Add("chatId" + i, @params[i*paramUnitCnt+1]);
		}
		UnityNet.reqGetConversationDatas(sendParams,GetConvDatasOk,GetConvDatasError);
	}
	
	/// <summary>
	/// Results that arrive during edit mode are discarded. Otherwise it merges, recounts and
	/// rebinds the existing rows. Rows for any added entries come later from AsynAddConvItems. It
	/// then saves the cache.
	/// </summary>
	private void GetConvDatasOk(HashObject result)
	{
		Debug.Log ("GetConvDatasOk");
		if(isInEdit) return ;
		
        GetConversationsReponse response = new GetConversationsReponse();
        JasonReflection.JasonConvertHelper.ParseToObjectOnce(response, result);
		CombineConvDatasAndSort(response);
		CalcConvListMsgsCount();
		SynConvItemsDisplay();
		SaveConvDatas();
	}
	
	private void GetConvDatasError(string msg, string errorCode)
	{
		Debug.Log("GetConvDatasError");
	}
	
	/// <summary>
	/// Same pair format as the list request, but sent with type "delete" and deleteCount.
	/// </summary>
	private void UnityNetDeleteConversationDatas(UnityScript.Lang.Array @params)
	{
		int paramUnitCnt = 2;
		if(@params.Count % paramUnitCnt != 0) 
            throw new Exception("The method incoming params is not match with paramUnitCnt, See UnityNetDeleteConversationDatas");
		
		Hashtable sendParams = new Hashtable();
		int deleteCnt = (int)(@params.Count * 0.5f);
		sendParams.Add("type","delete");
		sendParams.Add("deleteCount",deleteCnt);
		for(int i = 0; i < deleteCnt; i++)
		{
			sendParams.Add("recipient" + i, @params[i*paramUnitCnt]);
			sendParams.Add("chatId" + i, @params[i*paramUnitCnt+1]);
		}
		UnityNet.reqGetConversationDatas(sendParams,DeleteConvDatasOk,DeleteConvDatasError);
	}
	
	private void DeleteConvDatasOk(HashObject result) { Debug.Log("DeleteConvDatasOk"); }
	private void DeleteConvDatasError(string msg, string errorCode) { Debug.Log("DeleteConvDatasError"); }
	#endregion

	#region PrivateNotify
	/// <summary>
	/// Removes the first row whose data name matches exactly, which is case-sensitive, unlike the
	/// data lookups. It then re-lays out and scrolls to the top even if nothing matched.
	/// </summary>
	public virtual void RemoveConvItem(string targetName)
	{
		ConversationItem specItem = null;
		for(int i = 0; i < conversationScrollView.numUIObject; i ++)
		{
			specItem = conversationScrollView.getUIObjectAt(i) as ConversationItem;
			if(null != specItem && null != specItem.Data && specItem.Data.targetName.Equals(targetName))
			{
				conversationScrollView.removeUIObject(specItem);
                specItem.OnClear();
                UIObject.TryDestroy(specItem);
				break;
			}
		}
		conversationScrollView.AutoLayout ();
        conversationScrollView.MoveToTop();
	}

    /// <summary>
    /// Rebinds row i to data entry i, up to the shorter of the two, so existing rows show the data
    /// in its current sorted order.
    /// </summary>
    private void SynConvItemsDisplay()
	{
		ConversationItem specItem = null;
		for(int i = 0; i < conversationScrollView.numUIObject && i < conversationDatas.Count; i ++)
		{
			specItem = conversationScrollView.getUIObjectAt(i) as ConversationItem;
			specItem.Data = conversationDatas[i];
		}
	}
	
	/// <summary>
	/// Once per FixedAysnAddItemInterval, creates up to SynCntPerFrame rows from convListDrawIndex
	/// onward. Once the inner loop has added that many, the outer loop ends, so each tick does one
	/// layout. Each row's detail callback passes the row, as args[0], to OnConvItemGotoDetail.
	/// </summary>
	private void AsynAddConvItems()
	{
		fixedAysnAddConvItemTiming += Time.deltaTime;
		if(fixedAysnAddConvItemTiming < FixedAysnAddItemInterval) return ;
		fixedAysnAddConvItemTiming -= FixedAysnAddItemInterval;
		
		int itemAdded = 0;
		ConversationItem item = null;
		while(convListDrawIndex < conversationDatas.Count && itemAdded < SynCntPerFrame)
		{
			int maxAdd = convListDrawIndex + SynCntPerFrame;
			for(int i = convListDrawIndex; i < conversationDatas.Count && i < maxAdd; i ++)
			{
				item = AddListItem(conversationScrollView, ConvListToplimit ,conversationDatas[i],prefabChatRecordItem) as ConversationItem;
				item.SetGotoDetailDelegate(new CallableAction(delegate(object[] args)
				{
					OnConvItemGotoDetail(args[0] as ConversationItem);
					return null;
				}));
				convListDrawIndex ++;
				itemAdded++;
			}
			conversationScrollView.AutoLayout();
            conversationScrollView.MoveToTop();
		}
	}

    /// <summary>
    /// Shifts rows off the front of the scroll view until it holds fewer than topLimit, then
    /// clones, inits, binds and appends the new row. For example, a limit of 20 with 20 rows drops
    /// one first.
    /// </summary>
    public static ListItem AddListItem(ScrollView scrollView, int topLimit, object itemData, ListItem prefabItem)
    {
        ListItem item = null;
        UIObject destoryUIObj = null;
        while (scrollView.numUIObject >= topLimit)
        {
            destoryUIObj = scrollView.shiftUIObject();
            destoryUIObj.OnClear();
            UIObject.TryDestroy(destoryUIObj);
        }
        item = (ListItem)UnityEngine.Object.Instantiate(prefabItem);
        item.Init();
        item.SetRowData(itemData);
        scrollView.addUIObject(item);
        return item;
    }
	#endregion
	
	#region Utils
	/// <summary>
	/// Writes the color only when it differs from the current one.
	/// </summary>
	public static void SetTextColor(Label text, Color color)
	{
		if(!text.mystyle.normal.textColor.Equals(color))
			text.mystyle.normal.textColor = color;
	}

	/// <summary>
	/// Wraps a C# delegate as a Boo.Lang.ICallable, so dialog and row callbacks can be written as
	/// lambdas.
	/// </summary>
	private class CallableAction : Boo.Lang.ICallable
	{
		private Func<object[], object> body;

		public CallableAction(Func<object[], object> body)
		{
			this.body = body;
		}

		public object Call(object[] args)
		{
			return body(args);
		}
	}
	#endregion
}
