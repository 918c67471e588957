/*
 * Keeps per-world gear level-up data as a lazily created singleton. After the GDS base loads the
 * raw table into m_Data, the table is wrapped in a typed GearLevelUps object and m_Data is
 * released, so later lookups go through m_gearLevelup. Each query method also has a branch that
 * reads m_Data directly by arm id and an "l"-prefixed level key. That branch is taken only while
 * m_gearLevelup is null. Data is loaded from a local file or set from bytes before any query.
 */
using Boo.Lang.Runtime;
using JasonReflection;
using System;
using UnityScript.Lang;

[System.Serializable]
public class GearLevelUpGDS : GDS
{
    private string mName;

    [NonSerialized]
    static GearLevelUpGDS singleton = null;
    /// <summary>
    /// Typed view of the table. The constructor sets it to an empty GearLevelUps, so it starts
    /// non-null.
    /// </summary>
    GearLevelUpData.GearLevelUps m_gearLevelup;
    private GearLevelUpGDS()
    {
        mName = "gearLevelUp";
        m_gearLevelup = new GearLevelUpData.GearLevelUps();
    }

    public static GearLevelUpGDS instance()
    {
        if (RuntimeServices.EqualityOperator(singleton, null))
        {
            singleton = new GearLevelUpGDS();
            if (!RuntimeServices.EqualityOperator(singleton, null))
            {
                singleton.Init();
            }
        }
        return singleton;
    }

    public static void free()
    {
        singleton = null;
    }

    public override string getFullFilePath()
    {
        return RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(applicationTxtDir, "/"), mName), "_"), Datas.instance().worldid()), GDS.FILE_SUFFIX);
    }

    public virtual void LoadGearDataFromLocal()
    {
        loadDataFromLocal(mName);
        m_gearLevelup = null;
        // The wrap has to happen before m_Data is cleared, because the constructor reads from it.
        m_gearLevelup = new GearLevelUpData.GearLevelUps(m_Data);
        m_Data = null;
    }

    public virtual void SetGearData(byte[] bytes, string texts, bool load2RAM, bool bReload)
    {
        // Rebuilds the typed view only when setData returns non-null. Otherwise the previous
        // m_gearLevelup and m_Data are left as they were.
        if (!RuntimeServices.EqualityOperator(setData(bytes, texts, mName, load2RAM, bReload), null))
        {
            m_gearLevelup = null;
            m_gearLevelup = new GearLevelUpData.GearLevelUps(m_Data);
            m_Data = null;
        }
    }

    public virtual GearLevelUpData.GearArmLevelData GetArmLevelData(int armId, int armLvl)
    {
        if (RuntimeServices.EqualityOperator(m_gearLevelup, null))
        {
            if (armLvl < 0)
            {
                return null;
            }
            // Raw lookup: arm 7 at level 2 reads m_Data["7"]["l2"] and copies its fields into a
            // new GearArmLevelData.
            HashObject hashObject = m_Data[armId.ToString()][RuntimeServices.op_Addition("l", armLvl.ToString())] as HashObject;
            GearLevelUpData.GearArmLevelData gearArmLevelData = new GearLevelUpData.GearArmLevelData();
            JasonConvertHelper.ParseToObjectOnce(gearArmLevelData, hashObject);
            return gearArmLevelData;
        }
        return m_gearLevelup.FindArmLevelData(armId, armLvl);
    }

    public virtual int GetArmMaxLevel(int armId)
    {
        if (RuntimeServices.EqualityOperator(m_gearLevelup, null))
        {
            int count = m_Data[armId.ToString()].Table.Count;
            return count;
        }
        GearLevelUpData.GearLevelUpItem gearLevelUpItem = m_gearLevelup.Find(armId);
        // An arm id that is missing from the typed data gives 0 rather than null.
        return RuntimeServices.EqualityOperator(gearLevelUpItem, null) ? 0 : gearLevelUpItem.MaxLevels;
    }

    public virtual int GetStrengthenMight(int armId, int level, bool success)
    {
        if (RuntimeServices.EqualityOperator(m_gearLevelup, null))
        {
            HashObject hashObject2 = (m_Data[armId.ToString()][RuntimeServices.op_Addition("l", level.ToString())] as HashObject);
            string key = "mightSucc";
            if (!success)
            {
                key = "mightFail";
            }
            hashObject2 = (hashObject2[key] as HashObject);
            return RuntimeServices.EqualityOperator(null, hashObject2) ? 0 : _Global.INT32(hashObject2);
        }
        // This typed branch looks up level - 1, while the raw branch uses key "l" + level. So
        // level 3 reads index 2 here and "l3" above.
        GearLevelUpData.GearArmLevelData gearArmLevelData = m_gearLevelup.FindArmLevelData(armId, level - 1);
        return RuntimeServices.EqualityOperator(gearArmLevelData, null) ? 0 : (success ? gearArmLevelData.mightSucc : gearArmLevelData.mightFail);
    }
}
