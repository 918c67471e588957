// The start: does the part of the engine that Unity's player and the game's scenes did (no scene files
// are in the project). It applies the settings, registers what each level the code loads holds (its
// root objects, as the scenes had them), loads level 0 and runs the engine stand-in's player loop.
// The game's own code does the rest: level 0 (Loading) loads level 1 (GameMain, MenuMgr), GameMain
// signs in and loads the saved scene (2 city, 3 fields, 4 world), whose controller reports back.
//
//   mono Start/bin/Debug/net48/Start.exe [--frames N] [--print-gui] [--server URL] [--data DIR]
//                                         [--cache DIR] [--platform NAME]
// --frames N: stop after N frames (default: run until stopped); --print-gui: print the texts the GUI
// drew, each time they change (checked once a second) and after the last frame; --server: the game
// server's address (default UnityNet.serverUrl: env GAME_SERVER_URL, else http://127.0.0.1:8470/);
// --data / --cache: Application.persistentDataPath / temporaryCachePath; --platform: a RuntimePlatform
// name (defaults: the engine's, engine.md).
using System;
using System.Threading;
using UnityEngine;

public static class Start
{
	public static int Main(string[] args)
	{
		int frames = -1;
		bool printGui = false;
		string server = null, data = null, cache = null, platform = null;
		for (int i = 0; i < args.Length; i++)
		{
			switch (args[i])
			{
				case "--frames": frames = int.Parse(args[++i]); break;
				case "--print-gui": printGui = true; break;
				case "--server": server = args[++i]; break;
				case "--data": data = args[++i]; break;
				case "--cache": cache = args[++i]; break;
				case "--platform": platform = args[++i]; break;
				default: Console.Error.WriteLine("unknown option " + args[i]); return 2;
			}
		}
		Setup(server, data, cache, platform);
		// Frames at the frame rate of the player loop, in real time: the game waits on real HTTP replies.
		System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
		string shown = null;
		for (int n = 1; (frames < 0 || n <= frames) && !PlayerLoop.quit; n++)
		{
			PlayerLoop.RunFrame();
			if (printGui && (n % 30 == 0 || n == frames))
			{
				string texts = string.Join(" | ", PlayerLoop.DrawnTexts().FindAll(t => !string.IsNullOrEmpty(t)));
				if (texts != shown)
					Console.WriteLine("[frame " + n + ", level " + Application.loadedLevel + "] GUI: " + texts);
				shown = texts;
			}
			int ahead = (int)(n * PlayerLoop.frameTime * 1000 - clock.ElapsedMilliseconds);
			if (ahead > 0)
				Thread.Sleep(ahead);
		}
		return 0;
	}

	/// <summary>Applies the settings (null keeps the default), registers the levels and loads level 0.</summary>
	public static void Setup(string serverUrl, string dataPath, string cachePath, string platform)
	{
		Screen.width = 640;
		Screen.height = 960;
		if (dataPath != null)
			Application.persistentDataPath = dataPath;
		if (cachePath != null)
			Application.temporaryCachePath = cachePath;
		if (platform != null)
			Application.platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), platform, true);
		if (serverUrl != null)
			UnityNet.serverUrl = serverUrl;
		Application.RegisterLevel(0, LoadingLevel);
		Application.RegisterLevel(1, MainLevel);
		Application.RegisterLevel(GameMain.CITY_SCENCE_LEVEL, CityLevel);
		Application.RegisterLevel(GameMain.FIELD_SCENCE_LEVEL, FieldsLevel);
		Application.RegisterLevel(GameMain.WORLD_SCENCE_LEVEL, WorldLevel);
		Application.LoadLevel(0);
	}

	// The loading screen: GameMain finds it by name and takes its Loading.
	static void LoadingLevel()
	{
		View("LoadingCamera").gameObject.AddComponent(typeof(Loading));
	}

	// The game: GameMain (its managers are [Serializable] fields) and MenuMgr (its menus are component
	// fields: the engine gives each a placeholder object carrying it), and the Amazon IAP object that
	// GameMain drops on other stores.
	static void MainLevel()
	{
		new GameObject("GameMain").AddComponent(typeof(GameMain));
		MenuMgr menus = (MenuMgr)new GameObject("MenuMgr").AddComponent(typeof(MenuMgr));
		SwitchOff(menus.transform);
		new GameObject("AmazonIAPManager");
		// What the main chrome's prefab held beyond its fields: the buff icons' slots,
		BuffIcon buffs = menus.MainChrom.buffObj;
		buffs.buffComponent.component = new UIObject[] { buffs.iconBuff1, buffs.iconBuff2, buffs.iconBuff3, buffs.iconBuff4, buffs.iconBuff5 };
		// and its strip of buttons, a row.
		menus.MainChrom.chromBtnsScroll.horizontal = true;
	}

	// The menus and their parts are switched off in the scene: MenuMgr updates and draws the menus, and
	// each menu its parts (as the menus loaded from Resources, which the engine never runs).
	static void SwitchOff(Transform t)
	{
		foreach (Transform child in t)
		{
			Behaviour part = (Behaviour)child.GetComponent(typeof(MonoBehaviour));
			if (part)
				part.enabled = false;
			SwitchOff(child);
		}
	}

	static void CityLevel()
	{
		View("cityCamera");
		CityController city = (CityController)Scene("City", typeof(CityController), 0, 33);
		Prefab(city.palace, "box");
		Prefab(city.palaceBuildingAni, "box");
		// The wall's boxes are named as CityController.hitSlot knows them.
		Prefab(city.walls, "collider");
		city.gameObject.SetActive(true);
	}

	static void FieldsLevel()
	{
		View("fieldCamera");
		FieldsController fields = (FieldsController)Scene("Fields", typeof(FieldsController), 100, 40);
		// The castle is an object of the scene, named as FieldsController.hitSlot knows it, after the plots.
		fields.castle.name = "CastleBuilding";
		fields.castle.transform.position = Grid(40);
		Box(fields.castle);
		fields.gameObject.SetActive(true);
	}

	static void WorldLevel()
	{
		View("mapCamera");
		new GameObject("Map").AddComponent(typeof(MapController));
	}

	// A camera looking down on the x-z plane of the scene (x to the right, z upwards on the screen), above
	// all its layers (Constant.LayerY).
	static Camera View(string name)
	{
		GameObject go = new GameObject(name);
		go.tag = "MainCamera";
		go.transform.position = new Vector3(0, 100, 0);
		go.transform.rotation = Quaternion.Euler(90, 0, 0);
		return (Camera)go.AddComponent(typeof(Camera));
	}

	// A scene root whose children "PosSlot<first>".."PosSlot<first+count-1>" are the building slots, on the
	// grid. What stands on a slot (a plot, a building, one being built) is made from the controller's prefabs,
	// each with a box that a tap hits: hitSlot takes the slot id from the name of the box's parent, which
	// addChildObjWithBuilding names after the slot. The root stays inactive, so the controller (whose Awake
	// builds the slots) wakes when the caller has set up the rest of its prefabs and switches it on.
	static SlotBuildController Scene(string name, Type controller, int first, int count)
	{
		GameObject root = new GameObject(name);
		for (int i = 0; i < count; i++)
		{
			GameObject slot = new GameObject("PosSlot" + (first + i));
			slot.transform.parent = root.transform;
			slot.transform.position = Grid(i);
		}
		root.SetActive(false);
		SlotBuildController slots = (SlotBuildController)root.AddComponent(controller);
		Prefab(slots.groundSlot, "box");
		Prefab(slots.normalBuilding, "box");
		Prefab(slots.normalBuildingAni, "box");
		return slots;
	}

	// The scene's layout: rows of 9 places 0.7 apart, in the middle of the view, between the main chrome's
	// bars and what shows under the queue tabs (the camera shows 96 pixels a unit: screen y 330-650).
	static Vector3 Grid(int i)
	{
		return new Vector3((i % 9 - 4) * 0.7f, 0, 1.3f - i / 9 * 0.7f);
	}

	// A prefab stays out of the scene (its copies are switched on where they are placed); it gets a box child.
	static void Prefab(GameObject prefab, string box)
	{
		prefab.SetActive(false);
		GameObject child = new GameObject(box);
		child.transform.parent = prefab.transform;
		Box(child);
	}

	static void Box(GameObject go)
	{
		((BoxCollider)go.AddComponent(typeof(BoxCollider))).size = new Vector3(0.5f, 0.5f, 0.5f);
	}
}
