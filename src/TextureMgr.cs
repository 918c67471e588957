using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Loads art, data and prefabs by name: the folder of each kind (TextureType) goes in front of the
/// name. Textures and tile atlases are cached until unloadUnusedAssets.
/// </summary>
public class TextureMgr
{
	private static TextureMgr singleton;

	private Hashtable textures = new Hashtable();
	private Hashtable sprites = new Hashtable();
	private Hashtable prefabs = new Hashtable();

	public static TextureMgr instance()
	{
		if (singleton == null)
			singleton = new TextureMgr();
		return singleton;
	}

	public Texture2D LoadTexture(string name, string type)
	{
		if (string.IsNullOrEmpty(name))
			return null;
		string path = type + name;
		Texture2D tex = textures[path] as Texture2D;
		if (tex == null)
		{
			tex = Resources.Load(path, typeof(Texture2D)) as Texture2D;
			if (tex != null)
				textures[path] = tex;
		}
		return tex;
	}

	/// <summary>
	/// The text file folder + name (TextureType.DATA or a folder such as "Data/Ftes/"); null when
	/// there is none.
	/// </summary>
	public TextAsset LoadText(string name, string folder)
	{
		return Resources.Load(folder + name, typeof(TextAsset)) as TextAsset;
	}

	public TextAsset LoadUILayout(string name)
	{
		return LoadText(name, "UILayout/");
	}

	/// <summary>
	/// The layout file built into its frame; props hands objects to the layout ("@ThisMenu").
	/// </summary>
	public UILayout.UIFrame LoadUILayout(string name, Dictionary<string, object> props)
	{
		TextAsset asset = LoadUILayout(name);
		return UILayout.XAMLResReader.ReadFile(new MemoryStream(asset.bytes), props) as UILayout.UIFrame;
	}

	public Object LoadPrefab(string path)
	{
		return Resources.Load(path, typeof(GameObject));
	}

	/// <summary>
	/// The animated sprite prefab of a scene object (type: Constant.AnimationSpriteType); the caller
	/// instantiates it.
	/// </summary>
	public GameObject loadAnimationSprite(string name, string type)
	{
		string path = "AnimationSprite/" + type + "/" + name;
		GameObject prefab = prefabs[path] as GameObject;
		if (prefab == null)
		{
			prefab = Resources.Load(path, typeof(GameObject)) as GameObject;
			prefabs[path] = prefab;
		}
		return prefab;
	}

	public Texture2D loadBuildingTextureFromSprite(string name)
	{
		return LoadTexture(name, TextureType.BUILDING);
	}

	/// <summary>
	/// The item atlases name an item's icon "i" + its id.
	/// </summary>
	public string LoadTileNameOfItem(int itemId)
	{
		return "i" + itemId;
	}

	private TileSprite GetSprite(string name)
	{
		TileSprite spt = sprites[name] as TileSprite;
		if (spt == null)
		{
			spt = new TileSprite(name, LoadTexture(name, TextureType.SPRITE));
			sprites[name] = spt;
		}
		return spt;
	}

	/// <summary>
	/// Makes the atlases that the main screens use at once.
	/// </summary>
	public void InitSpt()
	{
		ItemSpt();
		UnitSpt();
		GeneralSpt();
		BackgroundSpt();
		ElseIconSpt();
		BuildingSpt();
		ResearchSpt();
	}

	public TileSprite ItemSpt() { return GetSprite("item"); }
	public TileSprite UnitSpt() { return GetSprite("unit"); }
	public TileSprite GeneralSpt() { return GetSprite("general"); }
	public TileSprite BackgroundSpt() { return GetSprite("background"); }
	public TileSprite ElseIconSpt() { return GetSprite("elseicon"); }
	public TileSprite BuildingSpt() { return GetSprite("building"); }
	public TileSprite ResearchSpt() { return GetSprite("research"); }
	public TileSprite ActivitySpt() { return GetSprite("activity"); }
	public TileSprite SlotSpt() { return GetSprite("slot"); }
	public TileSprite GetGearSpt() { return GetSprite("gear"); }
	public TileSprite GetWheelGamesSpt() { return GetSprite("wheelgame"); }

	public Tile GetGearIcon(string name)
	{
		return GetGearSpt().GetTile(name);
	}

	/// <summary>
	/// Frees the gear atlas (the wheel game needs the room); the next GetGearSpt loads it again.
	/// </summary>
	public void DestroyGearSpt()
	{
		TileSprite spt = sprites["gear"] as TileSprite;
		if (spt == null)
			return;
		sprites.Remove("gear");
		textures.Remove(TextureType.SPRITE + "gear");
		if (spt.SourceImage != null)
			Resources.UnloadAsset(spt.SourceImage);
	}

	/// <summary>
	/// Looks for art packs to download. This build ships all its art, so there is none to fetch
	/// and MVPDownloadFin is true at once.
	/// </summary>
	public void CheckUpgrade()
	{
	}

	public bool MVPDownloadFin()
	{
		return true;
	}

	public void unloadUnusedAssets()
	{
		textures.Clear();
		prefabs.Clear();
		sprites.Clear();
		Resources.UnloadUnusedAssets();
	}
}
