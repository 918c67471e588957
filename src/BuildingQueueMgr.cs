/*
 * Tracks construction and upgrade jobs per city, filled from the seed's queue_con data in init and
 * from later add calls. BuildingQueueMgr holds one CityQueue per city, created on first use. Its
 * update, called repeatedly, walks each city's elements; an element whose time has run out is
 * written to the seed, removed, and announced to GameMain, menus and the tutorial flow. cancel
 * does not remove an element: it zeroes the remaining time so that the next update completes it.
 * Server help data can shorten the time of a city's first element.
 */
using System;

using System.Collections;
using Boo.Lang;
using UnityScript.Lang;
[Serializable]
public class BuildingQueueMgr : object
{
        /// <summary>
        /// A queued job; lastLevel is the level before the change, and a target level of 0 is
        /// handled in CityQueue.update as removal of the building.
        /// </summary>
        [Serializable]
        public new class QueueElement : QueueItem
        {
                public int lastLevel;
                public int progress;
                public int slotId;
                public QueueType classType;
                public QueueElement() : base()
                {
                        classType = QueueType.BuildingQueue;
                }
        }

        [Serializable]
        public new class CityQueue : object
        {
                        /// <summary>
                        /// With a limit of 1, a city holds only one element of positive duration at
                        /// a time.
                        /// </summary>
                        [NonSerialized]
                        public static  int MAX_CNT = 1 ;
                
                public  int cityId;
                
                /// <summary>
                /// Holds QueueElements in insertion order; first() reads index 0.
                /// </summary>
                public  UnityScript.Lang.Array buildingQueue;
                
                public CityQueue()
                {
                                buildingQueue = new UnityScript.Lang.Array ();
                }
                
                public virtual  bool full()
                {
                        return buildingQueue.length >= MAX_CNT;
                }
                
                public virtual  BuildingQueueMgr.QueueElement first()
                {
                        object o;
                        if (buildingQueue.length > 0)
                        {
                                o = buildingQueue[0];
                        }
                        else
                        {
                                o = null;
                        }
                        // Returns null on an empty queue; the cast expects every stored entry to
                        // be a QueueElement.
                        return (BuildingQueueMgr.QueueElement)o;
                }
                
                public virtual  bool  add(BuildingQueueMgr.QueueElement element)
                {
                        // Elements are refused only when the queue is full and they have a
                        // positive duration, so an element whose endTime equals its startTime
                        // (needed 0) is appended even past MAX_CNT.
                        if (full() && element.needed > 0)
                        {
                                return false;
                        }
                        buildingQueue.Add(element);
                        // The start callback fires only for the city currently shown; elements for
                        // other cities are queued silently.
                        if (cityId == GameMain.instance().getCurCityId())
                        {
                                GameMain.instance().onBuildingStart(element.slotId, element.itemType, element.level, (element as QueueItem));
                        }
                        return true;
                }
                
                public virtual  QueueItem cancel()
                {
                        if (buildingQueue.length > 0)
                        {
                                // The element stays in the queue; setting endTime to now and
                                // timeRemaining to 0 makes the next update treat it as finished
                                // and run the full completion path.
                                QueueElement queue = first();
                                queue.endTime = GameMain.unixtime();
                                queue.timeRemaining = 0;
                                return queue as QueueItem;
                        }
                        else
                        {
                                return null;
                        }
                }
                
                public virtual  QueueItem cancel(int slotId)
                {
                        QueueElement ele = first();
                        // Only the first element can be cancelled, and only when it occupies the
                        // given slot; otherwise null is returned.
                        if (ele != null && ele.slotId == slotId)
                        {
                                return cancel();
                        }
                        else
                        {
                                return null;
                        }
                }
                
                public virtual bool slotBusy(int slotId)
                {
                        QueueElement element = null;
                        for (int i = 0,it=buildingQueue.length; i < it; i++)
                        {
                                element = (buildingQueue[i] as QueueElement);
                                if (element.slotId == slotId)
                                {
                                        return true;
                                }
                        }
                        return false;
                }
                
                public virtual  void  update()
                {
                        // Iterates from the end so RemoveAt(i) does not shift elements that have
                        // not been visited yet.
                        for (int i = buildingQueue.length - 1; i >= 0; i--)
                        {
                                QueueElement ele = (buildingQueue[i] as QueueElement);
                                // Elements still running only refresh their remaining time;
                                // everything below runs once for each finished element.
                                if (ele.timeRemaining > 0)
                                {
                                        (ele as QueueItem).calcRemainingTime();
                                        continue;
                                }
                                //	buildDone and remove
                                SoundMgr.instance().PlayEffect("end_construction", false);
                                
                                // For level 0, the building's current level is read from index 1
                                // of its seed entry, and a quarter of that level's cost of each
                                // resource 0 through 4 is added back to the city before the
                                // building is removed. A cost of 1000 returns 250, and 1001 also
                                // returns 250 after integer division.
                                if (ele.level == 0)
                                {
                                        HashObject _sd = GameMain.instance().getSeed();
                                        int lv = _Global.INT32(_sd["buildings"]["city" + cityId]["pos" + ele.slotId][_Global.ap + 1].Value);
                                        for (int res = 0; res <= 4; res++)
                                        {
                                                Resource.instance().addToSeed(res, (int)(_Global.INT64(GDS_Building.instance().getCostResource(ele.itemType, lv, res)) / 4), cityId);
                                        }
                                        Resource.instance().UpdateRecInfo();
                                        Building.instance().BuildDestroyed(ele.slotId, cityId);
                                }
                                else
                                {
                                        // Otherwise the slot's seed entry is replaced with type,
                                        // level, slot and id as strings, the same index layout
                                        // that getBuildingSlotIdById reads back.
                                        HashObject _buildings = GameMain.instance().getSeed()["buildings"]["city" + cityId];
                                        _buildings["pos" + ele.slotId] = new HashObject(new Hash {
		{_Global.ap + 0,ele.itemType+""},
		{_Global.ap + 1,ele.level+""},
		{_Global.ap + 2,ele.slotId+""},
		{_Global.ap + 3,ele.id+""}
	});
                                }
                                // When slot 0 finishes level 5 and the beginner protection expiry
                                // is still in the future, the expiry is set to 0 and the freshman
                                // buff is updated with -1.
                                if (ele.slotId == 0) if (ele.level == 5)
                                {
                                        long curTime = GameMain.unixtime();
                                        var seed = GameMain.instance().getSeed();
					                    if (_Global.parseTime(seed["player"]["beginnerProtectionExpireUnixTime"]) > curTime)
					                    {
						                    seed["player"]["beginnerProtectionExpireUnixTime"].Value =0; 
                                            
						                    BuffAndAlert.instance().updateBuff(Constant.BuffType.BUFF_TYPE_FRESHMAN, -1);
					                    }
                                }
                                
                                buildingQueue.RemoveAt(i);
                                // The finish callback is limited to the current city, but the
                                // notification and tutorial check below run for every city.
                                if (cityId == GameMain.instance().getCurCityId())
                                {
                                        GameMain.instance().onBuildingFinish(ele.slotId, ele.itemType, ele.level, ele.lastLevel);
                                }
                                MenuMgr.getInstance().sendNotification(Constant.Notice.BUILDING_PROGRESS_COMPLETE, ele);
                                
                                FTEMgr.getInstance().checkNextFTE(new[]{FTEConstant.Step.BUILD_HOUSE_COMPLETE, FTEConstant.Step.UP_BUILD_COMPLETE, FTEConstant.Step.BUILD_ACADEMY_COMPLETE});
                        }
                }
        }

        
        [NonSerialized]
        private static  BuildingQueueMgr singleton;
        /// <summary>
        /// CityQueue entries, one per city id, searched linearly by getCityQueue.
        /// </summary>
        private  UnityScript.Lang.Array cities;
        /// <summary>
        /// Seed saved by init; getBuildingSlotIdById reads building positions from it.
        /// </summary>
        private  HashObject seed;
        
        public BuildingQueueMgr()
        {
                cities = new UnityScript.Lang.Array ();
        }
        
        public static  BuildingQueueMgr instance()
        {
                if (BuildingQueueMgr.singleton == null)
                {
                        BuildingQueueMgr.singleton = new BuildingQueueMgr();
                        // The registered restart callback drops the singleton, so the next
                        // instance() call builds an empty manager.
                        GameMain.instance().resgisterRestartFunc(new CallableAdapter(delegate {BuildingQueueMgr _ = null; BuildingQueueMgr.singleton = null; return _;}));
                }
                return BuildingQueueMgr.singleton;
        }
        
        public virtual  void  init(HashObject sd)
        {
                UnityScript.Lang.Array bq = _Global.GetObjectKeys(sd["queue_con"]);
                UnityScript.Lang.Array qv = null;
                int cityId = 0;
                object _bqi = null;
                seed = sd;
                for (int i = 0; i < bq.length; i++)
                {
                        // Keys have the form city<id>, and the prefix is cut off by its length, so
                        // city12 gives 12.
                        _bqi = (bq[i] as string).Substring(UnityScript.Lang.Extensions.get_length("city"));
                        cityId =  _Global.INT32 (_bqi.ToString ());
                        qv = _Global.GetObjectValues(sd["queue_con"][bq[i] as string]);
                        for (int j = 0; j < qv.length; j++)
                        {
                                // Each stored job goes through add, so entries that fail to parse
                                // or to resolve a slot are skipped.
                                add(cityId, qv[j]);
                        }
                }
        }
        
        public virtual  void  update()
        {
                int i = 0;
                CityQueue cte = null;
                for (i = 0; i < cities.length; i++)
                {
                        object v=cities[i];
                        if (v is CityQueue)
                               cte = ((CityQueue)v);
                       else
                               cte = (CityQueue)Boo.Lang.Runtime.RuntimeServices.Coerce(v, typeof(CityQueue))  ;
                        
                        cte.update();
                }
        }
        
        /// <summary>
        /// Returns false when parsing fails or the city's queue refuses the element; a newly
        /// created CityQueue is kept even if its first add fails.
        /// </summary>
        public virtual  bool  add(int cityId, object buildingArray)
        {
                QueueElement ele = parseQueue(cityId, buildingArray);
                if (ele == null)
                {
                        return false;
                }
                CityQueue cq = getCityQueue(cityId);
                if (cq == null)
                {
                        cq = new CityQueue();
                        cq.cityId = cityId;
                        cities.Add(cq);
                }
                return cq.add(ele);
        }
        
        public virtual  bool  full(int cityId)
        {
                CityQueue cq = getCityQueue(cityId);
                // A city without a queue counts as not full, with no first element and no busy
                // slot.
                return cq != null ? cq.full() : (bool)false;
        }
        
        public virtual  QueueElement first(int cityId)
        {
                CityQueue cq = getCityQueue(cityId);
                return cq != null ? cq.first() : null;
        }
        
        public virtual  bool  slotBusy(int cityId, int slotId)
        {
                CityQueue cq = getCityQueue(cityId);
                return cq != null ? cq.slotBusy(slotId) : false;
        }
        
		public virtual void updateBuildingQueueWithHelpData(int cid, HashObject hObj)
		{
                CityQueue cq = getCityQueue(cid);
                if (cq != null)
                {
                    QueueItem item = (QueueItem) cq.first();
                    long endTime = (long)_Global.parseTime(hObj["endTime"]);
                    // Help data applies only to the first element, only when bid matches that
                    // element's id and the new end time is not later than the current one, so
                    // updates that would lengthen the job are ignored.
                    if (item != null && item.id == _Global.INT32(hObj["bid"]) && endTime <= item.endTime)
                    {
                        item.startTime = (long)_Global.parseTime(hObj["beginTime"]);
                        item.endTime = endTime;
                        item.help_cur = _Global.INT32(hObj["help_cur"]);
                        item.help_max = _Global.INT32(hObj["help_max"]);
                        item.calcRemainingTime();
                    }
                }
		}
		
        public virtual  CityQueue getCityQueue(int cityId)
        {
                int i = 0;
                CityQueue cq = null;
                for (i = 0; i < cities.length; i++)
                {
                        object v=cities[i];
                        if (v is CityQueue)
                                cq = ((CityQueue)v);
                        else
                                cq = (CityQueue)Boo.Lang.Runtime.RuntimeServices.Coerce(v, typeof(CityQueue))  ;
                        
                        // Returns the first match, or null when the city has no queue yet.
                        if (cq.cityId == cityId)
                        {
                                return cq;
                        }
                }
                return null;
        }
        
        public virtual  QueueItem cancelSlot(int slotId, int cityId)
        {
                CityQueue cq = getCityQueue(cityId);
                return cq == null ? null : cq.cancel(slotId);
        }
        
        public virtual  QueueItem cancel(int cityId)
        {
                CityQueue cq = getCityQueue(cityId);
                return cq != null ? cq.cancel() : null;
        }
        
        private QueueElement parseQueue(int cityId, object _queueArray)
        {
                if (_queueArray == null)
                {
                        return null;
                }
                HashObject _obj = (_queueArray as HashObject);
                if (_obj == null)
                {
                        _obj = new HashObject((_queueArray as Hashtable));
                }
                QueueElement queue = new QueueElement();
                queue.cityId = cityId;
                queue.itemType = _Global.INT32(_obj[_Global.ap + 0]);
                queue.level = _Global.INT32(_obj[_Global.ap + 1]);
                queue.id = _Global.INT32(_obj[_Global.ap + 2]);
                queue.startTime = (long)_Global.parseTime(_obj[_Global.ap + 3]);
                queue.endTime = (long)_Global.parseTime(_obj[_Global.ap + 4]);
                // needed is the total duration and timeRemaining the time left from now; start
                // 100, end 160 and now 130 give needed 60 and remaining 30.
                queue.needed = queue.endTime - queue.startTime;
                queue.progress = _Global.INT32(_obj[_Global.ap + 6]);
                queue.help_cur = _Global.INT32(_obj[_Global.ap + 7]);
                queue.help_max = _Global.INT32(_obj[_Global.ap + 8]);
                queue.lastLevel = _Global.INT32(_obj[_Global.ap + 10]);			//指定建筑升级前的LV
                Datas defaultData = Datas.instance ();
                queue.itemName = Datas.getArString ("buildingName." + "b" + queue.itemType);
                // The slot comes from index 9 when it is present; otherwise it is looked up in the
                // seed by building id.
                if (_obj[_Global.ap + 9] != null && _obj[_Global.ap + 9].Value != null) queue.slotId = _Global.INT32 (_obj [_Global.ap + 9]);
		else queue.slotId = getBuildingSlotIdById(cityId,queue.id);
                long now = GameMain.unixtime();
                queue.timeRemaining = queue.endTime - now;
                // A slot of -1 from the lookup discards the element, and add then returns false.
                if (queue.slotId < 0)
                {
                        queue = null;
                }
                return queue;
        }
        
        /// <summary>
        /// Scans the city's building entries from last to first, matching index 3 against bid and
        /// returning the slot stored at index 2, or -1 when none match.
        /// </summary>
        private int getBuildingSlotIdById(int cityId, int bid)
        {
                HashObject blds = seed["buildings"]["city" + cityId];
                UnityScript.Lang.Array _pos = _Global.GetObjectValues(blds);
                String ap = _Global.ap ;
                for (int i = _pos.length - 1; i >= 0; i--)
                {
                        //对建筑进行遍历。
                        UnityScript.Lang.Array _p = _Global.GetObjectKeys(_pos[i]);
                        if (_Global.INT32((_pos[i] as HashObject)[ap + 3]) == bid)
                        {
                                return _Global.INT32 ((_pos [i] as HashObject) [ap + 2]);
                        }
                }
                return -1;
        }
}
