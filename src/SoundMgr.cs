using UnityEngine;

/// <summary>
/// Music and sound effects by name: "Sound/Music/<name>" and "Sound/Effect/<name>". The engine
/// stand-in has no audio, so nothing is heard: the manager keeps what would play and the player's
/// on/off settings (a switched-off track keeps playing muted, as an AudioSource does).
/// </summary>
public class SoundMgr : MonoBehaviour
{
	private static SoundMgr singleton;

	public string curMusic;
	public bool musicLoop;
	public string lastEffect;
	// false: the music plays muted.
	public bool musicEnable = true;
	private bool effectEnable = true;

	public static SoundMgr instance()
	{
		if (singleton == null)
		{
			GameObject go = new GameObject("SoundMgr");
			DontDestroyOnLoad(go);
			singleton = (SoundMgr)go.AddComponent(typeof(SoundMgr));
		}
		return singleton;
	}

	public void Awake()
	{
		singleton = this;
		musicEnable = PlayerPrefs.GetInt("GAME_MUSIC", 1) == 1;
		effectEnable = PlayerPrefs.GetInt("GAME_SFX", 1) == 1;
	}

	public void PlayMusic(string name, bool loop)
	{
		curMusic = "Sound/Music/" + name;
		musicLoop = loop;
	}

	public void StopMusic()
	{
		curMusic = null;
	}

	public bool IsMusicPlaying()
	{
		return curMusic != null;
	}

	public void PlaySplashMusic()
	{
		PlayMusic("KBN_splash", true);
	}

	/// <summary>
	/// Switched-off effects are not started.
	/// </summary>
	public void PlayEffect(string name, bool loop = false)
	{
		if (effectEnable)
			lastEffect = "Sound/Effect/" + name;
	}

	public void PlayOpenBuildMenu(int buildingType)
	{
		PlayEffect("open_building_" + buildingType);
	}

	public void PlaySoundOnSelectTroop(int troopType)
	{
		PlayEffect("select_troop_" + troopType);
	}

	/// <summary>
	/// name: a Constant.GearSoundName.
	/// </summary>
	public void PlayRelativeToGear(string name)
	{
		PlayEffect("Gear/" + name);
	}

	public void SetMusicEnable(bool enable)
	{
		musicEnable = enable;
		PlayerPrefs.SetInt("GAME_MUSIC", enable ? 1 : 0);
	}

	public void SetEffectEnable(bool enable)
	{
		effectEnable = enable;
		PlayerPrefs.SetInt("GAME_SFX", enable ? 1 : 0);
	}
}
