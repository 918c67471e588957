/*
 * Keeps the client's cached lists of blocked and ignored users, each an array of {uid, name}
 * hashtables. ignoreUserHash allows lookup of ignored users by id as a decimal string. The get
 * methods fetch a list from the server once and serve the cache afterwards. The block, ignore and
 * remove methods send a request and patch the cache only when that list is already loaded. Server
 * replies arrive through ResultCallback, and a game restart drops the shared instance.
 */
using System;
using System.Collections;

/*
 * 차단 유저 목록/해제(차단해제시 무시목록에 추가되지는 않음)
 * 무시 유저 목록/해제(무시시 차단 목록에 추가됨) 
 */
[Serializable]
public class UserSetting {
	
	public UnityScript.Lang.Array blockUserList ;
	public Hashtable blockUserHash ;
	public UnityScript.Lang.Array ignoreUserList ;
	public Hashtable ignoreUserHash ;
	
	[NonSerialized] 
	static private UserSetting instance ;
	/// <summary>
	/// While a flag is false, local edits to that list are skipped and the matching get call
	/// fetches from the server.
	/// </summary>
	private bool isGetBlockUserList ;
	private bool isGetIgnoreUserList ;
	
	public UserSetting () {
		blockUserList = new UnityScript.Lang.Array ();
		ignoreUserList = new UnityScript.Lang.Array ();
		blockUserHash = new Hashtable ();
		ignoreUserHash = new Hashtable ();
		isGetBlockUserList =  false ;
		isGetIgnoreUserList =  false ;
	}
	
	/// <summary>
	/// A missing ignoreList clears the flag, so the next getIgnoreUserList fetches from the server.
	/// Otherwise each entry is appended to the existing list and hash, and the list is marked
	/// loaded.
	/// </summary>
	public virtual void initIgnoredUsers(HashObject para)
	{
		HashObject temp = null;
		Hashtable data = null;
		HashObject ignoreList = null;
		
		if(para["ignoreList"] == null) 
		{
			isGetIgnoreUserList = false;
			return;
		}
		
		ignoreList = para["ignoreList"];
		IEnumerator entries = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(((HashObject)ignoreList).Table);
		while (entries.MoveNext())
		{			
			DictionaryEntry j = (DictionaryEntry)entries.Current;
			temp = (HashObject)j.Value;
			// The key is built by string concatenation so that it matches the uid + "" lookups in
			// isIgnoredUser and the remove paths.
			ignoreUserHash[temp["ignoreUserId"].Value + ""] =  1 ;
			
			data = new global::Boo.Lang.Hash(){{"uid", _Global.INT32(temp["ignoreUserId"])},
				{"name", temp["displayName"].Value }};
			
			ignoreUserList.Push(data);
		}
		isGetIgnoreUserList = true;
	}
	
	public virtual void removeBlockUser ( int userId, global::Boo.Lang.ICallable resultFunc)  {
		UnityScript.Lang.Array userIdArray = new UnityScript.Lang.Array () ;
		userIdArray.Add(userId) ;
		
		// The server takes an array of ids; here it holds just this one. On a reply without ok,
		// neither the cache nor resultFunc is touched.
		UnityNet.reqUnblockUser( userIdArray, new ResultCallback(delegate (HashObject result) {
			// The cached list is only edited once it has been fetched; otherwise the next
			// getBlockUserList loads it fresh.
			if (global::Boo.Lang.Runtime.RuntimeServices.ToBool(result["ok"].Value)) {
				
				//차단한 유저리스트가 없을때(즉 편지를 열지 않았을때) removeBlockUser를 시도하면 차단을 해벌인 사람이 유니티와 안드로이드 사이에서  리스트를 계산하여 
				//리스트에 남아있는 것처럼 보이는것을 수정함
				if(isGetBlockUserList)
					deleteByUserId( true ,  userId) ;
				
				if (resultFunc != null) {
					resultFunc.Call(new object[]{result});
				}
			}
		}), null );
	}
	
	public virtual void getBlockUserList ( global::Boo.Lang.ICallable resultFunc ) {	
		// The cached path answers synchronously. The network path answers only after an ok reply
		// and never calls back otherwise.
		if(isGetBlockUserList) {
			resultFunc.Call(new object[]{blockUserList} );			
		}
		else
		{
			//네트워크 차단 유저 리스트 요청		
			UnityNet.reqBlockUserList( new ResultCallback(delegate (HashObject result) {
				if (global::Boo.Lang.Runtime.RuntimeServices.ToBool(result["ok"].Value)) { 
					isGetBlockUserList = true;
					if (result["list"]!=null) {
						// A reply with no list still marks the cache loaded, as an empty array.
						blockUserList = createArray( true, result["list"] ) ;
					} else {
						blockUserList = new UnityScript.Lang.Array ();
					}
					
					if (resultFunc != null) {
						resultFunc.Call(new object[]{blockUserList});
					}
				} 
			}), null );
		}
	}
	
	public virtual void getIgnoreUserList ( global::Boo.Lang.ICallable resultFunc) {	
		if(isGetIgnoreUserList)
		{
			resultFunc.Call(new object[]{ignoreUserList} );			
		}
		else
		{
			//네트워크 무시 유저 리스트 요청
			UnityNet.reqIgnoreUserList( new ResultCallback(delegate (HashObject result) {
				if (global::Boo.Lang.Runtime.RuntimeServices.ToBool(result["ok"].Value)) { 
					isGetIgnoreUserList = true;
					if (result["list"]!=null) {
						ignoreUserList = createArray( false, result["list"] ) ;
						Hashtable temp = null ;
						for (int i = 0 ; i < ignoreUserList.length ; i++ ) {
							temp = ignoreUserList[i] as Hashtable ;
							// Fetched ids are added to the existing hash rather than replacing it.
							ignoreUserHash[temp["uid"] + ""] =  1 ;
						}
					} else {
						ignoreUserList = new UnityScript.Lang.Array () ;
						ignoreUserHash = new Hashtable () ;
					}
					
					if(resultFunc != null) {
						resultFunc.Call(new object[]{ignoreUserList});
					}
				} 
			}), null );
		}
	}
	
	/// <summary>
	/// Reads entries keyed _Global.ap + 0 up to the key count minus one, so the entries must be
	/// indexed consecutively. The id field is chosen by isBlock, and the entry whose id equals
	/// tvuid is left out. Null input gives an empty array.
	/// </summary>
	private UnityScript.Lang.Array createArray ( bool isBlock, HashObject _data ) {
		UnityScript.Lang.Array res = new UnityScript.Lang.Array () ;
		
		if (_data==null) {
			return  res;
		}
		
		
		string target = null ;
		int tvuid =Datas.instance().tvuid();
		
		if (isBlock) {
			target = "blockedUserId" ;
		} else {
			target = "ignoredUserId" ;
		} 
		
		int i ;
		HashObject temp = null ;
		Hashtable data = null ;
		int uid ;
		uid = default(int);
		
		int len = ((_Global.GetObjectKeys(_data)) as UnityScript.Lang.Array).length;
		
		for ( i = 0; i < len ; i ++ ) {
			temp = _data[_Global.ap +i];
			//tvuid 인 유저는 목록에서 제외하고 보여준다.
			uid = _Global.INT32(temp[target]) ;
			
			if(uid != tvuid) {
				data = new global::Boo.Lang.Hash(){{"uid", uid},
					{"name", temp["displayName"].Value }} as global::System.Collections.Hashtable;
				
				res.Push(data);
			}
		}		
		
		return  res;
	}
	
	// 차단
	public virtual void BlockUser( string messageId, int userId, string userName, global::Boo.Lang.ICallable successFunc, global::Boo.Lang.ICallable failFunc ) {
		// Sends the blockUser action for the message from the inbox. On success the user is put at
		// the front of the cached list if it is loaded. failFunc is handed to the request as its
		// failure handler.
		UnityScript.Lang.Array arr = new UnityScript.Lang.Array () ;
		arr.Add("blockUser") ;
		arr.Add(messageId+"") ;
		arr.Add("inbox") ;
		
		UnityNet.reqAction( arr, new ResultCallback(delegate (HashObject result) {
			if (global::Boo.Lang.Runtime.RuntimeServices.ToBool(result["ok"].Value)) {
				if(isGetBlockUserList)
				{
					Hashtable tmp = new global::Boo.Lang.Hash(){{"uid", userId},
						{"name", userName }} as global::System.Collections.Hashtable;
					
					blockUserList.Unshift(tmp) ;
				}
				
				if (successFunc != null) {
					successFunc.Call(new object[]{result});
				}
			}
		}), failFunc );
	}
	
	// Block 해제
	private void deleteByUserId( bool isBlock, int id) {
		UnityScript.Lang.Array searchTarget = null ;
		Hashtable tempData = null ;
		string target = null ;
		
		if (isBlock) {
			searchTarget = blockUserList ;
		} else {
			searchTarget = ignoreUserList ;
		}
		
		// Only the first matching entry is removed. The loop stops after Splice because the later
		// entries shift down.
		for (int i = 0 ; i < searchTarget.length ; i ++) {
			tempData = searchTarget[i] as Hashtable ;
			if (global::Boo.Lang.Runtime.RuntimeServices.EqualityOperator(tempData["uid"], id)) {
				searchTarget.Splice(i,1) ;
				break ;
			}
		}
	}
	
	// 무시 해제
	public virtual void removeIgnoreUser( int userId, global::Boo.Lang.ICallable resultFunc ) {
		// The second element is 0 to stop ignoring; IgnoreUser sends 1 to ignore.
		UnityScript.Lang.Array arr = new UnityScript.Lang.Array();
		arr.Add(userId);
		arr.Add(0);
		
		UnityNet.reqIgnoreUser(arr, new ResultCallback(delegate (HashObject result) {
			if (global::Boo.Lang.Runtime.RuntimeServices.ToBool(result["ok"].Value)) {
				//리스트가 로딩됬을때, 
				//리스트와 맵이 모두 있을때만 전 처리
				//안드로이드와 유니티 처리 갯수 다르기 때문
				if(isGetIgnoreUserList && ignoreUserHash.ContainsKey( userId + "" )) {
					deleteByUserId( false,  userId ) ;
					ignoreUserHash.Remove( userId + "" ) ;
				}
				if(resultFunc != null) resultFunc.Call(new object[]{result});
			}
		}), null );
	}
	
	// 무시
	public virtual void IgnoreUser( int userId, string userName, global::Boo.Lang.ICallable resultFunc ) {
		UnityScript.Lang.Array arr = new UnityScript.Lang.Array();
		
		arr.Add(userId);
		arr.Add(1);
		
		UnityNet.reqIgnoreUser(arr, new ResultCallback(delegate (HashObject result) {
			if (global::Boo.Lang.Runtime.RuntimeServices.ToBool(result["ok"].Value)) {
				// The hash check keeps a repeated ignore from adding a duplicate row.
				if(isGetIgnoreUserList && !ignoreUserHash.ContainsKey( userId + "" )) {
					Hashtable tmp = new global::Boo.Lang.Hash(){{"uid", userId},
						{"name", userName }} as global::System.Collections.Hashtable;
					
					ignoreUserList.Unshift(tmp) ;
					ignoreUserHash[userId + ""] =  1 ;
				}
				
				if(resultFunc != null) resultFunc.Call(new object[]{result});
			}
		}), null );
	}
	
	public virtual bool isIgnoredUser(int uid) {
		// Reflects only the hash, so it returns false before the ignore list is loaded unless
		// initIgnoredUsers has filled it.
		return ignoreUserHash.ContainsKey(uid + "");
	}
	
	
	public static UserSetting getInstance()
	{
		if(instance == null) {
			instance  =  new UserSetting ();
			GameMain.instance().resgisterRestartFunc(new RestartCallback());
		}
		return instance;
	}
	
	private class RestartCallback : global::Boo.Lang.ICallable {
		public object Call(object[] args) {
			instance = null;
			return null;
		}
	}
	
	private class ResultCallback : global::Boo.Lang.ICallable {
		private readonly Action<HashObject> handler;
		
		/// <summary>
		/// Adapts a typed handler to the ICallable callbacks UnityNet expects.
		/// </summary>
		public ResultCallback(Action<HashObject> handler) {
			this.handler = handler;
		}
		
		public object Call(object[] args) {
			// The first argument is passed as a HashObject; it becomes null when missing or of
			// another type.
			handler(args != null && args.Length > 0 ? args[0] as HashObject : null);
			return null;
		}
	}
}
