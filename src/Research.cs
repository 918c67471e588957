using System;
using System.Collections;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using Array = UnityScript.Lang.Array;

/// <summary>
/// The technologies of the academy: the player's levels (seed["tech"]["tch" + id], shared by all
/// cities), one research at a time per city (seed["queue_tch"]["city" + id]["a0"]: a0 tech, a1
/// level, a2 start, a3 end, a5 seconds, a7/a8 help received / allowed), and what each level needs
/// and takes (game data researchData["t" + id]["l" + level]: time, cost a0-a4, req r11/r1_/r2_/r8_;
/// researchData["t" + id]["bonus"]: bonus per level).
/// </summary>
[Serializable]
public class Research
{
	[Serializable]
	public class ResearchQueueElement : QueueItem
	{
		public ResearchQueueElement()
		{
			classType = QueueType.ResearchQueue;
		}
	}

	[NonSerialized]
	private static Research singleton;

	private HashObject seed;
	// City id -> Array of the city's ResearchQueueElements, the running one first.
	private Hashtable queues = new Hashtable();
	private Array tvoList = new Array();

	public static Research instance()
	{
		if (singleton == null)
		{
			singleton = new Research();
			GameMain.instance().resgisterRestartFunc(new CompilerGenerated.ObjectFunc(delegate { singleton = null; return null; }));
		}
		return singleton;
	}

	public virtual void init(HashObject sd)
	{
		seed = sd;
		queues.Clear();
		if (seed["queue_tch"] == null)
			return;
		foreach (DictionaryEntry city in seed["queue_tch"].Table)
		{
			// Keys are "city" + id.
			int cityId = _Global.INT32(((string)city.Key).Substring(4));
			HashObject entries = city.Value as HashObject;
			if (entries == null || entries.Table == null)
				continue;
			foreach (DictionaryEntry entry in entries.Table)
			{
				if (entry.Value != null)
					getQueue(cityId).Push(parseQueue(cityId, entry.Value as HashObject));
			}
		}
	}

	private Array getQueue(int cityId)
	{
		if (queues[cityId] == null)
			queues[cityId] = new Array();
		return queues[cityId] as Array;
	}

	private ResearchQueueElement parseQueue(int cityId, HashObject entry)
	{
		ResearchQueueElement element = new ResearchQueueElement();
		element.cityId = cityId;
		element.id = element.itemType = _Global.INT32(entry[_Global.ap + 0]);
		element.level = _Global.INT32(entry[_Global.ap + 1]);
		element.startTime = (long)_Global.parseTime(entry[_Global.ap + 2]);
		element.endTime = (long)_Global.parseTime(entry[_Global.ap + 3]);
		element.help_cur = _Global.INT32(entry[_Global.ap + 7]);
		element.help_max = _Global.INT32(entry[_Global.ap + 8]);
		element.itemName = getResearchNameById(element.id);
		element.calcRemainingTime();
		return element;
	}

	public virtual QueueItem getItemAtQueue(int index, int cityId)
	{
		Array queue = queues[cityId] as Array;
		return queue != null && index < queue.length ? queue[index] as QueueItem : null;
	}

	/// <summary>
	/// True when a city other than the current one is researching that technology.
	/// </summary>
	public virtual bool otherCityIsResearching(int tid)
	{
		int curCityId = GameMain.instance().getCurCityId();
		foreach (DictionaryEntry city in queues)
		{
			QueueItem item = getItemAtQueue(0, (int)city.Key);
			if ((int)city.Key != curCityId && item != null && item.id == tid)
				return true;
		}
		return false;
	}

	/// <summary>
	/// Each frame: a research whose time is over raises the technology's level and leaves the queue.
	/// </summary>
	public virtual void updateQueue()
	{
		foreach (DictionaryEntry city in new Hashtable(queues))
		{
			Array queue = city.Value as Array;
			if (queue.length == 0)
				continue;
			ResearchQueueElement element = queue[0] as ResearchQueueElement;
			element.calcRemainingTime();
			if (element.timeRemaining > 0)
				continue;
			queue.RemoveAt(0);
			seed["tech"]["tch" + element.id] = new HashObject(element.level);
			if (seed["queue_tch"]["city" + element.cityId] != null)
				seed["queue_tch"]["city" + element.cityId].Remove(_Global.ap + 0);
			updateAllTVO();
			SoundMgr.instance().PlayEffect("end_construction", false);
			MenuMgr.getInstance().sendNotification(Constant.Notice.RESEARCH_COMPLETE, element);
			GameMain.instance().seedUpdateAfterQueue(false);
		}
	}

	public virtual void resetAfterChangeCity()
	{
		getTechnologyList(GameMain.instance().getCurCityId());
	}

	/// <summary>
	/// One TechVO per technology of the game data, filled for the city.
	/// </summary>
	public virtual Array getTechnologyList(int cityId)
	{
		tvoList = new Array();
		HashObject data = Datas.instance().researchData();
		Array keys = _Global.GetObjectKeys(data);
		for (int i = 0; i < keys.length; i++)
		{
			TechVO tvo = new TechVO();
			tvo.tid = _Global.INT32((keys[i] as string).Substring(1));
			tvo.cityId = cityId;
			tvo.name = getResearchNameById(tvo.tid);
			tvo.description = Datas.getArString("techDesc.t" + tvo.tid);
			tvo.texturePath = "timg_" + tvo.tid;
			tvoList.Push(tvo);
		}
		updateAllTVO();
		return tvoList;
	}

	/// <summary>
	/// Levels, times and requirements of every listed technology, as they are now.
	/// </summary>
	public virtual void updateAllTVO()
	{
		foreach (TechVO tvo in tvoList)
		{
			tvo.level = getMaxLevelForType(tvo.tid);
			tvo.need_time = getResearchAloneTime(tvo.tid, tvo.level);
			tvo.requirements = getTechnologyRequirements(tvo);
			tvo.req_ok = tvo.requirements.length > 0;
			foreach (Requirement req in tvo.requirements)
				tvo.req_ok = tvo.req_ok && req.ok;
			tvo.isOtherUpgrading = otherCityIsResearching(tvo.tid);
		}
	}

	private static HashObject levelData(int tid, int level)
	{
		return UtilityTools.Find(Datas.instance().researchData(), new object[] { "t" + tid, "l" + level });
	}

	/// <summary>
	/// What the next level of the technology needs, in Building's order: player level, buildings,
	/// technologies, resources, items. Empty at the top level.
	/// </summary>
	public virtual Array getTechnologyRequirements(TechVO tvo)
	{
		Array reqs = new Array();
		HashObject data = levelData(tvo.tid, tvo.level + 1);
		if (data == null)
			return reqs;
		Building building = Building.instance();
		Requirement req = building.getBuildPlayerLvReq(data["req"]);
		if (req != null)
			reqs.Push(req);
		reqs = reqs.concat(building.getBuildBuildingReq(data["req"]));
		reqs = reqs.concat(building.getBuildTechReq(data["req"]));
		reqs = reqs.concat(building.getBuildCostResReq(data["cost"]));
		return reqs.concat(building.getBuildItemsReq(data["req"]));
	}

	/// <summary>
	/// Seconds to research the level after level: the data's time, shortened by the generals'
	/// politics bonus as building is.
	/// </summary>
	public static long getResearchAloneTime(int tid, int level)
	{
		HashObject data = levelData(tid, level + 1);
		if (data == null)
			return 0;
		return (long)(_Global.INT64(data["time"]) / (1f + General.instance().politicsBonus()));
	}

	public virtual int getInstantResearchGold(int tid, int level)
	{
		return SpeedUp.instance().getTotalGemCost((int)getResearchAloneTime(tid, level));
	}

	public virtual int getMaxLevelForType(int tid)
	{
		return _Global.INT32(seed["tech"]["tch" + tid]);
	}

	/// <summary>
	/// A technology's bonus: its level times the bonus per level, e.g. level 3 at 0.1 gives 0.3.
	/// </summary>
	public virtual float bonusForType(object tid)
	{
		int id = _Global.INT32(tid);
		return getMaxLevelForType(id) * _Global.FLOAT(UtilityTools.Find(Datas.instance().researchData(), new object[] { "t" + id, "bonus" }));
	}

	/// <summary>
	/// The technology that raises a resource's production has the resource type's id (food 1 to
	/// iron 4).
	/// </summary>
	public virtual int getTechIdByResource(int resourceId)
	{
		return resourceId;
	}

	public virtual string getResearchNameById(int tid)
	{
		return Datas.getArString("techName.t" + tid);
	}

	public virtual string getReseachLvlById(int tid)
	{
		return string.Empty + getMaxLevelForType(tid);
	}

	/// <summary>
	/// Starts researching level of the technology in the current city; the reply gives start and
	/// duration, and the costs are taken at once.
	/// </summary>
	public virtual void upgrade(int tid, int level)
	{
		int cityId = GameMain.instance().getCurCityId();
		WWWForm form = new WWWForm();
		form.AddField("cid", cityId);
		form.AddField("tid", tid);
		form.AddField("lv", level);
		UnityNet.DoRequest("research.php", form, new CompilerGenerated.HashObjectHandler(delegate(HashObject result) {
			onUpgradeSuccess(result, tid, level, cityId);
		}), null);
	}

	private void onUpgradeSuccess(HashObject result, int tid, int level, int cityId)
	{
		long startTime = (long)_Global.parseTime(result["resmicrotime"]);
		int timeNeeded = _Global.INT32(result["timeNeeded"]);
		HashObject data = levelData(tid, level);
		for (int i = 0; i <= 4; i++)
			Resource.instance().addToSeed(i, -_Global.INT32(UtilityTools.Find(data, new object[] { "cost", _Global.ap + i })), cityId);
		foreach (object key in _Global.GetObjectKeys(data["req"]))
		{
			if (((string)key).StartsWith("r8_"))
				MyItems.instance().subtractItem(_Global.INT32(((string)key).Substring(3)), _Global.INT32(data["req"][(string)key]));
		}
		Resource.instance().UpdateRecInfo();

		if (seed["queue_tch"] == null)
			seed["queue_tch"] = new HashObject();
		if (seed["queue_tch"]["city" + cityId] == null)
			seed["queue_tch"]["city" + cityId] = new HashObject();
		HashObject entry = new HashObject(new Hash {
			{ _Global.ap + 0, tid }, { _Global.ap + 1, level }, { _Global.ap + 2, startTime },
			{ _Global.ap + 3, startTime + timeNeeded }, { _Global.ap + 4, 0 }, { _Global.ap + 5, timeNeeded },
			{ _Global.ap + 7, _Global.INT32(result["help_cur"]) }, { _Global.ap + 8, _Global.INT32(result["help_max"]) }
		});
		seed["queue_tch"]["city" + cityId][_Global.ap + 0] = entry;
		ResearchQueueElement element = parseQueue(cityId, entry);
		getQueue(cityId).Push(element);
		updateAllTVO();

		SoundMgr.instance().PlayEffect("start_construction", false);
		if (cityId == GameMain.instance().getCurCityId())
			MenuMgr.instance.onResearch(element);
		MenuMgr.getInstance().sendNotification(Constant.Notice.RESEARCH_START, element);
		FTEMgr.getInstance().checkNextFTE(FTEConstant.Step.UP_TECH_WAIT);
		if (result["updateSeed"] != null)
		{
			UpdateSeed.instance().update_seed(result["updateSeed"]);
			Resource.instance().UpdateRecInfo();
		}
	}

	/// <summary>
	/// Finishes level of the technology at once for gems: its research price plus resGems for the
	/// missing resources, both scaled by the seed's buyUpgradeRateTech when it has one (as
	/// TechnologyContent shows the price). Nothing is sent when the player lacks the gems.
	/// </summary>
	public virtual void instantResearch(int tid, int level, ICallable okFunc, Array requirements, float resGems)
	{
		int cityId = GameMain.instance().getCurCityId();
		int gold = getInstantResearchGold(tid, level - 1);
		int gems = (int)(gold + Mathf.Ceil(resGems));
		if (seed["buyUpgradeRateTech"] != null)
		{
			float rate = _Global.FLOAT(seed["buyUpgradeRateTech"]);
			gems = (gold * _Global.INT32(rate * 10000) + 9999) / 10000 + (int)Mathf.Ceil(resGems * rate);
		}
		if (!Payment.instance().CheckGems(gems))
			return;
		WWWForm form = new WWWForm();
		form.AddField("cid", cityId);
		form.AddField("tid", tid);
		form.AddField("lv", level);
		form.AddField("gems", gems);
		form.AddField("instant", 1);
		UnityNet.DoRequest("research.php", form, new CompilerGenerated.HashObjectHandler(delegate(HashObject result) {
			bool isWorldGem = result["isWorldGem"] == null || RuntimeServices.EqualityOperator(result["isWorldGem"].Value, false);
			Payment.instance().SubtractGems(gems, isWorldGem);
			seed["tech"]["tch" + tid] = new HashObject(level);
			if (result["updateSeed"] != null)
				UpdateSeed.instance().update_seed(result["updateSeed"]);
			Resource.instance().UpdateRecInfo();
			updateAllTVO();
			MenuMgr.getInstance().sendNotification(Constant.Notice.RESEARCH_COMPLETE, null);
			if (okFunc != null)
				okFunc.Call(new object[0]);
		}), null);
	}
}
