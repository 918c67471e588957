/*
 * Collects a name for a new city, sends the build request, and shows a restart dialog once it
 * succeeds. OnPush takes the city sequence and plain id. BuildCity checks the name and calls
 * UnityNet.BuildCity, and its success callback sets up EventDoneDialog with no close button,
 * responseBackKey off, and one button that restarts the game.
 */
using UnityEngine;
using CompilerGenerated = CompilerGeneratedNamespace.CompilerGenerated;
using System;
using Boo.Lang.Runtime;
using System.Collections;
using Boo.Lang;
using UnityScript.Lang;

[System.Serializable]
public class SetCityName : SubMenu
{
    public Button btnCreat;
    public Label l_name;
    public Label cityDesc;
    public TextField nameTextfiled;
    public Label cityIcon;
    public Label line;
    public int citySequence;
    public int plainId;

    public SetCityName()
    {

    }

    public override void Init(ComposedMenu parent)
    {
        base.Init(parent);
        btnCreat.txt = Datas.getArString("Common.Create");
        btnCreat.OnClick = new CompilerGenerated.NoArgHandler(BuildCity);
        title.txt = Datas.getArString("PlayerInfo.AddCityPopCityName");
        l_name.txt = Datas.getArString("PlayerInfo.AddCityPopCityNameDesc");
    }

    public override void OnPush(object param)
    {
        // param must be a Hashtable holding "city" and "plainId", and the name field is cleared on
        // every push.
        this.citySequence = RuntimeServices.UnboxInt32((param as Hashtable)["city"]);
        this.cityIcon.Background = TextureMgr.instance().loadBuildingTextureFromSprite("f" + this.citySequence + "_0_4_1");
        this.plainId = _Global.INT32((param as Hashtable)[ "plainId"]);
        cityDesc.txt = Datas.getArString("PlayerInfo.AddCityPopCityDesc");
        nameTextfiled.ClearField();
    }

    public override void DrawItem()
    {
        btnBack.Draw();
        line.Draw();
        btnCreat.Draw();
        l_name.Draw();
        nameTextfiled.Draw();
        cityIcon.Draw();
        cityDesc.Draw();
    }

    public virtual void BuildCity()
    {
        // In the macOS editor, the typed name is replaced by "City" plus the unix time. Names must
        // be 3 to 15 characters long, inclusive, or an error is shown and no request is sent.
        string str = this.nameTextfiled.txt;
        if (Application.platform == RuntimePlatform.OSXEditor)
        {
            str = string.Format("City{0}", GameMain.unixtime());
        }
        if (string.IsNullOrEmpty(str)
            || str.Length < 3 || str.Length > 15)
        {
            ErrorMgr.instance().PushError(string.Empty, Datas.getArString("Error.NameNotAllowed"));
            return;
        }
        int curCityId = GameMain.instance().getCurCityId();
        UnityNet.BuildCity(curCityId, this.plainId, str, this.citySequence, new CompilerGenerated.ObjectHandler(BuildSuccess), null);
    }

    public virtual void BuildSuccess(object result)
    {
        // The dialog is sized and its icon placed before the push, because its OnPush builds the
        // halo from the icon rect. The icon uses the same sprite name as this menu's city icon.
        ICallable restartHandler = new CompilerGenerated.NoArgHandler(RestartGame);
        Hash dialogParams = new Hash();
        dialogParams[ "MainIcon"] = "f" + this.citySequence + "_0_4_1";
        dialogParams[ "DecrateIcon"] = "Textures/UI/decoration/light_box";
        dialogParams[ "Msg"] = Datas.getArString("AdditionalCity.RestartNotif");
        dialogParams[ "btnTxt"] = Datas.getArString("AdditionalCity.Restart");
        dialogParams[ "isShowCloseButton"] = false;
        dialogParams[ "btnHandler"] = restartHandler;
        dialogParams[ "responseBackKey"] = false;
        Hashtable info = dialogParams;

        EventDoneDialog eventDialog = MenuMgr.instance.getEventDoneDialog();
        eventDialog.extraLabe.image = null;
        eventDialog.setLayout(590, 500);
        eventDialog.setMsgLayout(50, 247, 500, 120);
        eventDialog.setIconLayout(160, -40, 270, 270);
        MenuMgr.instance.PushEventDoneDialog(info);
        GameMain.instance().CancelUpdateSeed();
    }

    internal void RestartGame()
    {
        GameMain.instance().restartGame();
    }
}
