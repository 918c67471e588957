/*
 * Stands in for the game server during a scripted first-time flow by editing the shared seed hash
 * and returning canned replies. setMgr must run before firstInitSeed, which replays fillSeedByStep
 * from a start step up to the manager's current step and then applies module-level fixes through
 * readyForNextFTEModule. doRequest strips the base URL and hands the relative path to
 * handlerSeedByStep, which builds a reply hash chosen by that path. fillFTEEndData later writes
 * building and map values from a real reply into the cached seed, so firstInitSeed must have run
 * first. The single instance is created lazily and dropped when the game restarts.
 */
using Boo.Lang;

[System.Serializable()]
public class FTELocalServer  {

	/// <summary>
	/// Holds the lazily created instance; the restart callback registered in getInstance resets it
	/// to null.
	/// </summary>
	[System.NonSerialized()]
	static FTELocalServer _instance;

    /// <summary>
    /// Supplies the current step and the step sequence; it stays null until setMgr is called, and
    /// while it is null doRequest returns null.
    /// </summary>
    protected FTEMgr           fmgr;
    /// <summary>
    /// Cached by firstInitSeed and written by fillFTEEndData; it stays null until firstInitSeed
    /// runs, so getSeed returns null before then.
    /// </summary>
    protected HashObject       seed;

	public FTELocalServer() {
        
	}
    
	
	/*-----------------------------------------------------------single start-----------------------------------------------------*/
	/*
	 *  提供全局单例
	 */ 
	public static FTELocalServer getInstance() {
		// Registration happens only when a new instance is built, so each instance adds exactly
		// one restart callback.
		if( _instance == null ) {
			_instance = new FTELocalServer();
            GameMain.instance().resgisterRestartFunc(new CompilerGenerated.ObjectFunc(() => {
      
                // Clearing the reference makes the next getInstance call build a fresh object with
                // no manager or cached seed, and register a new callback.
                _instance = null;

                // ObjectFunc needs a return value; the callback has nothing to give back.
                return null;
            }));
		}
		
		return _instance;
	}
	/*------------------------------------------------------------single end------------------------------------------------------*/


	
	public virtual void setMgr(FTEMgr fmgr) {
		this.fmgr = fmgr;
	}
    
	
	public virtual HashObject getSeed() {
		return seed;
	}
    
    /// <summary>
    /// Replays from the flow's first step, so every step up to the current one is applied.
    /// </summary>
    public virtual int firstInitSeed()
	{
		return firstInitSeed(FTEConstant.Step.FTE_FIRST_STEP);
	}
    
    /// <summary>
    /// Each step from the given one onward is applied until the manager's current step is reached.
    /// For example, if the current step is the third in sequence, fillSeedByStep runs for the
    /// first, second and third steps. If the current step never comes up, the loop ends once
    /// getNextStepBy gives a negative value. The returned scene level is the one from the last step
    /// applied, or 0 if the start step is already negative.
    /// </summary>
    public virtual int firstInitSeed(int step)
	{
		// The seed is taken from GameMain here, so getSeed and fillFTEEndData see the same hash
		// that the step handlers edit.
		seed = GameMain.instance().getSeed();

        int result = 0;

        while ( step >= 0 ) {
            result = fillSeedByStep(step);
            
            if ( step == fmgr.curStep ) {
                break;
            }
            
            step = fmgr.getNextStepBy(step);
        }

        // Integer division turns the stopping step into a module id; a step of 305 gives 3, and a
        // negative step such as -1 gives 0, because C# truncates toward zero.
        readyForNextFTEModule(step / 100);

		return  result;
	}
	
    
    public virtual object doRequest(string url , UnityEngine.WWWForm form)
	{
		object result = null;
		
		string fullbaseurl = UnityNet.getBaseURL();
		// Only the length of the base URL is removed; the prefix is not compared. A URL made of
		// the base followed by quest.php leaves quest.php. A URL shorter than the base throws
		// ArgumentOutOfRangeException.
		url = url.Substring(fullbaseurl.Length);

        // The reply is chosen for the manager's current step, not for any step passed in by the
        // caller.
        if ( fmgr != null ) result = handlerSeedByStep(fmgr.curStep , url , form);

        return result;
	}

	
	/// <summary>
	/// Applies the seed changes and rewards for one step and returns the scene level to show. The
	/// result defaults to the city level; only UP_BUILD_CLICK_FARM and TASK_2_CLICK_QUEST return
	/// the field level. Steps not listed change nothing. The local seed is fetched again from
	/// GameMain and hides the field of the same name.
	/// </summary>
	public virtual int fillSeedByStep(int step)
	{
        int result = GameMain.CITY_SCENCE_LEVEL;
        HashObject seed = GameMain.instance().getSeed();
		int   cid     = GameMain.instance().getCurCityId();
		long  curTime = GameMain.unixtime();
        int tempStep = step;
        
		// The academy slot is always overwritten at this step, while the farm is written only when
		// that slot is empty.
		if (tempStep == FTEConstant.Step.FTE_FIRST_STEP) {
            seed["buildings"]["city" + cid]["pos" + FTEConstant.Data.Slot_Academy] = 
                 new HashObject(new Hash() {
                    {  _Global.ap + "0", string.Empty + Constant.Building.ACADEMY},
                    {  _Global.ap + "1", "1"  },
                    {  _Global.ap + "2", string.Empty + FTEConstant.Data.Slot_Academy},
                    {  _Global.ap + "3", "0"  }
                } );
            // The null check keeps an existing farm record, and its level, instead of resetting it
            // to level 1.
            if( seed["buildings"]["city" + cid]["pos" + FTEConstant.Data.Slot_Farm] == null ) {
                 seed["buildings"]["city" + cid]["pos" + FTEConstant.Data.Slot_Farm] = 
                     new HashObject(new Hash() {
                        {  _Global.ap + "0", string.Empty + Constant.Building.FARM},
                        {  _Global.ap + "1", "1"  },
                        {  _Global.ap + "2", string.Empty + FTEConstant.Data.Slot_Farm},
                        {  _Global.ap + "3", "0"  }
                    } );
            }
            
            Quests.instance().getReward( FTEConstant.Data.Quest_BuildAcademy_Id, null );
          }
          else if (tempStep == FTEConstant.Step.BUILD_HOUSE_COMPLETE) {
                 // The record is written first so that onBuildingFinish, called next, finds the
                 // villa already present at the house slot.
                 seed["buildings"]["city" + cid]["pos" + FTEConstant.Data.Slot_House] = 
                     new HashObject(new Hash() {
                        {  _Global.ap + "0", string.Empty + Constant.Building.VILLA},
                        {  _Global.ap + "1", "1"  },
                        {  _Global.ap + "2", string.Empty + FTEConstant.Data.Slot_House},
                        {  _Global.ap + "3", "0"  }
                    } );
                GameMain.instance().onBuildingFinish( FTEConstant.Data.Slot_House , Constant.Building.VILLA , 1 , 0);
            }
            else if (tempStep == FTEConstant.Step.TASK_1_CLICK_HOME) {
                 Quests.instance().getReward( FTEConstant.Data.Quest_Comoplete_Id1, null );
            }
            else if (tempStep == FTEConstant.Step.UP_BUILD_CLICK_FARM) {
                result = GameMain.FIELD_SCENCE_LEVEL;
            }
			else if ( tempStep == FTEConstant.Step.TASK_2_CLICK_QUEST ) {
                result = GameMain.FIELD_SCENCE_LEVEL;
                // The farm record is overwritten in entry "1", which holds "1" in records built
                // above, raising it to "2". This relies on the farm slot having been filled at the
                // first step.
                seed["buildings"]["city" + cid]["pos" + FTEConstant.Data.Slot_Farm][_Global.ap + "1"].Value = "2";
			} else if ( tempStep == FTEConstant.Step.TASK_2_CLICK_HOME ) {
                result = GameMain.CITY_SCENCE_LEVEL;
                Quests.instance().getReward( FTEConstant.Data.Quest_Comoplete_Id2, null );
			} else if ( tempStep == FTEConstant.Step.BUILD_ACADEMY_COMPLETE ) {
                seed["buildings"]["city" + cid]["pos" + FTEConstant.Data.Slot_Academy] = 
                     new HashObject(new Hash() {
                        {  _Global.ap + "0", string.Empty + Constant.Building.ACADEMY},
                        {  _Global.ap + "1", "1"  },
                        {  _Global.ap + "2", string.Empty + FTEConstant.Data.Slot_Academy},
                        {  _Global.ap + "3", "0"  }
                    } );
                GameMain.instance().onBuildingFinish( FTEConstant.Data.Slot_Academy , Constant.Building.ACADEMY , 1 , 0);
            } else if ( tempStep == FTEConstant.Step.UP_TECH_WAIT ) {
                // The research queue is filled only when the manager is at SPEED_UP_OPEN.
                // Replaying through UP_TECH_WAIT while the flow sits at any other step leaves the
                // queue untouched.
                if ( fmgr.curStep == FTEConstant.Step.SPEED_UP_OPEN ) {
                    // The start time is now and the end time is now plus Research_Time. With
                    // curTime 1000 and Research_Time 30, the entries are "1000", "1030" and "30".
                    HashObject tech_info = new HashObject(new Hash() {
                        {  _Global.ap + "0", string.Empty + Constant.Research.IRRIGATION },
                        {  _Global.ap + "1", "1"},
                        {  _Global.ap + "2", string.Empty + curTime },
                        {  _Global.ap + "3", string.Empty + (curTime + FTEConstant.Data.Research_Time) },
                        {  _Global.ap + "4", "0" },
                        {  _Global.ap + "5", string.Empty + FTEConstant.Data.Research_Time },
                        {  _Global.ap + "6", string.Empty }
                    });
                    seed["queue_tch"]["city" + cid][_Global.ap + "0"] = tech_info;
                    // Research is re-initialised from the whole seed so that it picks up the queue
                    // entry written just above.
                    Research.instance().init(seed);
                }
			} else if ( tempStep == FTEConstant.Step.SPEED_UP_CLICK_INSTANT ) {
                // Setting the tech level in the seed and then refreshing the tech views makes the
                // instant speed-up appear complete.
                seed["tech"]["tch" + Constant.Research.IRRIGATION].Value = "1";
                Research.instance().updateAllTVO();
			} else if ( tempStep == FTEConstant.Step.LEVEL_UP_OK ) {
                // The level is stored as the string "2" while the title is stored as the integer
                // 2.
                seed["xp"]["lvl"].Value = "2";
                seed["player"]["title"].Value = 2;
                Quests.instance().getReward( FTEConstant.Data.Quest_LeveUPId, null );
            } else if ( tempStep == FTEConstant.Step.ITEMS_CLICK_USE ) {
                MyItems.instance().Use( FTEConstant.Data.Used_ItemId, false );
            } else if ( tempStep == FTEConstant.Step.END_NPC_3 ) {
                // Both remaining quest rewards are granted together when the final step is
                // applied.
                Quests.instance().getReward( FTEConstant.Data.Quest_UseChestId, null );
                Quests.instance().getReward( FTEConstant.Data.Quest_ResearchId, null );
            }

		
        return result;
	}
    
    /// <summary>
    /// Only the TASK_2 and LEVEL_UP modules change the seed; every other listed module, and any
    /// unlisted id, does nothing. These branches repeat writes from fillSeedByStep, so the farm
    /// level or the player level is set for the module where the replay stopped, even when the step
    /// holding that write was not applied.
    /// </summary>
    public virtual void readyForNextFTEModule(int mid)
    {
        HashObject seed = GameMain.instance().getSeed();
		int   cid     = GameMain.instance().getCurCityId();
		long  curTime = GameMain.unixtime();
        
        
        if ( mid == FTEConstant.Module.TASK_2 ) {
             seed["buildings"]["city" + cid]["pos" + FTEConstant.Data.Slot_Farm][_Global.ap + "1" ].Value = "2";
        } else if ( mid == FTEConstant.Module.BUILD_ACADEMY ) {
            
        } else if ( mid == FTEConstant.Module.UP_TECH ) {
        
        } else if ( mid == FTEConstant.Module.SPEED_UP ) {

        } else if ( mid == FTEConstant.Module.LEVEL_UP ) {
            seed["xp"]["lvl"].Value = "2";
        } else if ( mid == FTEConstant.Module.ITEMS ) {

        } else if ( mid == FTEConstant.Module.END ) {
            
        }

    }
	/*
	 *  根据引导步骤提供相应处理数据
	 */
	
	protected virtual object handlerSeedByStep(int step, string url, UnityEngine.WWWForm form)
	{
		// Any path not matched below leaves the reply null.
		HashObject result    = null;
		long       curTime   = GameMain.unixtime();

        // Matching is an exact string comparison on the relative path, so a path carrying a query
        // string matches no branch.
        if ( url == "construct.php" ) {
            long   buildingId   = 0;
            var    place_id     = 0;

            // The construction reply reports building id 0, a fixed build time, and equal request
            // and response times.
            result = new HashObject(new Hash() { {"ok", true} , {"buildingId", buildingId } ,
                {"timeNeeded", FTEConstant.Data.Build_Time},
                {"reqmicrotime", curTime} , {"resmicrotime" , curTime}});
        } else if ( url == "research.php" ) {
            result = new HashObject(new Hash() { {"ok",true} , {"techId" , 1},
                {"timeNeeded",FTEConstant.Data.Research_Time},
                {"reqmicrotime", curTime},
                {"resmicrotime", curTime},
                {"help_cur", 0}, 
                {"help_max",0}});
        } else if ( url == "quest.php" ) {
            result = new HashObject(new Hash() { {"ok",true}});
        } else if ( url == "speedupResearch.php" ) {
            result = new HashObject(new Hash() { {"ok",true}});
        } else if ( url == "speedupUseGems.php" ) {
            result = new HashObject(new Hash() { {"ok",true}});
        } else if ( url == "itemChest.php" ) {
            result = new HashObject(new Hash() { {"ok", true},
                {"items", 
                new Hash(){
                    {"i1" , 2},
                    {"i2" , 1},
                    {"i111" , 1},
                    {"i121" , 1},
                    {"i131" , 1},
                    {"i141" , 1},
                    {"i922" , 1},
                    {"i923" , 1}
                }}});
        } else if ( url == "updateSeed.php" ) {
            // This path always reports failure, with error code "0".
            result = new HashObject(new Hash() { {"ok"    , false},
                {"error_code", "0"}});
        } else if ( url == "showShop.php" ) {
            // shopOrder starts as an empty Hash and is filled from the product list below.
            result = new HashObject(new Hash(){
                {"ok" , true},
                {"data" , new Hash{
                    {"shopOrder" , new Hash()},
                    {"featuredOrder" , new Hash()},
                    {"featureInfo" , 
                        new Hash(){
                            {"i599" ,  
                               new Hash(){
                                {"price", 3},
                               {"startTime" ,  1319190711 },
                               {"endTime" , 1319589067}}
                            }
                        }},
                    {"inventory" , 
                        new Hash(){
                            {"i1" , "5"},
                            {"i2",  "2"},
                            {"i111",  "1"},
                            {"i121", "1"},
                            {"i131"  ,"1"},
                            {"i141" , "1"},
                            {"i599"  ,"1"},
                            {"i922"  ,"1"},
                            {"i923"  ,"1"}
                        }},
                    {"gems", "10"}
                }}
            });
            // The position of each product in this array becomes its key in shopOrder, so
            // reordering the array changes the shop order.
            Hash[] shopProductForSeed = {
                new Hash {
                    {"itemId"   , 599 },
                    {"origPrice" , 5}
                },
                new Hash {
                        {"itemId"   , 401 },
                        {"origPrice" , 100}
                    },
                new Hash {
                        {"itemId"   , 911 },
                        {"origPrice" , 30}
                    },
                new Hash {
                        {"itemId"   , 912 },
                        {"origPrice" , 90}
                    },
                new Hash {
                        {"itemId"   , 351 },
                        {"origPrice" , 50}
                    },
                new Hash {
                        {"itemId"   , 355 },
                        {"origPrice" , 100}
                    },
                new Hash {
                        {"itemId"   , 922 },
                        {"origPrice" , 90}
                    },
                 new Hash {
                        {"itemId"   , 923 },
                        {"origPrice" , 10}
                    },
                new Hash {
                        {"itemId"   , 9 },
                        {"origPrice" , 9}
                    },
                new Hash {
                        {"itemId"   , 1 },
                        {"origPrice" , 1}
                    }, new Hash {
                        {"itemId"   , 2 },
                        {"origPrice" , 5}
                    }, new Hash {
                        {"itemId"   , 3 },
                        {"origPrice" , 10}
                    }, new Hash {
                        {"itemId"   , 4 },
                        {"origPrice" , 20}
                    }, new Hash {
                        {"itemId"   , 5 },
                        {"origPrice" , 50}
                    }, new Hash {
                        {"itemId"   , 6 },
                        {"origPrice" , 80}
                    }, new Hash {
                        {"itemId"   , 7 },
                        {"origPrice" , 120}
                    }, new Hash {
                        {"itemId"   , 361 },
                        {"origPrice" , 8}
                    }, new Hash {
                        {"itemId"   , 362 },
                        {"origPrice" , 30}
                    }, new Hash {
                        {"itemId"   , 363 },
                        {"origPrice" , 100}
                    }, new Hash {
                        {"itemId"   , 262 },
                        {"origPrice" , 60}
                    }, new Hash {
                        {"itemId"   , 261 },
                        {"origPrice" , 10}
                    }, new Hash {
                        {"itemId"   , 272 },
                        {"origPrice" , 60}
                    }, new Hash {
                        {"itemId"   , 901 },
                        {"origPrice" , 30}
                    }, new Hash {
                        {"itemId"   , 1025 },
                        {"origPrice" , 10}
                    }, new Hash {
                        {"itemId"   , 1035 },
                        {"origPrice" , 10}
                    }, new Hash {
                        {"itemId"   , 1015 },
                        {"origPrice" , 10}
                    }, new Hash {
                        {"itemId"   , 1045 },
                        {"origPrice" , 10}
                    }, new Hash {
                        {"itemId"   , 1005 },
                        {"origPrice" , 10}
                    }, new Hash {
                        {"itemId"   , 1026 },
                        {"origPrice" , 55}
                    }, new Hash {
                        {"itemId"   , 1036 },
                        {"origPrice" , 55}
                    }, new Hash {
                        {"itemId"   , 1016 },
                        {"origPrice" , 55}
                    }, new Hash {
                        {"itemId"   , 1046 },
                        {"origPrice" , 55}
                    }, new Hash {
                        {"itemId"   , 1006 },
                        {"origPrice" , 55}
                    }, new Hash {
                        {"itemId"   , 1027 },
                        {"origPrice" , 95}
                    }, new Hash {
                        {"itemId"   , 1037 },
                        {"origPrice" , 95}
                    }, new Hash {
                        {"itemId"   , 1017 },
                        {"origPrice" , 95}
                    }, new Hash {
                        {"itemId"   , 1047 },
                        {"origPrice" , 95}
                    }, new Hash {
                        {"itemId"   , 1007 },
                        {"origPrice" , 95}
                    }, new Hash {
                        {"itemId"   , 121 },
                        {"origPrice" , 8}
                    }, new Hash {
                        {"itemId"   , 122 },
                        {"origPrice" , 50}
                    }, new Hash {
                        {"itemId"   , 131 },
                        {"origPrice" , 8}
                    }, new Hash {
                        {"itemId"   , 132 },
                        {"origPrice" , 50}
                    }, new Hash {
                        {"itemId"   , 111 },
                        {"origPrice" , 8}
                    }, new Hash {
                        {"itemId"   , 112 },
                        {"origPrice" , 50}
                    }, new Hash {
                        {"itemId"   , 141 },
                        {"origPrice" , 8}
                    }, new Hash {
                        {"itemId"   , 142 },
                        {"origPrice" , 50}
                    }, new Hash {
                        {"itemId"   , 101 },
                        {"origPrice" , 45}
                    }, new Hash {
                        {"itemId"   , 102 },
                        {"origPrice" , 280}
                    }, new Hash {
                        {"itemId"   , 10003 },
                        {"origPrice" , 350}
                    }, new Hash {
                        {"itemId"   , 10004 },
                        {"origPrice" , 225}
                    }, new Hash {
                        {"itemId"   , 10011 },
                        {"origPrice" , 450}
                    }, new Hash {
                        {"itemId"   , 10009 },
                        {"origPrice" , 400}
                    }, new Hash {
                        {"itemId"   , 10008 },
                        {"origPrice" , 120}
                    }, new Hash {
                        {"itemId"   , 10010 },
                        {"origPrice" , 270}
                    }, new Hash {
                        {"itemId"   , 10001 },
                        {"origPrice" , 305}
                    }, new Hash {
                        {"itemId"   , 10002 },
                        {"origPrice" , 325}
                    }
                };
                // Each product is stored under _Global.ap plus its index, so the first product
                // lands under _Global.ap + "0" and the last under the array length minus one.
                for( int productIndex = 0; productIndex < shopProductForSeed.Length; productIndex++ ){
                   result["data"]["shopOrder"][_Global.ap + productIndex] = new HashObject(shopProductForSeed[productIndex]);
                }
        }

		return result;
	}
    
    /// <summary>
    /// Expects result to be a HashObject carrying a "buildings" table and a "map" section. Each
    /// building key is read as a position and each value as an integer, which is written into entry
    /// "3" of that position in the cached seed. For example, key "5" with value 12 sets entry "3"
    /// of pos5 to 12. This works only after firstInitSeed has filled the seed field.
    /// </summary>
    public virtual void fillFTEEndData(object result) {
         int queueId, storageId;
         int cid = GameMain.instance().getCurCityId();
         /*更新最新建筑状态数据*/
        foreach( System.Collections.DictionaryEntry de in (result as HashObject)["buildings"].Table) {
            queueId   = _Global.INT32(de.Key );
            storageId = _Global.INT32(de.Value as HashObject);

            // The seed must already hold a record for each position named in the reply.
            seed["buildings"]["city" + cid]["pos" + queueId ][_Global.ap + "3" ].Value = storageId;
        }
        /*更新省份，坐标数据*/
        seed["cities"][_Global.ap + "0" ][ _Global.ap + "2" ] = Datas.getValue( result as HashObject , "map.xCoord" ) as HashObject;
        // The x coordinate, y coordinate and province id from the reply go into entries 2, 3 and 4
        // of the first city. The as-casts store null for any value that is not a HashObject.
        seed["cities"][_Global.ap + "0" ][ _Global.ap + "3" ] = Datas.getValue( result as HashObject , "map.yCoord") as HashObject;
        seed["cities"][_Global.ap + "0" ][ _Global.ap + "4" ] = Datas.getValue( result as HashObject , "map.provinceId") as HashObject;
        
        
        // The city queue is synced only after every seed write is done, so it reads the updated
        // building entries.
        CityQueue.instance().SyncWithSeed();
    }
    
    public virtual void HackDataConfig()
    {
        var config = Datas.instance().getGameData() ;
        
    }

    public virtual void RestoreHackDataConfig()
    {
        var config = Datas.instance().getGameData() ;
        
    }

 
	
}
