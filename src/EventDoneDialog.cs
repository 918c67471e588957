/*
 * Shows a notice dialog with a message, an optional confirm button, an optional main icon with a
 * halo image behind it, two optional divider lines, up to six extra labels and an optional
 * countdown. Init sets default textures and texts, and OnPush reads a Hashtable of options that
 * turns each part on or off. Callers size the dialog and its parts with setLayout and the
 * set...Layout methods before the push, because OnPush builds the halo rectangle from the icon
 * rectangle already in place. While shown, DrawItem refreshes the countdown each frame, and a
 * building or research completion notice closes the dialog when it is on top.
 */
using UnityEngine;
using CompilerGenerated = CompilerGeneratedNamespace.CompilerGenerated;
using Boo.Lang.Runtime;
using System.Collections;
using Boo.Lang;

[System.Serializable]
public class EventDoneDialog : PopMenu
{
    public Label MainMsg;
    public Label extraLabe;
    public Label extraLabe2;
    public Label extraLabe3;
    public Label extraLabe4;
    public Label extraLabe5;
    public Label extraLabe6;
    public Label timeRemaining;
    public Button btnConfirm;
    public Label icon;
    public Label lighticon;
    public SimpleLabel line1;
    public SimpleLabel line2;
    public bool isLineShown = false;
    public bool timeRemainingShown = false;
    protected ICallable _callBack;
    /// <summary>
    /// Absolute end time compared with GameMain.unixtime. Only a push with a "timeRemaning" value
    /// sets it, so without one it keeps the value from an earlier push, which is 0 at first.
    /// </summary>
    private long endtime;
    /// <summary>
    /// When true, OnBackButton returns false. A push with "responseBackKey" false makes it return
    /// true, and each push without the key sets it back to true.
    /// </summary>
    private bool responseBackKey;

    public EventDoneDialog()
    {
        responseBackKey = true;
    }

    /// <summary>
    /// Textures are loaded only where none is set yet, so repeated Init calls reuse them. The
    /// message, button text and cleared handler set here are defaults that OnPush replaces.
    /// </summary>
    public override void Init()
    {
        base.Init();
        if (lighticon.mystyle.normal.background == null)
        {
            lighticon.mystyle.normal.background = TextureMgr.instance().LoadTexture("light_box", TextureType.DECORATION);
        }
        // The halo is 1.6 times the icon, shifted left by 0.3 and up by 0.2 of the icon size, so
        // it overhangs 0.3 on each side and 0.4 below. A 270x270 icon at (160,-40) gives a halo at
        // (79,-94) with size 432x432.
        lighticon.rect = icon.rect;
        lighticon.rect.x = lighticon.rect.x - 0.3f * icon.rect.width;
        lighticon.rect.y = lighticon.rect.y - 0.2f * icon.rect.height;
        lighticon.rect.width = 1.6f * icon.rect.width;
        lighticon.rect.height = 1.6f * icon.rect.height;

        MainMsg.txt = Datas.getArString("AdditionalCity.RestartNotif");
        btnConfirm.txt = Datas.getArString("AdditionalCity.Restart");
        btnConfirm.OnClick = null;

        // The frame covers the whole dialog plus 5 extra pixels of height, and layout() repeats
        // this after a resize.
        frameSimpleLabel.rect.x = 0;
        frameSimpleLabel.rect.y = 0;
        frameSimpleLabel.rect.width = rect.width;
        frameSimpleLabel.rect.height = rect.height + 5;
        if (frameSimpleLabel.mystyle.normal.background == null)
        {
            frameSimpleLabel.mystyle.normal.background = TextureMgr.instance().LoadTexture("popup1_transparent", TextureType.DECORATION);
        }


        Texture2D middle_body = TextureMgr.instance().LoadTexture("ui_paper_bottom",TextureType.BACKGROUND);
        // The paper background tile is stretched to the dialog width, and its height stays as the
        // tile gives it.
        bgMiddleBodyPic = TileSprite.CreateTile(middle_body, "ui_paper_bottom");
        Rect bodyRect = bgMiddleBodyPic.rect;
        bodyRect.width = rect.width;
        bgMiddleBodyPic.rect = bodyRect;

        // The close button starts hidden, and OnPush decides from "isShowCloseButton".
        btnClose.SetVisible(false);
        extraLabe.mystyle.name = null;
        // Fixed RGB color 153,102,51 for the first extra label, which SetExtraLabeTxtColor can
        // replace.
        extraLabe.mystyle.normal.textColor = new Color(153f / 255f, 102f / 255f, 51f / 255f);
    }

    /// <summary>
    /// The countdown text is recomputed only while its label is visible, and before anything is
    /// drawn. The halo is drawn just before the icon so the icon paints over it.
    /// </summary>
    public override void DrawItem()
    {
        if (timeRemaining.isVisible())
        {
            updateTime();
        }
        MainMsg.Draw();
        btnConfirm.Draw();
        line1.Draw();
        line2.Draw();
        extraLabe.Draw();
        extraLabe2.Draw();
        extraLabe3.Draw();
        extraLabe4.Draw();
        extraLabe5.Draw();
        extraLabe6.Draw();
        timeRemaining.Draw();
        lighticon.Draw();
        icon.Draw();
    }

    private void updateTime()
    {
        long now = GameMain.unixtime();
        // Passes the difference endtime - now to the short formatter, so the text is always
        // relative to the moment of drawing.
        timeRemaining.txt = _Global.timeFormatShortStr(endtime - now, true);
    }

    /// <summary>
    /// Expects param to be a Hashtable. The visibility of each part is set again from it, so shown
    /// parts from an earlier push do not carry over, though endtime can. Keys are tested for truth,
    /// so a missing or null value hides that part.
    /// </summary>
    public override void OnPush(object param)
    {
        base.OnPush(param);
        icon.SetVisible(false);
        lighticon.SetVisible(false);
        Hashtable info = param as Hashtable;
        btnClose.SetVisible(RuntimeServices.UnboxBoolean(info[ "isShowCloseButton"]));
        if (RuntimeServices.ToBool(info["btnTxt"]))
        {
            btnConfirm.txt = (string)info[ "btnTxt"];
            btnConfirm.SetVisible(true);
        }
        else
        {
            btnConfirm.SetVisible(false);
        }
        // The handler is assigned even when the button is hidden, and a missing key sets it to
        // null.
        btnConfirm.OnClick = info[ "btnHandler"];
        MainMsg.txt = (string)info[ "Msg"];
        if (RuntimeServices.ToBool(info[ "MainIcon"]))
        {
            icon.SetVisible(true);
            // The main icon texture comes from the building sprite with that name. The icon rect
            // must already be laid out, as setIconLayout does.
            icon.Background = TextureMgr.instance().loadBuildingTextureFromSprite((string)info[ "MainIcon"]);
        }
        if (RuntimeServices.ToBool(info[ "DecrateIcon"]))
        {
            lighticon.SetVisible(true);
            // The halo image is loaded from Resources by path, and its rect is rebuilt from the
            // icon rect with the same factors as Init, so an icon moved by setIconLayout gets a
            // matching halo.
            lighticon.mystyle.normal.background = (Texture2D)Resources.Load((string)info[ "DecrateIcon"]);
            lighticon.rect = icon.rect;
            lighticon.rect.x = lighticon.rect.x - 0.3f * icon.rect.width;
            lighticon.rect.y = lighticon.rect.y - 0.2f * icon.rect.height;
            lighticon.rect.width = 1.6f * icon.rect.width;
            lighticon.rect.height = 1.6f * icon.rect.height;
        }
        if (RuntimeServices.ToBool(info["isLineShown"]))
        {
            this.line1.SetVisible(true);
            this.line2.SetVisible(true);
        }
        else
        {
            this.line1.SetVisible(false);
            this.line2.SetVisible(false);
        }
        // An absent key hides the countdown, and a present one is unboxed as a bool.
        if (info[ "timeRemainingShown"] != null)
            this.timeRemaining.SetVisible(RuntimeServices.UnboxBoolean(info["timeRemainingShown"]));
        else
            this.timeRemaining.SetVisible(false);
        // The key is read as "timeRemaning", and without it endtime keeps its old value.
        if (info[ "timeRemaning"] != null)
            this.endtime = RuntimeServices.UnboxInt64(info["timeRemaning"]);

        // The first label uses the key "extraLabel" and the others "extraLabe2" to "extraLabe6". A
        // missing value hides the label.
        if (RuntimeServices.ToBool(info["extraLabel"]))
        {
            extraLabe.SetVisible(true);
            extraLabe.txt = (string)info[ "extraLabel"];
        }
        else
        {
            extraLabe.SetVisible(false);
        }
        if (RuntimeServices.ToBool(info["extraLabe2"]))
        {
            extraLabe2.SetVisible(true);
            extraLabe2.txt = (string)info[ "extraLabe2"];
        }
        else
        {
            extraLabe2.SetVisible(false);
        }
        if (RuntimeServices.ToBool(info["extraLabe3"]))
        {
            extraLabe3.SetVisible(true);
            extraLabe3.txt = (string)info[ "extraLabe3"];
        }
        else
        {
            extraLabe3.SetVisible(false);
        }
        if (RuntimeServices.ToBool(info["extraLabe4"]))
        {
            extraLabe4.SetVisible(true);
            extraLabe4.txt = (string)info[ "extraLabe4"];
        }
        else
        {
            extraLabe4.SetVisible(false);
        }
        if (RuntimeServices.ToBool(info["extraLabe5"]))
        {
            extraLabe5.SetVisible(true);
            extraLabe5.txt = (string)info[ "extraLabe5"];
        }
        else
        {
            extraLabe5.SetVisible(false);
        }
        if (RuntimeServices.ToBool(info["extraLabe6"]))
        {
            extraLabe6.SetVisible(true);
            extraLabe6.txt = (string)info["extraLabe6"];
        }
        else
        {
            extraLabe6.SetVisible(false);
        }
        if (info["responseBackKey"] != null)
            this.responseBackKey = RuntimeServices.UnboxBoolean(info["responseBackKey"]);
        else
            this.responseBackKey = true;

    }

    /// <summary>
    /// A width of zero or less keeps the current width, while the height is always taken. The
    /// dialog is centered on the menu screen size, then layout() places the button and frame, and
    /// the base class's resetLayout runs last.
    /// </summary>
    public virtual void setLayout(int wid, int hgt)
    {
        if (wid <= 0)
            wid = (int)rect.width;
        rect.width = wid;
        rect.height = hgt;
        rect.x = (KBN.MenuMgr.SCREEN_WIDTH - rect.width) / 2;
        rect.y = (KBN.MenuMgr.SCREEN_HEIGHT - rect.height) / 2;
        this.layout();
        resetLayout();
    }

    protected virtual void layout()
    {
        // The button is fixed at 280x80, with its left edge 1.5 button widths from the right and
        // its bottom 30 above the dialog bottom. For a 590x500 dialog that gives x 170 and y 390.
        // The close button sits flush with the right edge.
        btnConfirm.changeToBlue();
        btnClose.rect.x = this.rect.width - btnClose.rect.width;

        btnConfirm.rect.width = 280;
        btnConfirm.rect.height = 80;
        int _x = (int)(rect.width - btnConfirm.rect.width * 1.5f);
        btnConfirm.rect.x = _x;
        btnConfirm.rect.y = rect.height - btnConfirm.rect.height - 30;

        this.frameSimpleLabel.rect.x = 0;
        this.frameSimpleLabel.rect.y = 0;
        this.frameSimpleLabel.rect.width = rect.width;
        this.frameSimpleLabel.rect.height = rect.height + 5;

    }

    /// <summary>
    /// A width of 0 fills the dialog with equal margins on both sides, so x 50 in a 590-wide dialog
    /// gives width 490. Every set...Layout method below keeps the same rule.
    /// </summary>
    public virtual void setMsgLayout(int x, int y, int w, int h)
    {
        MainMsg.rect.x = x;
        MainMsg.rect.y = y;
        if (w == 0)
            w = (int)(rect.width - 2 * x);
        MainMsg.rect.width = w;
        MainMsg.rect.height = h;
    }

    public virtual void setLine1Layout(int x, int y, int w, int h)
    {
        line1.rect.x = x;
        line1.rect.y = y;
        if (w == 0)
            w = (int)(rect.width - 2 * x);
        line1.rect.width = w;
        line1.rect.height = h;
    }

    public virtual void setLine2Layout(int x, int y, int w, int h)
    {
        line2.rect.x = x;
        line2.rect.y = y;
        if (w == 0)
            w = (int)(rect.width - 2 * x);
        line2.rect.width = w;
        line2.rect.height = h;
    }

    public virtual void setextraLabeLayout(int x, int y, int w, int h)
    {
        extraLabe.rect.x = x;
        extraLabe.rect.y = y;
        if (w == 0)
            w = (int)(rect.width - 2 * x);
        extraLabe.rect.width = w;
        extraLabe.rect.height = h;
    }

    public virtual void setextraLabe2Layout(int x, int y, int w, int h)
    {
        extraLabe2.rect.x = x;
        extraLabe2.rect.y = y;
        if (w == 0)
            w = (int)(rect.width - 2 * x);
        extraLabe2.rect.width = w;
        extraLabe2.rect.height = h;
    }

    public virtual void setextraLabe3Layout(int x, int y, int w, int h)
    {
        extraLabe3.rect.x = x;
        extraLabe3.rect.y = y;
        if (w == 0)
            w = (int)(rect.width - 2 * x);
        extraLabe3.rect.width = w;
        extraLabe3.rect.height = h;
    }

    public virtual void setextraLabe4Layout(int x, int y, int w, int h)
    {
        extraLabe4.rect.x = x;
        extraLabe4.rect.y = y;
        if (w == 0)
            w = (int)(rect.width - 2 * x);
        extraLabe4.rect.width = w;
        extraLabe4.rect.height = h;
    }
    
    public virtual void setextraLabe6Layout(int x, int y, int w, int h)
    {
        extraLabe6.rect.x = x;
        extraLabe6.rect.y = y;
        if (w == 0)
            w = (int)(rect.width - 2 * x);
        extraLabe6.rect.width = w;
        extraLabe6.rect.height = h;
    }

    public virtual void setextraLabe5Layout(int x, int y, int w, int h)
    {
        extraLabe5.rect.x = x;
        extraLabe5.rect.y = y;
        if (w == 0)
            w = (int)(rect.width - 2 * x);
        extraLabe5.rect.width = w;
        extraLabe5.rect.height = h;
    }

    public virtual void settimeRemainingLayout(int x, int y, int w, int h)
    {
        timeRemaining.rect.x = x;
        timeRemaining.rect.y = y;
        if (w == 0)
            w = (int)(rect.width - 2 * x);
        timeRemaining.rect.width = w;
        timeRemaining.rect.height = h;
    }

    /// <summary>
    /// Set the icon rect before pushing, since OnPush copies it to build the halo.
    /// </summary>
    public virtual void setIconLayout(int x, int y, int w, int h)
    {
        icon.rect.x = x;
        icon.rect.y = y;
        if (w == 0)
            w = (int)(rect.width - 2 * x);
        icon.rect.width = w;
        icon.rect.height = h;
    }

    /// <summary>
    /// Closes the dialog on a building or research completion notice, but only while it is the
    /// current menu, so a different menu on top is not popped in its place.
    /// </summary>
    public override void handleNotification(string type, object body)
    {
        if (type == Constant.Notice.BUILDING_PROGRESS_COMPLETE
            || type == Constant.Notice.RESEARCH_COMPLETE)
        {
            if (MenuMgr.getInstance().GetCurMenu() == (PopMenu)this)
            {
                MenuMgr.instance.PopMenu(string.Empty);
            }
        }
    }

    /// <summary>
    /// Returns the inverse of responseBackKey, which is false by default and true when the push set
    /// "responseBackKey" to false.
    /// </summary>
    public override bool OnBackButton()
    {
        return !responseBackKey;
    }

    /// <summary>
    /// Replaces the fixed color that Init gave the first extra label.
    /// </summary>
    public virtual void SetExtraLabeTxtColor(FontColor color)
    {
        this.extraLabe.SetNormalTxtColor(color);
    }
}
