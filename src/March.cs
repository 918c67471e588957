/*
 * Keeps every player march as a MarchVO in per-city queues inherited from BaseQueueMgr and also in
 * marchHash, built from and written back to the shared seed under "outgoing_marches", then "c"
 * plus the city id, then "m" plus the march id. init loads all seed marches, and
 * addSeedMarchObj2Mgr turns a seed entry into a MarchVO and queues it, which can reach
 * queueItemAdded. updateQueue ticks each city's queue and hands expired items to queueItemRemoved,
 * which moves marches to waiting-for-report, returns troops and frees generals. The survey methods
 * send requests through UnityNet and patch the seed entry in their callbacks before re-adding the
 * march.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Boo.Lang;
using Boo.Lang.Runtime;
using Array = UnityScript.Lang.Array;

[Serializable]
public class March : BaseQueueMgr
{
	/// <summary>
	/// The one shared manager; instance() builds it lazily and a game restart sets it back to null.
	/// </summary>
	[NonSerialized]
	private static March singleton = null;

	/// <summary>
	/// Shared game seed set by init; every other method reads it, so init must run first.
	/// </summary>
	private HashObject seed;

	/// <summary>
	/// Every managed march across all cities, keyed _Global.ap + "_" + city id + "_" + march id;
	/// the survey, filter and existence methods scan it rather than the per-city queues.
	/// </summary>
	private Hashtable marchHash = new Hashtable ();

	/// <summary>
	/// True only while init loads the seed; queueItemAdded then always pushes the item and skips
	/// all menu updates.
	/// </summary>
	private bool _eg = true;

	public March ()
	{
	}

	public static March instance ()
	{
		if (singleton == null) {
			singleton = new March ();
			// The restart hook drops the instance so the next instance() call starts with empty
			// queues and an empty marchHash.
			GameMain.instance ().resgisterRestartFunc (new CallableAction (delegate(object[] args) {
				singleton = null;
				return null;
			}));
		}
		return singleton;
	}

	public static void clearMarchReturnCount (HashObject march)
	{
		// Runs i from 1 to 12, so keys unit1Return through unit12Return are set to zero.
		for (int i = 1; i < 13; i++) {
			march ["unit" + i + "Return"] = new HashObject (0);
		}
	}

	/// <summary>
	/// Rebuilds the queues from the seed; outgoing_marches keys carry a one-letter prefix before
	/// the city id, and each inner entry is one march.
	/// </summary>
	public virtual void init (HashObject sd)
	{
		this.seed = sd;
		Hashtable om = this.seed ["outgoing_marches"].Table;
		MarchVO curMarchObj = null;
		int cId = 0;
		this._eg = true;
		// Clears the inherited queues; marchHash is not cleared here, so an entry with a known key
		// is treated as existing in queueItemAdded.
		base.clearAll ();
		foreach (DictionaryEntry iBase in om) {
			string ss = (string)iBase.Key;
			// Drops the prefix letter: "c12" gives "12", then 12.
			ss = ss.Substring (1);
			cId = _Global.INT32 (ss);
			foreach (DictionaryEntry iInner in((iBase.Value as HashObject).Table)) {
				HashObject dd = (HashObject)iInner.Value;
				this.addSeedMarchObj2Mgr (cId, dd);
			}
		}
		MyItems.instance ().updateTreasureChest ();
		// From here queueItemAdded notifies menus for marches that arrive later.
		this._eg = false;
	}

	/// <summary>
	/// Searches only the current city's queue; use getMarchWithCityId or getMarchInTotalCitites for
	/// other cities.
	/// </summary>
	public virtual MarchVO getMarch (int mid)
	{
		BaseQueue mlist;
		mlist = base.getQueue (GameMain.instance ().getCurCityId ());
		if (mlist != null) {
			Array list = mlist.GetData ();
			foreach (MarchVO march2 in list) {
				if (march2.marchId == mid) {
					return march2;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Walks the seed's city list by index and searches each city's queue; returns the first march
	/// with the id, or null.
	/// </summary>
	public virtual MarchVO getMarchInTotalCitites (int mid)
	{
		HashObject cities = this.seed ["cities"];
		HashObject oneCity = null;
		BaseQueue mlist;
		for (int i = 0; i < GameMain.instance ().getCitiesNumber (); i++) {
			oneCity = cities [_Global.ap + i];
			// Element _Global.ap + 0 of a city entry is read as its city id.
			mlist = base.getQueue (_Global.INT32 (oneCity [_Global.ap + 0]));
			if (mlist == null) {
				continue;
			}
			Array arr = mlist.GetData ();
			foreach (MarchVO temp in arr) {
				if (temp.marchId == mid) {
					return temp;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Checks marchHash, so it covers marches of all cities.
	/// </summary>
	public virtual bool isMarchExist (int mid)
	{
		MarchVO curMarchObj = (MarchVO)null;
		foreach (DictionaryEntry entry in this.marchHash) {
			curMarchObj = (entry.Value as MarchVO);
			if (curMarchObj.marchId == mid) {
				return true;
			}
		}
		return false;
	}

	public virtual bool isSurveyOpen ()
	{
		// The null check comes first so a seed without the flag reads as closed instead of failing
		// on the cast.
		return this.seed["openSurvey"] != null && (bool)this.seed ["openSurvey"].Value;
	}

	public virtual MarchVO getMarchWithCityId (int mid, int cityId)
	{
		BaseQueue mlist;
		mlist = base.getQueue (cityId);
		if (mlist != null) {
			Array list = mlist.GetData ();
			foreach (MarchVO march2 in list) {
				if (march2.marchId == mid) {
					return march2;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Replaces every entry with the given march id in that city's queue with item; a city without
	/// a queue leaves nothing changed.
	/// </summary>
	public virtual void updateMarchQueueItem (int mid, int cityId, MarchVO item)
	{
		BaseQueue baseQueue;
		baseQueue = base.getQueue (cityId);
		if (baseQueue == null) {
			return;
		}
		Array arrayList = baseQueue.GetData ();
		for (int i = 0; i < arrayList.length; i++) {
			MarchVO curItem = arrayList [i] as MarchVO;
			if (curItem.marchId == mid) {
				arrayList [i] = item;
			}
		}
	}

	/// <summary>
	/// Counts marches whose survey reward is still unopened and matches itemId.
	/// </summary>
	public virtual int itemCountInSurveyList (int itemId)
	{
		int c = 0;
		MarchVO curMarch = (MarchVO)null;
		foreach (DictionaryEntry entry in this.marchHash) {
			curMarch = (entry.Value as MarchVO);
			if (!curMarch.isOpenedReward && curMarch.surveyRewardId == itemId) {
				c++;
			}
		}
		return c;
	}

	/// <summary>
	/// Marks as opened every survey march on tileId that is defending or returning and carries a
	/// nonzero reward, clears its seed surveyStatus and refreshes the treasure chest once per
	/// match.
	/// </summary>
	public virtual int addItemstoInventory (int tileId)
	{
		MarchVO curMarchObj = (MarchVO)null;
		foreach (DictionaryEntry entry in this.marchHash) {
			curMarchObj = (entry.Value as MarchVO);
			if (curMarchObj.marchType == Constant.MarchType.SURVEY && curMarchObj.toTileId == tileId && (curMarchObj.marchStatus == Constant.MarchStatus.DEFENDING || curMarchObj.marchStatus == Constant.MarchStatus.RETURNING) && curMarchObj.surveyRewardId != 0) {
				curMarchObj.isOpenedReward = true;
				// The seed copy is changed too so a later reload from the seed keeps the reward
				// opened.
				this.seed ["outgoing_marches"] ["c" + curMarchObj.fromCityId] ["m" + curMarchObj.marchId] ["surveyStatus"].Value = 0;
				MyItems.instance ().updateTreasureChest ();
			}
		}
		return 0;
	}

	/// <summary>
	/// Callback target of openSurveyReward: the first unopened march matching city and id gets its
	/// reward marked opened in both the MarchVO and the seed, and its type set to SURVEY.
	/// </summary>
	public virtual void openSurveyRewardDone (int marchId, int cityId)
	{
		int c = 0;
		MarchVO curMarchObj = (MarchVO)null;
		foreach (DictionaryEntry entry in this.marchHash) {
			curMarchObj = (entry.Value as MarchVO);
			if (curMarchObj.fromCityId == cityId && curMarchObj.marchId == marchId && !curMarchObj.isOpenedReward) {
				curMarchObj.isOpenedReward = true;
				this.seed ["outgoing_marches"] ["c" + curMarchObj.fromCityId] ["m" + curMarchObj.marchId] ["surveyStatus"].Value = 0;
				curMarchObj.marchType =	Constant.MarchType.SURVEY;
			}
		}
	}

	/// <summary>
	/// Sends a survey request for the march's target tile; the response is handled in okFuc and
	/// errorFunc.
	/// </summary>
	public virtual void startSurvey (MarchVO mvo, int marchId, int type, int cityId, ICallable errorFunc)
	{
		Hashtable postVar = new Hashtable ();
		// Every post value is sent as a string by prefixing an empty string.
		postVar ["xcoord"] = string.Empty + mvo.toXCoord;
		postVar ["ycoord"] = string.Empty + mvo.toYCoord;
		postVar ["tileid"] = string.Empty + mvo.toTileId;
		postVar ["kid"] = string.Empty + mvo.knightId;
		postVar ["cid"] = string.Empty + cityId;
		postVar ["mid"] = string.Empty + marchId;
		Array fromParm = new Array ();
		fromParm.Add (cityId);
		fromParm.Add (marchId);
		ICallable okFuc = new CallableAction (delegate(object[] args) {
			HashObject result = args [0] as HashObject;
			long cTime = GameMain.unixtime ();
			HashObject obm = this.seed ["outgoing_marches"] ["c" + cityId] ["m" + marchId];
			// A result without error_code counts as success; a null result does nothing at all.
			if (result != null && result ["error_code"] == null) {
				obm ["marchType"].Value = _Global.INT32 (result ["marchType"].Value);
				obm ["marchStatus"].Value = Constant.MarchStatus.OUTBOUND;
				obm ["returnUnixTime"].Value = _Global.INT64 (result ["returnTime"].Value);
				obm ["destinationUnixTime"].Value = _Global.INT64 (result ["endTime"].Value);
				obm ["marchUnixTime"].Value = _Global.INT64 (result ["startTime"].Value);
				obm ["surveyStatus"].Value = 0;
				// Marks the tile as in survey with flag value 1.
				WildernessMgr.instance ().setWilderinSurvey (_Global.INT32 (postVar ["tileid"]), 1);
				// Re-adds the updated seed entry so the managed MarchVO picks up the new status
				// and times.
				March.instance ().addSeedMarchObj2Mgr (cityId, obm);
			} else if (result != null) {
				errorFunc.Call (new object[]{ result });
			}
			return null;
		});
		UnityNet.reqSurvey (postVar, okFuc, null);
	}

	/// <summary>
	/// Asks the server to stop a survey; errors go straight to errorFunc through UnityNet.
	/// </summary>
	public virtual void cancelSurvey (MarchVO mvo, int marchId, int type, int cityId, ICallable errorFunc)
	{
		Hashtable postVar = new Hashtable ();
		postVar ["xcoord"] = string.Empty + mvo.toXCoord;
		postVar ["ycoord"] = string.Empty + mvo.toYCoord;
		postVar ["tileid"] = string.Empty + mvo.toTileId;
		postVar ["kid"] = string.Empty + mvo.knightId;
		postVar ["cid"] = string.Empty + cityId;
		postVar ["mid"] = string.Empty + marchId;
		Array fromParm = new Array ();
		fromParm.Add (cityId);
		fromParm.Add (marchId);
		ICallable okFuc = new CallableAction (delegate(object[] args) {
			HashObject result = args [0] as HashObject;
			long cTime = GameMain.unixtime ();
			HashObject obm = this.seed ["outgoing_marches"] ["c" + cityId] ["m" + marchId];
			// The tile's inSurvey flag is cleared before the result is checked, so it is reset
			// even when result is null.
			WildernessVO tempWilder = WildernessMgr.instance ().getWilderness (_Global.INT32 (obm ["toTileId"].Value));
			tempWilder.inSurvey = 0;
			// On a result the march goes back to DEFENDING and is re-added from the seed.
			if (result != null) {
				obm ["marchType"].Value = _Global.INT32 (result ["marchType"].Value);
				obm ["marchStatus"].Value = Constant.MarchStatus.DEFENDING;
				March.instance ().addSeedMarchObj2Mgr (cityId, obm);
			}
			return null;
		});
		UnityNet.reqCancelSurvey (postVar, okFuc, errorFunc);
	}

	/// <summary>
	/// Opens the treasure popup for the march's reward; its done callback finishes the reward
	/// through openSurveyRewardDone.
	/// </summary>
	public virtual void openSurveyReward (MarchVO mvo, int marchId, int type, int cityId, ICallable errorFunc)
	{
		Treasure.getInstance ().openTreasurePopmenu (marchId, cityId, mvo.surveyRewardId, new CallableAction (delegate(object[] args) {
			// The popup callback must pass the march id first and the city id second.
			this.openSurveyRewardDone (_Global.INT32 (args [0]), _Global.INT32 (args [1]));
			return null;
		}));
	}

	/// <summary>
	/// Builds a MarchVO from one seed entry and queues it under cityId; a null entry adds nothing.
	/// </summary>
	public virtual MarchVO addSeedMarchObj2Mgr (int cityId, HashObject smObj)
	{
		MarchVO newMarch = new MarchVO ();
		if (smObj == null) {
			return null;
		}
		// The city id is set before merging, so a city id in the seed data can still replace it.
		newMarch.cityId = cityId;
		newMarch.mergeDataFrom (smObj);
		// Queues through add2Queue, which creates the city queue on first use.
		this.add2Queue (newMarch, cityId);
		return null;
	}
	
	/// <summary>
	/// Adds a new march to its origin city's queue, or swaps an existing one for the new object,
	/// and keeps marchHash, the general's status and the menus in step.
	/// </summary>
	public override void queueItemAdded (QueueItem qItem, int qId)
	{
		// The queue comes from the march's fromCityId, while the marchHash key uses qId.
		BaseQueue baseQueue = base.getQueue (((MarchVO)qItem).fromCityId);
		if (baseQueue == null) {
			return;
		}
		Array arr = baseQueue.GetData ();
		// A hit means this march id is already managed, so this call is an update.
		MarchVO curMarch = this.marchHash [_Global.ap + "_" + qId + "_" + qItem.id + ""] as MarchVO;
		MarchVO im = (MarchVO)qItem;
		bool needNoticeChrome = true;
		// A new march is pushed once; during init it is pushed even when already known.
		if (curMarch == null || this._eg) {
			if (curMarch != null) {
				needNoticeChrome = false;
			}
			arr.push (qItem);
		}
		// The new object always replaces the old one in marchHash, so holders of the old MarchVO
		// keep a stale copy.
		this.marchHash [_Global.ap + "_" + qId + "_" + qItem.id + ""] = qItem;
		// Puts the new object in place of the old one inside the queue as well.
		this.updateMarchQueueItem (qItem.id, ((MarchVO)qItem).fromCityId, (MarchVO)qItem);
		// The march's knight is marked as marching for every add and update.
		General.instance ().setGeneralStatus (qId, im.knightId, Constant.GeneralStatus.MARCH);
		// Menus are only touched after init and once the main chrome progress list exists.
		if (!this._eg && MenuMgr.instance.MainChrom.myCurProgressList != null) {
			if (curMarch == null) {
				if (needNoticeChrome && qId == GameMain.instance ().getCurCityId ()) {
					MenuMgr.instance.OnStartMarch (qItem);
				}
			} else {
				MenuMgr.instance.MainChrom.updateMarchProgress (qItem, qItem.id);
			}
			// The menus listing marches (the rally point's movements) hear of a new march and of a
			// changed one (arrived, recalled).
			MenuMgr.getInstance ().sendNotification (Constant.Notice.ON_MARCH_OK, null);
		}
		return;
	}

	/// <summary>
	/// Called when a march's timer runs out; the march's status decides whether it waits for a
	/// report, brings its troops home or leaves the manager.
	/// </summary>
	public override void queueItemRemoved (QueueItem qItem, int qId)
	{
		BaseQueue baseQueue = base.getQueue (GameMain.instance ().getCurCityId ());
		if (baseQueue == null) {
			return;
		}
		Array arr = baseQueue.GetData ();
		MarchVO curMarch = qItem as MarchVO;
		MarchVO realCurMarch = this.marchHash [_Global.ap + "_" + qId + "_" + qItem.id + ""] as MarchVO;
		// Read before any branch changes a status, because the status 0 branch overwrites
		// realCurMarch's status with INACTIVE.
		bool realWasWaiting = realCurMarch != null && realCurMarch.marchStatus == Constant.MarchStatus.WAITING_FOR_REPORT;
		// Deleted marches are ignored and send no notification.
		if (curMarch.marchStatus == Constant.MarchStatus.DELETED) {
			return;
		}
		// Status 0: the managed march becomes INACTIVE, its knight goes idle and it leaves
		// marchHash.
		if (curMarch.marchStatus == 0) {
			if (realCurMarch != null) {
				realCurMarch.marchStatus = Constant.MarchStatus.INACTIVE;
				General.instance ().setGeneralStatus (qId, curMarch.knightId, Constant.GeneralStatus.IDLE);
				this.marchHash.Remove (_Global.ap + "_" + qId + "_" + qItem.id);
				// When the managed object is this same item nothing more is done, so no troops are
				// returned and no notification is sent.
				if (realCurMarch == curMarch) {
					return;
				}
			}
		} else {
			// An outbound march that has reached its target waits for a report; its title text
			// depends on the march type.
			if (curMarch.marchStatus == Constant.MarchStatus.OUTBOUND) {						
				int t = curMarch.marchType;
				if (t == Constant.MarchType.TRANSPORT) {
					curMarch.titleStr = Datas.getArString ("March.WaitForReportTransport");
				} else if (t == Constant.MarchType.REINFORCE) {
					curMarch.titleStr = Datas.getArString ("March.WaitForReportReforince");
				} else if (t == Constant.MarchType.REASSIGN) {
					curMarch.titleStr = Datas.getArString ("March.WaitForReportReassign");
				} else if (t == Constant.MarchType.SURVEY) {
					curMarch.titleStr = Datas.getArString ("MainChrome.Loadingddd");
				} else {
					curMarch.titleStr = Datas.getArString ("March.WaitForReport");
				}
				// Set after the title so the status only changes once the text is ready, then the
				// timer is recalculated for the new status.
				curMarch.marchStatus = Constant.MarchStatus.WAITING_FOR_REPORT;
				curMarch.calcRemainingTime ();
			}
		}
		// Any non-zero status asks GameMain for a delayed seed update with argument 2.
		if (curMarch.marchStatus != 0) {
			GameMain.instance ().dealyCallUpdateSeed (2);
		}
		// Troops return to the barracks when the march is coming home, or when a march that was
		// waiting for its report has just disappeared (status 0); the march is then no longer on
		// the move.
		if (
			curMarch.marchStatus == Constant.MarchStatus.RETURNING ||
			curMarch.marchStatus == Constant.MarchStatus.SITUATION_CHANGED ||
			realWasWaiting && curMarch.marchStatus == 0) {
			int ur = 0;
			// Unit ids 0 to MAXUNITID - 1 are read from unitReturnHash; absent and non-positive
			// counts add nothing.
			for (int r=0; r<Constant.MAXUNITID; r++) {
				if (curMarch.unitReturnHash [_Global.ap + r] == null) {
					continue;
				}
				ur = (int)curMarch.unitReturnHash [_Global.ap + r];
				if (ur > 0) {							
					Barracks.instance ().addUnitsToSeed (r, ur);
				}
			}
			General.instance ().setGeneralStatus (qId, curMarch.knightId, Constant.GeneralStatus.IDLE);
			Barracks.instance ().UpadateAllTroop ();
			curMarch.isActive = false;
		}
		// Attack marches that are not coming home trigger a quest check with argument 2.
		if (curMarch.marchType == Constant.MarchType.ATTACK && curMarch.marchStatus != Constant.MarchStatus.RETURNING && curMarch.marchStatus != Constant.MarchStatus.SITUATION_CHANGED) {
			UpdateSeed.instance ().followCheckQuestForMarch (2);
		}

		// Every path that gets this far notifies menus with the march object.
		MenuMgr.getInstance ().sendNotification (Constant.Notice.MARCH_ITEM_REMOVED, curMarch);
	}

	public override BaseQueue creatQueueClass (int qId)
	{
		return base.creatQueueClass (qId);
	}

	/// <summary>
	/// Ticks every city in the seed's city list, using the same index and id layout as
	/// getMarchInTotalCitites.
	/// </summary>
	public override void updateQueue ()
	{
		HashObject cities = this.seed ["cities"];
		HashObject oneCity = null;
		for (int i = 0; i < GameMain.instance().getCitiesNumber(); i++) {
			oneCity = cities [_Global.ap + i];
			this.updateMarchQueueByCityId (_Global.INT32 (oneCity [_Global.ap + 0]));
		}
	}

	/// <summary>
	/// Running items get their remaining time recalculated; expired ones go to queueItemRemoved.
	/// </summary>
	private void updateMarchQueueByCityId (int cityid)
	{
		BaseQueue baseQueue;
		baseQueue = base.getQueue (cityid);
		if (baseQueue == null) {
			return;
		}
		QueueItem curItem = null;
		Array arrayList = baseQueue.itemList;
		for (int i = 0; i < arrayList.length; i++) {
			curItem = arrayList [i] as QueueItem;
			MarchVO curMarch = curItem as MarchVO;
			long changeTime = curItem.timeRemaining;
			// The test uses the value from before this pass, so an item reaching zero now is
			// handled on the next pass.
			if (curItem.timeRemaining > 0) {
				curItem.calcRemainingTime ();
			} else {
				// Only inactive, returning or situation-changed marches leave the list; other
				// expired items stay and are passed to queueItemRemoved again on later passes.
				if (curItem.classType == QueueType.MarchQueue) {
					if (curMarch.marchStatus == Constant.MarchStatus.INACTIVE || curMarch.marchStatus == Constant.MarchStatus.RETURNING || curMarch.marchStatus == Constant.MarchStatus.SITUATION_CHANGED) {
						arrayList.RemoveAt (i);
					}
				}
				baseQueue.queueMgr.queueItemRemoved (curItem, baseQueue.queueId);
			}
		}
	}

	/// <summary>
	/// Creates the city's queue when it is missing, then adds the item with false as the second
	/// argument.
	/// </summary>
	public override bool add2Queue (QueueItem qItem, int qId)
	{
		BaseQueue baseQueue = base.getAndCreatQueue (qId);
		return baseQueue.addItem (qItem, false);
	}

	/// <summary>
	/// Refreshes the managed march from its current seed entry.
	/// </summary>
	public virtual void syncSeedMarch (int cityId, int marchId)
	{
		this.setMarchReturn (cityId, marchId);
	}

	/// <summary>
	/// Re-reads the seed entry for the march and queues it again, so the seed entry must exist.
	/// </summary>
	public virtual void setMarchReturn (int cityId, int marchId)
	{
		HashObject dd = this.seed ["outgoing_marches"] ["c" + cityId] ["m" + marchId];
		this.addSeedMarchObj2Mgr (cityId, dd);
	}

	/// <summary>
	/// Stores how many units of one type come back for a managed march; a march missing from
	/// marchHash is skipped.
	/// </summary>
	public virtual void updateMarchVOReturn (int cityId, int marchId, string unitIdStr, object num)
	{
		int n = _Global.INT32 (num);
		MarchVO marchVO = this.marchHash [_Global.ap + "_" + cityId + "_" + marchId] as MarchVO;
		if (marchVO == null) {
			return;
		}
		marchVO.setUnitReturn (unitIdStr, n);
	}

	/// <summary>
	/// Returns all managed marches for a null filter, else those whose filter call converts to
	/// true; order follows Hashtable iteration.
	/// </summary>
	public virtual Array getMarchListByFilter (ICallable func)
	{
		Array l = new Array ();
		foreach (DictionaryEntry entry in this.marchHash) {
			if (func == null || RuntimeServices.ToBool (func.Call (new object[]{entry.Value}))) {
				l.push (entry.Value);
			}
		}
		return l;
	}
	
	/// <summary>
	/// Appends matches to the caller's list and returns that same list.
	/// </summary>
	public virtual Array getMarchListByFilter (Array list, ICallable func)
	{
		foreach (DictionaryEntry entry in this.marchHash) {
			if (func == null || RuntimeServices.ToBool (func.Call (new object[]{entry.Value}))) {
				list.push (entry.Value);
			}
		}
		return list;
	}

	/// <summary>
	/// Finds a march slot for the city: the first seed entry in Hashtable order whose status is
	/// INACTIVE gives its marchId, and 0 means none was found.
	/// </summary>
	public virtual int getMarchId (int cityId)
	{
		int x;
		x = 0;
		Hashtable om = null;
		if (this.seed ["outgoing_marches"] == null || this.seed ["outgoing_marches"] ["c" + cityId] == null) {
			return x;
		}
		om = this.seed ["outgoing_marches"] ["c" + cityId].Table;
		if (om == null) {
			return x;
		}
		foreach (DictionaryEntry entry in om) {
			if (entry.Value == null || (entry.Value as HashObject) ["marchStatus"] == null || (entry.Value as HashObject) ["marchId"] == null) {
				continue;
			}
			// Entries missing a status or an id were skipped above, so both reads here have
			// values.
			if (_Global.INT32 ((entry.Value as HashObject) ["marchStatus"]) == Constant.MarchStatus.INACTIVE) {
				x = _Global.INT32 ((entry.Value as HashObject) ["marchId"]);
				break;
			}
		}
		return x;
	}

	/// <summary>
	/// Sends a march request; on success the start sound plays, then the optional okFunc gets the
	/// raw result. No error callback is passed.
	/// </summary>
	public virtual void executeMarch (object reqVAR, ICallable okFunc)
	{
		ICallable reqOkFunc = new CallableAction (delegate(object[] args) {
			HashObject result = args [0] as HashObject;
			SoundMgr.instance().PlayEffect("start_march", false);
			if (okFunc != null) {
				okFunc.Call(new object[]{ result });
			}
			return null;
		});
		UnityNet.reqExecuteMarch (reqVAR, reqOkFunc, null);
	}

	/// <summary>
	/// Writes a new outbound march for the current city into the seed and returns the entry; it is
	/// not queued here.
	/// </summary>
	public virtual object addToSeed (string marchid, long start, long eta, string xcoord, string ycoord, string type, string kid, string tid, string ttype, string tlevel, int surveyStatus)
	{
		int cId = GameMain.instance ().getCurCityId ();
		Hashtable obmData = new Hashtable ();
		obmData.Add ("marchId", marchid);
		obmData.Add ("destinationUnixTime", eta);
		obmData.Add ("marchUnixTime", start);
		// Return time mirrors the trip: start 1000 and eta 1600 give 1600 + 600 = 2200.
		obmData.Add ("returnUnixTime", eta + (eta - start));
		obmData.Add ("toXCoord", xcoord);
		obmData.Add ("toYCoord", ycoord);
		obmData.Add ("marchType", type);
		obmData.Add ("knightId", kid);
		obmData.Add ("fromCityId", cId);
		obmData.Add ("marchStatus", Constant.MarchStatus.OUTBOUND);
		obmData.Add ("surveyStatus", surveyStatus);
		HashObject obmVO = new HashObject (obmData);
		// Tile fields are stored only when a tile id is given.
		if (!string.IsNullOrEmpty (tid)) {
			obmVO ["toTileId"] = new HashObject (tid);
			obmVO ["toTileType"] = new HashObject (ttype);
			obmVO ["toTileLevel"] = new HashObject (tlevel);
		}
		// Only a positive knight id marks a general as marching.
		int knightIdInt = _Global.INT32 (kid);
		if (knightIdInt > 0) {
			General.instance ().setGeneralStatus (cId, knightIdInt, Constant.GeneralStatus.MARCH);
		}
		// Overwrites any entry already stored under this march id.
		this.seed ["outgoing_marches"] ["c" + cId] ["m" + marchid] = obmVO;
		return obmVO;
	}

	/// <summary>
	/// The rally spot's march troop limit at its highest level in the city, plus the knight's gear
	/// troop bonus; a null knight adds 0.
	/// </summary>
	public virtual long getTroopMax (int cityId, Knight knight)
	{
		int x2 = 0;
		if (knight != null)
		{
			x2 = GearManager.Instance().GetKnightTroop(knight);
		}
		int z1 = Building.instance().getMaxLevelForType(Constant.Building.RALLY_SPOT, cityId);
		return GDS_Building.instance().getBuildingEffect(Constant.Building.RALLY_SPOT, z1, Constant.BuildingEffectType.EFFECT_TYPE_MARCH_TROOP_LIMIT) + x2;
	}

	protected virtual void syncSeedLoaded ()
	{
	}

	/// <summary>
	/// Returns null for a type outside the six handled ones.
	/// </summary>
	public static string getMarchTypeString (int type)
	{
		Datas d = Datas.instance ();
		string str = null;
		int t = type;
		if (t == Constant.MarchType.TRANSPORT) {
			str = Datas.getArString ("Common.Transport");
		} else if (t == Constant.MarchType.REINFORCE) {
			str = Datas.getArString ("Common.Reinforce");
		} else if (t == Constant.MarchType.SCOUT) {
			str = Datas.getArString ("Common.Scout");
		} else if (t == Constant.MarchType.ATTACK) {
			str = Datas.getArString ("Common.Attack");
		} else if (t == Constant.MarchType.REASSIGN) {
			str = Datas.getArString ("Common.Reassign");
		} else if (t == Constant.MarchType.SURVEY) {
			str = Datas.getArString ("Common.SurveyBtn");
		}
		return str;
	}

	public static string getMarchStatusString (int status)
	{
		Datas d = Datas.instance ();
		string str = null;
		int t = status;
		if (t == Constant.MarchStatus.OUTBOUND) {
			str = Datas.getArString ("Common.Marching");
		} else if (t == Constant.MarchStatus.DEFENDING) {
			str = Datas.getArString ("Common.Defending");
		} else if (t == Constant.MarchStatus.WAITING_FOR_REPORT) {
			str = Datas.getArString ("March.WaitForReport");
		} else if (t == Constant.MarchStatus.RETURNING || t == Constant.MarchStatus.SITUATION_CHANGED) {
			str = Datas.getArString ("Common.Returning");
		} else if (t == Constant.MarchStatus.ABORTING) {
			str = Datas.getArString ("Common.Aborting");
		} else {
			str = Datas.getArString ("Common.Undefined");
		}
		return str;
	}

	/// <summary>
	/// Unknown tile types give an empty string.
	/// </summary>
	public static string getTileTypeString (int type)
	{
		string str = string.Empty;
		Datas d = Datas.instance ();
		int t = type;
		if (t == Constant.TileType.BOG) {
			str = Datas.getArString ("Common.Bog");
		} else if (t == Constant.TileType.GRASSLAND) {
			str = Datas.getArString ("Common.Grassland");
		} else if (t == Constant.TileType.LAKE) {
			str = Datas.getArString ("Common.Lake");
		} else if (t == Constant.TileType.WOODS) {
			str = Datas.getArString ("Common.Woods");
		} else if (t == Constant.TileType.HILLS) {
			str = Datas.getArString ("Common.Hills");
		} else if (t == Constant.TileType.MOUNTAIN) {
			str = Datas.getArString ("Common.Mountain");
		} else if (t == Constant.TileType.PLAIN) {
			str = Datas.getArString ("Common.Plain");
		} else if (t == Constant.TileType.CITY) {
			str = Datas.getArString ("Common.City");
		}
		return str;
	}

	/// <summary>
	/// Shows a dialog for a failed survey response; result must carry error_code, and the layout
	/// numbers position the dialog's labels.
	/// </summary>
	public virtual void surveyError (HashObject result)
	{
		float left_ = 54.9f;
		float top_ = 140.2f;
		float left2 = 76.4f;
		float width2 = 487.5f;
		float top3 = 405.7f;
		float left_extra2_ = 233.41f;
		float top_extra2_ = 34.5f;
		float left_msg_ = 60.1f;
		float top_msg_ = 121.1f;
		float left_extra3_ = 57.8f;
		float top_extra3_ = 220.5f;
		float width = 556.7f;
		float left_time_ = 247.9f;
		float top_time_ = 223.6f;
		float left_msg2_ = 50.1f;
		float left_extra4_ = 47.8f;
		float top_extra4_ = 222.5f;
		float left_extra_ = 41.5f;
		float top_extra5_ = 156.2f;
		float top_extra_ = 155.8f;
		float left_time2_ = 237.9f;
		float top_time2_ = 225.9f;
		// Captured by btnHandler so its button knows which error it answers.
		int error = _Global.INT32 (result ["error_code"].Value);
		ICallable tfunc = new CallableAction (delegate(object[] args) {
			MenuMgr.instance.PopMenu(string.Empty);
			return null;
		});
		// Speed-up button: closes the dialog, then opens the speed-up menu for the tile (900) or
		// for the march named in marchInfo (901).
		ICallable btnHandler = new CallableAction (delegate(object[] args) {
			MenuMgr.instance.PopMenu(string.Empty);
			if (error == 900) {
				WildernessVO wilderness = WildernessMgr.instance ().getWilderness (_Global.INT32 (result ["tileid"].Value));
				MenuMgr.instance.PushMenu ("SpeedUpMenu", wilderness, "trans_pop");
			} else if (error == 901) {
				MarchVO speedUpMarch = March.instance ().getMarchWithCityId (_Global.INT32 (result ["marchInfo"] ["marchId"].Value), _Global.INT32 (result ["marchInfo"] ["cityId"].Value));
				MenuMgr.instance.PushMenu ("SpeedUpMenu", speedUpMarch, "trans_pop");
			}
			return null;
		});
		Hashtable values = null;
		// One shared dialog object is configured here, so every layout call changes it before it
		// is pushed.
		EventDoneDialog dialog = MenuMgr.instance.getEventDoneDialog ();
		dialog.SetExtraLabeTxtColor (FontColor.Orange);
		dialog.extraLabe.image = null;
		// 902 and 904 show an error message with a plain OK button that only closes the dialog.
		if (902 == _Global.INT32 (result ["error_code"].Value)) {
			values = new Hashtable ();
			values.Add ("Msg", Datas.getArString ("MessagesModal.SurveyDailyLimit"));
			values.Add ("isShowCloseButton", true);
			values.Add ("btnHandler", tfunc);
			values.Add ("extraLabel", Datas.getArString ("Common.Error"));
			values.Add ("btnTxt", Datas.getArString ("Common.OK_Button"));
			values.Add ("isLineShown", true);
			dialog.setLayout (560, 420);
			dialog.setMsgLayout ((int)left_, (int)top_, 450, 120);
			dialog.setLine1Layout (29, (int)left2, (int)width2, 17);
			dialog.setLine2Layout (29, (int)top3, (int)width2, 17);
			dialog.setextraLabeLayout ((int)left_extra2_, (int)top_extra2_, 300, 120);
			MenuMgr.instance.PushEventDoneDialog (values);
		} else if (904 == _Global.INT32 (result ["error_code"].Value)) {
			values = new Hashtable ();
			values.Add ("Msg", Datas.getArString ("MessagesModal.CannotSurvey"));
			values.Add ("isShowCloseButton", true);
			values.Add ("btnHandler", tfunc);
			values.Add ("extraLabel", Datas.getArString ("Common.Error"));
			values.Add ("btnTxt", Datas.getArString ("Common.OK_Button"));
			values.Add ("isLineShown", true);
			dialog.setLayout (560, 420);
			dialog.setMsgLayout ((int)left_, (int)top_, 450, 120);
			dialog.setLine1Layout (29, (int)left2, (int)width2, 17);
			dialog.setLine2Layout (29, (int)top3, (int)width2, 17);
			dialog.setextraLabeLayout (0, 34, 560, 120);
			MenuMgr.instance.PushEventDoneDialog (values);
		} else {
			dialog.setLayout (560, 420);
			dialog.setMsgLayout ((int)left_msg_, (int)top_msg_, 450, 120);
			dialog.setLine1Layout (29, (int)left2, (int)width2, 17);
			dialog.setLine2Layout (29, (int)top3, (int)width2, 17);
			dialog.setextraLabeLayout (233, 34, 300, 120);
			// 900 adds a countdown from the result's endTime and a speed-up button.
			if (900 == _Global.INT32 (result ["error_code"].Value)) {
				values = new Hashtable ();
				values.Add ("Msg", Datas.getArString ("MessagesModal.TileRecovering"));
				values.Add ("isShowCloseButton", true);
				values.Add ("btnHandler", btnHandler);
				values.Add ("isLineShown", true);
				values.Add ("timeRemainingShown", true);
				values.Add ("extraLabel", Datas.getArString ("Common.Error"));
				values.Add ("extraLabe2", Datas.getArString ("Common.TimeRemining"));
				values.Add ("btnTxt", Datas.getArString ("Common.Speedup"));
				values.Add ("timeRemaning", _Global.INT64 (result ["endTime"].Value));
				dialog.setextraLabe2Layout ((int)left_extra3_, (int)top_extra3_, (int)width, 120);
				dialog.settimeRemainingLayout ((int)left_time_, (int)top_time_, 500, 120);
				MenuMgr.instance.PushEventDoneDialog (values);

			} else if (901 == _Global.INT32 (result ["error_code"].Value)) {
				MarchVO marchDatump = March.instance ().getMarchWithCityId (_Global.INT32 (result ["marchInfo"] ["marchId"].Value), _Global.INT32 (result ["marchInfo"] ["cityId"].Value));
				string cityName = GameMain.instance ().getCityNameById (_Global.INT32 (result ["marchInfo"] ["cityId"].Value));
				string mystr = General.getKnightShowName (General.instance ().getKnightNameInTotalCities (marchDatump.knightId), GameMain.instance ().getCityOrderWithCityId (marchDatump.fromCityId));
				values = new Hashtable ();
				values.Add ("Msg", Datas.getArString ("Common.General"));
				values.Add ("isShowCloseButton", true);
				values.Add ("btnHandler", btnHandler);
				values.Add ("isLineShown", true);
				values.Add ("timeRemainingShown", true);
				values.Add ("extraLabel", Datas.getArString ("Common.Error"));
				values.Add ("extraLabe2", Datas.getArString ("Common.TimeRemining"));
				values.Add ("extraLabe3", " " + mystr);
				values.Add ("extraLabe4", "  " + Datas.getArString ("Common.From"));
				values.Add ("extraLabe5", " " + cityName);
				values.Add ("extraLabe6", "  " + Datas.getArString ("MessagesModal.IsSurveying"));
				values.Add ("btnTxt", Datas.getArString ("Common.Speedup"));
				values.Add ("timeRemaning", marchDatump.endTime);
				
				string generalStr = Datas.getArString ("Common.General");
				dialog.setMsgLayout ((int)left_msg2_, (int)top_msg_, 450, 120);
				dialog.setextraLabe2Layout ((int)left_extra4_, (int)top_extra4_, (int)width, 120);
				// Label x positions follow the text before them at 12 units per character: a 7
				// character general string gives 7 * 12 + 50.1 = 134.1, cast to 134.
				dialog.setextraLabe3Layout ((int)(generalStr.Length * 12 + 50.1f), (int)top_msg_, (int)width, 120);
				dialog.setextraLabe4Layout ((int)(generalStr.Length * 12 + 50.1f + mystr.Length * 12), (int)top_msg_, (int)width, 120);
				dialog.setextraLabe5Layout ((int)left_extra_, (int)top_extra5_, (int)width, 120);
				dialog.setextraLabe6Layout ((int)(cityName.Length * 13 + 41.5f), (int)top_extra_, (int)width, 120);
				
				dialog.settimeRemainingLayout ((int)left_time2_, (int)top_time2_, 500, 120);
				MenuMgr.instance.PushEventDoneDialog (values);
			} else {
				// Any other code closes the top menu and shows a network error text or the local
				// error text for the code and message; a null text shows nothing.
				MenuMgr.instance.PopMenu(string.Empty);
				string tempError;
				tempError = (!object.Equals (result ["error_code"].Value, UnityNet.NET_ERROR)) ? (string)UnityNet.localError ((string)result ["error_code"].Value, (string)result ["msg"].Value, null) : (Datas.getArString ("Error.Network_error"));
				if (tempError != null) {
					ErrorMgr.instance ().PushError (string.Empty, tempError);
				}
			}
		}
	}

	/// <summary>
	/// Wraps a delegate as the ICallable that the net, menu and treasure callbacks expect; Call
	/// passes the argument array straight to it.
	/// </summary>
	private class CallableAction : ICallable
	{
		private readonly Func<object[], object> body;

		public CallableAction (Func<object[], object> body)
		{
			this.body = body;
		}

		public object Call (object[] args)
		{
			return this.body (args);
		}
	}
}
