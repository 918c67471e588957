/*
 * Draws one slot in the city list and wires its click to entering, creating or inspecting a city,
 * chosen by the City's state. SetRowData picks tile names, visibility and the handler from that
 * state. UpdateData runs repeatedly to turn an unblock time into a countdown for upcoming cities
 * and to blink an overlay on cities marked to flash. Both the blink timing and the list reload
 * read from the "Cities" menu, which is looked up by name through MenuMgr, and the create and
 * requirement handlers clear the flash flag and stop the queue's notice.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;
using CompilerGenerated = CompilerGeneratedNamespace.CompilerGenerated;
using UnityScript.Lang;

[System.Serializable]
public class NewcityItem : ListItem
{
    public Label number;
    public Label cityIcon;
    public Label stateIcon;
    public Label stateIcon2;
    public City cityInfo;
    public Label flashIcon;
    public Label l_coming;
    /// <summary>
    /// The value of the Cities menu's flashtimeBase at the last blink toggle. It starts at 0.5, and
    /// SetRowData resets it when that menu is found.
    /// </summary>
    private double flashTime;

    public NewcityItem()
    {
        this.flashTime = 0.5f;
    }

    /// <summary>
    /// The tile-drawn labels share one sprite and pick their images later by TileName. The flash
    /// overlay starts hidden.
    /// </summary>
    public  override void Init()
    {
        this.number.useTile = true;
        this.number.drawTileByGraphics = true;
        this.number.Sprite = TextureMgr.instance().ElseIconSpt();
        this.cityIcon.Background = TextureMgr.instance().LoadTexture("w_51_4_1", TextureType.MAP);
        this.stateIcon.useTile = true;
        this.stateIcon.drawTileByGraphics = true;
        this.stateIcon.Sprite = TextureMgr.instance().ElseIconSpt();
        this.icon.useTile = true;
        this.icon.drawTileByGraphics = true;
        this.icon.Sprite = TextureMgr.instance().ElseIconSpt();
        this.flashIcon.useTile = true;
        this.flashIcon.drawTileByGraphics = true;
        this.flashIcon.Sprite = TextureMgr.instance().ElseIconSpt();
        this.flashIcon.TileName = "Multi_city_Switch_Background3";
        this.flashIcon.SetVisible(false);
        this.l_coming.txt = Datas.getArString("Common.ComingSoon");
        this.l_coming.mystyle.normal.textColor = _Global.ARGB("0xFFe6cfaa");
    }

    /// <summary>
    /// Children are drawn inside a GUI group, so their rects are relative to the item rect. Later
    /// draws paint over earlier ones, which puts the background and blink overlay under the button
    /// and icons.
    /// </summary>
    public override int Draw()
    {
        GUI.BeginGroup(rect);
        icon.Draw();
        flashIcon.Draw();
        btnSelect.Draw();
        cityIcon.Draw();
        number.Draw();
        stateIcon.Draw();
        stateIcon2.Draw();
        l_coming.Draw();
        GUI.EndGroup();
        return 0;
    }
    
    /// <summary>
    /// data must be a City, and its sequence picks the number tile, so sequence 2 gives "2city".
    /// The click handler is cleared first and reassigned per state, so an INCOMING slot keeps none.
    /// </summary>
    public override  void SetRowData(object data)
    {
        this.cityInfo = data as City;
        this.number.TileName = this.cityInfo.citySequence + "city";

        btnSelect.OnClick = null;
        int x,y,w,h;
        l_coming.SetVisible(false);
        Cities citiesMenu = MenuMgr.getInstance().getMenu("Cities") as Cities;
        if(citiesMenu)
            this.flashTime = citiesMenu.flashtimeBase;
        // For a live city, the current city gets a pressed-button background and the others none,
        // and a click switches to that city.
        if (this.cityInfo.state == CityState.ALIVE)
        {
            if (this.cityInfo.cityId == GameMain.instance().getCurCityId())
            {
                btnSelect.mystyle.normal.background = TextureMgr.instance().LoadTexture("Multi_city_Switch_Down", TextureType.BUTTON);
            }
            else
            {
                btnSelect.mystyle.normal.background = null;
            }
            this.icon.TileName = "Multi_city_Switch_Background";
            this.cityIcon.visible = true;
            btnSelect.OnClick = new CompilerGenerated.NoArgHandler(EnterCity);
            btnSelect.SetVisible(true);
            if (this.cityInfo.bAttacked)
            {
                this.stateIcon.TileName = "Multi_city_icon";
                this.stateIcon2.Background = TextureMgr.instance().LoadTexture("Warning", TextureType.DECORATION);
                this.stateIcon.SetVisible(true);
                this.stateIcon2.SetVisible(true);
                // Centers the warning texture on the state icon. A 60-wide region at x 10 with a
                // 40-wide texture gives x 20, and the width and height are the texture's own.
                x = (int)(this.stateIcon.Region.x + (this.stateIcon.Region.width - stateIcon2.Background.width) / 2);
                y = (int)(this.stateIcon.Region.y + (this.stateIcon.Region.height - stateIcon2.Background.height) / 2);
                w = stateIcon2.Background.width;
                h = stateIcon2.Background.height;
                this.stateIcon2.Region = new Rect(x, y, w, h);
            }
            else
            {
                this.stateIcon.SetVisible(false);
                this.stateIcon2.SetVisible(false);
            }
        }
        else if (this.cityInfo.state == CityState.LOCKED)
        {
            // A locked slot shows a not-available mark and opens the requirement view when
            // clicked.
            this.cityIcon.visible = true;
            this.icon.TileName = "Multi_city_Switch_Background";
            this.stateIcon.TileName = "Multi_city_icon";
            this.stateIcon2.Background = TextureMgr.instance().LoadTexture("not-add", TextureType.DECORATION);
            this.stateIcon2.visible = true;
            this.stateIcon.SetVisible(true);
            btnSelect.SetVisible(true);
            btnSelect.OnClick = new CompilerGenerated.NoArgHandler(ViewCityRequirement);
            x = (int)(this.stateIcon.Region.x + (this.stateIcon.Region.width - stateIcon2.Background.width) / 2);
            y = (int)(this.stateIcon.Region.y + (this.stateIcon.Region.height - stateIcon2.Background.height) / 2);
            w = stateIcon2.Background.width;
            h = stateIcon2.Background.height;
            this.stateIcon2.Region = new Rect(x, y, w, h);
        }
        else if (this.cityInfo.state == CityState.WAITINGBUILD)
        {

            this.cityIcon.visible = true;
            this.icon.TileName = "Multi_city_Switch_Background";
            // bCreat chooses between two looks. When true, the slot gets a green icon, an add mark
            // and CreatCity. When false, it gets the locked look and the requirement view.
            if (this.cityInfo.bCreat)
            {
                this.stateIcon.TileName = "Multi_city_icon_Green";
                this.stateIcon2.Background = TextureMgr.instance().LoadTexture("add", TextureType.DECORATION);
                btnSelect.OnClick = new CompilerGenerated.ObjectHandler(CreatCity);
            }
            else
            {
                this.stateIcon.TileName = "Multi_city_icon";
                this.stateIcon2.Background = TextureMgr.instance().LoadTexture("not-add", TextureType.DECORATION);
                btnSelect.OnClick = new CompilerGenerated.NoArgHandler(ViewCityRequirement);
            }
            btnSelect.SetVisible(true);
            this.stateIcon.SetVisible(true);
            this.stateIcon2.SetVisible(true);
            x = (int)(this.stateIcon.Region.x + (this.stateIcon.Region.width - stateIcon2.Background.width) / 2);
            y = (int)(this.stateIcon.Region.y + (this.stateIcon.Region.height - stateIcon2.Background.height) / 2);
            w = stateIcon2.Background.width;
            h = stateIcon2.Background.height;
            this.stateIcon2.Region = new Rect(x, y, w, h);
        }
        else//INCOMING
        {
            // Slots not yet opened by the server show the fixed coming-soon text at x 22.5. Opened
            // slots keep the countdown text that UpdateData writes.
            if (!this.cityInfo.isOpenedByServer)
            {
                l_coming.txt = Datas.getArString("Common.ComingSoon");
                l_coming.rect.x = 22.5f;
            }
            this.icon.TileName = "Multi_city_Switch_Background4";
            l_coming.SetVisible(true);
            this.cityIcon.visible = false;
            this.stateIcon.SetVisible(false);
            this.stateIcon2.SetVisible(false);
            btnSelect.SetVisible(false);
        }
        // The blink overlay starts hidden on each refresh, and UpdateData toggles it.
        this.flashIcon.SetVisible(false);
    }
    
    /// <summary>
    /// Opens CreatNewCity with this city and no plain chosen, then clears the flash flag, stops the
    /// queue notice and hides the overlay.
    /// </summary>
    public virtual void CreatCity(object param)
    {
        MenuMgr.instance.PushMenu("CreatNewCity", new Boo.Lang.Hash{{"plainId",null},{"buildCity", this.cityInfo}}, "trans_pop");
        this.cityInfo.flash = false;
        CityQueue.instance().StopNote();
        this.flashIcon.SetVisible(false);
    }
    
    /// <summary>
    /// Switches to the chosen city, then closes the list with the trans_pop transition.
    /// </summary>
    public virtual void EnterCity()
    {
        GameMain.instance().changeCity(this.cityInfo.cityId);
        MenuMgr.instance.PopMenu(string.Empty, "trans_pop");
    }
    
    public virtual void ViewCityRequirement()
    {
        // PlayerInfo is pushed first, then looked up by name, and it is told which sequence to
        // show only when found.
        MenuMgr.instance.PushMenu("PlayerInfo", null);
        PlayerInfo playerInfoMenu = MenuMgr.instance.getMenu("PlayerInfo") as PlayerInfo;
        if (playerInfoMenu != null)
            playerInfoMenu.ViewCity(this.cityInfo.citySequence);

        this.cityInfo.flash = false;
        CityQueue.instance().StopNote();
        this.flashIcon.SetVisible(false);
    }

    public override void UpdateData()
    {
        Cities citiesMenu = MenuMgr.getInstance().getMenu("Cities") as Cities;
        // The countdown runs only for an INCOMING city whose sequence is within the released
        // count, whose unblock time is nonzero and which the server has opened.
        if (this.cityInfo.state == CityState.INCOMING && 
            (this.cityInfo.citySequence <= CityQueue.instance().MaxReleasedCityCnt) && 
            this.cityInfo.UnblockedTime != 0 && this.cityInfo.isOpenedByServer)
        {
            long second = this.cityInfo.UnblockedTime - GameMain.unixtime();
            if (second > 0)
            {
                l_coming.rect.x = 10;
                string str = string.Empty;

                TimeSpan ts = new TimeSpan(second * TimeSpan.TicksPerSecond);
                int h = Mathf.FloorToInt((float)ts.TotalHours);
                int d = Mathf.FloorToInt((float)ts.TotalDays);
                // The format depends on size. Three or more whole days show rounded-up days, so
                // 3.2 days gives 4. Otherwise hours and minutes are shown, so 5000 seconds gives
                // "1h 23m ". Below an hour it shows minutes and seconds, and below a minute
                // seconds alone.
                if (d >= 3)
                    str = Mathf.Ceil((float)ts.TotalDays) + " " + Datas.getArString("Common.Days");
                else if (h > 0)
                    str = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(h, "h "), ts.Minutes), "m ");
                else if (ts.Minutes >= 1)
                    str = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(ts.Minutes, "m"), ts.Seconds), "s");
                else
                    str = RuntimeServices.op_Addition(ts.Seconds, "s");
                l_coming.txt = RuntimeServices.op_Addition(RuntimeServices.op_Addition(Datas.getArString("Common.ComingIn"), "\n  "), str);
            }
            else
            {
                // Once the time has passed, the requirements are checked again and the whole list
                // is reloaded from CityQueue, so this slot can take its new state.
                l_coming.rect.x = 22.5f;
                l_coming.txt = Datas.getArString("Common.ComingSoon");
                CityQueue.instance().CheckNewCtiyRequirement();
                if (citiesMenu)
                    citiesMenu.cityList.SetData(CityQueue.instance().Cities);
            }
        }

        if (this.cityInfo.flash)
        {
            double now = 0;
            if (citiesMenu)
                now = citiesMenu.flashtimeBase;
            // Allows at most one toggle per 1.5 units of flashtimeBase.
            if (flashTime + 1.5f > now )
                return;
            flashTime = now;
            // The overlay shows when flashTime rounds up. 3.7 rounds to 4, giving 0.3, so it is
            // visible, while 3.2 rounds to 3 and hides it.
            flashIcon.SetVisible(Convert.ToInt64(flashTime) - flashTime > 0 ? true : false);
        }
    }
}
