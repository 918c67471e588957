/*
 * Shows a wheel-game reward popup in which a chest tile glides from a start rect to a centred
 * target while a glow pulses behind it. OnPush reads a WheelGameParam to set the chest tile, start
 * and target rects, callback and texts. After Init resets the timer, Update starts the chest's
 * line animation once 0.3 seconds have passed. When that animation finishes, OnPlayFinish shows
 * the OK button. OK or the back button runs the stored callback and pops the menu. WheelGameData
 * and WheelGamePrize are plain data shapes, and some WheelGameData fields carry key names in
 * JasonData attributes.
 */
using System;
using Boo.Lang;
using UnityEngine;


[System.Serializable]
public class WheelGameChestPopMenu : PopMenu
{
    [System.Serializable]
    public class WheelGameParam
    {
        public UnityEngine.Rect from;

        public int id;

        public Boo.Lang.ICallable callBack;

        public Tile tile;

        public int rewardType;
    }

    /// <summary>
    /// Wraps an Action as an ICallable so OnPlayFinish can be handed to CreateLineAnimation; Call
    /// ignores its arguments and returns null.
    /// </summary>
    private class ActionCallable : Boo.Lang.ICallable
    {
        private readonly Action action;

        public ActionCallable(Action action)
        {
            this.action = action;
        }

        public object Call(object[] args)
        {
            action();
            return null;
        }
    }

    private bool isTransition;
    
    public Label description1;
    
    public Label description2;
    
    public Label chestName;
    
    public Label chest;
    
    public Button confirm;
    
    public Label back;
    
    public FlashLabel backlight;
    
    private Boo.Lang.ICallable callBack;
    
    private int id;
    
    private UnityEngine.Rect chestPosition;
    
    /// <summary>
    /// Target of the chest animation; Init sets it to (290,300,100,100), and OnPush then replaces
    /// width, height and x, so only y = 300 survives.
    /// </summary>
    private UnityEngine.Rect to;
    
    /// <summary>
    /// Lets the chest animation start only once per Init; it is cleared the moment the animation
    /// starts.
    /// </summary>
    private bool isFirst;
    
    private UnityEngine.Rect from;
    
    /// <summary>
    /// Seconds since Init, summed from Time.deltaTime, which sets when the chest animation starts.
    /// </summary>
    private double timer;
    
    public WheelGameChestPopMenu()
    {
        isFirst = true;
    }
    
    public override void Init()
    {
        base.Init();
        timer = (float)0;
        isTransition = true;
        to = new UnityEngine.Rect((float)290, (float)300, (float)100, (float)100);
        description1.Init();
        description2.Init();
        chestName.Init();
        chest.Init();
        confirm.Init();
        confirm.OnClick = new System.Action(OnOKClick);
        confirm.txt = global::Datas.getArString("Common.OK_Button");
        this.frameSimpleLabel.mystyle.normal.background = null;
        confirm.mystyle.normal.background = global::TextureMgr.instance().LoadTexture("button_60_blue_normal", global::TextureType.BUTTON);
        confirm.mystyle.active.background = global::TextureMgr.instance().LoadTexture("button_60_blue_down", global::TextureType.BUTTON);
        back.mystyle.normal.background = global::TextureMgr.instance().LoadTexture("black_Translucent", global::TextureType.DECORATION);
        // Stretches the dark backdrop 20 units above and below the menu rect: y = -20 and height +
        // 40.
        back.rect = new UnityEngine.Rect((float)0, (float)-20, this.rect.width, this.rect.height + 40);
        backlight.Init();
        backlight.mystyle.normal.background = TextureMgr.instance().LoadTexture("payment_light", TextureType.DECORATION);
        // Restarting the flash whenever it ends keeps the backlight pulsing between 0.4 and 1,
        // even though Times is 1.
        backlight.Screenplay.OnPlayFinish = delegate(IScreenplay screenplay) {
            OnFlashFinish(screenplay);
        };
        backlight.From = 0.4f;
        backlight.To = 1f;
        backlight.Times = 1;
        isFirst = true;
    }

    private void OnFlashFinish(IScreenplay screenplay)
    {
        backlight.Begin();
    }
    
    public override void Update()
    {
        WheelGameChestPopMenu menu = this;
        base.Update();
        timer += Time.deltaTime;
        description1.Update();
        description2.Update();
        chestName.Update();
        chest.Update();
        if (isFirst) {
            // Fires on the first frame with timer >= 0.3, then passes start 0, speed 1 and
            // acceleration 5 to the animation manager.
            if (!(timer < 0.3f)) {
                isFirst = false;
                LineAnimate(from, to, chest, (double)0f, 1f, 5f);
            }
        }
        menu.UpdateLight();
        backlight.Update();
    }

    private void UpdateLight()
    {
        // Grows the chest rect by 50 on each side, so a chest at (260,300,120,120) gets a glow at
        // (210,250,220,220). Update calls this every frame so the glow follows the moving chest.
        backlight.rect.x = chest.rect.x - 50;
        backlight.rect.y = chest.rect.y - 50;
        backlight.rect.width = chest.rect.width + 100;
        backlight.rect.height = chest.rect.height + 100;
    }
    
    public override void DrawBackground()
    {
    }

    private void OnOKClick()
    {
        if (callBack != null)
        {
            callBack.Call(new object[0]);
        }
        // The callback runs before the menu is popped.
        MenuMgr.instance.PopMenu(string.Empty);
    }
    
    public override void DrawItem()
    {
        // The backdrop is drawn first, and the backlight is drawn before the chest so the chest
        // sits on top of its glow.
        back.Draw();
        description1.Draw();
        description2.Draw();
        chestName.Draw();
        confirm.Draw();
        backlight.Draw();
        chest.Draw();
    }
    
    private void OnPlayFinish()
    {
        // Reveals the OK button that OnPush hid, so OK only appears once the chest reaches its
        // target.
        isTransition = false;
        confirm.SetVisible(true);
    }
    
    public override void OnPush(object param)
    {
        WheelGameChestPopMenu menu = this;
        // A null param or one of another type returns early and keeps the previous state.
        WheelGameChestPopMenu.WheelGameParam args = param as WheelGameChestPopMenu.WheelGameParam;
        if (args == null)
        {
            return;
        }
        callBack = null;
        from = args.from;
        id = args.id;
        callBack = args.callBack;
        chest.useTile = true;
        TextureMgr textureMgr = TextureMgr.instance();
        chest.tile = args.tile;
        UnityEngine.Rect logicRect = chest.tile.prop.LogicRect;
        to.width = logicRect.width;
        to.height = logicRect.height;
        // Centres the target on x = 320; a 120-wide tile gives x = 260.
        to.x = 320 - logicRect.width / 2;
        chest.rect = from;
        chestName.txt = global::Datas.getArString("itemName.i" + id);
        description1.txt = global::Datas.getArString("itemDesc.i" + id);
        // Type 0 shows the key text; types 1 and 2 show the same prize text with the item name;
        // any other value leaves description2 as it was.
        if (0 == args.rewardType)
        {
            description2.txt = string.Format(global::Datas.getArString("WheelGame.TextWonKey"), global::Datas.getArString("WheelGame.Key"));
        }
        else if (1 == args.rewardType)
        {
            description2.txt = string.Format(global::Datas.getArString("WheelGame.TextWonCommonPrize"), global::Datas.getArString("itemName.i" + id));
        }
        else if (2 == args.rewardType)
        {
            description2.txt = string.Format(global::Datas.getArString("WheelGame.TextWonCommonPrize"), global::Datas.getArString("itemName.i" + id));
        }
        // Places OK 105 units below the bottom of description1's wrapped text.
        confirm.rect.y = description1.GetTxtHeight() + description1.rect.y + 105;
        // Matches the glow to the chest's start rect before the first frame.
        menu.UpdateLight();
        backlight.SetVisible(true);
        backlight.Begin();
        confirm.SetVisible(false);
    }

    /// <summary>
    /// Builds a line animation whose completion calls OnPlayFinish, sets its from, to and target
    /// object, and starts it with the given start, speed and acceleration.
    /// </summary>
    protected virtual void LineAnimate(UnityEngine.Rect from, UnityEngine.Rect to, UIObject uiobject, double s, double v, double a)
    {
        LineGUIAnimation animation = null;
        animation = GUIAnimationManager.Instance().CreateLineAnimation(new ActionCallable(OnPlayFinish), from, to, uiobject);
        animation.SetDefault(true);
        animation.From = (object)from;
        animation.To = (object)to;
        animation.TheObject = (object)uiobject;
        GUIAnimationManager.Instance().Start(animation, s, v, a);
    }

    public virtual Rect TargetRect
    {
        get{
            return to;
        }
    }
    /// <summary>
    /// The back button acts like OK by running the callback and popping the menu; returning true
    /// reports the press as handled.
    /// </summary>
    public override bool OnBackButton()
    {
        WheelGameChestPopMenu menu = this;
        menu.OnOKClick();
        return true;
    }
    
}
/// <summary>
/// Wheel setup record; every field except wheelGameId names its key in a JasonData attribute.
/// </summary>
[System.Serializable]
[JasonReflection.JasonData()]
public class WheelGameData
{
    public int wheelGameId;

    [JasonReflection.JasonData("gems")]
    public int costGems;

    [JasonReflection.JasonData("tokens")]
    public int costToken;

    [JasonReflection.JasonData("prizeinbox")]
    public int prizeInboxId;

    [JasonReflection.JasonData("startflag")]
    public int isCanStart;

    [JasonReflection.JasonData("segment")]
    public int[] itemsId;

    [JasonReflection.JasonData("segmenttype")]
    public int[] itemsType;

    [JasonReflection.JasonData("keyslot")]
    public int[] keySlot;
}

/// <summary>
/// Prize record whose fields carry no key attributes.
/// </summary>
[System.Serializable]
[JasonReflection.JasonData()]
public class WheelGamePrize
{
    public int prize;

    public int[] keyslot;

    public int itemid;

    public int slot;
}
