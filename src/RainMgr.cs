/*
 * Runs a looping rain effect made of cloned RainBox tiles plus a randomly timed lightning flash.
 * Init must run first: it loads the meshes and prefabs, registers cleanup for game restart and
 * leaves the effect disabled. SetDisable(false) builds the tile grid if none exists, and
 * SetDisable(true) destroys it. While enabled, Update scrolls every tile along z, wraps it back by
 * areaHeight and counts down to the next lightning strike. setPosition moves the shared parent
 * object for each scene level and sets the ambient light.
 */
using System;
using System.Collections;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class RainMgr
{
	/// <summary>
	/// Wraps an Action so it can be registered as an ICallable; Call ignores its arguments and
	/// returns null.
	/// </summary>
	private sealed class RestartCallable : ICallable
	{
		private readonly Action action;

		public RestartCallable(Action _action)
		{
			action = _action;
		}

		public object Call(object[] args)
		{
			action();
			return null;
		}
	}

	public Vector3 startPos;

	public int boxHorizontalXNum;

	public int boxHorizontalYNum;

	public int boxVerticalNum;

	public int areaHeight;

	/// <summary>
	/// A tile whose z falls below this value is moved back up by areaHeight.
	/// </summary>
	public int cachedMinY;

	public int fallingSpeed;

	public Mesh[] rainMeshes;

	private UnityScript.Lang.Array rainsBox;

	private bool isRain;

	public RainBox rainBox;

	public GameObject rain;

	public flickeringLight lighting;

	/// <summary>
	/// Lower bound, in seconds, of the random wait between lightning strikes; the upper bound is
	/// fixed at 60.
	/// </summary>
	public int internalLighting;

	/// <summary>
	/// Counter kept across calls to createRainBoxArr, so mesh choice keeps cycling when the grid is
	/// rebuilt.
	/// </summary>
	private int index;

	/// <summary>
	/// Set to true at the end of Init; Update does nothing while it is true.
	/// </summary>
	private bool disable;

	private float LightingTime;

	public RainMgr()
	{
		startPos = new Vector3(0f, 0f, 0f);
		boxHorizontalXNum = 3;
		boxHorizontalYNum = 2;
		boxVerticalNum = 3;
		areaHeight = 32;
		cachedMinY = -15;
		fallingSpeed = 15;
		internalLighting = 30;
	}

	public virtual void Init()
	{
		rainMeshes = new Mesh[3];
		for (int i = 0; i < 3; i++)
		{
			// The loop index is appended to the path to load three numbered meshes.
			rainMeshes[i] = (Mesh)Resources.Load(RuntimeServices.op_Addition("Effect/Rain/RainFx/RainDrops_LQ", i));
		}
		GameObject gameObject = (GameObject)Resources.Load("Effect/Rain/RainBox");
		GameObject gameObject2 = (GameObject)UnityEngine.Object.Instantiate(gameObject);
		// Template tile; createRainBoxArr clones this instance rather than the prefab.
		rainBox = (RainBox)gameObject2.GetComponent("RainBox");
		GameObject gameObject3 = (GameObject)Resources.Load("Effect/Rain/Rain");
		rain = (GameObject)UnityEngine.Object.Instantiate(gameObject3);
		rain.name = "rainObj";
		// The path lookup depends on the instance having just been renamed to rainObj.
		GameObject gameObject4 = GameObject.Find("/rainObj/Lighting");
		lighting = (flickeringLight)gameObject4.GetComponent("flickeringLight");
		GameMain.instance().resgisterRestartFunc(new RestartCallable(delegate
		{
			UnityEngine.Object.Destroy(rainBox.gameObject);
			UnityEngine.Object.Destroy(lighting.gameObject);
			Resources.UnloadUnusedAssets();
		}));
		lighting.gameObject.SetActiveRecursively(false);
		enableCloudySky(false);
		rainsBox = new UnityScript.Lang.Array();
		disable = true;
		// With the default internalLighting of 30, the first strike comes 30 to 60 seconds after
		// the effect is enabled.
		LightingTime = UnityEngine.Random.Range(internalLighting, 60f);
	}

	public virtual void createRainBoxArr()
	{
		RainBox rainBox = null;
		rainsBox = new UnityScript.Lang.Array();
		// With the defaults this creates 3 × 2 × 3 = 18 tiles.
		for (int i = 0; i < boxHorizontalXNum; i++)
		{
			for (int j = 0; j < boxHorizontalYNum; j++)
			{
				for (int k = 0; k < boxVerticalNum; k++)
				{
					rainBox = (RainBox)UnityEngine.Object.Instantiate(this.rainBox);
					RainBox rainBox2 = rainBox;
					Mesh[] array = rainMeshes;
					int num2;
					// index is post-incremented, so tiles take meshes 0, 1, 2, 0 and so on; speed
					// uses integer division, so 15 / 1 = 15 and 15 / 2 = 7.
					index = (num2 = index) + 1;
					rainBox2.Init(array[num2 % rainMeshes.Length], fallingSpeed / (j + 1));
					// The upper row is smaller and slower: j=0 gives scale 2 and j=1 gives scale
					// 1.
					rainBox.transform.localScale = new Vector3(boxHorizontalYNum - j, boxHorizontalYNum - j, 1f);
					// Defaults place x at -10, 0 and 10, y at 30 and 40, and z at 0, 15 and 30.
					rainBox.transform.position = new Vector3((float)(i * 10 - 10), (float)(j * 10 + 30), (float)(k * 15));
					rainBox.transform.Rotate(Vector3.right, 90f, Space.World);
					// Parenting under rain lets setPosition move every tile at once.
					rainBox.transform.parent = rain.transform;
					rainsBox.Push(rainBox);
				}
			}
		}
	}

	public virtual void SetDisable(bool _disabled)
	{
		if (_disabled)
		{
			RainBox rainBox = default(RainBox);
			IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(rainsBox);
			while (enumerator.MoveNext())
			{
				object current = enumerator.Current;
				if (!(current is RainBox))
				{
					current = RuntimeServices.Coerce(current, typeof(RainBox));
				}
				rainBox = (RainBox)current;
				UnityEngine.Object.Destroy(rainBox.gameObject);
				UnityRuntimeServices.Update(enumerator, rainBox);
			}
			// Clearing to length zero allows the next SetDisable(false) to rebuild the grid.
			rainsBox.Clear();
			enableCloudySky(false);
		}
		else
		{
			// The grid is built only when empty, so enabling twice does not duplicate tiles.
			if (rainsBox.length == 0)
			{
				createRainBoxArr();
				if (GameMain.instance().curSceneLev() != GameMain.WORLD_SCENCE_LEVEL)
				{
					enableCloudySky(true);
				}
			}
			LightingTime = UnityEngine.Random.Range(internalLighting, 60f);
		}
		disable = _disabled;
	}

	public virtual void enableCloudySky(bool _enable)
	{
		if (_enable)
		{
			RenderSettings.ambientLight = new Color(0.627451f, 0.627451f, 0.627451f, 1f);
		}
		else
		{
			RenderSettings.ambientLight = new Color(1f, 1f, 1f, 1f);
		}
	}

	/// <summary>
	/// Values that match no scene level constant leave both the position and the light unchanged.
	/// </summary>
	public virtual void setPosition(int type)
	{
		int num = type;
		if (num == GameMain.CITY_SCENCE_LEVEL)
		{
			rain.transform.position = new Vector3(-5f, 0f, 5f);
			if (!disable)
			{
				enableCloudySky(true);
			}
		}
		else if (num == GameMain.FIELD_SCENCE_LEVEL)
		{
			rain.transform.position = new Vector3(-10f, 0f, 5f);
			if (!disable)
			{
				enableCloudySky(true);
			}
		}
		else if (num == GameMain.WORLD_SCENCE_LEVEL)
		{
			enableCloudySky(false);
		}
	}

	public virtual void Update()
	{
		if (disable)
		{
			return;
		}
		RainBox rainBox = null;
		for (int i = 0; i < rainsBox.length; i++)
		{
			rainBox = (rainsBox[i] as RainBox);
			// Tiles move toward lower z at Speed units per second.
			float z = rainBox.transform.position.z - Time.deltaTime * (float)rainBox.Speed;
			Vector3 position = rainBox.transform.position;
			float z2;
			position.z = ((z2 = z));
			Vector3 vector;
			rainBox.transform.position = (vector = position);
			// With the defaults, a tile at z = -16 is moved to z = 16.
			if (rainBox.transform.position.z >= (float)cachedMinY)
			{
				continue;
			}
			float z3 = rainBox.transform.position.z + (float)areaHeight;
			Vector3 position2 = rainBox.transform.position;
			float z4;
			position2.z = ((z4 = z3));
			Vector3 vector2;
			rainBox.transform.position = (vector2 = position2);
		}
		LightingTime -= Time.deltaTime;
		// When the countdown passes zero, the lighting object is switched on. Thunder is muted
		// when the GAME_SFX preference is 0; it defaults to 1. Otherwise the volume gets a random
		// value. This code does not switch the object off again.
		if (!(LightingTime >= 0f))
		{
			lighting.gameObject.SetActiveRecursively(true);
			if (lighting.Thunder != null)
			{
				lighting.Thunder.mute = PlayerPrefs.GetInt("GAME_SFX", 1) == 0;
				if (!lighting.Thunder.mute)
				{
					lighting.Thunder.volume = UnityEngine.Random.Range(0.3f, 0.7f);
				}
			}
			LightingTime = UnityEngine.Random.Range(internalLighting, 60f);
		}
	}
}
