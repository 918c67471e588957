/*
 * A popup report with two KnightPhoto panels, one for the local knight and one for the enemy,
 * above a two-tab TabControl whose tabs are labelled for our general and the enemy general. Init
 * passes the popup's template widgets to the GearItems singleton, loads the divider and tab
 * textures, and builds the tabs. OnPush first forwards its argument to the tab control, then fills
 * both photos from the knights held by GearReport. OnPopOver tears down both the tab control and
 * the shared GearItems state.
 */
using UnityEngine;
using System;

[Serializable]
public class GearReportPopMenu : PopMenu
{
    public KnightPhoto selfPhoto;
    public KnightPhoto enemyPhoto;

    public GearScrollViewItem item;
    public Button backgroundButton;
    public Label weaponImage;
    public StarLevel star;
    public StoneItem stoneItem;
    public Label number;
    public FlashLabel flash;

    public TabControl tabControl;
    public Label line;

    public override void Init()
    {
        base.Init();

        // GearItems is a shared singleton, so whichever popup ran Init most recently decides which
        // template widgets it holds.
        InitGearItems();
        line.Init();
        line.mystyle.normal.background = TextureMgr.instance().LoadTexture("between line_list_small",
                                                                            TextureType.DECORATION);
        selfPhoto.Init();
        enemyPhoto.Init();

        InitBackground();
        InitTabControl();
        // Styles 0 and 1 are indexed directly, which relies on InitTabControl having just given
        // the toolbar exactly two names; both tabs share one normal texture and one selected
        // texture.
        tabControl.toolBar.styles[0].normal.background = TextureMgr.instance().LoadTexture("tab_big_Paper_normal", TextureType.BUTTON);
        tabControl.toolBar.styles[1].normal.background = TextureMgr.instance().LoadTexture("tab_big_Paper_normal", TextureType.BUTTON);

        tabControl.toolBar.styles[0].onNormal.background = TextureMgr.instance().LoadTexture("tab_big_Paper_down", TextureType.BUTTON);
        tabControl.toolBar.styles[1].onNormal.background = TextureMgr.instance().LoadTexture("tab_big_Paper_down", TextureType.BUTTON);
    }

    void InitGearItems()
    {
        // Every widget reference is assigned before GearItems.Init runs, so that Init sees this
        // popup's templates rather than empty fields.
        GearItems.Instance().item = item;
        GearItems.Instance().backgroundButton = backgroundButton;
        GearItems.Instance().weaponImage = weaponImage;
        GearItems.Instance().stoneItem = stoneItem;
        GearItems.Instance().star = star;
        GearItems.Instance().number = number;
        GearItems.Instance().flash = flash;
        GearItems.Instance().Init();
    }

    void InitBackground()
    {
        // Replaces the middle body picture that the base PopMenu uses, with the paper tile from
        // the background sprite.
        bgMiddleBodyPic = TextureMgr.instance().BackgroundSpt().GetTile("ui_paper_bottom");
    }

    void InitTabControl()
    {
        tabControl.Init();

        tabControl.ToolBarNames = new string[] {
                                                global::Datas.getArString("Gear.BattleReportOurGeneral"),
                                                global::Datas.getArString("Gear.BattleReportEnemyGeneral"),
                                            };

    }

    public override void DrawBackground()
    {
        base.DrawBackground();
    }

    public override void Update()
    {
        base.Update();

        selfPhoto.Update();
        enemyPhoto.Update();
        line.Update();
        tabControl.Update();
    }

    public override int Draw()
    {
        base.Draw();
        return 0;
    }

    public override void DrawItem()
    {
        // Tabs are drawn first, so the photos and divider line paint over them wherever their
        // rects overlap.
        tabControl.Draw();
        selfPhoto.Draw();
        enemyPhoto.Draw();
        line.Draw();
    }

    public override void OnPush(object hash)
    {
        // The tab control is pushed before the knight checks, so its tab pages get OnPush even
        // when either knight is null and the photos stay unchanged.
        tabControl.OnPush(hash);

        Knight selfKnight = GearReport.Instance().Self;
        Knight enemyKnight = GearReport.Instance().Enemy;
        if (null == selfKnight)
            return;
        if (null == enemyKnight)
            return;

        selfPhoto.TheKnight = selfKnight;
        enemyPhoto.TheKnight = enemyKnight;
    }

    public override void OnPopOver()
    {
        tabControl.OnPopOver();
        // Clears the shared GearItems state as well as the tabs, so another screen that uses
        // GearItems afterwards must call Init on it again.
        GearItems.Instance().OnPopOver();
    }

    public override void OnPop()
    {
        tabControl.OnPop();
    }
}
