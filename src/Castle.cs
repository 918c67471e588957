/*
 * Castle is a singleton that keeps the seed passed to init and sends city actions through
 * UnityNet: sanctuary change, gold raise, tax change, happiness, chariot race, abandoning a wild
 * and fetching a city's wilds. Each request is paired with a CallableAdapter that runs when the
 * response arrives. Every handler except the one in sanctuaryChange acts only when result "ok" is
 * truthy, and then either applies result "updateSeed" through UpdateSeed or passes the result to
 * the caller's callable. getCityWilds also rewrites the city's wilderness in the seed, stores the
 * survey count and limit, and builds ConquerItem objects through parser for its callback. init
 * must run before sanctuaryChange and before a getCityWilds response arrives, because both use
 * seed.
 */
using System;

using System.Collections.Generic;
using Boo.Lang;
using System.Collections;
using UnityEngine;
using UnityScript.Lang;
[Serializable]
public class Castle : object
{
        /// <summary>
        /// One wilderness tile as shown to the caller of getCityWilds. Its fields are set only by
        /// parser, which reads them from a hash with keys such as "tileType", "tileId", "xCoord"
        /// and "tileLevel".
        /// </summary>
        [Serializable]
        public new class ConquerItem : object
        {
                public  int id;
                public  int type;
                public  int xCoor;
                public  int yCoor;
                public  int level;
                /// <summary>
                /// parser always sets this to an empty string. Nothing else in this class writes
                /// it.
                /// </summary>
                public  string status;
                public  string tileName;
                /// <summary>
                /// Holds the raw "freezeEndTime" value, read as a 64-bit number. It stays 0 when
                /// the field is missing.
                /// </summary>
                public  long coldDownTime;
                public  bool isSurveying;
                public  string tilePicName;
                
                public ConquerItem()
                {
                }

                /// <summary>
                /// Returns true when the tile was parsed and false when its type is rejected. A
                /// rejected item has only type set, because the check comes before any other field
                /// is read.
                /// </summary>
                public virtual  bool parser(HashObject data)
                {
                        type = _Global.INT32(data["tileType"]);
                        // Tile types 201 to 204 are rejected, and such tiles are left out of the
                        // list shown to the caller.
                        if (type == 201 || type == 202 || type == 203 || type == 204)
                        {
                                return false;
                        }
                        id = _Global.INT32(data["tileId"]);
                        xCoor = _Global.INT32(data["xCoord"]);
                        yCoor = _Global.INT32(data["yCoord"]);
                        level = _Global.INT32(data["tileLevel"]);
                        status = string.Empty;
                        // tileName is null for types that tileNameByType does not list, for
                        // example Constant.TileType.CITY.
                        tileName = tileNameByType(type);
                        // Called after level is read, because the picture tier depends on the
                        // level.
                        tilePicName = getTilePicName(type, level);
                        // Freeze and survey fields are optional. When absent they keep their
                        // defaults of 0 and false.
                        if (data["freezeEndTime"] != null)
                        {
                                coldDownTime = _Global.INT64(data["freezeEndTime"]);
                        }
                        if (data["inSurvey"] != null)
                        {
                                // Any inSurvey value above 0 counts as surveying. A value of 0 or
                                // a negative value gives false.
                                isSurveying = _Global.INT32(data["inSurvey"]) > 0 ? true : false;
                        }
                        return true;
                }
                
                /// <summary>
                /// Builds "&lt;base&gt;_&lt;tier&gt;_1". The base is "Barbarian" for CITY tiles and
                /// "w_" plus the tile type for all others. For example, a CITY tile at level 8
                /// gives "Barbarian_3_1". Levels of 0 or below fall into tier 1.
                /// </summary>
                private String getTilePicName(int tileType, int level)
                {
                        string str = null;
                        int lvPic = 1;
                        // Picture tiers are levels 1–3, 4–6 and 7 and above. Bog tiles always use
                        // tier 1. For example, a level 5 tile of type t gives "w_t_2_1".
                        if (tileType == Constant.TileType.CITY)
                        {
                                str = "Barbarian";
                                if (level <= 3) lvPic = 1;
                                else if (level <= 6) lvPic = 2;
                                else lvPic = 3;
                        }
                        else
                        {
                                str = "w_" + tileType;
                                // Bog is the one non-city type whose tier ignores the level. A bog
                                // at level 9 still ends in "_1_1".
                                if (tileType == Constant.TileType.BOG)
                                {
                                        lvPic = 1;
                                }
                                else
                                {
                                        if (level <= 3) lvPic = 1;
                                        else if (level <= 6) lvPic = 2;
                                        else lvPic = 3;
                                }
                                
                        }
                        str = str + "_" + lvPic + "_1";
                        return str;
                }
                
                /// <summary>
                /// Returns null for tile types without a localized name here.
                /// </summary>
                private String tileNameByType(int type)
                {
                        string str = null;
                        if (type == Constant.TileType.BOG)
                        {
                                str = Datas.getArString("Common.Bog");
                        }
                        else if (type == Constant.TileType.GRASSLAND)
                        {
                                str = Datas.getArString("Common.Grassland");
                        }
                        else if (type == Constant.TileType.LAKE)
                        {
                                str = Datas.getArString("Common.Lake");
                        }
                        else if (type == Constant.TileType.WOODS)
                        {
                                str = Datas.getArString("Common.Woods");
                        }
                        else if (type == Constant.TileType.HILLS)
                        {
                                str = Datas.getArString("Common.Hills");
                        }
                        else if (type == Constant.TileType.MOUNTAIN)
                        {
                                str = Datas.getArString("Common.Mountain");
                        }
                        else if (type == Constant.TileType.PLAIN)
                        {
                                str = Datas.getArString("Common.Plain");
                        }
                        return str;
                }
        }

        
        [NonSerialized]
        private static  Castle singleton;
        
        /// <summary>
        /// Shared seed reference set by init. sanctuaryChange reads city gate values from it, and
        /// the getCityWilds handler writes the "wilderness" entry for a city into it.
        /// </summary>
        private  HashObject seed;
        
        /// <summary>
        /// Updated only by a getCityWilds response that includes "surveyCount". It stays 0 until
        /// then and keeps its old value when a later response omits the field.
        /// </summary>
        private  int surveyCount;
        
        /// <summary>
        /// Updated in the same way as surveyCount, from "surveyLimit" in a getCityWilds response.
        /// </summary>
        private  int surveyLimit;
        
        public Castle()
        {
        }
        
        public static  Castle instance()
        {
                if (Castle.singleton == null)
                {
                        Castle.singleton = new Castle();
                         // Clears the singleton on game restart, so a fresh Castle picks up the
                         // new seed after init.
                         GameMain.instance().resgisterRestartFunc(new CallableAdapter(delegate {Castle _ = null; Castle.singleton = null; return _;}));
                }
                return Castle.singleton;
        }

        public virtual  int SurveyCount
        {
                get
                {
                        return surveyCount;
                }
        }
        
        public virtual  int SurveyLimit
        {
                get
                {
                        return surveyLimit;
                }
        }
        
        /// <summary>
        /// No other setup is done here. Survey values and wilderness are filled in later by
        /// getCityWilds.
        /// </summary>
        public virtual  void  init(HashObject sd)
        {
                seed = sd;
        }
        
        public virtual  void  sanctuaryChange(int cityId, string sanctype, Boo.Lang.ICallable successFunc)
        {
                // No request is sent when the city's gate value already equals sanctype, so
                // successFunc is not called in that case.
                if (!Boo.Lang.Runtime.RuntimeServices.EqualityOperator(seed["citystats"]["city" + cityId]["gate"].Value, sanctype+""))  
                {
                        // successFunc gets the server result even when it does not report ok. It
                        // must be non-null when a request is sent.
                        Boo.Lang.ICallable successHandler = new CallableAdapter(delegate(HashObject result) 
			        { 
				        // The whole result hash is passed as the single argument to successFunc.
				        successFunc.Call(new [] {result});
			        });
                // The request arguments are the city id followed by the requested sanctuary type.
                UnityScript.Lang.Array _buf = new UnityScript.Lang.Array();
                _buf.Add(cityId);
                _buf.Add(sanctype);
                UnityNet.reqSanctuaryChange(_buf, successHandler, null);
                }
        }
        
        /// <summary>
        /// Takes no callback. On an ok result it applies result "updateSeed" when present. A result
        /// that is not ok is ignored.
        /// </summary>
        public virtual  void  raiseGoldModal()
        {
                {
                        Boo.Lang.ICallable successFunc = new CallableAdapter(delegate(HashObject result) 
			        { 
				        if (Boo.Lang.Runtime.RuntimeServices.ToBool(result["ok"].Value))
				        {
					        if (result["updateSeed"] != null) UpdateSeed.instance().update_seed(result["updateSeed"]);
				        }
			        });
                        UnityScript.Lang.Array _buf = new UnityScript.Lang.Array();
                        _buf.Add(GameMain.instance().getCurCityId());
                        // No error handler is passed, so failures are handled only by whatever
                        // UnityNet itself does.
                        UnityNet.reqraiseGoldModal(_buf, successFunc, (Boo.Lang.ICallable)null);
                }
        }
        
        /// <summary>
        /// The handler calls successFunc only for an ok result, so successFunc must be non-null
        /// whenever the server reports success.
        /// </summary>
        public virtual  void  cityActionAbandon(int tileID, int cityID, int xcoord, int ycoord, Boo.Lang.ICallable successFunc)
        {
                {
                        Boo.Lang.ICallable successHandler = new CallableAdapter(delegate(HashObject result) 
			        { 
				        if (Boo.Lang.Runtime.RuntimeServices.ToBool(result["ok"].Value))
				        {
					        successFunc.Call(new [] {result});
				        }
			        });
                        // The request order is city, x, y and then tile id, which differs from the
                        // parameter order of this method.
                        UnityScript.Lang.Array _buf = new UnityScript.Lang.Array();
                        _buf.Add(cityID);
                        _buf.Add(xcoord);
                        _buf.Add(ycoord);
                        _buf.Add(tileID);
                        UnityNet.reqCityActionAbandon(_buf, successHandler, null);
                }
        }
        
        public virtual  void  changeTaxModal(int newTaxRate, Boo.Lang.ICallable successFunc)
        {
                {
                        // A negative tax rate is ignored and no request is sent.
                        if (newTaxRate >= 0)
                        {
                                Boo.Lang.ICallable successHandler = new CallableAdapter(delegate(HashObject result) 
				        { 
					        if (Boo.Lang.Runtime.RuntimeServices.ToBool(result["ok"].Value))
					        {
						        successFunc.Call(new [] {result});
					        }
				        });
                                UnityScript.Lang.Array _buf = new UnityScript.Lang.Array();
                                // The tax change always targets the city that is current when this
                                // is called, not a city chosen by the caller.
                                _buf.Add(GameMain.instance().getCurCityId());
                                _buf.Add(newTaxRate);
                                UnityNet.reqChangeTaxModal(_buf, successHandler, null);
                        }
                }
        }
        
        /// <summary>
        /// Uses the same ok and updateSeed pattern as raiseGoldModal, with no callback to the
        /// caller.
        /// </summary>
        public virtual  void  increaseHappinessModal()
        {
                        Boo.Lang.ICallable successFunc = new CallableAdapter(delegate(HashObject result) 
			        { 
				        if (Boo.Lang.Runtime.RuntimeServices.ToBool(result["ok"].Value))
				        {
					        if (result["updateSeed"] != null) UpdateSeed.instance().update_seed(result["updateSeed"]);
				        }
			        });
                UnityScript.Lang.Array _buf = new UnityScript.Lang.Array();
                _buf.Add(GameMain.instance().getCurCityId());
                // The number 2 is passed as the request argument next to the current city id.
                _buf.Add(2);
                UnityNet.reqIncreaseHappinessModal(_buf, successFunc, (Boo.Lang.ICallable)null);
        }
        
        /// <summary>
        /// Uses the same request and seed-update pattern as increaseHappinessModal. Only the
        /// request method and the second argument differ.
        /// </summary>
        public virtual  void  chariotRaceModal()
        {
                       Boo.Lang.ICallable successFunc = new CallableAdapter(delegate(HashObject result) 
			        { 
				        if (Boo.Lang.Runtime.RuntimeServices.ToBool(result["ok"].Value))
				        {
					        if (result["updateSeed"] != null) UpdateSeed.instance().update_seed(result["updateSeed"]);
				        }
			        });
                UnityScript.Lang.Array _buf = new UnityScript.Lang.Array();
                _buf.Add(GameMain.instance().getCurCityId());
                // The number 3 is passed as the request argument next to the current city id.
                _buf.Add(3);
				UnityNet.reqChariotRaceModal(_buf, successFunc, (Boo.Lang.ICallable)null);
        }
        
        public virtual  void  getCityWilds(Boo.Lang.ICallable successFunc)
        {
                // The city id is captured before the request, so the seed update targets the city
                // that was current when the call was made, even if the player switches cities
                // while it is in flight.
                int cid = GameMain.instance().getCurCityId();
                 Boo.Lang.ICallable successHandler = new CallableAdapter(delegate(HashObject result) 
			        { 
				        if (Boo.Lang.Runtime.RuntimeServices.ToBool(result["ok"].Value))
				        {
					        // When "wilderness" is missing, the seed's wilderness for the city is
					        // left unchanged, but the survey fields and the callback still run.
					        if (result["wilderness"] != null)
					        {
						        HashObject _wds = null;
						        // A fresh table is built, so tiles missing from this response are
						        // no longer in the seed for that city.
						        HashObject _tiles = new HashObject();
						        UnityScript.Lang.Array ks = _Global.GetObjectKeys(result["wilderness"]);
						        for (int i = 0; i < ks.length; i++)
						        {
							        // Each response entry must have the tileId, coordinate, level,
							        // type and ownership keys, because their Value is read
							        // directly. Only the freeze and survey keys are checked for
							        // null.
							        _wds = result["wilderness"][ks[i] as string];
							        // Rebuilds the city's wilderness in the seed keyed
							        // "t<tileId>", replacing the whole previous set of tiles for
							        // that city.
							        _tiles["t" + _wds["tileId"].Value] = new HashObject(new Hash
									        {
										        {"tileId",_wds["tileId"].Value},
										        {"xCoord",_wds["xCoord"].Value},
										        {"yCoord",_wds["yCoord"].Value},
										        {"tileLevel",_wds["tileLevel"].Value},
										        {"tileType",_wds["tileType"].Value},
										        {"orgTileLevel",_wds["orgTileLevel"].Value},
										        {"tileCityId",_wds["tileCityId"].Value},
										        {"tileUserId",_wds["tileUserId"].Value},
										        {"tileAllianceId",_wds["tileAllianceId"].Value},
										        {"tileProvinceId",_wds["tileProvinceId"].Value},
										        {"tileBlockId",_wds["tileBlockId"].Value},
										        {"freezeEndTime",_wds["freezeEndTime"] != null ? _wds["freezeEndTime"].Value : null},
										        {"freezeNeedTimes",_wds["freezeNeedTimes"] != null ? _wds["freezeNeedTimes"].Value : null},
										        {"inSurvey",_wds["inSurvey"] != null ? _wds["inSurvey"].Value : null}
									        });
						        }
						        seed["wilderness"]["city" + cid] = _tiles;
					        }
					        // INT32 converts the survey count before storing it, so a present but
					        // non-numeric value becomes whatever _Global.INT32 returns for it.
					        if (result["surveyCount"] != null) surveyCount = _Global.INT32(result["surveyCount"]);
					        if (result["surveyLimit"] != null) surveyLimit = _Global.INT32(result["surveyLimit"]);
					        // successFunc receives an array of ConquerItem. The array may be empty
					        // if there are no wilds or every tile is filtered out.
					        if (successFunc != null)
					        {
						        // The ConquerItem list is rebuilt from the response, not from the
						        // seed table written above, so both come from the same wilderness
						        // data.
						        UnityScript.Lang.Array cs = new UnityScript.Lang.Array();
						        ConquerItem conquer = null;
						        HashObject item = null;
						        if (result["wilderness"] != null)
						        {
							        DictionaryEntry info;
							        // Enumerates the raw Table of the wilderness hash. The order
							        // follows that table's enumeration, not tile id or
							        // coordinates.
							        IEnumerator iter = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(result["wilderness"].Table);
							        while(iter.MoveNext()) {
								        info = (DictionaryEntry)iter.Current;
								        item = (info.Value as HashObject);
								        UnityScript.Lang.UnityRuntimeServices.Update(iter, info);
								        conquer = new ConquerItem();
								        // Entries whose parser returns false, such as rejected
								        // tile types, are left out of cs.
								        if (conquer.parser(item)) cs.Push(conquer);
							        }
						        }
						        // cs is passed as the only element of the argument array.
						        successFunc.Call(new object[] {cs});
					        }
				        }
			        });
                UnityScript.Lang.Array _buf = new UnityScript.Lang.Array();
                // The captured cid is sent as the only request argument and is also used by the
                // handler as the seed key.
                _buf.Add(cid);
                UnityNet.reqCityWilds(_buf, successHandler, null);
        }
}
