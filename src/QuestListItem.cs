/*
 * Draws one row of the quest list built by Mission: either a category title with its icon, or a
 * quest entry with its name, finished mark, claim button, divider and highlight. SetRowData caches
 * the row's MissionItem and quest id, and Draw and the click handlers read them later. Clicks go
 * back to the open "Mission" menu, found by name. A row click opens the detail panel through
 * pushSubMenu, and a successful claim rebuilds the list through resetDisplayInfor. The static
 * selected id, set by that menu, decides which row is highlighted.
 */
using UnityEngine;
using System;

[Serializable]
public class QuestListItem : FullClickItem
{
    /// <summary>
    /// Shared by every row; the menu sets it to the id of the open quest so exactly that row is
    /// highlighted, and -1 means none.
    /// </summary>
    [NonSerialized]
    public static int g_curSelectedId = -1;
    public Label itemTitle;
    public Label itemName;
    public Button btnFetch;
    public Label titleBg;
    public Texture2D divideBg;
    public Label lb_Finish;
    public Label lb_Hightlight;

    public Label lb_Type = null;

    private bool g_isTitle;
    private int g_itemId;
    private Mission.MissionItem data;

    public override void Init()
    {
        TextureMgr tm = TextureMgr.instance();
        // base.Init may reposition the divider line, so its rect is saved first and put back
        // afterwards.
        Rect temp_lineRect = line.rect;
        base.Init();

        btnFetch.Init();
        btnFetch.OnClick = new Action(handleBtnReward);
        btnFetch.mystyle.normal.background = tm.LoadTexture("claim_normal", TextureType.BUTTON);
        btnFetch.mystyle.active.background = tm.LoadTexture("claim_down", TextureType.BUTTON);
        btnFetch.txt = Datas.getArString("fortuna_gamble.win_claimButton");

        lb_Hightlight.Init();
        lb_Hightlight.mystyle.normal.background = tm.LoadTexture("White_Gradients", TextureType.DECORATION);

        btnDefault.OnClick = new Action(handleBtn);
        itemTitle.Init();
        itemName.Init();

        lb_Finish.Init();

        lb_Finish.mystyle.normal.background = tm.LoadTexture("icon_satisfactory", TextureType.ICON);

        titleBg.mystyle.normal.background = tm.LoadTexture("square_black2", TextureType.DECORATION);

        line.rect = temp_lineRect;

        lb_Type.Init();
    }

    private void handleBtnReward()
    {
        // Claims the quest whose id SetRowData last stored on this row; the menu is refreshed only
        // once the reward call succeeds.
        Quests.instance().getReward(g_itemId, new CompilerGenerated.NoArgHandler(getRewardSuccess));
    }

    /// <summary>
    /// Finds the open quest menu by name to rebuild the list; if it is not open there is nothing to
    /// refresh.
    /// </summary>
    private void getRewardSuccess()
    {
        var mission = MenuMgr.getInstance().getMenu("Mission") as Mission;
        if (mission != null)
            mission.resetDisplayInfor(g_itemId);
    }

    void playMusic()
    {
        SoundMgr.instance().PlayEffect("quest_complete", false);
    }

    /// <summary>
    /// btnDefault is drawn only for quest rows in Draw, so this passes a quest entry rather than a
    /// title to the detail panel.
    /// </summary>
    private void handleBtn()
    {
        var mission = MenuMgr.getInstance().getMenu("Mission") as Mission;
        if(mission != null)
            mission.pushSubMenu(data);
    }

    /// <summary>
    /// Title rows pick a category icon; City, Army and unknown categories share the resources icon.
    /// </summary>
    public override void SetRowData(object _data)
    {
        data = _data as Mission.MissionItem;
        g_isTitle = data.isTitle;
        if (g_isTitle)
        {
            itemTitle.SetFont(FontSize.FONTSIZE_26, FontType.YaHei);
            itemTitle.txt = data.title;

            TextureMgr tm = TextureMgr.instance();
            string resourceName = null;
            switch(data.missionType)
            {
                case Mission.MissionItem.MissionType.Research:
                    resourceName = "Research_tasks";
                    break;
                case Mission.MissionItem.MissionType.City:
                case Mission.MissionItem.MissionType.Army:
                    resourceName = "Resources_Task";
                    break;

                case Mission.MissionItem.MissionType.Economy:
                    resourceName = "Economic_tasks";
                    break;
                default:
                    resourceName = "Resources_Task";
                    break;
            }

            if (resourceName != null)
                lb_Type.mystyle.normal.background = tm.LoadTexture(resourceName, TextureType.ICON);
        }
        else
        {
            // Only the id and name are copied here; the finished, divider and id checks in Draw
            // read the cached data each frame.
            g_itemId = data.id;
            itemName.txt = data.name;
        }
    }

    public override int Draw()
    {
        // Child rects are relative to the row's rect inside this group.
        GUI.BeginGroup(rect);
        if (g_isTitle)
        {
            titleBg.Draw();
            itemTitle.Draw();
            lb_Type.Draw();
        }
        else if (Event.current.type == EventType.Repaint)
        {
            // The repaint pass draws the whole row in layers: background button, finished mark and
            // claim button, divider (skipped for the last quest in a category), highlight when the
            // id matches g_curSelectedId, and the name last so it stays on top.
            btnDefault.Draw();
            if (!object.ReferenceEquals(data, null))
            {
                if (data.isFinished)
                {
                    lb_Finish.Draw();
                    btnFetch.Draw();
                }

                if (data.needDivideLine)
                    line.Draw();

                if (data.id == g_curSelectedId)
                    lb_Hightlight.Draw();
            }
            itemName.Draw();
        }
        else
        { 
            // Input events only need the two buttons; the claim button is handled before the row
            // button so a press on it reaches it first.
            if(data.isFinished)
                btnFetch.Draw();
            btnDefault.Draw();            
        }                       
                
        GUI.EndGroup();
        return 0;
    }
}
