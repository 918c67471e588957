/*
 * Single shared object that tracks one version string for each of seven table types and stores
 * them in PlayerPrefs, with the type constant as the key. The set methods copy the current version
 * from each table's singleton getVersion into PlayerPrefs. The Syc methods read those values back
 * into fields, using "1" when a key is absent, and GetGDSVersion returns the field. The fields
 * therefore match PlayerPrefs only after a sync; until then they hold "1".
 */
using System;
using UnityEngine;

#region GDSMgr

[System.Serializable]
public class GDSMgr
{
    [System.NonSerialized]
    private static GDSMgr singleton;

    /// <summary>
    /// In-memory versions, one per table type, all starting at "1" and changed only by
    /// SycGDSVersionFromPlayerPrefs.
    /// </summary>
    private string m_BuildingVer  ;
    private string m_TroopVer ;
    private string m_GearVer ;
    private string m_GearSkillVer ;
    private string m_GearLevelUpVer ;
    private string m_GearSysUnlockVer ;
    private string m_GearItemChestListVer ;
    /// <summary>
    /// Value returned when PlayerPrefs has no entry for a type.
    /// </summary>
    private string defualtGDSVersion ;

    private GDSMgr ()
    {

        m_BuildingVer = "1";
        m_TroopVer = "1";
        m_GearVer = "1";
        m_GearSkillVer = "1";
        m_GearLevelUpVer = "1";
        m_GearSysUnlockVer = "1";
        m_GearItemChestListVer = "1";
        defualtGDSVersion = "1";
    }

    /// <summary>
    /// Creates the instance on the first call, and every later call returns that same object.
    /// </summary>
    public static GDSMgr instance ()
    {
        if (singleton == null)
            singleton = new GDSMgr ();
        return singleton;
    }

    /// <summary>
    /// An unrecognized type returns without writing anything. For example, once the troop table has
    /// loaded "ver" "5", the TROOP key is set to "5".
    /// </summary>
    public virtual void setPlayerPrefs_GDSVERSION(string gdsType)
    {
        string ver = null;
        if (gdsType == Constant.GDSTYPE.BUILDING)
            ver = GDS_Building.instance().getVersion();
        else if (gdsType == Constant.GDSTYPE.TROOP)
            ver = GDS_Troop.instance().getVersion();
        else if (gdsType == Constant.GDSTYPE.GEAR)
            ver = GearGDS.instance().getVersion();
        else if (gdsType == Constant.GDSTYPE.GEARSKILL)
            ver = GearSkillGDS.instance().getVersion();
        else if (gdsType == Constant.GDSTYPE.GEARLEVELUP)
            ver = GearLevelUpGDS.instance().getVersion();
        else if (gdsType == Constant.GDSTYPE.GEAR_SYS_UNLOCK)
            ver = GearSysUnlockGDS.instance().getVersion();
        else if (gdsType == Constant.GDSTYPE.GEAR_ITEM_CHESTLIST)
            ver = GearItemChestListGDS.instance().getVersion();
        else
            return;

        PlayerPrefs.SetString (gdsType, ver);
    }

    /// <summary>
    /// Writes all seven types, calling each table's singleton, whether or not that table has
    /// loaded; one that has not loaded still reports its constructor version.
    /// </summary>
    public virtual void setAllPlayerPrefs_GDSVERSION()
    {
        PlayerPrefs.SetString (Constant.GDSTYPE.BUILDING, GDS_Building.instance().getVersion());
        PlayerPrefs.SetString (Constant.GDSTYPE.TROOP, GDS_Troop.instance().getVersion());
        PlayerPrefs.SetString (Constant.GDSTYPE.GEAR, GearGDS.instance().getVersion());
        PlayerPrefs.SetString (Constant.GDSTYPE.GEARSKILL, GearSkillGDS.instance().getVersion());
        PlayerPrefs.SetString (Constant.GDSTYPE.GEARLEVELUP, GearLevelUpGDS.instance().getVersion());
        PlayerPrefs.SetString (Constant.GDSTYPE.GEAR_SYS_UNLOCK, GearSysUnlockGDS.instance().getVersion());
        PlayerPrefs.SetString (Constant.GDSTYPE.GEAR_ITEM_CHESTLIST, GearItemChestListGDS.instance().getVersion());
    }

    private string getPlayerPrefs_GDSVERSION(string gdsType)
    {
        return PlayerPrefs.GetString (gdsType, defualtGDSVersion);
    }

    /// <summary>
    /// Resets every stored version to "1" without touching the fields; GetGDSVersion keeps
    /// returning the old values until a sync runs.
    /// </summary>
    public virtual void ClearPlayerPrefs_GDS()
    {
        PlayerPrefs.SetString (Constant.GDSTYPE.BUILDING, "1");
        PlayerPrefs.SetString (Constant.GDSTYPE.TROOP, "1");
        PlayerPrefs.SetString (Constant.GDSTYPE.GEAR, "1");
        PlayerPrefs.SetString (Constant.GDSTYPE.GEARSKILL, "1");
        PlayerPrefs.SetString (Constant.GDSTYPE.GEARLEVELUP, "1");
        PlayerPrefs.SetString (Constant.GDSTYPE.GEAR_SYS_UNLOCK, "1");
        PlayerPrefs.SetString (Constant.GDSTYPE.GEAR_ITEM_CHESTLIST, "1");
    }

    public virtual void SycAllGDSVersionFromPlayerPrefs()
    {
        SycGDSVersionFromPlayerPrefs (Constant.GDSTYPE.BUILDING);
        SycGDSVersionFromPlayerPrefs (Constant.GDSTYPE.TROOP);
        SycGDSVersionFromPlayerPrefs (Constant.GDSTYPE.GEAR);
        SycGDSVersionFromPlayerPrefs (Constant.GDSTYPE.GEARSKILL);
        SycGDSVersionFromPlayerPrefs (Constant.GDSTYPE.GEARLEVELUP);
        SycGDSVersionFromPlayerPrefs (Constant.GDSTYPE.GEAR_SYS_UNLOCK);
        SycGDSVersionFromPlayerPrefs (Constant.GDSTYPE.GEAR_ITEM_CHESTLIST);
    }

    /// <summary>
    /// An unrecognized type still reads PlayerPrefs, but no field changes.
    /// </summary>
    public virtual void SycGDSVersionFromPlayerPrefs(string gdsType)
    {
        string ver = getPlayerPrefs_GDSVERSION (gdsType);
        if (gdsType == Constant.GDSTYPE.BUILDING)
                m_BuildingVer = ver;
        else if (gdsType == Constant.GDSTYPE.TROOP)
                m_TroopVer = ver;
        else if (gdsType == Constant.GDSTYPE.GEAR)
                m_GearVer = ver;
        else if (gdsType == Constant.GDSTYPE.GEARSKILL)
                m_GearSkillVer = ver;
        else if (gdsType == Constant.GDSTYPE.GEARLEVELUP)
                m_GearLevelUpVer = ver;
        else if (gdsType == Constant.GDSTYPE.GEAR_SYS_UNLOCK)
                m_GearSysUnlockVer = ver;
        else if (gdsType == Constant.GDSTYPE.GEAR_ITEM_CHESTLIST)
                m_GearItemChestListVer = ver;
    }


    /// <summary>
    /// Returns null for a type outside the seven known ones.
    /// </summary>
    public virtual string GetGDSVersion(string gdsType)
    {
        if (gdsType == Constant.GDSTYPE.BUILDING)
            return m_BuildingVer;
        if (gdsType == Constant.GDSTYPE.TROOP)
            return m_TroopVer;
        if (gdsType == Constant.GDSTYPE.GEAR)
            return m_GearVer;
        if (gdsType == Constant.GDSTYPE.GEARSKILL)
            return m_GearSkillVer;
        if (gdsType == Constant.GDSTYPE.GEARLEVELUP)
            return m_GearLevelUpVer;
        if (gdsType == Constant.GDSTYPE.GEAR_SYS_UNLOCK)
            return m_GearSysUnlockVer;
        if (gdsType == Constant.GDSTYPE.GEAR_ITEM_CHESTLIST)
            return m_GearItemChestListVer;
        return null;
    }


}
#endregion
