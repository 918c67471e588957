/*
 * Draws one row of the alliance list: rank, name, leader, member count and might, plus an icon
 * showing whether the player meets the alliance's join minimums. Clicking the row or its select
 * button reports ALLIANCE_ITEM_NEXT with the row's alliance to handlerDelegate.
 */
using System;
using UnityEngine;
using Boo.Lang;
using UnityScript.Lang;

[Serializable]
public class AllianceInfoItem : FullClickItem 
{
	public Label l_canJoin, l_index;
	public Label l_aname,l_owner,l_num,l_might;
	protected AllianceVO avo;
	
	public AllianceInfoItem():base()
	{}
	
	public override int Draw ()
	{
		// Inside the group, child rects are positioned relative to the row.
		GUI.BeginGroup(rect);
		DrawDefaultBtn();
		line.Draw ();
		btnSelect.Draw();
		l_index.Draw();
		l_aname.Draw();
		l_owner.Draw();
		l_num.Draw();
		l_might.Draw();
		l_canJoin.Draw();
		GUI.EndGroup();
		return 0;
	}
	
	public override void SetRowData (object data)
	{
		this.btnDefault.OnClick = onClick;
		this.btnSelect.OnClick = new Action<object>(onClick);
		avo = data as AllianceVO;
		l_aname.txt = avo.name;
		l_owner.txt = avo.leaderName;
		// Concatenating with an empty string turns the number into text.
		l_num.txt = (string)string.Empty + avo.membersCount;
		l_might.txt = (string)string.Empty + avo.might;
		l_index.txt = (string)string.Empty + avo.topIndex;
		int level = GameMain.instance().getPlayerLevel();
		long might = GameMain.instance().getPlayerMight();
		
		TextureMgr tm = TextureMgr.instance();
		// Both minimums must be met, and equal values count as met. For example, level 10 against
		// a minLevelCanJoin of 10 shows the satisfactory icon.
		if(avo.minLevelCanJoin <= level && avo.minMightCanJoin <= might)
			l_canJoin.mystyle.normal.background = tm.LoadTexture( "icon_satisfactory",TextureType.ICON);
		else
			l_canJoin.mystyle.normal.background = tm.LoadTexture( "icon_unsatisfactory",TextureType.ICON);
	}
	
	private void onClick(object obj)
	{
		if( handlerDelegate != null)
			handlerDelegate.handleItemAction(Constant.Action.ALLIANCE_ITEM_NEXT,avo);
	}
}
