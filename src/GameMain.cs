using System;
using UnityEngine;
using System.Collections;
using KBN;
using Boo.Lang.Runtime;
using Boo.Lang;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;

[System.Serializable]
public class GameMain : KBN.GameMain
{
    /// <summary>
    /// These scene levels are the build indices passed to Application.LoadLevelAdditive and also
    /// index loadedLevel and loadingLevel, so each must stay below 6. onLevelLoaded and
    /// addScenceMsg switch on the literal values 2, 3 and 4, so changing a constant means changing
    /// those cases too.
    /// </summary>
    public const int CITY_SCENCE_LEVEL = 2;
    public const int FIELD_SCENCE_LEVEL = 3;
    public const int WORLD_SCENCE_LEVEL = 4;	
    /// <summary>
    /// Assigned in Awake and set back to null in restartGame just before scene 0 reloads;
    /// instance() returns null outside that window.
    /// </summary>
    static GameMain singleton;
    /// <summary>
    /// Static, so it keeps its value across the Application.LoadLevel(0) in restartGame; both
    /// restartGame and a resume set it false, and the pause handler reports it as 1 or 0 with the
    /// session time.
    /// </summary>
    static bool coldStart = true;
    
    #region Init Member Datas
    /// <summary>
    /// Seconds on the server clock as a double. It is overwritten from "restime" in serverTimeOk,
    /// getSeedOk and reqWarmStartOk, gains 1 per secondUpdate tick, and gains real elapsed seconds
    /// in onLevelLoaded and on resume; unixtime() truncates the fraction.
    /// </summary>
    static double gameTime;    // unixtime of game server
    /// <summary>
    /// Taken from the server "timekind" field in serverTimeOk and only handed out through
    /// getTimeKind.
    /// </summary>
    static string timeKind;

    /// <summary>
    /// The seed entry for the city being played. As read here, index 0 is the city id, 2 and 3 its
    /// map x and y, and 6 its order; getSeedOk and changeCity set it.
    /// </summary>
    HashObject currentcityinfo;
    /// <summary>
    /// Whole "seed" object from the getSeed reply. Nearly every query below indexes it without a
    /// null check, so those calls need getSeedOk to have run first.
    /// </summary>
    HashObject seed;
    string raterUrl;
    /// <summary>
    /// Signup's "rateActive" object; OnFTEComplete passes it to CheckAndOpenRaterAlert, which only
    /// tests it for null.
    /// </summary>
    HashObject m_RaterParams;
    /// <summary>
    /// Mostly a realtimeSinceStartup timestamp rather than an interval: getSeedOk and a pause store
    /// the current time, and onLevelLoaded and a resume subtract it to learn how many seconds
    /// gameTime must catch up.
    /// </summary>
    double deltaTime;
    /// <summary>
    /// True from Start until the first onLevelLoaded has done its one-time setup (loading screen
    /// teardown, MainChrom, timers), so later scene loads skip that block.
    /// </summary>
    bool comeFromLoading;    

    /// <summary>
    /// curCityId and curCityOrder are set together in getSeedOk and changeCity; curCityOrder is
    /// also the fallback answer of getCityOrderWithCityId.
    /// </summary>
    int curCityId;
    int curCityOrder;
    /// <summary>
    /// Only a cache of the last getCurCityCoor result.
    /// </summary>
    Vector2 curCityCoor;
    CityController cityController;
    FieldsController fieldController;
    MapController mapController;
    /// <summary>
    /// Zoom levels restored from Datas in init and written back by saveData when a controller
    /// reports a value above 0.
    /// </summary>
    float cityScaleFactor;
    float fieldScaleFactor;

    /// <summary>
    /// Music rotation state for SwitchMusicLogic: plays left for the current track, its name, and
    /// the track to swap to when those plays run out.
    /// </summary>
    int loopCntOfCurMusic;
    string curMusicName;
    string lastMusicName;
    /// <summary>
    /// Zero until the first setScenceLevel, so CurrentCamera returns null before any scene has
    /// loaded.
    /// </summary>
    int curScenceLevel;    
    /// <summary>
    /// Per-level flags: loadingLevel marks an additive load already started, loadedLevel one that
    /// has reported in through onLevelLoaded; loadLevel reads both so a level is loaded at most
    /// once.
    /// </summary>
    bool[] loadedLevel = new bool[6];
    bool[] loadingLevel = new bool[6];

    public ErrorMgr errorMgr;
    public FTEMgr fteMgr;

    public CloudMgr cloudMgr;
    public BirdMgr birdMgr;

    public bool rainEnable;
    public bool snowEnable = true;

    /// <summary>
    /// Set at the end of init(); onBuildingStart is ignored and pause saving is skipped until then.
    /// </summary>
    bool initOver = false;
    /// <summary>
    /// Set when MainChrom is first pushed and cleared by restartGame; resume handling runs its time
    /// catch-up and restart check only when this and initOver are both true.
    /// </summary>
    bool m_isPushedMainChrome = false;

    GameObject loadingCameraObj;
    Loading loading;
    public override int curSceneLev() { return curScenceLevel; }

    #region Thread
    /// <summary>
    /// Each field keeps the last worker thread started for that download so HandleLog can Join it
    /// before reporting an exception; a new download replaces the reference.
    /// </summary>
    System.Threading.Thread saveDataThread;
    System.Threading.Thread saveStrThread;
    System.Threading.Thread saveBuildingDataThread;
    System.Threading.Thread saveTroopDataThread;
    System.Threading.Thread saveGearDataThread;
    System.Threading.Thread saveGearSkillDataThread;
    System.Threading.Thread saveGearLevelUpDataThread;
    System.Threading.Thread saveGearSysUnlockDataThread;
    System.Threading.Thread saveGearItemChestListDataThread;
    #endregion

    /// <summary>
    /// Stays false until the first scene finishes loading; GameCenter_AuthSuccess returns early
    /// while it is false.
    /// </summary>
    bool bCanGCAuth = false;
    /// <summary>
    /// Set from whether a PrivetorId exists in init, then changed by AccountOk, AccountUpdate and
    /// LoginSucess; IsLogin returns it.
    /// </summary>
    bool bLogin = false;
    float timeForMap;
    public bool showLogin = false;
    /// <summary>
    /// Set at the end of afterSignup; the pause handler sends session time to the server only after
    /// that.
    /// </summary>
    bool signupOver = false;

    /// <summary>
    /// Running total of seconds spent paused; onLevelLoaded subtracts it from realtimeSinceStartup
    /// so the reported load time leaves out time in the background.
    /// </summary>
    long backgroundTime;
    /// <summary>
    /// Holds the session start timestamp while the app is active and is turned into the session
    /// length (in seconds) at pause time.
    /// </summary>
    long sessionTime;
    /// <summary>
    /// True when the user had not started the FTE at launch; cleared on the first resume and
    /// reported with each session time.
    /// </summary>
    bool isFirstSession;    

    /// <summary>
    /// Map centre used by mapController.search when the world scene loads in onLevelLoaded; set
    /// from the current city and by changeCity, OnFTEComplete, moveCityTo and gotoMap.
    /// </summary>
    int mapInitCenterX;
    int mapInitCenterY;

    /// <summary>
    /// Filled by GetTOS from the seed and read by OpenTOS, which pushes TOSMenu with TOSParam only
    /// when IsTOS is true.
    /// </summary>
    public bool IsTOS;
    public TOSMenu.TOSParam TOSParam;

    /// <summary>
    /// Rater settings filled from the seed by GetRater; isRaterOpen is consumed and cleared by the
    /// no-argument CheckAndOpenRaterAlert.
    /// </summary>
    public bool isRaterOpen;
    public Array levelsRate;
    public int eventCenterTopRank;
    public int leaderBoardTopRank;

    /// <summary>
    /// Picks the camera of the controller that matches curScenceLevel; yields null before a scene
    /// is set or when that controller has not registered yet.
    /// </summary>
    public override Camera CurrentCamera { 
        get{        
            Camera cam = null;        
            if(curScenceLevel == CITY_SCENCE_LEVEL){
                if (cityController != null)
                   cam = cityController.getCurCamera();                
            }
            else if(curScenceLevel == FIELD_SCENCE_LEVEL ){
                if (fieldController != null)
                   cam = fieldController.getCurCamera();
            }
            else if(curScenceLevel == GameMain.WORLD_SCENCE_LEVEL ){
                if (mapController != null)
                   cam = mapController.getCurCamera();
            }
            return cam;
        }
    }

    /// <summary>
    /// Fits the current camera between MainChrom's bars in normalized viewport units (origin at the
    /// bottom). Example with ScreenHeight 960, button scroll top at 860 and resource bar centre at
    /// 60: rt.y = 100, height = 960 - 60 - 100 = 800, so the rect becomes y 100/960 ≈ 0.104 and
    /// height 800/960 ≈ 0.833.
    /// </summary>
    public override void setViewPort()
    {
        // Nothing to size against until MainChrom's body element exists.
        if (RuntimeServices.EqualityOperator(MenuMgr.instance.MainChrom.BodyElement, null))
            return;
        Rect rt = new Rect(MenuMgr.instance.MainChrom.BodyElement.rect);
        // Camera rects count from the bottom of the screen, so the offset is the space taken by
        // the bottom button strip.
        rt.y = (int)(KBN._Global.ScreenHeight) - MenuMgr.instance.MainChrom.chromBtnsScroll.rect.y;
        if (getScenceLevel() != GameMain.WORLD_SCENCE_LEVEL){
            // City and field stop at the centre of the resource bar at the top.
            rt.height = (int)(KBN._Global.ScreenHeight) - MenuMgr.instance.MainChrom.resourceBg.rect.center.y - rt.y;        
        }else{
            // The world map stops at the coordinate bar instead, then gains 10 extra pixels of
            // height.
            rt.height = (int)(KBN._Global.ScreenHeight) - MenuMgr.instance.MainChrom.CoordingBarHeight - rt.y;
            rt.height = rt.height + 10;
        }
        // rt.height is a float, so dividing by the int screen height gives a fractional ratio, not
        // an integer division.
        viewPort_H = rt.height/(int)(KBN._Global.ScreenHeight);
        viewPort_Y = rt.y / (int)(KBN._Global.ScreenHeight);
        Camera cam = CurrentCamera;
        cam.rect =  new Rect(0, viewPort_Y, 1, viewPort_H);
    } 
    float viewPort_Y;
    float viewPort_H;
       
    #endregion

    #region Callable Adapter
    /// <summary>
    /// Adapts a .NET delegate to Boo's ICallable so C# methods and lambdas can be handed to
    /// UnityNet, menus and dialogs that expect one.
    /// </summary>
    class DelegateCallable : Boo.Lang.ICallable
    {
        Delegate body;
        public DelegateCallable(Delegate body) { this.body = body; }
        /// <summary>
        /// DynamicInvoke checks the argument count and types at run time, so a caller passing
        /// arguments that do not fit the wrapped delegate fails only when Call runs.
        /// </summary>
        public object Call(object[] args) { return body.DynamicInvoke(args); }
    }

    /// <summary>
    /// One overload per delegate shape used in this class; the overload fixes the delegate type for
    /// a method group or anonymous method, and the wrapped delegate's signature must match what the
    /// callback source passes.
    /// </summary>
    static Boo.Lang.ICallable ToCallable(Action f) { return new DelegateCallable(f); }
    static Boo.Lang.ICallable ToCallable(Action<object> f) { return new DelegateCallable(f); }
    static Boo.Lang.ICallable ToCallable(Action<HashObject> f) { return new DelegateCallable(f); }
    static Boo.Lang.ICallable ToCallable(Action<string, string> f) { return new DelegateCallable(f); }
    static Boo.Lang.ICallable ToCallable(Action<byte[], string> f) { return new DelegateCallable(f); }
    #endregion

    #region Public Methods
    public override HashObject getSeed() { return seed; }

    /// <summary>
    /// Drops the fractional part of gameTime.
    /// </summary>
    public static long unixtime() { return (long)gameTime; }

    public static string getTimeKind() { return timeKind; }

    /// <summary>
    /// Overwrites the clock outright; secondUpdate keeps adding to whatever value was set here.
    /// </summary>
    public static void adjustUnixtime(long t) { gameTime = t; }

    /// <summary>
    /// Returns null before Awake and after restartGame.
    /// </summary>
    public static GameMain instance() { return singleton; }

    public override int getCurCityId() { return curCityId; }

    public override int getCurCityOrder() { return curCityOrder; }

    /// <summary>
    /// Turns the id into an order and reads the city stored under _Global.ap plus the zero-based
    /// index order - 1, so it relies on seed cities being keyed in order. Example: order 3 reads
    /// the key made from _Global.ap and 2, and returns its fields 2 and 3 as the coordinates.
    /// </summary>
    public override Vector2 getCurCityCoor(int cityId)
    {
        int order = getCityOrderWithCityId(cityId);
        Hashtable cities = seed["cities"].Table;
        HashObject cityInfo = null;
        // When the id is not found the order is curCityOrder, so this falls back to the current
        // city.
        object infoCity = cities[_Global.ap + (order - 1)];
        // Entries that are not already HashObject are converted through the Boo runtime before the
        // cast.
        if (!(infoCity is HashObject))
            infoCity = RuntimeServices.Coerce(infoCity, typeof(HashObject));
        cityInfo = (HashObject)(infoCity);
        curCityCoor = new Vector2(_Global.INT32(cityInfo[_Global.ap + 2]), _Global.INT32(cityInfo[_Global.ap + 3]));
        return curCityCoor;
    }

    /// <summary>
    /// Probes keys _Global.ap + 0 up to Count - 1 and returns field 6 (the order) of the first
    /// entry whose field 0 equals cid; if none matches it returns the current city's order instead
    /// of an error value.
    /// </summary>
    public override int getCityOrderWithCityId(int cid)
    {
        Hashtable cities = seed["cities"].Table;
        HashObject cityInfo = null;
        for (int i = 0; i < cities.Count; i++)
        {
            object infoCity = cities[_Global.ap + i];
            if (!(infoCity is HashObject))
                infoCity = RuntimeServices.Coerce(infoCity, typeof(HashObject));
            cityInfo = (HashObject)(infoCity);
            // A null entry (an absent key) is skipped rather than ending the scan.
            if (RuntimeServices.EqualityOperator(cityInfo, null))
            {
                continue;
            }
            if (_Global.INT32(cityInfo[_Global.ap + 0]) == cid)
            {
                return _Global.INT32(cityInfo[_Global.ap + 6]);
            }
        }
        return curCityOrder;
    }

    /// <summary>
    /// Returns 0 when the cities table is null.
    /// </summary>
    public override int getCitiesNumber()
    {
        Hashtable cities = seed["cities"].Table;
        return RuntimeServices.EqualityOperator(cities, null) ? 0 : cities.Count;
    }

    /// <summary>
    /// Walks all city entries and returns field 1 (the name) of the first whose fields 2 and 3
    /// match the coordinates; with no match it returns the localized no-city string.
    /// </summary>
    public override string getCityNameByXY(int cx, int cy)
    {
        string CityName = Datas.getArString("ModalMessagesViewReports.NoCityName");    //无城市名
        Hashtable cities = seed["cities"].Table;
        HashObject info = null;
        DictionaryEntry cityIte;
        cityIte = default(DictionaryEntry);
        // Boo runtime enumeration; UnityRuntimeServices.Update below writes the current entry back
        // through the enumerator as part of that pattern.
        IEnumerator cityEnu = UnityRuntimeServices.GetEnumerator(cities);
        while (cityEnu.MoveNext())
        {
            cityIte = (DictionaryEntry)cityEnu.Current;
            object value = cityIte.Value;
            if (!(value is HashObject))
                value = RuntimeServices.Coerce(value, typeof(HashObject));
            info = (HashObject)(value);
            UnityRuntimeServices.Update(cityEnu, cityIte);
            // Coordinates are compared as integers after _Global.INT32, so stored strings and
            // numbers both match.
            if (_Global.INT32(info[_Global.ap + 2]) == cx && _Global.INT32(info[_Global.ap + 3]) == cy)
            {
                object obj = info[_Global.ap + 1].Value;
                if (!(obj is string))
                    obj = RuntimeServices.Coerce(obj, typeof(string));
                CityName = (string)(obj);
                break;
            }
        }

        return CityName;
    }

    public override void setBuildingAnimationOfCity(int buildingType, string animationType)
    {
        if (cityController != null)
            cityController.setAnimationWithTypeId(buildingType, animationType);
    }

    /// <summary>
    /// Same walk as getCityNameByXY but matches field 0, the city id.
    /// </summary>
    public override string getCityNameById(int id)
    {
        String CityName = Datas.getArString("ModalMessagesViewReports.NoCityName");    //无城市名
        Hashtable cities = seed["cities"].Table;
        HashObject info = null;
        DictionaryEntry cityIte;
        cityIte = default(DictionaryEntry);
        IEnumerator cityEnu = UnityRuntimeServices.GetEnumerator(cities);
        while (cityEnu.MoveNext())
        {
            cityIte = (DictionaryEntry)cityEnu.Current;
            object value = cityIte.Value;
            if (!(value is HashObject))
                value = RuntimeServices.Coerce(value, typeof(HashObject));
            info = (HashObject)(value);
            UnityRuntimeServices.Update(cityEnu, cityIte);
            // Iteration order of a Hashtable is unspecified, but ids are expected to be unique so
            // only one entry can match.
            if (_Global.INT32(info[_Global.ap + 0]) == id)
            {
                object obj = info[_Global.ap + 1].Value;
                if (!(obj is string))
                    obj = RuntimeServices.Coerce(obj, typeof(string));
                CityName = (String)(obj);
                break;
            }
        }

        return CityName;
    }

    public override string getRaterUrl() { return raterUrl; }
    #endregion

    #region Implements of MonoBehaviour

    /// <summary>
    /// Runs before any Start, so other components can call instance() from their own Start.
    /// </summary>
    public override void Awake()
    {
        // The most recently awakened GameMain wins if more than one exists.
        singleton = this;
        // Creates the Flags singleton early so load flags exist before any download callback
        // writes them.
        Flags.instance();        
    }

    DateTime startTime;
    /// <summary>
    /// Startup order: reset download flags, hook the log callback, init textures and managers, find
    /// the loading screen, compute UI scale, pre-init FTE, and finally start the network chain
    /// through firstRequire.
    /// </summary>
    public override void Start()
    {           
        startTime = DateTime.Now;
        _Global.Log("GameMain start");
        gameTime = 0;
        comeFromLoading = true;
        isShareDlgOpened = false;
        // Clears the GDS, string and data request flags so checkGDS reads local copies unless
        // signup or the version check turns them on.
        ResetFlags();

        // The threaded variant also delivers messages logged on worker threads, such as the
        // download parsing threads below.
        UnityEngine.Application.RegisterLogCallbackThreaded(HandleLog);
        TextureMgr.instance().InitSpt();
        _Global.Log("$$$$$  After InitSpt : " + (DateTime.Now - startTime).TotalMilliseconds);
        errorMgr.Init();
        cloudMgr.init();
        birdMgr.init();

        // loading is used by the coroutines to drive the progress bar until onLevelLoaded destroys
        // the camera object.
        loadingCameraObj = GameObject.Find("LoadingCamera");        
        loading = (Loading)loadingCameraObj.GetComponent("Loading");

        // Scale ratios against a 640x960 reference layout; a 1280x1920 screen gives 2.0 for both.
        KBN.GameMain.horizRatio = Screen.width / 640.0f;
        KBN.GameMain.vertRatio = Screen.height / 960.0f;

        // FTE pre-initialization must happen before firstRequire because the later chain calls
        // into fteMgr.
        fteMgr.PreInit();        
        this.firstRequire();

        // Session start timestamp in whole seconds, used later by OnApplicationPause.
        sessionTime = (long)Time.realtimeSinceStartup;

        bCanGCAuth = false;
    }

    /// <summary>
    /// Resets the flags that steer checkGDS and afterSignup so a run starts from "load everything
    /// locally".
    /// </summary>
    void ResetFlags()
    {
        m_bUpdateGDS_Building = false;
        m_bUpdateGDS_Troop = false;
        m_bUpdateGDS_Gear = false;
        m_bUpdateGDS_GearLevelUp = false;
        m_bUpdateGDS_GearSysConfig = false;
        m_bUpdateGDS_GearItemChest = false;
        m_bUpdateGDS_GearSkill = false;
        m_bNeedCheckString = false;
        m_bNeedCheckData = false;
        m_bNeedCheckGDSVersion = false;
    }

    /// <summary>
    /// Touches each table singleton so it exists before GDSMgr syncs versions from PlayerPrefs and
    /// the loads run.
    /// </summary>
    void InstanceGDS()
    {
        GDS_Building.instance();
        GDS_Troop.instance();
        GearGDS.instance();
        GearSkillGDS.instance();
        GearLevelUpGDS.instance();
        GearSysUnlockGDS.instance();
        GearItemChestListGDS.instance();
    }
    /// <summary>
    /// Forwards exceptions, asserts and errors to the server with different tags; warnings and
    /// plain logs are ignored.
    /// </summary>
    public override void HandleLog(string logString, string stackTrace, LogType type)
    {
        switch (type)
        {
            case LogType.Exception:                
                // On an exception, each download thread still recorded is joined first, blocking
                // until its parse ends so the report goes out after those writes finish.
                if (saveDataThread != null) saveDataThread.Join();
                if (saveStrThread != null) saveStrThread.Join();
                if (saveBuildingDataThread != null) saveBuildingDataThread.Join();
                if (saveTroopDataThread != null) saveTroopDataThread.Join();
                if (RuntimeServices.EqualityOperator(saveGearDataThread, null) == false) saveGearDataThread.Join();
                if (RuntimeServices.EqualityOperator(saveGearSkillDataThread, null) == false) saveGearSkillDataThread.Join();
                if (RuntimeServices.EqualityOperator(saveGearLevelUpDataThread, null) == false) saveGearLevelUpDataThread.Join();
                if (RuntimeServices.EqualityOperator(saveGearSysUnlockDataThread, null) == false) saveGearSysUnlockDataThread.Join();
                // For IOExceptions the native list of open files is appended to the stack trace to
                // help diagnose file access.
                if (logString.StartsWith("IOException"))
                    stackTrace += NativeCaller.GetAllOpenFile();
                // Message and stack trace are sent as one string; the last argument is true here,
                // unlike the saved-log report which passes false.
                UnityNet.reportErrorToServer("CLIENT_EXCEPTION", null, null, (logString + stackTrace), true);
                break;
            case LogType.Assert:
                UnityNet.reportErrorToServer("CLIENT_ASSERT", null, null, (logString + stackTrace), true);
                break;
            case LogType.Error:
                UnityNet.reportErrorToServer("CLIENT_ERROR", null, null, (logString + stackTrace), true);
                break;
        }
    }

    bool m_bUpdateGDS_Building = false;
    bool m_bUpdateGDS_Troop = false;
    bool m_bUpdateGDS_Gear = false;
    bool m_bUpdateGDS_GearLevelUp = false;
    bool m_bUpdateGDS_GearSysConfig = false;
    bool m_bUpdateGDS_GearItemChest = false;
    bool m_bUpdateGDS_GearSkill = false;
    bool m_bNeedCheckString = false;
    bool m_bNeedCheckData = false;
    bool m_bNeedCheckGDSVersion = false;
    public bool encrypt = false;
    /// <summary>
    /// First network step of startup: sets the frame-rate cap, loads local strings, builds the main
    /// menu, then asks the server for time with the local config file version.
    /// </summary>
    public override void firstRequire()
    {        
        // Android gets 18 fps; other platforms 30 when Datas.getISALLOW24FPS() returns 1,
        // otherwise 15.
        if (Application.platform == RuntimePlatform.Android)
            Application.targetFrameRate = 18;
        else
            if (Datas.getISALLOW24FPS() == 1)
                Application.targetFrameRate = 30;
            else
                Application.targetFrameRate = 15;
        // Marks the client as out of the loading scene; restartGame sets it back to true.
        UnityNet.setInLoadingScene(false);
        bool isFTE = FTEMgr.isUserStartFTE(Datas.instance().tvuid(), Datas.instance().worldid());
        // A user who has not started the FTE counts as being in the first session.
        isFirstSession = !isFTE;
        // Local strings are loaded before InitMainMenu so menu text and the retry dialog can
        // resolve their keys.
        Datas.instance().loadStringsFromLocal();
        _Global.Log("$$$$$  After loadStringsFromLocal : " + (DateTime.Now - startTime).TotalMilliseconds);
        MenuMgr.instance.InitMainMenu();
        _Global.Log("$$$$$  After InitMainMenu : " + (DateTime.Now - startTime).TotalMilliseconds);
        LocaleUtil lu = LocaleUtil.getInstance();
        // On failure firstGetServerTimeError shows a retry dialog that repeats this same request.
        UnityNet.reqServerTime(ToCallable(firstGetServerTimeOk), ToCallable(firstGetServerTimeError), lu.ConfigFileVersion);
    }

    /// <summary>
    /// Applies server-side settings from the time reply (ad SDK switch, domains, rater URL,
    /// firework time, config file update), then hands off to the serverTimeOk coroutine.
    /// </summary>
    void firstGetServerTimeOk(HashObject result)
    {
        // The switch defaults to enabled when the server sends no "enableAdX" key.
        ADXWrapper.IsEnabled = result["enableAdX"] != null ? _Global.GetBoolean(result["enableAdX"]) : true;
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            string osVer = Datas.instance().getDeviceInfo().osVersion;
            // On iPhone the OS major version must also be 5 or more: "4.3" gives 4 and turns it
            // off, "6.1" gives 6 and leaves it as the server set it.
            ADXWrapper.IsEnabled = ADXWrapper.IsEnabled && ((_Global.INT32(osVer.Split(new char[] { '.' })[0])) >= 5);
        }

        // IsColdStart is cleared here, so the app-open report and launch event are sent once per
        // process.
        if (ADXWrapper.IsColdStart)
        {
            ADXWrapper.IsColdStart = false;
            ADXWrapper.reportAppOpen();
            ADXWrapper.SendAdXEvent("Launch", string.Empty, string.Empty);
        }
        // Domains are replaced only when both values are present.
        if (result["subDomain"] != null && result["mainDomain"] != null)
        {
            object obj = result["subDomain"].Value;
            if (!(obj is string))
                obj = RuntimeServices.Coerce(obj, typeof(string));
            string subDomain = (string)(obj);
            obj = result["mainDomain"].Value;
            if (!(obj is string))
                obj = RuntimeServices.Coerce(obj, typeof(string));
            string mainDomain = (string)(obj);
            UnityNet.initByServerSetting(subDomain, mainDomain);
        }
        // The stored marker only grows (later steps use 10001002, 10001003 and 10001004), so each
        // progress event is sent once per device and in order.
        if (Datas.instance().getMobileLoadBI() < 10001001)
        {
            UnityNet.SendPreLoadBI(Constant.BIType.FTE, 0, 100, 10001001);

            Datas.instance().setMobileLoadBI(10001001);
        }
        // Stored for getRaterUrl, which CheckAndOpenRaterAlert passes to the native rater alert.
        object obj1 = result["irateurl"].Value;
        if (!(obj1 is string))
            obj1 = RuntimeServices.Coerce(obj1, typeof(string));
        raterUrl = (string)(obj1);
        // for fireworks
        ParticalEffectMgr.getInstance().setFireworkStartTime(_Global.INT64(result["fireworkTime"]));

        // for GameConfigData
        HashObject status = result["gameConfigStatus"];
        // A nonzero status triggers a config download from the given URL and version; either may
        // be null if the server left it out.
        if (RuntimeServices.EqualityOperator(status, null) == false)
        {
            int gcs = _Global.INT32(status.Value);
            if (gcs != 0)   // 0:No, 1:Yes, 2:Yes but not show this time.
            {
                HashObject down = result["gameConfigDownloadUrl"];
                HashObject ver = result["gameConfigVersion"];
                string downloadUrl = null;
                string version = null;
                if (RuntimeServices.EqualityOperator(down, null) == false) downloadUrl = down.Value as string;
                if (RuntimeServices.EqualityOperator(ver, null) == false) version = ver.Value as string;
                LocaleUtil lu = LocaleUtil.getInstance();
                lu.UpdateConfigFileFromURL(downloadUrl, version);
            }
        }
        
        // Continuing in a coroutine lets the loading bar redraw at 70% before the rest of the
        // reply is processed.
        this.StartCoroutine( "serverTimeOk", result );
    }

    /// <summary>
    /// The retry callback repeats the same request with the same handlers, so failures loop through
    /// the dialog until one succeeds.
    /// </summary>
    void firstGetServerTimeError(string errorMsg, string errorCode)
    {
        // The anonymous method is wrapped through the Action overload of ToCallable.
        retryDlg(errorMsg, errorCode, ToCallable(delegate() { 
            LocaleUtil lu = LocaleUtil.getInstance();
            UnityNet.reqServerTime(ToCallable(firstGetServerTimeOk), ToCallable(firstGetServerTimeError), lu.ConfigFileVersion);
        }));
    }

    /// <summary>
    /// Second half of the server time step: progress to 70%, take the server clock and game number,
    /// send the next progress marker, set up the decode key, then start signup.
    /// </summary>
    IEnumerator serverTimeOk(HashObject result){
        // The yield below gives one frame for the bar to draw before continuing.
        loading.setLoadPercent(70);
        yield return null;
            
        // First real value of the game clock; until here gameTime is the 0 set in Start.
        gameTime = _Global.parseTime(result["restime"]);
        timeKind = _Global.GetString(result["timekind"]);
        
        long gameNumber = _Global.INT64(result["gameNumber"]);
        UnityNet.initGameNumber(gameNumber);        
        
        if (Datas.instance().getMobileLoadBI() < 10001002)
        {
            UnityNet.SendBI(Constant.BIType.FTE, 100, 10001002);

            Datas.instance().setMobileLoadBI(10001002);
        }
        
        // Only when the server sends "pKey" is the decode key set and the encrypt flag read from
        // the reply.
        if (result["pKey"] != null)
        {
            object obj = result["pKey"].Value;
            if (!(obj is string))
                obj = RuntimeServices.Coerce(obj, typeof(string));
            // The decode key is the MD5 string of pKey with its characters in reverse order.
            char[] key = UnityNet.getMD5Hash((string)(obj)).ToCharArray();
            System.Array.Reverse(key);
            Datas.instance().SetDecodeKey(new string(key));
            // "encrypt" is unboxed without a null check, so the server must send it together with
            // pKey.
            encrypt = RuntimeServices.UnboxBoolean(result["encrypt"].Value);
        }

        // -1 is passed as the first signup argument on this and every retry path.
        UnityNet.signup(-1, ToCallable(this.signupOk), ToCallable(this.signupError));
    }

    /// <summary>
    /// Public entry for starting signup from elsewhere, with the same callbacks as startup.
    /// </summary>
    public override void Signup() { UnityNet.signup(-1, ToCallable(this.signupOk), ToCallable(this.signupError)); }

    /// <summary>
    /// Shows a localized error with a retry button that calls retryFunc.
    /// </summary>
    void retryDlg(string msg, string errorCode, Boo.Lang.ICallable retryFunc)
    {
        waitForLoadStrings();
        // Network errors get a generic string; other codes are translated by UnityNet.localError.
        string tip = (errorCode == UnityNet.NET_ERROR) ? Datas.getArString("Error.Network_error") : UnityNet.localError(errorCode, msg, null);
        // When no text can be produced no dialog appears, so the retry never runs and the chain
        // stops there.
        if (tip != null)
            ErrorMgr.instance().PushError("", tip, false, Datas.getArString("FTE.Retry"), retryFunc);
    }

    /// <summary>
    /// Called when an additive scene has loaded, with that scene's controller. It registers the
    /// controller, and on the first call also tears down the loading screen and starts the in-game
    /// timers.
    /// </summary>
    public override IEnumerator onLevelLoaded(int level, GestureController controller = null)
    {
        _Global.Log("$$$$$  After onLevelLoaded : " + (DateTime.Now - startTime).TotalMilliseconds);
        // Lets loadLevel switch to this level directly next time.
        loadedLevel[level] = true;
        
        switch (level)
        {
            // The case values repeat the scene constants 2, 3 and 4; controller must be the
            // matching subtype or the cast throws.
            case 2:
                cityController = (CityController)controller;
                break;
            case 3:
                fieldController = (FieldsController)controller;
                break;
            case 4:
                mapController = (MapController)controller;
                // The world map starts centred on mapInitCenterX/Y, which the current city or
                // gotoMap set.
                mapController.search(mapInitCenterX, mapInitCenterY);
                break;
        }

        // One-time block for the first scene after startup.
        if (comeFromLoading)
        {
            loading.setLoadPercent(100);
            // Game Center auth results are accepted from here on.
            bCanGCAuth = true;
            while (!loading.finished()) yield return null;

            // Local notifications are cleared once the player is in the game.
            PushPlugin.getInstance().ClearLocalNotification();

            // The loading camera and its script are released; later uses of loading are guarded by
            // a null check or never reached after this.
            Destroy(loadingCameraObj);
            loadingCameraObj = null;
            loading = null;

            // The Amazon purchase manager object is only kept on the Amazon store build.
            if (Datas.GetPlatform() != Datas.AppStore.Amazon)
            {
                GameObject AmzonIAPMgr = GameObject.Find("AmazonIAPManager");
                Destroy(AmzonIAPMgr);
                AmzonIAPMgr = null;
            }            
            // MainChrom must be on the stack before FTE starts and before setScenceLevel below
            // uses MainChrom.SetView.
            MenuMgr.instance.PushMenu("MainChrom", null, "trans_immediate");
            m_isPushedMainChrome = true;
            fte_startFTE();
            LevelUp.instance().check();
            PlaySceneMusic(level);
        }

        // Runs after the controller is stored above because setScenceLevel calls toFront on it.
        setScenceLevel(level);

        // Second one-time block; it runs after setScenceLevel and ends by clearing
        // comeFromLoading.
        if (comeFromLoading == true)
        {
            // Effects can be switched off from the seed's serverSetting.effectOpen, where 0 means
            // off.
            ParticalEffectMgr.getInstance().init();
            if (seed["serverSetting"]["effectOpen"] != null)
            {
                bool openEffect = ((_Global.INT32(seed["serverSetting"]["effectOpen"]) == 0) ? false : true);
                ParticalEffectMgr.getInstance().setEffectEnable(openEffect);
            }

            comeFromLoading = false;
            // deltaTime held the timestamp from getSeedOk; subtracting gives the seconds spent
            // loading, which are added to the clock because secondUpdate was not yet running.
            // Example: seed at 12.0 s, level done at 20.5 s, so gameTime += 8.5.
            deltaTime = Time.realtimeSinceStartup - deltaTime;
            gameTime += deltaTime;

            // Seconds since launch minus seconds spent paused.
            long loadTime = (long)(Time.realtimeSinceStartup - backgroundTime);
            Array param = new Array();
            param.Add(Datas.instance().getLoginCnt());
            param.Add(loadTime + "");
            // 0 when the user has started FTE, 1 otherwise; the last value is 1 on Wi-Fi.
            param.Add((FTEMgr.isUserStartFTE(Datas.instance().tvuid(), Datas.instance().worldid())) ? 0 : 1);
            param.Add(iPhoneSettings.internetReachability == iPhoneNetworkReachability.ReachableViaWiFiNetwork ? 1 : 0);
            UnityNet.loginSuccess(param, null, null);
            // The login count is reset once reported.
            Datas.instance().setLoginCnt(0);
            // First tick after 1 second, then every second; resetSecondUpdate restarts this same
            // timer.
            this.InvokeRepeating("secondUpdate", 1, 1);

            // The delays space out the saved error report (10 s) and the purchase recovery (15 s)
            // after entering the game.
            this.Invoke("reportSavedErrorToServer", 10f);

            // cancelrecoverBuyObserver can still stop this before it fires.
            this.Invoke("recoverBuyObserver", 15f);
            FreeRAM();
        }
    }

    /// <summary>
    /// Success handler of the payment list request in recoverBuyObserver; the result is not read,
    /// it only asks the platform store to replay pending purchases.
    /// </summary>
    void recoverPaymentObserver(HashObject result)
    {
        if (Datas.GetPlatform() == Datas.AppStore.Amazon)
            AmazonPayment.getInstance().recoverPayment();
        else
            NativeCaller.ItunesCheckPackages();
    }

    /// <summary>
    /// Sends the error log kept in Datas, if any, with the saved-log tag.
    /// </summary>
    void reportSavedErrorToServer()
    {
        string errorLog = Datas.instance().getErrorLog();
        // Returns quietly when nothing was saved.
        if (string.IsNullOrEmpty(errorLog) || errorLog.Length <= 0) return;

        UnityNet.reportErrorToServer("CLIENT_SAVED_ERROR_LOG", null, null, errorLog, false);
    }

    /// <summary>
    /// Signup's success callback; the work runs as a coroutine because it waits for texture
    /// downloads.
    /// </summary>
    public override void signupOk(HashObject result)
    {
        this.StartCoroutine("afterSignup", result);
    }

    /// <summary>
    /// Processes the signup reply: ids, theme, texture upgrade, table and data loading (local now
    /// or through the version check), the string check, then the seed request.
    /// </summary>
    IEnumerator afterSignup(HashObject result)
    {
        _Global.Log("$$$$$  After afterSignup : " + (DateTime.Now - startTime).TotalMilliseconds);
        // fteFilterGDS decides whether strings and GDS versions are checked with the server;
        // without it both stay false and local copies are used.
        if (RuntimeServices.EqualityOperator(result["fteFilterGDS"], null) == false)
        {
            m_bNeedCheckString = (_Global.INT32(result["fteFilterGDS"]["stringUpgrade"]) != 0);
            m_bNeedCheckGDSVersion = (_Global.INT32(result["fteFilterGDS"]["gdsVersion"]) != 0);
        }
        // worldid arrives as a list and its first entry is taken.
        HashObject worldid = result["worldid"];
        int wid = _Global.INT32(worldid[_Global.ap + 0]);
        int tvuid = _Global.INT32(result["tvuid"]);
        int gt = _Global.INT32(result["theme"]);
        m_RaterParams = result["rateActive"];

        Datas datas = Datas.instance();
        // A theme change reloads local strings so text matches the new theme.
        if (gt != datas.getGameTheme())
        {
            datas.setGameTheme(_Global.INT32(result["theme"]));
            _Global.Log("gameTheme:" + gt);
            datas.loadStringsFromLocal();
        }

        DateTime t1 = DateTime.Now;
        TextureMgr.instance().CheckUpgrade();
        // The chain waits frame by frame until the texture download finishes; the seed request
        // below is not sent before that.
        while (!TextureMgr.instance().MVPDownloadFin())
        {
            yield return null;
        }
        _Global.Log("$$$$$  After MVPDownloadFin : " + (DateTime.Now - t1).TotalMilliseconds);

        UnityNet.setWorldId(wid);
        NativeCaller.RequestTapjoyConnect(LocaleUtil.TapjoyHash);
        this.TrackNanigansInstallOrVisit(tvuid.ToString());
        AndroidChat.SetBackendHeight(_Global.INT32(result["androidHeight"]));
        NativeCaller.SetTapJoyTVUID(tvuid.ToString());
        datas.setTvuid(tvuid);
        datas.setWorldid(wid);
        datas.SaveServerDataForClient(result);
        datas.SycDataVersionFromPlayerPrefs();

        // Table singletons must exist before their versions are synced from PlayerPrefs.
        InstanceGDS();

        GDSMgr.instance().SycAllGDSVersionFromPlayerPrefs();
        // With the check on, data and tables load later from the checkGDSVersion callback through
        // checkGDS; otherwise all of them load from local storage right here.
        if (m_bNeedCheckGDSVersion == true)
        {
            checkGDSVersion();
        }
        else
        {
            // Local loads leave the GM_ flags as they are; ResetFlags does not touch them.
            Datas.instance().loadDataFromLocal();
            LoadBuildingDataFromLocal();
            LoadUnitsDataFromLocal();
            LoadGearDataFromLocal();
            LoadGearSkillDataFromLocal();
            LoadGearLevelUpDataFromLocal();
            GearSysUnlockGDS.instance().LoadGearDataFromLocal();
            GearItemChestListGDS.instance().LoadGearDataFromLocal();
        }

        MessageDAO.SetMessageReady();

        // Normal error reporting defaults to on when "logSwitcher" is missing.
        UnityNet.setReportNormalErrorToServer(RuntimeServices.UnboxBoolean((result["logSwitcher"] != null ? (object)result["logSwitcher"].Value : (object)true)));
        signupOver = true;
        // The mobile id is only changed when Datas.IsBecomeUser() is true and the reply carries
        // "mobileid".
        if (datas.IsBecomeUser() && result["mobileid"] != null)
        {
            object obj = result["mobileid"].Value;
            if (!(obj is string))
                obj = RuntimeServices.Coerce(obj, typeof(string));
            UnityNet.changeMobileId((string)(obj));
        }
        if (datas.getUserLoadBI() < 10001003)
        {
            UnityNet.SendBI(Constant.BIType.FTE, 100, 10001003);
            datas.setUserLoadBI(10001003);
        }
        // checkString clears GM_STR_LOADED, so init waits for the string download or its failure.
        if (m_bNeedCheckString) checkString();

        _Global.Log("$$$$$  After checkString : " + (DateTime.Now - t1).TotalMilliseconds);

        // The seed request goes out while the string, data and table threads may still be running;
        // init() later waits for all of their flags.
        UnityNet.getSeed(tvuid, ToCallable(getSeedOk), ToCallable(getSeedError));
        MystryChest.instance().Init();

        // Init client SDK for other levels
        HashObject otherLevelsClientInfo = result["otherLevels"];
        // The four keys are read with "as string", so a missing or non-string value arrives as
        // null in the native calls.
        if (RuntimeServices.EqualityOperator(otherLevelsClientInfo, null) == false)
        {
            string appKey = otherLevelsClientInfo["appKey"].Value as string;
            string channelKey = otherLevelsClientInfo["channelKey"].Value as string;
            string authKey = otherLevelsClientInfo["authKey"].Value as string;
            string userInfoKey = otherLevelsClientInfo["userInfoKey"].Value as string;
            NativeCaller.DoResetOtherLevelsAppKey(appKey, channelKey, authKey);
            NativeCaller.DoLinkOtherLevelsTrackingId(userInfoKey, wid);
        }

        // Report signup to adx
        HashObject obj1 = result["newAccount"];
        // Signup is reported to the ad SDK only when the reply marks a new account.
        if (RuntimeServices.EqualityOperator(obj1, null) == false && _Global.GetBoolean(obj1))
        {
            ADXWrapper.SendAdXEvent("Signup", string.Empty, string.Empty);
        }
    }

    /// <summary>
    /// Reports an install the first time on this device and a visit on every later launch; the flag
    /// is set right after the install call.
    /// </summary>
    void TrackNanigansInstallOrVisit(string tvuid)
    {
        object obj = LocaleUtil.NanigansHash[NativeCaller.NanigansBoost.APPID];
        if (!(obj is string))
            obj = RuntimeServices.Coerce(obj, typeof(string));
        string nanigansAppId = (string)(obj);
        if (Datas.IsFirstNanigansInstall())
        {
            NativeCaller.TrackNanigansInstall(tvuid, nanigansAppId);
            Datas.SetNanigansInstallFlag();
        }
        else
        {
            NativeCaller.TrackNanigansVisit(tvuid, nanigansAppId);
        }
    }

    void ReadGhostMapDataFromFile()
    {
    }

    void LoadBuildingDataFromLocal()
    {
        GDS_Building.instance().LoadBuildingDataFromLocal();
    }

    void LoadUnitsDataFromLocal()
    {
        GDS_Troop.instance().LoadTroopDataFromLocal();
    }

    void LoadGearDataFromLocal()
    {
        GearGDS.instance().LoadGearDataFromLocal();
    }

    void LoadGearSkillDataFromLocal()
    {
        GearSkillGDS.instance().LoadGearDataFromLocal();
    }

    void LoadGearLevelUpDataFromLocal()
    {
        GearLevelUpGDS.instance().LoadGearDataFromLocal();
    }

    public override void fte_checkDataStatus() //called by fte
    {
    }

    #endregion

    #region Init Methods for Game
    

    /// <summary>
    /// FTE setup calls this once ready; init then waits for all loads and builds the game.
    /// </summary>
    public override void OnFTEInited() { StartCoroutine(init()); }

    /// <summary>
    /// Runs when the tutorial ends or is skipped: recentres the map, schedules a seed refresh in 30
    /// s, decides which popups to show, loads shop data and sends rater, push token and push BI
    /// data.
    /// </summary>
    public override void OnFTEComplete(bool didFTE)
    {
        // The map re-centres on the current city.
        mapInitCenterX = _Global.INT32(currentcityinfo[_Global.ap + 2]);
        mapInitCenterY = _Global.INT32(currentcityinfo[_Global.ap + 3]);

        NativeCaller.ChartboostShowInterstitial(LocaleUtil.ChartboostHash);
        invokeUpdateSeedInTime(30);

        // Forbidden menu events are treated like a finished FTE, so the share menu and the other
        // popups are skipped.
        didFTE |= NewFteMgr.Instance().IsForbidMenuEvent;

        // Players who just did the FTE get completion tracking; others see the share menu after 2
        // seconds.
        if (didFTE)
        {
            NativeCaller.TrackAction("FTEOver");
            NativeCaller.TrackFTEComplete();
        }
        else
        {
            Invoke("OpenShareMenu", 2f);
        }

        // This branch runs when FTE was done or menu events are forbidden and there is no Privetor
        // ID. The ID prompt then opens directly after FTE. The offer, gamble and TOS popups are
        // skipped this session so they do not queue up behind it.
        if (didFTE && (int)Datas.instance().getPrivetorId() == 0)
        {
            // FTE should goes first, then Privetor ID setting. Should NOT queueing.
            OpenPlayerSetting();
            // Records that the prompt was opened from the after-FTE path (1), as opposed to the
            // later check (2).
            PrivetorId.BIPosition = 1;

            // Unused assets are released 3 seconds later.
            this.Invoke("FreeRAM", 3f);
			PlaySceneMusic(curScenceLevel);   
            // 这里玩家已经结束了新手引导, 记录了结束时间
            Datas.instance().setFteEndTime(DateTime.Now.Ticks);
        }
        else
        {
            // The gamble menu opens after 2 s; then at most one of the beginner offer, the
            // PrivetorId prompt or Game Center auth is started here, and TOS follows at 3 s.
            this.Invoke("OpenGamble", 2f);
            // checkBeginnerOffer compares with the stored pop time, so storing the server time
            // below keeps it from reappearing within a day.
            if (checkBeginnerOffer())
            {
                // Stored in server seconds, the same unit checkBeginnerOffer reads back.
                long popTime = unixtime();
                Datas.instance().setBeginnerOfferPopTime(popTime);
                Payment.setCurNoticeType(3);
                this.Invoke("OpenBeginnerOffer", 3f);
            }
            else if (needPopupPrivetorId())
            {
                // The prompt's close callback (set in OpenPlayerSetting) runs GameCenterAuthor
                // afterwards.
                OpenPlayerSetting();
                PrivetorId.BIPosition = 2;
            }
            else        // Privetor Id should popup first. If false, authorize GameCenter.
                GameCenterAuthor();
            // TOS is pushed 3 seconds later whenever this branch runs; OpenTOS does nothing unless
            // the seed carried TOS data.
            this.Invoke("OpenTOS", 3f);
        } 
        
        // successGetShopData swaps the shop icon once the data arrives.
        Shop.instance().getShopData(ToCallable(successGetShopData), true);

        // On Android a push notification value of 15 is written to PlayerPrefs.
        if (Application.platform == RuntimePlatform.Android)
            PlayerPrefs.SetInt(Constant.NativeDefine.KMP_PUSH_NOTIFICATION, 15);

        // Opens the rater alert if signup returned rateActive.
        CheckAndOpenRaterAlert(m_RaterParams);

        sendRemotePushToken();
        sendPushBI(null);
    }

    /// <summary>
    /// Uses the alternate shop icon when any of the five categories has a discounted item, and the
    /// normal icon otherwise.
    /// </summary>
    void successGetShopData()
    {
        Shop shopInst = Shop.instance();
        // Checks stop at the first category with a discount.
        if (shopInst.HasDiscountItem(Shop.SPEEDUP) || shopInst.HasDiscountItem(Shop.GENERAL) || shopInst.HasDiscountItem(Shop.ATTACK) || shopInst.HasDiscountItem(Shop.PRODUCT) || shopInst.HasDiscountItem(Shop.CHEST))
            MenuMgr.instance.MainChrom.chromBtnShop.lblIcon.mystyle.normal.background = TextureMgr.instance().LoadTexture("button_icon_shop2", TextureType.BUTTON);
        else
            MenuMgr.instance.MainChrom.chromBtnShop.lblIcon.mystyle.normal.background = TextureMgr.instance().LoadTexture("button_icon_shop", TextureType.BUTTON);
    }

    /// <summary>
    /// Keeps a second share dialog from stacking on the first; reset by each of the three button
    /// handlers and in Start.
    /// </summary>
    private bool isShareDlgOpened = false;
    /// <summary>
    /// Decides whether to show the share invite dialog from session counts and a level table
    /// (server table if given, else the four built-in levels), then shows it if allowed.
    /// </summary>
    void OpenShareMenu()
    {
        // Built-in table: level N needs sessionCount sessions between popups; shareCount is read
        // per level but the decision below uses only sessionCount.
        Hash shareMenu = new Hash();
        shareMenu.Add("lv1", new Hash { 
            {"sessionCount", 3}, 
            {"shareCount", 9999999} 
        });
        shareMenu.Add("lv2", new Hash { 
            {"sessionCount", 10}, 
            {"shareCount", 3} 
        });
        shareMenu.Add("lv3", new Hash { 
            {"sessionCount", 25}, 
            {"shareCount", 3} 
        });
        shareMenu.Add("lv4", new Hash {
            {"sessionCount", 50}, 
            {"shareCount", 3} 
        });

        HashObject shareSetting= new HashObject(shareMenu);

        // A server setting replaces the whole built-in table.
        if ((!RuntimeServices.EqualityOperator(Datas.instance().sharePopSetting(), null)))
            shareSetting = Datas.instance().sharePopSetting();

        int shareCnt = Datas.instance().getShareCnt();    	
    	int sessionCnt = Datas.instance().getSessionCnt();
        int last3ShareSessions = Datas.instance().getLast3ShareSessions();
        int lastPopupShareSession = Datas.instance().getLastPopupShareSession();
        int popupShareMenuInterval = Datas.instance().getPopupShareMenuInterval();
        bool isPop = false;                
    	// Number of levels, which assumes keys run lv1..lvN without gaps; 0 means no dialog is
    	// considered.
    	int settingHeight = _Global.GetObjectKeys(shareSetting).length;
    	if (settingHeight > 0){
    		// Beginners use only lv1.
    		if (sessionCnt < Constant.BEGINNER_SESSIONS){
		    	int shareCount = _Global.INT32(shareSetting["lv" + 1]["shareCount"]);
		    	int sessionCount = _Global.INT32(shareSetting["lv" + 1]["sessionCount"]);		    	
		    	// Pops on every multiple of lv1's sessionCount, e.g. sessions 3, 6, 9 with the
		    	// built-in 3.
		    	if(sessionCnt >= sessionCount && sessionCnt % sessionCount == 0){
		    		isPop = true;
		    	}		    	
    		}
    		else{		    	
		    	// From the highest level down, the first level whose sessionCount is reached
		    	// (counted from last3ShareSessions) decides; a larger interval than the stored one
		    	// is adopted and pops at once, else the stored interval must have passed since the
		    	// last popup. Example: sessions 40, base 5, stored interval 10: lv4 (50) fails,
		    	// lv3 (25) passes and 25 > 10, so the interval becomes 25 and it pops.
		    	for (int level = settingHeight; level >= 1; level--) {		    					    	
			    	int shareCount = _Global.INT32(shareSetting["lv" + level]["shareCount"]);			    	
			    	int sessionCount = _Global.INT32(shareSetting["lv" + level]["sessionCount"]);			    	
			    	// Levels whose threshold is not reached are skipped and the loop moves to the
			    	// next lower level.
			    	if (sessionCnt - last3ShareSessions >= sessionCount){
				    	if (sessionCount > popupShareMenuInterval)    //三次之间有升级
				    	{
				    		popupShareMenuInterval = sessionCount;
				    		Datas.instance().setLastPopupShareSession(sessionCnt);				    		
				    		Datas.instance().setPopupShareMenuInterval(popupShareMenuInterval);
				    		isPop = true;
				    		break;
				    	}
				    	else if (sessionCnt - lastPopupShareSession >= popupShareMenuInterval){
				    		Datas.instance().setLastPopupShareSession(sessionCnt);
				    		isPop = true;
				    		break;
				    	}
			    	}	    	
		    	}
    		}	    	
            // Join time and now are both server seconds; 10,000,000 ticks per second turns them
            // into TimeSpans so whole-day differences can be compared.
            TimeSpan joinTime = new TimeSpan(getJoinTime() * 10000000L);
            // Players who joined less than 7 days ago never see it, whatever the counts said.
            if (new TimeSpan(unixtime() * 10000000L).TotalDays - joinTime.TotalDays < 7)
                isPop = false;	
            _Global.Log("111111111, isPop: " + isPop + "  isShareDlgOpened:" + isShareDlgOpened);
            
            // The flag is set before pushing so a repeated call while the dialog is up does
            // nothing.
            if(isPop == true && isShareDlgOpened == false){
                isShareDlgOpened = true;
                ConfirmDialog dlg = MenuMgr.getInstance().getConfirmDialog();
                // Layout values are applied to the shared confirm dialog before the push.
                dlg.setLayout(600, 380);
                dlg.setTitleY(60);
                dlg.setContentRect(70, 140 , 0 , 100);
                MenuMgr.getInstance().PushConfirmDialog(Datas.getArString("Share.InvitePopup"), "", ToCallable(shareOkClick), ToCallable(shareCancelClick));
                dlg.setDefaultButtonText();
                if(dlg.btnClose){
                    // The close button also clears the flag, the same as cancel.
                    dlg.btnClose.OnClick = new Action(shareCloseBtnClick);
                }
            }
    	}
    }
    /// <summary>
    /// Pops the dialog, returns to MainChrom and opens its share view.
    /// </summary>
    void shareOkClick(){
        MenuMgr.instance.PopMenu("");
        MenuMgr.instance.SwitchMenu("MainChrom", null, "trans_pop");
        MenuMgr.getInstance().MainChrom.OpenShare();
        isShareDlgOpened = false;
    }
    void shareCancelClick(){
        MenuMgr.getInstance().PopMenu("");
        isShareDlgOpened = false;
    }
    void shareCloseBtnClick()
    {
        MenuMgr.getInstance().PopMenu("");
        isShareDlgOpened = false;
    }

    /// <summary>
    /// City and field both play the field loop and world plays the map loop; each queues the forest
    /// loop as the next track for SwitchMusicLogic. Other levels leave the music alone.
    /// </summary>
    void PlaySceneMusic(int level)
    {
        if (level == CITY_SCENCE_LEVEL)
        {
            SoundMgr.instance().PlayMusic("KoCM_Field_Loop", false);
            setCurMusicName("KoCM_Field_Loop");
            setLastMusicName("KBN_forest_loop");
            setLoopCntOfCurMusic(1);
        }
        else if (level == FIELD_SCENCE_LEVEL)
        {
            SoundMgr.instance().PlayMusic("KoCM_Field_Loop", false);
            setCurMusicName("KoCM_Field_Loop");
            setLastMusicName("KBN_forest_loop");
            setLoopCntOfCurMusic(1);
        }
        else if (level == WORLD_SCENCE_LEVEL)
        {
            SoundMgr.instance().PlayMusic("KoCM_Map_Loop", false);
            setCurMusicName("KoCM_Map_Loop");
            setLastMusicName("KBN_forest_loop");
            setLoopCntOfCurMusic(1);
        }
    }

    /// <summary>
    /// Called each frame from Update; when the current track stops it either replays it or swaps to
    /// the other queued track. Example: after entering the city, the field loop ends, the forest
    /// loop starts with 3 or 4 plays, then the field loop returns with one play.
    /// </summary>
    public override void SwitchMusicLogic()
    {
        // Does nothing while the sound manager is missing.
        if (!SoundMgr.instance())
            return;
        // Works only in the gap after a track stopped, since music is started without looping.
        if (!SoundMgr.instance().IsMusicPlaying())
        {
            // Plays remaining above 1: count one down and replay the same track.
            if (getLoopCntOfCurMusic() > 1)
            {
                setLoopCntOfCurMusic(getLoopCntOfCurMusic() - 1);
                SoundMgr.instance().PlayMusic(curMusicName, false);
            }
            else
            {
                // Swap current and last so the two tracks alternate.
                string nextMusic = getLastMusicName();
                setLastMusicName(getCurMusicName());
                setCurMusicName(nextMusic);
                SoundMgr.instance().PlayMusic(nextMusic, false);
                // The two scene loops get a single play.
                if (getCurMusicName() == "KoCM_Field_Loop" || getCurMusicName() == "KoCM_Map_Loop")
                    setLoopCntOfCurMusic(1);
                else
                {
                    // Random.Range with ints excludes the max, so other tracks get 3 or 4 plays.
                    int loopCnt = UnityEngine.Random.Range(3, 5);
                    setLoopCntOfCurMusic(loopCnt);
                }
            }
        }
    }

    /// <summary>
    /// Scheduled after first load and after the FTE branch to drop assets no longer referenced.
    /// </summary>
    public override void FreeRAM()
    {
        Resources.UnloadUnusedAssets();
    }

    // FTE 结束后第一个弹出框
    public override void OpenGamble()
    {
        // Opens the gamble menu only when the seed's hasFreePlay value equals the string "true".
        HashObject seed = instance().getSeed();
        if (seed["hasFreePlay"] != null && RuntimeServices.EqualityOperator(seed["hasFreePlay"].Value , (string)"true"))
            MenuMgr.instance.SwitchMenu("GambleMenu", null);
    }


    public override void OpenTOS()
    {
        if (IsTOS)
            MenuMgr.instance.PushMenu("TOSMenu", TOSParam, "trans_pop");
    }

    /// <summary>
    /// generateOfferData returns null when the activity is not running, in which case the menu gets
    /// a null parameter.
    /// </summary>
    public override void OpenBeginnerOffer()
    {
        Hashtable offerData = this.generateOfferData();
        MenuMgr.instance.PushMenu("BeginnerOffer", offerData,"trans_pop");
    }

    /// <summary>
    /// True only when the t3 activity runs, the player's payingStatus is 1, no offerId other than
    /// -1 is present, and more than one day (server time) has passed since the last pop.
    /// </summary>
    private bool checkBeginnerOffer()
    {
        if (seed["activity"] != null &&
             seed["activity"]["t3"] != null &&
             RuntimeServices.EqualityOperator(seed["activity"]["t3"]["isRunning"].Value, 1) &&
             _Global.INT32(seed["activity"]["payingStatus"]) == 1)
        {
            HashObject offer = seed["activity"]["t3"]["offer"];
            if (offer != null && offer["offerId"] != null && _Global.INT32(offer["offerId"].Value) != -1)      //有该活动所有销毁的话，其他的都为-1，直接返回不进行服务器申请。
            {
                return false;
            }

            // A stored time of 0 counts as long ago, so the first check passes.
            long popTime = Datas.instance().getBeginnerOfferPopTime();
            TimeSpan popTimeDT = new TimeSpan(popTime * 10000000L);
            // Difference of whole days as doubles: popped at T, checked at T + 86400 gives exactly
            // 1, still blocked; it must exceed 1.
            if (new TimeSpan(unixtime() * 10000000L).TotalDays - popTimeDT.TotalDays <= 1)
            {
                return false;
            }
            else
                return true;
        }
        return false;
    }

    /// <summary>
    /// Copies the offer's display and price fields into a Hash for the BeginnerOffer menu; each
    /// field is read without a null check, so the offer must contain all of them when t3 is
    /// running.
    /// </summary>
    private Hashtable generateOfferData()
    {
        Hashtable data = null;
        if (seed["activity"] != null &&
             seed["activity"]["t3"] != null &&
             RuntimeServices.EqualityOperator(seed["activity"]["t3"]["isRunning"].Value, 1))
        {
            HashObject offer = seed["activity"]["t3"]["offer"];
            data = new Hash();
            data.Add("description",   offer["chestDesc"].Value);
            data.Add("chestName",     offer["chestName"].Value);
            data.Add("offerName",     offer["offerName"].Value);
            data.Add("bannerDesc",    offer["bannerDesc"].Value);
            data.Add("offerDesc",     offer["offerDesc"].Value);
            data.Add("worth",         offer["chestWorth"].Value);
            data.Add("pricePointDesc",offer["pricePointDesc"].Value );
            data.Add("buyDirect",     offer["buyDirect"].Value);
            data.Add("pricePoint",    offer["pricePoint"].Value );
        }

        return data;
    }

    /// <summary>
    /// Opens PlayerSetting on its PrivetorId page, runs Game Center auth when it closes, and stores
    /// the prompt time for needPopupPrivetorId.
    /// </summary>
    public override void OpenPlayerSetting()
    {
        MenuMgr.instance.SwitchMenu("PlayerSetting", null, "trans_pop");
        PlayerSetting ps = MenuMgr.instance.getMenu("PlayerSetting") as PlayerSetting;
        if (ps != null)
        {
            // Auth is chained to closing, so the Game Center dialog does not overlap the prompt.
            ps.CloseCallback = ToCallable(delegate() {
                GameCenterAuthor();
            });
            ps.SwitchToPrivetorID();
        }
        
        // Stored as local DateTime ticks; passOneDay compares calendar dates on it.
        Datas.instance().setLastPrivetorIdTime(DateTime.Now.Ticks);
    }

    #region FTE
    public override void fte_checkFTE() { fteMgr.Init(); }

    public override void fte_startFTE() { fteMgr.startFTE(); }
    
    public override void fte_preInitSeed() { }    

    #endregion

    /// <summary>
    /// Starts Game Center authentication only when the seed's serverSetting.gameCenterBindOpen is
    /// 1.
    /// </summary>
    void GameCenterAuthor()
    {
        if (RuntimeServices.EqualityOperator(seed["serverSetting"], null) == false
            && _Global.INT32(seed["serverSetting"]["gameCenterBindOpen"]) == 1)
            GameCenterHelper.Authenticate();
    }

    #region GameCenter Call Back
    /// <summary>
    /// Native auth failure: disables the helper, clears the stored local player id and alias, and
    /// tells listeners the id changed.
    /// </summary>
    public override void GameCenter_AuthERROR(string error)
    {
        GameCenterHelper.SetEnable(false);

        _Global.Log("GameCenter_AuthERROR");

        Datas.instance().SetGameCenterPlayerId(string.Empty);
        Datas.instance().SetGameCenterAlias(string.Empty);
        MenuMgr.getInstance().sendNotification(Constant.Notice.GAMECENTER_ID_CHANGED, null);
    }

    /// <summary>
    /// Native auth success with "playerId\nalias". It saves the local identity, syncs achievements
    /// if that id is already bound, and otherwise may show a bind prompt, limited to one per
    /// calendar day and three per player id.
    /// </summary>
    public override void GameCenter_AuthSuccess(string success)
    {
        // Ignored during a forbidden-menu FTE, before the first scene loads, or when binding is
        // switched off in the seed.
        if (NewFteMgr.Instance().IsForbidMenuEvent == true)
            return;

        if (!bCanGCAuth) return;
        if (RuntimeServices.EqualityOperator(seed["serverSetting"], null) == true
            || _Global.INT32(seed["serverSetting"]["gameCenterBindOpen"]) != 1)
            return;
        _Global.Log("GameCenter_AuthSuccess");
        string playerId_binded = Datas.instance().GetGameCenterPlayerId_Binded();
        string playerId_local = Datas.instance().GetGameCenterPlayerId();
        string alias_binded = Datas.instance().GetGameCenterAlias_Binded();
        // The string is split at the first newline; without one it is treated as malformed and
        // dropped.
        int i = success.IndexOf("\n");
        if (i < 0 || i >= success.Length)
        {
            // broken error string
            return;
        }
        // Everything after the first newline is the alias, including any further newlines.
        string playerId = success.Substring(0, i);
        string alias = success.Substring(i + 1);
        // save local info first
        Datas.instance().SetGameCenterPlayerId(playerId);
        Datas.instance().SetGameCenterAlias(alias);
        MenuMgr.getInstance().sendNotification(Constant.Notice.GAMECENTER_ID_CHANGED, null);
        // if already binded correct account, just check and sync the achievements
        if (playerId == playerId_binded)
        {
            // refresh alias only
            if (alias != alias_binded)
                Datas.instance().SetGameCenterAlias_Binded(alias);
            GameCenterHelper.SyncGameCenterAchievement();
            return;
        }
        // Helper stays disabled until a binding is settled.
        GameCenterHelper.SetEnable(false);
        // The eight-digit year-month-day string is itself the PlayerPrefs key that marks a prompt
        // shown today.
        string day = DateTime.Now.ToString("yyyyMMdd");
        // A different local player resets both the total prompt count and today's mark.
        if (playerId != playerId_local)
        {
            PlayerPrefs.SetInt("gamecenter_bind_notice_count", 0);
            PlayerPrefs.SetInt(day, 0);
        }
        int notice_count = PlayerPrefs.GetInt("gamecenter_bind_notice_count", 0);
        // At most three prompts per player id.
        if (notice_count >= 3) return;
        // And at most one per day; both counters are updated before the check starts.
        if (PlayerPrefs.GetInt(day, 0) == 1) return;
        PlayerPrefs.SetInt(day, 1);
        PlayerPrefs.SetInt("gamecenter_bind_notice_count", (notice_count + 1));
        CheckGameCenterIdForBind(null, playerId, alias);
    }

    /// <summary>
    /// Holds the values the server callback and dialog need; do_Switch pops the confirm dialog and
    /// then runs the chosen action.
    /// </summary>
    class CheckGameCenterIdForBind_cbContext
    {
        public Boo.Lang.ICallable callback;
        public string playerId;
        public string alias;
        public Boo.Lang.ICallable toConfirm;
        /// <summary>
        /// toConfirm is filled in after the server reply, before the dialog is pushed.
        /// </summary>
        public void do_Switch()
        {
            MenuMgr.instance.PopMenu("");
            if (RuntimeServices.EqualityOperator(toConfirm, null) == false) toConfirm.Call(new object[0]);
        }
    }

    /// <summary>
    /// Asks the server about a Game Center id and either records it silently or asks the player to
    /// confirm one of three actions: bind it, switch to a guest or other account, or switch to the
    /// account already linked to it.
    /// </summary>
    public override void CheckGameCenterIdForBind(Boo.Lang.ICallable callback, string playerIdAuth, string aliasAuth)
    {
        CheckGameCenterIdForBind_cbContext context = new CheckGameCenterIdForBind_cbContext();
        context.callback = callback;
        context.playerId = playerIdAuth;
        context.alias = aliasAuth;
        // Everything below runs in the server reply callback.
        UnityNet.CheckGameCenerIdStatus(context.playerId, ToCallable(delegate(HashObject result) {
            bool need_link = true;
            string msg = Datas.getArString("GameCenter.LinkAccountWarning");
            int this_tvuid = _Global.INT32(result["tvuid"]);
            bool exist = false;
            string saved_playerId = Datas.instance().GetGameCenterPlayerId_Binded();
            Boo.Lang.ICallable toConfirm = null;
            // Id unknown to the server.
            if (RuntimeServices.EqualityOperator(result["exists"].Value, false))   // gamecenter ID is new for this account (player may already has account)
            {
                // need_link is always true here, so this tests that no id is bound on this device
                // yet; then the player is offered to bind this id.
                if (string.IsNullOrEmpty(saved_playerId) == need_link)
                {
                    msg = Datas.getArString("GameCenter.LinkAccountWarning");
                    toConfirm = ToCallable(delegate() {
                        GameCenterHelper.bindGameCenterId(context.playerId, context.alias, context.callback);
                    });
                }
                else
                {
                    // A bound id already exists: the message depends on whether the server reports
                    // a guest user, but either way the action is a switch to the guest account.
                    if (result["guestexists"] != null && RuntimeServices.EqualityOperator(result["guestexists"].Value, true))    // guestuser exist
                        msg = Datas.getArString("GameCenter.SwitchToGuestAccount");
                    else
                        msg = Datas.getArString("GameCenter.IDHasChanged");
                    toConfirm = ToCallable(delegate()
                    {
                        GameCenterHelper.switchGuestAccount(context.callback);
                    });
                }
            }
            else if (Datas.instance().tvuid() != this_tvuid)
            {
                // Id linked to another account: offer switching to it, with the alias put into the
                // message.
                msg = string.Format(Datas.getArString("GameCenter.IdAlreadyLinked"), context.alias);
                toConfirm = ToCallable(delegate()
                {
                    GameCenterHelper.switchGameCenterAccount(context.playerId, context.alias, context.callback);
                });
            }
            else
            {
                // Id already linked to this account: record it locally and sync achievements
                // without a dialog.
                Datas.instance().SetGameCenterPlayerId_Binded(context.playerId);
                Datas.instance().SetGameCenterAlias_Binded(context.alias);
                GameCenterHelper.SyncGameCenterAchievement();
                return;
            }
            // Stored in the context because do_Switch reads it when confirm is pressed.
            context.toConfirm = toConfirm;
            ConfirmDialog dlg = MenuMgr.instance.getConfirmDialog();
            dlg.setLayout(600, 380);
            dlg.setTitleY(60);
            dlg.setContentRect(70, 85, 0, 160);
            // Cancel gets no callback, so declining only closes the dialog.
            MenuMgr.getInstance().PushConfirmDialog(msg, "", ToCallable(context.do_Switch), null);
            dlg.setDefaultButtonText();
        }));
    }

    #endregion GameCenter Call Back

    #region Native Callback

    /// <summary>
    /// Native text input returned; guid is parsed to an int and routed to chat, alliance wall or
    /// maintenance chat. Unknown ids are ignored.
    /// </summary>
    public override void InputBoxReturn(string guid)
    {
        int i = _Global.INT32(guid);
        if (i == Constant.InputBoxGuid.CHAT_INPUT)
            chatInputReturn();
        else if (i == Constant.InputBoxGuid.ALLIANCEWALL_INPUT)
            allianceWallInputReturn();
        else if (i == Constant.InputBoxGuid.MAINTAINANCECHAT_INPUT)
            maintainanceChatInputReturn();
    }

    /// <summary>
    /// Native keyboard hidden; unknown ids fall back to deactivating the generic keyboard.
    /// </summary>
    public override void InputBoxHidden(string guid)
    {
        int i = _Global.INT32(guid);
        if (i == Constant.InputBoxGuid.CHAT_INPUT)
            chatInputHide();
        else if (i == Constant.InputBoxGuid.ALLIANCEWALL_INPUT)
            allianceWallInputHide();
        else if (i == Constant.InputBoxGuid.MAINTAINANCECHAT_INPUT)
            maintainanceChatInputHide();
        else
            nomalInputHidden();
    }

    /// <summary>
    /// Only when a keyboard object exists.
    /// </summary>
    void nomalInputHidden()
    {
        if (InputText.getKeyBoard() != null)
            InputText.getKeyBoard().active = false;
    }

    void chatInputReturn()
    {
        ChatMenu chat = MenuMgr.instance.getChatMenu();
        chat.Return();
    }

    void chatInputHide()
    {
        ChatMenu chat = MenuMgr.instance.getChatMenu();
        chat.Hide();
    }

    void maintainanceChatInputHide()
    {
        MaintainanceChatMenu maintainanceChat = MenuMgr.instance.getMenu("MaintainanceChatMenu") as MaintainanceChatMenu;
        if (maintainanceChat)
            maintainanceChat.Hide();
    }
    void maintainanceChatInputReturn()
    {
        MaintainanceChatMenu maintainanceChat = MenuMgr.instance.getMenu("MaintainanceChatMenu") as MaintainanceChatMenu;
        if (maintainanceChat)
            maintainanceChat.Return();
    }

    void allianceWallInputReturn()
    {
        AllianceMenu alliance = MenuMgr.getInstance().getMenu("AllianceMenu") as AllianceMenu;
        if (alliance)
        {
            AllianceWallCon wall = alliance.tab_report.wallCon;
            wall.Return();
        }
    }

    void allianceWallInputHide()
    {
        AllianceMenu alliance = MenuMgr.getInstance().getMenu("AllianceMenu") as AllianceMenu;
        if (alliance)
        {
            AllianceWallCon wall = alliance.tab_report.wallCon;
            wall.Hide();
        }
    }
    
    /// <summary>
    /// Native message with the keyboard height as text; it is parsed to a float and passed on as
    /// the chat menu's move speed.
    /// </summary>
    void SetChatKeyboardHeight(string height)
    {
        float h = _Global.FLOAT(height);
        ChatMenu chat = MenuMgr.instance.getChatMenu();
        chat.setMoveSpeed(h);
    }

    void SetMaintainanceChatKeyboardHeight(string height)
    {
        float h= _Global.FLOAT(height);
        MaintainanceChatMenu maintainanceChat = MenuMgr.instance.getMenu("MaintainanceChatMenu") as MaintainanceChatMenu;
        if(maintainanceChat != null)
            maintainanceChat.setMoveSpeed(h);
    }

    void SetAlWallKeyboardHeight(string height)
    {
        AllianceMenu alliance = MenuMgr.getInstance().getMenu("AllianceMenu") as AllianceMenu;
        if (alliance)
        {
            float h = _Global.FLOAT(height);
            AllianceWallCon wall = alliance.tab_report.wallCon;
            wall.setMoveSpeed(h);
        }
    }

    /// <summary>
    /// Forwards the native rater dialog's choice as BI.
    /// </summary>
    void RaterDialogReturn(string action)
    {
        UnityNet.SendRaterBI(action);
    }

    /// <summary>
    /// True between buyAppProduct and the first payment result; each result callback clears it and
    /// lifts the input block.
    /// </summary>
    bool isBuyAppProduct = false;
    /// <summary>
    /// Starts a store purchase on the Amazon store or through the native store and blocks input
    /// until a result arrives.
    /// </summary>
    public override void buyAppProduct(string productId)
    {
        if (Datas.GetPlatform() == Datas.AppStore.Amazon)
            AmazonPayment.getInstance().BuyAppProduct(productId);
        else
            NativeCaller.BuyAppProduct(productId);
        // netBlock blocks menu input while the purchase is pending.
        MenuMgr.instance.netBlock = true;
        isBuyAppProduct = true;
    }

    /// <summary>
    /// Purchase success: unblocks input, forwards the receipt on iTunes, the macOS editor and
    /// Amazon, toasts on other Android stores, runs a pending buy-item callback once, then notifies
    /// listeners.
    /// </summary>
    public override void paymentOk(string msg) {
        if (isBuyAppProduct)
        {
            MenuMgr.instance.netBlock = false;
            isBuyAppProduct = false;
        }
        
        // The receipt text goes to Payment on these platforms; a plain Android store only gets a
        // toast.
        if (Datas.GetPlatform() == Datas.AppStore.ITunes
            || RuntimePlatform.OSXEditor == Application.platform
            || Datas.GetPlatform() == Datas.AppStore.Amazon)
            Payment.instance().responseToObjectC(msg);
        else if (RuntimePlatform.Android == Application.platform)
            MenuMgr.instance.PushMessage(Datas.getArString("ToastMsg.Payment_OK"));

        // The sound plays on every success, whichever platform handled it.
        SoundMgr.instance().PlayEffect("KBN_Purchase4", false);

        // The pending callback runs only for a non-empty message and is cleared right after, so it
        // cannot run twice.
        if (msg != null && msg != string.Empty && RuntimeServices.EqualityOperator(Payment.instance().getBuyItemOkCallback(), null) != true)
        {
            Payment.instance().BuyItemOkCallback();
            Payment.instance().resetBuyItemOkCallback();
        }
            
        string raterFlag = Datas.instance().getRaterFlag();

        MenuMgr.getInstance().sendNotification(Constant.Notice.PAYMENT_CLOSE, null);
    }

    /// <summary>
    /// JSON text overload; parses and delegates to the HashObject version.
    /// </summary>
    public override void paymentRewardByVerify(string result)
    {
        JSONParse parser = new JSONParse();
        HashObject ho = parser.Parse(result);
        paymentRewardByVerify(ho);
    }

    /// <summary>
    /// Adds the beginner-offer reward and opens the rater alert when the verify result carries
    /// rateActive.
    /// </summary>
    public override void paymentRewardByVerify(HashObject result)
    {
        Payment.instance().addBeginnerOfferReward(result);
        // Open Rater Dialog if necessary
        if (!RuntimeServices.EqualityOperator(result, null) && !RuntimeServices.EqualityOperator(result["rateActive"], null))
            CheckAndOpenRaterAlert(result["rateActive"]);
    }

    /// <summary>
    /// Only purchases started by buyAppProduct are handled; a pending buy-item callback produces a
    /// cancel BI and is cleared.
    /// </summary>
    public override void paymentCancel()
    {
        if (isBuyAppProduct)
        {
            MenuMgr.instance.netBlock = false;
            isBuyAppProduct = false;
            // The BI is sent only when a buy-item flow was waiting on this purchase.
            if (RuntimeServices.EqualityOperator(Payment.instance().getBuyItemOkCallback(), null) != true)
            {
                UnityNet.SendDirectPaymentBI(Constant.PaymentBI.Cancel,-1,null);
                Payment.instance().resetBuyItemOkCallback();
            }
        }
    }

    /// <summary>
    /// Only lifts the input block; no dialog is shown.
    /// </summary>
    public override void paymentError(string errorInfo)
    {
        if (isBuyAppProduct)
        {
            MenuMgr.instance.netBlock = false;
            isBuyAppProduct = false;
        }    
    }

    /// <summary>
    /// Error text whose first three characters are a numeric code and the rest the store's message;
    /// a result shorter than three characters makes Substring throw. Example: "012..." gives 12
    /// (verify error, not reported), "002..." gives 2 (cancel, reported but no dialog).
    /// </summary>
    public override void paymentErrorWithDlg(string result)
    {
        if (isBuyAppProduct)
        {
            MenuMgr.instance.netBlock = false;
            isBuyAppProduct = false;
        }

        // A null result only lifts the block.
        if (result == null)
            return;

        waitForLoadStrings();

        string msg = null;
        // Leading zeros are fine: "002" parses to 2.
        int numb = _Global.INT32(result.Substring(0, 3));
        string itunesMsg = result.Substring(3);
        Payment.instance().resetBuyItemOkCallback();
        // Codes other than 12 get a store-specific message on iTunes and Google Play; on other
        // stores msg stays null.
        switch (numb)
        {
            case 12:
                msg = Datas.getArString("Error.Payment_verify_error");
                break;
            default:
                if (Datas.GetPlatform() == Datas.AppStore.ITunes)
                    msg = Datas.getArString("Error.Payment_itunes_connect_error");
                else if (Datas.GetPlatform() == Datas.AppStore.GooglePlay)
                    msg = Datas.getArString("Error.Payment_googleplay_connect_error");
                break;
        }
        
        // Verify errors (12) are not reported to the server.
        if(numb != 12)
            UnityNet.reportPaymentErrorToServer(numb, itunesMsg);

        // Code 2 shows no dialog, per the inline note.
        if (numb != 2)  //取消支付
            ErrorMgr.instance().PushError(string.Empty, msg);
    }

    /// <summary>
    /// "v2" is a sentinel meaning no product list; any other text is parsed as JSON.
    /// </summary>
    public override void valideProducts(string msg)
    {
        if (msg == "v2")
            Payment.instance().setValideProducts(null);
        else
        {
            JSONParse parse = new JSONParse();
            Payment.instance().setValideProducts(parse.Parse(msg));
        }
    }

    /// <summary>
    /// When no purchase receipts are stored locally, it asks the server for the payment list and,
    /// on success, asks the store to replay pending purchases; errors are swallowed by an empty
    /// handler.
    /// </summary>
    public override void recoverBuyObserver()
    {
        Array lastReceipts = Payment.instance().getPaymentItems();
        // With receipts already stored nothing is requested.
        if (lastReceipts.length <= 0)
        {
            Boo.Lang.ICallable errFunc = ToCallable(delegate(string errorMsg, string errorCode) {
            });
            Payment.instance().reqPaymentList(ToCallable(recoverPaymentObserver), errFunc, false, false);
        }
    }

    /// <summary>
    /// Cancels the delayed recovery scheduled 15 s after the first load, if still pending.
    /// </summary>
    public override void cancelrecoverBuyObserver()
    {
        if (this.IsInvoking("recoverBuyObserver") == true)
            this.CancelInvoke("recoverBuyObserver");
    }

    /// <summary>
    /// Not shown on the Amazon store or when ErrorMgr is missing.
    /// </summary>
    public override void shareErrorDialog(string strKey)
    {
        if (Datas.GetPlatform() != Datas.AppStore.Amazon && RuntimeServices.EqualityOperator(ErrorMgr.instance(), null) != true)
            ErrorMgr.instance().PushError("", Datas.getArString(strKey), true, Datas.getArString("Common.OK"), null);
    }
    /// <summary>
    /// These share callbacks each forward to NewShareMenu only when the share menu exists;
    /// otherwise they are dropped.
    /// </summary>
    public override void shareLogoutOk(string str)
    {
        NewShareMenu shareMenu = null;
        if (MenuMgr.instance.getMenu("ShareMenu"))
        {
            shareMenu = MenuMgr.instance.getMenu("ShareMenu") as NewShareMenu;
            shareMenu.shareLogoutOk(str);
        }
    }

    public override void shareLoginOk(string str)
    {                
        NewShareMenu shareMenu = null;
        if (MenuMgr.instance.getMenu("ShareMenu"))
        {
            shareMenu = MenuMgr.instance.getMenu("ShareMenu") as NewShareMenu;
            shareMenu.shareLoginOk(str);
        }
    }

    public override void shareLoginFailed(string str)
    {
        NewShareMenu shareMenu = null;
        if (MenuMgr.instance.getMenu("ShareMenu"))
        {
            shareMenu = MenuMgr.instance.getMenu("ShareMenu") as NewShareMenu;
            shareMenu.shareLoginFailed(str);
        }
    }

    public override void shareSendOk(string str)
    {
        NewShareMenu shareMenu = null;
        if (MenuMgr.instance.getMenu("ShareMenu"))
        {
            shareMenu = MenuMgr.instance.getMenu("ShareMenu") as NewShareMenu;
            shareMenu.shareSendOk(str);
        }
    }
    
    public override void FBInviteSended(string str)
    {
        NewShareMenu shareMenu = null;
        if (MenuMgr.instance.getMenu("ShareMenu"))
        {
            shareMenu = MenuMgr.instance.getMenu("ShareMenu") as NewShareMenu;            
            shareMenu.shareSendInvite(str);
        }
    }

    /// <summary>
    /// Android-only store messages: two known flags show a forced error and unlock the screen; any
    /// other flag sends an empty CLIENT_ERROR report.
    /// </summary>
    public override void ShowMessage(string flag)
    {
        _Global.Log("show message begin. flag = " + flag);
        
        // Other platforms ignore the call.
        if(Application.platform != RuntimePlatform.Android)
            return;

        // flag matching is exact and case-sensitive.
        switch (flag)
        {
            case "not supported":
            {
                ErrorMgr.instance().ForcePushError("", Datas.getArString("Error.Google_play_purchase"));
                instance().LockScreen("false");
                break;
            }
            case "already purchased":
            {
                ErrorMgr.instance().ForcePushError("", Datas.getArString("MessagesModal.GoogleRestartPurchase"));
                instance().LockScreen("false");
                break;
            }
            default:
            {                
                UnityNet.reportErrorToServer("CLIENT_ERROR", null, null, "", false);
                break;
            }
        }
    }

    /// <summary>
    /// Hands the Google Play purchase data to the verifier.
    /// </summary>
    public override void VerifyPayment(string information)
    {
        GooglePlayPayment.VerifyPayment(information);
    }    

    public override void AmazonVerifyPayment(string userId, AmazonReceipt receipt)
    {
        if (Datas.GetPlatform() == Datas.AppStore.Amazon)
            AmazonPayment.getInstance().VerifyPayment(userId, receipt);
    }

    /// <summary>
    /// Case-insensitive "true" or "false" after trimming; any other text leaves netBlock unchanged.
    /// </summary>
    public override void LockScreen(string isLock)
    {
        if (isLock.Trim().ToLower() == "true")
            MenuMgr.instance.netBlock = true;
        else if (isLock.Trim().ToLower() == "false")
            MenuMgr.instance.netBlock = false;
    }

    /// <summary>
    /// Android back key routed to MenuMgr.
    /// </summary>
    public override void OnBackButtonClicked(String message)
    {
        _Global.Log("menu OnBackButtonClicked.");
        MenuMgr.instance.UpdateAndroidBackKey();
    }

    /// <summary>
    /// Retries signup through the same dialog as the server-time failure.
    /// </summary>
    public override void signupError(string errorMsg, string errorCode)   //signup 返回错误，重试
    {
        retryDlg(errorMsg, errorCode, ToCallable(delegate() { 
            UnityNet.signup(-1, ToCallable(this.signupOk), ToCallable(this.signupError));
        }));
    }

    /// <summary>
    /// Builds the TOS menu parameters from the seed's "tos" object; with no such object IsTOS is
    /// left as it was.
    /// </summary>
    void GetTOS(HashObject result)
    {
        if (RuntimeServices.EqualityOperator(result, null))
            return;

        // Each URL is read with _Global.ToString, so missing keys are passed on as whatever that
        // helper returns.
        this.IsTOS = true;
        this.TOSParam = new TOSMenu.TOSParam();
        this.TOSParam.PolicyURL = _Global.ToString(result["privacyPolicy"]);
        this.TOSParam.TermsURL = _Global.ToString(result["serviceTerms"]);
        this.TOSParam.AcceptURL = _Global.ToString(result["accept"]);
    }

    /// <summary>
    /// Stores the seed and derives session state from it: clock, TOS, rater, remote switches, gear,
    /// the current city and map centre. It ends by starting FTE checks, which lead to OnFTEInited
    /// and init().
    /// </summary>
    public override void getSeedOk(HashObject result)
    {
        Datas datas = Datas.instance();
        // Fourth and last progress marker in the load sequence.
        if (datas.getUserLoadBI() < 10001004)
        {
            UnityNet.SendBI(Constant.BIType.FTE, 100, 10001004);

            datas.setUserLoadBI(10001004);
        }

        // The clock is resynced to the seed reply time.
        gameTime = _Global.parseTime(result["restime"]);
        // Local login time in ticks; needRestart compares calendar days against it.
        datas.setLoginTime(DateTime.Now.Ticks);
        // Timestamp used by onLevelLoaded to add loading time to the clock.
        deltaTime = Time.realtimeSinceStartup;
        // Guards only the TOS lookup; the following lines read the seed without a check.
        if (!RuntimeServices.EqualityOperator(result, null) && !RuntimeServices.EqualityOperator(result["seed"], null))
            GetTOS(result["seed"]["tos"]);
        // From here the seed is shared by every component that init() sets up.
        seed = result["seed"];
        GetRater(seed["rater"]);
        // Remote calls are off unless serverSetting.allowOpenXRemoteCall is exactly 1.
        datas.SetOpenXEnable(false);
        if (RuntimeServices.EqualityOperator(seed["serverSetting"], null) == false)
        {
            if (RuntimeServices.EqualityOperator(seed["serverSetting"]["allowOpenXRemoteCall"], null) == false)
            {
                if (_Global.INT32(seed["serverSetting"]["allowOpenXRemoteCall"]) == 1)
                    datas.SetOpenXEnable(true);
            }
            
        }
        // Wheel game info goes to MainChrom, so the main menu must already exist (built in
        // firstRequire).
        MenuMgr.instance.MainChrom.SetWheelGameInfo(seed["wheelgame"]);
        // The knight gear list is cleared before being parsed again from the new seed.
        GearManager.Instance().GearKnights.Clear();
        ((IParser)GearManager.Instance().GearKnights).Parse(seed);
        if (RuntimeServices.EqualityOperator(seed["serverSetting"], null) == false)
        {
            if (RuntimeServices.EqualityOperator(seed["serverSetting"]["privetorGamesLink"], null) == false)
            {
                datas.SetPrivetorGamesLink(_Global.GetString(seed["serverSetting"]["privetorGamesLink"]));
            }
        }
        // Initializes the payment "blueLightData" from the seed.
        fix_hackSeed(seed);
        HashObject info = null;
        // City id saved from the last session.
        int loadCityId = datas.getCityId();
        HashObject cities = seed["cities"];
        // Probes keys _Global.ap + 0, + 1, ... until one is missing; the saved city is used if
        // found, otherwise the first city is picked and saved. Example: saved id 55 is not in the
        // seed, so the city at index 0 is used and its id overwrites 55.
        for (int i = 0; ; i++)
        {
            info = cities[_Global.ap + i];
            // An absent key ends the search.
            if (RuntimeServices.EqualityOperator(info, null))
            {
                currentcityinfo = cities[_Global.ap + 0];
                datas.saveCityId(_Global.INT32(currentcityinfo[_Global.ap + 0]));
                curCityOrder = _Global.INT32(currentcityinfo[_Global.ap + 6]);
                break;
            }

            // Field 0 is the id and field 6 the order.
            if (_Global.INT32(info[_Global.ap + 0]) == loadCityId)
            {
                currentcityinfo = info;
                curCityOrder = _Global.INT32(info[_Global.ap + 6]);
                break;
            }
        }

        // Id and map centre are taken from whichever city was chosen.
        curCityId = _Global.INT32(currentcityinfo[_Global.ap + 0]);
        mapInitCenterX = _Global.INT32(currentcityinfo[_Global.ap + 2]);
        mapInitCenterY = _Global.INT32(currentcityinfo[_Global.ap + 3]);

        // Alliance rights update only when the seed has them.
        HashObject allianceData = seed["alliancePermission"];
        if (RuntimeServices.EqualityOperator(allianceData, null) == false)
            AllianceRights.UpdateBySeed(allianceData);

        // Gear system settings and gear data come from the seed; the weaponry list is cleared
        // afterwards.
        GearSysController.UpdateFromSettingSeed(seed["serverSetting"]);
        GearManager.Instance().UpdateBySeed(seed);
        GearManager.Instance().GearWeaponry.Clear();

        // fteMgr.Init runs after the seed is set because the FTE flow ends up calling init(),
        // which reads it.
        fte_checkFTE();
        SyncPlayerData();

        // City controller data is set up from the same seed.
        MyCitiesController.Init(seed);

        _Global.Log("$$$$$  After getSeedOk : " + (DateTime.Now - startTime).TotalMilliseconds);
    }

    public override void getSeedError(string errorMsg, string errorCode)
    {
        retryDlg(errorMsg, errorCode, ToCallable(delegate() { 
            int tvuid = Datas.instance().tvuid();
            UnityNet.getSeed(tvuid, ToCallable(this.getSeedOk), ToCallable(this.getSeedError));
        }));
    }
#endregion

#region Init Methods for Init
    public override void preInit(object fteSeed){}
    
    /// <summary>
    /// Second half of startup, run as a coroutine from OnFTEInited: waits for every download,
    /// initializes subsystems and menus while advancing the bar to 80% and 90%, then loads the
    /// saved scene and starts sockets and reports.
    /// </summary>
    public override IEnumerator init()
    {
        Flags flags = Flags.instance();
        long startWait = (long)gameTime;
        long waitTime = 0;
        _Global.Log("$$$$$  Before checkGDSLoadFlags : " + (DateTime.Now - startTime).TotalMilliseconds);
        // Polls each frame until strings, data, all seven GDS tables and the mystery chest config
        // are loaded; download failures also set these flags, so the wait ends even then.
        while (!(flags.GM_STR_LOADED && flags.GM_DATA_LOADED && checkGDSLoadFlags() && flags.MYSTRY_CHEST_CONFIG))
        {
            yield return null;
        }
        _Global.Log("$$$$$  After checkGDSLoadFlags : " + (DateTime.Now - startTime).TotalMilliseconds);
        // Version numbers are written to PlayerPrefs only after all loads have reported.
        Datas.instance().setPlayerPrefs_DATAVERSION();
        GDSMgr.instance().setAllPlayerPrefs_GDSVERSION();
        
        // Zoom levels from the last saveData.
        cityScaleFactor = Datas.instance().getCityScale();
        fieldScaleFactor = Datas.instance().getFieldScale();

        // Components below read the seed, so getSeedOk must have run.
        CityQueue.instance().init(seed);

        initComponents();
        NewFteMgr.Instance().InitDatas();
        fteMgr.firstInitStep();

        // The yields let the loading bar redraw between heavy steps.
        loading.setLoadPercent(80);
        yield return null;

        // Quest data is prepared on a worker thread that nothing here waits for.
        System.Threading.Thread initQuestDataThread = new System.Threading.Thread(new System.Threading.ThreadStart(((Quests)Quests.instance()).initQuestData));
        initQuestDataThread.Start();
        
        MenuMgr.instance.InitInGameMenu();
        _Global.Log("$$$$$  After InitInGameMenu : " + (DateTime.Now - startTime).TotalMilliseconds);
        loading.setLoadPercent(90);
        yield return null;
        _Global.Log("$$$$$  After InitInGameMenu  yield: " + (DateTime.Now - startTime).TotalMilliseconds);
        // Level saved by saveData; 1 or lower means none usable, so the city is used.
        int lastSaveLevel = Datas.instance().scencelevel();
        if (lastSaveLevel <= 1)
            lastSaveLevel = CITY_SCENCE_LEVEL;
        // The scene load starts only once no menu is on the stack.
        while (MenuMgr.instance.getStackNum() > 0)
            yield return null;
        // Marked as loading so loadLevel does not start a second load; onLevelLoaded later marks
        // it loaded.
        loadingLevel[lastSaveLevel] = true;
        Application.LoadLevelAdditiveAsync(lastSaveLevel);

        // A nonzero PrivetorId counts as logged in.
        bLogin = Datas.instance().getPrivetorId() != 0 ? true : false;
        UserSetting.getInstance().initIgnoredUsers(seed);
        ChatNotices.instance().InitChatNotices();
        saleNotices.instance().InitsaleNotices();

        // Socket updates are only set up in test worlds.
        initSocketConnection();
        #region Update session count
        // Each startup counts as a session, and so does each resume.
        int sessionCnt = Datas.instance().getSessionCnt();
        Datas.instance().setSessionCnt(sessionCnt + 1);
        #endregion
        
        // Reports are downloaded only when there is no FTE manager or its FTE is finished.
        if (FTEMgr.getInstance() == null || FTEMgr.getInstance().isFinished)
            Message.getInstance().DownLoadReports(ToCallable(delegate(){ _Global.Log("download message success.......");}));
        _Global.Log("before get purchase");
        // Asks the native side for outstanding purchases.
        NativeCaller.GetPurchase();
        _Global.Log("after get purchase.");

        // From here onBuildingStart and pause saving are active.
        initOver = true;
        GearNet.Instance().knightGearList();
    }

    /// <summary>
    /// In test worlds, opens a socket to the seed's address, identified as "worldid_tvuid" (world
    /// 12 and tvuid 345 give {"player_id": "12_345"}), and turns each "job_completed" message into
    /// a forced seed update.
    /// </summary>
    void initSocketConnection()
    { 
        // Outside test worlds seedUpdateAfterQueue keeps polling by request, because SocketAdapter
        // is not ready.
        if (RuntimeServices.ToBool(seed["player"]["inTestWorld"].Value))
        {
            object obj = seed["player"]["socketIp"] == null ? null : (object)seed["player"]["socketIp"].Value;
            if (!(obj is string))
                obj = RuntimeServices.Coerce(obj, typeof(string));
            string socketIp = (string)(obj);
            int socketPort = _Global.INT32(seed["player"]["socketPort"]);
            // Hand-built JSON with the ids inserted as text.
            string uidInfo = "{\"player_id\": \"" + Datas.instance().worldid() + "_" + Datas.instance().tvuid() + "\"}";
            SocketAdapter.Connect(socketIp, socketPort, uidInfo);
            SocketCallBack scb = new SocketCallBack();
            scb.Operation = "job_completed";
            // The handler goes through instance(), so it follows the current singleton.
            scb.Method = ToCallable(delegate(object result) {                
                instance().seedUpdateSocket(true);
            });
            SocketAdapter.RegisterHandler(scb);
        }
    }

    /// <summary>
    /// Initializes each game subsystem from the seed, in this fixed order.
    /// </summary>
    void initComponents()
    {
        Utility utility = Utility.instance();
        utility.init(seed);
        General.instance().init(seed);
        SpeedUp.instance().init(seed);
        LevelUp.instance().init(seed);
        Quests.instance().init(seed);
        Research.instance().init(seed);
        Resource.instance().init(seed);
        Barracks.instance().init(seed);
        Building.instance().init(seed);
        BuildingQueueMgr.instance().init(seed);
        UpdateSeed.instance().init(seed);
        MyItems.instance().init(seed);
        Prop.getInstance().init(seed);
        RallyPoint.instance().init(seed);
        Walls.instance().init(seed);
        Embassy.instance().init(seed);
        Bookmark.instance().init(seed);
        Attack.instance().init(seed);
        Scout.instance().init(seed);
        WildernessMgr.instance().init(seed);
        Castle.instance().init(seed);
        Player.getInstance().init(seed);
        March.instance().init(seed);
        Watchtower.instance().init(seed);
        Alliance.getInstance().init(seed);
        Museum.init(seed);
        WorkShop.instance().init(seed);
    }

    /// <summary>
    /// Switches the current city by id: updates the saved id, the current info and the map centre,
    /// then re-initializes city-dependent components, menus and the scene controllers.
    /// </summary>
    public override void changeCity(int cityId)
    {
        // Choosing the current city does nothing.
        if (cityId == curCityId)
        {
            return;
        }
        HashObject cityInfo = null;
        HashObject cities = seed["cities"];
        // Same probing of consecutive keys as getSeedOk; an id not in the seed returns without any
        // change.
        for (int i = 0; ; i++)
        {
            cityInfo = cities[_Global.ap + i];
            if (RuntimeServices.EqualityOperator(cityInfo, null))
            {
                return;
            }

            if (_Global.INT32(cityInfo[_Global.ap + 0]) == cityId)
            {
                curCityOrder = _Global.INT32(cityInfo[_Global.ap + 6]);
                break;
            }
        }
        
        // The saved id makes the next launch start in this city.
        Datas.instance().saveCityId(cityId);
        currentcityinfo = cityInfo;
        curCityId = cityId;
        mapInitCenterX = _Global.INT32(currentcityinfo[_Global.ap + 2]);
        mapInitCenterY = _Global.INT32(currentcityinfo[_Global.ap + 3]);
        
        // Components run again before menus, and controllers last.
        initComponentsAfterChangeCity();
        MenuMgr.instance.InitInGameMenuAfterChangeCity();

        // Controllers that have not loaded are skipped; the map only repaints.
        if (cityController)
            cityController.init();
        if (fieldController)
            fieldController.init();
        if (mapController)
            mapController.repaint(true);
    }

    /// <summary>
    /// Reset only the subsystems whose state depends on the current city.
    /// </summary>
    void initComponentsAfterChangeCity()
    {
        Research.instance().resetAfterChangeCity();
        Resource.instance().InitAfterChangeCity();
        Barracks.instance().InitAfterChangeCity();
        Walls.instance().InitAfterChangeCity();
        Scout.instance().init(seed);
        March.instance().init(seed);
        WildernessMgr.instance().init(seed);
        Watchtower.instance().init(seed);
    }

    #endregion

    #region Methods for Update GDS

    /// <summary>
    /// Asks the server for a newer data file than the saved version; the result is parsed on a
    /// worker thread that sets GM_DATA_LOADED, and a failure sets the flag too so init() stops
    /// waiting.
    /// </summary>
    void checkData()
    {
        string ver = Datas.instance().getPlayerPrefs_DATAVERSION();
        
        Array data = new Array();        
        data.Add("data");
        data.Add(ver);
        
        // Cleared before the request so init() waits for this download.
        Flags.instance().GM_DATA_LOADED = false;
        // The ok callback receives the file bytes and text.
        Boo.Lang.ICallable okFunc = ToCallable(delegate(byte[] bytes, string texts) {
            _Global.Log("Data check OK");
            // The field keeps the thread for HandleLog to join.
            saveDataThread = new System.Threading.Thread(delegate()
                {
                    Datas.instance().setData(bytes, texts, true, false);
                    Flags.instance().GM_DATA_LOADED = true;
                    _Global.Log("data ok get Flags.GM_DATA_LOADED:" + Flags.instance().GM_DATA_LOADED);                    
                });
            saveDataThread.Start();
        });
        
        // On failure the previously loaded data is kept.
        Boo.Lang.ICallable failFunc = ToCallable(delegate(string msg, string errorCode) {
            Flags.instance().GM_DATA_LOADED = true;
            _Global.Log("Data check Error:" + msg);
            _Global.Log("data error get Flags.GM_DATA_LOADED:" + Flags.instance().GM_DATA_LOADED);
        });
        UnityNet.checkData(data, okFunc, failFunc);
    }

    /// <summary>
    /// Public entry; the comparison runs as a coroutine.
    /// </summary>
    public override void checkGDSReload(HashObject gdsVer)
    {
        this.StartCoroutine( priv_chkGDSReload(gdsVer));
    }

    /// <summary>
    /// For each table key present in gdsVer, a different version starts a reload and an equal one
    /// marks that table reloaded; keys that are absent leave their flag as it was. It then waits
    /// for all seven reload flags and offers a restart if any reload asked for one.
    /// </summary>
    IEnumerator priv_chkGDSReload(HashObject gdsVer)
    {
        // Nothing happens for a null version object.
        if (RuntimeServices.EqualityOperator(gdsVer, null) == false)
        {
            // The else binds to the inner if: it runs only when the key exists and the version is
            // unchanged.
            if (RuntimeServices.EqualityOperator(gdsVer["building"], null) == false)
                if (_Global.GetString(gdsVer["building"]) != ((GDS)(GDS_Building.instance())).getVersion())
                    StartCoroutine(reloadGDS(Constant.GDSTYPE.BUILDING));
                else
                    Flags.instance().D_GDS_BUILDING_RELOADED = true;
            if (RuntimeServices.EqualityOperator(gdsVer["troop"], null) == false)
                if (_Global.GetString(gdsVer["troop"]) != ((GDS)(GDS_Troop.instance())).getVersion())
                    StartCoroutine(reloadGDS(Constant.GDSTYPE.TROOP));
                else
                    Flags.instance().D_GDS_TROOP_RELOADED = true;
            if (RuntimeServices.EqualityOperator(gdsVer["gear"], null) == false)
                if (_Global.GetString(gdsVer["gear"]) != ((GDS)(GearGDS.instance())).getVersion())
                    StartCoroutine(reloadGDS(Constant.GDSTYPE.GEAR));
                else
                    Flags.instance().D_GDS_GEAR_RELOADED = true;
            if (RuntimeServices.EqualityOperator(gdsVer["gearSkill"], null) == false)
                if (_Global.GetString(gdsVer["gearSkill"]) != ((GDS)(GearSkillGDS.instance())).getVersion())
                    StartCoroutine(reloadGDS(Constant.GDSTYPE.GEARSKILL));
                else
                    Flags.instance().D_GDS_GEARSKILL_RELOADED = true;
            if (RuntimeServices.EqualityOperator(gdsVer["gearLevelUp"], null) == false)
                if (_Global.GetString(gdsVer["gearLevelUp"]) != ((GDS)(GearLevelUpGDS.instance())).getVersion())
                    StartCoroutine(reloadGDS(Constant.GDSTYPE.GEARLEVELUP));
                else
                    Flags.instance().D_GDS_GEARLEVELUP_RELOADED = true;
            if (RuntimeServices.EqualityOperator(gdsVer["sysConfig"], null) == false)
                if (_Global.GetString(gdsVer["sysConfig"]) != ((GDS)(GearSysUnlockGDS.instance())).getVersion())
                    StartCoroutine(reloadGDS(Constant.GDSTYPE.GEAR_SYS_UNLOCK));
                else
                    Flags.instance().D_GDS_GEAR_SYS_UNLOCK_RELOADED = true;
            if (RuntimeServices.EqualityOperator(gdsVer["gearItemChest"], null) == false)
                if (_Global.GetString(gdsVer["gearItemChest"]) != ((GDS)(GearItemChestListGDS.instance())).getVersion())
                    StartCoroutine(reloadGDS(Constant.GDSTYPE.GEAR_ITEM_CHESTLIST));
                else
                    Flags.instance().D_GDS_GEAR_ITEM_CHESTLIST_RELOADED = true;
            // Waits each frame until all seven reload flags are true.
            while (checkGDSReloadFlags() == false)
            {
                yield return null;
            }
            // A nonzero restart flag shows a dialog whose button calls restartGame.
            if (Flags.instance().GetRestartGameFlag() != 0)
                ErrorMgr.instance().PushError("", Datas.getArString("PopUpInfor.InGame_Restart_Content"), false, Datas.getArString("FTE.Restart"), ToCallable(restartGame));
        }
    }

    /// <summary>
    /// Reloads one table: clears its restart bit, downloads it in reload mode, waits for its flag,
    /// then marks its file as permanently cached.
    /// </summary>
    IEnumerator reloadGDS(string gdsType)
    {
        Flags flags = Flags.instance();
        if (gdsType == Constant.GDSTYPE.BUILDING)
        {
            // Clears this table's bit in the restart flags.
            Flags.instance().ResetRestartGameFlag(Flags.GDS_Building_RestartGame_Offset);
            checkGDS_Building(true);
            while (flags.D_GDS_BUILDING_RELOADED == false)
                yield return null;
            // Runs only after the flag is set, which happens on success and on failure alike.
            Datas.instance().PermanentCacheFile(GDS_Building.instance().getFullFilePath());
        }
        else if (gdsType == Constant.GDSTYPE.TROOP)
        {
            Flags.instance().ResetRestartGameFlag(Flags.GDS_Troop_RestartGame_Offset);
            checkGDS_Troop(true);
            while (flags.D_GDS_TROOP_RELOADED == false)
                yield return null;
            Datas.instance().PermanentCacheFile(GDS_Troop.instance().getFullFilePath());
        }
        else if (gdsType == Constant.GDSTYPE.GEAR)
        {
            Flags.instance().ResetRestartGameFlag(Flags.GDS_Gear_RestartGame_Offset);
            checkGDS_Gear(true);
            while (flags.D_GDS_GEAR_RELOADED == false)
                yield return null;
            Datas.instance().PermanentCacheFile(GearGDS.instance().getFullFilePath());
        }
        else if (gdsType == Constant.GDSTYPE.GEARSKILL)
        {
            Flags.instance().ResetRestartGameFlag(Flags.GDS_GearSkill_RestartGame_Offset);
            checkGDS_GearSkill(true);
            while (flags.D_GDS_GEARSKILL_RELOADED == false)
                yield return null;
            Datas.instance().PermanentCacheFile(GearSkillGDS.instance().getFullFilePath());
        }
        else if (gdsType == Constant.GDSTYPE.GEARLEVELUP)
        {
            Flags.instance().ResetRestartGameFlag(Flags.GDS_GearLevelUp_RestartGame_Offset);
            checkGDS_GearLevelUp(true);
            while (flags.D_GDS_GEARLEVELUP_RELOADED == false)
                yield return null;
            Datas.instance().PermanentCacheFile(GearLevelUpGDS.instance().getFullFilePath());
        }
        else if (gdsType == Constant.GDSTYPE.GEAR_SYS_UNLOCK)
        {
            Flags.instance().ResetRestartGameFlag(Flags.GDS_GearSysUnlock_RestartGame_Offset);
            checkGDS_GearSysUnlock(true);
            while (flags.D_GDS_GEAR_SYS_UNLOCK_RELOADED == false)
                yield return null;
            Datas.instance().PermanentCacheFile(GearSysUnlockGDS.instance().getFullFilePath());
        }
        else if (gdsType == Constant.GDSTYPE.GEAR_ITEM_CHESTLIST)
        {
            Flags.instance().ResetRestartGameFlag(Flags.GDS_GearItemChestList_RestartGame_Offset);
            checkGDS_GearItemChestList(true);
            while (flags.D_GDS_GEAR_ITEM_CHESTLIST_RELOADED == false)
                yield return null;
            Datas.instance().PermanentCacheFile(GearItemChestListGDS.instance().getFullFilePath());
        }
    }

    /// <summary>
    /// Requests the building table newer than the stored version. bReload chooses the flag: D_ for
    /// in-game reloads, GM_ for startup; the flag is cleared first and set again when parsing ends
    /// or the request fails.
    /// </summary>
    void checkGDS_Building(bool bReload)
    {
        string ver = GDSMgr.instance().GetGDSVersion(Constant.GDSTYPE.BUILDING);

        Array data = new Array();
        data.Add("building");
        data.Add(ver);

        // Cleared before sending so waiters block until the reply is handled.
        if (bReload)
            Flags.instance().D_GDS_BUILDING_RELOADED = false;
        else
            Flags.instance().GM_GDS_BUILDING_LOADED = false;
        // Parsing runs on a worker thread; the flag is set inside it after SetBuildingData
        // returns.
        Boo.Lang.ICallable okFunc = ToCallable(delegate(byte[] bytes, string texts) {
            saveBuildingDataThread = new System.Threading.Thread(delegate()
                {
                    GDS_Building.instance().SetBuildingData(bytes, texts, true, bReload);
                    if (bReload)
                        Flags.instance().D_GDS_BUILDING_RELOADED = true;
                    else
                        Flags.instance().GM_GDS_BUILDING_LOADED = true;
                });

            saveBuildingDataThread.Start();
        });
        // Failure also sets the flag so the startup wait or reload wait does not block.
        Boo.Lang.ICallable failFunc = ToCallable(delegate(string msg, string errorCode) {
            if (bReload)
                Flags.instance().D_GDS_BUILDING_RELOADED = true;
            else
                Flags.instance().GM_GDS_BUILDING_LOADED = true;
        });
        UnityNet.checkGDS_Building(data, okFunc, failFunc);
    }

    /// <summary>
    /// Same download-and-flag pattern for the troop table.
    /// </summary>
    void checkGDS_Troop(bool bReload)
    {
        string ver = GDSMgr.instance().GetGDSVersion(Constant.GDSTYPE.TROOP);

        Array data = new Array();
        data.Add("troop");
        data.Add(ver);

        if (bReload)
            Flags.instance().D_GDS_TROOP_RELOADED = false;
        else
            Flags.instance().GM_GDS_TROOP_LOADED = false;
        Boo.Lang.ICallable okFunc = ToCallable(delegate(byte[] bytes, string texts) {
            saveTroopDataThread = new System.Threading.Thread(delegate()
                {
                    GDS_Troop.instance().SetTroopData(bytes, texts, true, bReload);
                    if (bReload)
                        Flags.instance().D_GDS_TROOP_RELOADED = true;
                    else
                        Flags.instance().GM_GDS_TROOP_LOADED = true;
                });
            saveTroopDataThread.Start();
        });
        Boo.Lang.ICallable failFunc = ToCallable(delegate(string msg, string errorCode) {
            if (bReload)
                Flags.instance().D_GDS_TROOP_RELOADED = true;
            else
                Flags.instance().GM_GDS_TROOP_LOADED = true;
        });
        UnityNet.checkGDS_Troop(data, okFunc, failFunc);
    }

    /// <summary>
    /// Same pattern for the gear table.
    /// </summary>
    void checkGDS_Gear(bool bReload)
    {
        string ver = GDSMgr.instance().GetGDSVersion(Constant.GDSTYPE.GEAR);

        Array data = new Array();
        data.Add("gear");
        data.Add(ver);

        if (bReload)
            Flags.instance().D_GDS_GEAR_RELOADED = false;
        else
            Flags.instance().GM_GDS_GEAR_LOADED = false;
        Boo.Lang.ICallable okFunc = ToCallable(delegate(byte[] bytes, string texts) {
            saveGearDataThread = new System.Threading.Thread(delegate()
            {
                GearGDS.instance().SetGearData(bytes, texts, true, bReload);
                if (bReload)
                    Flags.instance().D_GDS_GEAR_RELOADED = true;
                else
                    Flags.instance().GM_GDS_GEAR_LOADED = true;
            });
            saveGearDataThread.Start();
        });
        Boo.Lang.ICallable failFunc = ToCallable(delegate(string msg, string errorCode) {
            if (bReload)
                Flags.instance().D_GDS_GEAR_RELOADED = true;
            else
                Flags.instance().GM_GDS_GEAR_LOADED = true;
        });
        UnityNet.checkGDS_Gear(data, okFunc, failFunc);
    }

    /// <summary>
    /// Same pattern for the gear skill table, keyed "gearSkill".
    /// </summary>
    void checkGDS_GearSkill(bool bReload)
    {
        string ver = GDSMgr.instance().GetGDSVersion(Constant.GDSTYPE.GEARSKILL);

        Array data = new Array();
        data.Add("gearSkill");
        data.Add(ver);

        if (bReload)
            Flags.instance().D_GDS_GEARSKILL_RELOADED = false;
        else
            Flags.instance().GM_GDS_GEARSKILL_LOADED = false;
        Boo.Lang.ICallable okFunc = ToCallable(delegate(byte[] bytes, string texts) {
            saveGearSkillDataThread = new System.Threading.Thread(delegate()
            {
                GearSkillGDS.instance().SetGearData(bytes, texts, true, bReload);
                if (bReload)
                    Flags.instance().D_GDS_GEARSKILL_RELOADED = true;
                else
                    Flags.instance().GM_GDS_GEARSKILL_LOADED = true;
            });
            saveGearSkillDataThread.Start();
        });
        Boo.Lang.ICallable failFunc = ToCallable(delegate(string msg, string errorCode) {
            if (bReload)
                Flags.instance().D_GDS_GEARSKILL_RELOADED = true;
            else
                Flags.instance().GM_GDS_GEARSKILL_LOADED = true;
        });
        UnityNet.checkGDS_Gear(data, okFunc, failFunc);
    }

    /// <summary>
    /// Same pattern for the gear level-up table, keyed "gearLevelUp".
    /// </summary>
    void checkGDS_GearLevelUp(bool bReload)
    {
        string ver = GDSMgr.instance().GetGDSVersion(Constant.GDSTYPE.GEARLEVELUP);

        Array data = new Array();
        data.Add("gearLevelUp");
        data.Add(ver);

        if (bReload)
            Flags.instance().D_GDS_GEARLEVELUP_RELOADED = false;
        else
            Flags.instance().GM_GDS_GEARLEVELUP_LOADED = false;
        Boo.Lang.ICallable okFunc = ToCallable(delegate(byte[] bytes, string texts) {
            saveGearLevelUpDataThread = new System.Threading.Thread(delegate()
            {
                GearLevelUpGDS.instance().SetGearData(bytes, texts, true, bReload);
                if (bReload)
                    Flags.instance().D_GDS_GEARLEVELUP_RELOADED = true;
                else
                    Flags.instance().GM_GDS_GEARLEVELUP_LOADED = true;
            });
            saveGearLevelUpDataThread.Start();
        });
        Boo.Lang.ICallable failFunc = ToCallable(delegate(string msg, string errorCode) {
            if (bReload)
                Flags.instance().D_GDS_GEARLEVELUP_RELOADED = true;
            else
                Flags.instance().GM_GDS_GEARLEVELUP_LOADED = true;
        });
        UnityNet.checkGDS_Gear(data, okFunc, failFunc);
    }

    /// <summary>
    /// Same pattern for the gear system unlock table, keyed "sysConfig".
    /// </summary>
    void checkGDS_GearSysUnlock(bool bReload)
    {
        string ver = GDSMgr.instance().GetGDSVersion(Constant.GDSTYPE.GEAR_SYS_UNLOCK);

        Array data = new Array();
        data.Add("sysConfig");
        data.Add(ver);

        if (bReload)
            Flags.instance().D_GDS_GEAR_SYS_UNLOCK_RELOADED = false;
        else
            Flags.instance().GM_GDS_GEAR_SYS_UNLOCK_LOADED = false;
        Boo.Lang.ICallable okFunc = ToCallable(delegate(byte[] bytes, string texts) {
            saveGearSysUnlockDataThread = new System.Threading.Thread(delegate()
            {
                GearSysUnlockGDS.instance().SetGearData(bytes, texts, true, bReload);
                if (bReload)
                    Flags.instance().D_GDS_GEAR_SYS_UNLOCK_RELOADED = true;
                else
                    Flags.instance().GM_GDS_GEAR_SYS_UNLOCK_LOADED = true;
            });
            saveGearSysUnlockDataThread.Start();
        });
        Boo.Lang.ICallable failFunc = ToCallable(delegate(string msg, string errorCode) {
            if (bReload)
                Flags.instance().D_GDS_GEAR_SYS_UNLOCK_RELOADED = true;
            else
                Flags.instance().GM_GDS_GEAR_SYS_UNLOCK_LOADED = true;
        });
        UnityNet.checkGDS_Gear(data, okFunc, failFunc);
    }

    /// <summary>
    /// Same pattern for the gear item chest table, keyed "gearItemChest".
    /// </summary>
    void checkGDS_GearItemChestList(bool bReload)
    {
        string ver = GDSMgr.instance().GetGDSVersion(Constant.GDSTYPE.GEAR_ITEM_CHESTLIST);

        Array data = new Array();
        data.Add("gearItemChest");
        data.Add(ver);

        if (bReload)
            Flags.instance().D_GDS_GEAR_ITEM_CHESTLIST_RELOADED = false;
        else
            Flags.instance().GM_GDS_GEAR_ITEM_CHESTLIST_LOADED = false;
        Boo.Lang.ICallable okFunc = ToCallable(delegate(byte[] bytes, string texts) {
            saveGearItemChestListDataThread = new System.Threading.Thread(delegate()
            {
                GearItemChestListGDS.instance().SetGearData(bytes, texts, true, bReload);
                if (bReload)
                    Flags.instance().D_GDS_GEAR_ITEM_CHESTLIST_RELOADED = true;
                else
                    Flags.instance().GM_GDS_GEAR_ITEM_CHESTLIST_LOADED = true;
            });
            saveGearItemChestListDataThread.Start();
        });
        Boo.Lang.ICallable failFunc = ToCallable(delegate(string msg, string errorCode) {
            if (bReload)
                Flags.instance().D_GDS_GEAR_ITEM_CHESTLIST_RELOADED = true;
            else
                Flags.instance().GM_GDS_GEAR_ITEM_CHESTLIST_LOADED = true;
        });
        UnityNet.checkGDS_Gear(data, okFunc, failFunc);
    }

    /// <summary>
    /// Sends the local versions of the seven tables and the data file, and sets the update flags
    /// from the reply before calling checkGDS.
    /// </summary>
    public override void checkGDSVersion()
    {
        #region GDS Version
        // Order sent: building, troop, gear, gearLevelUp, sysConfig, gearItemChest, gearSkill,
        // data.
        Array ver = new Array();
        string buildingVer = GDSMgr.instance().GetGDSVersion(Constant.GDSTYPE.BUILDING);
        ver.Add(buildingVer);
        string troopVer = GDSMgr.instance().GetGDSVersion(Constant.GDSTYPE.TROOP);
        ver.Add(troopVer);
        string gearVer = GDSMgr.instance().GetGDSVersion(Constant.GDSTYPE.GEAR);
        ver.Add(gearVer);
        string gearLevelUpVer = GDSMgr.instance().GetGDSVersion(Constant.GDSTYPE.GEARLEVELUP);
        ver.Add(gearLevelUpVer);
        string gearSysUnlockVer = GDSMgr.instance().GetGDSVersion(Constant.GDSTYPE.GEAR_SYS_UNLOCK);
        ver.Add(gearSysUnlockVer);
        string gearItemChestVer = GDSMgr.instance().GetGDSVersion(Constant.GDSTYPE.GEAR_ITEM_CHESTLIST);
        ver.Add(gearItemChestVer);
        string gearSkillVer = GDSMgr.instance().GetGDSVersion(Constant.GDSTYPE.GEARSKILL);
        ver.Add(gearSkillVer);

        string dataVer = Datas.instance().getDataVersion();
        ver.Add(dataVer);

        // If the version check fails or returns ok=false, checkGDS still runs with the flags as
        // they were, so the tables load from local storage.
        Boo.Lang.ICallable okFunc = ToCallable(delegate(HashObject result) {
            // The reply is read by name, not by the order sent.
            if (RuntimeServices.EqualityOperator(result, null) == false && RuntimeServices.ToBool(result["ok"].Value))
            {
                HashObject data = result["data"];
                if (RuntimeServices.EqualityOperator(data, null) == false)
                {
                    // A table is downloaded when its "load" value is nonzero; tables missing from
                    // the reply keep their current flag.
                    if (RuntimeServices.EqualityOperator(data["building"], null) == false) m_bUpdateGDS_Building = (_Global.INT32(data["building"]["load"]) == 0) ? false : true;
                    if (RuntimeServices.EqualityOperator(data["troop"], null) == false) m_bUpdateGDS_Troop = (_Global.INT32(data["troop"]["load"]) == 0) ? false : true;
                    if (RuntimeServices.EqualityOperator(data["gear"], null) == false) m_bUpdateGDS_Gear = (_Global.INT32(data["gear"]["load"]) == 0) ? false : true;
                    if (RuntimeServices.EqualityOperator(data["gearLevelUp"], null) == false) m_bUpdateGDS_GearLevelUp = (_Global.INT32(data["gearLevelUp"]["load"]) == 0) ? false : true;
                    if (RuntimeServices.EqualityOperator(data["sysConfig"], null) == false) m_bUpdateGDS_GearSysConfig = (_Global.INT32(data["sysConfig"]["load"]) == 0) ? false : true;
                    if (RuntimeServices.EqualityOperator(data["gearItemChest"], null) == false) m_bUpdateGDS_GearItemChest = (_Global.INT32(data["gearItemChest"]["load"]) == 0) ? false : true;
                    if (RuntimeServices.EqualityOperator(data["gearSkill"], null) == false) m_bUpdateGDS_GearSkill = (_Global.INT32(data["gearSkill"]["load"]) == 0) ? false : true;
                    // "d" is the data file's entry.
                    if (RuntimeServices.EqualityOperator(data["d"], null) == false) m_bNeedCheckData = (_Global.INT32(data["d"]["load"]) == 0) ? false : true;
                }
            }
            checkGDS();
        });
        Boo.Lang.ICallable failFunc = ToCallable(delegate(string msg, string errorCode) {
            checkGDS();
        });
        UnityNet.checkGDSVersion(ver, okFunc, failFunc);
        #endregion GDS Version        
    }

    /// <summary>
    /// For the data file and each of the seven tables, starts a download when its update flag is
    /// set and loads the local copy otherwise.
    /// </summary>
    public override void checkGDS()
    {
        // Downloads clear GM_ flags that init() waits on; local loads do not touch them.
        if (m_bNeedCheckData == true) checkData();
        else Datas.instance().loadDataFromLocal();

        if (m_bUpdateGDS_Building == true) checkGDS_Building(false);
        else LoadBuildingDataFromLocal();
        if (m_bUpdateGDS_Troop == true) checkGDS_Troop(false);
        else LoadUnitsDataFromLocal();
        if (m_bUpdateGDS_Gear == true) checkGDS_Gear(false);
        else LoadGearDataFromLocal();
        if (m_bUpdateGDS_GearSkill == true) checkGDS_GearSkill(false);
        else LoadGearSkillDataFromLocal();
        if (m_bUpdateGDS_GearLevelUp == true) checkGDS_GearLevelUp(false);
        else LoadGearLevelUpDataFromLocal();
        if (m_bUpdateGDS_GearSysConfig == true) checkGDS_GearSysUnlock(false);
        else GearSysUnlockGDS.instance().LoadGearDataFromLocal();
        if (m_bUpdateGDS_GearItemChest == true) checkGDS_GearItemChestList(false);
        else GearItemChestListGDS.instance().LoadGearDataFromLocal();

        _Global.Log("$$$$$  After loadGDS from Local or download : " + (DateTime.Now - startTime).TotalMilliseconds);
    }

    /// <summary>
    /// Startup readiness: true only when all seven GM_ table flags are true.
    /// </summary>
    public override bool checkGDSLoadFlags()
    {
        bool ret = Flags.instance().GM_GDS_BUILDING_LOADED;
        if (ret) ret = Flags.instance().GM_GDS_TROOP_LOADED;
        if (ret) ret = Flags.instance().GM_GDS_GEAR_LOADED;
        if (ret) ret = Flags.instance().GM_GDS_GEARSKILL_LOADED;
        if (ret) ret = Flags.instance().GM_GDS_GEARLEVELUP_LOADED;
        if (ret) ret = Flags.instance().GM_GDS_GEAR_SYS_UNLOCK_LOADED;
        if (ret) ret = Flags.instance().GM_GDS_GEAR_ITEM_CHESTLIST_LOADED;

        return ret;
    }

    /// <summary>
    /// Reload readiness: all seven D_ table flags must be true.
    /// </summary>
    public override bool checkGDSReloadFlags()
    {
        bool ret = Flags.instance().D_GDS_BUILDING_RELOADED;
        if (ret) ret = Flags.instance().D_GDS_TROOP_RELOADED;
        if (ret) ret = Flags.instance().D_GDS_GEAR_RELOADED;
        if (ret) ret = Flags.instance().D_GDS_GEARSKILL_RELOADED;
        if (ret) ret = Flags.instance().D_GDS_GEARLEVELUP_RELOADED;
        if (ret) ret = Flags.instance().D_GDS_GEAR_SYS_UNLOCK_RELOADED;
        if (ret) ret = Flags.instance().D_GDS_GEAR_ITEM_CHESTLIST_RELOADED;

        return ret;
    }

    /// <summary>
    /// Requests strings newer than the stored version for the current language and parses them on a
    /// worker thread that sets GM_STR_LOADED; a failure also sets it.
    /// </summary>
    void checkString()
    {
        string ver = Datas.instance().getStringVersion();
        string lang = Datas.instance().getGameLanguageAb();

        Array strVer = new Array();
        strVer.Add("string");
        strVer.Add(lang);
        strVer.Add(ver);

        // Cleared before sending so init() waits for this result.
        Flags.instance().GM_STR_LOADED = false;
        Boo.Lang.ICallable okFunc2 = ToCallable(delegate(byte[] bytes, string texts) {
            _Global.Log("str check OK");
            saveStrThread = new System.Threading.Thread(delegate()
                {
                    Datas.instance().setStrings(bytes, texts, true, false);
                    Flags.instance().GM_STR_LOADED = true;
                    _Global.Log("str ok get Flags.GM_STR_LOADED:" + Flags.instance().GM_STR_LOADED);
                });
            saveStrThread.Start();
        });
        Boo.Lang.ICallable failFunc2 = ToCallable(delegate(string msg, string errorCode) {
            Flags.instance().GM_STR_LOADED = true;
            _Global.Log("str check Error:" + msg);
            _Global.Log("str error get Flags.GM_STR_LOADED:" + Flags.instance().GM_STR_LOADED);            
        });
        UnityNet.checkString(strVer, okFunc2, failFunc2);
    }
    #endregion

    #region Data Update Method

    /// <summary>
    /// One-second tick scheduled in onLevelLoaded: advances the game clock by 1 and updates queues,
    /// troops, walls, watchtower, resources and items.
    /// </summary>
    void secondUpdate()
    {
        // Together with the catch-ups on load and resume, this keeps gameTime tracking server time
        // between resyncs.
        gameTime += 1;
        update_queue();
        Barracks.instance().Update();
        Walls.instance().Update();
        Watchtower.instance().Update();
        Resource.instance().Update();
        MyItems.instance().Update();
    }
    
    /// <summary>
    /// Restarts the tick so the next one is one second from now.
    /// </summary>
    public override void resetSecondUpdate()
    {
        if (this.IsInvoking("secondUpdate") == true)
            this.CancelInvoke("secondUpdate");
        this.InvokeRepeating("secondUpdate", 1, 1);
    }

    /// <summary>
    /// Replaces any pending single seedUpdate with one in the given number of seconds; it is not
    /// repeating.
    /// </summary>
    public override void invokeUpdateSeedInTime(int seconds){
        if (this.IsInvoking("seedUpdate") == true)
            this.CancelInvoke("seedUpdate");
        this.Invoke("seedUpdate", seconds);    
    }

    /// <summary>
    /// Cancels a pending delayed seed refresh, if any.
    /// </summary>
    public override void CancelUpdateSeed()
    {
        if (this.IsInvoking("seedUpdate") == true)
            this.CancelInvoke("seedUpdate");
    }

    /// <summary>
    /// Parameterless overload because Invoke can only call methods without arguments.
    /// </summary>
    void seedUpdate()
    {
        seedUpdate(false);
    }

    /// <summary>
    /// Seed refresh through UpdateSeed with the march-force flag.
    /// </summary>
    public override void seedUpdate(bool marchForceUpdateFlag)
    {
        UpdateSeed.instance().update_seed_ajax(marchForceUpdateFlag, null);
    }

    /// <summary>
    /// Queue-triggered refresh happens locally only while the socket is not ready; when it is, the
    /// server's job_completed message triggers it instead.
    /// </summary>
    public override void seedUpdateAfterQueue(bool marchForceUpdateFlag)
    {
        // SocketAdapter is only connected in test worlds, so elsewhere this check lets the local
        // refresh run.
        if (!SocketAdapter.Ready())
        {
            _Global.Log("Update start by Local");
            seedUpdate(marchForceUpdateFlag);
        }
    }

    /// <summary>
    /// Socket path, same update with a different log line.
    /// </summary>
    public override void seedUpdateSocket(bool marchForceUpdateFlag)
    {
        _Global.Log("Update start by Socket server");
        seedUpdate(marchForceUpdateFlag);
    }

    /// <summary>
    /// Account callbacks: OK marks logged in; update pushes the password change menu, marks logged
    /// out and cancels the pending seed refresh.
    /// </summary>
    void AccountOk(object result)
    {
        bLogin = true;        
    }

    void AccountUpdate(object result)
    {
        MenuMgr.instance.PushMenu("PasswordChange", null, "trans_pop");
        bLogin = false;        
        this.CancelInvoke("seedUpdate");
    }

    /// <summary>
    /// Returns bLogin.
    /// </summary>
    public override bool IsLogin()
    {
        return bLogin;
    }

    /// <summary>
    /// Also schedules a seed refresh in 30 seconds.
    /// </summary>
    public override void LoginSucess()
    {
        bLogin = true;
        invokeUpdateSeedInTime(30);
    }

    /// <summary>
    /// Advances every running queue by one tick; called from secondUpdate.
    /// </summary>
    public override void update_queue()
    {
        BuildingQueueMgr.instance().update();
        Research.instance().updateQueue();
        March.instance().updateQueue();
        Scout.instance().updateQueue();
        Payment.instance().updateQueue();
        WildernessMgr.instance().updateQueue();
    }

    #endregion

    #region Data Process Method

    /// <summary>
    /// Pause: stops clouds and birds, stamps the time, schedules push notifications and saves once
    /// init is done, and reports session length after signup. Resume: starts a new session, adds
    /// background time, catches up the clock and checks for a daily restart.
    /// </summary>
    public override void OnApplicationPause(bool pause)
    {
        // pause is true when going to the background.
        if (pause)
        {            
            cloudMgr.reset();
            birdMgr.reset();

            // Timestamp used on resume to measure time in the background.
            deltaTime = Time.realtimeSinceStartup;
            
            // Before init finishes there is nothing to save and no notifications to schedule.
            if(initOver){
                string localPush = PushNotification.getInstance().noticesStr;
                PushPlugin.getInstance().ActivatePushNotification(localPush);
                saveData();
            }
             
            // Start timestamp becomes session length: started at 100 s, paused at 460 s, gives
            // 360.
            sessionTime = (long)(Time.realtimeSinceStartup - sessionTime);
            // Nothing is reported before signup has finished.
            if (signupOver)
            {
                Array param = new Array();
                param.Add(sessionTime + "");
                param.Add((isFirstSession) ? 1 : 0);
                param.Add((coldStart) ? 1 : 0);
                UnityNet.sessionTime(param, null, null);
            }
        }
        else            
        {
            // Any resume means the next session is neither cold nor first.
            coldStart = false;
            isFirstSession = false;
            sessionTime = (long)(Time.realtimeSinceStartup);
            // Accumulates seconds in the background for the load time reported by onLevelLoaded.
            backgroundTime += (long)(Time.realtimeSinceStartup - deltaTime);

            // A resume counts as a new session for the share popup logic.
            int sessionCnt = Datas.instance().getSessionCnt();
            Datas.instance().setSessionCnt(sessionCnt + 1);
            // The clock catch-up and restart check only run once the game has fully started.
            if (initOver && m_isPushedMainChrome)
            {
                // Adds real seconds spent paused: paused at 500 s, resumed at 800 s, gives +300.
                gameTime += Time.realtimeSinceStartup - deltaTime;
                deltaTime = Time.realtimeSinceStartup;
                // Crossing the 04:00 daily boundary since login reloads the whole game.
                if (needRestart())
                    restartGame();
                else
                {
                    // Otherwise the server clock is refreshed, and the share menu may open 1 s
                    // later when no FTE is running.
                    trackWarmStart();
                    bool isFTE = FTEMgr.isFTERuning();
                    isFTE = isFTE || NewFteMgr.Instance().IsForbidMenuEvent;
                    if (isFTE == false)
                    {
                        _Global.Log("Warm restart**************");
                        Invoke("OpenShareMenu", 1f);                    
                    }
                }
            }
            // Listeners are told of the resume, and push settings are resent, whether or not the
            // game had fully started.
            MenuMgr.getInstance().sendNotification(Constant.Notice.APP_BECOME_ACTIVE, null);
            sendPushSettings();
        }
    }

    /// <summary>
    /// Failed warm-start requests are retried up to three times before giving up.
    /// </summary>
    private int warmStartRetryCnt = 0;
    /// <summary>
    /// Resyncs the clock from the warm-start reply and checks the daily restart again with fresh
    /// time.
    /// </summary>
    private void reqWarmStartOk(HashObject result)
    {
        gameTime = _Global.parseTime(result["restime"]);
        warmStartRetryCnt = 0;
        if (needRestart()) restartGame();
    }

    /// <summary>
    /// Each failure immediately re-sends the request until three retries, then resets the counter
    /// and stops.
    /// </summary>
    private void reqWarmStartError(string errorMsg, string errorCode)
    {
        if (warmStartRetryCnt < 3)
        {
            trackWarmStart();
            warmStartRetryCnt++;
        }
        else warmStartRetryCnt = 0;
    }

    /// <summary>
    /// Asks the server for current time after a resume.
    /// </summary>
    void trackWarmStart()
    {
        UnityNet.reqWarmStart(ToCallable(reqWarmStartOk), ToCallable(reqWarmStartError));
    }

    /// <summary>
    /// True when a 04:00 local-time boundary has passed since login. Examples: login 23:00, resume
    /// next day 03:00 gives false; same resume at 05:00 gives true; login 02:00 and resume 06:00
    /// the same day gives true. A month or year change is true regardless of the hour.
    /// </summary>
    private bool needRestart(){
        long loginTime = Datas.instance().getLoginTime();
        DateTime lt = new DateTime(loginTime);
        DateTime now = DateTime.Now;
        // Compares only the day of the month; the month and year checks below cover a same-number
        // day in another month.
        bool isNewDay = (lt.Day != now.Day);
        if(isNewDay)
            isNewDay = (now.Hour >= 4);
        // Same day: true only if login was before 04:00 and it is now 04:00 or later.
        if(!isNewDay){
            isNewDay = (lt.Day == now.Day);
            if(isNewDay)
                isNewDay = (lt.Hour < 4);
            if(isNewDay)
                isNewDay = (now.Hour >= 4);            
        }
        // Different month or year counts as a new day at any hour.
        if(!isNewDay)
            isNewDay = (lt.Month != now.Month);
        if(!isNewDay)
            isNewDay = (lt.Year != now.Year);
        return isNewDay;
    }
    
    /// <summary>
    /// True when the calendar date of beginTime (local ticks) differs from today; the hour does not
    /// matter.
    /// </summary>
    private bool passOneDay(long beginTime){
        DateTime lt = new DateTime(beginTime);
        DateTime now = DateTime.Now;
        bool isPassOneDay = (lt.Day != now.Day);      		        
        if(!isPassOneDay)
            isPassOneDay = (lt.Month != now.Month);
        if(!isPassOneDay)
            isPassOneDay = (lt.Year != now.Year);
        return isPassOneDay;
    }

    /// <summary>
    /// True when there is no PrivetorId yet, FTE ended no more than 7 days ago on server time, and
    /// the prompt was last shown on another calendar day.
    /// </summary>
    private bool needPopupPrivetorId()
    {
        long ticks = Datas.instance().getLastPrivetorIdTime();
        int ret;
        // With a PrivetorId already set there is no prompt.
        if ((int)Datas.instance().getPrivetorId() != 0)
            ret = 0;
        else
        {
            // This is the elapsed seconds since FTE finished, measured on server time. The
            // Privetor ID prompt is offered only within 7 days (604800 s) of finishing, and at
            // most once per calendar day through passOneDay.
            long fteFinishTime = (long)(unixtime() - _Global.parseTime(seed["players"]["u" + Datas.instance().tvuid()]["fteFinishTime"]));
            if (fteFinishTime > 7 * 24 * 3600 || !passOneDay(ticks))
                ret = 0;
            else
                ret = 1;
        }
        return ret != 0;
    }

    /// <summary>
    /// Saves the current scene level (only 2 and up) and the city and field zoom levels that are
    /// above 0.
    /// </summary>
    void saveData()
    {
        // Levels below the city are not saved, so init() never restores one.
        if (curScenceLevel >= CITY_SCENCE_LEVEL)
            Datas.instance().setScenceLevel(curScenceLevel);
        if (cityController)
        {
            cityScaleFactor = cityController.getCurScaleFactor();
            // A zero or negative scale from a controller is ignored.
            if (cityScaleFactor > 0)
                Datas.instance().setCityScale(cityScaleFactor);
        }
        if (fieldController)
        {
            fieldScaleFactor = fieldController.getCurScaleFactor();
            if (fieldScaleFactor > 0)
                Datas.instance().setFieldScale(fieldScaleFactor);
        }
    }

    /// <summary>
    /// Also saves on quit, as on pause.
    /// </summary>
    public override void OnApplicationQuit()
    {
        saveData();
    }

    #endregion

    #region Methods for Scence and Slot
    /// <summary>
    /// Sets the current level, brings its controller to the front and sends the others back,
    /// toggles clouds and birds (off on the world map), then updates effects, the scene toast,
    /// MainChrom's view and the FTE step. The controller for the new level is used without a null
    /// check, so it must have registered.
    /// </summary>
    public override void setScenceLevel(int lv)
    {
        curScenceLevel = lv;
        // Each branch only brings the others back if they exist.
        if (curScenceLevel == FIELD_SCENCE_LEVEL)
        {
            if (cityController)
                cityController.toBack();
            if (mapController)
                mapController.toBack();
            fieldController.toFront();
            cloudMgr.setEnable(true);
            birdMgr.setEnable(true);
        }
        else if (curScenceLevel == CITY_SCENCE_LEVEL)
        {
            if (fieldController)
                fieldController.toBack();
            if (mapController)
                mapController.toBack();
            cityController.toFront();
            cloudMgr.setEnable(true);
            birdMgr.setEnable(true);
        }
        else if (curScenceLevel == GameMain.WORLD_SCENCE_LEVEL)
        {
            if (fieldController)
                fieldController.toBack();
            if (cityController)
                cityController.toBack();
            mapController.toFront();
            cloudMgr.setEnable(false);
            birdMgr.setEnable(false);
        }
        
        // Listeners run after the controllers have switched.
        ParticalEffectMgr.getInstance().onScenceChanged(curScenceLevel);
        addScenceMsg();
        MenuMgr.getInstance().MainChrom.SetView(curScenceLevel);
        //FTE Mechanism
		if (lv == FIELD_SCENCE_LEVEL)
			fteMgr.checkNextFTE (FTEConstant.Step.UP_BUILD_CLICK_FARM);
		// Entering a level moves the FTE on when it is waiting at this step.
		if (lv == CITY_SCENCE_LEVEL)
			fteMgr.checkNextFTE (FTEConstant.Step.UP_TECH_CLICK_ACADEMY);
    }

    /// <summary>
    /// Shows a toast naming the scene for low-level players, placed under the resource button or
    /// the coordinate bar.
    /// </summary>
    void addScenceMsg()
    {
        // Players above level 4 get no toast.
        if (getPlayerLevel() > 4)
            return;
        
        float y = 0;
        string content = "";
        switch (curScenceLevel)
        {
            case 2:
                y = MenuMgr.instance.MainChrom.btnRes.rect.yMax;
                content = Datas.getArString("ToastMsg.Scence_City");
                break;
            case 3:
                y = MenuMgr.instance.MainChrom.btnRes.rect.yMax;
                content = Datas.getArString("ToastMsg.Scence_Field");
                break;
            case 4:
                y = MenuMgr.instance.MainChrom.CoordingBarHeight;
                content = Datas.getArString("ToastMsg.Scence_World");
                break;
        }
        if (content == null || content.Length <= 0)
            return;

        // Converts screen pixels to the 960-high reference layout.
        y /= GameMain.vertRatio;
        // Slides from 110 units above y to 10 units above it, 140 tall and 640 wide. Example: y
        // 180 at vertRatio 2 gives 90, so the toast moves from y -20 to y 80.
        MenuMgr.instance.PushScenceMessage(content, new Rect(0, y - 100 - 10, 640, 140), new Rect(0, y - 10, 640, 140));
    }

    public override int getScenceLevel() { return curScenceLevel; }

    public override float getCityScaleFactor() { return cityScaleFactor; }

    public override float getFieldScaleFactor() { return fieldScaleFactor; }

    public override void setCityController(CityController cc) { cityController = cc; }

    public override CityController getCityController() { return cityController; }

    public override void setFieldController(FieldsController fc) { fieldController = fc; }

    public override FieldsController getFieldController() { return fieldController; }

    public override void setMapController(MapController mc) { mapController = mc; }

    public override MapController getMapController() { return mapController; }

    /// <summary>
    /// Slot ids 100 and up are field slots; lower ones are city slots.
    /// </summary>
    public override Vector2 getSlotScreenPos(int slotId)
    {
        // The chosen controller is used without a null check.
        return (slotId >= 100) ? fieldController.getSlotScreenPos(slotId) : cityController.getSlotScreenPos(slotId);
    }

    /// <summary>
    /// Cycles city → field → world → city.
    /// </summary>
    public override void nextLevel()
    {
        int next = curScenceLevel + 1;
        // Anything past 4 wraps to 2.
        if (next > 4)
            next = 2;
        // Any scene toast still showing is finished before the switch.
        MenuMgr.instance.scenceMessage.forceFinish();
        loadLevel(next);
    }

    /// <summary>
    /// Switches to a scene: if it has not loaded, starts its additive load once and lets
    /// onLevelLoaded switch; if it has, switches now and starts its music.
    /// </summary>
    public override void loadLevel(int level)
    {
        // Already current: nothing to do.
        if (curScenceLevel == level)
            return;
        
        // While a load is in progress further requests are ignored.
        if (loadedLevel[level] == false)
        {
            if (loadingLevel[level] == false)
            {
                loadingLevel[level] = true;
                Application.LoadLevelAdditive(level);
            }
        }
        else
        {
            // Music changes only on this path; a newly loaded scene does not start music here.
            setScenceLevel(level);

            PlaySceneMusic(level);
        }
    }

    #endregion

    /// <summary>
    /// Tap on a building slot: ignored unless the slot belongs to the current scene; the castle
    /// slot in the field jumps to the city; an empty slot opens the build menu and an occupied one
    /// opens that building.
    /// </summary>
    public override void onHitSlot(int slotId)
    {
        // City slots are below 100 and field slots 100 and up.
        if ((slotId < 100 && curScenceLevel != CITY_SCENCE_LEVEL)
            || (slotId >= 100 && curScenceLevel != FIELD_SCENCE_LEVEL))
            return;

        // The castle in the field acts as the way into the city.
        if (slotId == FieldsController.CASTLE_SLOT_ID)
        {
            loadLevel(CITY_SCENCE_LEVEL);
            return;
        }

        // Building info is looked up as buildings.city<id>.pos<slot>.
        HashObject bldInfo = seed["buildings"]["city" + curCityId]["pos" + slotId];
        // Missing or empty info means there is no building on the slot.
        if (bldInfo == null || bldInfo.Table.Count == 0)
            Building.instance().openCreatBuilding(slotId);
        else
        {       	
            // Field 0 of the slot info is the building type.
            int buildingTypeId = _Global.INT32(bldInfo[_Global.ap + 0]);        	
            Building.instance().openStandardBuilding(buildingTypeId, slotId);
        }
    }

    /// <summary>
    /// Overload without a queue item.
    /// </summary>
    public override void onBuildingStart(int slotId, int buildingTypeId, int newLevel)
    {
        onBuildingStart(slotId, buildingTypeId, newLevel, null);
    }
	
    /// <summary>
    /// Adds the construction animation in the scene that owns the slot and tells the menus.
    /// </summary>
    public override void onBuildingStart(int slotId, int buildingTypeId, int newLevel, QueueItem qItem )
    {
		// Ignored until init has finished.
		if(!initOver)
			return;
        // The animation is skipped when the owning controller has not loaded.
        if (cityController && slotId < 100)
            cityController.addBuildingAnimation(slotId, buildingTypeId);
        else if (fieldController && slotId >= 100)
            fieldController.addBuildingAnimation(slotId, buildingTypeId);
		// The menu is told even when no animation was added.
		MenuMgr.instance.OnStartBuild (qItem);
    }

    /// <summary>
    /// A building finished: refreshes the seed (locally unless sockets handle it), checks quests,
    /// then updates the slot in its scene. New level 0 removes the building; a rise from a prestige
    /// level plays the prestige animation.
    /// </summary>
    public override void onBuildingFinish(int slotId, int buildingTypeId, int newLevel, int lastLevel)
    {
        // Forced march update.
        seedUpdateAfterQueue(true);
        UpdateSeed.instance().followCheckQuestForBuiding(2);

        SlotBuildController sbc = null;
        // City slots below 100; a palace change also updates the castle shown in the field.
        if (slotId < 100)
        {
            sbc = cityController;
            if (buildingTypeId == Constant.Building.PALACE && fieldController)
                fieldController.onCastleLevelChanged(newLevel);
        }
        else if (slotId >= 100)
            sbc = fieldController;
        
        // Nothing to draw when the scene is not loaded.
        if (!sbc)
            return;
        if (newLevel != 0){            
            // The prestige animation needs lastLevel to be a prestige level and the level to have
            // gone up; anything else redraws normally.
            if ((GDS_Building.instance().isPrestigeLevel(buildingTypeId, lastLevel) == true)
                 && (newLevel > lastLevel) )
                 sbc.addPrestigeAniWithBuilding(slotId, buildingTypeId, newLevel);
            else 
                 sbc.addBuilding(slotId, buildingTypeId, newLevel);
        }
        else
           sbc.removeBuilding(slotId);
    }

    /// <summary>
    /// Forwards world map block requests to MapView.
    /// </summary>
    public override void onReqWorldMap(Array blockNames, Boo.Lang.ICallable okFunc, Boo.Lang.ICallable errorFunc)
    {
        MapView.instance().getMoreSlots(blockNames, okFunc, errorFunc);
    }

    /// <summary>
    /// Only searches when the world map scene has loaded.
    /// </summary>
    public override void searchWorldMap(int x, int y) { if (mapController) mapController.search(x, y); }
    
    /// <summary>
    /// Returns the tile popup component from the map controller, or null before the map loads.
    /// </summary>
    public override TileInfoPopUp GetTileInfoPopup()
    {
        if (mapController)
        {
            TileInfoPopUp kmc = (TileInfoPopUp)mapController.tileInfoPopUp.GetComponent("TileInfoPopUp");
            return kmc;
        }
        return null;
    }

    /// <summary>
    /// Dismisses the tile popup when the map is loaded.
    /// </summary>
    public override void hideTileInfoPopup() { if (mapController) { TileInfoPopUp tooltipBoard = (TileInfoPopUp)mapController.tileInfoPopUp.GetComponent("TileInfoPopUp"); tooltipBoard.dismiss(); } }

    /// <summary>
    /// Player level from the seed's "title" field.
    /// </summary>
    public override int getPlayerLevel() { return _Global.INT32(seed["player"]["title"]); }

    public override long getPlayerMight() { return _Global.INT64(seed["player"]["might"]); }

    /// <summary>
    /// Returns the city entry with the given id, or the first city when no id matches.
    /// </summary>
    public override HashObject GetCityInfo(int cityId)
    {
        // Default when no city matches.
        HashObject ret = seed["cities"][_Global.ap + 0];
        Hashtable cities = seed["cities"].Table;
        // Iterates the table directly and assumes every value is a HashObject.
        foreach (DictionaryEntry de in cities)
        {
            if (_Global.INT32((de.Value as HashObject)[_Global.ap + 0]) == cityId)
            {
                object value = de.Value;
                if (!(value is HashObject))
                    value = RuntimeServices.Coerce(value, typeof(HashObject));
                ret = (HashObject)(value);
                return ret;
            }
        }
        return ret;
    }

    /// <summary>
    /// Draws the error dialog only while one is showing.
    /// </summary>
    public override void OnGUI()
    {
        // Most frames return here.
        if (!RuntimeServices.ToBool(errorMgr.IsShowError()))
            return;

        // Sets the GUI scaling matrix before drawing.
        KBN._Global.setGUIMatrix();

        errorMgr.Draw();
    }

    /// <summary>
    /// Advances the error manager and particle effects on the fixed timestep.
    /// </summary>
    public override void FixedUpdate()
    {
        errorMgr.FixedUpdate();
        ParticalEffectMgr.getInstance().Update();
    }

    /// <summary>
    /// Updates clouds and birds when they exist.
    /// </summary>
    public override void updateAni()
    {
        if (RuntimeServices.EqualityOperator(cloudMgr, null) == false) cloudMgr.Update();
        if (RuntimeServices.EqualityOperator(birdMgr, null) == false) birdMgr.Update();
    }

    /// <summary>
    /// Runs the music logic every frame; mouse picking follows only off iPhone and Android, and
    /// only when MainChrom exists and map touches are allowed.
    /// </summary>
    public override void Update()
    {
        // Music runs on every platform.
        SwitchMusicLogic();
        // Mobile platforms stop here; desktop and editor continue to mouse picking.
        if (RuntimePlatform.IPhonePlayer == Application.platform)
            return;
        if (Application.platform == RuntimePlatform.Android) return;
        // Mouse taps need MenuMgr, MainChrom and permission to touch the map.
        if (!MenuMgr.instance
                || !MenuMgr.instance.CanTouchMap()
                || !MenuMgr.instance.MainChrom)
            return;

        MenuMgr mgr = MenuMgr.instance;
        // Only the frame the left button goes down.
        if (Input.GetMouseButtonDown(0))
        {
            // Defaults to the main camera's rect and is replaced by the current scene controller's
            // view rect.
            Rect viewRect = Camera.main.pixelRect;            
            if (curScenceLevel == CITY_SCENCE_LEVEL)
                viewRect = cityController.viewRect;
            else if (curScenceLevel == FIELD_SCENCE_LEVEL)
                viewRect = fieldController.viewRect;                    
            else if (curScenceLevel == WORLD_SCENCE_LEVEL)
                viewRect = mapController.viewRect;
            // The click effect plays before the view and UI checks.
            ParticalEffectMgr.getInstance().playEffect(1);
            
            // Clicks outside the scene view are dropped.
            if (!viewRect.Contains(Input.mousePosition))
                return;                        

            // Clicks on MainChrom's UI do not reach the scene.
            if (MenuMgr.instance.MainChrom.isHitUI(Input.mousePosition))
                return;            
            hitMouse(Input.mousePosition);
        }
    }

    /// <summary>
    /// Raycasts from the main camera; city and field pass the hit to their controller's hitSlot,
    /// and the world map gets the 2D position as a touch start followed by a hit.
    /// </summary>
    void hitMouse(Vector3 position)
    {
        // Nothing happens when the ray hits no collider.
        Ray ray = Camera.main.ScreenPointToRay(position);
        RaycastHit hit;
        bool isHit = Physics.Raycast(ray, out hit);
        if (isHit)
        {
            if (curScenceLevel == CITY_SCENCE_LEVEL)
                cityController.hitSlot(hit);
            else if (curScenceLevel == FIELD_SCENCE_LEVEL)
                fieldController.hitSlot(hit);
            // The world branch uses the screen position, not the hit point.
            if (curScenceLevel == GameMain.WORLD_SCENCE_LEVEL)
            { 
                Vector2 mousePosition = new Vector2(position.x, position.y);
                mapController.onTouchBegin(mousePosition);
                mapController.hit(mousePosition);
            }
        }
    }

    /// <summary>
    /// Moves the city on the map, recentres there, switches to the world scene and fills the
    /// coordinate bar.
    /// </summary>
    public override void moveCityTo(int x, int y)
    {
        Bookmark.instance().moveCityTo(x,y);
        // Stored so a world scene loaded later centres on the new spot.
        mapInitCenterX = x;
        mapInitCenterY = y;
        if(mapController)
            mapController.moveCityTo(x,y);
        // loadLevel does nothing if the world map is already current.
        loadLevel(WORLD_SCENCE_LEVEL);
        CoordinateBar coordBar = MenuMgr.instance.MainChrom.coordinateBar;
        coordBar.setXFieldContent(x + "");
        coordBar.setYFieldContent(y + "");
    }    
    
    bool isSearchTile = false;
    int searchX;
    int searchY;
    // 外部接口，搜索城市，如果地图没有加载，那么在地图加载后跳转，如果已经加载直接跳转
    public override void gotoMap(int x, int y)
    {
        // When the map has not loaded, the saved centre makes onLevelLoaded search there after the
        // load.
        isSearchTile = true;
        searchX = x;
        searchY = y;
        if (mapController)
            mapController.search(x, y);
        else
        {
            mapInitCenterX = x;
            mapInitCenterY = y;
        }
        loadLevel(WORLD_SCENCE_LEVEL);
    }

    /// <summary>
    /// Callbacks run by restartGame before scene 0 reloads.
    /// </summary>
    Array restartFuncs = new Array();
    public override void resgisterRestartFunc(Boo.Lang.ICallable f)
    {
        restartFuncs.Add(f);
    }

    /// <summary>
    /// Tears the session down and reloads scene 0: unhooks logging, stops timers, saves, frees
    /// network and menus, runs the registered restart callbacks, frees data and tables, resets FTE
    /// and popups, stops coroutines and clears the singleton.
    /// </summary>
    public override void restartGame()
    {        
        // Unhooked first so nothing logged during teardown reaches the server.
        Application.RegisterLogCallbackThreaded(null);
        // Cancels every Invoke and InvokeRepeating on this component, secondUpdate and seedUpdate
        // included.
        CancelInvoke();
        saveData();
        UnityNet.free();
        MenuMgr.free();
        m_isPushedMainChrome = false;
        GameCenterHelper.SetEnable(false);
        // Newest registration runs first.
        for (int i = restartFuncs.length - 1; i >= 0; --i)
        {
            object value = restartFuncs[i];
            if (!(value is Boo.Lang.ICallable))
                value = RuntimeServices.Coerce(value, typeof(Boo.Lang.ICallable));
            Boo.Lang.ICallable callback = (Boo.Lang.ICallable)(value);
            callback.Call(new object[0]);
        }
        // Cleared so a restart cannot run callbacks twice.
        restartFuncs.Clear();
        Datas.free();
        GDS_Building.free();
        GDS_Troop.free();
        GearGDS.free();
        GearSkillGDS.free();
        GearLevelUpGDS.free();
        // The next launch after this counts as a warm start.
        coldStart = false;
        FTEMgr.restartSetFTE();
        if(!RuntimeServices.EqualityOperator(PopupMgr.getInstance(), null))
            PopupMgr.getInstance().clearCurPopInfor();
        UnityNet.setInLoadingScene(true);
        StopAllCoroutines();
        // instance() returns null until the next GameMain wakes.
        singleton = null;
        // Scene 0 starts the whole boot again.
        Application.LoadLevel(0);
    }

    /// <summary>
    /// Single delayed seed refresh through the queue path after the given seconds.
    /// </summary>
    public override void dealyCallUpdateSeed(int delay)
    {
        Invoke("_dellayupdateseed", delay);
    }

    void _dellayupdateseed()
    {
        seedUpdateAfterQueue(true);
    }

    /// <summary>
    /// Called before building error dialogs; its body does nothing at present.
    /// </summary>
    public override void waitForLoadStrings()
    {
        if (loading)
        {
        }
    }

    /// <summary>
    /// Adds an empty push object to the seed when it has none, then sends the push token.
    /// </summary>
    public override void sendRemotePushToken()
    {
        if (!RuntimeServices.EqualityOperator(seed, null) && RuntimeServices.EqualityOperator(seed["push"], null))
            seed["push"] = new HashObject();

        UnityNet.SendPushToKen(null, null);
    }

    /// <summary>
    /// Sends the seed's city, march and mail push settings when the seed has push data.
    /// </summary>
    public override void sendPushSettings()
    {
        if (!RuntimeServices.EqualityOperator(seed, null) && !RuntimeServices.EqualityOperator(seed["push"], null))
            UnityNet.UpdateContentPushSetting(
                _Global.INT32(seed["push"]["city_set"]),
                _Global.INT32(seed["push"]["march_set"]),
                _Global.INT32(seed["push"]["mail_set"]),
                null, null);
    }

    /// <summary>
    /// Sends BI for a push that opened the app. With no message given, the one stored by the native
    /// side in PlayerPrefs is taken and deleted so it is sent once.
    /// </summary>
    public override void sendPushBI(string msg)
    {
        // A stored message is removed after reading.
        if (msg == null && PlayerPrefs.HasKey(Constant.NativeDefine.KMP_PUSH_STOREKEY))
        {
            msg = PlayerPrefs.GetString(Constant.NativeDefine.KMP_PUSH_STOREKEY, null);
            PlayerPrefs.DeleteKey(Constant.NativeDefine.KMP_PUSH_STOREKEY);
        }
        if (msg == null)
            return;

        JSONParse jp = new JSONParse();
        HashObject pobj = jp.Parse(msg);

        // The message is JSON with a "type" and a "bi" string.
        int _type = _Global.INT32(pobj["type"]);
        object obj = pobj["bi"].Value;
        if (!(obj is string))
            obj = RuntimeServices.Coerce(obj, typeof(string));
        string _bi = (string)(obj);
        // Type 4 is reported as type 3.
        if (_type == 4)
            _type = 3;

        _Global.Log("SEND PUSH BI : " + msg);
        // Empty BI strings are not sent.
        if (_bi != null && _bi.Length > 0)
            UnityNet.SendPushBI(_bi, _type);
    }

    /// <summary>
    /// Downloads data newer than the last loaded version during play; success parses on a worker
    /// thread, and both outcomes call loadedCheck so startReload's wait ends.
    /// </summary>
    public override void reloadData(){
        Array req = new Array();
        req.Add("data");
        req.Add(Datas.instance().getLastLoadDataVersion());

        // The two booleans passed to setData here are the reverse of checkData's.
        Boo.Lang.ICallable okFunc = ToCallable(delegate(byte[] bytes, string texts) {
            saveDataThread = new System.Threading.Thread(delegate()
            {
                Datas.instance().setData(bytes, texts, false, true);
                
                loadedCheck("data", true);
            });            
            saveDataThread.Start();
        });

        // Failure still marks data as loaded.
        Boo.Lang.ICallable failFunc = ToCallable(delegate(string msg, string errorCode) {
            loadedCheck("data", false);
        });        
        UnityNet.checkData(req, okFunc, failFunc);
    }
    
    /// <summary>
    /// Strings counterpart of reloadData, for the current language.
    /// </summary>
    public override void reloadStrings(){
        string lang = Datas.instance().getGameLanguageAb();

        Array req = new Array();
        req.Add("string");
        req.Add(lang);
        req.Add(Datas.instance().getLastLoadStrVersion());
        
        
        // Parsed on a worker thread that calls loadedCheck when done.
        Boo.Lang.ICallable okFunc = ToCallable(delegate(byte[] bytes, string texts) {
            saveStrThread = new System.Threading.Thread(delegate()
            {
                Datas.instance().setStrings(bytes, texts, false, true);
                loadedCheck("string", true);
            });
            saveStrThread.Start();
        });

        // Failure still marks strings as loaded.
        Boo.Lang.ICallable failFunc = ToCallable(delegate(string msg, string errorCode) {
            loadedCheck("string", false);
        });        
        UnityNet.checkString(req, okFunc, failFunc);        
    }

    /// <summary>
    /// Sets the loaded flag for the given type whatever success is; success only goes into the log.
    /// </summary>
    private void loadedCheck(string type, bool success)
    {
        switch (type)
        {
            case "data":
                Flags.instance().D_DATA_LOADED = true;
                break;
            case "string":
                Flags.instance().D_STR_LOADED = true;
                break;
        }
        _Global.Log("loaded Check : " + type + " : " + success);
    }
    /// <summary>
    /// Starts the in-game string and data reload unless one is already running.
    /// </summary>
    public override void checkUpdateSeed(HashObject result)
    {
        bool needReload = true;

        // needReload is true here, so this returns when D_ALL_RELOAD is already set.
        if (Flags.instance().D_ALL_RELOAD == needReload)
            return;

        this.StartCoroutine("startReload", result);
    }


    /// <summary>
    /// Reloads strings and/or data when the server's versions are higher than the last loaded ones,
    /// waits for both flags, caches the files permanently, resets the flags and offers a restart if
    /// a reload asked for one.
    /// </summary>
    IEnumerator startReload(HashObject result)
    {        
        Flags flags = Flags.instance();
        // Versions compared as numbers. Example: local strings 5 and data 7, remote 6 and 7:
        // strings reload, data is marked loaded at once.
        decimal otherStrVersion = _Global.INT64(Datas.instance().getLastLoadStrVersion());
        decimal otherDataVersion = _Global.INT64(Datas.instance().getLastLoadDataVersion());
        decimal curStrVersion = _Global.INT64(result["strVersion"]);
        decimal curDataVersion = _Global.INT64(result["dataVersion"]);
        _Global.Log("Start  last Local strV/dataV: "+otherStrVersion+" / "+otherDataVersion);
        _Global.Log("Start  remote strV/dataV: "+curStrVersion+" / "+curDataVersion);

        // Equal or lower remote versions do nothing.
        bool needReload = (curStrVersion > otherStrVersion || curDataVersion > otherDataVersion);    
        
        if (needReload == false)
            yield break;
        // Checked again because another run may have started since checkUpdateSeed.
        if (flags.D_ALL_RELOAD)
            yield break;
        // Guard flag that makes concurrent checkUpdateSeed calls return early.
        flags.D_ALL_RELOAD = true;
        // Both restart bits are cleared so only this reload can set them.
        flags.ResetRestartGameFlag(Flags.Data_RestartGame_Offset);
        flags.ResetRestartGameFlag(Flags.String_RestartGame_Offset);
        // A part that does not need reloading is marked done right away.
        if (curDataVersion > otherDataVersion)
            reloadData();
        else
            loadedCheck("data", true);

        if (curStrVersion > otherStrVersion)
            reloadStrings();
        else
            loadedCheck("string", true);

        // Both flags are set on success and on failure alike.
        while (flags.D_DATA_LOADED == false || flags.D_STR_LOADED == false)
            yield return null;
        
        
        // The files are marked permanent even if a reload failed.
        Datas.instance().PermanentCacheFile(Datas.instance().getFullStrFilePath());
        Datas.instance().PermanentCacheFile(Datas.instance().getFullDataFilePath());

        // Reset so the next reload can wait on the flags again.
        flags.D_DATA_LOADED = false;
        flags.D_STR_LOADED = false;
        flags.D_ALL_RELOAD = false;
        // Restart prompt, as in priv_chkGDSReload.
        if (flags.GetRestartGameFlag() != 0)
            ErrorMgr.instance().PushError("", Datas.getArString("PopUpInfor.InGame_Restart_Content"), false, Datas.getArString("FTE.Restart"), ToCallable(restartGame));
    }
    #endregion

    /// <summary>
    /// Initializes Payment's blueLightData from the seed.
    /// </summary>
    void fix_hackSeed(object seed)
    {
        Payment.instance().blueLightData.init(seed as HashObject);
    }

    /// <summary>
    /// Accessors used by the music rotation.
    /// </summary>
    void setLoopCntOfCurMusic(int cnt) { loopCntOfCurMusic = cnt; }

    int getLoopCntOfCurMusic() { return loopCntOfCurMusic; }

    void setCurMusicName(string name) { curMusicName = name; }

    string getCurMusicName() { return curMusicName; }

    void setLastMusicName(string name) { lastMusicName = name; }

    string getLastMusicName() { return lastMusicName; }

    /// <summary>
    /// Join time in server seconds, or 0 when the seed lacks it; the 64-bit value is cast to int.
    /// </summary>
    public override int getJoinTime()
    {
        HashObject seed = this.getSeed();
        // getSeed returns the same seed field.
        if (seed != null && seed["player"] != null && seed["player"]["datejoinUnixTime"] != null)
            return (int)_Global.INT64(seed["player"]["datejoinUnixTime"]);
        return 0;
    }

    /// <summary>
    /// True when some event's first boss tile matches x and y. Coordinates are compared as strings,
    /// so "120" matches "120" but not "0120".
    /// </summary>
    public override bool isBoss(string x, string y)
    {
        bool retval = false;
        if (RuntimeServices.EqualityOperator(seed["geEvent"], null) == false
            && RuntimeServices.EqualityOperator(seed["geEvent"]["events"], null) == false)
        {
            // Events are walked in the order GetObjectValues returns them.
            Array gmPhases = _Global.GetObjectValues(seed["geEvent"]["events"]);
            HashObject gmPhaseObj = null;
            if (gmPhases.length > 0)
            {
                for (int gmLoop = 0; gmLoop < gmPhases.length; gmLoop++)
                {
                    gmPhaseObj = gmPhases[gmLoop] as HashObject;

                    if (gmPhaseObj["bossInfo"] != null && gmPhaseObj["bossInfo"]["tiles"] != null)
                    {
                        Array gmBossTiles = _Global.GetObjectValues(gmPhaseObj["bossInfo"]["tiles"]);
                        if (gmBossTiles.length > 0)
                        {
                            HashObject tmpBossTile = null;
                            // Only the first tile of each boss is checked.
                            tmpBossTile = gmBossTiles[0] as HashObject;
                            // The first matching event ends the search.
                            if (_Global.GetString(tmpBossTile["x"]) == x &&
                                _Global.GetString(tmpBossTile["y"]) == y)
                            {
                                retval = true;
                                return retval;
                            }
                        }
                    }
                }
            }
        }
        return retval;
    }

    /// <summary>
    /// Same search as isBoss, returning the matching event's id, or null.
    /// </summary>
    public override string getEventIdFromBossCoord(string x, string y)
    {
        string tmpEventId = null;
        if (RuntimeServices.EqualityOperator(seed["geEvent"], null) == false
               && RuntimeServices.EqualityOperator(seed["geEvent"]["events"], null) == false)
        {
            Array gmPhases = _Global.GetObjectValues(seed["geEvent"]["events"]);
            HashObject gmPhaseObj = null;
            if (gmPhases.length > 0)
            {
                for (int gmLoop = 0; gmLoop < gmPhases.length; gmLoop++)
                {
                    gmPhaseObj = gmPhases[gmLoop] as HashObject;

                    if (gmPhaseObj["bossInfo"] != null && gmPhaseObj["bossInfo"]["tiles"] != null)
                    {
                        Array gmBossTiles = _Global.GetObjectValues(gmPhaseObj["bossInfo"]["tiles"]);
                        if (gmBossTiles.length > 0)
                        {
                            HashObject tmpBossTile = null;
                            tmpBossTile = gmBossTiles[0] as HashObject;
                            if (_Global.GetString(tmpBossTile["x"]) == x &&
                                _Global.GetString(tmpBossTile["y"]) == y)
                            {
                                tmpEventId = _Global.GetString(gmPhaseObj["eventId"]);
                                return tmpEventId;
                            }
                        }
                    }
                }
            }
        }
        return tmpEventId;
    }

    /// <summary>
    /// Name of the first boss found in any event, or null.
    /// </summary>
    public override string getBossName()
    {
        if (RuntimeServices.EqualityOperator(seed["geEvent"], null) == false
                && RuntimeServices.EqualityOperator(seed["geEvent"]["events"], null) == false)
        {
            Array gmPhases = _Global.GetObjectValues(seed["geEvent"]["events"]);
            HashObject gmPhaseObj = null;
            if (gmPhases.length > 0)
            {
                for (int gmLoop = 0; gmLoop < gmPhases.length; gmLoop++)
                {
                    gmPhaseObj = gmPhases[gmLoop] as HashObject;

                    if (gmPhaseObj["bossInfo"] != null && gmPhaseObj["bossInfo"]["name"] != null)
                    {
                        return _Global.GetString(gmPhaseObj["bossInfo"]["name"]);
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// True when any event's prize status equals the PRIZE constant.
    /// </summary>
    public override bool haveAwardEvent()
    {
        bool retval = false;
        if (RuntimeServices.EqualityOperator(seed["geEvent"], null) == false
                && RuntimeServices.EqualityOperator(seed["geEvent"]["events"], null) == false)
        {
            Array gmPhases = _Global.GetObjectValues(seed["geEvent"]["events"]);
            HashObject gmPhaseObj = null;
            if (gmPhases.length > 0)
            {
                for (int gmLoop = 0; gmLoop < gmPhases.length; gmLoop++)
                {
                    gmPhaseObj = gmPhases[gmLoop] as HashObject;
                    if (_Global.GetString(gmPhaseObj["prize"]) == Constant.EventCenter.PrizeStatus.PRIZE)
                    {
                        retval = true;
                        break;
                    }
                }
            }
        }
        return retval;
    }

    /// <summary>
    /// First boss tile of the event with this id, or (0, 0) when there is none.
    /// </summary>
    public override Vector2 getBossCoord(string eventId)
    {
        Vector2 bossPos = new Vector2();
        if (RuntimeServices.EqualityOperator(seed["geEvent"], null) == false
                && RuntimeServices.EqualityOperator(seed["geEvent"]["events"], null) == false)
        {
            Array gmPhases = _Global.GetObjectValues(seed["geEvent"]["events"]);
            HashObject gmPhaseObj = null;
            if (gmPhases.length > 0)
            {
                for (int gmLoop = 0; gmLoop < gmPhases.length; gmLoop++)
                {
                    gmPhaseObj = gmPhases[gmLoop] as HashObject;

                    if (_Global.GetString(gmPhaseObj["eventId"]) == eventId)
                    {
                        if (gmPhaseObj["bossInfo"] != null && gmPhaseObj["bossInfo"]["tiles"] != null)
                        {
                            Array gmBossTiles = _Global.GetObjectValues(gmPhaseObj["bossInfo"]["tiles"]);
                            HashObject tmpBossTile = null;
                            if (gmBossTiles.length > 0)
                            {
                                tmpBossTile = gmBossTiles[0] as HashObject;
                                bossPos.x = _Global.INT32(tmpBossTile["x"]);
                                bossPos.y = _Global.INT32(tmpBossTile["y"]);
                                return bossPos;
                            }
                        }
                    }
                }
            }
        }
        return bossPos;
    }

    /// <summary>
    /// Start time of the first boss that has one, or 0.
    /// </summary>
    public override long getBossStartTime()
    {
        if (RuntimeServices.EqualityOperator(seed["geEvent"], null) == false
                && RuntimeServices.EqualityOperator(seed["geEvent"]["events"], null) == false)
        {
            Array gmPhases = _Global.GetObjectValues(seed["geEvent"]["events"]);
            HashObject gmPhaseObj = null;
            if (gmPhases.length > 0)
            {
                for (int gmLoop = 0; gmLoop < gmPhases.length; gmLoop++)
                {
                    gmPhaseObj = gmPhases[gmLoop] as HashObject;
                    if (gmPhaseObj["bossInfo"] != null && gmPhaseObj["bossInfo"]["startTime"] != null)
                    {
                        return _Global.INT64(gmPhaseObj["bossInfo"]["startTime"]);
                    }
                }
            }
        }
        return 0;
    }

    /// <summary>
    /// End time of the first boss that has one, or 0.
    /// </summary>
    public override long getBossEndTime()
    {
        if (RuntimeServices.EqualityOperator(seed["geEvent"], null) == false
                && RuntimeServices.EqualityOperator(seed["geEvent"]["events"], null) == false)
        {
            Array gmPhases = _Global.GetObjectValues(seed["geEvent"]["events"]);
            HashObject gmPhaseObj = null;
            if (gmPhases.length > 0)
            {
                for (int gmLoop = 0; gmLoop < gmPhases.length; gmLoop++)
                {
                    gmPhaseObj = gmPhases[gmLoop] as HashObject;

                    if (gmPhaseObj["bossInfo"] != null && gmPhaseObj["bossInfo"]["endTime"] != null)
                    {
                        return _Global.INT64(gmPhaseObj["bossInfo"]["endTime"]);
                    }
                }
            }
        }
        return 0;
    }

    /// <summary>
    /// 0 when the seed has no prestige value.
    /// </summary>
    public override int getPrestigeOnOff()
    {
        return RuntimeServices.EqualityOperator(seed["prestige"], null) ? 0 : _Global.INT32(seed["prestige"]);
    }
    /// <summary>
    /// Parses "a:b" from the seed and returns a; defaults to 1. Example: "3:4" gives 3, while
    /// "3:4:5" or "3" keep the default.
    /// </summary>
    public override int getTrainRefundTroopRate_Numerator()
    {
        int retval = 1;
        if (RuntimeServices.EqualityOperator(seed["trianRefundTroopRate"], null) == false)
        {
            string formulaString = _Global.GetString(seed["trianRefundTroopRate"]);
            // A value without a colon keeps the default.
            if (formulaString.Contains(":"))
            {
                Array nu = (Array)formulaString.Split(new char[] { ':' });
                // Exactly two parts are required.
                if (nu.length == 2)
                    retval = _Global.INT32(nu[0]);
            }
        }

        return retval;
    }

    /// <summary>
    /// Returns b from the same "a:b" formula, defaulting to 2, so the default rate is 1/2.
    /// </summary>
    public override int getTrainRefundTroopRate_Denominator()
    {
        int retval = 2;
        if (RuntimeServices.EqualityOperator(seed["trianRefundTroopRate"], null) == false)
        {
            string formulaString = _Global.GetString(seed["trianRefundTroopRate"]);
            if (formulaString.Contains(":"))
            {
                Array nu = (Array)formulaString.Split(new char[] { ':' });
                if (nu.length == 2)
                    retval = _Global.INT32(nu[1]);
            }
        }

        return retval;
    }

    /// <summary>
    /// Hands the seed to the player data object.
    /// </summary>
    public override void SyncPlayerData()
    {
        KBNPlayer.Instance().SetSeed(seed);
    }

    /// <summary>
    /// The current user's name from players.u&lt;tvuid&gt;.n, or an empty string when any step is
    /// missing.
    /// </summary>
    public override string getUserName()
    {
        HashObject seed = GameMain.instance().getSeed();
        if (seed == null || seed["players"] == null || seed["players"]["u" + Datas.instance().tvuid()] == null || seed["players"]["u" + Datas.instance().tvuid()]["n"] == null)
        {
            return string.Empty;
        }
        else
        {
            return _Global.GetString(seed["players"]["u" + Datas.instance().tvuid()]["n"]);
        }
    }

    /// <summary>
    /// Sale data for a troop from gdsAdjustment.troop: units use the "unit" table and forts the
    /// "fort" table, keyed by troop type plus id; null when any level is missing.
    /// </summary>
    public override HashObject getTroopSaleDataFromSeed(string troopType, int troopId)
    {
        string tableName = null;
        // Any other troop type leaves tableName null.
        if (Constant.TroopType.UNITS == troopType) tableName = "unit";
        else if (Constant.TroopType.FORT == troopType) tableName = "fort";

        // Each level of the path is checked before the value is returned.
        if (seed["gdsAdjustment"] == null || seed["gdsAdjustment"]["troop"] == null || seed["gdsAdjustment"]["troop"][tableName] == null || seed["gdsAdjustment"]["troop"][tableName][ troopType + troopId] == null)
            return null;
        else
            return seed["gdsAdjustment"]["troop"][tableName][ troopType + troopId];
    }

    /// <summary>
    /// Resource discount as a fraction over 100 from the troop's "c" entry for that resource; e.g.
    /// 25 gives 25/100. Null when missing.
    /// </summary>
    public override HashObject getResSaleForTrainTroop(string troopType, int troopId, int resourceId)
    {
        HashObject resSaleData = getTroopSaleDataFromSeed(troopType, troopId);
        if (resSaleData != null && resSaleData["c"] != null && resSaleData["c"]["a"+ resourceId] != null)
        {
            // The denominator is fixed at 100.
            HashObject ret = new HashObject(new Hash()
            {
                { "Numerator", _Global.INT32(resSaleData["c"]["a"+ resourceId])},
                {"Denominator", 100}
            });
            return ret;
        }
        else
            return null;
    }

    /// <summary>
    /// Troop discount from the "u" entry as a fraction over 100, or null when missing.
    /// </summary>
    public override HashObject getTroopSaleForTrainTroop(string troopType, int troopId)
    {
        HashObject resSaleData = getTroopSaleDataFromSeed(troopType, troopId);
        if (resSaleData != null && resSaleData["u"] != null)
        {
            HashObject ret = new HashObject(new Hash()
            {
                { "Numerator", _Global.INT32(resSaleData["u"])},
                {"Denominator", 100}
            });
            return ret;
        }
        else
            return null;
    }

    /// <summary>
    /// Decide the appearance of Purchase Dialog
    /// true - Reskin Pop Up
    /// false - Regular Pop up
    /// </summary>
    /// <returns></returns>
    public override bool IsReskinPayment()
    {
        // False when the seed or any key on the path is missing.
        return seed != null && seed["reskin"] != null &&
            seed["reskin"]["payments"] != null && _Global.GetBoolean(seed["reskin"]["payments"]);
    }

    /// <summary>
    /// Any non-null params open the alert; their content is not read.
    /// </summary>
    public override void CheckAndOpenRaterAlert(HashObject @params)
    {
        if (RuntimeServices.EqualityOperator(@params, null))
            return;
        CheckAndOpenRaterAlert(true);
    }

    /// <summary>
    /// Fills the rater fields from the seed's "rater" object (the parameter shadows the field);
    /// with null nothing changes and previous values stay.
    /// </summary>
    private void GetRater(HashObject seed)
    {
        if (RuntimeServices.EqualityOperator(seed, null))
            return;
        isRaterOpen = false;
        eventCenterTopRank = 0;
        leaderBoardTopRank = 0;
        levelsRate = new Array();
        Array ratersTmp = null;
        // Open only when the value equals "1".
        if (!RuntimeServices.EqualityOperator(seed["open"], null))
            isRaterOpen = RuntimeServices.EqualityOperator(seed["open"].Value, "1");
        if (!RuntimeServices.EqualityOperator(seed["ec_max_rank"], null)) 
            eventCenterTopRank = _Global.INT32(seed["ec_max_rank"]);
        if (!RuntimeServices.EqualityOperator(seed["lb_max_rank"], null))
            leaderBoardTopRank = _Global.INT32(seed["lb_max_rank"]);
        // Level values are converted to ints in the order GetObjectValues returns them.
        if (!RuntimeServices.EqualityOperator(seed["levels"], null))
            ratersTmp = _Global.GetObjectValues(seed["levels"]);
        for (int i = 0; ratersTmp != null && i < ratersTmp.length; i++)
            levelsRate.Push(_Global.INT32(ratersTmp[i]));
    }

    /// <summary>
    /// One-shot: opens the alert if the seed enabled it, then clears the flag so it does not open
    /// again.
    /// </summary>
    public override void CheckAndOpenRaterAlert() {
        CheckAndOpenRaterAlert(isRaterOpen);
        isRaterOpen = false;
    }

    /// <summary>
    /// Builds the localized texts and opens the native rater alert with the client version and
    /// rater URL.
    /// </summary>
    public override void CheckAndOpenRaterAlert(bool open)
    {
        if (!open) 
            return;
        string title = Datas.getArString("Settings.RaterMsgTitle");
        string content = Datas.getArString("Settings.RaterMsgContent");
        string yes = Datas.getArString("Settings.Rater");
        string later = Datas.getArString("Settings.RaterLater");
        string no = Datas.getArString("Settings.NotRater");
        // The URL comes from the server time reply through getRaterUrl.
        NativeCaller.OpenRaterAlert(title, content, yes, later, no, BuildSetting.CLIENT_VERSION, instance().getRaterUrl());
    }
}
