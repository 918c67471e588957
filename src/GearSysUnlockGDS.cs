/*
 * Holds the per-world gear system unlock table as a lazily created singleton and returns the
 * condition sub-table stored under a type key. Each time instance() finds no singleton, it
 * registers ClearSingleton with GameMain's restart functions before building and initialising a
 * new one. A game restart therefore drops the instance, and the next call rebuilds it.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[System.Serializable]
public class GearSysUnlockGDS : GDS
{
    private GearSysUnlockGDS()
    {
        mName = "gearSysUnlock";
        mName = "gearSysUnlock";
    }

    string mName;
    [NonSerialized]
    static GearSysUnlockGDS singleton = null;
    public static GearSysUnlockGDS instance()
    {
        if (RuntimeServices.EqualityOperator(singleton, null))
        {
            GameMain.instance().resgisterRestartFunc(((ICallable)(new CompilerGenerated.ObjectFunc(ClearSingleton))));
            singleton = new GearSysUnlockGDS();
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
    }

    public virtual void SetGearData(byte[] bytes, string texts, bool load2RAM, bool bReload)
    {
        setData(bytes, texts, mName, load2RAM, bReload);
    }

    public virtual HashObject GetConditions(string type)
    {
        return m_Data[type];
    }

    [Boo.Lang.DuckTyped()]
    internal static object ClearSingleton()
    {
        // Returns null as an object so the method fits the ObjectFunc callback it is wrapped in.
        GearSysUnlockGDS cleared = null;
        singleton = cleared;
        return cleared;
    }
}
