/*
 * Shows one plain in a selectable list as a localized label with its level and coordinates.
 * Clicking the row or its arrow hands the plain's id to CreatNewCity.SetCityName.
 */
using System;
using System.Collections;
using UnityEngine;
using Boo.Lang.Runtime;
using CompilerGenerated = CompilerGeneratedNamespace.CompilerGenerated;

[System.Serializable]
public class PlainItem : ListItem
{
    public Label labelTypeAndCoor;
    public Label labelLevel;
    public Label labelPosition;
    public Button arrow;
    private int g_id;
    private int g_xCoor;
    private int g_yCoor;
    private int g_level;
    private int g_type;

    public PlainItem()
    {

    }

    public override void Init()
    {
        base.Init();
        icon.Background = TextureMgr.instance().LoadTexture("w_50_1_1", TextureType.MAP);
    }

    public override int Draw()
    {
        GUI.BeginGroup(rect);
        btnSelect.Draw();
        labelTypeAndCoor.Draw();
        icon.Draw();
        arrow.Draw();
        GUI.EndGroup();
        return 0;
    }

    public override void SetRowData(object _data)
    {
        // data must be a Hashtable with id, xCoor, yCoor and level. Level 3 at (120,45) reads as
        // the localized Plain and Lv words followed by "3)" and "(120,45)". The arrow reuses the
        // row's handler, so both clicks select the same plain.
        Hashtable data = _data as Hashtable;
        this.g_id = _Global.INT32(data[ "id"]);
        this.g_xCoor = _Global.INT32(data[ "xCoor"]);
        this.g_yCoor = _Global.INT32(data[ "yCoor"]);
        this.g_level = _Global.INT32(data[ "level"]);
        string type = null;
        type = Datas.getArString("Common.Plain");

        labelTypeAndCoor.txt = type + "(" + Datas.getArString("Common.Lv") + " " + data[ "level"] + ")" + " " + "(" + this.g_xCoor + "," + this.g_yCoor + ")";
        btnSelect.txt = string.Empty;
        btnSelect.OnClick = new CompilerGenerated.NoArgHandler(SelectPlain);
        arrow.OnClick = btnSelect.OnClick;
    }

    internal void SelectPlain()
    {
        CreatNewCity.Instance().SetCityName(this.g_id);
    }
}
