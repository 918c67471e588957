/*
 * The abstract base of the game's root MonoBehaviour. It holds the two process-wide ratios between
 * screen pixels and the 640x960 UI units, and uses them in the one concrete method to turn a
 * screen rect into UI units. Every other member has no body here: a subclass supplies city and
 * scene access, seed and data reloads, the first-time tutorial, sign-up, payments, sharing, world
 * map and boss events, and the rating prompt. Code holding a KBN.GameMain reaches all of that only
 * through these signatures.
 */
using System;
using System.Collections;
using UnityEngine;
using Array = UnityScript.Lang.Array;

namespace KBN
{
	/// <summary>
	/// The base of the game's root controller (GameMain.cs): the members it implements, the screen
	/// ratios that turn screen pixels into the 640x960 UI units, and the conversion of a rect.
	/// </summary>
	public abstract class GameMain : MonoBehaviour
	{
		/// <summary>
		/// Screen pixels per UI unit across. It is static, so one value serves every instance, and
		/// it starts at 1, so until something assigns it the conversion leaves widths and x
		/// unchanged.
		/// </summary>
		public static float horizRatio = 1;
		/// <summary>
		/// Screen pixels per UI unit down, shared and defaulting to 1 in the same way as
		/// horizRatio.
		/// </summary>
		public static float vertRatio = 1;

		/// <summary>
		/// A rect in screen pixels given in UI units, e.g. x 768 on a 768-wide screen gives 640.
		/// </summary>
		public Rect ScreenToRelativeRect(Rect screenRect)
		{
			// Each axis is divided by its own ratio. With vertRatio 2, a rect at y 400 and 1920
			// high becomes y 200 and 960 high. A ratio of 0 gives infinite values, because float
			// division does not throw.
			return new Rect(screenRect.x / horizRatio, screenRect.y / vertRatio, screenRect.width / horizRatio, screenRect.height / vertRatio);
		}

		/// <summary>
		/// A subclass decides which camera is current; the base keeps no camera of its own.
		/// </summary>
		public abstract Camera CurrentCamera { get; }
		public abstract int curSceneLev();
		public abstract void setViewPort();
		public abstract HashObject getSeed();
		public abstract int getCurCityId();
		public abstract int getCurCityOrder();
		public abstract Vector2 getCurCityCoor(int cityId);
		public abstract int getCityOrderWithCityId(int cid);
		public abstract int getCitiesNumber();
		public abstract string getCityNameByXY(int cx, int cy);
		public abstract void setBuildingAnimationOfCity(int buildingType, string animationType);
		public abstract string getCityNameById(int id);
		public abstract string getRaterUrl();
		/// <summary>
		/// Awake, Start, OnGUI, Update, FixedUpdate, OnApplicationPause and OnApplicationQuit are
		/// names that Unity calls by message on a MonoBehaviour. Declaring them here makes every
		/// subclass provide a body for each one.
		/// </summary>
		public abstract void Awake();
		public abstract void Start();
		public abstract void HandleLog(string logString, string stackTrace, LogType type);
		public abstract void firstRequire();
		public abstract void Signup();
		/// <summary>
		/// It returns an IEnumerator, so its steps run only when something drives it, such as a
		/// Unity coroutine. controller may be left out and is then null.
		/// </summary>
		public abstract IEnumerator onLevelLoaded(int level, GestureController controller = null);
		public abstract void signupOk(HashObject result);
		public abstract void fte_checkDataStatus();
		public abstract void OnFTEInited();
		public abstract void OnFTEComplete(bool didFTE);
		public abstract void SwitchMusicLogic();
		public abstract void FreeRAM();
		public abstract void OpenGamble();
		public abstract void OpenTOS();
		public abstract void OpenBeginnerOffer();
		public abstract void OpenPlayerSetting();
		public abstract void fte_checkFTE();
		public abstract void fte_startFTE();
		public abstract void fte_preInitSeed();
		public abstract void GameCenter_AuthERROR(string error);
		public abstract void GameCenter_AuthSuccess(string success);
		public abstract void CheckGameCenterIdForBind(Boo.Lang.ICallable callback, string playerIdAuth, string aliasAuth);
		public abstract void InputBoxReturn(string guid);
		public abstract void InputBoxHidden(string guid);
		public abstract void buyAppProduct(string productId);
		public abstract void paymentOk(string msg);
		/// <summary>
		/// There are two overloads, one taking the raw result string and one taking an already
		/// parsed HashObject. Which one runs depends on the argument's type at compile time.
		/// </summary>
		public abstract void paymentRewardByVerify(string result);
		public abstract void paymentRewardByVerify(HashObject result);
		public abstract void paymentCancel();
		public abstract void paymentError(string errorInfo);
		public abstract void paymentErrorWithDlg(string result);
		public abstract void valideProducts(string msg);
		public abstract void recoverBuyObserver();
		public abstract void cancelrecoverBuyObserver();
		public abstract void shareErrorDialog(string strKey);
		public abstract void shareLogoutOk(string str);
		public abstract void shareLoginOk(string str);
		public abstract void shareLoginFailed(string str);
		public abstract void shareSendOk(string str);
		public abstract void FBInviteSended(string str);
		public abstract void ShowMessage(string flag);
		public abstract void VerifyPayment(string information);
		/// <summary>
		/// The receipt arrives as a typed AmazonReceipt, while VerifyPayment above takes a single
		/// string.
		/// </summary>
		public abstract void AmazonVerifyPayment(string userId, AmazonReceipt receipt);
		public abstract void LockScreen(string isLock);
		public abstract void OnBackButtonClicked(String message);
		public abstract void signupError(string errorMsg, string errorCode);
		public abstract void getSeedOk(HashObject result);
		public abstract void getSeedError(string errorMsg, string errorCode);
		public abstract void preInit(object fteSeed);
		/// <summary>
		/// Like onLevelLoaded, initialisation is an IEnumerator and does nothing until it is
		/// iterated.
		/// </summary>
		public abstract IEnumerator init();
		public abstract void changeCity(int cityId);
		public abstract void checkGDSReload(HashObject gdsVer);
		public abstract void checkGDSVersion();
		public abstract void checkGDS();
		public abstract bool checkGDSLoadFlags();
		public abstract bool checkGDSReloadFlags();
		public abstract void resetSecondUpdate();
		public abstract void invokeUpdateSeedInTime(int seconds);
		public abstract void CancelUpdateSeed();
		/// <summary>
		/// seedUpdate, seedUpdateAfterQueue and seedUpdateSocket all take the same march flag. They
		/// are separate abstract entry points, so each one may refresh differently in a subclass.
		/// </summary>
		public abstract void seedUpdate(bool marchForceUpdateFlag);
		public abstract void seedUpdateAfterQueue(bool marchForceUpdateFlag);
		public abstract void seedUpdateSocket(bool marchForceUpdateFlag);
		public abstract bool IsLogin();
		public abstract void LoginSucess();
		public abstract void update_queue();
		public abstract void OnApplicationPause(bool pause);
		public abstract void OnApplicationQuit();
		public abstract void setScenceLevel(int lv);
		public abstract int getScenceLevel();
		public abstract float getCityScaleFactor();
		public abstract float getFieldScaleFactor();
		public abstract void setCityController(CityController cc);
		public abstract CityController getCityController();
		public abstract void setFieldController(FieldsController fc);
		public abstract FieldsController getFieldController();
		public abstract void setMapController(MapController mc);
		public abstract MapController getMapController();
		public abstract Vector2 getSlotScreenPos(int slotId);
		public abstract void nextLevel();
		public abstract void loadLevel(int level);
		public abstract void onHitSlot(int slotId);
		public abstract void onBuildingStart(int slotId, int buildingTypeId, int newLevel);
		/// <summary>
		/// This overload adds the QueueItem of the build to the three values of the overload above.
		/// </summary>
		public abstract void onBuildingStart(int slotId, int buildingTypeId, int newLevel, QueueItem qItem);
		public abstract void onBuildingFinish(int slotId, int buildingTypeId, int newLevel, int lastLevel);
		/// <summary>
		/// The callbacks are Boo ICallable values rather than delegates, so any UnityScript
		/// function can be passed.
		/// </summary>
		public abstract void onReqWorldMap(Array blockNames, Boo.Lang.ICallable okFunc, Boo.Lang.ICallable errorFunc);
		public abstract void searchWorldMap(int x, int y);
		public abstract TileInfoPopUp GetTileInfoPopup();
		public abstract void hideTileInfoPopup();
		public abstract int getPlayerLevel();
		public abstract long getPlayerMight();
		public abstract HashObject GetCityInfo(int cityId);
		public abstract void OnGUI();
		public abstract void FixedUpdate();
		public abstract void updateAni();
		public abstract void Update();
		public abstract void moveCityTo(int x, int y);
		public abstract void gotoMap(int x, int y);
		public abstract void resgisterRestartFunc(Boo.Lang.ICallable f);
		public abstract void restartGame();
		public abstract void dealyCallUpdateSeed(int delay);
		public abstract void waitForLoadStrings();
		public abstract void sendRemotePushToken();
		public abstract void sendPushSettings();
		public abstract void sendPushBI(string msg);
		public abstract void reloadData();
		public abstract void reloadStrings();
		public abstract void checkUpdateSeed(HashObject result);
		public abstract int getJoinTime();
		/// <summary>
		/// Boss coordinates are passed as strings here but returned as a Vector2 by getBossCoord.
		/// </summary>
		public abstract bool isBoss(string x, string y);
		public abstract string getEventIdFromBossCoord(string x, string y);
		public abstract string getBossName();
		public abstract bool haveAwardEvent();
		public abstract Vector2 getBossCoord(string eventId);
		public abstract long getBossStartTime();
		public abstract long getBossEndTime();
		public abstract int getPrestigeOnOff();
		/// <summary>
		/// The train refund rate comes as an int numerator and denominator pair. A caller that
		/// divides them as ints gets a truncated result, and a zero denominator throws.
		/// </summary>
		public abstract int getTrainRefundTroopRate_Numerator();
		public abstract int getTrainRefundTroopRate_Denominator();
		public abstract void SyncPlayerData();
		public abstract string getUserName();
		public abstract HashObject getTroopSaleDataFromSeed(string troopType, int troopId);
		public abstract HashObject getResSaleForTrainTroop(string troopType, int troopId, int resourceId);
		public abstract HashObject getTroopSaleForTrainTroop(string troopType, int troopId);
		public abstract bool IsReskinPayment();
		/// <summary>
		/// There are three overloads: with parameters, with none, and with a flag to open. Each one
		/// is abstract, so a subclass must implement all three.
		/// </summary>
		public abstract void CheckAndOpenRaterAlert(HashObject @params);
		public abstract void CheckAndOpenRaterAlert();
		public abstract void CheckAndOpenRaterAlert(bool open);
	}
}
