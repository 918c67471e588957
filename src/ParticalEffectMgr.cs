using UnityEngine;

/// <summary>
/// The particle effects over the scenes: snow in the city and the fields, fireworks over the city
/// from the time the server sets (or when chat calls for them), and the spark of a tap. Each effect
/// is a prefab under "Effect/" switched by its setEffectState message.
/// </summary>
public class ParticalEffectMgr
{
	public const int EFFECT_TOUCH = 1;
	public const int EFFECT_FIREWORK = 3;

	private static ParticalEffectMgr singleton;

	private bool effectEnable = true;
	private long fireworkStartTime;
	private int sceneLevel;
	private GameObject touchPrefab;
	private GameObject snow;
	private GameObject firework;
	private string snowState = "off";
	private string fireworkState = "off";

	public static ParticalEffectMgr getInstance()
	{
		if (singleton == null)
			singleton = new ParticalEffectMgr();
		return singleton;
	}

	public void init()
	{
		touchPrefab = Resources.Load("Effect/Touch/TouchEffect", typeof(GameObject)) as GameObject;
	}

	public void setEffectEnable(bool enable)
	{
		effectEnable = enable;
		Refresh();
	}

	/// <summary>
	/// Server unix time from which the city has fireworks; 0 for none.
	/// </summary>
	public void setFireworkStartTime(long time)
	{
		fireworkStartTime = time;
	}

	public void onScenceChanged(int level)
	{
		sceneLevel = level;
		Refresh();
	}

	/// <summary>
	/// Starts the fireworks once their time has come.
	/// </summary>
	public void Update()
	{
		Refresh();
	}

	public void playEffect(int type)
	{
		if (!effectEnable)
			return;
		if (type == EFFECT_TOUCH && touchPrefab != null)
			Object.Destroy(Object.Instantiate(touchPrefab), 1f);
		else if (type == EFFECT_FIREWORK && sceneLevel == GameMain.CITY_SCENCE_LEVEL)
			SetFirework("festivalFirework");
	}

	private void Refresh()
	{
		bool town = sceneLevel == GameMain.CITY_SCENCE_LEVEL || sceneLevel == GameMain.FIELD_SCENCE_LEVEL;
		SetSnow(effectEnable && town && GameMain.instance() != null && GameMain.instance().snowEnable ? "on" : "off");
		if (!effectEnable || sceneLevel != GameMain.CITY_SCENCE_LEVEL)
			SetFirework("off");
		else if (fireworkState == "off" && fireworkStartTime > 0 && GameMain.unixtime() >= fireworkStartTime)
			SetFirework("normalFirework");
	}

	/// <summary>
	/// An effect object that went with its scene counts as off.
	/// </summary>
	private void SetSnow(string state)
	{
		if (snow == null)
			snowState = "off";
		if (state == snowState)
			return;
		if (snow == null)
			snow = MakeEffect("Effect/Snow/Snow", "SnowEffect");
		snow.SendMessage("setEffectState", state, SendMessageOptions.DontRequireReceiver);
		snowState = state;
	}

	/// <summary>
	/// The fireworks hang under the city scene's root, "City".
	/// </summary>
	private void SetFirework(string state)
	{
		if (firework == null)
			fireworkState = "off";
		if (state == fireworkState)
			return;
		if (firework == null)
		{
			GameObject city = GameObject.Find("City");
			if (city == null)
				return;
			firework = MakeEffect("Effect/Firework/Firework", "FireworkEffect");
			firework.transform.parent = city.transform;
		}
		firework.SendMessage("setEffectState", state, SendMessageOptions.DontRequireReceiver);
		fireworkState = state;
	}

	private GameObject MakeEffect(string path, string component)
	{
		GameObject prefab = (GameObject)Resources.Load(path, typeof(GameObject));
		prefab.GetComponent(component);
		return (GameObject)Object.Instantiate(prefab);
	}
}
