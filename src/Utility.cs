using UnityScript.Lang;

/// <summary>
/// Requirement lists for building ("b"), training units ("u") and fortifications ("f"), and the
/// gem prices of buying what is missing.
/// </summary>
public class Utility
{
	private static Utility singleton;

	// Missing resources are bought at one gem for this many units.
	private const float RESOURCE_PER_GEM = 1000f;

	public static Utility instance()
	{
		if (singleton == null)
			singleton = new Utility();
		return singleton;
	}

	/// <summary>
	/// Requirements and prices are read live from the game data and the city, so nothing is kept
	/// from the seed.
	/// </summary>
	public void init(HashObject seed)
	{
	}

	/// <summary>
	/// The Requirement items for building type id at level, or training unit / fortification id.
	/// </summary>
	public Array checkreq(string type, int id, int level)
	{
		if (type == "b")
			return Building.instance().getBuildReqs(id, level);
		if (type == "u")
			return TroopMgr.instance().GetTrainAllReqs(Constant.TroopType.UNITS, id);
		if (type == "f")
			return TroopMgr.instance().GetTrainAllReqs(Constant.TroopType.FORT, id);
		return new Array();
	}

	private static bool IsResource(Requirement req)
	{
		return req.typeId >= Constant.ResourceType.GOLD && req.typeId <= Constant.ResourceType.IRON;
	}

	/// <summary>
	/// True when gems can make up for every unmet requirement, that is all of them are resources.
	/// </summary>
	public bool checkInstantRequire(Array requirements)
	{
		foreach (object o in requirements)
		{
			Requirement req = o as Requirement;
			if (req != null && !req.ok && !IsResource(req))
				return false;
		}
		return true;
	}

	/// <summary>
	/// Gems for the resources the requirements lack in the current city: 2500 food short gives 2.5.
	/// </summary>
	public float calResouceToGems(string type, Array requirements, int level, int id)
	{
		float gems = 0;
		int cityId = GameMain.instance().getCurCityId();
		foreach (object o in requirements)
		{
			Requirement req = o as Requirement;
			if (req == null || req.ok || !IsResource(req))
				continue;
			double missing = _Global.INT64(_Global.FilterStringToNumberStr(req.required)) - Resource.instance().getCountForType(req.typeId, cityId);
			if (missing > 0)
				gems += (float)(missing / RESOURCE_PER_GEM);
		}
		return gems;
	}

	/// <summary>
	/// Finishes the queue item that holds the queue at once, for gems, as a direct buy (actionType
	/// is a SpeedUp.PLAYER_ACTION_ value).
	/// </summary>
	public void instantFinishPreQueue(QueueItem item, int gems, int actionType)
	{
		SpeedUp speedUp = SpeedUp.instance();
		speedUp.useInstantSpeedUp(actionType, gems, speedUp.getItemListString((int)item.timeRemaining), item.id, 1, string.Empty);
	}
}
