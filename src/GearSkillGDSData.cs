/*
 * Holds a skill table as an ok flag plus skills keyed by integer, each with a type, a color, and
 * float values per level and per stone, with fields tagged by key names.
 */
using System;
using System.Collections.Generic;
using JasonReflection;

[Serializable]
public class GearSkillGDSData
{
    [JasonData("ok")]
    public bool isOk;

    [JasonData("data")]
    public Dictionary<int, SkillData> skillDatas;

    public GearSkillGDSData()
    {
        // Starts empty, so the map is not null before any entries are added.
        skillDatas = new Dictionary<int, SkillData>();
    }

    [Serializable]
    public class SkillData
    {
        /// <summary>
        /// Unlike the other fields here, it has no JasonData key.
        /// </summary>
        public int skillId;

        [JasonData("type")]
        public int propType;

        [JasonData("subType")]
        public string jobType;

        [JasonData("color")]
        public string skillColor;

        [JasonData("level")]
        public Dictionary<string, float> skillLevels;

        [JasonData("stone")]
        public Dictionary<int, float> stoneLevels;

        public SkillData()
        {
            skillLevels = new Dictionary<string, float>();
            stoneLevels = new Dictionary<int, float>();
        }
    }
}
