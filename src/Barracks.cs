/*
 * Keeps a per-city view of unit types and their counts, and drives the server requests for
 * training, dismissing and cancelling units. `init` stores the seed hash, which holds unit counts
 * under "units" → "city{id}" → "unt{id}". `InitTroopList` builds the full unit list from
 * `GDS_Troop` and the subset allowed in the current city. The nested `QueueClass` reads the
 * "training_queue" slots from `GameMain`'s seed and caches them as `TrainInfo` items, with the
 * running slot first and then the queued slots by eta. Each network success callback first changes
 * seed counts and then refreshes the matching `TroopInfo.owned` through `UpadateTroopList`, so
 * `init` must run before any counting or training call.
 */
using UnityEngine;
using System;
using System.Collections;
using Array = UnityScript.Lang.Array;
using Hash = Boo.Lang.Hash;

[Serializable]
public class Barracks
{
	/// <summary>
	/// Cleared by the restart callback registered in `instance()`, so the next `instance()` call
	/// after a game restart builds a fresh object.
	/// </summary>
	[NonSerialized]
	static private Barracks singleton = null;

	/// <summary>
	/// Every unit-count read and write below goes through this hash, so it stays null until `init`
	/// assigns it.
	/// </summary>
	private HashObject seed;
	/// <summary>
	/// Holds `TroopInfo` objects for every unit type; `owned` and `selectNum` are changed in place
	/// on these objects.
	/// </summary>
	public Array troopList = new Array();

	/// <summary>
	/// Shares the same `TroopInfo` objects as `troopList`, so count updates made through
	/// `troopList` also show up here.
	/// </summary>
	public Array troopListInCurCity = new Array();

	public QueueClass Queue = new QueueClass();

	/// <summary>
	/// Wraps a C# delegate as a Boo `ICallable`, so lambdas can be handed to `GameMain` restart
	/// registration and to `UnityNet` callbacks.
	/// </summary>
	private class CallableFunc : Boo.Lang.ICallable
	{
		private readonly Func<object[], object> m_body;

		public CallableFunc(Func<object[], object> body)
		{
			m_body = body;
		}

		public object Call(object[] args)
		{
			return m_body(args);
		}
	}

	/// <summary>
	/// Creates the object lazily, and registers exactly one restart callback for each instance it
	/// creates.
	/// </summary>
	static public Barracks instance()
	{
		if (singleton == null)
		{
			singleton = new Barracks();
			GameMain.instance().resgisterRestartFunc(new CallableFunc(delegate(object[] callArgs)
			{
				singleton = null;
				return null;
			}));
		}
		return singleton;
	}

	/// <summary>
	/// The seed must be stored before `Queue.SynDataWithSeed`, because `ParseQueue` reads unit
	/// counts through `getUnitCountForType`, which reads this seed.
	/// </summary>
	public virtual void init(HashObject sd)
	{
		seed = sd;
		InitTroopList();
		Queue.SynDataWithSeed();
	}

	/// <summary>
	/// Reuses the stored seed and rebuilds both lists and the queue cache for whichever city
	/// `GameMain` now reports as current.
	/// </summary>
	public virtual void InitAfterChangeCity()
	{
		InitTroopList();
		Queue.SynDataWithSeed();
	}

	public virtual bool isIncludedUnit(int _id)
	{
		return GDS_Troop.instance().IsTroop(Constant.TroopType.UNITS, _id);
	}

	/// <summary>
	/// Builds a new standalone `TroopInfo` that is not added to `troopList`. `owned` comes from the
	/// seed for the current city, all stats come from `GDS_Troop` config, and `trainable` is true
	/// for any nonzero TRAINABLE value.
	/// </summary>
	public virtual TroopInfo GetTroopInfo(int typeId)
	{
		GameMain gm = GameMain.instance();
		Utility util = Utility.instance();
		int curCityId = gm.getCurCityId();
		TroopInfo arg = new TroopInfo();

		arg.typeId = typeId;
		Datas datas = Datas.instance();
		arg.troopName = Datas.getArString("unitName.u" + typeId);
		arg.troopTexturePath = "ui_" + typeId;//"ui_"<-- don't remove should be 'IMG_Small8.6...'
		arg.description = Datas.getArString("unitDesc.u" + typeId);
		arg.bLocked = false;
		arg.owned = getUnitCountForType(arg.typeId, curCityId);

		// Unchangeable stats
		arg.health = GDS_Troop.instance().GetAttributeFromAttrType(Constant.TroopType.UNITS, arg.typeId, Constant.TroopAttrType.HEALTH);//Config Data, does not change per city
		arg.attack = GDS_Troop.instance().GetAttributeFromAttrType(Constant.TroopType.UNITS, arg.typeId, Constant.TroopAttrType.ATTACK);// Config Data, does not change per city
		arg.speed = GDS_Troop.instance().GetAttributeFromAttrType(Constant.TroopType.UNITS, arg.typeId, Constant.TroopAttrType.SPEED);// Config Data, does not change per city
		arg.load = GDS_Troop.instance().GetAttributeFromAttrType(Constant.TroopType.UNITS, arg.typeId, Constant.TroopAttrType.LOAD);// Config Data, does not change per city

		arg.actType = GDS_Troop.instance().GetAttributeFromAttrType(Constant.TroopType.UNITS, arg.typeId, Constant.TroopAttrType.TYPE);// Config Data, does not change per city
		arg.level = GDS_Troop.instance().GetAttributeFromAttrType(Constant.TroopType.UNITS, arg.typeId, Constant.TroopAttrType.TIER);

		arg.lifeRate = GDS_Troop.instance().GetAttributeFromAttrType(Constant.TroopType.UNITS, arg.typeId, Constant.TroopAttrType.LIFERATE);
		arg.attackRate = GDS_Troop.instance().GetAttributeFromAttrType(Constant.TroopType.UNITS, arg.typeId, Constant.TroopAttrType.ATTACKRATE);

		arg.upkeep = GDS_Troop.instance().GetAttributeFromAttrType(Constant.TroopType.UNITS, arg.typeId, Constant.TroopAttrType.UPKEEP);// Config Data, does not change per city
		arg.might = GDS_Troop.instance().GetAttributeFromAttrType(Constant.TroopType.UNITS, arg.typeId, Constant.TroopAttrType.MIGHT);// Config Data, does not change per city
		arg.trainable = (GDS_Troop.instance().GetAttributeFromAttrType(Constant.TroopType.UNITS, arg.typeId, Constant.TroopAttrType.TRAINABLE) == 0) ? false : true;
		return arg;
	}

	/// <summary>
	/// Lightweight variant that fills only the text fields and the count the caller passes in;
	/// every stat keeps its zero default.
	/// </summary>
	public virtual TroopInfo creatTroopInfo(int typeId, int num)
	{
		GameMain gm = GameMain.instance();
		Utility util = Utility.instance();
		int curCityId = GameMain.instance().getCurCityId();
		TroopInfo arg = new TroopInfo();

		arg.typeId = typeId;
		Datas datas = Datas.instance();
		arg.troopName = Datas.getArString("unitName.u" + typeId);
		arg.troopTexturePath = "ui_" + typeId;//"ui_"<-- don't remove should be 'IMG_Small8.6...'
		arg.description = Datas.getArString("unitDesc.u" + typeId);
		arg.owned = num;
		return arg;
	}

	public virtual Array GetTroopList()
	{
		return troopList;
	}

	public virtual Array GetTroopListInCurCity()
	{
		return troopListInCurCity;
	}

	/// <summary>
	/// The old arrays are cleared before `troopList` is replaced by `GDS_Troop`'s list. The city
	/// list keeps an entry only when `CanTrainInThisCity` accepts its `needCityOrder` for the
	/// current city order.
	/// </summary>
	protected virtual void InitTroopList()
	{
		troopList.Clear();
		troopListInCurCity.Clear();
		troopList = GDS_Troop.instance().GetUnitsList();

		int cityOrder = GameMain.instance().getCurCityOrder();
		for (int i = 0; i < troopList.length; i++)
		{
			TroopInfo info = troopList[i] as TroopInfo;
			if (CanTrainInThisCity(info.needCityOrder, cityOrder) == false)
				continue;
			troopListInCurCity.Push(info);
		}
	}

	/// <summary>
	/// With a load of 0 this returns the owned units in `troopList` order and leaves `selectNum`
	/// untouched.
	/// </summary>
	public virtual Array GetTroopListWithOutZero()
	{
		return GetTroopListWithOutZero(0L);
	}

	/// <summary>
	/// Collects the types with `owned &gt; 0`. When `load &gt; 0`, it sets `selectNum` greedily so
	/// the total load covers `load`, filling the largest per-unit load first, and then returns the
	/// list ordered by `typeId`.
	/// </summary>
	public virtual Array GetTroopListWithOutZero(long load)
	{
		Array troopForSelect = new Array();

		for (int ti = 0; ti < troopList.length; ti++)
		{
			TroopInfo troopInfo = troopList[ti] as TroopInfo;

			if (null != troopInfo && troopInfo.owned > 0)
				troopForSelect.Push(troopInfo);
		}

		if (load <= 0)
			return troopForSelect;//using definite no sorting now

		//sort by load
		troopForSelect.Sort(new Array.Comparison(delegate(object comparea, object compareb)
		{
			long la = (comparea as TroopInfo).load;
			long lb = (compareb as TroopInfo).load;
			return (int)(lb - la);
		}));

		//select
		TroopInfo attailData;
		foreach (object trp in troopForSelect)
		{
			attailData = (TroopInfo)trp;
			// If this type's full capacity cannot cover what remains, all of its units are taken.
			// A type with a load of 0 always lands here, so the division in the else branch never
			// sees a zero load.
			if (load > attailData.load * attailData.owned)
			{
				attailData.selectNum = attailData.owned;
				load -= attailData.load * attailData.owned;
			}
			else
			{
				// Uses ceiling division for the last type needed. Example: load 250, type A with
				// load 100 and 2 owned takes both and leaves 50; type B with load 20 takes
				// `(50+19)/20 = 3` and the loop stops. Entries after the break keep whatever
				// `selectNum` they already had.
				attailData.selectNum = (load + attailData.load - 1L) / attailData.load;
				break;
			}
		}
		// Puts the list back in ascending `typeId` order after the load-based pass.
		troopForSelect.Sort(new Array.Comparison(delegate(object comparea, object compareb)
		{
			int la = (comparea as TroopInfo).typeId;
			int lb = (compareb as TroopInfo).typeId;
			return la - lb;
		}));
		return troopForSelect;
	}

	/// <summary>
	/// Updates only the first entry whose `typeId` matches. Its `selectNum` is lowered to the new
	/// count, so a selection never exceeds what is owned.
	/// </summary>
	public virtual void UpadateTroopList(int troopId, int cityId)
	{
		for (int i = 0; i < troopList.length; i++)
		{
			TroopInfo info = troopList[i] as TroopInfo;
			if (info.typeId == troopId)
			{
				info.owned = getUnitCountForType(troopId, cityId);

				// 如果减少的数量小于拥有普通，调低ui
				if (info.selectNum > info.owned)
				{
					info.selectNum = info.owned;
				}

				break;
			}
		}
	}

	/// <summary>
	/// Re-reads every entry's count for the current city, then sends `BARRACK_UNITS_CNT_UP` once.
	/// </summary>
	public virtual void UpadateAllTroop()
	{
		int cityId = GameMain.instance().getCurCityId();
		for (int i = 0; i < troopList.length; i++)
		{
			(troopList[i] as TroopInfo).owned = getUnitCountForType((troopList[i] as TroopInfo).typeId, cityId);
		}
		MenuMgr.instance.sendNotification(Constant.Notice.BARRACK_UNITS_CNT_UP, null);
	}

	/// <summary>
	/// The seed changes only in the success callback. That callback subtracts the units, lowers the
	/// player's might by the unit's might times the count, and then tells the menu.
	/// </summary>
	public virtual void dismissDo(int unitId, int barracks_dismiss_ipt)
	{
		int cityIndex = GameMain.instance().getCurCityId();
		Array args = new Array();
		args.Add(cityIndex);
		args.Add(unitId);
		args.Add(barracks_dismiss_ipt);

		Boo.Lang.ICallable okCallback = new CallableFunc(delegate(object[] callArgs)
		{
			addUnitsToSeed(unitId, barracks_dismiss_ipt * (-1), cityIndex);
			seed["player"]["might"].Value = _Global.INT64(seed["player"]["might"]) - GDS_Troop.instance().GetTroopMight(Constant.TroopType.UNITS, unitId) * barracks_dismiss_ipt;

			UpadateTroopList(unitId, cityIndex);

			MenuMgr.instance.OnDismiss();
			return null;
		});

		UnityNet.reqDismissUnits(args, okCallback, null);
	}

	/// <summary>
	/// Returns 0 for a quantity of 0 and 1 when there is no barracks; otherwise it returns the
	/// ceiling of base time over barracks level times a bonus multiplier, never less than 1.
	/// </summary>
	public virtual float trainTime(int unitId, int quant)
	{
		if (quant == 0)
			return 0;

		int curCityId = GameMain.instance().getCurCityId();
		Building building = Building.instance();
		int baseTime = GDS_Troop.instance().GetTrainBaseTime(Constant.TroopType.UNITS, unitId) * quant;

		int optionBuilding = 0;
		float barracksLevel = 0;

		Array buildings = building.getAllOfType(Constant.Building.ACADEMY, curCityId);

		// Each barracks contributes `(level + 9) / 10`. Example: levels 3 and 5 give `(8 + 2*9) /
		// 10 = 2.6`.
		barracksLevel = 1.0f * (building.getLevelsSumForType(Constant.Building.BARRACKS, curCityId) + building.getCountForType(Constant.Building.BARRACKS, curCityId) * 9) / 10;
		if (barracksLevel == 0)
			return 1;

		// The highest level of a stable, workshop or blacksmith, chosen by unit group, adds 0.1
		// per level to the multiplier.
		if (Constant.Unit.CALVARY == unitId || Constant.Unit.HEAVY_CALVARY == unitId)
			optionBuilding += building.getMaxLevelForType(Constant.Building.STABLE, curCityId);
		else if (Constant.Unit.SUPPLY_WAGON == unitId || Constant.Unit.SCORPIO == unitId || Constant.Unit.BATTERING_RAM == unitId || Constant.Unit.BALLISTA == unitId)
			optionBuilding += building.getMaxLevelForType(Constant.Building.WORKSHOP, curCityId);
		else
			optionBuilding += building.getMaxLevelForType(Constant.Building.BLACKSMITH, curCityId);

		// Example: base 50 × quant 10 = 500, barracks level 2.6, no general or research bonus,
		// stable level 5 gives a multiplier of 1.5; 500 / 3.9 = 128.2, which rounds up to 129.
		return Mathf.Max(1, Mathf.Ceil(1.0f * baseTime / (barracksLevel * (1 + General.instance().combatBonus() + Research.instance().bonusForType(Constant.Research.TACTICS) + optionBuilding * 0.1f))));
	}

	public virtual void trainTimeCalc(int quant, int unitid)
	{
		int mt = this.trainMax(unitid);
		if (mt < 0) mt = 0;

		if (quant == 0)
		{ }
		else if (quant > mt)
			quant = mt;
		else if (quant < 0)
			quant = 0;
	}

	/// <summary>
	/// Returns how many units the city can afford. `per` and `stock` are parallel arrays: resources
	/// 0–4, then cost 5 against idle population, then each required troop type. The result is the
	/// smallest `floor(stock / per)` over every nonzero cost, capped at the starting value of `mt`.
	/// </summary>
	public virtual int trainMax(int unitid)
	{
		Resource res = Resource.instance();

		Array per = new Array();	//single person cost
		Array stock = new Array();	//stock now

		long mt = 268435455L;

		HashObject mall = GDS_Troop.instance().GetTrainCostData(Constant.TroopType.UNITS, unitid);
		// With no cost data for the unit, nothing can be trained.
		if (null == mall)
			return 0;

		int curCityId = GameMain.instance().getCurCityId();

		HashObject resSaleHash = null;

		double tierPer;
		double tierNumerator = 0;

		tierPer = 0;
		int i;
		for (i = 0; i <= 4; i++)
		{
			resSaleHash = GameMain.instance().getResSaleForTrainTroop(Constant.TroopType.UNITS, unitid, i);
			tierPer = _Global.INT64(mall["Cost" + i]);

			// A sale scales the cost by Numerator/Denominator and adds 1 when the scaled product
			// does not divide evenly.
			if (null != resSaleHash)
			{
				tierNumerator = (int)(tierPer * _Global.INT32(resSaleHash["Numerator"]) % _Global.INT32(resSaleHash["Denominator"]));
				tierPer = tierPer * _Global.INT32(resSaleHash["Numerator"]) / _Global.INT32(resSaleHash["Denominator"]);
				if (tierNumerator != 0)
					tierPer += 1;
			}
			per.push(tierPer);
			stock.push(res.getCountForTypeInSeed(i, curCityId));
		}
		per.push(mall["Cost" + 5].Value);
		stock.push(res.populationIdle(curCityId));

		HashObject to = null;
		int to2;
		int tierPer2;
		int troopCount;
		Array troopList = GDS_Troop.instance().GetTrainNeedTroops(Constant.TroopType.UNITS, unitid);

		for (i = 0; i < troopList.length; i++)
		{
			to = troopList[i] as HashObject;
			if (null != to)
			{
				to2 = _Global.INT32(to["troopId"]);
				tierPer2 = _Global.INT32(to["num"]);
				troopCount = instance().getUnitCountForType(to2, GameMain.instance().getCurCityId());

				resSaleHash = GameMain.instance().getTroopSaleForTrainTroop(Constant.TroopType.UNITS, unitid);
				if (null != resSaleHash)
				{
					// Uses integer rounding up, the same rule `subtractTroopsForTrain` uses, so
					// the check matches the later deduction. Example: 3 needed with a 1/2 sale
					// gives `3/2 = 1`, remainder 1, so 2.
					tierNumerator = tierPer2 * _Global.INT32(resSaleHash["Numerator"]) % _Global.INT32(resSaleHash["Denominator"]);
					tierPer2 = tierPer2 * _Global.INT32(resSaleHash["Numerator"]) / _Global.INT32(resSaleHash["Denominator"]);
					if (tierNumerator != 0)
						tierPer2 += 1;
				}

				per.push(tierPer2);
				stock.push(troopCount);
			}
		}

		double[] stock_value = stock.ToBuiltin(typeof(double)) as double[];

		for (int pi = 0; pi < per.length; pi++)
		{
			if (_Global.INT32(per[pi]) != 0)
			{
				// Any nonzero cost whose stock is 0 or negative makes the whole result 0.
				if (!(stock_value[pi] > 0))
				{
					return 0;
				}
				// Example: 1000 in stock at 75 each gives floor(13.33) = 13, and `mt` becomes 13
				// if that is the smallest so far.
				long e = (long)Mathf.Floor((float)(1.0f * stock_value[pi] / _Global.INT64(per[pi])));
				mt = (long)Mathf.Min((float)mt, (float)e);
			}
		}

		return (int)Mathf.Floor((float)mt);
	}

	/// <summary>
	/// Sends a request only when `Queue.available()` is true; otherwise it pushes the localized
	/// "Error.NoTrainSlot" message and changes nothing. The id of the next empty slot is appended
	/// as the last request argument.
	/// </summary>
	public virtual void trainUnit(int unitTypeId, int num, int itemId, Boo.Lang.ICallable okCallback)
	{
		int curCityId = GameMain.instance().getCurCityId();
		int time = (int)trainTime(unitTypeId, num);

		Array args = new Array();
		args.Add(curCityId);
		args.Add(unitTypeId);
		args.Add(num);
		args.Add(itemId);

		HashObject cost = GDS_Troop.instance().GetTrainCostData(Constant.TroopType.UNITS, unitTypeId);

		Boo.Lang.ICallable okSeedCallback = new CallableFunc(delegate(object[] callArgs)
		{
			HashObject result = callArgs[0] as HashObject;

			// Subtracts config costs Cost0 to Cost5, each times `num`, from the current city's
			// resources.
			for (int i = 0; i <= 5; i++)
			{
				Resource.instance().addToSeed(i, _Global.INT32(cost["Cost" + i].Value) * num * -1, curCityId);
			}

			subtractTroopsForTrain(unitTypeId, num);

			// The slot's eta is the server start time plus the duration it returns; the slot is
			// written under the server's `trainingId`.
			double eta = _Global.parseTime(result["initTS"]) + _Global.INT64(result["timeNeeded"]);

			Hash slot = new Hash
			{
				{ "eta", eta },
				{ "needed", result["timeNeeded"].Value },
				{ "progress", 0 },
				{ "quant", num },
				{ "status", result["status"].Value },
				{ "ticker", result["initTS"].Value },
				{ "type", unitTypeId },
				{ "canCancel", result["canCancel"].Value }
			};

			int open = _Global.INT32(Queue.nextEmpty()["id"]);

			Queue.updateSlot(_Global.INT32(result["trainingId"]), slot);

			// Item 36 consumes one "i36" entry from the seed items.
			if (itemId == 36)
				seed["items"]["i36"].Value = _Global.INT32(seed["items"]["i36"]) - 1;

			if (result["updateSeed"] != null)
				UpdateSeed.instance().update_seed(result["updateSeed"]);

			// Resyncs after the slot is written, so the cached queue includes the new training
			// before the caller's callback runs.
			Queue.SynDataWithSeed();

			if (null != okCallback)
				okCallback.Call(new object[0]);

			SoundMgr.instance().PlayEffect("start_train", false);
			return null;
		});

		if (Queue.available())
		{
			args.Add(Queue.nextEmpty()["id"].Value);

			if (itemId == 36)
				time = _Global.INT32(time * 0.7f);//speed up

			UnityNet.reqTrainUnit(args, okSeedCallback, null);
		}
		else
		{
			ErrorMgr.instance().PushError("", Datas.getArString("Error.NoTrainSlot"));
		}
	}

	/// <summary>
	/// Time values go to the server as strings. On success it refunds half of each resource 0–4
	/// cost times `amount`, using integer division, so cost 150 × 3 gives 225. It also refunds
	/// troops, applies `updateSeed`, and stops the slot, which moves later slots earlier.
	/// </summary>
	public virtual void removeTraining(int trainingId, int cityId, int typetrn, int amount, long trnETA, long trnTmp, long trnNeeded, Boo.Lang.ICallable okCallBack)
	{
		Array args = new Array();
		args.Add("CANCEL_TRAINING");
		args.Add(cityId);
		args.Add(typetrn);
		args.Add(amount);
		args.Add(trnETA + "");
		args.Add(trnTmp + "");
		args.Add(trnNeeded + "");
		args.Add(trainingId);
		Boo.Lang.ICallable okSeedCallback = new CallableFunc(delegate(object[] callArgs)
		{
			HashObject result = callArgs[0] as HashObject;
			for (int i = 0; i <= 4; i++)
			{
				Resource.instance().addToSeed(i, GDS_Troop.instance().GetTrainCostResource(Constant.TroopType.UNITS, typetrn, i) * amount / 2, cityId);
			}

			refundTroopsFromCancelTrain(typetrn, amount);
			UpdateSeed.instance().update_seed(result["updateSeed"]);
			Queue.stopSlotId(trainingId, cityId);
			if (null != okCallBack)
			{
				okCallBack.Call(new object[0]);
			}
			return null;
		});

		UnityNet.reqRemoveTraining(args, okSeedCallback, null);
	}

	public virtual int getUnitCountForType(int unitId, int cityId)
	{
		HashObject count = seed["units"]["city" + cityId]["unt" + unitId];
		// A missing or empty count node reads as 0.
		return (count == null || Equals(count, string.Empty)) ? 0 : _Global.INT32(count);
	}

	/// <summary>
	/// `amount` may be negative to subtract, and the result is not clamped at zero.
	/// </summary>
	public virtual void addUnitsToSeed(int unitId, int amount, int cityId)
	{
		seed["units"]["city" + cityId]["unt" + unitId].Value = getUnitCountForType(unitId, cityId) + amount;

		UpadateTroopList(unitId, cityId);
	}

	/// <summary>
	/// Forwards to `Queue.UpdateData`, which only notices finished trainings when this is called.
	/// </summary>
	public virtual void Update()
	{
		Queue.UpdateData();
	}

	public virtual void addUnitsToSeed(int unitTypeId, int troopCount)
	{
		int cityId = GameMain.instance().getCurCityId();
		seed["units"]["city" + cityId]["unt" + unitTypeId].Value = instance().getUnitCountForType(unitTypeId, cityId) + troopCount;

		UpadateTroopList(unitTypeId, cityId);
	}

	/// <summary>
	/// A count of 0 or less is ignored.
	/// </summary>
	public virtual void subtractUnitsToSeed(int troopId, int troopCount)
	{
		if (troopCount <= 0)
			return;

		int cityId = GameMain.instance().getCurCityId();

		seed["units"]["city" + cityId]["unt" + troopId].Value = instance().getUnitCountForType(troopId, cityId) - troopCount;

		UpadateTroopList(troopId, cityId);
	}

	/// <summary>
	/// Removes the troops consumed by training, scaling each required count by the troop sale with
	/// the same rounding up as `trainMax`, then multiplying by `trainNum`.
	/// </summary>
	public virtual void subtractTroopsForTrain(int troopId, int trainNum)
	{
		Array trainTroops = GDS_Troop.instance().GetTrainNeedTroops(Constant.TroopType.UNITS, troopId);

		int tierNumerator = 0;
		HashObject resSaleHash = GameMain.instance().getTroopSaleForTrainTroop(Constant.TroopType.UNITS, troopId);

		for (int i = 0; i < trainTroops.length; i++)
		{//deal
			HashObject troopHash = trainTroops[i] as HashObject;

			if (null == troopHash)
				continue;

			int stockTroopId = _Global.INT32(troopHash["troopId"]);
			int stockTroopCount = _Global.INT32(troopHash["num"]);

			if (null != resSaleHash)
			{
				tierNumerator = stockTroopCount * _Global.INT32(resSaleHash["Numerator"]) % _Global.INT32(resSaleHash["Denominator"]);
				stockTroopCount = stockTroopCount * _Global.INT32(resSaleHash["Numerator"]) / _Global.INT32(resSaleHash["Denominator"]);
				if (tierNumerator != 0)
				{
					stockTroopCount += 1;
				}
			}

			if (stockTroopCount > 0)
				subtractUnitsToSeed(stockTroopId, stockTroopCount * trainNum);
		}
	}

	/// <summary>
	/// Skips the whole refund when the denominator is 0 or the rate is above 1. Example: 4 needed ×
	/// 5 trained × 1/3 gives `20/3 = 6`, and a result of 0 is not added.
	/// </summary>
	public virtual void refundTroopsFromCancelTrain(int troopId, int trainNum)
	{
		Array trainTroops = GDS_Troop.instance().GetTrainNeedTroops(Constant.TroopType.UNITS, troopId);

		int Numerator = GameMain.instance().getTrainRefundTroopRate_Numerator();
		int Denominator = GameMain.instance().getTrainRefundTroopRate_Denominator();
		if (Denominator == 0 || Numerator > Denominator)
			return;

		for (int i = 0; i < trainTroops.length; i++)
		{//deal
			HashObject troopHash = trainTroops[i] as HashObject;
			if (null == troopHash)
				continue;

			int stockTroopId = _Global.INT32(troopHash["troopId"]);
			int stockTroopCount = _Global.INT32(troopHash["num"]);

			int sendCount = stockTroopCount * trainNum * Numerator / Denominator;
			if (sendCount > 0)
				addUnitsToSeed(stockTroopId, sendCount);
		}
	}

	/// <summary>
	/// `needCityOrder` is a string of flags indexed by city order minus one. With "10000010", order
	/// 7 reads index 6, '1', so true, and order 2 reads '0', so false. A null or blank string, or
	/// an out-of-range order, gives false.
	/// </summary>
	public virtual bool CanTrainInThisCity(string needCityOrder, int cityOrder)
	{
		if ((needCityOrder != null) && (needCityOrder.Trim() != String.Empty))
		{
			int index = cityOrder - 1;
			if (index < needCityOrder.Length && index >= 0)
			{
				return needCityOrder.Substring(index, 1) == "1";
			}
		}
		return false;
	}

	////////////////////////////////////////
	////////// inner data struct and QueueClass definition /////////////
	///////////////////////////////////////

	[Serializable]
	public class TroopInfo
	{
		public int typeId = 0;
		public int traintime = 0;	//the wait time of train
		public string troopName;
		public string troopTexturePath;
		public string description;
		public Array requirements = new Array();
		/// <summary>
		/// Count in the city most recently passed to `UpadateTroopList` or `GetTroopInfo`.
		/// </summary>
		public int owned = 0;

		// Unchangeable stats
		public int attack = 0;
		public int health = 0;
		public int speed = 0;
		public int load = 0;

		public int upkeep = 0;
		public int might = 0;

		public bool bLocked = false;
		/// <summary>
		/// Filled from the TYPE attribute in `GetTroopInfo`, and used as the second sort key.
		/// </summary>
		public int actType;
		public int level = 0;

		public bool trainable;

		public int lifeRate = 0;	//hp rate
		public int attackRate = 0; //att rate

		public long selectNum = 0; //for train and send barack ,the count you select

		public int appearTab;
		public string needCityOrder;	//"10000010" means need build in this city or the secend city.or other is not view

		public TroopInfo()
		{
		}

		/// <summary>
		/// Orders by level ascending, then by `actType`; returns 0 only when both match.
		/// </summary>
		public static int CompareByLevelAndType(TroopInfo l, TroopInfo r)
		{
			if (l.level < r.level) return -1;
			if (l.level > r.level)
				return 1;

			if (l.actType < r.actType) return -1;
			if (l.actType > r.actType) return 1;

			return 0;
		}
	}

	/// <summary>
	/// Training-queue item built by `QueueClass.ParseQueue`, which sets `classType` directly
	/// instead of calling `Init`.
	/// </summary>
	[Serializable]
	public class TrainInfo : QueueItem
	{
		public int quant;
		public int owned;

		public string description;

		public bool canCancel = true;

		public TrainInfo()
		{
		}

		public virtual void Init()
		{
			classType = QueueType.TrainningQueue;
		}
	}

	/// <summary>
	/// Reads slots from `GameMain`'s seed under "training_queue" → "c{cityId}" → "t{slotId}".
	/// `m_trainQueue` caches the current city's active slot followed by its future slots in eta
	/// order, and `SynDataWithSeed` rebuilds it.
	/// </summary>
	[Serializable]
	public class QueueClass
	{
		private Array m_trainQueue;

		public QueueClass()
		{
			m_trainQueue = new Array();
		}

		/// <summary>
		/// Returns the values of the city's slot hash, in whatever order `GetObjectValues` yields.
		/// </summary>
		public virtual Array slots(int cityId)
		{
			GameMain gm = GameMain.instance();
			HashObject seed = gm.getSeed();

			return _Global.GetObjectValues(seed["training_queue"]["c" + cityId]);
		}

		/// <summary>
		/// A slot whose eta is now or earlier counts as free, which covers both finished slots and
		/// slots created by `addSlot` with eta 0.
		/// </summary>
		public virtual Array emptySlots(int cityId)
		{
			Array arr = new Array();

			Array _slots = slots(cityId);

			for (int i = 0; i < _slots.length; i++)
			{
				if (_Global.INT32((_slots[i] as HashObject)["eta"]) <= GameMain.unixtime())
					arr.Add(_slots[i]);
			}

			return arr;
		}

		//获取播放动画的队列
		public virtual Array GetTraiQueue()
		{
			// Returns the cached list itself, so changes the caller makes affect the queue.
			return m_trainQueue;
		}

		/// <summary>
		/// `needed` is eta minus ticker; `timeRemaining` becomes negative once eta has passed.
		/// `canCancel` is true only when the field equals 1.
		/// </summary>
		public virtual TrainInfo ParseQueue(HashObject slot, int cityId)
		{
			Datas datas = Datas.instance();
			TrainInfo info = new TrainInfo();

			info.id = _Global.INT32(slot["id"]);
			info.itemType = _Global.INT32(slot["type"]);
			info.itemName = Datas.getArString("unitName.u" + info.itemType);
			info.quant = _Global.INT32(slot["quant"]);
			info.cityId = cityId;
			info.endTime = (long)_Global.parseTime(slot["eta"]);
			info.startTime = (long)_Global.parseTime(slot["ticker"]);
			info.needed = info.endTime - info.startTime;
			info.timeRemaining = info.endTime - GameMain.unixtime();
			info.owned = Barracks.instance().getUnitCountForType(info.itemType, cityId);
			info.description = Datas.getArString("unitDesc.u" + info.itemType);
			info.canCancel = _Global.INT32(slot["canCancel"]) == 1;
			info.classType = QueueType.TrainningQueue;

			return info;
		}

		public virtual object activeSlots(int cityId)
		{
			return current(cityId);
		}

		/// <summary>
		/// Returns an empty array when nothing is running; otherwise it returns every other slot
		/// whose eta is still in the future.
		/// </summary>
		public virtual Array queuedSlots(int cityId)
		{
			HashObject cur = current(cityId) as HashObject;
			Array slotsOfCity = slots(cityId);

			HashObject slot = null;
			Array arr = new Array();

			if (null == cur)
			{
				return arr;
			}

			for (int i = 0; i < slotsOfCity.length; i++)
			{
				slot = slotsOfCity[i] as HashObject;
				if (!Boo.Lang.Runtime.RuntimeServices.EqualityOperator(slot["id"].Value, cur["id"].Value) && _Global.parseTime(slot["eta"]) > GameMain.unixtime())
				{
					arr.Add(slot);
				}
			}
			return arr;
		}

		/// <summary>
		/// Exchange sort by eta, ascending, done in place on the fresh array from `queuedSlots`.
		/// </summary>
		public virtual Array queuedSlotsSorted(int cityId)
		{
			Array qed = queuedSlots(cityId);
			int i, j;

			HashObject slot = null;
			for (i = 0; i < qed.length; i++)
			{
				for (j = i + 1; j < qed.length; j++)
				{
					if (_Global.parseTime((qed[j] as HashObject)["eta"]) < _Global.parseTime((qed[i] as HashObject)["eta"]))
					{
						slot = qed[i] as HashObject;
						qed[i] = qed[j];
						qed[j] = slot;
					}
				}
			}
			return qed;
		}

		//*运行中的
		public virtual object current(int cityId)
		{
			// Picks the slot with the smallest eta that is still in the future.
			double eta = double.PositiveInfinity;
			HashObject cur = null;

			Array slotsOfCity = slots(cityId);
			HashObject slot = null;

			//找到最新结束的一个建筑行为
			for (int i = 0; i < slotsOfCity.length; i++)
			{
				slot = slotsOfCity[i] as HashObject;

				double slotEta = _Global.parseTime(slot["eta"]);
				bool isShortNow = (slotEta < eta);

				if (slotEta < eta && slotEta > GameMain.unixtime())
				{
					eta = slotEta;
					cur = slot;
				}
			}
			//重新设置它的eta，去掉转圈
			if (cur != null)
			{
				// If that slot's ticker lies in the future, it is moved to start now while keeping
				// its duration. Example: ticker now+100 and eta now+400 become now and now+300.
				// This writes to the seed, so calling `current` can change slot data.
				if (_Global.parseTime(cur["ticker"]) > GameMain.unixtime())
				{
					Hash newTicker = new Hash
					{
						{ "eta", _Global.parseTime(cur["eta"]) - _Global.parseTime(cur["ticker"]) + GameMain.unixtime() },
						{ "ticker", GameMain.unixtime() }
					};

					// update slot eta
					updateSlotWithCityID(_Global.INT32(cur["id"]), newTicker, cityId);
				}

				// Returns the node from the seed, so it reflects the ticker shift just made.
				return getSlot(_Global.INT32(cur["id"]), cityId);
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Returns the future slot with the smallest eta among `queuedSlots`, or null when there is
		/// none.
		/// </summary>
		public virtual object next(int cityId)
		{
			double eta = double.PositiveInfinity;
			HashObject cur = null;

			Array slots = queuedSlots(cityId);

			HashObject slot = null;

			if (slots.length > 0)
			{
				cur = slots[0] as HashObject;
				eta = _Global.parseTime(cur["eta"]);
			}

			for (int i = 0; i < slots.length; i++)
			{
				slot = slots[i] as HashObject;
				double slotEta = _Global.parseTime(slot["eta"]);

				if (slotEta < eta && slotEta > GameMain.unixtime())
				{
					eta = _Global.parseTime(slot["eta"]);
					cur = slot;
				}
			}

			return cur;
		}

		public virtual HashObject nextEmpty()
		{
			// `available()` is the check that an empty slot exists before this index is used.
			return emptySlots(GameMain.instance().getCurCityId())[0] as HashObject;
		}

		//For free slot capacity.
		public virtual bool enoughCapacity()
		{
			int cityId = GameMain.instance().getCurCityId();

			object active = activeSlots(cityId);

			// The number of barracks must exceed the running slot plus the queued ones. Example: 3
			// barracks with one running and one queued gives 3 > 2, so true.
			return Building.instance().getCountForType(Constant.Building.BARRACKS, cityId) > (Boo.Lang.Runtime.RuntimeServices.ToBool(active) ? 1 : 0) + queuedSlots(cityId).length;
		}

		/// <summary>
		/// Requires both free capacity and at least one empty slot.
		/// </summary>
		public virtual bool available()
		{
			int cityId = GameMain.instance().getCurCityId();
			bool ret = enoughCapacity();
			if (ret)
			{
				ret = emptySlots(cityId).length > 0;
			}
			return ret;
		}

		public virtual void start(HashObject slot)
		{
			HashObject seed = GameMain.instance().getSeed();

			int cityId = GameMain.instance().getCurCityId();

			// This is the slot's original duration, which is kept when it is restarted.
			double time = _Global.parseTime(slot["eta"]) - _Global.parseTime(slot["ticker"]);

			seed["training_queue"]["c" + cityId]["t" + slot["id"].Value]["ticker"].Value = GameMain.unixtime();
			// Sets eta to now plus the slot's full duration while ticker is reset to now.
			seed["training_queue"]["c" + cityId]["t" + slot["id"].Value]["eta"].Value = GameMain.unixtime() + time;
		}

		/// <summary>
		/// Marks the slot as ended in the seed, then shifts later slots earlier by the freed time.
		/// For the slot at the head of `m_trainQueue`, the freed time is its remaining time; for
		/// others it is the full duration.
		/// </summary>
		public virtual void stopSlotId(int slotId, int cityId)
		{
			HashObject seed = GameMain.instance().getSeed();

			long eta = (long)_Global.parseTime(seed["training_queue"]["c" + cityId]["t" + slotId]["eta"]);
			long time = (long)(eta - _Global.parseTime(seed["training_queue"]["c" + cityId]["t" + slotId]["ticker"]));

			if (slotId == (m_trainQueue[0] as TrainInfo).id)
				time = eta - GameMain.unixtime();

			//don't show any meaningless animation
			seed["training_queue"]["c" + cityId]["t" + slotId]["status"].Value = GameMain.unixtime() - 10;
			// Setting eta 10 seconds in the past makes `emptySlots` treat this slot as free and
			// keeps `current` from picking it.
			seed["training_queue"]["c" + cityId]["t" + slotId]["eta"].Value = GameMain.unixtime() - 10;

			Array keys = _Global.GetObjectKeys(seed["training_queue"]["c" + cityId]);
			int i;
			for (i = 0; i < keys.length; i++)
			{
				HashObject slot = seed["training_queue"]["c" + cityId][keys[i] as string];
				//if time is before then ,don't prepone.instead to prepone the time after this slot
				if (_Global.parseTime(slot["ticker"]) < eta)
				{
					continue;
				}
				slot["ticker"].Value = _Global.parseTime(slot["ticker"]) - time;
				slot["eta"].Value = _Global.parseTime(slot["eta"]) - time;
			}

			for (i = 0; i < m_trainQueue.length; i++)
			{
				TrainInfo train = m_trainQueue[i] as TrainInfo;
				if (train.id == slotId)
				{
					train.endTime = GameMain.unixtime() - 10;
					train.timeRemaining = 0;
					// Removes the entry from the cache and resyncs only if others remain; the
					// animation check runs at the end either way.
					m_trainQueue.RemoveAt(i);
					if (m_trainQueue.length > 0)
					{
						SynDataWithSeed();
						MenuMgr.instance.UpdateTrainProgress();
					}
					MenuMgr.instance.UpdateData();

					break;
				}
			}

			checkSlotForAnimation();
		}

		public virtual HashObject updateSlot(int slotId, Hashtable slotData)
		{
			int cityId = GameMain.instance().getCurCityId();
			return updateSlotWithCityID(slotId, slotData, cityId);
		}

		/// <summary>
		/// Copies each key of `slotData` into the slot node and returns that node. The slot path
		/// must already exist in the seed.
		/// </summary>
		private HashObject updateSlotWithCityID(int slotId, Hashtable slotData, int cityID)
		{
			HashObject seed = GameMain.instance().getSeed();
			Array keys = _Global.GetObjectKeys(slotData);
			for (int i = 0; i < keys.length; i++)
			{
				string k = keys[i] as string;
				seed["training_queue"]["c" + cityID]["t" + slotId][k].Value = slotData[k];
			}
			return seed["training_queue"]["c" + cityID]["t" + slotId];
		}

		/// <summary>
		/// Moves ticker and eta of every slot in the city, and every cached `TrainInfo`, earlier by
		/// `reduceTime`, which keeps their relative order.
		/// </summary>
		public virtual void SpeedUp(int slotId, long reduceTime, int cityId)
		{
			//速度加快
			HashObject seed = GameMain.instance().getSeed();
			Array keys = _Global.GetObjectKeys(seed["training_queue"]["c" + cityId]);
			int i;
			for (i = 0; i < keys.length; i++)
			{
				HashObject slot = seed["training_queue"]["c" + cityId][keys[i] as string];
				slot["ticker"].Value = _Global.parseTime(slot["ticker"]) - reduceTime;
				slot["eta"].Value = _Global.parseTime(slot["eta"]) - reduceTime;
			}
			Array queue = GetTraiQueue();
			for (i = 0; i < queue.length; i++)
			{
				(queue[i] as TrainInfo).startTime -= reduceTime;
				(queue[i] as TrainInfo).endTime -= reduceTime;
			}
			checkSlotForAnimation();
		}

		/// <summary>
		/// Opens the barracks animation while any training is cached, and closes it otherwise.
		/// </summary>
		private void checkSlotForAnimation()
		{
			if (null != m_trainQueue && m_trainQueue.length > 0)
			{
				GameMain.instance().setBuildingAnimationOfCity(Constant.Building.BARRACKS, Constant.BuildingAnimationState.Open);
			}
			else
			{
				GameMain.instance().setBuildingAnimationOfCity(Constant.Building.BARRACKS, Constant.BuildingAnimationState.Close);
			}
		}

		/// <summary>
		/// Creates a zeroed slot; its eta of 0 makes `emptySlots` count it as free.
		/// </summary>
		public virtual void addSlot(int slotId, int cityId)
		{
			HashObject seed = GameMain.instance().getSeed();
			Hash hash = new Hash
			{
				{ "id", slotId },
				{ "eta", 0 },
				{ "needed", 0 },
				{ "progress", 0 },
				{ "quant", 0 },
				{ "status", 0 },
				{ "ticker", 0 },
				{ "type", 0 }
			};

			seed["training_queue"]["c" + cityId]["t" + slotId] = new HashObject(hash);
		}

		/// <summary>
		/// Concatenates the arguments straight into the "c" and "t" keys.
		/// </summary>
		public virtual object getSlot(object slotId, object cityId)
		{
			HashObject seed = GameMain.instance().getSeed();
			return seed["training_queue"]["c" + cityId]["t" + slotId];
		}

		/// <summary>
		/// Recomputes remaining time for each cached entry. A finished entry is removed without
		/// advancing `i`, so the next entry moves into that index, and the matching unit count is
		/// refreshed.
		/// </summary>
		public virtual void UpdateData()
		{
			int i = 0;
			bool isStoped = false;
			int cityId = GameMain.instance().getCurCityId();
			while (i < m_trainQueue.length)
			{
				(m_trainQueue[i] as TrainInfo).timeRemaining = (m_trainQueue[i] as TrainInfo).endTime - GameMain.unixtime();
				if ((m_trainQueue[i] as TrainInfo).timeRemaining <= 0)
				{
					(m_trainQueue[i] as TrainInfo).timeRemaining = 0;
					instance().UpadateTroopList((m_trainQueue[i] as TrainInfo).itemType, cityId);
					UpdateSeed.instance().followCheckQuest(Constant.OrderlyQuestType.BARRACKS);

					m_trainQueue.RemoveAt(i);
					isStoped = true;
				}
				else
					i++;
			}

			// When any entry finished, it resyncs if others remain or closes the animation if none
			// do, then notifies the menu, plays a sound and asks for a seed update.
			if (isStoped)
			{
				if (m_trainQueue.length > 0)
				{
					SynDataWithSeed();
					MenuMgr.instance.UpdateTrainProgress();
				}
				else
				{
					checkSlotForAnimation();
				}
			}
			if (isStoped)
			{
				MenuMgr.getInstance().sendNotification(Constant.Notice.TRAIN_COMPLETED, null);
				MenuMgr.instance.UpdateData();
				SoundMgr.instance().PlayEffect("end_construction", false);

				GameMain.instance().seedUpdateAfterQueue(false);
			}
		}

		public virtual void SynDataWithSeed()
		{
			int cityId = GameMain.instance().getCurCityId();
			m_trainQueue.Clear();

			Array queued = queuedSlotsSorted(cityId);

			// The running slot goes first, so `First()` and the head check in `stopSlotId` refer
			// to it.
			HashObject curory = current(cityId) as HashObject;
			if (curory != null)
				m_trainQueue.Push(ParseQueue(curory, cityId));

			for (int it = 0; it < queued.length; it++)
			{
				m_trainQueue.Push(ParseQueue(queued[it] as HashObject, cityId));
			}

			checkSlotForAnimation();
		}

		/// <summary>
		/// Builds a `TrainInfo` for any city without touching the cached list, preferring the
		/// running slot over the earliest queued one.
		/// </summary>
		public virtual TrainInfo FirstByCityId(int cityId)
		{
			object cur = current(cityId);
			if (Boo.Lang.Runtime.RuntimeServices.ToBool(cur))
			{
				return ParseQueue(cur as HashObject, cityId);
			}
			else
			{
				Array queued = queuedSlotsSorted(cityId);
				return 0 < queued.length ? ParseQueue(queued[0] as HashObject, cityId) : null;
			}
		}

		public virtual TrainInfo First()
		{
			// Returns the head of the cached list, or null when it is empty.
			return m_trainQueue.length <= 0 ? null : (m_trainQueue[0] as TrainInfo);
		}
	}
}
