/*
 * Shows a sound settings submenu with two switch rows, one for music and one for sound effects.
 * Init labels the rows and restores each switch from PlayerPrefs. It then calls both click
 * handlers once so SoundMgr matches the stored state. Each later click passes the switch's current
 * on value to SoundMgr.
 */
using System;
using UnityEngine;

[Serializable]
public class SoundItem : UIObject
{
    public Label l_text;
    public SwitchButton b_switch;
    public SimpleLabel line;

    public virtual void Init(bool selected)
    {
       b_switch.textOn = Datas.getArString("Settings.On");
        b_switch.textOff = Datas.getArString("Settings.Off");
    }
    public override int Draw()
    {
        GUI.BeginGroup(rect);
        l_text.Draw();
        b_switch.Draw();
        line.Draw();
        GUI.EndGroup();
        return 0;
    }
}

[Serializable]
public class SoundSubMenu : SubMenu
{
    public Label l_bg;
    public SoundItem item1;
    public SoundItem item2;

    public override void Init(ComposedMenu parent)
    {
        base.Init(parent);
        title.txt = Datas.getArString("Settings.Sound");
        item1.l_text.txt = Datas.getArString("Settings.Music");
        item1.b_switch.OnClick = new Action<System.Object>(item1_Click);
        item2.l_text.txt = Datas.getArString("Settings.Sound_Effects");
        item2.b_switch.OnClick = new Action<System.Object>(item2_Click);

        item1.b_switch.textOn = item2.b_switch.textOn = Datas.getArString("Settings.On");
        item1.b_switch.textOff = item2.b_switch.textOff = Datas.getArString("Settings.Off");

        // A missing GAME_MUSIC or GAME_SFX key reads as 1, so both switches start on.
        item1.b_switch.SetOn(PlayerPrefs.GetInt("GAME_MUSIC", 1) == 1);
        item2.b_switch.SetOn(PlayerPrefs.GetInt("GAME_SFX", 1) == 1);
        // Called with null only to apply the restored switch state to SoundMgr; the handlers
        // ignore their parameter.
        item1_Click(null);
        item2_Click(null);
    }

    public override void OnPush(System.Object param)
    {
    }

    public virtual void item1_Click(System.Object param)
    {
        // Reads the switch's on value at the time of the click.
        SoundMgr.instance().SetMusicEnable(item1.b_switch.on);
    }

    public virtual void item2_Click(System.Object param)
    {
        SoundMgr.instance().SetEffectEnable(item2.b_switch.on);
    }

    public override void Update()
    {
    }

    public override void DrawItem()
    {
        l_bg.Draw();
        title.Draw();
        btnBack.Draw();
        item1.Draw();
        item2.Draw();
    }

    public override void DrawBackground()
    {
    }
}
