/*
 * Holds the per-world gear chest table as a lazily created singleton over the GDS base, loaded
 * either from a local file or from supplied bytes and text, and answers which chest entries an
 * item id can buy. Callers go through instance(), which runs Init once when it creates the object,
 * and free() drops it so the next call builds a fresh one.
 */
using Boo.Lang.Runtime;
using System;
using UnityScript.Lang;

[System.Serializable]
public class GearItemChestListGDS : GDS
{
    private GearItemChestListGDS() { }

    [NonSerialized]
    static GearItemChestListGDS singleton = null;
    [NonSerialized]
    static string mName = "gearItemChestList";
    public static GearItemChestListGDS instance()
    {
        if (RuntimeServices.EqualityOperator(singleton, null))
        {
            singleton = new GearItemChestListGDS();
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
        // Builds applicationTxtDir + "/" + mName + "_" + world id + FILE_SUFFIX, so for world id
        // 12 the name part is gearItemChestList_12.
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

    public virtual UnityScript.Lang.Array GetCanBuyItemList(int itemId)
    {
        HashObject hashObject = m_Data[itemId.ToString()] as HashObject;
        if (!RuntimeServices.EqualityOperator(null, hashObject) && hashObject["chestList"] != null)
        {
            UnityScript.Lang.Array array = new UnityScript.Lang.Array();
            int count = hashObject["chestList"].Table.Count;
            for (int i = 0; i < count; i++)
            {
                // Reads keys p0, p1, ... up to count-1, so a chestList with 3 entries yields the
                // values of p0, p1 and p2 in that order.
                array.Add(hashObject["chestList"][RuntimeServices.op_Addition("p", i)].Value);
            }
            return array;
        }
        return null;
    }
}
