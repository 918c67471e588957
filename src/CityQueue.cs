using System;
using System.Collections;
using Array = UnityScript.Lang.Array;

/// <summary>
/// Every city slot of the player (Cities[sequence - 1]) and the state of the next city to found:
/// when it opens, what founding it requires, whether the player should be told. Cities are founded
/// in order; the conditions of city N come from the game data buildCityReqs["city" + N]
/// (level: player level, item: deed item id, plain: 1 when a conquered plain is needed, released:
/// 0 while the slot is not opened in this build).
/// </summary>
[Serializable]
public class CityQueue
{
	[NonSerialized]
	private static CityQueue singleton;

	private HashObject seed;

	public Array Cities = new Array();
	public int MaxCityCnt;
	public int MaxReleasedCityCnt;
	// An attack comes at a city other than the current one.
	public bool NotifyAttack;

	public static CityQueue instance()
	{
		if (singleton == null)
		{
			singleton = new CityQueue();
			GameMain.instance().resgisterRestartFunc(new CompilerGenerated.ObjectFunc(delegate { singleton = null; return null; }));
		}
		return singleton;
	}

	/// <summary>
	/// One City per slot: the first city and one per buildCityReqs entry. Slots after the first one
	/// not released stay coming soon.
	/// </summary>
	public virtual void init(HashObject sd)
	{
		seed = sd;
		Cities = new Array();
		Cities.Push(new City());
		MaxReleasedCityCnt = 1;
		HashObject reqs = Datas.instance().buildCityReqs();
		for (int n = 2; reqs != null && reqs["city" + n] != null; n++)
		{
			Cities.Push(new City());
			if (MaxReleasedCityCnt == n - 1 && (reqs["city" + n]["released"] == null || _Global.INT32(reqs["city" + n]["released"]) != 0))
				MaxReleasedCityCnt = n;
		}
		MaxCityCnt = Cities.length;
		for (int i = 0; i < MaxCityCnt; i++)
			(Cities[i] as City).citySequence = i + 1;
		SyncWithSeed();
	}

	/// <summary>
	/// Takes ids, names and places of the living cities (seed["cities"]: a0 id, a1 name, a2 x, a3 y,
	/// a6 its sequence) and the opening times from the seed, then checks the requirements again.
	/// </summary>
	public virtual void SyncWithSeed()
	{
		for (int i = 0; i < MaxCityCnt; i++)
		{
			City city = Cities[i] as City;
			city.state = CityState.INCOMING;
			if (i == 0 || city.citySequence > MaxReleasedCityCnt)
				continue;
			HashObject releaseTime = seed["cityReleaseTime"] == null ? null : seed["cityReleaseTime"]["city" + city.citySequence];
			city.isOpenedByServer = releaseTime != null;
			city.UnblockedTime = releaseTime != null ? _Global.INT64(releaseTime) : GameMain.unixtime() - 1;
		}
		HashObject cities = seed["cities"];
		for (int i = 0; cities != null && cities[_Global.ap + i] != null; i++)
		{
			HashObject info = cities[_Global.ap + i];
			City city = Cities[_Global.INT32(info[_Global.ap + 6]) - 1] as City;
			city.state = CityState.ALIVE;
			city.cityId = _Global.INT32(info[_Global.ap + 0]);
			city.cityName = _Global.GetString(info[_Global.ap + 1]);
			city.x = _Global.INT32(info[_Global.ap + 2]);
			city.y = _Global.INT32(info[_Global.ap + 3]);
		}
		CheckNewCtiyRequirement();
	}

	public virtual void updateQueue()
	{
		CheckNewCtiyRequirement();
		MenuMgr.getInstance().sendNotification(Constant.Notice.NEWCITY_REQUIREMENT, null);
	}

	/// <summary>
	/// The first slot after the living cities waits to be founded once it is open (released and its
	/// opening time passed); later ones are locked, unopened ones coming soon. A waiting city that
	/// has just met all its requirements starts flashing.
	/// </summary>
	public virtual void CheckNewCtiyRequirement()
	{
		long now = GameMain.unixtime();
		bool nextFound = false;
		for (int i = 0; i < MaxCityCnt; i++)
		{
			City city = Cities[i] as City;
			if (city.state == CityState.ALIVE)
				continue;
			bool couldCreate = city.bCreat;
			if (city.citySequence > MaxReleasedCityCnt || city.UnblockedTime > now)
				city.state = CityState.INCOMING;
			else if (!nextFound)
				city.state = CityState.WAITINGBUILD;
			else
				city.state = CityState.LOCKED;
			nextFound = true;
			checkRequirements(city);
			if (city.state != CityState.WAITINGBUILD)
				city.bCreat = false;
			city.flash = city.bCreat && (city.flash || !couldCreate);
		}
	}

	private void checkRequirements(City city)
	{
		HashObject req = Datas.instance().buildCityReqs()["city" + city.citySequence];
		int level = _Global.INT32(req["level"]);
		city.reqLevel.title = Datas.getArString("PlayerInfo.CityReqLevel").Replace("{0}", level.ToString());
		city.reqLevel.isMet = _Global.INT32(seed["player"]["title"]) >= level;

		city.reqItem.needItem = true;
		city.reqItem.need = _Global.INT32(req["item"]);
		city.reqItem.title = Datas.getArString("itemName.i" + city.reqItem.need);
		// From the seed: GameMain inits the city queue before MyItems has the seed.
		city.reqItem.isMet = _Global.INT32(seed["items"]["i" + city.reqItem.need]) >= 1;

		city.reqPlain.title = Datas.getArString("PlayerInfo.CityReqPlain");
		city.reqPlain.isMet = _Global.INT32(req["plain"]) == 0 || hasPlain();

		city.bCreat = city.reqLevel.isMet && city.reqItem.isMet && city.reqPlain.isMet;
	}

	// A plain among the wild tiles of any city, which a new city can be built on.
	private bool hasPlain()
	{
		HashObject wilderness = seed["wilderness"];
		if (wilderness == null)
			return false;
		foreach (DictionaryEntry city in wilderness.Table)
		{
			HashObject tiles = city.Value as HashObject;
			if (tiles == null || tiles.Table == null)
				continue;
			foreach (DictionaryEntry tile in tiles.Table)
			{
				if (tile.Value != null && _Global.INT32((tile.Value as HashObject)["tileType"]) == Constant.TileType.PLAIN)
					return true;
			}
		}
		return false;
	}

	/// <summary>
	/// True while a city is ready to found and the player has not looked at it.
	/// </summary>
	public virtual bool ReachNewCityLevel()
	{
		for (int i = 0; i < Cities.length; i++)
		{
			if ((Cities[i] as City).flash)
				return true;
		}
		return false;
	}

	public virtual void StopNote()
	{
		for (int i = 0; i < Cities.length; i++)
			(Cities[i] as City).flash = false;
		MenuMgr.getInstance().sendNotification(Constant.Notice.NOTE_NEWCITY, null);
	}

	public virtual void ClearAttackInfo()
	{
		for (int i = 0; i < Cities.length; i++)
			(Cities[i] as City).bAttacked = false;
	}

	/// <summary>
	/// The living city of that id, or null.
	/// </summary>
	public virtual City GetCity(int cityId)
	{
		for (int i = 0; i < Cities.length; i++)
		{
			City city = Cities[i] as City;
			if (city.state == CityState.ALIVE && city.cityId == cityId)
				return city;
		}
		return null;
	}
}
