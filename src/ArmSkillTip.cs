using System;
using UnityEngine;

/// <summary>
/// The tip over a skill slot of an arm: the skill's value on the arm, the units it works on and
/// its stone. Show/Hide toggle it; TheArm and Skill say what it shows.
/// </summary>
[Serializable]
public class ArmSkillTip : UIObject
{
	public Label background;
	public Label skillText;
	public Label targetText;
	public Label stoneText;

	public Arm TheArm;
	public ArmSkill Skill;

	public override void Init()
	{
		background.Init();
		skillText.Init();
		targetText.Init();
		stoneText.Init();
		visible = false;
	}

	public virtual void Show()
	{
		if (TheArm == null || Skill == null)
			return;
		skillText.txt = GearManager.Instance().GetSkillData(TheArm, Skill);
		string targets = string.Empty;
		foreach (int unit in GearManager.Instance().GetTargets(Skill))
			targets += (targets.Length > 0 ? ", " : string.Empty) + Datas.getArString("unitName.u" + unit);
		targetText.txt = targets;
		stoneText.txt = Skill.Stone == Constant.Gear.InValidStoneID ? string.Empty : Datas.getArString("itemName.i" + Skill.Stone);
		visible = true;
	}

	public virtual void Hide()
	{
		visible = false;
	}

	public virtual bool IsShow()
	{
		return visible;
	}

	public override int Draw()
	{
		if (!visible)
			return 0;
		GUI.BeginGroup(rect);
		background.Draw();
		skillText.Draw();
		targetText.Draw();
		stoneText.Draw();
		GUI.EndGroup();
		return -1;
	}
}
