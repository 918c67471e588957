/*
 * A list row that, when its Skill is set, asks GearManager for the skill's target ids and builds
 * one TargetLabel per id from the target template, destroying the labels from the previous skill.
 * Init must run before Skill is set, because it creates the label list; OnPopOver destroys the
 * labels.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


[Serializable]
public class InformationItem : ListItem
{
	public Label line;

	public TargetLabel target;

	public ArmSkillLabel skilllabel;

	public Label attack;

	private ArmSkill skill;

	private List<TargetLabel> targetlabels;

	private List<Label> attacks;

	public InformationItem()
	{
	}

	public virtual ArmSkill Skill
	{
		get
		{
			return skill;
		}
		set
		{
			InformationItem informationItem = this;
			skill = value;
			informationItem.OnChanged(skill);
		}
	}

	private void OnChanged(ArmSkill skill)
	{
		InformationItem informationItem = this;
		informationItem.CreateTargets(skill);
	}

	private void CreateTargets(ArmSkill skill)
	{
		InformationItem informationItem = this;
		if (null == skill)
		{
			return;
		}
		// A null skill or a null target array returns early and leaves the previous labels in
		// place.
		int[] targets = GearManager.Instance().GetTargets(skill);
		if (null == targets)
		{
			return;
		}
		int num = targets.Length;
		informationItem.DestroyResource();
		targetlabels.Clear();
		for (int i = 0; i < num; i++)
		{
			TargetLabel targetLabel = (TargetLabel)UnityEngine.Object.Instantiate(target);
			targetlabels.Add(targetLabel);
			// Labels stack down a column 32 pixels apart: the third one (i = 2) sits at y = 84.
			targetLabel.rect = new Rect(150, 20 + i * 32, 115, 38);
			targetLabel.Init();
			targetLabel.DrawName = true;
			targetLabel.ID = targets[i];
		}

	}

	public override void Init()
	{
		line.Init();
		line.rect.x = 0;
		line.rect.height = 5;
		// The 5-pixel divider line is pinned to the bottom edge across the full row width.
		line.rect.y = rect.height - line.rect.height;
		line.rect.width = rect.width;
		targetlabels = new List<TargetLabel>();
	}

	public override void Update()
	{
		line.Update();
	}

	public override int Draw()
	{
		line.Draw();
		return 0;
	}

	private void DestroyResource()
	{
		if (null != targetlabels)
		{
			int count = targetlabels.Count;
			for (int i = 0; i < count; i++)
			{
				UIObject.TryDestroy(targetlabels[i]);
			}
		}
	}

	public override void OnPopOver()
	{
		InformationItem informationItem = this;
		informationItem.DestroyResource();
	}
}
