/*
 * Runs the main in-game chrome: Init wires every button, reads the seed's activity node for
 * offers, sizes lists for the screen resolution and then builds an XML-driven layout through
 * priv_initLayout. Each Update refreshes resources, chat lines, offer timers, queue badges, urgent
 * notices, socket callbacks and the wheel-game countdown, then calls priv_resetLayout. Four
 * progress lists share one display slot: a Click*Queue handler hides the current list and stores
 * the target in nexProgressList, and UpdateProgressListAnimation swaps it in after the hide
 * animation and a short gap. Many methods share the flags m_needResort and m_needRevisite, which
 * trigger a reorder on the next layout reset and a recapture of UI elements on the next draw. Draw
 * orders mask, layout and head differently for repaint and input events.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using C2DEngine;
using KBN;
using UILayout;

[System.Serializable]
public class MainChrom : Menu {
    /// <summary>
    /// Player level below which a rise in the finished-quest count plays the quest button's notice
    /// animation in setQuestTipForMainchrom; at level 5 or above the count changes without
    /// animation.
    /// </summary>
    public static int LEVEL_LIMIT_QUEST_ANIMATION = 5;
    public CoordinateBar coordinateBar ;
    /// <summary>
    /// Replaced in Init by the "tool bar_bottom" tile from the background sprite, so any value set
    /// before Init does not survive it.
    /// </summary>
    public Tile  topBar;
    /// <summary>
    /// The selected and normal textures mark which of the four queue tabs is active. upTexture and
    /// downBtnTexture go on btnShowList: up when the shown list is empty or being hidden, down when
    /// it is shown.
    /// </summary>
    public Texture2D selectedBtnTexture;
    public Texture2D normalBtnTexture;
    public Texture2D upTexture;
    public Texture2D downBtnTexture;

    public Button btnBuildQueue ;
    public Button btnShowList ;

    public BuffIcon buffObj;
    public Button btnBlueLight;

    public Button btnRoundTower;

    public Button btnWheelGame ;
    public SimpleLabel lbWheelGameLessTime;

    public Button btnBeginner;
    public Label   labelBeginnerTimer ;
    /// <summary>
    /// End time of the running t1 or t2 activity, in GameMain.unixtime units; Update compares it
    /// with the current time each frame to show or hide the beginner offer.
    /// </summary>
    private long   beginnerTimeEnd;
    public Button btnUniversalOffer;
    public Label labelOfferTimer ;
    /// <summary>
    /// End time of the running t3 activity, handled the same way as beginnerTimeEnd but for the
    /// universal offer.
    /// </summary>
    private long   OfferTimeEnd;

    public Button btnEventCenter;
    public SaleIconItem  btnSaleIcon ;
    public Button btnSwitchView;
    public Button btnChat ;
    public Button btnMoney ;
    public Button btnTrain ;
    public Button btnMarch ;
    public Button btnExplore;
    public Button btnRes ;

    public Button btnHome ;
    public Button btnCities ;

    /// <summary>
    /// Chat lines of the exception type are tinted redColor in Update; every other type gets
    /// blackColor.
    /// </summary>
    public Color redColor ;
    public Color blackColor ;

    public ToolBar cityBar ;

    /// <summary>
    /// Template cloned with Instantiate for every slot created here. buildSlot, researchSlot,
    /// trainSlot and wallTrainSlot are created lazily on first use and then reused by later calls.
    /// </summary>
    public ProgressSlot progressSlot ;
    public ProgressSlot buildSlot ;
    public ProgressSlot researchSlot ;
    public ProgressSlot trainSlot ;
    public ProgressSlot wallTrainSlot ;
    /// <summary>
    /// Loops in this class index marchSlots from 0 to 10 and wildernessSlots from 0 to 9 with no
    /// length check, so the arrays need at least 11 and 10 entries.
    /// </summary>
    public ProgressSlot[] marchSlots ;
    public ProgressSlot[] wildernessSlots ;
    /// <summary>
    /// The building list holds both the building slot and the research slot (see AddBuildProgress
    /// and addBuildProgress).
    /// </summary>
    public ProgressList buidingList ;
    public ProgressList trainList ;
    public ProgressList marchList ;
    public ProgressList exploreList ;
    public Label topBg;

    /// <summary>
    /// chatText is the clickable backdrop of the bottom chat bar; the two text and icon pairs show
    /// the first two messages from the chat menu and are refreshed in Update.
    /// </summary>
    public SimpleButton chatText;
    public Label chatText1 ;
    public Label chatText2 ;
    public Label chatIcon1 ;
    public Label chatIcon2 ;
    public Label money ;
    public Label gemIcon ;
    public Texture2D TextureGlobal;
    public Texture2D TextureAlliance;
    public Texture2D TextureWhisper;

    /// <summary>
    /// These buttons go into chromBtnsScroll in Init, in the order they are added there, not the
    /// order declared here.
    /// </summary>
    public ChromeButtonObj chromBtnQuest;
    public ChromeButtonObj chromBtnMail;
    public ChromeButtonObj chromBtnGamble;
    public ChromeButtonObj chromBtnAlliance;
    public ChromeButtonObj chromBtnShop;
    public ChromeButtonObj chromBtnSetting;
    public ChromeButtonObj chromBtnResearch;
    public ChromeButtonObj chromBtnTrain;
    public ChromeButtonObj chromBtnLeaderBoard;
    public ChromeButtonObj chromBtnShare;
    public ScrollView chromBtnsScroll;

    /// <summary>
    /// Placeholder rows added to an empty list so it is not blank. While one is visible it counts
    /// as a list item, which Update subtracts from the tab badge.
    /// </summary>
    public ShortcutSlot trainShortcut;
    public ShortcutSlot researchShortcut;
    public ShortcutSlot tileShortcut;

    public Label userName ;
    public Label might ;
    public Label crown ;
    public Label food ;
    public Label gold ;
    public Label lumber ;
    public Label stone ;
    public Label steel ;

    public Label citycoord ;
    public Label cityName ;
    public Label time ;

    public PercentBar xpBar ;

    public Label cityBack;
    public Label l_city ;
    public Label citiesNoteBack;
    public Label citiesNote;

    /// <summary>
    /// curProgressList is the list in the display slot. nexProgressList is the list waiting to be
    /// shown once the current one finishes hiding, or null when a click only toggles the current
    /// list.
    /// </summary>
    private ProgressList curProgressList ;
    private ProgressList nexProgressList ;

    /// <summary>
    /// Notice type passed to Payment when the gem button is pressed. Init starts it at 8 and raises
    /// it to 1, 2 or 3 when that activity is flagged isTop; Update drops it back to another running
    /// offer or to 8 when the noticed offer expires.
    /// </summary>
    public int topOfferType ;

    /// <summary>
    /// While isChangeProgressList is true the tab handlers ignore clicks. The counter accumulates
    /// Time.deltaTime after the hide animation ends and the swap happens once it passes the 0.2
    /// gap.
    /// </summary>
    private bool isChangeProgressList = false;
    private float changeProgressListCounter = 0;
    private float changeProgressListGap = 0.2f;
    public Label resourceBg ;
    public ComposedUIObj resourceCom ;
    /// <summary>
    /// Together with bHightlight, drives the one-second flashing of the city background while a new
    /// city level is reachable.
    /// </summary>
    private float flashTime ;
    private bool bHightlight ;
    private long goldBase;
    private long foodBase;
    private long lumberBase;
    private long ironBase;
    private long stoneBase;
    private float foodPro;
    private float lumberPro;
    private float ironPro;
    private float stonePro;
    private float tax;
    public NotifyBug trainNote;
    public NotifyBug buildNote;
    public NotifyBug marchNote;
    public NotifyBug exploreNote;
    private bool isPlayQuestAnimation = false;
    /// <summary>
    /// Count from the previous setQuestTipForMainchrom call; the animation plays only when the new
    /// count is higher.
    /// </summary>
    private int lastFinishedQuestNum = 0;

    /// <summary>
    /// Unread mail count seen in the previous Update; a rise plays the new-message sound.
    /// </summary>
    private int mailCnt = 0;

    private bool hasBeginnerOffer;

    public LoadingLabel  waitingLabel ;

    public GemsAnimation gemsAnimation;

    public Label noticeRow;
    public Label noticeIcon;
    public Button noticeButton;
    /// <summary>
    /// Urgent notice currently in the notice bar. Update compares SaleId so the bar is rebuilt only
    /// when a different notice arrives.
    /// </summary>
    private Notice noticeUrgent;
    private saleNotice saleItem;

    /// <summary>
    /// Offer data built in Init from the seed and passed unchanged as the parameter of the
    /// "BeginnerOffer" menu: offer1 for t1/t2, offer2 for t3.
    /// </summary>
    public Hashtable offer1;
    public Hashtable offer2;
    /// <summary>
    /// Which of t1 or t2 is running; stays 8 when neither was found. OpenBeginnerOffer passes it as
    /// the notice type.
    /// </summary>
    public int curSlot1Offer = 8;
    /// <summary>
    /// Chosen per scene in SetView; priv_drawMask draws nothing until SetView has set it.
    /// </summary>
    Texture g_fullScreenMask;
    public Texture2D redBackground;
    public Texture2D blueBackground;

    private float m_logicWidth = 640;
    private float m_logicHeight = 960;
    private long m_endTime = 0;//0表示无wheelGame

    /// <summary>
    /// Unixtime of the last chat-bar refresh. Update refreshes at most once per
    /// g_updateChatInterval of GameMain.unixtime; starting at 0 makes the first Update refresh.
    /// </summary>
    private long g_countForChattext = 0;
    private long g_curTime = 0;
    private int g_updateChatInterval = 1;

    ////////////////////////////////////////////////////////
    #region main chrome layout
    [System.Serializable]
    private class MaxSizeChangedValue
    {
        public UISize uiSize;
        public uint uiLowMax;
        public uint uiHighMax;

        public MaxSizeChangedValue(UISize inUISize, uint inUILowMax, uint inUIHighMax)
        {
            uiSize = inUISize;
            uiLowMax = inUILowMax;
            uiHighMax = inUIHighMax;
        }
    }

    /// <summary>
    /// Root grid loaded from the "MainChrome" layout. Its cell (0,0) holds the top bar or the
    /// coordinate bar and cell (0,1) the matching body panel, swapped by
    /// priv_testIsNeedChangeMainLayout.
    /// </summary>
    UILayout.Grid m_layOutMain = null;
    /// <summary>
    /// m_needResort asks priv_resetLayout to reorder and resize; m_needRevisite asks
    /// priv_drawLayout to recapture the element tree before drawing.
    /// </summary>
    bool m_needResort = false;
    bool m_needRevisite = true;
    List<IUIElement> m_uiElement = null;
    UIElementMgr m_uiElementMgr = new UIElementMgr();

    /// <summary>
    /// Frames swapped into the root grid per scene. m_bodyFrame points at whichever body element is
    /// active and is exposed through BodyElement.
    /// </summary>
    UIFrame m_coordUI = null;
    UIFrame m_bodyPanelInWorld = null;
    UIFrame m_bodyPanelInCityAndField = null;
    IUIElement m_bodyFrameInWorld = null;
    IUIElement m_bodyFrameCityAndField = null;
    IUIElement m_bodyFrame = null;
    UIFrame m_topBar = null;
    UILayout.Grid m_middelFrame = null;

    /// <summary>
    /// priv_testIsNeedChangeMainLayout compares the scene against this value. While the scene stays
    /// at city level the XML layout is kept as loaded; the first frame in world or field view
    /// triggers a swap.
    /// </summary>
    int m_lastGameViewType = GameMain.CITY_SCENCE_LEVEL;//将当前自由城市视图当做初始值是因为该视图与世界视图的布局更加不同

    #endregion

    /// <summary>
    /// One-time setup of the whole chrome. It assigns click handlers, sizes lists and shortcuts for
    /// the resolution and reads the seed to show the t1/t2 and t3 offers. It then pins badges,
    /// fills the chrome scroll and builds the layout last, because the layout code reads buffObj,
    /// coordinateBar, waitingLabel and curProgressList, which must already be set up.
    /// </summary>
    public override void Init ()
    {
        TextureMgr tm = TextureMgr.instance ();

        // Default notice type. The offer checks below may replace it with 1, 2 or 3.
        topOfferType = 8;

        topBg.alphaEnable = true;
        topBg.tile = tm.BackgroundSpt ().GetTile ("chrome_butter_bg");

        topBg.useTile = true;

        labelOfferTimer.mystyle.normal.background = tm.LoadTexture ("chrome_icon_Countdown", TextureType.BACKGROUND);

        coordinateBar.Init() ;
        chromBtnsScroll.Init();
        m_scale = 1.0f;

        btnBuildQueue.OnClick = ClickBuildQueue ;
        btnTrain.OnClick = ClickTrainQueue ;
        btnMarch.OnClick = ClickMarchQueue ;
        btnExplore.OnClick = ClickExploreQueue ;

        // Must be set before priv_initLayout, which reads this list's rect for the progress view
        // width. The building tab is the default, matching the selected texture on btnBuildQueue
        // below.
        curProgressList = buidingList ;

        btnBuildQueue.mystyle.normal.background = selectedBtnTexture ;

        btnEventCenter.OnClick =  reqEventCenter;
        btnEventCenter.SetVisible(false);

        btnSwitchView.OnClick = SwitchView;

        isPlayQuestAnimation = false;
        lastFinishedQuestNum = 0;

        hasBeginnerOffer = false;

        resourceCom.Init();

        chromBtnAlliance.OnClick = openAlliance;
        chromBtnGamble.OnClick = OpenGamble;
        chromBtnMail.OnClick = OpenEmail;
        chromBtnQuest.OnClick = OpenMission;
        chromBtnShop.OnClick = OpenShop;
        chromBtnResearch.OnClick = OpenAcademy;
        chromBtnTrain.OnClick = OpenBarrack;
        chromBtnSetting.OnClick = OpenSetting;
        chromBtnLeaderBoard.OnClick = OpenLeaderBoard;
        chromBtnShare.OnClick = OpenShare;

        btnRes.OnClick = OpenResourceMenu ;
        btnHome.OnClick = OpenPlayerInfo ;
        btnMoney.OnClick = OpenPayment ;
        btnChat.OnClick = OpenChat ;

        btnShowList.OnClick = ClickShowList ;
        btnWheelGame.OnClick = OpenWheelMenu;

        btnMoney.SetFont(FontSize.FS_normal, FontType.ENGLISH);

        buidingList.Init();
        // Each list reports removals to priv_onProgressListChanged, which only acts when the
        // reporting list is the one on screen.
        buidingList.OnProgressListRemove = priv_onProgressListChanged;

        trainList.Init();
        trainList.OnProgressListRemove = priv_onProgressListChanged;

        marchList.Init();
        marchList.OnProgressListRemove = priv_onProgressListChanged;

        exploreList.Init();
        exploreList.OnProgressListRemove = priv_onProgressListChanged;

        buffObj.Init();
        btnRoundTower.Init();
        btnRoundTower.OnClick = handleEventIcon;

        chatText1.Init();
        chatText2.Init();
        chatIcon1.Init();
        chatIcon2.Init();

        chatText.alpha = 0.8f;
        chatText.mystyle.normal.background = tm.LoadTexture("square_black", TextureType.BACKGROUND);
        chatText.OnClick = OpenChat;

        chatText1.txt = string.Empty;
        chatText2.txt = string.Empty;

        chatIcon1.mystyle.normal.background = null;
        chatIcon2.mystyle.normal.background = null;

        // On large resolutions only the widths are set and x and y stay 0; on small resolutions
        // the lists also get fixed positions at y 783. The width chosen here becomes the progress
        // view's target width in priv_unpdateCurProgressList.
        if (KBN._Global.IsLargeResolution())
        {
            waitingLabel.layout = new Rect(0, 0, 256, 256);
            marchList.rect = new Rect(0, 0, 933, 0);
            exploreList.rect = new Rect(0, 0, 865, 0);
            trainList.rect = new Rect(0, 0, 865, 0);
            buidingList.rect = new Rect(0, 0, 865, 0);

            researchShortcut.rect = new Rect(0, 0, 865, 67);
            tileShortcut.rect = new Rect(0, 0, 865, 67);
            trainShortcut.rect = new Rect(0, 0, 865, 67);

            trainShortcut.description.SetFont(FontSize.FS_std);
            trainShortcut.btnSelect.SetFont (FontSize.FS_Lg);
            researchShortcut.description.SetFont(FontSize.FS_std);
            researchShortcut.btnSelect.SetFont (FontSize.FS_Lg);
            tileShortcut.description.SetFont(FontSize.FS_std);
            tileShortcut.btnSelect.SetFont (FontSize.FS_Lg);
        }
        else
        {
            waitingLabel.layout = new Rect(0, 0, 128, 128);
            marchList.rect = new Rect(96, 783, 545, 0);
            exploreList.rect = new Rect(150, 783, 490, 0);
            trainList.rect = new Rect(150, 783, 490, 0);
            buidingList.rect = new Rect(150, 783, 490, 0);

            researchShortcut.rect = new Rect(0, 0, 490, 57);
            tileShortcut.rect = new Rect(0, 0, 490, 57);
            trainShortcut.rect = new Rect(0, 0, 490, 57);

            trainShortcut.description.SetFont(FontSize.FS_Sm);
            trainShortcut.btnSelect.SetFont(FontSize.FS_In);
            researchShortcut.description.SetFont(FontSize.FS_Sm);
            researchShortcut.btnSelect.SetFont(FontSize.FS_In);
            tileShortcut.description.SetFont(FontSize.FS_Sm);
            tileShortcut.btnSelect.SetFont(FontSize.FS_In);
        }
        // The layout must be set before this point; priv_initWorldMapHead later copies
        // waitingLabel.layout into its rect.
        waitingLabel.Init();

        Datas datas = Datas.instance ();
        btnMoney.Init();
        btnMarch.Init();
        btnExplore.Init();
        btnTrain.Init();
        btnBuildQueue.Init();

        btnMarch.txt = Datas.getArString ("Common.March");
        btnExplore.txt = Datas.getArString ("Common.Wilds");
        btnTrain.txt = Datas.getArString ("Common.Train");
        btnBuildQueue.txt = Datas.getArString ("Common.Building");

        HashObject _globalInfo = GameMain.instance().getSeed() ;

        btnBeginner.SetVisible(false);
        labelBeginnerTimer.SetVisible(false);

        btnBeginner.OnClick = OpenBeginnerOffer;
        btnUniversalOffer.OnClick = OpenUniversalOffer;

        // Checks t1 and then t2 and stops at the first running one, so only one beginner offer is
        // shown. Example: t1 with isRunning 0 and t2 with isRunning 1 gives curSlot1Offer 2 and
        // the "Beginners-Offer_buff2" texture.
        for (int i = 1; i <= 2; i ++)
        {
            //check if the beginner offer is running or not
            if (_globalInfo["activity"] != null && _globalInfo["activity"]["t"+i]!= null && Boo.Lang.Runtime.RuntimeServices.EqualityOperator(_globalInfo["activity"]["t"+i]["isRunning"].Value, 1))
            {
                curSlot1Offer = i;
                beginnerTimeEnd = _Global.INT64(_globalInfo["activity"]["t"+i]["endTime"]);

                var o = _globalInfo["activity"]["t"+i]["offer"] ;

                btnBeginner.SetVisible(true);
                btnBeginner.mystyle.normal.background = TextureMgr.instance().LoadTexture("Beginners-Offer_buff" + i.ToString(), TextureType.DECORATION);
                btnBeginner.mystyle.active.background = TextureMgr.instance().LoadTexture("Beginners-Offer_buff" + i.ToString(), TextureType.DECORATION);
                labelBeginnerTimer.SetVisible(true);
                labelBeginnerTimer.txt = string.Empty;

                // An isTop flag makes this slot the offer that OpenPayment announces.
                if (_Global.INT32(_globalInfo["activity"]["t"+i]["isTop"].Value) == 1)
                    topOfferType = i;

                // Copies the offer node into a flat table, renaming chestDesc to description and
                // chestWorth to worth; other keys keep their names.
                offer1 = new Boo.Lang.Hash {
                    {"description", o["chestDesc"].Value},//chestDesc
                    {"chestName", o["chestName"].Value},//chestName
                    {"offerName", o["offerName"].Value},
                    {"bannerDesc", o["bannerDesc"].Value},//bannerDesc
                    {"offerDesc", o["offerDesc"].Value},
                    {"worth", o["chestWorth"].Value},//chestWorth
                    {"pricePointDesc", o["pricePointDesc"].Value},
                    {"buyDirect", o["buyDirect"].Value},//buyDirect
                    {"pricePoint", o["pricePoint"].Value}
                };

                // bluelight should be ignored if beginner offer is on
                btnBlueLight.SetVisible(false);
                hasBeginnerOffer = true;
                break;
            }
        }

        //check if the universal offer is running or not
        btnBlueLight.SetVisible(false);

        // t3 is checked on its own, independent of t1/t2. btnBlueLight was hidden just above
        // regardless, and Update decides its visibility later.
        if (_globalInfo["activity"] != null && _globalInfo["activity"]["t3"]!= null && Boo.Lang.Runtime.RuntimeServices.EqualityOperator(_globalInfo["activity"]["t3"]["isRunning"].Value, 1))
        {
            OfferTimeEnd = _Global.INT64(_globalInfo["activity"]["t3"]["endTime"]);

            var p = _globalInfo["activity"]["t3"]["offer"] ;

            btnUniversalOffer.SetVisible(true);
            labelOfferTimer.SetVisible(true);
            labelOfferTimer.txt = string.Empty;

            if (_Global.INT32(_globalInfo["activity"]["t3"]["isTop"].Value) == 1)
                topOfferType = 3;

            // Same key mapping as offer1, taken from the t3 offer node.
            offer2 = new Boo.Lang.Hash {
                            {"description", p["chestDesc"].Value},//chestDesc
                            {"chestName", p["chestName"].Value},//chestName
                            {"offerName", p["offerName"].Value},
                            {"bannerDesc", p["bannerDesc"].Value},//bannerDesc
                            {"offerDesc", p["offerDesc"].Value},
                            {"worth", p["chestWorth"].Value},//chestWorth
                            {"pricePointDesc", p["pricePointDesc"].Value},
                            {"buyDirect", p["buyDirect"].Value},//buyDirect
                            {"pricePoint", p["pricePoint"].Value}
                        };
        }
        else
        {
            btnUniversalOffer.SetVisible(false);
            labelOfferTimer.SetVisible(false);
        }

        btnBlueLight.OnClick = OpenBlueLight;


        // Pins each badge to the right edge of its tab: x = button xMax − badge width. A button
        // ending at 200 with a 30-wide badge puts the badge at x 170.
        buildNote.rect.x = btnBuildQueue.rect.xMax - buildNote.rect.width ;
        marchNote.rect.x = btnMarch.rect.xMax - marchNote.rect.width ;
        exploreNote.rect.x = btnExplore.rect.xMax - exploreNote.rect.width;
        trainNote.rect.x = btnTrain.rect.xMax - trainNote.rect.width ;

        // The shortcut buttons reuse the chrome handlers: research opens the academy, tiles open
        // the castle menu and train opens the barracks.
        researchShortcut.Init();
        researchShortcut.description.txt = Datas.getArString ("Common.StartResearch");
        researchShortcut.btnSelect.txt = Datas.getArString ("Common.BtnNow");
        researchShortcut.btnSelect.OnClick = OpenAcademy;

        tileShortcut.Init();
        tileShortcut.description.txt = Datas.getArString ("Common.NoWildRecovering");
        tileShortcut.btnSelect.txt = Datas.getArString ("Common.ManageButton");
        tileShortcut.btnSelect.OnClick = OpenTileManager;

        trainShortcut.Init() ;
        trainShortcut.description.txt = Datas.getArString ("Common.StartTrain");
        trainShortcut.btnSelect.txt = Datas.getArString ("Common.BtnNow");
        trainShortcut.btnSelect.OnClick = OpenBarrack;

        money.txt = string.Empty;
        userName.txt = string.Empty;
        citycoord.txt = string.Empty;
        cityName.txt = string.Empty;
        time.txt = string.Empty;

        researchShortcut.SetVisible(false);
        trainShortcut.SetVisible(false);
        tileShortcut.SetVisible(false);

        // Overwrites any topBar assigned before Init with the "tool bar_bottom" tile.
        topBar = TextureMgr.instance ().BackgroundSpt ().GetTile ("tool bar_bottom");
        btnCities.OnClick = OpenCities;

        // The bar maximum is nextlvlxp + 1, which keeps it above zero when nextlvlxp is 0.
        // Example: xp 50 and nextlvlxp 99 give 50 of 100.
        float maxMight = _Global.INT32(_globalInfo["xp"]["nextlvlxp"]) + 1;
        xpBar.Init((float)_Global.INT32(_globalInfo["xp"]["xp"]), maxMight);

        cityBack.useTile = true;
        cityBack.drawTileByGraphics = true;
        cityBack.Sprite = TextureMgr.instance().ElseIconSpt();
        cityBack.TileName = string.Empty;
        citiesNoteBack.useTile = true;
        citiesNoteBack.drawTileByGraphics = true;
        citiesNoteBack.Sprite = TextureMgr.instance().ElseIconSpt();
        // The warning texture is drawn at half size and centred in citiesNoteBack: x = back.x +
        // (back.width − texWidth/2)/2. A back at x 10 and 60 wide with a 40-wide texture gives a
        // 20-wide badge at x 30.
        if(CityQueue.instance().NotifyAttack) {
            citiesNoteBack.TileName = "Multi_city_icon";
            citiesNote.Background = TextureMgr.instance().LoadTexture("Warning", TextureType.DECORATION);
            int x = (int)(citiesNoteBack.Region.x + (citiesNoteBack.Region.width-citiesNote.Background.width/2)/2);
            int y = (int)(citiesNoteBack.Region.y + (citiesNoteBack.Region.height-citiesNote.Background.height/2)/2);
            int w = citiesNote.Background.width/2;
            int h = citiesNote.Background.height/2;
            citiesNote.Region = new Rect(x, y, w, h);
        } else {
            citiesNote.SetVisible(false);
            citiesNoteBack.SetVisible(false);
        }

        chromBtnQuest.Init();
        chromBtnMail.Init();
        chromBtnGamble.Init();
        chromBtnAlliance.Init();
        chromBtnShop.Init();
        chromBtnLeaderBoard.Init();
        chromBtnResearch.Init();
        chromBtnSetting.Init();
        chromBtnShare.Init();
        chromBtnTrain.Init();

        // Clearing first keeps a repeated Init from adding the buttons twice. The add order below
        // is the on-screen order, and later spacing math uses the resulting count of ten.
        chromBtnsScroll.clearUIObject();
        chromBtnsScroll.Init();
        chromBtnsScroll.addUIObject(chromBtnShop);
        chromBtnsScroll.addUIObject(chromBtnQuest);
        chromBtnsScroll.addUIObject(chromBtnAlliance);
        chromBtnsScroll.addUIObject(chromBtnMail);
        chromBtnsScroll.addUIObject(chromBtnGamble);
        chromBtnsScroll.addUIObject(chromBtnTrain);
        chromBtnsScroll.addUIObject(chromBtnResearch);
        chromBtnsScroll.addUIObject(chromBtnLeaderBoard);
        chromBtnsScroll.addUIObject(chromBtnSetting);
        chromBtnsScroll.addUIObject(chromBtnShare);

        // Each button gets an icon tile name, a localized title and a starting badge count of 0;
        // Update later replaces the quest and mail counts.
        chromBtnQuest.setData(new Boo.Lang.Hash {{"icon", "button_icon_quests"}, {"txt", Datas.getArString("MainChrome.QuestsTab_Title")},{"num", 0}});
        chromBtnMail.setData(new Boo.Lang.Hash { { "icon", "button_icon_Mail" }, { "txt", Datas.getArString("MainChrome.MessagesTab_Title") }, { "num", 0 } });
        chromBtnGamble.setData(new Boo.Lang.Hash { { "icon", "button_icon_item" }, { "txt", Datas.getArString("Common.Gamble") }, { "num", 0 } });
        chromBtnAlliance.setData(new Boo.Lang.Hash { { "icon", "button_icon_Allise" }, { "txt", Datas.getArString("MainChrome.AllianceTab_Title") }, { "num", 0 } });
        chromBtnShop.setData(new Boo.Lang.Hash { { "icon", "button_icon_shop" }, { "txt", Datas.getArString("Common.Inventory") }, { "num", 0 } });
        chromBtnTrain.setData(new Boo.Lang.Hash { { "icon", "button_icon_train" }, { "txt", Datas.getArString("Common.Train") }, { "num", 0 } });
        chromBtnResearch.setData(new Boo.Lang.Hash { { "icon", "button_icon_research" }, { "txt", Datas.getArString("Common.Research") }, { "num", 0 } });
        chromBtnLeaderBoard.setData(new Boo.Lang.Hash { { "icon", "button_icon_leaderboard" }, { "txt", Datas.getArString("Common.Rank") }, { "num", 0 } });
        chromBtnSetting.setData(new Boo.Lang.Hash { { "icon", "button_icon_setting" }, { "txt", Datas.getArString("Common.Settings_Title") }, { "num", 0 } });
        chromBtnShare.setData(new Boo.Lang.Hash { { "icon", "button_icon_share" }, { "txt", Datas.getArString("Common.Share") }, { "num", 0 } });
        // Same icon choice as setSeniorGambleState(true), applied once at start.
        if(Gamble.getInstance().HasActivity)
            chromBtnGamble.setPicture("button_icon_item2");
        // The seed flag is compared with the string "true"; a match gives the gamble button a
        // badge of 1.
        if (_globalInfo["hasFreePlay"] != null && Boo.Lang.Runtime.RuntimeServices.EqualityOperator(_globalInfo["hasFreePlay"].Value, "true"))
        {
            chromBtnGamble.SetCnt(1);
        }
        else
        {
            chromBtnGamble.SetCnt(0);
        }

        // Real gems select the green button textures, otherwise blue (see SetBtnMoneyStyle).
        SetBtnMoneyStyle(Payment.instance().IsDisplayRealGems());
        btnRoundTower.SetDisabled(false);
        buffObj.SetDisabled(false);
        noticeUrgent = null;
        saleItem = null;
        noticeIcon.useTile = true;
        // The tile starts from GetTile(null); Update renames it to the urgent notice's image when
        // a notice arrives.
        noticeIcon.tile = TextureMgr.instance().GeneralSpt().GetTile(null);
        // Hides the notice bar, then opens NoticePopup only if the notice list has entries,
        // zooming from the button centre converted to logic coordinates. Buff and round-tower
        // icons are re-enabled either way.
        noticeButton.OnClick = delegate(){
            priv_changeNoticeStage(false);
            var notices = ChatNotices.instance().GetNoticesList();
            if (notices != null && notices.length > 0)
                MenuMgr.instance.PushMenu("NoticePopup", null, "trans_zoomComp", priv_screenPosToLogicPos(noticeButton.rect.center));
            buffObj.SetDisabled(false);
            btnRoundTower.SetDisabled(false);
        };

        // Runs before the layout exists; priv_initLayout sets the same re-sort flag again anyway.
        updateSalesIcon();
        priv_initLayout();
    }

    /// <summary>
    /// Seconds left in the wheel game, never negative: an end time of 1000 at unixtime 940 gives
    /// 60, and an end time of 0 gives 0.
    /// </summary>
    public virtual int WheelGameLeftTotalSecond {
        get {
            return m_endTime > GameMain.unixtime() ? ((int)(m_endTime - GameMain.unixtime())) : 0;
        }
    }

    public virtual ProgressList myCurProgressList {
        get {
            return curProgressList;
        }
    }

    /// <summary>
    /// Hides the icon first, which also zeroes m_endTime, and shows it again only for a node whose
    /// endtime is still in the future. A null node or an expired endtime leaves the icon hidden and
    /// the countdown at 0.
    /// </summary>
    public virtual void SetWheelGameInfo(HashObject wheelGameNode) {
        priv_setWheelGameIcon(-1);
        if(wheelGameNode == null)
            m_endTime = 0;
        else {
            long endTime = _Global.parseTime(wheelGameNode["endtime"]);
            if(endTime > GameMain.unixtime()) {
                // backcolor is used only when it starts with '#'; the rest goes to ARGB, so
                // "#FF8800" passes "FF8800".
                if(wheelGameNode["backcolor"] != null) {
                    string hex = wheelGameNode["backcolor"].Value as string;
                    if(hex.Substring (0, 1) == "#")
                        WheelGameMenu.SetBackgroundColor(_Global.ARGB(hex.Substring (1, hex.Length - 1)));
                }
                int _wheelId = _Global.INT32(wheelGameNode["wheelid"]);
                m_endTime = endTime;
                priv_setWheelGameIcon(_wheelId);
            } else {
                priv_setWheelGameIcon(-1);
            }
        }
    }

    /// <summary>
    /// The wheel id becomes the button's clickParam, so OpenWheelMenu receives it. Any negative id
    /// hides the button and label and clears the end time, which makes WheelGameLeftTotalSecond
    /// return 0.
    /// </summary>
    private void priv_setWheelGameIcon(int wheelId) {
        btnWheelGame.clickParam = wheelId;
        if(wheelId >= 0) {
            btnWheelGame.SetVisible(true);
            lbWheelGameLessTime.SetVisible(true);
        }
        else {
            btnWheelGame.SetVisible(false);
            lbWheelGameLessTime.SetVisible(false);
            m_endTime = 0;
        }
    }

    /// <summary>
    /// Called every Update, but only works while the countdown label is visible. When the time
    /// reaches zero it hides the icon through priv_setWheelGameIcon(-1); otherwise it shows the
    /// short formatted time.
    /// </summary>
    private void priv_updateWheelGameTimeLeft() {
        if(!lbWheelGameLessTime.isVisible())
            return;
        int lessTime = WheelGameLeftTotalSecond;
        if(lessTime <= 0)
            priv_setWheelGameIcon(-1);
        else {
            string tm = _Global.timeFormatShortStrEx(lessTime, false);
            lbWheelGameLessTime.txt = tm;
        }
    }

    /// <summary>
    /// Round-tower click: if the current city has a museum, opens the museum menu at toolbar index
    /// 2 with that building's info; otherwise shows the build-museum message.
    /// </summary>
    void handleEventIcon(HashObject param)
    {
        int cityId = GameMain.instance().getCurCityId();
        if(Building.instance().hasBuildingbyType(cityId, Constant.Building.MUSEUM))
        {
            int pos = Building.instance().getPositionForType(Constant.Building.MUSEUM);
            Building.BuildingInfo bInfo = Building.instance().buildingInfo(pos, Constant.Building.MUSEUM);
            HashObject _param = new HashObject(new Boo.Lang.Hash {{"toolbarIndex", 2},{"infor", bInfo }});
            MenuMgr.instance.PushMenu("MuseumBuilding", _param);
        }
        else
        {
            ErrorMgr.instance().PushError("",Datas.getArString("MessagesModal.BuildMuseum"));
        }
    }

    /// <summary>
    /// Runs when a slot is removed from any list and ignores lists that are not on screen. For the
    /// march list the arrow turns up once it is empty and down otherwise; the other lists always
    /// get the down arrow. A re-sort is requested so the layout follows the changed list.
    /// </summary>
    void priv_onProgressListChanged(ProgressList progressList) {
        if(curProgressList == progressList) {
            curProgressList.ShowAll();
            if(curProgressList == marchList) {
                if(curProgressList.GetItemsCnt() == 0)
                    btnShowList.image = upTexture;
                else
                    btnShowList.image = downBtnTexture;
            }
            else
                btnShowList.image = downBtnTexture;
            m_needResort = true;
        }
    }

    public virtual void SetBtnMoneyStyle(bool isReal) {
        if(!isReal) {
            btnMoney.mystyle.normal.background = TextureMgr.instance().LoadTexture("button_gem_60_blue_normal", TextureType.BUTTON);
            btnMoney.mystyle.active.background = TextureMgr.instance().LoadTexture("button_gem_60_blue_down", TextureType.BUTTON);
        }
        else {
            btnMoney.mystyle.normal.background = TextureMgr.instance().LoadTexture("button_gem_60_green_normal", TextureType.BUTTON);
            btnMoney.mystyle.active.background = TextureMgr.instance().LoadTexture("button_gem_60_green_down", TextureType.BUTTON);
        }
    }

    void OpenCities(object param)
    {
        MenuMgr.instance.PushMenu("Cities", null, "trans_zoomComp", priv_screenPosToLogicPos(btnCities.rect.center));
    }

    /// <summary>
    /// getPositionForType gives -1 when the city has no barracks, which shows a warning. Otherwise
    /// the barracks opens and, if the BarrackMenu is found, its title tab 1 is selected.
    /// </summary>
    void OpenBarrack(object param)
    {
        int pos = Building.instance().getPositionForType(Constant.Building.BARRACKS);
        if(pos == -1) {
            var msg = Datas.getArString("MainChrome.trainWarning");
            ErrorMgr.instance().PushError("",msg);
        } else {
            Building.instance().openStandardBuilding(Constant.Building.BARRACKS, pos);
            BarrackMenu bm = MenuMgr.getInstance().getMenu("BarrackMenu")as BarrackMenu;
            if(bm) {
                bm.titleTab.SelectTab(1);
            }
        }
    }

    void OpenResourceMenu()
    {
        MenuMgr.instance.PushMenu("ResourceMenu", null);
    }

    void OpenPlayerInfo(object param)
    {
        MenuMgr.instance.PushMenu("PlayerInfo", null);
    }

    void OpenSetting()
    {
        MenuMgr.instance.PushMenu("PlayerSetting", null, "trans_pop");
    }

    public virtual void OpenShare () {
        MenuMgr.instance.PushMenu ("ShareMenu", null);
    }

    /// <summary>
    /// Same pattern as OpenBarrack for the academy: -1 shows the research warning, otherwise the
    /// academy opens with toolbar index 1.
    /// </summary>
    void OpenAcademy(object param)
    {
        int pos = Building.instance().getPositionForType(Constant.Building.ACADEMY);
        if (pos == -1)
        {
            var msg = Datas.getArString("MainChrome.researchWarning");
            ErrorMgr.instance().PushError("",msg);
        }
        else
        {
            Building.instance().openStandardBuilding(Constant.Building.ACADEMY, pos);
            AcademyBuilding ab = MenuMgr.getInstance().getMenu("AcademyBuilding")as AcademyBuilding;
            if(ab != null) ab.toolBar.selectedIndex = 1;
        }
    }

    /// <summary>
    /// Opens the castle menu at toolbar index 2 with the palace at position 0.
    /// </summary>
    void OpenTileManager(object param)
    {
        int cityId = GameMain.instance().getCurCityId();
        var bInfo = Building.instance().buildingInfo(0, Constant.Building.PALACE);
        HashObject _param = new HashObject(new Boo.Lang.Hash {{"toolbarIndex", 2},{"infor", bInfo }});
        MenuMgr.instance.PushMenu("NewCastleMenu", _param);
    }
    void OpenEmail()
    {
        MenuMgr.instance.PushMenu("EmailMenu", new Boo.Lang.Hash());
    }

    /// <summary>
    /// Shared pattern of the four Click*Queue handlers. Clicks are ignored while a switch is
    /// running. A different tab hides the current list, records the target and repaints the tab
    /// backgrounds; the same tab toggles show or hide through ChangeQueueState.
    /// UpdateProgressListAnimation completes the switch and clears isChangeProgressList.
    /// </summary>
    public virtual void ClickBuildQueue(object param)
    {
        // In world view any open tile info popup is closed first.
        if (GameMain.instance().getScenceLevel() == GameMain.WORLD_SCENCE_LEVEL)
            GameMain.instance().hideTileInfoPopup();

        if (!isChangeProgressList)
        {
            isChangeProgressList = true;
            if (curProgressList != null && curProgressList != buidingList)
            {
                nexProgressList = buidingList ;

                curProgressList.hideAllWithAnimation() ;
                btnBuildQueue.mystyle.normal.background = selectedBtnTexture ;
                btnTrain.mystyle.normal.background = normalBtnTexture ;
                btnMarch.mystyle.normal.background = normalBtnTexture ;
                btnExplore.mystyle.normal.background = normalBtnTexture ;

                // The arrow points up while the old list is hiding.
                CheckQueueState(true) ;
            }
            else if (curProgressList != null && curProgressList == buidingList)
            {
                // With no target, UpdateProgressListAnimation clears the switching flag once the
                // toggle animation finishes.
                nexProgressList = null ;
                ChangeQueueState() ;
            }
        }
    }
    /// <summary>
    /// Toggles the list on screen. An empty list only gets the up arrow with no animation. A shown
    /// list hides with the up arrow, and a hidden list shows with the down arrow.
    /// </summary>
    public virtual void ChangeQueueState()
    {
            if (curProgressList == null)
            return ;

            if (curProgressList.GetItemsCnt() == 0)
            {
                btnShowList.image = upTexture ;
            }
            else
            {
                if (!curProgressList.IsHide()) {
                    btnShowList.image = upTexture ;
                    curProgressList.hideAllWithAnimation() ;
                }
                else {
                    btnShowList.image = downBtnTexture ;
                    curProgressList.showAllWithAnimation() ;
                }
            }
    }

    /// <summary>
    /// Called after a slot is added: the arrow turns down only if that list is the one on screen.
    /// </summary>
    public virtual void CheckQueueStateAfterAdd(ProgressList progressList)
    {
        if (curProgressList == null)
        return ;
        if (curProgressList == progressList)
        {
            btnShowList.image = downBtnTexture ;
        }
    }

    /// <summary>
    /// An empty list always shows the up arrow. Otherwise the arrow is up when hiding and down when
    /// showing.
    /// </summary>
    public virtual void CheckQueueState(bool isHideProgressList)
    {
        if (curProgressList == null)
        return ;
        if (curProgressList.GetItemsCnt() == 0)
        {
            btnShowList.image = upTexture ;
        }
        else
        {
            if (isHideProgressList) btnShowList.image = upTexture ;
            else btnShowList.image = downBtnTexture ;
        }
    }

    /// <summary>
    /// Same flow as ClickBuildQueue for the march list, testing curProgressList through its bool
    /// conversion instead of != null.
    /// </summary>
    public virtual void ClickMarchQueue(object param)
    {
        if (GameMain.instance().getScenceLevel() == GameMain.WORLD_SCENCE_LEVEL)
            GameMain.instance().hideTileInfoPopup();

        if (!isChangeProgressList)
        {
            isChangeProgressList = true;
            if (curProgressList && curProgressList != marchList)
            {
                nexProgressList = marchList ;

                curProgressList.hideAllWithAnimation() ;
                btnBuildQueue.mystyle.normal.background = normalBtnTexture ;
                btnTrain.mystyle.normal.background = normalBtnTexture ;
                btnMarch.mystyle.normal.background = selectedBtnTexture ;
                btnExplore.mystyle.normal.background = normalBtnTexture ;

                CheckQueueState(true) ;
            }
            else if (curProgressList && curProgressList == marchList)
            {
                nexProgressList = null ;
                ChangeQueueState() ;
            }
        }
    }
    /// <summary>
    /// Same flow for the explore list; AddConqueredWild also calls it to bring this tab forward.
    /// </summary>
    public virtual void ClickExploreQueue(object param)
    {
        if (GameMain.instance().getScenceLevel() == GameMain.WORLD_SCENCE_LEVEL)
            GameMain.instance().hideTileInfoPopup();

        if (!isChangeProgressList)
        {
            isChangeProgressList = true;
            if (curProgressList && curProgressList != exploreList)
            {
                nexProgressList = exploreList ;

                curProgressList.hideAllWithAnimation() ;
                btnBuildQueue.mystyle.normal.background = normalBtnTexture ;
                btnTrain.mystyle.normal.background = normalBtnTexture ;
                btnMarch.mystyle.normal.background = normalBtnTexture ;
                btnExplore.mystyle.normal.background = selectedBtnTexture;

                CheckQueueState(true) ;
            }
            else if (curProgressList && curProgressList == exploreList)
            {
                nexProgressList = null ;
                ChangeQueueState() ;
            }
        }
    }

    /// <summary>
    /// Same flow for the train list.
    /// </summary>
    public virtual void ClickTrainQueue(object param)
    {
        if (GameMain.instance().getScenceLevel() == GameMain.WORLD_SCENCE_LEVEL)
            GameMain.instance().hideTileInfoPopup();

        if (!isChangeProgressList)
        {
            isChangeProgressList = true;
            if (curProgressList != null && curProgressList != trainList)
            {
                nexProgressList = trainList ;

                curProgressList.hideAllWithAnimation() ;
                btnBuildQueue.mystyle.normal.background = normalBtnTexture ;
                btnTrain.mystyle.normal.background = selectedBtnTexture ;
                btnMarch.mystyle.normal.background = normalBtnTexture ;
                btnExplore.mystyle.normal.background = normalBtnTexture ;

                CheckQueueState(true) ;
            }
            else if (curProgressList != null && curProgressList == trainList)
            {
                nexProgressList = null ;
                ChangeQueueState() ;
            }
        }
    }
    /// <summary>
    /// The arrow button does nothing when the list on screen has no items. Otherwise it starts a
    /// toggle with no target, like clicking the active tab.
    /// </summary>
    public virtual void ClickShowList(object param)
    {
        if (GameMain.instance().getScenceLevel() == GameMain.WORLD_SCENCE_LEVEL)
            GameMain.instance().hideTileInfoPopup();

        if (curProgressList.GetItemsCnt() == 0)	return	;
        isChangeProgressList = true ;
        nexProgressList = null ;
        ChangeQueueState() ;
    }
    /// <summary>
    /// Hides all four lists without animation and sets the arrow up; curProgressList is left
    /// unchanged.
    /// </summary>
    public virtual void HideAllList()
    {
        buidingList.Hide();
        trainList.Hide();
        marchList.Hide();
        exploreList.Hide();
        btnShowList.image = upTexture;
    }

    /// <summary>
    /// Alliance chat, alliance requests and their answers share the alliance icon; the exception
    /// type and unknown types get no icon.
    /// </summary>
    public virtual Texture2D getTextureByType(string _type)
    {
        switch (_type)
        {
            case Constant.ChatType.CHAT_GLOBLE:
            return TextureGlobal;

            case Constant.ChatType.CHAT_WHISPER:
            return TextureWhisper;

            case Constant.ChatType.CHAT_ALLIANCE:
            return TextureAlliance;

            case Constant.ChatType.CHAT_ALCREQUEST:
            return TextureAlliance;

            case Constant.ChatType.CHAT_ALCRQANSWER:
            return TextureAlliance;

            case Constant.ChatType.CHAT_EXCEPTION:
            return null;

            default:
            return null;
        }
    }

    /// <summary>
    /// Per-frame refresh, skipped while invisible. It reads the seed each frame, so resources,
    /// player info, offer timers and badges follow server data without extra notifications. It ends
    /// with priv_resetLayout so this frame's visibility changes are laid out before drawing.
    /// </summary>
    public override void Update ()
    {
        if(!visible)
            return;

        HashObject _globalInfo = GameMain.instance().getSeed() ;

        money.txt = Payment.instance().DisplayGems + "";

        int cityId = GameMain.instance().getCurCityId() ;
        long curTime = GameMain.unixtime() ;

        buffObj.Update();
        UpdateProgressListAnimation();

        // update chat
        if((MenuMgr.instance.Chat as ChatMenu).whetherGetChat(false))
            (MenuMgr.instance.Chat as ChatMenu).getChat(true);

        if(gemsAnimation) gemsAnimation.Update();

        g_curTime = GameMain.unixtime();
        // With an interval of 1, the chat bar refreshes when at least one unixtime unit has passed
        // since the last refresh, even if the chat menu wants more frequent updates.
        if (g_curTime - g_countForChattext >= g_updateChatInterval)
        {
            g_countForChattext = g_curTime;

            // bottom chat bar
            if((MenuMgr.instance.Chat as ChatMenu).isNeedUpdateMes)
            {
                // Both lines are cleared first, so with one message the second line goes blank and
                // with none both do. The first two entries fill lines one and two, and the
                // exception type turns a line red.
                var startMeg  = (MenuMgr.instance.Chat as ChatMenu).generateMesForMainChrom() ;
                chatText1.txt = string.Empty ;
                chatText2.txt = string.Empty ;
                chatIcon1.mystyle.normal.background = null ;
                chatIcon2.mystyle.normal.background = null ;
                if (startMeg.length > 0)
                {
                    chatText1.txt = (startMeg[0] as Hashtable)["message"] as string;
                    chatIcon1.mystyle.normal.background = getTextureByType(((startMeg[0] as Hashtable)["type"]) + "");
                    if((startMeg[0]as Hashtable)["type"] as string == Constant.ChatType.CHAT_EXCEPTION)
                        chatText1.mystyle.normal.textColor = redColor ;
                    else
                        chatText1.mystyle.normal.textColor = blackColor;
                }

                if (startMeg.length > 1)
                {
                    chatText2.txt = (startMeg[1] as Hashtable)["message"] as string;
                    chatIcon2.mystyle.normal.background = getTextureByType(((startMeg[1] as Hashtable)["type"]) + "");
                    if((startMeg[1] as Hashtable)["type"] as string == Constant.ChatType.CHAT_EXCEPTION)
                        chatText2.mystyle.normal.textColor = redColor ;
                    else
                        chatText2.mystyle.normal.textColor = blackColor;
                }
            }
        }

        // Counts come from the current city and are shortened by NumSimlify before display.
        gold.txt = _Global.NumSimlify( Resource.instance().getCountForType(Constant.ResourceType.GOLD,cityId) ) ;
        food.txt = _Global.NumSimlify( Resource.instance().getCountForType(Constant.ResourceType.FOOD,cityId) );
        stone.txt = _Global.NumSimlify( Resource.instance().getCountForType(Constant.ResourceType.STONE,cityId) );
        steel.txt = _Global.NumSimlify( Resource.instance().getCountForType(Constant.ResourceType.IRON,cityId) );
        lumber.txt = _Global.NumSimlify( Resource.instance().getCountForType(Constant.ResourceType.LUMBER,cityId) );

        crown.txt = (_globalInfo["player"]["title"].Value) + "";
        might.txt = Datas.getArString("MainChrome.MightInfo_Title") + ":" + (_globalInfo["player"]["might"].Value);
        // The player name is read from players["u" + tvuid]["n"] in the seed.
        userName.txt = (_globalInfo["players"]["u"+Datas.instance().tvuid()]["n"].Value) + "";

        HashObject city = GameMain.instance().GetCityInfo(cityId);
        if (city != null)
        {
            // The city node's keys are _Global.ap plus 1, 2 and 3: the name and the two
            // coordinates, shown as "(x, y)".
            citycoord.txt = "(" + city[_Global.ap+2].Value + ", " + city[_Global.ap+3].Value + ")" ;
            cityName.txt = city[_Global.ap+1].Value + "" ;
            // A name wider than its label is cut by CalculateLength to fit the label width, with
            // "..." appended; the same is done for the user name below.
            if(cityName.GetWidth() > cityName.rect.width) {
                string s = KBN._Global.CalculateLength(cityName.txt, "...",null,cityName.mystyle, (int)cityName.rect.width);
                cityName.txt = s;
            }
        }

        if(userName.GetWidth() > userName.rect.width) {
            string s = KBN._Global.CalculateLength(userName.txt, "...",null,userName.mystyle, (int)userName.rect.width);
            userName.txt = s;
        }
        time.txt = _Global.HourTime24WithoutSecond(curTime) ;

        // All four lists update every frame, including the ones not on screen, so their counts
        // stay correct for the badges.
        buidingList.UpdateData() ;
        marchList.UpdateData() ;
        exploreList.UpdateData() ;
        trainList.UpdateData() ;

        int mails = Message.getInstance().MessageStatistics.UnreadCount;
        chromBtnMail.SetCnt(mails);
        // The sound plays only when the unread count rises; a drop just updates mailCnt.
        if(mailCnt < mails)
            SoundMgr.instance().PlayEffect("new_message", false);
        mailCnt = mails;

        chromBtnQuest.SetCnt(Quests.instance().GetQuestComp());

        // A visible shortcut sits in its list as an item, so it is subtracted from the badge.
        // Example: empty building queue with the research shortcut shown gives a count of 1 and a
        // badge of 0. The march list has no shortcut.
        buildNote.SetCnt((!researchShortcut.isVisible())?(buidingList.GetItemsCnt()):(buidingList.GetItemsCnt()-1)) ;
        marchNote.SetCnt (marchList.GetItemsCnt()) ;
        exploreNote.SetCnt((!tileShortcut.isVisible())?(exploreList.GetItemsCnt()):(exploreList.GetItemsCnt()-1)) ;
        trainNote.SetCnt((!trainShortcut.isVisible())?(trainList.GetItemsCnt()):(trainList.GetItemsCnt()-1)) ;
        // The research placeholder is added only when the city has an academy and FTEMgr reports
        // isFinished. Once added the list count becomes 1, so this branch adds it only while the
        // list is empty.
        if (buidingList.GetItemsCnt() == 0)
        {
            if (Building.instance().getCountForType(Constant.Building.ACADEMY, cityId) > 0 &&
                FTEMgr.getInstance().isFinished)
            {
                researchShortcut.SetVisible(true);
                buidingList.AddItem(researchShortcut);
            }

            if (curProgressList == buidingList)
                m_needResort = true;
        }

        // The train placeholder needs only a barracks in the current city.
        if (trainList.GetItemsCnt() == 0)
        {
            if (Building.instance().getCountForType(Constant.Building.BARRACKS, cityId) > 0)
            {
                trainShortcut.SetVisible(true);
                trainList.AddItem(trainShortcut);
            }

            if (curProgressList == trainList)
                m_needResort = true;
        }

        // The tile placeholder needs only FTEMgr.isFinished.
        if (exploreList.GetItemsCnt() == 0)
        {
            if (FTEMgr.getInstance().isFinished)
            {
                tileShortcut.SetVisible(true);
                exploreList.AddItem(tileShortcut);
            }

            if (curProgressList == exploreList)
                m_needResort = true;
        }

        // Rechecks t1 and t2 each frame as Init does. Expiry writes isRunning 0 back into the
        // seed, so later checks skip that slot. If the expired slot was the current notice type,
        // topOfferType moves to 3 when t3 still runs, otherwise to 8.
        bool noBeginnerOffer = true;
        for (int i = 1; i <= 2; i ++)
        {
            if (_globalInfo["activity"] != null && _globalInfo["activity"]["t" + i] != null && Boo.Lang.Runtime.RuntimeServices.EqualityOperator(_globalInfo["activity"]["t" + i]["isRunning"].Value, 1))
            {
                curSlot1Offer = i;
                beginnerTimeEnd = _Global.INT64(_globalInfo["activity"]["t" + i]["endTime"]);
                var b1 = (beginnerTimeEnd > curTime) ;
                btnBeginner.SetVisible(b1);
                labelBeginnerTimer.SetVisible(b1);
                // Remaining time of 259200 or more shows the localized "Common.Special" text;
                // below that the time is formatted, so 3600 remaining shows
                // timeFormatShortStr(3600).
                labelBeginnerTimer.txt = (((beginnerTimeEnd - curTime) >= 259200L) ? Datas.getArString ("Common.Special") : _Global.timeFormatShortStr(beginnerTimeEnd-curTime, false)) ;
                noBeginnerOffer = !b1;
                _globalInfo["activity"]["t" + i]["isRunning"].Value = b1 ? 1 : 0;
                if (!b1 && Payment.currentNoticeType == i)
                {
                    topOfferType = _globalInfo["activity"]["t3"] != null && _Global.INT32(_globalInfo["activity"]["t3"]["isRunning"]) == 1 ? 3 : 8;
                }
                break;
            }
        }

        // The blue-light icon can appear only when no beginner offer is showing, payingStatus is 2
        // and the blue-light data asks to show it.
        if (noBeginnerOffer)
        {
            btnBeginner.SetVisible(false);
            labelBeginnerTimer.SetVisible(false);
            btnBlueLight.SetVisible(_Global.INT32(_globalInfo["activity"]["payingStatus"]) == 2 && Payment.instance().blueLightData.showIcon);
        }
        else
        {
            btnBlueLight.SetVisible(false);
        }

        // Same expiry handling for t3. When t3 expires while it is the noticed type, topOfferType
        // moves to the first running t1/t2; if none runs, it is set to 8. Example: t2 running
        // gives 2.
        if (_globalInfo != null && _globalInfo["activity"] != null && _globalInfo["activity"]["t3"] != null && Boo.Lang.Runtime.RuntimeServices.EqualityOperator(_globalInfo["activity"]["t3"]["isRunning"].Value, 1))
        {
            OfferTimeEnd = _Global.INT64(_globalInfo["activity"]["t3"]["endTime"]);
            var b2 = (OfferTimeEnd > curTime) ;
            btnUniversalOffer.SetVisible(b2) ;
            labelOfferTimer.SetVisible(b2) ;
            labelOfferTimer.txt =  ((OfferTimeEnd - curTime) >= 259200L) ? Datas.getArString ("Common.Special") : _Global.timeFormatShortStr (OfferTimeEnd - curTime, false) ;

            _globalInfo["activity"]["t3"]["isRunning"].Value = b2 ? 1 : 0;
            if (!b2 && Payment.currentNoticeType == 3)
            {
                for (int i = 1; i <= 2; i ++)
                {
                    if (_globalInfo["activity"][("t" + i)] != null && _Global.INT32(_globalInfo["activity"][("t" + i)]["isRunning"]) == 1)
                    {
                        topOfferType = i;
                        break;
                    }
                }
                if (topOfferType == 3)
                    topOfferType = 8;
            }
        }
        else
        {
            btnUniversalOffer.SetVisible(false);
            labelOfferTimer.SetVisible(false);
        }

        // see if we need wait notification
        waitingLabel.Update();

        chromBtnsScroll.Update();

        // city status bar
        if (CityQueue.instance().ReachNewCityLevel())
        {
            // While a new city level is reachable, flashTime collects frame time, and each full
            // second the background flips between the "city_background2" tile and none.
            flashTime += Time.deltaTime ;
            if (flashTime >= 1.0f)
            {
                bHightlight = !bHightlight ;
                if(bHightlight) cityBack.TileName = "city_background2";
                else cityBack.TileName = null;
                flashTime = 0;
            }
        }
        // Drains the socket callback queue. Each pop happens inside a lock on the queue and the
        // callback runs after the lock is released; non-SocketCallBack entries pop as null and are
        // skipped.
        SocketAdapter.Update(Time.deltaTime);
        while (SocketAdapter.HandlersQueue != null && SocketAdapter.HandlersQueue.length > 0)
        {
            SocketCallBack p;
            lock (SocketAdapter.HandlersQueue)
                p = SocketAdapter.HandlersQueue.Pop() as SocketCallBack;
            if(p != null)
                p.Do();
        }
        // No urgent notice, or FTE running, hides the bar and re-enables the buff and tower icons.
        // Otherwise the bar's title and icon are rebuilt only when the notice's SaleId differs
        // from the one shown.
        if (ChatNotices.instance().UrgentNotice == null || FTEMgr.isFTERuning())
        {
            priv_changeNoticeStage(false);
            buffObj.SetDisabled(false);
            btnRoundTower.SetDisabled(false);
        }
        else if (noticeUrgent == null || (noticeUrgent != null && ChatNotices.instance().UrgentNotice.SaleId != noticeUrgent.SaleId))
        {
            noticeUrgent = ChatNotices.instance().UrgentNotice;
            noticeRow.txt = noticeUrgent.Title;
            priv_changeNoticeStage(true);
            noticeIcon.tile.name = noticeUrgent.Image;
        }
        // The event button shows whenever the seed has geEvent.events, using the award icon when
        // GameMain reports an award event.
        if( _globalInfo["geEvent"] != null && _globalInfo["geEvent"]["events"] != null)
        {
            btnEventCenter.SetVisible(true);
            if (GameMain.instance().haveAwardEvent())
            {
                btnEventCenter.mystyle.normal.background = TextureMgr.instance().LoadTexture("Event_icon_Award", TextureType.ICON);
                btnEventCenter.mystyle.active.background = TextureMgr.instance().LoadTexture("Event_icon_Award", TextureType.ICON);
            }
            else
            {
                btnEventCenter.mystyle.normal.background = TextureMgr.instance().LoadTexture("Event_icon_normal", TextureType.ICON);
                btnEventCenter.mystyle.active.background = TextureMgr.instance().LoadTexture("Event_icon_normal", TextureType.ICON);
            }
        }
        else
            btnEventCenter.SetVisible(false);

        priv_updateWheelGameTimeLeft();
        priv_resetLayout();
    }

    /// <summary>
    /// Sets the quest badge and animates only when the count rose and the player level is below
    /// LEVEL_LIMIT_QUEST_ANIMATION. Example: last 2 and new 3 at level 4 animates, at level 5 it
    /// does not. A count of 0 stops the animation, and the last count is stored either way.
    /// </summary>
    public virtual void setQuestTipForMainchrom(int _questNum)
    {
        chromBtnQuest.SetCnt(_questNum);
        if (_questNum > lastFinishedQuestNum && GameMain.instance().getPlayerLevel() < LEVEL_LIMIT_QUEST_ANIMATION)
        {
            chromBtnQuest.PlayNoticeAnimation();
            lastFinishedQuestNum = _questNum;
        }
        else
        {
            lastFinishedQuestNum = _questNum;
            if (_questNum == 0)
                chromBtnQuest.StopNoticeAnimation();
        }
    }

    public virtual void StopQuestAnimation()
    {
        chromBtnQuest.StopNoticeAnimation();
    }

    public virtual void OpenGamble(object clickParam)
    {
        MenuMgr.instance.PushMenu("GambleMenu", null);
    }
    public virtual void OpenLeaderBoard(object param)
    {
        MenuMgr.instance.PushMenu ("LeaderboardMenu", null);
    }
    /// <summary>
    /// Opens the inventory on tab 0.
    /// </summary>
    void OpenShop()
    {
        object param = new Boo.Lang.Hash { { "selectedTab", 0 } };
        MenuMgr.getInstance().PushMenu("InventoryMenu", param);
    }
    public virtual void OpenChat()
    {
        MenuMgr.instance.PushMenu("ChatMenu", null);
    }

    public virtual void OpenWheelMenu(object param)
    {
        MenuMgr.instance.PushMenu("WheelGameMenu", param);
    }

    /// <summary>
    /// Requests the event list first; the menu is pushed from the callback once the request
    /// returns.
    /// </summary>
    void reqEventCenter()
    {
        EventCenter.getInstance().reqGetEventList(OpenEventCenterMenu);
    }

    void OpenEventCenterMenu()
    {
        MenuMgr.instance.PushMenu("EventCenterMenu", null);
    }
    public virtual void OpenMission()
    {
        MenuMgr.instance.PushMenu("Mission", null);
    }
    /// <summary>
    /// Opens the payment menu only when NativeCaller reports its service available, first setting
    /// topOfferType as the notice type; otherwise the native error dialog is shown.
    /// </summary>
    public virtual void OpenPayment()
    {
        if(NativeCaller.IsGoogleServiceAvailable())
        {
            Payment.setCurNoticeType(topOfferType);
            MenuMgr.instance.PushPaymentMenu(Constant.PaymentBI.MenuOpen);
        }
        else
            NativeCaller.ShowGoogleErrorDialog();
    }
    /// <summary>
    /// Uses curSlot1Offer (1, 2, or 8 if no beginner offer was found in Init) as the notice type
    /// and offer1 as the menu data, zooming from the button centre.
    /// </summary>
    public virtual void OpenBeginnerOffer()
    {
        Payment.setCurNoticeType(curSlot1Offer);
        MenuMgr.instance.PushMenu("BeginnerOffer", offer1, "trans_zoomComp", priv_screenPosToLogicPos(btnBeginner.rect.center));
    }
    /// <summary>
    /// The universal offer always uses notice type 3 and offer2.
    /// </summary>
    public virtual void OpenUniversalOffer()
    {
        Payment.setCurNoticeType(3);
        MenuMgr.instance.PushMenu("BeginnerOffer", offer2, "trans_zoomComp", priv_screenPosToLogicPos(btnUniversalOffer.rect.center));
    }
    /// <summary>
    /// Sets the blue-light hide flag and calls openWithMainChrome before pushing the menu.
    /// </summary>
    public virtual void OpenBlueLight()
    {
        Payment.instance().blueLightData.hide_flag = true;
        Payment.instance().blueLightData.openWithMainChrome();
        MenuMgr.instance.PushMenu("BlueLight", null, "trans_zoomComp", priv_screenPosToLogicPos(btnBlueLight.rect.center));
    }

    /// <summary>
    /// Scans the player's cities and stops at the first with an embassy. cityNum then holds that
    /// city's embassy count, not the city id, and is passed to AllianceMenu. A count of 0 in every
    /// city shows the build-embassy message.
    /// </summary>
    public virtual void openAlliance()
    {
        int cityNum = 0;
        int cityId;
        HashObject _globalInfo = GameMain.instance().getSeed() ;
        var citiesKeyArr = _Global.GetObjectValues(_globalInfo["cities"]);
        for(var i = 0; i<citiesKeyArr.length; i++)
        {
            cityId =  _Global.INT32((citiesKeyArr[i] as HashObject)[_Global.ap+0]);
            cityNum = Building.instance().getCountForType(Constant.Building.EMBASSY, cityId);
            if (cityNum > 0)
            {
                // this player already build an embassy on one of their cities, so just open it..
                break;
            }
        }

        if (cityNum == 0)
        {
            ErrorDialog eDialog = ErrorMgr.instance().m_errorDialog;
            ErrorMgr.instance().PushError("",Datas.getArString("Alliance.BuildAnEmbassy"));
        }
        else
        {
            // open the alliance menu!
            MenuMgr.getInstance().PushMenu("AllianceMenu", cityNum);
        }
    }

    public override void DrawItem()
    {
    }

    /// <summary>
    /// Outside repaint events a disabled menu draws nothing. The buff icon is drawn under a reset
    /// GUI matrix, which is restored right after.
    /// </summary>
    public virtual void DrawMainHead ()
    {
        if (disabled && Event.current.type != EventType.Repaint)
            return;

        // draw the city state bar
        citiesNoteBack.Draw() ;
        citiesNote.Draw() ;

        var m = UIElementMgr.ResetMatrix();
        buffObj.Draw();
        UIElementMgr.RestoryMatrix(m);
    }

    public virtual void setVisibleOfRoundTowerIcon(bool isShow)
    {
        btnRoundTower.SetVisible(isShow);
    }

    /// <summary>
    /// Chooses between the two gamble icons; the same choice Init makes from Gamble.HasActivity.
    /// </summary>
    public virtual void setSeniorGambleState(bool hasActivity)
    {
        if(hasActivity)
            chromBtnGamble.setPicture("button_icon_item2");
        else
            chromBtnGamble.setPicture("button_icon_item");
    }

    public override void DrawBackground()
    {
    }

    /// <summary>
    /// Draws the scene mask across a fixed 640 width. It starts 20 above the bottom of the resource
    /// button in city or field view, or of the coordinate bar in world view, and ends at the bottom
    /// of chatIcon2. Example: btnRes yMax 120 gives y 100. Other levels keep y at 0.
    /// </summary>
    void priv_drawMask()
    {
        if(g_fullScreenMask == null)
            return;

        Rect rt = new Rect(0, 0, 640, 0);
        GameMain gmMain = GameMain.instance();
        if(gmMain == null)
            return;

        int levelType = gmMain.getScenceLevel ();
        if (levelType == GameMain.CITY_SCENCE_LEVEL || levelType == GameMain.FIELD_SCENCE_LEVEL)
            rt.y = btnRes.rect.yMax - 20;
        else if(levelType == GameMain.WORLD_SCENCE_LEVEL)
            rt.y = coordinateBar.rect.yMax - 20;
        // Height is measured from the menu's own top, chatIcon2.yMax − rect.y, not from rt.y.
        rt.height = chatIcon2.rect.yMax - this.rect.y;
        GUI.DrawTexture(rt, g_fullScreenMask);
    }

    /// <summary>
    /// Returns -1 when invisible and 0 otherwise. A disabled menu draws only on repaint events. On
    /// repaint the layout is drawn before the head; for input events DrawItem and the head come
    /// first and the layout last.
    /// </summary>
    public override int Draw ()
    {
        if(!visible)
            return -1;

        if (disabled && Event.current.type != EventType.Repaint)
            return 0;

        priv_drawMask();
        priv_resetLayout();

        DrawBackground ();

        GameMain m_gameMainAgent = GameMain.instance ();
        if (Event.current.type == EventType.Repaint)
        {
            priv_drawLayout();

            //在世界界面如果继续绘制主界面头部槽，会导致整界面发虚
            if (m_gameMainAgent && m_gameMainAgent.getScenceLevel () == GameMain.WORLD_SCENCE_LEVEL)
            {
            }
            else
                DrawMainHead ();

            DrawItem ();
        } else {
            DrawItem ();
            if (m_gameMainAgent && m_gameMainAgent.getScenceLevel () == GameMain.WORLD_SCENCE_LEVEL) {

            } else {
                DrawMainHead ();
            }
            priv_drawLayout();
        }

        return 0;
    }

    // Note : queue data changed
    public virtual void AddBuildProgress (QueueItem queueitem)
    {
        // An item whose needed value is 0 is skipped. A null item means "take the first item in
        // the current city's building queue", which initItemToList relies on.
        int cityId = GameMain.instance().getCurCityId() ;
        if (queueitem != null && (int)queueitem.needed == 0) return;

        // The single buildSlot is created once and re-initialised for every new building item.
        if (buildSlot == null)
            buildSlot = Instantiate (progressSlot) as ProgressSlot ;

        buidingList.UpdateData() ;

        if (queueitem == null)
            queueitem = BuildingQueueMgr.instance().first(cityId);
        buildSlot.Init (queueitem) ;

        // Level above 0 gives the blue background and level 0 the red one.
        if (queueitem.level > 0)
            buildSlot.changeBackground(blueBackground);
        else
            buildSlot.changeBackground(redBackground);

        // Adding a real item hides the research placeholder, so the badge stops subtracting it.
        researchShortcut.SetVisible(false);
        buidingList.AddItem(buildSlot);

        buidingList.UpdateData() ;
        buidingList.ShowAll() ;
        CheckQueueStateAfterAdd(buidingList) ;

        if (curProgressList == buidingList)
            m_needResort = true;
    }

    /// <summary>
    /// Puts a research item into the building list, using its own reusable researchSlot.
    /// </summary>
    public virtual void addBuildProgress(QueueItem qItem)
    {
        if (researchSlot == null)
            researchSlot = Instantiate (progressSlot) as ProgressSlot ;

        buidingList.UpdateData() ;
        researchSlot.Init(qItem) ;
        researchShortcut.SetVisible(false);
        buidingList.AddItem(researchSlot);

        buidingList.UpdateData() ;
        buidingList.ShowAll() ;
        CheckQueueStateAfterAdd(buidingList) ;

        if (curProgressList == buidingList)
            m_needResort = true;
    }

    // Note : queue data changed
    public virtual void AddTrainProgress ()
    {
        // Rebuilds the train list from scratch: the first barracks item and then the first walls
        // item, each in its own reused slot, so the list holds at most two rows.
        trainList.Clear();

        QueueItem item = Barracks.instance().Queue.First();
        if (item != null)
        {
            if (trainSlot == null)
                trainSlot = Instantiate (progressSlot) as ProgressSlot ;

            trainSlot.Init(item) ;
            trainList.AddItem(trainSlot);
        }

        item = Walls.instance().Queue.First();
        if (item != null)
        {
            if (wallTrainSlot == null)
                wallTrainSlot = Instantiate (progressSlot) as ProgressSlot ;

            wallTrainSlot.Init(item) ;
            trainList.AddItem(wallTrainSlot);
        }

        trainShortcut.SetVisible(false);
        trainList.UpdateData() ;
        trainList.ShowAll() ;
        CheckQueueStateAfterAdd(trainList) ;

        if (curProgressList == trainList)
            m_needResort = true;
    }

    /// <summary>
    /// Triggered by the WILDSLOTS_UPDATE notice. It clears the element of every slot flagged for
    /// removal but keeps the slot objects for AddConqueredWild to reuse.
    /// </summary>
    public virtual void DelEmptyWilderSlot ()
    {
        for (var i=0; i<10; i++)
        {
            if (wildernessSlots[i] != null && wildernessSlots[i].willBeRemoved() && wildernessSlots[i].getElement() != null)
                wildernessSlots[i].clearElement();
        }
    }

    /// <summary>
    /// Takes the first empty index, creating a slot there, or the first slot flagged willBeRemoved.
    /// If all 10 are in use and none is flagged, slotIndex stays 0 and slot 0 is re-initialised.
    /// </summary>
    public virtual void AddConqueredWild (QueueItem qItem)
    {
        exploreList.UpdateData() ;

        var slotIndex = 0 ;
        for (var i = 0; i<10; i++)
        {
            if (wildernessSlots[i] == null)
            {
                slotIndex = i ;
                wildernessSlots[slotIndex] = Instantiate (progressSlot) as ProgressSlot ;
                break ;
            }
            else
            {
                if (wildernessSlots[i].willBeRemoved())
                {
                    slotIndex = i;
                    break ;
                }
            }
        }

        // The progress bar width is set before Init so the slot is built at 379.
        var w = 379 ;
        wildernessSlots[slotIndex].progressBar.rect.width = w ;
        wildernessSlots[slotIndex].Init(qItem) ;
        exploreList.AddItem(wildernessSlots[slotIndex]) ;

        exploreList.UpdateData() ;
        tileShortcut.SetVisible(false);
        // Brings the explore tab forward; the call is ignored if another switch is animating.
        ClickExploreQueue(null);
        CheckQueueStateAfterAdd(exploreList) ;
    }

    /// <summary>
    /// Same slot search as AddConqueredWild over 11 march slots, ending by bringing the march tab
    /// forward.
    /// </summary>
    public virtual void addMarchProgress(QueueItem qItem)
    {
        marchList.UpdateData() ;
        int slotIndex = 0 ;
        for (int i = 0; i<11; i ++)
        {
            if (marchSlots[i] == null) {
                slotIndex = i ;
                marchSlots[slotIndex] = Instantiate (progressSlot) as ProgressSlot;
                break;
            } else {
                if (marchSlots[i].willBeRemoved())
                {
                    slotIndex = i;
                    break ;
                }
            }
        }

        var w = 379 ;
        marchSlots[slotIndex].progressBar.rect.width = w ;
        marchSlots[slotIndex].Init(qItem) ;
        marchList.AddItem(marchSlots[slotIndex]) ;
        marchList.UpdateData() ;
        ClickMarchQueue(null);
        CheckQueueStateAfterAdd(marchList) ;

        if (curProgressList == marchList)
            m_needResort = true;
    }

    /// <summary>
    /// Shows the first sale notice, or hides the icon when there are none or FTE is running. A
    /// re-sort is requested either way because the icon's visibility affects the layout.
    /// </summary>
    public virtual void updateSalesIcon()
    {
        var notices = saleNotices.instance().GetNoticesList() ;
        if (notices == null || notices.length == 0 || FTEMgr.isFTERuning())
            btnSaleIcon.SetVisible(false);
        else
        {
            saleItem = (notices[0] as saleNotice);
            btnSaleIcon.Init(saleItem) ;
            btnSaleIcon.SetVisible(true);
        }
        m_needResort = true;
    }

    /// <summary>
    /// Linear search for the slot whose element id equals marchId; returns -1 when no slot holds
    /// it.
    /// </summary>
    int getMarchSlotIndexWithId(int marchId)
    {
        for(var i=0; i<11; i ++)
        {
            if (marchSlots[i] != null && (marchSlots[i] as ProgressSlot).getElement() != null && marchSlots[i].getElement().id == marchId)
                return i;
        }
        return -1;
    }

    /// <summary>
    /// The outer loop only advances to the first non-null list item. It then re-initialises the
    /// matching slot with qItem, points any list entry whose MarchVO has the same marchId at that
    /// slot, and stops. If no slot matches, every pass continues and nothing changes.
    /// </summary>
    public virtual void updateMarchProgress(QueueItem qItem, int marchId)
    {
        for(var i=0; i<11; i ++)
        {
            if (i >= marchList.items.length || marchList.items[i] == null)
                continue;

            var index = getMarchSlotIndexWithId(marchId);
            if(index == -1)
                continue;

            marchSlots[index].Init(qItem);

            for(var j=0; j<marchList.items.length; j ++)
            {
                if (j >= marchList.items.length || marchList.items[j] == null)
                    continue;
                ProgressSlot progressSlot = (marchList.items[j] as ProgressSlot);
                if (progressSlot != null && progressSlot.getElement() as MarchVO != null && (progressSlot.getElement() as MarchVO).marchId == marchId)
                    marchList.items[j] = marchSlots[index] ;
            }
            break;
        }
    }

    /// <summary>
    /// Fills the lists, puts the building list back on screen and shown with the down arrow, then
    /// asks CityQueue to check the new-city requirement.
    /// </summary>
    public override void OnPush (object param)
    {
        InitProgress() ;

        curProgressList = buidingList ;
        curProgressList.ShowAll() ;
        btnShowList.image = downBtnTexture ;
        CityQueue.instance().CheckNewCtiyRequirement();
    }

    /// <summary>
    /// Runs each Update while a switch is in progress and advances the current list's animation.
    /// When it finishes with a target pending, it waits until more than changeProgressListGap has
    /// built up, then swaps in the target, shows it with animation and rebinds it to the layout.
    /// When the new list's animation finishes with no target, the flag and counter are reset.
    /// </summary>
    void UpdateProgressListAnimation()
    {
        if (!isChangeProgressList) return ;
        curProgressList.Update() ;

        if (curProgressList.isFinish())
        {
            if (nexProgressList != null)
            {
                changeProgressListCounter += Time.deltaTime ;
                if (changeProgressListCounter > changeProgressListGap)
                {
                    curProgressList = nexProgressList ;
                    nexProgressList = null ;

                    curProgressList.showAllWithAnimation();
                    CheckQueueState(false);

                    priv_unpdateCurProgressList();
                }
            }
            else
            {
                isChangeProgressList = false;
                changeProgressListCounter = 0;
            }
        }
    }

    /// <summary>
    /// Binds the four lists to this menu, selects the building tab and fills the lists from the
    /// queues.
    /// </summary>
    public virtual void InitProgress ()
    {
        buidingList.Init(this);
        trainList.Init(this);
        marchList.Init(this);
        exploreList.Init(this);

        btnBuildQueue.mystyle.normal.background = selectedBtnTexture;
        btnTrain.mystyle.normal.background = normalBtnTexture;
        btnMarch.mystyle.normal.background = normalBtnTexture;
        btnExplore.mystyle.normal.background = normalBtnTexture;

        initItemToList() ;
    }

    /// <summary>
    /// On a city change, lists are emptied and every march and wilderness slot is destroyed and
    /// nulled so initItemToList creates fresh ones. The reusable build, research and train slots
    /// are kept. Placeholders are hidden and the arrow is refreshed if the list on screen has
    /// items.
    /// </summary>
    public virtual void InitAfterChangeCity()
    {
        buidingList.Clear();
        trainList.Clear();
        marchList.Clear();
        exploreList.Clear();

        for(var i=0; i<11; i++) {
            if(marchSlots[i] != null) {
                TryDestroy(marchSlots[i] as ProgressSlot);
                marchSlots[i] = null;
            }
        }

        for(var i=0; i<10; i++) {
            if(wildernessSlots[i] != null)
            {
                TryDestroy(wildernessSlots[i] as ProgressSlot);
                wildernessSlots[i] = null;
            }
        }

        initItemToList();
        researchShortcut.SetVisible(false);
        trainShortcut.SetVisible(false);
        tileShortcut.SetVisible(false);
        if(curProgressList && curProgressList.GetItemsCnt() > 0)
            priv_onProgressListChanged(curProgressList);
    }

    /// <summary>
    /// Fills the lists from the current city's queues. Building goes through
    /// AddBuildProgress(null); research, barracks and walls each get a new slot instance;
    /// wilderness and march slots use the slot arrays.
    /// </summary>
    void initItemToList() {
        int cityId = GameMain.instance().getCurCityId();

        if (BuildingQueueMgr.instance().first(cityId) != null)
            AddBuildProgress(null) ;

        ProgressSlot researchProgressSlot = null;
        if (Research.instance().getItemAtQueue(0, cityId) != null)
        {
            researchProgressSlot = Instantiate (progressSlot) as ProgressSlot ;
            researchProgressSlot.Init(Research.instance().getItemAtQueue(0, cityId));
            buidingList.AddItem(researchProgressSlot) ;
        }

        if (Barracks.instance().Queue.First() != null)
        {
            researchProgressSlot = Instantiate (progressSlot) as ProgressSlot ;
            researchProgressSlot.Init(Barracks.instance().Queue.First()) ;
            trainList.AddItem(researchProgressSlot) ;
        }

        if (Walls.instance().Queue.First() != null)
        {
            researchProgressSlot = Instantiate (progressSlot) as ProgressSlot ;
            researchProgressSlot.Init(Walls.instance().Queue.First());
            trainList.AddItem(researchProgressSlot) ;
        }

        BaseQueue wildQueue;
        wildQueue = WildernessMgr.instance().getQueue(cityId);
        int i;
        if(wildQueue != null)
        {
            for (i=0; i<wildQueue.itemList.length; i++) {
                var w = wildQueue.itemList[i] as WildernessVO ;
                // Only wilderness items in DURINGCD state get a slot, and only where that index is
                // empty; the slot index equals the item's position in the queue.
                if (wildernessSlots[i] == null  && w != null && w.tileStatus == Constant.WildernessState.DURINGCD)
                {
                    wildernessSlots[i] = Instantiate (progressSlot) as ProgressSlot ;
                    wildernessSlots[i].Init(wildQueue.itemList[i] as QueueItem);
                    exploreList.AddItem(wildernessSlots[i]) ;
                }
            }
        }

        BaseQueue marchQueue;
        marchQueue = March.instance().getQueue(cityId);
        if(marchQueue != null)
        {
            for (i=0; i<marchQueue.itemList.length; i++) {
                if (marchSlots[i] == null)
                {
                    marchSlots[i] = Instantiate (progressSlot) as ProgressSlot;
                }
                marchSlots[i].Init(marchQueue.itemList[i] as QueueItem);
                marchList.AddItem(marchSlots[i]) ;
            }
        }

        BaseQueue scoutQueue;
        scoutQueue = Scout.instance().getQueue(cityId);
        if(scoutQueue!= null)
        {
            // Scout items continue after the march items: with 3 marches and 2 scouts, slots 0–2
            // hold marches and 3–4 scouts, all in the march list.
            var index = 0;
            if (marchQueue != null) index = marchQueue.itemList.length;
            for  (i=0; i<scoutQueue.itemList.length; i++) {
                var t = i + index;
                if (marchSlots[t] == null)
                {
                    marchSlots[t] = Instantiate (progressSlot) as ProgressSlot;
                }
                marchSlots[t].Init(scoutQueue.itemList[i] as QueueItem);
                marchList.AddItem(marchSlots[t]) ;
            }
        }
    }

    public virtual void SwitchView(object param)
    {
        GameMain.instance().nextLevel();
    }

    /// <summary>
    /// City and field views use the "bg_mask" texture and world view uses "mask"; the button
    /// texture shows the current view.
    /// </summary>
    public virtual void SetView(int curlevel)
    {
        TextureMgr _tm = TextureMgr.instance();
        switch(curlevel) {
        case GameMain.CITY_SCENCE_LEVEL:
            btnSwitchView.mystyle.normal.background = _tm.LoadTexture("button_switchview_city_normal", TextureType.BUTTON);
            g_fullScreenMask = _tm.LoadTexture("bg_mask", TextureType.DECORATION);
            break;
        case GameMain.FIELD_SCENCE_LEVEL:
            btnSwitchView.mystyle.normal.background = _tm.LoadTexture("button_switchview_field_normal", TextureType.BUTTON);
            g_fullScreenMask = _tm.LoadTexture("bg_mask", TextureType.DECORATION);
            break;
        case GameMain.WORLD_SCENCE_LEVEL:
            btnSwitchView.mystyle.normal.background = _tm.LoadTexture("button_switchview_worldmap_normal", TextureType.BUTTON);
            g_fullScreenMask = _tm.LoadTexture("mask", TextureType.DECORATION);
            break;
        }
        // The next level is one higher and wraps from WORLD_SCENCE_LEVEL back to
        // CITY_SCENCE_LEVEL.
        int nextLevel = curlevel + 1;
        if(nextLevel > GameMain.WORLD_SCENCE_LEVEL)
            nextLevel = GameMain.CITY_SCENCE_LEVEL;
        Texture2D tex = null;
        switch(nextLevel)
        {
        case GameMain.CITY_SCENCE_LEVEL :
            tex = TextureMgr.instance().LoadTexture("button_switchview_city_normal", TextureType.BUTTON);
            break;
        case GameMain.FIELD_SCENCE_LEVEL :
            tex = TextureMgr.instance().LoadTexture("button_switchview_field_normal", TextureType.BUTTON);
            break;
        case GameMain.WORLD_SCENCE_LEVEL :
            tex = TextureMgr.instance().LoadTexture("button_switchview_worldmap_normal", TextureType.BUTTON);
            break;
        }
    }

    /// <summary>
    /// Refreshes the xp bar the same way as Init, with nextlvlxp + 1 as the maximum.
    /// </summary>
    public override void UpdateData()
    {
        var _globalInfo = GameMain.instance().getSeed();
        float maxMight = _Global.INT32(_globalInfo["xp"]["nextlvlxp"]) + 1 ;
        xpBar.Init((float)_Global.INT32(_globalInfo["xp"]["xp"]), maxMight);
    }

    /// <summary>
    /// ATTACKINFO repositions and shows the warning badge as Init does. When there is no attack the
    /// badge is hidden only if no new city level is reachable. NOTE_NEWCITY clears the city
    /// background tile, WILDSLOTS_UPDATE clears flagged wilderness slots, and LEVEL_UP does nothing
    /// here.
    /// </summary>
    public override void handleNotification(string type, object body)
    {
        switch (type)
        {
        case Constant.Notice.ATTACKINFO:
        {
            if(CityQueue.instance().NotifyAttack) {
                citiesNoteBack.TileName = "Multi_city_icon";
                citiesNote.Background = TextureMgr.instance().LoadTexture("Warning", TextureType.DECORATION);
                int x = (int)(citiesNoteBack.Region.x + (citiesNoteBack.Region.width - citiesNote.Background.width / 2) / 2);
                int y = (int)(citiesNoteBack.Region.y + (citiesNoteBack.Region.height - citiesNote.Background.height/2)/2);
                int w = citiesNote.Background.width/2;
                int h = citiesNote.Background.height/2;
                citiesNote.Region = new Rect(x,y,w,h);
                citiesNote.SetVisible(true);
                citiesNoteBack.SetVisible(true);
            } else if(!CityQueue.instance().ReachNewCityLevel()) {
                citiesNote.SetVisible(false);
                citiesNoteBack.SetVisible(false);
            }
            break;
        }
        case Constant.Notice.LEVEL_UP :
            break;

        case Constant.Notice.NOTE_NEWCITY :
        {
            cityBack.TileName = string.Empty;
            break;
        }
        case Constant.Notice.WILDSLOTS_UPDATE :
        {
            DelEmptyWilderSlot();
            break;
        }
        default :
            break;
        }
    }
        #region main chrome layout

    /// <summary>
    /// Bottom edge of the coordinate bar's background label.
    /// </summary>
    public virtual float CoordingBarHeight
    {
        get { return coordinateBar.bgLabel.rect.yMax; }
    }
    /// <summary>
    /// The body element for the current scene, switched by priv_testIsNeedChangeMainLayout.
    /// </summary>
    public virtual IUIElement BodyElement
    {
        get { return m_bodyFrame; }
    }

    /// <summary>
    /// Loads the "MainChrome" layout, finds the root grid and top bar, builds the centre layout,
    /// then the world head around the progress grid it returns. Both layout flags are set so the
    /// first reset and draw rebuild everything.
    /// </summary>
    void priv_initLayout()
    {
        //加载界面
        Dictionary<string, object> initPropList = priv_getCurInitPropList();
        UIFrame o = priv_loadXml("MainChrome", initPropList);

        m_layOutMain = o.FindItem("MainChrom") as UILayout.Grid;
        m_topBar = m_layOutMain.FindItem("MainChrom.TopBar");

        UIFrame uf = priv_initCenterLayout();
        priv_initWorldMapHead(uf);

        m_needResort = true;
        m_needRevisite = true;
    }

    Dictionary<string, object> priv_getCurInitPropList()
    {
        Dictionary<string, object> initPropList = new Dictionary<string, object>();
        initPropList["@ThisMenu"] = this;

        return initPropList;
    }

    UIFrame priv_loadXml(string fileName, Dictionary<string, object> initPropList)
    {
        TextureMgr tm = TextureMgr.instance();

        return tm.LoadUILayout(fileName, initPropList);
    }

    /// <summary>
    /// Builds the world-view body: a "WaitingUI" container whose element 0 is the waiting label,
    /// plus a 1×2 grid holding the progress grid in cell (0,1). Setting Parent does not place it on
    /// screen; priv_testIsNeedChangeMainLayout does that in world view.
    /// </summary>
    void priv_initWorldMapHead( UIFrame marchProgressGrid)
    {
        m_coordUI = coordinateBar.UIFrame;

        //世界界面头
        UIObjContainForLayout worldChromeFrame = new UIObjContainForLayout();
        worldChromeFrame.Name = "WaitingUI";

        waitingLabel.rect = waitingLabel.layout;
        worldChromeFrame.AddItem(ObjToUI.Cast(waitingLabel), 0, UIObjContainForLayout.FillHorizon.UIFILL_NO, UIObjContainForLayout.FillVertical.UIFILL_NO, UIObjContainForLayout.LockType.ULT_KEEPMAX_INSIDE);

        m_bodyPanelInWorld = worldChromeFrame;
        m_bodyFrameInWorld = worldChromeFrame.GetElement(0);

        UILayout.Grid frame = new UILayout.Grid(1, 2);
        frame.AddItem(marchProgressGrid, 0, 1);
        worldChromeFrame.AddItem(frame);

        worldChromeFrame.Parent = m_layOutMain;
    }

    /// <summary>
    /// Collects the city/field body panel, its first element and the middle grid. It loads the
    /// NoticeBar layout to keep for priv_changeNoticeStage and hosts the buff icon frame. It then
    /// binds the current list into the progress view and returns the progress grid for the world
    /// head.
    /// </summary>
    UILayout.Grid priv_initCenterLayout()
    {
        Panel centerPanel = (Panel)m_layOutMain.FindItem("BodyFrame");
        m_bodyPanelInCityAndField = centerPanel;

        UIObjContainForLayout frame = (UIObjContainForLayout)m_layOutMain.FindItem("_BodyFrame");
        m_bodyFrameCityAndField = frame.GetElement(0);
        m_bodyFrame = m_bodyFrameCityAndField;

        UILayout.Grid mHeadGrid = (UILayout.Grid)m_layOutMain.FindItem("MainChrom.MiddelFrame");
        m_middelFrame = mHeadGrid;

        UIFrame cNoticeFrame = priv_loadXml("NoticeBar", priv_getCurInitPropList());
        m_noticeBar = cNoticeFrame;

        //加载上限容器
        UIObjContainForLayout topBuffIconObjCont = (UIObjContainForLayout)m_layOutMain.FindItem("MainChrom.MiddelFrame.LeftIconsGrid.RightDats.TopBuffIconsGrid.TopBuffIconsFrame");
        topBuffIconObjCont.SetChrFrame(buffObj.UIFrame);

        UILayout.Grid progressViewGrid = m_layOutMain.FindItem("ProgressView") as UILayout.Grid;
        UILayout.Grid progressHeadGrid = m_layOutMain.FindItem("MainChrom.MiddelFrame.LeftIconsGrid.RightDats.MarchProgressGrid") as UILayout.Grid;
        UIObjContainForLayout progressViewCont = m_layOutMain.FindItem("MainChrom.MiddelFrame.LeftIconsGrid.RightDats.MarchProgressGrid.ProgressView") as UIObjContainForLayout;

        // Row 0 of the march progress grid is the size that follows the current list's height in
        // priv_resetLayout; it starts at 0.
        m_progressViewSize = progressHeadGrid.Row(0);
        m_progressViewSize.Value = 0;
        m_progressView = progressViewCont;

        priv_unpdateCurProgressList();

        return progressViewGrid;
    }
    public UIObjContainForLayout m_progressView;
    public UISize m_progressViewSize;
    public UIFrame m_noticeBar;

    /// <summary>
    /// Recaptures the element tree when a revisit is flagged or no element list exists, then draws
    /// through the element manager.
    /// </summary>
    void priv_drawLayout()
    {
        if (m_needRevisite || m_uiElement == null)
        {
            m_needRevisite = false;
            m_uiElementMgr.CatchElement(m_layOutMain);
        }
        m_uiElementMgr.Draw();
    }

    /// <summary>
    /// Places the list on screen in the progress view and sets the view's target width to the list
    /// width, for example 865 for the building list at large resolution or 490 at small. Both flags
    /// are set so the change is laid out and recaptured.
    /// </summary>
    void priv_unpdateCurProgressList()
    {
        m_progressView.AddItem(ObjToUI.Cast(curProgressList), 0, UIObjContainForLayout.FillHorizon.UIFILL_ABS_ALLFILL, UIObjContainForLayout.FillVertical.UIFILL_ABS_BKEEPMIN, UIObjContainForLayout.LockType.ULT_KEEPMIN_OUTSIDE);
        m_progressView.TargetArea.Width.Value = (uint)curProgressList.rect.width;
        m_needResort = true;
        m_needRevisite = true;
    }

    /// <summary>
    /// Row 0 of the middle grid holds the notice bar's height when shown and 0 when hidden. Update
    /// calls this with false every frame when there is no notice, so the early returns keep an
    /// unchanged state from forcing a re-sort each frame.
    /// </summary>
    void priv_changeNoticeStage(bool isShow)
    {
        noticeRow.SetVisible(isShow);
        noticeIcon.SetVisible(isShow);
        noticeButton.SetVisible(isShow);
        if (isShow)
        {
            if (m_middelFrame.Row(0).Value == m_noticeBar.Height.Value)
                return;

            m_middelFrame.AddItem(m_noticeBar, 0, 0);
            m_middelFrame.Row(0).Value = m_noticeBar.Height.Value;
        }
        else
        {
            if (m_middelFrame.Row(0).Value == 0)
                return;
            m_middelFrame.AddItem(null, 0, 0);
            m_middelFrame.Row(0).Value = 0;
        }

        m_needRevisite = true;
        m_needResort = true;
    }

    /// <summary>
    /// Called from both Update and Draw. When the list height differs from the progress row's Min,
    /// the row value takes the height and a re-sort is requested. After the scene check, it returns
    /// unless a re-sort is pending; otherwise it reorders the layout and recomputes the sizes that
    /// depend on it.
    /// </summary>
    void priv_resetLayout()
    {
        uint progressCurMaxSize = (uint)curProgressList.rect.height;
        if(m_progressViewSize.Min != progressCurMaxSize)
        {
            m_progressViewSize.Value = progressCurMaxSize;
            m_needResort = true;
        }

        priv_testIsNeedChangeMainLayout();

        if (m_needResort == false)
            return;

        priv_resizeSizeValue();

        m_needResort = false;
        m_uiElementMgr.Reorder(m_layOutMain);
        // On mini resolutions the scroll resets its active rect; otherwise the active rect is the
        // scroll's own rect.
        if(KBN._Global.IsMiniResolution())
            chromBtnsScroll.ResetActRect();
        else
            chromBtnsScroll.ActRect = chromBtnsScroll.rect;
        chromBtnsScroll.AutoLayout();

        //处理聊天窗口与布局相关的熟悉
        ChatMenu cm = MenuMgr.instance.Chat;
        // The chat menu gets the line label width so it can fit messages to the bar.
        cm.MainChromChatTextWidth = chatText1.rect.width;

        m_progressViewSize.Value = progressCurMaxSize;

        GameMain gm = GameMain.instance();
        // The last scene is stored only here, during a re-sort; priv_testIsNeedChangeMainLayout
        // compares against it.
        if (gm != null)
            m_lastGameViewType = gm.getScenceLevel();

        //重新计算百分比条宽度
        xpBar.FocusRecalcPercentBarWidth();
        priv_recalcChromScrollIntervalSize();

        //Resetgem animation pos
        gemsAnimation.UpdateGemsDefaultRect(gemsAnimation.rect);

        GameMain.instance().setViewPort();
    }
    /// <summary>
    /// Large resolutions give every chrome button the standard font, others FS_In.
    /// </summary>
    void priv_resizeSizeValue()
    {
        chromBtnsScroll.forEachNewComponentObj(delegate(UIObject inObj)
        {
            ChromeButtonObj chrBtn = inObj as ChromeButtonObj;
            if (chrBtn == null)
                return;

            if (KBN._Global.IsLargeResolution())
                chrBtn.btn.SetFont(FontSize.FS_std);
            else
                chrBtn.btn.SetFont(FontSize.FS_In);
        });
    }

    /// <summary>
    /// Button height is fixed at 94 with FS_In/FS_Sm fonts. On large resolutions it is the scroll
    /// height minus 11, with FS_XL/FS_Lg.
    /// </summary>
    void priv_recalcChromScrollIntervalSize()
    {
        float height = 94;
        FontSize firstFont = FontSize.FS_In;
        FontSize secondFont = FontSize.FS_Sm;
        if (KBN._Global.IsLargeResolution())
        {
            height = chromBtnsScroll.rect.height - 11;
            firstFont = FontSize.FS_XL;
            secondFont = FontSize.FS_Lg;
        }
        chromBtnsScroll.forEachNewComponentObj(delegate(UIObject uiObj)
        {
            ChromeButtonObj chrBtn = uiObj as ChromeButtonObj;
            if (chrBtn == null)
                return;
            chrBtn.Resize(height, firstFont, secondFont);
        });

        // Counts how many buttons fit across the scroll; the fractional part decides how much of
        // the next button shows.
        float btnCnt = chromBtnsScroll.rect.width / chromBtnQuest.rect.width;

        int floorBCnt = (int)System.Math.Floor(btnCnt);
        float range = btnCnt - floorBCnt;

        // A fraction of 0.4 to 0.6 keeps the default layout when all fitted buttons exist. Below
        // 0.4 one fewer button is counted. Example: width 630 with 100-wide buttons gives 6.3, so
        // 5 are counted.
        if (range <= 0.6f)
        {
            if (range < 0.4f)
                floorBCnt = floorBCnt - 1;
            else if (floorBCnt <= chromBtnsScroll.numUIObject)
            {
                chromBtnsScroll.AutoLayout();
                return;
            }
        }

        // With fewer fitted buttons than the ten in the scroll, spacing leaves half a button
        // showing at the edge. Example: 630 wide, 5 counted gives (630 − 550)/4 = 20, and 670 wide
        // gives (670 − 650)/5 = 4. When all fit, the leftover width is spread over the gaps.
        if (floorBCnt > 1)
        {
            if (floorBCnt < chromBtnsScroll.numUIObject)
            {
                float progressCurWidth = (floorBCnt + 0.5f) * chromBtnQuest.rect.width;
                chromBtnsScroll.IntervalSize = (int)((chromBtnsScroll.rect.width - progressCurWidth) / (floorBCnt - 1));
            }
            else
                chromBtnsScroll.IntervalSize = (int)((chromBtnsScroll.rect.width - floorBCnt * chromBtnQuest.rect.width) / (floorBCnt - 1));
        }
    }

    /// <summary>
    /// Acts only when the scene changed since the last re-sort. World view puts the coordinate
    /// frame and world body in the root grid; city and field views put the top bar and city body
    /// back. The body frame pointer follows, and both flags are set.
    /// </summary>
    void priv_testIsNeedChangeMainLayout()
    {
        GameMain gm = GameMain.instance();
        if (gm == null)
            return;
        if (gm.getScenceLevel() == m_lastGameViewType)
            return;

        if (gm.getScenceLevel() == GameMain.WORLD_SCENCE_LEVEL)
        {
            m_layOutMain.AddItem(m_coordUI, 0, 0);    //Coord

            m_layOutMain.AddItem(m_bodyPanelInWorld, 0, 1);

            m_bodyFrame = m_bodyFrameInWorld;
        }
        else
        {
            m_layOutMain.AddItem(m_topBar, 0, 0);     //TopBar

            m_layOutMain.AddItem(m_bodyPanelInCityAndField, 0, 1);

            m_bodyFrame = m_bodyFrameCityAndField;
        }

        m_needResort = true;
        m_needRevisite = true;
    }

    #endregion

    #region Pos convert Logic
    /// <summary>
    /// Hit-tests against the elements captured in priv_drawLayout.
    /// </summary>
    public virtual bool isHitUI(Vector2 pos)
    {
        return m_uiElementMgr.IsHitUI(pos);
    }
    /// <summary>
    /// Divides by GameMain's horizontal and vertical ratios; x 640 with a ratio of 2 gives 320.
    /// </summary>
    public virtual Vector2 priv_screenPosToLogicPos(Vector2 pt)
    {
        return new Vector2(pt.x / KBN.GameMain.horizRatio, pt.y / KBN.GameMain.vertRatio);
    }
    #endregion
}
