/*
 * Runs a slot-machine screen. A drag on the lever area, or the test button, starts the lever, asks
 * the server for a spin result, and spins the reels toward generated stop icons; on a win it
 * flashes lamps and hands the reward names to SlotPort. Component callbacks chain the phases: the
 * reels finishing start the win flash, the flash timer starts the port, the port's lasting phase
 * shows the OK button, OK ends the port, and the port's finish fades the flash out. mCanShowExit
 * gates new spins, mIsWin selects the reel outcome, and mNames carries reward names from the reply
 * to the port.
 */
using UnityEngine;
using System;
using SDK;
using Boo.Lang;

[Serializable]
public class SlotMachine : UIObject {
	
	public Label ShadowLabel;
	
	public Button mOKButton;
	/// <summary>
	/// When true, the OK button is updated and drawn; it is set by the port's lasting callback and
	/// cleared when OK is clicked.
	/// </summary>
	private bool mCanDrawButton = false;
	public SlotScreen mSlotScreen;
	public SlotPort mPort;
	public SlotLever LeverBar;
	public Label Title;
	
	private SlotController mSlotController;	
	private bool mShowBonus = false;
	public Label Mask1;
	public Label Mask2;
	public Label Mask3;
	public Label Normal1;
	public Label Normal2;
	public Label Winning1;
	public Label Winning2;
	public Label LampLeft1;
	public Label LampLeft2;
	public Label LampRight1;
	public Label LampRight2;
	public Label LampUp1;
	public Label LampUp2;
	public Label LampDown1;
	public Label LampDown2;
	private Timer mTimer = null;
	
	public Button TestButton;	
	private string[] mNames;
	private bool mIsWin = false;
	/// <summary>
	/// True when a new spin may begin, and the touch handlers check it. It is cleared while the
	/// lever and reels run, then set again when a losing spin ends or the win fade completes.
	/// </summary>
	public bool mCanShowExit = true;
	/// <summary>
	/// Set when a touch moves inside the lever strip, so only drags that pass through it launch a
	/// spin on release.
	/// </summary>
	private bool mIsInRect = false;
	/// <summary>
	/// Speed passed to the reel screen in StartScreen; values at or below zero are replaced by 1.
	/// </summary>
	private double mInput = 1; 
	
	private void InitLamp() {
		LampLeft1.Init();
		LampLeft2.Init();
		LampRight1.Init();
		LampRight2.Init();
		LampUp1.Init();
		LampUp2.Init();
		LampDown1.Init();
		LampDown2.Init();
	}
	
	private void UpdateLamp() {
		LampLeft1.Update();
		LampLeft2.Update();
		LampRight1.Update();
		LampRight2.Update();
		LampUp1.Update();
		LampUp2.Update();
		LampDown1.Update();
		LampDown2.Update();
	}
	
	/// <summary>
	/// Index 1 and 2 pick the two lamp sets toggled by the win flash; any other index, such as the
	/// 0 set when the flash stops, draws no lamps.
	/// </summary>
	private void DrawLamp(int i) {
		if(i == 1) {
			LampLeft1.Draw();
			LampRight1.Draw();
			LampUp1.Draw();
			LampDown1.Draw();
		} else if(i == 2) {
			LampLeft2.Draw();
			LampRight2.Draw();
			LampUp2.Draw();
			LampDown2.Draw();
		}
	}
	
	/// <summary>
	/// Wires each child component's completion callback back into this class, creates both timers
	/// and resets the spin flags; this must run before Update or Draw, which use the controller and
	/// timers created here.
	/// </summary>
	public override void Init() {
		base.Init();		
		InitController();
		mOKButton.Init();
		mOKButton.OnClick = new System.Action(OnOKClicked);
		mOKButton.txt = Datas.getArString("EventCenter.ClaimBtn");
		LeverBar.Init();
		LeverBar.OnFinish = OnSlotLeverFinished;
		mTimer = new Timer();
		StopAnimationTimer = new Timer();
		mTimer.OnTime = new CallableDelegate(UpdateWinAnimation);
		StopAnimationTimer.OnTime = new CallableDelegate(StopTimerOnTime);
		mSlotScreen.Init();
		mSlotScreen.OnScreenFinish = OnSlotScreenFinished;
		mPort.Init();
		mPort.OnFinish = new CompilerGenerated.NoArgHandler(OnSlotPortFinished);
		mPort.OnLasting = new CompilerGenerated.NoArgHandler(OnPortLasting);
		mShowBonus = false;
		mCanShowExit = true;
		mIsWin = false;
		mCanDrawButton = false;
		Mask1.Init();
		Mask2.Init();
		Mask3.Init();
		Normal1.Init();
		Normal2.Init();
		Winning1.Init();
		Winning2.Init();
		TestButton.Init();
		TestButton.OnClick = new System.Action(OnTestClicked);
	}
	
	/// <summary>
	/// Starts the lever at the lowest speed, because Scope turns 50 into 0.005 and clamps it up to
	/// 10, then feeds a fixed reply instead of a network request.
	/// </summary>
	public virtual void OnTestClicked() {		
		double v = this.Scope(10, 100, 50);
		this.LeverBar.Begin(v);
		this.mCanShowExit = false;
		AskTestServer();		
	}
	
	/// <summary>
	/// Locks the lever, port and reels while leaving spinning allowed.
	/// </summary>
	public virtual void Lock() {
		LeverBar.Lock();
		mPort.Lock();
		mSlotScreen.Lock();
		mCanShowExit = true;
	}
	
	public virtual void UnLock() {
		LeverBar.UnLock();
		mPort.UnLock();
		mSlotScreen.UnLock();
	}
	
	private void OnSlotLeverFinished() {
		
	}
	
	/// <summary>
	/// Called when the reels stop; a win starts the lamp flash and a toast, while a loss reopens
	/// spinning at once, since no port follows.
	/// </summary>
	private void OnSlotScreenFinished() {
		if(mIsWin) {
			StartWinAnimation();
			PushMessage();
		} else {
			mCanShowExit = true;
		}
	}
	
	/// <summary>
	/// The port has settled its icons, so the OK button becomes clickable.
	/// </summary>
	private void OnPortLasting() {
		mCanDrawButton = true;
	}
	
	private void OnSlotPortFinished() {
		StopWinAnimation();
	}
	
	/// <summary>
	/// Hides OK and starts the port's disappear phase, whose finish later triggers the fade-out in
	/// StopWinAnimation.
	/// </summary>
	private void OnOKClicked() {
		mCanDrawButton = false;
		mPort.End();
	}
	
	private void InitController() {
		mSlotController = new SlotController();
		mSlotController.OnSlide = this.OnSlide;
		mSlotController.OnSlideOver = this.OnSlideOver;
		mSlotController.Init();		
	}
	
	private Vector2 MoveToRelative(Vector2 v2) {	
		v2.x = v2.x/Screen.width*640;
		v2.y = v2.y/Screen.height*960;
		return v2;
	}
	
	private bool IsInRect(Vector2 v2, Rect r1) {
		return r1.Contains(v2);
	}
	
	/// <summary>
	/// Follows a touch only when spinning is allowed and spins remain. The point is converted by
	/// the provider and tested against the lever strip at x 545 to 625, starting at SlideMin and
	/// 138 units tall; inside it the lever follows the finger's y.
	/// </summary>
	private void OnSlide(Touch touch) {		
		if(mCanShowExit == true) {
			Vector2 v2 = touch.position;	
			if(SlotMachineProvider.Instance().GetTimes() > 0) {			
				v2 = SlotMachineProvider.Instance().TransCoordFromScrren(v2);				
				if(IsInRect(v2, new Rect(545, (float)SlotMachineConstance.SlideMin, 80, 138))) {					
					LeverBar.SetY(v2.y);
					mIsInRect = true;
				}
			}
		}		
	}
	
	/// <summary>
	/// Scales input down by 10000 and clamps it to [i, j]; for example 1200000 becomes 120 within
	/// [80, 200], while 500000 becomes 50 and is raised to 80.
	/// </summary>
	private double Scope(double i, double j, double input) {
		input /= 10000;
		if(input < i) input = i;
		if(input > j) input = j;
		return input;
	}
	/// <summary>
	/// On release, a drag that entered the lever strip launches the lever with the swipe's A value
	/// clamped to 80..200 and sends the spin request; the strip flag is cleared on every release.
	/// </summary>
	private void OnSlideOver(SlotMachineConstance.Movement movement, Touch touch) {
		if(mIsInRect == true && mCanShowExit == true) {
			if(SlotMachineProvider.Instance().GetTimes() > 0) {
				double v = this.Scope(80, 200, movement.A);
				LeverBar.Begin(v);
				mCanShowExit = false;
				AskServer();
			}
		}
		mIsInRect = false;
	}
	
	public override void Update() {
		base.Update();		
		mSlotController.Update();		
		mSlotScreen.Update();
		ShadowLabel.Update();
		if(mCanDrawButton == true) mOKButton.Update();
		mPort.Update();
		LeverBar.Update();
		mTimer.Update();
		StopAnimationTimer.Update();
		Mask1.Update();
		Mask2.Update();
		Mask3.Update();
		Normal1.Update();
		Normal2.Update();
		Winning1.Update();
		Winning2.Update();
		this.UpdateLamp();
		TestButton.Update();
	}
	
	private void SetTimes(int t) {
		SlotMachineProvider.Instance().SetTimes(t);		
	    this.ChangeTitle();
	}
	
	/// <summary>
	/// Shows the remaining spin count from the provider as the title text.
	/// </summary>
	private void ChangeTitle() {
		Title.txt = SlotMachineProvider.Instance().GetTimes() + string.Empty;	
	}
	
	private int mDrawLampIndex = 0;
	/// <summary>
	/// Flash timer callback. Each tick alternates both winning labels between the two flash alphas
	/// and the lamp set between 1 and 2. When s equals ShowPortTime divided by FlashInterval,
	/// truncated to an int, the port starts with the reward names.
	/// </summary>
	private void UpdateWinAnimation(double s, object o) {		
		if(mDrawLampIndex == 1) {
			mDrawLampIndex = 2;
			Winning1.alpha = (float)SlotMachineConstance.FlashAlpha1;
			Winning2.alpha = (float)SlotMachineConstance.FlashAlpha1;
		} else {
			mDrawLampIndex = 1;
			Winning1.alpha = (float)SlotMachineConstance.FlashAlpha2;
			Winning2.alpha = (float)SlotMachineConstance.FlashAlpha2;
		}
		int max = (int)(SlotMachineConstance.ShowPortTime / SlotMachineConstance.FlashInterval);
		
		if(s == max) {
			mPort.Begin(mNames);
		}
	}
	
	/// <summary>
	/// Enables alpha on the winning labels and starts the flash timer at FlashInterval; mShowBonus
	/// makes Draw show the winning labels and lamps.
	/// </summary>
	private void StartWinAnimation() {
		this.mShowBonus = true;
		mDrawLampIndex = 1;
		mTimer.Begin(SlotMachineConstance.FlashInterval, 0);
		Winning1.alphaEnable = true;
		Winning2.alphaEnable = true;	
	}
	private void ResetWinningAlpha() {
		Winning1.alphaEnable = false;
		Winning2.alphaEnable = false;
		Winning1.alpha = 1;
		Winning2.alpha = 1;
	}
	private Timer StopAnimationTimer;
	/// <summary>
	/// Starts the fade timer in 0.05-second steps; StopTimerOnTime does the fading.
	/// </summary>
	private void StopWinAnimation() {
		StopAnimationTimer.Begin(0.05f, 0);
	}
	
	/// <summary>
	/// Each tick lowers the winning alpha to 1 - s * StopInterval. Once s reaches StopTime /
	/// StopInterval, the bonus display, lamps and both timers stop, the alpha is reset, and
	/// spinning is allowed again.
	/// </summary>
	private void StopTimerOnTime(int s, object o) {
		if(SlotMachineConstance.StopTime / SlotMachineConstance.StopInterval <= s) {
			mShowBonus = false;
			this.mCanShowExit = true;
			mDrawLampIndex = 0;
			mTimer.Stop();
	    	StopAnimationTimer.Stop();
			this.ResetWinningAlpha();
		}
		Winning1.alpha = (float)(1 - s *SlotMachineConstance.StopInterval);
		Winning2.alpha = (float)(1 - s *SlotMachineConstance.StopInterval);
	}
	
	private void DrawWinAnimation() {
		if(mShowBonus == false) return;
		Winning1.Draw();
		Winning2.Draw();
		DrawLamp(mDrawLampIndex);
	}
	
	/// <summary>
	/// Draw order sets the layering: the reels and lever sit under the three masks, then come the
	/// win flash, the OK button and the port icons on top.
	/// </summary>
	public override int Draw() {
		base.Draw();
		ShadowLabel.Draw();
		Normal1.Draw();
		Normal2.Draw();
		mSlotScreen.Draw();
		LeverBar.Draw();
		Mask1.Draw();
		Mask2.Draw();
		Mask3.Draw();
		DrawWinAnimation();
		if(mCanDrawButton == true) mOKButton.Draw();
		mPort.Draw();
		
		return 0;
	}
	
	
	/// <summary>
	/// Picks a reel stop icon for each label. A win puts the same random icon on every label. A
	/// loss draws 0 to 99, and values above 50 choose the first losing pattern, otherwise the
	/// second.
	/// </summary>
	private double[] GenerateDestinations()
	{
		int labelNum = SlotMachineConstance.SlotScreenLabelNumber;
		double[] ret_arr = new double[labelNum];
		int totalIconNum = SlotMachineConstance.ScreenIconNum;
		System.Random ran = new System.Random((int)Time.time);
		int i;
		if(this.mIsWin)
		{
			//all same		
			int luckyNumber = ran.Next(0, totalIconNum);
			if(luckyNumber >= totalIconNum) luckyNumber = totalIconNum  - 1;
			for(i = 0; i < labelNum; i++) ret_arr[i] = luckyNumber;
		}
		else
		{
			int luckyNumber = ran.Next(0, 100);
			if(luckyNumber > 50) ret_arr = this.GenerateFailedDestinations1();
			else ret_arr = this.GenerateFailedDestinations2();
		} 
		return ret_arr;
	}
	
	/// <summary>
	/// Losing pattern built from separate draws. All three come from 0 up to a random bound between
	/// half the icon count and the icon count, and the third is redrawn until it differs from the
	/// first, so the labels never all match. Only slots 0 to 2 are filled.
	/// </summary>
	public virtual double[] GenerateFailedDestinations1() {
		int labelNum = SlotMachineConstance.SlotScreenLabelNumber;
		double[] ret_arr = new double[labelNum];
		int totalIconNum = SlotMachineConstance.ScreenIconNum;
		System.Random ran = new System.Random((int)Time.time);
		int randomRange = ran.Next(totalIconNum/2, totalIconNum);
		if(randomRange >= totalIconNum) randomRange = totalIconNum  - 1;
		int n1 = ran.Next(0, randomRange);
		if(n1 >= totalIconNum) n1 = totalIconNum - 1;
		ret_arr[0] = n1;
		n1 = ran.Next(0, randomRange);
		if(n1 >= totalIconNum) n1 = totalIconNum - 1;
		ret_arr[1] = n1;
		n1 = ran.Next(0, randomRange);
		if(n1 >= totalIconNum) n1 = totalIconNum - 1;
		while(n1 == ret_arr[0])
		{
			n1 = ran.Next(0, randomRange);
			if(n1 >= totalIconNum) n1 = totalIconNum - 1;
		}
		ret_arr[2] = n1;
		return ret_arr;
	}
	
	/// <summary>
	/// Near-miss losing pattern. Two of the three labels get the same random icon L. The randomly
	/// chosen odd label gets the icon at its strip position for L plus one, passed through
	/// GetCoodinates with the icon count; with the odd slot at 1 the result is [L, that icon, L].
	/// </summary>
	public virtual double[] GenerateFailedDestinations2() {
		int labelNum = SlotMachineConstance.SlotScreenLabelNumber;
		double[] ret_arr = new double[labelNum];
		int totalIconNum = SlotMachineConstance.ScreenIconNum;
		System.Random ran = new System.Random((int)Time.time);
		
		int luckyNumber = ran.Next(0, totalIconNum);
		int unluckyNumberIndex = ran.Next(0, 3);
		int i;
		for(i = 0; i < 3; i++) {			
			if(i != unluckyNumberIndex)ret_arr[i] = luckyNumber;
			else ret_arr[i] = mSlotScreen.SlotLabels[i].mPositionToIndex[(int)SlotMachineProvider.Instance().GetCoodinates(mSlotScreen.SlotLabels[i].mIndexToPosition[luckyNumber] + 1, totalIconNum)];
		}
		return ret_arr;
	}
	/// <summary>
	/// Resets the win flag before the reply arrives and sends the spin request; ServerOKFunction
	/// handles the reply.
	/// </summary>
	private void AskServer() {
		this.mIsWin = false;
		this.mCanShowExit = true;		
		UnityNet.SlotRequest(SlotMachineProvider.Instance().GetEventID(), ServerOKFunction, null);			
	}
	
	/// <summary>
	/// Each press flips mIsWin and parses a fixed reply: a reward list when the new flag is true
	/// and an empty list otherwise. The reply is then handled exactly like a server reply.
	/// </summary>
	private void AskTestServer() {
		string result = null;
		mIsWin = !mIsWin;
		if(mIsWin) {		
			result = "{\"ok\":true,\"blocked\":false,\"times\":5,\"reward\":[{\"itemId\":42300,\"quantity\":1},{\"itemId\":42001,\"quantity\":1},{\"itemId\":42002,\"quantity\":1},{\"itemId\":42003,\"quantity\":1},{\"itemId\":42004,\"quantity\":1},{\"itemId\":42005,\"quantity\":1},{\"itemId\":42206,\"quantity\":1},{\"itemId\":42107,\"quantity\":1},{\"itemId\":42208,\"quantity\":1},{\"itemId\":42101,\"quantity\":1}]}";
		} else {
			result = "{\"ok\":true,\"blocked\":false,\"times\":5,\"reward\":[]}";
		}		
		HashObject json = new JSONParse().Parse(result);
		this.ServerOKFunction(json);
	}
	
	/// <summary>
	/// A missing "ok" ends handling, and a missing "times" only sets losing destinations. Otherwise
	/// the remaining spins are stored and shown. A non-empty reward marks a win, adds the items to
	/// the inventory and fills mNames with each item id repeated by its quantity, so {A, 2} and {B,
	/// 1} give [A, A, B]. An empty reward loses and spins at once. Destinations then follow mIsWin
	/// and the reels start.
	/// </summary>
	private void ServerOKFunction(HashObject result) {
		if(result["ok"] == null) return;
		UnityScript.Lang.Array names = new UnityScript.Lang.Array();
		if(result["times"] == null) {
			this.OnLose();
		} else {
			int times = _Global.INT32(result["times"]);
			this.SetTimes(times);
			if(result["reward"] != null) {
				UnityScript.Lang.Array rwd = _Global.GetObjectValues(result["reward"]);
				if(rwd != null && rwd.length > 0) this.OnWin();
				else {
					this.OnLose();
					this.StartScreen();
					return;
				} 
				int i;
				for(i = 0; i < rwd.length; i++) {
					HashObject tmpResult = rwd[i] as HashObject;					
					// Entries that are not objects are skipped and add no names.
					if(tmpResult == null) {
						continue;
					}
					int item_id = _Global.INT32(tmpResult["itemId"]);
					int num = _Global.INT32(tmpResult["quantity"]);
					MyItems.instance().AddItem(item_id, num);
					string tmp = string.Empty + item_id;
					int j;
					for(j = 0; j < num; j++) names.Add(tmp);
				}
				// Copies the collected names into a plain string array for SlotPort.Begin.
				mNames = new string[names.length];
				for(i = 0; i < names.length; i++) {
					mNames[i] = (string)names[i];
				}
			}
			
			
			mSlotScreen.SetDestination(GenerateDestinations());		
			this.StartScreen();				
		}		
	}
	
	/// <summary>
	/// Starts the reels with the stored speed and blocks new spins until the reels finish.
	/// </summary>
	private void StartScreen() {
		if(mInput <= 0) mInput = 1;
		mSlotScreen.Begin(1, mInput);
		mCanShowExit = false;		
	}
	private void PushMessage() {
		string msg = Datas.getArString("ToastMsg.UseChest");
		MenuMgr.instance.PushMessage(msg);
	}
	private void OnWin() {
		this.mIsWin = true;
	}
	
	/// <summary>
	/// Clears the win flag and sets losing destinations right away.
	/// </summary>
	private void OnLose() {
		this.mIsWin = false;
		mSlotScreen.SetDestination(GenerateDestinations());
	}
	
	public virtual bool OnBackButton() {			
		return false;
	}
}
