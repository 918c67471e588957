/*
 * Lists the alliance's officers in a scroll list under name, cities and might headers. showLeaders
 * takes the officers from Alliance, orders them by position type and hands them to the list.
 */
using System;
using UnityEngine;

[System.Serializable]
public class Info2_Leaders : ComposedUIObj {
	public Label tl1;
	public Label tl2;
	public Label tl3;
	public ScrollList scroll_list;
	public ListItem ins_leaderItem;
	
	private UnityScript.Lang.Array list;
	
	public override void Init()
	{
		this.tl1.txt = Datas.getArString("Common.Name");
		this.tl2.txt = Datas.getArString("Common.Cities");
		this.tl3.txt = Datas.getArString("Common.Might");
		this.scroll_list.Init(this.ins_leaderItem);
	}
	public virtual void showLeaders()
	{
		this.list = Alliance.getInstance().allianceOfficers;
        // The result of sort is not kept, so this relies on the list Alliance holds being
        // reordered in place.
        this.list.sort(this.leaderSort);
		this.scroll_list.SetData(this.list);
	}
	protected virtual int leaderSort(System.Object a, System.Object b)
	{
		// Ascending by positionType, so a smaller position value is listed first.
		return (a as AllianceMemberVO).positionType - (b as AllianceMemberVO).positionType;
	}

	public override void Update()
	{
		this.scroll_list.Update();
	}
	public virtual void Clear()
	{
        this.scroll_list.Clear();
	}
}
