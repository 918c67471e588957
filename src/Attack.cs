/*
 * Attack is a singleton that reads and updates the shared seed data about marches and wilderness
 * tiles. instance creates it and registers resetSingleton with GameMain for restarts, and init
 * must supply the seed before the seed-based methods run. wildernessView and wildernessAbandon
 * send requests through UnityNet and do their work in the reply callbacks. The first turns the
 * defenders reply into TileTroopInfo entries, and the second rewrites returning marches and the
 * city's wilderness list in the seed. checkOverMarch, wildernessBuildCityCheck and
 * getIncomingAttackCount are synchronous checks computed from march lists and the seed.
 */
using Boo.Lang.Runtime;
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class Attack : object
{
    /// <summary>
    /// One defending troop on a wilderness tile, as built by wildernessView; surveyEndTime is set
    /// only for outbound survey marches, and canRecall only for the current player's own defending
    /// or survey troops.
    /// </summary>
    [Serializable]
    public class TileTroopInfo : object
    {
        public bool canRecall;

        public string marchId;

        public string fromCityId;

        public string general;

        public string alliance;

        public string from;

        public string fromCitySequence;

        public long surveyEndTime;

        #region unityscript
        public bool c_willBeRemoved;

        public object c_marchInfo;
        #endregion
    }

    [NonSerialized]
    private static Attack singleton;

    /// <summary>
    /// The game state tree passed to init; wildernessAbandon, wildernessBuildCityCheck and
    /// getIncomingAttackCount index it directly, so init must run before them.
    /// </summary>
    private HashObject seed;

    public static Attack instance()
    {
        if (RuntimeServices.EqualityOperator(singleton, null))
        {
            singleton = new Attack();
            // Registering resetSingleton makes a game restart clear the instance, so the next
            // instance call builds a fresh object that needs init again.
            GameMain.instance().resgisterRestartFunc(new CompilerGenerated.ObjectFunc(resetSingleton));
        }
        return singleton;
    }

    internal static object resetSingleton()
    {
        singleton = null;
        return null;
    }

    public virtual void init(HashObject sd)
    {
        seed = sd;
    }

    /// <summary>
    /// Returns true while the current city has fewer live marches than the march slots of its
    /// highest-level rally spot; for example, 3 marches against a 4-slot effect give true, and 4
    /// give false.
    /// </summary>
    public virtual bool checkOverMarch()
    {
        int cityId;
        CompilerGenerated.ObjectPredicate checkSelfMarch;
        UnityScript.Lang.Array selfMarchs;
        int selfMarchCnt;
        int curBldLv;
        int limitedMarchCnt;
        cityId = GameMain.instance().getCurCityId();
        checkSelfMarch = new CompilerGenerated.ObjectPredicate(delegate (object march)
        {
            int marchStatus;
            marchStatus = (int)((MarchVO)march).marchStatus;
            // Only marches from the current city that are neither DELETED nor INACTIVE count
            // toward the limit.
            return cityId != (int)((MarchVO)march).cityId ? false : !(marchStatus == Constant.MarchStatus.DELETED) && !(marchStatus == Constant.MarchStatus.INACTIVE);
        });
        selfMarchs = March.instance().getMarchListByFilter(checkSelfMarch);
        selfMarchCnt = selfMarchs.length;
        curBldLv = Building.instance().getMaxLevelForType(Constant.Building.RALLY_SPOT, cityId);
        limitedMarchCnt = GDS_Building.instance().getBuildingEffect(Constant.Building.RALLY_SPOT, curBldLv, Constant.BuildingEffectType.EFFECT_TYPE_MARCH_SLOT_COUNT);
        return selfMarchCnt < limitedMarchCnt;
    }

    public virtual void wildernessView(string tileid, Boo.Lang.ICallable okCallback)
    {
        UnityScript.Lang.Array reqParams;
        Boo.Lang.ICallable success;
        reqParams = new UnityScript.Lang.Array();
        reqParams.Add(tileid);
        success = new CompilerGenerated.HashObjectHandler(delegate (HashObject result)
        {
            TileTroopInfo info = null;
            UnityScript.Lang.Array troopInfos;
            troopInfos = new UnityScript.Lang.Array();
            // Without a defenders key, okCallback still runs, with an empty array.
            if ((object)result["defenders"] != null)
            {
                // Defenders are nested two levels deep: each outer value is itself a collection
                // whose values are troop hashes.
                UnityScript.Lang.Array defenders = _Global.GetObjectValues(result["defenders"]);
                UnityScript.Lang.Array troops = null;
                foreach (object item in defenders)
                {
                    troops = _Global.GetObjectValues(item);
                    foreach (object troopItem in troops)
                    {
                        HashObject troop = troopItem as HashObject;
                        info = new TileTroopInfo();

                        info.general = String.Empty;
                        if (troop["knightName"] != null)
                        {
                            info.general = (string)troop["knightName"].Value;
                        }

                        // The alliance field holds the player name looked up under "u" plus the
                        // troop's fromPlayerId in the reply's playerNames.
                        info.alliance = (string)result["playerNames"]["u" + troop["fromPlayerId"].Value].Value;
                        // Builds the origin as "x,y", for example "120,45".
                        info.from = (troop["fromXCoord"].Value + ",") + troop["fromYCoord"].Value;
                        info.marchId = (string)troop["marchId"].Value;
                        info.fromCityId = (string)troop["fromCityId"].Value;
                        info.fromCitySequence = (string)troop["cityType"].Value;

                        if ((troop["destinationUnixTime"] != null) && (_Global.INT32(troop["marchType"]) == Constant.MarchType.SURVEY) && (_Global.INT32(troop["marchStatus"]) == Constant.MarchStatus.OUTBOUND))
                        {
                            info.surveyEndTime = _Global.INT64(troop["destinationUnixTime"].Value);
                        }
                        if ((_Global.INT32(troop["marchStatus"]) == Constant.MarchStatus.DEFENDING) || (_Global.INT32(troop["marchType"]) == Constant.MarchType.SURVEY))
                        {
                            // Recall is offered only when the troop's fromPlayerId matches the
                            // current player's id.
                            if (_Global.INT32(troop["fromPlayerId"]) == Datas.instance().tvuid())
                            {
                                info.canRecall = true;
                            }
                        }
                        troopInfos.Add(info);
                    }
                }
            }
            if ((object)okCallback != null)
            {
                // The whole list is passed as the callback's only argument.
                okCallback.Call(new object[] { troopInfos });
            }
        });
        UnityNet.reqWildernessView(reqParams, success, null);
    }

    /// <summary>
    /// Sends the tile id, its coordinates and the current city id; the reply callback updates the
    /// seed, then calls seccessFunc with the raw reply, without a null check, so callers must
    /// always pass one.
    /// </summary>
    public virtual void wildernessAbandon(int tileid, int xcoor, int ycoor, Boo.Lang.ICallable seccessFunc)
    {
        int curCityId;
        UnityScript.Lang.Array reqParams;
        Boo.Lang.ICallable callback;
        curCityId = GameMain.instance().getCurCityId();
        reqParams = new UnityScript.Lang.Array();
        reqParams.Add(tileid);
        reqParams.Add(xcoor);
        reqParams.Add(ycoor);
        reqParams.Add(curCityId);
        callback = new CompilerGenerated.HashObjectHandler(delegate (HashObject rslt)
        {
            UnityScript.Lang.Array userCapitalIdsArr;
            HashObject newContainer;
            if ((object)rslt["returningMarches"] != null)
            {
                // returningMarches is keyed by city keys such as "c12"; each city's march ids are
                // read by _Global.ap plus an index, not by the object's own keys.
                UnityScript.Lang.Array myCities = _Global.GetObjectKeys(rslt["returningMarches"]);
                for (int myCityCount = 0; myCityCount < myCities.length; myCityCount++)
                {
                    UnityScript.Lang.Array marches = _Global.GetObjectKeys(rslt["returningMarches"][myCities[myCityCount] as string]);
                    for (int marchCount = 0; marchCount < marches.length; marchCount++)
                    {
                        // Splitting "c12" at 'c' yields "12", the numeric city id used for seed
                        // keys and syncSeedMarch.
                        string myCityId = (myCities[myCityCount] as string).Split(new char[] { "c"[0] })[1];
                        string marchId = rslt["returningMarches"][myCities[myCityCount] as string][_Global.ap + marchCount].Value as string;
                        HashObject march = seed["outgoing_marches"]["c" + myCityId]["m" + marchId];
                        if ((object)march != null)
                        {
                            // Keeps the one-way travel time: destination 1000 and return 1600 give
                            // 600 seconds, so with now at 5000 the march is rewritten to have left
                            // at 4400, arrive at 5000 and return at 5600, marked RETURNING.
                            long marchSecs = (long)Mathf.Abs((float)(_Global.INT64(march["returnUnixTime"]) - _Global.INT64(march["destinationUnixTime"])));
                            long now = GameMain.unixtime();
                            seed["outgoing_marches"]["c" + myCityId]["m" + marchId]["destinationUnixTime"].Value = now;
                            seed["outgoing_marches"]["c" + myCityId]["m" + marchId]["marchUnixTime"].Value = now - marchSecs;
                            seed["outgoing_marches"]["c" + myCityId]["m" + marchId]["returnUnixTime"].Value = now + marchSecs;
                            seed["outgoing_marches"]["c" + myCityId]["m" + marchId]["marchStatus"].Value = Constant.MarchStatus.RETURNING;
                        }
                        // Runs for every listed march, even when the seed has no entry for it.
                        March.instance().syncSeedMarch(_Global.INT32(myCityId), _Global.INT32(marchId));
                    }
                }
                GameMain.instance().invokeUpdateSeedInTime(1);
            }
            if ((object)rslt["updateSeed"] != null)
            {
                UpdateSeed.instance().update_seed(rslt["updateSeed"]);
            }

            // Keys of the city's wilderness entry are tile keys such as "t123".
            userCapitalIdsArr = _Global.GetObjectKeys(seed["wilderness"]["city" + curCityId]);

            if (userCapitalIdsArr.length == 1)
            {
                // With a single tile the container is emptied without checking that tile's id.
                seed["wilderness"]["city" + curCityId] = new HashObject();
            }
            else
            {
                newContainer = new HashObject();
                for (int i = 0; i < userCapitalIdsArr.length; i++)
                {
                    // Splitting "t123" at 't' gives 123; the tile matching tileid is skipped and
                    // every other tile is copied into the new container.
                    if (_Global.INT32((userCapitalIdsArr[i] as string).Split(new char[] { "t"[0] })[1]) == tileid)
                    {
                        continue;
                    }

                    newContainer[userCapitalIdsArr[i] as string] = new HashObject();
                    newContainer[userCapitalIdsArr[i] as string].Value = seed["wilderness"]["city" + curCityId][userCapitalIdsArr[i] as string].Value;
                }

                seed["wilderness"]["city" + curCityId] = newContainer;
            }
            seccessFunc.Call(new object[] { rslt });
        });
        UnityNet.reqWildernessAbandon(reqParams, callback, null);
    }

    /// <summary>
    /// Sums what DEFENDING outgoing marches at the given coordinates carry; returns true only with
    /// at least 250 unit1 and 10000 each of gold and resource1 to resource4, so 250 units with 9999
    /// gold give false.
    /// </summary>
    public virtual bool wildernessBuildCityCheck(object xcoord, object ycoord)
    {
        UnityScript.Lang.Array marches;
        bool retVal;
        int[] troops;
        marches = _Global.GetObjectKeys(seed["outgoing_marches"]);
        retVal = false;
        // troops[0] holds gold and troops[1] to troops[4] hold resource1 to resource4, while the
        // unit count is kept in totalTroops.
        troops = new int[5];
        int i;
        int totalTroops = 0;
        for (i = 0; i < marches.length; i++)
        {
            UnityScript.Lang.Array marchIds = _Global.GetObjectKeys(seed["outgoing_marches"][marches[i] as string]);

            for (int j = 0; j < marchIds.length; j++)
            {
                HashObject march = seed["outgoing_marches"][marches[i] as string][marchIds[j] as string];

                if ((_Global.INT32(march["toXCoord"]) != _Global.INT32(xcoord)) || (_Global.INT32(march["toYCoord"]) != _Global.INT32(ycoord)) || (_Global.INT32(march["marchStatus"]) != Constant.MarchStatus.DEFENDING))
                {
                    continue;
                }

                totalTroops += _Global.INT32(march["unit1Count"]);
                troops[0] = troops[0] + _Global.INT32(march["gold"]);

                for (int k = 1; k < 5; k++)
                {
                    troops[k] = troops[k] + _Global.INT32(march["resource" + k]);
                }
            }
        }
        retVal = totalTroops >= 250 && troops[0] >= 10000 && troops[1] >= 10000 && troops[2] >= 10000 && troops[3] >= 10000 && troops[4] >= 10000;
        return retVal;
    }

    /// <summary>
    /// Counts entries in queue_atkinc whose marchType is ATTACK; incoming marches of other types
    /// are ignored.
    /// </summary>
    public virtual int getIncomingAttackCount()
    {
        int count;
        HashObject inc_march;
        UnityScript.Lang.Array keys;
        count = 0;
        inc_march = seed["queue_atkinc"];
        keys = _Global.GetObjectKeys(inc_march);

        int i;
        int marchType;
        for (i = 0; i < keys.length; i++)
        {
            marchType = _Global.INT32(inc_march[keys[i] as string]["marchType"]);
            if (marchType == Constant.MarchType.ATTACK)
            {
                count++;
            }
        }
        return count;
    }
}
