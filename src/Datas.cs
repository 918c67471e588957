/*
 * Keeps the client's saved local state, its loaded game data and its string table behind one
 * shared instance that is built on first use, and mirrors most values into PlayerPrefs. init reads
 * the saved preferences and picks the game language, building the device description when no
 * language is saved. It also sets the per-platform cache directory and, when the stored client
 * version differs from the build's, wipes cached text files and resets related keys.
 * loadDataFromLocal and loadStringsFromLocal then fill the game data and string table, preferring
 * cached files in that directory and falling back to bundled text assets. setData and setStrings
 * accept downloaded copies, swap them in and write them back to the same paths, which the gameData
 * accessors then read.
 */
using System;
using System.Text;
using System.IO;
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;

/// <summary>
/// Most instance setters update a field and write the same value to PlayerPrefs under a fixed key,
/// so init can restore it on the next start; the getters and the with-out-save setter touch only
/// memory.
/// </summary>
[Serializable]
public class Datas
{
    /// <summary>
    /// Store the running build comes from, chosen by GetPlatform from the runtime platform and, on
    /// Android, from the device manufacturer.
    /// </summary>
    [Serializable]
    public enum AppStore
    {
        /// <summary>
        /// Returned by GetPlatform for every platform other than iPhone and Android, including the
        /// editor and desktop players.
        /// </summary>
        Unknown = 0,
        ITunes = 1,      // app store
        GooglePlay = 2,  // google
        Amazon = 3,
    }

    /// <summary>
    /// Device description built once by getDeviceInfo: fields are first seeded from PlayerPrefs
    /// with "UNKNOWN" as the default, then on Android overwritten by whichever keys the native JSON
    /// carries.
    /// </summary>
    [Serializable]
    public class DeviceInfo
    {
        public string osName;       // device system name như "iPhone OS"
        public string osVersion;    // device system version 如“3.2”
        public string mac0;         // 第1个网卡名为en0的mac地址,当withoutColon为true时，mac地址中不包含冒号":"
        public string macAll;       // 所有网卡的mac地址 , 用空格分隔
        /// <summary>
        /// Not read from prefs or the native JSON; getDeviceInfo derives it from a hash, and
        /// SetServerMobileId may replace it on iPhone.
        /// </summary>
        public string mobileId;     // Mobile udid
        public string udid;//原则udid
        public string manufactor;    // device  生产商
        public string model;        // device 系列型号
        public string systemLanguage;    // 系统当前语言类型
        public string systemCountryCode; // 国家编号
        public string carrierName;       // 电话运营商名称
        public string MNC;// 网络运营商代号
        public string MCC;
        public string OpenUDID; //私有udid
        public string IFA;     
        public string IFV; 
        /// <summary>
        /// Kept as the raw string from prefs or the native JSON, not parsed into a bool.
        /// </summary>
        public string LimitAdTracking;


        /// <summary>
        /// Only on iPhone: the first character of osVersion is read as an integer and compared with
        /// 6; every other platform returns false without looking at osVersion.
        /// </summary>
        public virtual bool IsSupportGameCenterV6()
        {
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                int valStr = _Global.INT32(this.osVersion.Substring(0, 1));
                return (valStr >= 6);
            }
            return false;
        }

        /// <summary>
        /// Copies each known key of the native JSON into its field and leaves a field untouched
        /// when its key is absent, so the PlayerPrefs value seeded by getDeviceInfo survives. It
        /// returns at once off Android and for a null or empty string. Any exception while parsing
        /// or copying is logged and swallowed, so fields copied before the failure keep their new
        /// values and the rest keep the old ones.
        /// </summary>
        public virtual void Initialize(string content)
        {
     	 try{
            if (Application.platform != RuntimePlatform.Android) return;
            _Global.Log("pat content:" + content);
            if (null == content || content == String.Empty) return;
            HashObject CodeM = new JSONParse().Parse(content);

            if (null != CodeM[Datas.DEV_MAC0])
	        {
	        	mac0 = (CodeM[Datas.DEV_MAC0].Value).ToString();
	        }
            _Global.Log("pat mac0:" + mac0);
	        if (null != CodeM[Datas.DEV_MAC0])
	        {
	        	macAll = (CodeM[Datas.DEV_MAC0].Value).ToString();
	        }
	        _Global.Log("pat macAll:" + macAll);
	        if (null != CodeM[Datas.DEV_OSNAME])
	        {
	        	osName = (CodeM[Datas.DEV_OSNAME].Value).ToString();
	        }
	        _Global.Log("pat osName:" + osName);
	        if (null != CodeM[Datas.DEV_OSVERSION])
	        {
	        	osVersion = (CodeM[Datas.DEV_OSVERSION].Value).ToString();
	        }
	        _Global.Log("pat osVersion:" + osVersion);
	        if (null != CodeM[Datas.DEV_MANUFACTOR])
	        {
	        	manufactor = (CodeM[Datas.DEV_MANUFACTOR].Value).ToString();
	        }
	        _Global.Log("pat manufactor:" + manufactor);
	        if (null != CodeM[Datas.DEV_MODEL])
	        {
	        	model = (CodeM[Datas.DEV_MODEL].Value).ToString();
	        }
	        _Global.Log("pat model:" + model);
            if (null != CodeM[Datas.DEV_KOSIFA])
            {
                IFA = (CodeM[Datas.DEV_KOSIFA].Value).ToString();
            }
            _Global.Log("pat IFA:" + IFA);

            if (null != CodeM[Datas.DEV_KOSIFV])
            {
                IFV = (CodeM[Datas.DEV_KOSIFV].Value).ToString();
            }

            if (null != CodeM[Datas.DEV_LANGUAGE])
        	{
            	systemLanguage = (CodeM[Datas.DEV_LANGUAGE].Value).ToString();
        	}
        	_Global.Log("pat systemLanguage:" + systemLanguage);
	        if (null != CodeM[Datas.DEV_COUNTRY_CODE])
	        {
            	systemCountryCode = (CodeM[Datas.DEV_COUNTRY_CODE].Value).ToString();
        	}
        	_Global.Log("pat systemCountryCode:" + systemCountryCode);
	        if (null != CodeM[Datas.DEV_CARRIER_NAME])
	        {
            	carrierName = (CodeM[Datas.DEV_CARRIER_NAME].Value).ToString();
        	}
        	_Global.Log("pat carrierName:" + carrierName);
        	if (null != CodeM[Datas.DEV_MNC])
	        {
            	MNC = (CodeM[Datas.DEV_MNC].Value).ToString();
        	}
        	_Global.Log("pat MNC:" + MNC);
        	if (null != CodeM[Datas.DEV_MCC])
	        {
            	MCC = (CodeM[Datas.DEV_MCC].Value).ToString();
        	}
        	_Global.Log("pat MCC:" + MCC);
        	if (null != CodeM[Datas.DEV_OPENUDID])
	        {
	        	OpenUDID = (CodeM[Datas.DEV_OPENUDID].Value).ToString();
	        }
        	_Global.Log("pat OpenUDID:" + OpenUDID);
        
            if (null != CodeM[Datas.LIMITAD_TRACKING])
            {
                LimitAdTracking = (CodeM[Datas.LIMITAD_TRACKING].Value).ToString();
            }
            _Global.Log("pat limitAdtracking:" + LimitAdTracking);

            if (null != CodeM[Datas.DEV_UDID])
            {
                udid = (CodeM[Datas.DEV_UDID].Value).ToString();
            }
         } catch(Exception e){
         	_Global.Log(e.Message);
         }
            // Sits after the try, so udid is logged even when the copy stopped part way.
            _Global.Log("pat udid:" + udid);
         
        }

        /// <summary>
        /// Only writes the current field values to the log; nothing is read from native code or
        /// prefs.
        /// </summary>
        public virtual void Log()
        {
            _Global.Log("pat mac0:" + mac0);
            _Global.Log("pat osName:" + osName);
            _Global.Log("pat osVersion:" + osVersion);
            _Global.Log("pat manufactor:" + manufactor);
            _Global.Log("pat model:" + model);
            _Global.Log("pat systemLanguage:" + systemLanguage);
            _Global.Log("pat systemCountryCode:" + systemCountryCode);
            _Global.Log("pat carrierName:" + carrierName);
            _Global.Log("pat MNC:" + MNC);
            _Global.Log("pat MCC:" + MCC);
            _Global.Log("pat OpenUDID:" + OpenUDID);
            _Global.Log("pat udid:" + udid);
        }

        /// <summary>
        /// On Android, "zh" with country "CN" becomes "zs", and "zh" with any other country, e.g.
        /// "TW", becomes "zt". Every other language, and every call off Android, returns
        /// systemLanguage unchanged.
        /// </summary>
        public virtual string GetAndroidSystemLanguage()
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                if (systemLanguage == "zh")
                {
                    if (systemCountryCode == "CN")
                        return "zs";
                    else
                        return "zt";
                }
            }
            return systemLanguage;
        }
    }

    /// <summary>
    /// Cache for getDeviceInfo: null until its first call and rebuilt only on a new instance after
    /// free. updateLimitedTracking checks it to see whether device info has been built yet.
    /// </summary>
    DeviceInfo deviceInfo = null;

    /// <summary>
    /// PlayerPrefs key for the client version that last ran init; a mismatch with
    /// BuildSetting.CLIENT_VERSION drives the language and cache reset there.
    /// </summary>
    public static string CLIENT_VERSION_KEY = "CVER";
    private static string LOADING_MOBILE_BI = "LOADING_MOBILE_BI";
    /// <summary>
    /// Base names for the game data and string files, used both for cached files with FILE_SUFFIX
    /// and for bundled text assets loaded through TextureMgr.
    /// </summary>
    private static string DATA_FILE_NAME = "d";
    private static string STRING_FILE_NAME = "s";
    private static string RESOURCE_PATH = "Data/";
    private static string FILE_SUFFIX = ".txt";
    private static string SCENCE_LEVEL_KEY = "scenceLevel";
    private static string CITY_SCALE = "cityScale";
    private static string FIELD_SCALE = "fieldScale";
    private static string LOGIN_TIME = "loginTime";

    private static string LOGIN_CNT = "loginCnt";
    private static string SESSION_COUNT = "sessionCnt";

    private static string SHARE_COUNT = "shareCnt";
    private static string LASTSHARE_INWHICHSESSIONS = "lastShareInWhichSessions";
    private static string LAST2SHARE_INWHICHSESSIONS = "last2ShareInWhichSessions";
    private static string LAST3SHARE_INWHICHSESSIONS = "last3ShareInWhichSessions";
    private static string LASTPOPUPSHARESESSION = "lastPopupShareSession";
    private static string POPUPSHAREMENUINTERVAL = "popupShareMenuInterval";

    private static string NAID = "naid";
    private static string PRIVETOR_ID = "kabamid";
    private static string ACCESS_TOKEN = "access_token";
    private static string EMAIL = "email";
    private static string LANGUAGE = "language";
    private static string TVUID = "tvuid";
    private static string WORLDID = "worldid";
    private static string CITYID = "cityid";
    private static string PUSH_NOTIFICATION = "PushNotification";
    private static string ERROR_LOG_FILE_NAME = "e";
    private static int ERROR_LOG_MAX_SIZE = 10240; // 10k
    /// <summary>
    /// The DEV_ keys, OPENUDID and LIMITAD_TRACKING name device values in both PlayerPrefs and the
    /// native device JSON, so getDeviceInfo and DeviceInfo.Initialize read the same names.
    /// </summary>
    private static string DEV_MAC0 = "KMAC0";
    private static string DEV_MAC_ALL = "KMACALL";
    private static string DEV_UDID = "KUDID";
    private static string DEV_OSNAME = "KOSNAME";
    private static string DEV_OSVERSION = "KOSVERSION";
    private static string DEV_MANUFACTOR = "KMANUFACTOR";
    private static string DEV_MODEL = "KMODEL";
    private static string DEV_LANGUAGE = "KSYSLANGUAGE";
    private static string DEV_COUNTRY_CODE = "KSYSCOUNTRYCODE";
    private static string DEV_CARRIER_NAME = "KCARRIERNAME";
    private static string DEV_MNC = "KMNC";
    private static string DEV_MCC = "KMCC";
    private static string DEV_OPENUDID = "OPENUDID";
    private static string DEV_KOSIFA = "KOSIFA";
    private static string DEV_KOSIFV = "KOSIFV";
    private static string FTEEND_TIME = "fteend_time";
    private static string LASTKABAMID_TIME = "lastkabamid_time";
    private static string LIMITAD_TRACKING = "LIMITADTRACKING";
    private static string GAME_THEME = "GAMETHEME";
    private static string LAST_POPBEGINNER_TIME = "last_popbeginner_time";
    private static string IGNORE_USERS = "ignored_users";

    private static string NANIGANS = "nanigans";

    private static string ISALLOW24FPS = "isallow24fps";

    /// <summary>
    /// The rating answer is stored with the client version in front; RATER_NOW, RATER_LATER and
    /// RATER_NO are the public flag values for setRaterFlag and getRaterFlag.
    /// </summary>
    private static string RATER_FLAG = "rater_flag";
    public static string RATER_NOW = "1";
    public static string RATER_LATER = "2";
    public static string RATER_NO = "3";

    /// <summary>
    /// Key and fallback for the saved data version; init, clearClientUserData and the
    /// version-change reset all bring it back to "1".
    /// </summary>
    private static string DATAVERSION = "DATAVERSION";
    private static String defaultDataVersion = "1";

    /// <summary>
    /// Sets in-memory defaults only; saved values come later from init, so a fresh instance reports
    /// versions of "1" and empty identity strings until then. The decode key starts as the
    /// four-letter text "null", not a null reference.
    /// </summary>
    public Datas()
    {
        this.CLIENT_PUBLIC_KEY = "null";
        strVersion = "1";
        dataVersion = "1";
        lastLoadStrVersion = "1";
        lastLoadDataVersion = "1";
        privetorId = String.Empty;
        become_user_id = String.Empty;
        become_password = String.Empty;
        privetorGamesLink = String.Empty;
        gameTheme = 1;
    }

    static private Datas singleton = null;

    /// <summary>
    /// Builds the shared instance on its first call. After free, the next call builds a new one
    /// with constructor defaults and no loaded data, so init and the loaders must run again before
    /// use.
    /// </summary>
    public static Datas instance()
    {
        if (singleton == null) singleton = new Datas();
        return singleton;
    }

    public virtual string GetLanguageAb()
    {
        return gameLanguageAb;
    }

    public virtual bool IsOpenXEnable()
    {
        return isOpenX;
    }

    public virtual void SetOpenXEnable(bool isOK)
    {
        isOpenX = isOK;
    }

    public virtual string GetPrivetorGamesLink()
    {
        return privetorGamesLink;
    }

    public virtual void SetPrivetorGamesLink(string link)
    {
        privetorGamesLink = link;
    }

    // Unload singleton
    public static void free()
    {
        // Drops only the instance reference; the string table arString is static and stays loaded.
        singleton = null;
    }

    /// <summary>
    /// iPhone maps straight to its store. On Android the device info is built if needed and
    /// manufactor is compared, ignoring case, with one fixed name; only an exact match picks the
    /// third store. Any other value, including the "UNKNOWN" default, gives the other Android
    /// store. All other platforms give Unknown.
    /// </summary>
    public static AppStore GetPlatform()
    {
        switch (Application.platform)
        {
            case RuntimePlatform.IPhonePlayer:
                return AppStore.ITunes;
            case RuntimePlatform.Android:
                {
                    Datas.DeviceInfo deviceInfo = instance().getDeviceInfo();
                    if (string.Compare(deviceInfo.manufactor, "Amazon", true) != 0)
                        return AppStore.GooglePlay;
                    else
                        return AppStore.Amazon;
                }

            default:
                return AppStore.Unknown;
        }
    }

    public virtual void SetBecomeUserId(string idStr)
    {
        become_user_id = idStr;
    }

    public virtual void SetBecomeUserPassword(string idStr)
    {
        become_password = idStr;
    }

    public virtual string GetBecomeUserPassword()
    {
        return become_password;
    }

    public virtual string GetBecomeUserId()
    {
        return become_user_id;
    }

    /// <summary>
    /// True only when become_user_id is non-null and non-empty; the constructor and clear both set
    /// it to String.Empty, so it reads false until SetBecomeUserId supplies a value.
    /// </summary>
    public virtual bool IsBecomeUser()
    {
        bool flag = (become_user_id != null);
        if (true == flag)
        {
            flag = (become_user_id.Length > 0);
        }

        return flag;
    }

    /// <summary>
    /// The key lives only in memory and is never written to PlayerPrefs, so each new instance
    /// starts again with the text "null".
    /// </summary>
    public virtual void SetDecodeKey(string key)
    {
        this.CLIENT_PUBLIC_KEY = key;
    }

    public virtual string GetDecodeKey()
    {
        return this.CLIENT_PUBLIC_KEY;
    }

    /// <summary>
    /// Resolves keyPath like getValue, then converts the result with _Global.INT32, unwrapping a
    /// HashObject to its Value first; a missing path passes null to INT32.
    /// </summary>
    public static int getIntValue(HashObject data, string keyPath)
    {
        object obj=getValue(data, keyPath);
        if (obj is HashObject)
        {
            return _Global.INT32((obj as HashObject).Value);
        }
        return _Global.INT32(obj);
    }

    /// <summary>
    /// Walks a dot-separated path through nested HashObjects: "a.b.c" returns data["a"]["b"]["c"].
    /// The walk stops at the first missing key and returns null.
    /// </summary>
    public static object getValue(HashObject data, string keyPath)
    {
        string[] keys = keyPath.Split(new char[] { '.' });
        HashObject tempData = data;

        for (int index = 0, length = keys.Length; index < length; index++)
    	{
            string key = keys[index];
            tempData = tempData[key];
            if (tempData == null)
            {
                break;
            }
    	}
    	return tempData;
    }

    /// <summary>
    /// Same walk as getValue, but returns the last node's Value, or null when any key along the
    /// path is missing.
    /// </summary>
    public static object getHashObjectValue(HashObject data, string keyPath)
    {
        HashObject value = getValue(data, keyPath) as HashObject;
        if (value == null) return null;

        return value.Value;
    }

    /// <summary>
    /// Reads from the shared string table, so it only has entries once loadStringsFromLocal or
    /// setStrings has filled arString.
    /// </summary>
    public static string getArString(string keyPath)
    {
        return arString.LoadStr(keyPath);
    }

    /// <summary>
    /// Fills numbered placeholders in the loaded string. With params ["x", 3], "{0} has {1}"
    /// becomes "x has 3". Each index is replaced wherever it appears, and placeholders with no
    /// matching param stay as written.
    /// </summary>
    public static string getArString(string keyPath, UnityScript.Lang.Array @params)
    {
        string returnVal = getArString(keyPath);
        // now replace the {*} with tha params index *
        for (int index = 0, length = @params.length; index < length; index++)
            returnVal = returnVal.Replace("{" + index + "}", "" + @params[index]);
        return returnVal;

    }

    // 查看某个字符串是否存在
    public static bool IsExistString(string keyPath)
    {
        return arString.Contains(keyPath);
    }


    // placehold
    public static string getFormatString(string str, UnityScript.Lang.Array @params)
    {
        // Same placeholder replacement as getArString with params, applied to a string supplied by
        // the caller instead of a table entry.
        string returnVal = str;
        // now replace the {*} with tha params index *
        for (int index = 0, length = @params.length; index < length; index++)
            returnVal = returnVal.Replace("{" + index + "}", "" + @params[index]);
        return returnVal;

    }

    /// <summary>
    /// True until SetNanigansInstallFlag has stored 1 under its key; a missing key reads as 0 and
    /// counts as a first install.
    /// </summary>
    public static bool IsFirstNanigansInstall()
    {
        return PlayerPrefs.GetInt(NANIGANS, 0) != 1;
    }

    public static void SetNanigansInstallFlag()
    {
        PlayerPrefs.SetInt(NANIGANS, 1);
    }

    /// <summary>
    /// Asks NativeCaller only when the key is missing and caches the answer as 1 or 0. Later calls,
    /// even in new sessions, return the stored value without asking again.
    /// </summary>
    public static int getISALLOW24FPS()
    {
        if ( PlayerPrefs.HasKey(ISALLOW24FPS) ){
            return PlayerPrefs.GetInt(ISALLOW24FPS);
        } else {
            if ( NativeCaller.IsAllow24FPS() )
                PlayerPrefs.SetInt(ISALLOW24FPS, 1);
            else
                PlayerPrefs.SetInt(ISALLOW24FPS, 0);
            return PlayerPrefs.GetInt(ISALLOW24FPS);
        }
    }

    /// <summary>
    /// The native update is called only after getDeviceInfo has built the cached device info;
    /// before that the call is skipped.
    /// </summary>
    public virtual void updateLimitedTracking() {
        if ( deviceInfo != null )
            NativeCaller.UpdateLimitedTracking();
    }

    /// <summary>
    /// Returns the cached DeviceInfo, or builds it once. The native JSON is fetched first, fields
    /// are seeded from PlayerPrefs with "UNKNOWN" as the default, Initialize then lays the native
    /// values over them (on Android only), and mobileId is derived last. Because the result is
    /// cached, later changes to prefs or native data are not seen by this instance.
    /// </summary>
    public virtual DeviceInfo getDeviceInfo()
    {
        if (null != deviceInfo)
        {
            return deviceInfo;
        }
        String leakContents = "UNKNOWN";

        // retrive device info from native par
        string deviceInfomation = NativeCaller.GetDeviceInfo();
        _Global.Log("pat deviceInfomation=" + deviceInfomation);
        deviceInfo = new DeviceInfo();
        deviceInfo.mac0 = PlayerPrefs.GetString(DEV_MAC0, leakContents);
        deviceInfo.macAll = PlayerPrefs.GetString(DEV_MAC_ALL, leakContents);
        deviceInfo.manufactor = PlayerPrefs.GetString(DEV_MANUFACTOR, leakContents);
        deviceInfo.model = PlayerPrefs.GetString(DEV_MODEL, leakContents);
        deviceInfo.IFA = PlayerPrefs.GetString(DEV_KOSIFA, leakContents);
        deviceInfo.IFV = PlayerPrefs.GetString(DEV_KOSIFV, leakContents);

        deviceInfo.osName = PlayerPrefs.GetString(DEV_OSNAME, leakContents);
        deviceInfo.osVersion = PlayerPrefs.GetString(DEV_OSVERSION, leakContents);
        deviceInfo.udid = PlayerPrefs.GetString(DEV_UDID, leakContents);
        deviceInfo.systemLanguage = PlayerPrefs.GetString(DEV_LANGUAGE, leakContents);
        // Maps the Chinese script tags from prefs to the game's codes: "zh-Hans" becomes "zs" and
        // "zh-Hant" becomes "zt". Any other value, including "UNKNOWN", is kept.
        if (deviceInfo.systemLanguage == "zh-Hans")
            deviceInfo.systemLanguage = "zs";
        else if (deviceInfo.systemLanguage == "zh-Hant")
            deviceInfo.systemLanguage = "zt";

        deviceInfo.carrierName = PlayerPrefs.GetString(DEV_CARRIER_NAME, leakContents);
        deviceInfo.MNC = PlayerPrefs.GetString(DEV_MNC, leakContents);
        deviceInfo.MCC = PlayerPrefs.GetString(DEV_MCC, leakContents);
        deviceInfo.OpenUDID = PlayerPrefs.GetString(DEV_OPENUDID, leakContents);
        deviceInfo.LimitAdTracking = PlayerPrefs.GetString(LIMITAD_TRACKING, leakContents);

        // Must follow the prefs seeding, because Initialize only replaces fields whose key is in
        // the native JSON. systemCountryCode has no prefs seed and stays null unless the JSON
        // supplies it.
        deviceInfo.Initialize(deviceInfomation);

        // 计算mobileId
        if (Application.platform == RuntimePlatform.Android)
        {
            // On Android the id is UnityNet.getMD5Hash of a fixed prefix followed by the native
            // unique id.
            deviceInfo.mobileId = UnityNet.getMD5Hash("<MOBILE_ID_SALT>" + NativeCaller.GetUniqueId());
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // On iPhone the first character of osVersion picks the source. At 7 or more, a server
            // id saved by SetServerMobileId is preferred, falling back to the hash of the prefix
            // plus mac0; lower versions always use that hash.
            int valStr = _Global.INT32(deviceInfo.osVersion.Substring(0, 1));
            if ( valStr >= 7 )
                deviceInfo.mobileId = PlayerPrefs.GetString(SERVER_MOBILEID, UnityNet.getMD5Hash("<MOBILE_ID_SALT>" + deviceInfo.mac0));
            else
                deviceInfo.mobileId = UnityNet.getMD5Hash("<MOBILE_ID_SALT>" + deviceInfo.mac0);
        }
        else
        {
            // Other platforms, including the editor, hash the prefix plus mac0, which stays
            // "UNKNOWN" unless prefs hold a value.
            deviceInfo.mobileId = UnityNet.getMD5Hash("<MOBILE_ID_SALT>" + deviceInfo.mac0);
        }
        return deviceInfo;
    }

    /// <summary>
    /// Looks up the locale entry for the numeric gameLanguage and returns its fileName, which
    /// becomes the string file suffix, as in "s_" plus that name.
    /// </summary>
    public virtual String getGameLanguageAb()
    {
        return LocaleUtil.getInstance().getLang(gameLanguage).fileName;
    }

    /// <summary>
    /// Restores saved state into memory and prepares the cache directory. It must run before the
    /// loaders, which build paths from applicationTxtDir, worldId, gameTheme and gameLanguageAb.
    /// The steps run in a fixed order: prefs are read, a saved language may be dropped on a version
    /// change, the language is resolved, the directory is chosen and created, and the
    /// version-change wipe runs last.
    /// </summary>
    public virtual void init()
    {
        _Global.Log(" Unity iphone udid:" + iPhoneSettings.uniqueIdentifier + " System udid:" + SystemInfo.deviceUniqueIdentifier);
        // Missing keys fall back to the city scene level and the maximum gesture scale.
        scenceLevel = PlayerPrefs.GetInt(SCENCE_LEVEL_KEY, GameMain.CITY_SCENCE_LEVEL);
        cityScale = PlayerPrefs.GetFloat(CITY_SCALE, GestureController.MAX_SCALE_FACTOR);
        fieldScale = PlayerPrefs.GetFloat(FIELD_SCALE, GestureController.MAX_SCALE_FACTOR);

        pushNotification = PlayerPrefs.GetInt(PUSH_NOTIFICATION, 1);

        dataVersion = PlayerPrefs.GetString(DATAVERSION, defaultDataVersion);

        // GetInt without a default returns 0 for a missing key, so a fresh install has uid and
        // worldId 0 until setTvuid and setWorldid run.
        uid = PlayerPrefs.GetInt(TVUID);

        worldId = PlayerPrefs.GetInt(WORLDID);


        privetorId = PlayerPrefs.GetString(PRIVETOR_ID);

        naid = PlayerPrefs.GetString(NAID);

        accessToken = PlayerPrefs.GetString(ACCESS_TOKEN);

        email = PlayerPrefs.GetString(EMAIL);

        gc_playerId = PlayerPrefs.GetString(GAMECENTER_PLAYERID, String.Empty);
        gc_alias = PlayerPrefs.GetString(GAMECENTER_ALIAS, String.Empty);

        gc_playerId_binded = PlayerPrefs.GetString(GAMECENTER_PLAYERID_BINDED, String.Empty);
        gc_alias_binded = PlayerPrefs.GetString(GAMECENTER_ALIAS_BINDED, String.Empty);


        loginTime = PlayerPrefs.GetString(LOGIN_TIME, "0");


        loginCnt = PlayerPrefs.GetInt(LOGIN_CNT, 0);

        sessionCnt = PlayerPrefs.GetInt(SESSION_COUNT, 0);
        shareCnt = PlayerPrefs.GetInt(SHARE_COUNT, 0);
        lastShareInWhichSessions = PlayerPrefs.GetInt(LASTSHARE_INWHICHSESSIONS, 0);
        last2ShareInWhichSessions = PlayerPrefs.GetInt(LAST2SHARE_INWHICHSESSIONS, 0);
        last3ShareInWhichSessions = PlayerPrefs.GetInt(LAST3SHARE_INWHICHSESSIONS, 0);
        lastPopupShareSession = PlayerPrefs.GetInt(LASTPOPUPSHARESESSION, 0);
        popupShareMenuInterval = PlayerPrefs.GetInt(POPUPSHAREMENUINTERVAL, 0);

        lastPopBeginnerOfferTime = PlayerPrefs.GetString(LAST_POPBEGINNER_TIME, "0");

        ignoreUsers = PlayerPrefs.GetString(IGNORE_USERS, "{}");

        fteEndTime = PlayerPrefs.GetString(FTEEND_TIME, "0");

        lastPrivetorIdTime = PlayerPrefs.GetString(LASTKABAMID_TIME, "0");

        gameTheme = PlayerPrefs.GetInt(GAME_THEME, 1);

        // When the client version changed on a mobile platform and the saved device language is
        // Chinese, the saved game language is deleted so that the block below derives it again
        // from the device.
        if (PlayerPrefs.HasKey(CLIENT_VERSION_KEY) && PlayerPrefs.GetString(CLIENT_VERSION_KEY) != BuildSetting.CLIENT_VERSION)
        {
            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
            {
                // en and cn language combine, delete the gamelanguage 20131126
                if (PlayerPrefs.GetString(DEV_LANGUAGE) == "zh-Hans" || PlayerPrefs.GetString(DEV_LANGUAGE) == "zh-Hant")
                    PlayerPrefs.DeleteKey(LANGUAGE);
            }
        }
        // language 
        if (PlayerPrefs.HasKey(LANGUAGE))
        {
            gameLanguage = PlayerPrefs.GetInt(LANGUAGE, LocaleUtil.defaultID);
            _Global.Log("game language:" + gameLanguage);
        }
        else
        {
            // With no saved language, the device info is built and cached, and its language is
            // mapped to a locale id, adding the country code only on Android. The result is saved,
            // so later starts take the saved-language branch.
            getDeviceInfo();
            _Global.Log("system language:" + deviceInfo.systemLanguage);
            if (Application.platform == RuntimePlatform.Android)
                gameLanguage = LocaleUtil.getInstance().getLangIdByFN(deviceInfo.systemLanguage, deviceInfo.systemCountryCode);
            else
                gameLanguage = LocaleUtil.getInstance().getLangIdByFN(deviceInfo.systemLanguage);
            setGameLanguage(gameLanguage);
        }
        // gameLanguageAb is set only here, so a later setGameLanguage changes the numeric language
        // but not the string file suffix until init runs again.
        gameLanguageAb = getGameLanguageAb();

        // Mobile players keep text files in the temporary cache path; other platforms use a "txt"
        // folder under the persistent data path. The folder is created when absent so that later
        // writes have a parent.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            applicationTxtDir = Application.temporaryCachePath;
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            applicationTxtDir = Application.temporaryCachePath;
        }
        else
        {
            applicationTxtDir = Application.persistentDataPath + "/" + "txt";
        }

        DirectoryInfo pathLength = new DirectoryInfo(applicationTxtDir);
        if (pathLength.Exists == false)
            pathLength.Create();

        // On mobile, a stored version that differs from the build's triggers a reset. The OTA flag
        // is cleared and every top-level file ending in FILE_SUFFIX is deleted; subfolders such as
        // the theme string folders are not searched. Then the version is saved, both scales return
        // to the maximum, the data version returns to "1" and GDSMgr clears its prefs. With no
        // stored version, the current one is simply saved.
        if (PlayerPrefs.HasKey(CLIENT_VERSION_KEY))
        {
            string clientVersion = PlayerPrefs.GetString(CLIENT_VERSION_KEY);
            if (clientVersion != BuildSetting.CLIENT_VERSION)
            {
                if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    setOtaHasDownloaded(false);

                   var fileInfo = new DirectoryInfo(applicationTxtDir).GetFiles();
                   for ( int i = 0; i < fileInfo.Length; i++) {
                       if (fileInfo[i].Name.EndsWith(FILE_SUFFIX)) {
                           fileInfo[i].Delete();
                       }
                   }
                   PlayerPrefs.SetString(CLIENT_VERSION_KEY, BuildSetting.CLIENT_VERSION);
                   PlayerPrefs.SetFloat(CITY_SCALE, GestureController.MAX_SCALE_FACTOR);
                   PlayerPrefs.SetFloat(FIELD_SCALE, GestureController.MAX_SCALE_FACTOR);
                   // Re-read so the in-memory scales match the reset values; they were loaded from
                   // the old prefs at the top of init.
                   cityScale = PlayerPrefs.GetFloat(CITY_SCALE, GestureController.MAX_SCALE_FACTOR);
                   fieldScale = PlayerPrefs.GetFloat(FIELD_SCALE, GestureController.MAX_SCALE_FACTOR);
                   PlayerPrefs.SetString(DATAVERSION, "1");
                   GDSMgr.instance().ClearPlayerPrefs_GDS();
                }
            }
        }
        else
        {
            PlayerPrefs.SetString(CLIENT_VERSION_KEY, BuildSetting.CLIENT_VERSION);
        }
    }

    /// <summary>
    /// Blanks the saved identity strings and the four game center values, resets the data version
    /// and uid, and clears GDSMgr prefs. It then reruns init so the in-memory fields pick up the
    /// cleared values. worldId, the access token and the other settings are kept.
    /// </summary>
    public virtual void clearClientUserData()
    {
        for (int index = 0, length = (new String[] { NAID, PRIVETOR_ID, EMAIL,
                    GAMECENTER_PLAYERID, GAMECENTER_ALIAS,
					GAMECENTER_PLAYERID_BINDED, GAMECENTER_ALIAS_BINDED }).Length; index < length; index++)
        {
            PlayerPrefs.SetString((new String[] { NAID, PRIVETOR_ID, EMAIL, GAMECENTER_PLAYERID, GAMECENTER_ALIAS, GAMECENTER_PLAYERID_BINDED, GAMECENTER_ALIAS_BINDED })[index], string.Empty);
        }
        PlayerPrefs.SetString(DATAVERSION, "1");
        PlayerPrefs.SetInt(TVUID, 0);
        GDSMgr.instance().ClearPlayerPrefs_GDS();
        init();
    }

    /// <summary>
    /// Erases all PlayerPrefs, recreates the cache directory empty, then asks the native side to
    /// restart the other levels. Any failure is logged and rethrown, so the become fields below are
    /// reset only when every step succeeded. Other in-memory fields keep their values.
    /// </summary>
    public virtual void clear()
    {

        PlayerPrefs.DeleteAll();

        try
        {
            System.IO.Directory.Delete(applicationTxtDir, true);
            System.IO.Directory.CreateDirectory(applicationTxtDir);
            NativeCaller.DoRestartOtherLevels();
        }
        catch (Exception)
        {
            _Global.Log(" Clear error ");
            throw;
        }

        become_user_id = String.Empty;
        become_password = String.Empty;
    }

    /// <summary>
    /// dataVersion follows the data held in memory. lastLoadDataVersion follows the last data seen,
    /// including downloads passed to setData without loading them. The two string versions are
    /// always set together.
    /// </summary>
    public virtual string getDataVersion()
    {
        return dataVersion;
    }

    public virtual string getStringVersion()
    {
        return strVersion;
    }

    public virtual string getLastLoadDataVersion()
    {
        return lastLoadDataVersion;
    }

    public virtual string getLastLoadStrVersion()
    {
        return lastLoadStrVersion;
    }

    /// <summary>
    /// Reads the world's cached data file, e.g. ".../d_12.txt" for worldId 12. It falls back to the
    /// bundled data asset when that file is missing, cannot be read or does not parse; a parse
    /// failure of the bundled asset itself is not caught. The result replaces gameData, sets both
    /// data versions from its "version" entry and marks the data as loaded in Flags.
    /// </summary>
    public virtual void loadDataFromLocal()
    {
        TextAsset assets = null;
        string dataString = null;
        string jsonStr = null;
        bool jsonFromDisk = false;
        HashObject JsonData = null;

        string filePath = applicationTxtDir + "/" + DATA_FILE_NAME + "_" + worldId + FILE_SUFFIX;
        FileInfo dataFile = new FileInfo(filePath);
        // before and after only time the bundled-asset branch for the log.
        DateTime before,after;
        before = new DateTime();
        after= new DateTime();
        if (dataFile.Exists == false)
        {
            before = DateTime.Now;
            assets = TextureMgr.instance().LoadText(DATA_FILE_NAME, TextureType.DATA);
            after = DateTime.Now;
            _Global.Log ("$$$$$ Data readfile : "+(after-before).TotalMilliseconds);
            dataString = assets.text;
            jsonFromDisk = false;
        }
        else
        {
            try
            {
                // Asks for exactly the length FileInfo reports; readFromFile decodes only the
                // bytes actually read.
                jsonStr = readFromFile(filePath, (int)dataFile.Length);
                jsonFromDisk = true;
            }
            catch (Exception)
            {
                assets = TextureMgr.instance().LoadText(DATA_FILE_NAME, TextureType.DATA);
                dataString = assets.text;
                jsonFromDisk = false;
            }
        }

        if (jsonFromDisk)
        {
            try
            {
                JsonData = new JSONParse().Parse(jsonStr);
            }
            catch (Exception)
            {
                // 缓存出错，读取包里的txt
                assets = TextureMgr.instance().LoadText(DATA_FILE_NAME, TextureType.DATA);
                dataString = assets.text;
                JsonData = new JSONParse().Parse(dataString);
            }
        	
        }
        else
        {
            before = DateTime.Now;
            JsonData = new JSONParse().Parse(dataString);
            after = DateTime.Now;
            _Global.Log ("$$$$$ Data JSONParse : "+(after-before).TotalMilliseconds);
        }
        
        gameData = JsonData["data"];
        dataVersion = lastLoadDataVersion = JsonData["version"].Value as string;
        Flags.instance().GM_DATA_LOADED = true;

    }

    /// <summary>
    /// Builds the cached path from the theme folder and the language suffix: gameTheme 1 with
    /// suffix "s_fr" gives ".../1/s_fr.txt". If that file is absent or fails to load, the bundled
    /// asset for the language is used, or the English one when that asset is missing. The table's
    /// "config" entry is then parsed as JSON, and its "version" sets both string versions.
    /// </summary>
    public virtual void loadStringsFromLocal()
    {
        string suffix = STRING_FILE_NAME + "_" + gameLanguageAb;
        string defaultSuffix = STRING_FILE_NAME + "_en"; //  if suffix file doesn't exist , will load from en
        String filePath = applicationTxtDir + "/" + gameTheme + "/" + suffix + FILE_SUFFIX;

        TextAsset assets = null;
        FileInfo file = new FileInfo(filePath);
        if (file.Exists == false)
        {
            assets = TextureMgr.instance().LoadText(suffix, TextureType.DATA);
            if (assets == null)
                assets = TextureMgr.instance().LoadText(defaultSuffix, TextureType.DATA);
            arString.Init(assets.bytes);
        }
        else
        {
            try
            {
                arString.Init(file);
            }
            catch (Exception)
            {
                assets = TextureMgr.instance().LoadText(suffix, TextureType.DATA);
                if (assets == null)
                    assets = TextureMgr.instance().LoadText(defaultSuffix, TextureType.DATA);
                arString.Init(assets.bytes);
            }
        }

        JSONParse jParse = new JSONParse();
        string arConfigString = arString["config"];

        HashObject configObj = jParse.Parse(arConfigString);
        lastLoadStrVersion = strVersion = configObj["version"].Value as string;
    }

    /// <summary>
    /// Writes the bytes to path/fileName plus FILE_SUFFIX, creating the folder if needed and
    /// overwriting any existing file. On any error the partly written file is deleted and false is
    /// returned; the stream is closed either way.
    /// </summary>
    public virtual bool writeToFile(byte[] result, string fileName, string path)
    {
        bool returnVal = false;
        FileStream fileStream = null;
        String filePath = path + "/" + fileName + FILE_SUFFIX;

        try
        {
            DirectoryInfo dirInfo = new DirectoryInfo(path);
            if (dirInfo.Exists == false) dirInfo.Create();
            fileStream = new FileStream(filePath, FileMode.Create);
            fileStream.Write(result, 0, result.Length);
            returnVal = true;
        }
        catch (Exception)
        {
            FileInfo file = new FileInfo(filePath);
            if (file.Exists == true) file.Delete();
        }
        finally
        {
            if (fileStream != null) fileStream.Close();
        }

        return returnVal;
    }

    /// <summary>
    /// Opens fileName and does a single Read of at most needLen bytes, decoding only the count it
    /// returns as UTF-8. Errors reach the caller after the stream is closed, which is what lets
    /// loadDataFromLocal fall back to the bundled asset.
    /// </summary>
    public virtual string readFromFile(string fileName, int needLen)
    {
        string dataString = String.Empty;

        byte[] data = new byte[needLen];

        FileStream fileStream = null;
        try
        {
            fileStream = new FileStream(fileName, FileMode.Open);
            int len = fileStream.Read(data, 0, needLen);

            dataString = Encoding.UTF8.GetString(data, 0, len);
        }
        catch (Exception e)
        {
            throw e;
        }
        finally
        {
            if (fileStream != null) fileStream.Close();
        }

        return dataString;
    }

    /// <summary>
    /// Accepts downloaded game data. texts must parse with "ok" true, or null is returned before
    /// anything changes. load2RAM counts as true when it is the bool true or any non-null non-bool
    /// object, and only then are gameData and dataVersion replaced. lastLoadDataVersion is always
    /// updated. The restart flag is raised only when bReload is set and the payload asks for a
    /// restart, and the raw bytes are cached as this world's data file.
    /// </summary>
    public virtual object setData(byte[] bytes, String texts, object load2RAM, bool bReload)
    {
        HashObject JsonData = new JSONParse().Parse(texts);
        if (!(bool)JsonData["ok"].Value) return null;

        if (load2RAM is bool ? (bool)load2RAM : load2RAM != null)
        {
            gameData = JsonData["data"];
            dataVersion = JsonData["version"].Value as string;
        }

        lastLoadDataVersion = JsonData["version"].Value as string;
        bool restartGame = false;

        if (JsonData["restartGame"] != null)
            restartGame = (bool)JsonData["restartGame"].Value;

        if (bReload)
        {
            if (restartGame == true)
                Flags.instance().SetRestartGameFlag(Flags.Data_RestartGame_Offset);

        }

        _Global.Log("Set Data RestartGame:" + restartGame);
        // The cache flag in Flags is set only when the write succeeded.
        if (writeToFile(bytes, DATA_FILE_NAME + "_" + worldId, applicationTxtDir))
            Flags.instance().SetValue(DATA_FILE_NAME, true);

        return JsonData;
    }

    /// <summary>
    /// Accepts a downloaded string table. The bytes are parsed into a new table, whose "config"
    /// entry must have "ok" true. Only then is the live table swapped, both string versions set, a
    /// restart requested when bReload is set and the config asks for it, and the bytes cached under
    /// the current theme and language. object.Equals makes a non-bool "ok" or "restartGame" count
    /// as false. The method returns null on every path.
    /// </summary>
    public virtual HashObject setStrings(byte[] bytes, String texts, bool load2RAM, bool bReload)
    {
        KBNString newString = new KBNString();
        newString.Init(bytes);
        string config = newString["config"];

        HashObject JsonData = new JSONParse().Parse(config);

        if (object.Equals(JsonData["ok"].Value, true))
        {
            lastLoadStrVersion = strVersion = JsonData["version"].Value as string;
            arString = newString;

            if (JsonData["restartGame"] != null && object.Equals(JsonData["restartGame"].Value, true))
            {
                if (bReload)
                    Flags.instance().SetRestartGameFlag(Flags.String_RestartGame_Offset);
            }

            if (writeToFile(bytes, STRING_FILE_NAME + "_" + gameLanguageAb, applicationTxtDir + "/" + gameTheme))
                Flags.instance().SetValue(STRING_FILE_NAME + "_" + gameLanguageAb, true);
        }
        return null;
    }

    /// <summary>
    /// Gives the native side the full paths of the current string file, this world's data file and
    /// the cache files of three other tables.
    /// </summary>
    public virtual void PermanentGDS_StrCachehFiles()
    {
        NativeCaller.PermanentCacheFiles(instance().getFullStrFilePath());
        NativeCaller.PermanentCacheFiles(instance().getFullDataFilePath());
        NativeCaller.PermanentCacheFiles(GDS_Building.instance().getFullFilePath());
        NativeCaller.PermanentCacheFiles(GDS_Troop.instance().getFullFilePath());
        NativeCaller.PermanentCacheFiles(GearGDS.instance().getFullFilePath());
    }

    public virtual void PermanentCacheFile(string filePath)
    {
        NativeCaller.PermanentCacheFiles(filePath);
    }

    /// <summary>
    /// Appends one line of UTF-8 text to the error log in the cache directory. Null or empty
    /// messages are ignored, and once the file holds ERROR_LOG_MAX_SIZE bytes new messages are
    /// dropped. The size check comes before the append, so the file can end up larger by the last
    /// message. Write errors are swallowed.
    /// </summary>
    public virtual void saveErrorLog(String e)
    {
        if (string.IsNullOrEmpty(e) || e.Length <= 0)
            return;
        String filePath = applicationTxtDir + "/" + ERROR_LOG_FILE_NAME;

        FileInfo file = new FileInfo(filePath);
        if (file.Exists && file.Length >= ERROR_LOG_MAX_SIZE)
        {
            return;
        }
        FileStream fileStream = null;
        try
        {
            fileStream = new FileStream(filePath, FileMode.Append);


            Byte[] data = Encoding.UTF8.GetBytes(e + "\n");
            fileStream.Write(data, 0, data.Length);
            return;
        }
        catch (Exception)
        {
            return;
        }
        finally
        {
            if (fileStream != null) fileStream.Close();
        }
    }

    /// <summary>
    /// Returns the whole log as text, or null when the file is missing or empty.
    /// </summary>
    public virtual string getErrorLog()
    {

        String filePath = applicationTxtDir + "/" + ERROR_LOG_FILE_NAME;

        FileInfo file = new FileInfo(filePath);
        if (file.Exists && file.Length > 0)
        {
            string dataString = readFromFile(filePath, (int)file.Length);

            return dataString;
        }
        return null;
    }

    /// <summary>
    /// FileInfo.Delete does nothing when the file is absent, so this can run whether or not a log
    /// was ever written.
    /// </summary>
    public virtual void delErroLog()
    {
        String filePath = applicationTxtDir + "/" + ERROR_LOG_FILE_NAME;

        FileInfo file = new FileInfo(filePath);
        file.Delete();
    }

    /// <summary>
    /// Same path that loadDataFromLocal reads and setData writes, so a worldId change points to a
    /// different cache file.
    /// </summary>
    public virtual string getFullDataFilePath()
    {
        return applicationTxtDir + "/" + DATA_FILE_NAME + "_" + worldId + FILE_SUFFIX;
    }

    /// <summary>
    /// Same path that loadStringsFromLocal reads and setStrings writes; it follows gameTheme and
    /// the gameLanguageAb set in init.
    /// </summary>
    public virtual string getFullStrFilePath()
    {
        return (applicationTxtDir + "/" + gameTheme + "/" + STRING_FILE_NAME + "_" + gameLanguageAb + FILE_SUFFIX);
    }

    public virtual int getMobileLoadBI()
    {
        return PlayerPrefs.GetInt(LOADING_MOBILE_BI, 0);
    }

    public virtual void setMobileLoadBI(int bi)
    {
        PlayerPrefs.SetInt(LOADING_MOBILE_BI, bi);
    }

    /// <summary>
    /// The key combines user and world: uid 5 and worldId 12 give "U_5_W_12_BI", so each account
    /// and world keeps its own value.
    /// </summary>
    public virtual int getUserLoadBI()
    {
        return PlayerPrefs.GetInt("U_" + uid + "_W_" + worldId + "_BI", 0);
    }

    public virtual void setUserLoadBI(int bi)
    {
        PlayerPrefs.SetInt("U_" + uid + "_W_" + worldId + "_BI", bi);
    }

    /// <summary>
    /// Stored as 1 or 0; init clears it when the client version changes.
    /// </summary>
    public virtual bool otaHasDownloaded()
    {
        return PlayerPrefs.GetInt("OTA_DONE", 0) != 0;
    }

    public virtual void setOtaHasDownloaded(bool b)
    {
        PlayerPrefs.SetInt("OTA_DONE", (b ? 1 : 0));
    }

    /// <summary>
    /// The flag is stored with the client version in front: under version "3.1", a stored "3.1_2"
    /// returns "2". A value saved by another version, or no value, returns an empty string, so the
    /// answer starts over with each new client version.
    /// </summary>
    public virtual string getRaterFlag()
    {
        string rater = PlayerPrefs.GetString(RATER_FLAG, String.Empty);
        return rater.StartsWith(BuildSetting.CLIENT_VERSION + "_") ? rater.Substring((BuildSetting.CLIENT_VERSION + "_").Length) : String.Empty;
    }

    public virtual void setRaterFlag(string flag)
    {
        PlayerPrefs.SetString(RATER_FLAG, BuildSetting.CLIENT_VERSION + "_" + flag);
    }

    public virtual int tvuid()
    {
        return uid;
    }

    public virtual int worldid()
    {
        return worldId;
    }

    //私有变量
    private string CLIENT_PUBLIC_KEY;
    private string strVersion;
    private string dataVersion;
    private string lastLoadStrVersion;
    private string lastLoadDataVersion;
    /// <summary>
    /// Cache directory chosen in init. Every file path in this class starts here, so it is null
    /// until init has run.
    /// </summary>
    private string applicationTxtDir;
    /// <summary>
    /// The "data" object of the current game data; null until a load fills it.
    /// </summary>
    private HashObject gameData;
    private int uid;
    private int worldId;
    private int scenceLevel;
    private float cityScale;
    private float fieldScale;
    private int pushNotification;
    private String naid;
    private String privetorId;
    private String become_user_id;
    private String become_password;
    private String accessToken;
    private String email;
    private int gameLanguage;
    private String gameLanguageAb;
    private string loginTime;
    private string fteEndTime;
    private string lastPrivetorIdTime;
    private int loginCnt;
    private int sessionCnt;

    private int shareCnt;
    private int lastShareInWhichSessions;
    private int last2ShareInWhichSessions;
    private int last3ShareInWhichSessions;
    private int lastPopupShareSession;
    private int popupShareMenuInterval;
    private bool isOpenX;
    private String privetorGamesLink;
    private String lastPopBeginnerOfferTime;
    private String ignoreUsers;
    private int gameTheme;
    /// <summary>
    /// Static, so the loaded table outlives free and serves the static string lookups.
    /// </summary>
    private static KBNString arString = new KBNString();

    ///////////////GameCenter//////////////////////
    private static string GAMECENTER_PLAYERID = "gamecenter_playerid";
    private static string GAMECENTER_ALIAS = "gamecenter_alias";
    private static string GAMECENTER_PLAYERID_BINDED = "gamecenter_playerid_binded";
    private static string GAMECENTER_ALIAS_BINDED = "gamecenter_alias_binded";
    /// <summary>
    /// Key for a server-issued mobile id, used on iPhone when the first character of osVersion is 7
    /// or more.
    /// </summary>
    private static string SERVER_MOBILEID = "server_mobileId";

    // Server和Client上，都可以存的东西
    String gc_playerId_binded;
    String gc_alias_binded;

    // 只存Client
    String gc_playerId;
    String gc_alias;

    public virtual int getGameTheme()
    {
        return gameTheme;
    }

    /// <summary>
    /// Updates memory and prefs but not the loaded strings; the string path moves to the new theme
    /// folder only on the next load or download. The return value is always 0.
    /// </summary>
    public virtual int setGameTheme(int theme)
    {
        gameTheme = theme;
        PlayerPrefs.SetInt(GAME_THEME, theme);
        return 0;
    }

    public virtual int scencelevel()
    {
        return scenceLevel;
    }

    public virtual bool getPushNotification()
    {
        return (pushNotification == 1);
    }

    public virtual String getEmail()
    {
        return email;
    }

    /// <summary>
    /// privetorId is kept as a string and converted through _Global.INT64 on each read.
    /// </summary>
    public virtual long getPrivetorId()
    {
        return _Global.INT64(privetorId);
    }

    public virtual String getNaid()
    {
        return naid;
    }

    public virtual String getAccessToken()
    {
        return accessToken;
    }

    public virtual void setTvuid(int id)
    {
        uid = id;
        PlayerPrefs.SetInt(TVUID, id);
    }

    public virtual void setWorldid(int id)
    {
        worldId = id;
        PlayerPrefs.SetInt(WORLDID, id);
    }

    public virtual void saveCityId(int id)
    {
        PlayerPrefs.SetInt(CITYID, id);
    }

    /// <summary>
    /// The city id lives only in PlayerPrefs; a missing key reads as 0.
    /// </summary>
    public virtual int getCityId()
    {
        return PlayerPrefs.GetInt(CITYID);
    }

    public virtual void setScenceLevel(int newLv)
    {
        scenceLevel = newLv;
        PlayerPrefs.SetInt(SCENCE_LEVEL_KEY, newLv);
    }

    public virtual void setCityScale(float scale)
    {
        cityScale = scale;
        PlayerPrefs.SetFloat(CITY_SCALE, cityScale);
    }

    public virtual float getCityScale()
    {
        return cityScale;
    }

    public virtual void setFieldScale(float scale)
    {
        fieldScale = scale;
        PlayerPrefs.SetFloat(FIELD_SCALE, fieldScale);
    }

    public virtual float getFieldScale()
    {
        return fieldScale;
    }

    /// <summary>
    /// Changes the level for this run only; init restores the last saved value on the next start.
    /// </summary>
    public virtual void setScenceLevelWithOutSave(int scence)
    {
        scenceLevel = scence;
    }

    /// <summary>
    /// Stored as 1 or 0. init defaults to 1, so notifications read as on until turned off.
    /// </summary>
    public virtual void setPushNotification(bool push)
    {
        if (push) pushNotification = 1;
        else pushNotification = 0;
        PlayerPrefs.SetInt(PUSH_NOTIFICATION, pushNotification);
    }

    /**
     * 设置Naid
     *
     *
     */
    public virtual void setNaid(String id)
    {
        naid = id;
        PlayerPrefs.SetString(NAID, naid);
    }

    /**
     * 设置KabamID
     *
     *
     */
    public virtual void setPrivetorId(long id)
    {
        // Stored as the decimal text of id, e.g. 42 becomes "42", and saved before
        // UnityNet.InitPlayerPrefs is called.
        privetorId = String.Empty + id;
        PlayerPrefs.SetString(PRIVETOR_ID, privetorId);
        UnityNet.InitPlayerPrefs();
    }

    /**
     * 设置AccessToken
     *
     */
    public virtual void setAccessToken(String token)
    {
        accessToken = token;
        PlayerPrefs.SetString(ACCESS_TOKEN, accessToken);
    }

    /**
     * 设置用户邮箱
     *
     */
    public virtual void setEmail(String userEmail)
    {
        email = userEmail;
        PlayerPrefs.SetString(EMAIL, email);
    }

    /**
     * 设置gameLanguage
     *
     *
     */
    public virtual void setGameLanguage(int lang)
    {
        // Does not refresh gameLanguageAb, so string file paths keep the old suffix until init
        // runs again.
        gameLanguage = lang;
        PlayerPrefs.SetInt(LANGUAGE, gameLanguage);
    }

    /**
     * 获取gameLanguage
     *
     * @return
     */
    public virtual int getGameLanguage()
    {
        return gameLanguage;
    }
    /**
     * 最后一次登陆时间
     *
     * @param time
     */

    public virtual void setLoginTime(long time)
    {
        // Times are kept as decimal strings and read back through _Global.parseTime; before any
        // set, the value is the "0" default from init.
        loginTime = (String.Empty) + time;
        PlayerPrefs.SetString(LOGIN_TIME, loginTime);
    }

    public virtual long getLoginTime()
    {
        return (long)_Global.parseTime(loginTime);
    }

    public virtual void setBeginnerOfferPopTime(long time)
    {
        lastPopBeginnerOfferTime = (String.Empty) + time;
        PlayerPrefs.SetString(LAST_POPBEGINNER_TIME, lastPopBeginnerOfferTime);
    }

    /// <summary>
    /// Read through _Global.INT64 rather than parseTime, unlike the other time getters.
    /// </summary>
    public virtual long getBeginnerOfferPopTime()
    {
        return _Global.INT64(lastPopBeginnerOfferTime);
    }

    /// <summary>
    /// Stored exactly as given; init defaults it to "{}".
    /// </summary>
    public virtual void setIgnoreUsers(String users)
    {
        ignoreUsers = users;
        PlayerPrefs.SetString(IGNORE_USERS, ignoreUsers);
    }

    public virtual String getIgnoreUsers()
    {
        return ignoreUsers;
    }

    /**
     * 设置新手引导结束时间
     *
     * @param time
     */
    public virtual void setFteEndTime(long time)
    {
        fteEndTime = (String.Empty) + time;
        PlayerPrefs.SetString(FTEEND_TIME, fteEndTime);
    }

    public virtual long getFteEndTime()
    {
        return (long)_Global.parseTime(fteEndTime);
    }

    /**
     * 设置最后一次切换账号时间
     *
     * @param time
     */
    public virtual void setLastPrivetorIdTime(long time)
    {
        lastPrivetorIdTime = (String.Empty) + time;
        PlayerPrefs.SetString(LASTKABAMID_TIME, lastPrivetorIdTime);
    }

    public virtual long getLastPrivetorIdTime()
    {
        return (long)_Global.parseTime(lastPrivetorIdTime);
    }

    /**
     * 设置总登陆次数
     *
     * @param cnt
     */

    public virtual int getLoginCnt()
    {
        return loginCnt;
    }

    public virtual void setLoginCnt(int cnt)
    {
        loginCnt = cnt;
        PlayerPrefs.SetInt(LOGIN_CNT, loginCnt);
    }

    public virtual int getSessionCnt()
    {
        return sessionCnt;
    }

    public virtual int setSessionCnt(int cnt)
    {
        sessionCnt = cnt;
        PlayerPrefs.SetInt(SESSION_COUNT, sessionCnt);
        return 0;
    }

    public virtual int setShareCnt(int cnt)
    {
        shareCnt = cnt;
        PlayerPrefs.SetInt(SHARE_COUNT, shareCnt);
        return 0;
    }

    public virtual int getShareCnt()
    {
        return shareCnt;
    }

    public virtual int setLastShareSessions(int session)
    {
        lastShareInWhichSessions = session;
        PlayerPrefs.SetInt(LASTSHARE_INWHICHSESSIONS, lastShareInWhichSessions);
        return 0;
    }

    public virtual int getLastShareSessions()
    {
        return lastShareInWhichSessions;
    }

    public virtual int setLast2ShareSessions(int session)
    {
        last2ShareInWhichSessions = session;
        PlayerPrefs.SetInt(LAST2SHARE_INWHICHSESSIONS, last2ShareInWhichSessions);
        return 0;
    }

    public virtual int getLast2ShareSessions()
    {
        return last2ShareInWhichSessions;
    }

    public virtual int setLast3ShareSessions(int session)
    {
        last3ShareInWhichSessions = session;
        PlayerPrefs.SetInt(LAST3SHARE_INWHICHSESSIONS, last3ShareInWhichSessions);
        return 0;
    }

    public virtual int getLast3ShareSessions()
    {
        return last3ShareInWhichSessions;
    }

    public virtual int setLastPopupShareSession(int session)
    {
        lastPopupShareSession = session;
        PlayerPrefs.SetInt(LASTPOPUPSHARESESSION, lastPopupShareSession);
        return 0;
    }

    public virtual int getLastPopupShareSession()
    {
        return lastPopupShareSession;
    }

    public virtual int setPopupShareMenuInterval(int session)
    {
        popupShareMenuInterval = session;
        PlayerPrefs.SetInt(POPUPSHAREMENUINTERVAL, popupShareMenuInterval);
        return 0;
    }

    public virtual int getPopupShareMenuInterval()
    {
        return popupShareMenuInterval;
    }

    /// <summary>
    /// These gameData accessors index the loaded data by fixed keys, so loadDataFromLocal, or
    /// setData with load2RAM, must have run first.
    /// </summary>
    public virtual HashObject itemlist()
    {
        return gameData["itemlist"];
    }

    public virtual HashObject chestlist()
    {
        return gameData["chestlist"];
    }

    public virtual HashObject surveyTileType()
    {
        return gameData["canSurveyTileType"];
    }

    public virtual HashObject researchData()
    {
        return gameData["researchData"];
    }

    public virtual HashObject recipeData()
    {
        return gameData["recipeData"];
    }

    /// <summary>
    /// Scans the shared instance's recipe data in order and returns the first entry whose
    /// "recipeId" text equals recipeId, or null when none matches.
    /// </summary>
    public virtual HashObject getOneRecipe(string recipeId)
    {
        HashObject oneRecipe = null;

        foreach (HashObject recipe in _Global.GetObjectValues(instance().recipeData()))
        {
            oneRecipe = (recipe as HashObject);
            if (_Global.GetString(oneRecipe["recipeId"]) == recipeId)
            {
                return oneRecipe;
            }
        }

        return null;
    }

    public static bool IsStringReady()
    {
        return arString.IsStringReady();
    }

    public virtual HashObject unitmight()
    {
        return gameData["unitmight"];
    }

    public virtual HashObject questlist()
    {
        return gameData["questlist"];
    }

    public virtual HashObject imageResourceData()
    {
        return gameData["imageResourceData"];
    }

    /**
     * 根据物品ID，返回对应图片名称，如果DataTxt中没有对应配置则找ResourceManager
     *
     * @param itemId
     * @return
     */
    public virtual String getImageName(int itemId)
    {
        // Looks up imageResourceData["i" + itemId][_Global.ap + "1"]; item 5 checks key "i5". A
        // missing level at any depth falls through to TextureMgr. An empty string is returned only
        // when TextureMgr has no instance.
        HashObject o = gameData["imageResourceData"];
        if (o != null)
        {
            // "i", so that iconMap['id'] not conflict with Array.prototype.id
            o = o["i" + itemId];
            if (o != null)
            {
                o = o[_Global.ap + "1"];
                if (o != null)
                {
                    return o.Value as String;
                }
            }
        }
        TextureMgr tempgameResource = TextureMgr.instance();
        if (tempgameResource == null)
            return string.Empty;
        else
            return tempgameResource.LoadTileNameOfItem(itemId);
    }

    public virtual HashObject artifactData()
    {
        return gameData[("artifactData")];
    }

    public virtual HashObject provinceNames()
    {
        return gameData[("provincenames")];
    }

    public virtual HashObject getGameData()
    {
        return gameData;
    }

    /**
     * 获取建筑条件
     * @return
     */
    public virtual HashObject buildCityReqs()
    {
        return gameData[("buildCityReqs")];
    }

    public virtual HashObject sharePopSetting()
    {
        return gameData["share"];
    }

    //GameCenter

    public virtual void SetGameCenterPlayerId_Binded(String playerId)
    {
        // The binded pair mirrors server data and is written by SaveServerDataForClient; the plain
        // pair below is kept only by the client. clearClientUserData blanks all four.
        this.gc_playerId_binded = playerId;
        PlayerPrefs.SetString(GAMECENTER_PLAYERID_BINDED, playerId);
    }

    public virtual String GetGameCenterPlayerId_Binded()
    {
        return this.gc_playerId_binded;
    }

    public virtual void SetGameCenterAlias_Binded(String alias)
    {
        this.gc_alias_binded = alias;
        PlayerPrefs.SetString(GAMECENTER_ALIAS_BINDED, alias);
    }

    public virtual String GetGameCenterAlias_Binded()
    {
        return this.gc_alias_binded;
    }

    public virtual void SetGameCenterPlayerId(String playerId)
    {
        this.gc_playerId = playerId;
        PlayerPrefs.SetString(GAMECENTER_PLAYERID, playerId);
    }

    public virtual String GetGameCenterPlayerId()
    {
        return this.gc_playerId;
    }

    public virtual void SetGameCenterAlias(String alias)
    {
        this.gc_alias = alias;
        PlayerPrefs.SetString(GAMECENTER_ALIAS, alias);
    }

    public virtual String GetGameCenterAlias()
    {
        return this.gc_alias;
    }

    /// <summary>
    /// Looks the quest id up as a string key in gameCenter.questAchievementIds. The id is returned
    /// as text only when it is positive; otherwise, or when either table is missing, an empty
    /// string is returned.
    /// </summary>
    public virtual String GetArchiveMentId(int questId)
    {
        HashObject gameCenter = gameData["gameCenter"];
        if (gameCenter != null && gameCenter["questAchievementIds"] != null)
        {
            int achievementId = _Global.INT32(gameCenter["questAchievementIds"][questId + "" ]);
            if ( achievementId > 0 )
                return achievementId + "";
        }
        return String.Empty;
    }

    /// <summary>
    /// Copies the server's clientData into local state. gcuid and gcunick are stored on every call.
    /// naid, mobileid, the account id and email are applied only when present, each through its
    /// setter so the value is saved as well.
    /// </summary>
    public virtual void SaveServerDataForClient(HashObject serverData)
    {
        String gc_playerId = serverData["clientData"]["gcuid"].Value as string;
        SetGameCenterPlayerId_Binded(gc_playerId);
        String gc_alias = serverData["clientData"]["gcunick"].Value as string;
        SetGameCenterAlias_Binded(gc_alias);
        if (null != serverData["clientData"]["naid"])
        {
            string naid = _Global.GetString(serverData["clientData"]["naid"]);
            setNaid(naid);
        }
        if (null != serverData["clientData"]["mobileid"])
        {
            SetServerMobileId(serverData["clientData"]["mobileid"].Value as string);
        }
        if (null != serverData["clientData"]["kabamid"])
        {
            // Setting the id also calls UnityNet.InitPlayerPrefs through setPrivetorId.
            setPrivetorId(_Global.INT64((serverData["clientData"]["kabamid"])));
        }
        if (null != serverData["clientData"]["email"])
        {
            setEmail(serverData["clientData"]["email"].Value as string);
        }
    }

    /// <summary>
    /// Acts only on iPhone with a non-empty osVersion whose first character is 7 or more. There the
    /// cached device info takes the server id at once and the id is saved, so getDeviceInfo prefers
    /// it on later starts. On every other platform or version the call does nothing.
    /// </summary>
    public virtual void SetServerMobileId(String serverMobileId)
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            DeviceInfo di = getDeviceInfo();
            if ( !string.IsNullOrEmpty(di.osVersion) ) {
                int versionInt = _Global.INT32(di.osVersion.Substring(0, 1));
                if ( versionInt >= 7 ) {
                    di.mobileId = serverMobileId;
                    PlayerPrefs.SetString(SERVER_MOBILEID, serverMobileId);
                }
            }
        }
    }

    /// <summary>
    /// Keeps memory and prefs in step for the data version: this method saves the in-memory value.
    /// SycDataVersionFromPlayerPrefs loads the saved value back, and getPlayerPrefs_DATAVERSION
    /// reads prefs without touching memory; both reads fall back to "1".
    /// </summary>
    public virtual void setPlayerPrefs_DATAVERSION()
    {
        PlayerPrefs.SetString(DATAVERSION, dataVersion);
    }


    public virtual void SycDataVersionFromPlayerPrefs()
    {
        dataVersion = PlayerPrefs.GetString(DATAVERSION, defaultDataVersion);

    }

    public virtual string getPlayerPrefs_DATAVERSION()
    {
        return PlayerPrefs.GetString(DATAVERSION, defaultDataVersion);
    }
}
