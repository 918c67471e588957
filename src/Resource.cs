/*
 * Tracks each city's gold, food, lumber, stone, iron and population from the server seed hash, and
 * estimates the current city's stock between refreshes. init stores the seed, and UpdateRecInfo
 * copies every city's figures into cityResourceHash, then records base amounts and per-second
 * rates for the current city. Update adds elapsed seconds times those rates, so getCountForType
 * gives a running estimate for the current city and a cached snapshot for any other city.
 * Production figures multiply base rates by item, research, wilderness and knight bonuses.
 * UpdateRecInfo must run again whenever the seed or the current city changes, or every cached
 * value goes stale.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;

[Serializable]
public class Resource
{
	/// <summary>
	/// Created lazily by instance and cleared by the restart callback, so the next instance call
	/// after a restart builds a fresh object.
	/// </summary>
	[NonSerialized]
	private static Resource singleton= null;
	/// <summary>
	/// Null until init runs; almost every method reads it, so none of them may be called before
	/// init.
	/// </summary>
	private HashObject seed= null;
	/// <summary>
	/// Amounts for the current city as of recUpdateTime; Update adds growth to these.
	/// </summary>
	private long goldBase= 0;
	private long foodBase= 0;
	private long lumberBase= 0;
	private long ironBase= 0;
	private long stoneBase= 0;
	/// <summary>
	/// Per-second production rates for the current city, set by UpdateRecInfo from hourly
	/// productivity divided by 3600.
	/// </summary>
	private float foodPro= 0.0f;
	private float lumberPro= 0.0f;
	private float ironPro= 0.0f;
	private float stonePro= 0.0f;
	/// <summary>
	/// After UpdateRecInfo finishes, this holds the current city's gold per second; inside its city
	/// loop it briefly holds hourly figures for each city.
	/// </summary>
	private float tax= 0.0f;
	/// <summary>
	/// Extrapolated current-city amounts, recomputed by each Update call.
	/// </summary>
	private long goldCnt= 0;
	private long foodCnt= 0;
	private long lumberCnt= 0;
	private long ironCnt= 0;
	private long stoneCnt= 0;
	/// <summary>
	/// Unix seconds of the last UpdateRecInfo, the zero point for Update's elapsed time.
	/// </summary>
	private long recUpdateTime= 0;
	/// <summary>
	/// Maps keys of the form "city" plus id to CityResource snapshots; only cities listed under
	/// seed["resources"] get an entry.
	/// </summary>
	private System.Collections.Hashtable cityResourceHash= new System.Collections.Hashtable();

	/// <summary>
	/// Each new singleton registers one restart callback, which nulls the field so stale state is
	/// not reused after a restart.
	/// </summary>
	public static Resource instance()
	{
		if (RuntimeServices.EqualityOperator(singleton, null))
		{
			singleton = new Resource();
			GameMain.instance().resgisterRestartFunc(new RestartCallback());
		}
		return singleton;
	}

	private class RestartCallback : ICallable
	{
		public object Call(object[] args)
		{
			singleton = null;
			return null;
		}
	}

	/// <summary>
	/// Must run before any other use, since UpdateRecInfo and every reader depend on the seed.
	/// </summary>
	public virtual void init(HashObject sd)
	{
		seed = sd;
		UpdateRecInfo();
	}

	/// <summary>
	/// Rebuilds the base amounts and rates because they are computed for whichever city is current.
	/// </summary>
	public virtual void InitAfterChangeCity()
	{
		UpdateRecInfo();
	}

	/// <summary>
	/// Writes the new total straight into the seed. Gold and the three population fields are stored
	/// as is, but other resources are stored multiplied by 3600.
	/// </summary>
	public virtual double addToSeed(int resourceId, int amount, int cityId)
	{
		int type = 0;
		type = resourceId;
		if (type == Constant.ResourceType.GOLD)
		{
			seed["citystats"][("city" + cityId)]["gold"][(_Global.ap + 0)].Value = getCountForType(resourceId, cityId) + amount;
		}
		else
		{
			if (type == Constant.ResourceType.POPULATION)
			{
				seed["citystats"][("city" + cityId)]["pop"][(_Global.ap + 0)].Value = populationCount(cityId) + amount;
			}
			else
			{
				if (type == Constant.ResourceType.POPULATIONCAP)
				{
					seed["citystats"][("city" + cityId)]["pop"][(_Global.ap + 1)].Value = populationCap(cityId) + amount;
				}
				else
				{
					if (type == Constant.ResourceType.LABORFORCE)
					{
						seed["citystats"][("city" + cityId)]["pop"][(_Global.ap + 3)].Value = populationLabor(cityId) + amount;
					}
					else
					{
						// For example, a count of 500 plus 20 is stored as 520 * 3600 = 1,872,000,
						// which UpdateRecInfo later divides back to 520.
						seed["resources"][("city" + cityId)][("rec" + resourceId)][(_Global.ap + 0)].Value = (getCountForType(resourceId, cityId) + amount) * 3600;
					}
				}
			}
		}
		// This reads the caches, which are only refreshed by UpdateRecInfo, so it does not reflect
		// the write above until then.
		return getCountForType(resourceId, cityId);
	}

	/// <summary>
	/// The seed keeps gem totals as strings; the notice lets open menus refresh their display.
	/// </summary>
	public virtual void updateHardCurrency(int newTotal)
	{
		seed["player"]["gems"].Value = string.Empty + newTotal;
		MenuMgr.getInstance().sendNotification(Constant.Notice.GEMS_UPDATED, null);
	}

	public virtual void updateTestCurrency(int newTotal)
	{
		seed["player"]["worldGems"].Value = string.Empty + newTotal;
		MenuMgr.getInstance().sendNotification(Constant.Notice.GEMS_UPDATED, null);
	}

	public virtual long getGems()
	{
		return _Global.INT64(seed["player"]["gems"]);
	}

	/// <summary>
	/// Returns the snapshot taken at the last UpdateRecInfo, with no time-based growth.
	/// </summary>
	public virtual double getCountForTypeInSeed(int resourceId, int cityId)
	{
		double cnt = (double)0;
		int type = 0;
		type = resourceId;
		if (type == Constant.ResourceType.POPULATION)
		{
			cnt = populationCount(cityId);
		}
		else
		{
			if (type == Constant.ResourceType.POPULATIONCAP)
			{
				cnt = populationCap(cityId);
			}
			else
			{
				if (type == Constant.ResourceType.LABORFORCE)
				{
					cnt = populationLabor(cityId);
				}
				else
				{
					// Throws if the city has no cache entry, because the cast yields null.
					cnt = (cityResourceHash[("city" + cityId)] as CityResource).resources[resourceId].count;
				}
			}
		}
		return cnt;
	}

	/// <summary>
	/// Only the current city gets extrapolated values; any other city falls back to the cached
	/// snapshot.
	/// </summary>
	public virtual double getCountForType(int resourceId, int cityId)
	{
		int curCityId = GameMain.instance().getCurCityId();
		double result;
		if (cityId != curCityId)
		{
			result = getCountForTypeInSeed(resourceId, cityId);
		}
		else
		{
			double cnt = (double)0;
			int type = 0;
			type = resourceId;
			// A resource id that matches none of these branches yields 0.
			if (type == Constant.ResourceType.GOLD)
			{
				cnt = goldCnt;
			}
			else
			{
				if (type == Constant.ResourceType.POPULATION)
				{
					cnt = populationCount(cityId);
				}
				else
				{
					if (type == Constant.ResourceType.POPULATIONCAP)
					{
						cnt = populationCap(cityId);
					}
					else
					{
						if (type == Constant.ResourceType.LABORFORCE)
						{
							cnt = populationLabor(cityId);
						}
						else
						{
							if (type == Constant.ResourceType.FOOD)
							{
								cnt = foodCnt;
							}
							else
							{
								if (type == Constant.ResourceType.LUMBER)
								{
									cnt = lumberCnt;
								}
								else
								{
									if (type == Constant.ResourceType.STONE)
									{
										cnt = stoneCnt;
									}
									else
									{
										if (type == Constant.ResourceType.IRON)
										{
											cnt = ironCnt;
										}
									}
								}
							}
						}
					}
				}
			}
			result = cnt;
		}
		return result;
	}

	/// <summary>
	/// Rebuilds every city's cache from the seed, then resets the current city's base amounts and
	/// rates and restarts the extrapolation clock.
	/// </summary>
	public virtual void UpdateRecInfo()
	{
		Array keys = _Global.GetObjectKeys(seed["resources"]);
		for (int i = 0; i < keys.length; i++)
		{
			// Five slots, indexed by resource type id, hold gold and the four gathered resources.
			if (RuntimeServices.EqualityOperator(cityResourceHash[keys[i]], null))
			{
				CityResource newCity = new CityResource();
				newCity.resources = new ResourceInfo[] { new ResourceInfo(), new ResourceInfo(), new ResourceInfo(), new ResourceInfo(), new ResourceInfo() };
				cityResourceHash[keys[i]] = newCity;
			}
			CityResource city = cityResourceHash[keys[i]] as CityResource;
			string cityKey = keys[i] as string;
			city.population = _Global.INT32(seed["citystats"][cityKey]["pop"][(_Global.ap + "0")]);
			city.populationCap = _Global.INT32(seed["citystats"][cityKey]["pop"][(_Global.ap + "1")]);
			city.populationHappiness = _Global.INT32(seed["citystats"][cityKey]["pop"][(_Global.ap + "2")]);
			city.populationLabor = _Global.INT32(seed["citystats"][cityKey]["pop"][(_Global.ap + "3")]);
			// Idle workers are everyone not counted in the labor force.
			city.populationIdl = city.population - city.populationLabor;
			city.taxRate = _Global.INT32(seed["citystats"][cityKey]["gold"][(_Global.ap + "1")]);
			// Hourly tax is population times rate percent; for example, 1800 people at 20 percent
			// gives 360 gold per hour.
			tax = 1.0f * city.taxRate / 100;
			tax = city.population * tax;
			// The gold boost is an expiry time; while it lies in the future, tax doubles.
			city.resources[Constant.ResourceType.GOLD].boostTime = _Global.INT64(seed["bonus"]["bC1000"]["bT1001"]);
			if (city.resources[Constant.ResourceType.GOLD].boostTime > GameMain.unixtime())
			{
				tax *= 2;
			}
			city.resources[Constant.ResourceType.GOLD].baseProduct = (long)tax;
			city.resources[Constant.ResourceType.GOLD].ID = Constant.ResourceType.GOLD;
			city.resources[Constant.ResourceType.GOLD].count = _Global.INT64(seed["citystats"][cityKey]["gold"][(_Global.ap + 0)]);
			city.resources[Constant.ResourceType.GOLD].upkeep = (long)0;
			int j = 0;
			for (j = Constant.ResourceType.FOOD; j <= Constant.ResourceType.IRON; j++)
			{
				city.resources[j].ID = j;
				// Counts and caps are stored multiplied by 3600 in the seed, so they are divided
				// back here; baseProduct and upkeep are read unscaled.
				city.resources[j].count = _Global.INT64(seed["resources"][cityKey][("rec" + j)][(_Global.ap + 0)]) / 3600;
				city.resources[j].boostTime = _Global.INT64(seed["bonus"][("bC1" + j + "00")][("bT1" + j + "01")]);
				city.resources[j].baseProduct = _Global.INT64(seed["resources"][cityKey][("rec" + j)][(_Global.ap + 2)]);
				city.resources[j].cap = _Global.INT64(seed["resources"][cityKey][("rec" + j)][(_Global.ap + 1)]) / 3600;
				// Only food carries an upkeep here; other resources get zero.
				if (j == Constant.ResourceType.FOOD)
				{
					city.resources[j].upkeep = _Global.INT64(seed["resources"][cityKey][("rec" + Constant.ResourceType.FOOD)][(_Global.ap + 3)]);
				}
				else
				{
					city.resources[j].upkeep = (long)0;
				}
			}
		}
		recUpdateTime = GameMain.unixtime();
		int cityId = GameMain.instance().getCurCityId();
		goldBase = (long)getCountForTypeInSeed(Constant.ResourceType.GOLD, cityId);
		foodBase = (long)getCountForTypeInSeed(Constant.ResourceType.FOOD, cityId);
		stoneBase = (long)getCountForTypeInSeed(Constant.ResourceType.STONE, cityId);
		ironBase = (long)getCountForTypeInSeed(Constant.ResourceType.IRON, cityId);
		lumberBase = (long)getCountForTypeInSeed(Constant.ResourceType.LUMBER, cityId);
		// Converts to gold per second for Update: 360 gold per hour becomes 0.1 per second, so
		// after 100 seconds goldCnt has risen by 10.
		tax = 1.0f * taxRate(cityId) / 100;
		tax = populationCount(cityId) * tax / 3600;
		if (_Global.INT32(seed["bonus"]["bC1000"]["bT1001"]) > GameMain.unixtime())
		{
			tax *= 2;
		}
		// Net hourly productivity, after bonuses and upkeep, becomes a per-second rate that can be
		// negative when upkeep exceeds production.
		foodPro = 1.0f * getFinalResourceProductivity(cityId, Constant.ResourceType.FOOD) / 3600;
		stonePro = 1.0f * getFinalResourceProductivity(cityId, Constant.ResourceType.STONE) / 3600;
		ironPro = 1.0f * getFinalResourceProductivity(cityId, Constant.ResourceType.IRON) / 3600;
		lumberPro = 1.0f * getFinalResourceProductivity(cityId, Constant.ResourceType.LUMBER) / 3600;
		// Sets the count fields to the fresh base values, since the elapsed time is now zero.
		Update();
	}

	public virtual void Update()
	{
		long time = GameMain.unixtime();
		// Gold, food, stone, iron and lumber are advanced by elapsed seconds since the last
		// refresh.
		long diff = time - recUpdateTime;
		goldCnt = goldBase + (long)(diff * tax);
		foodCnt = foodBase + (long)(diff * foodPro);
		stoneCnt = (long)(stoneBase + diff * stonePro);
		ironCnt = (long)(ironBase + diff * ironPro);
		lumberCnt = (long)(lumberBase + diff * lumberPro);
	}

	public virtual int GetBaseProduction(int resourceId, int cityId)
	{
		return _Global.INT32(seed["resources"][("city" + cityId)][("rec" + resourceId)][(_Global.ap + 2)]);
	}

	/// <summary>
	/// Protected amount is the storehouse effect at the city's highest storehouse level, raised 10
	/// percent per level of tech tch14; for example, an effect of 10000 with level 3 gives 13000.
	/// </summary>
	public virtual long GetProtCnt(int cityId)
	{
		int type = Constant.Building.STOREHOUSE;
		int level = Building.instance().getMaxLevelForType(Constant.Building.STOREHOUSE, cityId);
		return (long)(GDS_Building.instance().getBuildingEffect(type, level, Constant.BuildingEffectType.EFFECT_TYPE_PROTECT_RESOURCE) * (1 + 0.1f * _Global.INT32(seed["tech"]["tch14"])));
	}

	/// <summary>
	/// Read from the cache, so it changes only after UpdateRecInfo.
	/// </summary>
	public virtual long GetFoodUpkeep(int cityId)
	{
		return (cityResourceHash[("city" + cityId)] as CityResource).resources[Constant.ResourceType.FOOD].upkeep;
	}

	/// <summary>
	/// Gold upkeep is the sum of leader salaries, not a seed field.
	/// </summary>
	public virtual long GetGoldUpkeep(int cityId)
	{
		return General.instance().getLeadersalarySum(cityId);
	}

	/// <summary>
	/// The cap was divided by 3600 when cached, so it uses the same units as counts.
	/// </summary>
	public virtual long GetLimitForType(int resourceId, int cityId)
	{
		return (cityResourceHash[("city" + cityId)] as CityResource).resources[resourceId].cap;
	}

	/// <summary>
	/// A whole-number percentage, such as 20 for 20 percent.
	/// </summary>
	public virtual float taxRate(int cityId)
	{
		return _Global.INT32(seed["citystats"][("city" + cityId)]["gold"][(_Global.ap + 1)]);
	}

	/// <summary>
	/// Hourly tax without the boost doubling; TaxRevenue below applies it.
	/// </summary>
	public virtual long TaxRevenueBase(int cityId)
	{
		double temp = 1.0f * taxRate(cityId) / 100;
		temp = populationCount(cityId) * temp;
		return (long)temp;
	}

	public virtual long TaxRevenue(int cityId)
	{
		double temp = 1.0f * taxRate(cityId) / 100;
		temp = populationCount(cityId) * temp;
		if (_Global.INT32(seed["bonus"]["bC1000"]["bT1001"]) > GameMain.unixtime())
		{
			temp *= 2;
		}
		return (long)temp;
	}

	/// <summary>
	/// Returns 1 while the gold boost is active, else 0.
	/// </summary>
	public virtual int TaxItemBouns()
	{
		return (_Global.INT32(seed["bonus"]["bC1000"]["bT1001"]) > GameMain.unixtime()) ? 1 : 0;
	}

	public virtual void calcObservedVsNow(int cityId, int resourceType)
	{
	}

	public virtual void isCityReadyToGather(int cityId)
	{
	}

	/// <summary>
	/// Finds the city entry whose first field equals cityId; the bonus flag is false, so
	/// getTotalBonus returns 1 and the result is the base production. Returns 0 when no city
	/// matches.
	/// </summary>
	public virtual int getResourceHourlyProduction(int iResourceType, int cityId)
	{
		int finalProd = 0;
		foreach (System.Collections.DictionaryEntry entry in seed["cities"].Table)
		{
			HashObject c = (HashObject)entry.Value;
			if (_Global.INT32(c[(_Global.ap + 0)]) == cityId)
			{
				finalProd = (int)(_Global.INT32(seed["resources"][("city" + c[(_Global.ap + 0)].Value)][("rec" + iResourceType)][(_Global.ap + 2)]) * getTotalBonus(iResourceType, false, c[(_Global.ap + 0)].Value));
				break;
			}
		}
		return finalProd;
	}

	public virtual void getResourceHourlyBaseRate(int cityId, int resourceType)
	{
	}

	public virtual void getTotalLevelResource()
	{
	}

	/// <summary>
	/// Type 0 is routed to tax revenue; every other type gives hourly base production times
	/// bonuses, minus upkeep.
	/// </summary>
	public virtual long getFinalResourceProductivity(object cityId, object resourceType)
	{
		long returnVal;
		if (RuntimeServices.EqualityOperator(resourceType, 0))
		{
			returnVal = TaxRevenue(RuntimeServices.UnboxInt32(cityId));
		}
		else
		{
			HashObject resourceInfo = seed["resources"][("city" + cityId)][("rec" + resourceType)];
			// Scales production down when population is below the labor force; for example, 800
			// people with 1000 labor gives 0.8. Zero labor makes the division infinite or NaN, and
			// Mathf.Min then returns 1.
			float popRatio = Mathf.Min((float)populationCount(RuntimeServices.UnboxInt32(cityId)) / populationLabor(RuntimeServices.UnboxInt32(cityId)), 1.0f);
			float bonus = getTotalBonus(resourceType, true, cityId) * popRatio;
			// For example, a base of 1000 with a total bonus of 1.5 and a ratio of 0.8 gives 1200,
			// minus an upkeep of 100, so 1100.
			returnVal = (long)(_Global.INT64(resourceInfo[(_Global.ap + 2)]) * bonus - _Global.INT64(resourceInfo[(_Global.ap + 3)]));
		}
		return returnVal;
	}

	public virtual long GetBaseProductivity(object cityId, object resourceType)
	{
		return (long)0;
	}

	public virtual void getResourcesGathered(object cityId, object resourceType)
	{
	}

	public virtual void getTimeToGatheringLimit(object cityId)
	{
	}

	public virtual void isLaborForceOnStrike(object cityId)
	{
	}

	/// <summary>
	/// Returns a flat 25 percent while that resource's boost expiry lies in the future.
	/// </summary>
	public virtual float getItemBonus(object resourceId)
	{
		float bonus = 0.0f;
		if (_Global.INT32(seed["bonus"][("bC1" + resourceId + "00")][("bT1" + resourceId + "01")]) > GameMain.unixtime())
		{
			bonus = 25;
		}
		return bonus;
	}

	public virtual float getResearchBonus(object resourceId)
	{
		int resTechId = Research.instance().getTechIdByResource(RuntimeServices.UnboxInt32(resourceId));
		return UnityBuiltins.parseFloat(UnityBuiltins.parseFloat(Research.instance().bonusForType(resTechId) * 100));
	}

	/// <summary>
	/// Without the flag the multiplier is 1. With it: 1 plus item percent over 100, plus the
	/// research fraction, plus wilderness and knight points over 100. A 25 percent item, 35
	/// wilderness and a level 5 knight give 1.65 plus research.
	/// </summary>
	public virtual float getTotalBonus(object resourceType, object bonus, object cid)
	{
		return (!RuntimeServices.ToBool(bonus)) ? 1.0f : (1 + getItemBonus(resourceType) / 100 + Research.instance().bonusForType(resourceType) + getWildernessBonus(cid, resourceType) / 100 + getPraefectBonus(cid) / 100);
	}

	/// <summary>
	/// The bonus equals the level of the knight assigned to resourcefulness, or 0 when none is
	/// assigned or that knight is absent from the seed.
	/// </summary>
	public virtual float getPraefectBonus(object cid)
	{
		float bonus = 0.0f;
		int knightId = _Global.INT32(seed["leaders"][("city" + cid)]["resourcefulnessKnightId"]);
		if (knightId > 0)
		{
			bonus = ((seed["knights"][("city" + cid)][("knt" + knightId)] == null) ? 0 : _Global.INT32(seed["knights"][("city" + cid)][("knt" + knightId)]["knightLevel"]));
		}
		return bonus;
	}

	/// <summary>
	/// Adds up tile levels per resource over the city's wilderness: grassland and lake count for
	/// food, woods for lumber, hills for stone, and mountain for iron. Other tiles are ignored.
	/// </summary>
	public virtual float getWildernessBonus(object cid, object resourceType)
	{
		Array key = _Global.GetObjectKeys(seed["wilderness"][("city" + cid)]);
		// Indexed by resource type id, so every type id used must stay below nine.
		int[] bonus = new int[] { 0, 0, 0, 0, 0, 0, 0, 0, 0 };
		System.Object type = null;
		for (int i = 0; i < key.length; i++)
		{
			type = -1;
			string tileKey = key[i] as string;
			int tileType = _Global.INT32(seed["wilderness"][("city" + cid)][tileKey]["tileType"]);
			if (tileType == Constant.TileType.GRASSLAND || tileType == Constant.TileType.LAKE)
			{
				type = Constant.ResourceType.FOOD;
			}
			else
			{
				if (tileType == Constant.TileType.WOODS)
				{
					type = Constant.ResourceType.LUMBER;
				}
				else
				{
					if (tileType == Constant.TileType.HILLS)
					{
						type = Constant.ResourceType.STONE;
					}
					else
					{
						if (tileType == Constant.TileType.MOUNTAIN)
						{
							type = Constant.ResourceType.IRON;
						}
					}
				}
			}
			if (!RuntimeServices.EqualityOperator(type, -1))
			{
				bonus[RuntimeServices.UnboxInt32(type)] = bonus[RuntimeServices.UnboxInt32(type)] + _Global.INT32(seed["wilderness"][("city" + cid)][tileKey]["tileLevel"]);
			}
		}
		// Five points per tile level; two woods tiles at levels 3 and 4 give 35 for lumber.
		return _Global.INT32(bonus[RuntimeServices.UnboxInt32(resourceType)] * 5);
	}

	public virtual void getDeityBonus()
	{
	}

	/// <summary>
	/// These readers use the cached snapshot and throw if the city key is not in cityResourceHash.
	/// </summary>
	public virtual float populationCount(int cityid)
	{
		return (cityResourceHash[("city" + cityid)] as CityResource).population;
	}

	public virtual float populationCap(int cityid)
	{
		return (cityResourceHash[("city" + cityid)] as CityResource).populationCap;
	}

	public virtual float populationHappiness(int cityid)
	{
		return (cityResourceHash[("city" + cityid)] as CityResource).populationHappiness;
	}

	public virtual float populationLabor(int cityid)
	{
		return (cityResourceHash[("city" + cityid)] as CityResource).populationLabor;
	}

	public virtual float populationIdle(int cityid)
	{
		return (cityResourceHash[("city" + cityid)] as CityResource).populationIdl;
	}

	public virtual void claim()
	{
	}

	public virtual void showFeed(object rewardId)
	{
	}

	public virtual void updateIcon(object status)
	{
	}

	public virtual void tooltip(object elem, object evt)
	{
	}

	public virtual Array getTransPortResourceList(int cityId)
	{
		return getTransPortResourceList(cityId, null);
	}

	/// <summary>
	/// Always builds five entries for ids 0 to 4. A preset array is applied only when it has
	/// exactly five values; otherwise selectNum keeps its default.
	/// </summary>
	public virtual Array getTransPortResourceList(int cityId, long[] res)
	{
		Array ret = new Array();
		ResourceVO tmpVO = null;
		int i = 0;
		if (!RuntimeServices.EqualityOperator(res, null) && res.Length == 5)
		{
			for (i = 0; i <= 4; i++)
			{
				tmpVO = InitResourceVOInternal(cityId, i);
				// Clamps each requested amount so no more is selected than the city owns.
				tmpVO.selectNum = ((res[i] > tmpVO.owned) ? tmpVO.owned : res[i]);
				ret.push(tmpVO);
			}
		}
		else
		{
			for (i = 0; i <= 4; i++)
			{
				tmpVO = InitResourceVOInternal(cityId, i);
				ret.push(tmpVO);
			}
		}
		return ret;
	}

	private ResourceVO InitResourceVOInternal(int cityId, int resId)
	{
		ResourceVO vo = new ResourceVO();
		vo.id = resId;
		// Uses getCountForType, so the current city shows the running estimate.
		vo.owned = (long)getCountForType(resId, cityId);
		vo.name = Datas.getArString(string.Format("ResourceName.{0}{1}", _Global.ap, resId));
		return vo;
	}

	/// <summary>
	/// Returns null for any type without a matching icon.
	/// </summary>
	public static Texture2D getResourceTexure(int type)
	{
		Texture2D icon = null;
		int resourceType = 0;
		resourceType = type;
		if (resourceType == Constant.ResourceType.FOOD)
		{
			icon = TextureMgr.instance().LoadTexture("resource_Food_icon", TextureType.ICON);
		}
		else
		{
			if (resourceType == Constant.ResourceType.IRON)
			{
				icon = TextureMgr.instance().LoadTexture("resource_Ore_icon", TextureType.ICON);
			}
			else
			{
				if (resourceType == Constant.ResourceType.STONE)
				{
					icon = TextureMgr.instance().LoadTexture("resource_Stone_icon", TextureType.ICON);
				}
				else
				{
					if (resourceType == Constant.ResourceType.LUMBER)
					{
						icon = TextureMgr.instance().LoadTexture("resource_Wood_icon", TextureType.ICON);
					}
					else
					{
						if (resourceType == Constant.ResourceType.GOLD)
						{
							icon = TextureMgr.instance().LoadTexture("resource_Gold_icon", TextureType.ICON);
						}
					}
				}
			}
		}
		return icon;
	}

	public virtual System.Collections.Hashtable getData(int type)
	{
		int cityId = GameMain.instance().getCurCityId();
		long foodUpkeep = GetFoodUpkeep(cityId);
		System.Collections.Hashtable data = null;
		if (type != Constant.ResourceType.GOLD)
		{
			// For any non-gold type, owned comes from the snapshot and upkeep is always the food
			// upkeep.
			data = new Hash { { "ID", type }, { "owned", getCountForTypeInSeed(type, cityId) }, { "product", getFinalResourceProductivity(cityId, type) }, { "cap", GetLimitForType(type, cityId) }, { "upkeep", foodUpkeep } };
		}
		else
		{
			// Gold has no cap here; its production is hourly tax and its upkeep is leader
			// salaries.
			data = new Hash { { "ID", Constant.ResourceType.GOLD }, { "owned", getCountForTypeInSeed(Constant.ResourceType.GOLD, cityId) }, { "product", TaxRevenue(cityId) }, { "cap", 0 }, { "upkeep", GetGoldUpkeep(cityId) } };
		}
		return data;
	}
}
