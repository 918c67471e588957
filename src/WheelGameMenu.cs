/*
 * Runs a prize-wheel menu. It lays out a background, a ring of key locks around a chest area and a
 * rotating panel of eight items, then lets the player pay tokens or gems, swipe to spin, and watch
 * the wheel settle on the prize the server returns. OnPush builds the layout and requests the game
 * detail; the reply fills m_wheelGameData and either starts a roll at once or installs the idle
 * tap handler. Update calls whichever state method m_pfnUpdate holds, and each state moves to the
 * next by replacing that delegate, mostly timing itself through m_startRollTime and priv_disTime.
 * A key prize flies into a lock slot; when the server also reports a grand prize, the chest doors
 * open and a second popup shows it, and priv_resetStage then returns to idle.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;

[System.Serializable]
public class WheelGameMenu : Menu
{
    /// <summary>
    /// Set by SetBackgroundColor and read by Init, so a color set once is applied to every later
    /// instance of the menu.
    /// </summary>
    [System.NonSerialized]
    private static bool gm_isHaveBKColor;
    [System.NonSerialized]
    private static UnityEngine.Color gm_bkColor;
    /// <summary>
    /// Seconds a weak swipe takes to glide to a halt in priv_updateStopSlowly; no server call is
    /// made for such a swipe.
    /// </summary>
    [System.NonSerialized]
    private static float gm_stopTime = 3f;
    /// <summary>
    /// Pi radians per second, the cruise speed the wheel eases toward while it waits for the reward
    /// reply.
    /// </summary>
    [System.NonSerialized]
    private static float gm_minSpeed = 3.1415926535897931f;
    /// <summary>
    /// Minimum seconds the wheel keeps spinning before it may start stopping, even if the reward
    /// reply has already arrived.
    /// </summary>
    [System.NonSerialized]
    private static float gm_waitMinTime = 4f;
    /// <summary>
    /// Static but rewritten by priv_getStopDistance on every rewarded spin; it is the length of the
    /// deceleration onto the prize slot.
    /// </summary>
    [System.NonSerialized]
    private static float m_stopOnItemTime = 2f;
    /// <summary>
    /// Seconds of the fade back to the idle colors after the wheel stops, before the win popup is
    /// pushed.
    /// </summary>
    [System.NonSerialized]
    private static float gm_waitForReviewTime = 1f;
    /// <summary>
    /// Alpha is forced to 1 so the background tile is always drawn opaque, whatever alpha the
    /// caller passes.
    /// </summary>
    public static void SetBackgroundColor(UnityEngine.Color value)
    {
        WheelGameMenu.gm_bkColor = value;
        WheelGameMenu.gm_bkColor.a = 1f;
        WheelGameMenu.gm_isHaveBKColor = true;
    }
    public MenuHead clone_menuHead;
    public Label timeLeftToSpin;
    public Label topPointer;
    public Label tabTheChest;
    public Button btnSpin;
    public Label lbLessKeys;
    public Label youOwnTokens;
    public Label lbWheelPanel;
    public SimpleLabel leftLionEyes;
    public SimpleLabel rightLionEyes;
    public Label bottomLabel;
    /// <summary>
    /// Idle tint of the wheel base layer and of the box behind the chest; it fades to white once a
    /// spin is paid for and back again after the stop.
    /// </summary>
    public UnityEngine.Color startItemBackgroundColor;
    /// <summary>
    /// Current tint, interpolated per frame during the fades; priv_loadCtrl reads it when it
    /// rebuilds the chest box.
    /// </summary>
    private UnityEngine.Color m_itemBackgroundColor;
    public UnityEngine.Color startItemColor;
    private UnityEngine.Color m_itemColor;
    public UnityEngine.Vector2 bgStartPos;
    public UnityEngine.Vector2 ladyStartPos;
    /// <summary>
    /// x is the radius at which item icons sit on the wheel, and y is the square box each icon is
    /// aspect-fitted into.
    /// </summary>
    public UnityEngine.Vector2 panelItemRadiuAndSize;
    public UnityEngine.Color m_bkColor;
    public UnityEngine.Color m_openKeyColor;
    public Label m_keyArea;
    public Label m_spinTxt;
    public Label m_costTxt;
    private WindmillAnim m_wheelPanel;
    private RenderRectMaker m_backGroundDraw;
    private RenderRectMaker m_backLightDraw;
    /// <summary>
    /// Three prebuilt light strips: index 0 is all dark, while 1 and 2 alternate red and yellow in
    /// opposite phase, so switching between 1 and 2 makes the lights chase.
    /// </summary>
    private RenderRectMaker[] m_backLightArray;
    private MenuHead m_menuHead;
    private Tile[] m_lightPic;
    /// <summary>
    /// Current state of the menu's state machine, called once per frame from Update; null means no
    /// per-frame work, for example while a popup is open.
    /// </summary>
    private CompilerGenerated.NoArgHandler m_pfnUpdate;
    /// <summary>
    /// Slot count of the wheel. The panel is created with twice as many positions; items go at
    /// position 2*i and the win highlight at 2*stopPos.
    /// </summary>
    private int m_wheelCount = 8;
    private int m_lightCount = 32;
    /// <summary>
    /// Gap between each door half and the chest center. It starts at startDoorDistance and is
    /// animated by priv_updateDoorDistance when a grand prize opens the chest.
    /// </summary>
    private float m_doorDistance;
    public float startDoorDistance;
    public float startLightStartY;
    public float startLightFromCenterLength;
    public float startLightRangeDistance;
    /// <summary>
    /// Degrees, the angle of lock slot 0 measured clockwise from straight up around m_keyArea; the
    /// other slots follow at equal spacing.
    /// </summary>
    public float cfg_firstKeyAngle;
    public float lightSize;
    public float lightRadius;
    /// <summary>
    /// Seconds of the fade to white that follows a paid spin, before swiping is accepted.
    /// </summary>
    public float m_beginStartColorTurnTime;
    private WheelGameData m_wheelGameData;
    private TileSprite m_wheelSprit;
    /// <summary>
    /// While true, priv_updateTimeLeft resets the stage when the countdown reaches zero. It is
    /// cleared during a rewarded spin so that the reset cannot cut into it.
    /// </summary>
    private bool m_isCanStop;
    /// <summary>
    /// Panel layer holding the "Winning" highlight; it stays disabled except between the stop and
    /// the win popup.
    /// </summary>
    private int m_hightLayer = 1;
    /// <summary>
    /// Slot pressed while idle, or 9 for the chest area; it is compared on release to decide which
    /// detail popup to open.
    /// </summary>
    private int m_lastClickIdx;
    /// <summary>
    /// Reference instant for priv_disTime; every timed phase resets it on entry so its clock starts
    /// at zero.
    /// </summary>
    private System.DateTime m_startRollTime;
    /// <summary>
    /// Radians per second taken from the swipe, later overwritten with the speed at which the final
    /// stop begins.
    /// </summary>
    private float m_startAngleSpeed;
    /// <summary>
    /// The last one or two drag positions; on release, the final pair gives the swipe speed.
    /// </summary>
    private UnityEngine.Vector2[] m_touchPos;
    private float m_startAngle;
    private float m_startClickAngle;
    private bool m_isTouch;
    /// <summary>
    /// Speed of the previous frame, averaged with the current speed to advance the angle.
    /// </summary>
    private float m_lastSpeed;
    /// <summary>
    /// Null until the reward reply arrives; priv_gotoWheelWaitForResult polls it each frame to
    /// decide when to stop.
    /// </summary>
    private WheelGamePrize m_wheelGamePrize;
    private UnityEngine.Rect m_moveKeyStartRect;
    private UnityEngine.Rect m_moveKeyEndRect;
    private int m_openKeySlotIdx;
    private float m_moveKeyTime = 1f;
    private float m_moveDoorTime = 0.7f;
    private Tile m_moveKey;
    /// <summary>
    /// Coefficients of the stop curve: index 0 is the quadratic term and index 1 the start speed,
    /// so angle = [1]*t + [0]*t*t.
    /// </summary>
    private float[] priv_stopParam;

    public override void Init()
    {
        base.Init();
        this.m_isCanStop = false;
        TextureMgr textureMgr = TextureMgr.instance();
        // The gear sheet is released before the wheel-game sheet is fetched; every tile lookup in
        // this menu uses m_wheelSprit.
        textureMgr.DestroyGearSpt();
        this.m_wheelSprit = textureMgr.GetWheelGamesSpt();
        this.m_itemBackgroundColor = this.startItemBackgroundColor;
        this.m_itemColor = this.startItemColor;
        this.m_doorDistance = this.startDoorDistance;
        this.m_isTouch = false;
        // Draw uses m_backGroundDraw, m_backLightDraw and m_wheelPanel without null checks, so it
        // relies on OnPush having rebuilt them after this reset.
        this.m_wheelGameData = null;
        this.m_backGroundDraw = null;
        this.m_backLightDraw = null;
        this.m_backLightArray = null;
        this.m_moveKey = null;
        this.m_pfnUpdate = null;
        // priv_updateButtonState stores false (tokens) or true (gems) in btnSpin.clickParam, and
        // priv_tryStartRoll unboxes its argument as that choice; a null argument skips payment.
        this.btnSpin.OnClick = new CompilerGenerated.ObjectHandler(this.priv_tryStartRoll);
        // No game data exists yet, so these fall back to five missing keys and a gray, disabled
        // button.
        this.priv_updateTokenCount();
        this.priv_updateLessKeyCount();
        this.priv_updateButtonState();
        this.priv_updateTimeLeft();
        // The spin button is centered on the wheel, and priv_isClickOnWheel treats its half-width
        // as the hub radius that wheel presses must lie outside.
        this.btnSpin.rect = new UnityEngine.Rect(this.lbWheelPanel.rect.center.x - this.btnSpin.rect.width * 0.5f, this.lbWheelPanel.rect.center.y - this.btnSpin.rect.height * 0.5f, this.btnSpin.rect.width, this.btnSpin.rect.height);
        this.btnSpin.mystyle.normal.background = textureMgr.LoadTexture("RoundButton_gray", TextureType.BUTTON);
        this.btnSpin.mystyle.active.background = textureMgr.LoadTexture("RoundButton_gray", TextureType.BUTTON);
        this.topPointer.tile = this.m_wheelSprit.FindTile("Pointer");
        this.topPointer.useTile = true;
        this.m_spinTxt.txt = Datas.getArString("WheelGame.ButtonSpin");
        this.tabTheChest.txt = Datas.getArString("WheelGame.LabelTapTheChest");
        // A color passed to SetBackgroundColor overrides the m_bkColor field for the background
        // tile.
        if (WheelGameMenu.gm_isHaveBKColor)
        {
            this.m_bkColor = WheelGameMenu.gm_bkColor;
        }
        this.leftLionEyes.tile = this.m_wheelSprit.FindTile("Lion_Eyes");
        this.leftLionEyes.useTile = true;
        this.leftLionEyes.rect.height = (float)this.leftLionEyes.tile.rect.height;
        this.leftLionEyes.rect.width = (float)this.leftLionEyes.tile.rect.width;
        this.rightLionEyes.tile = this.m_wheelSprit.FindTile("Lion_Eyes");
        this.rightLionEyes.useTile = true;
        this.rightLionEyes.rect.height = (float)this.rightLionEyes.tile.rect.height;
        this.rightLionEyes.rect.width = (float)this.rightLionEyes.tile.rect.width;
    }
    
    public override void OnPush(object param)
    {
        base.OnPush(param);
        // Each push makes its own header copy, which OnPopOver destroys.
        this.m_menuHead = (MenuHead)UnityEngine.Object.Instantiate(this.clone_menuHead);
        this.m_menuHead.Init();
        this.m_menuHead.setTitle(Datas.getArString("WheelGame.PageTitle"));
        UnityEngine.Vector2 priv_LogicScreenSize = this.priv_LogicScreenSize;
        this.rect.width = priv_LogicScreenSize.x;
        this.rect.height = priv_LogicScreenSize.y;
        this.frameTop.rect.width = this.rect.width;
        // Widgets stretch to the logical canvas, and the token label is pinned to its bottom edge.
        this.youOwnTokens.rect.y = priv_LogicScreenSize.y - this.youOwnTokens.rect.height;
        this.m_menuHead.btn_getmore.rect.x = this.rect.width - this.m_menuHead.btn_getmore.rect.width;
        // The gem label shifts by however much the logical width exceeds 640; a 720-wide canvas
        // moves it 80 to the right.
        this.m_menuHead.l_gem.rect.x += this.rect.width - 640f;
        UnityEngine.Rect rect = this.m_menuHead.backTile.rect;
        rect.width = this.rect.width;
        this.m_menuHead.backTile.rect = rect;
        this.m_menuHead.rect.width = this.rect.width;
        this.m_wheelGameData = new WheelGameData();
        // The push parameter is the wheel game id as a boxed int.
        this.m_wheelGameData.wheelGameId = RuntimeServices.UnboxInt32(param);
        // The reply arrives asynchronously. Until then the data holds only the id, so
        // priv_loadCtrl draws five closed locks and no prize icon.
        UnityNet.WheelGamesGetDetailInfo(this.m_wheelGameData.wheelGameId, new CompilerGenerated.HashObjectHandler(this.priv_onRecvWheelGameInfo), null);
        this.priv_loadCtrl();
        // Creates m_wheelPanel and the light strips; the SetColor calls below need the panel to
        // exist.
        this.priv_initPanelAndItems();
        this.m_wheelPanel.SetColor(this.startItemBackgroundColor, 0);
        this.m_wheelPanel.SetColor(this.startItemColor, 2);
        this.m_wheelPanel.SetColor(this.startItemColor, 3);
        // Allows the countdown-timeout reset from now on.
        this.m_isCanStop = true;
    }
    private void priv_onRecvWheelGameInfo(HashObject r)
    {
        // A reply whose ok field is missing or false goes to priv_onRecvWheelGameInfoLost, and
        // nothing below runs.
        if (RuntimeServices.EqualityOperator(r["ok"], null) || RuntimeServices.EqualityOperator(r["ok"], false))
        {
            this.priv_onRecvWheelGameInfoLost(r);
            return;
        }
        // Populates m_wheelGameData from the reply fields.
        JasonReflection.JasonConvertHelper.ParseToObjectOnce(this.m_wheelGameData, r);
        // When the reply carries no item types they are derived from the ids: the key item gets
        // type 4 and every other item gets type 3. These values reach the chest detail popup as
        // WheelGamePrizeType.
        if (RuntimeServices.op_Equality(this.m_wheelGameData.itemsType, null))
        {
            this.m_wheelGameData.itemsType = new int[this.m_wheelGameData.itemsId.Length];
            for (int i = 0; i != this.m_wheelGameData.itemsId.Length; i++)
            {
                if (this.m_wheelGameData.itemsId[i] == Constant.ItemId.WHEELGAME_KEY)
                {
                    this.m_wheelGameData.itemsType[i] = 4;
                }
                else
                {
                    this.m_wheelGameData.itemsType[i] = 3;
                }
            }
        }
        // Rebuilds the background now that keySlot and prizeInboxId are known, then fills the
        // wheel with the eight item icons.
        this.priv_loadCtrl();
        this.priv_updateLessKeyCount();
        this.priv_updateButtonState();
        this.priv_loadPanelItem();
        // A nonzero isCanStart starts the roll at once with a null argument, which skips payment
        // and goes straight to priv_beginValid; otherwise the idle tap handler is installed.
        if (this.m_wheelGameData.isCanStart != 0)
        {
            this.priv_tryStartRoll(null);
            return;
        }
        this.m_pfnUpdate = new CompilerGenerated.NoArgHandler(this.priv_checkForClickWheel);
    }
    private void priv_onRecvWheelGameInfoLost(HashObject r)
    {
    }
    public override void OnPopOver()
    {
        // Destroys the header instance created in OnPush.
        UIObject.TryDestroy(this.m_menuHead);
        this.m_menuHead = null;
    }
    public override void Update()
    {
        // A state method may replace m_pfnUpdate during this call; the new state then runs from
        // the next frame.
        if (this.m_pfnUpdate != null)
        {
            this.m_pfnUpdate.Call(new object[0]);
        }
        this.priv_updateTimeLeft();
    }
    private void priv_updateTimeLeft()
    {
        int wheelGameLeftTotalSecond = MenuMgr.instance.MainChrom.WheelGameLeftTotalSecond;
        // There are ten million ticks per second; the TimeSpan is used only for the one-day
        // comparison below.
        System.TimeSpan timeSpan = new System.TimeSpan((long)wheelGameLeftTotalSecond * 10000000L);
        string str = _Global.timeFormatStr(wheelGameLeftTotalSecond);
        // With less than a day left the time turns red, e.g. 86399 seconds is red and 86400 is
        // not.
        if (timeSpan.TotalDays < 1.0)
        {
            str = string.Format("<color=\"red\">{0}</color>", str);
        }
        string arString = Datas.getArString("WheelGame.LabelTimeLeft");
        this.timeLeftToSpin.txt = RuntimeServices.op_Addition(RuntimeServices.op_Addition(arString, " "), str);
        // Once the countdown reaches zero outside a spin, the stage is reset on every frame, and
        // priv_updateButtonState then keeps the spin button gray and disabled.
        if (wheelGameLeftTotalSecond <= 0 && this.m_isCanStop)
        {
            this.priv_resetStage();
        }
    }
    public override int Draw()
    {
        // The GUI matrix is saved here and restored at the end, so menus drawn after this one see
        // the matrix unchanged.
        UnityEngine.Matrix4x4 matrix = UnityEngine.GUI.matrix;
        UnityEngine.Vector2 priv_LogicScreenSize = this.priv_LogicScreenSize;
        KBN._Global.setGUIMatrix(priv_LogicScreenSize.x, priv_LogicScreenSize.y);
        this.rect.width = priv_LogicScreenSize.x;
        this.rect.height = priv_LogicScreenSize.y;
        UnityEngine.GUI.BeginGroup(this.rect);
        this.m_menuHead.Draw();
        UnityEngine.GUI.EndGroup();
        // The cached geometry and labels are drawn only on Repaint. For other events only btnSpin
        // is processed, which is how its clicks are still received.
        if (UnityEngine.Event.current.type == UnityEngine.EventType.Repaint)
        {
            // Shifts all cached geometry vertically by the menu's rect.y, matching the GUI group
            // offset used for the widgets.
            UnityEngine.Matrix4x4 trs = UnityEngine.Matrix4x4.TRS(new UnityEngine.Vector3(0f, this.rect.y, 0f), UnityEngine.Quaternion.identity, UnityEngine.Vector3.one);
            this.m_backGroundDraw.Cache.VSMatrix = trs;
            this.m_backGroundDraw.Cache.OrtMatrix = UnityEngine.GUI.matrix;
            this.m_backGroundDraw.Cache.Draw();
            this.m_backLightDraw.Cache.VSMatrix = trs;
            this.m_backLightDraw.Cache.OrtMatrix = UnityEngine.GUI.matrix;
            this.m_backLightDraw.Cache.Draw();
            // The wheel rectangle is re-synced from lbWheelPanel on every repaint, so a moved
            // label also moves the wheel.
            this.priv_updateWheelRect();
            this.m_wheelPanel.VSMatrix = trs;
            this.m_wheelPanel.OrtMatrix = UnityEngine.GUI.matrix;
            this.m_wheelPanel.Draw();
            UnityEngine.GUI.BeginGroup(this.rect);
            this.frameTop.Draw();
            this.btnSpin.Draw();
            this.m_keyArea.Draw();
            this.lbLessKeys.Draw();
            this.timeLeftToSpin.Draw();
            this.tabTheChest.Draw();
            this.lbWheelPanel.Draw();
            this.bottomLabel.Draw();
            this.youOwnTokens.Draw();
            this.m_spinTxt.Draw();
            this.m_costTxt.Draw();
            this.topPointer.Draw();
            // m_moveKey is non-null only while a won key is flying to its lock.
            if (!RuntimeServices.EqualityOperator(this.m_moveKey, null))
            {
                this.m_moveKey.Draw();
            }
            this.leftLionEyes.Draw();
            this.rightLionEyes.Draw();
            UnityEngine.GUI.EndGroup();
        }
        else
        {
            UnityEngine.GUI.BeginGroup(this.rect);
            this.btnSpin.Draw();
            UnityEngine.GUI.EndGroup();
        }
        UnityEngine.GUI.matrix = matrix;
        return 0;
    }
    public virtual MenuHead LocalMenuHead
    {
        get
        {
            return this.m_menuHead;
        }
    }
    private void priv_loadCtrl()
    {
        this.priv_loadCtrlByLastKeyAndMulColor(-1, UnityEngine.Color.white);
    }
    /// <summary>
    /// Rebuilds the whole background cache: backdrop, chest box, prize icon, doors, girl, mirrored
    /// pedestal, the extra strip on tall screens, and the lock ring. keySlotIndex names one opened
    /// slot to tint with curKeyCol instead of m_openKeyColor, and -1 means none. The door and key
    /// animations call it every frame.
    /// </summary>
    private void priv_loadCtrlByLastKeyAndMulColor(int keySlotIndex, UnityEngine.Color curKeyCol)
    {
        // Logical y of the pedestal's bottom; the upper pedestal pieces are stacked upward from
        // it.
        float num = 960f;
        TileSprite tileSprite = this.m_wheelSprit;
        if (RuntimeServices.EqualityOperator(this.m_backGroundDraw, null))
        {
            this.m_backGroundDraw = new RenderRectMaker();
            this.m_backGroundDraw.Cache.SourceImage = tileSprite.SourceImage;
        }
        else
        {
            // The existing cache is cleared and reused, so the m_backGroundDraw reference stays
            // the same across rebuilds.
            this.m_backGroundDraw.Cache.Clear();
        }
        Tile tile = tileSprite.FindTile("Wheelgame_Background_gray");
        // The backdrop overhangs by 100 on the left, right and bottom so it covers the canvas
        // edges.
        this.m_backGroundDraw.Add(new UnityEngine.Rect(-100f, this.frameTop.rect.y, this.priv_LogicScreenSize.x + 200f, this.priv_LogicScreenSize.y - this.frameTop.rect.y + 100f), tile, this.m_bkColor);
        Tile tile2 = tileSprite.FindTile("Boxes_background");
        float x = this.m_keyArea.rect.center.x - (float)tile2.prop.LogicRect.width / 2f;
        UnityEngine.Rect rect = new UnityEngine.Rect(x, this.m_keyArea.rect.center.y - (float)tile2.prop.LogicRect.height / 2f, (float)tile2.prop.LogicRect.width, (float)tile2.prop.LogicRect.height);
        this.m_backGroundDraw.Add(rect, tile2, this.m_itemBackgroundColor);
        // The prize icon is drawn only after the data has arrived and only when its tile comes
        // from the wheel-game sheet, whose image backs this cache.
        if (!RuntimeServices.EqualityOperator(this.m_wheelGameData, null) && this.m_wheelGameData.prizeInboxId > 0)
        {
            WheelGameMenu.TileById tileByItemId = this.priv_getTileByItemId(this.m_wheelGameData.prizeInboxId, -1);
            if (tileByItemId.isWheelGameTexture)
            {
                UnityEngine.Rect rect2 = tileByItemId.tile.rect;
                rect2.x = this.m_keyArea.rect.center.x - rect2.width * 0.5f;
                rect2.y = this.m_keyArea.rect.center.y - rect2.height * 0.5f;
                this.m_backGroundDraw.Add(rect2, tileByItemId.tile, this.m_itemColor);
            }
        }
        // Door1's bottom edge sits at the chest center minus m_doorDistance and Door2's top edge
        // at the center plus m_doorDistance, so a growing distance slides the halves apart
        // symmetrically.
        Tile tile3 = tileSprite.FindTile("Door1");
        float x2 = this.m_keyArea.rect.center.x - (float)tile3.prop.LogicRect.width / 2f;
        UnityEngine.Rect rect3 = new UnityEngine.Rect(x2, this.m_keyArea.rect.center.y - (float)tile3.prop.LogicRect.height - this.m_doorDistance, (float)tile3.prop.LogicRect.width, (float)tile3.prop.LogicRect.height);
        this.m_backGroundDraw.Add(rect3, tile3);
        Tile tile4 = tileSprite.FindTile("Door2");
        float x3 = this.m_keyArea.rect.center.x - (float)tile4.prop.LogicRect.width / 2f;
        UnityEngine.Rect rect4 = new UnityEngine.Rect(x3, this.m_keyArea.rect.center.y + this.m_doorDistance, (float)tile4.prop.LogicRect.width, (float)tile4.prop.LogicRect.height);
        this.m_backGroundDraw.Add(rect4, tile4);
        int num2 = (int)this.ladyStartPos.y;
        num2 = this.priv_addBackground((int)this.ladyStartPos.x, num2, "Wheelgame_girl1", tileSprite);
        num2 = (int)this.bgStartPos.y;
        // Pedestal piece 1 hangs down from bgStartPos.y and returns its bottom y. Pieces 5, 4 and
        // 3 stack upward from 960, where a negative posY means the bottom edge sits at -posY, and
        // each returns its top. Piece 2 is then stretched over the gap: if piece 1 ends at 300 and
        // piece 3 starts at 520, piece 2 is drawn at 300 with height 220.
        num2 = this.priv_addBackgroundMirror((int)this.bgStartPos.x, num2, -1f, "RotaryTable_pedestal1", tileSprite);
        int num3 = num2;
        num2 = (int)num;
        num2 = this.priv_addBackgroundMirror((int)this.bgStartPos.x, -num2, -1f, "RotaryTable_pedestal5", tileSprite);
        num2 = this.priv_addBackgroundMirror((int)this.bgStartPos.x, -num2, -1f, "RotaryTable_pedestal4", tileSprite);
        num2 = this.priv_addBackgroundMirror((int)this.bgStartPos.x, -num2, -1f, "RotaryTable_pedestal3", tileSprite);
        num2 -= num3;
        this.priv_addBackgroundMirror((int)this.bgStartPos.x, num3, num2, "RotaryTable_pedestal2", tileSprite);
        num2 = (int)num;
        // A logical height of 960 is the smallest the canvas can have, so nothing extends below.
        // Taller canvases get an extra pedestal piece, and the bottom label fills the rest.
        if (this.priv_LogicScreenSize.y <= 960f)
        {
            this.bottomLabel.SetVisible(false);
        }
        else
        {
            num2 = this.priv_addBackgroundMirror((int)this.bgStartPos.x, num2, -1f, "iphone5_pedestal", tileSprite);
            this.bottomLabel.rect.y = (float)num2;
            UnityEngine.Vector2 priv_LogicScreenSize = this.priv_LogicScreenSize;
            this.bottomLabel.rect.height = priv_LogicScreenSize.y - this.bottomLabel.rect.y;
            this.bottomLabel.SetVisible(true);
            Tile tile5 = this.m_wheelSprit.FindTile("iphone5_pedestal2");
            if (!RuntimeServices.EqualityOperator(tile5, null))
            {
                UnityEngine.Rect rect5 = tile5.rect;
                rect5.x = 0f;
                rect5.y = (float)num2;
                rect5.width = this.priv_adjustWidthToInt((int)rect5.width);
                rect5.height = priv_LogicScreenSize.y - (float)num2;
                // Repeats the strip horizontally until it covers the full logical width.
                while (rect5.x < priv_LogicScreenSize.x)
                {
                    this.m_backGroundDraw.Add(rect5, tile5);
                    rect5.x = rect5.x + rect5.width;
                    rect5.x = this.priv_adjustWidthToInt((int)rect5.x);
                }
            }
        }
        int[] array = null;
        if (RuntimeServices.EqualityOperator(this.m_wheelGameData, null) || RuntimeServices.op_Equality(this.m_wheelGameData.keySlot, null))
        {
            // Without data, five zero entries give five closed locks.
            array = new int[5];
        }
        else
        {
            array = this.m_wheelGameData.keySlot;
        }
        Tile tile6 = this.m_wheelSprit.FindTile("Lock");
        Tile tile7 = this.m_wheelSprit.FindTile("Lock_black");
        Tile tile8 = this.m_wheelSprit.FindTile("Keyhole");
        Tile tile9 = this.m_wheelSprit.FindTile("Keyhole");
        // For each slot, a closed slot (0) gets a white Lock and a plain Keyhole. An opened slot
        // gets Lock_black and the Keyhole tinted m_openKeyColor, or curKeyCol for the slot being
        // animated.
        for (int i = 0; i != array.Length; i++)
        {
            UnityEngine.Rect keyPosRect = this.priv_getKeyPosRect(i, new UnityEngine.Vector2((float)tile6.prop.LogicRect.width, (float)tile6.prop.LogicRect.height), array.Length);
            float keyPosQuat = this.priv_getKeyPosQuat(i, array.Length);
            // The slot angle is converted from radians to degrees and negated about Vector3.back,
            // so the lock tile turns with its position around the ring.
            UnityEngine.Quaternion q = UnityEngine.Quaternion.AngleAxis(-keyPosQuat * 57.29578f, UnityEngine.Vector3.back);
            if (array[i] == 0)
            {
                this.m_backGroundDraw.Add(keyPosRect, q, tile6, UnityEngine.Color.white);
            }
            else
            {
                if (keySlotIndex != i)
                {
                    this.m_backGroundDraw.Add(keyPosRect, q, tile7, this.m_openKeyColor);
                }
                else
                {
                    this.m_backGroundDraw.Add(keyPosRect, q, tile7, curKeyCol);
                }
            }
            keyPosRect = this.priv_getKeyPosRect(i, new UnityEngine.Vector2((float)tile8.prop.LogicRect.width, (float)tile8.prop.LogicRect.height), array.Length);
            if (array[i] == 0)
            {
                this.m_backGroundDraw.Add(keyPosRect, UnityEngine.Quaternion.identity, tile8);
            }
            else
            {
                if (keySlotIndex != i)
                {
                    this.m_backGroundDraw.Add(keyPosRect, UnityEngine.Quaternion.identity, tile9, this.m_openKeyColor);
                }
                else
                {
                    this.m_backGroundDraw.Add(keyPosRect, UnityEngine.Quaternion.identity, tile9, curKeyCol);
                }
            }
        }
    }
    /// <summary>
    /// Returns x unchanged as a float; the pedestal code routes its widths and positions through
    /// this virtual hook.
    /// </summary>
    public virtual float priv_adjustWidthToInt(int x)
    {
        return (float)x;
    }
    /// <summary>
    /// The logical canvas is at least 640 wide and 960 tall and keeps the screen's aspect ratio. A
    /// 1080x2340 screen gives 640 by about 1386.7; a 1536x2048 screen first gives about 853 for the
    /// height, which is below 960, so the width becomes 960*1536/2048 = 720 and the canvas is
    /// 720x960.
    /// </summary>
    private UnityEngine.Vector2 priv_LogicScreenSize
    {
        get
        {
            float num = 640f * ((float)UnityEngine.Screen.height) / ((float)UnityEngine.Screen.width);
            UnityEngine.Vector2 result;
            if (num >= 960f)
            {
                result = new UnityEngine.Vector2(640f, num);
            }
            else
            {
                float num2 = 960f * ((float)UnityEngine.Screen.width) / ((float)UnityEngine.Screen.height);
                result = new UnityEngine.Vector2(num2, 960f);
            }
            return result;
        }
    }
    private int priv_getClickWheelPanelIdx()
    {
        UnityEngine.Vector2 pos = this.priv_getTouchPos();
        // Angle of the touch, measured clockwise from straight up.
        float num = this.priv_getCurRound(pos);
        // Half a slot (pi/8 for eight slots) is added so that each slot covers plus or minus half
        // a slot around its icon.
        num += (float)3.1415926535897931 / (float)this.m_wheelCount;
        // Subtracting the wheel rotation gives the angle in the panel's own frame.
        num -= this.m_wheelPanel.Round;
        // Converts the angle to turns and wraps it into [0, 1). Example with the wheel at 0: a
        // touch at -0.524 rad becomes -0.131, then -0.0209 turns, wraps to 0.979, and 0.979*8
        // truncates to slot 7.
        float num2 = num / 6.28318548f;
        int num3 = (int)num2;
        float num4;
        if (num2 < 0f)
        {
            num4 = num2 - (float)num3 + 1f;
        }
        else
        {
            num4 = num2 - (float)num3;
        }
        int num5 = (int)(num4 * (float)this.m_wheelCount);
        _Global.Log(RuntimeServices.op_Addition("Touch:", num5.ToString()));
        return num5;
    }
    /// <summary>
    /// Maps an item id to a chest category: mystery and level chests are checked first, then the
    /// treasure or plain chest category from the item list. Anything else gives -1, and callers
    /// then open no detail popup.
    /// </summary>
    private int priv_getItemType(int itemId)
    {
        if (MystryChest.instance().IsMystryChest(itemId))
        {
            return MyItems.Category.MystryChest;
        }
        if (MystryChest.instance().IsLevelChest(itemId))
        {
            return MyItems.Category.LevelChest;
        }
        // Item list entries are keyed by "i" followed by the id.
        HashObject hashObject = Datas.instance().itemlist()[RuntimeServices.op_Addition("i", itemId)];
        if (!RuntimeServices.EqualityOperator(hashObject, null))
        {
            int num = _Global.INT32(hashObject["category"]);
            if (num == MyItems.Category.TreasureChest)
            {
                return MyItems.Category.TreasureChest;
            }
            if (num == MyItems.Category.Chest)
            {
                return MyItems.Category.Chest;
            }
        }
        return -1;
    }
    /// <summary>
    /// Idle handler. A press on the wheel ring records that slot, and a press on the chest area
    /// records 9. On release the current slot is computed again: if it equals the pressed slot,
    /// that item's detail opens; if the press was on the chest and the release is still inside it,
    /// the grand prize detail opens.
    /// </summary>
    private void priv_checkForClickWheel()
    {
        if (UnityEngine.Input.GetMouseButtonDown(0))
        {
            UnityEngine.Vector2 priv_getTouchPos = this.priv_getTouchPos();
            if (this.priv_isClickOnWheel(priv_getTouchPos))
            {
                this.m_lastClickIdx = this.priv_getClickWheelPanelIdx();
                this.m_isTouch = true;
            }
            else if (this.m_keyArea.rect.Contains(priv_getTouchPos))
            {
                // 9 is outside the 0 to 7 range of slot indices, so it can never match a slot.
                this.m_lastClickIdx = 9;
                this.m_isTouch = true;
            }
        }
        else if (this.m_isTouch)
        {
            if (!UnityEngine.Input.GetMouseButton(0))
            {
                this.m_isTouch = false;
                int num = this.priv_getClickWheelPanelIdx();
                if (this.m_lastClickIdx == num)
                {
                    int num2 = this.m_wheelGameData.itemsId[num];
                    // A non-key item needs a chest category to show a detail. The key slot always
                    // opens a detail that carries the count of missing keys.
                    if (num2 != Constant.ItemId.WHEELGAME_KEY)
                    {
                        int num3 = this.priv_getItemType(num2);
                        if (num3 >= 0)
                        {
                            // findType 1 takes the icon from the item sheet.
                            WheelGameMenu.TileById tileByItemId = this.priv_getTileByItemId(this.m_wheelGameData.itemsId[num], 1);
                            HashObject param = new HashObject(new Hash
                            {
                                {
                                    "ID",
                                    this.m_wheelGameData.itemsId[num]
                                },
                                {
                                    "WheelGamePrizeType",
                                    this.m_wheelGameData.itemsType[num]
                                },
                                {
                                    "WheelGamePrizeIcon",
                                    tileByItemId.tile
                                },
                                {
                                    "Category",
                                    num3
                                },
                                {
                                    "inShop",
                                    false
                                }
                            });
                            MenuMgr.instance.PushMenu("ChestDetail", param, "trans_pop");
                        }
                    }
                    else
                    {
                        HashObject param2 = new HashObject(new Hash
                        {
                            {
                                "ID",
                                this.m_wheelGameData.itemsId[num]
                            },
                            {
                                "WheelGameLessKeysCount",
                                this.priv_getLessKeyCount()
                            }
                        });
                        MenuMgr.instance.PushMenu("ChestDetail", param2, "trans_pop");
                    }
                }
                else
                {
                    if (this.m_lastClickIdx == 9)
                    {
                        UnityEngine.Vector2 priv_getTouchPos2 = this.priv_getTouchPos();
                        if (this.m_keyArea.rect.Contains(priv_getTouchPos2))
                        {
                            WheelGameMenu.TileById tileByItemId2 = this.priv_getTileByItemId(this.m_wheelGameData.prizeInboxId, 1);
                            int num4 = this.priv_getItemType(this.m_wheelGameData.prizeInboxId);
                            if (num4 >= 0)
                            {
                                HashObject param3 = new HashObject(new Hash
                                {
                                    {
                                        "ID",
                                        this.m_wheelGameData.prizeInboxId
                                    },
                                    {
                                        "WheelGamePrizeType",
                                        WheelGameEnumType.GrandPrize
                                    },
                                    {
                                        "WheelGamePrizeIcon",
                                        tileByItemId2.tile
                                    },
                                    {
                                        "Category",
                                        num4
                                    },
                                    {
                                        "inShop",
                                        false
                                    }
                                });
                                MenuMgr.instance.PushMenu("ChestDetail", param3, "trans_pop");
                            }
                        }
                    }
                }
            }
        }
    }
    private UnityEngine.Rect priv_wheelRect()
    {
        return this.lbWheelPanel.rect;
    }
    /// <summary>
    /// Draws one tile twice as a symmetric pair: the left copy ends at posMidX, and the right copy
    /// starts there with its UV flipped horizontally. posY &gt;= 0 puts the top at posY and returns
    /// the bottom; a negative posY puts the bottom at -posY and returns the top. A height above 0
    /// stretches the tile, and -1 keeps its own height.
    /// </summary>
    private int priv_addBackgroundMirror(int posMidX, int posY, float height, string name, TileSprite spt)
    {
        Tile tile = spt.GetTile(name);
        UnityEngine.Rect logicRect = tile.prop.LogicRect;
        posMidX = (int)this.priv_adjustWidthToInt(posMidX);
        logicRect.width = this.priv_adjustWidthToInt((int)logicRect.width);
        if (height > 0)
        {
            logicRect.height = height;
        }
        if (posY >= 0)
        {
            logicRect.y = (float)posY;
        }
        else
        {
            logicRect.y = (float)(-(float)posY - logicRect.height + 1f);
        }
        logicRect.x = (float)posMidX - logicRect.width;
        UnityEngine.Rect uv = tile.prop.uvRect;
        this.m_backGroundDraw.Add(logicRect, uv);
        // Flipping starts the UV at its right edge and gives it a negative width.
        uv.x = uv.x + uv.width;
        uv.width = -uv.width;
        logicRect.x = (float)posMidX;
        this.m_backGroundDraw.Add(logicRect, uv);
        if (posY >= 0)
        {
            return (int)(logicRect.height + (float)posY);
        }
        return (int)logicRect.y;
    }
    /// <summary>
    /// Places a tile once, unmirrored, with its top-left at (posX, posY), and returns its bottom y.
    /// </summary>
    private int priv_addBackground(int posX, int posY, string name, TileSprite spt)
    {
        Tile tile = spt.GetTile(name);
        UnityEngine.Rect logicRect = tile.prop.LogicRect;
        logicRect.y = (float)posY;
        logicRect.x = (float)posX;
        UnityEngine.Rect uv = tile.prop.uvRect;
        this.m_backGroundDraw.Add(logicRect, uv);
        return (int)(logicRect.height + (float)posY);
    }
    private void priv_initPanelAndItems()
    {
        TextureMgr textureMgr = TextureMgr.instance();
        TileSprite tileSprite = textureMgr.UnitSpt();
        // Twice as many positions as slots, so items and the highlight use even positions and the
        // base pieces can sit on the odd ones.
        this.m_wheelPanel = new WindmillAnim(this.priv_wheelRect(), (uint)(this.m_wheelCount * 2));
        // The layer order fixes the indices used elsewhere: 0 for the wheel base, 1 for the
        // highlight (m_hightLayer), 2 for icons from the wheel sheet, and 3 for the remaining
        // icons, which are backed by UnitSpt's image.
        this.m_wheelPanel.AddLayer(this.m_wheelSprit.SourceImage);
        this.m_wheelPanel.AddLayer(this.m_wheelSprit.SourceImage);
        this.m_wheelPanel.AddLayer(this.m_wheelSprit.SourceImage);
        this.m_wheelPanel.AddLayer(tileSprite.SourceImage);
        this.m_lightPic = new Tile[3];
        this.m_lightPic[0] = this.m_wheelSprit.FindTile("Light_black");
        this.m_lightPic[1] = this.m_wheelSprit.FindTile("Light_red");
        this.m_lightPic[2] = this.m_wheelSprit.FindTile("Light_Yellow");
        Tile tile = this.m_wheelSprit.FindTile("Rotary_table");
        // Four Rotary_table copies go into layer 0 at positions 1, 5, 9 and 13, each rotated by
        // -pi/4. num is the panel radius and num2 is num*sqrt(2)/2, e.g. a 400-wide panel gives
        // 200 and about 141.4.
        for (int i = 0; i != 4; i++)
        {
            float num = this.lbWheelPanel.rect.width * 0.5f;
            float num2 = num * 0.707106769f;
            this.m_wheelPanel.AddItem(tile, 0u, new UnityEngine.Vector2(num, num), (uint)(i * 4) + 1u, num2, -0.7853981633974483f);
        }
        // The highlight layer stays hidden until a stop.
        this.m_wheelPanel.DisableLayer(this.m_hightLayer);
        this.m_backLightArray = new RenderRectMaker[3];
        // All three light strips are built once, so later state changes only swap the reference in
        // m_backLightDraw.
        this.m_backLightArray[0] = this.priv_loadLightTexture(this.m_lightPic[0], this.m_lightPic[0]);
        this.m_backLightArray[1] = this.priv_loadLightTexture(this.m_lightPic[1], this.m_lightPic[2]);
        this.m_backLightArray[2] = this.priv_loadLightTexture(this.m_lightPic[2], this.m_lightPic[1]);
        this.m_backLightDraw = this.m_backLightArray[0];
        // The lion eyes stay hidden while idle; priv_updateLightState shows them in step with the
        // chasing lights.
        this.rightLionEyes.SetVisible(false);
        this.leftLionEyes.SetVisible(false);
    }
    /// <summary>
    /// Builds eight lamps, four on each side of bgStartPos.x at startLightStartY, the first
    /// startLightFromCenterLength from the center and the rest spaced by startLightRangeDistance.
    /// Lamps alternate between the two tiles, and the sides start opposite: at i = 0 the left uses
    /// lTex0 and the right uses lTex1. Left x also subtracts the tile width so the lamp ends at its
    /// offset.
    /// </summary>
    private RenderRectMaker priv_loadLightTexture(Tile lTex0, Tile lTex1)
    {
        RenderRectMaker renderRectMaker = new RenderRectMaker();
        renderRectMaker.Cache.SourceImage = lTex0.sprite.SourceImage;
        for (int i = 0; i != 4; i++)
        {
            float x = this.bgStartPos.x - this.startLightFromCenterLength - (float)i * this.startLightRangeDistance - lTex0.rect.width;
            float x2 = this.bgStartPos.x + this.startLightFromCenterLength + (float)i * this.startLightRangeDistance;
            Tile tex = (i % 2 != 0) ? lTex1 : lTex0;
            Tile tex2 = (i % 2 != 1) ? lTex1 : lTex0;
            renderRectMaker.Add(new UnityEngine.Vector2(x, this.startLightStartY), tex);
            renderRectMaker.Add(new UnityEngine.Vector2(x2, this.startLightStartY), tex2);
        }
        return renderRectMaker;
    }
    private void priv_loadPanelItem()
    {
        // Skipped until the panel and item ids exist; the data reply and every reset call it
        // again.
        if (RuntimeServices.EqualityOperator(this.m_wheelPanel, null) || RuntimeServices.EqualityOperator(this.m_wheelGameData, null) || RuntimeServices.op_Equality(this.m_wheelGameData.itemsId, null))
        {
            return;
        }
        float x = this.panelItemRadiuAndSize.x;
        UnityEngine.Vector2 size = new UnityEngine.Vector2(this.panelItemRadiuAndSize.y, this.panelItemRadiuAndSize.y);
        // Reads exactly eight item ids, one per slot.
        for (int i = 0; i != 8; i++)
        {
            int itemId = this.m_wheelGameData.itemsId[i];
            WheelGameMenu.TileById tileByItemId = this.priv_getTileByItemId(itemId, -1);
            UnityEngine.Vector2 zero = default(UnityEngine.Vector2);
            // Aspect-fits each icon: wide icons take the full box width and tall ones the full
            // height, so an 80x40 tile in a 100 box becomes 100x50.
            if (tileByItemId.tile.rect.width / tileByItemId.tile.rect.height >= 1f)
            {
                zero.x = size.x;
                zero.y = zero.x * (float)tileByItemId.tile.rect.height / (float)tileByItemId.tile.rect.width;
            }
            else
            {
                zero.y = size.y;
                zero.x = zero.y * (float)tileByItemId.tile.rect.width / (float)tileByItemId.tile.rect.height;
            }
            // Icons from the wheel sheet go to layer 2 and the others to layer 3, at position 2*i
            // and radius panelItemRadiuAndSize.x.
            this.m_wheelPanel.AddItem(tileByItemId.tile, (uint)((!tileByItemId.isWheelGameTexture) ? 3 : 2), zero, (uint)((float)i * 2f), x);
        }
    }
    /// <summary>
    /// findType 0 searches only the wheel sheet, 1 only the item sheet, and any other value (-1
    /// here) tries the wheel sheet first and falls back to the item sheet. Wheel-sheet lookups try
    /// the item's tile name, then "w" plus the name, then "wg_" plus the name without its first two
    /// characters, e.g. "ab12", then "wab12", then "wg_12". isWheelGameTexture records which sheet
    /// the tile came from; with findType 0 and no match, the tile stays null.
    /// </summary>
    private WheelGameMenu.TileById priv_getTileByItemId(int itemId, int findType)
    {
        WheelGameMenu.TileById tileById = new WheelGameMenu.TileById();
        tileById.isWheelGameTexture = true;
        TextureMgr textureMgr = TextureMgr.instance();
        string text = textureMgr.LoadTileNameOfItem(itemId);
        if (findType != 1)
        {
            tileById.tile = this.m_wheelSprit.FindTile(text);
            if (!RuntimeServices.EqualityOperator(tileById.tile, null))
            {
                return tileById;
            }
            tileById.tile = this.m_wheelSprit.FindTile(RuntimeServices.op_Addition("w", text));
            if (!RuntimeServices.EqualityOperator(tileById.tile, null))
            {
                return tileById;
            }
            if (text.Length > 2)
            {
                string text2 = RuntimeServices.op_Addition("wg_", text.Substring(2, text.Length - 2));
                tileById.tile = this.m_wheelSprit.FindTile(text2);
                if (!RuntimeServices.EqualityOperator(tileById.tile, null))
                {
                    return tileById;
                }
            }
        }
        if (findType != 0)
        {
            tileById.isWheelGameTexture = false;
            TileSprite tileSprite = textureMgr.ItemSpt();
            tileById.tile = tileSprite.GetTile(text);
        }
        return tileById;
    }
    private void priv_updateWheelRect()
    {
        this.m_wheelPanel.SetRect(this.priv_wheelRect());
    }
    private int priv_getTokenCount()
    {
        MyItems myItems = MyItems.instance();
        return (int)myItems.countForItem(Constant.ItemId.WHEELGAME_TOKEN);
    }
    /// <summary>
    /// Counts zero entries in keySlot, e.g. [1,0,1,0,0] gives 3; with no data the count is 5.
    /// </summary>
    private int priv_getLessKeyCount()
    {
        int result;
        if (!RuntimeServices.EqualityOperator(this.m_wheelGameData, null) && !RuntimeServices.op_Equality(this.m_wheelGameData.keySlot, null))
        {
            int num = 0;
            for (int i = 0; i != this.m_wheelGameData.keySlot.Length; i++)
            {
                if (this.m_wheelGameData.keySlot[i] == 0)
                {
                    num++;
                }
            }
            result = num;
        }
        else
        {
            result = 5;
        }
        return result;
    }
    private void priv_updateTokenCount()
    {
        int num = this.priv_getTokenCount();
        // The token label is hidden when the player has no tokens.
        if (num <= 0)
        {
            this.youOwnTokens.SetVisible(false);
        }
        else
        {
            this.youOwnTokens.SetVisible(true);
            this.youOwnTokens.txt = string.Format(Datas.getArString("WheelGame.LabelTokenAmount"), num);
        }
    }
    private void priv_updateLessKeyCount()
    {
        int num = this.priv_getLessKeyCount();
        // The localized text is wrapped in gold, and the inserted count closes the gold, opens
        // white and then reopens gold, so only the number shows white: a "{0}" in the text turns
        // into </color><color="white">3</color><color="#CFA972">.
        string text = "\"#CFA972\"";
        string text2 = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("</color><color=\"white\">", num.ToString()), "</color><color="), text), ">");
        this.lbLessKeys.txt = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("<color=", text), ">"), string.Format(Datas.getArString("WheelGame.LabelCollectKeys"), text2)), "</color>");
    }
    private void priv_updateButtonState()
    {
        TextureMgr textureMgr = TextureMgr.instance();
        // With enough tokens the button is blue and shows the token cost; otherwise it is green
        // and shows the gem cost. clickParam records the choice for priv_tryStartRoll.
        if (!RuntimeServices.EqualityOperator(this.m_wheelGameData, null) && this.priv_getTokenCount() >= this.m_wheelGameData.costToken)
        {
            this.btnSpin.mystyle.normal.background = textureMgr.LoadTexture("RoundButton_Blue", TextureType.BUTTON);
            this.btnSpin.clickParam = false;
            this.m_costTxt.image = textureMgr.LoadTexture("RotaryTable_Token", TextureType.ICON);
            this.m_costTxt.txt = (RuntimeServices.EqualityOperator(this.m_wheelGameData, null) ? string.Empty : this.m_wheelGameData.costToken.ToString());
        }
        else
        {
            this.btnSpin.mystyle.normal.background = textureMgr.LoadTexture("RoundButton_Green", TextureType.BUTTON);
            this.btnSpin.clickParam = true;
            this.m_costTxt.image = textureMgr.LoadTexture("resource_icon_gems", TextureType.ICON);
            this.m_costTxt.txt = (RuntimeServices.EqualityOperator(this.m_wheelGameData, null) ? string.Empty : this.m_wheelGameData.costGems.ToString());
        }
        int wheelGameLeftTotalSecond = MenuMgr.instance.MainChrom.WheelGameLeftTotalSecond;
        // Missing data or an expired countdown overrides both looks with a gray, disabled button.
        if (RuntimeServices.EqualityOperator(this.m_wheelGameData, null) || wheelGameLeftTotalSecond <= 0)
        {
            this.btnSpin.SetDisabled(true);
            this.btnSpin.mystyle.normal.background = textureMgr.LoadTexture("RoundButton_gray", TextureType.BUTTON);
        }
        else
        {
            this.btnSpin.SetDisabled(false);
        }
    }
    private void priv_tryStartRoll(object param)
    {
        // Only positive game ids start a roll.
        if (this.m_wheelGameData.wheelGameId <= 0)
        {
            return;
        }
        // The button stays gray and disabled for the whole spin; priv_updateButtonState, run from
        // priv_resetStage, restores it.
        this.btnSpin.SetDisabled(true);
        TextureMgr textureMgr = TextureMgr.instance();
        this.btnSpin.mystyle.normal.background = textureMgr.LoadTexture("RoundButton_gray", TextureType.BUTTON);
        // A null argument comes from the data reply when isCanStart is set, and starts without
        // charging.
        if (RuntimeServices.EqualityOperator(param, null))
        {
            this.priv_beginValid();
            return;
        }
        bool isUseGems = RuntimeServices.UnboxBoolean(param);
        Resource resource = null;
        if (isUseGems)
        {
            resource = Resource.instance();
            // Without enough gems no roll is requested. When NativeCaller reports the service as
            // available, the payment menu opens and the green button is re-enabled; otherwise an
            // error dialog shows and the button stays disabled.
            if (resource.getGems() < this.m_wheelGameData.costGems)
            {
                if (NativeCaller.IsGoogleServiceAvailable())
                {
                    MenuMgr.instance.PushPaymentMenu();
                    this.btnSpin.SetDisabled(false);
                    this.btnSpin.mystyle.normal.background = textureMgr.LoadTexture("RoundButton_Green", TextureType.BUTTON);
                }
                else
                {
                    NativeCaller.ShowGoogleErrorDialog();
                }
                return;
            }
        }
        // Sends the gem cost or the token cost, matching the chosen currency. The callback then
        // deducts the same amount locally and begins the start phase.
        UnityNet.WheelGameBeginRoll(this.m_wheelGameData.wheelGameId, isUseGems, (!isUseGems) ? this.m_wheelGameData.costToken : this.m_wheelGameData.costGems, new CompilerGenerated.HashObjectHandler(delegate(HashObject r)
        {
            // isUseGems and resource are captured by the callback, so it charges in the currency
            // chosen at click time.
            if (isUseGems)
            {
                int num = (int)resource.getGems();
                num -= this.m_wheelGameData.costGems;
                resource.updateHardCurrency(num);
            }
            else
            {
                MyItems myItems = MyItems.instance();
                myItems.subtractItem(Constant.ItemId.WHEELGAME_TOKEN, this.m_wheelGameData.costToken);
                this.priv_updateTokenCount();
            }
            this.priv_beginValid();
        }), null);
    }
    private void priv_beginValid()
    {
        // Switches the prompt to the swipe hint, lights the chasing strip, and starts the clock
        // for the fade to white.
        this.tabTheChest.txt = Datas.getArString("WheelGame.LabelSwipeToSpin");
        this.m_backLightDraw = this.m_backLightArray[1];
        this.m_startRollTime = System.DateTime.Now;
        this.priv_loadLightTexture(this.m_lightPic[1], this.m_lightPic[2]);
        this.m_pfnUpdate = new CompilerGenerated.NoArgHandler(this.priv_updateStartValid);
    }
    private UnityEngine.Color priv_getColor(UnityEngine.Color from, UnityEngine.Color end, float val)
    {
        // Per-channel linear blend including alpha: val 0 gives from, 1 gives end, and 0.25
        // between channel values 0 and 1 gives 0.25.
        UnityEngine.Color result = default(UnityEngine.Color);
        result.r = end.r * val + from.r * (1f - val);
        result.g = end.g * val + from.g * (1f - val);
        result.b = end.b * val + from.b * (1f - val);
        result.a = end.a * val + from.a * (1f - val);
        return result;
    }
    private void priv_updateStartValid()
    {
        float num = this.priv_disTime();
        // SmoothStep eases the fade and clamps at 1, e.g. halfway through the turn time it gives
        // 0.5.
        float val = UnityEngine.Mathf.SmoothStep(0f, 1f, num / this.m_beginStartColorTurnTime);
        this.m_itemBackgroundColor = this.priv_getColor(this.startItemBackgroundColor, UnityEngine.Color.white, val);
        this.m_itemColor = this.priv_getColor(this.startItemColor, UnityEngine.Color.white, val);
        this.m_wheelPanel.SetColor(this.m_itemBackgroundColor, 0);
        this.m_wheelPanel.SetColor(this.m_itemColor, 2);
        this.m_wheelPanel.SetColor(this.m_itemColor, 3);
        // Once the fade is complete, swipes are accepted.
        if (num > this.m_beginStartColorTurnTime)
        {
            this.m_pfnUpdate = new CompilerGenerated.NoArgHandler(this.priv_waitForTouch);
        }
    }
    private UnityEngine.Vector2 priv_getTouchPos()
    {
        UnityEngine.Vector2 priv_LogicScreenSize = this.priv_LogicScreenSize;
        // Mouse pixels, with the origin at the bottom left, are mapped to logical units with the
        // origin at the top left. With a 1080x2340 screen and a 640x1386.7 canvas, (540, 2340)
        // maps to (320, 0).
        return new UnityEngine.Vector2(priv_LogicScreenSize.x * UnityEngine.Input.mousePosition.x / ((float)UnityEngine.Screen.width), priv_LogicScreenSize.y * ((float)UnityEngine.Screen.height - UnityEngine.Input.mousePosition.y) / ((float)UnityEngine.Screen.height));
    }
    private bool priv_isClickOnWheel(UnityEngine.Vector2 pos)
    {
        float magnitude = (pos - this.lbWheelPanel.rect.center).magnitude;
        // Only the ring between the spin button's half-width and the wheel's half-width counts, so
        // hub presses go to the button.
        return magnitude <= this.lbWheelPanel.rect.width * 0.5f && magnitude >= this.btnSpin.rect.width * 0.5f;
    }
    /// <summary>
    /// Angle clockwise from straight up in [-pi, pi]: acos(-y) measures from the upward direction
    /// because GUI y grows downward, and the sign comes from x. Right gives pi/2, left gives -pi/2,
    /// and straight down gives pi.
    /// </summary>
    private float priv_getCurRound(UnityEngine.Vector2 pos)
    {
        UnityEngine.Vector2 center = this.lbWheelPanel.rect.center;
        UnityEngine.Vector2 normalized = (pos - center).normalized;
        float result;
        if (normalized.x < 0f)
        {
            float num = UnityEngine.Mathf.Acos(-normalized.y);
            result = -num;
        }
        else
        {
            float num2 = UnityEngine.Mathf.Acos(-normalized.y);
            result = num2;
        }
        return result;
    }
    private void priv_waitForTouch()
    {
        this.tabTheChest.alphaEnable = true;
        // Millisecond/500 is 0 in the first half of each second and 1 in the second half, which
        // blinks the prompt.
        int alpha = System.DateTime.Now.Millisecond / 500;
        this.tabTheChest.alpha = alpha;
        // A press is acted on only in the frame it goes down; m_isTouch is cleared on the
        // following frame, so a held finger does not start a drag again.
        if (this.m_isTouch)
        {
            if (!UnityEngine.Input.GetMouseButtonDown(0))
            {
                this.m_isTouch = false;
            }
        }
        else if (UnityEngine.Input.GetMouseButtonDown(0))
        {
            this.m_isTouch = true;
            UnityEngine.Vector2 priv_getTouchPos = this.priv_getTouchPos();
            if (this.priv_isClickOnWheel(priv_getTouchPos))
            {
                // Storing the finger angle and the wheel angle at press lets the drag turn the
                // wheel by the finger's angular offset.
                this.m_startClickAngle = this.priv_getCurRound(priv_getTouchPos);
                this.m_startAngle = this.m_wheelPanel.Round;
                this.m_touchPos = new UnityEngine.Vector2[]
                {
                    priv_getTouchPos
                };
                this.tabTheChest.alphaEnable = false;
                // priv_updateStopSlowly also calls this method each frame, so a new swipe can
                // interrupt a slow glide.
                this.m_pfnUpdate = new CompilerGenerated.NoArgHandler(this.priv_waitForReleaseTouch);
            }
        }
    }
    private void priv_waitForReleaseTouch()
    {
        if (!UnityEngine.Input.GetMouseButton(0))
        {
            // A release needs two samples; a press without movement just returns to waiting.
            if (this.m_touchPos.Length > 1)
            {
                float num = this.priv_getCurRound(this.m_touchPos[0]);
                float num2 = this.priv_getCurRound(this.m_touchPos[1]);
                // The difference is wrapped into [-pi, pi] so that crossing straight down, where
                // the angle jumps between pi and -pi, is not read as almost a full turn: 3.0
                // followed by -3.0 gives -6.0, which becomes 0.283.
                if (num2 - num < -3.1415926535897931f)
                {
                    num2 += 6.28318548f;
                }
                else
                {
                    if (num2 - num > 3.1415926535897931f)
                    {
                        num2 -= 6.28318548f;
                    }
                }
                // Speed is the angle between the last two samples divided by the current frame's
                // deltaTime.
                float num3 = (num2 - num) / UnityEngine.Time.deltaTime;
                // Below pi/8 rad/s the swipe is ignored. Below pi it starts only a local glide
                // with no reward. At pi or more it requests the reward and starts the timed spin.
                if (UnityEngine.Mathf.Abs(num3) < 0.392699075f)
                {
                    this.m_pfnUpdate = new CompilerGenerated.NoArgHandler(this.priv_waitForTouch);
                }
                else
                {
                    this.m_startAngleSpeed = num3;
                    this.m_startAngle = this.m_wheelPanel.Round;
                    this.m_startRollTime = System.DateTime.Now;
                    if (UnityEngine.Mathf.Abs(num3) < (float)3.1415926535897931)
                    {
                        this.m_pfnUpdate = new CompilerGenerated.NoArgHandler(this.priv_updateStopSlowly);
                    }
                    else
                    {
                        this.m_wheelGamePrize = null;
                        UnityNet.WheelGameReward(this.m_wheelGameData.wheelGameId, new CompilerGenerated.HashObjectHandler(this.priv_onRecvReward), new CompilerGenerated.ErrorHandler(this.priv_onRewardError));
                        this.m_lastSpeed = this.m_startAngleSpeed;
                        this.m_pfnUpdate = new CompilerGenerated.NoArgHandler(this.priv_gotoWheelWaitForResult);
                    }
                }
            }
            else
            {
                this.m_pfnUpdate = new CompilerGenerated.NoArgHandler(this.priv_waitForTouch);
            }
        }
        else
        {
            // Only the two most recent positions are kept.
            if (this.m_touchPos.Length == 1)
            {
                this.m_touchPos = new UnityEngine.Vector2[]
                {
                    this.m_touchPos[0],
                    this.priv_getTouchPos()
                };
            }
            else
            {
                this.m_touchPos[0] = this.m_touchPos[1];
                this.m_touchPos[1] = this.priv_getTouchPos();
            }
            float num4 = this.priv_getCurRound(this.m_touchPos[1]);
            // The wheel follows the finger: its angle is the wheel angle at press plus how far the
            // finger has turned since then.
            this.m_wheelPanel.Round = num4 - this.m_startClickAngle + this.m_startAngle;
        }
    }
    private void priv_updateStopSlowly()
    {
        float num = this.priv_disTime();
        if (num >= WheelGameMenu.gm_stopTime)
        {
            this.m_pfnUpdate = new CompilerGenerated.NoArgHandler(this.priv_waitForTouch);
            return;
        }
        // Angle v*t*(1 - t/(2T)) has speed v*(1 - t/T), which falls linearly to zero at T =
        // gm_stopTime after traveling v*T/2. With v = 2 and T = 3, t = 1.5 gives 2.25 rad and the
        // glide ends at 3 rad.
        float num2 = this.m_startAngleSpeed * num * (1f - num * 0.5f / WheelGameMenu.gm_stopTime);
        this.m_wheelPanel.Round = num2 + this.m_startAngle;
        this.priv_waitForTouch();
    }
    private void priv_gotoWheelWaitForResult()
    {
        // Blocks the countdown-timeout reset until the spin finishes.
        this.m_isCanStop = false;
        this.priv_updateLightState();
        float num = this.priv_disTime();
        float num2 = default(float);
        // For the first gm_waitMinTime seconds the speed moves linearly from the swipe speed
        // toward gm_minSpeed with the same sign: starting at 10 rad/s, after 2 of 4 seconds it is
        // 10 + (3.1416 - 10)*2/4, about 6.57.
        if (num <= WheelGameMenu.gm_waitMinTime)
        {
            float num3;
            if (this.m_startAngleSpeed <= 0f)
            {
                num3 = -WheelGameMenu.gm_minSpeed;
            }
            else
            {
                num3 = WheelGameMenu.gm_minSpeed;
            }
            num2 = this.m_startAngleSpeed + (num3 - this.m_startAngleSpeed) * num / WheelGameMenu.gm_waitMinTime;
        }
        else
        {
            if (this.m_startAngleSpeed >= 0f)
            {
                num2 = WheelGameMenu.gm_minSpeed;
            }
            else
            {
                num2 = -WheelGameMenu.gm_minSpeed;
            }
        }
        // The angle advances by the average of the previous and current speed times deltaTime.
        float num4 = (this.m_lastSpeed + num2) * UnityEngine.Time.deltaTime * 0.5f;
        this.m_lastSpeed = num2;
        this.m_wheelPanel.Round = this.m_wheelPanel.Round + num4;
        if (!RuntimeServices.EqualityOperator(this.m_wheelGamePrize, null))
        {
            // The prize may arrive early; stopping still waits until the minimum spin time has
            // passed.
            if (num <= WheelGameMenu.gm_waitMinTime)
            {
                return;
            }
            // The stop starts from the current speed and angle; priv_getStopDistance fills
            // priv_stopParam and m_stopOnItemTime, and the clock restarts.
            this.m_startAngleSpeed = this.m_lastSpeed;
            this.m_startAngle = this.m_wheelPanel.Round;
            int stopPos = this.priv_getStopPos();
            _Global.Log(RuntimeServices.op_Addition("stopPos:", stopPos.ToString()));
            this.priv_getStopDistance(this.m_lastSpeed, stopPos);
            this.m_startRollTime = System.DateTime.Now;
            this.m_pfnUpdate = new CompilerGenerated.NoArgHandler(this.priv_tryStop);
        }
    }
    private void priv_tryStop()
    {
        // With a = -v0*v0/(4D) the speed v0 + 2at reaches zero exactly at T = 2D/v0, after
        // traveling D. For v0 = pi and D = 4pi, T is 8 and a is -pi/16, and at t = 8 the distance
        // is 8pi - 4pi = 4pi.
        this.priv_updateLightState();
        float num = this.priv_disTime();
        // At the end t is clamped so the last frame lands exactly on the target. The Winning tile
        // then goes into the highlight layer at the stop position, and the review phase begins.
        if (num >= WheelGameMenu.m_stopOnItemTime)
        {
            this.m_startRollTime = System.DateTime.Now;
            num = WheelGameMenu.m_stopOnItemTime;
            this.m_wheelPanel.Clear(this.m_hightLayer);
            Tile tile = this.m_wheelSprit.FindTile("Winning");
            if (!RuntimeServices.EqualityOperator(tile, null))
            {
                int stopPos = this.priv_getStopPos();
                this.m_wheelPanel.AddItem(tile, (uint)this.m_hightLayer, new UnityEngine.Vector2(this.lightSize, this.lightSize), (uint)stopPos * 2u, this.lightRadius, 0f);
                this.m_wheelPanel.EnableLayer(this.m_hightLayer);
            }
            this.m_pfnUpdate = new CompilerGenerated.NoArgHandler(this.priv_updateWaitForReview);
        }
        float num2 = (this.priv_stopParam[1] + this.priv_stopParam[0] * num) * num;
        this.m_wheelPanel.Round = this.m_startAngle + num2;
    }
    private void priv_updateWaitForReview()
    {
        this.priv_updateLightState();
        float num = this.priv_disTime();
        // Fades the wheel from white back to its idle colors, the reverse of
        // priv_updateStartValid.
        if (num < WheelGameMenu.gm_waitForReviewTime)
        {
            float val = UnityEngine.Mathf.SmoothStep(0f, 1f, num / WheelGameMenu.gm_waitForReviewTime);
            this.m_itemBackgroundColor = this.priv_getColor(UnityEngine.Color.white, this.startItemBackgroundColor, val);
            this.m_itemColor = this.priv_getColor(UnityEngine.Color.white, this.startItemColor, val);
            this.m_wheelPanel.SetColor(this.m_itemBackgroundColor, 0);
            this.m_wheelPanel.SetColor(this.m_itemColor, 2);
            this.m_wheelPanel.SetColor(this.m_itemColor, 3);
        }
        else
        {
            this.m_wheelPanel.DisableLayer(this.m_hightLayer);
            MenuMgr menuMrg = MenuMgr.instance;
            // No state runs while the win popup is open; its callback installs priv_recvItemId.
            this.m_pfnUpdate = null;
            UnityEngine.Rect rect = default(UnityEngine.Rect);
            rect.x = this.lbWheelPanel.rect.center.x - this.panelItemRadiuAndSize.y * 0.5f;
            rect.width = this.panelItemRadiuAndSize.y;
            rect.y = this.lbWheelPanel.rect.center.x - this.panelItemRadiuAndSize.x - this.panelItemRadiuAndSize.y * 0.5f;
            rect.height = this.panelItemRadiuAndSize.y;
            WheelGameChestPopMenu.WheelGameParam wheelGameParam = new WheelGameChestPopMenu.WheelGameParam();
            // The popup's starting rectangle is converted into the fixed 640x960 frame.
            wheelGameParam.from = this.priv_localRectToLogicRect(rect);
            wheelGameParam.id = this.m_wheelGamePrize.itemid;
            wheelGameParam.tile = this.priv_getTileByItemId(wheelGameParam.id, -1).tile;
            if (this.m_wheelGamePrize.itemid != Constant.ItemId.WHEELGAME_KEY)
            {
                wheelGameParam.rewardType = 1;
                wheelGameParam.callBack = new CompilerGenerated.NoArgHandler(delegate
                {
                    this.m_pfnUpdate = new CompilerGenerated.NoArgHandler(this.priv_recvItemId);
                });
            }
            else
            {
                wheelGameParam.rewardType = 0;
                wheelGameParam.callBack = new CompilerGenerated.NoArgHandler(delegate
                {
                    // For a key, the popup's TargetRect becomes the start of the key's flight to
                    // its lock.
                    WheelGameChestPopMenu wheelGameChestPopMenu = menuMrg.getMenu("WheelGameChestPopMenu", true) as WheelGameChestPopMenu;
                    if (wheelGameChestPopMenu != null)
                    {
                        this.m_moveKeyStartRect = wheelGameChestPopMenu.TargetRect;
                    }
                    this.m_pfnUpdate = new CompilerGenerated.NoArgHandler(this.priv_recvItemId);
                });
            }
            SoundMgr.instance().PlayEffect("WheelGame/Kbn_wheel_win2", false);
            menuMrg.PushMenu("WheelGameChestPopMenu", wheelGameParam, "trans_immediate");
        }
    }
    /// <summary>
    /// A non-key prize ends the spin. For a key, the slot that changed between the old and new
    /// keySlot arrays becomes the flight target, and the key flies from the popup's rectangle to
    /// that slot's keyhole.
    /// </summary>
    private void priv_recvItemId()
    {
        this.m_wheelPanel.DisableLayer(this.m_hightLayer);
        this.m_pfnUpdate = null;
        if (this.m_wheelGamePrize.itemid != Constant.ItemId.WHEELGAME_KEY)
        {
            this.priv_resetStage();
        }
        else
        {
            this.m_openKeySlotIdx = this.priv_getActiveLock(this.m_wheelGameData.keySlot, this.m_wheelGamePrize.keyslot);
            this.m_moveKey = this.m_wheelSprit.FindTile("wi2401");
            Tile tile = this.m_wheelSprit.FindTile("Keyhole");
            this.m_moveKeyEndRect = this.priv_getKeyPosRect(this.m_openKeySlotIdx, new UnityEngine.Vector2((float)tile.prop.LogicRect.width, (float)tile.prop.LogicRect.height), this.m_wheelGamePrize.keyslot.Length);
            // The new slots are adopted only after the comparison above; if they were adopted
            // earlier, priv_getActiveLock would find no difference.
            this.m_wheelGameData.keySlot = this.m_wheelGamePrize.keyslot;
            this.m_startRollTime = System.DateTime.Now;
            this.m_pfnUpdate = new CompilerGenerated.NoArgHandler(this.priv_moveKeyToLock);
        }
    }
    private void priv_moveKeyToLock()
    {
        float num = this.priv_disTime();
        if (num > this.m_moveKeyTime)
        {
            // At the end of the flight the key disappears, the background is rebuilt showing the
            // new slot opened, and the color phase starts.
            this.m_moveKey = null;
            SoundMgr.instance().PlayEffect("WheelGame/Kbn_openLock", false);
            this.priv_loadCtrl();
            this.m_startRollTime = System.DateTime.Now;
            this.m_pfnUpdate = new CompilerGenerated.NoArgHandler(this.priv_updateKeyColor);
            this.priv_updateLessKeyCount();
        }
        else
        {
            // The rectangle is eased from start to end; halfway through the flight SmoothStep
            // gives 0.5 and the rectangle is at the midpoint.
            float num2 = UnityEngine.Mathf.SmoothStep(0f, 1f, num / this.m_moveKeyTime);
            UnityEngine.Rect rect = new UnityEngine.Rect(this.m_moveKeyStartRect.x * (1f - num2) + this.m_moveKeyEndRect.x * num2, this.m_moveKeyStartRect.y * (1f - num2) + this.m_moveKeyEndRect.y * num2, this.m_moveKeyStartRect.width * (1f - num2) + this.m_moveKeyEndRect.width * num2, this.m_moveKeyStartRect.height * (1f - num2) + this.m_moveKeyEndRect.height * num2);
            this.m_moveKey.rect = rect;
        }
    }
    private void priv_updateKeyColor()
    {
        float num = this.priv_disTime();
        if (num > this.m_moveDoorTime)
        {
            // A prize of zero or less means no grand prize, so the stage resets; otherwise the
            // chest doors open.
            if (this.m_wheelGamePrize.prize <= 0)
            {
                this.priv_resetStage();
            }
            else
            {
                this.m_startRollTime = System.DateTime.Now;
                SoundMgr.instance().PlayEffect("WheelGame/Kbn_openTrunk", false);
                this.m_pfnUpdate = new CompilerGenerated.NoArgHandler(this.priv_updateDoorDistance);
            }
        }
        else
        {
            float num2 = UnityEngine.Mathf.SmoothStep(0f, 1f, num / this.m_moveKeyTime);
            // The opened slot fades from white to m_openKeyColor, with a background rebuild every
            // frame.
            UnityEngine.Color curKeyCol = this.priv_getColor(UnityEngine.Color.white, this.m_openKeyColor, num2);
            this.priv_loadCtrlByLastKeyAndMulColor(this.m_openKeySlotIdx, curKeyCol);
        }
    }
    private void priv_updateDoorDistance()
    {
        float num = this.priv_disTime();
        if (num > this.m_moveDoorTime)
        {
            UnityEngine.Vector2 center = this.m_keyArea.rect.center;
            WheelGameChestPopMenu.WheelGameParam wheelGameParam = new WheelGameChestPopMenu.WheelGameParam();
            // The grand-prize popup starts from a 128x128 square centered on the chest.
            wheelGameParam.from = this.priv_localRectToLogicRect(new UnityEngine.Rect(center.x - 64f, center.y - 64f, 128f, 128f));
            wheelGameParam.id = this.m_wheelGamePrize.prize;
            wheelGameParam.rewardType = 2;
            wheelGameParam.callBack = new CompilerGenerated.NoArgHandler(delegate
            {
                this.m_pfnUpdate = new CompilerGenerated.NoArgHandler(this.priv_recvPrizeId);
            });
            wheelGameParam.tile = this.priv_getTileByItemId(wheelGameParam.id, -1).tile;
            SoundMgr.instance().PlayEffect("WheelGame/Kbn_openTrunk_SuperGlow", false);
            MenuMgr instance = MenuMgr.instance;
            instance.PushMenu("WheelGameChestPopMenu", wheelGameParam, "trans_immediate");
        }
        else
        {
            float value = UnityEngine.Mathf.SmoothStep(0f, 1f, num / this.m_moveKeyTime);
            // The door gap is set to an eased fraction of half the key area's height, and the
            // background is rebuilt every frame.
            this.m_doorDistance = value * this.m_keyArea.rect.height * 0.5f;
            this.priv_loadCtrl();
        }
    }
    private void priv_recvPrizeId()
    {
        this.m_pfnUpdate = null;
        MyItems myItems = MyItems.instance();
        // The grand prize goes into the inventory, and every key slot is set back to zero so all
        // locks close again.
        myItems.AddItem(this.m_wheelGamePrize.prize);
        for (int i = 0; i != this.m_wheelGameData.keySlot.Length; i++)
        {
            this.m_wheelGameData.keySlot[i] = 0;
        }
        this.priv_resetStage();
    }
    /// <summary>
    /// Returns to idle: restores colors, prompt, doors, dark lights and hidden eyes; rebuilds the
    /// background and panel; refreshes the labels and button; and installs the idle tap handler.
    /// </summary>
    private void priv_resetStage()
    {
        this.m_isCanStop = true;
        this.m_isTouch = false;
        // -1 matches no slot, so a release before a new press opens nothing.
        this.m_lastClickIdx = -1;
        this.m_itemBackgroundColor = this.startItemBackgroundColor;
        this.m_itemColor = this.startItemColor;
        this.tabTheChest.txt = Datas.getArString("WheelGame.LabelTapTheChest");
        this.m_doorDistance = this.startDoorDistance;
        this.m_backLightDraw = this.m_backLightArray[0];
        this.rightLionEyes.SetVisible(false);
        this.leftLionEyes.SetVisible(false);
        this.priv_loadCtrl();
        this.m_wheelPanel.SetColor(this.startItemBackgroundColor, 0);
        this.m_wheelPanel.SetColor(this.startItemColor, 2);
        this.m_wheelPanel.SetColor(this.startItemColor, 3);
        this.priv_updateLessKeyCount();
        this.priv_updateButtonState();
        this.priv_loadPanelItem();
        this.m_pfnUpdate = new CompilerGenerated.NoArgHandler(this.priv_checkForClickWheel);
    }
    /// <summary>
    /// Returns the first index where the arrays differ within their shared length, or -1 if there
    /// is none: [1,0,0,0,0] against [1,1,0,0,0] gives 1.
    /// </summary>
    private int priv_getActiveLock(int[] beforKeyIdx, int[] afterKeyIdx)
    {
        int num = System.Math.Min(beforKeyIdx.Length, afterKeyIdx.Length);
        int result;
        for (int i = 0; i != num; i++)
        {
            if (beforKeyIdx[i] != afterKeyIdx[i])
            {
                result = i;
                return result;
            }
        }
        result = -1;
        return result;
    }
    private UnityEngine.Rect priv_getKeyPosRect(int idx, UnityEngine.Vector2 size, int slotCnt)
    {
        float keyPosQuat = this.priv_getKeyPosQuat(idx, slotCnt);
        // Slot centers lie on the ellipse inscribed in m_keyArea: x uses sin and half the width, y
        // uses -cos and half the height, so angle 0 is the top and angles run clockwise. In a
        // 200x100 area centered at (320, 400), pi/2 gives (420, 400).
        float num = (float)(System.Math.Sin((double)keyPosQuat) * (double)this.m_keyArea.rect.width * 0.5 + (double)this.m_keyArea.rect.center.x);
        float num2 = (float)(-System.Math.Cos((double)keyPosQuat) * (double)this.m_keyArea.rect.height * 0.5 + (double)this.m_keyArea.rect.center.y);
        return new UnityEngine.Rect(num - size.x * 0.5f, num2 - size.y * 0.5f, size.x, size.y);
    }
    private float priv_getKeyPosQuat(int idx, int slotCnt)
    {
        // The first slot's angle is converted to radians, and each further slot adds 2pi/slotCnt:
        // with 0 degrees and five slots, slot 2 sits at 4pi/5, about 2.513 rad.
        float num = this.cfg_firstKeyAngle * 0.0174532924f;
        return (float)(num + (float)idx * 6.28318548 / (double)slotCnt);
    }
    private float priv_disTime()
    {
        // Seconds since m_startRollTime, read from the wall clock, so Unity's time scale has no
        // effect on it.
        return (float)((System.DateTime.Now - this.m_startRollTime).TotalMilliseconds * 0.00100000005f);
    }
    private int priv_getStopPos()
    {
        int result;
        // Uses the server's slot when that slot holds the won item; otherwise the first slot
        // holding the item, and failing that the server's slot anyway.
        if (this.m_wheelGameData.itemsId[this.m_wheelGamePrize.slot] == this.m_wheelGamePrize.itemid)
        {
            result = this.m_wheelGamePrize.slot;
        }
        else
        {
            for (int i = 0; i != this.m_wheelGameData.itemsId.Length; i++)
            {
                if (this.m_wheelGameData.itemsId[i] == this.m_wheelGamePrize.itemid)
                {
                    result = i;
                    return result;
                }
            }
            result = this.m_wheelGamePrize.slot;
        }
        return result;
    }
    private void priv_getStopDistance(float lastSpeed, int rndPos)
    {
        // A random offset within plus or minus 0.35 slot, so the wheel does not always stop dead
        // center on the icon.
        float num = UnityEngine.Random.value * 0.7f - 0.35f;
        // The absolute angle at which slot rndPos sits at the top: for slot 2 with no offset, (8 -
        // 2)*2pi/8 = 4.712.
        float num2 = (float)((float)(this.m_wheelCount - rndPos) + num) * 3.14159274f / (0.5f * (float)this.m_wheelCount);
        // For a forward spin the remaining distance is pushed past one full turn when it is short,
        // so the wheel always travels at least one more revolution. A backward spin is pushed
        // below -2*pi one turn at a time, so it also travels backward at least one revolution.
        if (lastSpeed >= 0f)
        {
            // The target is absolute; subtracting m_startAngle gives the distance still to travel.
            num2 -= this.m_startAngle;
            if (num2 < 6.28318548f)
            {
                num2 += 6.28318548f;
            }
        }
        else
        {
            num2 -= this.m_startAngle;
            while (num2 > -6.28318548f)
            {
                num2 -= 6.28318548f;
            }
        }
        this.priv_stopParam = new float[]
        {
            0f,
            lastSpeed,
            0f
        };
        // With the distance and the speed of the same sign the duration is positive, e.g. 2*4pi/pi
        // = 8 seconds.
        WheelGameMenu.m_stopOnItemTime = 2f * num2 / lastSpeed;
        this.priv_stopParam[0] = -(lastSpeed * lastSpeed) / (4f * num2);
        _Global.Log(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("abc:", this.priv_stopParam[0].ToString()), ","), this.priv_stopParam[1].ToString()));
    }
    private void priv_updateLightState()
    {
        // Counts how many slots the wheel has passed; the parity picks lit strip 1 or 2, so the
        // lights alternate once per slot, e.g. Round 1.0 gives 1.27, then 1, which is odd.
        int num = (int)(this.m_wheelPanel.Round / 6.28318548f * (float)this.m_wheelCount);
        int num2 = num % 2;
        RenderRectMaker backLightDraw = this.m_backLightDraw;
        this.m_backLightDraw = this.m_backLightArray[num2 + 1];
        // A change of strip means a slot boundary was crossed, which plays the pin click.
        if (!RuntimeServices.EqualityOperator(backLightDraw, this.m_backLightDraw))
        {
            SoundMgr.instance().PlayEffect("WheelGame/Kbn_wheel_pinClick", false);
        }
        this.rightLionEyes.SetVisible((num2 != 0) ? true : false);
        this.leftLionEyes.SetVisible((num2 != 0) ? true : false);
    }
    private UnityEngine.Rect priv_localRectToLogicRect(UnityEngine.Rect ir)
    {
        UnityEngine.Rect result = default(UnityEngine.Rect);
        UnityEngine.Vector2 priv_LogicScreenSize = this.priv_LogicScreenSize;
        // Maps from the current logical canvas into the fixed 640x960 frame: on a 720x960 canvas,
        // x 360 becomes 320.
        result.x = 640f * ir.x / priv_LogicScreenSize.x;
        result.y = 960f * ir.y / priv_LogicScreenSize.y;
        result.width = 640f * ir.width / priv_LogicScreenSize.x;
        result.height = 960f * ir.height / priv_LogicScreenSize.y;
        return result;
    }
    internal void priv_onRecvReward(HashObject rewardResult)
    {
        WheelGamePrize wheelGamePrize = new WheelGamePrize();
        JasonReflection.JasonConvertHelper.ParseToObjectOnce(wheelGamePrize, rewardResult);
        // Setting the prize releases the wheel waiting in priv_gotoWheelWaitForResult. Non-key
        // prizes are added to the inventory here, while keys are tracked through keySlot.
        this.m_wheelGamePrize = wheelGamePrize;
        if (this.m_wheelGamePrize.itemid != Constant.ItemId.WHEELGAME_KEY)
        {
            MyItems myItems = MyItems.instance();
            myItems.AddItem(this.m_wheelGamePrize.itemid);
        }
    }
    internal void priv_onRewardError(string errMsg, string errCode)
    {
        // A failed reward request shows an error, and its OK button pops this menu.
        ErrorMgr.instance().PushError(string.Empty, errMsg, false, Datas.getArString("Common.OK_Button"), new CompilerGenerated.NoArgHandler(delegate
        {
            MenuMgr instance = MenuMgr.instance;
            instance.PopMenu("WheelGameMenu");
        }));
    }
    internal void priv_closeMenu()
    {
        MenuMgr instance = MenuMgr.instance;
        instance.PopMenu("WheelGameMenu");
    }
    internal CompilerGenerated.NoArgHandler priv_setRecvItemIdUpdate()
    {
        // Installs the key or item handling step and returns the delegate it installed.
        return this.m_pfnUpdate = new CompilerGenerated.NoArgHandler(this.priv_recvItemId);
    }
    internal CompilerGenerated.NoArgHandler priv_setRecvPrizeIdUpdate()
    {
        return this.m_pfnUpdate = new CompilerGenerated.NoArgHandler(this.priv_recvPrizeId);
    }
    /// <summary>
    /// A tile together with a flag for whether it came from the wheel-game sheet rather than the
    /// item sheet.
    /// </summary>
    [System.Serializable]
    private class TileById
    {
        public Tile tile;
        public bool isWheelGameTexture;
    }
}
