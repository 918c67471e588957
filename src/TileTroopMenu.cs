/*
 * Shows a popup listing the troops on a tile, using a NavigatorController whose root panel holds
 * the scroll list or an empty-state label. Init must run first because it builds the navigator and
 * binds the list. Picking a row pushes the march detail view. When that view is popped, popedFunc
 * removes a troop flagged c_willBeRemoved from the shared list and re-binds the display.
 */
using UnityEngine;

[System.Serializable]
public class TileTroopMenu : PopMenu, IEventHandler
{
	public Label separateLine1, separateLine2;
	public ComposedUIObj troops;
	public Label troopEmpty;
	public ScrollList list;
	public ListItem listItem;
	public RallyMarchInfo marchInfo;
	
	private NavigatorController nc;
	
	protected TileInfoPopUp.TileTroopMenuParam tileTroopMenuParam;
	
	public TileTroopMenu()
	{
		nc = new NavigatorController();	
	}
	
	public override void Init()
	{
		base.Init();
		
		troops.component = new UIObject[]{list, troopEmpty};
		
		troopEmpty.txt = Datas.getArString("March.NO_MoveMent");
		list.Init( listItem );
		list.itemDelegate = this;
		
		nc.Init();
		nc.soundOn = false;
		nc.popedFunc = popedFunc;
		nc.push( troops );
		marchInfo.Init(nc);
	}
	
	public override void OnPush(object param)
	{
		tileTroopMenuParam = param as TileInfoPopUp.TileTroopMenuParam;
		title.txt = tileTroopMenuParam.title;
		if(tileTroopMenuParam.troopList!=null && tileTroopMenuParam.troopList.length>0)
		{
			list.SetData(tileTroopMenuParam.troopList);
			list.SetVisible(true);
			troopEmpty.SetVisible(false);
		}
		else
		{
			list.SetVisible(false);
			troopEmpty.SetVisible(true);
		}
		
		// Popping to root first means a popup reopened while march details were showing starts
		// again on the troop list.
		nc.pop2Root();
		nc.switchRootUI( troops );//点击进来的第一个界面，replaceRootUI
	}
	
	public override void FixedUpdate()
	{
		nc.u_FixedUpdate();
	}
	
	public override void Update()
	{
		nc.u_Update();
	}
	
	public override void DrawItem()
	{
		separateLine1.Draw();
		nc.DrawItems();
		separateLine2.Draw();
	}
	
	public override void handleItemAction(string action, object param)
    {
		// The action string is ignored. The detail view is pushed first and then filled with the
		// clicked row object.
		nc.push(marchInfo);
		marchInfo.showMarchInfo(param);
	}
	
	protected virtual void popedFunc(NavigatorController nc)
	{
		Attack.TileTroopInfo info = marchInfo.getTileTroopInfo();
		if(info!=null && info.c_willBeRemoved)
		{
			// datas is the same array object as the parameter's troopList, so RemoveAt also
			// changes the list held by the caller.
			UnityScript.Lang.Array datas = tileTroopMenuParam.troopList;
			for(int i=0; i < datas.length; ++i)
			{
				// The match is by reference, and only the first matching entry is removed.
				if(datas[i] == info)
				{
					datas.RemoveAt(i);
					
					list.ResetPos();
					list.SetData(tileTroopMenuParam.troopList);
					
					break;
				}
			}
			
			// Visibility is re-checked so that removing the last troop switches to the empty
			// label.
			if(tileTroopMenuParam.troopList.length > 0)
			{
				list.SetVisible(true);
				troopEmpty.SetVisible(false);
			}
			else
			{
				list.SetVisible(false);
				troopEmpty.SetVisible(true);
			}
		}
	}
	
	public override void OnPopOver()
	{
		list.Clear();
		marchInfo.Clear();
	}
}
