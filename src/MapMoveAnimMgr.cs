/*
 * Drives the world-map march display: each frame it reads every city's march list from RallyPoint,
 * creates a troop object and a route line object for each march id it has not seen, sets their
 * animation states from march status and type, and places each troop along its route by the time
 * left until the march ends. The objects live in three Hashtables keyed by march id. A city's
 * objects are pruned when its march count drops. init must run first to cache city ids and counts,
 * then setTileWH supplies the map origin and tile size and sets isInitDone, which Update waits
 * for.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class MapMoveAnimMgr : MonoBehaviour {
	static MapMoveAnimMgr singleton;
	Hashtable MoveObjList;
	/// <summary>
	/// Maps each march id to the city it left from, so a city's shrinking list can tell which
	/// objects it owns.
	/// </summary>
	Hashtable MarchIdsToCity;
	public GameObject troopObjPrefab;
	Hashtable m_MovementDic;
	UnityScript.Lang.Array curMovementList;
	public GameObject lineObjPrefab;
	Hashtable lineObjList;
	/// <summary>
	/// Each city's march count from the previous frame, by city index, compared with the current
	/// list to detect removed marches.
	/// </summary>
	UnityScript.Lang.Array marchNum;
	HashObject seed;
	float tileWorldWidth;
	float tileWorldHeight;
	float xOrg;
	float yOrg;
	UnityScript.Lang.Array cityIdArray;
	public static bool isInitDone=false;
	/// <summary>
	/// Despite the name this is the current time compared with each march's endTime: it snaps to
	/// GameMain.unixtime() whenever that value advances and grows by Time.deltaTime in between, so
	/// troops move smoothly between ticks.
	/// </summary>
	double timeRemainingMS;
	long lastUnixTime;
	float moveObjOffset=0.7f;
	float lineObjOffset=0f;
	
	/// <summary>
	/// Created lazily; the registered restart handler clears the reference so the next call after a
	/// restart builds a fresh instance.
	/// </summary>
	public static MapMoveAnimMgr instance(){
		if(singleton==null) {
			singleton = new MapMoveAnimMgr();
			GameMain.instance().resgisterRestartFunc(new CompilerGenerated.NoArgHandler(delegate(){
				singleton=null;
			}));
		}
		return singleton; 
	}
	
	public virtual void init(){
		seed = GameMain.instance().getSeed();
		MoveObjList=new Hashtable();
		MarchIdsToCity=new Hashtable();
		lineObjList=new Hashtable();
		m_MovementDic=new Hashtable();
		cityIdArray=new UnityScript.Lang.Array();
		curMovementList=new UnityScript.Lang.Array();
		marchNum=new UnityScript.Lang.Array();
		lineObjOffset=0f;
		HashObject cities = seed["cities"];	
		HashObject d=null;
		// The arrays are filled by city index, and Update indexes cityIdArray and marchNum the
		// same way, so the city count must not grow after init.
		for(int i=0; i<GameMain.instance().getCitiesNumber(); i++){
			d = cities[_Global.ap+i];
			cityIdArray.Add(_Global.INT32(d[_Global.ap+0]));
			marchNum.Add(((RallyPoint.instance().getMoveMentList(_Global.INT32(d[_Global.ap+0])) as UnityScript.Lang.Array).length));
			m_MovementDic.Add(i,RallyPoint.instance().getMoveMentList(_Global.INT32(d[_Global.ap+0])));
		}
	}
	
	public virtual void Update (){
		if(!isInitDone)
			return;
		GameObject troopObj;
		GameObject lineObj;
		MapMoveAnim troopAnim;
		MapMoveLineAnim lineAnim;
		if(GameMain.instance()==null)
			return;
		// A closeMoveAnim value of 0 switches the animation off; when the key is absent the
		// animation stays on.
		if(seed["closeMoveAnim"]!=null&&_Global.INT32(seed["closeMoveAnim"].Value)==0)
			return ;
		// Whenever the whole-second clock ticks forward, the fractional time is resynced to it.
		if(GameMain.unixtime()>this.lastUnixTime){
			this.lastUnixTime=GameMain.unixtime();		
			this.timeRemainingMS=GameMain.unixtime();
		}
		this.timeRemainingMS+=Time.deltaTime;
		float x=0,y=0;
		for(int arrayIndex=0;arrayIndex<GameMain.instance().getCitiesNumber();arrayIndex++){
			curMovementList=RallyPoint.instance().getMoveMentList(_Global.INT32(cityIdArray[arrayIndex]));
			// Pruning must run before marchNum is overwritten below, because it compares the
			// stored previous count with the new list.
			this.checkUpdateObjList(arrayIndex);
			marchNum[arrayIndex]=curMovementList.length;
			if(curMovementList.length>0)
			for(int index=0;index<curMovementList.length;index++){
				MarchVO mvo=curMovementList[index] as MarchVO;
				Vector2 fromCoor = new Vector2(0,0);
				Vector2 toCoor = new Vector2(0,0);
				fromCoor=GameMain.instance().getCurCityCoor(mvo.fromCityId);
				toCoor=new Vector2(mvo.toXCoord,mvo.toYCoord);
				// Objects are created only the first time a march id is seen, so the table lookups
				// below find them.
				this.AddObj(mvo);
				troopObj= MoveObjList[mvo.marchId] as GameObject;
				lineObj= lineObjList[mvo.marchId] as GameObject;
				troopAnim=troopObj.GetComponent("MapMoveAnim") as MapMoveAnim;
				lineAnim=lineObj.GetComponent("MapMoveLineAnim") as MapMoveLineAnim;
				int markS=(int)mvo.marchStatus;
				if(markS==Constant.MarchStatus.OUTBOUND){
					troopAnim.setToCoor(mvo.toXCoord,mvo.toYCoord);
					if(mvo.marchType==Constant.MarchType.SURVEY){
						lineAnim.setMoveState(MapMoveAnim.MoveState.Defending);
						troopAnim.setMoveState(MapMoveAnim.MoveState.Surveying);
					} else {
						lineAnim.setMoveState(MapMoveAnim.MoveState.Moving);
						troopAnim.setMoveState(MapMoveAnim.MoveState.Moving);}
				} else if(markS==Constant.MarchStatus.WAITING_FOR_REPORT){
					lineAnim.setMoveState(MapMoveAnim.MoveState.Fighting);
					if(mvo.marchType==Constant.MarchType.ATTACK||mvo.marchType==Constant.MarchType.SCOUT)
						troopAnim.setMoveState(MapMoveAnim.MoveState.Fighting);
					else
						troopAnim.setMoveState(MapMoveAnim.MoveState.Defending);
				} else if(markS==Constant.MarchStatus.DEFENDING){
					lineAnim.setMoveState(MapMoveAnim.MoveState.Defending);
					GameObject run=MoveObjList[mvo.marchId] as GameObject;
					run.transform.localRotation=Quaternion.identity;
					run.transform.Rotate(0,180,0);
					troopAnim.setMoveState(MapMoveAnim.MoveState.Defending);
				} 
				else if(markS==Constant.MarchStatus.RETURNING ||
						mvo.marchStatus==Constant.MarchStatus.SITUATION_CHANGED){
					lineAnim.setMoveState(MapMoveAnim.MoveState.Returning);
					GameObject curObj=MoveObjList[mvo.marchId] as GameObject;
					// Orientation is reset according to whether the target lies east of the home
					// city.
					if(mvo.toXCoord>fromCoor.x){	
						if(curObj.transform.localRotation.z<0)
							{curObj.transform.localRotation=Quaternion.identity;
							curObj.transform.Rotate(0,180,0);}
					}
					else {
						if(curObj.transform.localRotation.z<10)
						{curObj.transform.localRotation=Quaternion.identity;
						curObj.transform.Rotate(0,180,180);}
					}
					// Swapping the endpoints lets the same interpolation carry the troop back from
					// the target to the city.
					fromCoor=new Vector2((float)mvo.toXCoord,(float)mvo.toYCoord);
					toCoor=GameMain.instance().getCurCityCoor(mvo.fromCityId);
					troopAnim.setMoveState(MapMoveAnim.MoveState.Returning);
				}
				else
					this.deactiveObj(mvo.marchId);
				// Moves linearly at the route length divided by needed: from (10,10) to (20,10)
				// with needed 100 gives speed.x 0.1; with 25 left, x = 20 − 25×0.1 = 17.5, three
				// quarters of the way. Once time runs out the troop holds at the target.
				Vector2 speed=new Vector2((toCoor.x-fromCoor.x)/_Global.FLOAT(mvo.needed),(toCoor.y-fromCoor.y)/_Global.FLOAT(mvo.needed));
				double time2Go=mvo.endTime-this.timeRemainingMS;
				if(time2Go>=0){
					x=(float)(toCoor.x-time2Go*speed.x);
					y=(float)(toCoor.y-time2Go*speed.y);
				}
				else{
					x=toCoor.x;
					y=toCoor.y;
				}
				// Stationary states and surveying marches stay pinned at the target whatever the
				// clock says.
				if(mvo.marchStatus==Constant.MarchStatus.DEFENDING || 
				   mvo.marchStatus==Constant.MarchStatus.WAITING_FOR_REPORT||
				   mvo.marchStatus==Constant.MarchStatus.OUTBOUND && mvo.marchType==Constant.MarchType.SURVEY
				)
				{
					x=toCoor.x;
					
					y=toCoor.y;
				}
				// Tile coordinate 1 maps to the origin; map y runs toward negative world z, and
				// moveObjOffset shifts the troop along z.
				float mapPosX = xOrg+tileWorldWidth*(x-1);
				float mapPosZ = yOrg-tileWorldHeight*(y-1)+moveObjOffset;
				troopObj.transform.position=new Vector3(mapPosX,troopObj.transform.position.y,mapPosZ);
			}
		}
	}
	
	/// <summary>
	/// Enables Update, so init must already have filled the city arrays.
	/// </summary>
	public virtual void setTileWH(float xorg,float yorg,float width,float height){
		tileWorldWidth  = width;
		tileWorldHeight = height;
		this.xOrg=xorg;
		this.yOrg=yorg;
		isInitDone=true;
		timeRemainingMS=GameMain.unixtime();
		lastUnixTime=GameMain.unixtime();
	}
	
	void checkUpdateObjList(int index){
		// Pruning runs only when the count dropped. If the list is now empty, every object from
		// this city goes; otherwise see the flag loop.
		if(_Global.INT32(marchNum[index])>curMovementList.length){
			foreach(DictionaryEntry en in MoveObjList.Cast<DictionaryEntry>().ToList()){
				if(curMovementList.length==0){
					int cid=_Global.INT32(cityIdArray[index]);
					if(Equals(MarchIdsToCity[en.Key],cid)){
						// The loop walks a snapshot of the entries, because removing from a
						// Hashtable during foreach throws.
						delObj((int)en.Key);
					}
				}
				else{
					// An object is kept if any listed march has a different origin city or the
					// same id. It is deleted only when every listed march shares its city and none
					// carries its id.
					bool flag=true;
					for(int i=0;i<curMovementList.length;i++){
						int id=(curMovementList[i] as MarchVO).marchId;
						int cityId=(curMovementList[i] as MarchVO).fromCityId;
						if(!Equals(cityId,MarchIdsToCity[en.Key])){
							flag=false;
							break;
						}
						if(Equals((curMovementList[i] as MarchVO).marchId,en.Key))
							flag=false;
					}
					if(flag){
						delObj((int)en.Key);
					}
				}
			}
		}
	}
	
	void AddObj(MarchVO mvo){
		// Registers the march in all three tables at once; delObj removes it from all three
		// together.
		if(!MoveObjList.Contains(mvo.marchId)){
			MarchIdsToCity.Add(mvo.marchId,mvo.fromCityId);
			MoveObjList.Add(mvo.marchId,Instantiate(troopObjPrefab) as GameObject);
			lineObjList.Add(mvo.marchId,Instantiate(lineObjPrefab) as GameObject);
			GameObject troopObj=MoveObjList[mvo.marchId] as GameObject;
			MapMoveAnim troopAnim=troopObj.GetComponent("MapMoveAnim") as MapMoveAnim;
			troopAnim.setMarchid(mvo.marchId); 
			Vector2 fromCoor = GameMain.instance().getCurCityCoor(mvo.fromCityId);
			Vector2 toCoor = new Vector2(mvo.toXCoord,mvo.toYCoord);
			GameObject lineObj=lineObjList[mvo.marchId] as GameObject;
			MapMoveLineAnim lineAnim=lineObj.GetComponent("MapMoveLineAnim") as MapMoveLineAnim;
			lineAnim.setMarchid(mvo.marchId); 
			lineAnim.setAttackFlag(mvo.marchType==Constant.MarchType.ATTACK);
			// The line sits at the midpoint between the city and the target in world space, at a
			// fixed height of 3.02.
			lineObj.transform.position=new Vector3(xOrg+tileWorldWidth*(_Global.FLOAT(fromCoor.x+toCoor.x)/2-1),3.02f,yOrg-tileWorldHeight*(_Global.FLOAT(fromCoor.y+toCoor.y)/2-1));	
			float dis = Mathf.Sqrt(	Mathf.Pow(tileWorldHeight*(mvo.toYCoord-fromCoor.y), 2)+Mathf.Pow(tileWorldWidth*(mvo.toXCoord-fromCoor.x), 2));
			// The x scale grows with world distance: a distance of 6 gives 300, and the texture
			// below then tiles int(300/30) = 10 times.
			lineObj.transform.localScale=new Vector3(50*dis, 1f, 30f);
			
			Vector2 dir=new Vector2(toCoor.x-fromCoor.x,toCoor.y-fromCoor.y);
			dir.Normalize();
			lineObj.transform.Translate(dir.x*tileWorldWidth*0.2f,0,-dir.y*tileWorldHeight*0.2f);
			
			if(mvo.toXCoord>fromCoor.x) {
				(MoveObjList[mvo.marchId] as GameObject).transform.localRotation=Quaternion.identity;
				(MoveObjList[mvo.marchId] as GameObject).transform.Rotate(0,180,180);
				lineObj.transform.localRotation=Quaternion.identity;
				// The yaw is the atan2 angle of the world-space offset in degrees. The sign and
				// the 180° terms cover the four quadrants, so the line points from the city toward
				// the target.
				if(mvo.toYCoord>fromCoor.y)
					lineObj.transform.Rotate(0,Mathf.Atan2(tileWorldHeight*(mvo.toYCoord-fromCoor.y),tileWorldWidth*(mvo.toXCoord-fromCoor.x))*180/Mathf.PI,180);
				else
					lineObj.transform.Rotate(0,0-Mathf.Atan2(tileWorldHeight*(fromCoor.y-mvo.toYCoord),tileWorldWidth*(mvo.toXCoord-fromCoor.x))*180/Mathf.PI,180);
			}
			else {
				lineObj.transform.localRotation=Quaternion.identity;
				if(mvo.toYCoord>fromCoor.y)
					lineObj.transform.Rotate(0,Mathf.Atan2(tileWorldHeight*(mvo.toYCoord-fromCoor.y),tileWorldWidth*(mvo.toXCoord-fromCoor.x))*180/Mathf.PI+180,0);
				else
					lineObj.transform.Rotate(0,180-Mathf.Atan2(tileWorldHeight*(fromCoor.y-mvo.toYCoord),tileWorldWidth*(mvo.toXCoord-fromCoor.x))*180/Mathf.PI,0);
			}
			Vector2 texScale=new Vector2((float)_Global.INT32(lineObj.transform.localScale.x/(30)),1);
			lineObj.renderer.material.SetTextureScale("_MainTex",texScale);
		}
	}
	
	/// <summary>
	/// Marks both animators inactive first, then destroys the objects and drops the march from all
	/// three tables.
	/// </summary>
	void delObj(int marchId){
		GameObject pi=MoveObjList[marchId] as GameObject;
		GameObject pj = lineObjList[marchId] as GameObject;
		MapMoveAnim troopAnim=pi.GetComponent("MapMoveAnim") as MapMoveAnim;
		troopAnim.isactive=false;
		MapMoveLineAnim lineAnim=pj.GetComponent("MapMoveLineAnim") as MapMoveLineAnim;
		lineAnim.isactive=false;
		if(MoveObjList.Contains(marchId)){
			MarchIdsToCity.Remove(marchId);
			Destroy(MoveObjList[marchId] as GameObject);
			Destroy(lineObjList[marchId] as GameObject);
			MoveObjList.Remove(marchId);
			lineObjList.Remove(marchId);
		}
	}
	
	/// <summary>
	/// Only hides the objects. They stay in the tables, so AddObj will not recreate them for this
	/// march id.
	/// </summary>
	void deactiveObj(int marchId){
		GameObject pi=MoveObjList[marchId] as GameObject;
		GameObject pj = lineObjList[marchId] as GameObject;
		MapMoveAnim troopAnim=pi.GetComponent("MapMoveAnim") as MapMoveAnim;
		troopAnim.isactive=false;
		MapMoveLineAnim lineAnim=pj.GetComponent("MapMoveLineAnim") as MapMoveLineAnim;
		lineAnim.isactive=false;
	}
}
