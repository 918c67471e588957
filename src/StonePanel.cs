using System;
using UnityEngine;
using Boo.Lang;

/// <summary>
/// A skill slot of an arm on the mount screen: the skill's icon, the stone mounted on it (a
/// StoneItem of type Mount that can be dragged out) and a circle shown where a dragged stone fits.
/// Active: the skill takes stones; SkillActive: the stone being dragged fits; addition: the text of
/// what the stone adds.
/// </summary>
[Serializable]
public class StonePanel : UIObject, ITouchable
{
	public Label background;
	public Label skillIcon;
	public Label circle;
	public Label addition;
	public StoneItem stoneItem;

	public bool Active;
	public bool SkillActive;

	private ArmSkill skill;
	private bool hilighted;
	private bool showCircle;
	private ICallable activated;

	public override void Init()
	{
		background.Init();
		skillIcon.Init();
		circle.Init();
		addition.Init();
		stoneItem.Init();
		stoneItem.tagItem = new StoneItem.Tag();
		stoneItem.tagItem.type = StoneItem.ItemType.Mount;
		stoneItem.tagItem.mountPanel = this;
	}

	public virtual ArmSkill Skill
	{
		get { return skill; }
		set
		{
			skill = value;
			skillIcon.SetVisible(skill != null && skill.ID != Constant.Gear.NullSkillID);
			stoneItem.SetStone(skill == null ? Constant.Gear.InValidStoneID : skill.Stone, 1);
			GearManager.Instance().SetAdditionText(this);
		}
	}

	/// <summary>
	/// Takes the stone out of the slot; returns its id, -1 for an empty slot.
	/// </summary>
	public virtual int Drop()
	{
		if (skill == null || skill.Stone == Constant.Gear.InValidStoneID)
			return -1;
		int old = skill.Stone;
		skill.Stone = Constant.Gear.InValidStoneID;
		Skill = skill;
		return old;
	}

	public virtual void Mount(int id, int count)
	{
		if (skill == null)
			return;
		skill.Stone = id;
		Skill = skill;
	}

	public virtual void ShowCircle()
	{
		showCircle = true;
	}

	public virtual void HideCircle()
	{
		showCircle = false;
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
		Color color = GUI.color;
		if (!Active)
			GUI.color = new Color(0.5f, 0.5f, 0.5f, color.a);
		else if (hilighted)
			GUI.color = new Color(1f, 1f, 0.7f, color.a);
		background.Draw();
		if (skillIcon.isVisible())
		{
			GearSysHelpUtils.ChangeLabelToTile(skillIcon, GearSkillGDS.instance().GetIconSkill(skill.ID) + "_" + (Active ? "Light" : "dark"));
			skillIcon.Draw();
		}
		GUI.color = color;
		stoneItem.rect = new Rect(0, 0, rect.width, rect.height);
		stoneItem.Draw();
		if (showCircle && SkillActive)
			circle.Draw();
		addition.Draw();
		GUI.EndGroup();
		if (activated != null)
			activated.Call(new object[] { this });
		return -1;
	}

	public override void OnPopOver()
	{
		GestureManager.Instance().RemoveTouchable(this);
		stoneItem.OnClear();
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
		return 1;
	}

	public virtual void SetTouchableActiveFunction(ICallable activated)
	{
		this.activated = activated;
	}
}
