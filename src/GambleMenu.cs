/*
 * Runs a nine-box prize game inside a composed menu, with a basic tab and an advanced tab, drawn
 * each frame by state. OnPush reads the seed, builds the box and gift arrays, binds buttons and
 * selects tab 0 through indexChangeFunction. changeState stores g_curMenuState and runs that
 * state's one-time setup (stateStart, statePlay or stateGift), while DrawItem calls the matching
 * per-frame drawer (menuStart, menuPlay or menuGift). Picking a box sends chooseMmbCard to the
 * server; its reply fills the gift pictures, takes tokens and starts the gift animation, which
 * counts frames in g_account until OK returns to the start state. The advanced tab first fetches
 * its settings from Gamble, and buying missing tokens goes through getToken.
 */
using UnityEngine;
using Boo.Lang;
using UnityScript.Lang;

[System.Serializable]
public class GambleMenu : ComposedMenu
{
    /// <summary>
    /// Box grid corners: box index i sits in column i % 3 and row (i - i % 3) / 3, so index 4 lands
    /// at (225, 210) and index 7 at (225, 370).
    /// </summary>
    private static int[] POSITION_X = { 50, 225, 400 };// the coordinate of rewardBox
    private static int[] POSITION_Y = { 50, 210, 370 };

    /// <summary>
    /// Each gift sits 20 right of and 50 below its box corner (70 - 50, 100 - 50), so a gift shows
    /// inside the lower part of its box.
    /// </summary>
    private static int[] POSITION_GIFT_X = { 70, 245, 420 };// the coordinate of rewardGify
    private static int[] POSITION_GIFT_Y = { 100, 260, 420 };

    private System.Object g_boxes;
    private int g_prize;
    
    public Button btnPlay;
    public Button btnBuyAndPlay;
    public Button btnOK;
    public Button btnFreeToken;

    public Label activityName;
    public Label activityDes;
    public ItemPic activityPic1;
    public ItemPic activityPic2;
    public ItemPic activityPic3;
    /// <summary>
    /// Filled in Init in the same order as activityPic1..3; resetActivityPics lays these out by
    /// position, so this order is the on-screen order.
    /// </summary>
    private ItemPic[] activityPicsArr;
    public ComposedUIObj activityCompose;

    // Two lock obj
    public Label lockLabel;
    public ToolBar toolBar;
    public Label lockDescription;

    public Button btnBox1;// 9 box button
    public Button btnBox2;
    public Button btnBox3;
    public Button btnBox4;
    public Button btnBox5;
    public Button btnBox6;
    public Button btnBox7;
    public Button btnBox8;
    public Button btnBox9;

    public ItemPic picGift1; // 9 label to show gift
    public ItemPic picGift2;
    public ItemPic picGift3;
    public ItemPic picGift4;
    public ItemPic picGift5;
    public ItemPic picGift6;
    public ItemPic picGift7;
    public ItemPic picGift8;
    public ItemPic picGift9;
    /// <summary>
    /// 1-based id taken from the clicked box's clickParam, so box 1 is g_btnBoxes[0]; changeGiftPic
    /// compares it with i + 1.
    /// </summary>
    private int g_rewardBoxId; // actual choose box
    public Label explanationForGift; // describe
    public Label giftName; // gift name
    /// <summary>
    /// changeBoxPic assigns one of these two textures to the background of every box, so Init must
    /// have loaded them before it runs.
    /// </summary>
    private UnityEngine.Texture2D picOpen; // true picture and false picture
    private UnityEngine.Texture2D picUnopen;

    public Label chaIcon; // only show pic   

    public Label labelMask; // mask
    public Label labelMask1;

    public Label labelMaskFrame; // frame back
    public Label labelBackFrame; // different

    public Label labelBoxlight; // light after click

    public Label labelDescription;// the description of the sentence

    public Label chatFrame;
    public Label chatBg;

    public int magnifyTimes = 10;
    
    public ComposedUIObj giftsComposeObj; // gifts and boxes
    public ComposedUIObj boxesComposeObj; 

    public ComposedUIObj wonComposeObj; // OK won

    public Label costStatus; // show Gamble Tokens
    public Label tipWin; // nouse

    public int chatTileStartY = 155; // Chat drag effect
    public int chatTileRepeatTimes = 2;

    public Label ball;

    /// <summary>
    /// Token count snapshot taken in stateStart and compared with standardNum to choose between the
    /// Play and Buy and Play buttons.
    /// </summary>
    private int g_tokenCount;
    private bool isUnlock;
    private bool hasPlayAdvanceGame;
    private int toolbarIndex;
    private bool isDrawComponent;
    private bool isOpenAdVGame;
    /// <summary>
    /// Tokens needed for the current tab, set in changeBallPicAndString: 1 for basic, and 1, 6 or
    /// the server's needToken for advanced.
    /// </summary>
    private int standardNum;
    /// <summary>
    /// Sent to the server as the second entry of the chooseMmbCard request; callback sets it to
    /// needToken or 6.
    /// </summary>
    private int curSeniorGambleNum;

    // run function for different state
    // Just one line.
    private void boxTransition()
    {
        global::MenuMgr.instance.PushMenu("InventoryMenu", null);
    }
    // mystery box parallel linear motion picture calculation of speed
    private void calculateSpeed()
    {        
        float speedX;
        float speedY;
        // Per-frame step that moves the box from its current rect to g_movePosBox in DURATION
        // frames; e.g. x 300 to 240 over 10 frames gives -6 per frame. The rects must already be
        // in screen coordinates, which menuPlay and menuGift set before this runs.
        speedX = (g_movePosBox.x - g_rewardBox.rect.x) / DURATION;
        speedY = (g_movePosBox.y - g_rewardBox.rect.y) / DURATION;
        g_speedBox = new Vector2(speedX, speedY);

        // Same step for the gift; menuGift adds it together with a size increase during the growth
        // phase.
        speedX = (g_movePosGift.x - g_rewardGift.rect.x) / DURATION;
        speedY = (g_movePosGift.y - g_rewardGift.rect.y) / DURATION;
        g_speedGift = new Vector2(speedX, speedY);
    }

    public override void Init()
    {
        // Base setup runs first, before the child widgets are initialised.
        base.Init();
        // Two pictures inintiation
        picOpen = TextureMgr.instance().LoadTexture("gamble_box_open", TextureType.BUTTON);
        picUnopen = TextureMgr.instance().LoadTexture("gamble_box", TextureType.BUTTON);
        // All nine boxes and gifts are initialised here, but OnPush only gathers them into
        // g_btnBoxes and g_labelPics later.
        btnBox1.Init();
        btnBox2.Init();
        btnBox3.Init();
        btnBox4.Init();
        btnBox5.Init();
        btnBox6.Init();
        btnBox7.Init();
        btnBox8.Init();
        btnBox9.Init();

        picGift1.Init();
        picGift2.Init();
        picGift3.Init();
        picGift4.Init();
        picGift5.Init();
        picGift6.Init();
        picGift7.Init();
        picGift8.Init();
        picGift9.Init();

        btnFreeToken.Init();
        btnPlay.Init();
        btnBuyAndPlay.Init();
        btnOK.Init();
        chaIcon.Init();
        chaIcon.setBackground("character_morgause_images", TextureType.DECORATION); // background texture

        labelMaskFrame.setBackground("frame_metal_square", TextureType.DECORATION);
        
        chatFrame.Init();
        labelMask.Init();
        labelMask1.Init();
        // Semi-transparent overlay drawn over the start screen and, after the pause, over the gift
        // screen.
        labelMask1.alpha = 0.6f;
        labelMask1.alphaEnable = true;
        labelBackFrame.Init();
        labelMaskFrame.Init();
        labelBoxlight.Init();
        labelDescription.Init();
        costStatus.Init();
        tipWin.Init();

        explanationForGift.Init();
        giftName.Init();

        // to draw lock lab and toolBar
        lockLabel.Init(); 
        ball.Init();
        lockDescription.Init();
        toolBar.Init();
        // set ToolBar
        toolBar.setColorChangedValue(new Color(20 / 255.0f, 20 / 255.0f, 0 / 255.0f, 0f), 5, 2, new Color(155 / 255.0f, 110 / 255.0f, 60 / 255.0f, 1f));
        // Index 0 is the basic game and index 1 the advanced game, which matches every
        // toolbarIndex == 0 test below.
        toolBar.toolbarStrings = new string[] { Datas.getArString("fortuna_gamble.BasicGame"), Datas.getArString("fortuna_gamble.AdvancedGame") };
        // Tool bar event call back function
        toolBar.indexChangedFunc = indexChangeFunction;

        lockLabel.useTile = true;
        lockLabel.tile = TextureMgr.instance().ElseIconSpt().GetTile("Multi_city_Lock");

        // Fixed three-slot array; resetActivityPics stops once it has filled all three.
        activityPicsArr = new ItemPic[3] { activityPic1, activityPic2, activityPic3 };
    }
    //
    private bool hasPlayedAdvanceGame()
    {
        // True when the seed has hasAdvanced and its value is not 2. With isOpenAdvancedGame
        // (value not 0), a value of 2 means open but not yet played, and chooseMmbCard writes 1
        // after the first advanced game so this turns true.
        return seed["hasAdvanced"] != null && !Boo.Lang.Runtime.RuntimeServices.EqualityOperator(seed["hasAdvanced"].Value, 2);
    }
   
    private void indexChangeFunction(int _value)
    {
        // isOpenAdVGame must be set before isUnlockAdvancedGame runs, because that method reads
        // it.
        this.toolbarIndex = _value;
        isOpenAdVGame = isOpenAdvancedGame();
        isUnlock = isUnlockAdvancedGame();
        hasPlayAdvanceGame = hasPlayedAdvanceGame();

       // On the basic tab the advanced tab is highlighted while it is unlocked but has never been
       // played; on the advanced tab the highlight is cleared.
       if (_value != 0)
            toolBar.clearColorOperation();
       else
       {
            if(isUnlock && !hasPlayAdvanceGame)
                toolBar.changeColorByIndex(1);
       }

        // Leaving the play or gift state mid-round restores the grid, puts all boxes back in the
        // compose lists, forgets the chosen box, closes the lids and leaves the boxes rebound but
        // disabled. On the first OnPush g_curMenuState is still 0, so this block runs then as
        // well.
        if (g_curMenuState != MENU_START)
        {
            resetBoxesPositionToNormal();
            addAllBoxAndGift();
            g_rewardBox = null;
            g_rewardGift = null;
            g_hasChooseBox = false;
            g_hasCalculateSpeed = false;

            g_boxOldPosX = 0;
            g_boxOldPosY = 0;
            initiateMenu();
            changeBoxPic(false);
            setBoxesDisabled(true);
        }
      
        // The basic tab enters the start state at once; the advanced tab waits for the settings
        // reply, whose callback enters the start state, or errorBack on failure.
        if(_value == 0) // Common Gamble
            changeState(MENU_START);
        else // Advanced Gamble
        {
            Gamble.getInstance().getSeniorGambleSetting(
                        new Callable(new System.Action<SeniorGambleInfor>(callback)),
                        new Callable(new System.Action<string, string>(errorBack)));
        }
        
    }

    private void errorBack(string message, string code)
    {
        // Shared failure handler for the settings request and chooseMmbCard: the dialog can't be
        // closed, and its two buttons either retry the settings request or close the menu.
        ConfirmDialog chd = MenuMgr.instance.getConfirmDialog();
        chd.setButtonText(Datas.getArString("FTE.Retry"), Datas.getArString("PremiumChance.Exit"));
        chd.SetCloseAble(false);
        MenuMgr.getInstance().PushConfirmDialog(Datas.getArString("Error.err_3001"), "",
        new Callable(new System.Action(retryFunc)), //确定按钮回调
        new Callable(new System.Action(closeFunc)), //关闭或取消按钮回调
        true);
    }

    private void retryFunc()
    {
        // Resets the board like handleOK but leaves the state alone; the state changes only when
        // the repeated settings request answers.
        g_hasChooseBox = false;
        resetBoxesPositionToNormal();
        addAllBoxAndGift();
        changeBoxPic(false);

        // Zeroing the frame counter makes a later gift animation start again from its first frame.
        g_account = 0;

        Gamble.getInstance().getSeniorGambleSetting(
                        new Callable(new System.Action<SeniorGambleInfor>(callback)),
                        new Callable(new System.Action<string, string>(errorBack)));
    }

    private void closeFunc()
    {
        this.close();
    }

    private SeniorGambleInfor seniorGambleInfor;
    // for advanced gamble callback
    private void callback(SeniorGambleInfor data)
    {
        // Kept for changeBallPicAndString and for the token deduction in chooseMmbCard; without an
        // activity the advanced game costs a fixed 6 tokens.
        seniorGambleInfor = data;
        if (seniorGambleInfor.hasActivity)
            curSeniorGambleNum = seniorGambleInfor.needToken;
        else
            curSeniorGambleNum = 6;

        changeState(MENU_START);
    }
 
    /// <summary>
    /// Hides all three pictures and then shows one per reward, centred in activityCompose. With
    /// width W, picture width 80 and three rewards, leftOffset is (W - 240 - 30) / 2, and each
    /// following picture starts 95 to the right. All pictures are spaced by the first one's width.
    /// </summary>
    private void resetActivityPics(Array arr)
    {
        activityPic1.SetVisible(false);
        activityPic2.SetVisible(false);
        activityPic3.SetVisible(false);

        float gapWidth = 15;
        float leftOffset = (activityCompose.rect.width - activityPicsArr[0].rect.width * arr.length - gapWidth * (arr.length - 1)) * 0.5f;
        ItemPic tmpPic = null;

        for (int i = 0; i < arr.length; i++)
        {
            // Rewards beyond the third have no picture slot and are skipped.
            if (i >= activityPicsArr.Length)
            {
                return;
            }

            tmpPic = activityPicsArr[i];
            tmpPic.SetId((arr[i] as GambleReward).id);
            tmpPic.SetVisible(true);
            tmpPic.rect.x = leftOffset + (activityPicsArr[0].rect.width + gapWidth) * i;
        }
    }

    // Change pic and describe union
    private void changeBallPicAndString(int index)
    {
        // Number of items with id IID, which is the token count shown to the player.
        int budan = (int)MyItems.instance().countForItem(IID);

        // Default layout with the activity panel hidden; only the advanced-with-activity case
        // below moves the buttons and text 100 lower to make room for it.
        activityCompose.SetVisible(false);

        btnPlay.rect.y = 700;
        btnBuyAndPlay.rect.y = 700;
        btnFreeToken.rect.y = 700;
        labelDescription.rect.y = 560;

        // 0 means common gamble and others are advanced
        if (index != 0)
        {
            // The advanced tab has three cases: played with an activity costs needToken, played
            // without one costs 6, and never played costs 1, which matches the single token
            // chooseMmbCard takes on the first advanced game.
            if (seniorGambleInfor.hasActivity && hasPlayAdvanceGame)
            {
                activityCompose.SetVisible(true);

                activityName.txt = seniorGambleInfor.title + "";
                activityDes.txt = seniorGambleInfor.description + "";

                btnPlay.rect.y = 800;
                btnBuyAndPlay.rect.y = 800;
                btnFreeToken.rect.y = 800;
                labelDescription.rect.y = 660;

                resetActivityPics(seniorGambleInfor.rewardsArr);
                standardNum = seniorGambleInfor.needToken;
                // With enough tokens the text shows only the price and the tokens owned; otherwise
                // it adds the gem cost of the missing tokens at 5 each, e.g. needing 6 and owning
                // 2 shows 20 gems and a "Buy 4 Tokens" button.
                if (budan >= seniorGambleInfor.needToken)
                    strDescription = Datas.getArString("fortuna_gamble.UseToken_Adv_var", new int[1] { standardNum }) + "\n" + Datas.getArString("Common.youOwn") + ": " + generateTokenNum(budan);
                else
                {
                    strDescription = Datas.getArString("fortuna_gamble.UseToken_Adv_var", new int[1] { standardNum }) + "\n" + Datas.getArString("Common.Cost")+ ": " + (standardNum - budan) * 5 + " " + Datas.getArString("MainChrome.Tab_Gems") + "\n" + Datas.getArString("Common.youOwn") + ": " + generateTokenNum(budan);
                    btnBuyAndPlay.txt = Datas.getArString("Common.Buy") + " " + generateTokenNum(standardNum - budan);
                }
            }
            else if(hasPlayAdvanceGame)
            {
                // Same cost texts as the activity case, but the price is fixed at 6 and the
                // picture and title are changed for the advanced game.
                standardNum = 6;
                ball.useTile = false;
                ball.mystyle.normal.background = TextureMgr.instance().LoadTexture("character_morgause_images2", TextureType.ICON_ELSE);
                strMerLinWords = Datas.getArString("fortuna_gamble.PlayTitle_Adv");
                if (budan >= standardNum)
                {
                    strDescription = Datas.getArString("fortuna_gamble.UseToken_Adv_var", new int[1] { standardNum }) + "\n" + Datas.getArString("Common.youOwn") + ": " + generateTokenNum(budan); // 6token cost
                }
                else
                {
                    strDescription = Datas.getArString("fortuna_gamble.UseToken_Adv_var", new int[1] { standardNum }) + "\n" + Datas.getArString("Common.Cost")+ ": " + (standardNum - budan) * ITEM_COST + " " + Datas.getArString("MainChrome.Tab_Gems") + "\n" + Datas.getArString("Common.youOwn") + ": " + generateTokenNum(budan); 
                    btnBuyAndPlay.txt = Datas.getArString("Common.Buy") + " " + generateTokenNum(standardNum - budan);
                }
            }
            else
            {
                // With standardNum set to 1 just above, the UseToken_AdvDisc text is the one
                // chosen when a token is owned.
                standardNum = 1;
                ball.useTile = false;
                ball.mystyle.normal.background = TextureMgr.instance().LoadTexture("character_morgause_images2", TextureType.ICON_ELSE);
                strMerLinWords = Datas.getArString("fortuna_gamble.PlayTitle_Adv");
                if (budan >= standardNum)
                    if(standardNum != 1)
                        strDescription = Datas.getArString("fortuna_gamble.UseToken_Adv_var", new int[1] { standardNum }) + "\n" + Datas.getArString("Common.youOwn") + ": " + generateTokenNum(budan);
                    else
                        strDescription = Datas.getArString("fortuna_gamble.UseToken_AdvDisc") + "\n" + Datas.getArString("Common.youOwn") + ": " + generateTokenNum(budan);
                else
                {
                    if (standardNum != 0)
                    {
                        strDescription = Datas.getArString("fortuna_gamble.UseToken_Adv_var", new int[1] { standardNum }) + "\n" + Datas.getArString("Common.Cost") + ": " + (standardNum - budan) * 5 + " " + Datas.getArString("MainChrome.Tab_Gems") + "\n" + Datas.getArString("Common.youOwn") + ": " + generateTokenNum(budan);
                        btnBuyAndPlay.txt = Datas.getArString("Common.Buy") + " " + generateTokenNum(standardNum - budan);
                    }
                    else
                    {
                        strDescription = Datas.getArString("fortuna_gamble.UseToken_AdvDisc") + "\n"  + Datas.getArString("Common.Cost") + ": " + (standardNum - budan) * 5 + " " + Datas.getArString("MainChrome.Tab_Gems") + "\n" + Datas.getArString("Common.youOwn") + ": " + generateTokenNum(budan); 
                        btnBuyAndPlay.txt = Datas.getArString("Common.Buy") + " " + generateTokenNum(1);
                    }
                }
            }
        }
        // common gamble
        else
        {
            // The basic game always needs one token, and a gem shortfall shows a fixed cost of 5
            // gems.
            standardNum = 1;
            ball.useTile = false;
            ball.mystyle.normal.background = TextureMgr.instance().LoadTexture("character_morgause_images1", TextureType.ICON_ELSE);
            strMerLinWords = Datas.getArString("fortuna_gamble.PlayTitle");
            // A seed hasFreePlay of the string "true" counts the free play as an extra token in
            // the owned total, e.g. 2 tokens show as 3.
            if (seed["hasFreePlay"] != null && Boo.Lang.Runtime.RuntimeServices.EqualityOperator(seed["hasFreePlay"].Value, "true"))
                strDescription = Datas.getArString("fortuna_gamble.UseToken") + "\n" + Datas.getArString("Common.youOwn") + ": " + generateTokenNum(budan + 1);// Today you got a..
            else if (budan >= standardNum) // one token
                strDescription = Datas.getArString("fortuna_gamble.UseToken") + "\n" + Datas.getArString("Common.youOwn") + ": " + generateTokenNum(budan);
            else
            {
                strDescription = Datas.getArString("fortuna_gamble.UseToken") + "\n" + Datas.getArString("Common.Cost") + ": 5 " + Datas.getArString("MainChrome.Tab_Gems") + "\n" + Datas.getArString("Common.youOwn") + ": " + generateTokenNum(budan); // 5gem cost
                // In the basic game the buy button keeps the plain play text, since
                // handlePlayAndBuy buys exactly one token there.
                btnBuyAndPlay.txt = Datas.getArString("fortuna_gamble.play_playButton"); // gem is not enough                
            }
        }
    }
    
    private bool isUnlockAdvancedGame()
    {
        // Unlocking needs both a player title of at least 10 and the advanced game being open, so
        // isOpenAdVGame must be current first.
        int title = _Global.INT32(seed["player"]["title"]);
        return (title >= 10 && isOpenAdVGame) ? true : false;
    }

    //Handle squire tab click event.
    private void handleInventory()
    {
        Hash param = new Hash();
        // Opens the inventory menu on tab 1.
        param.Add("selectedTab", 1); // only use to jump up and return
        object menuParam = param;
        global::MenuMgr.getInstance().PushMenu("InventoryMenu", menuParam);
    }

    // set the param by different Id, selected Id box and Id Gift
    private void setBoxAndGiftByID(int Id)
    {
        // Id is 1-based, so Id 3 selects g_btnBoxes[2] and g_labelPics[2].
        g_rewardBox = g_btnBoxes[Id - 1];
        g_rewardGift = g_labelPics[Id - 1];
        // Saves the positions relative to their compose objects; menuPlay and menuGift add the
        // compose offset to draw the chosen pair in screen coordinates once it is taken out of the
        // compose lists.
        g_boxOldPosX = (int)g_rewardBox.rect.x;
        g_boxOldPosY = (int)g_rewardBox.rect.y;

        g_giftOldPosX = (int)g_rewardGift.rect.x;
        g_giftOldPosY = (int)g_rewardGift.rect.y;
    }
    // boxChooseMenu
    private void handleBoxByID(int id)
    {
        // Ignores further clicks once a box is chosen, so only one chooseMmbCard request goes out
        // per round.
        if (g_hasChooseBox)
            return;

        setBoxesDisabled(true);
        // The request is sent before the chosen box is taken out of the compose list; the board
        // shows the choice at once, and the reply later moves the state on to the gift state.
        chooseMmbCard(toolbarIndex == 0 ? 0 : 1);
        g_rewardBoxId = id;
        setBoxAndGiftByID(g_rewardBoxId);
        // The chosen box leaves the compose lists so menuPlay and menuGift can draw it on top of
        // the mask and light.
        addBoxesAndGiftsExceptID(g_rewardBoxId);

        g_hasChooseBox = true;
        g_hasCalculateSpeed = false;
	}

    // add All Box
    private void addAllBoxAndGift() 
	{
        // Clears both lists first so that repeated calls never add a box or gift twice.
        boxesComposeObj.clearUIObject();
        giftsComposeObj.clearUIObject();
        Button curBtn = null;
        ItemPic curLabel = null;
        for (int i = 0; i < g_btnBoxes.Length; i++)
        {
            curBtn = g_btnBoxes[i];
            curLabel = g_labelPics[i];
            boxesComposeObj.addUIObject(curBtn);
            giftsComposeObj.addUIObject(curLabel);
        }
	}

    //  change the characteristic pic of the button
    private void changeBoxPic(bool isOpen)
    {
        Button curBtn = null;
        for (int i = 0; i < g_btnBoxes.Length; i++)
        {
            curBtn = g_btnBoxes[i];
            if (isOpen)
                curBtn.mystyle.normal.background = picOpen;
            else
                curBtn.mystyle.normal.background = picUnopen;
        }
	}

    // add all the element but get rid of the ID element
    private void addBoxesAndGiftsExceptID(int Id)
    {
        // Same as addAllBoxAndGift but leaves out the 1-based Id, so eight boxes and eight gifts
        // remain.
        boxesComposeObj.clearUIObject();
        giftsComposeObj.clearUIObject();
        Button curBtn = null;
        ItemPic curLabel = null;
        for (int i = 0; i < g_btnBoxes.Length; i++)
        {
            if (Id != (i + 1)) // Addbox. addgift onething one thing
            {
                curBtn = g_btnBoxes[i];
                curLabel = g_labelPics[i];
                boxesComposeObj.addUIObject(curBtn);
                giftsComposeObj.addUIObject(curLabel);
            }
        }
	}

    public override void DrawTitle()
    {
        
    }

    public override void DrawItem()
    {
        toolBar.Draw();

        // The lock icon shows on both tabs while the advanced game is locked; on the advanced tab
        // the lock text replaces the whole game area.
        if(!isUnlock)
            lockLabel.Draw();

        if (toolbarIndex != 0 && !isUnlock)
            lockDescription.Draw();
        else
        {
            chatBg.Draw();
            chatFrame.Draw();
            chaIcon.Draw();
            costStatus.Draw();
            ball.Draw();

            // Per-frame drawing only; one-time setup for each state happens in changeState.
            switch (g_curMenuState)
            {
                case MENU_START:                
                    menuStart();
                    break;
                case MENU_PLAY:
                    menuPlay();
                    break;
                case MENU_GIFT:
                    menuGift();
                    break;
            } 
        }
    }

    private void changeState(int state)
    {
        // The new state is stored before its setup runs, so DrawItem picks it up on the next
        // frame.
        g_curMenuState = state;
        switch (state)
        {
            case MENU_START:
                stateStart();
                break;
            case MENU_PLAY:
                statePlay();
                break;
            case MENU_GIFT:
                stateGift();
                break;
        } 
    }

    public override void DrawBackground()
    {
        menuHead.Draw();
        base.DrawMiddleBg();
        frameTop.Draw();
    }

    private bool isOpenAdvancedGame()
    {
        // Open when hasAdvanced exists and is not 0.
        return seed["hasAdvanced"] != null && !Boo.Lang.Runtime.RuntimeServices.EqualityOperator(seed["hasAdvanced"].Value, 0);
    }

    // override all back function TASK 3.0
    public override void OnPush(System.Object param)
    {
        base.OnPush(param);

        // The seed must be loaded before any of the checks below read it.
        seed = GameMain.instance().getSeed();
        bgStartY = 149;
        toolbarIndex = 0;

        // tool bar
        standardNum = 0;
        toolBar.selectedIndex = toolbarIndex;              
        // Top frame strip 46 high, placed at bgStartY across the full menu width.
        frameTop.rect = new Rect(0, bgStartY, base.rect.width, 46);
        isOpenAdVGame = isOpenAdvancedGame();
        isUnlock = isUnlockAdvancedGame();
        hasPlayAdvanceGame = hasPlayedAdvanceGame();
        if (isOpenAdVGame)
            lockDescription.txt = Datas.getArString("fortuna_gamble.LockedAdv"); 
        else
            lockDescription.txt = Datas.getArString("fortuna_gamble.ClosedAdv");

        // The advanced tab is highlighted only when it is open, unlocked and never played.
        if (isOpenAdVGame && isUnlock && !hasPlayAdvanceGame)
            toolBar.changeColorByIndex(1);
        else
            toolBar.clearColorOperation();

        // title name configure
        g_btnBoxes = new Button[] { btnBox1, btnBox2, btnBox3, btnBox4, btnBox5, btnBox6, btnBox7, btnBox8, btnBox9 };
        g_labelPics = new ItemPic[] { picGift1, picGift2, picGift3, picGift4, picGift5, picGift6, picGift7, picGift8, picGift9 };
        menuHead.setTitle(Datas.getArString("fortuna_gamble.MerlinGift"));

        // interative initi
        indexChangeFunction(0);
        btnOK.txt = (Datas.getArString("Common.OK_Button") as string).ToUpper();
        btnBuyAndPlay.txt = Datas.getArString("fortuna_gamble.play_buyAndPlayButton");
        btnPlay.txt = Datas.getArString("fortuna_gamble.play_playButton");
        btnFreeToken.txt = Datas.getArString("fortuna_gamble.play_DailyFree");

        // These targets replace the field initial values used by calculateSpeed.
        g_movePosBox.x = 240f; 
        g_movePosBox.y = 465f; 
        g_movePosGift.x = 270f; 
        g_movePosGift.y = 530f;

        //method binding
        btnBuyAndPlay.OnClick = new System.Action(handlePlayAndBuy);        
        btnPlay.OnClick = new System.Action(handlePlay);
        // The daily free play and the normal play share one handler; chooseMmbCard decides
        // afterwards whether a token is taken.
        btnFreeToken.OnClick = new System.Action(handlePlay);
        btnOK.OnClick = new System.Action(handleOK);

        // Puts every box and gift back on the grid at original size, all in the compose lists, and
        // closed.
        resetBoxesPositionToNormal(); // set the pos of gift and box as POSITION_X POSITION_Y
        addAllBoxAndGift();
        g_rewardBox = null;
        g_rewardGift = null;
        g_hasChooseBox = false;
        g_hasCalculateSpeed = false;

        g_boxOldPosX = 0;// old pos
        g_boxOldPosY = 0;
        initiateMenu();
        changeBoxPic(false); // Set currect picture of background    
        setBoxesDisabled(true);
    }

    // bind all 9 button method 
    private void initiateMenu()
    {
        Button curBtn = null;
        for (int i = 0; i < g_btnBoxes.Length; i++)
        {
            curBtn = g_btnBoxes[i];
            // The 1-based id travels to handleBoxClick as the click parameter. Boxes are enabled
            // here, but callers usually disable them right after until Play is pressed.
            curBtn.clickParam = i + 1;
            curBtn.OnClick = new System.Action<object>(handleBoxClick);
            curBtn.SetDisabled(false);
        }
    }

    // Button.SetDisable Mark
    private void setBoxesDisabled(bool _enable)
    {
        Button curBtn = null;
        for (int i = 0; i < g_btnBoxes.Length; i++)
        {
            curBtn = g_btnBoxes[i];
            curBtn.SetDisabled(_enable); // true have no gift to public
        }
    }

    // reset all the box
    private void resetBoxesPositionToNormal() 
	{
        Button curBtn = null;
        Label curLabel = null;
        ItemPic itemLabel = null;

        for (int i = 0; i < g_btnBoxes.Length; i++)
        {            
            curBtn = g_btnBoxes[i];
            itemLabel = g_labelPics[i];
            // Restores both position and size, undoing the growth added in menuGift; e.g. index 7
            // becomes a 128x147 box at (225, 370) and an 80x80 gift at (245, 420).
            curBtn.rect = new Rect(POSITION_X[(i % 3)], POSITION_Y[(i - (i % 3)) / 3], g_originalBox.x, g_originalBox.y);
            itemLabel.SetSize(new Rect(POSITION_GIFT_X[(i % 3)], POSITION_GIFT_Y[(i - (i % 3)) / 3], g_originalGift.x, g_originalGift.y));
        }
        // The light also gets its original size back.
        labelBoxlight.rect.width = g_originalLight.x;
        labelBoxlight.rect.height = g_originalLight.y;
    }

    // reset gift
    private void resetGiftsPositionToNormal()
    {
        ItemPic curLabel = null; 
        for (int i = 0; i < g_labelPics.Length; i++)
        {
            curLabel = g_labelPics[i];
            // Only moves gifts back to their grid cells; their sizes stay until
            // resetBoxesPositionToNormal runs.
            curLabel.rect.x = POSITION_GIFT_X[(i % 3)];
            curLabel.rect.y = POSITION_GIFT_Y[(i - (i % 3)) / 3];
        }        
	}

    // When update position change from rect.y. change the position of pic
    private void stateStart()
    {
        // Must run first: it sets standardNum, strMerLinWords and strDescription, which the button
        // choice and labels below use.
        changeBallPicAndString(toolbarIndex);

        g_tokenCount = (int)MyItems.instance().countForItem(IID);
        btnFreeToken.SetVisible(false);
        btnPlay.SetVisible(false);
        btnBuyAndPlay.SetVisible(false);

        // The free play button appears only on the basic tab while hasFreePlay is "true";
        // otherwise Play shows if tokens cover standardNum and Buy and Play shows if they don't.
        if (seed["hasFreePlay"] != null && Boo.Lang.Runtime.RuntimeServices.EqualityOperator(seed["hasFreePlay"].Value, "true") && toolbarIndex == 0)
        {
            costStatus.txt = strMerLinWords;
            labelDescription.txt = strDescription;
            btnFreeToken.SetVisible(true);
        }
        else
        {
            costStatus.txt = strMerLinWords;
            labelDescription.txt = strDescription;
            if (g_tokenCount >= standardNum)
                btnPlay.SetVisible(true);
            else
                btnBuyAndPlay.SetVisible(true);
        }
    }

    // menu Display 560+
    private void menuStart()
    {
        boxesComposeObj.Draw();
        labelBackFrame.Draw();
        labelMask.Draw();
        labelMask1.Draw();
        labelMaskFrame.Draw();
        labelDescription.Draw();
        activityCompose.Draw();

        btnFreeToken.Draw();
        btnPlay.Draw();
        btnBuyAndPlay.Draw();
    }

    private string strMerLinWords;
    private string strDescription;

    /// <summary>
    /// Uses the plural text only above 1, so both 0 and 1 get the singular word.
    /// </summary>
    private string generateTokenNum(int num)
    {
        string returnStr = null;
        if (num > 1)
            returnStr = num + " " + Datas.getArString("fortuna_gamble.Tokens");
        else
            returnStr = num + " " + Datas.getArString("fortuna_gamble.Token");

        return returnStr;
    }

    private int normalPositionY = 560 + 140;// sub label pos

    // Buttons Event functions

    private void handlePlayAndBuy()
    {     
        // The advanced game buys only the missing tokens, e.g. needing 6 and owning 2 checks 20
        // gems and then requests 4; the basic game checks 5 gems and requests 1.
        if (toolbarIndex != 0) // Not Common gamble
        {
            int num = (int)(standardNum - MyItems.instance().countForItem(IID));
            if (Payment.instance().CheckGems(ITEM_COST * num))
                getToken(num);
        }
        else if (Payment.instance().CheckGems(ITEM_COST))
        {
            getToken(1);
        }
    }

    private void handlePlay()
    {
        // Entering play enables the boxes so one can be picked.
        g_hasChooseBox = false;
        changeState(MENU_PLAY);
        setBoxesDisabled(false);
    }
	
    // display
    private void statePlay()
    {
        costStatus.txt = Datas.getArString("fortuna_gamble.PlayDescription"); // Choose three boxes
    }

    private void menuPlay() 
	{
        // Before a choice the frames sit under the boxes; after it, the mask and frames cover the
        // other boxes and only the light and chosen box are drawn on top.
        if (!g_hasChooseBox)
        {
            labelBackFrame.Draw();
            labelMaskFrame.Draw();
        }

        boxesComposeObj.Draw();

        if (g_hasChooseBox) // change pic path
        {
            labelBackFrame.Draw();
            labelMask.Draw();
            labelMaskFrame.Draw();
            // boxComposeObj just a move pic same rect of boximage  but larger            
            g_rewardBox.rect.x = g_boxOldPosX + boxesComposeObj.rect.x;
            g_rewardBox.rect.y = g_boxOldPosY + boxesComposeObj.rect.y;
            // two way open or close    
            labelBoxlight.rect.x = g_boxOldPosX + boxesComposeObj.rect.x - 47;
            labelBoxlight.rect.y = g_boxOldPosY + boxesComposeObj.rect.y - 21;
            labelBoxlight.Draw();
            g_rewardBox.Draw();
        }
    }

    private bool g_hasChooseBox;

    private bool g_hasCalculateSpeed;
    private Button g_rewardBox;
    private ItemPic g_rewardGift;
    private bool g_hasTakenFreeGamble = false;

    private int g_boxOldPosX;
    private int g_boxOldPosY;
    private int g_giftOldPosX;
    private int g_giftOldPosY;

    private Vector2 g_originalBox = new Vector2(128f, 147f);
    private Vector2 g_originalLight = new Vector2(223f, 222f);
    private Vector2 g_originalGift = new Vector2(80f, 80f);
    private Vector2 g_movePosBox = new Vector2(230f, 500f);
    private Vector2 g_movePosGift = new Vector2(285f, 580f);
    private Vector2 g_speedBox = new Vector2(); //Vector2代表2D中的x,y轴，数据类型为Float
    private Vector2 g_speedGift = new Vector2();

    private void handleBoxClick(System.Object param)
    {
        // Boxes are put back in place before the choice, so each round starts with saved offsets
        // from the normal grid.
        int id = _Global.INT32(param);
        resetBoxesPositionToNormal();
        handleBoxByID(id);//MENU_PLAY....
    }

    private int g_curMenuState;

    /// <summary>
    /// Values used by changeState and DrawItem; any other value, such as the initial 0, draws
    /// nothing in the game area.
    /// </summary>
    private const int MENU_START = 1;
    private const int MENU_PLAY = 2;
    private const int MENU_GIFT = 4;

    /// <summary>
    /// Both counts are frames of menuGift: PAUSE frames of light, then DURATION frames of movement.
    /// </summary>
    private static int DURATION = 10;
    private static int PAUSE = 10;

    /// <summary>
    /// Gems per token, used when buying and in the advanced cost text.
    /// </summary>
    private static int ITEM_COST = 5;
    private static int IID = 599;    
    private Button[] g_btnBoxes;
    private ItemPic[] g_labelPics;

    private int g_account;

    // menu ok button handler
    private void handleOK()
    {
        // Returns to the start screen and then restores the board, so the next round starts with
        // all nine closed boxes and a zeroed frame counter.
        changeState(MENU_START);
        g_hasChooseBox = false;
        resetBoxesPositionToNormal();
        addAllBoxAndGift();
        changeBoxPic(false);
        g_account = 0;
    }
    //Won confirm

    private void stateGift()
    {
        costStatus.txt = Datas.getArString("fortuna_gamble.win_youWon");// your won
        // Name and description keys come from the prize id, e.g. prize 12 reads "itemName.i12" and
        // "itemDesc.i12".
        giftName.txt = Datas.getArString("itemName.i" + g_itemPrize);
        explanationForGift.txt = Datas.getArString("itemDesc.i" + g_itemPrize);
    }
    
    // choose one of the box display
    private void menuGift() 
    {
        // Nothing is drawn until a box has been chosen.
        if (g_rewardBox == null || g_rewardGift == null)
            return;
        // Counts calls from 1: frames 1-9 show the light, frames 10-19 grow and move the box and
        // gift, and from frame 20 the OK button and win panel appear.
        g_account++;
        // from here all the ComposedObj
        boxesComposeObj.Draw();
        giftsComposeObj.Draw();
        labelBackFrame.Draw();
        

        if (g_account < PAUSE)
        {
            labelBoxlight.Draw();
        }
        else
        {
            labelMask.Draw();
            labelMask1.Draw();
        }

        labelMaskFrame.Draw();
        

        g_rewardBox.Draw();

        // proccess the g_rewardGift
        if (!g_hasCalculateSpeed)
        {
            // the gift pic is behind rewardBox pic
            g_rewardGift.rect.x = giftsComposeObj.rect.x + g_giftOldPosX;
            g_rewardGift.rect.y = giftsComposeObj.rect.y + g_giftOldPosY;
            calculateSpeed();
            g_hasCalculateSpeed = true;
        }

        g_rewardGift.Draw();

        // cooperate with stateStart function pauseinter dilatation and reduce process of animation
        if ((g_account < DURATION + PAUSE) && (g_account >= PAUSE))
        {
            // Over the 10 growth frames the box gains 60 and becomes 188x207, while the gift gains
            // 30 and becomes 110x110, and both reach their move targets.
            g_rewardBox.rect.width = g_rewardBox.rect.width + 6;
            g_rewardBox.rect.height = g_rewardBox.rect.height + 6;

            g_rewardBox.rect.x = g_rewardBox.rect.x + g_speedBox.x;
            g_rewardBox.rect.y = g_rewardBox.rect.y + g_speedBox.y;
            g_rewardGift.SetSize(
                new Rect(g_rewardGift.rect.x + g_speedGift.x,
                g_rewardGift.rect.y + g_speedGift.y,
                g_rewardGift.rect.width + 3,
                g_rewardGift.rect.height + 3));
        }
        else if (g_account >= (DURATION + PAUSE))
        {
            // The win panel and OK button stay on screen until handleOK changes the state.
            btnOK.Draw();
            costStatus.txt = Datas.getArString("fortuna_gamble.WonDesc");
            wonComposeObj.Draw();
        }
    }

    private int g_itemPrize;
    private HashObject seed;

    //Update the images of the gifts.
    private void changeGiftPic(HashObject _result, int isAdvanced)    
    {
        // Puts the prize in the chosen box and deals the other server box values, minus every
        // entry equal to the prize, into the remaining slots in order.
        int prize = _Global.INT32(_result["prize"]);
        Array boxArr = _Global.GetObjectValues(_result["boxes"]); //转变成对象
        Array pArr = new Array();
        ItemPic curLabel = null;
        for (int i = 0; i < boxArr.length; i++)
        {
            if (!Boo.Lang.Runtime.RuntimeServices.EqualityOperator(prize, (boxArr[i] as HashObject).Value))
                pArr.push(boxArr[i]);
        }

        int count = 0;
        TileSprite spt = TextureMgr.instance().ItemSpt();
        for (int i = 0; i < g_labelPics.Length; i++)
        {
            curLabel = g_labelPics[i];
            if (i + 1 == g_rewardBoxId)
            {
                curLabel.SetId(prize);
            }
            else if (count < pArr.length)
            {
                curLabel.SetId(Boo.Lang.Runtime.RuntimeServices.UnboxInt32((pArr[count] as HashObject).Value));                
                count++;
            }
        }
    }

    // 做了什么事情  根据类型
    public virtual void chooseMmbCard(int isAdvanced)
    {
        Array arr;
        // Normal Gamble
        int seniorGambNum = curSeniorGambleNum;
        {            
            var gambleType = isAdvanced;
            arr = new Array();
            // Request body is [type, count], with type 0 for basic and 1 for advanced.
            arr.Push(gambleType);
            arr.Push(seniorGambNum);
            ICallable callback = new Callable(new System.Action<HashObject>(
                delegate(HashObject result)
                {
                    // On success the prize is added to the items, the boxes open, the gifts are
                    // filled, the animation counter is reset and tokens are taken according to how
                    // the game was paid for.
                    if (Boo.Lang.Runtime.RuntimeServices.ToBool(result["ok"].Value))
                    {
                        g_itemPrize = _Global.INT32(result["prize"]);
                        MyItems.instance().AddItem(g_itemPrize);
                        resetGiftsPositionToNormal();
                        changeBoxPic(true);
                        changeGiftPic(result, gambleType);
                        g_account = 0;
                        //tick off the free gamble use
                        if (seed["hasFreePlay"] != null && Boo.Lang.Runtime.RuntimeServices.EqualityOperator(seed["hasFreePlay"].Value, "true") && gambleType == 0)
                        {
                            seed["hasFreePlay"].Value = "false";
                            MenuMgr.getInstance().MainChrom.chromBtnGamble.SetCnt(0);
                        }
                        else if (gambleType == 0)//change the token difference 
                        {
                            // Basic plays take one token, only if one is owned.
                            if (MyItems.instance().countForItem(IID) > 0)
                                MyItems.instance().subtractItem(IID);
                        }
                        else
                        {
                            // A played advanced game takes 6 tokens, or needToken during an
                            // activity; the first advanced game takes one token and sets
                            // hasAdvanced to 1, so later checks treat it as played.
                            if (hasPlayedAdvanceGame())
                            {
                                if (!seniorGambleInfor.hasActivity)
                                {
                                    MyItems.instance().subtractItem(IID, 6);
                                }
                                else
                                    MyItems.instance().subtractItem(IID, seniorGambleInfor.needToken);
                            }
                            else
                            {
                                if (MyItems.instance().countForItem(IID) > 0)
                                    MyItems.instance().subtractItem(IID);
                                seed["hasAdvanced"].Value = 1;
                                hasPlayAdvanceGame = hasPlayedAdvanceGame();
                            }
                        }
                        g_prize = _Global.INT32(result["prize"]);
                        g_boxes = result["boxes"];

                        // Entered last, so stateGift reads the g_itemPrize set above.
                        changeState(MENU_GIFT);
                        SoundMgr.instance().PlayEffect("rare_drop", false);
                    }
                    else
                        _Global.Log("chooseMmbCard is error");
                }));

            // A failed request opens the same retry dialog as a failed settings fetch.
            UnityNet.reqChooseMmbCard(arr, callback, new Callable(new System.Action<string, string>(errorBack)));
        }
    }

    public override void Update()
    {
        base.Update();
        // The toolbar needs its own update each frame alongside the base menu.
        toolBar.Update();  
    }

    /// <summary>
    /// Buys num tokens: one uses the single-token request with [IID], more use the batch request
    /// with [IID, num]. No error callback is passed, and an ok of false changes nothing.
    /// </summary>
    public virtual void getToken(int num) //Get a token.
    {
        Array arr;
        var bs = num;
        arr = new Array();
        arr.Add(IID);

        if (bs > 1) 
        {
            arr.Add(bs);
        }

        ICallable reqGemCallback = new Callable(new System.Action<HashObject>(
            delegate(HashObject result)
            {
                if (Boo.Lang.Runtime.RuntimeServices.ToBool(result["ok"].Value))
                {
                    //Check for a flag that tells us if it came from gems
                    //purchased through the website.
                    bool fromGems = ((result["isWorldGem"] == null) ||
                        Boo.Lang.Runtime.RuntimeServices.EqualityOperator(result["isWorldGem"].Value, false));

                    if (bs > 1)
                    {
                        // Batch replies list one result per token; only successful entries are
                        // charged and granted, e.g. asking for 4 with 3 successes takes 15 gems
                        // and adds 3 tokens.
                        Array boxArr = _Global.GetObjectValues(result["result"]);

                        int count = 0;
                        for (int i = 0; i < boxArr.length; i++)
                        {
                            if (Boo.Lang.Runtime.RuntimeServices.ToBool((boxArr[i] as HashObject)["ok"].Value))
                            {
                                count++;
                            }
                        }

                        Payment.instance().SubtractGems(ITEM_COST * count, fromGems);
                        MyItems.instance().AddItem(IID, count);
                        // After a batch buy, which only the advanced tab makes, the start screen
                        // is rebuilt so the new token count gives the Play button.
                        changeState(MENU_START);
                        setBoxesDisabled(true);
                        g_hasChooseBox = false;
                    }
                    else
                    {
                        Payment.instance().SubtractGems(ITEM_COST, fromGems);
                        MyItems.instance().AddItem(IID);
                        // A single-token buy on the advanced tab goes back to the start screen to
                        // recompute the cost, while on the basic tab it goes straight to play with
                        // the boxes enabled.
                        if (this.toolbarIndex != 0)
                        {
                            changeState(MENU_START);
                            setBoxesDisabled(true);
                            g_hasChooseBox = false;
                        }
                        else
                        {
                            changeState(MENU_PLAY);
                            setBoxesDisabled(false);
                            g_hasChooseBox = false;
                        }
                    }
                }
            }));
        if (bs > 1)
            UnityNet.reqGetTokens(arr, reqGemCallback, null);
        else
            UnityNet.reqGetToken(arr, reqGemCallback, null);
    }

    // Wraps a delegate so it can be passed where a callable is expected
    private class Callable : ICallable
    {
        /// <summary>
        /// Any delegate type is accepted; Call passes its argument array to DynamicInvoke, so the
        /// arguments must match the delegate's parameters in count and type or the call throws.
        /// </summary>
        private System.Delegate target;

        public Callable(System.Delegate target)
        {
            this.target = target;
        }

        public object Call(object[] args)
        {
            return target.DynamicInvoke(args);
        }
    }
}
