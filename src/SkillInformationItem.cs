using System;
using UnityEngine;

/// <summary>
/// A row of the gear skill help: row data a skill id, shown as the skill's icons, the unit types it
/// works on and what kind of value it gives.
/// </summary>
[Serializable]
public class SkillInformationItem : ListItem
{
	public ArmSkillLabel skillLabel;

	public override void Init()
	{
		skillLabel.Init();
	}

	public override void SetRowData(object data)
	{
		ArmSkill skill = new ArmSkill();
		skill.ID = _Global.INT32(data);
		skill.Position = 1;
		skillLabel.Skill = skill;
		skillLabel.Active = true;
		string targets = string.Empty;
		foreach (int unit in GearManager.Instance().GetTargets(skill))
			targets += (targets.Length > 0 ? ", " : string.Empty) + Datas.getArString("unitName.u" + unit);
		title.txt = targets;
		description.txt = Datas.getArString("Gear.SkillType" + GearManager.Instance().GetSkillType(skill.ID));
	}

	public override int Draw()
	{
		if (!visible)
			return -1;
		GUI.BeginGroup(rect);
		skillLabel.Draw();
		title.Draw();
		description.Draw();
		GUI.EndGroup();
		return -1;
	}
}
