/*
 * Shows one arm skill as three icon tiles (target, skill, and an aperture tile carrying the level)
 * plus a value text. Setting ArmData and then Data picks the tile names from GearSkillGDS and the
 * value from GearManager. SetPropLabelLight later swaps the tiles between their light and dark
 * variants. Draw repositions the children only when the rect or the value text has changed.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;


[Serializable]
public partial class ItemSkillProperty : UIObject
{
	public Label apertureStarLabel;

	public Label propLabel;

	public Label jobLabel;

	public Label valLabel;

	private readonly Rect BaseRect;

	private readonly Rect ApStarBaseRect;

	private readonly Rect PropBaseRect;

	private readonly Rect JobBaseRect;

	private readonly Rect ValBaseRect;

	private Rect lastRect;

	private string lastValText;

	private object armData;

	private ArmSkill armSkillData;

	public ItemSkillProperty()
	{
		BaseRect = new Rect(0, 0, 105, 105);
		ApStarBaseRect = new Rect(0, 0, 105, 105);
		PropBaseRect = new Rect(18.59f, 18.27f, 70, 70);
		JobBaseRect = new Rect(70.63f, 56.78f, 38, 38);
		ValBaseRect = new Rect(52.5f, 125, 38, 38);
	}

	public override void Awake()
	{
		base.Awake();

		// Seeding the cache with BaseRect means the first Draw with any other rect triggers a
		// layout pass.
		lastRect = BaseRect;
		lastValText = string.Empty;
		armData = null;
		armSkillData = null;
		valLabel.mystyle.normal.textColor = Constant.ColorValue.ToRGBA(209, 192, 165);
	}

	public override int Draw()
	{
		ItemSkillProperty itemSkillProperty = this;
		if (!visible)
		{
			return 0;
		}
		GUI.BeginGroup(rect);
		// The layout is redone only when a rect field or the value text differs from what the last
		// pass used, so a repeated frame with nothing changed skips AdjustChildrenRect.
		if (lastRect.width != rect.width || lastRect.height != rect.height || lastRect.x != rect.x || lastRect.y != rect.y || lastValText != valLabel.txt)
		{
			lastRect = rect;
			lastValText = valLabel.txt;
			itemSkillProperty.AdjustChildrenRect(rect);
		}
		apertureStarLabel.Draw();
		propLabel.Draw();
		jobLabel.Draw();
		GUI.EndGroup();
		// The value label is drawn after EndGroup, so its rect is in the parent's coordinates, not
		// this control's.
		valLabel.Draw();
		return 0;
	}

	public virtual object Data
	{
		set
		{
			ItemSkillProperty itemSkillProperty = this;
			armSkillData = (value as ArmSkill);
			// A null value, a value that is not an ArmSkill, or the null-skill id all clear the
			// control.
			if (null == armSkillData || armSkillData.ID == Constant.Gear.NullSkillID)
			{
				itemSkillProperty.NullItemPropData();
			}
			else
			{
				itemSkillProperty.SetItemPropData(armSkillData);
			}
		}
	}

	public virtual object ArmData
	{
		set
		{
			armData = value;
		}
	}

	private void NullItemPropData()
	{
		jobLabel.SetVisible(false);
		propLabel.SetVisible(false);
		apertureStarLabel.SetVisible(false);
		valLabel.txt = string.Empty;
	}

	private void SetItemPropData(ArmSkill data)
	{
		jobLabel.SetVisible(true);
		propLabel.SetVisible(true);
		apertureStarLabel.SetVisible(true);
		string text = GearSkillGDS.instance().GetIconTarget(data.ID);
		string text2 = GearSkillGDS.instance().GetIconSkill(data.ID);
		string text3 = "Aperture";
		text = text + "_" + "dark";
		text2 = text2 + "_" + "dark";
		text3 = text3 + "_" + "dark";
		text3 += GearSkillGDS.instance().GetIconLevel(data.ID);
		GearSysHelpUtils.ChangeLabelToTile(jobLabel, text);
		GearSysHelpUtils.ChangeLabelToTile(propLabel, text2);
		GearSysHelpUtils.ChangeLabelToTile(apertureStarLabel, text3);
		// The value text needs the Arm, so ArmData must be set before Data; otherwise the text
		// stays empty.
		if (null != armData)
		{
			valLabel.txt = GearManager.Instance().GetSkillData((Arm)armData, data);
		}
		else
		{
			valLabel.txt = string.Empty;
		}
	}

	public virtual void ShowValLabel(bool show)
	{
		valLabel.SetVisible(show);
	}

	public virtual void SetPropLabelLight(bool light)
	{
		// Depends on Data having been set to a real skill, since it reads armSkillData.ID.
		string text = GearSkillGDS.instance().GetIconTarget(armSkillData.ID);
		string text2 = GearSkillGDS.instance().GetIconSkill(armSkillData.ID);
		string text3 = "Aperture";
		if (light)
		{
			text += "_" + "Light";
			text2 += "_" + "Light";
			text3 += "_" + "Light";
		}
		else
		{
			text = text + "_" + "dark";
			text2 = text2 + "_" + "dark";
			text3 = text3 + "_" + "dark";
		}
		// The level is appended after the suffix, giving Aperture_Light or Aperture_dark followed
		// by the level.
		text3 += GearSkillGDS.instance().GetIconLevel(armSkillData.ID);
		GearSysHelpUtils.ChangeLabelToTile(jobLabel, text);
		GearSysHelpUtils.ChangeLabelToTile(propLabel, text2);
		GearSysHelpUtils.ChangeLabelToTile(apertureStarLabel, text3);
	}
}
