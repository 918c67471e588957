/*
 * Builds the list of local push notifications the game schedules, one per pending timed event:
 * march arrivals, building, research and troop training completion, food running out, and beginner
 * protection expiring. Reading noticesStr clears the list, fills it from the seed and each city's
 * queues in generateArray, sorts it by delay, and flattens it into one string. A separate pair of
 * calls, loadLastLoginInfor then saveLoginInfor, keeps per-type send counters in PlayerPrefs that
 * reset after a day boundary. The class is a lazy singleton that the game clears on restart.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Text;
using Array = UnityScript.Lang.Array;

[Serializable]
public class PushNotification 
{
	/// <summary>
	/// One scheduled notice. alertTime is a delay in seconds from now, not an absolute time, and bi
	/// carries a Constant.PushType tag.
	/// </summary>
	[Serializable]
	public class NotificationEntity
	{
		public long alertTime;
		public string alertBody;
		public string bi;
	}

	/// <summary>
	/// Registered with GameMain on first creation; calling it drops the singleton so the next
	/// getInstance builds a fresh one.
	/// </summary>
	private class RestartCallable : Boo.Lang.ICallable
	{
		public object Call(object[] args)
		{
			g_instance = null;
			return null;
		}
	}

	private long secondOfDay = 86400;
	private static PushNotification g_instance;
	private Array noticeArray;
	private string noticesString = string.Empty;
	
	/// <summary>
	/// Indexes into g_pushTimes and pushTimes; TIMES_BUILDING is left at its default of 0.
	/// </summary>
	private static int TIMES_BUILDING;
	private static int TIMES_RESEARCH=1;
	private static int TIMES_MARCH=2;
	private static int TIMES_FOOD=3;
	
	private int secondsOfHalfHours=240;
	private int secondsOfOneMonth=(int)(30*86400);
	
	/// <summary>
	/// Cap per type, indexed by the TIMES_* values: building 2, research 2, march 2, food 1.
	/// </summary>
	private int[] g_pushTimes = new int[]{2,2,2,1};
	private static int NOTIFICATION_COUNT_FOR_NO_LOGIN=6;
	
	private Array pushTimes;
	private long present;
	private Hashtable limitPushData=new Hashtable();
	private void PushNotificationString(){}
	public static PushNotification getInstance()
	{
		if(g_instance==null)
		{
			g_instance = new PushNotification();
			GameMain.instance().resgisterRestartFunc(new RestartCallable());
		}
		return g_instance;
	}
	
	/// <summary>
	/// Rebuilds everything on every read, so each access reflects current queues and time rather
	/// than a cached result.
	/// </summary>
	public virtual string noticesStr
	{
		get{
			noticeArray = new Array();
			noticesString = string.Empty;
			generateArray();
			resetOrderByTime();
			changeToStr();			
			return noticesString;
		}
	}
	public virtual void loadLastLoginInfor()
	{
		pushTimes = new Array();
		string date = PlayerPrefs.GetString(Constant.LoginInfor.LAST_LOGIN_DATE);
		string data = PlayerPrefs.GetString(Constant.LoginInfor.LAST_PUSH_TIME);
		long lastDate;
		long nowDate;
		if (date != null && date != string.Empty)
			lastDate = _Global.INT64(date);
		else 
			lastDate = 0;
		present = GameMain.unixtime();
		// Floors the current time to the start of its UTC day; e.g. present 90000 gives nowDate
		// 86400.
		nowDate = present - present % 86400;
		// The saved date is a raw timestamp, not a day start. If it was saved at 90000, a launch
		// at 100000 (nowDate 86400) loads the saved counts, while a launch at 180000 (nowDate
		// 172800) resets them all to "0".
		if(nowDate>=lastDate)
		{
			for(int i=0;i<g_pushTimes.Length;i++)
			pushTimes.push("0");
		}
		else
		{
			if (data != null && data != string.Empty)
			{
				// Counters are stored as strings joined by "@" in saveLoginInfor, so they are
				// split on the same character.
				pushTimes = data.Split("@"[0]);
				if(pushTimes.length!=g_pushTimes.Length)
				{
					for(int i=0;i<g_pushTimes.Length;i++)
					pushTimes.push("0");					
				}
			}
			else
			{
				for(int i=0;i<g_pushTimes.Length;i++)
				pushTimes.push("0");	
				}
		}
	}
	public virtual void saveLoginInfor()
	{
		// Stores present from the last loadLastLoginInfor, so load must run before save or the
		// stored date is 0.
		PlayerPrefs.SetString(Constant.LoginInfor.LAST_LOGIN_DATE,present+string.Empty);
		PlayerPrefs.SetString(Constant.LoginInfor.LAST_PUSH_TIME,pushTimes.join("@"));
	}
	/// <summary>
	/// Raises one type's counter by one until it reaches that type's cap; for food (index 3, cap 1)
	/// "0" becomes "1" and then stays "1".
	/// </summary>
	private void comparePushTimesByType(int _type)
	{
		int pushTimesByIndex=_Global.INT32(pushTimes[_type]);
		if(pushTimesByIndex<g_pushTimes[_type])
		pushTimes[_type]=(pushTimesByIndex+1)+string.Empty;
	}
	public virtual void generateArray(){
		HashObject seed=GameMain.instance().getSeed();
		QueueItem queue;
		long endTime;
		NotificationEntity notification=null;
		
		int cityId;
		string cityName=string.Empty;
		HashObject itemData=null;
		long now=GameMain.unixtime();
		
		HashObject city;
		queue=null;
		MarchVO vo;
		
		city=seed["cities"];	
		foreach (DictionaryEntry keyValuePair in city.Table) {
			itemData = keyValuePair.Value as HashObject;
			cityId = _Global.INT32(itemData[_Global.ap + 0]);
			if (itemData != null)
			{
				object nameValue = itemData[_Global.ap + 1].Value;
				cityName = nameValue == null ? null : nameValue.ToString();
			}
			BaseQueue queues = March.instance().getQueue(cityId);
			
			// March notices are only built when the player's march_set flag is exactly 1, and only
			// for outbound marches.
			if(queues != null && _Global.INT32(seed["push"]["march_set"]) == 1)
			{
				vo=null;
				for (int j = 0 ; j < queues.itemList.length ; j ++) {
					vo = queues.itemList[j] as MarchVO;
					if(vo.marchStatus!= Constant.MarchStatus.OUTBOUND)continue;
					endTime = vo.endTime-now;				
					notification = new NotificationEntity();
					notification.alertTime=endTime;	
					if(vo.marchType== Constant.MarchType.REASSIGN)
						notification.alertBody=Datas.getArString("NotificationMsg.LocalReassignCompleted", new string[]{cityName,GameMain.instance().getCityNameByXY(vo.toXCoord,vo.toYCoord)});
					else if(vo.marchType== Constant.MarchType.SURVEY)
						notification.alertBody=Datas.getArString("NotificationMsg.LocalSurveyCompleted", new object[]{vo.toXCoord,vo.toYCoord,cityName});
					else
						notification.alertBody=Datas.getArString("NotificationMsg.LocalMarchCompleted", new object[]{vo.toXCoord,vo.toYCoord,cityName});
					notification.bi=Constant.PushType.March_Complete;
					noticeArray.push(notification);
				}
			}			
			int pushWithCity=_Global.INT32(seed["push"]["city_set"]);
			
			// Any nonzero city_set enables all the city-level notices below: building, research,
			// food, wall and barracks training.
			if(pushWithCity!=0)
			{
					if(BuildingQueueMgr.instance().first(cityId)!=null){				
						queue = BuildingQueueMgr.instance().first(cityId);
						endTime = queue.endTime-now;		
						if(endTime>=0)
						{
							notification = new NotificationEntity();
							notification.alertTime=endTime;	
							HashObject prestigeData=GDS_Building.instance().getPrestigeDataFromRealLv(queue.itemType,queue.level);
							int prestige=_Global.INT32(prestigeData["prestige"]);
							int realLevel=_Global.INT32(prestigeData["level"]);
							string prestigeString=realLevel+string.Empty;
							// Prepends one star per prestige point, e.g. prestige 2 at real level
							// 5 gives "**5".
							for(int count=0;count<prestige;count++)
							{
								prestigeString="*"+prestigeString;
							}
							notification.alertBody=Datas.getArString("NotificationMsg.LocalBuildCompleted",new string[]{queue.itemName,prestigeString,cityName});
							notification.bi=Constant.PushType.Building_Complete;
							noticeArray.push(notification);
						}
					}

					if(Research.instance().getItemAtQueue(0, cityId)!=null){				
						queue = Research.instance().getItemAtQueue(0, cityId);
						endTime = queue.endTime-now;
						if(endTime>=0)
						{
							notification = new NotificationEntity();
							notification.alertTime=endTime;	
							notification.alertBody=Datas.getArString("NotificationMsg.LocalResearchCompleted", new object[]{queue.itemName,queue.level,cityName});
							notification.bi=Constant.PushType.Research_Complete;
							noticeArray.push(notification);
						}
					}
			
				long foodCount = (long)Resource.instance().getCountForType(Constant.ResourceType.FOOD, cityId);
				
				long productivity = Resource.instance().getFinalResourceProductivity(cityId, Constant.ResourceType.FOOD) ;
				
				if(productivity<0 && foodCount>0){
					productivity= -productivity;	
					// Multiplying before dividing keeps precision: 5000 food at -1000 per hour
					// gives 3600*5000/1000 - 3600 = 14400 seconds, i.e. one hour before the food
					// runs out.
					endTime = 3600 * foodCount/productivity-3600; 
					// A result of exactly 0 is pushed out to 2 seconds so the notice still fires;
					// negative results are dropped by the next check.
					if(endTime == 0)
					{
						endTime = 2;
					}
					if(endTime >0)
					{
						notification = new NotificationEntity();
						notification.alertTime=endTime;	
						notification.alertBody=Datas.getArString("NotificationMsg.LocalFooddDepleted", new string[]{cityName});
						notification.bi=Constant.PushType.Food;
						noticeArray.push(notification);
					}
				}
				
					Walls.TrainInfo item_queue = Walls.instance().Queue.FirstByCityId(cityId);
				    if(item_queue!=null){				
						endTime = item_queue.endTime-now;
						if(endTime >0)
						{
							notification = new NotificationEntity();
							notification.alertTime=endTime;	
							notification.alertBody=Datas.getArString("NotificationMsg.LocalTrainCompleted", new string[]{item_queue.itemName,cityName});
							notification.bi=Constant.PushType.Wall_Training_Complete;
							noticeArray.push(notification);
						}
					}
				
					Barracks.TrainInfo item_queue1 = Barracks.instance().Queue.FirstByCityId(cityId);
				    if(item_queue1!=null){
						endTime = item_queue1.endTime-now;
						// Clamping to at least 2 means a barracks queue entry always yields a
						// notice, even one already past its end time.
						if(endTime <=2)endTime = 2;
						if(endTime >0)
						{
							notification = new NotificationEntity();
							notification.alertTime=endTime;	
							notification.alertBody=Datas.getArString("NotificationMsg.LocalTrainCompleted", new string[]{item_queue1.itemName,cityName});
							notification.bi=Constant.PushType.Training_Complete;
							noticeArray.push(notification);
						}
					} 
			}
				
		}
		// Uses absolute expiry from the seed, so the delay is its distance from now; a time
		// already past adds nothing.
		long beginnerProtectionTime = _Global.INT64(seed["player"]["beginnerProtectionExpireUnixTime"]);
		if(beginnerProtectionTime>now)
		{		
			notification = new NotificationEntity();
			notification.alertTime = beginnerProtectionTime-now;
			notification.alertBody = Datas.getArString("NotificationMsg.BeginnerProtecteionExpire");
			notification.bi = Constant.PushType.BeginnerProtect;
			noticeArray.push(notification);
		}
	}
	
	private void initData()
	{
	}
	
	private object getData(){
		return null;
	}

	private void saveData(){
	}

	private bool isSameDay(string _lastPushTime)
	{
		// Both timestamps go through the same seconds-to-ticks conversion (10,000,000 ticks per
		// second), and the result is true only when day, month and year all match.
		DateTime lastTime=new DateTime(_Global.INT64(_lastPushTime)*10000000);
		DateTime nowTime=new DateTime(GameMain.unixtime()*10000000);
		return lastTime.Day==nowTime.Day&&lastTime.Year==nowTime.Year&&lastTime.Month==nowTime.Month;
	}
	
	/// <summary>
	/// Exchange sort into ascending alertTime: after pass i, slot i holds the smallest remaining
	/// delay. Equal delays keep no guaranteed order.
	/// </summary>
	private void resetOrderByTime(){
		object temp;
		for(int i = 0; i < noticeArray.length;i++){
			for(int j = noticeArray.length-1;j > i;j--){
				if((noticeArray[i] as NotificationEntity).alertTime >
				(noticeArray[j] as NotificationEntity).alertTime) {
					temp = noticeArray[i];
					noticeArray[i] = noticeArray[j];
					noticeArray[j] = temp;
				}
			}
		}
	}
	
	/// <summary>
	/// Appends to noticesString, which the noticesStr getter empties first. Entries are
	/// "alertTime|alertBody|bi" joined by "@" with none trailing, e.g. "120|a|x@300|b|y".
	/// </summary>
	private void changeToStr(){
		NotificationEntity notificationObj;
		string str;
		for(int i = 0; i < noticeArray.length;i++){
			notificationObj=noticeArray[i] as NotificationEntity;
			str=notificationObj.alertTime+"|"+notificationObj.alertBody+"|"+notificationObj.bi;
			if (i == noticeArray.length - 1) {
				noticesString += str;
			} else {
				noticesString += str +  "@";
			}
		}
	}
	
}
