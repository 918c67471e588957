using System;
using UnityEngine;

/// <summary>
/// The icons of a skill (the units it works on and what it raises) in the arm tips, lit when
/// Active, drawn with Alpha.
/// </summary>
[Serializable]
public class ArmSkillLabel : UIObject
{
	public Label targetIcon;
	public Label skillIcon;

	public ArmSkill Skill;
	public bool Active;
	public float Alpha = 1f;

	public override void Init()
	{
		targetIcon.Init();
		skillIcon.Init();
	}

	public override int Draw()
	{
		if (!visible || Skill == null || Skill.ID == Constant.Gear.NullSkillID)
			return 0;
		string state = Active ? "_Light" : "_dark";
		GearSysHelpUtils.ChangeLabelToTile(targetIcon, GearSkillGDS.instance().GetIconTarget(Skill.ID) + state);
		GearSysHelpUtils.ChangeLabelToTile(skillIcon, GearSkillGDS.instance().GetIconSkill(Skill.ID) + state);
		Color color = GUI.color;
		GUI.color = new Color(color.r, color.g, color.b, color.a * Alpha);
		GUI.BeginGroup(rect);
		targetIcon.Draw();
		skillIcon.Draw();
		GUI.EndGroup();
		GUI.color = color;
		return -1;
	}
}
