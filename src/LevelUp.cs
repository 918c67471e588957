/*
 * Tracks the player's level progress and claims level-up quests from the server, then builds the
 * unlock and reward lists that the level-up menu reads. init stores the seed, and init2 builds a
 * per-level index of level quests from the quest list. check compares the seed's XP level with
 * currentLevel and calls claim for the next run of levels. A successful claim updates the seed and
 * calls open, which fills unlockArray and rewardArray and pushes the menu. Further checks are
 * ignored until CloseMenu clears menuOpened.
 */
using System;
using System.Collections;

[System.Serializable]
public class LevelUp {
	[System.NonSerialized]
	static LevelUp singleton;

	private HashObject seed;
	/// <summary>
	/// Set by open and cleared only by CloseMenu; while it is true, check returns without claiming
	/// anything.
	/// </summary>
	private bool menuOpened;
	
	/// <summary>
	/// Keyed by level as a string. Within a level, the first letter of each entry key chooses how
	/// open presents it: "b" is a building, "t" is a unit, anything else is a fort. The value is
	/// the id that is put into the text keys and texture names.
	/// </summary>
	public Hashtable unlock = new Hashtable(){
		{"2",new Hashtable{
			{"t-supplytruck",6},
			{"t-infantry",5},
			{"b-barracks",Constant.Building.BARRACKS}
		}},
	
		{"3",new Hashtable{
			{"b-embassy",Constant.Building.EMBASSY},
			{"b-generalsquarters",Constant.Building.GENERALS_QUARTERS},
			{"b-aircontrol",Constant.Building.BLACKSMITH},
			{"b-rallypoint",Constant.Building.RALLY_SPOT}
		}},
		
		{"4",new Hashtable{
			{"t-suplycarts",9},
			{"t-cavalry",8},
			{"b-factory",Constant.Building.WORKSHOP},
			{"b-perimeter",Constant.Building.WALL},
			{"b-supplybunker",Constant.Building.STOREHOUSE},
			{"b-satellitestation",Constant.Building.WATCH_TOWER}
		}},
		
		{"5",new Hashtable{
			{"t-swordman",7},
			{"b-tankdepot",Constant.Building.STABLE},
			{"b-reliefstation",Constant.Building.RELIEF_STATION}
		}},
		
		{"6",new Hashtable{
			{"t-ballistae",11},
			{"f-defensiveTrebuchet", 52}
		}},
		
		{"7",new Hashtable{
			{"f-trap", 53},
			{"f-calrops", 54},
			{"b-roundtower",Constant.Building.MUSEUM}
		}},
		
		{"8",new Hashtable{
			{"t-supplywagon",2},
			{"f-Wall-mountedCroosbows", 55}
		}},
		
		{"12",new Hashtable{
			{"t-heavycavalry",13}
		}},
		
		{"16",new Hashtable{
			{"t-batteringrams",10}
		}},
		
		{"20",new Hashtable{
			{"t-catapults",12}
		}}
	};
	
	public Hashtable unlockhelps = new Hashtable(){
		{"1","surveyhelp"}
	};
	
	/// <summary>
	/// Filled by initUnlockHelp with one UnlockHelp per entry in unlockhelps; open reads it to add
	/// help items at their unlock level.
	/// </summary>
	public UnityScript.Lang.Array unlockhelpList = new UnityScript.Lang.Array();
	
	int currentLevel;
	/// <summary>
	/// Maps _Global.ap plus a level number to a HashObject holding that level's quest key under
	/// "qid". It is null until init2 builds it, and reInit sets it back to null.
	/// </summary>
	HashObject objLevel ;
	int MAX_LEVEL;
	HashObject questlist;
	/// <summary>
	/// The highest starting level passed to claim since the last init2. A repeated check for the
	/// same level returns early instead of sending a second request.
	/// </summary>
	int checkLevel = 0;
	
	/// <summary>
	/// Both lists are cleared and refilled by open and setRewards, and the menu reads them through
	/// GetUnlockItems and GetRewards.
	/// </summary>
	UnityScript.Lang.Array unlockArray = new UnityScript.Lang.Array();
	UnityScript.Lang.Array rewardArray = new UnityScript.Lang.Array();
	
	/// <summary>
	/// Creates the instance lazily and registers a restart callback that nulls it, so the next call
	/// after a game restart builds a fresh instance.
	/// </summary>
	public static LevelUp instance() {
		if(singleton == null)
        {
			singleton = new LevelUp();
			GameMain.instance().resgisterRestartFunc(new CompilerGenerated.ObjectFunc(delegate{singleton = null; return null;}));
        }
		return singleton;
	}

	/// <summary>
	/// Must run before check or open, because init2 and claim read seed directly.
	/// </summary>
	public virtual void init(HashObject sd) {
		this.seed = sd;
		initUnlockHelp();
	}

	/// <summary>
	/// Forces the next init2 to rebuild the level index and reset currentLevel and checkLevel.
	/// </summary>
	public virtual void reInit() {
		objLevel = null;
	}

	/// <summary>
	/// Does work only when objLevel is null, so repeated calls are cheap. currentLevel ends up as
	/// the highest level whose quest the seed marks as 1, with a minimum of 1.
	/// </summary>
	public virtual void init2() {
		if(objLevel == null)
		{
			questlist = Datas.instance().questlist();
			currentLevel = 1;
			checkLevel = 0;
			objLevel = new HashObject();
			UnityScript.Lang.Array questlistKeys = _Global.GetObjectKeys(questlist);
			for(int i=0;i<questlistKeys.length;i++)
				{
					int index=0;
					HashObject subVo=new HashObject();
					subVo=questlist[(string)Convert.ToString(questlistKeys[i])] as HashObject;
					// objective[2] holds the level number. It stays 0 when missing, and the filter
					// below then skips the quest.
					if(subVo["objective"][_Global.ap+2]!=null)
					{
						index=_Global.INT32(questlist[(string)Convert.ToString(questlistKeys[i])]["objective"][_Global.ap+2]);
					}
				
					int qType=_Global.INT32(questlist[(string)Convert.ToString(questlistKeys[i])]["objective"][_Global.ap+0]);
					int QuestType= _Global.INT32(questlist[(string)Convert.ToString(questlistKeys[i])]["reward"][_Global.ap+3][_Global.ap+2]);
					// A quest is indexed only when it has a positive level, objective type 999,
					// and a positive reward[3][2]. If two quests share a level, the later key
					// overwrites the earlier one.
					if(index>0 && qType == 999 && QuestType > 0)
					{
						if(seed["quests"][(string)Convert.ToString(questlistKeys[i])]!=null)
						{
							if(_Global.INT32(seed["quests"][(string)Convert.ToString(questlistKeys[i])])==1)
							currentLevel=UnityEngine.Mathf.Max(index,currentLevel);
						}
						objLevel[_Global.ap+index]=new HashObject(new Hashtable{{"qid",questlistKeys[i]}});
						MAX_LEVEL = UnityEngine.Mathf.Max(MAX_LEVEL, index);
					}
				}
			}
		
	}

	public virtual void check() {	
		check (true);
	}
	
	
	/// <summary>
	/// The level comes from the seed's XP data. init2 runs first, so currentLevel and objLevel are
	/// ready before the comparison.
	/// </summary>
	public virtual void check(bool openMenu) {
		init2();
		int lvl = _Global.INT32(seed["xp"]["lvl"]);
		if(menuOpened) {
			return;
		}
		Player.getInstance().syncPlayerVO();
		if(lvl > currentLevel) {			
			int f = currentLevel+1;
			int t = f;
			// After the loop, t is the first level whose indexed quest q(11000+t) is not yet
			// marked 1, or lvl+1 if there is none. For example, with currentLevel 3 and lvl 5: if
			// q11004 is unclaimed, the loop breaks at t=4 and claim(4,4) runs. If q11004 and
			// q11005 are both claimed, t becomes 6 and claim(4,6) runs.
			for(; t<=lvl; t++)
			{								
				if(objLevel[_Global.ap+t]!=null && (seed["quests"]["q"+(11000 + t)]==null || (seed["quests"]["q"+(11000 + t)]!=null && _Global.INT32(seed["quests"]["q"+(11000 + t)])!= 1)))
				{
					break;
				} 									
			}			
			if( f > checkLevel)
			{
				checkLevel = f;
			} 
			else
			{
				return;
			}			
			claim(f, t);
		}				
	}

	/// <summary>
	/// Sends at most one claim request, for the first level in the range that has an indexed quest.
	/// The range is continued only from the error path. Both return statements give false, so
	/// callers learn the outcome only through the callbacks.
	/// </summary>
	public virtual bool claim(int fromLevel, int toLevel) {				
		int i;
		Quests quests =  Quests.instance();
		int qid = 0;
		for(i=fromLevel;i<=toLevel;i++) {
			if(objLevel[_Global.ap+i]==null) {
				continue;
			}
			if((objLevel[_Global.ap+i])["qid"]!=null) {
				fromLevel = i;
				// Drops the first character of the quest key, so "q11004" becomes 11004. fromLevel
				// is moved to the level actually being claimed.
				qid = _Global.INT32((objLevel[_Global.ap+i]["qid"].Value as string).Substring(1));
				break;
			}
		}
		// No indexed quest in the range means no request is sent.
		if(qid == 0)  return false;
		UnityScript.Lang.Array ar = new UnityScript.Lang.Array();
		// The request arguments are the current city id twice, followed by the quest id.
		ar.Add(GameMain.instance().getCurCityId());
		ar.Add(GameMain.instance().getCurCityId());
		ar.Add(qid);        
        Action<HashObject> claimNextFunc = delegate (HashObject result)
                                            {
				                                quests.giveRewards(qid);
            
				                                int qidTemp = _Global.INT32(qid);
				                                // For these two quest ids, a count of one is taken
				                                // off each listed item in the seed after the rewards
				                                // are given.
				                                if( qidTemp == 8003)
				                                {
					                                seed["items"]["i1101"].Value = new HashObject(_Global.INT32(seed["items"]["i1101"])-1);
					                                seed["items"]["i1102"].Value = new HashObject(_Global.INT32(seed["items"]["i1102"])-1);
					                                seed["items"]["i1103"].Value = _Global.INT32(seed["items"]["i1103"])-1;
				                                }
				                                else if(qidTemp == 8004)
				                                {
					                                seed["items"]["i1103"].Value = new HashObject(_Global.INT32(seed["items"]["i1103"])-1);
					                                seed["items"]["i1104"].Value = new HashObject(_Global.INT32(seed["items"]["i1104"])-1);
					                                seed["items"]["i1105"].Value = new HashObject(_Global.INT32(seed["items"]["i1105"])-1);
				                                }

				                                seed["quests"]["q" + qid] = new HashObject(1);
				                                quests.updateQuestData();
				                                // currentLevel advances only to the claimed level.
				                                // Any remaining levels in the range are left for a
				                                // later check after the menu closes.
				                                currentLevel = fromLevel; 
            
            			                        if(result["popAllianceTips"] != null)
				                                    JoinAllianceTip.getInstance().setJoinAllianceTipEnable(_Global.GetBoolean(result["popAllianceTips"]));
			                                    else
				                                    JoinAllianceTip.getInstance().setJoinAllianceTipEnable(false);

				                                // Opens the level-up menu, which sets menuOpened.
				                                // check then stays blocked until CloseMenu is
				                                // called.
				                                open(currentLevel);
            
				                                if(result["updateSeed"]!=null)
				                                {
					                                UpdateSeed.instance().update_seed(result["updateSeed"]);
				                                }
		                                };

		// Error code "1701" is handled as a quest that is already claimed. The quest is marked in
		// the seed, and rewards are given locally only if currentLevel had not yet reached this
		// level.
		Action<string, string> errorHandler = delegate (string msg, string errorCode){		                                        
				                                if(errorCode=="1701")
				                                {
					                                if(seed["quests"]["q"+qid]==null || _Global.INT32(seed["quests"]["q"+qid])!= 1) {
						                                seed["quests"]["q"+qid] = new HashObject(1);
						                                if(currentLevel < fromLevel) {
							                                currentLevel = fromLevel;
							                                quests.giveRewards(qid);		
						                                }		
					                                }
				                                }				

            
				                                // On any error, the chain moves on to the next level
				                                // in the range. The success path never continues the
				                                // chain.
				                                if(fromLevel + 1 <= toLevel) {													
					                                ClaimNext(fromLevel+1, toLevel);				
				                                } 
		                                };
        
		UnityNet.reqClaimLevelUp(ar, claimNextFunc, errorHandler);
		
		return false;		
	}

	private void ClaimNext(int from,int to)
	{
		claim(from,to);
	}

	/// <summary>
	/// Scans from currentLevel to MAX_LEVEL and returns the highest indexed level whose "xp" value
	/// is at most xp. If none qualifies, it returns currentLevel.
	/// </summary>
	public virtual int getLevel(int xp) {
		int lvl = currentLevel;
		for(int i=currentLevel; i<=MAX_LEVEL; i++) 
		{
			if((objLevel[_Global.ap+i])!=null) 
			{
				if( xp >=_Global.INT32(objLevel[_Global.ap+i]["xp"]))
					lvl = i;
			}
		}
		return lvl;
	}
	
	/// <summary>
	/// Builds the menu data for the given level. First come the quest rewards, then survey help
	/// items whose unlock level equals this level, then the unlock table entries. It then pushes
	/// the menu and sends the level-up notice.
	/// </summary>
	public virtual void open(int level) {		
		if(objLevel==null) init2();
		int currLevel;
		currLevel = level;
			
		if(objLevel[_Global.ap+currLevel]!=null) setRewards((objLevel[_Global.ap+currLevel]["qid"].Value as string).Substring(1));
		int nextLevel = getNextUnlockLevel(currLevel);
		
		unlockArray.Clear();
		UnityScript.Lang.Array unlockKeys = _Global.GetObjectKeys(unlock[string.Empty + currLevel]);
		Hashtable subUnlock = unlock[string.Empty + currLevel] as Hashtable;
		Datas datas = Datas.instance();
		
		for(int h=0; h<unlockhelpList.Count; h++) {
			UnlockHelp uh = unlockhelpList[h] as UnlockHelp;
			if(uh.unlockLevel != currLevel) {
				continue;
			}
			UnlockItem helpItem = new UnlockItem();
			helpItem.name = Datas.getArString("Common.SurveyBtn");
			helpItem.texturePath = "icon_Shovel";
			helpItem.description = Datas.getArString("MessagesModal.SurveyingUnlocked");
			helpItem.type = TextureType.ICON_ELSE;
			unlockArray.Add(helpItem);
		}
		
		for(int i=0; i<unlockKeys.length; i++) {
			string unlockname = (string)Convert.ToString(unlockKeys[i]);
			
			
			UnlockItem unlockItem=new UnlockItem();
			// For example, "t-cavalry" with value 8 gives the text keys "unitName.u8" and
			// "unitDesc.u8" and the texture "ui_8".
			if(unlockname.Substring(0,1) == "b") 
			{
				unlockItem.name = Datas.getArString("buildingName.b"+ subUnlock[unlockname]);
				unlockItem.texturePath = "bi_" + subUnlock[unlockname];
				unlockItem.type = TextureType.ICON_BUILDING;
				unlockItem.description=Datas.getArString("buildingDescShort.b"+ subUnlock[unlockname]);	
			}
			else if (unlockname.Substring(0,1) == "t")   
			{
				unlockItem.name = Datas.getArString("unitName.u"+ subUnlock[unlockname]);
				unlockItem.texturePath = "ui_" + subUnlock[unlockname];
				unlockItem.type = TextureType.ICON_UNIT;
				unlockItem.description = Datas.getArString("unitDesc.u"+ subUnlock[unlockname]);
			}
			else
			{
				unlockItem.name = Datas.getArString("fortName.f"+ subUnlock[unlockname]);
				unlockItem.texturePath = "ui_" + subUnlock[unlockname];
				unlockItem.type = TextureType.ICON_UNIT;
				unlockItem.description = Datas.getArString("fortDesc.f"+ subUnlock[unlockname]);
			}
			
			unlockArray.Add(unlockItem);
			
		}
		MenuMgr.instance.PushMenu("LevelupMenu", new Hashtable{{"level",level}}, "trans_pop");
		menuOpened = true;

		CityQueue.instance().CheckNewCtiyRequirement();

		MenuMgr.getInstance().sendNotification(Constant.Notice.LEVEL_UP, null);
		
		if (level >= MainChrom.LEVEL_LIMIT_QUEST_ANIMATION)
			MenuMgr.getInstance().MainChrom.StopQuestAnimation();
	}
	
	/// <summary>
	/// Takes the quest id without its "q" prefix and rebuilds rewardArray from the quest's reward
	/// section.
	/// </summary>
	public virtual void setRewards(string questid) {
		questid = "q" + questid;
		rewardArray.Clear();
		Datas datas = Datas.instance();
		HashObject attachment = questlist[questid]["reward"][_Global.ap+0];
		Reward reward = null;
		
		//resources
		for(int i=0;i<=Constant.ResourceType.IRON;i++)
		{
			// A resource index is listed only when its localized name is non-empty and its
			// quantity is positive.
			if(attachment[_Global.ap+i]!=null && !string.IsNullOrEmpty(Datas.getArString("ResourceName."+ _Global.ap+i)))
			{
				reward = new Reward();
				reward.name = Datas.getArString("ResourceName."+ _Global.ap+i);
				reward.texturePath = "icon_rec" + i;
				reward.type = TextureType.ICON_ELSE;
				reward.quant=_Global.INT32(attachment[_Global.ap+i]);
				if(reward.quant>0)
				rewardArray.Add(reward);
			}
		}
		
		//army
		UnityScript.Lang.Array attachArmy = _Global.GetObjectValues(questlist[questid]["reward"][_Global.ap+2]);
		
		
		// Each army entry holds an id at [0] and a quantity at [1]. Ids from 30001 to 30100 get
		// their name and image from MystryChest. Any other id such as 2001 uses "itemName.i2001"
		// and the texture "i2001".
		for(int i=0;i<attachArmy.length;i++)
		{
			if(attachArmy[i]!=null)
			{
				reward = new Reward();
				reward.id = _Global.INT32((attachArmy[i] as HashObject)[_Global.ap+0].Value);
				string id = "i" + reward.id;
				reward.quant = _Global.INT32((attachArmy[i] as HashObject)[_Global.ap+1]);
				if(reward.id>30000 && reward.id<=30100)
				{
					reward.name = Datas.getArString("Common.LevelChestName", new int[]{MystryChest.instance().GetLevelOfChest(reward.id)});
					reward.texturePath = MystryChest.instance().GetLevelChestImage(reward.id);
				}
				else
				{
					reward.name = Datas.getArString("itemName."+id);
					reward.texturePath = id;
				}
				reward.type = TextureType.ICON_ITEM;
				if(reward.quant>0)
					rewardArray.Add(reward);
			}
		}
		
	}

	/// <summary>
	/// Returns true only when the unlock table has a key for that level; for example, 6 is present
	/// but 9 is not.
	/// </summary>
	public virtual bool canUnlockAt(int currentLevel) {
		return unlock[string.Empty + currentLevel] != null;
	}
	
	public virtual int getNextUnlockLevel(int currentLevel) 
	{
		return currentLevel + 1;
	}

	public virtual UnityScript.Lang.Array GetUnlockItems()
	{
		return unlockArray;
	}
	
	public virtual UnityScript.Lang.Array GetRewards()
	{
		return rewardArray;
	}
	
	public virtual void CloseMenu()
	{
		menuOpened = false;
    }

    /// <summary>
    /// The survey help unlock level comes from the seed's "openSurvePlayerLevel", or 15 when that
    /// key is absent.
    /// </summary>
    public virtual void initUnlockHelp(){
		int unlockLevel;
		
		if( seed["openSurvePlayerLevel"] != null )
		    unlockLevel = _Global.INT32(seed["openSurvePlayerLevel"]);
		else
			unlockLevel = 15;
		// Clearing first means repeated init calls rebuild the list instead of adding duplicates.
		unlockhelpList.Clear();		
		
		foreach( DictionaryEntry de in unlockhelps) {
			LevelUp.UnlockHelp uh = new LevelUp.UnlockHelp();
			uh.name = de.Value as string;
			uh.unlockLevel = unlockLevel;
			unlockhelpList.Add(uh);			
        }
    }
	
	/// <summary>
	/// Changes the unlock level of every help entry with a matching name. open reads the new level
	/// the next time it runs.
	/// </summary>
	public virtual void updateHelpLevel(string helpname, int newLevel) {
		for(int i=0; i<unlockhelpList.Count; i++) {
			UnlockHelp uh = unlockhelpList[i] as UnlockHelp;
			if(uh.name == helpname) {
				uh.unlockLevel = newLevel;
			}
		}
	}    

	[System.Serializable]
	public class UnlockItem {
		public string name;
		public string description;
		public string texturePath;
		public string type;
	}
	
	[System.Serializable]
	public class Reward {		
		public string name;
		public string texturePath;
		public int quant;
		public string type;
		public int  id;
	}
	
	[System.Serializable]
	public class UnlockHelp {
		public string name;
		public int unlockLevel;
	}
}
