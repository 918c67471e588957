/*
 * Keeps one parsed JSON table and its version in memory, loading it from a per-world cache file
 * when one exists and otherwise from a bundled text asset fetched through TextureMgr. setData
 * accepts a fresh response: when its "ok" field is true it can replace the in-memory table, may
 * raise a restart flag, and writes the raw bytes to the cache file that later loadDataFromLocal
 * calls read. Init has to run first, because it sets the directory every cache path is built from.
 * The typed getters walk the "data" subtree by a key path and convert the leaf found there.
 */
using System ;
using UnityEngine;
using System.Text;
using System.IO;

[System.Serializable]
public class GDS
{
    /// <summary>
    /// Directory for cache files, assigned only by Init; the read and write paths are built from
    /// it.
    /// </summary>
    protected string applicationTxtDir;
    /// <summary>
    /// The "data" subtree of the last document accepted; null until a load, or a setData call with
    /// load2RAM.
    /// </summary>
    protected HashObject m_Data;
    protected string m_Version;

    /// <summary>
    /// Always assigned together with m_Version from the same "ver" field; both start as "0".
    /// </summary>
    protected string m_LastLoadVersion;

    [System.NonSerialized]
    protected static string FILE_SUFFIX=".txt";

    public GDS ()
    {
        m_Version = "0";
        m_LastLoadVersion = "0";
    }

    /// <summary>
    /// On iOS and Android the cache goes straight into temporaryCachePath; other platforms use a
    /// "txt" folder under persistentDataPath.
    /// </summary>
    public virtual void Init()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
            applicationTxtDir = Application.temporaryCachePath;
        else if (Application.platform == RuntimePlatform.Android)
            applicationTxtDir = Application.temporaryCachePath;
        else
            applicationTxtDir = Application.persistentDataPath + "/txt";
    }

    public virtual int getWorldId()
    {
        return Datas.instance ().worldid();
    }
    public virtual string getVersion()
    {
        return m_Version;
    }

    public virtual HashObject getData()
    {
        return m_Data;
    }
    /// <summary>
    /// A cache file is preferred over the bundled asset; for fileName "items" in world 3 the path
    /// is applicationTxtDir + "/items_3.txt".
    /// </summary>
    public virtual void loadDataFromLocal (string fileName)
    {
        TextAsset txt = null;
        string texts=null;
        bool bReadFromFile = false;
        HashObject hash = null;
        string path = applicationTxtDir + "/" + fileName + "_" + getWorldId() + FILE_SUFFIX;

        FileInfo file = new FileInfo (path);
        
        //ReadDataFromLocalFile
        DateTime before = new DateTime ();
        DateTime after = new DateTime ();
        // With no cache file the bundled asset is used, and the load time is logged.
        if(!file.Exists){
            before = DateTime.Now;
            txt = TextureMgr.instance().LoadText(fileName, TextureType.DATA);
            after = DateTime.Now;
            _Global.Log("$$$$$ gds readfile : "+fileName + ": " + (after-before).TotalMilliseconds);
            texts = txt.text;
            bReadFromFile = false;
        }else
        {
            // If the cache file exists but cannot be read, it falls back to the bundled asset.
            try{
                texts = readFromFile(path, (int)file.Length);
                bReadFromFile = true;
            }catch(Exception)
            {
                txt = TextureMgr.instance().LoadText(fileName, TextureType.DATA);
                texts = txt.text;
                bReadFromFile = false;
            }
        }
        // Only cache-file text gets a recovery path: if it fails to parse, the file is deleted so
        // the next load goes to the asset, and the asset is parsed in its place. A parse failure
        // on asset text is not caught.
        if(bReadFromFile)
        {
            try{
                hash = new JSONParse().Parse(texts);
            }catch(Exception)
            {
                if(file.Exists)File.Delete(path);
                txt = TextureMgr.instance().LoadText(fileName, TextureType.DATA);
                hash = new JSONParse().Parse(txt.text);
            }
            
        }else
        {
            before = DateTime.Now;
            hash = new JSONParse().Parse(texts);
            after = DateTime.Now;
            _Global.Log("$$$$$ JSONParse : "+fileName + ": " + (after-before).TotalMilliseconds);
        }
        // The document must have top-level "data" and "ver" entries; "ver" is cast to string.
        m_Data= hash["data"];
        m_LastLoadVersion = m_Version = (string)hash["ver"].Value;
        SetLoadedFlag(fileName);
        TextureMgr.instance().unloadUnusedAssets();
    }
    
    /// <summary>
    /// Parses texts, but writes bytes to disk, so the caller has to pass matching content in both.
    /// Returns the parsed hash when "ok" is true and null otherwise; nothing is stored or written
    /// in the null case.
    /// </summary>
    public virtual object setData (byte[] bytes,string texts,  string fileName, bool load2RAM, bool bReload)
    {
        HashObject hash = null;
        hash = new JSONParse().Parse(texts);
        // "ok" must be present and convert to true.
        if (hash["ok"].Value != null && Convert.ToBoolean(hash["ok"].Value)){
            if(load2RAM){
                m_Data= hash["data"];
                m_LastLoadVersion = m_Version = (string)hash["ver"].Value;
            }
            
            // A restart flag is raised only when this is a reload and the response carries a
            // nonzero "restart".
            int restart = 0;
            if(hash["restart"] != null)
                restart = _Global.INT32(hash["restart"]);
            if(bReload )
                if(restart != 0)
                    SetRestartFlag(fileName);
            // The cache name fileName_worldId matches the one loadDataFromLocal builds, and the
            // Flags entry under that same key is set only when the write succeeds.
            if(writeToFile(bytes, fileName + "_" + getWorldId()))
                Flags.instance().SetValue(fileName + "_" + getWorldId(), true);
            
            SetLoadedFlag(fileName);
            return hash;
        }
        return null;
        
    }
    /// <summary>
    /// Reads up to needLen bytes in a single Read call and decodes only the bytes actually returned
    /// as UTF-8. Exceptions go back to the caller, which switches to the bundled asset.
    /// </summary>
    public virtual string readFromFile(string fileName, int needLen)
    {
        string returnstr = string.Empty;
        byte[] bytes=new byte[needLen];
        FileStream fs =null;
        try{
            fs = new FileStream(fileName, FileMode.Open);
            int readCount=fs.Read(bytes, 0, needLen);
            returnstr = Encoding.UTF8.GetString(bytes, 0, readCount);;
            
        }catch(Exception e){
            throw e;
        }finally{
            if(fs != null){
                fs.Flush();
                fs.Close();
            }
        }
        return returnstr;
    }
    
    /// <summary>
    /// fileName comes without the suffix, which is added here. FileMode.Create overwrites any
    /// existing file; on an exception the file is deleted and false is returned, so a failed write
    /// leaves no cache file.
    /// </summary>
    public virtual bool writeToFile(byte[] result, string fileName)
    {
        string path = null;
        FileStream fs = null;
        bool returnBool = true;
        try{
            path =applicationTxtDir + "/" + fileName + FILE_SUFFIX;
            fs = new FileStream(path, FileMode.Create);
            if(fs!= null)
                fs.Write(result, 0, result.Length);
            else
                returnBool=false;
        }catch(Exception){
            FileInfo fileinfo = new FileInfo(path);
            if(fileinfo != null && fileinfo.Exists)
                fileinfo.Delete();
            
            returnBool = false;
        }finally{
            if(fs != null){
                fs.Flush();
                fs.Close();
            }
        }
        return returnBool;
            
    }
    /// <summary>
    /// The base class has no file path and returns null.
    /// </summary>
    public virtual string getFullFilePath()
    {
        return null;
    }

    /// <summary>
    /// Looks up the key path [id, name] under getData() and converts the result with _Global.INT32.
    /// </summary>
    public virtual int GetInt(string id, string name)
    {
        return _Global.INT32 (UtilityTools.Find(getData(), new object[]{id.ToString(), name}));
    }
    public virtual string GetString(string id, string name)
    {
        return _Global.ToString (UtilityTools.Find(getData(), new object[]{id.ToString(), name}));
    }
    /// <summary>
    /// Returns 0 when the three-key path is missing or its leaf value is null; name2 is an object,
    /// so the last key need not be a string.
    /// </summary>
    public virtual double GetDouble(string id, string name1, object name2)
    {

        HashObject data = UtilityTools.Find(getData(), new object[]{id.ToString(), name1, name2});
        return data != null ? (data.Value != null ? _Global.DOULBE64 (data.Value.ToString ()) : 0f) : 0f;
    }
    /// <summary>
    /// Same as GetDouble, but the leaf is converted with _Global.INT32; a missing path or null
    /// value gives 0.
    /// </summary>
    public virtual int GetInt(string id, string name1, string name2)
    {
        HashObject data = UtilityTools.Find(getData(), new object[]{id.ToString(), name1, name2});
        return data != null ? (data.Value != null ? _Global.INT32 (data.Value.ToString ()) : 0) : 0;
    }

    public virtual int GetInt(string id, string name1, string name2, string name3)
    {
        
        HashObject data = UtilityTools.Find(getData(), new object[]{id.ToString(), name1, name2, name3});
        return data != null ? (data.Value != null ? _Global.INT32 (data.Value.ToString ()) : 0) : 0;
    }

    /// <summary>
    /// Maps each recognized table name to its restart offset in Flags; any other name sets nothing.
    /// </summary>
    private void SetRestartFlag(string fileName)
    {
        if (fileName == Constant.GDSTYPE.BUILDING)
            Flags.instance().SetRestartGameFlag(Flags.GDS_Building_RestartGame_Offset);
        else if (fileName == Constant.GDSTYPE.TROOP)
            Flags.instance().SetRestartGameFlag(Flags.GDS_Troop_RestartGame_Offset);
        else if (fileName == Constant.GDSTYPE.GEAR)
            Flags.instance().SetRestartGameFlag(Flags.GDS_Gear_RestartGame_Offset);
        else if (fileName == Constant.GDSTYPE.GEARSKILL)
            Flags.instance().SetRestartGameFlag(Flags.GDS_GearSkill_RestartGame_Offset);
        else if (fileName == Constant.GDSTYPE.GEARLEVELUP)
            Flags.instance().SetRestartGameFlag(Flags.GDS_GearLevelUp_RestartGame_Offset);
        else if (fileName == Constant.GDSTYPE.GEAR_SYS_UNLOCK)
            Flags.instance().SetRestartGameFlag(Flags.GDS_GearSysUnlock_RestartGame_Offset);
        else if (fileName == Constant.GDSTYPE.GEAR_ITEM_CHESTLIST)
            Flags.instance().SetRestartGameFlag(Flags.GDS_GearItemChestList_RestartGame_Offset);
    }

    /// <summary>
    /// Marks the matching table as loaded in Flags; names it does not recognize are ignored.
    /// </summary>
    private void SetLoadedFlag(string fileName)
    {
        if (fileName == Constant.GDSTYPE.BUILDING)
            Flags.instance().GM_GDS_BUILDING_LOADED = true;
        else if (fileName == Constant.GDSTYPE.TROOP)
            Flags.instance().GM_GDS_TROOP_LOADED = true;
        else if (fileName == Constant.GDSTYPE.GEAR)
            Flags.instance().GM_GDS_GEAR_LOADED = true;
        else if (fileName == Constant.GDSTYPE.GEARSKILL)
            Flags.instance().GM_GDS_GEARSKILL_LOADED = true;
        else if (fileName == Constant.GDSTYPE.GEARLEVELUP)
            Flags.instance().GM_GDS_GEARLEVELUP_LOADED = true;
        else if (fileName == Constant.GDSTYPE.GEAR_SYS_UNLOCK)
            Flags.instance().GM_GDS_GEAR_SYS_UNLOCK_LOADED = true;
        else if (fileName == Constant.GDSTYPE.GEAR_ITEM_CHESTLIST)
            Flags.instance().GM_GDS_GEAR_ITEM_CHESTLIST_LOADED = true;
    }
}
