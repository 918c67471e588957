/*
 * Renders one chat row: SetRowData takes a Hashtable message record and sets texts, icons,
 * colours, click handlers, flags and sizes according to its type, and Draw paints the widgets
 * those flags select. SetRowData must run before Draw, because Draw relies on the flags and rects
 * it sets. In most types the row then goes through a shared layout pass that clips the name line
 * and stacks the wrapped message under it to give the row height; the rules and award types size
 * themselves and return early. A click on the row opens the sender's profile through handleClick.
 * For help requests, handleHelp sends the request and giveHelpTrigger passes the same helpInfor to
 * the chat menu when the reply succeeds.
 */
using UnityEngine;
using System;
using System.Collections;
using UnityScript.Lang;

[System.SerializableAttribute]
public class MessageItem : ListItem
{
	public Label userName;
	public Label message;
	public Label time;
	public Label iconType;
	public Label alliance;
	public Label helpBg;
	public Button helpBtn;
	public Button answerBtn;
	public Button btnUserInfo;
	public Label iconRules;
	public Label chatRules;
	public Label bgChatRules;
	public Button btnBackground;
	public GUIStyle mystyle;
	public Texture2D picGlobal;
	public Texture2D picAlliance;
	public Texture2D picWhisper;
	/// <summary>
	/// Loaded again at the start of every SetRowData call, before any branch, so that
	/// changeIconForAlliance has them ready.
	/// </summary>
	Texture2D picChancellor;
	Texture2D picViceChancellor;
	Texture2D picMVP;

	string allianceName;
	int allianceId;
	int userId;
	string chatUserName;
	string chatType;

	/// <summary>
	/// Fixed palette: own lines are green, whispers are orange, others' lines are brown and the
	/// offline or unknown-user notices are grey.
	/// </summary>
	Color colorSelfName = new Color(0,0.337f,0.129f,1);
	Color colorSelfMessage = new Color(0.286f,0.416f,0.004f,1);
	Color colorWhisperName = new Color(0.929f,0.322f,0,1);
	Color colorWhisperMessage = new Color(0.929f,0.459f,0.122f,1);
	Color colorOtherName = new Color(0.51f,0.263f,0,1);
	Color colorOtherMessage = new Color(0.505f,0.317f,0.110f,1);
	Color colorNoUser = new Color(0.49f,0.49f,0.49f,1);
	/// <summary>
	/// Text colour for exception and award rows.
	/// </summary>
	public Color colorException;
	[NonSerialized]
	static Color colorRequest = _Global.RGB(132,40,40);
	/// <summary>
	/// The three flags below only steer Draw: rules layout, answer and user-info buttons in place
	/// of the background button, and hiding the type icon.
	/// </summary>
	bool g_isChatRules = false;
	bool g_isAllianceRequest = false;
	bool g_isException = false;
	
	/// <summary>
	/// Gates handleClick; each chat-type branch sets it, mostly enabling clicks only on other
	/// users' lines.
	/// </summary>
	bool canClickChatItem = false;
	bool isDisplayAllianceName = false;
	/// <summary>
	/// Set only by the helper-confirm branch; handleHelp and giveHelpTrigger both read it later.
	/// </summary>
	Hashtable helpInfor;
	
	public override int Draw()
	{
		// Child rects are relative to this row's rect because of the group.
		GUI.BeginGroup(rect);
		if(g_isChatRules)
		{
			bgChatRules.Draw();
			iconRules.Draw();
			chatRules.Draw();
		}
		else
		{
			if(isDisplayAllianceName)
				alliance.Draw();
			helpBg.Draw();
			helpBtn.Draw();
			userName.Draw();
			time.Draw();
			message.Draw();
			if(g_isAllianceRequest)
			{
				answerBtn.Draw();
				btnUserInfo.Draw();
			}
			else
			{
				// The background button covers the row and carries handleClick; alliance requests
				// use btnUserInfo for that instead.
				btnBackground.Draw();
			}
			if(!g_isException)
				iconType.Draw();
		}
		GUI.EndGroup();
		return 0;
	}

	public virtual string type
	{
		get { return chatType; }
	}

	public virtual int uid
	{
		get { return userId; }
	}
	
	void handleClick()
	{
		if(!canClickChatItem)
			return;
		UserDetailInfo info = new UserDetailInfo();
		// Concatenating with the empty string turns the int ids into text, e.g. 1234 becomes
		// "1234".
		info.userId = string.Empty + userId;
		info.userName = chatUserName;
		info.allianceId = string.Empty + allianceId;
		info.viewFrom = UserDetailInfo.ViewFromChat;
		MenuMgr.instance.PushMenu("PlayerProfile", info, "trans_pop");
	}
	
	void handleHelp()
	{
		// The request takes these six fields in this exact order.
		UnityScript.Lang.Array param = new UnityScript.Lang.Array();
		param.Add(helpInfor["inviterId"]);
		param.Add(helpInfor["cityId"]);
		param.Add(helpInfor["type"]);
		param.Add(helpInfor["dataId"]);
		param.Add(helpInfor["dataLv"]);
		param.Add(helpInfor["dataType"]);
		UnityNet.reqGiveHelp(param,giveHelpTrigger,null);
	}
	
	void giveHelpTrigger(HashObject result)
	{
		// Success is reported only when "ok" is true; helpInfor must still be the record that was
		// sent.
		if((bool)result["ok"].Value)
		{
			MenuMgr.getInstance().Chat.giveHelpSuccess(helpInfor);
		}
	}
	
	public override void SetRowData (object data)
	{
		TextureMgr texMgr = TextureMgr.instance();
		picChancellor = texMgr.LoadTexture("icon_Chancellors",TextureType.ICON);
		picViceChancellor = texMgr.LoadTexture("icon_Vice_Chancellors",TextureType.ICON);
		picMVP = texMgr.LoadTexture("mvp",TextureType.ICON);
		helpBg.setBackground("chat_help_DialogBox",TextureType.DECORATION);
		int myUid = Datas.instance().tvuid();
		float hgt = 0;
		Vector2 normalSize = new Vector2();
		Hashtable bio = data as Hashtable;
		// Handlers and flags are reset on every call so that values from an earlier call do not
		// carry over.
		btnBackground.OnClick = new Action(handleClick);
		btnUserInfo.OnClick = new Action(handleClick);
		btnBackground.hasOnlyDownBackground(true);
		g_isChatRules = false;
		g_isException = false;
		g_isAllianceRequest = false;
		isDisplayAllianceName = false;
		// If the key is missing or falsy, userId and chatUserName keep whatever they held before.
		if ( Boo.Lang.Runtime.RuntimeServices.ToBool(bio["userid"]) )
			userId = _Global.INT32(bio["userid"]);
		if ( Boo.Lang.Runtime.RuntimeServices.ToBool(bio["username"]) )
			chatUserName = (string)bio["username"];
		
		// Entered when there is an alliance id or a non-empty name. If allianceName is absent but
		// the id is set, the name still counts as shown, with empty text, because null is not
		// equal to the empty string.
		if (Boo.Lang.Runtime.RuntimeServices.ToBool(bio["allianceID"]) || !string.IsNullOrEmpty(_Global.GetString(bio["allianceName"])))
		{
			allianceId = _Global.INT32(bio["allianceID"]);
			if(!object.Equals(bio["allianceName"], string.Empty))
			{
				alliance.txt = bio["allianceName"] + "";
				isDisplayAllianceName = true;
			}
			else
			{
				isDisplayAllianceName = false;
			}
		}
		else
		{
			isDisplayAllianceName = false;
		}
		
		// Defaults: help widgets hidden and the message at x 70, width 485. The help branches
		// change these.
		helpBtn.SetVisible(false);
		helpBg.SetVisible(false);
		message.rect.x = 70.0f;
		message.rect.width = 485;
		bool isHelpItem = false;
		chatType = (string)bio["type"];
		// An additionalInfo equal to the answer type overrides the record's own type.
		if(object.Equals(bio["additionalInfo"], Constant.ChatType.CHAT_ALCRQANSWER))
			chatType = Constant.ChatType.CHAT_ALCRQANSWER;
		answerBtn.SetVisible(false);
		if(chatType == Constant.ChatType.CHAT_ALCRQANSWER)
		{
			userName.txt = Datas.getArString("Common.Alliance");
			time.txt = (string)bio["time"];
			message.txt = (string)bio["message"];
			// Needs "title" as a boxed int and "isMVP" as a boxed bool; the alliance branch
			// further down is the only one that allows isMVP to be missing.
			changeIconForAlliance((int)bio["title"],(bool)bio["isMVP"]);
			canClickChatItem = true;
			if(userId != myUid)
				changeTextColor("#842828ff","#842828ff");
			else
				changeTextColor("#005621ff","#736a01ff");
			answerBtn.SetVisible(false);
			isDisplayAllianceName = false;
			alliance.txt = string.Empty;
			// An empty handler replaces any handler left from an earlier request row.
			answerBtn.OnClick = new Action(delegate() { });
		}
		else if(chatType == Constant.ChatType.CHAT_ALCREQUEST)
		{
			g_isAllianceRequest = true;
			userName.txt = (string)bio["username"];
			time.txt = (string)bio["time"];
			message.txt = (string)bio["message"];
			// Narrower than the default 485, which leaves room for the answer button.
			message.rect.width = 420;
			changeIconForAlliance((int)bio["title"],(bool)bio["isMVP"]);
			canClickChatItem = true;
			if(userId != myUid)
				changeTextColor("#842828ff","#842828ff");
			else
				changeTextColor("#005621ff","#736a01ff");
			answerBtn.SetVisible(true);
			isDisplayAllianceName = true;
		
			// A RESOURCE request type gets the resource label; any other value, or none, is
			// treated as reinforcement.
			if(_Global.INT32(bio["requestType"]) == Constant.AllianceRequestType.RESOURCE)
				alliance.txt = Datas.getArString("Alliance.ResourceRequest");
			else
				alliance.txt = Datas.getArString("Alliance.ReinforceRequest");
			// The delegate captures bio and reads it only on click. The resource march also passes
			// the "res" and "resArr" fields, and requestId is read as 64-bit and then narrowed to
			// int.
			answerBtn.OnClick = new Action(delegate() { 
			int requestX = _Global.INT32(bio["requestX"]);
			int requestY = _Global.INT32(bio["requestY"]);
			int requestId = (int)_Global.INT64(bio["requestId"]);
			
			//	select Type
			if(bio["requestType"] != null && _Global.INT32(bio["requestType"]) == Constant.AllianceRequestType.RESOURCE)
			{ 
				//Resource
				MenuMgr.instance.PushMenu("MarchMenu", new Boo.Lang.Hash() {
					{"x",requestX},
					{"y",requestY}, 
					{"type", Constant.MarchType.TRANSPORT},
					{"requestUser", bio["username"]},
					{"requestId",requestId},
					{"res",bio["res"] },
					{"resArr",bio["resArr"]},
				},"trans_pop");	
			}
			else
			{ 
				//Reinforce
				MenuMgr.instance.PushMenu("MarchMenu", new Boo.Lang.Hash() {
					{"x",requestX},
					{"y",requestY}, 
					{"type", Constant.MarchType.REINFORCE},
					{"requestUser",bio["username"]},
					{"requestId",requestId},
				},"trans_pop");	
			}
			
			
		 });
		}
		else if(chatType == Constant.ChatType.HELP_FOUNDER_INITIATE)
		{
			// The founder's own help line gets the help backdrop but no button, and it cannot be
			// clicked.
			helpBg.SetVisible(true);
			canClickChatItem = false;
			message.rect.x = 100.0f;
			userName.txt = (string)bio["username"];
			message.txt = (string)bio["message"];
			time.txt = (string)bio["time"];
			iconType.mystyle.normal.background = picAlliance;
			message.mystyle.normal.textColor = colorSelfMessage;
		}
		else if(chatType == Constant.ChatType.HELP_HELPER_CONFIRM)
		{
			// The helper sees the help button; the message width drops to 300, and isHelpItem
			// later enforces a minimum height of 70.
			helpBtn.SetVisible(true);
			helpBg.SetVisible(true);
			message.rect.x = 100.0f;
			message.rect.width = 300;
			isHelpItem = true;
			canClickChatItem = false;
			
			helpInfor = bio["data"] as Hashtable;
			userName.txt = (string)helpInfor["inviterName"];
			
			// Type "1" names a building and type "2" a technology; any other type leaves
			// message.txt as it was.
			if(object.Equals(helpInfor["type"], "1"))
			{	
				message.txt = Datas.getArString("AllianceHelp.PleaseHelpMe",new UnityScript.Lang.Array(new object[]{helpInfor["dataLv"],Datas.getArString("buildingName.b"+helpInfor["dataType"])}));
			}
			else if(object.Equals(helpInfor["type"], "2"))
			{	
				message.txt = Datas.getArString("AllianceHelp.PleaseHelpMe",new UnityScript.Lang.Array(new object[]{helpInfor["dataLv"],Datas.getArString("techName.t"+helpInfor["dataType"])}));
				
			}
			time.txt = (string)bio["time"];
			helpBtn.OnClick = new Action(handleHelp);
	 		helpBtn.txt = Datas.getArString("Common.Help");
			iconType.mystyle.normal.background = picAlliance;
			message.mystyle.normal.textColor = colorSelfMessage;
		}
		else if(chatType == Constant.ChatType.CHAT_RULE)
		{
			// The rules row uses the icon plus text layout. The taller of the icon (119) and the
			// wrapped text sets the row height, and the shorter is centred: for a text height of
			// 60, the row is 119 and the text y is (119-60)/2 = 29.5.
			FontMgr.SetStyleFont(mystyle,FontSize.Normal,FontType.Bold);
			mystyle.wordWrap = true;
			g_isChatRules = true;
			iconRules.rect = new Rect(30,0,118,119);					//Static size
			iconRules.useTile = true;
			iconRules.tile = TextureMgr.instance().ElseIconSpt().GetTile("ui_chat_npc");
			chatRules.txt = Datas.getArString("Chat.ChatRules")+":"+Datas.getArString("Chat.Rules");
			chatRules.mystyle.normal.textColor = colorOtherName;
			chatRules.SetFont(FontSize.Normal);
			hgt = chatRules.mystyle.CalcHeight(new GUIContent(chatRules.txt),chatRules.rect.width);
			chatRules.rect.height = hgt;
			if(iconRules.rect.height >= hgt)
			{
				bgChatRules.rect.height = iconRules.rect.height;
				rect.height = iconRules.rect.height;
				chatRules.rect.y = (iconRules.rect.height - hgt ) /2;
			}
			else
			{
				bgChatRules.rect.height = hgt;
				rect.height = hgt;
				iconRules.rect.y = (hgt - iconRules.rect.height) /2;
			}
			isDisplayAllianceName = false;
			// Returns before the shared name and message layout, which this row does not use.
			return;
		}
		else if(chatType == Constant.ChatType.CHAT_AWARD)
		{
			FontMgr.SetStyleFont(mystyle,FontSize.Normal,FontType.Bold);
			mystyle.wordWrap = true;
			g_isChatRules = true;
			// Same layout as the rules row with a 100x100 icon taken from the item id, plus 10
			// extra row height when the icon is taller than the text.
			iconRules.rect = new Rect(38,5,100,100);					//The icon size
			iconRules.useTile = true;
			iconRules.tile = TextureMgr.instance().ElseIconSpt().GetTile(Datas.instance().getImageName((int)bio["itemId"]));
			chatRules.SetFont(FontSize.Normal);
			chatRules.txt = (string)bio["message"];
			chatRules.mystyle.normal.textColor = colorException;
			hgt = chatRules.mystyle.CalcHeight(new GUIContent(chatRules.txt),chatRules.rect.width);
			chatRules.rect.height = hgt;
			if(iconRules.rect.height >= hgt)
			{
				bgChatRules.rect.height = iconRules.rect.height;
				// Unlike the rules row, the background here stays 10 shorter than the row.
				rect.height = iconRules.rect.height + 10;
				chatRules.rect.y = (iconRules.rect.height - hgt ) /2;
			}
			else
			{
				bgChatRules.rect.height = hgt;
				rect.height = hgt;
				iconRules.rect.y = (hgt - iconRules.rect.height) /2;
			}
			isDisplayAllianceName = false;
			return;
		}
		else if(chatType == Constant.ChatType.CHAT_NOT_ONLINE || chatType == Constant.ChatType.CHAT_NO_USER)
		{
			// No time is shown; the message is the target name from "to" followed by the localized
			// notice, all in grey.
			userName.txt = (string)bio["username"];
			time.txt = string.Empty;
			if(chatType.Equals(Constant.ChatType.CHAT_NOT_ONLINE))
				message.txt = bio["to"]+" "+Datas.getArString("Chat.NotOnline");
			else if(chatType.Equals(Constant.ChatType.CHAT_NO_USER))
				message.txt = bio["to"]+" "+Datas.getArString("Chat.UserNotExist");
			canClickChatItem = false;
			isDisplayAllianceName = false;
			iconType.mystyle.normal.background = picWhisper;
			userName.mystyle.normal.textColor = colorNoUser;
			message.mystyle.normal.textColor = colorNoUser;
			time.mystyle.normal.textColor = colorNoUser;
		}
		else if(chatType == Constant.ChatType.CHAT_EXCEPTION)
		{
			// g_isException hides the type icon in Draw.
			g_isException = true;
			canClickChatItem = false;
			isDisplayAllianceName = false;
			time.txt = (string)bio["time"];
			userName.txt = (string)bio["username"];
			message.txt = (string)bio["message"];
			userName.mystyle.normal.textColor = colorException;
			message.mystyle.normal.textColor = colorException;
		}
		else if(chatType == Constant.ChatType.CHAT_GLOBLE)
		{
			userName.txt = (string)bio["username"];
			time.txt = (string)bio["time"];
			message.txt = (string)bio["message"];
			iconType.mystyle.normal.background = picGlobal;
			// Clicking is enabled only for other users' lines.
			if(userId != myUid)
			{
				userName.mystyle.normal.textColor = colorOtherName;
				message.mystyle.normal.textColor = colorOtherMessage;
				time.mystyle.normal.textColor = colorOtherName;
				canClickChatItem = true;
			}
			else
			{
				userName.mystyle.normal.textColor = colorSelfName;
				message.mystyle.normal.textColor = colorSelfMessage;
				time.mystyle.normal.textColor = colorSelfName;
				canClickChatItem = false;
			}
		}
		else if(chatType == Constant.ChatType.CHAT_WHISPER)
		{
			// The name line shows the sender, then the WhisperTo text and the recipient in
			// brackets.
			userName.txt = bio["username"]+" ["+Datas.getArString("Common.WhisperTo")+" "+bio["to"]+"]";
			time.txt = (string)bio["time"];
			message.txt = (string)bio["message"];
			iconType.mystyle.normal.background = picWhisper;
			userName.mystyle.normal.textColor = colorWhisperName;
			message.mystyle.normal.textColor = colorWhisperMessage;
			time.mystyle.normal.textColor = colorWhisperName;
			if(userId == myUid)
				canClickChatItem = false;
			else
				canClickChatItem = true;
		}
		else if(chatType == Constant.ChatType.CHAT_ALLIANCE || chatType == Constant.ChatType.CHAT_ALLIANCE_OFFICER)
		{
			isDisplayAllianceName = false;
			userName.txt = (string)bio["username"];
			time.txt = (string)bio["time"];
			message.txt = (string)bio["message"];
			// A missing isMVP counts as false here.
			changeIconForAlliance((int)bio["title"] , (bool)(bio["isMVP"] != null ? bio["isMVP"] : false));
		
			if(userId != myUid)
			{
				userName.mystyle.normal.textColor = colorOtherName;
				message.mystyle.normal.textColor = colorOtherMessage;
				time.mystyle.normal.textColor = colorOtherName;
				canClickChatItem = true;
			}
			else
			{
				userName.mystyle.normal.textColor = colorSelfName;
				message.mystyle.normal.textColor = colorSelfMessage;
				time.mystyle.normal.textColor = colorSelfName;
				canClickChatItem = false;
			}
		}
		else if(chatType == Constant.ChatType.CHAT_PRIVATE_ONE2ONE)
		{
			userName.txt = (string)bio["username"];
			time.txt = (string)bio["time"];
			message.txt = (string)bio["message"];
			iconType.mystyle.normal.background = picWhisper;
			if(userId != myUid)
			{
				userName.mystyle.normal.textColor = colorOtherName;
				message.mystyle.normal.textColor = colorOtherMessage;
				time.mystyle.normal.textColor = colorOtherName;
				canClickChatItem = true;
			}
			else
			{
				userName.mystyle.normal.textColor = colorSelfName;
				message.mystyle.normal.textColor = colorSelfMessage;
				time.mystyle.normal.textColor = colorSelfName;
				canClickChatItem = false;
			}
		}
		// mystyle is set to the name font so that the whisper width checks below measure with it.
		FontMgr.SetStyleFont(mystyle,FontSize.Normal1,FontType.Bold);
		mystyle.wordWrap = true;
		userName.SetFont();
		alliance.SetFont();
		time.SetFont();
		message.SetFont(FontSize.Normal);
		
		// The name gets 280 when an alliance label shares the line, and 440 for whispers without
		// one.
		userName.rect.width = 280;
		if(isDisplayAllianceName)
		{
			if(chatType == Constant.ChatType.CHAT_WHISPER)
			{	
				float normalWidth = userName.rect.width;
				string strFrom = string.Empty;
				string strTo = string.Empty;

				// When the full whisper line is too wide, only the sender is clipped. The sender
				// gets 280 minus the width of "..." and of the bracketed suffix, e.g. 280-15-120 =
				// 145, then the ellipsis and the suffix are added back.
				if (_Global.GUICalcWidth(mystyle, userName.txt) > normalWidth)
				{

					strFrom = _Global.GetString(bio["username"]);
					strTo = " [" + Datas.getArString("Common.WhisperTo") + " " + bio["to"] + "]";
					normalSize = mystyle.CalcSize(new GUIContent(strTo));
					string strClip = "...";

					normalWidth -= _Global.GUICalcWidth(mystyle, strClip);
					normalWidth -= normalSize.x;
					strFrom = _Global.GUIClipToWidth(mystyle, strFrom, normalWidth) + strClip;
		
					userName.txt = strFrom + strTo;
				}
							
			}
			else
				userName.ClipText();
			alliance.ClipText();
			// Measured against the full screen width, so the result is in effect a single-line
			// height.
			hgt = userName.mystyle.CalcHeight(new GUIContent(userName.txt+alliance.txt),Screen.width);
			normalSize = alliance.mystyle.CalcSize(new GUIContent(alliance.txt));
			Vector2 otherSize = time.mystyle.CalcSize(new GUIContent(time.txt));
			// The alliance label is right-aligned just left of the time text. For time.xMax 560, a
			// time width of 60 and an alliance width of 90, x = 560-60-90-10 = 400, and the width
			// is 98.
			alliance.rect = new Rect(time.rect.xMax - otherSize.x - normalSize.x - 10,alliance.rect.y,normalSize.x + 8 ,normalSize.y);
			if(chatType == Constant.ChatType.CHAT_PRIVATE_ONE2ONE)
			{
				otherSize = time.mystyle.CalcSize(new GUIContent(time.txt));
				alliance.rect = new Rect(time.rect.xMax - otherSize.x - normalSize.x - 10,alliance.rect.y,normalSize.x + 8 ,normalSize.y);
			}
		}
		else
		{
			if(chatType == Constant.ChatType.CHAT_WHISPER)
				userName.rect.width = 440;
			userName.ClipText();
			alliance.ClipText();
			hgt = userName.mystyle.CalcHeight(new GUIContent(userName.txt),Screen.width);
		}
		
		userName.rect.height = hgt;
		// The message sits 15 below the name line, and the help backdrop starts 10 above the
		// message.
		message.rect.y = userName.rect.y + userName.rect.height + 15;
		helpBg.rect.y  = message.rect.y - 10;
		FontMgr.SetStyleFont(mystyle,FontSize.Normal,FontType.Bold);
		mystyle.wordWrap = true;
		// The message height is its wrapped height at the current width plus 10; help rows never
		// go below 70.
		hgt = message.mystyle.CalcHeight(new GUIContent(message.txt),message.rect.width);
		message.rect.height = hgt + 10;
		if(isHelpItem && message.rect.height < 70)
			message.rect.height = 70;
		helpBg.rect.height = message.rect.height + 10;
			
		// A visible help backdrop adds 10 of bottom padding. The background button always matches
		// the row height, so the whole row can be clicked.
		if(helpBg.isVisible())
		{
			rect.height = message.rect.yMax + 10;
			btnBackground.rect.height = rect.height;
		}
		else
		{
			rect.height = message.rect.yMax;
			btnBackground.rect.height = rect.height;
		}
	}
	
	/// <summary>
	/// MVP takes precedence over title; after that come chancellor and vice chancellor, and the
	/// plain alliance icon is used otherwise. Uses the textures loaded at the start of SetRowData.
	/// </summary>
	public virtual void changeIconForAlliance(int title , bool isMVP)
	{
		Texture2D temp = null;
		if(isMVP)
			temp = picMVP;
		else if(title == Constant.Alliance.Chancellor)
			temp = picChancellor;
		else if(title == Constant.Alliance.ViceChancellor)
			temp = picViceChancellor;
		else
			temp = picAlliance;
		iconType.mystyle.normal.background = temp;
	}
	
	/// <summary>
	/// The time text always takes the same colour as the name.
	/// </summary>
	protected virtual void changeTextColor(string colorName , string colorMessage)
	{
		userName.mystyle.normal.textColor = Constant.ColorValue.FromHTMLHexString(colorName);
		message.mystyle.normal.textColor = Constant.ColorValue.FromHTMLHexString(colorMessage);
		time.mystyle.normal.textColor = Constant.ColorValue.FromHTMLHexString(colorName);
	}
}
