using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The level-up popup LevelUp.open pushes with {level}: the new level, what it unlocks and the rewards
/// given (LevelUp.GetUnlockItems / GetRewards, filled before the push). Closing it lets LevelUp check again,
/// and brings the tip to join an alliance when the claim's answer asked for it (JoinAllianceTip).
/// </summary>
[Serializable]
public class LevelupMenu : PopMenu
{
	public Label levelLabel;
	public Label unlockTitle;
	public Label rewardTitle;
	public Label rowIcon;
	public Label rowName;
	public Label rowDesc;
	public Button btnOK;

	private UnityScript.Lang.Array unlockItems = new UnityScript.Lang.Array();
	private UnityScript.Lang.Array rewards = new UnityScript.Lang.Array();

	public override void Init()
	{
		rect = new Rect(20, 100, 600, 760);
		base.Init();
		title.rect = new Rect(0, 20, rect.width, 50);
		title.txt = Datas.getArString("LevelUp.Title");
		btnClose.rect = new Rect(rect.width - 70, 10, 60, 60);
		levelLabel.rect = new Rect(30, 80, rect.width - 60, 50);
		unlockTitle.txt = Datas.getArString("LevelUp.Unlocked");
		rewardTitle.txt = Datas.getArString("LevelUp.Rewards");
		btnOK.rect = new Rect((rect.width - 200) / 2, rect.height - 90, 200, 60);
		btnOK.txt = Datas.getArString("Common.OK_Button");
		btnOK.OnClick = new Action(close);
	}

	public override void OnPush(object param)
	{
		int level = _Global.INT32((param as Hashtable)["level"]);
		levelLabel.txt = Datas.getArString("Common.Lv") + level;
		unlockItems = LevelUp.instance().GetUnlockItems();
		rewards = LevelUp.instance().GetRewards();
	}

	public override void OnPop()
	{
		LevelUp.instance().CloseMenu();
		JoinAllianceTip.getInstance().popupJoinAllianceTip();
	}

	public override void DrawItem()
	{
		levelLabel.Draw();
		float y = 140;
		if (unlockItems.length > 0)
		{
			unlockTitle.rect = new Rect(30, y, rect.width - 60, 40);
			unlockTitle.Draw();
			y += 40;
		}
		foreach (LevelUp.UnlockItem item in unlockItems)
			y = DrawRow(y, item.texturePath, item.type, item.name, item.description);
		if (rewards.length > 0)
		{
			rewardTitle.rect = new Rect(30, y, rect.width - 60, 40);
			rewardTitle.Draw();
			y += 40;
		}
		foreach (LevelUp.Reward reward in rewards)
			y = DrawRow(y, reward.texturePath, reward.type, reward.name, "x" + reward.quant);
		btnOK.Draw();
	}

	// One row: icon, name and a line under it; gives the y of the next row.
	private float DrawRow(float y, string texture, string type, string name, string desc)
	{
		rowIcon.rect = new Rect(30, y, 60, 60);
		rowIcon.image = TextureMgr.instance().LoadTexture(texture, type);
		rowIcon.Draw();
		rowName.rect = new Rect(100, y, rect.width - 130, 30);
		rowName.txt = name;
		rowName.Draw();
		rowDesc.rect = new Rect(100, y + 30, rect.width - 130, 30);
		rowDesc.txt = desc;
		rowDesc.Draw();
		return y + 70;
	}
}
