using System;
using Array = UnityScript.Lang.Array;

/// <summary>
/// The player's cities, in seed order, as CityInfo for the city selectors.
/// </summary>
public class MyCitiesController
{
	private static Array myCities = new Array();

	/// <summary>
	/// Rebuilt from seed["cities"]: entry fields a0 id, a1 name, a2 x, a3 y.
	/// </summary>
	public static void Init(HashObject seed)
	{
		myCities = new Array();
		HashObject cities = seed["cities"];
		for (int i = 0; cities != null && cities[_Global.ap + i] != null; i++)
		{
			HashObject city = cities[_Global.ap + i];
			CityInfo info = new CityInfo();
			info.Id = _Global.INT32(city[_Global.ap + 0]);
			info.Name = _Global.GetString(city[_Global.ap + 1]);
			info.X = _Global.INT32(city[_Global.ap + 2]);
			info.Y = _Global.INT32(city[_Global.ap + 3]);
			myCities.Push(info);
		}
	}

	public static Array MyCities()
	{
		return myCities;
	}
}
