/*
 * Keeps the current city's knights and its four leader posts in a shared seed HashObject given to
 * init, and reads and edits them in place. Most lookups use seed["knights"]["city"+id] and
 * seed["leaders"]["city"+id], where the id comes from GameMain's current city. Read methods filter
 * and sort those knight records, or derive salary, bonus and experience numbers from their level.
 * Write methods send a UnityNet request whose CallableAction callback patches the same seed
 * entries and then calls the caller's okCallback. The object comes from instance(), and init must
 * run before any method that reads seed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityScript.Lang;
using UnityEngine;
[SerializableAttribute]
public class General
{
    public General()
    {
        // A leader's salary is knight level times this rate, so a level 5 leader costs 5 × 20 =
        // 100.
        salaryRate = 20;
    }
	
	[NonSerializedAttribute]
	static General singleton;
	
	/// <summary>
	/// Builds the object lazily on first use. The registered restart hook sets singleton to null,
	/// so the first call after a game restart creates a new General that has no seed until init
	/// runs again.
	/// </summary>
	public static General instance()
	{
		if (singleton == null) 
		{
			singleton = new General();
			GameMain.instance().resgisterRestartFunc(new CallableAction(delegate
			{
				General temp = null;
				singleton = null;
				return temp;
			}));
		}
		return singleton;
	}

	/// <summary>
	/// Set only by init. Every accessor below indexes it with no null check, so calling them before
	/// init throws.
	/// </summary>
	HashObject seed;

    /// <summary>
    /// Stores the seed that every other method reads and writes, and initialises GearData.
    /// </summary>
    public virtual void init(HashObject sd)
	{
		seed = sd;
        GearData.Instance().Init();
	}

    /// <summary>
    /// Hands the same seed to the Knights parser. A null argument does nothing.
    /// </summary>
    public virtual void ParseKnights(Knights knights)
    {
        if (knights != null)
            ((IParser)knights).Parse(seed);
    }

	/// <summary>
	/// The four position ids are passed as positionId and compared in assignJob, unassignKnight and
	/// getPosition. Each maps to one leaders field: 11 resourcefulness, 12 politics, 13 combat, 14
	/// intelligence.
	/// </summary>
	[NonSerializedAttribute]
	public static int POS_URBAN= 11;
	
	[NonSerializedAttribute]
	public static int POS_PRAETORIAN = 13;
	
	[NonSerializedAttribute]
	public static int POS_ACADEMIC = 14;

	[NonSerializedAttribute]
	public static int POS_CONSTRUCTION = 12;
	
	int salaryRate;

    private int m_LastTab;

    public virtual int LastTab
    {
        get
        {
            return m_LastTab;
        }
        set
        {
            m_LastTab = value;
        }
    }
	
	/// <summary>
	/// getGeneralTextureName halves this to 8 to pick the texture set.
	/// </summary>
	[NonSerializedAttribute]
	private static int MAX_GENERAL_CNT_PER_CITY = 16;
	
	/// <summary>
	/// Wraps every knight of the current city in a GeneralInfoVO, in the table's own enumeration
	/// order, with no filtering or sorting. It returns an empty list when the city has no knights
	/// table.
	/// </summary>
	public virtual UnityScript.Lang.Array getKinghtsList()
	{
		UnityScript.Lang.Array list = new UnityScript.Lang.Array();
		int cityId = GameMain.instance().getCurCityId();
		if( seed["knights"]["city"+cityId].Table == null ) return list;
		{
			System.Collections.IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(seed["knights"]["city"+cityId].Table);
			while (enumerator.MoveNext()) {
				System.Collections.DictionaryEntry knight = (System.Collections.DictionaryEntry) enumerator.Current;
				
				object obj = (knight.Value as HashObject).Value;
				var vo = new GeneralInfoVO();
				vo.mergeDataFrom(obj);
                list.push(vo);
				UnityRuntimeServices.Update(enumerator, knight);
			}
		}
		
		return list;
	}

	/// <summary>
	/// Converts each record from getIdleKinghtsList into a new GeneralInfoVO and keeps that list's
	/// level order.
	/// </summary>
	public virtual UnityScript.Lang.Array getMarchAbleKinghtList(int selectedKinghtId)
	{
		UnityScript.Lang.Array idleKList = getIdleKinghtsList()as UnityScript.Lang.Array;
        var list = new UnityScript.Lang.Array();
		GeneralInfoVO temp = null;
		var enumerator = UnityRuntimeServices.GetEnumerator(idleKList);
		while (enumerator.MoveNext()) {
			object knight = enumerator.Current;
			
			temp = new GeneralInfoVO();
			temp.mergeDataFrom(knight);
			UnityRuntimeServices.Update(enumerator, knight);
            list.push(temp);
		}
        return list;
	}
	
	/// <summary>
	/// A knight counts as idle when it holds no leader post (getUnassignedGenerals), has no
	/// belongFteId, and has knightStatus equal to 1. Idle knights are sorted highest level first,
	/// with ties going to higher experience.
	/// </summary>
	public virtual UnityScript.Lang.Array getIdleKinghtsList()
	{
		UnityScript.Lang.Array sorted = getUnassignedGenerals();
		// Converts an empty object array into an empty UnityScript Array that push can grow.
		UnityScript.Lang.Array list = (UnityScript.Lang.Array) new object[0];
        for (int i = 0; i < sorted.length; i++)
		{
			if( (sorted[i] as HashObject)["belongFteId"] != null )
			{
				continue;
			}

			if( _Global.INT32((sorted[i] as HashObject)["knightStatus"]) == 1 )
			{
				list.push(sorted[i]);
			}
		}
	
		list.sort(lvSortFunc);
		return list;
	}
	
	/// <summary>
	/// Writes the status back as a string. It does nothing when the knights table, the city or the
	/// knight is missing.
	/// </summary>
	public virtual void setGeneralStatus(int cityId, int knightId, int status)
	{
		if( seed["knights"] != null && seed["knights"]["city"+cityId] != null ) 
		{
			HashObject knight = seed["knights"]["city"+cityId]["knt"+knightId];
			if( knight != null )
			{
			
				knight["knightStatus"].Value = ""+status;
			}
		}
	}
	
	/// <summary>
	/// Returns 0 when any level of the path is missing, so 0 also covers an unknown knight.
	/// </summary>
	public virtual int getGeneralStatus(int cityId, int knightId)
	{
		if( seed["knights"] == null || seed["knights"]["city"+cityId] == null || seed["knights"]["city"+cityId]["knt"+knightId] == null )
		{
			return 0;
		}
		
		return _Global.INT32(seed["knights"]["city"+cityId]["knt"+knightId]["knightStatus"]);
	}

	/// <summary>
	/// Comparator for descending order. For example, a at level 3 with 40 experience and b at level
	/// 3 with 70 experience give a level difference of 0, then 70 − 40 = 30 &gt; 0, so b sorts
	/// first.
	/// </summary>
	protected virtual int lvSortFunc(object a, object b)
	{
		int ret = _Global.INT32((b as HashObject)["knightLevel"]) - _Global.INT32((a as HashObject)["knightLevel"]);
		if( ret == 0 )
		{
			ret = _Global.INT32((b as HashObject)["experience"]) - _Global.INT32((a as HashObject)["experience"]);
		}
		return ret;
	}

	
	//增加将领经验
	public virtual void useExpBoost(int iid, int knightId, Boo.Lang.ICallable okCallback)
	{
		int cityId = GameMain.instance().getCurCityId();
		UnityScript.Lang.Array parameters = new UnityScript.Lang.Array();
		parameters.Add(iid);
		parameters.Add(cityId);
		parameters.Add(knightId);
		HashObject items = Datas.instance().itemlist();
		// A gem price is charged only when the player has no seed entry for the item or its count
		// is "0". Otherwise gems stays 0 and the owned item is used instead.
		int gems = 0;
		if( seed["items"]["i"+iid] == null ) 
		{
			gems = _Global.INT32(items["i"+iid]["price"].Value);
		}
		else if( object.Equals(seed["items"]["i"+iid].Value, "0") ) 
		{
			gems = _Global.INT32(items["i"+iid]["price"].Value);
		}
		parameters.Add(gems);


		// Runs after the server answers. It consumes one owned item if any were held, writes back
		// the new experience and level, applies updateSeed, deducts the captured gem price, then
		// calls okCallback.
		Boo.Lang.ICallable cb = new CallableAction((result) => 
		{
			if (null != seed["items"]["i" + iid] && _Global.INT32(seed["items"]["i" + iid]) > 0)
			{
				MyItems.instance().subtractItem(iid);
			}
			
			seed["knights"]["city"+cityId]["knt"+knightId]["experience"].Value = ""+result["experience"].Value;
			seed["knights"]["city"+cityId]["knt"+knightId]["knightLevel"].Value = result["newlevel"].Value;
            
			if (null != result ["updateSeed"]) 
				UpdateSeed.instance().update_seed (result ["updateSeed"]);
		
			if( gems != 0 ) 
			{
				// Gems count against the current world when the result has no isWorldGem field or
				// that field equals false.
				bool isCurWorld = (null == result["isWorldGem"] || object.Equals(result["isWorldGem"].Value, false));
				Payment.instance().SubtractGems(gems, isCurWorld);
			}
			if (null != okCallback)
				okCallback.Call (new object[0]);
		});
		
		// Both endpoints get the same parameters [iid, cityId, knightId, gems] and the same
		// callback. Only the request differs, chosen by the item id.
		if( iid <= 363 )
		{
			//经验书
			UnityNet.reqGeneralExpBoost(parameters, cb, null);
        }
        else
        {
			//老虎雕像
			UnityNet.reqGeneralExpLevelUp(parameters, cb, null);
		}
		
	}
	
	//安排军团长职责
	public virtual void assignJob(int pos, int kid, Boo.Lang.ICallable okCallback)
	{
		// Parameters go in the order cityId, kid, pos. On success the knight loses one energy,
		// updateSeed is applied, and kid is stored in the leaders field that matches pos. A pos
		// matching none of the four constants updates no leader field.
		int cityId = GameMain.instance().getCurCityId();
		UnityScript.Lang.Array parameters = new UnityScript.Lang.Array();
		parameters.Add(cityId);
		parameters.Add(kid);
		parameters.Add(pos);

		Boo.Lang.ICallable cb = new CallableAction((result) => 
		{
			// Reads the current energy, subtracts 1, and stores the result as an int.
			seed["knights"]["city"+cityId]["knt"+kid]["knightEnergy"].Value = _Global.INT32(seed["knights"]["city"+cityId]["knt"+kid]["knightEnergy"]) - 1;
			
            if (result["updateSeed"] != null) UpdateSeed.instance().update_seed(result["updateSeed"]);
			
			if( pos == POS_CONSTRUCTION )
			{
				seed["leaders"]["city"+cityId]["politicsKnightId"].Value = ""+kid;
			}
            else if (pos == POS_PRAETORIAN)
            {
				seed["leaders"]["city"+cityId]["combatKnightId"].Value = ""+kid;
			}
            else if (pos == POS_ACADEMIC)
            {
				seed["leaders"]["city"+cityId]["intelligenceKnightId"].Value = ""+kid;
			}
            else if (pos == POS_URBAN)
            {
				seed["leaders"]["city"+cityId]["resourcefulnessKnightId"].Value = ""+kid;
			}
			
			// 任务-将领任命
			Quests.instance().checkForElse();
			
			if( okCallback != null ) okCallback.Call(new object[0]);
		});
		
		UnityNet.reqGeneralAssignJob(parameters, cb, null);
	}
	
	//计算经验等级 返回 Array ： 0 = 当前级别经验 1 = 当前级别 2 = 升到下级别的总经验
	public virtual UnityScript.Lang.Array calcExpLvl(string kid)
	{
		// Levelling from level k to k+1 costs k × 20, so the experience already spent is the sum
		// over the levels below. For example, level 4 with 150 total experience gives current = 20
		// + 40 + 60 = 120, and the method returns [30, 4, 80].
		var data = new UnityScript.Lang.Array();
		int cityId = GameMain.instance().getCurCityId();
		//升级得总经验
		int total = _Global.INT32(seed["knights"]["city"+cityId]["knt"+kid]["experience"]);
		//当前的级别
		int lv = _Global.INT32(seed["knights"]["city"+cityId]["knt"+kid]["knightLevel"]);
		//上个级别的经验值
		int current = 0;
		int nextlv = lv*20;
		for( var i = 1 ; i < lv ; i++ )
		{
			current += i * 20; 
		}
		//当前级别的经验
		total = total - current;
		data.Add(total);
		data.Add(lv);
		data.Add(nextlv);
		return data;
	}
	
	//姜领在军团/科技等任职解任
	public virtual void unassignKnight(int positionId, int iKnightId, Boo.Lang.ICallable okCallback)
	{
		// Only [knightId, cityId] are sent. positionId is used just in the callback, which applies
		// updateSeed and then resets the matching leaders field to "0" before calling okCallback.
		int cityId = GameMain.instance().getCurCityId();
		UnityScript.Lang.Array parameters = new UnityScript.Lang.Array();
		parameters.Add(iKnightId);
		parameters.Add(cityId);
		
		Boo.Lang.ICallable cb = new CallableAction((result) => 
		{
			
			Datas ds = Datas.instance();
			UpdateSeed.instance().update_seed(result["updateSeed"]);
			
			if( positionId == POS_URBAN )
			{
				seed["leaders"]["city"+cityId]["resourcefulnessKnightId"].Value = ""+0;
			}
            else if (positionId == POS_PRAETORIAN)
            {
				seed["leaders"]["city"+cityId]["combatKnightId"].Value = ""+0;
			}
            else if (positionId == POS_ACADEMIC)
            {
				seed["leaders"]["city"+cityId]["intelligenceKnightId"].Value = ""+0;
			}
            else if (positionId == POS_CONSTRUCTION)
            {
				seed["leaders"]["city"+cityId]["politicsKnightId"].Value = ""+0;
			}
			
			if( okCallback != null ) okCallback.Call(new object[0]);
			
		});
		
		UnityNet.reqUnassignKnight(parameters, cb, null);
	}
	
	//军团长 - combat 0.5% level加成 
	public virtual float combatBonus()
	{
		// The bonus is the combat leader's level times 0.005, so level 10 gives 0.05. It stays 0
		// when the city has no knights table or the stored leader id matches no knight.
		int cityId = GameMain.instance().getCurCityId();
		int level = 0;
        var cityKnihghts = seed["knights"]["city"+cityId];
        if (cityKnihghts != null)
        {
            var battleKnihght = cityKnihghts["knt" + seed["leaders"]["city" + cityId]["combatKnightId"].Value];
            if (battleKnihght != null)
                level = _Global.INT32(battleKnihght["knightLevel"]);
        }
		
		float combatFactor = 0.005f;
		return level*combatFactor;
	}
	
	//军团长 - politics 0.5% level加成
    public virtual float politicsBonus()
    {
        // Uses the same formula as combatBonus, applied to the knight in politicsKnightId.
        int cityId = GameMain.instance().getCurCityId();
        var cityKnihghts = seed["knights"]["city" + cityId];
        int level = 0;
        if (cityKnihghts != null)
        {
            var battleKnihght = cityKnihghts["knt" + seed["leaders"]["city" + cityId]["politicsKnightId"].Value];
            if (battleKnihght != null)
                level = _Global.INT32(battleKnihght["knightLevel"]);
        }
        float combatFactor = 0.005f;
        return level * combatFactor;
    }
	
	//军团长 - intelligence 0.5% level加成
    public virtual float intelligenceBonus()
    {
        // Uses the same formula as combatBonus, applied to the knight in intelligenceKnightId.
        int cityId = GameMain.instance().getCurCityId();
        HashObject cityKnihghts = seed["knights"]["city" + cityId];
        int level = 0;
        if (cityKnihghts != null)
        {
            var battleKnihght = cityKnihghts["knt" + seed["leaders"]["city" + cityId]["intelligenceKnightId"].Value];
            if (battleKnihght != null)
                level = _Global.INT32(battleKnihght["knightLevel"]);
        }
        float combatFactor = 0.005f;
        return level * combatFactor;
    }

	/// <summary>
	/// Creates the city's knights table if it is missing. The knight is inserted when its id is
	/// free or held by another belongFteId knight, which it replaces. The method returns false and
	/// changes nothing when a regular knight already has that id.
	/// </summary>
	public virtual bool InsertFteKnight(HashObject knightObj) {
		HashObject cityKnights = null;
		int cityId = GameMain.instance().getCurCityId();
		if (seed ["knights"] ["city" + cityId] != null) {
			cityKnights = seed ["knights"] ["city" + cityId.ToString ()];
		} else {
			cityKnights = new HashObject ();
			seed ["knights"] ["city" + cityId.ToString ()] = cityKnights;
		}
		int knightId = _Global.INT32 (knightObj ["knightId"]);
		HashObject temp = cityKnights ["knt" + knightId.ToString ()];
		bool result;
		if (temp == null || temp["belongFteId"] != null) {
			cityKnights ["knt" + knightId.ToString ()] = knightObj;
			result = true;
		} else {
			result = false;
		}
		return result;
	}
	
	/// <summary>
	/// Deletes by the "knt"+id key. It does nothing if the current city has no knights table.
	/// </summary>
	public virtual void RemoveFteKnight(HashObject knightObj) {
		int cityId = GameMain.instance().getCurCityId();
		HashObject cityKnights = seed ["knights"] ["city" + cityId.ToString ()];
		if (cityKnights != null) {
			int knightId = _Global.INT32(knightObj ["knightId"]);
			cityKnights.Remove("knt" + knightId.ToString());
		}
	}

	/// <summary>
	/// Keys of belongFteId knights are gathered first and removed only after the loop, so the table
	/// is not changed while its enumerator is running.
	/// </summary>
	public virtual void ClearFteKnights() {
		int cityId = GameMain.instance().getCurCityId();
		HashObject cityKnights = seed ["knights"] ["city" + cityId.ToString ()];
		if (cityKnights != null) {
			var array = new UnityScript.Lang.Array();
			var enumerator = UnityRuntimeServices.GetEnumerator(cityKnights.Table);
			while (enumerator.MoveNext()) {
				System.Collections.DictionaryEntry element = (System.Collections.DictionaryEntry) enumerator.Current;
				HashObject value = (element.Value as HashObject);
				if (value ["belongFteId"] != null) {
					int knightId = _Global.INT32(value ["knightId"]);
					array.Add("knt" + knightId.ToString());
				}
				UnityRuntimeServices.Update(enumerator, element);
			}
			var length = array.length;
			for (var i = 0; i < length; i++) {
				cityKnights.Remove(array[i] as string);
			}
			array.Clear();
		}
	}

	/// <summary>
	/// Returns true as soon as any knight in the current city has belongFteId.
	/// </summary>
	public virtual bool HasFteKnight() {
		int cityId = GameMain.instance().getCurCityId();
		UnityScript.Lang.Array knightArray = _Global.GetObjectValues(seed ["knights"] ["city" + cityId.ToString ()]);
		int length = knightArray.length;
		HashObject fteKnight = null;
		for (int i = 0; i < length; i++) {
			if ((knightArray[i] as HashObject) ["belongFteId"] != null) {
				fteKnight = knightArray[i] as HashObject;
				break;
			}
		}
		return fteKnight != null;
	}

    /// <summary>
    /// Returns every knight of the current city, highest level first. When any belongFteId knight
    /// exists, all such knights are placed ahead of regular ones. Unlike lvSortFunc, ties in level
    /// are not broken by experience.
    /// </summary>
    public virtual UnityScript.Lang.Array getGenerals()
    {
        int cityId = GameMain.instance().getCurCityId();
        var result = _Global.GetObjectValues(seed["knights"]["city"+cityId.ToString()]);
		int length = result.length;
		HashObject fteKnight = null;
		for (int i = 0; i < length; i++) {
			if ((result[i] as HashObject) ["belongFteId"] != null) {
				fteKnight = result[i] as HashObject;
			}
		}
		if (null != fteKnight) {
		result.Sort(
			delegate(object ao, object bo) {
				HashObject a = ao as HashObject;
				HashObject b = bo as HashObject;
				if (a ["belongFteId"] != null && null == b ["belongFteId"])
					return -1;
				if (null == a ["belongFteId"] && null != b ["belongFteId"])
					return 1;
				var la = _Global.INT32(a ["knightLevel"]);
				var lb = _Global.INT32(b ["knightLevel"]);
				return lb - la;
			}
		);
		} else {
			result.Sort(
				delegate(object ao, object bo) {
					HashObject a = ao as HashObject;
					HashObject b = bo as HashObject;
					var la = _Global.INT32(a ["knightLevel"]);
					var lb = _Global.INT32(b ["knightLevel"]);
					return lb - la;
				}
			);
		}
		return result;
	}

	/// <summary>
	/// Returns null rather than an empty array when the city has no knights. Otherwise the ids
	/// follow getGenerals order.
	/// </summary>
	public virtual int[] GetGeneralIDs() {
		var array = getGenerals ();
		int length = array.length;
		if (length == 0)
			return null;
		int[] ids = new int[length];
		for (int i = 0; i < length; ++i) {
			ids [i] = _Global.INT32 ((array[i] as HashObject) ["knightId"]);
		}
		return ids;
	}

    /// <summary>
    /// Starts from getGenerals and drops any knight whose id equals one of the four leader ids. The
    /// loop runs backward so each removal does not shift entries that are still to be checked.
    /// </summary>
    public virtual UnityScript.Lang.Array getUnassignedGenerals()
    {
        int cityId = GameMain.instance().getCurCityId();
        HashObject leaders = seed["leaders"]["city"+cityId.ToString()];
        UnityScript.Lang.Array result = getGenerals ();
		for (var i = result.length-1; i >= 0; --i) {
			HashObject knight = result[i] as HashObject;
			if (_Global.INT32(knight ["knightId"]) == _Global.INT32(leaders["politicsKnightId"])
			     || _Global.INT32(knight ["knightId"]) == _Global.INT32(leaders["combatKnightId"])
				 || _Global.INT32(knight ["knightId"]) == _Global.INT32(leaders["intelligenceKnightId"])
				 || _Global.INT32(knight ["knightId"]) == _Global.INT32(leaders["resourcefulnessKnightId"])) {
				result.Remove(knight);
			}
		}
        return result;
    }

	//获得当前城市下的军团
	public virtual UnityScript.Lang.Array getLeaders()
	{
		// Builds four rows in the fixed order urban, praetorian, academic, construction. Each row
		// holds its position constant, localized labels and the raw leader id from seed. The
		// incumbent is filled in afterward.
		int cityId = GameMain.instance().getCurCityId();
		int order = GameMain.instance().getCurCityOrder();
		HashObject leaders = seed["leaders"]["city"+cityId.ToString()];
		Datas datas = Datas.instance();
        Boo.Lang.Hash[] result = new Boo.Lang.Hash[]{
            new Boo.Lang.Hash ()
			{
				{"positionId",POS_URBAN},
                {"position",Datas.getArString("Common.Urban")},
				{"info",Datas.getArString("Generals.UrbanToolTip")},
				{"incumbent", string.Empty},
				{"kid",leaders["resourcefulnessKnightId"].Value}
			},
            new Boo.Lang.Hash ()
			{
				{"positionId",POS_PRAETORIAN},
                {"position",Datas.getArString("Common.Praetorian")},
				{"info",Datas.getArString("Generals.PraetorianToolTip")},
				{"incumbent", string.Empty},
				{"kid",leaders["combatKnightId"].Value}
			},
            new Boo.Lang.Hash ()
			{
				{"positionId",POS_ACADEMIC},
				{"position",Datas.getArString("Common.Academic")},
				{"info",Datas.getArString("Generals.AcademicToolTip")},
				{"incumbent", string.Empty},
				{"kid",leaders["intelligenceKnightId"].Value}
			},
            new Boo.Lang.Hash ()
			{
				{"positionId",POS_CONSTRUCTION},
				{"position",Datas.getArString("Common.Construction")},
				{"info",Datas.getArString("Generals.ConstructionToolTip")},
				{"incumbent", string.Empty},
				{"kid",leaders["politicsKnightId"].Value}
			},
        };

        // Boo.Lang.Hash derives from Hashtable, so each row can be cast to Hashtable. The
        // incumbent is the localized show name for the current city order, and it is empty when
        // the post's knight is not found.
        UnityScript.Lang.Array ret = ((UnityScript.Lang.Array)result);
        (ret[0] as Hashtable)["incumbent"] = getKnightShowName(getKnightName(_Global.INT32(leaders["resourcefulnessKnightId"])), order);
        (ret[1] as Hashtable)["incumbent"] = getKnightShowName(getKnightName(_Global.INT32(leaders["combatKnightId"])), order);
        (ret[2] as Hashtable)["incumbent"] = getKnightShowName(getKnightName(_Global.INT32(leaders["intelligenceKnightId"])), order);
        (ret[3] as Hashtable)["incumbent"] = getKnightShowName(getKnightName(_Global.INT32(leaders["politicsKnightId"])), order);

        return ret;
	}
	
	//规定在职人员每日固定吃饭
	public virtual int getLeadersalary(int generalId)
	{
		// Id 0 means an empty post. Otherwise salary is level × salaryRate, for example level 7 ×
		// 20 = 140. The result is 0 when the id is not among the current city's knights.
		if( generalId == 0 ) return 0;
		
		int cityId = GameMain.instance().getCurCityId();
		UnityScript.Lang.Array generalList = _Global.GetObjectValues(seed["knights"]["city"+cityId.ToString()]);
		for( var i = 0 ; i < generalList.length ; i++ )
		{
			if( _Global.INT32((generalList[i] as HashObject)["knightId"]) == generalId )
			{
				return _Global.INT32((generalList[i] as HashObject)["knightLevel"]) * salaryRate;
			}
		}
		return 0;
	}
	
	//遍历职务总工资
	public virtual long getLeadersalarySum(int cityId)
	{
		// Reads the leader ids of the given cityId, but getLeadersalary looks each one up in the
		// current city's knights. Example: leader levels 5 and 3, one empty post and one level 2
		// give 100 + 0 + 60 + 40 = 200. The total is summed in an int and returned as long.
		UnityScript.Lang.Array kids = (UnityScript.Lang.Array) new int[4];
		
		HashObject leaders = seed["leaders"]["city"+cityId];
		
		kids[0] = _Global.INT32(leaders["politicsKnightId"]);
		kids[1] = _Global.INT32(leaders["combatKnightId"]);
		kids[2] = _Global.INT32(leaders["intelligenceKnightId"]);
		kids[3] = _Global.INT32(leaders["resourcefulnessKnightId"]);
		int ret = 0;
		for( var i = 0 ; i < kids.length ; i++ )
		{
			ret += getLeadersalary((int)kids[i]);
		}
		return ret;
	}
	
	public virtual int getLeaderSalaryRate()
	{
		return salaryRate;
	}
	
	/// <summary>
	/// Returns the position constant of the first leader field equal to kid, checked in the order
	/// politics, combat, intelligence, resourcefulness. It returns -1 when kid holds no post.
	/// </summary>
	public virtual int getPosition(string kid)
	{
		int cityId = GameMain.instance().getCurCityId();
		HashObject leaders = seed["leaders"]["city"+cityId];
		
		 //公共事务
		if( _Global.INT32(kid) == _Global.INT32(leaders["politicsKnightId"]) )
		{
			return POS_CONSTRUCTION;
		}
		
		//军事
		if( _Global.INT32(kid) == _Global.INT32(leaders["combatKnightId"]) )
		{
			return POS_PRAETORIAN;
		}
		
		//人口
		if( _Global.INT32(kid) == _Global.INT32(leaders["intelligenceKnightId"]) )
		{
			return POS_ACADEMIC;
		}
		
		//城市经济
		if( _Global.INT32(kid) == _Global.INT32(leaders["resourcefulnessKnightId"]) )
		{
			return POS_URBAN;
		}
		return -1;
	}
	
	/// <summary>
	/// Does a linear search of the current city's knights. Id 0 and a missing knight both return an
	/// empty string.
	/// </summary>
	public virtual string getKnightName(int id)
	{
		if( id == 0 ) return string.Empty;
		
		int cityId = GameMain.instance().getCurCityId();
		UnityScript.Lang.Array generalList = _Global.GetObjectValues(seed["knights"]["city"+cityId.ToString()]);
		for( var i = 0 ; i < generalList.length ; i++ )
		{
			if( _Global.INT32((generalList[i] as HashObject)["knightId"]) == id )
			{
				return (generalList[i] as HashObject)["knightName"].Value as string;
			}
		}
		return string.Empty;
	}
	/// <summary>
	/// Walks every city in seed["cities"] by the key _Global.ap followed by its index, reads that
	/// city's id from its element 0, and searches its knights. The first match across cities wins.
	/// </summary>
	public virtual string getKnightNameInTotalCities(int id)
	{
		if( id == 0 ) return string.Empty;
		
		HashObject cities = seed["cities"];
        HashObject city = null;
		int length = GameMain.instance().getCitiesNumber();
		for(int i = 0;i < length;++i){
            city = cities[_Global.ap + i];
			int cityId = _Global.INT32(city[_Global.ap + 0]);
			UnityScript.Lang.Array generalList = _Global.GetObjectValues(seed["knights"]["city"+cityId.ToString()]);
			for( var j = 0 ; j < generalList.length ; j++ )
			{
				if( _Global.INT32((generalList[j] as HashObject)["knightId"]) == id )
				{
					return (generalList[j] as HashObject)["knightName"].Value as string;
				}
			}
        }
    	return string.Empty;
	}
	
	/// <summary>
	/// Builds a localization key from the city order and the raw knight name. A null or empty name
	/// returns an empty string.
	/// </summary>
	public static string getKnightShowName(string knightName, int cityOrder)
	{
		if( knightName!=null && knightName.Length > 0 )
		{
			return Datas.getArString("Generals.city"+cityOrder+"_GenName"+knightName);
		}
		return string.Empty;
	}

	/// <summary>
	/// Returns "gi{order}_{id}" after remapping. Order 1 keeps its id. Order 4 maps ids below 8 to
	/// id + 9 in set 1 (3 becomes gi1_12), id 8 to gi1_9, and larger ids to id − 8 in set 2 (12
	/// becomes gi2_4). Other orders above 1 send ids of 8 or less to set 2 unchanged. Larger ids go
	/// to set 1, minus 8 only for even orders (order 2, id 11 becomes gi1_3; order 3, id 11 becomes
	/// gi1_11).
	/// </summary>
	public static string getGeneralTextureName(string generalName, int cityOrder)
	{
		int id = _Global.INT32(generalName);
		// This one id gets a fixed texture name before any remapping.
		if (id == 47000) {
			return "halloween_general";
		}

		string res = null;
		int halfGenCount = MAX_GENERAL_CNT_PER_CITY / 2;
		if(cityOrder > 1)
		{
			if(cityOrder == 4)
			{
				cityOrder = 1;
				if(id < halfGenCount)
				{
					id += 9;
				}
				else if(id == halfGenCount)
				{
					id += 1;
				}
				else
				{
					id -= 8;
					cityOrder = 2;
				}
			}
			else if (id > halfGenCount)
			{
				id -= ((cityOrder + 1) % 2) * halfGenCount;
				cityOrder = 1;
			}
			else 
			{
				cityOrder = 2;
			}
		}

		res = "gi" + cityOrder + "_" + id;
		return res;
	}

	/// <summary>
	/// Adapts C# delegates to Boo.Lang.ICallable so lambdas can be passed to UnityNet and the
	/// restart registry.
	/// </summary>
	class CallableAction : Boo.Lang.ICallable
	{
		private Func<object[], object> m_Func;

		public CallableAction(Func<object[], object> func)
		{
			m_Func = func;
		}

		public CallableAction(Action<HashObject> action)
		{
			// Passes the first argument on as a HashObject. It passes null when there are no
			// arguments or the first one is not a HashObject, and the wrapper always returns null.
			m_Func = delegate(object[] args)
			{
				action(args != null && args.Length > 0 ? args[0] as HashObject : null);
				return null;
			};
		}

		public object Call(object[] args)
		{
			return m_Func(args);
		}
	}
}
