using System;
using UnityEngine;
using Boo.Lang;

/// <summary>
/// A skill of the arm on the upgrade screen's disc. Active: the arm's experience has reached the
/// skill; IsDefault: the slot holds no skill (a plain socket is shown); IsShowSkill: the skill icon
/// is drawn. Taps reach the screen through GestureManager.
/// </summary>
[Serializable]
public class ArmSkillButton : UIObject, ITouchable
{
	public Label background;
	public Label icon;

	public ArmSkill Skill;
	public bool Active;
	public bool IsDefault;
	public bool IsShowSkill;

	private bool hilighted;
	private ICallable activated;

	public override void Init()
	{
		background.Init();
		icon.Init();
	}

	public virtual void Hilighten()
	{
		hilighted = true;
	}

	public virtual void Darken()
	{
		hilighted = false;
	}

	public override int Draw()
	{
		if (!visible)
			return 0;
		prot_calcScreenRect();
		GUI.BeginGroup(rect);
		background.Draw();
		if (IsShowSkill && !IsDefault && Skill != null && Skill.ID != Constant.Gear.NullSkillID)
		{
			GearSysHelpUtils.ChangeLabelToTile(icon, GearSkillGDS.instance().GetIconSkill(Skill.ID) + "_" + (Active || hilighted ? "Light" : "dark"));
			icon.rect = new Rect(0, 0, rect.width, rect.height);
			icon.Draw();
		}
		GUI.EndGroup();
		if (activated != null)
			activated.Call(new object[] { this });
		return -1;
	}

	public virtual string GetName()
	{
		return string.Empty;
	}

	public virtual bool IsVisible()
	{
		return visible;
	}

	public virtual Rect GetAbsoluteRect()
	{
		return ScreenRect;
	}

	public virtual int GetZOrder()
	{
		return 4;
	}

	public virtual void SetTouchableActiveFunction(ICallable activated)
	{
		this.activated = activated;
	}
}
