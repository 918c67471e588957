/*
 * Lists one share row each for Twitter, Facebook, email and SMS in a ScrollList, and ShareItem
 * fills and draws each row. SetRowData reads a row's type and optional loginName and calls Init.
 * Init asks NativeCaller for the login state and name, falls back to a name saved in PlayerPrefs,
 * picks the icon and sets the buttons through setStatus. shareSendOk writes a returned login name
 * into the row data and resets the list, so that row is rebuilt and the name is saved. Row buttons
 * send the shared static msg4Send or log out through NativeCaller.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Text;
using Hash = Boo.Lang.Hash;

[Serializable]
public class ShareContainer : UIObject
{
    public ShareItem item_twitter;
    public ScrollList scroll_list;
    protected UnityScript.Lang.Array data;

#region Init
    public ShareContainer()
    {
        data = new Hash[]{
            new Hash{{"type",Constant.ShareType.Share_Twitter}},
            new Hash{{"type",Constant.ShareType.Share_FaceBook}},
            new Hash{{"type",Constant.ShareType.Share_EMail}},
            new Hash{{"type",Constant.ShareType.Share_SMS}}
        };
    }
#endregion

    public override void Init()
    {
        scroll_list.Init(item_twitter);        
        scroll_list.SetData(data);
    }

    public virtual void shareSendOk(string str)
    {
        UnityScript.Lang.Array sendStatus = str.Split(':');
        int id = _Global.INT32(sendStatus[0]);
        (data[id - 1] as Hashtable)["loginName"] = sendStatus[1];
        scroll_list.SetData(data);
    }

    public override void Update() 
    {
        scroll_list.Update();
    }
    public override int Draw()
    {
        GUI.BeginGroup(rect);
        
        scroll_list.Draw();

        GUI.EndGroup();
        return 0;
    }
}

[Serializable]
public class ShareItem : ListItem
{
    public Button btn_logout;
    public Button btn_share;
    public Button btn_login;
    public Label l_title;
    public Label l_content;
    public Label l_img;
    public Label l_bg;

    protected int share_type;
    protected string loginName;

    [NonSerialized]
    private static UnityScript.Lang.Array ICONS = new string[]{string.Empty,"share_tt","share_fb","share_e","share_sms"};

    public virtual void Init(int type,string loginName)
    {
        this.loginName = loginName;
        PlayerPrefs.SetString("Share_LoginName_" + type, loginName);//保存成功后的帐号名备用。
        Init(type);
    }

    public virtual void Init(int type)
    {
        bool connected = default(bool);
        
        // A connected account's live name wins; when that is null, the name saved by Init(type,
        // loginName) is used.
        connected = NativeCaller.IsShareLogin(type);
        if (connected)
            loginName = NativeCaller.GetShareLoginName(type);

        if (loginName == null)
            loginName = PlayerPrefs.GetString("Share_LoginName_" + type);
        l_title.SetFont(FontSize.Middle, FontType.Bold);
        l_title.txt = Datas.getArString("Share.Share_Title_"+type);
        
        l_img.useTile = true;
        l_img.tile = TextureMgr.instance().ElseIconSpt().GetTile(ICONS[type] as string);
        setStatus(connected, type);
        
        btn_login.clickParam = "LOGIN";
        btn_share.clickParam = "SHARE";
        btn_logout.clickParam = "LOGOUT";
        
        btn_login.OnClick = new Action<System.Object>(this.buttonHandler);
        btn_share.OnClick = new Action<System.Object>(this.buttonHandler);
        btn_logout.OnClick = new Action<System.Object>(this.buttonHandler);
    }

    public virtual void setStatus(bool login,int type)
    {
        share_type = type;
        // Twitter and Facebook toggle between Login and Logout/Share; email and SMS only ever show
        // Share. Any other type changes nothing but share_type.
        if (type == Constant.ShareType.Share_Twitter || type == Constant.ShareType.Share_FaceBook)
        {
            btn_logout.txt = Datas.getArString("Common.Logout");
            btn_login.txt = Datas.getArString("Common.Login");
            btn_share.txt = Datas.getArString("Common.Share");

            btn_logout.SetVisible(login);
            btn_share.SetVisible(login);
            btn_login.SetVisible(!login);

            if (login)
                l_content.txt = Datas.getArString("Share.LoginAs", new string[] { loginName });
            else
                l_content.txt = Datas.getArString("Share.Share_Content_" + type);
        }
        else if (type == Constant.ShareType.Share_EMail || type == Constant.ShareType.Share_SMS)
        {
            btn_logout.SetVisible(false);
            btn_share.SetVisible(true);
            btn_login.SetVisible(false);
            l_content.txt = Datas.getArString("Share.Share_Content_" + type);
            btn_share.txt = Datas.getArString("Common.Share");
        }
    }

    [NonSerialized]
    public static string msg4Send;

    public virtual void buttonHandler(System.Object clickParam)
    {
        switch (clickParam)
        {
            case "LOGIN":
            // LOGIN and SHARE both send the message; the static msg4Send is shared by every row
            // and falls back to the default text when empty.
            case "SHARE":
                if (string.IsNullOrEmpty(msg4Send))
                    msg4Send=Datas.getArString("Share.Default_Msg");
                NativeCaller.SendShareStatus(msg4Send, share_type);                
                break;
            case "LOGOUT":
                NativeCaller.LogoutShare(share_type);
                // The row goes to logged-out at once, without waiting for a native callback.
                setStatus(false, share_type);
                break;
        }
    }

    public override void SetRowData(System.Object data)
    {
        int type = Convert.ToInt32((data as Hashtable)["type"]);
        string id = (data as Hashtable)["loginName"] as string;
        // A null or empty loginName in the row data uses the plain Init, which looks the name up
        // itself.
        if (!string.IsNullOrEmpty(id))
            Init(type,id);
        else
            Init(type);
    }

    public override int Draw()
    {
        GUI.BeginGroup(rect);

        l_bg.Draw();
        l_title.Draw();
        l_content.Draw();
        l_img.Draw();

        btn_logout.Draw();
        btn_login.Draw();
        btn_share.Draw();

        GUI.EndGroup();
        return 0;
    }
}
