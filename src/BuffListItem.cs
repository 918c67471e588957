/*
 * Draws one row of the buff list with an icon, a description, and either a live countdown or an
 * alert text, plus an optional goto button. SetRowData loads a Hashtable row and decides whether
 * the countdown shows. Update ticks it once per second, and when time runs out it asks BuffMenu to
 * rebuild its page.
 */
using System;

using UnityScript.Lang;

using System.Collections;
using UnityEngine;

[Serializable]
public class BuffListItem : ListItem
{
	public Label itemIcon;
	public Label itemIconMask;
	
	public Label itemDescription;
	public Label divideline;
	public Label leftTime;
	public Label leftTimeIcon;
	public Button btnGoto;
	public Label labelGoto;
	public Label alert;
	
	//内部结构
	private long g_endTime;
	private bool g_isDisplayProBar;
	private long g_lastTime;
	private int g_type;
	private int g_id;
	private Hashtable m_data;
	public override void Init()
	{
		((SimpleUIObj)this.itemIcon).Init();
		((SimpleUIObj)this.itemDescription).Init();
		((SimpleUIObj)this.leftTime).Init();
		((SimpleUIObj)this.leftTimeIcon).Init();
		((SimpleUIObj)this.divideline).Init();
		((SimpleUIObj)this.alert).Init();
		((SimpleUIObj)this.btnGoto).Init();
		this.btnGoto.OnClick = this.handleClick;
		((SimpleUIObj)this.labelGoto).Init();
	}

    /// <summary>
    /// The goto button looks up submenu info for this row's type and id and pushes it into
    /// BuffMenu, if that menu exists.
    /// </summary>
    private void handleClick()
    {
        object subMenuInfor = BuffAndAlert.instance().getSubMenuInfor(this.g_type, this.g_id);
        BuffMenu buffMenu = MenuMgr.getInstance().getMenu("BuffMenu") as BuffMenu;
		if(buffMenu!=null)
		{
			buffMenu.pushSubMenu(subMenuInfor);
		}
	}

    /// <summary>
    /// The countdown and the alert text share one spot: only one of them is drawn, chosen by
    /// g_isDisplayProBar.
    /// </summary>
    public override int Draw()
    {
        GUI.BeginGroup(rect);

        this.itemIcon.Draw();
        this.itemDescription.Draw();

        if (g_isDisplayProBar)
        {
            this.leftTime.Draw();
            this.leftTimeIcon.Draw();
        }
        else
        {
            this.alert.Draw();
        }
        this.btnGoto.Draw();
        this.labelGoto.Draw();
        this.divideline.Draw();
        GUI.EndGroup();
        return 0;
    }

    /// <summary>
    /// Refreshes the countdown at most once per second of unix time. When endTime has passed it
    /// stops the countdown and calls BuffMenu.resetMenuPage.
    /// </summary>
    public override void Update()
    {
        if (g_isDisplayProBar)
        {
            long time = GameMain.unixtime();
            if (time - this.g_lastTime >= (long)1)
            {
                if (g_endTime- time>=0)
                {
                   this.leftTime.txt = _Global.timeFormatStr(g_endTime - time);
                    this.g_lastTime = time;
                }
                else
                {
                    this.g_isDisplayProBar = false;
                    BuffMenu buffMenu = MenuMgr.getInstance().getMenu("BuffMenu") as BuffMenu;
                    if (buffMenu != null)
                    {
                       buffMenu.resetMenuPage();
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// Expects the keys type, itemId, path, description, endTime, canClick and alert. canClick
    /// shows or hides the goto button and label together, and the countdown shows only when endTime
    /// is later than now.
    /// </summary>
    public override void SetRowData(object data)
    {
		this.m_data = data as Hashtable;
        this.g_type = (int)m_data["type"];
        this.g_id = (int)m_data["itemId"];
        this.itemIcon.useTile = true;
        this.itemIcon.tile = TextureMgr.instance().ElseIconSpt().GetTile(m_data["path"] as string);
        this.itemDescription.txt= m_data["description"]+string.Empty;
        this.g_lastTime=GameMain.unixtime();
        this.g_endTime = _Global.INT64(m_data["endTime"]);
       
        if ((bool)m_data["canClick"])
        {
            btnGoto.SetVisible(true);
			labelGoto.SetVisible(true);
        }else {
            btnGoto.SetVisible(false);
            labelGoto.SetVisible(false);
        }
        this.alert.txt = m_data["alert"] as string;
        if (g_endTime - g_lastTime > 0)
        {
            this.leftTime.txt =_Global.timeFormatStr(this.g_endTime - this.g_lastTime);
            this.g_isDisplayProBar = true;
        }
        else
        {
            this.g_isDisplayProBar = false;
        }
    }
}
