/*
 * Declares what a menu stack manager must provide as a Unity component. It pushes, pops and
 * switches menus by name, with optional transitions, and registers callbacks around pushes and
 * pops. It also covers confirm and event dialogs, on-screen messages and the queue events for
 * builds, marches and research. The class also fixes the 640x960 reference layout. _Global reads
 * that layout to scale the GUI matrix and to turn layout rects into screen pixels.
 */
using System;
using Boo.Lang;

namespace KBN
{
	/// <summary>
	/// The base of the menu stack manager (MenuMgr.cs): the members it implements and the size of
	/// the UI's reference screen.
	/// </summary>
	public abstract class MenuMgr : UnityEngine.MonoBehaviour
	{
		/// <summary>
		/// Width of the reference layout. _Global.setGUIMatrix scales x by Screen.width / 640, so a
		/// 1280-pixel-wide screen draws everything at twice the size.
		/// </summary>
		public const int SCREEN_WIDTH = 640;
		/// <summary>
		/// Height of the reference layout. setGUIMatrix scales y by Screen.height / 960, and
		/// IsMiniResolution is true below 960 pixels. CalculateKeyboardSpeed takes two fifths of it
		/// (384) and divides by the step count: 8 steps give 48.
		/// </summary>
		public const int SCREEN_HEIGHT = 960;

		public abstract bool netBlock { get; set; }
		/// <summary>
		/// Awake, Update, OnGUI, FixedUpdate and OnDestroy carry Unity's message names, so the
		/// engine calls the subclass's versions on this component.
		/// </summary>
		public abstract void Awake();
		public abstract int getStackNum();
		public abstract bool hasMenuByName(String _menuName);
		public abstract Menu getMenu(Object menuClassName);
		public abstract Menu getMenu(String menuClassName, bool bOrig);
		public abstract void InitMainMenu();
		public abstract void InitInGameMenu();
		public abstract void InitInGameMenuAfterChangeCity();
		public abstract ChatMenu getChatMenu();
		public abstract void PushMenu(String menuName, Object param);
		public abstract void PushMenu(String menuName, Object param, String transition);
		public abstract void PushMenu(String menuName, Object param, String transition, UnityEngine.Vector2 startPosition);
		public abstract void PushMenu(String menuName, Object param, Transition transition);
		public abstract void RegisterMenuOnPushPrev(ICallable del);
		public abstract void RegisterMenuOnPush(ICallable del);
		public abstract void RegisterMenuOnPushOver(ICallable del);
		public abstract void RegisterMenuOnPopPrev(ICallable del);
		public abstract void RegisterMenuOnPop(ICallable del);
		public abstract void RegisterMenuOnPopOver(ICallable del);
		public abstract void PopMenu(String menuName);
		public abstract void PopMenu(String menuName, String transition);
		/// <summary>
		/// This overload and the Transition overload of SwitchMenu return an IEnumerator, so they
		/// fit Unity's StartCoroutine, unlike the void overloads that take a transition name.
		/// </summary>
		public abstract System.Collections.IEnumerator PopMenu(String menuName, Transition transition);
		public abstract void SwitchMenu(String menuName, Object param);
		public abstract void SwitchMenu(String menuName, Object param, String transition);
		public abstract System.Collections.IEnumerator SwitchMenu(String menuName, Object param, Transition transition);
		public abstract void pop2Menu(String menuName);
		public abstract ConfirmDialog getConfirmDialog();
		public abstract void PushConfirmDialog(string strContent, string titleContent, ICallable okFunc, ICallable cancelFunc, bool autoClose);
		public abstract System.Collections.IEnumerator PushConfirmDialog_Wrapper(string strContent, string titleContent, ICallable okFunc, ICallable cancelFunc, bool autoClose);
		public abstract void PushConfirmDialog(string strContent, string titleContent, ICallable okFunc, ICallable cancelFunc);
		public abstract EventDoneDialog getEventDoneDialog();
		public abstract void PushEventDoneDialog(Object param);
		public abstract void PushPaymentMenu();
		public abstract void PushPaymentMenu(int biType);
		public abstract Menu GetCurMenu();
		public abstract void Update();
		public abstract Menu Top();
		public abstract void UpdateAndroidBackKey();
		public abstract void OnGUI();
		public abstract void FixedUpdate();
		public abstract void OnStartBuild(QueueItem qItem);
		public abstract void OnStartMarch(QueueItem qItem);
		public abstract void OnAddConqueredWild(QueueItem qItem);
		public abstract void onResearch(QueueItem qItem);
		public abstract void OnTrain();
		public abstract void UpdateTrainProgress();
		public abstract void OnDismiss();
		public abstract int GetStackLength();
		public abstract bool CanTouchMap();
		public abstract void UpdateData();
		public abstract void sendNotification(String type, Object body);
		public abstract void sendNotification(Object note);
		public abstract void PushMessage(String msg, UnityEngine.Rect position);
		public abstract void PushMessage(String msg);
		public abstract void PushMessage(String msg, float showTime, bool showImage);
		public abstract void PushMessage(String msg, UnityEngine.Rect startPosition, UnityEngine.Rect endPosition);
		public abstract void PushScenceMessage(String msg, UnityEngine.Rect startPosition, UnityEngine.Rect endPosition);
		public abstract void OnDestroy();
	}
}
