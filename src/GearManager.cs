using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The gear system's rules and lookups: the player's gear (GearWeaponry) and knights (GearKnights),
/// what a knight may wear, arm and skill values from the game data (gear and gearSkill tables, see
/// /work/notes/model3.md), stones and the gear storage limit.
/// </summary>
[Serializable]
public class GearManager
{
	[NonSerialized]
	private static GearManager sInstance = new GearManager();

	public static GearManager Instance()
	{
		return sInstance;
	}

	public Weaponry GearWeaponry = new Weaponry();
	public Knights GearKnights = new Knights();

	// Consuming an arm of at least this star level or this total rarity asks first.
	public int LevelTip = 3;
	public int RareTotal = 10;
	private int storageCount = 100;

	// Skill types of the gearSkill table; GearReport.Calculate indexes its result by them.
	public const int SKILL_LIFE = 1;
	public const int SKILL_ATTACK = 2;
	public const int SKILL_TROOP = 3;
	public const int SKILL_SPEED = 4;
	public const int SKILL_LOAD = 5;

	/// <summary>
	/// Reads the gear settings the server sends with the seed; a missing key keeps its value.
	/// </summary>
	public virtual void UpdateBySeed(HashObject seed)
	{
		HashObject setting = seed == null ? null : seed["serverSetting"];
		if (setting == null)
			return;
		if (setting["gearStorageCount"] != null)
			storageCount = _Global.INT32(setting["gearStorageCount"]);
		if (setting["gearLevelTip"] != null)
			LevelTip = _Global.INT32(setting["gearLevelTip"]);
		if (setting["gearRareTotal"] != null)
			RareTotal = _Global.INT32(setting["gearRareTotal"]);
	}

	public virtual int GetStorageCount()
	{
		return storageCount;
	}

	public virtual bool HasEnoughGearStorage()
	{
		return GearWeaponry.GetArms().Count < storageCount;
	}

	#region wearing

	public virtual bool CanPutArm(Arm arm, Knight knight)
	{
		if (arm == null || knight == null || !arm.IsValidCategory())
			return false;
		return knight.Level >= GetArmReqLevel(arm);
	}

	public virtual void PutArm(Arm arm, int knightId)
	{
		if (arm != null)
			arm.KnightID = knightId;
	}

	public virtual void PutArm(Arm arm, Knight knight)
	{
		if (knight != null)
			PutArm(arm, knight.KnightID);
	}

	public virtual void RemoveArm(Arm arm, int knightId)
	{
		if (arm != null && arm.KnightID == knightId)
			arm.KnightID = 0;
	}

	#endregion

	#region arm values (gear table)

	public virtual double GetArmAttack(int gdsId, int starLevel)
	{
		return _Global.DOULBE64(GearGDS.instance().GetAttack(gdsId, starLevel));
	}

	public virtual double GetArmLife(int gdsId, int starLevel)
	{
		return _Global.DOULBE64(GearGDS.instance().GetLife(gdsId, starLevel));
	}

	public virtual int GetArmTroop(int gdsId, int starLevel)
	{
		return _Global.INT32(GearGDS.instance().GetTroop(gdsId, starLevel));
	}

	// Experience an arm needs to reach this star level.
	public virtual int GetArmExperence(int gdsId, int starLevel)
	{
		return _Global.INT32(GearGDS.instance().GetExperence(gdsId, starLevel));
	}

	public virtual int GetArmMight(int gdsId, int starLevel)
	{
		return GearGDS.instance().GetInt(gdsId.ToString(), "star", starLevel.ToString(), "might");
	}

	public virtual int GetArmReqLevel(Arm arm)
	{
		return GearGDS.instance().GetInt(arm.GDSID.ToString(), "reqLevel");
	}

	public virtual string GetArmName(Arm arm)
	{
		return Datas.getArString("gearName.g" + arm.GDSID);
	}

	// A format whose {0} takes the experience the arm gives when consumed.
	public virtual string GetArmDescription(Arm arm)
	{
		return Datas.getArString("gearDesc.g" + arm.GDSID);
	}

	public virtual string GetImageName(Arm arm)
	{
		return _Global.GetString(GearGDS.instance().GetPic(arm.GDSID));
	}

	public virtual int GetPureArmRare(int gdsId)
	{
		return _Global.INT32(GearGDS.instance().GetRare(gdsId));
	}

	// The rarity of an arm's skills: the sum of their colours.
	public virtual int GetPureArmSkillRare(Arm arm)
	{
		int rare = 0;
		foreach (ArmSkill skill in arm.Skills)
			if (skill.ID != Constant.Gear.NullSkillID)
				rare += GearSkillGDS.instance().GetInt(skill.ID.ToString(), "color");
		return rare;
	}

	public virtual int GetTotalArmRare(Arm arm)
	{
		return GetPureArmRare(arm.GDSID) + GetPureArmSkillRare(arm);
	}

	/// <summary>
	/// Values are shown with one decimal.
	/// </summary>
	public virtual double GetShowData(double value)
	{
		return Math.Round(value, 1);
	}

	/// <summary>
	/// Attack, life and troop limit of arm minus those of the arm it would replace (an empty slot
	/// counts as zero).
	/// </summary>
	public virtual double[] CompareArm(Arm worn, Arm arm)
	{
		if (arm == null)
			return null;
		double[] result = new double[3];
		result[0] = GetArmAttack(arm.GDSID, arm.StarLevel);
		result[1] = GetArmLife(arm.GDSID, arm.StarLevel);
		result[2] = GetArmTroop(arm.GDSID, arm.StarLevel);
		if (worn != null)
		{
			result[0] -= GetArmAttack(worn.GDSID, worn.StarLevel);
			result[1] -= GetArmLife(worn.GDSID, worn.StarLevel);
			result[2] -= GetArmTroop(worn.GDSID, worn.StarLevel);
		}
		return result;
	}

	#endregion

	#region knights

	public virtual int GetKnightLevel(Knight knight)
	{
		return knight.Level;
	}

	public virtual int GetKnightTroop(Knight knight)
	{
		int troop = 0;
		foreach (Arm arm in knight.Arms)
			if (arm != null)
				troop += GetArmTroop(arm.GDSID, arm.StarLevel);
		return troop;
	}

	public virtual double GetShowKnightAttack(Knight knight)
	{
		double attack = 0;
		foreach (Arm arm in knight.Arms)
			if (arm != null)
				attack += GetArmAttack(arm.GDSID, arm.StarLevel);
		return GetShowData(attack);
	}

	public virtual double GetShowKnightLife(Knight knight)
	{
		double life = 0;
		foreach (Arm arm in knight.Arms)
			if (arm != null)
				life += GetArmLife(arm.GDSID, arm.StarLevel);
		return GetShowData(life);
	}

	#endregion

	#region skills (gearSkill table)

	public virtual int GetSkillType(int skillId)
	{
		return GearSkillGDS.instance().GetInt(skillId.ToString(), "type");
	}

	// Life, attack, speed and load skills are in ten-thousandths; troop skills are plain counts.
	public virtual bool IsPercent(int skillId)
	{
		return GetSkillType(skillId) != SKILL_TROOP;
	}

	/// <summary>
	/// The unit types a skill works on ("subType": "1,2,3").
	/// </summary>
	public virtual int[] GetTargets(ArmSkill skill)
	{
		List<int> targets = new List<int>();
		if (skill != null && skill.ID != Constant.Gear.NullSkillID)
			foreach (string t in GearSkillGDS.instance().GetString(skill.ID.ToString(), "subType").Split(','))
				if (t.Trim() != string.Empty)
					targets.Add(_Global.INT32(t));
		return targets.ToArray();
	}

	public virtual List<int> GetBaseSkills()
	{
		HashObject data = GearSkillGDS.instance().getData();
		if (data == null)
			return null;
		List<int> skills = new List<int>();
		foreach (object key in _Global.GetObjectKeys(data))
			skills.Add(_Global.INT32(key));
		skills.Sort();
		return skills;
	}

	// The bonus a stone gives on a skill, 0 for none or a stone the skill does not take.
	private double GetStoneValue(int skillId, int stoneId)
	{
		if (stoneId == Constant.Gear.InValidStoneID)
			return 0;
		return GearSkillGDS.instance().GetDouble(skillId.ToString(), "stone", stoneId.ToString());
	}

	/// <summary>
	/// What a skill gives on this arm: its value at the arm's strengthen level plus its stone; 0
	/// while the arm's star level has not reached the skill.
	/// </summary>
	public virtual double GetSkillValue(Arm arm, ArmSkill skill)
	{
		if (arm == null || !IsReadyForMount(arm, skill))
			return 0;
		return GearSkillGDS.instance().GetLevelData(skill.ID, arm.SkillLevel) + GetStoneValue(skill.ID, skill.Stone);
	}

	private string FormatSkillValue(int skillId, double value)
	{
		string text = IsPercent(skillId) ? (value / 100.0).ToString("F2", System.Globalization.CultureInfo.InvariantCulture) + "%" : value.ToString(System.Globalization.CultureInfo.InvariantCulture);
		return value >= 0 ? "+" + text : text;
	}

	public virtual string GetSkillData(Arm arm, ArmSkill skill)
	{
		if (skill == null || skill.ID == Constant.Gear.NullSkillID)
			return string.Empty;
		double value = GearSkillGDS.instance().GetLevelData(skill.ID, arm.SkillLevel) + GetStoneValue(skill.ID, skill.Stone);
		return FormatSkillValue(skill.ID, value);
	}

	/// <summary>
	/// Skill by skill (by index on the arm), what arm gives minus what the worn arm gives.
	/// </summary>
	public virtual double[] CompareSkill(Arm worn, Arm arm)
	{
		if (arm == null)
			return null;
		double[] result = new double[arm.Skills.Count];
		for (int i = 0; i < result.Length; i++)
		{
			result[i] = GetSkillValue(arm, arm.Skills[i]);
			if (worn != null && i < worn.Skills.Count)
				result[i] -= GetSkillValue(worn, worn.Skills[i]);
		}
		return result;
	}

	#endregion

	#region stones

	// A skill takes stones once the arm's star level has reached it.
	public virtual bool IsReadyForMount(Arm arm, ArmSkill skill)
	{
		return arm != null && skill != null && skill.ID != Constant.Gear.NullSkillID && skill.Position <= arm.StarLevel;
	}

	// The skill lists the stones it takes in its "stone" table.
	public virtual bool CanMount(Arm arm, ArmSkill skill, int stoneId)
	{
		if (!IsReadyForMount(arm, skill) || stoneId == Constant.Gear.InValidStoneID)
			return false;
		HashObject data = GearSkillGDS.instance().getData();
		return data != null && data[skill.ID.ToString()] != null && data[skill.ID.ToString()]["stone"] != null
			&& data[skill.ID.ToString()]["stone"][stoneId.ToString()] != null;
	}

	/// <summary>
	/// The change of the skill's value if this stone replaced the one mounted.
	/// </summary>
	public virtual string GetCompareSkillData(Arm arm, ArmSkill skill, int stoneId)
	{
		if (skill == null)
			return string.Empty;
		return FormatSkillValue(skill.ID, GetStoneValue(skill.ID, stoneId) - GetStoneValue(skill.ID, skill.Stone));
	}

	/// <summary>
	/// Shows what the mounted stone adds, or nothing for an empty slot.
	/// </summary>
	public virtual void SetAdditionText(StonePanel panel)
	{
		if (panel.Skill == null || panel.Skill.Stone == Constant.Gear.InValidStoneID)
		{
			panel.addition.txt = string.Empty;
			return;
		}
		panel.addition.SetVisible(true);
		panel.addition.txt = FormatSkillValue(panel.Skill.ID, GetStoneValue(panel.Skill.ID, panel.Skill.Stone));
	}

	// A stone's colour (Constant.StoneType) is the hundreds digit of its id.
	public virtual int GetStoneType(int stoneId)
	{
		return (stoneId / 100) % 10;
	}

	/// <summary>
	/// A new Array of the owned stones (treasure items) of a colour, or all of them.
	/// </summary>
	public virtual UnityScript.Lang.Array GetStonesByType(int type)
	{
		UnityScript.Lang.Array stones = new UnityScript.Lang.Array();
		foreach (InventoryInfo info in MyItems.instance().GetList(MyItems.Category.TreasureItem))
			if (info.quant > 0 && (type == Constant.StoneType.All || GetStoneType(info.id) == type))
				stones.Push(info);
		return stones;
	}

	public virtual void AddItem(int id, int count)
	{
		MyItems.instance().AddItem(id, count);
	}

	public virtual void SubstractItem(int id, int count)
	{
		MyItems.instance().subtractItem(id, count);
	}

	#endregion

	#region images (gear atlas)

	public virtual Label SetImage(Label label, string name)
	{
		label.useTile = true;
		label.tile = TextureMgr.instance().GetGearIcon(name);
		return label;
	}

	public virtual Label SetImageNull(Label label)
	{
		label.useTile = false;
		label.image = null;
		return label;
	}

	#endregion
}
