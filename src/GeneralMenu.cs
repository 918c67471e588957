/*
 * Builds the menu for the knights' building as a three-tab ComposedMenu. The tabs are a cloned
 * building-details panel, a scrolling list of generals and a scrolling list of leader positions.
 * GeneralMenu owns the tabs, fills both lists from General.instance() on push, restores the
 * selected tab from General.LastTab and saves it back, and reloads data after building
 * notifications or when the gear menu is popped. GeneralItem and PositionItem are the row
 * templates the lists fill through SetRowData; their buttons push other menus or unassign a
 * knight, and an unassign refreshes both lists of the open GeneralMenu. A red-dot icon drawn over
 * the menu is rechecked every frame from FTE and gear-system state.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class GeneralItem : ListItem
{
        public Label experience;
        public PercentBar percentBar;
        public Label separateLine;
        public Label flag;

        public Label attackIcon;
        public Label attackContent;
        public Label healthIcon;
        public Label healthContent;
        public Label levelIcon;
        public Label troopCntIcon;

        public Button dressBtn;

        /// <summary>
        /// The equip button's visibility is set only here, from whether the gear system is open;
        /// SetRowData changes its text and handler but never its visibility.
        /// </summary>
        public override void Init()
        {
                separateLine.setBackground("between line_list_small", TextureType.DECORATION);
                percentBar.Init();

                dressBtn.SetVisible(GearSysController.IsOpenGearSys());
        }
        
        /// <summary>
        /// Children are drawn inside a GUI group, so their rects are relative to this row's rect;
        /// the draw order sets what paints on top, with both buttons last.
        /// </summary>
        public override int Draw()
        {
                GUI.BeginGroup(rect);
                icon.Draw();
                flag.Draw();
                title.Draw();
                description.Draw();
                percentBar.Draw();
                experience.Draw();
                separateLine.Draw();
                levelIcon.Draw();
                attackIcon.Draw();
                attackContent.Draw();
                healthIcon.Draw();
                healthContent.Draw();
                troopCntIcon.Draw();
                btnSelect.Draw();
                dressBtn.Draw();
                GUI.EndGroup();

                return 0;
        }
        
        public override void SetRowData(object data)
        {
                HashObject hashObj = data as HashObject;
                int knightId = _Global.INT32(hashObj["knightId"]);
                
                // The name value is read as an int and turned back into a string for the portrait
                // and display-name lookups below.
                int knightName = _Global.INT32(hashObj["knightName"]);
                // getPosition gives a value above zero only for a knight holding a position; the
                // flag tile name subtracts 10, so a position of 12 selects "position2-1", the same
                // naming PositionItem uses for its flag.
                int leaderPos = General.instance().getPosition(knightId.ToString());
                if (leaderPos > 0)
                {
                        this.flag.useTile = true;
                        flag.tile = TextureMgr.instance().ElseIconSpt().GetTile("position" + (leaderPos - 10) + "-1");
                }
                else
                {
            // Image, tile and useTile are all reset so the flag draws nothing for a knight without
            // a position.
            this.flag.image = null;
                        this.flag.tile = null;
                        this.flag.useTile = false;
                }

                // Only elements 0 and 2 of this array are read: they are shown as
                // "element0/element2" and passed in that order to the progress bar.
                UnityScript.Lang.Array levelExp = General.instance().calcExpLvl(knightId.ToString());
                
            int cityOrder = GameMain.instance().getCurCityOrder();
            this.icon.useTile = true;
            // Portrait and display name depend on the current city order as well as the name
            // value, so the same knight can look different per city.
            icon.tile = TextureMgr.instance().GeneralSpt().GetTile(General.getGeneralTextureName(knightName.ToString(), cityOrder));

            this.title.txt = General.getKnightShowName(knightName.ToString(), cityOrder);
                int knightLevel = _Global.INT32(hashObj["knightLevel"]);

                // GetKnight can return null for a knight the gear manager does not hold; attack,
                // health and troop texts branch on that.
                var knight = GearManager.Instance().GearKnights.GetKnight(knightId);
                if (null != attackContent)
                {
                    // Without gear data both the attack and health labels fall back to the
                    // knight's level; with it they show the gear manager's computed attack and
                    // life.
                    if (null == knight)
                    {
                        attackContent.txt = string.Empty + knightLevel;
            healthContent.txt = string.Empty + knightLevel;
                    }
                    else
                    {
                        attackContent.txt = string.Empty + GearManager.Instance().GetShowKnightAttack(knight);
                        healthContent.txt = string.Empty + GearManager.Instance().GetShowKnightLife(knight);
                    }
                }
                
                // Troop count shows "0" when there is no gear data for the knight.
                if(null == knight)
                        troopCntIcon.txt = "0";
                else
                        troopCntIcon.txt = string.Empty + GearManager.Instance().GetKnightTroop(knight);

        description.txt = string.Empty + knightLevel;
        experience.txt = levelExp[0] + "/" + levelExp[2];

        percentBar.Init(System.Convert.ToSingle(levelExp[0]), System.Convert.ToSingle(levelExp[2]));       

                this.btnSelect.txt = Datas.getArString("Common.PlusExp_button");
                // Handlers are assigned, not added, so each SetRowData call replaces the previous
                // row's handler; both capture this row's knightId.
                this.btnSelect.OnClick = delegate (object param) {
                        MenuMgr.instance.PushMenu("GenExpBoostMenu", new Hashtable() { { "kid", knightId } }, "trans_pop");
                };

                this.dressBtn.txt = Datas.getArString("Gear.EquipBtn");
                this.dressBtn.OnClick = OnEquipBtnClicked;
                
                // CheckIsGearSysUnlocked gets two callbacks: the first pushes GearMenu with this
                // knight's id, the second receives SystemCfgCondition entries and turns them into
                // an unlock-condition dialog.
                void OnEquipBtnClicked(object param)
                {
                        System.Action gotoEquip = delegate ()
                        {
                                MenuMgr.getInstance().PushMenu("GearMenu", knightId, string.Empty);
                        };
                        GearSysController.CheckIsGearSysUnlocked(new CompilerGenerated.NoArgHandler(gotoEquip), new CallableDelegate((UnityScript.Lang.Array resultDatas) =>
                        {
                                UnityScript.Lang.Array tmp = new UnityScript.Lang.Array();
                                // Only type-1 conditions are used; each adds two format arguments,
                                // its value then its localized building name read from
                                // "buildingName.b" plus the key, so key 5 reads "buildingName.b5".
                                foreach (SystemCfgCondition config in resultDatas)
                                {
                                        int type = _Global.INT32(config.type);
                                        if (type == 1)//BUILDING
                                        {
                                                int key = _Global.INT32(config.key);
                                                int val = _Global.INT32(config.val);

                                                var buildingLanName = Datas.getArString("buildingName.b" + key);
                                                tmp.Push(val);
                                                tmp.Push(buildingLanName);
                                        }
                                }

                                // The unlock text takes four arguments, which exactly two type-1
                                // conditions fill; any other count is only logged and formatting
                                // goes ahead.
                                if (tmp.Count != 4)
                                {
                                        _Global.Log("Not match the Gear.BlacksmithUnlockDesc paramters!!!");
                                }

                                var unlockCondition = string.Format(Datas.getArString("Gear.BlacksmithUnlockDesc"), tmp[0], tmp[1], tmp[2], tmp[3]);

                                GearSysHelpUtils.PopupDefaultDialog(string.Empty, unlockCondition, false);

                        }));    
                }
        }

}

[System.Serializable]
public class GeneralMenu : ComposedMenu
{
        public StandardBuildingContent clone_content;
        /// <summary>
        /// Per-menu clone of clone_content: Init instantiates it and OnPopOver destroys it and sets
        /// it to null, so it exists only between those two calls.
        /// </summary>
        private StandardBuildingContent content;
        public Building.BuildingInfo buildingInfo;
        
        //Position
        public PositionItem positionItem;
        /// <summary>
        /// Items handed to the position list when it is initialised.
        /// </summary>
        public PositionItem[] positionArray;
        public ScrollList positionList;

        //General
        public GeneralTabContent generalTab;

        //====Red Dot==
        public UIObject newFuncIcon;

        public override void Init()
        {
                base.Init(false);

                // The position list is initialised before tabArray is built so the array holds a
                // ready list.
                this.positionList.Init(this.positionArray);
                content = (StandardBuildingContent)GameObject.Instantiate(clone_content);
                this.tabArray = new UIObject[] { content, generalTab, positionList };
                // The clone takes this menu's rotation before its own Init runs.
                content.rotation = this.rotation;
                content.Init();
                //General
                this.generalTab.Init();

                this.titleTab.indexChangedFunc = OnTabIndexChanged;

                //A red dot
                newFuncIcon.Init();
                // The red dot starts hidden; OnPushOver and Update decide its visibility later.
                newFuncIcon.SetVisible(false);
        }

        /// <summary>
        /// Reloads the leaders each time the position tab (index 2) is selected, so assignments
        /// made in other menus show on the next visit.
        /// </summary>
        void OnTabIndexChanged(int index)
        {
                if(index == 2)
            this.positionList.SetData(General.instance().getLeaders());
        }

        /// <summary>
        /// param must be a Building.BuildingInfo: the as-cast yields null otherwise, and the
        /// prestige lookup below dereferences buildingInfo.
        /// </summary>
        public override void OnPush(object param)
        {
                base.OnPush(param);
                this.buildingInfo = param as Building.BuildingInfo;
                content.UpdateData(param);

                // Header level and prestige come from the prestige data looked up by building type
                // and current level, not from curLevel itself.
                HashObject prestigeData = GDS_Building.instance().getPrestigeDataFromRealLv(buildingInfo.typeId, buildingInfo.curLevel);
                menuHead.setTitle(this.buildingInfo.buildName, _Global.INT32(prestigeData["level"].Value), _Global.INT32(prestigeData["prestige"].Value));

                var details = Datas.getArString("Common.Details");
                var general = Datas.getArString("Common.Generals");
                var position = Datas.getArString("Common.Position");
                titleTab.toolbarStrings = new string[] { details, general, position };
                // Restores the tab left open last time; OnPop writes the current index back.
                titleTab.selectedIndex = General.instance().LastTab;

                this.generalTab.setListData(General.instance().getGenerals());
                this.positionList.SetData(General.instance().getLeaders());
                // Both lists are refilled on every push, and the position list's scroll is reset
                // to the start.
                this.positionList.ResetPos();

                SoundMgr.instance().PlayOpenBuildMenu(this.buildingInfo.typeId);
        }

        public override void OnPushOver()
        {
                // Red-dot state is checked once the push has finished.
                CheckNewFuncIcon();
        }

        public override void OnPop()
        {
                base.OnPop();

                newFuncIcon.SetVisible(false);
                // Saving the tab here lets the next OnPush reopen the same tab.
                General.instance().LastTab = titleTab.selectedIndex;
        }

        /// <summary>
        /// Order: the details clone is cleared and destroyed first, then both lists are cleared,
        /// and the base pop-over runs last.
        /// </summary>
        public override void OnPopOver()
        {
                content.Clear();
                UIObject.TryDestroy(content);
                content = null;

                positionList.Clear();
                generalTab.Clear();
                base.OnPopOver();
        }

        public override int Draw()
        {
                base.Draw();
                // Drawn after the base menu so the red dot sits on top of the tabs.
                this.newFuncIcon.Draw();
                return 0;
        }

        /// <summary>
        /// The dot is hidden once NewFteMgr reports all FTE completed or FTE 10002 completed;
        /// otherwise it shows only when the gear system is both open and unlocked.
        /// </summary>
        private void CheckNewFuncIcon()
        {
                if (NewFteMgr.Instance().IsAllFteCompleted)
                        newFuncIcon.SetVisible(false);
                else
                {
                        if (NewFteMgr.Instance().IsFteCompleted(10002))
                                newFuncIcon.SetVisible(false);
                        else
                        {
                                bool isVisiable = GearSysController.IsOpenGearSys();
                                isVisiable &= GearSysController.IsGearSysUnlocked();                                
                                newFuncIcon.SetVisible(isVisiable);                                
                        }
                }        
        }

        public override void Update()
        {
                base.Update();
                // Only the selected tab's component is updated; the red dot is rechecked every
                // frame so it follows changes while the menu stays open.
                if (selectedTab == 1)
                        generalTab.generalList.Update();
                else if (selectedTab == 2)
                        this.positionList.Update();
                else if(selectedTab == 0)
                        content.Update();

                CheckNewFuncIcon();
        }

        /// <summary>
        /// Repeats the first part of OnPush, refreshing details and header for new building info
        /// without touching tabs or lists.
        /// </summary>
        public override void UpdateData(object param)
        {
                this.buildingInfo = param as Building.BuildingInfo;
                content.UpdateData(param);

                HashObject prestigeData = GDS_Building.instance().getPrestigeDataFromRealLv(buildingInfo.typeId, buildingInfo.curLevel);
                menuHead.setTitle(this.buildingInfo.buildName, _Global.INT32(prestigeData["level"].Value), _Global.INT32(prestigeData["prestige"].Value));
        }

        public override void handleNotification(string type, object body)
        {
                // Notification types not listed here are ignored.
                switch(type)
                {
                        case Constant.Notice.PREVIOUS_PROGRESS_COMPLETE:
                                content.setWaitingFlagTrue();
                                break;
                        case Constant.Notice.BUILDING_PROGRESS_COMPLETE:
                                handleComplete(body as BuildingQueueMgr.QueueElement);                              
                                break;
                        case Constant.Notice.TOP_MENU_CHANGE:
                                OnTopMenuChanged(body);
                                break;
                }
        }

        /// <summary>
        /// Null building info or queue item is ignored. A completed item at level 0 on this menu's
        /// slot closes the menu; any other completion reloads this slot's building info and
        /// refreshes details and header.
        /// </summary>
        protected override void handleComplete(BuildingQueueMgr.QueueElement qItem)
        {
                if (buildingInfo == null || qItem == null) return;

                if (qItem.level == 0 && qItem.slotId == buildingInfo.slotId)
                        this.close();
                else
                        this.UpdateData(Building.instance().buildingInfo(buildingInfo.slotId, buildingInfo.typeId));
        }

    /// <summary>
    /// body is expected as an array of top menu name, bottom menu name and target state. When
    /// GearMenu is popped, FTE knights are cleared and the generals list is rebuilt, so rows
    /// re-read their gear-based attack, health and troop figures.
    /// </summary>
    private void OnTopMenuChanged(object body)
    {
        UnityScript.Lang.Array arr = body as UnityScript.Lang.Array;
        if (arr == null)
            return;

        string menuNameTop = arr[0] as string;
        string menuNameBottom = arr[1] as string;
        string stateTo = arr[2] as string;

        if (stateTo == "pop" &&
            menuNameTop.Equals("GearMenu"))
        {
            General.instance().ClearFteKnights();
            generalTab.Clear();
            generalTab.setListData(General.instance().getGenerals());
        }
    }
}

[System.Serializable]
public class GeneralTabContent : UIObject
{
        public Label noGeneralLabel;
        public GeneralItem generalItem;
        public ListItem[] generalArray;
        public ScrollList generalList;
        
        public override void Init()
        {
                // The row template is initialised before it is handed to the list.
                generalItem.Init();
                generalList.Init(generalItem);
                noGeneralLabel.txt = Datas.getArString("Generals.NoGeneral");
        }

        public override int Draw()
        {
                GUI.BeginGroup(rect);
                noGeneralLabel.Draw();
                generalList.Draw();
                GUI.EndGroup();

                return 0;
        }

        /// <summary>
        /// data must not be null. With an empty array the list is only hidden, not cleared, so its
        /// old rows stay until Clear or a later non-empty call.
        /// </summary>
        public virtual void setListData(UnityScript.Lang.Array data)
        {
            
                if (data.length > 0)
                {
                        generalList.SetVisible(true);
                        noGeneralLabel.SetVisible(false);
                        generalList.SetData(data);
                        generalList.ResetPos();
                }
                else
                {
                        generalList.SetVisible(false);
                        noGeneralLabel.SetVisible(true);
                }
        }

        public virtual void Clear()
        {
                generalList.Clear();
        }

}

[System.Serializable]
public class PositionItem : ListItem
{
        public Label separateLine;
        public Label incumbent;
        public Label flag;
        public Label titleContent;
        public Label descriptionContent;
        public Label incumbentContent;
        public Label salaryDes;

        public override void Init()
        {
                separateLine.setBackground("between line_list_small", TextureType.DECORATION);
                // Separator height is fixed at 4 after its background is set.
                separateLine.rect.height = 4;
        }

        public override int Draw()
        {
                GUI.BeginGroup(rect);
                icon.Draw();
                title.Draw();
                titleContent.Draw();
                description.Draw();
                descriptionContent.Draw();
                flag.Draw();
                incumbent.Draw();
                incumbentContent.Draw();
                btnSelect.Draw();
                salaryDes.Draw();                
                separateLine.Draw();
                GUI.EndGroup();

                return 0;
        }

        /// <summary>
        /// Reads positionId, position, info, incumbent and kid from a Hashtable. Icon and flag tile
        /// names use positionId minus 10, so positionId 11 gives "li1" and "position1-1".
        /// </summary>
        public override void SetRowData(object data)
        {
                var hashObj = data as Hashtable;
                int knightId = 0;

                icon.useTile = true;
                icon.tile = TextureMgr.instance().GeneralSpt().GetTile("li" + (_Global.INT32(hashObj["positionId"]) - 10));
                flag.useTile = true;
                flag.tile = TextureMgr.instance().ElseIconSpt().GetTile("position" + (_Global.INT32(hashObj["positionId"]) - 10) + "-1");
                //Position
                //Label title
                title.SetFont(FontSize.Font_20, FontType.TREBUC);
        title.txt = Datas.getArString("Common.Position") + ":";
                //Label content_position
                titleContent.txt = hashObj["position"] as string;

                //Label description 
                description.txt = Datas.getArString("Common.Info") + ":";

                //Label content_description
                descriptionContent.txt = hashObj["info"] as string;

                //Label incumbent 
                incumbent.txt = Datas.getArString("Common.Incumbent") + ":";

                //Label content_incumbent
                incumbentContent.txt = hashObj["incumbent"] as string;

                //Button
                btnSelect.txt = (hashObj["incumbent"] != null && !string.Empty.Equals(hashObj["incumbent"])) ? Datas.getArString("Common.Unassign") : Datas.getArString("Common.Assign");



                // With a kid above zero the line shows that leader's salary using Unity rich-text
                // colour tags; otherwise it shows the general salary rate.
                int salary = 0;
                knightId = _Global.INT32(hashObj["kid"]);
                if(knightId > 0)
        {
            salary = General.instance().getLeadersalary(knightId);
            salaryDes.txt = "<color=#ebd0a8ff>" + System.String.Format("{0}: ", Datas.getArString("Generals.salary")) + "</color>"
                    + "<color=#ea9203ff>" + salary + " " + Datas.getArString("Generals.Ghr") + "</color>";
        }
                else
                {
                        salary = General.instance().getLeaderSalaryRate();
                        salaryDes.txt = "<color=#ea9203ff>" + salary + " " + Datas.getArString("Generals.generalSalaryRateDes") + "</color>";
                }

        // The action is chosen by comparing the button text with the localized Assign string set
        // above, so the text doubles as state. Assign pushes AssignGeneralMenu with the position
        // name and id; otherwise the captured knightId is unassigned from this position.
        btnSelect.OnClick = delegate (object param) {
            
                        if (btnSelect.txt == Datas.getArString("Common.Assign"))
                        {
                                var newDatas = new Hashtable();
                                newDatas["title"] = hashObj["position"];
                                newDatas["positionId"] = hashObj["positionId"];
                                MenuMgr.instance.PushMenu("AssignGeneralMenu", newDatas, "trans_pop");
                        }
                        else
                        {
                                // On success a toast is shown, and if a GeneralMenu is found both
                                // its position and generals lists are reloaded.
                                General.instance().unassignKnight(_Global.INT32(hashObj["positionId"]), knightId, new CompilerGenerated.NoArgHandler(delegate ()
                                {
                                        MenuMgr mgr = MenuMgr.getInstance();
                                        mgr.PushMessage(Datas.getArString("ToastMsg.General_UNASSIGNOK"));
                                        var general = mgr.getMenu("GeneralMenu") as GeneralMenu;
                                        if (general)
                                        {
                                                general.positionList.SetData(General.instance().getLeaders());
                                                general.generalTab.setListData(General.instance().getGenerals());
                                        }
                                }));
                        }
                        
        };
        }

        /// <summary>
        /// Row graphics draw their tiles by graphics only when the whole row lies inside the
        /// visible range 0 to listHeight. Example: rect.y 300, pos 250, height 100 gives top 50 and
        /// bottom 150; with listHeight 120 the bottom overflows, so both are set to false.
        /// </summary>
        public override void SetScrollPos(int pos, int listHeight)
        {
                if (!icon) return;
                var relativeY = rect.y - pos;
                var relativeBottom = relativeY + rect.height;
                if (relativeY < 0 || (relativeBottom > listHeight))
                {
                        icon.drawTileByGraphics = false;
                        flag.drawTileByGraphics = false;
                }
                else
                {
                        icon.drawTileByGraphics = true;
                        flag.drawTileByGraphics = true;
                }
        }
}
