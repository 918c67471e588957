/*
 * Builds the mail menu's layout once in Init and keeps its pages on a navigator stack, with the
 * list page at the bottom and a letter, report or compose page pushed over it. ShowPage rebuilds
 * the visible rows from Message's headers for the selected tab. It leaves out ids that Message
 * marks deleted and pages them by PAGE_SIZE. OnPush starts the four downloads, and each one's
 * callback redraws the current page unless a delete animation is running. DeleteSelected groups
 * the picked rows' ids by box and sends one request per box; each reply marks them deleted in
 * Message, and RemoveRows animates them out. Update destroys the faded rows once the list is
 * still.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Mail: tabs for the inbox (player and system letters), the outbox and the battle reports, kept by
/// Message; a page shows PAGE_SIZE headers (EmailItem rows in a ScrollViewForMail). A row opens the
/// letter (InboxObj) or the report (ReportObj) on a page over the list; Compose opens ComposeObj.
/// In edit mode the rows get check boxes (or all are picked at once) and Delete removes the picked
/// ones on the server (messageAction.php: act "delete", messageId the ids, boxType inbox / system /
/// outbox / report); Message leaves them out of the lists and counts from then on.
/// OnPush: {"subMenu": "compose", ...ComposeObj.setData's keys} opens the form at once.
/// </summary>
[Serializable]
public class EmailMenu : ComposedMenu
{
	/// <summary>
	/// These values double as titleTab indexes, in the order of its toolbarStrings (Inbox, Outbox,
	/// Reports), so selectedIndex is used directly as the box type.
	/// </summary>
	public const int INBOX_TYPE = 0;
	public const int OUTBOX_TYPE = 1;
	public const int REPORT_TYPE = 2;
	private const int PAGE_SIZE = 10;

	public ComposedUIObj listPage;
	public ScrollViewForMail mailList;
	public EmailItem mailItem;
	public Button btnCompose;
	public Button btnEdit;
	public Button btnSelectAll;
	public Button btnDelete;
	public Button btnPrev;
	public Button btnNext;
	public Label pageLabel;
	public Label emptyLabel;
	public InboxObj inboxObj;
	public ReportObj reportObj;
	public ComposeObj composeObj;

	[NonSerialized]
	private static EmailMenu singleton;
	[NonSerialized]
	private NavigatorController nc = new NavigatorController();
	private bool editable;
	private bool selectAll;
	/// <summary>
	/// Zero-based, and ShowPage always clamps it into the range of existing pages.
	/// </summary>
	private int curPage;
	/// <summary>
	/// Rows taken out by a delete animation, kept alive until Update sees the animation has ended.
	/// </summary>
	private ArrayList dropped = new ArrayList();

	public static EmailMenu getInstance()
	{
		return singleton;
	}

	public override void Init()
	{
		base.Init(false);
		singleton = this;
		menuHead.rect = new Rect(0, 0, 640, Constant.UIRect.MENUHEAD_H2);
		menuHead.setTitle(Datas.getArString("MainChrome.MessagesTab_Title"));
		menuHead.leftHandler = Back;
		titleTab.rect = new Rect(20, Constant.UIRect.MENUHEAD_H2, 600, 60);
		titleTab.toolbarStrings = new string[] { Datas.getArString("Mail.Inbox"), Datas.getArString("Mail.Outbox"), Datas.getArString("Mail.Reports") };
		// Changing tab leaves edit mode and starts again at the first page.
		titleTab.indexChangedFunc = new Action<int>(delegate(int index) { SetEditable(false); ShowPage(0); });
		// The page area fills everything under the tabs; the list, letter, report and compose
		// pages all share it.
		Rect page = new Rect(0, titleTab.rect.yMax, 640, rect.height - titleTab.rect.yMax);
		listPage.rect = page;
		// Starts 70 below the page top, under the button row at y 10, and ends 80 above the
		// bottom, where the pager row sits at height - 70.
		mailList.rect = new Rect(0, 70, 640, page.height - 150);
		mailList.Init();
		LayoutRow();
		PlaceButton(btnCompose, 20, 10, "Mail.Compose", new Action(delegate() { PushPage(composeObj); composeObj.setData(new Hashtable { { "title", Datas.getArString("Mail.Compose") } }); }));
		PlaceButton(btnEdit, 460, 10, "Mail.Edit", new Action(delegate() { SetEditable(!editable); }));
		// Only flips the flag; SetEditable resets it to false whenever edit mode is entered or
		// left.
		PlaceButton(btnSelectAll, 20, 10, "Mail.SelectAll", new Action(delegate() { selectAll = !selectAll; }));
		PlaceButton(btnDelete, 240, 10, "Mail.Delete", new Action(DeleteSelected));
		PlaceButton(btnPrev, 20, page.height - 70, "Common.Prev", new Action(delegate() { ShowPage(curPage - 1); }));
		PlaceButton(btnNext, 460, page.height - 70, "Common.Next", new Action(delegate() { ShowPage(curPage + 1); }));
		pageLabel.rect = new Rect(200, page.height - 70, 240, 60);
		emptyLabel.rect = new Rect(40, 100, 560, 60);
		emptyLabel.txt = Datas.getArString("Mail.Empty");
		// btnCompose and btnSelectAll share the spot at (20, 10); SetEditable shows only one of
		// them at a time.
		listPage.component = new UIObject[] { mailList, btnCompose, btnEdit, btnSelectAll, btnDelete, btnPrev, pageLabel, btnNext, emptyLabel };

		inboxObj.rect = reportObj.rect = composeObj.rect = page;
		inboxObj.scrollView.rect = new Rect(0, 0, 640, page.height);
		inboxObj.titleComponent.rect = new Rect(0, 0, 640, 180);
		inboxObj.labelDate.rect = new Rect(400, 10, 220, 40);
		inboxObj.iconEnvelope.rect = new Rect(20, 10, 60, 60);
		inboxObj.messageToOrFrom.rect = new Rect(90, 10, 100, 40);
		inboxObj.userName.rect = new Rect(190, 10, 200, 40);
		inboxObj.messageSubject.rect = new Rect(90, 70, 530, 60);
		inboxObj.divideline1.rect = new Rect(20, 170, 600, 4);
		inboxObj.titleComponent.component = new UIObject[] { inboxObj.labelDate, inboxObj.iconEnvelope, inboxObj.messageToOrFrom, inboxObj.userName, inboxObj.messageSubject, inboxObj.divideline1 };
		inboxObj.messageBody.rect = new Rect(20, 0, 600, 0);
		inboxObj.messageComponent.rect = new Rect(0, 0, 640, 0);
		inboxObj.scrollView.component = new UIObject[] { inboxObj.titleComponent, inboxObj.messageComponent };
		inboxObj.Init();
		// ReportObj draws in its menu's space, not in a group of its own.
		reportObj.componentHeader.rect = new Rect(0, page.y, 640, 100);
		reportObj.headerTitle.rect = new Rect(20, 0, 600, 40);
		reportObj.headerDate.rect = new Rect(20, 50, 300, 40);
		reportObj.headerNo.rect = new Rect(340, 50, 280, 40);
		reportObj.componentHeader.component = new UIObject[] { reportObj.headerTitle, reportObj.headerDate, reportObj.headerNo };
		// The loot panel (a battle's or a transport's) under the header, the scroll under it.
		reportObj.componentLoot.rect = new Rect(0, page.y + 100, 640, 220);
		reportObj.scrollDisplay.rect = new Rect(0, page.y + 320, 640, page.height - 320);
		reportObj.Init();
		composeObj.labelTitle.rect = new Rect(20, 10, 600, 50);
		composeObj.labelTo.rect = new Rect(20, 70, 120, 50);
		composeObj.txtTo.rect = new Rect(140, 70, 480, 50);
		composeObj.labelSubject.rect = new Rect(20, 130, 120, 50);
		composeObj.txtSubject.rect = new Rect(140, 130, 480, 50);
		composeObj.icon.rect = new Rect(560, 10, 60, 50);
		composeObj.txtMessage.rect = new Rect(20, 190, 600, 400);
		composeObj.btnSend.rect = new Rect(440, 610, 180, 60);
		composeObj.Init();
		nc.Init();
		nc.soundOn = false;
		// Sound is off for this stack, and the list page becomes its root.
		nc.push(listPage);
	}

	// The row template's parts, copied to every row.
	private void LayoutRow()
	{
		// Each row is 100 high, and the divider sits on its last two pixels.
		mailItem.rect = new Rect(0, 0, 640, 100);
		mailItem.clickBtn.rect = new Rect(0, 0, 640, 100);
		mailItem.bgClick.rect = mailItem.bgUnread.rect = new Rect(0, 0, 640, 100);
		mailItem.btnNewMultiSelect.rect = new Rect(10, 30, 40, 40);
		mailItem.envelopeIcon.rect = new Rect(20, 20, 50, 50);
		mailItem.userName.rect = mailItem.reportSub.rect = new Rect(80, 10, 360, 40);
		mailItem.subject.rect = new Rect(80, 50, 500, 40);
		mailItem.date.rect = mailItem.reportMes.rect = new Rect(440, 10, 190, 40);
		mailItem.iconGoto.rect = new Rect(600, 35, 30, 30);
		mailItem.divideline.rect = new Rect(10, 98, 620, 2);
	}

	private void PlaceButton(Button b, float x, float y, string key, Action click)
	{
		// Every button gets the same 160 x 60 size.
		b.rect = new Rect(x, y, 160, 60);
		b.txt = Datas.getArString(key);
		b.OnClick = click;
	}

	public override void OnPush(object param)
	{
		base.OnPush(param);
		// Each opening returns to the list, on the inbox tab, out of edit mode, at page 0, before
		// any download finishes.
		nc.pop2Root();
		titleTab.selectedIndex = INBOX_TYPE;
		SetEditable(false);
		ShowPage(0);
		Message message = Message.getInstance();
		// A redraw during a delete animation would rebuild the rows under it; RemoveRows and
		// Update take care of that case instead.
		Boo.Lang.ICallable refresh = new CompilerGenerated.NoArgHandler(delegate()
		{
			if (mailList.m_state != ScrollView.Panel_State.PANEL_DELETE_ITEM)
				ShowPage(curPage);
		});
		// Each of the four downloads calls refresh when it finishes, so the page may be redrawn up
		// to four times.
		message.DownLoadInboxs(false, refresh);
		message.DownLoadInboxs(true, refresh);
		message.DownLoadOutboxs(refresh);
		message.DownLoadReports(refresh);
		Hashtable p = param as Hashtable;
		if (p != null && _Global.GetString(p["subMenu"]) == "compose")
		{
			PushPage(composeObj);
			// The caller's table is filled in with a default title and passed on as is.
			if (p["title"] == null)
				p["title"] = Datas.getArString("Mail.Compose");
			composeObj.setData(p);
		}
	}

	public virtual bool isEditable()
	{
		return editable;
	}

	public virtual bool isListItemSelectAll()
	{
		return selectAll;
	}

	public virtual bool isInSubMenu
	{
		get { return nc.uiNumbers > 1; }
	}

	public override void PopSubMenu()
	{
		// The compose form's keyboard is cleared before any page is popped.
		composeObj.clearKeyboard();
		nc.pop();
	}

	private void PushPage(UIObject page)
	{
		// Opening any page ends edit mode and clears select-all.
		SetEditable(false);
		nc.push(page);
	}

	// The menu head's back: a page goes back to the list, the list closes the menu.
	private void Back()
	{
		if (isInSubMenu)
			PopSubMenu();
		else
			close();
	}

	public override bool OnBackButton()
	{
		// Returning false lets the caller handle back on the list itself.
		if (!isInSubMenu)
			return false;
		PopSubMenu();
		return true;
	}

	private void SetEditable(bool edit)
	{
		editable = edit;
		selectAll = false;
		btnEdit.txt = Datas.getArString(edit ? "Mail.Done" : "Mail.Edit");
		btnCompose.SetVisible(!edit);
		btnSelectAll.SetVisible(edit);
		btnDelete.SetVisible(edit);
	}

	private static string BoxType(int type, bool isSys)
	{
		// Example: type 0 with isSys gives "system", without it "inbox"; type 2 gives "report";
		// any other type gives "outbox".
		return type == INBOX_TYPE ? (isSys ? "system" : "inbox") : type == REPORT_TYPE ? "report" : "outbox";
	}

	private static int IdOf(HashObject header)
	{
		// A header's rid, when present, takes precedence over its messageId.
		return _Global.INT32(header["rid"] != null ? header["rid"] : header["messageId"]);
	}

	// The indexes (Message's) of the headers of the tab that were not deleted.
	private ArrayList Listed(int type)
	{
		ArrayList list = new ArrayList();
		HashObject header;
		// The scan stops at the first null header, so Message's indexes must run from 0 without
		// gaps. With headers 0 to 4 and header 2 deleted, the result is [0, 1, 3, 4].
		for (int i = 0; (header = Message.getInstance().getMessageHeader(type, i)) != null; i++)
			if (!Message.getInstance().IsDeleted(BoxType(type, _Global.INT32(header["isSys"]) == 1), IdOf(header)))
				list.Add(i);
		return list;
	}

	private EmailItem NewRow(int type, int index)
	{
		EmailItem row = UnityEngine.Object.Instantiate(mailItem) as EmailItem;
		row.Init();
		row.resetData(type, index);
		return row;
	}

	private void ShowPage(int page)
	{
		int type = titleTab.selectedIndex;
		ArrayList listed = Listed(type);
		// Rounds up, with at least one page even when nothing is listed: 23 headers give (23 + 9)
		// / 10 = 3 pages, and 0 headers give 1.
		int pages = Mathf.Max(1, (listed.Count + PAGE_SIZE - 1) / PAGE_SIZE);
		// Keeps Prev from going below 0 and pulls the page back when deletions shrink the list.
		curPage = Mathf.Clamp(page, 0, pages - 1);
		// Old rows are destroyed before the list forgets them; clearUIObject alone would leave
		// their objects behind.
		mailList.forEachNewComponentObj(delegate(UIObject row) { UIObject.TryDestroy(row); });
		mailList.clearUIObject(false, true);
		// curPage 1 shows listed[10] to listed[19], or fewer on the last page.
		for (int i = curPage * PAGE_SIZE; i < listed.Count && i < (curPage + 1) * PAGE_SIZE; i++)
			mailList.addUIObject(NewRow(type, (int)listed[i]));
		mailList.AutoLayout();
		ShowPager(listed.Count, pages);
	}

	private void ShowPager(int count, int pages)
	{
		pageLabel.txt = (curPage + 1) + "/" + pages;
		btnPrev.SetVisible(curPage > 0);
		btnNext.SetVisible(curPage < pages - 1);
		emptyLabel.SetVisible(count == 0);
	}

	private void DeleteSelected()
	{
		int type = titleTab.selectedIndex;
		Hashtable ids = new Hashtable();
		foreach (UIObject obj in mailList.newComponent)
		{
			EmailItem row = obj as EmailItem;
			if (row == null || !row.isSelect)
				continue;
			// Unpicked once sent: a row the server keeps is not picked in the next edit mode.
			row.btnNewMultiSelect.selected = false;
			string box = BoxType(type, row.isSysBox);
			// Ids are comma-joined per box. Example: picked inbox rows 5 and 8 and system row 9
			// give inbox "5,8" and system "9". Only the inbox tab can yield two boxes.
			ids[box] = ids[box] == null ? row.id + "" : ids[box] + "," + row.id;
		}
		foreach (DictionaryEntry entry in ids)
		{
			string box = (string)entry.Key;
			string list = (string)entry.Value;
			// One request per box; the callback captures that box's list and the tab it came from.
			UnityNet.reqAction(new UnityScript.Lang.Array("delete", list, box), new CompilerGenerated.HashObjectHandler(delegate(HashObject result)
			{
				// The ids must be marked deleted before RemoveRows, which finds its rows through
				// IsDeleted.
				Message.getInstance().Deleted(box, list);
				RemoveRows(type, box);
			}), null);
		}
		// Edit mode ends at once, without waiting for the server's replies.
		SetEditable(false);
	}

	// Fades out the rows just deleted; the headers of the next page move up into their place.
	private void RemoveRows(int type, string box)
	{
		// If the user switched tabs or another animation is still running, a plain rebuild
		// replaces the animation.
		if (titleTab.selectedIndex != type || mailList.m_state == ScrollView.Panel_State.PANEL_DELETE_ITEM)
		{
			ShowPage(curPage);
			return;
		}
		UnityScript.Lang.Array gone = new UnityScript.Lang.Array();
		for (int i = 0; i < mailList.newComponent.Count; i++)
		{
			EmailItem row = mailList.newComponent[i] as EmailItem;
			if (Message.getInstance().IsDeleted(BoxType(type, row.isSysBox), row.id))
			{
				gone.Push(i);
				dropped.Add(row);
			}
		}
		ArrayList listed = Listed(type);
		int kept = mailList.newComponent.Count - gone.length;
		// With every row on the page gone, ShowPage redraws, moving back a page if this was the
		// last one.
		if (kept == 0)
		{
			ShowPage(curPage);
			return;
		}
		UnityScript.Lang.Array added = new UnityScript.Lang.Array();
		// Listed already excludes the deleted ids, so the kept rows are listed[curPage * 10]
		// onward. Example: on page 0 with 3 of 10 rows deleted, 7 are kept and the new rows are
		// listed[7] to listed[9]. Near the end of the list there may be fewer.
		for (int i = curPage * PAGE_SIZE + kept; i < listed.Count && added.length < gone.length; i++)
			added.Push(NewRow(type, (int)listed[i]));
		mailList.deleteItemWithAnimation(gone, added, curPage, 1);
		// Uses the same page count as ShowPage, but curPage is not clamped here.
		ShowPager(listed.Count, Mathf.Max(1, (listed.Count + PAGE_SIZE - 1) / PAGE_SIZE));
	}

	public virtual void clickInbox(Hashtable data)
	{
		int type = _Global.INT32(data["type"]);
		// index is Message's header index for that tab, as given to the row by resetData.
		HashObject header = Message.getInstance().getMessageHeader(type, _Global.INT32(data["index"]));
		if (header == null)
			return;
		Hashtable letter = new Hashtable();
		letter["type"] = type;
		letter["messageId"] = _Global.INT32(header["messageId"]);
		letter["messageType"] = _Global.INT32(header["messageType"]);
		letter["subject"] = _Global.GetString(header["subject"]);
		letter["userId"] = _Global.INT32(header["userId"]);
		letter["isSystemUser"] = _Global.INT32(header["isSystemUser"]) == 1;
		letter["date"] = _Global.INT64(header["unixTime"]);
		letter["isSys"] = _Global.GetBoolean(data["isSys"]);
		letter["name"] = _Global.GetString(header["displayName"]);
		// For messageType 2 carrying an alliance name, the sender is shown through the alliance
		// format string instead of the display name.
		if (_Global.INT32(header["messageType"]) == 2 && header["allianceName"] != null)
			letter["name"] = String.Format(Datas.getArString("Alliance.MessageSender"), _Global.GetString(header["allianceName"]));
		PushPage(inboxObj);
		inboxObj.setData(letter);
	}

	public virtual void clickReport(Hashtable data)
	{
		HashObject header = Message.getInstance().getMessageHeader(REPORT_TYPE, _Global.INT32(data["index"]));
		if (header == null)
			return;
		PushPage(reportObj);
		reportObj.setData(header);
	}

	public override void Update()
	{
		base.Update();
		// ScrollViewForMail takes drags inside actRect: where the list was last drawn.
		mailList.ResetActRect();
		// Lets the navigator update whichever page is on top.
		nc.u_Update();
		// Rows faded out by a deletion go once the list is still again.
		if (dropped.Count > 0 && mailList.m_state != ScrollView.Panel_State.PANEL_DELETE_ITEM)
		{
			foreach (UIObject row in dropped)
				UIObject.TryDestroy(row);
			dropped.Clear();
		}
	}

	public override void FixedUpdate()
	{
		nc.u_FixedUpdate();
	}

	public override void DrawTitle()
	{
		// The tabs are hidden while a letter, report or compose page covers the list.
		if (!isInSubMenu)
			titleTab.Draw();
	}

	public override void DrawItem()
	{
		nc.DrawItems();
	}

	public override void OnPop()
	{
		// Closing the menu also clears the compose keyboard, since PopSubMenu may not have run.
		composeObj.clearKeyboard();
	}
}
