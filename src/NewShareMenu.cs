/*
 * Runs a share screen that connects or disconnects Facebook, sends Facebook, mail and SMS shares
 * through NativeCaller, and reports logins and invites to share.php. All buttons route through
 * btnHander by their clickParam string, and native results come back as strings to the share*
 * callbacks, which parse them, refresh the status and post to the server. shareResult then grants
 * any gems and items in the server reply. showStatus owns the connected flag and the login and
 * invite button params. shareSendInvite also keeps a three-slot history of sharing sessions that
 * sets the share popup interval.
 */
using System;
using System.Collections;
using UnityEngine;
using Hash = Boo.Lang.Hash;

[Serializable]
public class NewShareMenu : Menu
{
    public MenuHead clone_menuHead;
    public MenuHead menuHead;
    public Label l_rect;
    public Label l_title1;
    public Label l_title2;
    public Button btn_logInOut;
    public Button btn_fbInvite;
    public Button btn_mail;
    public Button btn_sms;
    string displayName;
    bool connected;
    /// <summary>
    /// Set by every share.php reply handled in shareResult, so later Facebook login callbacks only
    /// refresh the status and do not post the account again; Init resets it.
    /// </summary>
    bool fb_login_sended;

    public override void Init()
    {
        // A fresh MenuHead is cloned from the clone_menuHead prefab on each Init.
        menuHead = (MenuHead)GameObject.Instantiate(clone_menuHead);
        menuHead.Init();
        menuHead.setTitle(Datas.getArString("Common.Share"));
        frameTop.rect = new Rect(0, 86, frameTop.rect.width, frameTop.rect.height);

        fb_login_sended = false;

        if (background == null)background = TextureMgr.instance().LoadTexture("ui_bg_wood", TextureType.DECORATION);
        
        // All four buttons share one handler that switches on clickParam; the login button's param
        // is left to showStatus, which sets LOGIN or LOGOUT.
        btn_logInOut.OnClick = new Action<System.Object>(btnHander);
        btn_fbInvite.OnClick = new Action<System.Object>(btnHander);
        btn_mail.OnClick = new Action<System.Object>(btnHander);
        btn_sms.OnClick = new Action<System.Object>(btnHander);

        btn_fbInvite.clickParam="INVITE";
        btn_mail.clickParam = "MAIL";
        btn_sms.clickParam = "SMS";
        
        btn_fbInvite.txt = Datas.getArString("Share.Btn_Facebook");
        btn_mail.txt = Datas.getArString("Share.Btn_Mail");
        btn_sms.txt = Datas.getArString("Share.Btn_SMS");
       l_title1.SetFont(FontSize.Middle, FontType.Bold);
        l_title2.SetFont(FontSize.Middle, FontType.Bold);
        l_title2.txt = Datas.getArString("Share.ShareTitle2");
    }

    public override void OnPush(System.Object param)
    {
        base.OnPush(param);
        menuHead.setTitle(Datas.getArString("Common.Share"));
        // Status is re-read from the native Facebook login state every time the menu is pushed,
        // not kept from the last visit.
        showStatus(NativeCaller.IsShareLogin(Constant.ShareType.Share_FaceBook));
    }
    
    public virtual void shareSendOk(string str)
    {
        
    }

    public virtual void shareLogoutOk(string str)
    {
        // Here str carries only the numeric type id, so other share types are ignored.
        int id = _Global.INT32(str);
        if (id == Constant.ShareType.Share_FaceBook)
            showStatus(false);
    }

    public virtual void shareLoginOk(string str)
    {
        // Callbacks arriving while this menu is not open are dropped.
        if (!MenuMgr.getInstance().hasMenuByName(this.menuName))
            return;

        string resultStr = null;
        // Splits at the first colon, for example "7:{\"a\":1}" gives id 7 and resultStr {"a":1};
        // str must contain a colon.
        int index = str.IndexOf(':');
        int id = _Global.INT32(str.Substring(0, index));
        resultStr = str.Substring(index + 1);
        
        Hashtable data = new Hashtable();
        HashObject facebook_account = null;
        _Global.Log("ShareLoginOk withStr:" + resultStr);
        if (id == Constant.ShareType.Share_FaceBook)
        {
            showStatus(true);
            
            if (fb_login_sended)
                return;

            facebook_account = new JSONParse().Parse(resultStr);

            data["type"] = "fb";
            data["action"] = "login";

            // Every top-level key of the parsed account object is copied into the request beside
            // type and action.
            foreach (string fbAccountKey in _Global.GetObjectKeys(facebook_account))
            {
                data[fbAccountKey] = Datas.getHashObjectValue(facebook_account, fbAccountKey);
            }
            
            
            UnityNet.reqWWW("share.php", data, new Action<HashObject>(shareResult), null);
        }
    }

    public virtual void shareLoginFailed(string str)
    {
        // The error is shown only while a menu registered as "ShareMenu" is open.
        if (MenuMgr.getInstance().hasMenuByName("ShareMenu"))
            ErrorMgr.instance().PushError(string.Empty, Datas.getArString("Share.LoginFailed_Content"), true, Datas.getArString("Common.OK"), null);

    }

    public virtual void shareSendInvite(string str)
    {
        // str is "<type>,<invitee>,...", for example "3,a,b" gives id 3, inviteCount 2 and
        // loginIds "a,b"; Substring(2) relies on the type id being a single digit.
        string[] accounts = str.Split(',');
        int id = _Global.INT32(accounts[0]);
        string loginIds = str.Substring(2);
        int inviteCount = accounts.Length - 1;
        
        string type = null;

        _Global.Log("result:"+str);
        if (id == Constant.ShareType.Share_EMail)
            type = "email";
        else if (id == Constant.ShareType.Share_SMS)
            type = "sms";
        else if (id == Constant.ShareType.Share_FaceBook)
            type = "fb";

        if (type != null)
        {
            UnityNet.reqWWW("share.php", new Hash { {"type",type},{"action","invite"},
                {"invites",inviteCount},{"inviteIds",loginIds}}, new Action<HashObject>(shareResult), null);
            
            int sc = Datas.instance().getShareCnt();
            Datas.instance().setShareCnt(sc + inviteCount);
            
            int currentSession = Datas.instance().getSessionCnt();
            
            // Shifts a three-slot history of sessions with shares, newest in Last, by the invite
            // count. With Last=8, Last2=5, Last3=2 and session 10, one invite gives 10, 8, 5, two
            // invites give 10, 10, 5, three or more give 10 throughout, and zero changes nothing.
            if (inviteCount >= 3) {
                Datas.instance().setLast3ShareSessions(currentSession);
                Datas.instance().setLast2ShareSessions(currentSession);
                Datas.instance().setLastShareSessions(currentSession);
            } else if (inviteCount == 2) {
                Datas.instance().setLast3ShareSessions(Datas.instance().getLast2ShareSessions());
                Datas.instance().setLastShareSessions(currentSession);
                Datas.instance().setLast2ShareSessions(currentSession);
            } else if (inviteCount == 1) {
                Datas.instance().setLast3ShareSessions(Datas.instance().getLast2ShareSessions());
                Datas.instance().setLast2ShareSessions(Datas.instance().getLastShareSessions());
                Datas.instance().setLastShareSessions(currentSession);
            }
            
            // Default popup levels, used only when the server gives no sharePopSetting.
            Hash hh = new Hash { 
                {"lv1",new Hash { 
                    {"sessionCount",3},
                    {"shareCount",9999999}}}, 
                {"lv2",new Hash {
                    {"sessionCount",10},
                    {"shareCount",3}}},
                {"lv3",new Hash {
                    {"sessionCount",25},
                    {"shareCount",3}}}, 
                {"lv4",new Hash {
                    {"sessionCount",50},
                    {"shareCount",3}}} 
            };
               
            HashObject lastShareSetting = new HashObject(hh);
            if (Datas.instance().sharePopSetting() != null) {
                lastShareSetting = Datas.instance().sharePopSetting();
            }
            
            // Sessions spanned by the last three recorded shares, for example 20 - 5 = 15.
            int intervalSessions = Datas.instance().getLastShareSessions() -
                Datas.instance().getLast3ShareSessions();
            
            int levelCount = _Global.GetObjectKeys(lastShareSetting).length;
            if (levelCount > 0) {
                // Starts at lv2 and sets the interval to the first sessionCount above the span.
                // With the defaults and a span of 15, lv2 (10) is passed and lv3 (25) is chosen; a
                // span of 50 or more sets nothing.
                for (int i = 2;i<=levelCount;i++) {
                    int needSession = _Global.INT32(lastShareSetting["lv" + i]["sessionCount"]);
                    if (intervalSessions < needSession) {
                        Datas.instance().setPopupShareMenuInterval(needSession);
                        break;
                    }
                }
            }
        }

    }
    

    void shareResult(HashObject result)
    {
        int gems = 0;
        UnityScript.Lang.Array itemIds = null;
        string itemIdStr = null;
        int itemId;
        itemId = 0;
        int itemCnt;
        itemCnt=0;
        
        fb_login_sended = true;

        // A missing gems entry leaves gems at 0, so no gems or message are given.
        if (result["gems"] != null)
            gems = _Global.INT32(result["gems"]);
        
        if (gems > 0)
        {
            Payment.instance().AddGems(gems);
            MenuMgr.getInstance().PushMessage(Datas.getArString("Share.Get_Gems"));
        }
        if (result["items"] != null)
            itemIds = _Global.GetObjectKeys(result["items"]);

        bool hasGotItems = false;
        if (itemIds != null)
        {
            foreach (string idStr in itemIds)
            {
                itemIdStr = idStr;
                // Keys look like "item_123"; dropping the five-character "item_" prefix leaves the
                // item id 123.
                itemId = _Global.INT32(itemIdStr.Substring(5)); //item_xx
                itemCnt = _Global.INT32(result["items"][itemIdStr]);
                
                // Items with a count of zero or less are skipped, and the gift message appears
                // once however many items were added.
                if (itemCnt > 0)
                {
                    hasGotItems = true;
                    MyItems.instance().AddItem(itemId, itemCnt);
                }
            }
        }
        if (hasGotItems)
            MenuMgr.getInstance().PushMessage(Datas.getArString("Share.Get_Gifts"));
    }

    void showStatus(bool connected)
    {
        this.connected = connected;
        if (connected)
        {
            l_title1.txt = Datas.getArString("Share.Logged_Title");
            btn_logInOut.txt = Datas.getArString("Share.Btn_Disconnect");
            btn_logInOut.clickParam="LOGOUT";
            btn_fbInvite.changeToOrange();
            btn_fbInvite.clickParam = "INVITE";
        }else{
            l_title1.txt = Datas.getArString("Share.NoLogged_Title");
            btn_logInOut.txt = Datas.getArString("Share.Btn_Connect");
            btn_logInOut.clickParam = "LOGIN";
            btn_fbInvite.changeToGrey();
            // An empty param matches no case in btnHander, so the grey invite button does nothing
            // when clicked.
            btn_fbInvite.clickParam = String.Empty;
        }

        if (Application.platform == RuntimePlatform.Android)
            GameMain.instance().LockScreen("false");
    }

    private void btnHander(System.Object clickParam)
    {
        switch (clickParam)
        {
            case "LOGIN":
                // The screen is not changed here; it becomes connected when shareLoginOk reports
                // the Facebook login.
                NativeCaller.LoginShare(Constant.ShareType.Share_FaceBook);
                break;
            case "LOGOUT":
                NativeCaller.LogoutShare(Constant.ShareType.Share_FaceBook);
                // The status changes at once, without waiting for shareLogoutOk.
                showStatus(false);
                break;
            case "INVITE":
                NativeCaller.SendShareStatus(Datas.getArString("Share.ShareContent"), Constant.ShareType.Share_FaceBook);                
                break;
            case "MAIL":
                NativeCaller.SendShareStatus(Datas.getArString("Share.ShareEmail"), Constant.ShareType.Share_EMail);
                break;
            case "SMS":
                NativeCaller.SendShareStatus(Datas.getArString("Share.ShareSms"), Constant.ShareType.Share_SMS);
                break;
        }
    }


    public override void DrawBackground()
    {
     
        menuHead.Draw();
        // bgStartY is reset to 90 on every draw, before DrawMiddleBg and after the menu head.
        bgStartY = 90;
        DrawMiddleBg();

        frameTop.Draw();        
    }
    /// <summary>
    /// Empty, so nothing is drawn here; the visible title is the menuHead text set in Init and
    /// OnPush.
    /// </summary>
    public override void DrawTitle()
    {
    }

    public override void DrawItem()
    {
       l_title2.Draw();
        
        btn_mail.Draw();
        btn_sms.Draw();
    }
}
