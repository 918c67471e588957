/*
 * One row of the conquered-tile list, bound to a Castle.ConquerItem through SetRowData. SetRowData
 * picks the state text and decides whether the speed-up button and the countdown show. Update then
 * ticks the countdown once per second until the cooldown ends. Abandon goes through a confirm
 * dialog to a server request, and its success callback removes the tile locally and makes the
 * castle menu's conquer panel reload its list.
 */
using System;
using UnityEngine;

[System.Serializable]
public class ConquertItem : ListItem
{
	public Label labelTypeAndCoor;
	public Label labelLevel;
	public Label labelStatus;
	public Label labelPosition;
	public Label labelDivideline;
	
	public Button btnAbandon;
	
	public SimpleButton btnPositionWild;
	public Button btnSpeed;
	
	public Label timeIcon;
	public Label leftTime;
	
	public Label tilePic;
	public Label stateLabel;
	private Castle.ConquerItem conquerItem;

	/// <summary>
	/// True only while a recovering tile's cooldown lies in the future; otherwise Update does
	/// nothing.
	/// </summary>
	private bool isNeedTimeCounter;

	private long curTime;

	/// <summary>
	/// Unix second of the last countdown refresh, so the text is rebuilt at most once per second
	/// instead of every frame.
	/// </summary>
	private long oldTime;
	
	public override void  Init ()
	{
		btnPositionWild.OnClick = handlePositionWild;
		btnAbandon.OnClick = handleAbandon;
		btnSpeed.OnClick = handleSpeedup;
		labelDivideline.setBackground("between line_list_small", TextureType.DECORATION);
	}
	
	/// <summary>
	/// Closes the current menu before moving the map to the tile.
	/// </summary>
	private void  handlePositionWild ()
	{
		MenuMgr.getInstance().PopMenu("");
		GameMain.instance().gotoMap(conquerItem.xCoor, conquerItem.yCoor);
	}
	
	private void  handleSpeedup ()
	{
		// Clicks while the button is hidden are ignored; it is shown only while the tile recovers.
		if (btnSpeed.isVisible())
		{
			WildernessVO wilder = WildernessMgr.instance().getWilderness(conquerItem.id);
			MenuMgr.instance.PushMenu("SpeedUpMenu", wilder, "trans_pop");
		}
	}
	
	public override int Draw ()
	{
		GUI.BeginGroup(this.rect);
		
		labelDivideline.Draw();
		labelTypeAndCoor.Draw();
		labelPosition.Draw();
		labelLevel.Draw();
		labelStatus.Draw();
		btnAbandon.Draw();
		btnSpeed.Draw();
		timeIcon.Draw();
		leftTime.Draw();
		tilePic.Draw();
		stateLabel.Draw();
		
		// Tints the locate button 40% black and restores the previous colour so the controls drawn
		// after it keep their own colour.
		Color bak = GUI.color;
		GUI.color = new Color(0, 0, 0, 0.4f);		// Hard Code, no image
		btnPositionWild.Draw();
		GUI.color = bak;
		
		GUI.EndGroup();	
		return 0;
	}
	
	
	private void  handleAbandon ()
	{
		// Surveying tiles get a different confirmation text; both paths end in confirmAbandon.
		if (conquerItem.isSurveying)
			MenuMgr.getInstance().PushConfirmDialog(Datas.getArString("MessagesModal.AbandonTile"), 
					string.Empty, new CompilerGenerated.NoArgHandler(confirmAbandon), null);
		else
			MenuMgr.getInstance().PushConfirmDialog(Datas.getArString("Common.SureAbandon"), 
					string.Empty, new CompilerGenerated.NoArgHandler(confirmAbandon), null);
	}
	
	void  confirmAbandon ()
	{
		// Closes the dialog right after sending; the list changes only in successFunc.
		Attack.instance().wildernessAbandon(conquerItem.id, conquerItem.xCoor, conquerItem.yCoor, new CompilerGenerated.ObjectHandler(successFunc));
		MenuMgr.instance.PopMenu(string.Empty);
	}
	
	void successFunc (object result)
	{
		WildernessMgr.instance().abandonWilder(conquerItem.id);
		MenuMgr.instance.PushMessage(Datas.getArString("ToastMsg.AbandonWildSuccess"));
		
		// Reloads the conquer panel if the castle menu exists; null keeps that panel's building
		// info.
		NewCastleMenu sMMenu = MenuMgr.getInstance().getMenu("NewCastleMenu") as NewCastleMenu;
		if (sMMenu)
		{
			sMMenu.conquerContent.setData(null);
		}
	}

	public override void Update ()
	{
		if (isNeedTimeCounter)
		{
			curTime = GameMain.unixtime();
			// Example: with a cooldown ending at 1000 and now 940, the text shows 60 seconds. Once
			// now reaches 1000, the timer controls hide and the state becomes ready to survey.
			if (curTime - oldTime >= 1)
			{
				oldTime = curTime;
				if (conquerItem.coldDownTime > curTime)
				{
					leftTime.txt = _Global.timeFormatStr(conquerItem.coldDownTime - curTime);	
				}
				else
				{
					isNeedTimeCounter = false;
					btnSpeed.SetVisible(false);
					timeIcon.SetVisible(false);
					leftTime.SetVisible(false);
					stateLabel.txt = Datas.getArString("OpenPalace.ReadyToSurvey");
				}
			}
		}
	}
	
	/// <summary>
	/// Every conditional control is reset first so nothing from an earlier bind remains. States:
	/// cannot survey, surveying, recovering (future coldDownTime, with countdown and speed-up) or
	/// ready.
	/// </summary>
	public override void  SetRowData (object _data)
	{
		conquerItem = _data as Castle.ConquerItem;
		btnSpeed.SetVisible(false);
		
		timeIcon.SetVisible(false);
		leftTime.SetVisible(false);	
		isNeedTimeCounter = false;
		curTime = GameMain.unixtime();
		if (WildernessMgr.instance().canTileSurvey(conquerItem.type))
		{
			if (conquerItem.isSurveying)
			{
				stateLabel.txt = Datas.getArString("Common.Surveying");
			}
			else
			{
				if (conquerItem.coldDownTime > curTime)
				{
					stateLabel.txt = Datas.getArString("OpenPalace.TileRecovering");
					btnSpeed.SetVisible(true);
					timeIcon.SetVisible(true);
					leftTime.SetVisible(true);
					isNeedTimeCounter = true;
				}
				else
				{
					stateLabel.txt = Datas.getArString("OpenPalace.ReadyToSurvey");	
				}
			}
		}
		else
		{
			stateLabel.txt = Datas.getArString("Common.CannotSurvey");
		}
		
		
		tilePic.mystyle.normal.background = TextureMgr.instance().LoadTexture(conquerItem.tilePicName ,TextureType.MAP);
		labelTypeAndCoor.txt = conquerItem.tileName;
		labelPosition.txt = "(" + conquerItem.xCoor + "," + conquerItem.yCoor + ")";
		
		labelLevel.txt = Datas.getArString("Common.Lv") + " " + conquerItem.level;
		labelStatus.txt = conquerItem.status;
		
		btnAbandon.txt = Datas.getArString("Common.Abandon");
		btnSpeed.txt = Datas.getArString("Common.Speedup");
	}
}
