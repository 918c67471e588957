/*
 * Shows a popup profile for another player, filled either straight from the UserDetailInfo passed
 * to OnPush or from a server lookup. OnPush branches on viewFrom: chat, one-to-one chat and
 * leaderboard views enter a waiting mode that lays out the action buttons, shows a loading label
 * and requests user info with okFunc as the callback. Other views fill the labels from the passed
 * object, and the tile popup view also refreshes the alliance id through PopOKFunc. The static
 * waitingUserId ties a request to its reply: OnPush sets it, okFunc drops replies for any other id
 * and clears it, and OnPop resets it.
 */
using System;
using System.Collections;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class PlayerProfile : PopMenu
{
	/// <summary>
	/// Static, so it is shared by every instance. Zero means no detail request is pending, and
	/// okFunc ignores any reply while it is zero or holds a different id.
	/// </summary>
	[NonSerialized]
	public static int waitingUserId = 0;

	public Label playerName;

	public Label level;

	public Label power;

	public Label allianceName;

	public Label allianceDiplomacy;

	public Button btnMail;

	public Button btnBlock;

	public Label l_Line1;

	public Label l_Line2;

	public Label l_Line3;

	public Label l_Line4;

	public Label l_Line5;

	public SimpleLabel line1;

	public SimpleButton btnMarch;

	public SimpleButton btnWhisper;

	public SimpleButton btnEmail;

	public SimpleButton btnAlliance;

	public SimpleButton btnIgnore;

	public SimpleButton btnReport;

	public SimpleButton btnInvite;

	public LoadingLabel waitingLabel;

	/// <summary>
	/// Set only in the direct-view branch of OnPush when an EmailMenu is already open, and DrawItem
	/// then skips btnMail. The waiting branch forces it to false.
	/// </summary>
	private bool g_hasEmailMenu;

	/// <summary>
	/// True for the chat, leaderboard and one-to-one chat views. DrawItem uses it to choose which
	/// button set to draw.
	/// </summary>
	private bool g_waitingDetail;

	/// <summary>
	/// The profile being shown, taken from OnPush's param. PopOKFunc and okFunc overwrite its
	/// allianceId (and okFunc its userName), and OnInviteButton and OnBtnInvite read it afterwards.
	/// </summary>
	private UserDetailInfo userInfo;

	/// <summary>
	/// Places the alliance, email, ignore and report buttons in a two-column grid (x 53 and 310,
	/// width 225, rows at y 640 and 755). OnPush repositions several of them again for each waiting
	/// layout.
	/// </summary>
	public override void Init()
	{
		base.Init();
		waitingLabel.layout = new Rect(240f, 200f, 128f, 128f);
		waitingLabel.Init();
		((UIElement)btnAlliance).rect.x = 53;
		((UIElement)btnAlliance).rect.y = 640;
		((UIElement)btnAlliance).rect.width = 225;
		((UIElement)btnEmail).rect.x = 310;
		((UIElement)btnEmail).rect.y = 640;
		((UIElement)btnEmail).rect.width = 225;
		((UIElement)btnIgnore).rect.x = 53;
		((UIElement)btnIgnore).rect.y = 755;
		((UIElement)btnIgnore).rect.width = 225;
		((UIElement)btnReport).rect.x = 310;
		((UIElement)btnReport).rect.y = 755;
		((UIElement)btnReport).rect.width = 225;
		((UIElement)line1).setBackground("between line", TextureType.DECORATION);
		((UIElement)l_Line1).setBackground("between line_list_small", TextureType.DECORATION);
		((UIElement)l_Line3).setBackground("between line_list_small", TextureType.DECORATION);
		((UIElement)l_Line4).setBackground("between line_list_small", TextureType.DECORATION);
		((UIElement)l_Line5).setBackground("between line_list_small", TextureType.DECORATION);
		((UIElement)btnMail).setNorAndActBG("button_mail_normal", "button_mail_down");
	}

	/// <summary>
	/// Labels are drawn on every frame. Which of the drawn buttons actually appear is set by the
	/// SetVisible calls in OnPush.
	/// </summary>
	public override void DrawItem()
	{
		((UIElement)playerName).Draw();
		((UIElement)level).Draw();
		((UIElement)power).Draw();
		((UIElement)allianceName).Draw();
		((UIElement)allianceDiplomacy).Draw();
		((UIElement)line1).Draw();
		((UIElement)l_Line1).Draw();
		((UIElement)l_Line2).Draw();
		((UIElement)l_Line3).Draw();
		((UIElement)l_Line4).Draw();
		((UIElement)l_Line5).Draw();
		// The action buttons and the loading label are drawn only in waiting mode, so a direct
		// view shows just the invite and mail buttons.
		if (g_waitingDetail)
		{
			((UIElement)btnMarch).Draw();
			((UIElement)btnWhisper).Draw();
			((UIElement)btnEmail).Draw();
			((UIElement)btnAlliance).Draw();
			((UIElement)btnIgnore).Draw();
			((UIElement)btnReport).Draw();
			((UIElement)waitingLabel).Draw();
		}
		((UIElement)btnInvite).Draw();
		if (!g_hasEmailMenu)
		{
			((UIElement)btnMail).Draw();
		}
	}

	/// <summary>
	/// param must be a UserDetailInfo. Otherwise the as-cast yields null and reading viewFrom on
	/// the next lines throws.
	/// </summary>
	public override void OnPush(object param)
	{
		ChatMenu.getInstance().InputBoxKeyboard_OnOut();
		userInfo = (param as UserDetailInfo);
		// Example: viewFrom equal to ViewFromLeaderBoard gives true and takes the waiting branch;
		// ViewFromTilePopUp gives false and takes the direct branch.
		g_waitingDetail = userInfo.viewFrom == UserDetailInfo.ViewFromChat || userInfo.viewFrom == UserDetailInfo.ViewFromLeaderBoard || userInfo.viewFrom == UserDetailInfo.ViewFromOne2OneChat;
		if (!g_waitingDetail)
		{
			// Only the tile popup view asks the server. The labels below are still filled from the
			// passed object at once, and PopOKFunc later updates only the alliance id and the
			// invite state.
			if (userInfo.viewFrom == UserDetailInfo.ViewFromTilePopUp)
			{
				UnityNet.GetUserInfo(_Global.INT32(userInfo.userId), PopOKFunc, errorFunc, true);
			}
			((UIElement)playerName).txt = userInfo.userName;
			((UIElement)power).txt = RuntimeServices.op_Addition(RuntimeServices.op_Addition(Datas.getArString("MainChrome.MightInfo_Title"), ": "), userInfo.might);
			((UIElement)level).txt = RuntimeServices.op_Addition(RuntimeServices.op_Addition(Datas.getArString("MainChrome.LevelInfo_Title"), ": "), userInfo.userLevel);
			((UIElement)allianceName).txt = RuntimeServices.op_Addition(RuntimeServices.op_Addition(Datas.getArString("ShowCreateAlliance.AllianceName"), ": "), userInfo.allianceName);
			((UIElement)allianceDiplomacy).txt = RuntimeServices.op_Addition(RuntimeServices.op_Addition(Datas.getArString("AllianceInfo.AllianceDiplomacy"), ": "), userInfo.allianceDip);
			((UIElement)title).txt = Datas.getArString("Common.PlayerProfile_Tilte");
			((UIElement)btnBlock).txt = Datas.getArString("Common.Block");
			((UIElement)btnClose).OnClick = (Callback1)delegate
			{
				// The close button pops this menu.
				MenuMgr.instance.PopMenu(string.Empty);
			};
			// Computed only in this branch, so the mail button is hidden when an email menu is
			// already on the menu stack.
			g_hasEmailMenu = MenuMgr.instance.hasMenuByName("EmailMenu");
			((UIElement)btnMail).clickParam = param;
			((UIElement)btnMail).OnClick = (Callback1)delegate
			{
				// Composes a mail to the passed user's name. It reads the captured param rather
				// than the click argument, which holds the same object.
				Hashtable hashtable = new Hashtable();
				hashtable.Add("subMenu", (object)"compose");
				hashtable.Add("name", (object)(param as UserDetailInfo).userName);
				object data = hashtable;
				MenuMgr.instance.PushMenu("EmailMenu", data);
			};
			((UIElement)btnBlock).clickParam = userInfo;
			((UIElement)btnBlock).OnClick = (Callback1)delegate(object target)
			{
				// Acts only when the click target converts to true, which a non-null object does.
				// On completion resultFunc closes this menu and shows a success message.
				if (RuntimeServices.ToBool(target))
				{
					ChatMenu.getInstance().ignoreUser(_Global.INT32((target as UserDetailInfo).userId), (target as UserDetailInfo).userName, (ICallable)(Callback2)resultFunc);
				}
			};
			((UIElement)btnMail).visible = true;
			((UIElement)btnInvite).SetVisibleXYWidth(144, 525, 305, true);
		}
		else
		{
			// Leaderboard views are excluded, so they always fall through to the last layout.
			bool fromChat = userInfo.viewFrom == UserDetailInfo.ViewFromChat || userInfo.viewFrom == UserDetailInfo.ViewFromOne2OneChat;
			// Three layouts follow. With a non-zero chat type from chat, march and whisper share
			// the top row at y 525 and invite is hidden. From chat with chat type 0, invite takes
			// march's left slot at y 525. For the leaderboard, a single centred column of width
			// 305 at x 144 stacks email at 525, alliance at 640 and invite at 755, with march,
			// whisper, ignore and report hidden.
			if (MenuMgr.getInstance().Chat.getChatType() != 0 && fromChat)
			{
				((UIElement)btnWhisper).rect.x = 310;
				((UIElement)btnWhisper).rect.y = 525;
				((UIElement)btnWhisper).rect.width = 225;
				((UIElement)btnMarch).rect.x = 53;
				((UIElement)btnMarch).rect.y = 525;
				((UIElement)btnMarch).rect.width = 225;
				((UIElement)btnEmail).rect.x = 310;
				((UIElement)btnEmail).rect.y = 640;
				((UIElement)btnEmail).rect.width = 225;
				((UIElement)btnInvite).SetVisible(false);
				((UIElement)btnAlliance).rect.x = 53;
				((UIElement)btnAlliance).rect.y = 640;
				((UIElement)btnAlliance).rect.width = 225;
				((UIElement)btnMarch).SetVisible(true);
				((UIElement)btnWhisper).SetVisible(true);
				((UIElement)btnEmail).SetVisible(true);
				((UIElement)btnAlliance).SetVisible(true);
				((UIElement)btnIgnore).SetVisible(true);
				((UIElement)btnReport).SetVisible(true);
				// btnMail is hidden in each of the three waiting layouts.
				btnMail.SetVisible(false);
				// From group chat, whisper is enabled in blue. From one-to-one chat it is greyed,
				// with both states set to the grey normal texture.
				if (userInfo.viewFrom == UserDetailInfo.ViewFromChat)
				{
					((UIElement)btnAlliance).mystyle.normal.background = TextureMgr.instance().LoadTexture("button_60_blue_normal", TextureType.BUTTON);
					((UIElement)btnAlliance).mystyle.active.background = TextureMgr.instance().LoadTexture("button_60_blue_down", TextureType.BUTTON);
					btnWhisper.EnableBlueButton(true);
				}
				else if (userInfo.viewFrom == UserDetailInfo.ViewFromOne2OneChat)
				{
					((UIElement)btnWhisper).mystyle.normal.background = TextureMgr.instance().LoadTexture("button_60_grey_normal", TextureType.BUTTON);
					((UIElement)btnWhisper).mystyle.active.background = TextureMgr.instance().LoadTexture("button_60_grey_normal", TextureType.BUTTON);
					btnWhisper.EnableBlueButton(false);
				}
			}
			else if (fromChat)
			{
				((UIElement)btnWhisper).rect.x = 310;
				((UIElement)btnWhisper).rect.y = 525;
				((UIElement)btnWhisper).rect.width = 225;
				((UIElement)btnEmail).rect.x = 310;
				((UIElement)btnEmail).rect.y = 640;
				((UIElement)btnEmail).rect.width = 225;
				((UIElement)btnAlliance).rect.x = 53;
				((UIElement)btnAlliance).rect.y = 640;
				((UIElement)btnAlliance).rect.width = 225;
				((UIElement)btnInvite).rect.x = 53;
				((UIElement)btnInvite).rect.y = 525;
				((UIElement)btnInvite).rect.width = 225;
				((UIElement)btnMarch).SetVisible(false);
				((UIElement)btnWhisper).SetVisible(true);
				((UIElement)btnEmail).SetVisible(true);
				((UIElement)btnAlliance).SetVisible(true);
				((UIElement)btnIgnore).SetVisible(true);
				((UIElement)btnReport).SetVisible(true);
				btnMail.SetVisible(false);
				((UIElement)btnInvite).SetVisible(true);
				if (userInfo.viewFrom == UserDetailInfo.ViewFromChat)
				{
					((UIElement)btnAlliance).mystyle.normal.background = TextureMgr.instance().LoadTexture("button_60_blue_normal", TextureType.BUTTON);
					((UIElement)btnAlliance).mystyle.active.background = TextureMgr.instance().LoadTexture("button_60_blue_down", TextureType.BUTTON);
					btnWhisper.EnableBlueButton(true);
				}
				else if (userInfo.viewFrom == UserDetailInfo.ViewFromOne2OneChat)
				{
					((UIElement)btnWhisper).mystyle.normal.background = TextureMgr.instance().LoadTexture("button_60_grey_normal", TextureType.BUTTON);
					((UIElement)btnWhisper).mystyle.active.background = TextureMgr.instance().LoadTexture("button_60_grey_normal", TextureType.BUTTON);
					btnWhisper.EnableBlueButton(false);
				}
			}
			else
			{
				((UIElement)btnInvite).rect.x = 144;
				((UIElement)btnInvite).rect.y = 755;
				((UIElement)btnInvite).rect.width = 305;
				((UIElement)btnMarch).SetVisible(false);
				((UIElement)btnWhisper).SetVisible(false);
				((UIElement)btnEmail).SetVisible(true);
				((UIElement)btnAlliance).SetVisible(true);
				((UIElement)btnIgnore).SetVisible(false);
				((UIElement)btnReport).SetVisible(false);
				btnMail.SetVisible(false);
				((UIElement)btnInvite).SetVisible(true);
				((UIElement)btnEmail).rect.x = 144;
				((UIElement)btnEmail).rect.y = 525;
				((UIElement)btnEmail).rect.width = 305;
				((UIElement)btnAlliance).rect.x = 144;
				((UIElement)btnAlliance).rect.y = 640;
				((UIElement)btnAlliance).rect.width = 305;
			}
			// Recorded before the request at the end of this branch is sent, so okFunc can match
			// the reply to this profile.
			waitingUserId = _Global.INT32(userInfo.userId);
			((UIElement)title).txt = userInfo.userName;
			// Cleared so DrawItem's mail check passes. The SetVisible(false) calls above are what
			// hide btnMail in this mode.
			g_hasEmailMenu = false;
			((UIElement)btnMarch).txt = Datas.getArString("Common.March");
			((UIElement)btnWhisper).txt = Datas.getArString("Common.Whisper");
			((UIElement)btnEmail).txt = Datas.getArString("Common.SendMessage");
			((UIElement)btnAlliance).txt = Datas.getArString("Embassy.ViewAlliance");
			((UIElement)btnIgnore).txt = Datas.getArString("Common.Ignore");
			((UIElement)btnReport).txt = Datas.getArString("Common.ReportAbusive");
			((UIElement)btnMarch).OnClick = (Callback0)handleMarchClick;
			((UIElement)btnEmail).clickParam = param;
			((UIElement)btnEmail).OnClick = (Callback1)delegate(object args)
			{
				Hashtable hashtable2 = new Hashtable();
				hashtable2.Add("subMenu", (object)"compose");
				hashtable2.Add("name", (object)(args as UserDetailInfo).userName);
				object data3 = hashtable2;
				MenuMgr.instance.PushMenu("EmailMenu", data3);
			};
			// Email is not shown as enabled when the profile's userId equals Datas' tvuid() value.
			// okFunc re-decides this later by comparing names.
			btnEmail.EnableBlueButton(!RuntimeServices.EqualityOperator(Datas.instance().tvuid(), (object)userInfo.userId));
			((UIElement)btnIgnore).clickParam = param;
			((UIElement)btnIgnore).OnClick = (Callback1)delegate(object args)
			{
				// userId is converted to an int for ignoreUser, and resultFunc runs once the
				// ignore completes.
				int num2 = _Global.INT32((args as UserDetailInfo).userId);
				ChatMenu.getInstance().ignoreUser(num2, (args as UserDetailInfo).userName, (ICallable)(Callback2)resultFunc);
			};
			((UIElement)btnReport).clickParam = param;
			((UIElement)btnReport).OnClick = (Callback1)delegate(object args)
			{
				int num = _Global.INT32((args as UserDetailInfo).userId);
				ChatMenu.getInstance().reportUser((object)num, (object)0, (object)0);
			};
			// An allianceId string converting to a positive int makes the button blue and opens
			// AllianceInfoPopup. For example, "0" or an unparsable id gives the grey button with a
			// no-op handler.
			if (_Global.INT32(userInfo.allianceId) > 0)
			{
				((UIElement)btnAlliance).mystyle.normal.background = TextureMgr.instance().LoadTexture("button_60_blue_normal", TextureType.BUTTON);
				((UIElement)btnAlliance).mystyle.active.background = TextureMgr.instance().LoadTexture("button_60_blue_down", TextureType.BUTTON);
				((UIElement)btnAlliance).clickParam = param;
				((UIElement)btnAlliance).OnClick = (Callback1)delegate(object args)
				{
					Hashtable hashtable = new Hashtable();
					hashtable.Add("allianceId", (object)(args as UserDetailInfo).allianceId);
					Hashtable data2 = hashtable;
					MenuMgr.instance.PushMenu("AllianceInfoPopup", data2);
				};
			}
			else
			{
				((UIElement)btnAlliance).OnClick = (Callback1)delegate
				{
				};
				((UIElement)btnAlliance).mystyle.normal.background = TextureMgr.instance().LoadTexture("button_60_grey_normal", TextureType.BUTTON);
				((UIElement)btnAlliance).mystyle.active.background = TextureMgr.instance().LoadTexture("button_60_grey_normal", TextureType.BUTTON);
				btnAlliance.EnableBlueButton(!RuntimeServices.EqualityOperator(userInfo.allianceId, (object)0));
			}
			((UIElement)btnWhisper).clickParam = param;
			((UIElement)btnWhisper).OnClick = (Callback1)delegate(object args)
			{
				// The name is read from the click argument before this menu is popped. The chat
				// keyboard is then opened for that name.
				string userName = (args as UserDetailInfo).userName;
				MenuMgr.instance.PopMenu(string.Empty);
				ChatMenu.getInstance().activeKeyboard(userName);
			};
			// The labels are reset to just their titles, for example "Level: ", so text from a
			// previously shown profile does not stay while the request is pending.
			waitingLabel.visible = true;
			((UIElement)level).txt = RuntimeServices.op_Addition(Datas.getArString("MainChrome.LevelInfo_Title"), ": ");
			((UIElement)power).txt = RuntimeServices.op_Addition(Datas.getArString("MainChrome.MightInfo_Title"), ": ");
			((UIElement)allianceName).txt = RuntimeServices.op_Addition(Datas.getArString("ShowCreateAlliance.AllianceName"), ": ");
			((UIElement)allianceDiplomacy).txt = RuntimeServices.op_Addition(Datas.getArString("AllianceInfo.AllianceDiplomacy"), ": ");
			((UIElement)playerName).txt = RuntimeServices.op_Addition(Datas.getArString("Common.Name"), ": ");
			// Sent last, after waitingUserId and all handlers are set. errorFunc does nothing, so
			// on failure the title-only labels and the loading label stay as set here.
			UnityNet.GetUserInfo(_Global.INT32(userInfo.userId), okFunc, errorFunc, true);
		}
		((UIElement)btnInvite).OnClick = (Callback1)OnBtnInvite;
		((UIElement)btnInvite).txt = Datas.getArString("Common.Invite_button");
		// Computes the invite state from the data passed in. Each server callback calls it again
		// after changing allianceId.
		OnInviteButton();
	}

	/// <summary>
	/// Reply handler for the tile popup request. It applies userOfficerType when present, copies
	/// allianceId from the first user entry (key _Global.ap plus "0") into userInfo as a string,
	/// and recomputes the invite button. It checks neither waitingUserId nor the ok flag.
	/// </summary>
	public virtual void PopOKFunc(HashObject result)
	{
		PlayerProfile playerProfile = this;
		if (!RuntimeServices.EqualityOperator(result["userOfficerType"], (object)null))
		{
			((AllianceBase)Alliance.getInstance()).SetMyOfficerType(_Global.INT32(result["userOfficerType"]));
		}
		int num = _Global.INT32(result["userInfo"][RuntimeServices.op_Addition(_Global.ap, "0")]["allianceId"]);
		userInfo.allianceId = _Global.ToString(num);
		playerProfile.OnInviteButton();
	}

	/// <summary>
	/// Reply handler for waiting mode. When ok is true and the reply is for the pending user, it
	/// fills every label, updates userInfo, hides the loading label and rebinds the alliance and
	/// email buttons. The officer type and the invite state are then updated whether ok is true or
	/// false.
	/// </summary>
	public virtual void okFunc(HashObject result)
	{
		PlayerProfile playerProfile = this;
		if (RuntimeServices.ToBool(result["ok"].Value))
		{
			object value = result["userInfo"][RuntimeServices.op_Addition(_Global.ap, "0")]["userId"].Value;
			object val = result["userInfo"][RuntimeServices.op_Addition(_Global.ap, "0")]["name"].Value;
			// Stale replies return here. Example: profile A is pushed, then B, so waitingUserId
			// holds B's id and A's late reply is dropped. This return also skips the officer type
			// and invite updates at the end.
			if (waitingUserId == 0 || waitingUserId != _Global.INT32(value))
			{
				return;
			}
			// Cleared so a second reply for the same user is ignored.
			waitingUserId = 0;
			int num = _Global.INT32(result["userInfo"][RuntimeServices.op_Addition(_Global.ap, "0")]["allianceId"]);
			string text = string.Empty;
			string empty = string.Empty;
			// Alliance name and diplomacy are looked up only for a non-zero alliance id. Otherwise
			// both stay empty and the labels show just their titles.
			if (_Global.INT32(num) != 0)
			{
				object value2 = result["userInfo"][RuntimeServices.op_Addition(_Global.ap, "0")]["allianceName"].Value;
				text = (string)(value2 = ((!(value2 is string)) ? RuntimeServices.Coerce(value2, typeof(string)) : value2));
				empty = AllianceVO.getAllianceDiplomacy(0, _Global.INT32(num));
			}
			// Might is read as a 64-bit value. The level label shows the reply's "title" field.
			long num2 = _Global.INT64(result["userInfo"][RuntimeServices.op_Addition(_Global.ap, "0")]["might"]);
			int num3 = _Global.INT32(result["userInfo"][RuntimeServices.op_Addition(_Global.ap, "0")]["title"]);
			((UIElement)playerName).txt = RuntimeServices.op_Addition(RuntimeServices.op_Addition(Datas.getArString("Common.Name"), ": "), val);
			((UIElement)allianceName).txt = RuntimeServices.op_Addition(RuntimeServices.op_Addition(Datas.getArString("ShowCreateAlliance.AllianceName"), ": "), text);
			((UIElement)power).txt = RuntimeServices.op_Addition(RuntimeServices.op_Addition(Datas.getArString("MainChrome.MightInfo_Title"), ": "), (object)num2);
			((UIElement)level).txt = RuntimeServices.op_Addition(RuntimeServices.op_Addition(Datas.getArString("MainChrome.LevelInfo_Title"), ": "), (object)num3);
			// The name may not arrive as a string, so it is coerced before it is used as the menu
			// title and stored in userInfo.
			Label obj = title;
			object value3 = val;
			value3 = ((!(value3 is string)) ? RuntimeServices.Coerce(value3, typeof(string)) : value3);
			obj.txt = (string)value3;
			UserDetailInfo userDetailInfo = userInfo;
			object value4 = val;
			value4 = ((!(value4 is string)) ? RuntimeServices.Coerce(value4, typeof(string)) : value4);
			userDetailInfo.userName = (string)value4;
			// Keeps userInfo in step with the server before OnInviteButton reads it below.
			userInfo.allianceId = _Global.ToString(num);
			((UIElement)allianceDiplomacy).txt = RuntimeServices.op_Addition(RuntimeServices.op_Addition(Datas.getArString("AllianceInfo.AllianceDiplomacy"), ": "), empty);
			waitingLabel.visible = false;
			// Replaces the OnPush handler with one that opens AllianceInfoPopup for the alliance
			// id captured from the reply.
			if (num > 0)
			{
				((UIElement)btnAlliance).mystyle.normal.background = TextureMgr.instance().LoadTexture("button_60_blue_normal", TextureType.BUTTON);
				((UIElement)btnAlliance).mystyle.active.background = TextureMgr.instance().LoadTexture("button_60_blue_down", TextureType.BUTTON);
				((UIElement)btnAlliance).OnClick = (Callback0)delegate
				{
					Hashtable hashtable = new Hashtable();
					hashtable.Add("allianceId", (object)num);
					Hashtable data2 = hashtable;
					MenuMgr.instance.PushMenu("AllianceInfoPopup", data2);
				};
			}
			else
			{
				((UIElement)btnAlliance).OnClick = (Callback1)delegate
				{
				};
				((UIElement)btnAlliance).mystyle.normal.background = TextureMgr.instance().LoadTexture("button_60_grey_normal", TextureType.BUTTON);
				((UIElement)btnAlliance).mystyle.active.background = TextureMgr.instance().LoadTexture("button_60_grey_normal", TextureType.BUTTON);
			}
			// Looks up the local player's name in the seed under "u" plus the tvuid() value, field
			// "n". If it matches the fetched name, the email button is greyed with a no-op
			// handler. Otherwise it is made blue and composes to the fetched name.
			HashObject seed = GameMain.instance().getSeed();
			object value5 = seed["players"][RuntimeServices.op_Addition("u", (object)Datas.instance().tvuid())]["n"].Value;
			string ownName = (string)(value5 = ((!(value5 is string)) ? RuntimeServices.Coerce(value5, typeof(string)) : value5));
			if (RuntimeServices.EqualityOperator((object)ownName, val))
			{
				((UIElement)btnEmail).OnClick = (Callback1)delegate
				{
				};
				((UIElement)btnEmail).mystyle.normal.background = TextureMgr.instance().LoadTexture("button_60_grey_normal", TextureType.BUTTON);
				((UIElement)btnEmail).mystyle.active.background = TextureMgr.instance().LoadTexture("button_60_grey_normal", TextureType.BUTTON);
			}
			else
			{
				((UIElement)btnEmail).mystyle.normal.background = TextureMgr.instance().LoadTexture("button_60_blue_normal", TextureType.BUTTON);
				((UIElement)btnEmail).mystyle.active.background = TextureMgr.instance().LoadTexture("button_60_blue_down", TextureType.BUTTON);
				((UIElement)btnEmail).OnClick = (Callback1)delegate(object args)
				{
					Hashtable hashtable = new Hashtable();
					hashtable.Add("subMenu", (object)"compose");
					hashtable.Add("name", val);
					object data2 = hashtable;
					MenuMgr.instance.PushMenu("EmailMenu", data2);
				};
			}
		}
		// Outside the ok check, so the officer type also applies to replies where ok is false, as
		// long as they were not dropped earlier.
		if (!RuntimeServices.EqualityOperator(result["userOfficerType"], (object)null))
		{
			((AllianceBase)Alliance.getInstance()).SetMyOfficerType(_Global.INT32(result["userOfficerType"]));
		}
		playerProfile.OnInviteButton();
	}

	/// <summary>
	/// Errors are ignored. Nothing is reset and no message is shown.
	/// </summary>
	public virtual void errorFunc(string msg, string errorCode)
	{
	}

	/// <summary>
	/// Styles the invite button from Alliance.CanInviteUser on the current userInfo. It must run
	/// again after any change to userInfo.allianceId.
	/// </summary>
	private void OnInviteButton()
	{
		bool enabled = Alliance.getInstance().CanInviteUser(userInfo);
		btnInvite.EnableBlueButton(enabled);
	}

	/// <summary>
	/// Opens MarchMenu only when checkMarch passes, offering transport and reinforce with
	/// defaultSelectType 1 and coordinates 0,0.
	/// </summary>
	private void handleMarchClick()
	{
		PlayerProfile playerProfile = this;
		if (playerProfile.checkMarch())
		{
			MenuMgr instance = MenuMgr.instance;
			string name = "MarchMenu";
			Hashtable hashtable = new Hashtable();
			hashtable.Add("x", 0);
			hashtable.Add("y", 0);
			hashtable.Add("types", new int[2]
			{
				Constant.MarchType.TRANSPORT,
				Constant.MarchType.REINFORCE
			});
			hashtable.Add("defaultSelectType", 1);
			Hashtable param = hashtable;
			instance.PushMenu(name, param, "trans_pop");
		}
	}

	/// <summary>
	/// Returns true unless Attack.checkOverMarch reports false. In that case it reads the march
	/// slot count of the highest rally spot in the current city and pushes an error. Example: a
	/// slot count of 10 shows MaxMarchLimit, while 6 shows OverMarch. Either way it returns false.
	/// </summary>
	private bool checkMarch()
	{
		int result = 1;
		if (!Attack.instance().checkOverMarch())
		{
			int maxLevelForType = Building.instance().getMaxLevelForType(Constant.Building.RALLY_SPOT, GameMain.instance().getCurCityId());
			int buildingEffect = GDS_Building.instance().getBuildingEffect(Constant.Building.RALLY_SPOT, maxLevelForType, Constant.BuildingEffectType.EFFECT_TYPE_MARCH_SLOT_COUNT);
			if (buildingEffect == 10)
			{
				ErrorMgr.instance().PushError(string.Empty, Datas.getArString("ModalAttack.MaxMarchLimit"));
			}
			else
			{
				ErrorMgr.instance().PushError(string.Empty, Datas.getArString("ModalAttack.OverMarch"));
			}
			result = 0;
		}
		return result != 0;
	}

	/// <summary>
	/// Callback for ignoreUser. It pops this menu, then pushes the success message.
	/// </summary>
	private void resultFunc(HashObject result)
	{
		MenuMgr.instance.PopMenu(string.Empty);
		MenuMgr.instance.PushMessage(Datas.getArString("Common.actionSucess"));
	}

	/// <summary>
	/// Only the loading label needs per-frame updates.
	/// </summary>
	public override void Update()
	{
		((UIElement)waitingLabel).Update();
	}

	/// <summary>
	/// Zeroing the id makes okFunc drop any reply that arrives after the menu closes.
	/// </summary>
	public override void OnPop()
	{
		waitingUserId = 0;
	}

	/// <summary>
	/// Composes a mail using the stored userInfo name and ignores its param argument.
	/// </summary>
	private void OnBtnEmail(object param)
	{
		Hashtable hashtable = new Hashtable();
		hashtable.Add("subMenu", (object)"compose");
		hashtable.Add("name", (object)userInfo.userName);
		object data = hashtable;
		MenuMgr.instance.PushMenu("EmailMenu", data);
	}

	/// <summary>
	/// Opens the alliance popup using the stored userInfo allianceId, the string form set by OnPush
	/// or the callbacks.
	/// </summary>
	private void OnBtnAlliance(object param)
	{
		Hashtable hashtable = new Hashtable();
		hashtable.Add("allianceId", (object)userInfo.allianceId);
		Hashtable data = hashtable;
		MenuMgr.instance.PushMenu("AllianceInfoPopup", data);
	}

	/// <summary>
	/// Sends the invite for the current userInfo and then reports the click via
	/// SendAllianceInvitationClickBI with the view it came from.
	/// </summary>
	private void OnBtnInvite(object param)
	{
		Alliance.getInstance().DoInviteUser(userInfo);
		UnityNet.SendAllianceInvitationClickBI(userInfo.viewFrom);
	}
}
