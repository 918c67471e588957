/*
 * Shows a tip for one arm: its image, name, attack, life and troop values, star level,
 * description, required level, and one row per skill with an active or inactive caption and target
 * labels. Rise and Decline arrows compare it with the arm the current knight holds in the same
 * category. Setting TheArm runs OnArmChanged, which destroys the labels built for the previous
 * arm, then fills in the text, the stat arrows and each skill row. Labels cloned at runtime are
 * kept in created, drawn after the fixed labels, and destroyed by DestroyResource or OnPopOver.
 * Init must run before TheArm is set, because it creates that list and sets up the label arrays.
 */
using System;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class GearInformationTip : TipBar
{
	public Label labelTemplate;

	public ArmSkillLabel skillLabel;

	public StarLevel star;

	public TargetLabel targetLabel;

	/// <summary>
	/// Backing field for TheArm; Init clears it directly, without a rebuild.
	/// </summary>
	private Arm arm;

	public Label image;

	public Label back;

	public Label armname;

	public Label attack;

	public Label attackText;

	public Label life;

	public Label lifeText;

	public Label trooplimit;

	public Label trooplimitText;

	public ArmSkillLabel[] skills;

	public Label[] skillTexts;

	public Label[] skillDirections;

	public Label[] armDirections;

	public Label description;

	public Label require;

	/// <summary>
	/// Clones made by SetActiveText and SetTargets, owned by this tip until DestroyResource.
	/// </summary>
	private List<UIObject> created;

	/// <summary>
	/// Right edge of the fitted item image set by SetText; for example, a fitted rect at x 95 with
	/// width 110 gives 205.
	/// </summary>
	private int middle;

	/// <summary>
	/// When true, the require line shows the knight's level against the required level, coloured by
	/// the arm's tag.
	/// </summary>
	private bool isCompareRequire;

	private bool isShowCompare;

	public virtual Arm TheArm
	{
		get
		{
			return arm;
		}
		set
		{
			GearInformationTip gearInformationTip = this;
			arm = value;
			gearInformationTip.OnArmChanged();
		}
	}

	/// <summary>
	/// Write-only; the new value is used the next time the arm is rebuilt, not immediately.
	/// </summary>
	public virtual object CompareRequire
	{
		set
		{
			isCompareRequire = RuntimeServices.UnboxBoolean(value);
		}
	}

	/// <summary>
	/// Fixed 640x560 area starting 200 down.
	/// </summary>
	protected override Rect CreateRect()
	{
		return new Rect(0f, 200f, 640f, 560f);
	}

	/// <summary>
	/// skillTexts and skillDirections are indexed alongside skills, so they must be at least as
	/// long as skills.
	/// </summary>
	public override void Init()
	{
		GearInformationTip gearInformationTip = this;
		base.Init();
		gearInformationTip.created = new List<UIObject>();
		gearInformationTip.attack.mystyle.normal.background = ItemPropertyKind.GetTextureByKind(1);
		gearInformationTip.life.mystyle.normal.background = ItemPropertyKind.GetTextureByKind(2);
		gearInformationTip.trooplimit.mystyle.normal.background = ItemPropertyKind.GetTextureByKind(3);
		gearInformationTip.CreateBackground();
		for (int i = 0; i < Extensions.get_length(gearInformationTip.skills); i++)
		{
			gearInformationTip.skills[i].Init();
			gearInformationTip.skillTexts[i].Init();
			gearInformationTip.skillDirections[i].Init();
			gearInformationTip.skills[i].SetVisible(true);
		}
		for (int j = 0; j < Extensions.get_length(gearInformationTip.armDirections); j++)
		{
			gearInformationTip.armDirections[j].Init();
		}
		gearInformationTip.isShowCompare = true;
		gearInformationTip.arm = null;
	}

	private void SetText(Arm arm)
	{
		GearInformationTip gearInformationTip = this;
		if (RuntimeServices.EqualityOperator(arm, null))
		{
			return;
		}
		gearInformationTip.image = GearManager.Instance().SetImage(gearInformationTip.image, GearManager.Instance().GetImageName(arm));
		Rect rect = gearInformationTip.image.tile.prop.rect;
		// Fits the image into a 220x220 box at (40,40), keeping its aspect ratio.
		gearInformationTip.image.rect = gearInformationTip.WithinRect(new Rect(40f, 40f, 220f, 220f), rect.width, rect.height);
		gearInformationTip.middle = (int)(gearInformationTip.image.rect.x + gearInformationTip.image.rect.width);
		gearInformationTip.armname.txt = GearManager.Instance().GetArmName(arm).ToString();
		gearInformationTip.attackText.txt = GearManager.Instance().GetShowData(GearManager.Instance().GetArmAttack(arm.GDSID, arm.StarLevel)).ToString();
		gearInformationTip.lifeText.txt = GearManager.Instance().GetShowData(GearManager.Instance().GetArmLife(arm.GDSID, arm.StarLevel)).ToString();
		gearInformationTip.trooplimitText.txt = GearManager.Instance().GetArmTroop(arm.GDSID, arm.StarLevel).ToString();
		// The arm's description is a format string, and ToExperence fills its {0}.
		gearInformationTip.description.txt = string.Format(GearManager.Instance().GetArmDescription(arm), arm.ToExperence);
		gearInformationTip.star.Level = arm.StarLevel;
		int armReqLevel = GearManager.Instance().GetArmReqLevel(arm);
		// The colour follows arm.Tag.isRed, not a comparison of the two numbers shown.
		if (isCompareRequire)
		{
			gearInformationTip.require.txt = Datas.getArString("Gear.EquipmentRequireLevel") + "    " + GearData.Instance().CurrentKnight.Level + "/" + armReqLevel;
			if (arm.Tag.isRed)
			{
				gearInformationTip.require.normalTxtColor = FontColor.Red;
			}
			else
			{
				gearInformationTip.require.normalTxtColor = FontColor.Green;
			}
		}
		else
		{
			gearInformationTip.require.txt = Datas.getArString("Gear.EquipmentRequireLevel") + "    " + armReqLevel;
			gearInformationTip.require.normalTxtColor = FontColor.Green;
		}
	}

	/// <summary>
	/// Sets three stat arrows from entries 0 to 2 of CompareArm's result. A null or empty result
	/// shows Rise on all three; otherwise a positive entry gives Rise, a negative one Decline, and
	/// zero clears the arrow. A non-empty result must have at least three entries.
	/// </summary>
	private void SetArmCompare()
	{
		if (!isShowCompare)
		{
			for (int i = 0; i < 3; i++)
			{
				GearManager.Instance().SetImageNull(armDirections[i]);
			}
			return;
		}
		double[] array = GearManager.Instance().CompareArm(GearData.Instance().CurrentKnight.GetArm(arm.Category), arm);
		for (int j = 0; j < 3; j++)
		{
			if (RuntimeServices.op_Equality(array, null) || array.Length <= 0)
			{
				armDirections[j] = GearManager.Instance().SetImage(armDirections[j], "Rise");
			}
			else if (array[j] > 0.0)
			{
				armDirections[j] = GearManager.Instance().SetImage(armDirections[j], "Rise");
			}
			else if (array[j] < 0.0)
			{
				armDirections[j] = GearManager.Instance().SetImage(armDirections[j], "Decline");
			}
			else
			{
				armDirections[j] = GearManager.Instance().SetImageNull(armDirections[j]);
			}
		}
	}

	/// <summary>
	/// Used for slots holding the placeholder NullSkillID: it clears the text and hides the icon
	/// and its arrow.
	/// </summary>
	private void DealWithNullSkill(ArmSkill skill, int i)
	{
		if (RuntimeServices.EqualityOperator(skill, null))
		{
			return;
		}
		skillTexts[i].txt = string.Empty;
		skills[i].SetVisible(false);
		GearManager.Instance().SetImageNull(skillDirections[i]);
	}

	/// <summary>
	/// Clones the caption template 20 pixels above skill icon i, at x 280 with the icon's width,
	/// showing the inactive text in red or the active text in orange.
	/// </summary>
	private void SetActiveText(bool isActive, int i)
	{
		Label label = (Label)UnityEngine.Object.Instantiate(labelTemplate);
		created.Add(label);
		label.rect.y = skills[i].rect.y - 20f;
		label.rect.x = 280f;
		label.rect.width = skills[i].rect.width;
		label.rect.height = 20f;
		label.mystyle.normal.background = null;
		label.mystyle.alignment = TextAnchor.MiddleCenter;
		label.txt = string.Empty;
		label.useTile = false;
		skills[i].Alpha = 1f;
		if (!isActive)
		{
			label.txt = Datas.getArString("Gear.EquipmentInactiveDesc");
			label.normalTxtColor = FontColor.Red;
		}
		else
		{
			label.txt = Datas.getArString("Gear.EquipmentActiveDesc");
			label.normalTxtColor = FontColor.Orange;
		}
	}

	private void DealWithNotNullSkill(ArmSkill skill, int i)
	{
		if (RuntimeServices.EqualityOperator(skill, null))
		{
			return;
		}
		skills[i].SetVisible(true);
		skills[i].Active = true;
		skills[i].Alpha = 1f;
		skillTexts[i].txt = GearManager.Instance().GetSkillData(arm, skill);
	}

	/// <summary>
	/// Lays out target labels in two rows per column: for j = 0, 1, 2, 3 the positions are (370,
	/// y), (370, y+40), (490, y), (490, y+40), because j/2 is integer division.
	/// </summary>
	private void SetTargets(ArmSkill skill, int i)
	{
		int[] targets = GearManager.Instance().GetTargets(skill);
		for (int j = 0; j < Extensions.get_length(targets); j++)
		{
			TargetLabel targetLabel = (TargetLabel)UnityEngine.Object.Instantiate(this.targetLabel);
			created.Add(targetLabel);
			targetLabel.rect = new Rect(j / 2 * 120 + 370, j % 2 * 40 + skills[i].rect.y, 115f, 38f);
			targetLabel.Init();
			targetLabel.ID = targets[j];
		}
	}

	/// <summary>
	/// A null arm leaves the previous contents in place. Old clones are destroyed first, so created
	/// never piles up across arms. Skill i counts as active when StarLevel is greater than i; for
	/// example, StarLevel 2 activates skills 0 and 1. The skills arrays must be at least as long as
	/// ArmSkills.
	/// </summary>
	private void OnArmChanged()
	{
		GearInformationTip gearInformationTip = this;
		if (RuntimeServices.EqualityOperator(arm, null))
		{
			return;
		}
		gearInformationTip.DestroyResource();
		gearInformationTip.SetText(arm);
		gearInformationTip.SetArmCompare();
		double[] array = GearManager.Instance().CompareSkill(GearData.Instance().CurrentKnight.GetArm(arm.Category), arm);
		for (int i = 0; i < arm.ArmSkills.Count; i++)
		{
			bool flag = arm.StarLevel > i;
			if (RuntimeServices.EqualityOperator(arm.ArmSkills[i], null))
			{
				continue;
			}
			gearInformationTip.skills[i].Skill = arm.ArmSkills[i];
			if (arm.ArmSkills[i].ID == Constant.Gear.NullSkillID)
			{
				gearInformationTip.DealWithNullSkill(arm.ArmSkills[i], i);
				continue;
			}
			gearInformationTip.SetActiveText(flag, i);
			gearInformationTip.DealWithNotNullSkill(arm.ArmSkills[i], i);
			gearInformationTip.SetTargets(arm.ArmSkills[i], i);
			gearInformationTip.SetSkillCompare(arm.ArmSkills[i], array, i, arm, flag);
		}
	}

	/// <summary>
	/// A null comparison array leaves the arrow unchanged. With comparison on, a real skill shows
	/// Rise for an empty array. A non-empty array sets the arrow only for active skills on an arm
	/// other than the one the knight already holds in that category.
	/// </summary>
	private void SetSkillCompare(ArmSkill skill, double[] skillCompare, int i, Arm arm, bool isActive)
	{
		if (RuntimeServices.EqualityOperator(skill, null))
		{
			return;
		}
		if (RuntimeServices.op_Equality(skillCompare, null))
		{
			return;
		}
		if (!isShowCompare)
		{
			GearManager.Instance().SetImageNull(skillDirections[i]);
		}
		else if (skill.ID != Constant.Gear.NullSkillID)
		{
			if (RuntimeServices.op_Equality(skillCompare, null) || skillCompare.Length <= 0)
			{
				skillDirections[i] = GearManager.Instance().SetImage(skillDirections[i], "Rise");
			}
			else if (isActive && !RuntimeServices.EqualityOperator(GearData.Instance().CurrentKnight.GetArm(arm.Category), arm))
			{
				if (skillCompare[i] > 0.0)
				{
					skillDirections[i] = GearManager.Instance().SetImage(skillDirections[i], "Rise");
				}
				else if (skillCompare[i] < 0.0)
				{
					skillDirections[i] = GearManager.Instance().SetImage(skillDirections[i], "Decline");
				}
				else
				{
					skillDirections[i] = GearManager.Instance().SetImageNull(skillDirections[i]);
				}
			}
		}
	}

	/// <summary>
	/// Reassigning TheArm reruns OnArmChanged so that arrows appear or clear; nothing happens when
	/// the flag is unchanged.
	/// </summary>
	public virtual void SetIsShowCompare(bool show)
	{
		GearInformationTip gearInformationTip = this;
		if (gearInformationTip.isShowCompare != show)
		{
			gearInformationTip.isShowCompare = show;
			gearInformationTip.TheArm = gearInformationTip.arm;
		}
	}

	private void CreateBackground()
	{
		back.txt = string.Empty;
		GearManager.Instance().SetImageNull(back);
		back.mystyle.normal.background = TextureMgr.instance().LoadTexture("black_Translucent", TextureType.DECORATION);
	}

	/// <summary>
	/// The null check covers calls made before Init has created the list.
	/// </summary>
	public virtual void DestroyResource()
	{
		if (RuntimeServices.EqualityOperator(created, null))
		{
			return;
		}
		star.OnPopOver();
		foreach (UIObject item in created)
		{
			item.OnPopOver();
			UIObject.TryDestroy(item);
		}
		created.Clear();
	}

	public override void OnPopOver()
	{
		DestroyResource();
	}

	/// <summary>
	/// Draws nothing until an arm with a skill list is set. Skill rows are drawn only up to
	/// ArmSkills.Count, and runtime clones are drawn last so they appear on top.
	/// </summary>
	public override int Draw()
	{
		if (!base.visible)
		{
			return 0;
		}
		if (RuntimeServices.EqualityOperator(arm, null))
		{
			return 0;
		}
		if (RuntimeServices.EqualityOperator(arm.ArmSkills, null))
		{
			return 0;
		}
		GUI.BeginGroup(base.rect);
		back.Draw();
		image.Draw();
		star.Draw();
		armname.Draw();
		attack.Draw();
		attackText.Draw();
		life.Draw();
		lifeText.Draw();
		trooplimit.Draw();
		trooplimitText.Draw();
		description.Draw();
		require.Draw();
		for (int i = 0; i < arm.ArmSkills.Count; i++)
		{
			if (skills[i] != null)
			{
				skills[i].Draw();
			}
			if (skillTexts[i] != null)
			{
				skillTexts[i].Draw();
			}
			if (skillDirections[i] != null)
			{
				skillDirections[i].Draw();
			}
		}
		for (int j = 0; j < 3; j++)
		{
			armDirections[j].Draw();
		}
		foreach (UIObject item in created)
		{
			if (item != null)
			{
				item.Draw();
			}
		}
		GUI.EndGroup();
		return 0;
	}

	/// <summary>
	/// Returns an empty rect for a null texture.
	/// </summary>
	private Rect WithinRect(Rect r, Texture2D texture2d)
	{
		GearInformationTip gearInformationTip = this;
		Rect result = default(Rect);
		if (texture2d == null)
		{
			return result;
		}
		return gearInformationTip.WithinRect(r, texture2d.width, texture2d.height);
	}

	/// <summary>
	/// Scales the picture to fit inside r with its aspect ratio kept, then centres it. For example,
	/// a 100x200 image in a 220x220 box at (40,40) has ratio 2, which is greater than 1, so the
	/// height becomes 220 and the width 110, with x = 40 + 110 - 55 = 95 and y = 40.
	/// </summary>
	private Rect WithinRect(Rect r, double width, double height)
	{
		double picWidth = width;
		double picHeight = height;
		double width2 = r.width;
		double height2 = r.height;
		double num = picHeight / picWidth;
		double num2 = height2 / width2;
		Rect result = default(Rect);
		if (num > num2)
		{
			picHeight = height2;
			picWidth = picHeight / num;
		}
		else if (num < num2)
		{
			picWidth = width2;
			picHeight = picWidth * num;
		}
		else
		{
			picWidth = width2;
			picHeight = height2;
		}
		result.width = (float)picWidth;
		result.height = (float)picHeight;
		result.x = (float)(r.x + width2 / 2.0 - picWidth / 2.0);
		result.y = (float)(r.y + height2 / 2.0 - picHeight / 2.0);
		return result;
	}
}
