/*
 * Reads and edits the building entries in the shared seed hash, and sends build, upgrade,
 * instant-build, delete, cancel and destruct requests to the server through UnityNet. init must
 * run first: it stores the seed and loads the localized labels that the requirement builders
 * print. buildingInfo gathers a slot's type, level, queue state, texts, build time and requirement
 * list (built by getBuildReqs from six helpers) into a BuildingInfo, which the menus opened here
 * receive. The action methods capture the city, slot and levels in closures, so the success
 * handlers can update the seed, the building queue, resources and items locally once the server
 * replies.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

/// <summary>
/// Singleton that reaches every building entry through
/// seed["buildings"]["city&lt;id&gt;"]["pos&lt;slot&gt;"]. Each entry is a HashObject keyed by
/// _Global.ap plus an index: index 0 is the type id, index 1 the level, index 2 the position and
/// index 3 the id that the server requests and getBuildingObjById match on.
/// </summary>
[Serializable]
public class Building : object
{
    /// <summary>
    /// One row of the choice list that emptySlotInfo builds for a slot: a candidate building type
    /// and whether its level-1 checks passed.
    /// </summary>
    [Serializable]
    public class EmptySlotInfo : object
    {
        /// <summary>
        /// Type id copied from allBuildingTypeIds.
        /// </summary>
        public int buildingTypeId;

        /// <summary>
        /// False when any element of the fourth entry returned by Utility.checkreq for level 1
        /// equals 0.
        /// </summary>
        public bool valid;
    }

    /// <summary>
    /// Display model for one slot, filled by Building.buildingInfo and handed to the building
    /// menus. The fields describe the slot's current state plus the cost and requirements of its
    /// next level.
    /// </summary>
    [Serializable]
    public class BuildingInfo : object
    {
        public int typeId;

        /// <summary>
        /// Zero when the slot has no seed entry, i.e. the info describes a building that does not
        /// exist yet.
        /// </summary>
        public int curLevel;

        /// <summary>
        /// Derived from curLevel in buildingInfo and at least 1.
        /// </summary>
        public int buildingRank;

        /// <summary>
        /// Build time in seconds for curLevel + 1, already reduced by the bonuses in
        /// getBuildTimeForLevel.
        /// </summary>
        public int buildtime;

        /// <summary>
        /// Cleared by buildingInfo for the palace, wall, generals quarters, rally spot, watch tower
        /// and museum.
        /// </summary>
        public bool canbeDestoryed;

        public bool canBeCanceBuild;

        public bool isTopLevel;

        /// <summary>
        /// Holds a boxed bool; buildingInfo sets it to true when the queued job for this slot
        /// targets a level below curLevel.
        /// </summary>
        public object isDestorying;

        public int cityId;

        public string buildName;

        public int slotId;

        public string buildingTexturePath;

        public string description;

        public string nextLevel_description;

        public string curLevel_description;

        /// <summary>
        /// The building-queue element for this slot when the first queued job in the city is on
        /// this slot; otherwise left null.
        /// </summary>
        public object queueStatus;

        /// <summary>
        /// The city's first queued job when it belongs to another slot (null when the queue is
        /// empty).
        /// </summary>
        public object otherQueueStatus;

        /// <summary>
        /// Requirement objects in the order getBuildReqs produces: player level, buildings, techs,
        /// resources, population, items.
        /// </summary>
        public UnityScript.Lang.Array requirements;

        /// <summary>
        /// Only meaningful after syncReq has run over requirements.
        /// </summary>
        public bool req_ok;

        /// <summary>
        /// True when the city queue has a first element that is not on this slot.
        /// </summary>
        public bool isOtherUpgrade;

        public ICallable callBack;

        /// <summary>
        /// Defaults mark a building as destroyable and cancelable, with an empty requirement list,
        /// until buildingInfo narrows them.
        /// </summary>
        public BuildingInfo()
        {
            this.requirements = new UnityScript.Lang.Array();
            this.canbeDestoryed = true;
            this.isDestorying = false;
            this.canBeCanceBuild = true;
        }

        /// <summary>
        /// Sets req_ok to false as soon as one requirement is not met, and leaves it true when the
        /// list is null or empty.
        /// </summary>
        public virtual void syncReq()
        {
            bool flag = true;
            this.req_ok = true;
            if (this.requirements != null)
            {
                int i = 0;
                while (i < this.requirements.length)
                {
                    Requirement requirement = this.requirements[i] as Requirement;
                    // ok is compared both with the bool true and with the string "true", so a
                    // requirement whose ok holds either value counts as met. The element is read
                    // with as, so a non-Requirement entry would make requirement null here.
                    if (requirement.ok != flag && !(RuntimeServices.EqualityOperator(requirement.ok, "true")))
                    {
                        this.req_ok = false;
                        break;
                    }
                    else
                        i++;
                }
            }
        }
    }

    /// <summary>
    /// Localized "level" label set by init and prefixed to level numbers in requirement rows, e.g.
    /// LV + " " + 5.
    /// </summary>
    private string LV;

    /// <summary>
    /// Localized row title for the player-level requirement.
    /// </summary>
    private string YourLv;

    /// <summary>
    /// Localized row title for the idle-population requirement.
    /// </summary>
    private string Population;

    /// <summary>
    /// The game seed given to init; all building, city and stats lookups in the instance methods go
    /// through it, so init must precede them.
    /// </summary>
    private HashObject seed;

    /// <summary>
    /// Shared instance; cleared by resetSingleton when the game restarts.
    /// </summary>
    [NonSerialized]
    private static Building singleton;

    /// <summary>
    /// The twenty building types in a fixed order. emptySlotInfo picks index ranges from it by
    /// slot: index 0 for slot 1, indices 1 to 4 for slots 100 and up, and index 5 onward for slots
    /// 2 to 99.
    /// </summary>
    [NonSerialized]
    private static UnityScript.Lang.Array allBuildingTypeIds;

    /// <summary>
    /// Types a city may hold more than once; validBuilding accepts them without counting.
    /// </summary>
    [NonSerialized]
    private static UnityScript.Lang.Array nonUniqueBuildingIds;

    /// <summary>
    /// One ordered list of type ids per city order, indexed by city order minus 1; read by
    /// getCreatBuildingList for slots 99 and below.
    /// </summary>
    [NonSerialized]
    protected static UnityScript.Lang.Array cityBuildListOrder;

    /// <summary>
    /// Ordered type ids offered for slots above 99 in getCreatBuildingList.
    /// </summary>
    [NonSerialized]
    protected static UnityScript.Lang.Array fieldBuildListOrder;

    public Building()
    {
    }

    /// <summary>
    /// Creates the instance lazily and registers resetSingleton with GameMain at that time, so a
    /// restart drops the instance and the next call builds a fresh one that must be given init
    /// again.
    /// </summary>
    public static Building instance()
    {
        if (RuntimeServices.EqualityOperator(Building.singleton, null))
        {
            Building.singleton = new Building();
            GameMain.instance().resgisterRestartFunc(new CompilerGenerated.ObjectFunc(Building.resetSingleton));
        }

        return Building.singleton;
    }

    /// <summary>
    /// Stores the seed and caches the three localized labels used by the requirement builders;
    /// until this runs, seed is null and any seed lookup here fails.
    /// </summary>
    public virtual void init(HashObject sd)
    {
        this.seed = sd;
        this.Population = Datas.getArString("Common.Population");
        this.LV = Datas.getArString("Common.Lv");
        this.YourLv = Datas.getArString("Common.YourLevel");
    }

    /// <summary>
    /// A slot counts as empty when the current city's seed has no "pos&lt;slot&gt;" entry. A queued
    /// new building already has a level-0 entry written by onBuildSuccess, so its slot is not
    /// empty.
    /// </summary>
    public virtual bool isEmptySlot(int slotId)
    {
        return RuntimeServices.EqualityOperator(this.seed["buildings"][RuntimeServices.op_Addition("city", GameMain.instance().getCurCityId()).ToString()][RuntimeServices.op_Addition("pos", slotId).ToString()], null);
    }

    /// <summary>
    /// Lists every type that could be placed in an empty slot of the current city, each with a flag
    /// saying whether its level-1 checks pass. Types already present in the city are left out
    /// unless they are non-unique, as decided by validBuilding.
    /// </summary>
    public virtual UnityScript.Lang.Array emptySlotInfo(int slotId)
    {
        Building building = this;
        UnityScript.Lang.Array array = new UnityScript.Lang.Array();
        int num = default(int);
        int length = default(int);
        // Slot ranges choose the slice [num, length) of allBuildingTypeIds. Example: slot 100
        // gives indices 1 to 4 (farm, sawmill, quarry, mine); slot 1 gives index 0 only (wall).
        if (slotId >= 2 && slotId <= 99)
        {
            num = 5;
            length = Building.allBuildingTypeIds.length;
        }
        else if (slotId >= 100)
        {
            num = 1;
            length = 5;
        }
        else if (slotId == 1)
        {
            num = 0;
            length = 1;
        }

        int num2 = 0;
        UnityScript.Lang.Array array2 = null;
        EmptySlotInfo emptySlotInfo = null;
        UnityScript.Lang.Array array3 = null;
        bool flag2 = true;
        int num3 = default(int);
        Utility utility = Utility.instance();
        for (int num4 = num; num4 < length; num4++)
        {
            num2 = RuntimeServices.UnboxInt32(Building.allBuildingTypeIds[num4]);
            if (!building.validBuilding(num2))
                continue;

            emptySlotInfo = new EmptySlotInfo();
            // Index 3 of the checkreq result is treated as an array of per-check results; the
            // first element equal to 0 makes the type invalid.
            array2 = utility.checkreq("b", num2, 1);
            object obj = array2[3];
            if (!(obj is UnityScript.Lang.Array))
                obj = RuntimeServices.Coerce(obj, typeof(UnityScript.Lang.Array));

            array3 = (UnityScript.Lang.Array)obj;
            flag2 = true;
            for (num3 = 0; num3 < array3.length; num3++)
            {
                if (RuntimeServices.EqualityOperator(array3[num3], 0))
                {
                    flag2 = false;
                    break;
                }
            }

            if (!flag2)
                emptySlotInfo.valid = false;
            else
                emptySlotInfo.valid = true;

            emptySlotInfo.buildingTypeId = num2;
            array.Add(emptySlotInfo);
        }

        return array;
    }

    /// <summary>
    /// Returns true for the types in nonUniqueBuildingIds; for any other type, true only when the
    /// current city has no built copy (level above 0) of that type.
    /// </summary>
    private bool validBuilding(int buildingTypeId)
    {
        for (int num = Building.nonUniqueBuildingIds.length - 1; num >= 0; num--)
        {
            if (RuntimeServices.EqualityOperator(Building.nonUniqueBuildingIds[num], buildingTypeId))
            {
                return true;
            }
        }

        int countForType = this.getCountForType(buildingTypeId, GameMain.instance().getCurCityId());
        return countForType == 0;
    }

    /// <summary>
    /// Builds the display model for a slot in the current city. With no seed entry (as for slot -1
    /// in getCreatBuildingList) the model describes newBuildingTypeId at level 0; otherwise type
    /// and level come from the stored entry and newBuildingTypeId is used only for the top-level
    /// check.
    /// </summary>
    public virtual BuildingInfo buildingInfo(int slotId, int newBuildingTypeId)
    {
        GameMain instance = GameMain.instance();
        Utility utility = Utility.instance();
        int curCityId = GameMain.instance().getCurCityId();
        BuildingInfo buildingInfo = new BuildingInfo();
        HashObject hashObject = this.seed["buildings"][RuntimeServices.op_Addition("city", curCityId).ToString()][RuntimeServices.op_Addition("pos", slotId).ToString()];
        buildingInfo.typeId = ((hashObject == null) ? newBuildingTypeId : _Global.INT32(hashObject[RuntimeServices.op_Addition(_Global.ap, 0)]));
        buildingInfo.curLevel = ((hashObject == null) ? 0 : _Global.INT32(hashObject[RuntimeServices.op_Addition(_Global.ap, 1)]));
        // curLevel / 3 is integer division before the Ceil, so the rank steps down to that
        // quotient with a floor of 1. Example: level 7 gives 7 / 3 = 2, rank 2; levels 0 to 2 give
        // 0 and become rank 1.
        buildingInfo.buildingRank = (int)Mathf.Max(Mathf.Ceil((float)(buildingInfo.curLevel / 3)), (float)1);
        buildingInfo.slotId = slotId;
        // A level-0 building has no art for level 0, so the level-1 icon is used.
        if (buildingInfo.curLevel == 0)
            buildingInfo.buildingTexturePath = GDS_Building.instance().getBuildingIconName(buildingInfo.typeId, 1);
        else
            buildingInfo.buildingTexturePath = GDS_Building.instance().getBuildingIconName(buildingInfo.typeId, buildingInfo.curLevel);

        buildingInfo.isTopLevel = buildingInfo.curLevel == GDS_Building.instance().getBuildingTopLevel(newBuildingTypeId);
        buildingInfo.cityId = curCityId;
        Datas instance2 = Datas.instance();
        buildingInfo.buildName = Datas.getArString(RuntimeServices.op_Addition(RuntimeServices.op_Addition("buildingName.", "b"), buildingInfo.typeId).ToString());
        buildingInfo.description = Datas.getArString(RuntimeServices.op_Addition(RuntimeServices.op_Addition("buildingDesc.", "b"), buildingInfo.typeId).ToString());
        // Level texts are keyed by level minus one: a level-3 building shows
        // "buildingLevelDesc.<type>_2", which is the same key getNextLevelDescription uses for the
        // next level of a level-2 building. A level-0 building shows the short description
        // instead.
        if (buildingInfo.curLevel == 0)
            buildingInfo.curLevel_description = Datas.getArString(RuntimeServices.op_Addition("buildingDescShort.b", buildingInfo.typeId).ToString());
        else
            buildingInfo.curLevel_description = Datas.getArString(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("buildingLevelDesc.", buildingInfo.typeId), "_"), buildingInfo.curLevel - 1).ToString());

        // Only the first queued job of the city is looked at; it decides whether this slot is busy
        // or another slot is upgrading.
        BuildingQueueMgr.QueueElement queueElement = BuildingQueueMgr.instance().first(curCityId);
        buildingInfo.isOtherUpgrade = !RuntimeServices.EqualityOperator(queueElement, null);
        if (queueElement != null && queueElement.slotId == slotId)
        {
            buildingInfo.queueStatus = queueElement;
            buildingInfo.isOtherUpgrade = false;
            // A queued job whose level is below the current level is a downgrade, so the slot is
            // marked as being destroyed.
            buildingInfo.isDestorying = ((queueElement.level < buildingInfo.curLevel) ? true : false);
        }
        else
            buildingInfo.otherQueueStatus = queueElement;

        int num = buildingInfo.typeId;
        if (num == Constant.Building.PALACE || num == Constant.Building.WALL || num == Constant.Building.GENERALS_QUARTERS || num == Constant.Building.RALLY_SPOT || num == Constant.Building.WATCH_TOWER || num == Constant.Building.MUSEUM)
            buildingInfo.canbeDestoryed = false;

        // Cost, time and requirements always describe curLevel + 1; for a new building that is
        // level 1.
        int num2 = buildingInfo.curLevel + 1;
        if (buildingInfo.isTopLevel)
            buildingInfo.nextLevel_description = Datas.getArString("BuildingModal.TopLevel");
        else
            buildingInfo.nextLevel_description = this.getNextLevelDescription(buildingInfo.typeId, buildingInfo.curLevel);

        buildingInfo.buildtime = this.getBuildTimeForLevel(buildingInfo.typeId, num2);
        buildingInfo.requirements = this.getBuildReqs(buildingInfo.typeId, num2);
        // Must follow the assignment of requirements, since syncReq reads that list to set req_ok.
        buildingInfo.syncReq();
        return buildingInfo;
    }

    /// <summary>
    /// Gem price to finish a level at once: the bonus-reduced build time of that level, priced by
    /// SpeedUp.
    /// </summary>
    public virtual int getInstantBuildGem(int buildingTypeId, int level)
    {
        int buildTimeForLevel = this.getBuildTimeForLevel(buildingTypeId, level);
        return SpeedUp.instance().getTotalGemCost(buildTimeForLevel);
    }

    /// <summary>
    /// Asks the server to build the next level at once for gems. Returns false without sending
    /// anything when Payment.CheckGems rejects the price; otherwise sends the request and returns
    /// true, and onInstantBuildSuccess or onInstantBuildError handles the reply.
    /// </summary>
    public virtual bool instantBuild(int buildingTypeId, int currentLevel, int cityPos, float resourceToGems)
    {
        int targetLevel = currentLevel + 1;
        int buildTimeForLevel = this.getBuildTimeForLevel(buildingTypeId, targetLevel);
        int num = 0;
        // The seed's buyUpgradRateBuilding value, when present, scales the gem price; 0 when
        // absent, though that value is then not used.
        float num2 = this.seed["buyUpgradRateBuilding"] != null ? _Global.FLOAT(this.seed["buyUpgradRateBuilding"].Value) : 0f;
        // Rate times gem cost, rounded up, with the rate cut to four decimals. Example: cost 33
        // and rate 0.75 give 7500 * 33 = 247500, plus 9999 is 257499, divided by 10000 is 25,
        // which is 24.75 rounded up.
        int num3 = _Global.INT32(SpeedUp.instance().getTotalGemCost(buildTimeForLevel) * _Global.INT32(num2 * 10000) + 9999) / 10000;
        if (this.seed["buyUpgradRateBuilding"] != null)
        {
            // Adds the gem value of the missing resources, also scaled by the rate and rounded up.
            // Example: 25 + ceil(10 * 0.75) = 25 + 8 = 33.
            num = (int)(num3 + Mathf.Ceil(resourceToGems * num2));
        }
        else
        {
            // Without a rate in the seed, the full time price plus the resource gems is charged,
            // truncated to an int.
            num = (int)(SpeedUp.instance().getTotalGemCost(buildTimeForLevel) + resourceToGems);
        }

        string itemListString = SpeedUp.instance().getItemListString(buildTimeForLevel);
        int curCityId = GameMain.instance().getCurCityId();
        if (!Payment.instance().CheckGems(num))
            return false;

        // The closure keeps the levels, slot, city and final gem price, so the success handler
        // charges exactly what was sent even if the current city changes before the reply.
        ICallable onSuccess = new CompilerGenerated.HashObjectHandler((HashObject result) => this.onInstantBuildSuccess(result, buildingTypeId, currentLevel, targetLevel, cityPos, curCityId, num));
        ICallable onError = new CompilerGenerated.ErrorHandler(this.onInstantBuildError);
        // Request fields are positional: city, gems, speed-up item list, target level, slot, type,
        // then the existing building id.
        UnityScript.Lang.Array array = new UnityScript.Lang.Array();
        array.Add(curCityId);
        array.Add(num);
        array.Add(itemListString);
        array.Add(targetLevel);
        array.Add(cityPos);
        array.Add(buildingTypeId);
        // An existing building's id is sent only for upgrades; a level-1 build has no seed entry
        // to read it from.
        if (targetLevel > 1)
        {
            array.Add(this.seed["buildings"][RuntimeServices.op_Addition("city", curCityId).ToString()][RuntimeServices.op_Addition("pos", cityPos).ToString()][RuntimeServices.op_Addition(_Global.ap, 3)].Value);
        }

        UnityNet.reqInstantBuild(array, onSuccess, onError);
        return true;
    }

    /// <summary>
    /// Starts a timed build or upgrade when the city's build queue has room, or at once when the
    /// target level takes no time. The request is sent only if every requirement from
    /// Utility.checkreq is met. The return value is false on every path, so callers learn of a sent
    /// request only through onBuildSuccess; no error handler is passed.
    /// </summary>
    public virtual bool buildAction(int buildingTypeId, int currentLevel, int cityPos)
    {
        int targetLevel = currentLevel + 1;
        int curCityId = GameMain.instance().getCurCityId();
        if (!BuildingQueueMgr.instance().full(curCityId) || this.getBuildTimeForLevel(buildingTypeId, targetLevel) <= 0)
        {
            UnityScript.Lang.Array array = Utility.instance().checkreq("b", buildingTypeId, targetLevel);

            System.Collections.IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(array);
            // Each entry is coerced to Requirement; the first unmet one returns before any request
            // is made.
            while (enumerator.MoveNext())
            {
                object obj = enumerator.Current;
                if (!(obj is Requirement))
                {
                    obj = RuntimeServices.Coerce(obj, typeof(Requirement));
                }

                Requirement requirement = (Requirement)obj;
                if (!requirement.ok)
                    return false;
            }

            ICallable onSuccess = new CompilerGenerated.HashObjectHandler((HashObject result) => this.onBuildSuccess(result, buildingTypeId, currentLevel, targetLevel, cityPos, curCityId));
            // Fields are positional: city, slot, target level, type, and for upgrades the existing
            // building id.
            UnityScript.Lang.Array array2 = new UnityScript.Lang.Array();
            array2.Add(curCityId);
            array2.Add(cityPos);
            array2.Add(targetLevel);
            array2.Add(buildingTypeId);
            if (targetLevel > 1)
            {
                array2.Add(this.seed["buildings"][RuntimeServices.op_Addition("city", curCityId).ToString()][RuntimeServices.op_Addition("pos", cityPos).ToString()][RuntimeServices.op_Addition(_Global.ap, 3)].Value);
            }

            UnityNet.reqBuild(array2, onSuccess, null);
            return false;
        }

        return false;
    }

    /// <summary>
    /// Requests a one-level downgrade of the building at cityPos in the current city. The request
    /// carries currentLevel - 1 as the target and, when the current level is above 0, the building
    /// id from the seed; onDeleteSuccess queues the timed job.
    /// </summary>
    public virtual void deleteAction(int buildingTypeId, int currentLevel, int cityPos)
    {
        int num = GameMain.instance().getCurCityId();
        ICallable onSuccess = new CompilerGenerated.HashObjectHandler((HashObject result) => this.onDeleteSuccess(result, buildingTypeId, currentLevel, cityPos, num));
        UnityScript.Lang.Array array = new UnityScript.Lang.Array();
        array.Add(num);
        array.Add(cityPos);
        array.Add(currentLevel - 1);
        array.Add(buildingTypeId);
        if (currentLevel > 0)
        {
            array.Add(_Global.INT32(this.seed["buildings"][RuntimeServices.op_Addition("city", num).ToString()][RuntimeServices.op_Addition("pos", cityPos).ToString()][RuntimeServices.op_Addition(_Global.ap, 3)]));
        }

        UnityNet.reqDelete(array, onSuccess, null);
    }

    /// <summary>
    /// Removes from inventory the items that the building data lists for reaching targetLevel. Null
    /// entries and counts of 0 or less are skipped.
    /// </summary>
    public virtual void subtractBuildingLevleUpItem(int btypeId, int targetLevel)
    {
        UnityScript.Lang.Array buildNeedItems = GDS_Building.instance().getBuildNeedItems(btypeId, targetLevel);
        HashObject hashObject = null;
        for (int i = 0; i < buildNeedItems.length; i++)
        {
            hashObject = (buildNeedItems[i] as HashObject);
            if (RuntimeServices.EqualityOperator(hashObject, null))
                continue;

            int num = _Global.INT32(hashObject["itemId"]);
            int num2 = _Global.INT32(hashObject["num"]);
            if (num2 > 0)
            {
                MyItems.instance().subtractItem(num, num2);
            }
        }
    }

    /// <summary>
    /// Inverse of subtractBuildingLevleUpItem: adds back the same item counts for targetLevel,
    /// skipping the same entries.
    /// </summary>
    public virtual void refundBuildingLevleUpItem(int btypeId, int targetLevel)
    {
        UnityScript.Lang.Array buildNeedItems = GDS_Building.instance().getBuildNeedItems(btypeId, targetLevel);
        HashObject hashObject = null;
        for (int i = 0; i < buildNeedItems.length; i++)
        {
            hashObject = (buildNeedItems[i] as HashObject);
            if (RuntimeServices.EqualityOperator(hashObject, null))
                continue;

            int num = _Global.INT32(hashObject["itemId"]);
            int num2 = _Global.INT32(hashObject["num"]);
            if (num2 > 0)
            {
                MyItems.instance().AddItem(num, num2);
            }
        }
    }

    /// <summary>
    /// Asks the server to cancel the construction on buildingSlotId in the current city. The
    /// building id is read from the seed before the request, so the slot must still have an entry;
    /// onCancelSuccess applies the local refund.
    /// </summary>
    public virtual void cancelAction(int currentLevel, int buildingSlotId)
    {
        int curCityId = GameMain.instance().getCurCityId();
        ICallable onSuccess = new CompilerGenerated.ObjectHandler((object result) => this.onCancelSuccess(curCityId, buildingSlotId));
        int num = _Global.INT32(this.seed["buildings"][RuntimeServices.op_Addition("city", curCityId).ToString()][RuntimeServices.op_Addition("pos", buildingSlotId).ToString()][RuntimeServices.op_Addition(_Global.ap, 3)]);
        UnityScript.Lang.Array array = new UnityScript.Lang.Array();
        // The action tag comes first; city, slot and building id follow in that order.
        array.Add("CANCEL_CONSTRUCTION");
        array.Add(curCityId);
        array.Add(buildingSlotId);
        array.Add(num);
        UnityNet.reqCancelBuild(array, onSuccess, null);
    }

    /// <summary>
    /// Asks the server to remove the building at cityPos at once. Its field order differs from
    /// cancelAction: tag, city, building id, then slot. onDestructSuccess updates the seed when the
    /// reply arrives.
    /// </summary>
    public virtual void destructAction(int cityPos)
    {
        int curCityId = GameMain.instance().getCurCityId();
        ICallable onSuccess = new CompilerGenerated.ObjectHandler((object result) => this.onDestructSuccess(curCityId, cityPos));
        int num = _Global.INT32(this.seed["buildings"][RuntimeServices.op_Addition("city", curCityId).ToString()][RuntimeServices.op_Addition("pos", cityPos).ToString()][RuntimeServices.op_Addition(_Global.ap, 3)]);
        UnityScript.Lang.Array array = new UnityScript.Lang.Array();
        array.Add("DESTROY_BUILDING_DRAGON_STOMP_MEDAL");
        array.Add(curCityId);
        array.Add(num);
        array.Add(cityPos);
        UnityNet.reqDestruct(array, onSuccess, null);
    }

    /// <summary>
    /// Removes the building at cityPos from the seed of the given city and lowers the city's
    /// population figures to match. cityId must hold a boxed int, since it is unboxed directly.
    /// </summary>
    public virtual void BuildDestroyed(int cityPos, object cityId)
    {
        int num = RuntimeServices.UnboxInt32(cityId);
        Resource instance = Resource.instance();
        // Level and type are read before the entry is removed below; reading them afterwards would
        // fail.
        int num2 = _Global.INT32(this.seed["buildings"][RuntimeServices.op_Addition("city", num).ToString()][RuntimeServices.op_Addition("pos", cityPos).ToString()][RuntimeServices.op_Addition(_Global.ap, 1)]);
        int num3 = _Global.INT32(this.seed["buildings"][RuntimeServices.op_Addition("city", num).ToString()][RuntimeServices.op_Addition("pos", cityPos).ToString()][RuntimeServices.op_Addition(_Global.ap, 0)]);
        int num4 = (int)instance.populationCap(num);
        int num5 = (int)instance.populationCount(num);
        this.seed["buildings"][RuntimeServices.op_Addition("city", num).ToString()].Remove(RuntimeServices.op_Addition("pos", cityPos));
        int num6 = 0;
        // Types 1 to 4, the ids in fieldBuildListOrder, lower the labor figure by 10 per level
        // summed over all levels. Example: level 3 removes 10 + 20 + 30 = 60.
        if (num3 >= 1 && num3 <= 4)
        {
            for (int num7 = 1; num7 <= num2; num7++)
                num6 += num7 * 10;

            this.seed["citystats"][RuntimeServices.op_Addition("city", num).ToString()]["pop"][RuntimeServices.op_Addition(_Global.ap, 3)].Value = instance.populationLabor(num) - num6;
        }
        else if (num3 == Constant.Building.VILLA)
        {
            // A villa lowers the population cap by 100 per level summed over all levels, with a
            // floor of 50. Example: cap 1000 and level 3 give 1000 - 600 = 400.
            for (int num8 = 1; num8 <= num2; num8++)
                num6 += num8 * 100;

            num4 -= num6;
            if (num4 < 50)
            {
                num4 = 50;
            }

            // The current population is clamped only when it exceeds the new cap; the cap field is
            // always rewritten.
            if (num5 > num4)
                this.seed["citystats"][RuntimeServices.op_Addition("city", num).ToString()]["pop"][RuntimeServices.op_Addition(_Global.ap, 0)].Value = num4;

            this.seed["citystats"][RuntimeServices.op_Addition("city", num).ToString()]["pop"][RuntimeServices.op_Addition(_Global.ap, 1)].Value = num4;
        }
    }

    /// <summary>
    /// Upgrades use the same request path as new builds; buildAction's result is discarded.
    /// </summary>
    public virtual void upgradeAction(int buildingTypeId, int currentLevel, int cityPos)
    {
        this.buildAction(buildingTypeId, currentLevel, cityPos);
    }

    public virtual void speedUPAction(int cityPos)
    {
    }

    public virtual void removeCityFromView(object buildingSlotId)
    {
    }

    /// <summary>
    /// Counts only built copies (level above 0), as filtered by getAllOfType.
    /// </summary>
    public virtual int getCountForType(int buildingTypeId, int cityId)
    {
        return this.getAllOfType(buildingTypeId, cityId).length;
    }

    /// <summary>
    /// Highest level among the city's built copies of the type, or 0 when there are none.
    /// </summary>
    public virtual int getMaxLevelForType(int buildingTypeId, int cityId)
    {
        UnityScript.Lang.Array allOfType = this.getAllOfType(buildingTypeId, cityId);
        int num = 0;
        int num2 = default(int);
        for (int i = 0; i < allOfType.length; i++)
        {
            num2 = _Global.INT32((allOfType[i] as HashObject)[RuntimeServices.op_Addition(_Global.ap, 1)]);
            if (num2 > num)
            {
                num = num2;
            }
        }

        return num;
    }

    /// <summary>
    /// Highest level of the type across every city in seed["cities"], reading each city's id from
    /// index 0 of its entry; 0 when no city has one.
    /// </summary>
    public virtual int getMaxLevelForType(int buildingTypeId)
    {
        int num = 0;
        System.Collections.Hashtable table = this.seed["cities"].Table;
        System.Collections.IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(table);
        while (enumerator.MoveNext())
        {
            System.Collections.DictionaryEntry entry = (System.Collections.DictionaryEntry)enumerator.Current;
            object value = entry.Value;
            if (!(value is HashObject))
            {
                value = RuntimeServices.Coerce(value, typeof(HashObject));
            }

            HashObject hashObject = (HashObject)value;
            UnityRuntimeServices.Update(enumerator, entry);
            int num2 = _Global.INT32(hashObject[RuntimeServices.op_Addition(_Global.ap, 0)]);
            int num3 = this.getMaxLevelForType(buildingTypeId, num2);
            if (num3 > num)
            {
                num = num3;
            }
        }

        return num;
    }

    /// <summary>
    /// Sum of the levels of every built copy in the city. Example: farms at levels 3, 5 and 2 give
    /// 10; no copies give 0.
    /// </summary>
    public virtual int getLevelsSumForType(int buildingTypeId, int cityId)
    {
        UnityScript.Lang.Array allOfType = this.getAllOfType(buildingTypeId, cityId);
        ICallable levelSelector = new CompilerGenerated.LevelSelector(this.getBuildingLevel);
        int[] array = (int[])_Global.CollectArray(allOfType, levelSelector).ToBuiltin(typeof(int));
        int num = 0;
        for (int i = 0; i < array.Length; i++)
        {
            num += array[i];
        }

        return num;
    }

    /// <summary>
    /// Returns the raw seed entries of the city whose type matches and whose level is above 0.
    /// Level-0 entries, such as the placeholder onBuildSuccess writes for a queued new building,
    /// are left out.
    /// </summary>
    public virtual UnityScript.Lang.Array getAllOfType(int buildingTypeId, int cityId)
    {
        UnityScript.Lang.Array array = new UnityScript.Lang.Array();
        UnityScript.Lang.Array all = this.getAll(cityId);
        for (int i = 0; i < all.length; i++)
        {
            if (!RuntimeServices.EqualityOperator(all[i], null) && _Global.INT32((all[i] as HashObject)[RuntimeServices.op_Addition(_Global.ap, 0)]) == buildingTypeId && _Global.INT32((all[i] as HashObject)[RuntimeServices.op_Addition(_Global.ap, 1)]) > 0)
            {
                array.Push(all[i]);
            }
        }

        return array;
    }

    /// <summary>
    /// Position of the first built copy in the current city, or -1 when there is none. Which copy
    /// comes first follows the key order of the seed hash.
    /// </summary>
    public virtual int getPositionForType(int buildingTypeId)
    {
        UnityScript.Lang.Array allOfType = this.getAllOfType(buildingTypeId, GameMain.instance().getCurCityId());
        if (allOfType.length > 0)
        {
            return _Global.INT32((allOfType[0] as HashObject)[RuntimeServices.op_Addition(_Global.ap, 2)]);
        }

        return -1;
    }

    /// <summary>
    /// Every entry under the city's building hash, one per key, including any null values; callers
    /// filter them.
    /// </summary>
    public virtual UnityScript.Lang.Array getAll(int cityId)
    {
        UnityScript.Lang.Array objectKeys = _Global.GetObjectKeys(this.seed["buildings"][RuntimeServices.op_Addition("city", cityId)]);
        UnityScript.Lang.Array array = new UnityScript.Lang.Array();
        for (int i = 0; i < objectKeys.length; i++)
        {
            UnityScript.Lang.Array array2 = array;
            HashObject hashObject = this.seed["buildings"];
            object obj = RuntimeServices.op_Addition("city", cityId);
            object obj2 = objectKeys[i];
            if (!(obj2 is string))
            {
                obj2 = RuntimeServices.Coerce(obj2, typeof(string));
            }

            array2.Push(hashObject[(string)obj][(string)obj2]);
        }

        return array;
    }

    /// <summary>
    /// Base time from GDS_Building divided by 1 plus the general's politics bonus plus the cranes
    /// research bonus. Example: base 600 with bonuses 0.2 and 0.3 gives 600 / 1.5 = 400. A base of
    /// 0 or less returns 0, which lets buildAction skip the full-queue check.
    /// </summary>
    public virtual int getBuildTimeForLevel(int buildingTypeId, int targetLevel)
    {
        int buildBaseTimeForLevel = GDS_Building.instance().getBuildBaseTimeForLevel(buildingTypeId, targetLevel);
        if (buildBaseTimeForLevel <= 0)
        {
            return 0;
        }

        return _Global.INT32((float)buildBaseTimeForLevel / (1f + General.instance().politicsBonus() + Research.instance().bonusForType(Constant.Research.CRANES)));
    }

    /// <summary>
    /// Unlike getAllOfType, this matches entries of any level, so a queued level-0 new building
    /// already counts as present.
    /// </summary>
    public virtual bool hasBuildingbyType(object cityId, int type)
    {
        UnityScript.Lang.Array objectValues = _Global.GetObjectValues(this.seed["buildings"][RuntimeServices.op_Addition("city", cityId)]);
        for (int i = 0; i < objectValues.length; i++)
        {
            if (!RuntimeServices.EqualityOperator(objectValues[i], null) && _Global.INT32((objectValues[i] as HashObject)[RuntimeServices.op_Addition(_Global.ap, 0)]) == type)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// cityId is used as the key under seed["buildings"] as given, so it must be the full
    /// "city&lt;id&gt;" key. Matches on the id at index 3 and returns null when no entry has it.
    /// </summary>
    public virtual HashObject getBuildingObjById(string cityId, int bid)
    {
        HashObject hashObject = this.seed["buildings"];
        UnityScript.Lang.Array objectValues = _Global.GetObjectValues(this.seed["buildings"][cityId]);
        for (int i = 0; i < objectValues.length; i++)
        {
            if (!RuntimeServices.EqualityOperator(objectValues[i], null) && _Global.INT32((objectValues[i] as HashObject)[RuntimeServices.op_Addition(_Global.ap, 3)]) == bid)
            {
                object obj = objectValues[i];
                if (!(obj is HashObject))
                {
                    obj = RuntimeServices.Coerce(obj, typeof(HashObject));
                }

                return (HashObject)obj;
            }
        }

        return null;
    }

    /// <summary>
    /// Builds the list of new buildings to offer for an empty slot. The source list depends on the
    /// slot range and the current city order, and each candidate becomes a level-0 BuildingInfo
    /// (slot -1 never has a seed entry). A candidate is dropped when it is excluded outright,
    /// already present, or not allowed for this city order.
    /// </summary>
    public virtual UnityScript.Lang.Array getCreatBuildingList(int cityId, int slotId)
    {
        int num = default(int);
        UnityScript.Lang.Array array = new UnityScript.Lang.Array();
        BuildingInfo buildingInfo = null;
        int num2 = default(int);
        UnityScript.Lang.Array array2 = null;
        int curCityOrder = GameMain.instance().getCurCityOrder();
        if (slotId <= 99)
        {
            // City order 1 reads index 0; the table holds four lists, and the first has one more
            // id than the other three.
            object obj = Building.cityBuildListOrder[curCityOrder - 1];
            if (!(obj is UnityScript.Lang.Array))
            {
                obj = RuntimeServices.Coerce(obj, typeof(UnityScript.Lang.Array));
            }

            array2 = (UnityScript.Lang.Array)obj;
        }
        else
        {
            array2 = Building.fieldBuildListOrder;
        }

        for (num2 = 0; num2 < array2.length; num2++)
        {
            num = RuntimeServices.UnboxInt32(array2[num2]);
            // Coliseum, market and type 19 are never offered.
            if (num == Constant.Building.COLISEUM || num == Constant.Building.MARKET || num == 19)
                continue;

            // Because && binds before ||, this reads num < 1 || (num > 5 && num != 13). Types 1 to
            // 5 and 13 may be offered again even when present; every other type is dropped once
            // the city has one.
            if ((num < 1 || num > 5 && num != 13) && this.hasBuildingbyType(cityId, num))
                continue;

            buildingInfo = this.buildingInfo(-1, num);
            if (!this.CanBuildInThisCity(buildingInfo.typeId, 1, curCityOrder))
                continue;

            array.push(buildingInfo);
        }

        return array;
    }

    /// <summary>
    /// Slot 1 always opens the wall screen; any other slot opens the creation menu only when it is
    /// empty, so an occupied slot opens nothing here.
    /// </summary>
    public virtual void openCreatBuilding(int slotId)
    {
        if (slotId != 1)
        {
            if (this.isEmptySlot(slotId))
                MenuMgr.instance.PushMenu("CreatBuilding", slotId);
        }
        else
            this.openStandardBuilding(Constant.Building.WALL, slotId);
    }

    /// <summary>
    /// Uses the "default_transition" menu transition.
    /// </summary>
    public virtual void openStandardBuilding(int type, int slotId)
    {
        this.openStandardBuilding(type, slotId, "default_transition");
    }

    /// <summary>
    /// Builds the slot's BuildingInfo and pushes the menu that matches the type. A type with no
    /// branch below pushes nothing, although the info is still built.
    /// </summary>
    public virtual void openStandardBuilding(int type, int slotId, string transition)
    {
        BuildingInfo buildingInfo = null;
        buildingInfo = this.buildingInfo(slotId, type);
        int buildingType = type;
        if (buildingType == Constant.Building.PALACE)
            MenuMgr.instance.PushMenu("NewCastleMenu", buildingInfo, transition);
        else if (buildingType == Constant.Building.FARM || buildingType == Constant.Building.SAWMILL || buildingType == Constant.Building.QUARRY || buildingType == Constant.Building.MINE || buildingType == Constant.Building.VILLA)
            MenuMgr.instance.PushMenu("StandardBuilding", buildingInfo, transition);
        else if (buildingType == Constant.Building.BARRACKS)
            MenuMgr.instance.PushMenu("BarrackMenu", buildingInfo, transition);
        else if (buildingType == Constant.Building.ACADEMY)
            MenuMgr.instance.PushMenu("AcademyBuilding", buildingInfo, transition);
        else if (buildingType == Constant.Building.RALLY_SPOT)
            MenuMgr.instance.PushMenu("RallyPointBuilding", buildingInfo, transition);
        else if (buildingType == Constant.Building.WATCH_TOWER)
            MenuMgr.instance.PushMenu("WatchTowerMenu", buildingInfo, transition);
        else if (buildingType == Constant.Building.GENERALS_QUARTERS)
            MenuMgr.instance.PushMenu("GeneralMenu", buildingInfo, transition);
        else if (buildingType == Constant.Building.WALL)
            MenuMgr.instance.PushMenu("WallMenu", buildingInfo, transition);
        else if (buildingType == Constant.Building.EMBASSY)
            MenuMgr.instance.PushMenu("EmbassyMenu", buildingInfo, transition);
        else if (buildingType == Constant.Building.MUSEUM)
            MenuMgr.instance.PushMenu("MuseumBuilding", buildingInfo, transition);
        else if (buildingType == Constant.Building.STOREHOUSE)
            MenuMgr.instance.PushMenu("StoreHouseMenu", buildingInfo, transition);
        else if (buildingType == Constant.Building.WORKSHOP)
            MenuMgr.instance.PushMenu("WorkShopMenu", buildingInfo, transition);
        else if (buildingType == Constant.Building.BLACKSMITH)
        {
            // The blacksmith gets its own menu only when the gear system is open; otherwise it
            // falls back to the standard building screen.
            if (GearSysController.IsOpenGearSys())
                MenuMgr.instance.PushMenu("BlackSmithMenu", buildingInfo, transition);
            else
                MenuMgr.instance.PushMenu("StandardBuilding", buildingInfo, transition);
        }
        else if (buildingType == Constant.Building.COLISEUM || buildingType == Constant.Building.STABLE || buildingType == Constant.Building.RELIEF_STATION || buildingType == Constant.Building.MARKET)
            MenuMgr.instance.PushMenu("StandardBuilding", buildingInfo, transition);
    }

    /// <summary>
    /// True only for farm, sawmill, quarry and mine.
    /// </summary>
    private bool IsShowInFileds(int buildingTypeId)
    {
        bool flag = buildingTypeId == Constant.Building.FARM;
        if (!flag)
        {
            flag = (buildingTypeId == Constant.Building.SAWMILL);
        }

        if (!flag)
        {
            flag = (buildingTypeId == Constant.Building.QUARRY);
        }

        if (!flag)
        {
            flag = (buildingTypeId == Constant.Building.MINE);
        }

        return flag;
    }

    /// <summary>
    /// Image-name prefix: "f1_" for the four field types; otherwise "c" plus 1 plus "_" for any
    /// non-zero type, or "c" plus the city id for type 0. Example: type 0 in city 3 gives "c3_".
    /// </summary>
    public virtual string getPrefixOfBuildingImgName(int curCityId, int buildingTypeId)
    {
        Building building = this;
        string result = null;
        if (building.IsShowInFileds(buildingTypeId))
        {
            result = "f1";
        }
        else
        {
            result = "c";
            if (buildingTypeId != 0)
            {
                result = RuntimeServices.op_Addition(result, 1).ToString();
            }
            else
            {
                result = RuntimeServices.op_Addition(result, curCityId).ToString();
            }
        }

        result = RuntimeServices.op_Addition(result, "_").ToString();
        return result;
    }

    /// <summary>
    /// Prefix from getPrefixOfBuildingImgName joined with the per-level image name from
    /// GDS_Building.
    /// </summary>
    public virtual string getBuildingImgName(int curCityId, int buildingTypeId, int buildingLevel)
    {
        string prefixOfBuildingImgName = this.getPrefixOfBuildingImgName(curCityId, buildingTypeId);
        string text = RuntimeServices.Coerce(GDS_Building.instance().getBuildingImgName(buildingTypeId, buildingLevel), typeof(string)).ToString();
        return RuntimeServices.op_Addition(prefixOfBuildingImgName, text).ToString();
    }

    /// <summary>
    /// Loads the texture named by getBuildingImgName from the building texture set.
    /// </summary>
    public virtual Texture2D getBuildingImgTexture(int curCityId, int buildingTypeId, int buildingLevel)
    {
        string buildingImgName = this.getBuildingImgName(curCityId, buildingTypeId, buildingLevel);
        return TextureMgr.instance().LoadTexture(buildingImgName, TextureType.BUILDING);
    }

    /// <summary>
    /// Field-view palace image name: "f" plus the city id plus "_" plus the palace image name for
    /// the level.
    /// </summary>
    public virtual string getCastleImgNameForField(int curCityId, int buildingLevel)
    {
        string text = RuntimeServices.Coerce(RuntimeServices.op_Addition(RuntimeServices.op_Addition("f", curCityId), "_"), typeof(string)).ToString();
        string text2 = GDS_Building.instance().getBuildingImgName(Constant.Building.PALACE, buildingLevel);
        return RuntimeServices.op_Addition(text, text2).ToString();
    }

    /// <summary>
    /// Text for the level after curLevel. Resource fields, villa, storehouse and rally spot fill a
    /// "_Prestige" template with effect values read at curLevel + 1; the wall always uses its "_1"
    /// text; every other type uses the plain level text keyed by curLevel.
    /// </summary>
    public virtual string getNextLevelDescription(int buildingTypeId, int curLevel)
    {
        string text = RuntimeServices.Coerce(RuntimeServices.op_Addition(RuntimeServices.op_Addition("buildingLevelDesc.", buildingTypeId), "_Prestige"), typeof(string)).ToString();
        string arString = Datas.getArString(text);
        int num = curLevel + 1;
        GDS_Building instance = GDS_Building.instance();
        int num2 = default(int);
        int buildingType = buildingTypeId;
        if (buildingType == Constant.Building.FARM)
        {
            num2 = instance.getBuildingEffect(buildingTypeId, num, Constant.BuildingEffectType.EFFECT_TYPE_LABOR_POPULATION);
            int num3 = instance.getBuildingEffect(buildingTypeId, num, Constant.BuildingEffectType.EFFECT_TYPE_PRODUCTION_FOOD);
            int num4 = instance.getBuildingEffect(buildingTypeId, num, Constant.BuildingEffectType.EFFECT_TYPE_RESOURCE_CAPACITY);
            // Placeholders must match the template: {0} labor population, {1} production, {2}
            // resource capacity.
            arString = arString.Replace("{0}", num2.ToString());
            arString = arString.Replace("{1}", num3.ToString());
            arString = arString.Replace("{2}", num4.ToString());
        }
        else if (buildingType == Constant.Building.SAWMILL)
        {
            num2 = instance.getBuildingEffect(buildingTypeId, num, Constant.BuildingEffectType.EFFECT_TYPE_LABOR_POPULATION);
            int num3 = instance.getBuildingEffect(buildingTypeId, num, Constant.BuildingEffectType.EFFECT_TYPE_PRODUCTION_WOOD);
            int num4 = instance.getBuildingEffect(buildingTypeId, num, Constant.BuildingEffectType.EFFECT_TYPE_RESOURCE_CAPACITY);
            arString = arString.Replace("{0}", num2.ToString());
            arString = arString.Replace("{1}", num3.ToString());
            arString = arString.Replace("{2}", num4.ToString());
        }
        else if (buildingType == Constant.Building.QUARRY)
        {
            num2 = instance.getBuildingEffect(buildingTypeId, num, Constant.BuildingEffectType.EFFECT_TYPE_LABOR_POPULATION);
            int num3 = instance.getBuildingEffect(buildingTypeId, num, Constant.BuildingEffectType.EFFECT_TYPE_PRODUCTION_STONE);
            int num4 = instance.getBuildingEffect(buildingTypeId, num, Constant.BuildingEffectType.EFFECT_TYPE_RESOURCE_CAPACITY);
            arString = arString.Replace("{0}", num2.ToString());
            arString = arString.Replace("{1}", num3.ToString());
            arString = arString.Replace("{2}", num4.ToString());
        }
        else if (buildingType == Constant.Building.MINE)
        {
            num2 = instance.getBuildingEffect(buildingTypeId, num, Constant.BuildingEffectType.EFFECT_TYPE_LABOR_POPULATION);
            int num3 = instance.getBuildingEffect(buildingTypeId, num, Constant.BuildingEffectType.EFFECT_TYPE_PRODUCTION_IRON);
            int num4 = instance.getBuildingEffect(buildingTypeId, num, Constant.BuildingEffectType.EFFECT_TYPE_RESOURCE_CAPACITY);
            arString = arString.Replace("{0}", num2.ToString());
            arString = arString.Replace("{1}", num3.ToString());
            arString = arString.Replace("{2}", num4.ToString());
        }
        else if (buildingType == Constant.Building.VILLA)
        {
            int num3 = instance.getBuildingEffect(buildingTypeId, num, Constant.BuildingEffectType.EFFECT_TYPE_POPULATION_LIMIT);
            arString = arString.Replace("{0}", num3.ToString());
        }
        else if (buildingType == Constant.Building.STOREHOUSE)
        {
            int num3 = instance.getBuildingEffect(buildingTypeId, num, Constant.BuildingEffectType.EFFECT_TYPE_PROTECT_RESOURCE);
            arString = arString.Replace("{0}", num3.ToString());
        }
        else if (buildingType == Constant.Building.RALLY_SPOT)
        {
            int num3 = instance.getBuildingEffect(buildingTypeId, num, Constant.BuildingEffectType.EFFECT_TYPE_MARCH_TROOP_LIMIT);
            int num4 = instance.getBuildingEffect(buildingTypeId, num, Constant.BuildingEffectType.EFFECT_TYPE_MARCH_SLOT_COUNT);
            // For the rally spot the order is swapped: {0} receives the march slot count and {1}
            // the troop limit.
            arString = arString.Replace("{0}", num4.ToString());
            arString = arString.Replace("{1}", num3.ToString());
        }
        else if (buildingType == Constant.Building.WALL)
        {
            arString = Datas.getArString(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("buildingLevelDesc.", buildingTypeId), "_"), 1).ToString());
        }
        else
        {
            // Keyed by curLevel, not curLevel + 1, in line with buildingInfo showing a level-n
            // building with key n - 1. Example: at level 2 this shows
            // "buildingLevelDesc.<type>_2", which is the text a level-3 building shows as its
            // current level.
            arString = Datas.getArString(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("buildingLevelDesc.", buildingTypeId), "_"), curLevel).ToString());
        }

        return arString;
    }

    /// <summary>
    /// The building data gives a string of per-city flags, and the character at cityOrder - 1 must
    /// be "1". Example: flags "1101" and city order 3 read index 2, which is "0", so false. A null
    /// or blank string or an order outside the string also returns false.
    /// </summary>
    public virtual bool CanBuildInThisCity(int buildingTypeId, int curLevel, int cityOrder)
    {
        string needCityOrder = GDS_Building.instance().getNeedCityOrder(buildingTypeId, curLevel);
        if (needCityOrder != null && !(needCityOrder.Trim() == string.Empty))
        {
            int num = cityOrder - 1;
            if (num < needCityOrder.Length && num >= 0)
            {
                return needCityOrder.Substring(num, 1) == "1";
            }
        }

        return false;
    }

    /// <summary>
    /// Player-level requirement from key "r11" of the requirement data, compared with the player's
    /// title in the GameMain seed. Returns null when the key is absent or 0 or less, so
    /// getBuildReqs adds no row.
    /// </summary>
    public virtual Requirement getBuildPlayerLvReq(HashObject data)
    {
        HashObject seed = GameMain.instance().getSeed();
        int num = 0;
        Requirement requirement = null;
        int num2 = _Global.INT32(seed["player"]["title"]);
        if (!RuntimeServices.EqualityOperator(data, null) && !RuntimeServices.EqualityOperator(data["r11"], null))
        {
            num = _Global.INT32(data["r11"]);
        }

        if (num > 0)
        {
            requirement = new Requirement();
            requirement.type = YourLv;
            requirement.required = RuntimeServices.op_Addition(RuntimeServices.op_Addition(LV, " "), num).ToString();
            requirement.own = RuntimeServices.op_Addition(RuntimeServices.op_Addition(LV, " "), num2).ToString();
            requirement.ok = (num2 >= num);
        }

        return requirement;
    }

    /// <summary>
    /// One row per "r1_&lt;typeId&gt;" key with a positive value: the needed level of that building
    /// type. The current city's highest built level of the type is what the player owns.
    /// </summary>
    public virtual UnityScript.Lang.Array getBuildBuildingReq(HashObject data)
    {
        HashObject seed = GameMain.instance().getSeed();
        UnityScript.Lang.Array array = new UnityScript.Lang.Array();
        Requirement requirement = null;
        int num = 0;
        int num2 = 0;
        if (!RuntimeServices.EqualityOperator(data, null))
        {
            UnityScript.Lang.Array objectKeys = _Global.GetObjectKeys(data);
            string text = null;
            int num3 = 0;
            for (int i = 0; i < objectKeys.length; i++)
            {
                text = _Global.GetString(objectKeys[i]);
                if (text.StartsWith("r1_"))
                {
                    // The type id follows the three-character prefix. Example: "r1_8" with value 5
                    // means type 8 at level 5.
                    num3 = _Global.INT32(text.Substring(3));
                    num = _Global.INT32(data[text]);
                    if (num <= 0)
                        continue;

                    num2 = this.getMaxLevelForType(num3, GameMain.instance().getCurCityId());
                    // The texts and prestige figures shown come from GDS_Building's prestige data
                    // for both levels, while ok compares the raw levels num2 and num.
                    HashObject prestigeDataFromRealLv = GDS_Building.instance().getPrestigeDataFromRealLv(num3, num);
                    HashObject prestigeDataFromRealLv2 = GDS_Building.instance().getPrestigeDataFromRealLv(num3, num2);
                    requirement = new Requirement();
                    requirement.type = Datas.getArString(RuntimeServices.Coerce(RuntimeServices.op_Addition(RuntimeServices.op_Addition("buildingName.", "b"), num3), typeof(string)).ToString());
                    requirement.reqPrestige = _Global.INT32(prestigeDataFromRealLv["prestige"]);
                    requirement.ownPrestige = _Global.INT32(prestigeDataFromRealLv2["prestige"]);
                    requirement.required = RuntimeServices.op_Addition(RuntimeServices.op_Addition(LV, " "), _Global.INT32(prestigeDataFromRealLv["level"])).ToString();
                    requirement.own = RuntimeServices.op_Addition(RuntimeServices.op_Addition(LV, " "), _Global.INT32(prestigeDataFromRealLv2["level"])).ToString();
                    requirement.ok = (num2 >= num);
                    array.Push(requirement);
                }
            }
        }

        return array;
    }

    /// <summary>
    /// One row per "r2_&lt;techId&gt;" key with a positive value, compared with the highest
    /// research level that Research reports for that tech.
    /// </summary>
    public virtual UnityScript.Lang.Array getBuildTechReq(HashObject data)
    {
        HashObject seed = GameMain.instance().getSeed();
        UnityScript.Lang.Array array = new UnityScript.Lang.Array();
        Requirement requirement = null;
        int num = 0;
        int num2 = 0;
        if (!RuntimeServices.EqualityOperator(data, null))
        {
            UnityScript.Lang.Array objectKeys = _Global.GetObjectKeys(data);
            string text = null;
            int num3 = 0;
            for (int i = 0; i < objectKeys.length; i++)
            {
                text = _Global.GetString(objectKeys[i]);
                if (text.StartsWith("r2_"))
                {
                    num3 = _Global.INT32(text.Substring(3));
                    num = _Global.INT32(data[text]);
                    if (num <= 0)
                        continue;

                    num2 = Research.instance().getMaxLevelForType(num3);
                    requirement = new Requirement();
                    requirement.type = Datas.getArString(RuntimeServices.Coerce(RuntimeServices.op_Addition(RuntimeServices.op_Addition("techName.", "t"), num3), typeof(string)).ToString());
                    requirement.required = RuntimeServices.op_Addition(RuntimeServices.op_Addition(LV, " "), num).ToString();
                    requirement.own = RuntimeServices.op_Addition(RuntimeServices.op_Addition(LV, " "), num2).ToString();
                    requirement.ok = (num2 >= num);
                    array.Push(requirement);
                }
            }
        }

        return array;
    }

    /// <summary>
    /// Resource cost rows for indices 0 to 4 of the cost data, keyed by _Global.ap plus the index.
    /// Missing or non-positive costs are skipped, and each row records its resource index in
    /// typeId.
    /// </summary>
    public virtual UnityScript.Lang.Array getBuildCostResReq(HashObject data)
    {
        HashObject seed = GameMain.instance().getSeed();
        UnityScript.Lang.Array array = new UnityScript.Lang.Array();
        Requirement requirement = null;
        int num = 0;
        int num2 = 0;
        if (!RuntimeServices.EqualityOperator(data, null))
        {
            for (int i = 0; i < 5; i++)
            {
                if (RuntimeServices.EqualityOperator(data[RuntimeServices.op_Addition(_Global.ap, i)], null))
                    continue;

                num = _Global.INT32(data[RuntimeServices.op_Addition(_Global.ap, i)]);
                if (num <= 0)
                    continue;

                num2 = (int)Resource.instance().getCountForType(i, GameMain.instance().getCurCityId());
                requirement = new Requirement();
                requirement.type = Datas.getArString(RuntimeServices.op_Addition(RuntimeServices.op_Addition("ResourceName.", _Global.ap), i).ToString());
                requirement.typeId = i;
                requirement.required = _Global.NumFormat(num);
                requirement.own = _Global.NumOnlyToMillion(num2);
                requirement.ok = (num2 >= num);
                array.Push(requirement);
            }
        }

        return array;
    }

    /// <summary>
    /// Population row from key "a5" of the cost data, compared with the current city's idle
    /// population. Returns null when the key is absent or 0 or less.
    /// </summary>
    public virtual Requirement getCostPopulationReq(HashObject data)
    {
        int num = 0;
        Requirement requirement = null;
        int num2 = (int)Resource.instance().populationIdle(GameMain.instance().getCurCityId());
        if (!RuntimeServices.EqualityOperator(data, null) && !RuntimeServices.EqualityOperator(data["a5"], null))
        {
            num = _Global.INT32(data["a5"]);
            if (num > 0)
            {
                requirement = new Requirement();
                requirement.type = Population;
                requirement.required = _Global.NumFormat(num);
                requirement.own = _Global.NumOnlyToMillion(num2);
                requirement.ok = (num2 >= num);
            }
        }

        return requirement;
    }

    /// <summary>
    /// One row per "r8_&lt;itemId&gt;" key with a positive count, compared with the player's stock
    /// of that item.
    /// </summary>
    public virtual UnityScript.Lang.Array getBuildItemsReq(HashObject data)
    {
        HashObject seed = GameMain.instance().getSeed();
        UnityScript.Lang.Array array = new UnityScript.Lang.Array();
        Requirement requirement = null;
        int num = default(int);
        int num2 = 0;
        int num3 = 0;
        if (!RuntimeServices.EqualityOperator(data, null))
        {
            UnityScript.Lang.Array objectKeys = _Global.GetObjectKeys(data);
            string text = null;
            for (int i = 0; i < objectKeys.length; i++)
            {
                text = _Global.GetString(objectKeys[i]);
                if (text.StartsWith("r8_"))
                {
                    num = _Global.INT32(text.Substring(3));
                    num2 = _Global.INT32(data[text]);
                    if (num2 <= 0)
                        continue;

                    num3 = (int)MyItems.instance().countForItem(num);
                    requirement = new Requirement();
                    requirement.type = Datas.getArString(RuntimeServices.op_Addition("itemName.i", num).ToString());
                    requirement.required = RuntimeServices.op_Addition(string.Empty, num2).ToString();
                    requirement.own = _Global.NumOnlyToMillion(num3);
                    requirement.ok = (num3 >= num2);
                    array.Push(requirement);
                }
            }
        }

        return array;
    }

    /// <summary>
    /// Collects every requirement row for building targetId to targetLevel. The order is fixed
    /// (player level, building levels, techs, resources, population, items), and syncReq and the
    /// menus follow that order.
    /// </summary>
    public virtual UnityScript.Lang.Array getBuildReqs(int targetId, int targetLevel)
    {
        int num = 0;
        HashObject buildRequirementData = GDS_Building.instance().getBuildRequirementData(targetId, targetLevel);
        HashObject buildCostData = GDS_Building.instance().getBuildCostData(targetId, targetLevel);
        UnityScript.Lang.Array array = new UnityScript.Lang.Array();
        UnityScript.Lang.Array array2 = null;
        UnityScript.Lang.Array array3 = null;
        UnityScript.Lang.Array array4 = null;
        UnityScript.Lang.Array array5 = null;
        Requirement requirement = null;
        requirement = this.getBuildPlayerLvReq(buildRequirementData);
        if (!RuntimeServices.EqualityOperator(requirement, null))
            array.Push(requirement);

        array2 = this.getBuildBuildingReq(buildRequirementData);
        for (num = 0; num < array2.length; num++)
        {
            requirement = (array2[num] as Requirement);
            if (RuntimeServices.EqualityOperator(requirement, null))
                continue;

            array.Push(requirement);
        }

        array3 = this.getBuildTechReq(buildRequirementData);
        for (num = 0; num < array3.length; num++)
        {
            requirement = (array3[num] as Requirement);
            if (RuntimeServices.EqualityOperator(requirement, null))
                continue;

            array.Push(requirement);
        }

        array5 = this.getBuildCostResReq(buildCostData);
        for (num = 0; num < array5.length; num++)
        {
            requirement = (array5[num] as Requirement);
            if (RuntimeServices.EqualityOperator(requirement, null))
                continue;

            array.Push(requirement);
        }

        requirement = this.getCostPopulationReq(buildCostData);
        if (!RuntimeServices.EqualityOperator(requirement, null))
            array.Push(requirement);

        array4 = this.getBuildItemsReq(buildRequirementData);
        for (num = 0; num < array4.length; num++)
        {
            requirement = (array4[num] as Requirement);
            if (RuntimeServices.EqualityOperator(requirement, null))
                continue;

            array.Push(requirement);
        }

        return array;
    }

    /// <summary>
    /// Registered by instance() as the restart callback; it clears the shared instance and returns
    /// null.
    /// </summary>
    [DuckTyped]
    internal static object resetSingleton()
    {
        Building building = null;
        Building.singleton = null;
        return building;
    }

    /// <summary>
    /// An "UNKNOWN" error code is ignored. Otherwise the message is chosen (network text or the
    /// localized error), the current menu is popped for code 3000 unless the main screen is
    /// showing, a retryable error is shown, and a seed refresh is requested.
    /// </summary>
    private void onInstantBuildError(string msg, string errorCode)
    {
        if (errorCode == "UNKNOWN")
            return;

        string errorMessage = !(errorCode == UnityNet.NET_ERROR) ? UnityNet.localError(errorCode, msg, null) : Datas.getArString("Error.Network_error");
        // The NET_ERROR check comes first, so _Global.INT32 is not applied to that code.
        if (errorCode != UnityNet.NET_ERROR && _Global.INT32(errorCode) == 3000 && (UnityEngine.Object)MenuMgr.instance.GetCurMenu() != (UnityEngine.Object)MenuMgr.instance.MainChrom)
            MenuMgr.instance.PopMenu(string.Empty);

        if (errorMessage != null)
            ErrorMgr.instance().PushError(string.Empty, errorMessage, true, Datas.getArString("FTE.Retry"), (ICallable)null);

        GameMain.instance().seedUpdate(false);
    }

    /// <summary>
    /// Level of a seed entry, read from index 1; used as the selector in getLevelsSumForType.
    /// </summary>
    private int getBuildingLevel(HashObject building)
    {
        return _Global.INT32(building[RuntimeServices.op_Addition(_Global.ap, 1)]);
    }

    /// <summary>
    /// Applies a completed instant build locally: removes the level's items, merges any server seed
    /// update, charges the gem price captured in instantBuild, and queues the level with zero
    /// start, end and duration so the next queue update can finish it.
    /// </summary>
    private void onInstantBuildSuccess(HashObject result, int buildingTypeId, int currentLevel, int targetLevel, int cityPos, int cityId, int gemCost)
    {
        this.subtractBuildingLevleUpItem(buildingTypeId, targetLevel);
        if ((object)result["updateSeed"] != null)
            UpdateSeed.instance().update_seed(result["updateSeed"]);

        // True when the reply has no isWorldGem field or it holds false; only a true value in the
        // reply passes false.
        bool isWorldGem = (object)result["isWorldGem"] == null || RuntimeServices.EqualityOperator(result["isWorldGem"].Value, false);
        Payment.instance().SubtractGems(gemCost, isWorldGem);
        BuildingQueueMgr queueMgr = BuildingQueueMgr.instance();
        Hash queueItem = new Hash();
        queueItem.Add(RuntimeServices.op_Addition(_Global.ap, 0), buildingTypeId);
        queueItem.Add(RuntimeServices.op_Addition(_Global.ap, 1), targetLevel);
        queueItem.Add(RuntimeServices.op_Addition(_Global.ap, 2), _Global.INT32(result["buildingId"]));
        queueItem.Add(RuntimeServices.op_Addition(_Global.ap, 3), 0);
        queueItem.Add(RuntimeServices.op_Addition(_Global.ap, 4), 0);
        queueItem.Add(RuntimeServices.op_Addition(_Global.ap, 5), 0);
        queueItem.Add(RuntimeServices.op_Addition(_Global.ap, 6), 0);
        // Index 9 holds the slot and index 10 the level before the build; indices 7 and 8 are not
        // set here.
        queueItem.Add(RuntimeServices.op_Addition(_Global.ap, 9), cityPos);
        queueItem.Add(RuntimeServices.op_Addition(_Global.ap, 10), currentLevel);
        queueMgr.add(cityId, queueItem);
        BuildingQueueMgr.instance().update();
    }

    /// <summary>
    /// Applies an accepted timed build: parses duration and server start time, charges the level's
    /// resources and items locally, and adds a queue job that ends at start + duration. Example:
    /// start 1000 and time needed 300 give end time 1300.
    /// </summary>
    private void onBuildSuccess(HashObject result, int buildingTypeId, int currentLevel, int targetLevel, int cityPos, int cityId)
    {
        int timeNeeded = (int)_Global.parseTime(result["timeNeeded"]);
        long startTime = (long)_Global.parseTime(result["resmicrotime"]);
        SoundMgr.instance().PlayEffect("start_construction", false);
        for (int i = 0; i <= 4; i++)
            Resource.instance().addToSeed(i, GDS_Building.instance().getCostResource(buildingTypeId, targetLevel, i) * -1, cityId);

        this.subtractBuildingLevleUpItem(buildingTypeId, targetLevel);
        Resource.instance().UpdateRecInfo();
        BuildingQueueMgr queueMgr = BuildingQueueMgr.instance();
        Hash queueItem = new Hash();
        queueItem.Add(RuntimeServices.op_Addition(_Global.ap, 0), buildingTypeId);
        queueItem.Add(RuntimeServices.op_Addition(_Global.ap, 1), targetLevel);
        queueItem.Add(RuntimeServices.op_Addition(_Global.ap, 2), _Global.INT32(result["buildingId"]));
        queueItem.Add(RuntimeServices.op_Addition(_Global.ap, 3), startTime);
        queueItem.Add(RuntimeServices.op_Addition(_Global.ap, 4), startTime + timeNeeded);
        queueItem.Add(RuntimeServices.op_Addition(_Global.ap, 5), timeNeeded);
        queueItem.Add(RuntimeServices.op_Addition(_Global.ap, 6), timeNeeded);
        queueItem.Add(RuntimeServices.op_Addition(_Global.ap, 9), cityPos);
        queueItem.Add(RuntimeServices.op_Addition(_Global.ap, 7), result["help_cur"]);
        queueItem.Add(RuntimeServices.op_Addition(_Global.ap, 8), result["help_max"]);
        queueItem.Add(RuntimeServices.op_Addition(_Global.ap, 10), currentLevel);
        queueMgr.add(cityId, queueItem);
        // A brand-new building gets a level-0 seed entry at once, so isEmptySlot sees the slot as
        // taken while getAllOfType still ignores it until the level rises. Type, level and
        // position are stored as strings.
        if (currentLevel == 0)
        {
            HashObject cityBuildings = this.seed["buildings"][RuntimeServices.op_Addition("city", cityId).ToString()];
            string posKey = RuntimeServices.op_Addition("pos", cityPos);
            Hash slot = new Hash();
            slot.Add(RuntimeServices.op_Addition(_Global.ap, 0), RuntimeServices.op_Addition((object)buildingTypeId, string.Empty));
            slot.Add(RuntimeServices.op_Addition(_Global.ap, 1), RuntimeServices.op_Addition((object)0, string.Empty));
            slot.Add(RuntimeServices.op_Addition(_Global.ap, 2), RuntimeServices.op_Addition((object)cityPos, string.Empty));
            slot.Add(RuntimeServices.op_Addition(_Global.ap, 3), result["buildingId"]);
            cityBuildings[posKey] = new HashObject(slot);
        }

        // The server's seed update is applied last, so its values override the local estimates
        // made above.
        if ((object)result["updateSeed"] != null)
        {
            UpdateSeed.instance().update_seed(result["updateSeed"]);
            Resource.instance().UpdateRecInfo();
        }
    }

    /// <summary>
    /// Queues the timed downgrade with level 0 at index 1. The start time is the local clock, not a
    /// server time, and the current level is kept at index 10.
    /// </summary>
    private void onDeleteSuccess(HashObject result, int buildingTypeId, int currentLevel, int cityPos, int cityId)
    {
        int timeNeeded = RuntimeServices.UnboxInt32(result["timeNeeded"].Value);
        long startTime = GameMain.unixtime();
        BuildingQueueMgr queueMgr = BuildingQueueMgr.instance();
        Hash queueItem = new Hash();
        queueItem.Add(RuntimeServices.op_Addition(_Global.ap, 0), buildingTypeId);
        queueItem.Add(RuntimeServices.op_Addition(_Global.ap, 1), 0);
        queueItem.Add(RuntimeServices.op_Addition(_Global.ap, 2), _Global.INT32(result["buildingId"]));
        queueItem.Add(RuntimeServices.op_Addition(_Global.ap, 3), startTime);
        queueItem.Add(RuntimeServices.op_Addition(_Global.ap, 4), startTime + timeNeeded);
        queueItem.Add(RuntimeServices.op_Addition(_Global.ap, 5), timeNeeded);
        queueItem.Add(RuntimeServices.op_Addition(_Global.ap, 6), timeNeeded);
        queueItem.Add(RuntimeServices.op_Addition(_Global.ap, 9), _Global.INT32(cityPos));
        queueItem.Add(RuntimeServices.op_Addition(_Global.ap, 7), result["help_cur"]);
        queueItem.Add(RuntimeServices.op_Addition(_Global.ap, 8), result["help_max"]);
        queueItem.Add(RuntimeServices.op_Addition(_Global.ap, 10), currentLevel);
        queueMgr.add(cityId, queueItem);
        if ((object)result["updateSeed"] != null)
            UpdateSeed.instance().update_seed(result["updateSeed"]);
    }

    /// <summary>
    /// Refunds half the resource cost of the cancelled level, in the city captured at request time.
    /// The queued level is read before cancel removes the first job.
    /// </summary>
    private void onCancelSuccess(int cityId, int slotId)
    {
        int queuedLevel = BuildingQueueMgr.instance().first(cityId).level;
        int buildingTypeId = _Global.INT32(this.seed["buildings"][RuntimeServices.op_Addition("city", cityId).ToString()][RuntimeServices.op_Addition("pos", slotId).ToString()][RuntimeServices.op_Addition(_Global.ap, 0)]);
        int curLevel = _Global.INT32(this.seed["buildings"][RuntimeServices.op_Addition("city", cityId).ToString()][RuntimeServices.op_Addition("pos", slotId).ToString()][RuntimeServices.op_Addition(_Global.ap, 1)]);
        QueueItem queueItem = BuildingQueueMgr.instance().cancel(cityId);
        // The cancelled queue item takes the slot's current level from the seed.
        queueItem.level = curLevel;
        // No refund when the slot is still at level 0 (a new building) or the queued level is 0 (a
        // downgrade). Example: a cost of 1000 wood for the queued level returns 500.
        if (curLevel > 0 && queuedLevel != 0)
        {
            for (int i = 0; i <= 4; i++)
                Resource.instance().addToSeed(i, (int)(GDS_Building.instance().getCostResource(buildingTypeId, queuedLevel, i) * 0.5f), cityId);

            Resource.instance().UpdateRecInfo();
        }
    }

    /// <summary>
    /// Same seed and population update as BuildDestroyed, applied to the city captured in
    /// destructAction. It also removes one of item 9 and reports the finished removal to GameMain
    /// with the old level.
    /// </summary>
    private void onDestructSuccess(int cityId, int cityPos)
    {
        Resource instance = Resource.instance();
        // Level and type are read before the entry is removed; the removal below would lose them.
        int num = _Global.INT32(this.seed["buildings"][RuntimeServices.op_Addition("city", cityId).ToString()][RuntimeServices.op_Addition("pos", cityPos).ToString()][RuntimeServices.op_Addition(_Global.ap, 1)]);
        int num2 = _Global.INT32(this.seed["buildings"][RuntimeServices.op_Addition("city", cityId).ToString()][RuntimeServices.op_Addition("pos", cityPos).ToString()][RuntimeServices.op_Addition(_Global.ap, 0)]);
        int num3 = (int)instance.populationCap(cityId);
        int num4 = (int)instance.populationCount(cityId);
        MyItems.instance().subtractItem(9);
        this.seed["buildings"][RuntimeServices.op_Addition("city", cityId).ToString()].Remove(RuntimeServices.op_Addition("pos", cityPos));
        int num5 = 0;
        if (num2 >= 1 && num2 <= 4)
        {
            for (int i = 1; i <= num; i++)
                num5 += i * 10;

            this.seed["citystats"][RuntimeServices.op_Addition("city", cityId).ToString()]["pop"][RuntimeServices.op_Addition(_Global.ap, 3)].Value = instance.populationLabor(cityId) - num5;
        }
        else if (num2 == Constant.Building.VILLA)
        {
            for (int i = 1; i <= num; i++)
                num5 += i * 100;

            num3 -= num5;
            if (num3 < 50)
            {
                num3 = 50;
            }

            if (num4 > num3)
                this.seed["citystats"][RuntimeServices.op_Addition("city", cityId).ToString()]["pop"][RuntimeServices.op_Addition(_Global.ap, 0)].Value = num3;

            this.seed["citystats"][RuntimeServices.op_Addition("city", cityId).ToString()]["pop"][RuntimeServices.op_Addition(_Global.ap, 1)].Value = num3;
        }

        GameMain.instance().onBuildingFinish(cityPos, 0, 0, num);
    }

    /// <summary>
    /// Fills the four static tables before any instance is made. The index ranges used by
    /// emptySlotInfo depend on the order of allBuildingTypeIds: wall at index 0, the four field
    /// types at 1 to 4, the rest from 5.
    /// </summary>
    static Building()
    {
        object[] items = new object[20]
        {
            Constant.Building.WALL,
            Constant.Building.FARM,
            Constant.Building.SAWMILL,
            Constant.Building.QUARRY,
            Constant.Building.MINE,
            Constant.Building.VILLA,
            Constant.Building.BARRACKS,
            Constant.Building.ACADEMY,
            Constant.Building.GENERALS_QUARTERS,
            Constant.Building.STOREHOUSE,
            Constant.Building.RALLY_SPOT,
            Constant.Building.EMBASSY,
            Constant.Building.COLISEUM,
            Constant.Building.BLACKSMITH,
            Constant.Building.WORKSHOP,
            Constant.Building.WATCH_TOWER,
            Constant.Building.STABLE,
            Constant.Building.MUSEUM,
            Constant.Building.RELIEF_STATION,
            Constant.Building.MARKET
        };
        Building.allBuildingTypeIds = new UnityScript.Lang.Array(items);
        items = new object[6]
        {
            Constant.Building.FARM,
            Constant.Building.SAWMILL,
            Constant.Building.QUARRY,
            Constant.Building.MINE,
            Constant.Building.VILLA,
            Constant.Building.BARRACKS
        };
        Building.nonUniqueBuildingIds = new UnityScript.Lang.Array(items);
        // One ordered list per city order, read by getCreatBuildingList at index city order minus
        // 1.
        items = new object[4]
        {
            new int[13] { 5, 13, 11, 7, 9, 12, 8, 15, 16, 14, 17, 18, 20 },
            new int[12] { 5, 13, 11, 7, 9, 12, 8, 15, 16, 14, 17, 18 },
            new int[12] { 5, 13, 11, 7, 9, 12, 8, 15, 16, 14, 17, 18 },
            new int[12] { 5, 13, 11, 7, 9, 12, 8, 15, 16, 14, 17, 18 }
        };
        Building.cityBuildListOrder = new UnityScript.Lang.Array(items);
        // Type ids 1 to 4; BuildDestroyed and onDestructSuccess give this same id range the
        // labor-population adjustment.
        items = new object[4] { 1, 2, 3, 4 };
        Building.fieldBuildListOrder = new UnityScript.Lang.Array(items);
    }
}
