using System;
using JasonReflection;

/// <summary>
/// The gear skills' design table (bundled Data/gearSkill, cache "gearSkill_" + world), read into
/// GearSkillGDSData: data[skillId] = {type (the property it raises), subType (the troops it
/// serves), color (its grade), level {skill level: value}, stone {stone level: value}}.
/// </summary>
[Serializable]
public class GearSkillGDS : GDS
{
	[NonSerialized]
	private static GearSkillGDS singleton;

	private GearSkillGDSData skillData = new GearSkillGDSData();

	private GearSkillGDS()
	{
	}

	public static GearSkillGDS instance()
	{
		if (singleton == null)
		{
			singleton = new GearSkillGDS();
			singleton.Init();
		}
		return singleton;
	}

	public static void free()
	{
		singleton = null;
	}

	public override string getFullFilePath()
	{
		return applicationTxtDir + "/" + Constant.GDSTYPE.GEARSKILL + "_" + Datas.instance().worldid() + FILE_SUFFIX;
	}

	public virtual void LoadGearDataFromLocal()
	{
		loadDataFromLocal(Constant.GDSTYPE.GEARSKILL);
		parseSkills();
	}

	/// <summary>
	/// The typed table is rebuilt only when the reply was taken.
	/// </summary>
	public virtual void SetGearData(byte[] bytes, string texts, bool load2RAM, bool bReload)
	{
		if (setData(bytes, texts, Constant.GDSTYPE.GEARSKILL, load2RAM, bReload) != null && load2RAM)
			parseSkills();
	}

	private void parseSkills()
	{
		HashObject table = new HashObject();
		table["ok"] = new HashObject(true);
		table["data"] = m_Data;
		skillData = new GearSkillGDSData();
		JasonConvertHelper.ParseToObjectOnce(skillData, table);
		foreach (var pair in skillData.skillDatas)
			pair.Value.skillId = pair.Key;
	}

	private GearSkillGDSData.SkillData getSkill(int skillId)
	{
		GearSkillGDSData.SkillData skill;
		return skillData.skillDatas.TryGetValue(skillId, out skill) ? skill : null;
	}

	/// <summary>
	/// The skill's value at a skill level (0 past its levels).
	/// </summary>
	public virtual int GetLevelData(int skillId, int level)
	{
		float value;
		GearSkillGDSData.SkillData skill = getSkill(skillId);
		return skill != null && skill.skillLevels.TryGetValue(level.ToString(), out value) ? (int)value : 0;
	}

	/// <summary>
	/// Icon of the troops the skill serves (its subType, e.g. "Infantry").
	/// </summary>
	public virtual string GetIconTarget(int skillId)
	{
		GearSkillGDSData.SkillData skill = getSkill(skillId);
		return skill == null ? string.Empty : skill.jobType;
	}

	/// <summary>
	/// Icon of the property the skill raises: "Skill" + its type.
	/// </summary>
	public virtual string GetIconSkill(int skillId)
	{
		GearSkillGDSData.SkillData skill = getSkill(skillId);
		return skill == null ? string.Empty : "Skill" + skill.propType;
	}

	/// <summary>
	/// The skill's grade, which numbers its aperture icon.
	/// </summary>
	public virtual string GetIconLevel(int skillId)
	{
		GearSkillGDSData.SkillData skill = getSkill(skillId);
		return skill == null ? string.Empty : skill.skillColor;
	}
}
