using System;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityScript.Lang;

/// <summary>
/// What depends on the game's locale and release: the languages the game offers, the game-config
/// file that the server hands out (it sets the loading screen's art), and the keys of the vendor
/// SDKs. The vendor SDKs are not part of this build, so their key tables are empty.
/// </summary>
public class LocaleUtil
{
	private const string CONFIG_VERSION_KEY = "GameConfigVersion";
	private const string CONFIG_FILE = "gameconfig.txt";

	// English: the language of a device whose language the game does not offer.
	public static int defaultID = 1;

	public static Hashtable NewRelic = new Hashtable();
	public static Hashtable ChartboostHash = new Hashtable();
	public static Hashtable TapjoyHash = new Hashtable();
	public static Hashtable NanigansHash = new Hashtable();
	public static Hashtable ApptrackerHash = new Hashtable();
	public static Hashtable UservoiceHash = new Hashtable();

	private static LocaleUtil singleton;

	public string ConfigFileVersion;
	public LoadingInfo LoadingInfo = new LoadingInfo();
	private UnityScript.Lang.Array langList = new UnityScript.Lang.Array();

	public static LocaleUtil getInstance()
	{
		if (singleton == null)
			singleton = new LocaleUtil();
		return singleton;
	}

	private LocaleUtil()
	{
		// id, key of the name in the string table ("Language." + key), file name (string table "s_" + it)
		AddLang(1, "English", "en");
		AddLang(2, "SimplifiedChinese", "zs");
		AddLang(3, "TraditionalChinese", "zt");
	}

	private void AddLang(int id, string strKey, string fileName)
	{
		SysLang lang = new SysLang();
		lang.id = id;
		lang.strKey = strKey;
		lang.fileName = fileName;
		langList.Push(lang);
	}

	/// <summary>
	/// Reads the game-config file kept from the last download.
	/// </summary>
	public void Init()
	{
		ConfigFileVersion = PlayerPrefs.GetString(CONFIG_VERSION_KEY, "0");
		LoadingInfo = new LoadingInfo();
		string file = Path.Combine(Application.persistentDataPath, CONFIG_FILE);
		if (File.Exists(file))
			ReadConfig(File.ReadAllText(file));
	}

	private void ReadConfig(string text)
	{
		try
		{
			HashObject config = JSONParse.defaultInst().Parse(text);
			JasonReflection.JasonConvertHelper.ParseToObjectOnce(LoadingInfo, config["LoadingInfo"]);
		}
		catch (FormatException)
		{
			_Global.Log("game config file is not valid JSON");
		}
	}

	/// <summary>
	/// Downloads the game config of that version when it is not the one kept; it takes effect at the
	/// next start.
	/// </summary>
	public void UpdateConfigFileFromURL(string url, string version)
	{
		if (string.IsNullOrEmpty(url) || version == ConfigFileVersion)
			return;
		GameMain.instance().StartCoroutine(Download(url, version));
	}

	private IEnumerator Download(string url, string version)
	{
		WWW www = new WWW(url);
		yield return www;
		if (!string.IsNullOrEmpty(www.error))
		{
			_Global.Log("game config download failed: " + www.error);
			yield break;
		}
		File.WriteAllBytes(Path.Combine(Application.persistentDataPath, CONFIG_FILE), www.bytes);
		ConfigFileVersion = version;
		PlayerPrefs.SetString(CONFIG_VERSION_KEY, version);
	}

	/// <summary>
	/// The install report of the mobile app tracker, a vendor SDK this build does not include:
	/// there is nothing to report.
	/// </summary>
	public void MobileAppTrackerInstallToServer()
	{
	}

	public UnityScript.Lang.Array getLangList()
	{
		return langList;
	}

	/// <summary>
	/// The language of that id, else the default one.
	/// </summary>
	public SysLang getLang(int id)
	{
		SysLang def = null;
		foreach (SysLang lang in langList)
		{
			if (lang.id == id)
				return lang;
			if (lang.id == defaultID)
				def = lang;
		}
		return def;
	}

	/// <summary>
	/// The id of the language whose file name is fileName ("en", "zs"...), else the default id.
	/// </summary>
	public int getLangIdByFN(string fileName)
	{
		foreach (SysLang lang in langList)
			if (lang.fileName == fileName)
				return lang.id;
		return defaultID;
	}

	/// <summary>
	/// Android names Chinese "zh" for both scripts: the country tells them apart.
	/// </summary>
	public int getLangIdByFN(string fileName, string countryCode)
	{
		if (fileName == "zh")
			fileName = countryCode == "CN" ? "zs" : "zt";
		return getLangIdByFN(fileName);
	}
}
