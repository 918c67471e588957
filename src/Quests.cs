/*
 * Tracks which quests a player can see, decides which are finished, and claims their rewards,
 * using the quest definitions from Datas and the player's seed from GameMain. validQuests fills
 * unlockedQuests from the seed's display order, prerequisites and level requirement, and also
 * picks the recommended quest. checkAfterValid and checkByType then run checkObjective on each
 * unlocked quest for the current city first and then for the other cities, storing the result on
 * each QuestItem. createDisplayInfor turns that state into category groups for display, and only
 * rebuilds them when isUpdateDisplayInfor has been set. getReward sends the claim to the server,
 * applies the rewards locally in its callback, marks the quest done in the seed and revalidates.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Boo.Lang;
using UnityEngine; 
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;

[System.Serializable]
public class Quests {
	
	[System.Serializable]
	public class DataReward
	{
		public string name;
		public int count;
		public string type;
		public int id;
	}
	
	/// <summary>
	/// One entry of unlockedQuests, keyed there by its int questId. isCheck becomes true once an
	/// objective check has run, and cityId holds the city where the objective was met, or 0 when it
	/// was not met.
	/// </summary>
	[System.Serializable]
	public class QuestItem
	{
		public int questId;
		public bool isFinish;
		public bool isCheck;
		public int cityId;
		
		public virtual HashObject getQuestData()
		{
			HashObject QuestLists = Datas.instance().questlist();
			return QuestLists["q"+questId];
		}
		
		/// <summary>
		/// The objective is read by callers as a triple: index 0 is the objective type, 1 its value
		/// and 2 the target count, each under a _Global.ap-prefixed key.
		/// </summary>
		public virtual HashObject getQuestObjective()
		{
			HashObject QuestLists = Datas.instance().questlist();
			return QuestLists["q"+questId]["objective"];
		}
	}
	
	/// <summary>
	/// Wraps a delegate as an ICallable, so lambdas can be passed to GameMain's restart hooks and
	/// to UnityNet request callbacks.
	/// </summary>
	private class CallableFunc : ICallable
	{
		private Func<object[], object> func;
		
		public CallableFunc(Func<object[], object> func)
		{
			this.func = func;
		}
		
		public object Call(object[] args)
		{
			return func(args);
		}
	}
	
	[System.NonSerialized]
	private static Quests singleton;
	/// <summary>
	/// Creates the instance lazily and registers a restart callback that clears the static field,
	/// so the next call after a game restart builds fresh quest state. A restart hook is registered
	/// each time a new instance is created.
	/// </summary>
	public static Quests instance(){
		if(singleton == null)
		{
			singleton = new Quests();
			GameMain.instance().resgisterRestartFunc(new CallableFunc(delegate(object[] args){singleton=null;  return null; }));
		}
		return singleton;
		
	}
	
	/// <summary>
	/// Count of unlocked quests whose isFinish is true, recomputed by calCompleteNum after every
	/// objective pass.
	/// </summary>
	private int numComplete;
	
	public virtual int GetQuestComp()
	{
		return numComplete;
	}
	
    /// <summary>
    /// Keyed by the boxed int quest id, which is why lookups pass questId directly and enumerations
    /// parse the key back with int.Parse.
    /// </summary>
    private Hashtable unlockedQuests;
    private int unlockedRecommandQuestId;
    /// <summary>
    /// Dirty flag for createDisplayInfor. It starts true so the first call builds the groups, and
    /// the check passes and reward callback set it again when unlocked quests or finish states
    /// change.
    /// </summary>
    private bool isUpdateDisplayInfor;
    
	public Quests(){
		isUpdateDisplayInfor = true;
		unlockedQuests = new Hashtable();
	}
	
	private Dictionary<string,Array> displayQuests;//任务
	private QuestItem recommendedQuest;
	
	public virtual QuestItem recommandQuest
	{
		get { return recommendedQuest; }
	}
	
	public virtual Dictionary<string,Array> nonRecommandQuests
	{
		get { return displayQuests; }
	}
	
	/// <summary>
	/// Returns at once unless the dirty flag is set. Otherwise it rebuilds displayQuests from
	/// scratch: the recommended quest is held apart and every other unlocked quest goes into a list
	/// keyed by its localized category string. Quests with the same category text share one list,
	/// in hashtable enumeration order.
	/// </summary>
	public virtual void createDisplayInfor()
	{
		QuestItem questItem = null;
		int questId;
		if(isUpdateDisplayInfor)
		{
			displayQuests = new Dictionary<string,Array>();
			recommendedQuest = null;
		}
		else
			return;
		
		// Zero means validQuests found no recommended quest, so recommendedQuest stays null.
		if(unlockedRecommandQuestId != 0)
			recommendedQuest = unlockedQuests[unlockedRecommandQuestId] as QuestItem;
		
		foreach (DictionaryEntry pair in unlockedQuests)
		{
			questId = int.Parse(pair.Key.ToString());
			if(questId == unlockedRecommandQuestId)
				continue;
			questItem = pair.Value as QuestItem;
			
			string arStr = Datas.getArString("questCategory.q"+questId);
			Array arrTmep;
			if(displayQuests.ContainsKey(arStr))
				(displayQuests[arStr] as Array).Push(questItem);
			else
			{
				arrTmep = new Array();
				arrTmep.Push(questItem);
				displayQuests[arStr] = arrTmep;
			}
		}
		
		this.isUpdateDisplayInfor = false;
	}
	
	public virtual void init(object sd)
	{
	}
	
	/// <summary>
	/// Converts through _Global.INT64; callers cast the long to int when they need an objective
	/// number.
	/// </summary>
	private long local_parseInt(object _obj)
	{
		return _Global.INT64( _obj );
	}
	
	/// <summary>
	/// Each checkFor method builds a set of objective type codes, as strings mapped to 1, and
	/// rechecks only the unlocked quests whose objective type is in that set. For example, this one
	/// covers objective types 3 and 4.
	/// </summary>
	public virtual void checkForTroop()
	{
		Hash array = new Hash();
		array.Add("3",1);
		array.Add("4",1);
		checkByType(array);
	}
	public virtual void checkForBuilding()
	{
		Hash array = new Hash();
		array.Add("1",1);
		array.Add("5",1);
		array.Add("6",1);
		array.Add("9",1);
		array.Add("15",1);
		checkByType(array);
	}
	public virtual void checkForMarch()
	{
		Hash array = new Hash();
		array.Add("7",1);
		checkByType(array);
	}
	public virtual void checkForTechnology()
	{
		Hash array = new Hash();
		array.Add("2",1);
		checkByType(array);
	}
	public virtual void checkForElse()
	{
		Hash array = new Hash();
		array.Add("999",1);
		array.Add("6",1);
		checkByType(array);
	}
	
	/// <summary>
	/// Returns whether the quest's objective is met in the given city. For types below 999, a
	/// measured checkValue is compared against objective_count. Type 999 uses a check chosen by
	/// quest id. Any type above 999 returns false.
	/// </summary>
	public virtual bool checkObjective(QuestItem questItem,int currentcityid)
	{
		HashObject seed = GameMain.instance().getSeed();
		HashObject questObj = questItem.getQuestObjective();
		int questId = questItem.questId;
		int objective_type = (int)local_parseInt(questObj[_Global.ap+0].Value);
	 	int objective_value = (int)local_parseInt(questObj[_Global.ap+1].Value);
	 	int objective_count = (int)local_parseInt(questObj[_Global.ap+2].Value);

	 	bool bCheckResult = false;
	 
	 	int checkValue = 0;
	 	
		// An unknown type below 999 leaves checkValue at 0, so it passes only when objective_count
		// is 0 or less.
		if(objective_type < 999)
	 	{
		 	switch(objective_type)
		 	{
		 		case 1:
		 			checkValue = Building.instance().getMaxLevelForType(objective_value,currentcityid);
		 		break;
		 		case 2:
		 			checkValue = Research.instance().getMaxLevelForType(objective_value);
		 		break;
		 		case 3:
		 			checkValue = Barracks.instance().getUnitCountForType(objective_value,currentcityid);
		 		break;
		 		case 4:
		 			checkValue = Walls.instance().getUnitCountByTypeAndCity(objective_value,currentcityid);
		 		break;
		 		case 5:
		 		case 9:
		 			checkValue = (int)Resource.instance().getCountForType(objective_value,currentcityid);
		 		break;
		 		case 6:
		 			switch(objective_value)
		 			{
		 				case 0:
		 					// Tax rate is treated as a percentage of population: a rate of 20 with
		 					// population 1000 gives 200.
		 					checkValue = (int)(Resource.instance().taxRate(currentcityid)*0.01f*Resource.instance().populationCount(currentcityid));
		 					break;
		 				case 1:
		 				case 2:
		 				case 3:
		 				case 4:
		 				checkValue = Resource.instance().getResourceHourlyProduction(objective_value,currentcityid);
		 				break;
		 				case 9:
		 					checkValue = (int)Resource.instance().populationCap(currentcityid);
		 					break;
		 				default:
		 					checkValue = Building.instance().getLevelsSumForType(objective_value,currentcityid);
		 				break;
		 			}
		 		break;
		 		// Type 7 walks the city's wilderness tiles and sets the result directly. A tile
		 		// passes when its level reaches objective_count and, if objective_value is
		 		// non-zero, its tileType equals that value. checkValue stays 0 here.
		 		case 7:
		 			HashObject wildernessHash = seed["wilderness"]["city"+currentcityid];
		 			
		 			foreach(DictionaryEntry pair in wildernessHash.Table)
					{
						HashObject ownHash = pair.Value as HashObject;
						if(objective_value != 0)
						{
							if(local_parseInt(ownHash["tileType"].Value)==objective_value && local_parseInt(ownHash["tileLevel"].Value)>=objective_count)
								bCheckResult=true;
						}
						else
						{
							if(local_parseInt(ownHash["tileLevel"].Value)>=objective_count)
								bCheckResult=true;
						}
					}
					
		 		break;
		 		
		 		case 15:
		 			checkValue = Building.instance().getCountForType(objective_value,currentcityid);
		 			break;
		 		default:
		 			break;
		 	}
		 	// For type 7 this comparison can also pass on its own, when objective_count is 0 or
		 	// less.
		 	if(checkValue>=objective_count)
		 		bCheckResult = true;
	 	}
	 	else if(objective_type == 999)
	 	{
	 		if(questId >= 11002 && questId <= 11060)//玩家升级
	 		{
	 			if(local_parseInt(seed["xp"]["lvl"].Value) >= objective_count)
	 				bCheckResult = true;
	 		}
	 		else if(questId == 1082)//已经加入联盟
	 		{
	 			if(seed["allianceDiplomacies"] != null && local_parseInt(seed["allianceDiplomacies"]["allianceId"].Value) > 0)
	 				bCheckResult = true;
	 		}
	 		else if(questId == 1502)//建立第二座城市
	 		{
	 			Array array = _Global.GetObjectValues(seed["cities"]);
	 			if(array.length >= 2)
	 				bCheckResult = true;
	 		}
	 		else if(questId == 3500)//神器在城市已配置
	 		{
	 			if(seed["artifactSets"]["inventory"]["as20110"] != null && _Global.INT32(seed["artifactSets"]["inventory"]["as20110"]) > 0)
	 				bCheckResult = true;
	 		}
	 		else if(questId == 1201 || questId == 1202 || questId == 1203 || questId == 1204)
	 		{
	 			int checkpointLevel = 0;
				
				if(checkpointLevel>0)
					bCheckResult = true;
				
	 		}
	 		else if(questId == 7901)//扩张王国（测试）
	 		{
	 			HashObject wildernessHash2;
	 			Array array = _Global.GetObjectValues(seed["cities"]);
	 			if(array.length > 1)
	 				bCheckResult = true;
	 			else
	 			{
					HashObject citiesHash = seed["cities"];
					foreach(DictionaryEntry citypair in citiesHash.Table)
					{
						HashObject tempCityHash = citypair.Value as HashObject;
						wildernessHash2 = seed["wilderness"]["city"+tempCityHash[_Global.ap+0].Value];
						foreach(DictionaryEntry pair in wildernessHash2.Table)
						 {
						 	 HashObject ownHash2 = pair.Value as HashObject;
							 if(Attack.instance().wildernessBuildCityCheck(ownHash2["xCoord"].Value,ownHash2["yCoord"].Value))
							 	 bCheckResult = true;
						 }
						
					}	
	 			}
	 		}
	 		else if(questId == 8002)//制作指南针引导
	 		{
	 			if(local_parseInt(seed["num_neighbors"].Value) >= 5 || local_parseInt(seed["items"]["i1202"].Value)>0)
	 				bCheckResult = true;
	 			
	 		}
	 		else if(questId == 8003)//制作训练盾牌引导
	 		{
	 			if(local_parseInt(seed["items"]["i1101"].Value) >= 4 || local_parseInt(seed["items"]["i1102"].Value) >=2 || local_parseInt(seed["items"]["i1103"].Value)>=1)
	 				bCheckResult = true;
	 		}
	 		else if(questId == 8004)
	 		{
	 			if(local_parseInt(seed["items"]["i1103"].Value) >= 4 || local_parseInt(seed["items"]["i1104"].Value)>=3 || local_parseInt(seed["items"]["i1105"].Value)>=10)
	 				bCheckResult = true;
	 		}
	 		else if(questId == 21095)//初始免费商人引导
	 		{
	 		}
	 		else if(questId == 999001)
	 		{
	 			if(seed["knights"]["city"+currentcityid] != null)
	 				bCheckResult = true;
	 		}
	 		else if(questId == 999002)
	 		{
	 			if(seed["leaders"]["city"+currentcityid] != null)
	 			{
	 				long[] intarray = new long[]{local_parseInt(seed["leaders"]["city"+currentcityid]["combatKnightId"].Value),
						local_parseInt(seed["leaders"]["city"+currentcityid]["intelligenceKnightId"].Value),
						local_parseInt(seed["leaders"]["city"+currentcityid]["politicsKnightId"].Value),
						local_parseInt(seed["leaders"]["city"+currentcityid]["resourcefulnessKnightId"].Value)};
					Array idArray = intarray;
					if(_Global.MaxValue(idArray)>0)
	 					bCheckResult = true;
	 			}
	 		}
	 		else if(questId == 999010)
	 		{
	 			if(Resource.instance().taxRate(currentcityid) == 20)
	 				bCheckResult = true;
	 		}
	 		else if(questId == 999020)
	 		{
	 			if(seed["items"]["i10020"] == null)
	 				bCheckResult = true;
	 		}
	 		else if(questId == 999021)
	 		{
	 			string playerName = seed["players"]["u"+Datas.instance().tvuid()]["n"].Value as string;
	 			string userNameStr = null;
	 			if(seed["newuserstring"] != null)
	 				userNameStr = seed["newuserstring"].Value as string;
	 			else
	 				userNameStr = "NewUser";
	 			bCheckResult = checkUserName(playerName,"NewUser");
				if(bCheckResult)
					bCheckResult = checkUserName(playerName,userNameStr);
	 		}
	 	}
	 	return bCheckResult;
	}
	
	/// <summary>
	/// Returns true when playerName does not begin with userNameStr. For example, "NewUser42"
	/// against "NewUser" gives false, and "Bob", which is shorter than the prefix, gives true.
	/// </summary>
	private bool checkUserName(string playerName,string userNameStr)
	{
		bool result = false;
		string newString = null;
		if(playerName.Length>=userNameStr.Length)
		{
			newString = playerName.Substring(0,userNameStr.Length);
			if(newString != userNameStr)
				result = true;
			else
				result = false;
		}
		else
			result = true;
		return result;
	}
	
	/// <summary>
	/// Builds the reward list from the four parts of the quest's reward data. Part 0 holds resource
	/// amounts indexed by resource id. Parts 1 and 2 hold [id, count] pairs for units and items.
	/// Part 3 holds special amounts at indexes 0, 1 and 2. Only entries with positive amounts
	/// become DataReward objects.
	/// </summary>
	public virtual Array rewards(int questId)
	{
		HashObject QuestLists = Datas.instance().questlist();
		HashObject seed = GameMain.instance().getSeed();
		HashObject tempdataObj = QuestLists["q"+questId];
		Array rews = new Array();
			HashObject part1 = tempdataObj["reward"][_Global.ap+0];
			Array array = _Global.GetObjectValues(part1);
			int i = 0;
			DataReward dataReward = null;
			// The loop index is the resource id. For example, amounts {0, 500, 0} yield one
			// resource reward with id 1 and count 500.
			for(i=0;i<array.length;i++)
			{
				if(local_parseInt(part1[_Global.ap+i].Value) > 0)
				{
					dataReward = new DataReward();
					dataReward.name = Datas.getArString("ResourceName."+_Global.ap+i);
					dataReward.count = _Global.INT32(part1[_Global.ap+i]);
					dataReward.type = "resource";
					dataReward.id = i;
					rews.push(dataReward);
				}
			}
			
			part1=tempdataObj["reward"][_Global.ap+1];
			array = _Global.GetObjectValues(part1);
			for(i=0;i<array.length;i++)
			{
				// A pair is used only if both its id and its count are positive.
				if(_Global.INT32(part1[_Global.ap+i][_Global.ap+0])>0 && _Global.INT32(part1[_Global.ap+i][_Global.ap+1])>0)
				{
					dataReward = new DataReward();
					dataReward.name = Datas.getArString("unitName.u"+part1[_Global.ap+i][_Global.ap+0].Value);
					dataReward.count = _Global.INT32(part1[_Global.ap+i][_Global.ap+1]);
					dataReward.type = "unit";
					dataReward.id = _Global.INT32(part1[_Global.ap+i][_Global.ap+0]);
					rews.push(dataReward);
				}
			}
			part1=tempdataObj["reward"][_Global.ap+2];
			array = _Global.GetObjectValues(part1);
			for(i=0;i<array.length;i++)
			{
				if(_Global.INT32(part1[_Global.ap+i][_Global.ap+0])>0&&_Global.INT32(part1[_Global.ap+i][_Global.ap+1])>0)
				{
					dataReward = new DataReward();
					dataReward.name = Datas.getArString("itemName.i"+part1[_Global.ap+i][_Global.ap+0].Value);
					dataReward.count = _Global.INT32(part1[_Global.ap+i][_Global.ap+1]);
					dataReward.type = "item";
					dataReward.id = _Global.INT32(part1[_Global.ap+i][_Global.ap+0]);
					rews.push(dataReward);
				}
			}
			string specialName = null;
			int count = 0;
			part1=tempdataObj["reward"][_Global.ap+3];
			array = _Global.GetObjectValues(part1);
			// The index selects the reward kind, and giveRewards switches on that same index
			// through DataReward.id, so the two switches must stay aligned.
			for(i=0;i<array.length;i++)
			{
				count = _Global.INT32(part1[_Global.ap+i]);
				if(count>0)
				{
					switch (i)
					{
						case 0:
							specialName = Datas.getArString("Common.gold");
							break;
						case 1:
							specialName = Datas.getArString("Common.Glory");
							break;
						case 2:
							specialName = Datas.getArString("Common.Level");
							break;
						default:
							break;
					}
					
					dataReward = new DataReward();
					dataReward.name = specialName;
					dataReward.count = count;
					dataReward.type = "special";
					dataReward.id = i;
					rews.push(dataReward);
				}
			}
			return rews;
	}
	
	/// <summary>
	/// Claims a quest reward from the server. fromCityId is the city stored on the unlocked
	/// QuestItem, which is 0 if the objective has not been met. It falls back to the current city
	/// when the quest is not in unlockedQuests. The request carries [fromCityId, toCityId,
	/// questId], and no error callback is passed.
	/// </summary>
	public virtual void getReward(int questId,ICallable successFunc)
	{
		int fromCityId;
		if(unlockedQuests.Count == 0 || unlockedQuests[questId] == null)
			fromCityId = GameMain.instance().getCurCityId();
		else
			fromCityId = (unlockedQuests[questId] as QuestItem).cityId; 
		
		int toCityId = GameMain.instance().getCurCityId();
		HashObject seed = GameMain.instance().getSeed();
		
		Array ReqData = new Array();
		ReqData.Add(fromCityId);
		ReqData.Add(toCityId);
		ReqData.Add(questId);
		
		// Runs after a successful server reply. Rewards are applied to the local seed first, then
		// the server's updateSeed is applied over it.
		ICallable callFun = new CallableFunc(delegate(object[] args){
			HashObject result = args[0] as HashObject;
			giveRewards(questId);
			switch(questId)
			{
				// These two quests also take one of each of their three required items from the
				// seed count.
				case 8003:
					seed["items"]["i1101"].Value = local_parseInt(seed["items"]["i1101"].Value)-1;
					seed["items"]["i1102"].Value = local_parseInt(seed["items"]["i1102"].Value)-1;
					seed["items"]["i1103"].Value = local_parseInt(seed["items"]["i1103"].Value)-1;
					break;
				case 8004:
					seed["items"]["i1103"].Value = local_parseInt(seed["items"]["i1103"].Value)-1;
					seed["items"]["i1104"].Value = local_parseInt(seed["items"]["i1104"].Value)-1;
					seed["items"]["i1105"].Value = local_parseInt(seed["items"]["i1105"].Value)-1;
					break;
				default:
					break;
			}
			
			// Marks the quest done so that the validQuests call below will not unlock it again.
			// The hash is rebuilt, and every existing quest entry is set to "1" along with the new
			// one.
			if(seed["quests"]["q"+questId] == null)
			{
				HashObject temphash = new HashObject();
				foreach(DictionaryEntry tempPair in seed["quests"].Table)
				{
					temphash[tempPair.Key+""] = new HashObject("1");
				}
				temphash["q"+questId] = new HashObject("1");
				seed["quests"] = temphash;
			}
			
			if(result["updateSeed"] != null)
				UpdateSeed.instance().update_seed(result["updateSeed"]);
			
			// Removing the quest changes the unlocked set, so the display groups must be rebuilt.
			if(unlockedQuests.ContainsKey(questId))
			{
				unlockedQuests.Remove(questId);
				isUpdateDisplayInfor = true;
			}
			
			updateQuestData();
			// Reports full achievement progress only when Datas maps this quest to a non-empty
			// achievement id.
			string ArchiveName = Datas.instance().GetArchiveMentId(questId);
			if(!String.IsNullOrEmpty(ArchiveName))
				GameCenterHelper.ReportAchievementProgress(ArchiveName, 100f);
			
			if( successFunc != null )
				successFunc.Call( new object[]{result} );
			return null;
		});
		UnityNet.reqQuestRewards(ReqData, callFun, null);
	}
	
	/// <summary>
	/// Applies every entry from rewards(questId) to the current city and player state. Resources
	/// and units go to the current city, not the city where the objective was met. It finishes by
	/// refreshing the resource info.
	/// </summary>
	public virtual void giveRewards(int questId)
	{
		HashObject seed = GameMain.instance().getSeed();
		int curCityId = GameMain.instance().getCurCityId();
		HashObject QuestLists = Datas.instance().questlist();
		Array rews = rewards(questId);
		 
		DataReward dataReward =null;
		for(int i=0;i<rews.length;i++)
		{
			dataReward = rews[i] as DataReward;
			switch (dataReward.type)
			{
				case "resource":
					Resource.instance().addToSeed(dataReward.id,dataReward.count,curCityId);
				
				break;
				
				case "unit":
					Barracks.instance().addUnitsToSeed(dataReward.id,dataReward.count,curCityId);
				
				break;
				
				case "item":
					int tmpid = _Global.INT32(dataReward.id);
					MyItems.instance().AddItem(tmpid, dataReward.count);
				break;
				case "special":
					switch (dataReward.id)
					{
							case 0:
								//gold
								Payment.instance().AddGems(dataReward.count);
								break;
							case 1:
								//might
								seed["player"]["might"].Value = _Global.INT64(seed["player"]["might"])+dataReward.count;
								LevelUp.instance().check();
							break;
							case 2:
								//title
								seed["player"]["title"] = QuestLists["q"+questId]["reward"][_Global.ap+3][_Global.ap+2];
							break;
					}
				break;
			}
		}
		Resource.instance().UpdateRecInfo();
	}
	
	/// <summary>
	/// Revalidates without resetting quests that are already unlocked, then rechecks every
	/// objective. initQuestData differs only in passing true, which recreates an item for every
	/// quest that qualifies.
	/// </summary>
	public virtual void updateQuestData()
	{
		validQuests(false);
		checkAfterValid();
	}

	public virtual void initQuestData()
	{
		validQuests(true);
		checkAfterValid();
	}
	
	
	/// <summary>
	/// Adds a QuestItem for each quest in the seed's display order that has quest data, is not yet
	/// marked done in the seed, meets the level requirement and has all its prerequisites done.
	/// Entries are only added or replaced here, never removed. Afterwards the recommended quest is
	/// the first quest in the recommendation order that is unlocked.
	/// </summary>
	public virtual void validQuests(bool isInit)
	{
		HashObject QuestLists = Datas.instance().questlist();
		HashObject seed = GameMain.instance().getSeed();
		Array questDisplayOrderArray = _Global.GetObjectValues(seed["questdisplayorder"]);
		Array questRecOrderArray = _Global.GetObjectValues(seed["questrecommendationorder"]);
		HashObject tempdataObj = null;
		int questId = 0;
		string[] questPrerequisites = null;
		bool isUnlock = false;
		QuestItem questItem = null;
		int i = 0;
		int a=0;
		HashObject seedQuest = seed["quests"];
		for(i=0;i<questDisplayOrderArray.length;i++)
		{
			questId = _Global.INT32(questDisplayOrderArray[i]);
			tempdataObj = QuestLists["q"+questId];
			isUnlock = true;
			if(tempdataObj == null)
				continue;
				
			// Ids 11002 through 11200 are never unlocked from the display order.
			if (questId > 11001 && questId <= 11200)
			{
				continue;
			}
			// Outside init, existing items are kept so their finish state and city survive the
			// pass.
			if(!isInit && unlockedQuests.ContainsKey(questId))
				continue;
			
			// A quest is treated as done only when its seed entry exists and converts to true.
			if(seedQuest["q"+questId] == null || !Boo.Lang.Runtime.RuntimeServices.ToBool(seedQuest["q"+questId].Value))
			{
				// The quest's levelreq is compared against the player's title value.
				if(tempdataObj["levelreq"] != null && _Global.INT32(seed["player"]["title"]) < _Global.INT32(tempdataObj["levelreq"]))
					continue;
				if(tempdataObj["prerequisite"].Value == null || object.Equals(tempdataObj["prerequisite"].Value, String.Empty))
				{
					questItem = new QuestItem();
					questItem.questId = questId;
					questItem.isFinish = false;
					questItem.isCheck = false;
					questItem.cityId = 0;
					unlockedQuests[questId] = questItem;
				}
				else
				{
					// Prerequisites are a comma-separated id list, and each id must have a seed
					// entry equal to "1". Prerequisites 9999 and 99999 only need the entry to
					// exist. For example, "12,9999" with q12 set to "1" and q9999 set to "0" still
					// unlocks.
					questPrerequisites = (tempdataObj["prerequisite"].Value as string).Split(","[0]);
					for(a=0;a<questPrerequisites.Length;a++)
					{
						if(seedQuest["q"+questPrerequisites[a]] == null)
						{
							isUnlock = false;
							break;
						}
	
						if(	seedQuest["q"+questPrerequisites[a]] != null && !object.Equals(seedQuest["q"+questPrerequisites[a]].Value, "1"))
						{
							if(_Global.INT32(questPrerequisites[a])!=9999 && _Global.INT32(questPrerequisites[a])!=99999)
							{
								isUnlock = false;
								break;
							}
						}
					}
					if(isUnlock)
					{
						questItem = new QuestItem();
						questItem.questId = questId;
						questItem.isFinish = false;
						questItem.isCheck = false;
						questItem.cityId = 0;
						unlockedQuests[questId] = questItem;
					}
				}
			}
		}

		unlockedRecommandQuestId = 0;
		for(i=0;i<questRecOrderArray.length;i++)
		{
			// The recommendation order is read by the key _Global.ap+i, so its keys are expected
			// to run from index 0.
			questId = _Global.INT32(seed["questrecommendationorder"][_Global.ap+i]);
			questItem = unlockedQuests[questId] as QuestItem;
			if(questItem != null)
			{
				unlockedRecommandQuestId = questId;
				break;	
			}
		}
	}
	
	
	/// <summary>
	/// Like checkAfterValid, but only for quests whose objective type string is a key in types with
	/// a true value. It ends by always setting the dirty flag, whatever the results were.
	/// </summary>
	public virtual void checkByType(Hashtable types)
	{
		QuestItem questItem = null;
		int questId;
		HashObject neighborHash = null;
		int cityId = 0;
		bool bCheck;
		string tmpObjectType;
		bool oldFinish;
		HashObject seed = GameMain.instance().getSeed();
		HashObject neighborHash2 = seed["cities"];
		int curcityid = GameMain.instance().getCurCityId(); 
		foreach (DictionaryEntry pair in unlockedQuests)
		{
			questItem = pair.Value as QuestItem;
			questId = int.Parse(pair.Key.ToString());
			HashObject questOjbective = questItem.getQuestObjective() as HashObject;
			tmpObjectType = questOjbective[_Global.ap+0].Value as string;
			if(Boo.Lang.Runtime.RuntimeServices.ToBool(types[tmpObjectType]))
			{
				oldFinish = questItem.isFinish;
				bCheck = checkObjective(questItem,curcityid);
				if(bCheck)
				{
					questItem.isCheck = true;
					questItem.isFinish = true;
					questItem.cityId = curcityid;
				}
				else
				{
					// The other cities are tried only when the current city fails, and the first
					// city that passes is recorded in cityId.
					foreach(DictionaryEntry unlockPair in neighborHash2.Table)
					{
						neighborHash = unlockPair.Value as HashObject;
						cityId = _Global.INT32(neighborHash[_Global.ap+0]);
						if(cityId == curcityid)
							continue;
						bCheck = checkObjective(questItem,cityId);
						if(bCheck)
						{
							questItem.isCheck = true;
							questItem.isFinish = true;
							questItem.cityId = cityId;
							break;
						}
					}
					if(!bCheck)
					{
						questItem.isCheck = true;
						questItem.isFinish = false;
						questItem.cityId = 0;
					}
				}
				
				// A change in finish state means the display groups are out of date.
				if(oldFinish != bCheck)
					isUpdateDisplayInfor = true;	
				}
		}
		calCompleteNum();
		// The main chrome quest tip is refreshed with the new completed count.
		MenuMgr.getInstance().MainChrom.setQuestTipForMainchrom(numComplete);
		isUpdateDisplayInfor = true;
	}
	
	private void calCompleteNum(){
		QuestItem questItem = null;
		int n_count = 0;
		foreach (DictionaryEntry pair in unlockedQuests)
		{
			questItem = pair.Value as QuestItem;
			if(questItem.isFinish)
				n_count+=1;
		}
		numComplete = n_count;
	}
	
	/// <summary>
	/// Runs checkObjective for every unlocked quest: first the current city, then each other city
	/// until one passes. It stores the outcome on the QuestItem and updates the completed count and
	/// the main chrome tip.
	/// </summary>
	private void checkAfterValid()
	{
		HashObject neighborHash = null;
		int cityId = 0;
		QuestItem questItem = null;
		int questId;
		bool bCheck;
		bool oldFinish;
		HashObject seed = GameMain.instance().getSeed();
		Hashtable neighborHash2 = seed["cities"].Table;
		int curcityid = GameMain.instance().getCurCityId(); 
		foreach (DictionaryEntry pair in unlockedQuests)
		{
			questItem = pair.Value as QuestItem;
			questId = int.Parse(pair.Key.ToString());
			
			oldFinish = questItem.isFinish;
			
			
			
			bCheck=checkObjective(questItem,curcityid);
			if(bCheck)
			{
				questItem.isCheck = true;
				questItem.isFinish = true;
				questItem.cityId = curcityid;
			}
			else
			{
				foreach (DictionaryEntry unlockPair in neighborHash2)
				{
					neighborHash = unlockPair.Value as HashObject;
					cityId = _Global.INT32(neighborHash[_Global.ap+0]);
					if(cityId == curcityid)
						continue;
					bCheck=checkObjective(questItem,cityId);
					if(bCheck)
					{
						questItem.isCheck = true;
						questItem.isFinish = true;
						questItem.cityId = cityId;
						break;
					}
				}
				if(!bCheck)
				{
					questItem.isCheck = true;
					questItem.isFinish = false;
					questItem.cityId = 0;
				}
			}
			
			if(oldFinish != bCheck)
				isUpdateDisplayInfor = true;
		}
		
		calCompleteNum();
		MenuMgr.getInstance().MainChrom.setQuestTipForMainchrom(numComplete);
	}
}
