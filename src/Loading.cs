/*
 * Runs the startup loading screen. Start sets up locale, analytics, saved data, fonts and
 * textures. Release builds then call startLoad after 0.1s; internal builds instead show a debug
 * panel of servers and user overrides until a server button is clicked. loadNextLevel starts the
 * real load: InitNet picks the mobile id and server, one-time install tracking runs, a tip is
 * requested, and scene 1 loads additively. setLoadPercent sets a target bar width, Update grows
 * the drawn width toward it, and OnGUI paints it; finished() turns true once the bar reaches full
 * width. The statics coldStart, midStr and midSetted are shared by every instance.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Threading;
using KBN;
using PrivetorLab.ADS;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
public class Loading : MonoBehaviour
{
    public Thread loadStringThread;
    [NonSerialized]
    private static bool coldStart = true;
    private UnityScript.Lang.Array flashTextures = new UnityScript.Lang.Array(5);
    private Texture wholeBg;
    private Texture logoIcon;
    private Texture flash;
    /// <summary>
    /// Full bar width, equal to setLoadPercent(100): 30 + 3.71 * 100 = 401.
    /// </summary>
    private int loadingBarMaxLength = 401;
    /// <summary>
    /// Target width set by setLoadPercent; Update animates loadingBarLength toward it.
    /// </summary>
    private int loadingBarCurMaxLength;
    /// <summary>
    /// Drawn width, starting at 30, the width for 0 percent.
    /// </summary>
    private int loadingBarLength = 30;
    private GUIStyle loadingBarStyle;
    private Texture m_loadingBarHead;
    private bool loadStarted;
    /// <summary>
    /// Last percent given to setLoadPercent; above 70 the bar grows faster in Update.
    /// </summary>
    private int maxPercent;
    public Label loadMessage;
    private int messageAlpha;
    [NonSerialized]
    private static string midStr = string.Empty;
    [NonSerialized]
    private static string midSetted = string.Empty;
    private string[] waitStr = new string[] { string.Empty, ".", "..", "..." };
    private int dotCnt;
    private float waitingTime;
    private string loadStr;
    /// <summary>
    /// Filled only for internal builds; displayServer uses each key as both button label and server
    /// name.
    /// </summary>
    private Hashtable servers;
    private string buid = "19";
    private string bpwd = string.Empty;
    /// <summary>
    /// Set by the debug toggle; loadNextLevel calls FTEMgr.skipFTE when it is true.
    /// </summary>
    private bool skipFTE;

    /// <summary>
    /// Unloads unreferenced assets and forces a collection after a level load.
    /// </summary>
    public virtual void OnLevelWasLoaded(int lv)
    {
        Resources.UnloadUnusedAssets();
        GC.Collect();
    }

    public virtual void Start()
    {
        _Global.LOWENDPRODUCT = false;
        Application.backgroundLoadingPriority = UnityEngine.ThreadPriority.High;
        LocaleUtil.getInstance().Init();
        KADS.StartNewRelic((string)RuntimeServices.Coerce(LocaleUtil.NewRelic[NativeCaller.NewRelic.ID], typeof(string)));
        Datas instance = Datas.instance();
        instance.init();
        // The stored login count goes up by one each time this scene starts.
        instance.setLoginCnt(instance.getLoginCnt() + 1);
        NativeCaller.Chartboost(LocaleUtil.ChartboostHash);
        TextureMgr mgr = TextureMgr.instance();
        LocaleUtil util = LocaleUtil.getInstance();
        LoadingInfo loadingInfo = util.LoadingInfo;
        this.logoIcon = mgr.LoadTexture("gamelogo_" + instance.getGameLanguageAb(), TextureType.LOAD);
        // Falls back to the English logo when the current language has none.
        if (this.logoIcon == null)
        {
            this.logoIcon = mgr.LoadTexture("gamelogo_en", TextureType.LOAD);
        }
        this.wholeBg = mgr.LoadTexture(loadingInfo.Background, TextureType.LOAD);
        this.loadingBarStyle = new GUIStyle();
        this.loadingBarStyle.normal.background = mgr.LoadTexture("loading_tiao2", TextureType.LOAD);
        // The 15-unit borders keep the bar's ends from stretching as its width changes.
        this.loadingBarStyle.border.left = 15;
        this.loadingBarStyle.border.right = 15;
        // The head texture is optional; OnGUI draws it only when it is not null.
        if (!string.IsNullOrEmpty(loadingInfo.ScrollHeader))
        {
            this.m_loadingBarHead = mgr.LoadTexture(loadingInfo.ScrollHeader, TextureType.LOAD);
        }
        Screen.autorotateToLandscapeLeft = false;
        Screen.autorotateToLandscapeRight = false;
        Screen.autorotateToPortraitUpsideDown = false;
        Application.runInBackground = true;
        this.loadMessage.txt = string.Empty;
        this.loadStr = string.Empty;
        this.dotCnt = 0;
        this.waitingTime = 0f;
        // Target becomes (int)(30 + 3.71 * 30) = 141.
        this.setLoadPercent(30);
        if (MenuMgr.instance != null)
        {
            MenuMgr.free();
        }
        FontMgr.Init();
        this.loadMessage.txt = string.Empty;
        // Internal builds wait for a click in displayServer instead of loading automatically.
        if (BuildSetting.INTERNAL_VERSION != 0)
        {
            this.servers = UnityNet.DebugServers();
        }
        else
        {
            this.Invoke("startLoad", 0.1f);
        }
        this.Invoke("PlaySplashMusic", 0.1f);
        // tk2d uses 1x assets on low-end products and 2x otherwise.
        tk2dSystem.CurrentPlatform = (!_Global.IsLowEndProduct()) ? "2x" : "1x";
    }

    /// <summary>
    /// Called by name through Invoke from Start; it always loads the release server.
    /// </summary>
    private void startLoad()
    {
        this.loadNextLevel(_Global.RELEASE_SERVER_ID);
    }

    private void reqLoadingTips()
    {
        // MessageOk shows the returned tip, and MessageErr clears the label.
        UnityNet.reqLoadingTips(new CompilerGenerated.HashObjectHandler(this.MessageOk), new CompilerGenerated.ErrorHandler(this.MessageErr));
    }

    private void MessageOk(HashObject result)
    {
        // A reply without data leaves the current message as it is.
        if (result["data"] != null)
        {
            this.SetMessage(_Global.GetString(result["data"]));
        }
    }

    private void MessageErr(string msg, string errorCode)
    {
        this.loadMessage.txt = string.Empty;
    }

    private void PlaySplashMusic()
    {
        SoundMgr.instance().PlaySplashMusic();
    }

    private void InitMobileAppTracker()
    {
        if (coldStart)
        {
            coldStart = false;
            LocaleUtil.getInstance().MobileAppTrackerInstallToServer();
            NativeCaller.InitMobileAppTracker(LocaleUtil.ApptrackerHash);
        }
    }

    /// <summary>
    /// Changes the text only when it differs; Update also reapplies loadStr once a second.
    /// </summary>
    public virtual void SetMessage(string txt)
    {
        if (txt != this.loadStr)
        {
            this.loadStr = txt;
            this.loadMessage.txt = txt;
        }
    }

    public virtual void Update()
    {
        // The bar grows 10 per frame when the target is full width or the percent is above 70, and
        // 1 per frame otherwise. With step 10 it can overshoot, e.g. 395 → 405 against 401, which
        // still satisfies finished().
        if (this.loadingBarLength < this.loadingBarCurMaxLength && (this.loadingBarCurMaxLength == this.loadingBarMaxLength || this.maxPercent > 70))
        {
            this.loadingBarLength += 10;
        }
        else if (this.loadingBarLength < this.loadingBarCurMaxLength)
        {
            this.loadingBarLength++;
        }
        this.waitingTime += Time.deltaTime;
        // Once a second the label is reset to loadStr, so after MessageErr clears it, an earlier
        // tip comes back.
        if (this.waitingTime >= 1f)
        {
            this.waitingTime = 0f;
            this.dotCnt++;
            this.dotCnt %= 4;
            if (this.loadStr != string.Empty)
            {
                this.loadMessage.txt = this.loadStr;
            }
        }
    }

    public virtual void OnGUI()
    {
        GUI.depth = 2;
        // The caller's GUI matrix is saved here and restored at the end, so later GUI code is not
        // left with the matrix from setGUIMatrix.
        Matrix4x4 matrix = GUI.matrix;
        KBN._Global.setGUIMatrix();
        // Textures are drawn only on repaint; the debug buttons below must also see layout and
        // input events.
        if (Event.current.type == EventType.Repaint)
        {
            if (this.wholeBg != null)
            {
                GUI.DrawTexture(new Rect(0f, 0f, 640f, 960f), this.wholeBg);
            }
            // Centres the logo on x 320, half of the 640-wide background rectangle.
            GUI.DrawTexture(new Rect((float)(320 - (this.logoIcon.width / 2)), 70f, (float)this.logoIcon.width, (float)this.logoIcon.height), this.logoIcon);
            Rect position = new Rect(117f, 792f, (float)this.loadingBarLength, 32f);
            GUI.Label(position, (Texture)null, this.loadingBarStyle);
            if (this.m_loadingBarHead != null)
            {
                // Centres the head texture on the bar's right end and on the bar's vertical
                // middle.
                Rect position2 = new Rect(position.xMax - (float)(this.m_loadingBarHead.width / 2), (position.yMax + position.yMin - (float)this.m_loadingBarHead.height) / 2f, (float)this.m_loadingBarHead.width, (float)this.m_loadingBarHead.height);
                GUI.DrawTexture(position2, this.m_loadingBarHead);
            }
        }
        // The debug panel stays up only until a load starts.
        if (!this.loadStarted && BuildSetting.INTERNAL_VERSION != 0)
        {
            this.displayServer();
        }
        this.ShowLoadMessage();
        GUI.matrix = matrix;
    }

    public virtual void setLoadPercent(int p)
    {
        // Maps 0–100 percent to a width of 30–401; 50 gives (int)215.5 = 215.
        this.loadingBarCurMaxLength = (int)(30f + 3.71f * (float)p);
        this.maxPercent = p;
    }

    public virtual bool finished()
    {
        return this.loadingBarLength >= this.loadingBarMaxLength;
    }

    private void loadNextLevel(string serverName)
    {
        // InitNet selects the server and initialises UnityNet before reqLoadingTips sends its
        // request.
        this.setLoadPercent(50);
        this.InitNet(serverName);
        this.InitMobileAppTracker();
        if (this.skipFTE)
        {
            FTEMgr.skipFTE();
        }
        this.loadStarted = true;
        this.reqLoadingTips();
        // Scene 1 loads on top of this one, so this screen keeps drawing while it loads.
        Application.LoadLevelAdditiveAsync(1);
        this.setLoadPercent(60);
    }

    private void handleClick(string param)
    {
        // In the Windows and macOS editors the official-server button does nothing.
        if (param == UnityNet.URL_US_OFFICIAL)
        {
            if (Application.platform != RuntimePlatform.WindowsEditor && Application.platform != RuntimePlatform.OSXEditor)
            {
                this.loadNextLevel(param);
            }
        }
        else
        {
            this.loadNextLevel(param);
        }
    }

    private void displayServer()
    {
        int num = 0;
        // The first 8 servers go in a left column and the rest go at x 350, 80 units apart from y
        // 250; for example, num 9 is drawn at (350, 330).
        IEnumerator enumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(this.servers);
        while (enumerator.MoveNext())
        {
            DictionaryEntry entry = (DictionaryEntry)enumerator.Current;
            if (num < 8)
            {
                if (GUI.Button(new Rect(50f, (float)(250 + (num * 80)), 200f, 70f), entry.Key as string))
                {
                    this.handleClick(entry.Key as string);
                    UnityScript.Lang.UnityRuntimeServices.Update(enumerator, entry);
                }
            }
            else if (GUI.Button(new Rect(350f, (float)(250 + ((num - 8) * 80)), 200f, 70f), entry.Key as string))
            {
                this.handleClick(entry.Key as string);
                UnityScript.Lang.UnityRuntimeServices.Update(enumerator, entry);
            }
            num++;
        }
        midStr = GUI.TextField(new Rect(20f, 10f, 400f, 60f), midStr);
        if (GUI.Button(new Rect(450f, 10f, 180f, 60f), "SET MID"))
        {
            // Committing a mid clears the client user data and the become-user id.
            midSetted = midStr;
            Datas.instance().clearClientUserData();
            Datas.instance().SetBecomeUserId(string.Empty);
        }
        this.buid = GUI.TextField(new Rect(20f, 80f, 200f, 60f), this.buid);
        this.bpwd = GUI.PasswordField(new Rect(240f, 80f, 200f, 60f), this.bpwd, '*');
        if (GUI.Button(new Rect(440f, 80f, 200f, 60f), "Become User"))
        {
            Datas.instance().SetBecomeUserId(this.buid);
            Datas.instance().SetBecomeUserPassword(this.bpwd);
        }
        if (GUI.Button(new Rect(20f, 160f, 400f, 60f), "Clear PlayerPrefs"))
        {
            this.buid = string.Empty;
            this.bpwd = string.Empty;
            // Empties the override fields, then clears and reinitialises Datas.
            Datas.instance().clear();
            Datas.instance().init();
        }
        this.skipFTE = GUI.Toggle(new Rect(450f, 160f, 200f, 80f), this.skipFTE, "skipFTE");
    }

    private void ShowLoadMessage()
    {
        this.loadMessage.Draw();
    }

    private void InitNet(string serverName)
    {
        string mobileId = null;
        Datas.DeviceInfo deviceInfo = Datas.instance().getDeviceInfo();
        // The official server always uses the device's mobile id; other servers use midSetted when
        // it is set.
        if (serverName == UnityNet.URL_US_OFFICIAL || string.IsNullOrEmpty(midSetted))
        {
            mobileId = deviceInfo.mobileId;
        }
        else
        {
            mobileId = midSetted;
        }
        // The server is selected before UnityNet.init runs with the chosen mobile id.
        UnityNet.selectServer(serverName);
        UnityNet.init(mobileId, SoundMgr.instance());
    }

    public virtual void Main()
    {
    }
}
