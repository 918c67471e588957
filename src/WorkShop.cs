using System;
using Boo.Lang;
using Array = UnityScript.Lang.Array;

/// <summary>
/// The workshop's recipes (game data recipeData: recipeId, type 1 ruby / 2 sapphire / 3 emerald /
/// 4 diamond, reward {id, num}, cost a0-a4, items {id, num}..., and study: the requirements r11,
/// r1_, r2_, r8_ of a recipe that must be studied first) and which recipes the player studied
/// (seed["recipeStudy"]["r" + recipeId] == "1").
/// </summary>
[Serializable]
public class WorkShop
{
	[NonSerialized]
	private static WorkShop singleton;
	private HashObject seed;

	public static WorkShop instance()
	{
		if (singleton == null)
		{
			singleton = new WorkShop();
			GameMain.instance().resgisterRestartFunc(new CompilerGenerated.ObjectFunc(delegate { singleton = null; return null; }));
		}
		return singleton;
	}

	public virtual void init(HashObject sd)
	{
		seed = sd;
	}

	private Array getListData(int type)
	{
		Array list = new Array();
		foreach (HashObject recipe in _Global.GetObjectValues(Datas.instance().recipeData()))
		{
			if (_Global.INT32(recipe["type"]) == type)
				list.Push(recipe);
		}
		return list;
	}

	public virtual Array getRubyListData()
	{
		return getListData(1);
	}

	public virtual Array getSapphireListData()
	{
		return getListData(2);
	}

	public virtual Array getEmeraldListData()
	{
		return getListData(3);
	}

	public virtual Array getDiamondListData()
	{
		return getListData(4);
	}

	public virtual bool needStudyRecipe(string recipeId)
	{
		return Datas.instance().getOneRecipe(recipeId)["study"] != null;
	}

	public virtual bool hasStudyRecipe(string recipeId)
	{
		return seed["recipeStudy"] != null && _Global.GetString(seed["recipeStudy"]["r" + recipeId]) == "1";
	}

	public virtual void setRecipeStudyStatus(string recipeId, string status)
	{
		if (seed["recipeStudy"] == null)
			seed["recipeStudy"] = new HashObject();
		seed["recipeStudy"]["r" + recipeId] = new HashObject(status);
	}

	/// <summary>
	/// What studying the recipe needs, in Building's order: player level, buildings, technologies,
	/// items.
	/// </summary>
	public virtual Array getStudyRequirements(string recipeId)
	{
		HashObject study = Datas.instance().getOneRecipe(recipeId)["study"];
		Building building = Building.instance();
		Array reqs = new Array();
		Requirement req = building.getBuildPlayerLvReq(study);
		if (req != null)
			reqs.Push(req);
		reqs = reqs.concat(building.getBuildBuildingReq(study));
		reqs = reqs.concat(building.getBuildTechReq(study));
		return reqs.concat(building.getBuildItemsReq(study));
	}

	private int getCostRes(string recipeId, int type)
	{
		return _Global.INT32(UtilityTools.Find(Datas.instance().getOneRecipe(recipeId), new object[] { "cost", _Global.ap + type }));
	}

	public virtual bool isCraftCostResEnough(string recipeId)
	{
		int cityId = GameMain.instance().getCurCityId();
		for (int i = 0; i <= 4; i++)
		{
			if (Resource.instance().getCountForType(i, cityId) < getCostRes(recipeId, i))
				return false;
		}
		return true;
	}

	/// <summary>
	/// The resources a craft costs, e.g. "Gold 1,000, Food 500".
	/// </summary>
	public virtual string getCraftCostRes(string recipeId)
	{
		string text = string.Empty;
		for (int i = 0; i <= 4; i++)
		{
			int cost = getCostRes(recipeId, i);
			if (cost > 0)
				text += (text.Length > 0 ? ", " : " ") + Datas.getArString("ResourceName." + _Global.ap + i) + " " + _Global.NumFormat(cost);
		}
		return text;
	}

	/// <summary>
	/// The materials a craft uses, each {id, num}.
	/// </summary>
	public virtual Array getCraftCostItems(string recipeId)
	{
		return _Global.GetObjectValues(Datas.instance().getOneRecipe(recipeId)["items"]);
	}

	public virtual bool isCraftCostItemsEnough(string recipeId)
	{
		foreach (HashObject item in getCraftCostItems(recipeId))
		{
			if (MyItems.instance().countForItem(_Global.INT32(item["id"])) < _Global.INT32(item["num"]))
				return false;
		}
		return true;
	}

	/// <summary>
	/// Takes what a craft cost from the current city and the inventory.
	/// </summary>
	public virtual void SubResAndItemAfterCraftSuccess(string recipeId)
	{
		int cityId = GameMain.instance().getCurCityId();
		for (int i = 0; i <= 4; i++)
			Resource.instance().addToSeed(i, -getCostRes(recipeId, i), cityId);
		foreach (HashObject item in getCraftCostItems(recipeId))
			MyItems.instance().subtractItem(_Global.INT32(item["id"]), _Global.INT32(item["num"]));
		Resource.instance().UpdateRecInfo();
	}

	/// <summary>
	/// okFunc gets the reply: recipeId and the rewards [{id, num}].
	/// </summary>
	public virtual void reqRecipeCraft(string recipeId, ICallable okFunc)
	{
		UnityNet.DoRequest("craft.php", recipeForm(recipeId), okFunc, null);
	}

	/// <summary>
	/// okFunc gets the reply with the recipeId studied.
	/// </summary>
	public virtual void reqRecipeStudy(string recipeId, ICallable okFunc)
	{
		UnityNet.DoRequest("studyRecipe.php", recipeForm(recipeId), okFunc, null);
	}

	private UnityEngine.WWWForm recipeForm(string recipeId)
	{
		UnityEngine.WWWForm form = new UnityEngine.WWWForm();
		form.AddField("cid", GameMain.instance().getCurCityId());
		form.AddField("recipeId", recipeId);
		return form;
	}
}
