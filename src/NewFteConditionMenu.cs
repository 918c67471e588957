using System;

/// <summary>
/// Reached while the menu menuName is the top of MenuMgr's stack.
/// Data: {"Type": "Menu", "MenuName": "GearMenu"}.
/// </summary>
[Serializable]
public class NewFteConditionMenu : NewFteCondition
{
	public string menuName;

	protected override void ParseJson(HashObject jsonData)
	{
		menuName = _Global.GetString(jsonData["MenuName"]);
	}

	public override bool IsReached()
	{
		Menu top = MenuMgr.getInstance().Top();
		return top != null && top.menuName == menuName;
	}
}
