using System.Collections;

/// <summary>
/// The world map tiles seen this session, by coordinates (tile data: tileId, xCoord, yCoord,
/// tileType, tileLevel, tileUserId, tileCityId, tileAllianceId, cityName, userName...). The map
/// puts the tiles it loads here; renames are applied to the kept tiles.
/// </summary>
public class MapMemCache
{
	private static MapMemCache singleton;
	private Hashtable tiles = new Hashtable();

	public static MapMemCache instance()
	{
		if (singleton == null)
			singleton = new MapMemCache();
		return singleton;
	}

	private static string Key(int x, int y)
	{
		return x + "," + y;
	}

	public void setTileInfoData(HashObject tile)
	{
		tiles[Key(_Global.INT32(tile["xCoord"]), _Global.INT32(tile["yCoord"]))] = tile;
	}

	// null when the tile was not loaded.
	public HashObject getTileInfoData(int x, int y)
	{
		return tiles[Key(x, y)] as HashObject;
	}

	public void onCityNameChanged(int x, int y, string name)
	{
		HashObject tile = getTileInfoData(x, y);
		if (tile != null)
			tile["cityName"] = new HashObject(name);
	}

	public void onUserNameChanged(uint userId, string name)
	{
		foreach (HashObject tile in tiles.Values)
			if (_Global.INT64(tile["tileUserId"]) == userId)
				tile["userName"] = new HashObject(name);
	}
}
