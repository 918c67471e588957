using System.Collections;
using Boo.Lang;
using UnityEngine;

/// <summary>
/// The world map's tiles: the map is cut in blocks of BLOCK_SIZE x BLOCK_SIZE tiles, named
/// "bl_&lt;x of the block's first tile&gt;_bt_&lt;its y&gt;"; getMoreSlots fetches the blocks not held yet
/// (fetchMapTiles.php: blocks, the names comma-joined -> data: the tiles, each {tileId, xCoord, yCoord,
/// tileType, tileLevel, tileUserId, tileCityId, tileAllianceId, cityName, userName, allianceName,
/// might, title}) and keeps the tiles in MapMemCache. TileTypeNames: tile type (as a string) -> its
/// name.
/// </summary>
public class MapView
{
	public const int BLOCK_SIZE = 5;

	private static MapView singleton;
	public Hashtable TileTypeNames = new Hashtable();
	private Hashtable loadedBlocks = new Hashtable();

	public static MapView instance()
	{
		if (singleton == null)
		{
			singleton = new MapView();
			GameMain.instance().resgisterRestartFunc(new CompilerGenerated.ObjectFunc(delegate() { singleton = null; return null; }));
		}
		return singleton;
	}

	public MapView()
	{
		int[] types = new int[] { Constant.TileType.BOG, Constant.TileType.GRASSLAND, Constant.TileType.LAKE, Constant.TileType.WOODS, Constant.TileType.HILLS, Constant.TileType.MOUNTAIN, Constant.TileType.PLAIN, Constant.TileType.CITY };
		foreach (int type in types)
			TileTypeNames[type + string.Empty] = March.getTileTypeString(type);
	}

	// The name of the block holding the tile (x, y).
	public static string BlockName(int x, int y)
	{
		return "bl_" + (x - (x - 1) % BLOCK_SIZE) + "_bt_" + (y - (y - 1) % BLOCK_SIZE);
	}

	public virtual bool isBlockLoaded(string blockName)
	{
		return loadedBlocks.ContainsKey(blockName);
	}

	// Forgets the blocks held, so the next getMoreSlots fetches them again (the map is repainted).
	public virtual void clearBlocks()
	{
		loadedBlocks.Clear();
	}

	public virtual void getMoreSlots(UnityScript.Lang.Array blockNames, ICallable okFunc, ICallable errorFunc)
	{
		UnityScript.Lang.Array wanted = new UnityScript.Lang.Array();
		foreach (string name in blockNames)
			if (!isBlockLoaded(name))
				wanted.Push(name);
		if (wanted.length == 0)
		{
			if (okFunc != null)
				okFunc.Call(new object[] { null });
			return;
		}
		WWWForm form = new WWWForm();
		form.AddField("blocks", wanted.Join(","));
		UnityNet.DoRequest("fetchMapTiles.php", form, new CompilerGenerated.HashObjectHandler(delegate(HashObject result)
		{
			foreach (HashObject tile in _Global.GetObjectValues(result["data"]))
				MapMemCache.instance().setTileInfoData(tile);
			foreach (string name in wanted)
				loadedBlocks[name] = true;
			if (okFunc != null)
				okFunc.Call(new object[] { result });
		}), errorFunc);
	}
}
