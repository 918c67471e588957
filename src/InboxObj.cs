/*
 * Shows one mail message in a scrolling panel. setData fills the header labels from the message's
 * list entry and stores the game seed. It then asks Message.view for the full message, and the
 * resultFunc callback fills in the body, sizes it and appends either an action button or a link
 * below it inside messageComponent. Clicking the sender name fetches that user's info, and the
 * profile is built with parseDataToDetailInfo and allianceDiplomacy. allianceDiplomacy reads the
 * seed, so setData must run before any profile click.
 */
using System;
using System.Collections;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class InboxObj : UIObject
{
	public Label labelDate;

	public Label iconEnvelope;

	public Button userName;

	public Label messageToOrFrom;

	public Label messageSubject;

	public Label messageBody;

	public Label divideline1;

	public Button actionBtn;

	public Linker linker;

	public ScrollView scrollView;

	public ComposedUIObj messageComponent;

	public ComposedUIObj titleComponent;

	private string g_name;

	private int g_type;

	private string g_subject;

	private int _MessageType;

	private int g_userId;

	private HashObject seed;

	private bool isSystemUser;

	/// <summary>
	/// Raw body text from the latest view result, exposed through Content; it stays empty from Init
	/// until resultFunc runs.
	/// </summary>
	private string content = string.Empty;

	/// <summary>
	/// Link destinations that start with this prefix are opened as URLs with the prefix stripped;
	/// any other destination becomes an inner link.
	/// </summary>
	private string urlPrefix = "url:";

	public override void Init()
	{
		divideline1.Init();
		labelDate.Init();
		iconEnvelope.Init();
		userName.Init();
		scrollView.Init();
		messageToOrFrom.Init();
		messageSubject.Init();
		messageBody.Init();
		messageBody.maxChar = 2000;
		content = string.Empty;
		iconEnvelope.setBackground("fuction_icon_Mail2_big", TextureType.DECORATION);
	}

	public override int Draw()
	{
		// The group clips the scroll view to this object's rect and makes the scroll view's
		// coordinates relative to the rect's corner.
		GUI.BeginGroup(rect);
		scrollView.Draw();
		GUI.EndGroup();
		return 0;
	}

	public override void Update()
	{
		scrollView.Update();
	}

	private void handleProfile()
	{
		// Senders flagged as system users have no profile to fetch, so a click on their name does
		// nothing.
		if (!isSystemUser)
		{
			Alliance.getInstance().reqGetUserGeneralInfo(g_userId, new CallbackAdapter<GeneralUserInfoVO>(successGetUserInfor));
		}
	}

	/// <summary>
	/// userId and allianceId are read straight from the raw reply; the remaining profile fields
	/// come from the parsed detail info.
	/// </summary>
	private void successGetUserInfor(GeneralUserInfoVO _data)
	{
		InboxObj inboxObj = this;
		TileInfoPopUp.DetailInfo detailInfo = inboxObj.parseDataToDetailInfo(_data.rawData);
		UserDetailInfo userDetailInfo = new UserDetailInfo();
		userDetailInfo.userId = _Global.ToString(_data.rawData["userId"]);
		userDetailInfo.userName = detailInfo.userName;
		userDetailInfo.userLevel = detailInfo.userLevel;
		userDetailInfo.might = detailInfo.might;
		userDetailInfo.allianceName = detailInfo.allianceName;
		userDetailInfo.allianceDip = detailInfo.allianceDip;
		userDetailInfo.desc = detailInfo.desc;
		userDetailInfo.allianceId = _Global.ToString(_data.rawData["allianceId"]);
		userDetailInfo.viewFrom = UserDetailInfo.ViewFromMail;
		MenuMgr.instance.PushMenu("PlayerProfile", userDetailInfo, "trans_pop");
	}

	/// <summary>
	/// Any missing field falls back to "---". Might and title become strings by appending an empty
	/// string. Alliance name and diplomacy are filled only when allianceId is present and nonzero.
	/// </summary>
	private TileInfoPopUp.DetailInfo parseDataToDetailInfo(HashObject _data)
	{
		InboxObj inboxObj = this;
		TileInfoPopUp.DetailInfo detailInfo = new TileInfoPopUp.DetailInfo();
		HashObject hashObject = _data;
		TileInfoPopUp.DetailInfo detailInfo2 = detailInfo;
		object obj = hashObject["userId"].Value;
		if (!(obj is string))
		{
			obj = RuntimeServices.Coerce(obj, typeof(string));
		}
		detailInfo2.tileUserId = (string)obj;
		if (hashObject["name"] != null)
		{
			TileInfoPopUp.DetailInfo detailInfo3 = detailInfo;
			object obj2 = hashObject["name"].Value;
			if (!(obj2 is string))
			{
				obj2 = RuntimeServices.Coerce(obj2, typeof(string));
			}
			detailInfo3.userName = (string)obj2;
		}
		else
		{
			detailInfo.userName = "---";
		}
		if (hashObject["might"] != null)
		{
			detailInfo.might = RuntimeServices.op_Addition((object)hashObject["might"].Value, string.Empty);
		}
		else
		{
			detailInfo.might = "---";
		}
		if (hashObject["title"] != null)
		{
			detailInfo.userLevel = RuntimeServices.op_Addition((object)hashObject["title"].Value, string.Empty);
		}
		else
		{
			detailInfo.userLevel = "---";
		}
		if (hashObject["allianceId"] != null && _Global.INT32(hashObject["allianceId"]) != 0)
		{
			TileInfoPopUp.DetailInfo detailInfo4 = detailInfo;
			object obj3 = hashObject["allianceName"].Value;
			if (!(obj3 is string))
			{
				obj3 = RuntimeServices.Coerce(obj3, typeof(string));
			}
			detailInfo4.allianceName = (string)obj3;
			detailInfo.allianceDip = inboxObj.allianceDiplomacy(_Global.INT32(hashObject["allianceId"]));
		}
		else
		{
			detailInfo.allianceName = "---";
			detailInfo.allianceDip = "---";
		}
		return detailInfo;
	}

	/// <summary>
	/// The result starts as neutral. If the id is the player's own alliance it is friendly;
	/// otherwise four lists are checked in order and a later match overwrites an earlier one. For
	/// example, an id found in both friendly and friendlyToYou ends up as pending.
	/// </summary>
	private string allianceDiplomacy(int allianceId)
	{
		string text = global::Datas.getArString("Alliance.relationNeutral");
		int i = default(int);
		// Uses the seed stored by setData. The result stays neutral when the seed has no diplomacy
		// data or no own alliance id.
		if (allianceId != 0 && seed["allianceDiplomacies"] != null && seed["allianceDiplomacies"]["allianceId"] != null)
		{
			if (allianceId == _Global.INT32(seed["allianceDiplomacies"]["allianceId"]))
			{
				text = global::Datas.getArString("Alliance.relationFriendly");
			}
			else
			{
				UnityScript.Lang.Array objectValues = _Global.GetObjectValues(seed["allianceDiplomacies"]["friendly"]);
				for (i = 0; i < objectValues.length; i++)
				{
					if (allianceId != _Global.INT32((objectValues[i] as HashObject)["allianceId"]))
					{
						continue;
					}
					text = global::Datas.getArString("Alliance.relationFriendly");
					break;
				}
				objectValues = _Global.GetObjectValues(seed["allianceDiplomacies"]["hostile"]);
				for (i = 0; i < objectValues.length; i++)
				{
					if (allianceId != _Global.INT32((objectValues[i] as HashObject)["allianceId"]))
					{
						continue;
					}
					text = global::Datas.getArString("Alliance.relationHostile");
					break;
				}
				objectValues = _Global.GetObjectValues(seed["allianceDiplomacies"]["friendlyToThem"]);
				for (i = 0; i < objectValues.length; i++)
				{
					if (allianceId != _Global.INT32((objectValues[i] as HashObject)["allianceId"]))
					{
						continue;
					}
					text = global::Datas.getArString("Alliance.statusPending");
					break;
				}
				objectValues = _Global.GetObjectValues(seed["allianceDiplomacies"]["friendlyToYou"]);
				for (i = 0; i < objectValues.length; i++)
				{
					if (allianceId != _Global.INT32((objectValues[i] as HashObject)["allianceId"]))
					{
						continue;
					}
					text = global::Datas.getArString("Alliance.statusPending");
					break;
				}
			}
		}
		return text;
	}

	public virtual void setData(object _data)
	{
		string boxType = null;
		// Removes the previous message's body, button or link before the new message is loaded.
		messageComponent.clearUIObject();
		seed = GameMain.instance().getSeed();
		Hashtable hashtable = _data as Hashtable;
		g_type = _Global.INT32(hashtable["type"]);
		object name = hashtable["name"];
		if (!(name is string))
		{
			name = RuntimeServices.Coerce(name, typeof(string));
		}
		g_name = (string)name;
		object subject = hashtable["subject"];
		if (!(subject is string))
		{
			subject = RuntimeServices.Coerce(subject, typeof(string));
		}
		g_subject = (string)subject;
		_MessageType = _Global.INT32(hashtable["messageType"]);
		// Type 1 gets the Invitations_icon texture and the InviteSettings button text; every other
		// type gets the mail icon and ClickToAction.
		if (_MessageType == 1)
		{
			iconEnvelope.mystyle.normal.background = TextureMgr.instance().LoadTexture("Invitations_icon", TextureType.DECORATION);
			actionBtn.txt = global::Datas.getArString("Alliance.InviteSettings");
		}
		else
		{
			iconEnvelope.mystyle.normal.background = TextureMgr.instance().LoadTexture("fuction_icon_Mail2_big", TextureType.DECORATION);
			actionBtn.txt = global::Datas.getArString("Common.ClickToAction");
		}
		// A missing, null or otherwise falsy userId becomes 0.
		if (RuntimeServices.ToBool(hashtable["userId"]))
		{
			g_userId = _Global.INT32(hashtable["userId"]);
		}
		else
		{
			g_userId = 0;
		}
		// A truthy isSystemUser flag is kept as given; otherwise the sender counts as a system
		// user exactly when g_userId is 0. For example, an absent flag with userId 0 gives true.
		object systemUser = hashtable["isSystemUser"];
		if (!RuntimeServices.ToBool(systemUser))
		{
			systemUser = g_userId == 0;
		}
		isSystemUser = RuntimeServices.UnboxBoolean(systemUser);
		// Only INBOX_TYPE gets the "From" label and the inbox cache; any other type is treated as
		// outbox.
		if (g_type == EmailMenu.INBOX_TYPE)
		{
			messageToOrFrom.txt = RuntimeServices.op_Addition((object)global::Datas.getArString("Common.From"), ":  ");
			boxType = MessageCacheType.inbox.ToString();
		}
		else
		{
			messageToOrFrom.txt = RuntimeServices.op_Addition((object)global::Datas.getArString("Common.To"), ":  ");
			boxType = MessageCacheType.outbox.ToString();
		}
		labelDate.txt = _Global.DateTime(_Global.INT64(hashtable["date"]));
		messageSubject.txt = g_subject;
		// The body is blanked until the view callback arrives, so text from the previously shown
		// message doesn't linger.
		messageBody.txt = string.Empty;
		userName.txt = g_name;
		userName.OnClick = (OnClickDelegate)handleProfile;
		scrollView.MoveToTop();
		// The lambda captures boxType so that resultFunc can later check whether the message came
		// from the inbox.
		Message.getInstance().view(boxType, _Global.INT32(hashtable["messageId"]), new CallbackAdapter<HashObject>(paramData => resultFunc(boxType, paramData)), RuntimeServices.UnboxBoolean(hashtable["isSys"]));
	}

	/// <summary>
	/// The button shows for mail flagged isInvitation, or for messageType 4 or 1. For type 3 it
	/// shows only in the inbox and only when the player's officer type is above 0.
	/// </summary>
	private bool priv_isNeedShowActionBtn(string boxType, HashObject mailDat)
	{
		if (_Global.INT32(mailDat["isInvitation"]) != 0 || _MessageType == 4 || _MessageType == 1)
		{
			return true;
		}
		return _MessageType == 3 && boxType == MessageCacheType.inbox.ToString() && ((AllianceBase)Alliance.getInstance()).MyOfficerType() > 0;
	}

	private void resultFunc(string boxType, HashObject _data)
	{
		messageBody.SetFont();
		object body = _data["messageBody"].Value;
		if (!(body is string))
		{
			body = RuntimeServices.Coerce(body, typeof(string));
		}
		messageBody.txt = (string)body;
		object bodyContent = _data["messageBody"].Value;
		if (!(bodyContent is string))
		{
			bodyContent = RuntimeServices.Coerce(bodyContent, typeof(string));
		}
		content = (string)bodyContent;
		// The measured text height at the body's width sets the body rect and becomes the offset
		// for the button or link below it. For example, a body at y 0 measuring 120 puts the
		// button at y 120.
		int num = (int)messageBody.mystyle.CalcHeight(new GUIContent(_data["messageBody"].Value as string), messageBody.rect.width);
		messageBody.rect.height = num;
		messageComponent.addUIObject(messageBody);
		messageComponent.rect.height = num;
		if (priv_isNeedShowActionBtn(boxType, _data))
		{
			// The measured text size is padded by 30 in width and 50 in height. For example, text
			// measuring 100 by 20 gives a 130 by 70 button, and the component height becomes its
			// bottom edge.
			Vector2 vector = actionBtn.mystyle.CalcSize(new GUIContent(actionBtn.txt));
			actionBtn.rect = new Rect(messageBody.rect.x, messageBody.rect.y + (float)num, vector.x + 30f, vector.y + 50f);
			messageComponent.addUIObject(actionBtn);
			messageComponent.rect.height = actionBtn.rect.y + actionBtn.rect.height;
			actionBtn.OnClick = (OnClickDelegate)handleClickAction;
		}
		else if (_data["destination"] != null && !RuntimeServices.EqualityOperator(_data["destination"].Value, string.Empty))
		{
			// A link is added only when there is no action button and the destination is
			// non-empty. It sits 30 units below the body, and the component grows to the link's
			// bottom edge.
			object destinationValue = _data["destination"].Value;
			if (!(destinationValue is string))
			{
				destinationValue = RuntimeServices.Coerce(destinationValue, typeof(string));
			}
			string destination = (string)destinationValue;
			object displayTxt = _data["displayTxt"].Value;
			if (!(displayTxt is string))
			{
				displayTxt = RuntimeServices.Coerce(displayTxt, typeof(string));
			}
			LinkUI(destination, (string)displayTxt);
			linker.rect = new Rect(messageBody.rect.x, messageBody.rect.y + (float)num + 30f, linker.rect.width, linker.rect.height);
			messageComponent.addUIObject(linker);
			messageComponent.rect.height = linker.rect.y + linker.rect.height;
		}
		// Runs after every component height is set, so the scroll range matches the new content.
		scrollView.AutoLayout();
	}

	private void LinkUI(string destination, string displayTxt)
	{
		// For example, "url:abc" opens "abc" as a URL, while "abc" alone becomes an inner link.
		if (destination.StartsWith(urlPrefix))
		{
			destination = destination.Substring(urlPrefix.Length);
			linker.setUrlLinker(displayTxt, destination);
		}
		else
		{
			linker.setInnerLinker(displayTxt, destination);
		}
	}

	/// <summary>
	/// Switches to the PlayerSetting menu, moves it to the SwitchToPrivetorID view if the menu is
	/// found, and records the current time in ticks.
	/// </summary>
	private void OpenPlayerSetting()
	{
		MenuMgr.instance.SwitchMenu("PlayerSetting", null, "trans_pop");
		PlayerSetting playerSetting = MenuMgr.instance.getMenu("PlayerSetting") as PlayerSetting;
		if (playerSetting != null)
		{
			playerSetting.SwitchToPrivetorID();
		}
		global::Datas.instance().setLastPrivetorIdTime(DateTime.Now.Ticks);
	}

	/// <summary>
	/// Type 1 opens UserSettingMenu on its BLOCK_USER bar; every other message type opens the
	/// alliance screen.
	/// </summary>
	private void handleClickAction()
	{
		if (_MessageType == 1)
		{
			Hash hash = new Hash();
			hash.Add("barIndex", Constant.UserSetting.BLOCK_USER);
			Hash paramData = hash;
			MenuMgr.getInstance().PushMenu("UserSettingMenu", paramData);
		}
		else
		{
			MenuMgr.getInstance().MainChrom.openAlliance();
		}
	}

	public virtual string Content => content;

	/// <summary>
	/// Lets a typed delegate serve as an ICallable callback. The first argument is cast to T, and
	/// null is passed when there are no arguments or the cast fails.
	/// </summary>
	private class CallbackAdapter<T> : ICallable where T : class
	{
		private readonly Action<T> handler;

		public CallbackAdapter(Action<T> handler)
		{
			this.handler = handler;
		}

		public object Call(object[] args)
		{
			handler((args != null && args.Length > 0) ? (args[0] as T) : null);
			return null;
		}
	}
}
