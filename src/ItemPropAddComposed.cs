/*
 * Draws a fixed set of property labels inside its rect and fills them from an Arm: a null Arm
 * resets every label to the Null kind, otherwise each skill of the Arm fills the next label in
 * turn.
 */
using Boo.Lang.Runtime;
using System;
using System.Collections.Generic;
using UnityEngine;


[Serializable]
public class ItemPropAddComposed : UIObject
{
	public Label[] itemPropAdditives;

	private Arm data;

	public ItemPropAddComposed()
	{
	}

	public override void Awake()
	{
		base.Awake();
		data = null;
	}

	public override void Init()
	{
		base.Init();
	}

	public override int Draw()
	{
		if (!visible)
		{
			return 0;
		}
		// Inside the group, the labels' rects are relative to this control's rect.
		GUI.BeginGroup(rect);
		if (null != itemPropAdditives)
		{
			for (int i = 0; i < itemPropAdditives.Length; i++)
			{
				itemPropAdditives[i].Draw();
			}
		}
		GUI.EndGroup();
		return 0;
	}

	public virtual Arm Data
	{
		get
		{
			return data;
		}
		set
		{
			ItemPropAddComposed itemPropAddComposed = this;
			data = value;
			if (null == data)
			{
				itemPropAddComposed.NullAdditiveData();
			}
			else
			{
				itemPropAddComposed.SetAdditiveData(data);
			}
		}
	}

	public override void SetVisible(bool visible)
	{
		this.visible = visible;
	}

	public virtual void SetPosition(Vector2 pos)
	{
		rect.x = pos.x;
		rect.y = pos.y;
	}

	private void NullAdditiveData()
	{
		for (int i = 0; i < itemPropAdditives.Length; i++)
		{
			GearSysHelpUtils.SetKnightProp(itemPropAdditives[i], ItemPropertyKind.Null, 0);
		}
	}

	private void SetAdditiveData(Arm data)
	{
		int num = 0;
		// Filling stops when the labels run out; labels beyond the skill count keep their previous
		// content.
		foreach (KeyValuePair<int, ArmSkill> keyValuePair in data.ArmSkills)
		{
			if (num >= itemPropAdditives.Length)
			{
				return;
			}
			GearSysHelpUtils.SetKnightProp(itemPropAdditives[num++], 2, 0);
		}
	}
}
