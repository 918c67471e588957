/*
 * Tracks a city's wall fortification units and their training queue, keeping both in a shared seed
 * hash under "fortifications" and "fortify_queue". A lazily created singleton has to be given the
 * seed through init before other calls, because almost every method reads or writes that hash,
 * keyed by the current city. Training goes like this: trainMax caps the quantity by resources,
 * idle population and free wall space per tier, and trainDefense sends the request. On success it
 * deducts costs, writes the slot into the seed and has QueueClass rebuild its in-memory list of
 * TrainInfo entries. Update drives QueueClass.UpdateData, which drops finished entries and
 * triggers seed refresh and UI notices, while removeFortifications cancels a slot and refunds part
 * of its cost.
 */
using Boo.Lang;
using Boo.Lang.Runtime;
using System;
using System.Collections;
using UnityEngine;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;

[Serializable]
public class Walls
{
    /// <summary>
    /// Shared instance. A restart callback registered in instance() sets it back to null.
    /// </summary>
    [NonSerialized]
    private static Walls singleton;
    /// <summary>
    /// Seed hash set by init. QueueClass keeps its own reference, which init gives the same hash.
    /// </summary>
    private HashObject seed;
    private Array allUnitIds;
    /// <summary>
    /// Catalogue of every fort type, replaced by InitTroopList. Its entries' owned counts are
    /// refreshed in place by UpadateTroopList.
    /// </summary>
    public Array troopList;
    /// <summary>
    /// Subset of troopList allowed in the current city. It holds the same TroopInfo objects, so
    /// owned updates show in both lists.
    /// </summary>
    public Array troopListInCurCity;
    public Walls.QueueClass Queue;
    public Walls()
    {
        this.allUnitIds = (Array)new int[9]{53,54,55,56,57,52,58,59,60};
        this.troopList = new Array();
        this.troopListInCurCity = new Array();
        this.Queue = new Walls.QueueClass();
    }
    /// <summary>
    /// Creates the instance on first use and registers a restart function that clears it. The next
    /// call then builds a fresh object, which needs init again. Registration happens once per
    /// created instance.
    /// </summary>
    public static Walls instance()
    {
        if (RuntimeServices.EqualityOperator((object) Walls.singleton, (object) null))
        {
            Walls.singleton = new Walls();
            GameMain.instance().resgisterRestartFunc((ICallable) new CallableFunc(args =>
            {
                Walls.singleton = (Walls) null;
                return Walls.singleton;
            }));
        }
        return Walls.singleton;
    }
    /// <summary>
    /// Seed is stored before the queue is initialised, because Queue.init syncs its in-memory list
    /// from that same hash straight away.
    /// </summary>
    public virtual void init(HashObject sd)
    {
        this.seed = sd;
        this.InitTroopList();
        this.Queue.init(sd);
    }
    /// <summary>
    /// Only the derived lists are rebuilt here. Seed lookups already build their keys from the
    /// current city id on every access, so the seed itself needs no change.
    /// </summary>
    public virtual void InitAfterChangeCity()
    {
        this.InitTroopList();
        this.Queue.SynDataWithSeed();
    }
    public virtual bool isIncludedUnit(int _id)
    {
        return GDS_Troop.instance().IsTroop(Constant.TroopType.FORT,_id);
    }
    /// <summary>
    /// Builds a fresh TroopInfo from localized strings, static troop data and the current city's
    /// owned count. needCityOrder, traintime and requirements stay at their defaults.
    /// </summary>
    public virtual Walls.TroopInfo GetTroopInfo(int typeId)
    {
        Walls.TroopInfo troopInfo = new Walls.TroopInfo();
        troopInfo.typeId = typeId;
        Datas datas = Datas.instance();
        // The key is "fortName.f" followed by the id, e.g. typeId 53 gives "fortName.f53". The
        // description key below follows the same pattern.
        troopInfo.troopName = Datas.getArString(RuntimeServices.op_Addition(RuntimeServices.op_Addition("fortName.", "f"), (object) typeId));
        troopInfo.description = Datas.getArString(RuntimeServices.op_Addition(RuntimeServices.op_Addition("fortDesc.", "f"), (object) typeId));
        troopInfo.owned = this.getUnitCountForType(troopInfo.typeId);
        troopInfo.health = GDS_Troop.instance().GetAttributeFromAttrType(Constant.TroopType.FORT,troopInfo.typeId,Constant.TroopAttrType.HEALTH);
        troopInfo.attack = GDS_Troop.instance().GetAttributeFromAttrType(Constant.TroopType.FORT,troopInfo.typeId,Constant.TroopAttrType.ATTACK);
        troopInfo.actType = GDS_Troop.instance().GetAttributeFromAttrType(Constant.TroopType.FORT,troopInfo.typeId,Constant.TroopAttrType.TYPE);
        troopInfo.level = GDS_Troop.instance().GetAttributeFromAttrType(Constant.TroopType.FORT,troopInfo.typeId,Constant.TroopAttrType.TIER);
        troopInfo.lifeRate = GDS_Troop.instance().GetAttributeFromAttrType(Constant.TroopType.FORT,troopInfo.typeId,Constant.TroopAttrType.LIFERATE);
        troopInfo.attackRate = GDS_Troop.instance().GetAttributeFromAttrType(Constant.TroopType.FORT,troopInfo.typeId,Constant.TroopAttrType.ATTACKRATE);
        troopInfo.might = GDS_Troop.instance().GetAttributeFromAttrType(Constant.TroopType.FORT,troopInfo.typeId,Constant.TroopAttrType.MIGHT);
        return troopInfo;
    }
    public virtual Array GetTroopList()
    {
        return this.troopList;
    }
    public virtual Array GetTroopListInCurCity()
    {
        return this.troopListInCurCity;
    }
    /// <summary>
    /// Clears both lists, takes the fort list from static data and then pushes into
    /// troopListInCurCity each entry whose needCityOrder flag allows the current city order.
    /// </summary>
    protected virtual void InitTroopList()
    {
        ((CollectionBase) this.troopList).Clear();
        ((CollectionBase) this.troopListInCurCity).Clear();
        this.troopList = GDS_Troop.instance().GetFortList();
        int curCity = GameMain.instance().getCurCityOrder();
        for (int i = 0; i < troopList.length; i ++)
        {
            TroopInfo ti = troopList[i] as TroopInfo;
            if(!CanTrainInThisCity(ti.needCityOrder, curCity))
                continue;
            troopListInCurCity.Push(ti);
        }
    }
    /// <summary>
    /// Refreshes the owned count of the first entry with a matching typeId, then stops. An id that
    /// is not in the list changes nothing.
    /// </summary>
    public virtual void UpadateTroopList(int troopId)
    {
        for (int i = 0; i < this.troopList.length; i ++)
        {
            if((this.troopList[i] as Walls.TroopInfo).typeId == troopId){
                (this.troopList[i] as Walls.TroopInfo).owned = this.getUnitCountForType(troopId);
                break;
            }
        }
    }
    /// <summary>
    /// Starts training num units of unitTypeId in the current city. With no free queue slot it only
    /// shows a localized error and sends no request.
    /// </summary>
    public virtual void trainDefense(int unitTypeId, int num, int itemId, ICallable okCallback)
    {
        HashObject nextSlot = Queue.nextEmpty();
        if (RuntimeServices.EqualityOperator((object) nextSlot, (object) null))
        {
            ErrorMgr.instance().PushError(string.Empty, Datas.getArString("Wall.NoEnoughSlotError"));
        }
        else
        {
            // Holds the current city id, which is used both in the request and later in the
            // resource deduction.
            int cityOrder = GameMain.instance().getCurCityId();
            // The request takes its values by position: city id, unit type, count, item id, then
            // the free slot's id.
            Array vars = new Array();
            vars.Add((object) cityOrder);
            vars.Add((object) unitTypeId);
            vars.Add((object) num);
            vars.Add((object) itemId);
            vars.Add((object) nextSlot["id"].Value);
            // Runs only when the server reply succeeds. It updates local state to match the
            // accepted order before resyncing the queue.
            ICallable as_function = (ICallable) new CallableFunc(args =>
            {
                HashObject result = (HashObject) args[0];
                int type;
                type = 0;
                // Resource types 0 through 5 are charged. Each amount is cost per unit × num,
                // negated, e.g. 100 per unit with num 3 adds -300.
                for (; type <= 5; type ++)
                    Resource.instance().addToSeed(type, GDS_Troop.instance().GetTrainCostResource(Constant.TroopType.FORT,unitTypeId,type) * num * (- 1), cityOrder);
                // Units this fort type consumes as training input are removed from the seed,
                // scaled by any active troop sale.
                this.subtractTroopsForTrain(unitTypeId,num);
                Hash slotData = new Hash();
                // Finish time is the server's start timestamp plus the duration it needs.
                slotData.Add("eta", _Global.parseTime(result["initTS"]) + _Global.parseTime(result["timeNeeded"]));
                slotData.Add("needed", result["ticksNeeded"].Value);
                slotData.Add("progress", 0);
                slotData.Add("quant", num);
                slotData.Add("status", result["status"].Value);
                slotData.Add("ticker", result["initTS"].Value);
                slotData.Add("canCancel", result["canCancel"].Value);
                slotData.Add("type", unitTypeId);
                // The slot written is the one named by the reply's fortifyId, and it is filled
                // with the data built above.
                this.Queue.updateSlot(_Global.INT32(result["fortifyId"]), slotData);
                if ((object) result["updateSeed"] != null)
                    UpdateSeed.instance().update_seed(result["updateSeed"]);
                // Resync comes after all seed writes, so m_trainQueue includes the new slot and
                // any server-side changes.
                this.Queue.SynDataWithSeed();
                SoundMgr.instance().PlayEffect("start_train", false);
                if ((object) okCallback != null)
                    okCallback.Call(new object[0]);
                return null;
            });
            // No error callback is passed, so only the success path changes local state.
            UnityNet.reqTrainDefense(vars, as_function, (ICallable) null);
        }
    }
    /// <summary>
    /// Looks up the highest wall level in the given city, then reads the requested effect (for
    /// example a tier space limit) at that level.
    /// </summary>
    public virtual int getWallSpace(int cityId, string spaceType)
    {
        int level = Building.instance().getMaxLevelForType(Constant.Building.WALL, cityId);
        return GDS_Building.instance().getBuildingEffect(Constant.Building.WALL, level, spaceType);
    }
    /// <summary>
    /// Returns used wall space per tier: index 0 for tier 1, index 1 for tier 2, index 2 for any
    /// other tier. Owned forts count space per unit × owned count, e.g. 10 owned tier-1 units of
    /// space 2 add 20 to index 0. With type 2, unfinished queued slots are added as well.
    /// </summary>
    public virtual int[] spaceCalc(int type)
    {
        int[] usedSpaces = new int[3];
        int cityId = GameMain.instance().getCurCityId();
        Array forts = _Global.GetObjectKeys(this.seed["fortifications"][RuntimeServices.op_Addition("city", (object) cityId)]);
        int unitId;
        unitId = default(int);
        int level;
        level = default(int);
        int spaceUsed;
        spaceUsed = default(int);
        IEnumerator enumerator = UnityRuntimeServices.GetEnumerator((object) forts);
        while (enumerator.MoveNext())
        {
            string fort = (string) RuntimeServices.Coerce(enumerator.Current, typeof (string));
            // Seed keys look like "fort53". Dropping the "fort" prefix leaves the unit id, 53.
            unitId = _Global.INT32(fort.Substring("fort".Length));
            // A non-positive id adds no space. The owned count comes from the current city, the
            // same city as cityId here.
            spaceUsed = unitId <= 0 ? 0 : this.spaceUsedForType(unitId) * this.getUnitCountForType(unitId);
            level = GDS_Troop.instance().GetAttributeFromAttrType(Constant.TroopType.FORT,unitId,Constant.TroopAttrType.TIER);
            if (level == 1)
                usedSpaces[0] = usedSpaces[0] + spaceUsed;
            else if (level == 2)
                usedSpaces[1] = usedSpaces[1] + spaceUsed;
            else
                usedSpaces[2] = usedSpaces[2] + spaceUsed;
        }
        // Only type 2 also counts queued training, which trainMax needs so that units already in
        // progress take up space.
        if (type == 2)
        {
            Array queue = _Global.GetObjectKeys(this.seed["fortify_queue"][RuntimeServices.op_Addition("c", (object) cityId)]);
            foreach (object qKey in queue)
            {
                HashObject owned = this.seed["fortify_queue"][RuntimeServices.op_Addition("c", (object) cityId)][(string) RuntimeServices.Coerce(qKey, typeof (string))];
                // The first slot whose type is not a fort unit ends the whole scan, returning the
                // totals gathered so far.
                if (!this.isIncludedUnit(_Global.INT32(owned["type"])))
                    return usedSpaces;
                unitId = _Global.INT32(owned["type"]);
                level = GDS_Troop.instance().GetAttributeFromAttrType(Constant.TroopType.FORT,unitId,Constant.TroopAttrType.TIER);
                // A slot whose eta has already passed adds nothing. Otherwise it adds space per
                // unit × queued quantity.
                spaceUsed = unitId <= 0 || (long) GameMain.unixtime() >= _Global.parseTime(owned["eta"]) ? 0 : this.spaceUsedForType(unitId) * _Global.INT32(owned["quant"]);
                if (level == 1)
                    usedSpaces[0] = usedSpaces[0] + spaceUsed;
                else if (level == 2)
                    usedSpaces[1] = usedSpaces[1] + spaceUsed;
                else
                    usedSpaces[2] = usedSpaces[2] + spaceUsed;
            }
        }
        return usedSpaces;
    }
    /// <summary>
    /// Largest count of unitId the current city can train now. That is the minimum over resources
    /// and idle population of floor(owned / needed), capped by free space in the unit's tier and
    /// floored at 0. Returns 0 when the unit has no cost data.
    /// </summary>
    public virtual float trainMax(int unitId)
    {
        int cityId = GameMain.instance().getCurCityId();
        HashObject costData = GDS_Troop.instance().GetTrainCostData(Constant.TroopType.FORT,unitId);
        if (RuntimeServices.EqualityOperator((object) costData, (object) null))
            return 0;
        int level = GDS_Troop.instance().GetAttributeFromAttrType(Constant.TroopType.FORT,unitId,Constant.TroopAttrType.TIER);
        Resource resource = Resource.instance();
        Array quantsNeeded = new Array();
        Array valuesOwned = new Array();
        long min = long.MaxValue;
        long fortsBySpace = 0L;
        int[] spaces = this.spaceCalc(2);
        int i;
        i = default(int);
        HashObject hashObject = null;
        int remainder = 0;
        double cost = 0;
        for (i = 0; i <= 4; i ++) {
            // An active resource sale for this unit and resource scales the cost by
            // Numerator/Denominator. When the product does not divide evenly, 1 is added, e.g. 100
            // × 1/2 gives 50 exactly.
            hashObject = GameMain.instance().getResSaleForTrainTroop(Constant.TroopType.FORT, unitId,i);
            // Cost entries are keyed by _Global.ap plus an index. Indexes 0 to 4 are resources and
            // 5 is population.
            cost = _Global.INT64(costData[_Global.ap + i]);
            if (!RuntimeServices.EqualityOperator((object) hashObject, (object) null))
            {
                remainder = (int) (cost * _Global.INT32(hashObject["Numerator"]) % _Global.INT32(hashObject["Denominator"]));
                cost = cost * _Global.INT32(hashObject["Numerator"]) / _Global.INT32(hashObject["Denominator"]);
                if (remainder != 0)
                    cost += 1;
            }	
            quantsNeeded.push(cost);
            valuesOwned.push(resource.getCountForTypeInSeed(i,cityId));
        }
        // Population need is compared against idle population only, not total population.
        quantsNeeded.push(costData[_Global.ap + 5]);//population
        valuesOwned.push(resource.populationIdle(cityId));
        // Only positive requirements limit the result, e.g. 1000 owned with 30 needed gives
        // floor(33.3) = 33. If none is positive, min stays at long.MaxValue and space alone
        // decides.
        for (i = 0; i < quantsNeeded.length; i ++)
            if (_Global.INT32(quantsNeeded[i]) > 0)
                min = (long) UnityEngine.Mathf.Min((float) min, UnityEngine.Mathf.Floor((float) 1 * _Global.INT64(valuesOwned[i]) / _Global.INT32(quantsNeeded[i])));
        min = (long) UnityEngine.Mathf.Floor((float) min);
        int space;
        space = default(int);
        // Each tier reads its own wall limit and subtracts that tier's used space. For tier 1, a
        // space value below 1 makes the free space itself the unit count.
        if (level == 1)
        {
            space = this.getWallSpace(cityId, Constant.BuildingEffectType.EFFECT_TYPE_WALL_TROOP_T1_LIMIT);
            int usedSpace = this.spaceUsedForType(unitId);
            if (usedSpace < 1)
                fortsBySpace = space - spaces[0];
            else
                fortsBySpace = _Global.INT32((space - spaces[0]) / this.spaceUsedForType(unitId));
        }
        else if (level == 2)
        {
            space = this.getWallSpace(cityId, Constant.BuildingEffectType.EFFECT_TYPE_WALL_TROOP_T2_LIMIT);
            fortsBySpace = _Global.INT32((space - spaces[1]) / this.spaceUsedForType(unitId));
        }
        else
        {
            space = this.getWallSpace(cityId, Constant.BuildingEffectType.EFFECT_TYPE_WALL_TROOP_T3_LIMIT);
            fortsBySpace = _Global.INT32((space - spaces[2]) / this.spaceUsedForType(unitId));
        }
        // Takes the smaller of the affordable and space limits, and clamps an over-full tier to 0.
        // For example, 33 affordable with room for 20 returns 20.
        return UnityEngine.Mathf.Max(UnityEngine.Mathf.Min((float) min, (float) fortsBySpace), 0);
    }
    /// <summary>
    /// Training seconds for quant units: the base time × quant, divided by 1 + 0.1 × Cranes
    /// research level + 0.005 × the politics knight's level, rounded up. For example, 500 base with
    /// Cranes 3 and knight level 10 gives 500 / 1.35 = 370.4, rounded to 371.
    /// </summary>
    public virtual float trainTime(int unitId, int quant)
    {
        int cityId = GameMain.instance().getCurCityId();
        int baseTime = GDS_Troop.instance().GetTrainBaseTime(Constant.TroopType.FORT,unitId) * quant;
        float rate = (float) 1 + (float) 0.1 * Research.instance().getMaxLevelForType(Constant.Research.CRANES);
        float knightLevel = 0;
        // The city's knight hash is looked up, then the knight whose id is stored as
        // politicsKnightId. If either is missing, the rate keeps its research-only value.
        HashObject forts = this.seed["knights"][RuntimeServices.op_Addition("city", (object) cityId)];
        if (!RuntimeServices.EqualityOperator((object) forts, (object) null))
        {
            forts = forts[RuntimeServices.op_Addition("knt", (object) this.seed["leaders"][RuntimeServices.op_Addition("city", (object) cityId)]["politicsKnightId"].Value)];
            if ((object) forts != null)
            {
                knightLevel = (float) _Global.INT32(forts["knightLevel"]);
                rate += 0.005f * knightLevel;
            }
        }
        return UnityEngine.Mathf.Max(0, UnityEngine.Mathf.Ceil((float) baseTime / rate));
    }
    /// <summary>
    /// Asks the server to cancel queue slot queueId. The arguments are passed through unchanged
    /// after the action name, in the positional order the request expects. Local state changes only
    /// in the success callback.
    /// </summary>
    public virtual void removeFortifications(object queueId, object cityId, object typefrt, object numtrpfrt, object frtETA, object frtTmp, object frtNeeded, ICallable okCallBack)
    {
		int cityOrder = GameMain.instance().getCurCityId();
        ICallable uiCallback = (ICallable) new CallableFunc(args =>
        {
            HashObject result = (HashObject) args[0];
            // Stopping the slot first shifts later slots earlier and frees this one before the
            // refunds are applied.
            this.Queue.stopSlotId(RuntimeServices.UnboxInt32(queueId));
            // Refunds half the cost of resource types 0 to 4 with integer division, e.g. 100 per
            // unit × 3 units / 2 returns 150.
            for (int type = 0; type <= 4; type ++)
                Resource.instance().addToSeed(type, GDS_Troop.instance().GetTrainCostResource(Constant.TroopType.FORT,RuntimeServices.UnboxInt32(typefrt),type) * _Global.INT32(numtrpfrt) / 2, cityOrder); 
            this.refundTroopsFromCancelTrain(RuntimeServices.UnboxInt32(typefrt), RuntimeServices.UnboxInt32(numtrpfrt));
            // The server's seed update is applied after the local refunds.
            UpdateSeed.instance().update_seed(result["updateSeed"]);
            if (okCallBack != null)
                okCallBack.Call(new object[0]);
            return null;
        });
        Array vars = new Array();
        vars.Add((object) "CANCEL_FORTIFICATIONS");
        vars.Add((object) cityId);
        vars.Add((object) typefrt);
        vars.Add((object) numtrpfrt);
        vars.Add((object) frtETA);
        vars.Add((object) frtTmp);
        vars.Add((object) frtNeeded);
        vars.Add((object) queueId);
        UnityNet.reqRemoveFortifications(vars, (ICallable) uiCallback, (ICallable) null);
    }
    /// <summary>
    /// Owned count for the current city. A missing or empty-string entry counts as 0.
    /// </summary>
    public virtual int getUnitCountForType(int unitId)
    {
        HashObject cnt = this.seed["fortifications"][RuntimeServices.op_Addition("city", (object) GameMain.instance().getCurCityId())][RuntimeServices.op_Addition("fort", (object) unitId)];
        return RuntimeServices.EqualityOperator((object) cnt, (object) null) || RuntimeServices.EqualityOperator((object) cnt, (object) string.Empty) ? 0 : _Global.INT32(cnt);
    }
    /// <summary>
    /// Same lookup for any city, but only a missing entry counts as 0.
    /// </summary>
    public virtual int getUnitCountByTypeAndCity(int unitId, int cityId)
    {
        HashObject owned = this.seed["fortifications"][RuntimeServices.op_Addition("city", (object) cityId)][RuntimeServices.op_Addition("fort", (object) unitId)];
        return RuntimeServices.EqualityOperator((object) owned, (object) null) ? 0 : _Global.INT32(owned);
    }
    public virtual int spaceUsedForType(int unitId)
    {
		return GDS_Troop.instance().GetAttributeFromAttrType(Constant.TroopType.FORT,unitId,Constant.TroopAttrType.SPACE);
    }
    /// <summary>
    /// Writes current count + amount into the current city's seed, then refreshes the matching
    /// troopList entry so UI lists stay in step.
    /// </summary>
    public virtual void addUnitsToSeed(int unitId, int amount)
    {
        this.seed["fortifications"][RuntimeServices.op_Addition("city", (object) GameMain.instance().getCurCityId())][RuntimeServices.op_Addition("fort", (object) unitId)].Value = (object) (this.getUnitCountForType(unitId) + amount);
        UpadateTroopList(unitId);
    }
    /// <summary>
    /// Counts of zero or less are ignored. Otherwise the count is lowered and the list entry
    /// refreshed, just as in addUnitsToSeed.
    /// </summary>
    public virtual void subtractFortsToSeed(int troopId, int troopCount)
    {
        if(troopCount <= 0)
            return;
        this.seed["fortifications"][RuntimeServices.op_Addition("city", (object) GameMain.instance().getCurCityId())][RuntimeServices.op_Addition("fort", (object) troopId)].Value = (object) (this.getUnitCountForType(troopId) - troopCount);
        UpadateTroopList(troopId);
    }
    /// <summary>
    /// Meant to be called repeatedly. It advances queue timers and handles finished training.
    /// </summary>
    public virtual void Update()
    {
        this.Queue.UpdateData();
    }
    /// <summary>
    /// Removes the units consumed by training trainNum of troopId. Each required count may be
    /// scaled by the troop sale and rounded up, e.g. 5 needed at 1/2 gives 2 remainder 1, so 3, and
    /// with trainNum 4 that removes 12.
    /// </summary>
    public virtual void subtractTroopsForTrain(int troopId, int trainNum)
    {
        Array troops = GDS_Troop.instance().GetTrainNeedTroops(Constant.TroopType.FORT,troopId);
        HashObject troop = null;
        int troopId_Item;
        troopId_Item = default(int);
        int quant;
        quant = default(int);
        HashObject hashObject = null;
        int remainder = 0;
        // The sale is looked up once and applies to every required troop entry.
        hashObject = GameMain.instance().getTroopSaleForTrainTroop(Constant.TroopType.FORT,troopId);
        for (int i = 0; i < troops.length; i ++){
            troop = troops[i] as HashObject;
            if (!RuntimeServices.EqualityOperator((object) troop, (object) null))
            {
                troopId_Item = _Global.INT32(troop["troopId"]);
                quant = _Global.INT32(troop["num"]);
                if (!RuntimeServices.EqualityOperator((object) hashObject, (object) null))
                {
                    remainder = quant * _Global.INT32(hashObject["Numerator"]) % _Global.INT32(hashObject["Denominator"]);
                    quant = quant * _Global.INT32(hashObject["Numerator"]) / _Global.INT32(hashObject["Denominator"]);
                    if (remainder != 0)
                        quant ++;
                }	
                if (quant > 0)
                    this.subtractFortsToSeed(troopId_Item, quant * trainNum);
            }
        }
    }
    /// <summary>
    /// Returns part of the consumed units after a cancel: need × trainNum × numerator /
    /// denominator, truncated. For example, 5 × 4 × 1/2 gives 10.
    /// </summary>
    public virtual void refundTroopsFromCancelTrain(int troopId, int trainNum)
    {
        Array needTroops = GDS_Troop.instance().GetTrainNeedTroops(Constant.TroopType.FORT,troopId);
        HashObject troop = null;
        int troopId_Item;
        troopId_Item = default(int);
        int quant;
        quant = default(int);
        int numerator = GameMain.instance().getTrainRefundTroopRate_Numerator();
        int denominator = GameMain.instance().getTrainRefundTroopRate_Denominator();
        // A zero denominator or a rate above 1 skips the refund entirely.
        if (denominator == 0 || numerator > denominator)
            return;
        for (int i = 0; i < needTroops.length; i ++){
            troop = needTroops[i] as HashObject;
            if (!RuntimeServices.EqualityOperator((object) troop, (object) null))
            {
                troopId_Item = _Global.INT32(troop["troopId"]);
                quant = _Global.INT32(troop["num"]);
                int refundNum = quant * trainNum * numerator / denominator;
                if(refundNum > 0)
                    this.addUnitsToSeed(troopId_Item, refundNum);
            }
        }
    }
    /// <summary>
    /// needCityOrder holds one flag character per city order, and the flag at position cityOrder-1
    /// must be "1". For example, "0110" allows city order 2 but not 4. A null or blank string, or
    /// an order outside the string, returns false.
    /// </summary>
    public virtual bool CanTrainInThisCity(string needCityOrder, int cityOrder)
    {
        if(needCityOrder != null && needCityOrder.Trim() != string.Empty)
        {
            int order = cityOrder - 1;
            if(order < needCityOrder.Length && order >= 0)
            {
                return (needCityOrder.Substring(order, 1) == "1");
            }
        }
        return false;
    }
    /// <summary>
    /// Wraps a lambda as ICallable so it can be passed to network requests and the restart
    /// registry.
    /// </summary>
    private class CallableFunc : ICallable
    {
        private Func<object[], object> body;
        public CallableFunc(Func<object[], object> body)
        {
            this.body = body;
        }
        public object Call(object[] args)
        {
            return this.body(args);
        }
    }
    /// <summary>
    /// Display data for one fort type, shared between troopList and troopListInCurCity.
    /// </summary>
    [Serializable]
    public class TroopInfo
    {
        public int typeId;
        public int traintime;
        public string troopName;
        public string description;
        public Array requirements;
        public long owned;
        public int attack;
        public int health;
        public int might;
        public bool bLocked;
        public long selectNum;
        public int actType;
        public int level;
        public int lifeRate;
        public int attackRate;
        public bool trainable;
        public string needCityOrder;
        public TroopInfo()
        {
            this.requirements = new Array();
        }
        /// <summary>
        /// Orders by tier, then by actType, ascending, returning -1, 0 or 1.
        /// </summary>
        public static int CompareByLevelAndType(Walls.TroopInfo l, Walls.TroopInfo r)
        {
            return l.level < r.level ? -1 : (l.level > r.level ? 1 : (l.actType < r.actType ? -1 : (l.actType > r.actType ? 1 : 0)));
        }
    }
    /// <summary>
    /// One queued training job. quant is the batch size, owned is the count when parsed, and
    /// canCancel comes from the slot's flag. Timing fields come from QueueItem.
    /// </summary>
    [Serializable]
    public class TrainInfo : QueueItem
    {
        public int quant;
        public int owned;
        public bool canCancel;
    }
    /// <summary>
    /// Mirrors the current city's fortify_queue in m_trainQueue. Seed keys are "c" plus the city
    /// id, then "f" plus the slot id. After a sync, the list holds the active job first, then the
    /// other unfinished jobs by eta.
    /// </summary>
    [Serializable]
    public class QueueClass
    {
        public HashObject seed;
        public Array m_trainQueue;

        public QueueClass()
        {
            this.m_trainQueue = new Array();
        }
        public virtual void init(HashObject sd)
        {
            seed = sd;
            SynDataWithSeed();
        }
        /// <summary>
        /// All slot hashes of a city's queue, including finished ones.
        /// </summary>
        public virtual Array slots(int cityId)
        {
            return _Global.GetObjectValues(this.seed["fortify_queue"][RuntimeServices.op_Addition("c", (object) cityId)]);
        }
        public virtual Array GetTraiQueue()
        {
            return this.m_trainQueue;
        }
        /// <summary>
        /// Converts a slot into a TrainInfo. needed is eta minus ticker, and timeRemaining may be
        /// negative for a finished slot. For example, eta 1000, ticker 400 and now 700 give needed
        /// 600 and remaining 300.
        /// </summary>
        public virtual Walls.TrainInfo ParseQueue(HashObject slot, int cityId)
        {
            Datas datas = Datas.instance();
            Walls.TrainInfo trainInfo = new Walls.TrainInfo();
            trainInfo.id = _Global.INT32(slot["id"]);
            trainInfo.itemType = _Global.INT32(slot["type"]);
            trainInfo.itemName = Datas.getArString(RuntimeServices.op_Addition(RuntimeServices.op_Addition("fortName.", "f"), (object) trainInfo.itemType));
			trainInfo.quant = _Global.INT32(slot["quant"]);
            trainInfo.cityId = cityId;
            trainInfo.endTime = (long) _Global.parseTime(slot["eta"]);
            trainInfo.startTime = (long) _Global.parseTime(slot["ticker"]);
			trainInfo.canCancel = (_Global.INT32(slot["canCancel"]) == 1);
            trainInfo.needed = trainInfo.endTime - trainInfo.startTime;
            trainInfo.timeRemaining = trainInfo.endTime - GameMain.unixtime();
            trainInfo.owned = Walls.instance().getUnitCountForType(trainInfo.itemType);
            trainInfo.classType = QueueType.WallTrainingQueue;
            return trainInfo;
        }
        /// <summary>
        /// Returns null when no slot has a future eta. Otherwise it returns the active slot
        /// followed by the other unfinished slots, sorted by ascending eta with a pairwise exchange
        /// sort. Slots already past their eta are left out.
        /// </summary>
        public virtual Array queuedSlotsSorted(int cityId)
        {
            HashObject currentSlot = this.current(cityId);
            if (RuntimeServices.EqualityOperator((object) currentSlot, (object) null))
                return (Array) null;
            Array newslots = new Array();
            Array slots = this.slots(cityId);
            HashObject slot = null;
            for (int i = 0; i < slots.length; i ++)
            {
                slot = (HashObject) RuntimeServices.Coerce(slots[i], typeof (HashObject));
                if (_Global.INT32(slot["id"]) != _Global.INT32(currentSlot["id"]) && _Global.parseTime(slot["eta"]) > GameMain.unixtime())
                    newslots.Add(slot);
            }
            object temp;
            temp = (object) null;
            for (int i = 0; i < newslots.length; i ++)
            {
                for (int j = i + 1; j < newslots.length; j ++)
                {
                    if (_Global.parseTime((newslots[j] as HashObject)["eta"]) < _Global.parseTime((newslots[i] as HashObject)["eta"]))
                    {
                        temp = newslots[i];
                        newslots[i] = newslots[j];
                        newslots[j] = temp;
                    }
                }
            }
            newslots.Unshift(currentSlot);
            return newslots;
        }
        /// <summary>
        /// Picks the slot with the earliest eta still in the future as the active job. If that
        /// job's start is still in the future, the seed is rewritten so it starts now with the same
        /// duration. For example, ticker 1200 and eta 1500 at now 1000 become ticker 1000 and eta
        /// 1300. Callers such as SynDataWithSeed can therefore change the seed.
        /// </summary>
        public virtual HashObject current(int cityId)
        {
            QueueClass self = this;
            double min = double.PositiveInfinity;
            HashObject newest = null;
            Array slots = this.slots(cityId);
            HashObject slot = null;
            double time;
            time = default(double);
            long now = GameMain.unixtime();
            for (int i = 0; i < slots.length; i ++)
            {
                slot = (HashObject) RuntimeServices.Coerce(slots[i], typeof (HashObject));
                time = _Global.parseTime(slot["eta"]);
                if (time < min && time > now)
                {
                    min = time;
                    newest = slot;
                }
            }
            if ((object) newest != null)
            {
                if (_Global.parseTime(newest["ticker"]) > now)
                {
                    Hash props = new Hash();
                    props.Add("eta",_Global.parseTime(newest["eta"]) - _Global.parseTime(newest["ticker"]) + now);
                    props.Add("ticker",now);
                    Hashtable updateProps = props;
                    self.updateSlotWithCityID(_Global.INT32(newest["id"]), updateProps, cityId);
                }
                return newest;
            }
            else 
                return null;
        }
        /// <summary>
        /// A slot whose eta has passed is free. The first one found in the current city is
        /// returned, or null when every slot is busy.
        /// </summary>
        public virtual HashObject nextEmpty()
        {
            int cityId = GameMain.instance().getCurCityId();
            Array slots = this.slots(cityId);
            long now = GameMain.unixtime();
            IEnumerator enumerator = UnityRuntimeServices.GetEnumerator((object) slots);
            while (enumerator.MoveNext()) {
                object slot = enumerator.Current;
                if (_Global.parseTime((slot as HashObject)["eta"]) <= now)
                    return (HashObject) RuntimeServices.Coerce(slot, typeof (HashObject));
            }
            return null;
        }
        /// <summary>
        /// Cancels slotId in the current city. Normally the time removed is the slot's full
        /// duration. If it heads m_trainQueue, only the time still left is removed. Reading
        /// m_trainQueue[0] requires at least one entry.
        /// </summary>
        public virtual void stopSlotId(int slotId)
        {
            int cityId = GameMain.instance().getCurCityId();
            // finishTime is the cancelled slot's eta. It also marks which slots were queued behind
            // it.
            long finishTime = (long) _Global.parseTime(this.seed["fortify_queue"][RuntimeServices.op_Addition("c", (object) cityId)][RuntimeServices.op_Addition("f", (object) slotId)]["eta"]);
            long timeReduction = (long) (finishTime - _Global.parseTime(this.seed["fortify_queue"][RuntimeServices.op_Addition("c", (object) cityId)][RuntimeServices.op_Addition("f", (object) slotId)]["ticker"]));
            if(slotId == (m_trainQueue[0] as TrainInfo).id)
                timeReduction = finishTime - GameMain.unixtime();
            Array queue = _Global.GetObjectKeys(this.seed["fortify_queue"][RuntimeServices.op_Addition("c", (object) cityId)]);
            for (int i = 0; i < queue.length; i ++)
            {
                HashObject slot = this.seed["fortify_queue"][RuntimeServices.op_Addition("c", (object) cityId)][(string) RuntimeServices.Coerce(queue[i], typeof (string))];
                // Slots starting at or after the cancelled slot's finish move earlier. For
                // example, with 500 removed, ticker 2000 and eta 2600 become 1500 and 2100.
                if (_Global.parseTime(slot["ticker"]) >= finishTime)
                {
                    slot["ticker"].Value = (object) (_Global.parseTime(slot["ticker"]) - timeReduction);
                    slot["eta"].Value = (object) (_Global.parseTime(slot["eta"]) - timeReduction);
                }
            }
            // Setting eta to now makes nextEmpty treat the slot as free.
            this.seed["fortify_queue"][RuntimeServices.op_Addition("c", (object) cityId)][RuntimeServices.op_Addition("f", (object) slotId)]["eta"].Value = (object) GameMain.unixtime();
            for (int i = 0; i < this.m_trainQueue.length; i ++)
                if ((this.m_trainQueue[i] as TrainInfo).id == slotId)
                {
                    (this.m_trainQueue[i] as TrainInfo).endTime = GameMain.unixtime() - 10;
                    (this.m_trainQueue[i] as TrainInfo).timeRemaining = 0;
                    ((CollectionBase) this.m_trainQueue).RemoveAt(i);
                    // Resync and progress refresh happen only when jobs remain. The general UI
                    // refresh happens in every case.
                    if (m_trainQueue.length > 0)
                    {
                        this.SynDataWithSeed();
                        MenuMgr.instance.UpdateTrainProgress();
                    }
                    MenuMgr.instance.UpdateData();
                    break;
                }
        }
        /// <summary>
        /// Writes slot fields for the current city.
        /// </summary>
        public virtual void updateSlot(int slotId, Hashtable slotData)
        {
            QueueClass self = this;
            int cityId = GameMain.instance().getCurCityId();
            self.updateSlotWithCityID(slotId, slotData, cityId);
        }
        /// <summary>
        /// Replaces each key given in slotData with a new HashObject holding its value. Keys not in
        /// slotData keep their old values.
        /// </summary>
        private void updateSlotWithCityID(int slotId, Hashtable slotData, int cityID)
        {
            Array keys = _Global.GetObjectKeys(slotData);
            object key;
            IEnumerator enumerator = UnityRuntimeServices.GetEnumerator((object) keys);
            while (enumerator.MoveNext()) {
                key = enumerator.Current;
                this.seed["fortify_queue"][RuntimeServices.op_Addition("c", (object) cityID)][RuntimeServices.op_Addition("f", (object) slotId)][(string) RuntimeServices.Coerce(key, typeof (string))] = new HashObject(slotData[key]);
            }
        }
        /// <summary>
        /// Moves every slot of cityId earlier by reduceTime, along with every in-memory TrainInfo,
        /// so seed and list stay consistent. timeRemaining is recomputed on the next UpdateData.
        /// </summary>
        public virtual void SpeedUp(int slotId, long reduceTime, int cityId)
        {
            Array queue = _Global.GetObjectKeys(this.seed["fortify_queue"][RuntimeServices.op_Addition("c", (object) cityId)]);
            for (int i = 0; i < queue.length; i ++)
            {
                HashObject slot = this.seed["fortify_queue"][RuntimeServices.op_Addition("c", (object) cityId)][(string) RuntimeServices.Coerce(queue[i], typeof (string))];
                slot["ticker"].Value = (object) (_Global.parseTime(slot["ticker"]) - reduceTime);
                slot["eta"].Value = (object) (_Global.parseTime(slot["eta"]) - reduceTime);
            }
            Array traiNqueue = GetTraiQueue();
            for (int i = 0; i < traiNqueue.length; i ++)
            {
                 (traiNqueue[i] as Walls.TrainInfo).startTime = (traiNqueue[i] as Walls.TrainInfo).startTime - reduceTime;
                 (traiNqueue[i] as Walls.TrainInfo).endTime = (traiNqueue[i] as Walls.TrainInfo).endTime - reduceTime;
            }
        }
        /// <summary>
        /// slotId is appended directly after "f" to form the slot key in the current city.
        /// </summary>
        public virtual HashObject getSlot(string slotId)
        {
            return this.seed["fortify_queue"][RuntimeServices.op_Addition("c", (object) GameMain.instance().getCurCityId())][RuntimeServices.op_Addition("f", slotId)];
        }
        /// <summary>
        /// Recomputes each entry's remaining time and removes expired ones. The index does not
        /// advance after RemoveAt because the next entry shifts into place. Each removal triggers a
        /// quest check and a seed update. The resync, notification and sound happen once per call.
        /// </summary>
        public virtual void UpdateData()
        {
            int index = 0;
            bool UpdateTrainProgress = false;
            while (index < this.m_trainQueue.length)
            {
                (this.m_trainQueue[index] as TrainInfo).timeRemaining = (this.m_trainQueue[index] as TrainInfo).endTime - GameMain.unixtime();
                if ((this.m_trainQueue[index] as TrainInfo).timeRemaining <= 0)
                {
                    (this.m_trainQueue[index] as TrainInfo).timeRemaining = 0;
                    UpdateSeed.instance().followCheckQuest(2);
                    GameMain.instance().seedUpdateAfterQueue(false);
                    ((CollectionBase) this.m_trainQueue).RemoveAt(index);
                    UpdateTrainProgress = true;
                }
                else
                    index ++;
            }
            if(UpdateTrainProgress && m_trainQueue.length > 0)
            {
                this.SynDataWithSeed();
                MenuMgr.instance.UpdateTrainProgress();
            }
            if(UpdateTrainProgress)
            {
                MenuMgr.getInstance().sendNotification(Constant.Notice.TRAIN_COMPLETED, null);
                MenuMgr.instance.UpdateData();
                SoundMgr.instance().PlayEffect("end_construction", false);
            }
        }
        /// <summary>
        /// Rebuilds m_trainQueue from the seed for the current city. The list stays empty when no
        /// slot has a future eta.
        /// </summary>
        public virtual void SynDataWithSeed()
        {
            ((CollectionBase) this.m_trainQueue).Clear();

            int cityId = GameMain.instance().getCurCityId();
            Array queuedSlotsSortedByStartTime = this.queuedSlotsSorted(cityId);
            if(queuedSlotsSortedByStartTime == null || queuedSlotsSortedByStartTime.length <= 0)
                return;
            TrainInfo trainInfo = null;
            for(int i=0; i<queuedSlotsSortedByStartTime.length; i++)
            {
                trainInfo = ParseQueue((HashObject) RuntimeServices.Coerce(queuedSlotsSortedByStartTime[i], typeof (HashObject)), cityId);
                m_trainQueue.Push(trainInfo);
            }
        }
        /// <summary>
        /// Parses the active job for any city without touching m_trainQueue. Returns null when no
        /// slot has a future eta.
        /// </summary>
        public virtual TrainInfo FirstByCityId(int cityId)
        {
            object slots;
            slots = current(cityId);
            if (RuntimeServices.ToBool(slots))
            {
                return ParseQueue((HashObject) RuntimeServices.Coerce(slots, typeof (HashObject)), cityId);
            }
            else
            {
                Array slotsByStartTime = queuedSlotsSorted(cityId);
                if(slotsByStartTime != null && slotsByStartTime.length > 0)
                {
                    return ParseQueue((HashObject) RuntimeServices.Coerce(slotsByStartTime[0], typeof (HashObject)), cityId);
                }
                else
                {
                    return null;
                }
            }
        }
        /// <summary>
        /// Head of m_trainQueue from the last sync, or null when the list is empty.
        /// </summary>
        public virtual TrainInfo First()
        {
            if(m_trainQueue.length <= 0)
            {
                return null;
            }
            return m_trainQueue[0] as TrainInfo;
        }
    }
}
