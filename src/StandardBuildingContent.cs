/*
 * Fills and draws a building detail panel with three parts: a description area, a status bar with
 * two action buttons, and a requirement list. UpdateData takes a BuildingInfo, has the requirement
 * list evaluate its requirements, and then rebuilds labels, buttons, prices and visibility in
 * showContent. showContent then hands the result to the prestige and city checks, which may
 * override it. Button clicks carry an action string that callStausAction turns into Building calls
 * or confirmation dialogs. Destroy and deconstruct go through checkBuilding before their confirm
 * dialogs. Init must run before UpdateData, Draw or Update, because it creates the requirement
 * list that all three use, and Clear destroys that list again.
 */
using System;
using Boo.Lang;
using UnityEngine;

[System.Serializable]
public class StandardBuildingContent : UIObject
{
    public ComposedUIObj content;
    public Label l_bg1;
    public Label l_bg2;
    public Button con_btn_destroy;
    public Button con_btn_desconstruct;
    public Label con_img;
    public Label con_title1;
    public Label con_title2;
    public Label l_NextLevel;
    public Label l_Prestige;
    public Label l_star1;
    public Label l_star2;
    public Label l_star3;
    public Label con_tc1;
    public Label con_tc2;
    public ComposedUIObj statuscon;
    public Button sc_btn1;
    public Button sc_btn2;
    public Label sc_l_status;
    public Label sc_l_time;
    public Label sc_l_price;
    public SaleComponent sc_l_saleComp;
    public Label sc_l_instanttip;
    public Label sc_l_bg;
    public Label sc_l_err;
    public RequireContent clone_requirecon;
    /// <summary>
    /// Per-instance copy created from clone_requirecon in Init and destroyed in Clear; it is null
    /// before Init and after Clear.
    /// </summary>
    RequireContent requirecon;
    public Button btnHelp;
    public UnityEngine.Texture2D bgTexture;
    public UnityEngine.Texture2D lineTexture1;
    public UnityEngine.Texture2D lineTexture2;
    Label l_time;
    /// <summary>
    /// Set only by UpdateData; every handler below reads it, so they assume UpdateData has already
    /// run with a BuildingInfo.
    /// </summary>
    protected Building.BuildingInfo buildingInfo;
    /// <summary>
    /// Starts as the requirement list's verdict, then showContent narrows it to false when another
    /// building is upgrading or this one is at top level.
    /// </summary>
    protected bool req_ok;
    protected string req_res;
    /// <summary>
    /// Set by setWaitingFlagTrue and consumed by showContent, which starts a normal upgrade once
    /// the city's build queue is empty and then clears the flag.
    /// </summary>
    bool isWaitingBuild = false;
    public UIRotation rotation;
    /// <summary>
    /// Two x positions for the first status button: X1 is used where both buttons show, and X2 in
    /// every branch that hides the second button.
    /// </summary>
    public int BTN_BUILD_X1 = 140;
    public int BTN_BUILD_X2 = 420;
    /// <summary>
    /// When true, Init resizes and repositions the status labels, error label and instant tip
    /// relative to the status container.
    /// </summary>
    public bool Adjust_Rect = true;
    float resourceToGems;
    Payment.PaymentElement _PayItem;
    int _CurPrice;
    /// <summary>
    /// Set by showContent only when another building is upgrading and instant build is offered;
    /// Draw then refreshes the availability countdown every frame.
    /// </summary>
    bool isStatus_time;
    /// <summary>
    /// Click parameters stored on the status buttons and matched by value in callStausAction.
    /// </summary>
    static string ACTION_CANCEL = "cancel";
    static string ACTION_INSTANTBUILD = "instand_build";
    static string ACTION_UPGRADE = "upgrade";
    static string ACTION_SPEEDUP = "speed_up";
    static string ACTION_BUILD = "build";
    static string ACTION_PRESTIGE = "prestige";
    /// <summary>
    /// Layout numbers for the next-level label and the prestige stars in
    /// SetPrestigeRelativeComponent.
    /// </summary>
    static int NEXTLEVEL_X = 25;
    static int STAR_WIDTH = 25;
    static int STAR_OFFSET = 14;

    /// <summary>
    /// Adapts a parameterless Action to the ICallable interface used by dialog and error callbacks;
    /// Call ignores its arguments and returns null.
    /// </summary>
    class CallableAction : ICallable
    {
        Action action;

        public CallableAction(Action action)
        {
            this.action = action;
        }

        public object Call(object[] args)
        {
            action();
            return null;
        }
    }

    /// <summary>
    /// Draws all children inside a group at this panel's rect, so their rects are relative to it.
    /// Later draws appear on top, so the sale component is drawn over the status bar.
    /// </summary>
    public override int Draw()
    {
		GUI.BeginGroup(rect);

		DrawBackground();

        if (l_bg1)
        {
            l_bg1.Draw();
            l_bg2.Draw();
        }

        content.Draw();

        btnHelp.Draw();

        // Recomputes the build countdown each frame from the live queue element; a negative
        // remaining time leaves the last text unchanged.
        if (buildingInfo != null && buildingInfo.queueStatus != null && (buildingInfo.queueStatus as BuildingQueueMgr.QueueElement).timeRemaining >= 0)
            sc_l_time.txt = _Global.timeFormatStrPlus((buildingInfo.queueStatus as BuildingQueueMgr.QueueElement).timeRemaining);

        // Uses the other building's queue time so the "available in" text ticks down while this
        // panel waits for the queue to free up.
        if (this.isStatus_time && buildingInfo != null && null != buildingInfo.otherQueueStatus)
            sc_l_status.txt = global::Datas.getArString("ModalBuild.AvailableTime") + _Global.timeFormatStrPlus((buildingInfo.otherQueueStatus as BuildingQueueMgr.QueueElement).timeRemaining);

        
        sc_l_err.Draw();

        sc_l_instanttip.Draw();
        
        statuscon.Draw();

        requirecon.Draw();

        sc_l_saleComp.Draw();

		GUI.EndGroup();

        return 0;
    }

    /// <summary>
    /// Must run once before UpdateData, because showContent and showRequire dereference requirecon,
    /// which is created here from the clone template.
    /// </summary>
    public override void Init()
    {
        content.Init();
        content.show = true;
        statuscon.Init();
        statuscon.show = true;

        // Widens the status labels and places the error label and instant tip 11.7 units below the
        // top of the status container, so that they share the row the buttons use.
        if (Adjust_Rect)
        {
            statuscon.rect.x = 0;
            sc_l_status.rect.width = 400;
            sc_l_time.rect.width = 500;
            sc_l_price.rect.width = 250;

            
            sc_l_err.rect.width = 373.7f;
            sc_l_err.rect.height = 106;
            sc_l_err.rect.y = statuscon.rect.y + 11.7f;
            sc_l_err.mystyle.padding.right = 10;

            
            sc_l_instanttip.rect.y = statuscon.rect.y + 11.7f;
        }
		
        rect.y = 150;

        // Instantiates a separate requirement list so that each panel owns its copy; Clear
        // destroys exactly this instance.
        requirecon = (RequireContent)UnityEngine.Object.Instantiate(clone_requirecon);
        requirecon.Init();

        sc_l_saleComp.Init();
        con_tc1.SetVisible(false);
        con_title1.SetVisible(false);
        con_btn_destroy.txt = global::Datas.getArString("Common.Salvage_Button");
        con_btn_desconstruct.txt = global::Datas.getArString("Common.Demolish_Button");

        sc_l_price.mystyle.clipping = TextClipping.Overflow;

        l_star1.mystyle.normal.background = TextureMgr.instance().LoadTexture("icon_quest_recommend",TextureType.ICON);
        l_star2.mystyle.normal.background = TextureMgr.instance().LoadTexture("icon_quest_recommend",TextureType.ICON);
        l_star3.mystyle.normal.background = TextureMgr.instance().LoadTexture("icon_quest_recommend",TextureType.ICON);
        // Stars start hidden; SetPrestigeRelativeComponent shows up to three of them based on the
        // next level's prestige value.
        l_star1.SetVisible(false);
        l_star2.SetVisible(false);
        l_star3.SetVisible(false);
        sc_l_price.SetFont(FontSize.FONTSIZE_MEDIUM,FontType.Arial);
        sc_l_price.SetNormalTxtColor(FontColor.Font_White);
        sc_l_time.SetFont(FontSize.FONTSIZE_MEDIUM,FontType.Arial);
        sc_l_time.SetNormalTxtColor(FontColor.Font_White);
        // Clears any pending auto-upgrade request left over from an earlier use of the panel.
        isWaitingBuild = false;
    }
    
    public virtual void UpdateData(object param)
    {
        UpdateData(param, false);
    }

    /// <summary>
    /// The order matters: showRequire evaluates the requirements first, so requirecon.req_ok is
    /// current before it is copied and before showContent reads it. param must be a BuildingInfo,
    /// because HasHelp reads buildingInfo without a null check.
    /// </summary>
    public virtual void UpdateData(object param, bool requireAutoSize)
    {
        this.buildingInfo = param as Building.BuildingInfo;

        //ITEM- show requirement content
        showRequire(requireAutoSize);
        this.req_ok = requirecon.req_ok;
        
        //ITEM- show information content
        showContent();

        btnHelp.visible = HasHelp();
    }

    /// <summary>
    /// Help is hidden only for the workshop, stable and blacksmith types; every other type gets the
    /// help button.
    /// </summary>
    bool HasHelp()
    {
        if( buildingInfo.typeId == Constant.Building.WORKSHOP || 
            buildingInfo.typeId == Constant.Building.STABLE || 
            buildingInfo.typeId == Constant.Building.BLACKSMITH ) return false;
        return true;
    }
    
    /// <summary>
    /// The sale component is updated only while it has a cut-price sale to count down.
    /// </summary>
    public override void Update()
    {
        requirecon.Update();
        
        if (sc_l_saleComp && sc_l_saleComp.gethasCutSale())
            sc_l_saleComp.Update();
    }

    /// <summary>
    /// Sets the size, content area and default buttons on the dialog from MenuMgr before pushing
    /// it, and returns it so a caller such as the cancel path can change its button text
    /// afterwards.
    /// </summary>
    protected virtual ConfirmDialog PushCustomDialog(string content, string title, ICallable okFun, ICallable cancelFun)
    {
        ConfirmDialog dialog = MenuMgr.getInstance().getConfirmDialog();
        dialog.setLayout(600, 320);
        dialog.setContentRect(70, 75, 0, 140);
        dialog.setDefaultButtonText();
        MenuMgr.getInstance().PushConfirmDialog(content, title, okFun, cancelFun);
        return dialog;
    }//pushCustomDialog

    /// <summary>
    /// Rebuilds the whole panel for the current buildingInfo. A null info returns early and leaves
    /// the previous state. The status bar follows four cases: this building is in the queue,
    /// another building is in the queue, the requirements are met, or the requirements are not met.
    /// </summary>
    protected virtual void showContent()
    {
        if (buildingInfo == null) return;

        // The castle slot, slot 0, places the requirement list lower, at 422 instead of 360.
        if (buildingInfo.slotId == 0)
            requirecon.rect.y = 422;
        else
            requirecon.rect.y = 360;
        //ITEM- respective content

        Label l_des = null;
        l_des = content.getChildByID("l_description") as Label;
        l_des.txt = buildingInfo.description;

        Label l_con1 = null;
        l_con1 = content.getChildByID("l_content1") as Label;
        l_con1.txt = buildingInfo.curLevel_description;

        Label l_con2 = null;
        l_con2 = content.getChildByID("l_content2") as Label;
        l_con2.txt = buildingInfo.nextLevel_description;

        Label l_img = null;
        l_img = content.getChildByID("img_building") as Label;
        l_img.useTile = true;
        l_img.tile = TextureMgr.instance().BuildingSpt().GetTile(buildingInfo.buildingTexturePath);

        //ITEM- respective status
        Button btn1 = null; Button btn2 = null;
        btn1 = statuscon.getChildByID("btn_ac1") as Button;
        btn2 = statuscon.getChildByID("btn_ac2") as Button;
        btn2.changeToGreen();
        // Both status buttons route clicks through callStausAction; the button's clickParam
        // decides which action runs.
        btn1.OnClick = new Action<object>(callStausAction);
        btn2.OnClick = new Action<object>(callStausAction);
        l_time = statuscon.getChildByID("l_time") as Label;

        bool isGemEnough;
        isGemEnough = false;

        // Despite its name, this flag is true when the player's level is at least 4; it gates
        // every instant-build offer below.
        isGemEnough = (Player.getInstance().playerVO.level >= 4);

        Label l_status = statuscon.getChildByID("l_status") as Label;

        int cityId = GameMain.instance().getCurCityId();

        // True when any building in the current city is queued, whether or not it is this one.
        bool IsUpgrading = BuildingQueueMgr.instance().first(cityId) != null;

        req_ok = req_ok && !buildingInfo.isOtherUpgrade && !buildingInfo.isTopLevel;

        // Sets default visibility from req_ok; each branch below then overrides the parts it uses.
        btn1.SetVisible(req_ok);
        btn2.SetVisible(req_ok);
        l_time.SetVisible(req_ok);
        sc_l_price.SetVisible(req_ok);
        sc_l_status.SetVisible(req_ok);

        bool showCanBuildAndDemolish = true;

        sc_l_err.SetVisible(false);
        sc_l_bg.SetVisible(false);
        sc_l_instanttip.SetVisible(false);

        con_title2.SetVisible(!buildingInfo.isTopLevel);
        if (l_bg1) l_bg1.SetVisible(!buildingInfo.isTopLevel);
        con_title2.txt = global::Datas.getArString("BuildingModal.NextLevel") + " " + (buildingInfo.curLevel + 1);

        btn1.changeToBlue();
        btn1.rect.x = BTN_BUILD_X1;
        // Reset on every refresh, so the countdown in Draw stays active only if the "another
        // building upgrading" branch sets it again.
        isStatus_time = false;

        sc_l_price.rect.x = btn2.rect.x;
        sc_l_saleComp.rect.x = btn2.rect.x + 2;
        sc_l_saleComp.SetVisible(false);
        // Resets the time colour to white because the blocked branches below switch it to red.
        l_time.mystyle.normal.textColor = _Global.ARGB("0xFFFFFFFF");

        HashObject seed = GameMain.instance().getSeed();

        // Discount multiplier for gem prices read from the seed; a value of 1 keeps the full
        // price.
        float buyUpgradRateBuilding = _Global.FLOAT(seed["buyUpgradRateBuilding"].Value);
        HashObject upgradeRate = seed["upgradeRate"];
        // This building is upgrading or being destroyed, so only Cancel and Speed up are offered.
        if (buildingInfo.queueStatus != null)
        {//isUpgrad
            //ITEM- building is upgraing or destorying,mean can't do anything
            if (Boo.Lang.Runtime.RuntimeServices.ToBool(buildingInfo.isDestorying))
                l_status.txt = global::Datas.getArString("ModalBuild.ST_Destorying");
            else
                l_status.txt = global::Datas.getArString("ModalBuild.ST_Upgrading");
            btn1.SetVisible(true);
            btn1.clickParam = ACTION_CANCEL;
            btn1.txt = global::Datas.getArString("Common.Cancel");
            btn2.clickParam = ACTION_SPEEDUP;
            btn2.txt = global::Datas.getArString("Common.Speedup");
            sc_l_status.rect.x = btn1.rect.x;
            sc_l_time.rect.x = btn2.rect.x;
            l_status.SetVisible(true);
            l_time.SetVisible(true);
            btn1.SetVisible(true);
            btn2.SetVisible(true);
            sc_l_price.SetVisible(false);
            sc_l_saleComp.SetVisible(false);
        }
        else if (!buildingInfo.isTopLevel)
        {
            //ITEM- show upgrade req or destory req
            if (requirecon.req_ok)
            {//normal build or stone 

                btn1.txt = global::Datas.getArString("ModalBuild.ManualUpgrade");
                // Another building is in the city queue, so a manual upgrade cannot start. Players
                // at level 4 or above get instant build, and the others see the one-at-a-time
                // error with red build time.
                if (IsUpgrading)
                {
                    sc_l_err.SetVisible(!isGemEnough);
                    btn1.SetVisible(true);
                    l_time.SetVisible(!isGemEnough);
                    sc_l_status.SetVisible(isGemEnough);
                    btn2.SetVisible(isGemEnough);
                    sc_l_price.SetVisible(isGemEnough);

                    int directbuyType = 0;

                    // A missing directbuyType counts as 0, which greys the manual button, although
                    // it still opens direct buy.
                    if (seed["directbuyType"] != null) directbuyType = _Global.INT32(seed["directbuyType"]);
                    if (directbuyType == 0) btn1.changeToGrey();

                    // Replaces the status-action handler, so in this case the first button
                    // finishes the queued building with gems instead of upgrading.
                    btn1.OnClick = new Action(openDirectBuy);

                    l_time.mystyle.normal.textColor = _Global.ARGB("0xFFFB3C48");

                    if (isGemEnough)
                    {
                        btn1.rect.x = BTN_BUILD_X1;
                        btn2.clickParam = ACTION_INSTANTBUILD;
                        btn2.txt = global::Datas.getArString("ModalBuild.InstantBuild");
                        sc_l_status.rect.x = btn1.rect.x;

                        this.isStatus_time = true;
                        if (buildingInfo.otherQueueStatus != null)
                            sc_l_status.txt = global::Datas.getArString("ModalBuild.AvaiableTime") + _Global.timeFormatStrPlus((buildingInfo.otherQueueStatus as BuildingQueueMgr.QueueElement).timeRemaining);
                        // Scales the rate to an integer and adds 9999 before the integer division
                        // by 10000, which rounds the discounted price up. Example: 151 gems at
                        // rate 0.8 gives (151*8000+9999)/10000 = 121, that is ceil(120.8).
                        int price = (Mathf.CeilToInt((Building.instance().getInstantBuildGem(buildingInfo.typeId, buildingInfo.curLevel + 1) * _Global.INT32(buyUpgradRateBuilding * 10000) + 9999) / 10000));
                        // Undiscounted gem cost, shown struck through beside the discounted price
                        // when a sale is active.
                        int normor = Mathf.CeilToInt(Building.instance().getInstantBuildGem(buildingInfo.typeId, buildingInfo.curLevel + 1));
                        // A building sale with isShow equal to 1 switches from the plain price
                        // label to the sale component, which shows both prices and the sale's
                        // start and end times.
                        if (upgradeRate != null && upgradeRate["building"] != null && upgradeRate["building"]["isShow"] != null && _Global.INT32(upgradeRate["building"]["isShow"]) == 1)
                        {
                            sc_l_saleComp.setData(normor, price, _Global.INT64(upgradeRate["building"]["startTime"]), _Global.INT64(upgradeRate["building"]["endTime"]), 1, false);
                            sc_l_price.SetVisible(false);
                            sc_l_saleComp.SetVisible(isGemEnough);
                        }
                        else
                        {
                            sc_l_price.SetVisible(isGemEnough);
                            sc_l_saleComp.SetVisible(false);
                            sc_l_price.txt = "" + price;
                        }
                    }
                    else
                    {
                        btn1.rect.x = BTN_BUILD_X2;
                        l_time.rect.x = BTN_BUILD_X2;
                        l_time.txt = _Global.timeFormatStrPlus(buildingInfo.buildtime);
                        sc_l_err.txt = global::Datas.getArString("ModalBuild.BuildOneAtTime");
                    }
                }
                else
                {
                    sc_l_err.SetVisible(false);
                    sc_l_instanttip.SetVisible(false);
                    btn2.SetVisible(false);
                    btn2.clickParam = ACTION_INSTANTBUILD;
                    btn2.txt = global::Datas.getArString("ModalBuild.InstantBuild");
                    btn1.rect.x = BTN_BUILD_X1;
                    btn1.clickParam = ACTION_UPGRADE;

                    l_time.txt = global::Datas.getArString("ModalBuild.BuildTime") + _Global.timeFormatStrPlus(buildingInfo.buildtime);
                    sc_l_time.rect.x = btn1.rect.x - 4;

                    sc_l_status.txt = "";
                    if (isGemEnough) btn2.SetVisible(true);
                    {
                        int price = (Mathf.CeilToInt((Building.instance().getInstantBuildGem(buildingInfo.typeId, buildingInfo.curLevel + 1) * _Global.INT32(buyUpgradRateBuilding * 10000) + 9999) / 10000));
                        int normor = Mathf.CeilToInt(Building.instance().getInstantBuildGem(buildingInfo.typeId, buildingInfo.curLevel + 1));
                        if (upgradeRate != null && upgradeRate["building"] != null && upgradeRate["building"]["isShow"] != null && _Global.INT32(upgradeRate["building"]["isShow"]) == 1)
                        {
                            sc_l_saleComp.setData(normor, price, _Global.INT64(upgradeRate["building"]["startTime"]), _Global.INT64(upgradeRate["building"]["endTime"]), 1, false);
                            sc_l_price.SetVisible(false);
                            sc_l_saleComp.SetVisible(isGemEnough);
                        }
                        else
                        {
                            sc_l_price.SetVisible(isGemEnough);
                            sc_l_saleComp.SetVisible(false);
                            sc_l_price.txt = "" + price;
                        }
                    }
                }
            }
            else
            {
                //ITEM- check instant upgrade
                if (Utility.instance().checkInstantRequire(buildingInfo.requirements) && isGemEnough != false)
                {
                    btn2.SetVisible(true);
                    btn2.clickParam = ACTION_INSTANTBUILD;
                    btn2.txt = global::Datas.getArString("ModalBuild.InstantUpgrade");
                    btn1.SetVisible(false);
                    btn1.changeToGrey();
                    btn1.OnClick = null;
                    sc_l_price.SetVisible(true);
                    
                    int instant = Building.instance().getInstantBuildGem(buildingInfo.typeId, buildingInfo.curLevel + 1);
                    float resourceToGems = Utility.instance().calResouceToGems("b", buildingInfo.requirements, buildingInfo.curLevel, buildingInfo.typeId);
                    // Price is the rounded-up discounted instant cost plus the discounted resource
                    // conversion, rounded up on its own. Example: 100 gems and 33.3 resource gems
                    // at rate 0.5 give 50 + ceil(16.65) = 67.
                    int price = (int)(_Global.INT32(instant * _Global.INT32(buyUpgradRateBuilding * 10000) + 9999) / 10000 + Mathf.Ceil(resourceToGems * _Global.FLOAT(seed["buyUpgradRateBuilding"].Value)));
                    if (upgradeRate != null && upgradeRate["building"] != null && upgradeRate["building"]["isShow"] != null && _Global.INT32(upgradeRate["building"]["isShow"]) == 1)
                    {
                        // The undiscounted total shown by the sale is the instant cost plus the
                        // rounded-up resource gems, 134 in the example above.
                        sc_l_saleComp.setData((int)(instant + Mathf.Ceil(resourceToGems)), price, _Global.INT64(upgradeRate["building"]["startTime"]), _Global.INT64(upgradeRate["building"]["endTime"]), 1, false);
                        sc_l_saleComp.SetVisible(isGemEnough);
                        sc_l_price.SetVisible(false);
                    }
                    else
                    {
                        sc_l_price.SetVisible(isGemEnough);
                        sc_l_saleComp.SetVisible(false);
                        sc_l_price.txt = "" + price;
                    }
                    sc_l_instanttip.SetVisible(true);
                    sc_l_instanttip.txt = global::Datas.getArString("ModalBuild.InstantDesc");
                }
                else
                {
                    // No upgrade is possible, so the grey first button with no handler is moved to
                    // X2 next to the red build time and the "requirements not met" error.
                    btn1.rect.x = l_time.rect.x = BTN_BUILD_X2;
                    btn1.txt = global::Datas.getArString("ModalBuild.ManualUpgrade");
                    sc_l_price.SetVisible(false);
                    sc_l_saleComp.SetVisible(false);
                    btn2.SetVisible(false);
                    sc_l_err.SetVisible(true);
                    sc_l_err.txt = global::Datas.getArString("ModalBuild.ReqNotMet");
                    l_time.SetVisible(true);
                    l_time.txt = _Global.timeFormatStrPlus(buildingInfo.buildtime);
                    l_time.mystyle.normal.textColor = _Global.ARGB("0xFFFB3C48");
                    btn1.SetVisible(true);
                    btn1.changeToGrey();
                    btn1.OnClick = null;
                }
            }
        }// topLevel

        // Destroy is allowed only when the building permits it, no other building is upgrading,
        // and this one is not queued; deconstruct also needs a level above 1.
        bool candestory = buildingInfo.canbeDestoryed == true && !buildingInfo.isOtherUpgrade && buildingInfo.queueStatus == null ? true : false;
        showCanBuildAndDemolish = candestory;

        btn1 = content.getChildByID("btn_destroy") as Button;
        btn1.OnClick = new Action<object>(this.callDestory);
        btn1.SetVisible(showCanBuildAndDemolish);
        btn1 = content.getChildByID("btn_deconstruct") as Button;
        btn1.OnClick = new Action<object>(callDesconstruct);
        btn1.SetVisible(showCanBuildAndDemolish && buildingInfo.curLevel > 1);
        // Refreshes the sale's countdown label after setData may have started a new sale.
        if (sc_l_saleComp.gethasCutSale())
            sc_l_saleComp.cutTimeLeftLabel();

        if (buildingInfo.isTopLevel)
        {
            // At top level there is no requirement list, so the destroy buttons sit at a fixed y
            // of 240; otherwise they sit 15 units below the list.
            con_btn_destroy.rect.y = con_btn_desconstruct.rect.y = 240;
            sc_l_bg.SetVisible(false);
            sc_l_err.SetVisible(false);
            sc_l_instanttip.SetVisible(false);
        }
        else
            con_btn_destroy.rect.y = con_btn_desconstruct.rect.y = requirecon.rect.y + requirecon.rect.height + 15;
        //ITEM- btnHelp
        btnHelp.OnClick = new Action<object>(delegate(object param)
        {
            InGameHelpSetting setting = new InGameHelpSetting();
            setting.type = "building";
            setting.key = buildingInfo.typeId + "";
            setting.name = buildingInfo.buildName;
            MenuMgr.instance.PushMenu("InGameHelp", setting, "trans_horiz");
        });

        // Completes a pending upgrade request once the city queue is empty, by running the same
        // path as a click on the upgrade button.
        if (IsUpgrading == false && isWaitingBuild == true)
        {
            callStausAction(ACTION_UPGRADE);
            isWaitingBuild = false;
        }


        // Runs after the status setup so that prestige levels can replace the buttons and texts
        // chosen above.
        SetPrestigeRelativeComponent();
        // The prestige switch and city checks run only when this building is not queued; they can
        // only grey buttons, not enable them.
        if (buildingInfo.queueStatus == null)
        {
            CheckPrestigeOnOff();
            CheckCitySwitch();
        }

    }//showConnet();

    public virtual void setWaitingFlagTrue()
    {
        isWaitingBuild = true;
    }

    protected virtual void showRequire()
    {
        showRequire(false);
    }

    /// <summary>
    /// Hides the requirement list at top level but still passes it the requirements, so its req_ok
    /// stays current for UpdateData.
    /// </summary>
    protected virtual void showRequire(bool autoSize)
    {
        if (buildingInfo != null)
        {
            requirecon.SetVisible(!buildingInfo.isTopLevel);
            requirecon.showRequire(buildingInfo.requirements, autoSize);
        }
    }

    /// <summary>
    /// Bound to the first button only when the city queue was non-empty at display time. It prices
    /// the first queued element's remaining seconds in gems and finishes it at once.
    /// </summary>
    void openDirectBuy()
    {
        var first = BuildingQueueMgr.instance().first(GameMain.instance().getCurCityId());

        int needGold = global::SpeedUp.instance().getTotalGemCost((int)first.timeRemaining);

        Utility.instance().instantFinishPreQueue(first, needGold, global::SpeedUp.PLAYER_ACTION_CONSTRUCT);
    }

    /// <summary>
    /// Type 1 in checkBuilding; the confirmation dialog appears only if the checks pass.
    /// </summary>
    public virtual void callDestory(object param)
    {
        checkBuilding(1, new CallableAction(this.realDestory));//1->destory
    }

    protected virtual void realDestory()
    {
        PushCustomDialog(global::Datas.getArString("ModalBuild.Confirm_Destory"), "", new CallableAction(confirm_Destory), null);
    }

    protected virtual void confirm_Destory()
    {
        Building.instance().deleteAction(buildingInfo.typeId, buildingInfo.curLevel, buildingInfo.slotId);
        toMainChrome();
    }

    /// <summary>
    /// Item 9 is the deconstruct tool. Without one, an error with a Buy button opening the
    /// inventory is pushed and the current menu is popped; otherwise the checks and the confirm
    /// dialog follow.
    /// </summary>
    public virtual void callDesconstruct(object param)
    {
        int itemId = 9; //deconstruct tool id
        if (MyItems.instance().countForItem(itemId) == 0)
        {
            ErrorMgr.instance().PushError("", global::Datas.getArString("ModalBuildDemolish.DestroyDesc"), true, global::Datas.getArString("Common.Buy"), new CallableAction(call_getmore));
            MenuMgr.getInstance().PopMenu("");
        }
        else
            checkBuilding(2, new CallableAction(realDesconstruct));//2->desconstruct
    }

    protected virtual void realDesconstruct()
    {
        PushCustomDialog(global::Datas.getArString("ModalBuild.Confirm_Demolish"), "", new CallableAction(confirm_Desconstruct), null);
    }

    protected virtual void confirm_Desconstruct()
    {
        Building.instance().destructAction(buildingInfo.slotId);
        toMainChrome();
    }

    /// <summary>
    /// Blocks the action while this building or any building in its city is queued. Type 2 gets the
    /// demolish message and every other type gets the deconstruct message. Walls are refused
    /// without a message, and an embassy is refused while the player is in an alliance. Otherwise
    /// the callback runs with no arguments.
    /// </summary>
    protected virtual void checkBuilding(int type, ICallable callback)
    {
        bool showError = false;
        bool isUpgrading = buildingInfo.queueStatus != null || BuildingQueueMgr.instance().first(buildingInfo.cityId) != null;
        if (isUpgrading)
        {
            if (type == 2)
                ErrorMgr.instance().PushError("", global::Datas.getArString("ModalBuildDemolish.CannotDetroyWithOthers"));
            else
                ErrorMgr.instance().PushError("", global::Datas.getArString("DeconstructBuilding.DeconstructInvalid"));
        }
        else
        {
            if (buildingInfo.typeId == Constant.Building.WALL)
            {
                showError = true;
            }
            else if (buildingInfo.typeId == Constant.Building.EMBASSY)
            {
                if (Alliance.getInstance().hasAllianceInSeed())
                {
                    showError = true;
                    ErrorMgr.instance().PushError("", global::Datas.getArString("ModalBuildDemolish.EmbassyWithAlliance"));
                }
            }
            if (!showError && callback != null)
                callback.Call(new object[0]);
        }
    }

    protected virtual void call_getmore()
    {
        Hash param = new Hash();
        param.Add("selectedTab", 0);
        param.Add("selectedList", 0);
        MenuMgr.getInstance().PushMenu("InventoryMenu", param);
    }

    /// <summary>
    /// Dispatches on the button's clickParam; a non-string or unknown parameter matches no branch
    /// and does nothing.
    /// </summary>
    public virtual void callStausAction(object param)
    {
        //seed
        HashObject seed = GameMain.instance().getSeed();
        string action = param as string;
        if (action == ACTION_CANCEL)
        {
            // The returned dialog is relabelled Confirm and Close; confirm_cancel runs only on the
            // OK button.
            ConfirmDialog dialog = PushCustomDialog(global::Datas.getArString("ModalBuild.Confirm_Cancel"), "", new CallableAction(confirm_cancel), null);
            dialog.setButtonText(global::Datas.getArString("Common.Confirm"), global::Datas.getArString("Common.Close"));
            dialog.setCurNotificationType(1);
        }
        else if (action == ACTION_INSTANTBUILD)
        {
            // Upgrading the castle (slot 0) from level 4 while beginner protection is still active
            // asks for confirmation first; the OK callback pops the dialog menu and then upgrades.
            if (buildingInfo.slotId == 0 && buildingInfo.curLevel == 4 && _Global.INT64(seed["player"]["beginnerProtectionExpireUnixTime"]) > GameMain.unixtime())
            {
                PushCustomDialog(global::Datas.getArString("ModalBuild.CastleUpgrade"), "", new CallableAction(delegate ()
                {
                    MenuMgr.instance.PopMenu("");
                    realInstantUpgrade();
                }), null);
            }
            else
            {
                realInstantUpgrade();
            }
        }
        else if (action == ACTION_UPGRADE)
        {
            if (buildingInfo.slotId == 0 && buildingInfo.curLevel == 4 && _Global.INT64(seed["player"]["beginnerProtectionExpireUnixTime"]) > GameMain.unixtime())
            {
                PushCustomDialog(global::Datas.getArString("ModalBuild.CastleUpgrade"), "", new CallableAction(realUpgrade), null);
            }
            else{
                realUpgrade();
            }
        }
        else if (action == ACTION_SPEEDUP)
        {
            // Opens the speed-up menu for the first element of the current city's queue, which is
            // this building when this branch's button was shown.
            MenuMgr.instance.PushMenu("SpeedUpMenu", BuildingQueueMgr.instance().first(GameMain.instance().getCurCityId()), "trans_pop");
        }
        else if (action == ACTION_BUILD)
        {
            Building.instance().buildAction(buildingInfo.typeId, buildingInfo.curLevel, buildingInfo.slotId);
            toMainChrome();
        }
        else if (action == ACTION_PRESTIGE)
        {
            // The prestige upgrade itself is left to the confirmation menu, which receives the
            // full BuildingInfo.
            MenuMgr.instance.PushMenu("PrestigeConfirmMenu", buildingInfo, "trans_pop");
        }
    }

    protected virtual void confirm_cancel()
    {
        Building.instance().cancelAction(buildingInfo.curLevel, buildingInfo.slotId);
        toMainChrome();
    }

    protected virtual void realUpgrade()
    {
        Building.instance().upgradeAction(buildingInfo.typeId, buildingInfo.curLevel, buildingInfo.slotId);
        toMainChrome();
    }

    /// <summary>
    /// Adds a resource-to-gem conversion only when the instant requirement check passes; otherwise
    /// only the build time is paid, with resourceToGems at 0.
    /// </summary>
    protected virtual void realInstantUpgrade()
    {
        float resourceToGems = 0;

        if (Utility.instance().checkInstantRequire(buildingInfo.requirements))
            resourceToGems = Utility.instance().calResouceToGems("b", buildingInfo.requirements, buildingInfo.curLevel, buildingInfo.typeId);

        if (Building.instance().instantBuild(buildingInfo.typeId, buildingInfo.curLevel, buildingInfo.slotId, resourceToGems))
        {
        }
    }


    /// <summary>
    /// Empty hook; subclasses can draw a backdrop, and Draw calls it inside the group before
    /// anything else.
    /// </summary>
    public virtual void DrawBackground()
    {

    }

    public virtual void toMainChrome()
    {
        MenuMgr.instance.SwitchMenu("MainChrom", null);
    }
    
    /// <summary>
    /// After this, requirecon is null, so Init must run again before this panel is drawn, updated
    /// or refilled.
    /// </summary>
    public virtual void Clear()
    {
        requirecon.Clear();		
        TryDestroy(requirecon);
        requirecon = null;
    }




    /// <summary>
    /// Prestige data is looked up for the next level (curLevel + 1), while the prestige-level test
    /// uses the current level. A prestige level replaces the upgrade status with a single Prestige
    /// button at X2.
    /// </summary>
    private void SetPrestigeRelativeComponent()
    {
        HashObject data = GDS_Building.instance().getPrestigeDataFromRealLv(buildingInfo.typeId, buildingInfo.curLevel + 1);
        int prestige = _Global.INT32(data["prestige"]);
        int level = _Global.INT32(data["level"]);

        bool isPrestigeLevel = GDS_Building.instance().isPrestigeLevel(buildingInfo.typeId, buildingInfo.curLevel);

        Button btn1 = null; Button btn2 = null;
        btn1 = statuscon.getChildByID("btn_ac1") as Button;
        btn2 = statuscon.getChildByID("btn_ac2") as Button;

        if (isPrestigeLevel)
        {
            //更改content描述內容
            Label l_content2 = null;
            l_content2 = content.getChildByID("l_content2") as Label;
            string prestigeDesc = global::Datas.getArString("Prestige.BuildingModalDesc");
            prestigeDesc = prestigeDesc.Replace("{0}", buildingInfo.buildName);
            l_content2.txt = prestigeDesc;
            //更換status面版內容
            sc_l_price.SetVisible(false);
            sc_l_saleComp.SetVisible(false);
            sc_l_instanttip.SetVisible(false);
            con_title2.SetVisible(false);
            l_NextLevel.SetVisible(false);
            l_star1.SetVisible(false);
            l_star2.SetVisible(false);
            l_star3.SetVisible(false);
            l_Prestige.SetVisible(true);

            if (buildingInfo.queueStatus == null)
            {
                btn1.OnClick = new Action<object>(callStausAction);
                btn1.clickParam = ACTION_PRESTIGE;
                btn1.rect.x = BTN_BUILD_X2;

                btn1.SetVisible(true);
                btn2.SetVisible(false);

                btn1.txt = global::Datas.getArString("Common.PrestigeBtn");
                sc_l_time.rect.x = btn1.rect.x;
                sc_l_time.mystyle.normal.textColor = _Global.ARGB("0xFFFFFFFF");

                // While another building is upgrading, the prestige button is greyed and the
                // status text shows instead of the time.
                if (buildingInfo.isOtherUpgrade && buildingInfo.buildtime > 0)
                {
                    sc_l_time.SetVisible(false);
                    sc_l_status.SetVisible(true);
                    sc_l_status.rect.x = btn1.rect.x;
                    btn1.changeToGrey();
                }
                else
                {
                    sc_l_time.SetVisible(true);
                    sc_l_status.SetVisible(false);

                    // The prestige button turns blue only when the requirement list is satisfied.
                    if (requirecon.req_ok)
                        btn1.changeToBlue();
                    else
                        btn1.changeToGrey();
                }
            }// if 1
            else
            {
                // When this building is queued, the buttons keep the Cancel and Speed up actions
                // from showContent and only get their colours back.
                btn1.changeToBlue();
                btn2.changeToGreen();
            }
        }
        else
        {
            l_Prestige.SetVisible(false);
            con_title2.SetVisible(!buildingInfo.isTopLevel);
            l_NextLevel.SetVisible(!buildingInfo.isTopLevel);
            if (!buildingInfo.isTopLevel)
            {
                l_star1.SetVisible(prestige >= 1);
                l_star2.SetVisible(prestige >= 2);
                l_star3.SetVisible(prestige >= 3);
                //unity 每次移動後GetWidth值有誤差
                if (prestige >= 1)
                {
                    // Shifts the level text right by about half the star strip so that the stars
                    // and text stay centred together. Example: prestige 2 gives 25 + (25 + 14 + 5)
                    // / 2 - 5 = 42, and prestige 1 gives 35.
                    l_NextLevel.rect.x = NEXTLEVEL_X + (STAR_WIDTH + (prestige - 1) * STAR_OFFSET + 5) / 2 - 5;
                    int l_nextLevelWidth = l_NextLevel.GetWidth();
                    // Left edge of the centred level text; the first star sits just left of it,
                    // and each further star is 14 units further left.
                    int centerX = (int)(l_NextLevel.rect.x + l_NextLevel.rect.width / 2 - l_nextLevelWidth / 2);
                    l_star1.rect.x = centerX - l_star1.rect.width - 5;
                    l_star2.rect.x = l_star1.rect.x - STAR_OFFSET;
                    l_star3.rect.x = l_star2.rect.x - STAR_OFFSET;
                }
                else
                    l_NextLevel.rect.x = NEXTLEVEL_X;
            }
            else
            {
                l_star1.SetVisible(false);
                l_star2.SetVisible(false);
                l_star3.SetVisible(false);
            }
        }
        //common setting
        if (l_bg1) l_bg1.SetVisible(!buildingInfo.isTopLevel);
        l_Prestige.txt = global::Datas.getArString("Common.Prestige");
        // Replaces the "next level N" text set in showContent; the number is shown separately in
        // l_NextLevel.
        con_title2.txt = global::Datas.getArString("BuildingModal.NextLevel");
        l_NextLevel.txt = level.ToString();
    }

    public virtual void CheckPrestigeOnOff()
    {
        Button btn1 = null; Button btn2 = null;
        btn1 = statuscon.getChildByID("btn_ac1") as Button;
        btn2 = statuscon.getChildByID("btn_ac2") as Button;

        // When the prestige switch is 0 and the building has reached its first prestige level,
        // both buttons are greyed and the next-level text reads "coming soon". An invalid prestige
        // level skips the check.
        if (GameMain.instance().getPrestigeOnOff() == 0 && buildingInfo.curLevel >= GDS_Building.instance().getPrestigeLevel(buildingInfo.typeId, 1) && GDS_Building.instance().getPrestigeLevel(buildingInfo.typeId, 1) != Constant.INVALID_PRESTIGELV)
        {
            btn1.changeToGrey();
            btn2.changeToGrey();
            //更改content描述內容
            Label l_content2 = null;
            l_content2 = content.getChildByID("l_content2") as Label;
            l_content2.txt = global::Datas.getArString("Prestige.ComingSoon");
        }
    }

    public virtual void CheckCitySwitch()
    {
        Button btn1 = null; Button btn2 = null;
        btn1 = statuscon.getChildByID("btn_ac1") as Button;
        btn2 = statuscon.getChildByID("btn_ac2") as Button;
        int order = GameMain.instance().getCurCityOrder();
        // Greys both buttons when the next level cannot be built in a city of this order; the
        // click handlers stay attached.
        if (!Building.instance().CanBuildInThisCity(buildingInfo.typeId, buildingInfo.curLevel + 1, order))
        {
            btn1.changeToGrey();
            btn2.changeToGrey();
        }
    }

}// c1
