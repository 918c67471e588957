/*
 * Runs a chat screen with a global tab, an alliance tab that has member and officer sub-channels,
 * and a private tab. It polls the server for new messages and sends what the player types.
 * Incoming and sent messages are first appended to capped per-channel queues and to the mixed
 * g_itemsAll list, and Update then moves queued rows into the visible ScrollView one at a time.
 * Update drives polling through whetherGetChat and getChat, which share the g_curNewest cursors
 * and a status flag that blocks overlapping requests. The input bar slides up in maxStep steps
 * when the keyboard opens and resizes the active list to match, while on Android the AndroidChat
 * helper takes input through delegates wired in Init. Init creates the head menu, the join tip
 * copy, the queues and the handlers that OnPush, Update and the draw methods use, so it has to run
 * first.
 */
using Boo.Lang.Runtime;
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityScript.Lang;


[Serializable]
public class ChatMenu : Menu
{
    
    public object IgnoredUsers;
    
    /// <summary>
    /// Template only. Init instantiates it into g_headMenu, and every later title, update and draw
    /// call goes to that copy.
    /// </summary>
    public MenuHead clone_headMenu;

    public MenuHead g_headMenu;

    /// <summary>
    /// Its width switches between 195 on tabs without the "+" help button and 120 on tabs that show
    /// it, so the two buttons share the input row.
    /// </summary>
    public Button g_buttonSend;

    public Button g_buttonRequest;

    public InputBox g_messageTxt;

    public ToolBar g_toolBar;

    /// <summary>
    /// Prototype row. addComponentForScrollView instantiates one copy per message it moves into a
    /// list and fills it through SetRowData.
    /// </summary>
    public ListItem tempItem;

    public Label allianceAlert;

    public Button allianceBtn;

    /// <summary>
    /// Template for the join-alliance hint. Init instantiates clone_joinAllianceTip from it, and
    /// only the copy is positioned, drawn and cleared.
    /// </summary>
    public JoinAllianceDes joinAllianceTip;

    private JoinAllianceDes clone_joinAllianceTip;

    public Button userSettingBtn;

    /// <summary>
    /// Member/officer sub-tabs under the alliance tab. They are hidden by default and made visible
    /// only when SetAllianceChannelsState finds officer rights.
    /// </summary>
    public ToolBar allianceChatToolbar;

    /// <summary>
    /// One list per channel. Only the list of the selected tab (and sub-tab) is updated and drawn,
    /// and the others keep their rows while hidden.
    /// </summary>
    public ScrollView globalScrollView;

    public ScrollView allianceScrollView;

    public ScrollView allianceOfficerScrollView;

    public Label g_bgMiddleBodyTop;

    public Label g_bgBottom;

    public Label inputImply;

    /// <summary>
    /// The notice icon, row, title and button are shown or hidden together by displayNoticeSetting,
    /// depending on whether ChatNotices has a current notice.
    /// </summary>
    public Label noticeIcon;

    public Label noticeRow;

    public Label noticeTitle;

    public Button noticeButton;

    /// <summary>
    /// The input bar group that slides with the keyboard. RealInputRect adds g_messageTxt's rect to
    /// this rect's position, so the text box is laid out relative to it.
    /// </summary>
    public ComposedUIObj componentMove;

    private int moveToYPosition;

    /// <summary>
    /// Pixels per slide step. setMoveSpeed sets it from the keyboard height, and on Android Init
    /// sets it from _Global.CalculateKeyboardSpeed. Until then it is 0, so a slide changes no
    /// heights.
    /// </summary>
    private int moveSpeed;

    /// <summary>
    /// Steps in a full slide. The full distance the bar travels is moveSpeed * maxStep.
    /// </summary>
    private int maxStep = 5;

    /// <summary>
    /// The bar's lowered y, computed once in Init. AdjustInputLayout_AfterInputModeChanged treats
    /// any y above it as "raised".
    /// </summary>
    private int OriginalYPosition;

    private int framePerMove = 2;

    /// <summary>
    /// True while a slide is under way. Update advances it one step per frame off Android, and the
    /// send button stays disabled while it is set.
    /// </summary>
    private bool isMoveComponent;

    /// <summary>
    /// Direction of the next slide step: true slides the bar up, false slides it down.
    /// </summary>
    private bool isMoveUp = true;

    /// <summary>
    /// Steps taken by the current slide. moveBottomUpAndDown counts it up past maxStep on the way
    /// up and down to 0 on the way back.
    /// </summary>
    private int moveStep;

    private int count;

    /// <summary>
    /// Set once the upward slide finishes. setMoveSpeed does not start another slide while it is
    /// set, and resetBottomOriginalPos clears it.
    /// </summary>
    private bool componentMoveIsTop;

    /// <summary>
    /// Keyboard height from the previous setMoveSpeed call. AdjustInputLayout_AfterInputModeChanged
    /// moves the bar by the difference between it and the new height.
    /// </summary>
    private float keyboardViewHeight;

    [NonSerialized]
    private static int VIEW_HEIGHT = 670;

    [NonSerialized]
    private static int VIEW_HEIGHT_ALLIANCE = 670;

    [NonSerialized]
    public const int NoticeHeight = 78;

    /// <summary>
    /// Sent as the first poll argument. sendChat overwrites it with the channel of each send (1, 2,
    /// 3 or 5), so later polls carry the last value used.
    /// </summary>
    private int chatType = 1;

    private int chatTypeId = 1;

    private int timestamp;

    private int chatCounter;

    /// <summary>
    /// Per-channel poll cursors keyed "c1" to "c5". getChat sends some of them and replaces all
    /// five from the reply's nextNewests.
    /// </summary>
    private System.Collections.Hashtable g_curNewest = new System.Collections.Hashtable();

    /// <summary>
    /// Row cap for the visible lists. addComponentForScrollView removes the oldest row once a list
    /// is past it.
    /// </summary>
    private int g_MessageMaxNum = 30;

    /// <summary>
    /// Pending rows for the global list. Whispers, item-win notices and the rules row are queued
    /// here too, and addComponentForScrollView drains it one row per call.
    /// </summary>
    public UnityScript.Lang.Array g_itemsGloble;

    public UnityScript.Lang.Array g_itemsAlliance;

    /// <summary>
    /// Mixed-channel history for the main-screen summary. addItem caps it at 80, and OnPop and
    /// generateMesForMainChrom trim it further.
    /// </summary>
    public UnityScript.Lang.Array g_itemsAll;

    /// <summary>
    /// Pending rows for the officer list. It is first created in InitAllianceChat, not in Init's
    /// list of queues.
    /// </summary>
    public UnityScript.Lang.Array g_itemsAllianceOfficer;

    /// <summary>
    /// True only on the global tab. GetViewY uses it to choose which list's y to report.
    /// </summary>
    private bool g_isGlobal = true;

    private bool g_checkiPhoneKeyboard;

    [NonSerialized]
    private static ChatMenu g_instance;

    [NonSerialized]
    public static int GETTING_CHAT;

    [NonSerialized]
    public static int GETTED_CHAT = 1;

    private int offset = 10;

    /// <summary>
    /// The player's officer type. It is stamped onto sent alliance and officer rows, refreshed in
    /// OnPush, and updated from send replies when the title changes.
    /// </summary>
    private int userTitle;

    /// <summary>
    /// Starts at GETTED_CHAT (idle). getChat sets it to GETTING_CHAT, and either callback returns
    /// it to idle.
    /// </summary>
    private int getChatStatus = GETTED_CHAT;

    /// <summary>
    /// Re-read every Update. While it is non-null, displayNoticeSetting lays the lists out below
    /// the notice row.
    /// </summary>
    private Notice currentNotice;

    [HideInInspector]
    public AndroidChat androidChat;

    public PrivateChatSheet privateChatSheet;

    /// <summary>
    /// True when the player holds the Huddle alliance right. It decides whether the sub-toolbar
    /// shows and whether both alliance lists sit below it.
    /// </summary>
    private bool hasOfficerPermission;

    [NonSerialized]
    public const int SheetGlobal = 0;

    [NonSerialized]
    public const int SheetAlliance = 1;

    [NonSerialized]
    public const int SheetPrivate = 2;

    [NonSerialized]
    public const int SheetAllianceMember = 0;

    [NonSerialized]
    public const int SheetAllianceOfficer = 1;

    [NonSerialized]
    public const int ChatDataTypeGlobal = 1;

    [NonSerialized]
    public const int ChatDataTypeAlliance = 2;

    [NonSerialized]
    public const int ChatDataTypePrivate = 3;

    [NonSerialized]
    public const int ChatDataTypeAllianceHelp = 4;

    [NonSerialized]
    public const int ChatDataTypeAllianceOfficer = 5;

    /// <summary>
    /// The list that is visible this frame, or null. Update reads its drag state to pause polling
    /// and row insertion.
    /// </summary>
    private ScrollView currScrollView;

    private int temp_counter;

    /// <summary>
    /// Seconds since the last row was moved from a queue into the visible list. It resets after
    /// each insertion.
    /// </summary>
    private float timerToAddComp;

    /// <summary>
    /// The drag state that Update has accepted. It only follows curTouched to false after the list
    /// has stayed still for 2 s.
    /// </summary>
    private bool oldTouched;

    private bool curTouched;

    /// <summary>
    /// Time the list has spent still since a release. It reaches 2 s before the release is
    /// accepted.
    /// </summary>
    private float timerForTouchInterval;

    /// <summary>
    /// When false (during a drag), whetherGetChat refuses further polls once timesGetChat has
    /// reached 1.
    /// </summary>
    private bool getChatWhenTouched = true;

    /// <summary>
    /// Poll intervals in seconds, compared against differences of GameMain.unixtime. The fast one
    /// applies within GET_CHAT_DURATION seconds of the last send.
    /// </summary>
    private int FAST_INTERVAL = 5;

    private int SLOW_INTERVAL = 20;

    private int GET_CHAT_DURATION = 30;

    private int defaultInterval = 10;

    private bool isInGetCharDuration = false;

    /// <summary>
    /// Set by both getChat callbacks, so the interval counts from the reply, not from the request.
    /// </summary>
    private long lastGetChatTime;

    /// <summary>
    /// Set by sendChat and by OnPush. whetherGetChat compares it with GET_CHAT_DURATION to choose
    /// the interval.
    /// </summary>
    private long lastSendChatTime;

    private long curTime;

    /// <summary>
    /// Polls allowed since the last drag began, capped at 1 in whetherGetChat.
    /// </summary>
    private int timesGetChat;

    /// <summary>
    /// Set by CheckIsInAlliance from the alliance id being above zero. It gates the alliance lists,
    /// the send path and the join prompt.
    /// </summary>
    private bool g_isJoinAlliance;

    /// <summary>
    /// Set whenever g_itemsAll gains or loses rows the main screen should show.
    /// generateMesForMainChrom clears it, and callers read it through isNeedUpdateMes.
    /// </summary>
    private bool g_isNeedUpdateMes;

    /// <summary>
    /// Row budget for the main-screen summary. With the default 2, the counts 0, 1 and 2 pass and
    /// the fourth kept row stops the loop, so three rows are formatted.
    /// </summary>
    private int g_messageNoForMainChrom = 2;

    /// <summary>
    /// Pixel width budget used by calculateLength. It defaults to 480 and MainChromChatTextWidth
    /// can replace it.
    /// </summary>
    private int wordsLength = 480;

    /// <summary>
    /// Set by Init and cleared by the first OnPush, which queues the rules row once.
    /// </summary>
    private bool g_isFirstLoginChat;

    /// <summary>
    /// Scratch state for helpInforOfOthers. It is rewritten for every helped item and read only
    /// while that item's toast is built.
    /// </summary>
    private string helperNames;

    private string helpItemName;

    private string helpItemIevel;

    private bool hasGetInfor;

    private HashObject helpItem;

    /// <summary>
    /// Consecutive client-side poll failures. The getChat error callback raises it, and a
    /// successful poll or the third failure sets it back to 0.
    /// </summary>
    private int exceptionNum;

    private int exceptionNumLimit = 3;

    /// <summary>
    /// Scratch cap in addItem: 40 for channel queues, 80 for g_itemsAll.
    /// </summary>
    private int maxNumForChatSaved;

    /// <summary>
    /// Channel cursors c1..c5 start at -1. getChat and ClearAllianceChatInfo write to the same
    /// keys.
    /// </summary>
    public ChatMenu()
    {
        for (int i = 1; i <= 5; i++)
            this.g_curNewest["c" + i.ToString()] = -1;
    }

    public override void Init()
    {
        ChatMenu chatMenu = this;
        // Works on a copy of the template, so setTitle below and the later
        // setPaymentContentsVisible calls change only this copy.
        this.g_headMenu = (MenuHead)UnityEngine.Object.Instantiate(this.clone_headMenu);
        // Read before displayNoticeSetting runs further down, which chooses the layout by whether
        // this is null.
        this.currentNotice = ChatNotices.instance().GetCurrentNotice();
        this.userTitle = Constant.Alliance.Member;
        this.inputImply.Init();
        this.inputImply.txt = Datas.getArString("Common.MaxCharacters");
        this.allianceScrollView.Init();
        this.globalScrollView.Init();
        // Fresh queues on every Init. Rows queued before a re-Init are dropped, while the cursors
        // set in the constructor are kept.
        this.g_itemsGloble = new UnityScript.Lang.Array();
        this.g_itemsAlliance = new UnityScript.Lang.Array();
        this.g_itemsAll = new UnityScript.Lang.Array();
        this.g_buttonSend.OnClick = new CompilerGenerated.NoArgHandler(this.handleBtnSend);
        this.g_messageTxt.ActiveClick = new CompilerGenerated.NoArgHandler(this.handleClickText);
        this.g_messageTxt.Guid = Constant.InputBoxGuid.CHAT_INPUT;
        // OnOutInputBox is a static hook on InputBox, so this assignment replaces whatever handler
        // it held. It resets the bar when the keyboard is dismissed.
        InputBox.OnOutInputBox = new CompilerGenerated.NoArgHandler(this.InputBoxKeyboard_OnOut);
        // Caps the typed length at Constant.ChatMaxLength, which is the limit the inputImply hint
        // text tells the player about.
        this.g_messageTxt.SetInputBoxMaxChars(Constant.ChatMaxLength);
        this.g_messageTxt.Init();
        this.g_messageTxt.SetText(string.Empty);
        this.g_bgMiddleBodyTop.Init();
        this.g_bgBottom.Init();
        this.g_headMenu.Init();
        this.g_toolBar.Init();
        this.g_toolBar.SetDefaultNormalTxtColor(FontColor.Orange);
        this.g_toolBar.SetDefaultOnNormalTxtColor(FontColor.White);
        this.userSettingBtn.Init();
        this.userSettingBtn.OnClick = new CompilerGenerated.NoArgHandler(this.handleUserSetting);
        // Android has no Update-driven slide, but moveSpeed still feeds the focused-height math in
        // indexChangedFunc and OnAllianceChatIndexChanged.
        if (RuntimePlatform.Android == Application.platform)
        {
            this.moveSpeed = _Global.CalculateKeyboardSpeed(this.maxStep);
        }
        // Starts idle so that whetherGetChat can let the first poll through.
        this.getChatStatus = ChatMenu.GETTED_CHAT;
        this.allianceAlert.Init();
        this.allianceBtn.Init();
        // The hint is instantiated once here. OnPush sizes and lays it out, and OnPopOver clears
        // it.
        this.clone_joinAllianceTip = (JoinAllianceDes)UnityEngine.Object.Instantiate(this.joinAllianceTip);
        this.clone_joinAllianceTip.Init();
        // Switching tabs calls indexChangedFunc, which rebuilds the input row and resizes the list
        // of the new tab.
        this.g_toolBar.indexChangedFunc = new CompilerGenerated.IntHandler(this.indexChangedFunc);
        Color color = new Color(0.07843138f, 0.07843138f, 0f, 0f);
        Color colorFromTextColorEnum = FontMgr.GetColorFromTextColorEnum(FontColor.Orange);
        // The same highlight settings are applied to the alliance sub-toolbar in InitAllianceChat,
        // except for the last colour.
        this.g_toolBar.setColorChangedValue(color, 5, 2, colorFromTextColorEnum);
        this.g_toolBar.SetTabsColor(colorFromTextColorEnum);
        this.g_isFirstLoginChat = true;
        ChatMenu.g_instance = this;
        // On game restart the static instance is cleared, so getInstance returns null until Init
        // runs again.
        GameMain.instance().resgisterRestartFunc(new CompilerGenerated.ObjectFunc(() =>
        {
            ChatMenu chatMenu1 = null;
            ChatMenu.g_instance = null;
            return chatMenu1;

        }));
        // The input bar rests at the bottom of a 960-unit tall layout, 5 units below flush.
        this.OriginalYPosition = (int)((float)960 - this.componentMove.rect.height + 5);
        this.g_bgMiddleBodyTop.useTile = false;
        this.g_bgMiddleBodyTop.tile = null;
        this.g_bgMiddleBodyTop.mystyle.normal.background = TextureMgr.instance().LoadTexture("frame_metal_top", TextureType.DECORATION);
        this.g_bgMiddleBodyTop.mystyle.border = new RectOffset(27, 27, 0, 0);
        this.g_bgBottom.useTile = true;
        this.g_bgBottom.tile = TextureMgr.instance().BackgroundSpt().GetTile("small_bar_bottom");
        this.g_bgBottom.drawTileByGraphics = true;
        // Must come after the scroll views, the sub-toolbar and the join tip exist, since it
        // positions all of them.
        chatMenu.displayNoticeSetting();
        this.g_buttonRequest.OnClick = new CompilerGenerated.NoArgHandler(this.allianceRequestPop);
        this.g_buttonRequest.mystyle.normal.background = TextureMgr.instance().LoadTexture("button_+_normal", TextureType.DECORATION);
        this.g_buttonRequest.mystyle.active.background = TextureMgr.instance().LoadTexture("button_+_down", TextureType.DECORATION);
        // On Android, typing and sending go through AndroidChat, which calls back into this menu
        // through these delegates to send, resize the lists and decide when to show its bar and
        // "+" button.
        this.androidChat = new AndroidChat();
        this.androidChat.allianceRequestPop = new CompilerGenerated.NoArgHandler(this.allianceRequestPop);
        this.androidChat.sendChat = new CompilerGenerated.StringHandler(this.SendChat);
        this.androidChat.SetChatHistoryHeight = new CompilerGenerated.IntHandler(this.SetChatHistoryHeight);
        this.androidChat.CanShowPlus = new CompilerGenerated.BoolFunc(this.CanShowPlus);
        this.androidChat.GetViewY = new CompilerGenerated.IntFunc(this.GetViewY);
        this.androidChat.GetViewHeight = new CompilerGenerated.IntFunc(this.GetViewHeight);
        this.androidChat.TargetMenu = this;
        this.androidChat.CanShowBar = new CompilerGenerated.StringPredicate(this.CanShowBar);
        // OnInit runs only after every delegate is assigned, so AndroidChat never sees an unset
        // callback during its setup.
        this.androidChat.OnInit();
        this.androidChat.SetText(string.Empty);
        this.allianceAlert.txt = Datas.getArString("Common.NoAlliance");
        this.allianceBtn.txt = Datas.getArString("Common.JoinAlliance");
        this.allianceBtn.OnClick = new CompilerGenerated.NoArgHandler(this.handleAlliance);
        this.g_headMenu.setTitle(Datas.getArString("ModalTitle.Chat"));
        this.g_buttonSend.txt = Datas.getArString("Common.Send_button");
        // The labels follow the tab indices: global, alliance, private.
        this.g_toolBar.toolbarStrings = new string[] { Datas.getArString("Common.Global") as string, Datas.getArString("Common.Alliance") as string, Datas.getArString("Chat.PrivateTab") as string };
        // Alliance and private setup run last, after the main toolbar and the Android helper
        // exist.
        chatMenu.InitAllianceChat();
        chatMenu.InitPrivateChat();
    }

    /// <summary>
    /// Resets the alliance queues and the alliance cursors 2, 4 and 5, so the next poll fetches
    /// those channels again from the start.
    /// </summary>
    public virtual void ClearAllianceChatInfo()
    {
        this.g_itemsAlliance = new UnityScript.Lang.Array();
        this.g_itemsAllianceOfficer = new UnityScript.Lang.Array();
        this.g_curNewest["c" + 2.ToString()] = -1;
        this.g_curNewest["c" + 4.ToString()] = -1;
        this.g_curNewest["c" + 5.ToString()] = -1;
    }

    private void InitAllianceChat()
    {
        // Permission stays off until SetAllianceChannelsState confirms the Huddle right, so the
        // sub-toolbar starts hidden.
        this.hasOfficerPermission = false;
        this.allianceOfficerScrollView.Init();
        this.g_itemsAllianceOfficer = new UnityScript.Lang.Array();
        this.allianceChatToolbar.Init();
        this.allianceChatToolbar.indexChangedFunc = new CompilerGenerated.IntHandler(this.OnAllianceChatIndexChanged);
        this.allianceChatToolbar.setColorChangedValue(new Color(0.07843138f, 0.07843138f, 0f, 0f), 5, 2, new Color(0.60784316f, 0.43137255f, 0.23529412f, 1f));
        this.allianceChatToolbar.toolbarStrings = new string[] { Datas.getArString("Common.Member") as string, Datas.getArString("Common.Officer") as string };
        this.allianceChatToolbar.SetVisible(false);
        this.allianceChatToolbar.SetDefaultNormalTxtColor(FontColor.White);
        this.allianceChatToolbar.SetDefaultOnNormalTxtColor(FontColor.White);
        // Resets every sub-tab's highlight, so no sub-channel starts marked as having unread
        // messages.
        for (int i = 0; i < this.allianceChatToolbar.toolbarStrings.Length; i++)
        {
            this.allianceChatToolbar.resetColorByIndex(i);
        }
    }

    private void InitPrivateChat()
    {
        this.privateChatSheet.Init();
    }

    /// <summary>
    /// The Android input bar appears only while this menu is on top, and only on global, on
    /// alliance when in an alliance, or on the private conversation list page.
    /// </summary>
    private bool CanShowBar(string topMenuName)
    {
        bool flag = true;
        bool flag1 = false;
        bool flag2 = false;
        // The remaining checks only narrow this result. A tab index outside 0 to 2 leaves it as
        // the plain "this menu is on top" test.
        flag2 = topMenuName.Equals(this.menuName);
		if (this.g_toolBar.selectedIndex == 0)
			flag2 &= flag;
		else
		{
			if (this.g_toolBar.selectedIndex == 1)
			{
				if (this.g_isJoinAlliance == flag)
					flag2 &= flag;
				else
					flag2 &= flag1;
			}
			else
			if (this.g_toolBar.selectedIndex == 2)
				flag2 &= this.privateChatSheet.CurrPageIndex == PrivateChatSheet.PrivatePageOne2OneList;
		}
        return flag2;
    }

    /// <summary>
    /// The "+" help-request button appears only in the alliance member channel. Officers viewing
    /// the officer channel do not get it.
    /// </summary>
    public virtual bool CanShowPlus()
    {
        bool flag = true;
        bool flag1 = false;
		if (this.g_toolBar.selectedIndex == 0)
            flag1 = false;
        else if (this.g_toolBar.selectedIndex == 1)
        {
            // Outside an alliance flag1 stays false, so the alliance tab shows no "+" button.
            if (this.g_isJoinAlliance == flag)
            {
                if (this.hasOfficerPermission)
                    if (this.allianceChatToolbar.selectedIndex == 1)
                        flag1 = false;
                    else
                        flag1 = true;
                else
                    flag1 = true;
            }
        }
		else
		if (this.g_toolBar.selectedIndex == 2)
			flag1 = false;
        return flag1;
    }

    /// <summary>
    /// Returns the shared base height (602 or 670), not the current list height, which may be
    /// reduced while the keyboard is up.
    /// </summary>
    public virtual int GetViewHeight()
    {
        return ChatMenu.VIEW_HEIGHT;
    }

    public virtual int GetViewY()
    {
        // The private tab also has g_isGlobal false, so there the alliance list's y is reported.
        return !this.g_isGlobal ? (int)this.allianceScrollView.rect.y : (int)this.globalScrollView.rect.y;
    }

    /// <summary>
    /// AndroidChat calls this with the height left above its own input bar. Every list, including
    /// the private detail list, is given that height at once.
    /// </summary>
    public virtual void SetChatHistoryHeight(int height)
    {
        ChatMenu chatMenu = this;
        chatMenu.SetGlobalHeight(height);
        chatMenu.SetAllianceHeight(height);
    }

    private void SetAllianceHeight(int height)
    {
		// With officer rights both alliance lists sit below the sub-toolbar, so the member list
		// also loses the toolbar's height.
		if ((bool)this.hasOfficerPermission)
			this.allianceScrollView.rect.height = (float)height - this.allianceChatToolbar.rect.height;
		else
			this.allianceScrollView.rect.height = (float)height;
        this.allianceScrollView.AutoLayout();
        this.allianceScrollView.MoveToBottom();
        this.allianceOfficerScrollView.rect.height = (float)height - this.allianceChatToolbar.rect.height;
        this.allianceOfficerScrollView.AutoLayout();
        this.allianceOfficerScrollView.MoveToBottom();
        // The private detail list loses the height of its back-to-list button in the same way.
        this.privateChatSheet.chatDetailMenu.one2oneMsgsScrollView.rect.height = (float)height - this.privateChatSheet.chatDetailMenu.gotoConvListBtn.rect.height;
        this.privateChatSheet.chatDetailMenu.one2oneMsgsScrollView.AutoLayout();
        this.privateChatSheet.chatDetailMenu.one2oneMsgsScrollView.MoveToBottom();
    }

    private void SetGlobalHeight(int height)
    {
        this.globalScrollView.rect.height = (float)height;
        this.globalScrollView.AutoLayout();
        this.globalScrollView.MoveToBottom();
    }

    /// <summary>
    /// Opens the user settings menu on its ignore-user bar.
    /// </summary>
    private void handleUserSetting()
    {
        Hashtable objs = new Hashtable();
        objs.Add("barIndex", Constant.UserSetting.IGNORE_USER);
        Hashtable objs1 = objs;
        MenuMgr.getInstance().PushMenu("UserSettingMenu", objs1);
    }

    /// <summary>
    /// Pushes the request popup and then starts lowering the input bar through Hide.
    /// </summary>
    public virtual void allianceRequestPop()
    {
        MenuMgr.instance.PushMenu("AllianceRequestPopup", null, "trans_pop");
        this.Hide();
    }

    /// <summary>
    /// With a notice, the lists are 602 tall and start at y 268. Without one, they are 670 tall and
    /// start at y 200. Officers' member list copies the officer list's rect, which sits below the
    /// sub-toolbar.
    /// </summary>
    private void displayNoticeSetting()
    {
        if (this.currentNotice != null)
        {
            // The heights are written only when the mode changes. Update calls this every frame
            // while a notice exists, so this avoids resetting heights that the keyboard animation
            // has already changed.
            if ((int)ChatMenu.VIEW_HEIGHT != 602)
            {
                ChatMenu.VIEW_HEIGHT = 602;
                this.globalScrollView.rect.height = (float)ChatMenu.VIEW_HEIGHT;
                this.allianceScrollView.rect.height = (float)ChatMenu.VIEW_HEIGHT;
                this.allianceOfficerScrollView.rect.height = (float)ChatMenu.VIEW_HEIGHT - this.allianceChatToolbar.rect.height;
                if ((bool)this.hasOfficerPermission)
                    this.allianceScrollView.rect.height = this.allianceOfficerScrollView.rect.height;
            }
            // Toolbar and lists share this band. The sub-toolbar sits 10 units above the list top,
            // and the officer list starts 10 units below the toolbar's bottom.
            this.globalScrollView.rect.y = (float)268;
            this.allianceScrollView.rect.y = (float)268;
            this.allianceChatToolbar.rect.y = (float)258;
            this.allianceOfficerScrollView.rect.y = this.allianceChatToolbar.rect.yMax + 10;
			if ((bool)this.hasOfficerPermission)
				this.allianceScrollView.rect.y = this.allianceOfficerScrollView.rect.y;
            // The join prompt sits just below the notice button. The offset centres the join
            // button vertically on the alert label.
            this.allianceAlert.rect.y = this.noticeButton.rect.yMax;
            this.allianceBtn.rect.y = this.noticeButton.rect.yMax - 0.5f * (this.allianceBtn.rect.height - this.allianceAlert.rect.height);
            // The join-alliance hint starts 55 units below the join button's top.
            this.clone_joinAllianceTip.rect.y = this.allianceBtn.rect.y + 55;
            this.noticeTitle.txt = this.currentNotice.Title;
            this.noticeIcon.useTile = true;
            this.noticeIcon.tile = TextureMgr.instance().GeneralSpt().GetTile(this.currentNotice.Image);
            this.noticeIcon.visible = true;
            this.noticeTitle.visible = true;
            this.noticeRow.visible = true;
            this.noticeButton.visible = true;
            // The click handler is rebuilt on each call, which happens every frame while a notice
            // exists. It reports the click through UnityNet.SendNoticeBI and opens the popup only
            // when the notice list is non-empty.
            this.noticeButton.OnClick = new CompilerGenerated.NoArgHandler(() =>
            {
                UnityNet.SendNoticeBI(1);
                UnityScript.Lang.Array noticesList = ChatNotices.instance().GetNoticesList();
                if (noticesList != null && noticesList.length > 0)
                    MenuMgr.instance.PushMenu("NoticePopup", null, "trans_pop");
            });
        }
        else
        {
            if ((int)ChatMenu.VIEW_HEIGHT != 670)
            {
                ChatMenu.VIEW_HEIGHT = 670;
                this.globalScrollView.rect.height = (float)ChatMenu.VIEW_HEIGHT;
                this.allianceScrollView.rect.height = (float)ChatMenu.VIEW_HEIGHT;
                this.allianceOfficerScrollView.rect.height = (float)ChatMenu.VIEW_HEIGHT - this.allianceChatToolbar.rect.height;
                if ((bool)this.hasOfficerPermission)
                    this.allianceScrollView.rect.height = this.allianceOfficerScrollView.rect.height;
            }
            // Without a notice the lists move up by 68 to y 200, matching the 68 units they gain
            // in height.
            this.globalScrollView.rect.y = (float)200;
            this.allianceScrollView.rect.y = (float)200;
            this.allianceChatToolbar.rect.y = (float)170;
            this.allianceOfficerScrollView.rect.y = this.allianceChatToolbar.rect.yMax + 10;
			if ((bool)this.hasOfficerPermission)
				this.allianceScrollView.rect.y = this.allianceOfficerScrollView.rect.y;
            // Without a notice the alert label takes the list top directly, and the join button is
            // centred on it in the same way.
            this.allianceAlert.rect.y = (float)200;
            this.allianceBtn.rect.y = (float)200 - 0.5f * (this.allianceBtn.rect.height - this.allianceAlert.rect.height);
            this.clone_joinAllianceTip.rect.y = this.allianceBtn.rect.y + 55;
            this.noticeIcon.visible = false;
            this.noticeTitle.visible = false;
            this.noticeRow.visible = false;
            this.noticeButton.visible = false;
        }
    }

    private void handleClickText()
    {
        // On Android, tapping the text box sets the slide flags; only the send button reacts to
        // them there, since Update steps the slide only off Android.
        if (RuntimePlatform.Android == Application.platform)
        {
            this.isMoveUp = true;
            this.isMoveComponent = true;
        }
    }

    public static ChatMenu getInstance()
    {
        return ChatMenu.g_instance;
    }

    /// <summary>
    /// Tab switch handler. It first restores the shared input row and hides the private sheet, then
    /// each branch adjusts what its tab needs, and finally it resizes the chosen list.
    /// </summary>
    private void indexChangedFunc(int _value)
    {
        bool flag = true;
        ChatMenu chatMenu = this;
        this.g_toolBar.resetColorByIndex(_value);
        // The reset order matters: widgets are made visible first, and the alliance branch hides
        // them again when the player has no alliance.
        this.privateChatSheet.SetVisible(false);
        this.g_headMenu.setPaymentContentsVisible(true);
        this.g_messageTxt.SetVisible(true);
        this.g_buttonSend.SetVisible(true);
        this.inputImply.SetVisible(true);
        this.g_bgBottom.SetVisible(true);
        ScrollView scrollView = null;
        if (_value == 0)
        {
            scrollView = this.globalScrollView;
            this.g_isGlobal = true;
            // The global tab has no "+" button, so the send button takes the wider 195 width.
            this.g_buttonSend.rect.width = (float)195;
            this.g_buttonRequest.SetVisible(false);
            this.androidChat.OnIndexChanged(true, false);
        }
        else if (_value == 1)
        {
            // Update recomputes inputImply.visible every frame, so this only covers the time until
            // the next Update.
            this.inputImply.visible = false;
            scrollView = this.allianceScrollView;
            this.g_isGlobal = false;
            if (this.g_isJoinAlliance == flag)
            {
                // Called first so that hasOfficerPermission is current for the branch below.
                chatMenu.SetAllianceChannelsState();
                if ((bool)this.hasOfficerPermission)
                {
                    if (this.allianceChatToolbar.selectedIndex == 1)
                    {
                        this.g_buttonSend.rect.width = (float)195;
                        this.g_buttonRequest.SetVisible(false);
                        // The officer sub-tab replaces the member list as the list to resize, and
                        // it has no "+" button.
                        scrollView = this.allianceOfficerScrollView;
                    }
                    else
                    if (this.allianceChatToolbar.selectedIndex == 0)
                    {
                        this.g_buttonSend.rect.width = (float)120;
                        this.g_buttonRequest.SetVisible(true);
                    }
                }
                else
                {
                    this.g_buttonSend.rect.width = (float)120;
                    this.g_buttonRequest.SetVisible(true);
                }
            }
            else
            {
                // Without an alliance the whole input row is hidden, and DrawItem draws the join
                // prompt in its place.
                _Global.Log("not join alliance");
                this.g_buttonSend.rect.width = (float)195;
                this.g_buttonRequest.SetVisible(false);
                this.g_messageTxt.SetVisible(false);
                this.g_buttonSend.SetVisible(false);
                this.inputImply.SetVisible(false);
                this.g_bgBottom.SetVisible(false);
            }
            this.androidChat.OnIndexChanged(this.g_isGlobal, this.g_isJoinAlliance);
        }
        else if (_value == 2)
        {
            this.g_isGlobal = false;
            // On the private tab all three channel lists are hidden and scrollView stays null, so
            // the resize at the end is skipped.
            this.globalScrollView.SetAllVisible(false);
            this.allianceScrollView.SetAllVisible(false);
            this.allianceOfficerScrollView.SetAllVisible(false);
            this.androidChat.OnIndexChanged(this.g_isGlobal, this.g_isJoinAlliance);
            this.privateChatSheet.SetVisible(true);
        }
        // A focused input means the keyboard is up, so the list is shortened by the full slide
        // distance, moveSpeed * maxStep.
        float viewHeight = ChatMenu.VIEW_HEIGHT;
		if ((bool)this.g_messageTxt.OnFocus)
			viewHeight = ChatMenu.VIEW_HEIGHT - this.moveSpeed * this.maxStep;
		// In the officer layout both alliance lists sit below the sub-toolbar, so its height is
		// removed too. For example, with VIEW_HEIGHT 670, focus and moveSpeed 100 over 5 steps,
		// the list gets 170 minus the toolbar height.
		if (_value == 1 && (bool)this.hasOfficerPermission)
			viewHeight -= this.allianceChatToolbar.rect.height;
		if ((bool)scrollView)
		{
			scrollView.SetAllVisible(true);
			scrollView.rect.height = viewHeight;
			scrollView.AutoLayout();
			scrollView.MoveToBottom();
        }
    }

    /// <summary>
    /// Sub-tab switch. It shows only the chosen alliance list and sizes it the same way
    /// indexChangedFunc does.
    /// </summary>
    private void OnAllianceChatIndexChanged(int _value)
    {
        this.allianceChatToolbar.resetColorByIndex(_value);
        // Visibility is set for both lists before the branch, so even a value other than 0 or 1
        // leaves neither list showing.
        this.allianceScrollView.SetAllVisible(_value == 0);
        this.allianceOfficerScrollView.SetAllVisible(_value == 1);
        ScrollView scrollView = null;
        if (_value == 0)
        {
            scrollView = this.allianceScrollView;
            this.g_buttonSend.rect.width = (float)120;
            // The "+" button returns only inside an alliance, while the narrower send width is
            // applied either way.
            if ((bool)this.g_isJoinAlliance)
                this.g_buttonRequest.SetVisible(true);
            this.androidChat.OnIndexChanged(this.g_isGlobal, this.g_isJoinAlliance);
        }
        else
        if (_value == 1)
        {
            scrollView = this.allianceOfficerScrollView;
            this.g_buttonSend.rect.width = (float)195;
            this.g_buttonRequest.SetVisible(false);
            this.androidChat.OnIndexChanged(false, false);
        }
        float viewHeight = ChatMenu.VIEW_HEIGHT;
		if ((bool)this.g_messageTxt.OnFocus)
			viewHeight = ChatMenu.VIEW_HEIGHT - this.moveSpeed * this.maxStep;
		// Unlike indexChangedFunc, this does not check the tab. The toolbar height comes off
		// whenever the player has officer rights, on both sub-channels.
		if ((bool)this.hasOfficerPermission)
			viewHeight -= this.allianceChatToolbar.rect.height;
		if ((bool)scrollView)
        {
			scrollView.rect.height = viewHeight;
			scrollView.AutoLayout();
			scrollView.MoveToBottom();
		}
    }

    public override void Update()
    {
        ChatMenu chatMenu = this;
        this.g_headMenu.Update();
        this.g_toolBar.Update();
        this.allianceChatToolbar.Update();
        // Cleared each frame, so on the private tab or outside an alliance no list counts as
        // touched.
        this.currScrollView = null;
        if (this.g_toolBar.selectedIndex == 0)
        {
            this.globalScrollView.Update();
            this.currScrollView = this.globalScrollView;
        }
        else if (this.g_toolBar.selectedIndex == 1 && (bool)this.g_isJoinAlliance)
		    if (this.allianceChatToolbar.selectedIndex == 0)
		    {
                this.allianceScrollView.Update();
                this.currScrollView = this.allianceScrollView;
		    }
		    else if (this.allianceChatToolbar.selectedIndex == 1)
		    {
                this.allianceOfficerScrollView.Update();
		        this.currScrollView = this.allianceOfficerScrollView;
            }
		// IsMoved reports whether the visible list is being dragged. Without a visible list the
		// frame counts as untouched.
		if (null != this.currScrollView)
			this.curTouched = this.currScrollView.IsMoved();
		else
			this.curTouched = false;
        // A release only takes effect after the list has stayed still for 2 s. Until then
        // oldTouched keeps the drag state, so polling stays paused during inertial scrolling.
        if ((bool)this.curTouched != (bool)this.oldTouched)
        {
            // A release (curTouched false while oldTouched is still true) only builds up the 2 s
            // timer.
            if ((bool)!this.curTouched)
            {
                this.timerForTouchInterval += Time.deltaTime;
                if (this.timerForTouchInterval >= 2f)
                {
                    this.timerForTouchInterval = 0;
                    this.oldTouched = this.curTouched;
                    this.getChatWhenTouched = true;
                }
            }
            else
            {
                // A new drag is accepted at once. timesGetChat goes to 0, which gives this drag
                // one poll through whetherGetChat.
                this.timerForTouchInterval = 0;
                this.timesGetChat = 0;
                this.oldTouched = this.curTouched;
                this.getChatWhenTouched = false;
            }
        }
        else
        if ((bool)!this.curTouched)
        {
            // Queued messages move into the visible list at most one every 0.2 s, and only while
            // the list is not being dragged, so the view is not re-laid-out under the finger.
            this.timerToAddComp += Time.deltaTime;
            this.getChatWhenTouched = true;
            if (this.timerToAddComp > 0.2f)
            {
                this.addComponentForScrollView();
                this.timerToAddComp = 0;
            }
        }
        else
        {
            // A continuing drag keeps the release timer at zero and keeps polling gated.
            this.timerForTouchInterval = 0;
            this.getChatWhenTouched = false;
        }
        // Passing true applies the drag rule, so while the visible list is held at most one poll
        // goes out.
        if (this.whetherGetChat(true))
        {
            this.getChat(false);
            this.temp_counter = 0;
        }
        // Re-read every frame. Only the notice layout is applied here, and the no-notice branch of
        // displayNoticeSetting runs from Init.
        this.currentNotice = ChatNotices.instance().GetCurrentNotice();
        if (this.currentNotice != null)
            chatMenu.displayNoticeSetting();
        // Off Android the slide advances one step per frame. Android's input bar is managed by
        // AndroidChat instead.
        if ((bool)this.isMoveComponent && Application.platform != RuntimePlatform.Android)
            chatMenu.moveBottomUpAndDown();
        this.g_buttonSend.SetDisabled(this.isMoveComponent);
        // The first matching rule wins. The hint is hidden on the conversation list page, while
        // typing or focused, and on the alliance tab outside an alliance.
        if (this.g_toolBar.selectedIndex == 2 && this.privateChatSheet.CurrPageIndex == PrivateChatSheet.PrivatePageConvList)
            this.inputImply.visible = false;
		else if ((bool)this.g_messageTxt.OnFocus || this.g_messageTxt.GetText() != string.Empty)
			this.inputImply.visible = false;
		else if (this.g_toolBar.selectedIndex == 1 && (bool)!this.g_isJoinAlliance)
            this.inputImply.visible = false;
        else
            this.inputImply.visible = true;
        // The private sheet is updated on every tab, not only while it is shown.
        this.privateChatSheet.Update();
    }

    /// <summary>
    /// Puts the bar back at OriginalYPosition and gives every list its full layout, undoing all
    /// slide and keyboard adjustments at once. It also clears the slide state, so a later slide
    /// starts from step 0.
    /// </summary>
    private void resetBottomOriginalPos()
    {
        this.componentMoveIsTop = false;
        this.isMoveComponent = false;
        this.isMoveUp = true;
        this.moveStep = 0;
        this.count = 0;
        this.componentMove.rect.y = (float)this.OriginalYPosition;
        this.globalScrollView.rect.height = (float)ChatMenu.VIEW_HEIGHT;
        this.allianceScrollView.rect.height = (float)ChatMenu.VIEW_HEIGHT;
        // The officer list is always laid out below the sub-toolbar, and the member list copies
        // its height only when the player has officer rights.
        this.allianceOfficerScrollView.rect.height = (float)ChatMenu.VIEW_HEIGHT - this.allianceChatToolbar.rect.height;
        if ((bool)this.hasOfficerPermission)
            this.allianceScrollView.rect.height = this.allianceOfficerScrollView.rect.height;
        this.globalScrollView.AutoLayout();
        this.globalScrollView.MoveToBottom();
        this.allianceScrollView.AutoLayout();
        this.allianceScrollView.MoveToBottom();
        this.allianceOfficerScrollView.AutoLayout();
        this.allianceOfficerScrollView.MoveToBottom();
        // The private sheet undoes its own AdjustRectByInputboxMoving shifts.
        this.privateChatSheet.resetBottomOriginalPos();
    }

    /// <summary>
    /// Moves the input bar maxStep steps of moveSpeed units, shrinking or growing the active list
    /// by the same amount. Past the top, the native input box is moved onto the bar's new screen
    /// rect. Reaching step 0 on the way down restores every layout through resetBottomOriginalPos.
    /// </summary>
    private void moveBottomUpAndDown()
    {
        ChatMenu chatMenu = this;
        if ((bool)this.isMoveUp)
        {
            // The step is counted before the check, so with maxStep 5 calls one to five move the
            // bar and the sixth only finishes the slide.
            this.moveStep++;
            if ((int)this.moveStep > this.maxStep)
            {
                this.isMoveComponent = false;
                this.isMoveUp = false;
                this.componentMoveIsTop = true;
                // The native text field is moved onto the bar's final position once the slide
                // ends.
                UnityEngine.Rect rect = chatMenu.RealInputRect();
                this.g_messageTxt.ChangeInputBoxAt(rect.x, rect.y, rect.width, rect.height);
            }
            else
            {
                if (this.g_toolBar.selectedIndex == 0)
                {
                    this.globalScrollView.rect.height = this.globalScrollView.rect.height - (float)this.moveSpeed;
                    this.globalScrollView.AutoLayout();
                    this.globalScrollView.MoveToBottom();
                }
                else if (this.g_toolBar.selectedIndex == 1)
                {
                    // Both alliance lists shrink together, so the hidden sub-channel already fits
                    // when it is shown.
                    this.allianceScrollView.rect.height = this.allianceScrollView.rect.height - (float)this.moveSpeed;
                    this.allianceScrollView.AutoLayout();
                    this.allianceScrollView.MoveToBottom();
                    this.allianceOfficerScrollView.rect.height = this.allianceOfficerScrollView.rect.height - (float)this.moveSpeed;
                    this.allianceOfficerScrollView.AutoLayout();
                    this.allianceOfficerScrollView.MoveToBottom();
                }
                else if (this.g_toolBar.selectedIndex == 2)
                    this.privateChatSheet.AdjustRectByInputboxMoving(-this.moveSpeed);
                this.componentMoveIsTop = false;
                this.componentMove.rect.y = this.componentMove.rect.y - (float)this.moveSpeed;
            }
        }
        else
        {
            // After a full slide up moveStep is 6, so calls bring it to 5 down to 1 (five moves
            // back) and the call that reaches 0 runs the full reset. Hide on a bar that is not
            // raised goes straight from 0 to -1 and resets at once.
            this.moveStep--;
            this.componentMoveIsTop = false;
            if ((int)this.moveStep <= 0)
            {
                this.isMoveComponent = false;
                this.isMoveUp = true;
                chatMenu.resetBottomOriginalPos();
            }
            else
            {
                if (this.g_toolBar.selectedIndex == 0)
                {
                    this.globalScrollView.rect.height = this.globalScrollView.rect.height + (float)this.moveSpeed;
                    this.globalScrollView.AutoLayout();
                    this.globalScrollView.MoveToBottom();
                }
                else if (this.g_toolBar.selectedIndex == 1)
                {
                    this.allianceScrollView.rect.height = this.allianceScrollView.rect.height + (float)this.moveSpeed;
                    this.allianceScrollView.AutoLayout();
                    this.allianceScrollView.MoveToBottom();
                    this.allianceOfficerScrollView.rect.height = this.allianceOfficerScrollView.rect.height + (float)this.moveSpeed;
                    this.allianceOfficerScrollView.AutoLayout();
                    this.allianceOfficerScrollView.MoveToBottom();
                }
                else if (this.g_toolBar.selectedIndex == 2)
                    this.privateChatSheet.AdjustRectByInputboxMoving(this.moveSpeed);
                this.componentMove.rect.y = this.componentMove.rect.y + (float)this.moveSpeed;
            }
        }
    }

    /// <summary>
    /// Screen rect for the native text field: the bar's position plus the box's offset inside it,
    /// inset 10 on each side and 15 from the top, converted from layout units to real pixels by
    /// _Global.UnitySizeToReal.
    /// </summary>
    private UnityEngine.Rect RealInputRect()
    {
        float x = this.componentMove.rect.x + this.g_messageTxt.rect.x + 10;
        float y = this.componentMove.rect.y + this.g_messageTxt.rect.y + 15;
        float width = this.g_messageTxt.rect.width - 20;
        float height = this.g_messageTxt.rect.height;
        return _Global.UnitySizeToReal(new UnityEngine.Rect(x, y, width, height));
    }

    /// <summary>
    /// Poll throttle. It returns false during the tutorial lock, while a request is in flight, or
    /// while the visible list is being dragged once a poll has already run. Otherwise it polls
    /// every 5 s for 30 s after the player's last send, and every 20 s after that. For example, 12
    /// s after a send, the poll fires once more than 5 s have passed since the last one.
    /// </summary>
    public virtual bool whetherGetChat(bool inChatMenu)
    {
        // Stored in a field, although only this method reads it.
        this.curTime = GameMain.unixtime();
        int status;
        // While FTEMgr disallows content touches, no poll runs at all.
        if (!FTEMgr.getInstance().isAllowContentTouch)
            status = 0;
        else if ((int)this.getChatStatus == ChatMenu.GETTING_CHAT)
            status = 0;
        else if (inChatMenu && (bool)!this.getChatWhenTouched && (int)this.timesGetChat >= 1)
            status = 0;
        else
        {
            // The comparison is less-or-equal, so a send exactly 30 s ago still gets the fast
            // interval.
            if ((long)this.curTime - (long)this.lastSendChatTime <= (long)this.GET_CHAT_DURATION)
                this.defaultInterval = this.FAST_INTERVAL;
            else
                this.defaultInterval = this.SLOW_INTERVAL;
            // The comparison is strict. With the 20 s interval, a poll 20 s after the last reply
            // is refused and one at 21 s is allowed.
            if ((Int64)this.curTime - (Int64)this.lastGetChatTime > (long)this.defaultInterval)
            {
                // timesGetChat is capped at 1. It is cleared when a drag starts, which lets
                // exactly one poll through per drag.
                if ((int)this.timesGetChat < 1)
                    this.timesGetChat++;
                status = 1;
            }
            else
                status = 0;
        }
        return status != 0;
    }

    /// <summary>
    /// Sending is ignored while the bar slides. The resize and keyboard hiding below run either
    /// way.
    /// </summary>
    private void handleBtnSend()
    {
		if ((bool)!this.isMoveComponent)
			sendChat(isGlobal: this.g_isGlobal);
		if (Application.platform != RuntimePlatform.Android && (bool)this.g_isJoinAlliance)
        {
            if ((bool)this.componentMoveIsTop)
                this.allianceScrollView.rect.height = (float)ChatMenu.VIEW_HEIGHT - this.moveSpeed * this.maxStep - this.componentMove.rect.height;
            else
                this.allianceScrollView.rect.height = (float)ChatMenu.VIEW_HEIGHT;
            this.allianceScrollView.AutoLayout();
            this.allianceScrollView.MoveToBottom();
        }
        // Asks the Android helper to close its keyboard after every press.
        this.androidChat.ShowKeyboard(false);
    }

    /// <summary>
    /// Keeps the newest messages in g_itemsAll and drops rule and no-user rows. The counter is
    /// checked after it is incremented, so up to four messages survive. They are gathered newest
    /// first and then popped back, which restores chronological order.
    /// </summary>
    public override void OnPop()
    {
        base.OnPop();
        // The touch flags are reset so the first frames after the menu reopens do not count as a
        // drag.
        this.oldTouched = false;
        this.curTouched = false;
        this.g_messageTxt.Done();
        this.g_toolBar.clearColorOperation();
        if ((int)this.g_itemsAll.length > 0)
        {
            Hashtable hashtable = null;
            int rootCount = 0;
            UnityScript.Lang.Array tempItems = new UnityScript.Lang.Array();
            for (int i = this.g_itemsAll.length - 1; (int)i >= 0; i--)
            {
                object obj = this.g_itemsAll[i];
                obj = !(obj is Hashtable) ? RuntimeServices.Coerce(obj, typeof(Hashtable)) : obj;
                hashtable = (Hashtable)obj;
                // The type is compared as text, so stored types of any kind are matched by their
                // string form.
                if ((hashtable["type"] + string.Empty) == Constant.ChatType.CHAT_RULE || (hashtable["type"] + string.Empty) == Constant.ChatType.CHAT_NO_USER)
                {
                    continue;
                }
                // num holds the count from before the increment. The first three kept messages see
                // 0, 1 and 2 and are pushed, and the fourth sees 3 and ends the loop.
                int num = rootCount;
                rootCount = num + 1;
                if ((int)num > 2)
                {
                    break;
                }
                tempItems.push(hashtable);
            }
            this.g_itemsAll.clear();
            while ((int)tempItems.length > 0)
                this.g_itemsAll.push(tempItems.pop());
            // Tells the main screen to rebuild its summary from the trimmed list.
            this.g_isNeedUpdateMes = true;
        }
    }

    public override void OnPopOver()
    {
        // Clears the join hint and the private sheet's data only when the pop has finished.
        base.OnPopOver();
        this.clone_joinAllianceTip.Clear();
        if ((bool)this.privateChatSheet)
            this.privateChatSheet.OnClear();
    }

    public virtual bool isNeedUpdateMes
    {
        get
        {
            return this.g_isNeedUpdateMes;
        }
    }

    /// <summary>
    /// Builds the main-screen lines. Rule and no-user rows are removed from the front as they are
    /// met; shift removes index 0, which equals i only while all earlier rows were removed too. At
    /// most g_messageNoForMainChrom + 1 rows are formatted. Officer rows are formatted but skipped
    /// when the player lacks officer rights.
    /// </summary>
    public virtual UnityScript.Lang.Array generateMesForMainChrom()
    {
        Hashtable hashtable = null;
        string text = string.Empty;
        string str = null;
        Hashtable hashtable2 = null;
        UnityScript.Lang.Array array = new UnityScript.Lang.Array();
        int num2 = 0;
        this.g_isNeedUpdateMes = false;
        for (int i = 0; (int)i < this.g_itemsAll.length; i++)
        {
            object obj = this.g_itemsAll[i];
            obj = !(obj is Hashtable) ? RuntimeServices.Coerce(obj, typeof(Hashtable)) : obj;
            hashtable = (Hashtable)obj;
            str = hashtable["type"] + string.Empty;
            if (str == Constant.ChatType.CHAT_RULE || str == Constant.ChatType.CHAT_NO_USER)
            {
                // shift removes index 0, and i-- makes the next pass read the same index again,
                // now holding the following row.
                this.g_itemsAll.shift();
                i--;
            }
            else
            {
                int num3 = num2;
                num2 = num3 + 1;
                if ((int)num3 > (int)this.g_messageNoForMainChrom)
                {
                    break;
                }
                object obj2 = this.g_itemsAll[i];
                obj2 = !(obj2 is Hashtable) ? RuntimeServices.Coerce(obj2, typeof(Hashtable)) : obj2;
                hashtable = (Hashtable)obj2;
                // The time is appended with two leading spaces and is also passed as the reserved
                // suffix, so calculateLength leaves room for it.
                string str2 = "  " + hashtable["time"];
                ChatMenu chatMenu = this;
                object obj3 = hashtable["username"];
                obj3 = !(obj3 is string) ? RuntimeServices.Coerce(obj3, typeof(string)) : obj3;
                string text2 = (string)obj3;
                object obj4 = hashtable["message"];
                obj4 = !(obj4 is string) ? RuntimeServices.Coerce(obj4, typeof(string)) : obj4;
                text = chatMenu.calculateLength(text2, (string)obj4, "...", str2) + str2;
                Hashtable hashtable3 = new Hashtable();
                hashtable3.Add("type", hashtable["type"]);
                hashtable3.Add("message", text);
                hashtable2 = hashtable3;
                // The officer check comes after counting and formatting, so a skipped officer row
                // still uses one of the slots.
                if (str == Constant.ChatType.CHAT_ALLIANCE_OFFICER && !this.hasOfficerPermission)
                {
                    continue;
                }
                array.push(hashtable2);
            }
        }
        // One old row is dropped on each call while more than two remain. g_isNeedUpdateMes is set
        // again, so the main screen keeps asking until the list is down to two.
        if ((int)this.g_itemsAll.length > 2)
        {
            this.g_itemsAll.shift();
            this.g_isNeedUpdateMes = true;
        }
        return array;
    }

    public virtual object MainChromChatTextWidth
    {
        set
        {
            // Setter only. The value must be a boxed integer, and it becomes the new
            // calculateLength width budget.
            this.wordsLength = (int)RuntimeServices.UnboxInt32(value);
        }
    }

    /// <summary>
    /// Fits "name:message" into wordsLength pixels after reserving the width of outAppendMsg. If
    /// the text is too wide, a binary search over the prefix length finds a cut that ends within 40
    /// px of the limit, then the ellipsis is added. An empty string means even the suffix does not
    /// fit.
    /// </summary>
    private string calculateLength(string name, string message, string defaultString, string outAppendMsg)
    {
        string str = name + ":" + message;
        string text = str;
        float num = 0;
        float num2 = 0;
        int num3 = 0;
        int num4 = 0;
        // Length in characters. It is the starting upper bound of the binary search below.
        int length = UnityScript.Lang.Extensions.get_length(str);
        float num5 = this.wordsLength;
        string text2;
        if (outAppendMsg != (string)null)
        {
            // CalcMinMaxWidth gives the minimum and maximum widths, and the maximum (num2) is what
            // is compared with the budget.
            this.g_messageTxt.mystyle.CalcMinMaxWidth(new GUIContent(outAppendMsg), out num, out num2);
            num5 -= num2;
            if ((double)num5 <= 0)
            {
                return string.Empty;
            }
        }
        this.g_messageTxt.mystyle.CalcMinMaxWidth(new GUIContent(str), out num, out num2);
        // A string that already fits is returned whole, without the ellipsis.
        if ((double)num2 <= (double)num5)
            text2 = text;
        else
        {
            float num6 = 0;
            this.g_messageTxt.mystyle.CalcMinMaxWidth(new GUIContent(defaultString), out num, out num6);
            // The ellipsis width is reserved before the search, so the cut text plus "..." stays
            // within the budget.
            num5 -= num6;
            if ((double)num5 <= 0)
                text2 = string.Empty;
            else
            {
                while (true)
                {
                    // length is the upper bound and num4 the lower bound. For example, with bounds
                    // 0 and 20, the first prefix tried has 10 characters.
                    num3 = ((int)length + (int)num4) / 2;
                    text = str.Substring(0, (int)num3);
                    // The search stops when the midpoint reaches the lower bound, which guarantees
                    // it ends even if no prefix lands inside the 40 px window.
                    if ((int)num3 == (int)num4)
                        break;
                    this.g_messageTxt.mystyle.CalcMinMaxWidth(new GUIContent(text), out num, out num2);
                    // For example, with 400 px left a 350 px prefix raises the lower bound, a 370
                    // px prefix is accepted, and a 410 px prefix lowers the upper bound.
                    if ((double)num2 > (double)num5)
                        length = (int)num3;
                    else if ((double)num2 < (double)num5 - 40)
                        num4 = (int)num3;
                    else
                        break;
                }
                text2 = text;
                text2 += defaultString;
            }
        }
        return text2;
    }

    public override void OnPush(object param)
    {
        bool flag = true;
        ChatMenu chatMenu = this;
        base.OnPush(param);
        // The paper background is rebuilt from its texture on every push.
        Texture2D texture2D = TextureMgr.instance().LoadTexture("ui_paper_bottom", TextureType.BACKGROUND);
        this.bgMiddleBodyPic = TileSprite.CreateTile(texture2D, "ui_paper_bottom");
        // Runs before indexChangedFunc, which reads g_isJoinAlliance to decide whether the input
        // row shows.
        chatMenu.CheckIsInAlliance();
        this.clone_joinAllianceTip.rect.width = this.rect.width;
        this.clone_joinAllianceTip.SetLayout("ChatMenu");
        // Reapplies the layout of the tab left selected last time, and the sub-tab layout when
        // that is the alliance tab.
        chatMenu.indexChangedFunc(this.g_toolBar.selectedIndex);
        if ((int)this.g_toolBar.selectedIndex == 1)
            chatMenu.OnAllianceChatIndexChanged(this.allianceChatToolbar.selectedIndex);
        this.g_headMenu.setPaymentContentsVisible(true);
        this.getChatWhenTouched = true;
        this.oldTouched = false;
        this.curTouched = false;
        if ((int)this.g_toolBar.selectedIndex == 0)
        {
            this.g_toolBar.selectedIndex = 0;
            this.g_buttonSend.rect.width = (float)195;
            this.g_buttonRequest.SetVisible(false);
        }
        else if ((int)this.g_toolBar.selectedIndex == 1)
        {
            if ((bool)this.g_isJoinAlliance == flag)
                chatMenu.SetAllianceChannelsState();
            else
            {
                this.g_buttonSend.rect.width = (float)195;
                this.g_buttonRequest.SetVisible(false);
            }
        }
        else
        if ((int)this.g_toolBar.selectedIndex == 2)
            this.privateChatSheet.SetVisible(true);
        // Always starts with the input bar lowered, whatever state the menu was last left in.
        chatMenu.resetBottomOriginalPos();
        // Refreshes the stamp used on the player's own alliance rows from the current alliance
        // data.
        this.userTitle = Alliance.getInstance().MyOfficerType();
        // The rules row is queued only the first time the menu opens after Init.
        if ((bool)this.g_isFirstLoginChat)
        {
            Hashtable hashtable = new Hashtable();
            hashtable.Add("type", Constant.ChatType.CHAT_RULE);
            object obj = hashtable;
            this.g_itemsGloble.push(obj);
            this.g_isFirstLoginChat = false;
        }
        // Opening the menu counts as a send, so polling runs at the fast 5 s interval for the
        // first 30 s.
        this.lastSendChatTime = GameMain.unixtime();
    }

    /// <summary>
    /// Any alliance id of zero or below counts as not being in an alliance.
    /// </summary>
    private void CheckIsInAlliance()
    {
        if ((int)Alliance.getInstance().MyAllianceId() <= 0)
            this.g_isJoinAlliance = false;
        else
            this.g_isJoinAlliance = true;
    }

    /// <summary>
    /// If alliance info has not loaded, rights stay off and a load is requested. The
    /// ALLIANCE_INFO_LOADED notice then calls this again.
    /// </summary>
    private void SetAllianceChannelsState()
    {
        ChatMenu chatMenu = this;
        this.hasOfficerPermission = false;
        if ((bool)this.g_isJoinAlliance)
		    if ((bool)Alliance.getInstance().hasGetAllianceInfo)
				this.hasOfficerPermission = AllianceRights.IsHaveRights(Alliance.getInstance().MyOfficerType(), AllianceRights.RightsType.Huddle);
            else
                Alliance.getInstance().reqAllianceInfo();
        // The sub-toolbar is shown exactly when officer rights were found, so the member sub-tab
        // is the only channel otherwise.
        this.allianceChatToolbar.SetVisible(this.hasOfficerPermission);
        if ((int)this.g_toolBar.selectedIndex == 1)
            chatMenu.SyncAllianceScrollViewRect();
    }

    /// <summary>
    /// Without officer rights, the sub-toolbar is forced to the member channel, and the member list
    /// takes the global list's rect.
    /// </summary>
    private void SyncAllianceScrollViewRect()
    {
        if ((bool)this.hasOfficerPermission)
        {
            if ((int)this.g_toolBar.selectedIndex == 1 && this.allianceChatToolbar.selectedIndex == 0)
            {
                this.g_buttonSend.rect.width = (float)120;
                if ((bool)this.g_isJoinAlliance)
                    this.g_buttonRequest.SetVisible(true);
            }
            else
            if ((int)this.g_toolBar.selectedIndex == 1 && this.allianceChatToolbar.selectedIndex == 1)
            {
                this.g_buttonSend.rect.width = (float)195;
                this.g_buttonRequest.SetVisible(false);
            }
            // Officers' member list shares the officer list's rect below the sub-toolbar.
            this.allianceScrollView.rect.y = this.allianceOfficerScrollView.rect.y;
            this.allianceScrollView.rect.height = this.allianceOfficerScrollView.rect.height;
            this.allianceScrollView.AutoLayout();
        }
        else
        {
            this.allianceChatToolbar.selectedIndex = 0;
            // Without rights the member list takes the global list's position and height, as there
            // is no sub-toolbar to leave room for.
            this.allianceScrollView.rect.y = this.globalScrollView.rect.y;
            this.allianceScrollView.rect.height = this.globalScrollView.rect.height;
            this.allianceScrollView.AutoLayout();
        }
    }

    private void handleAlliance()
    {
        // Opens the alliance screen through the main chrome, from the join button shown outside an
        // alliance.
        MenuMgr.getInstance().MainChrom.openAlliance();
    }

    /// <summary>
    /// Moves one queued message into the scroll view of the visible channel. At the cap, the oldest
    /// row is removed first and destroyed at the end. Because the check is &lt;=, a list can reach
    /// g_MessageMaxNum + 1 rows.
    /// </summary>
    public virtual void addComponentForScrollView()
    {
        object obj = null;
        ListItem listItem = null;
        UIObject uiObject = null;
        if ((int)this.g_toolBar.selectedIndex == 0)
        {
            if ((int)this.g_itemsGloble.length > 0)
            {
                // One queued row is taken per call whether or not the list is full, so a queue of
                // 40 needs 40 calls to empty.
                obj = this.g_itemsGloble.shift();
                if ((int)this.globalScrollView.numUIObject <= (int)this.g_MessageMaxNum)
                {
                    listItem = (ListItem)UnityEngine.Object.Instantiate(this.tempItem);
                    listItem.SetRowData(obj);
                    this.globalScrollView.addUIObject(listItem);
                }
                else
                {
                    // The oldest visible row is removed from the list here, and TryDestroy at the
                    // end disposes of it.
                    uiObject = this.globalScrollView.shiftUIObject();
                    listItem = (ListItem)UnityEngine.Object.Instantiate(this.tempItem);
                    listItem.SetRowData(obj);
                    this.globalScrollView.addUIObject(listItem);
                }
                this.globalScrollView.AutoLayout();
                this.globalScrollView.MoveToBottom();
            }
        }
        else if ((int)this.g_toolBar.selectedIndex == 1 && (bool)this.g_isJoinAlliance)
		    if ((bool)!this.allianceChatToolbar.isVisible() || this.allianceChatToolbar.selectedIndex == 0)
		    {
                if ((int)this.g_itemsAlliance.length > 0)
                {
                    obj = this.g_itemsAlliance.shift();
                    if ((int)this.allianceScrollView.numUIObject <= (int)this.g_MessageMaxNum)
                    {
                        listItem = (ListItem)UnityEngine.Object.Instantiate(this.tempItem);
                        listItem.SetRowData(obj);
                        this.allianceScrollView.addUIObject(listItem);
                    }
                    else
                    {
                        uiObject = this.allianceScrollView.shiftUIObject();
                        listItem = (ListItem)UnityEngine.Object.Instantiate(this.tempItem);
                        listItem.SetRowData(obj);
                        this.allianceScrollView.addUIObject(listItem);
                    }
                    this.allianceScrollView.AutoLayout();
                    this.allianceScrollView.MoveToBottom();
                }
		    }
		    else if (this.allianceChatToolbar.selectedIndex == 1 && (int)this.g_itemsAllianceOfficer.length > 0)
		    {
                obj = this.g_itemsAllianceOfficer.shift();
                // The officer list uses > instead of <=, so it can grow to g_MessageMaxNum + 2
                // rows before trimming starts.
                if ((int)this.allianceOfficerScrollView.numUIObject > (int)this.g_MessageMaxNum)
                    uiObject = this.allianceOfficerScrollView.shiftUIObject();
                listItem = (ListItem)UnityEngine.Object.Instantiate(this.tempItem);
                listItem.SetRowData(obj);
                this.allianceOfficerScrollView.addUIObject(listItem);
                this.allianceOfficerScrollView.AutoLayout();
                this.allianceOfficerScrollView.MoveToBottom();
		    }
		// Only a row removed for the cap is destroyed. Newly added rows stay owned by their list.
		if ((bool)uiObject)
			UIObject.TryDestroy(uiObject);
    }

    public virtual void clearAllianceChat()
    {
        // Clears only the member list's visible rows. The queues and cursors are left as they are.
        this.allianceScrollView.clearUIObject();
    }

    /// <summary>
    /// Asks for confirmation first. Only OK sends the report, with the three ids converted to
    /// strings, and reportUserResult handles the reply.
    /// </summary>
    public virtual void reportUser(object userID, object ctype, object chatID)
    {
        Boo.Lang.ICallable comfirmFunc;
        ConfirmDialog confirmDialog;
        
        comfirmFunc = new CompilerGenerated.NoArgHandler(() => {
            UnityScript.Lang.Array array = new UnityScript.Lang.Array();
            array.Add(string.Empty + userID);
            array.Add(string.Empty + ctype);
            array.Add(string.Empty + chatID);
            Boo.Lang.ICallable resultFunc = new CompilerGenerated.HashObjectHandler(this.reportUserResult);
            UnityNet.reqReportUser(array, resultFunc, null);
        });
        confirmDialog = MenuMgr.instance.getConfirmDialog();
        confirmDialog.setButtonText(Datas.getArString("Common.OK_Button"), Datas.getArString("Common.Cancel"));
        // Dialog size and content placement are the same as in ignoreUser's confirmation.
        confirmDialog.setLayout(600, 360);
        confirmDialog.setTitleY(60);
        confirmDialog.setContentRect(70, 140, 0, 260);
        MenuMgr.instance.PushConfirmDialog(Datas.getArString("Common.reportUserConfirm"), Datas.getArString("Common.reportUserConfirmTitle"), comfirmFunc, null);
    }

    /// <summary>
    /// On success the top menu is popped, which is assumed to be the confirm dialog, and a toast is
    /// shown.
    /// </summary>
    private void reportUserResult(HashObject result)
    {
        if (RuntimeServices.ToBool(result["ok"].Value))
        {
            MenuMgr.instance.PopMenu(string.Empty);
            MenuMgr.instance.PushMessage(Datas.getArString("Common.actionSucess"));
        }
    }

    /// <summary>
    /// A null or empty name does nothing. Otherwise the input box is prefilled as "/name " and
    /// focused.
    /// </summary>
    public virtual void activeKeyboard(string whisperUserName)
    {
        ChatMenu chatMenu = this;
        if (whisperUserName == string.Empty || whisperUserName == (string)null)
            return;
        // Reapplies the current tab's layout so the input row matches the tab before text is
        // placed in it.
        chatMenu.indexChangedFunc(this.g_toolBar.selectedIndex);
        string text = "/" + whisperUserName + " ";
        this.g_messageTxt.SetText(text);
        this.androidChat.SetText(text);
        this.g_messageTxt.SetFocus();
    }

    /// <summary>
    /// Expects a comma-separated record of exactly seven fields, from inviter id to data level. An
    /// empty string returns null.
    /// </summary>
    private Hashtable createObjForHelp(string str)
    {
        Hashtable hashtable = null;
        if (str != string.Empty)
        {
            // Fields are split on commas, so a field that itself contains a comma would shift
            // every later field.
            UnityScript.Lang.Array array = (UnityScript.Lang.Array)str.Split(","[0]);
            Hashtable hashtable2 = new Hashtable();
            hashtable2.Add("inviterId", array[0]);
            hashtable2.Add("inviterName", array[1]);
            hashtable2.Add("cityId", array[2]);
            hashtable2.Add("type", array[3]);
            hashtable2.Add("dataType", array[4]);
            hashtable2.Add("dataId", array[5]);
            hashtable2.Add("dataLv", array[6]);
            hashtable = hashtable2;
        }
        return hashtable;
    }

    /// <summary>
    /// Builds a new MVP list from the reply's data.mvp on each call. Without that key the list is
    /// returned unfilled.
    /// </summary>
    private MVPArray priv_getMVPsArray(HashObject result)
    {
        MVPArray mVPArray = new MVPArray();
		if ((result["data"]["mvp"] != null))
			JasonReflection.JasonConvertHelper.ParseToObjectOnce(mVPArray, result["data"]["mvp"]);
        return mVPArray;
    }

    /// <summary>
    /// Polls every channel at once. It builds the success and error callbacks, marks the request in
    /// flight, and sends the cursors with the chat type and world id.
    /// </summary>
    public virtual void getChat(bool isOut)
    {
        Boo.Lang.ICallable resultFunc = new CompilerGenerated.HashObjectHandler((HashObject result) =>
        {
            ChatMenu chatMenu = this;
            this.lastGetChatTime = GameMain.unixtime();
            this.getChatStatus = ChatMenu.GETTED_CHAT;
			if (RuntimeServices.ToBool(result["ok"].Value))
			{
				// The server time is used to correct the local clock before timestamps are
				// formatted for display.
				GameMain.adjustUnixtime((long)_Global.parseTime(result["resmicrotime"]));
				for (int index = 1; index <= 5; ++index)
				{
					// newChats is keyed by channel number as a string. A missing or empty channel
					// gives no values, and only its cursor is updated.
					HashObject hashObject = result["data"]["newChats"]["" + (object)index];
					UnityScript.Lang.Array objectValues = _Global.GetObjectValues(hashObject);
					if ((int)objectValues.length > 0)
                    {
                        // New messages on a channel that is not showing highlight its tab.
                        // Channels 2, 4 and 5 all highlight the alliance tab.
                        if (index == 1)
                        {
                            if ((int)this.g_toolBar.selectedIndex != 0)
                                this.g_toolBar.changeColorByIndex(0);
						}
                        else if (index == 2 || index == 4 || index == 5)
                        {
                            if ((int)this.g_toolBar.selectedIndex != 1)
                                this.g_toolBar.changeColorByIndex(1);
                            // With officer rights the matching sub-tab is highlighted as well: 2
                            // and 4 mark the member sub-tab, and 5 marks the officer sub-tab.
                            if ((bool)this.hasOfficerPermission)
                            {
                                if ((index == 2 || index == 4) && (int)this.allianceChatToolbar.selectedIndex != 0)
                                    this.allianceChatToolbar.changeColorByIndex(0);
                                else if (index == 5 && (int)this.allianceChatToolbar.selectedIndex != 1)
                                    this.allianceChatToolbar.changeColorByIndex(1);
                            }
                        }
                        else if (index == 3 && (int)this.g_toolBar.selectedIndex != 2)
                            this.g_toolBar.changeColorByIndex(2);
					}
					string hourTime24WithoutSecond = null;
					// Each entry is addressed through _Global.ap plus a field index: 0 username, 3
					// message, 4 sender id, 5 item flag, 6 chat id, 7 time, 8 alliance id, 9
					// alliance name, 10 help flag, 11 additional info.
					HashObject hashObject2 = null;
					Hashtable item = null;
					int num1 = 0;
					int num2 = 0;
					int num3 = -1;
					// num1 counts help requests the local player raised in channel 2, num2 counts
					// whispers newer than the private sheet's newest id, and num3 is the highest
					// whisper chat id seen so far.
					for (int key = 0; key < objectValues.length; ++key)
					{
						// Entries are read by position key, so the loop assumes the server numbers
						// them 0..n-1 without gaps.
						hashObject2 = hashObject[_Global.ap + key];
						// The sender id from field 4 is read first so ignored senders can be
						// skipped before any row is built.
						int num4 = _Global.INT32(hashObject2[_Global.ap + 4]);
						// Messages from ignored senders are dropped before any list sees them,
						// including the main-screen list built further down.
						if (!UserSetting.getInstance().isIgnoredUser(num4))
						{
							Hashtable hashtable = null;
							hourTime24WithoutSecond = _Global.HourTime24WithoutSecond(_Global.INT64(hashObject2[_Global.ap + 7]));
							// A whisper is queued in both the global and the alliance lists, with
							// "to" set to the localized word for the player.
							if (index == 3)
							{
								hashtable = chatMenu.NewRecvChatMsgItem(index, hashObject2);
								hashtable["to"] = (object)Datas.getArString("Common.You");
								chatMenu.addItem(chatMenu.g_itemsGloble, hashtable, false);
								chatMenu.addItem(chatMenu.g_itemsAlliance, hashtable, false);
								chatMenu.g_isNeedUpdateMes = true;
								int int32 = _Global.INT32(hashtable["chatId"]);
								// num3 keeps the running maximum, so once one whisper passes
								// NewestChatId every later whisper in the batch counts too.
								num3 = num3 >= int32 ? num3 : int32;
								if (num3 > (int)chatMenu.privateChatSheet.NewestChatId)
									++num2;
							}
							else if (index == 4)
							{
								hashtable = chatMenu.NewRecvAllianceHelpMsgItem(index, hashObject2);
								// Help-channel rows read named fields instead of positions. The
								// sender's officer title and MVP flag come from the same reply.
								hashtable["title"] = (object)chatMenu.getTitleOfOfficer((string)hashObject2["fromUserId"].Value, result["data"]["allianceOfficer"]);
								MVPArray mvPsArray = chatMenu.priv_getMVPsArray(result);
								hashtable["isMVP"] = (object)mvPsArray.dat.Contains(_Global.INT32(hashObject2["fromUserId"].Value));
								chatMenu.addItem(chatMenu.g_itemsAlliance, hashtable, false);
								chatMenu.g_isNeedUpdateMes = true;
							}
							else if (index == 2 || index == 5)
							{
								string str = string.Empty;
								// Field 11 is optional, and without it the additional info stays
								// empty.
								if (hashObject2[_Global.ap + 11] != null)
								{
									object obj = hashObject2[_Global.ap + 11].Value;
									obj = !(obj is string) ? RuntimeServices.Coerce(obj, typeof(string)) : obj;
									str = (string)obj;
								}
								// Field 10 equal to 1 marks a help request, whose message field
								// holds the comma-separated record read by createObjForHelp.
								if ((int)_Global.INT32(hashObject2[_Global.ap + 10]) == 1)
								{
                                    item = chatMenu.createObjForHelp(hashObject2[_Global.ap + 3].Value as string);
                                    // Help requests from other players become a confirm row. The
                                    // local player's own requests are only counted.
                                    if ((int)global::Datas.instance().tvuid() != (int)_Global.INT32(item["inviterId"]))
									{
                                        Hashtable hashtable1 = new Hashtable();
                                        hashtable1.Add("time", hourTime24WithoutSecond);
                                        hashtable1.Add("data", item);
                                        hashtable1.Add("type", Constant.ChatType.HELP_HELPER_CONFIRM);
										hashtable = hashtable1;
										if ((int)index == 2)
                                            chatMenu.addItem(chatMenu.g_itemsAlliance, hashtable, false);
										else if ((int)index == 5)
                                            chatMenu.addItem(chatMenu.g_itemsAllianceOfficer, hashtable, false);
									}
									else
										++num1;
									// Help-request rows skip the shared append to g_itemsAll
									// further down, so they never reach the main-screen summary.
									continue;
								}
                                // Ordinary alliance and officer messages carry the officer title
                                // and MVP flag of their sender.
                                hashtable = chatMenu.NewRecvChatMsgItem(index, hashObject2);
                                hashtable["additionalInfo"] = (object)str;
                                hashtable["title"] = (object)chatMenu.getTitleOfOfficer((string)hashObject2[_Global.ap + 4].Value, result["data"]["allianceOfficer"]);
                                MVPArray mvPsArray = chatMenu.priv_getMVPsArray(result);
                                hashtable["isMVP"] = (object)mvPsArray.dat.Contains(_Global.INT32(hashObject2[_Global.ap + 4].Value));
								if (index == 2)
									chatMenu.addItem(chatMenu.g_itemsAlliance, hashtable, false);
								else
								if (index == 5)
									chatMenu.addItem(chatMenu.g_itemsAllianceOfficer, hashtable, false);
								chatMenu.g_isNeedUpdateMes = true;
							}
							else if (index == 1)
							{
                                // A sender id of "0" with field 5 above zero marks a system
                                // item-win notice. Its message is split on ':' into player name,
                                // item id and an optional string key that replaces "Chat.WonDI".
                                // For example "Ann:123" gives the key "Chat.WonDI" with the name
                                // "Ann" and the name of item 123.
                                if (RuntimeServices.EqualityOperator(hashObject2[_Global.ap + 4].Value, "0") && _Global.INT32(hashObject2[_Global.ap + 5]) > 0)
								{
                                    UnityScript.Lang.Array array = (UnityScript.Lang.Array)(hashObject2[_Global.ap + 3].Value as string).Split(":"[0]);
									string text2 = "Chat.WonDI";
									if ((int)array.length > 2)
										text2 = array[2] as string;
                                    Hashtable hashtable1 = new Hashtable();
                                    hashtable1.Add("username", hashObject2[_Global.ap + 0].Value);
                                    hashtable1.Add("type", Constant.ChatType.CHAT_AWARD);
                                    hashtable1.Add("itemId", _Global.INT32(array[1]));
                                    hashtable1.Add("message", global::Datas.getArString(text2, (UnityScript.Lang.Array)new object[]
                                    {
                                        array[0],
                                        Datas.getArString("itemName.i" + (object)array[1])
                                    }));
                                    item = hashtable1;
                                    chatMenu.addItem(chatMenu.g_itemsGloble, item, false);
                                    // Item-win notices go to the global list only and skip
                                    // g_itemsAll and the g_isNeedUpdateMes flag.
                                    continue;
                                }
                                // Ordinary global messages go to the global queue only.
                                hashtable = chatMenu.NewRecvChatMsgItem(index, hashObject2);
								chatMenu.addItem(chatMenu.g_itemsGloble, hashtable, false);
								chatMenu.g_isNeedUpdateMes = true;
							}
							// Reached by global, whisper, alliance, officer and help-channel rows.
							// Rows handled by continue above never get here.
							chatMenu.addItem(chatMenu.g_itemsAll, hashtable, true);
						}
					}
					// The cursor for each channel advances even when its batch was empty or fully
					// ignored, so the next poll asks only for newer messages.
					chatMenu.g_curNewest["c" + (object)index] = _Global.INT32(result["data"]["nextNewests"]["" + (object)index]);
					// When every entry in the alliance batch was the player's own help request,
					// nothing new is visible, so the alliance tab highlight set above is cleared
					// again.
					if (index == 2 && num1 == (int)objectValues.length)
                        chatMenu.g_toolBar.resetColorByIndex(1);
					// The private tab stays highlighted only if at least one whisper id is above
					// privateChatSheet.NewestChatId.
					if (index == 3 && num2 == 0)
                        chatMenu.g_toolBar.resetColorByIndex(2);
				}
				// Any successful reply clears the failure streak.
				chatMenu.exceptionNum = 0;
                // Help results for the player are shown as toasts and passed to the alliance data.
                if (result["data"]["helpObj"] != null)
				{
                    chatMenu.helpInforOfOthers(result["data"]["helpObj"]);
                    Alliance.getInstance().updateAllianceHelpData(result["data"]["helpObj"]);
				}
			}
        });
        Boo.Lang.ICallable error = new CompilerGenerated.ErrorHandler((System.String erroMsg, System.String errorCode) =>
        {
            ChatMenu chatMenu = this;
            this.lastGetChatTime = GameMain.unixtime();
            this.getChatStatus = ChatMenu.GETTED_CHAT;
            if (errorCode == UnityNet.CLIENT_EXCEPTION)
            {
                // Only client-side exceptions are counted. After three in a row, one notice goes
                // to every list and the count starts again. Any successful poll also sets the
                // count back to zero.
                this.exceptionNum++;
                if (this.exceptionNum >= this.exceptionNumLimit)
                {
                    Hashtable item = chatMenu.NewExceptionMsgItem(Datas.getArString("Chat.ExceptionMessage"), Constant.ChatType.CHAT_EXCEPTION);
                    chatMenu.addItem(this.g_itemsGloble, item, false);
                    chatMenu.addItem(this.g_itemsAlliance, item, false);
                    chatMenu.addItem(this.g_itemsAllianceOfficer, item, false);
                    chatMenu.addItem(this.g_itemsAll, item, true);
                    this.g_isNeedUpdateMes = true;
                    this.exceptionNum = 0;
                }
            }
        });
        // This status is set before the request goes out. Both callbacks reset it, so
        // whetherGetChat blocks overlapping polls until one of them runs.
        this.getChatStatus = ChatMenu.GETTING_CHAT;
        // Argument order: chat type, chat type id, the cursors for channels 1, 2, 3 and 5, then
        // the world id.
        UnityScript.Lang.Array array = new UnityScript.Lang.Array();
        array.Add(this.chatType);
        array.Add(this.chatTypeId);
        // Four cursors are sent for channels 1, 2, 3 and 5. c4, the alliance help channel, is kept
        // locally and reset, but it is never sent.
        array.Add(this.g_curNewest["c1"]);
        array.Add(this.g_curNewest["c2"]);
        array.Add(this.g_curNewest["c3"]);
        array.Add(this.g_curNewest["c5"]);
        array.Add(Datas.instance().worldid());
        UnityNet.reqGetChat(array, resultFunc, error);
    }

    private int getTitleOfOfficer(string uid, HashObject officerData)
    {
        // The officer map value "1" means Chancellor and "2" means ViceChancellor. A missing map,
        // a missing user or any other value falls back to Member.
        return officerData == null || officerData[string.Empty + uid] == null ? Constant.Alliance.Member : (!RuntimeServices.EqualityOperator(officerData[string.Empty + uid].Value, "1") ? (!RuntimeServices.EqualityOperator(officerData[string.Empty + uid].Value, "2") ? Constant.Alliance.Member : Constant.Alliance.ViceChancellor) : Constant.Alliance.Chancellor);
    }

    /// <summary>
    /// Toast naming the inviter from the help record after the player has helped.
    /// </summary>
    public virtual void giveHelpSuccess(object data)
    {
        MenuMgr.getInstance().PushMessage((data as Hashtable)["inviterName"] + ": " + Datas.getArString("AllianceHelp.YouHaveHelped"));
    }

    /// <summary>
    /// Queues a local alliance row that announces the player's own help request, built from data's
    /// dlv and dName and the player's name in the seed. Nothing is added to g_itemsAll.
    /// </summary>
    public virtual void helpInviterItem(object data)
    {
        ChatMenu chatMenu = this;
        string hourTime24WithoutSecond = _Global.HourTime24WithoutSecond(GameMain.unixtime());
        HashObject seed = GameMain.instance().getSeed();
        string str = Datas.getArString("AllianceHelp.RequestSent", (UnityScript.Lang.Array)new object[]
        {
            (data as Hashtable)["dlv"],
            (data as Hashtable)["dName"]
        });
        Hashtable hashtable = new Hashtable();
        hashtable.Add("time", hourTime24WithoutSecond);
        hashtable.Add("username", seed["players"]["u" + global::Datas.instance().tvuid()]["n"].Value);
        hashtable.Add("message", str);
        hashtable.Add("type", Constant.ChatType.HELP_FOUNDER_INITIATE);
        Hashtable item = hashtable;
        chatMenu.addItem(this.g_itemsAlliance, item, false);
    }

    /// <summary>
    /// Shows one toast per helped item. Keys containing "b_" are buildings, and other keys are
    /// research. Name and level are read from the first helper entry, and the level is shown plus
    /// one. With three helpers, the toast names the first and reports "2" more.
    /// </summary>
    public virtual void helpInforOfOthers(HashObject data)
    {
        // Outer keys are passed to getBuildingObjById as its first argument when a building is
        // looked up.
        UnityScript.Lang.Array objectKeys1 = _Global.GetObjectKeys(data);
        HashObject hashObject1 = null;
        UnityScript.Lang.Array objectKeys2 = null;
        string str1 = null;
        HashObject hashObject2 = null;
        bool flag;
        UnityScript.Lang.Array array = null;
        HashObject hashObject3 = null;
        string str2 = null;
        for (int index1 = 0; index1 < objectKeys1.length; ++index1)
        {
            hashObject1 = data[(object)objectKeys1[index1] + string.Empty];
            objectKeys2 = _Global.GetObjectKeys(hashObject1);
            for (int index2 = 0; index2 < objectKeys2.length; ++index2)
            {
                object obj = objectKeys2[index2];
                obj = !(obj is string) ? RuntimeServices.Coerce(obj, typeof(string)) : obj;
                str1 = (string)obj;
                hashObject2 = hashObject1[str1];
                this.helperNames = string.Empty;
                array = _Global.GetObjectKeys(hashObject2);
                // Keys without "b_" are treated as research and looked up through Research by tid.
                flag = !str1.Contains("b_");
                this.hasGetInfor = false;
                for (int index3 = 0; index3 < array.length; ++index3)
                {
                    // Helper entries are read by position 0 to n-1.
                    hashObject3 = hashObject2[_Global.ap + index3] as HashObject;
                    if (!this.hasGetInfor)
                    {
                        if (flag)
                        {
                            this.helpItemName = Research.instance().getResearchNameById(_Global.INT32(hashObject3["tid"]));
                            this.helpItemIevel = Research.instance().getReseachLvlById(_Global.INT32(hashObject3["tid"]));
                        }
                        else
                        {
                            ChatMenu chatMenu = this;
                            Building building = Building.instance();
                            object obj1 = (object)objectKeys1[index1];
                            obj1 = !(obj1 is string) ? RuntimeServices.Coerce(obj1, typeof(string)) : obj1;
                            string text = (string)obj1;
                            chatMenu.helpItem = building.getBuildingObjById(text, _Global.INT32(hashObject3["bid"]));
                            this.helpItemName = Datas.getArString("buildingName.b" + this.helpItem[_Global.ap + 0].Value);
                            ChatMenu chatMenu1 = this;
                            object obj2 = this.helpItem[_Global.ap + 1].Value;
                            obj2 = !(obj2 is string) ? RuntimeServices.Coerce(obj2, typeof(string)) : obj2;
                            chatMenu1.helpItemIevel = (string)obj2;
                        }
                        this.hasGetInfor = true;
                    }
                    // Rebuilt for each helper, so the toast shows the progress of the last entry.
                    str2 = "( " + hashObject3["help_cur"].Value + "/" + hashObject3["help_max"].Value + " )";
                    if ((int)index3 == 0)
                        this.helperNames += hashObject3["helperName"].Value;
                }
                // The level field is reused here: it is rewritten as a string that is one higher
                // than before.
                this.helpItemIevel = string.Empty + (_Global.INT32(this.helpItemIevel) + 1);
                if ((int)array.length == 1)
                    MenuMgr.getInstance().PushMessage(Datas.getArString("ToastMsg.Received_Alliance_Help_OK", (UnityScript.Lang.Array)new string[]
                    {
                        this.helperNames,
                        this.helpItemIevel,
                        this.helpItemName,
                        str2
                    }));
                else if ((int)array.length > 1)
                    MenuMgr.getInstance().PushMessage(Datas.getArString("ToastMsg.Received_Multiple_Alliance_Help_OK", (UnityScript.Lang.Array)new object[]
                    {
                        this.helperNames,
                        array.length - 1,
                        this.helpItemIevel,
                        this.helpItemName,
                        str2
                    }));
            }
        }
    }

    /// <summary>
    /// Bounded FIFO. Channel queues hold at most 40 entries and g_itemsAll at most 80. When full,
    /// the oldest entry is dropped before the new one is appended.
    /// </summary>
    private void addItem(UnityScript.Lang.Array _array, Hashtable messageItem, bool isForMainCrom)
    {
        // For example, a channel queue at 40 drops its oldest row before the push and stays at 40.
        this.maxNumForChatSaved = !isForMainCrom ? 40 : 80;
        if ((int)_array.length >= (int)this.maxNumForChatSaved)
            _array.shift();
        _array.push(messageItem);
    }

    /// <summary>
    /// Asks for confirmation first. Only OK hands the user to UserSetting.IgnoreUser, which
    /// receives resultFunc.
    /// </summary>
    public virtual void ignoreUser(int userId, string userName, Boo.Lang.ICallable resultFunc)
    {
        Boo.Lang.ICallable comfirmFunc;
        ConfirmDialog confirmDialog;
        
        comfirmFunc = new CompilerGenerated.NoArgHandler(() => {
            UserSetting.getInstance().IgnoreUser(userId, userName, resultFunc);
        });
        confirmDialog = MenuMgr.instance.getConfirmDialog();
        confirmDialog.setButtonText(Datas.getArString("Common.OK_Button"), Datas.getArString("Common.Cancel"));
        confirmDialog.setLayout(600, 360);
        confirmDialog.setTitleY(60);
        confirmDialog.setContentRect(70, 140, 0, 260);
        MenuMgr.instance.PushConfirmDialog(Datas.getArString("Common.ignoreConfirm"), Datas.getArString("Common.ignoreConfirmTitle"), comfirmFunc, null);
    }

    private void fireworkSwitch(string _message)
    {
        // Only a message that exactly matches the localized trigger text plays the particle
        // effect.
        if (!(_message == Datas.getArString("Chat.FireworkTrigger")))
            return;
        ParticalEffectMgr.getInstance().playEffect(3);
    }

    private void snowSwitch(string message)
    {
    }

    private bool handleFeatureMsg(string message)
    {
        bool flag = false;
        return flag;
    }

    /// <summary>
    /// Entry point for AndroidChat. It passes the text on, so the input box text is not read.
    /// </summary>
    private void SendChat(string message)
    {
        this.sendChat(this.g_isGlobal, message, string.Empty);
    }

    /// <summary>
    /// Local echo row for the player's own message. It uses chatId 0, the current local time and
    /// the player's name from the seed.
    /// </summary>
    private Hashtable NewSendMsgItem(string sendMessage, string msgType)
    {
        string hourTime24WithoutSecond = _Global.HourTime24WithoutSecond(GameMain.unixtime());
        HashObject seed = GameMain.instance().getSeed();
        object obj1 = seed["players"]["u" + global::Datas.instance().tvuid()]["n"].Value;
        object obj2 = obj1;
        return new Hashtable()
        {
            {
                "chatId",
                0
            },
            {
                "username",
                (obj2 is string ? (string)obj2 : ((string)RuntimeServices.Coerce(obj2, typeof (string))))
            },
            {
                "userid",
                Datas.instance().tvuid()
            },
            {
                "time",
                hourTime24WithoutSecond
            },
            {
                "message",
                sendMessage
            },
            {
                "type",
                msgType
            }
        };
    }

    /// <summary>
    /// Converts a positional server entry into a row. The channel number picks the row type, and
    /// channel 4 or any unknown number leaves the type empty.
    /// </summary>
    private Hashtable NewRecvChatMsgItem(int chatDataType, HashObject contentObj)
    {
        string hourTime24WithoutSecond = _Global.HourTime24WithoutSecond(_Global.INT64(contentObj[_Global.ap + 7]));
        string str1 = string.Empty;
        string str2 = string.Empty;
        switch (chatDataType)
        {
            case 1:
                str1 = Constant.ChatType.CHAT_GLOBLE;
                break;
            case 2:
                str1 = Constant.ChatType.CHAT_ALLIANCE;
                if (contentObj[_Global.ap + 11] != null)
                {
                    object obj = contentObj[_Global.ap + 11].Value;
                    obj = !(obj is string) ? RuntimeServices.Coerce(obj, typeof(string)) : obj;
                    str2 = (string)obj;
                    break;
                }
                break;
            case 3:
                str1 = Constant.ChatType.CHAT_WHISPER;
                break;
            case 5:
                str1 = Constant.ChatType.CHAT_ALLIANCE_OFFICER;
                break;
        }
        // Positions 6, 0, 4, 3, 9 and 8 supply the chat id, name, sender id, message, alliance
        // name and alliance id.
        return new Hashtable()
        {
            {
                "chatId",
                contentObj[_Global.ap + 6].Value
            },
            {
                "username",
                contentObj[_Global.ap + 0].Value
            },
            {
                "userid",
                contentObj[_Global.ap + 4].Value
            },
            {
                "time",
                hourTime24WithoutSecond
            },
            {
                "message",
                contentObj[_Global.ap + 3].Value
            },
            {
                "type",
                str1
            },
            {
                "allianceName",
                contentObj[_Global.ap + 9].Value
            },
            {
                "allianceID",
                contentObj[_Global.ap + 8].Value
            }
        };
    }

    /// <summary>
    /// Builds an alliance request row from named fields. The city position and the resource amounts
    /// go into an AllianceRequest, whose ToString text becomes the message.
    /// </summary>
    private Hashtable NewRecvAllianceHelpMsgItem(int chatDataType, HashObject contentObj)
    {
        CityInfo cityInfo = new CityInfo();
        cityInfo.Id = _Global.INT32(contentObj["fromCityId"]);
        CityInfo cityInfo1 = cityInfo;
        object obj1 = contentObj["fromCityName"].Value;
        object obj2 = obj1;
        string str1 = obj2 is string ? (string)obj2 : (string)RuntimeServices.Coerce(obj2, typeof (string));
        cityInfo1.Name = str1;
        cityInfo.X = _Global.INT32(contentObj["fromCityXCoord"]);
        cityInfo.Y = _Global.INT32(contentObj["fromCityYCoord"]);
        cityInfo.Y = _Global.INT32(contentObj["fromCityYCoord"]);
        // Slot 0 holds gold and slots 1 to 4 hold resource1 to resource4.
        long[] numArray = new long[5];
        numArray[0] = _Global.INT64(contentObj["gold"]);
        AllianceRequest allianceRequest = new AllianceRequest();
        allianceRequest.city = cityInfo;
        allianceRequest.Type = _Global.INT32(contentObj["requestType"]);
        for (int index = 1; index <= 4; ++index)
            numArray[index] = _Global.INT64(contentObj["resource" + index]);
        allianceRequest.Res = numArray;
        string hourTime24WithoutSecond = _Global.HourTime24WithoutSecond(_Global.INT64(contentObj["requestTime"]));
        Hashtable hashtable1 = new Hashtable();
        // The request id doubles as the chat id for this row.
        hashtable1.Add("chatId", contentObj["id"].Value);
        hashtable1.Add("requestId", contentObj["id"].Value);
        hashtable1.Add("username", contentObj["fromUserName"].Value);
        hashtable1.Add("userid", contentObj["fromUserId"].Value);
        hashtable1.Add("time", hourTime24WithoutSecond);
        hashtable1.Add("message", allianceRequest.ToString());
        hashtable1.Add("type", Constant.ChatType.CHAT_ALCREQUEST);
        hashtable1.Add("alcrequest", true);
        hashtable1.Add("requestX", cityInfo.X);
        hashtable1.Add("requestY", cityInfo.Y);
        // Besides the text, the row carries the resource total and per-resource values from the
        // same AllianceRequest.
        hashtable1.Add("res", allianceRequest.Sum());
        hashtable1.Add("resArr", allianceRequest.ResValues());
        hashtable1.Add("requestType", allianceRequest.Type);
        Hashtable hashtable2 = hashtable1;
        return hashtable2;
    }

    /// <summary>
    /// System row without a time, under the localized exception name, used for poll and send
    /// failures.
    /// </summary>
    private Hashtable NewExceptionMsgItem(string msg, string msgType)
    {
        Hashtable hashtable2 = new Hashtable();
        hashtable2.Add("username", Datas.getArString("Chat.ExceptionName"));
        hashtable2.Add("time", string.Empty);
        hashtable2.Add("message", msg);
        hashtable2.Add("type", msgType);
        Hashtable hashtable3 = hashtable2;
        return hashtable3;
    }

    /// <summary>
    /// An empty message means the text is taken from the input box and both input boxes are cleared
    /// first, so the text is gone even if the send is then rejected.
    /// </summary>
    public virtual void sendChat(bool isGlobal, string message, string addition)
    {
        ChatMenu chatMenu = this;
        string str1 = string.Empty;
		if (string.IsNullOrEmpty(message))
		{
			string text = this.g_messageTxt.GetText();
            this.g_messageTxt.SetText(string.Empty);
            this.androidChat.SetText(string.Empty);
            str1 = text;
        }
        else
            str1 = message;
        // Leading and trailing spaces are removed before the editor substitution and the length
        // check.
        str1 = str1.Trim();
        if (Application.isEditor)
        {
            str1 = "Test chat message ";
            if ((int)this.g_toolBar.selectedIndex == 0)
                str1 += "GlobalChannel";
            else if ((int)this.g_toolBar.selectedIndex == 1 && (bool)this.g_isJoinAlliance)
                if (this.allianceChatToolbar.selectedIndex == 0)
                    str1 += "AllianceMemberChannel";
                else if (this.allianceChatToolbar.selectedIndex == 1)
                    str1 += "AllianceOfficerChannel";
            // In the editor, the typed text is replaced with a labelled test message carrying the
            // current time, so even empty input gets sent.
            str1 = str1 + " " + _Global.DateTime(GameMain.unixtime());
        }
        // Checked after trimming, so input of only spaces sends nothing.
        if ((int)str1.Length < 1)
            return;
        this.fireworkSwitch(str1);
        // The private tab hands the text to the private sheet, which sends it its own way.
        if ((int)this.g_toolBar.selectedIndex == 2)
            this.privateChatSheet.SendChat(str1);
		else
		{
			// Recording the send time switches polling to the 5 s interval for the next 30 s.
			this.lastSendChatTime = GameMain.unixtime();
			UnityScript.Lang.Array args = new UnityScript.Lang.Array();
			string str2 = string.Empty;
			// A leading "@" or "/" marks a whisper written as "/name text". Text with no space
			// after the name is not sent. Targets "a" and "g" send the rest to the alliance or
			// global channel instead, using the args layout built here.
			if (str1.Substring(0, 1) == "@" || str1.Substring(0, 1) == "/")
			{
                // For example, "/Bob hi there" splits into "/Bob", "hi" and "there", giving the
                // target "Bob", the text "hi there", and args 3, -5, "Bob", "hi there", chat type
                // id, "Bob", world id.
                UnityScript.Lang.Array array1 = (UnityScript.Lang.Array)str1.Split(" "[0]);
                if ((int)array1.length < 2)
					return;
                this.chatType = 3;
                args.Add(this.chatType);
                str2 = (array1[0] as string).Substring(1);
                // The second argument is -5 for whisper and alliance sends and -3 for global ones.
                args.Add(-5);
                args.Add(str2);
                array1.shift();
                str1 = array1.join(" ");
                args.Add(str1);
                // "/a hello" sends "hello" to the alliance channel and "/g hello" sends it to the
                // global channel, while the chatType field stays 3.
                if (str2 == "a")
                    args[0] = 2;
                else if (str2 == "g")
                    args[0] = 1;
            }
            else if ((int)this.g_toolBar.selectedIndex == 0)
            {
                this.chatType = 1;
                args.Add(this.chatType);
                args.Add(-3);
                args.Add(str1);
            }
            else if ((int)this.g_toolBar.selectedIndex == 1)
            {
                // Outside an alliance nothing is sent from the alliance tab, and the text is
                // already cleared.
                if (!this.g_isJoinAlliance)
                    return;
                if (this.allianceChatToolbar.selectedIndex == 0)
                    this.chatType = 2;
                else if (this.allianceChatToolbar.selectedIndex == 1)
                    this.chatType = 5;
                args.Add(this.chatType);
                args.Add(-5);
                // str2 is still empty here, so alliance sends carry an empty target in both target
                // slots.
                args.Add(str2);
                args.Add(str1);
            }
            else if ((int)this.g_toolBar.selectedIndex == 2)
                return;
            args.Add(this.chatTypeId);
            args.Add(str2);
            args.Add(global::Datas.instance().worldid());
            // args[0] is captured here, so the callbacks below reflect the channel actually used,
            // including "/a" and "/g" redirects.
            object obj1 = args[0];
            Hashtable hashtable1 = null;
            HashObject seed = GameMain.instance().getSeed();
            object obj2 = seed["players"]["u" + global::Datas.instance().tvuid()]["n"].Value;
            object obj3 = obj2;
            string str3 = obj3 is string ? (string)obj3 : (string)RuntimeServices.Coerce(obj3, typeof (string));
            bool isMVP = Alliance.getInstance().MyIsMVP;
			if (RuntimeServices.EqualityOperator(obj1, 3))
			{
				hashtable1 = chatMenu.NewSendMsgItem(str1, Constant.ChatType.CHAT_WHISPER);
				hashtable1["to"] = (object)str2;
                // After a whisper the input is refilled with "/name ", so the next message goes to
                // the same player.
                this.g_messageTxt.SetText("/" + str2 + " ");
                this.androidChat.SetText("/" + str2 + " ");
                // The whisper echo goes to the global queue and to whichever alliance queue is on
                // screen.
                chatMenu.addItem(this.g_itemsGloble, hashtable1, false);
				if ((bool)this.hasOfficerPermission && this.allianceChatToolbar.selectedIndex == 1)
                    chatMenu.addItem(this.g_itemsAllianceOfficer, hashtable1, false);
				else
                    chatMenu.addItem(this.g_itemsAlliance, hashtable1, false);
				string a = str2.ToString();
				// Whispers to oneself, compared without case, are not added to the private
				// conversation list.
				if (!string.IsNullOrEmpty(a) && !string.Equals(a, str3, StringComparison.CurrentCultureIgnoreCase))
				{
					// A copy is used so the long-format time set for the conversation list does
					// not change the echo row.
					object obj5 = hashtable1.Clone();
                    object obj6 = !(obj5 is Hashtable) ? RuntimeServices.Coerce(obj5, typeof (Hashtable)) : obj5;
                    Hashtable item = (Hashtable)obj6;
                    item["time"] = (object)_Global.DateTimeChatFormat(GameMain.unixtime());
                    ChatItemData chatItemData = ChatItemData.GetChatItemData(item);
					// The conversation entry is added right away with chatState 1, before the
					// server confirms the recipient.
					chatItemData.chatState = 1;
                    this.privateChatSheet.AddSingleConvData(a, chatItemData);
				}
            }
            else if (RuntimeServices.EqualityOperator(obj1, 2))
            {
                hashtable1 = chatMenu.NewSendMsgItem(str1, Constant.ChatType.CHAT_ALLIANCE);
                hashtable1["title"] = (object)this.userTitle;
                hashtable1["isMVP"] = (object)isMVP;
                chatMenu.addItem(this.g_itemsAlliance, hashtable1, false);
                this.g_messageTxt.SetText(string.Empty);
                this.androidChat.SetText(string.Empty);
            }
            else if (RuntimeServices.EqualityOperator(obj1, 5))
            {
                hashtable1 = chatMenu.NewSendMsgItem(str1, Constant.ChatType.CHAT_ALLIANCE_OFFICER);
                hashtable1["title"] = (object)this.userTitle;
                hashtable1["isMVP"] = (object)isMVP;
                chatMenu.addItem(this.g_itemsAllianceOfficer, hashtable1, false);
                this.g_messageTxt.SetText(string.Empty);
                this.androidChat.SetText(string.Empty);
            }
            else if (RuntimeServices.EqualityOperator(obj1, 1))
            {
                hashtable1 = chatMenu.NewSendMsgItem(str1, Constant.ChatType.CHAT_GLOBLE);
                chatMenu.addItem(this.g_itemsGloble, hashtable1, false);
                this.g_messageTxt.SetText(string.Empty);
                this.androidChat.SetText(string.Empty);
            }
            // The echo row is also recorded for the main-screen summary.
            chatMenu.addItem(this.g_itemsAll, hashtable1, true);

            Boo.Lang.ICallable resultFunc = new CompilerGenerated.HashObjectHandler((HashObject result) =>
            {
                if (RuntimeServices.ToBool(result["ok"].Value))
				{
					if (RuntimeServices.EqualityOperator(obj1, 3))
					{
                        if (result["data"] != null)
						{
                            string name = str2.ToString();
                            // Replies about whispers to oneself are ignored, as are replies
                            // without a recipient id.
                            if (!string.Equals(name, str3, StringComparison.CurrentCultureIgnoreCase) && result["data"]["recipientId"] != null)
							{
                                bool flag = false;
                                int int32 = _Global.INT32(result["data"]["recipientId"].Value);
								// A recipient id of 0 means the server found no such player. The
								// optimistic conversation entry is removed, and a no-user row is
								// queued in place of the sent message.
								if ((int)int32 == 0)
								{
                                    hashtable1 = chatMenu.NewSendMsgItem(str1, Constant.ChatType.CHAT_NO_USER);
                                    hashtable1["to"] = (object)str2;
                                    this.privateChatSheet.RemoveSingleConvData(name);
                                    this.privateChatSheet.RemoveConvItem(name);
                                    this.g_messageTxt.SetText(string.Empty);
                                    this.androidChat.SetText(string.Empty);
                                }
                                else
								{
                                    // The recipient is online when the online field is non-zero.
                                    // An offline recipient still gets the message, and the
                                    // conversation entry is updated with the recipient id and the
                                    // new chat id.
                                    flag = !((int)_Global.INT32(result["data"]["online"]) == 0);
                                    int int32_1 = _Global.INT32(result["data"]["newChatId"].Value);
                                    if (!flag)
									{
                                        hashtable1 = chatMenu.NewSendMsgItem(str1, Constant.ChatType.CHAT_NOT_ONLINE);
                                        hashtable1["to"] = (object)str2;
                                        this.privateChatSheet.UpdateSingleConvData(name, int32);
                                        this.privateChatSheet.UpdateSendNewChatId(name, int32_1);
                                    }
                                    else
									{
                                        this.privateChatSheet.UpdateSingleConvData(name, int32);
                                        this.privateChatSheet.UpdateSendNewChatId(name, int32_1);
                                    }
                                }
                                // A no-user or offline row is queued to the same lists as the
                                // original echo.
                                if ((int)int32 == 0 || !flag)
								{
                                    chatMenu.addItem(this.g_itemsGloble, hashtable1, false);
                                    if ((bool)this.hasOfficerPermission && this.allianceChatToolbar.selectedIndex == 1)
                                        chatMenu.addItem(this.g_itemsAllianceOfficer, hashtable1, false);
                                    else
                                        chatMenu.addItem(this.g_itemsAlliance, hashtable1, false);
                                }
                            }
                        }
                    }
                    else
					if (RuntimeServices.EqualityOperator(obj1, 2) || RuntimeServices.EqualityOperator(obj1, 5))
					{
                        // The player's own title and MVP flag are read from the reply's
                        // allianceOfficer entry.
                        int titleOfOfficer = chatMenu.getTitleOfOfficer(global::Datas.instance().tvuid() + string.Empty, result["allianceOfficer"] as HashObject);
                        bool flag = false;
                        if (result["allianceOfficer"]["mvp"] != null)
                            flag = _Global.INT32(result["allianceOfficer"]["mvp"]) != 0;
                        // When the reply shows the player's officer title has changed, the icons
                        // of the player's own visible rows and the titles in the queued rows of
                        // that channel are rewritten.
                        if ((int)this.userTitle != titleOfOfficer)
						{
							this.userTitle = titleOfOfficer;
                            MessageItem messageItem = null;
                            UnityScript.Lang.Array array1 = null;
							if (RuntimeServices.EqualityOperator(obj1, 2))
								array1 = this.allianceScrollView.getUIObject();
							else if (RuntimeServices.EqualityOperator(obj1, 5))
								array1 = this.allianceOfficerScrollView.getUIObject();
                            // Visible rows sent by the player get the new officer icon at once,
                            // while other senders' rows stay as they are.
                            for (int index = 0; (int)index < array1.length; ++index)
							{
								object obj7 = array1[index];
                                object obj8 = !(obj7 is MessageItem) ? RuntimeServices.Coerce(obj7, typeof (MessageItem)) : obj7;
                                messageItem = (MessageItem)obj8;
								if ((int)messageItem.uid == (int)global::Datas.instance().tvuid())
                                    messageItem.changeIconForAlliance(this.userTitle, flag);
                            }
                            UnityScript.Lang.Array array2 = null;
							if (RuntimeServices.EqualityOperator(obj1, 2))
								array2 = this.g_itemsAlliance;
							else if (RuntimeServices.EqualityOperator(obj1, 5))
								array2 = this.g_itemsAllianceOfficer;
                            Hashtable hashtable2 = null;
                            for (int index = 0; (int)index < array2.length; ++index)
							{
								object obj7 = array2[index];
								obj7 = !(obj7 is Hashtable) ? RuntimeServices.Coerce(obj7, typeof (Hashtable)) : obj7;
                                hashtable2 = (Hashtable)obj7;
								if ((int)_Global.INT32(hashtable2["userid"]) == (int)global::Datas.instance().tvuid() && hashtable2["title"] != null)
                                    hashtable2["title"] = (object)this.userTitle;
                            }
                        }
                    }
                    // Any successful send asks the main screen to refresh its summary.
                    this.g_isNeedUpdateMes = true;
                }
            });
            Boo.Lang.ICallable error = new CompilerGenerated.ErrorHandler((string erroMsg, string errorCode) =>
            {
                // A failed send adds a "not sent" row to the queue of the channel that was used.
                // Whispers put it in both the global and the alliance queues.
                Hashtable item = chatMenu.NewExceptionMsgItem(Datas.getArString("Chat.NotSent"), Constant.ChatType.CHAT_EXCEPTION);
                if (RuntimeServices.EqualityOperator(obj1, 1))
                    chatMenu.addItem(this.g_itemsGloble, item, false);
                else if (RuntimeServices.EqualityOperator(obj1, 2))
                    chatMenu.addItem(this.g_itemsAlliance, item, false);
                else if (RuntimeServices.EqualityOperator(obj1, 5))
                    chatMenu.addItem(this.g_itemsAllianceOfficer, item, false);
                else
                {
                    chatMenu.addItem(this.g_itemsGloble, item, false);
                    chatMenu.addItem(this.g_itemsAlliance, item, false);
                }
                chatMenu.addItem(this.g_itemsAll, item, true);
                this.g_isNeedUpdateMes = true;
            });
            // addition is passed to UnityNet.reqSendChat unchanged.
            UnityNet.reqSendChat(args, resultFunc, error, addition);

		}
    }

    /// <summary>
    /// Returns the tab index (0 to 2), not the server channel number.
    /// </summary>
    public virtual int getChatType()
    {
        return this.g_toolBar.selectedIndex;
    }

    public virtual void calculateRectOfMenu()
    {
    }

    public override void DrawItem()
    {
        this.g_toolBar.Draw();
        this.userSettingBtn.Draw();
        // Only the selected tab's content is drawn. The alliance tab draws the join prompt instead
        // of lists when the player has no alliance.
        if ((int)this.g_toolBar.selectedIndex == 0)
            this.globalScrollView.Draw();
        else if ((int)this.g_toolBar.selectedIndex == 1)
            if (this.g_isJoinAlliance)
            {
                this.allianceChatToolbar.Draw();
                if (this.allianceChatToolbar.selectedIndex == 0)
                    this.allianceScrollView.Draw();
                else
                if (this.allianceChatToolbar.selectedIndex == 1)
                    this.allianceOfficerScrollView.Draw();
            }
            else
            {
                this.allianceAlert.Draw();
                this.allianceBtn.Draw();
                this.clone_joinAllianceTip.Draw();
            }
        // The notice widgets are drawn on every tab, and their visible flags decide whether they
        // appear.
        this.noticeIcon.Draw();
        this.noticeTitle.Draw();
        this.noticeButton.Draw();
        if ((int)this.g_toolBar.selectedIndex == 2)
            this.privateChatSheet.Draw();
        // Off Android the slidable input bar and its hint are drawn here. On Android, AndroidChat
        // shows its own input bar.
        if (RuntimePlatform.Android != Application.platform)
        {
            this.componentMove.Draw();
            this.inputImply.Draw();
        }
    }

    public override void DrawBackground()
    {
        // The backgrounds are drawn only in the Repaint pass, so they are not drawn again for
        // layout and input events.
        if ((int)Event.current.type != (int)EventType.Repaint)
            return;
        base.DrawMiddleBg();
        this.noticeRow.Draw();
        this.g_bgMiddleBodyTop.Draw();
    }

    /// <summary>
    /// A null message makes sendChat take the text from the input box.
    /// </summary>
    public virtual void sendChat(bool isGlobal)
    {
        this.sendChat(isGlobal, (string)null, string.Empty);
    }

    public override void DrawTitle()
    {
        this.g_headMenu.Draw();
    }

    public override void handleNotification(string type, object body)
    {
        ChatMenu chatMenu = this;
        // AndroidChat sees every notification first, including the ones ignored below.
        this.androidChat.handleNotification(type, body);
        string str = type;
        if (str == Constant.Notice.BUILDING_PROGRESS_COMPLETE)
            chatMenu.pushMessage(Datas.getArString("ToastMsg.Building_Completed"));
        else if (str == Constant.Notice.RESEARCH_COMPLETE)
            chatMenu.pushMessage(Datas.getArString("ToastMsg.Research_Completed"));
        else if (str == Constant.Notice.TRAIN_COMPLETED)
            chatMenu.pushMessage(Datas.getArString("ToastMsg.Train_Completed"));
        else if (str == Constant.Notice.MARCH_ITEM_REMOVED)
        {
            MarchVO marchVo = body as MarchVO;
            if (marchVo == null)
                return;
            int marchStatus = marchVo.marchStatus;
            // A march whose status is waiting for a report gives the "arrived" toast, and an
            // inactive one gives the "returned" toast.
            if (marchStatus == (int)Constant.MarchStatus.WAITING_FOR_REPORT)
                chatMenu.pushMessage(Datas.getArString("ToastMsg.March_Arrived"));
            else
			{
                if (marchStatus == (int)Constant.MarchStatus.INACTIVE)
                    chatMenu.pushMessage(Datas.getArString("ToastMsg.March_Returned"));
            }
        }
        else
		{
            if (!(str == Constant.Notice.ALLIANCE_INFO_LOADED))
                return;
            // Once alliance data has loaded, membership and rights are checked again and the
            // current tab is laid out again.
            chatMenu.CheckIsInAlliance();
            chatMenu.indexChangedFunc(this.g_toolBar.selectedIndex);
            if ((int)this.g_toolBar.selectedIndex == 1)
            {
                chatMenu.OnAllianceChatIndexChanged(this.allianceChatToolbar.selectedIndex);
                chatMenu.SetAllianceChannelsState();
            }
        }
    }

    public virtual void Return()
    {
        this.g_messageTxt.Done();
    }

    /// <summary>
    /// Resets at once without the stepped slide, unlike Hide, then ends editing.
    /// </summary>
    public virtual void InputBoxKeyboard_OnOut()
    {
        ChatMenu chatMenu = this;
        chatMenu.resetBottomOriginalPos();
        this.g_messageTxt.Done();
    }

    /// <summary>
    /// Starts the downward slide so that the bar is lowered when the menu comes back.
    /// </summary>
    public virtual void Hide()
    {
        this.isMoveComponent = true;
        this.isMoveUp = false;
        this.g_messageTxt.Done();
    }

    private void pushMessage(string msg)
    {
        MenuMgr.instance.PushMessage(msg, new UnityEngine.Rect((float)0, (float)-100, (float)640, (float)100), new UnityEngine.Rect((float)0, (float)0, (float)640, (float)100));
    }

    /// <summary>
    /// The keyboard height is split into maxStep equal steps. For example, a 500-unit keyboard
    /// gives steps of 100. The slide starts only if the bar is not already raised.
    /// </summary>
    public virtual void setMoveSpeed(float keyboardHeight)
    {
        this.moveSpeed = (int)(keyboardHeight / this.maxStep);
        if ((bool)!this.componentMoveIsTop)
        {
            this.isMoveUp = true;
            this.isMoveComponent = true;
        }
        // The adjustment runs before the new height is stored, so it works from the difference to
        // the previous height.
        this.AdjustInputLayout_AfterInputModeChanged(keyboardHeight);
        this.keyboardViewHeight = keyboardHeight;
    }

    /// <summary>
    /// Queues a local alliance row for a message sent elsewhere. It uses the KBNPlayer name, the
    /// current title and MVP flag, and is marked as an alliance request. Nothing is sent to the
    /// server here.
    /// </summary>
    public virtual void sendAllianceChat(string message)
    {
        ChatMenu chatMenu = this;
        Hashtable hashtable = null;
        this.userTitle = Alliance.getInstance().MyOfficerType();
        bool isMVP = Alliance.getInstance().MyIsMVP;
        hashtable = chatMenu.NewSendMsgItem(message, Constant.ChatType.CHAT_ALLIANCE);
        hashtable["username"] = (object)KBNPlayer.Instance().getName();
        hashtable["title"] = (object)this.userTitle;
        hashtable["alcrequest"] = (object)true;
        hashtable["isMVP"] = (object)isMVP;
        chatMenu.addItem(this.g_itemsAlliance, hashtable, false);
        chatMenu.addItem(this.g_itemsAll, hashtable, true);
        this.g_isNeedUpdateMes = true;
    }

    public virtual void AdjustInputLayout_AfterInputModeChanged(float keyboardHeight)
    {
        bool flag = true;
        ChatMenu chatMenu = this;
        // y is the change in keyboard height since the last call. It is applied only while the bar
        // is raised and focused, so a switch between input modes moves the bar by just the
        // difference.
        float y = keyboardHeight - this.keyboardViewHeight;
		// keyboardViewHeight above 0 means an earlier height exists, so the first keyboard opening
		// does nothing here. For example, a change from 500 to 560 gives y 60: the bar rises 60
		// and the lists shrink by 60.
		if ((bool)this.g_messageTxt.OnFocus && !((double)this.keyboardViewHeight <= 0) && (bool)this.componentMoveIsTop == flag && (double)this.componentMove.rect.y < (double)this.OriginalYPosition)
		{
			this.componentMove.rect.y = this.componentMove.rect.y - y;
			this.globalScrollView.rect.height = this.globalScrollView.rect.height - y;
			this.globalScrollView.AutoLayout();
			this.globalScrollView.MoveToBottom();
			this.allianceOfficerScrollView.rect.height = this.allianceOfficerScrollView.rect.height - y;
			this.allianceOfficerScrollView.AutoLayout();
			this.allianceOfficerScrollView.MoveToBottom();
			// Copies the officer list's new rect into the member list, or the global list's rect
			// when the player lacks officer rights.
			chatMenu.SyncAllianceScrollViewRect();
			this.allianceScrollView.AutoLayout();
			this.allianceScrollView.MoveToBottom();
            UnityEngine.Rect rect = chatMenu.RealInputRect();
			this.g_messageTxt.ChangeInputBoxAt(rect.x, rect.y, rect.width, rect.height);
		}
    }
}
