/*
 * Shows one private conversation with a single target player inside the parent private chat sheet.
 * OnPush copies the stored conversation into currOldDetailConvData and starts an empty
 * currDetailConvData for the same target, then asks the server for chats after the last read id.
 * Each Update polls the server at a fixed interval while the message list is visible. Each Update
 * also feeds list items in small batches: stored history is put in front, newest first, and newly
 * received or sent chats are appended. Server replies are merged into both the parent sheet and
 * currDetailConvData, trimmed to 50, and saved; layout follows the notice banner and the input
 * box.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PrivateChatDetail : SubMenu
{
	public ListItem prefabOne2oneMsgItem;
	public Button gotoConvListBtn;
	public Button gotoConvListExtBtn;

	public Label chatingWith;
	public Label chatingTargetName;
	public Button chatingTargetBtn;

	public SimpleLabel cutoffLineLabel;
	public ScrollView one2oneMsgsScrollView;

	/// <summary>
	/// Number of chats in currDetailConvData already appended to the list; forward adding resumes
	/// from this index.
	/// </summary>
	private int one2oneMsgForwardAddIndex;
	/// <summary>
	/// Number of chats in currOldDetailConvData already put in front of the list, counted back from
	/// its newest entry.
	/// </summary>
	private int one2oneMsgUnshiftAddIndex;
	/// <summary>
	/// Time accumulator that paces the server polling in FixedRequestGetOne2OneData.
	/// </summary>
	private float fixedReqTiming;
	/// <summary>
	/// Time accumulator shared by both batch-adding methods, so when both run in one Update it
	/// receives deltaTime twice.
	/// </summary>
	private float fixedAysnAddOne2OneItemTiming;
	
	private PrivateChatSheet parentPrivateSheet;

	/// <summary>
	/// Chats received or sent while this page is open; null means no conversation is shown, which
	/// stops polling and adding.
	/// </summary>
	private SingleConvData currDetailConvData;
	/// <summary>
	/// Copy of the stored conversation at the time of opening, shown as history.
	/// </summary>
	private SingleConvData currOldDetailConvData;
	
	/// <summary>
	/// Whether the last layout pass saw a chat notice; it keeps the 78-pixel shift from being
	/// applied twice.
	/// </summary>
	private bool lastHasNotice = false;

	/// <summary>
	/// Wraps a Func&lt;int&gt; as a Boo callable: Call ignores its arguments and returns the
	/// getter's value boxed.
	/// </summary>
	private class PageIndexCallable : Boo.Lang.ICallable
	{
		private readonly Func<int> getter;

		public PageIndexCallable(Func<int> getter)
		{
			this.getter = getter;
		}

		public object Call(object[] args)
		{
			return getter();
		}
	}
	
	#region Client2Server
	/// <summary>
	/// Sets up the page hidden and without a conversation, with the no-notice layout; InitVariables
	/// must run before anything reads the conversation fields.
	/// </summary>
	public virtual void Init(PrivateChatSheet parent)
	{
		active = true;

		enabled = true;

		parentPrivateSheet = parent;

		// one2one dialog
		one2oneMsgsScrollView.Init();
		one2oneMsgsScrollView.clearUIObject();

		InitVariables();
		LocalizeWords();
		RegisterControlsEvent();

		DefaultRectNoNotice();

		SetVisible(false);
	}
	
	public override int Draw()
	{
		if (!visible) 
			return 0;

		GUI.BeginGroup(rect);
	
		gotoConvListBtn.Draw();
		gotoConvListExtBtn.Draw();
		chatingWith.Draw();
		chatingTargetBtn.Draw();

		cutoffLineLabel.Draw();
		
		// one2one dialog
		one2oneMsgsScrollView.Draw();

		GUI.EndGroup();
		
		return 0;
	}

	public override void Update()
	{
		if (!enabled)
			return;
		if (!visible)
			return;
		
		// one2one dialog
		one2oneMsgsScrollView.Update();
		// Polling runs only while the list is visible, but batch adding runs for whichever
		// conversation objects exist.
		if (currDetailConvData != null && one2oneMsgsScrollView.isVisible())
			FixedRequestGetOne2OneData(currDetailConvData.targetId, currDetailConvData.lastestReadedChatId);
		if (currOldDetailConvData != null)
			AsynUnshiftAddOne2OneMsgItems(currOldDetailConvData);
		if (currDetailConvData != null)
			AsynAddOne2OneMsgItems(currDetailConvData);
	}

	public override void OnClear()
	{	
	}

	/// <summary>
	/// Dropping both conversations stops polling and item adding in Update until the next OnPush.
	/// </summary>
	public override void OnPop() // OnHide
	{
		base.OnPop();
		
		currDetailConvData = null;
		currOldDetailConvData = null;
	}
	
	public override void OnPush(object Params) // OnShow
	{
		if (Params == null)
			return;

		// as a new page
		if (Params is Hashtable)
		{
			// Only a Hashtable carrying "targetName" opens a conversation; other parameter types
			// are ignored.
			ShowOne2OneChatingControls(true);

			string targetName = (Params as Hashtable)["targetName"] as string;
			SingleConvData orgConvData = parentPrivateSheet.GetSingleConvData(targetName);
			if (orgConvData == null)
				return;
						
			// History is a copy, so trimming or merging the stored conversation later does not
			// change what is being unshifted.
			currOldDetailConvData = new SingleConvData();
			currOldDetailConvData.CopyFrom(orgConvData);
			one2oneMsgUnshiftAddIndex = 0;
			one2oneMsgsScrollView.clearUIObject();
		
			string tempStr = Datas.getArString("Chat.PrivateChatWith");
			string tempTargetName = currOldDetailConvData.targetName;
			string chatingWithStr = string.Format(tempStr, tempTargetName);
			float rectW = chatingWith.rect.width;
			// Worked example: if the label is 200 wide and "..." is 12 wide, the text is clipped
			// to 188 and "..." appended. The template prefix before "{0}" is then cut from the
			// clipped text, leaving the shortened name, so the template must contain "{0}" for
			// Remove to succeed.
			if (_Global.GUICalcWidth(chatingWith.mystyle, chatingWithStr) > chatingWith.rect.width + float.Epsilon)
			{
				string restStr = "...";
				rectW -= _Global.GUICalcWidth(chatingWith.mystyle, restStr);
				string clipedStr = _Global.GUIClipToWidth(chatingWith.mystyle, chatingWithStr, rectW) + restStr;
				chatingWithStr = tempStr.Remove(tempStr.IndexOf("{0}"));
				tempTargetName = clipedStr.Replace(chatingWithStr, string.Empty);
			}
			
			tempStr = "<color=#562828FF>" + tempStr + "</color>";
			chatingWith.txt = string.Format(tempStr, "<color=blue>" + tempTargetName + "</color>");
			
			// Only the target's identity and read markers are copied, not its chats, so this
			// object collects just the chats that arrive after opening.
			currDetailConvData = new SingleConvData();
			currDetailConvData.targetId = orgConvData.targetId;
			currDetailConvData.targetName = orgConvData.targetName;
			currDetailConvData.targetAllianceId = orgConvData.targetAllianceId;
			currDetailConvData.targetAllianceName = orgConvData.targetAllianceName;
			currDetailConvData.lastestReadedChatId = orgConvData.lastestReadedChatId;
			currDetailConvData.newestChatId = orgConvData.newestChatId;
			// Setting the index to the new object's Count means only chats added from here on are
			// appended to the list.
			one2oneMsgForwardAddIndex = currDetailConvData.Count;
			
			UnityNetGetOne2OneChat(currDetailConvData.targetId, currDetailConvData.lastestReadedChatId);
		}
	}

	/// <summary>
	/// Showing the page requests fresh chats again and recomputes layout for the current notice and
	/// input box.
	/// </summary>
	public override void SetVisible(bool visible)
	{
		this.visible = visible;

		ShowOne2OneChatingControls(visible);
		
		if (visible)
		{
			if (currDetailConvData != null)
				UnityNetGetOne2OneChat(currDetailConvData.targetId, currDetailConvData.lastestReadedChatId);
			
			AdjustRectByChatNotice();
			AdjustRectByInputbox();
		}
	}
	#endregion
	
	#region ClientInternal
	private void InitVariables()
	{
		currDetailConvData = null;
		currOldDetailConvData = null;
		
		one2oneMsgForwardAddIndex = 0;
		one2oneMsgUnshiftAddIndex = 0;
		fixedReqTiming = 0;
		fixedAysnAddOne2OneItemTiming = 0;
		lastHasNotice = false;
	}
	
	private void LocalizeWords()
	{
		chatingWith.txt = Datas.getArString("Chat.PrivateChatWith");
	}
	
	private void RegisterControlsEvent()
	{
		gotoConvListBtn.OnClick = new Action(() =>
		{
			SetVisible(false);
			// The back button hides this page and pops it; the callable sets the parent's page
			// index to the conversation list when invoked and returns it.
			parentPrivateSheet.PopSubMenu(this, new PageIndexCallable(() =>
			{
				parentPrivateSheet.CurrPageIndex = PrivateChatSheet.PrivatePageConvList;
				return PrivateChatSheet.PrivatePageConvList;
			}));
		});
		
		gotoConvListExtBtn.OnClick = gotoConvListBtn.OnClick;
		
		// Opens the target's player profile, tagged as viewed from a one-to-one chat; it does
		// nothing if no conversation is open.
		chatingTargetBtn.OnClick = new Action(() =>
		{
			if (currDetailConvData == null)
				return;

			UserDetailInfo upInfo = new UserDetailInfo();
			upInfo.userId = currDetailConvData.targetId.ToString();
			upInfo.userName = currDetailConvData.targetName;
			upInfo.allianceId = currDetailConvData.targetAllianceId.ToString();
			upInfo.viewFrom = UserDetailInfo.ViewFromOne2OneChat;
			MenuMgr.instance.PushMenu("PlayerProfile", upInfo, "trans_pop");
		});
	}
	
	private void DefaultRectNoNotice()
	{
		rect.y = 20;
		rect.height = 840;
		one2oneMsgsScrollView.rect.y = 246;
	}
	
	/// <summary>
	/// When a notice appears the page moves down 78 and shrinks by 78, for example y 20 to 98 and
	/// height 840 to 762; when it goes away the defaults are restored, which also resets the list's
	/// y to 246.
	/// </summary>
	public virtual void AdjustRectByChatNotice()
	{
		Notice notice = ChatNotices.instance().GetCurrentNotice();
		bool hasNotice = (notice != null);
		if (!lastHasNotice && hasNotice)
		{
			rect.y += 78;
			rect.height -= 78;
		}
		else if (lastHasNotice && !hasNotice)
			DefaultRectNoNotice();
		
		lastHasNotice = hasNotice;
	}
	
	/// <summary>
	/// A positive moveSpeed grows the list and a negative one shrinks it; the view is kept scrolled
	/// to the bottom.
	/// </summary>
	public virtual void AdjustRectByInputboxMoving(int moveSpeed)
	{
		one2oneMsgsScrollView.rect.height += moveSpeed;
		one2oneMsgsScrollView.AutoLayout();
		one2oneMsgsScrollView.MoveToBottom();
	}
	
	/// <summary>
	/// While the send button or text box shows, the list height is the input panel's y minus the
	/// list's y minus 24, less 78 under a notice, clamped to 0..592. For example 900 - 246 - 24 =
	/// 630 clamps to 592, or gives 552 with a notice.
	/// </summary>
	public virtual void AdjustRectByInputbox()
	{
		if (ChatMenu.getInstance().g_buttonSend.isVisible() || ChatMenu.getInstance().g_messageTxt.isVisible())
		{
			int headY = 592;
			headY = (int)(ChatMenu.getInstance().componentMove.rect.y - one2oneMsgsScrollView.rect.y - 24);
			if (ChatNotices.instance().GetCurrentNotice() != null)
				headY -= 78;
			headY = Mathf.Clamp(headY, 0, 592);
			
			one2oneMsgsScrollView.rect.height = headY;
		}
		one2oneMsgsScrollView.AutoLayout();
		one2oneMsgsScrollView.MoveToBottom();
	}
	
	public virtual void resetBottomOriginalPos()
	{
		AdjustRectByChatNotice();
		AdjustRectByInputbox();
		one2oneMsgsScrollView.AutoLayout();
		one2oneMsgsScrollView.MoveToBottom();
	}
	
	private void ShowOne2OneChatingControls(bool show)
	{
		gotoConvListBtn.SetVisible(show);
		gotoConvListExtBtn.SetVisible(show);
		chatingWith.SetVisible(show);
		chatingTargetName.SetVisible(show);
		chatingTargetBtn.SetVisible(show);
		
		cutoffLineLabel.SetVisible(show);
		one2oneMsgsScrollView.SetAllVisible(show);
	}
	
	/// <summary>
	/// Subtracting the interval instead of zeroing keeps the leftover time; at most one request is
	/// sent per frame however much time has built up.
	/// </summary>
	private void FixedRequestGetOne2OneData(int talkingTargetId, int lastestChatId)
	{
		fixedReqTiming += Time.deltaTime;
		if (fixedReqTiming >= PrivateChatSheet.FixedReqInterval)
		{
			fixedReqTiming -= PrivateChatSheet.FixedReqInterval;
			UnityNetGetOne2OneChat(talkingTargetId, lastestChatId);
			Debug.Log("1111111FixedRequestGetOne2OneData.talkingTargetId:" + talkingTargetId);
		}
	}
	
	/// <summary>
	/// Keeps only the newest 50 chats, removing the oldest from the front of both this data and the
	/// parent's stored conversation.
	/// </summary>
	public virtual void TrimOne2OneMsgDatas()
	{
		if (currDetailConvData == null)
			return;
		
		if (currDetailConvData.Count >= 50)
		{
			int toTrimCnt = currDetailConvData.Count - 50;
			currDetailConvData.RemoveRange(0, toTrimCnt);
			// Shifts the append index back by the removed count so it still points at the first
			// unshown chat, for example Count 53 and index 51 become 50 and 48.
			one2oneMsgForwardAddIndex = Mathf.Max(0, one2oneMsgForwardAddIndex - toTrimCnt);

			SingleConvData convSrc = parentPrivateSheet.GetSingleConvData(currDetailConvData.targetName);
			if (convSrc != null)
				convSrc.RemoveRange(0, toTrimCnt);
		}
	}

	/// <summary>
	/// The chat is added locally before the server answers, so it shows on the next batch;
	/// SendOne2OneChatOk later stores the chat id the server assigns.
	/// </summary>
	public virtual void SendChat(string message)
	{
		if (currDetailConvData != null)
		{
			ChatItemData newChat = ChatItemData.GetChatItemData(message, currDetailConvData.targetName);
			newChat.chatState = ChatItemData.ChatStateReaded;
			parentPrivateSheet.AddSingleConvData(currDetailConvData.targetId, newChat);
			currDetailConvData.Add(newChat);
			UnityNetSendOne2OneChat(currDetailConvData.targetId, message);
			TrimOne2OneMsgDatas();
		}
	}
	
	#region NetMessage
	// 获取最新消息
	public virtual void CombineConvDatasAndSort(GetOne2OneChatReponse newDatas)
	{
		// Expects currDetailConvData to be set, which the only caller here checks. Each returned
		// entry's key becomes the chat id; items are sorted by chat id before appending, so the
		// list grows in id order within a reply.
		if (newDatas.newChats == null || newDatas.newChats.Count == 0)
			return;

		bool isOther = UserSetting.getInstance().isIgnoredUser(newDatas.userId);

		List<ChatItemData> chatItemDatasToAdd = new List<ChatItemData>();
		foreach (var newChat in newDatas.newChats)
		{
			ChatItemData newChatItemData = ChatItemData.GetChatItemData(newDatas.userId, newDatas.userName, newDatas.allianceName, newChat.Key, newChat.Value.message, newChat.Value.dateTime);
			newChatItemData.chatState = ChatItemData.ChatStateReaded;
			newChatItemData.isIgnored = isOther;
			chatItemDatasToAdd.Add(newChatItemData);
		}
		chatItemDatasToAdd.Sort(SingleConvData.SortCompareByChatId);
		
		for (int i = 0; i < chatItemDatasToAdd.Count; i++)
			currDetailConvData.Add(chatItemDatasToAdd[i]);
		TrimOne2OneMsgDatas();
	}
	
	private void UnityNetGetOne2OneChat(int userId, int lastestChatId)
	{
		Hashtable upInfo = new Hashtable();
		upInfo.Add("type", "detail");
		upInfo.Add("userId", userId);
		upInfo.Add("lastChatId", lastestChatId);
		UnityNet.reqGetOne2OneChat(upInfo, GetOne2OneChatOk, GetOne2OneChatError);
	}
	
	private void GetOne2OneChatOk(HashObject result)
	{
		GetOne2OneChatReponse responeData = new GetOne2OneChatReponse();
		JasonReflection.JasonConvertHelper.ParseToObjectOnce(responeData, result);
		parentPrivateSheet.CombineConvDatasAndSort(responeData);
		
		Debug.Log("GetOne2OneChatOk.responeData.userId:" + responeData.userId);

		// The parent sheet always merges the reply, but the open page takes it only when its
		// target name matches the reply's user name; the data is saved either way.
		if (currDetailConvData != null && string.Equals(currDetailConvData.targetName, responeData.userName))
		{
			parentPrivateSheet.UpdateSingleConvData(responeData.userName, responeData.userId);
			CombineConvDatasAndSort(responeData);
		}
		parentPrivateSheet.SaveConvDatas();
	}

	/// <summary>
	/// Failures are only logged; the fixed-interval polling asks again later while the list is
	/// visible.
	/// </summary>
	private void GetOne2OneChatError(string msg, string errorCode)
	{
		Debug.Log("GetOne2OneChatError");
	}
	
	private void UnityNetSendOne2OneChat(int recipientId, string message)
	{
		Hashtable upInfo = new Hashtable();
		upInfo.Add("type", "send");
		upInfo.Add("recipient", recipientId);
		upInfo.Add("comment", message);
		UnityNet.reqSendOne2OneChat(upInfo, SendOne2OneChatOk, SendOne2OneChatError);
	}
	
	private void SendOne2OneChatOk(HashObject result)
	{
		Debug.Log("SendOne2OneChatOk");

		SetOne2OneChatReponse responeData = new SetOne2OneChatReponse();
		JasonReflection.JasonConvertHelper.ParseToObjectOnce(responeData, result);
		
		if (currDetailConvData != null)
			parentPrivateSheet.UpdateSendNewChatId(currDetailConvData.targetName, responeData.chatId);
		
		// 及时保存一次数据
		parentPrivateSheet.SaveConvDatas();
	}
	
	private void SendOne2OneChatError(string msg, string errorCode)
	{
		Debug.Log("SendOne2OneChatError");
	}
	#endregion
		
	
	/// <summary>
	/// Worked example with SynCntPerFrame 3: from index 0 of 5 chats, one pass appends chats 0, 1
	/// and 2, then relayouts and scrolls to the bottom; chats 3 and 4 wait for the next interval.
	/// </summary>
	private void AsynAddOne2OneMsgItems(SingleConvData singleConvData)
	{
		fixedAysnAddOne2OneItemTiming += Time.deltaTime;
		if (fixedAysnAddOne2OneItemTiming >= PrivateChatSheet.FixedAysnAddItemInterval)
		{
			fixedAysnAddOne2OneItemTiming -= PrivateChatSheet.FixedAysnAddItemInterval;
			
			int count = 0;
			while (one2oneMsgForwardAddIndex < singleConvData.Count && count < PrivateChatSheet.SynCntPerFrame)
			{
				int forwardLimit = one2oneMsgForwardAddIndex + PrivateChatSheet.SynCntPerFrame;
				for (int i = one2oneMsgForwardAddIndex; i < singleConvData.Count && i < forwardLimit; i++)
				{
					PrivateChatSheet.AddListItem(one2oneMsgsScrollView, PrivateChatSheet.ChatingMsgTopLimit, singleConvData.GetChatData(i).ToMessageItem(), prefabOne2oneMsgItem);
					one2oneMsgForwardAddIndex ++;
					count++;
				}
				one2oneMsgsScrollView.AutoLayout();
				one2oneMsgsScrollView.MoveToBottom();
			}
		}
	}
	
	private void AsynUnshiftAddOne2OneMsgItems(SingleConvData singleConvData)
	{
		fixedAysnAddOne2OneItemTiming += Time.deltaTime;
		if (fixedAysnAddOne2OneItemTiming >= PrivateChatSheet.FixedAysnAddItemInterval)
		{
			fixedAysnAddOne2OneItemTiming -= PrivateChatSheet.FixedAysnAddItemInterval;
			
			int count = 0;
			while (one2oneMsgUnshiftAddIndex < singleConvData.Count && count < PrivateChatSheet.SynCntPerFrame)
			{
				// Counts back from the newest chat, so each pass inserts older items in front of
				// newer ones.
				int reverseIndex = singleConvData.Count - one2oneMsgUnshiftAddIndex - 1;
				int reverseForwardLimit = reverseIndex - PrivateChatSheet.SynCntPerFrame;
				// The lower bound is inclusive: with SynCntPerFrame 3 and 10 chats, the first pass
				// inserts chats 9, 8, 7 and 6, which is four items.
				for (int i = reverseIndex; i >= 0 && i >= reverseForwardLimit; i--)
				{
					UnshiftAddListItem(one2oneMsgsScrollView, PrivateChatSheet.ChatingMsgTopLimit, singleConvData.GetChatData(i).ToMessageItem(), prefabOne2oneMsgItem);
					one2oneMsgUnshiftAddIndex ++;
					count++;
				}
				one2oneMsgsScrollView.AutoLayout();
				one2oneMsgsScrollView.MoveToBottom();
			}
		}
	}

	public static ListItem UnshiftAddListItem (ScrollView scrollView, int topLimit
	                                           , object itemData, ListItem prefabItem)
	{
		ListItem newItem = null;
		
		UIObject removeObj = null;
		// Items come newest first, so a full view already holds the newest topLimit: an older one
		// is not shown (dropping the front would drop the item just put there).
		if (scrollView.numUIObject >= topLimit)
			return null;
		while(scrollView.numUIObject >= topLimit)
		{
			removeObj = scrollView.shiftUIObject();
			removeObj.OnClear();
			UIObject.TryDestroy(removeObj);
		}
		
		// Each item is a fresh instance of the prefab, filled with the message data and inserted
		// at the front of the list.
		newItem = (ListItem)ScriptableObject.Instantiate(prefabItem);
		newItem.SetRowData(itemData);

		scrollView.UnshiftUIObject(newItem);
		
		return newItem;
	}
	#endregion
}
