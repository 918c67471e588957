/*
 * Holds one march queue entry built from a server HashObject: mergeDataFrom copies the march
 * fields, picks whether the queue item's startTime and endTime cover the outbound leg or the
 * return leg, fills the unit and resource tables, and sets a title string. calcRemainingTime then
 * derives the remaining time, timer visibility and button labels and actions from the march status
 * and type. willBeRemoveFromBar reads the timeRemaining that calcRemainingTime last stored, so it
 * should be called after it. speed2EndTime moves the current window and the matching absolute
 * timestamps when the end time changes. The constructor creates the three tables that
 * mergeDataFrom writes into.
 */
using System;
using System.Collections;
using Boo.Lang;
using Boo.Lang.Runtime.DynamicDispatching;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;

[Serializable]
    public class MarchVO : QueueItem
    {
        /// <summary>
        /// Sequence number taken from the shared NID counter on every mergeDataFrom call, so
        /// merging the same object twice gives it a new number.
        /// </summary>
        public int NIDX;
        /// <summary>
        /// Counter shared by all instances and not serialized; it starts at 1, so the first merge
        /// gets NIDX 1 and leaves NID at 2.
        /// </summary>
        [NonSerialized]
        protected static int NID = 1;
        public long marchUnixTime;
        public long destinationUnixTime;
        public long returnUnixTime;
        public int marchId;
        public int fromPlayerId;
        public int fromCityId;
        public int fromAllianceId;
        public int fromXCoord;
        public int fromYCoord;
        public int toPlayerId;
        public int toCityId;
        public int toTileId;
        public int toAllianceId;
        public int toXCoord;
        public int toYCoord;
        public int toTileType;
        public int toTileLevel;
        public int marchType;
        public int marchStatus;
        public string marchTypeStr;
        public string marchStatusStr;
        public string toTileTypeStr;
        public string marchTimestamp;
        public string destinationEta;
        public string returnEta;
        public int gold;
        /// <summary>
        /// Resource amounts keyed by _Global.ap plus the index, filled only for indices 1 to 8 that
        /// also fall below Constant.MAXUNITID.
        /// </summary>
        public System.Collections.Hashtable resourcHash;
        /// <summary>
        /// Only unit indices with a positive return count are kept; indices whose count is zero or
        /// less are removed on each merge.
        /// </summary>
        public System.Collections.Hashtable unitReturnHash;
        public System.Collections.Hashtable UnitCountHash;
        public int resource1;
        public int resource2;
        public int resource3;
        public int resource8;
        public int unit0Count;
        public int unit16Count;
        public int unit0Return;
        public int unit16Return;
        /// <summary>
        /// Sum of every unitNReturn value read in the merge loop, taken before the positive-only
        /// filter.
        /// </summary>
        public int unitTotalReturn;
        public int speed;
        public int knightId;
        public int knightCombat;
        public string knightCombatBoostExpiration;
        public int knightLevel;
        public int knightSkillPointsApplied;
        public int fromInformatics;
        public int fromLoadTech;
        public string knightName;
        public string knightShowName;
        public int surveyRewardId;
        /// <summary>
        /// True only when surveyStatus is present and equals 0.
        /// </summary>
        public bool isOpenedReward;
        /// <summary>
        /// Cleared when the target is (0,0) or the status is INACTIVE, and also by
        /// calcRemainingTime for DELETED or INACTIVE marches.
        /// </summary>
        public bool isActive;
        public HashObject c_marchInfo;

        public override void mergeDataFrom(HashObject src)
        {
            this.NIDX = NID;
            NID = this.NIDX + 1;
            // rawData is assigned before any of the base getters below run.
            this.rawData = src;
            var count = default(int);
            var reVal = default(int);
            var iCount = default(int);
            var unitReTotal = default(int);
            this.classType = QueueType.MarchQueue;
            // By default the queue window is the outbound leg, from the march time to the arrival
            // time.
            this.startTime = this.marchUnixTime = base.getLong("marchUnixTime");
            this.endTime = this.destinationUnixTime = base.getLong("destinationUnixTime");
            this.returnUnixTime = base.getLong("returnUnixTime");
            this.id = this.marchId = base.getInt("marchId");
            this.toXCoord = base.getInt("toXCoord");
            this.toYCoord = base.getInt("toYCoord");
            // A target of (0,0) marks the entry inactive, and the method returns at once, so all
            // the fields below keep their earlier values.
            this.isActive = this.toXCoord != 0 || this.toYCoord != 0;
            if (!this.isActive)
            {
                return;
            }
            this.marchType = base.getInt("marchType");
            this.marchTypeStr = March.getMarchTypeString(this.marchType);
            this.marchStatus = base.getInt("marchStatus");
            // An INACTIVE march still has all of its fields filled; only the flag changes.
            if (this.marchStatus == Constant.MarchStatus.INACTIVE)
            {
                this.isActive = false;
            }
            // Returning marches show the return leg instead: the window runs from arrival time to
            // return time.
            if (this.marchStatus == Constant.MarchStatus.RETURNING || this.marchStatus == Constant.MarchStatus.SITUATION_CHANGED)
            {
                this.startTime = this.destinationUnixTime;
                this.endTime = this.returnUnixTime;
            }
            this.marchStatusStr = March.getMarchStatusString(this.marchStatus);
            // The status string is the default title; later branches replace it for some statuses
            // and march types.
            this.titleStr = this.marchStatusStr;
            this.fromPlayerId = base.getInt("fromPlayerId");
            this.fromCityId = base.getInt("fromCityId");
            this.fromAllianceId = base.getInt("fromAllianceId");
            this.fromXCoord = base.getInt("fromXCoord");
            this.fromYCoord = base.getInt("fromYCoord");
            this.toPlayerId = base.getInt("toPlayerId");
            this.toCityId = base.getInt("toCityId");
            this.toTileId = base.getInt("toTileId");
            this.toAllianceId = base.getInt("toAllianceId");
            this.toXCoord = base.getInt("toXCoord");
            this.toYCoord = base.getInt("toYCoord");
            this.toTileType = base.getInt("toTileType");
            this.toTileLevel = base.getInt("toTileLevel");
            this.marchType = base.getInt("marchType");
            this.marchTimestamp = base.getString("marchTimestamp");
            this.destinationEta = base.getString("destinationEta");
            this.returnEta = base.getString("returnEta");
            this.speed = base.getInt("speed");
            this.knightId = base.getInt("knightId");
            this.knightCombat = base.getInt("knightCombat");
            this.knightCombatBoostExpiration = base.getString("knightCombatBoostExpiration");
            this.knightLevel = base.getInt("knightLevel");
            this.knightSkillPointsApplied = base.getInt("knightSkillPointsApplied");
            this.fromInformatics = base.getInt("fromInformatics");
            this.fromLoadTech = base.getInt("fromLoadTech");
            // The reward id comes from the itemId of the first entry under rewards; without
            // rewards it is 0.
            if (src["rewards"] != null)
            {
                this.surveyRewardId = (int)_Global.INT64(src["rewards"][_Global.ap + 0]["itemId"]);
            }
            else
            {
                this.surveyRewardId = 0;
            }
            if (src["surveyStatus"] != null)
            {
                this.isOpenedReward = base.getInt("surveyStatus") == 0;
            }
            else
            {
                this.isOpenedReward = false;
            }
            unitReTotal = 0;
            // One pass per unit index from 0 to MAXUNITID - 1; the same index also selects the
            // resource field.
            for (count = 0; count < Constant.MAXUNITID; count++)
            {
                if (this.marchStatus == Constant.MarchStatus.SITUATION_CHANGED)
                {
                    // For SITUATION_CHANGED the source table itself is changed: each unit's
                    // dispatched count is copied into its return count, so every sent unit counts
                    // as returning.
                    src["unit" + count + "Return"] = src["unit" + count + "Count"];
                }
                reVal = _Global.INT32(src["unit" + count + "Return"]);
                if (reVal > 0)
                {
                    // Writing positive values and removing the rest keeps entries from an earlier
                    // merge from staying behind.
                    this.unitReturnHash[_Global.ap + count] = reVal;
                }
                else
                {
                    this.unitReturnHash.Remove(_Global.ap + count);
                }
                iCount = _Global.INT32(src["unit" + count + "Count"]);
                if (iCount > 0)
                {
                    this.UnitCountHash[_Global.ap + count] = iCount;
                }
                else
                {
                    this.UnitCountHash.Remove(_Global.ap + count);
                }
                unitReTotal += reVal;
                if (count > 0 && count <= 8)
                {
                    // Resource index 0 is skipped; the index range also bounds which resourceN
                    // keys are read.
                    this.resourcHash[_Global.ap + count] = _Global.INT32(src["resource" + count]);
                }
            }
            this.unitTotalReturn = unitReTotal;
            this.knightName = General.instance().getKnightName(this.knightId);
            this.knightShowName = General.getKnightShowName(this.knightName, GameMain.instance().getCurCityOrder());
            if (this.marchStatus == Constant.MarchStatus.DEFENDING)
            {
                // Encamped marches show the target coordinates and the formatted total of
                // returning units, e.g. target (120, 45) with 500 units returning.
                this.titleStr = Datas.getArString("March.EncampStatus", new Array(new object[] { this.toXCoord, this.toYCoord, _Global.NumFormat(unitReTotal) }));
                return;
            }
            else
            {
                if (this.marchStatus == Constant.MarchStatus.RETURNING || this.marchStatus == Constant.MarchStatus.SITUATION_CHANGED)
                {
                    // Returning marches keep the status string as their title.
                    return;
                }
                else
                {
                    // Outbound marches get a title chosen by march type; any type not matched
                    // below keeps the status string.
                    if (this.marchType == Constant.MarchType.TRANSPORT)
                    {
                        this.titleStr = Datas.getArString("March.TransportStatus", new int[] { this.toXCoord, this.toYCoord });
                        return;
                    }
                    else
                    {
                        if (this.marchType == Constant.MarchType.REINFORCE)
                        {
                            this.titleStr = Datas.getArString("March.ReinforceStatus", new int[] { this.toXCoord, this.toYCoord });
                            return;
                        }
                        else
                        {
                            if (this.marchType == Constant.MarchType.ATTACK)
                            {
                                this.titleStr = Datas.getArString("March.AttackStatus", new int[] { this.toXCoord, this.toYCoord });
                                return;
                            }
                            else
                            {
                                if (this.marchType == Constant.MarchType.REASSIGN)
                                {
                                    this.titleStr = Datas.getArString("March.ReassignStatus", new int[] { this.toXCoord, this.toYCoord });
                                    return;
                                }
                                else
                                {
                                    if (this.marchType == Constant.MarchType.SURVEY)
                                    {
                                        this.titleStr = Datas.getArString("OpenPalace.Surveying", new int[] { this.toXCoord, this.toYCoord });
                                    }
                                    else
                                    {
                                        return;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Moves the entry to the return leg locally, using the same window as the returning branch
        /// of mergeDataFrom; titleStr is left as it was.
        /// </summary>
        public virtual void changeToReturing()
        {
            this.marchStatus = Constant.MarchStatus.RETURNING;
            this.startTime = this.destinationUnixTime;
            this.endTime = this.returnUnixTime;
            this.marchStatusStr = March.getMarchStatusString(this.marchStatus);
        }

        /// <summary>
        /// Writes any value, including zero, under _Global.ap plus uid; unitTotalReturn is not
        /// recomputed.
        /// </summary>
        public virtual void setUnitReturn(string uid, int intV)
        {
            this.unitReturnHash[_Global.ap + uid] = intV;
        }

        public virtual void setUnitCount(string uid, int intV)
        {
            this.UnitCountHash[_Global.ap + uid] = intV;
        }

        /// <summary>
        /// needed is the full window length and timeRemaining is measured from now: with start
        /// 1000, end 1600 and now 1300, needed is 600 and timeRemaining 300.
        /// </summary>
        public override void calcRemainingTime()
        {
            this.needed = this.endTime - this.startTime;
            this.timeRemaining = this.endTime - GameMain.unixtime();
            // An encamped march has no countdown, so timeRemaining is fixed at 1 and the timer is
            // hidden.
            if (this.marchStatus == Constant.MarchStatus.DEFENDING)
            {
                this.timeRemaining = 1L;
                this.needed += 1;
                this.showTime = false;
                this.showSpeedUp = true;
                this.showExtraButton = false;
                // The Survey extra button appears only on a conquered wild tile, when surveying is
                // open, and when this is not a survey march whose reward is still unopened.
                if (WildernessMgr.instance().isConquedWild(this.toXCoord, this.toYCoord))
                {
                    if (this.marchType != Constant.MarchType.SURVEY || this.isOpenedReward)
                    {
                        if (March.instance().isSurveyOpen())
                        {
                            this.showExtraButton = true;
                            this.extraBtnStr = Datas.getArString("Common.SurveyBtn");
                            this.extraBtnAction = "SURVEY";
                        }
                    }
                }
                // An unopened survey reward replaces Recall with Collect and hides any Survey
                // button set just above.
                if (this.marchType == Constant.MarchType.SURVEY && !this.isOpenedReward)
                {
                    this.btnStr = Datas.getArString("Common.CollectBtn");
                    this.btnAction = "OPENREWARD";
                    this.showExtraButton = false;
                    this.titleStr = Datas.getArString("March.SurveyComplete", new int[] { this.toXCoord, this.toYCoord });
                }
                else
                {
                    this.btnStr = Datas.getArString("Common.Recall");
                    this.btnAction = "RECALL";
                    this.titleStr = Datas.getArString("March.EncampStatus", new Array(new object[] { this.toXCoord, this.toYCoord, _Global.NumFormat(this.unitTotalReturn) }));
                }
            }
            else
            {
                // While waiting for a report the timer and both buttons are hidden and
                // timeRemaining is held at 1.
                if (this.marchStatus == Constant.MarchStatus.WAITING_FOR_REPORT)
                {
                    this.showTime = false;
                    this.showSpeedUp = false;
                    this.showExtraButton = false;
                    this.timeRemaining = 1L;
                }
                else
                {
                    // Deleted or inactive marches are set to zero time remaining and marked
                    // inactive.
                    if (this.marchStatus == Constant.MarchStatus.DELETED || this.marchStatus == Constant.MarchStatus.INACTIVE)
                    {
                        this.timeRemaining = 0L;
                        this.isActive = false;
                    }
                    else
                    {
                        this.showTime = true;
                        // A survey march that is still outbound gets a Stop button whose action is
                        // CANCEL; all other moving marches get no extra button.
                        if (this.marchType == Constant.MarchType.SURVEY && this.marchStatus != Constant.MarchStatus.RETURNING && this.marchStatus != Constant.MarchStatus.SITUATION_CHANGED)
                        {
                            this.showExtraButton = true;
                            this.extraBtnStr = Datas.getArString("Common.Stop");
                            this.extraBtnAction = "CANCEL";
                        }
                        else
                        {
                            this.showExtraButton = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// True only when the status is not OUTBOUND, WAITING_FOR_REPORT or DEFENDING and the march
        /// is INACTIVE or its stored timeRemaining has run out; a RETURNING march with
        /// timeRemaining -5 gives true.
        /// </summary>
        public override bool willBeRemoveFromBar { get 
{
            return !(this.marchStatus == Constant.MarchStatus.OUTBOUND || this.marchStatus == Constant.MarchStatus.WAITING_FOR_REPORT || this.marchStatus == Constant.MarchStatus.DEFENDING) && (this.marchStatus == Constant.MarchStatus.INACTIVE || this.timeRemaining <= 0);
        }
 }

        /// <summary>
        /// Shifts the start by the same amount as the end, so needed stays the same: start 1000,
        /// end 1600 and neweta 1400 give s = 200 and a new start of 800.
        /// </summary>
        public override void speed2EndTime(long neweta)
        {
            var s = this.endTime - neweta;
            this.endTime = neweta;
            this.startTime = this.startTime - s;
            if (this.marchStatus == Constant.MarchStatus.OUTBOUND)
            {
                // Outbound, the window ends at arrival, so both arrival and return times move
                // earlier by s.
                this.destinationUnixTime = this.destinationUnixTime - s;
                this.returnUnixTime = this.returnUnixTime - s;
            }
            else
            {
                if (this.marchStatus == Constant.MarchStatus.SITUATION_CHANGED || this.marchStatus == Constant.MarchStatus.RETURNING)
                {
                    // While returning, the window ends at the return time, so only that timestamp
                    // moves; other statuses change only startTime and endTime.
                    this.returnUnixTime = this.returnUnixTime - s;
                }
            }
        }

        /// <summary>
        /// The tables are created here because mergeDataFrom writes into them without creating
        /// them; isActive starts true until a merge says otherwise.
        /// </summary>
        public MarchVO()
        {
            this.resourcHash = new Hash();
            this.unitReturnHash = new Hash();
            this.UnitCountHash = new Hash();
            this.isActive = true;
        }

    }
