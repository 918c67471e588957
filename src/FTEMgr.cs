using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The first-time tutorial (FTE) of a new player: a chain of steps read from the step data
/// (Resources/Data/Ftes/FteSteps: {"steps": [StepVO data...]}), each shown by a step view over the
/// screen. A step moves to its nextStep by a tap (touchNext), after time2Next seconds, by one of
/// its buttons ("next" action, BlueNext), by a tap on the menu part under a light marked "next", or
/// by the game reaching the next step's hook (checkNextFTE / showFTENext, called where a building
/// completes, a scene loads or a menu opens). Lights and hands may follow a part of the menu on
/// top (GenRect): the player taps the real control through the mask.
/// hideFTE(step) falls back to the step's rollStep. While it runs, FTELocalServer answers the
/// game's requests in its place, and the step reached is kept in PlayerPrefs, so a restarted
/// game replays the steps (FTELocalServer.firstInitSeed) and goes on from the step's rollStep.
/// It runs for a player whose seed has no fteFinishTime yet, unless skipped (Loading's skipFTE).
/// GameMain holds it (fteMgr); MenuMgr updates and draws it.
/// </summary>
[Serializable]
public class FTEMgr
{
	public const string STEPS_FILE = "FteSteps";

	[NonSerialized]
	private static FTEMgr _instance;
	[NonSerialized]
	private static bool skip;

	public int curStep;
	public bool isFinished = true;
	[NonSerialized]
	protected Hashtable steps = new Hashtable();
	// The step shown (null between steps and when none runs).
	[NonSerialized]
	public FTEStepView curView;
	[NonSerialized]
	protected FTEStepView closingView;
	protected bool started;
	protected float stepStartTime;
	protected int nextLightFrame = -1;

	public static FTEMgr getInstance()
	{
		if (_instance == null)
			_instance = new FTEMgr();
		return _instance;
	}

	private static string PrefKey(int tvuid, int worldId)
	{
		return "FTE_STEP_" + tvuid + "_" + worldId;
	}

	/// <summary>
	/// The player (tvuid on worldId) has begun the tutorial on this device before.
	/// </summary>
	public static bool isUserStartFTE(int tvuid, int worldId)
	{
		return PlayerPrefs.HasKey(PrefKey(tvuid, worldId));
	}

	public static bool isFTERuning()
	{
		return _instance != null && !_instance.isFinished;
	}

	public static bool isCurrentCompleteFTE()
	{
		return getInstance().isFinished;
	}

	/// <summary>
	/// The loading screen's choice: this run plays no tutorial.
	/// </summary>
	public static void skipFTE()
	{
		skip = true;
	}

	/// <summary>
	/// The game restarts: the next GameMain brings its own manager.
	/// </summary>
	public static void restartSetFTE()
	{
		if (_instance != null)
		{
			_instance.curView = null;
			_instance.closingView = null;
		}
		_instance = null;
	}

	//---------------- start ----------------//

	/// <summary>
	/// GameMain.Start: this becomes the manager, and the step data is read.
	/// </summary>
	public virtual void PreInit()
	{
		_instance = this;
		steps.Clear();
		TextAsset asset = TextureMgr.instance().LoadText(STEPS_FILE, "Data/Ftes/");
		if (asset == null)
			return;
		foreach (object entry in _Global.GetObjectValues(JSONParse.defaultInst().Parse(asset.text)["steps"]))
		{
			StepVO vo = NewStepVO(ToPlain(entry as HashObject) as Hashtable);
			steps[vo.curStep] = vo;
		}
	}

	/// <summary>
	/// After the seed: whether this player plays the tutorial, and from which step; then GameMain
	/// goes on loading (OnFTEInited).
	/// </summary>
	public virtual void Init()
	{
		HashObject seed = GameMain.instance().getSeed();
		int tvuid = Datas.instance().tvuid();
		string key = PrefKey(tvuid, Datas.instance().worldid());
		int saved = PlayerPrefs.GetInt(key, 0);
		HashObject player = seed["players"] == null ? null : seed["players"]["u" + tvuid];
		bool newPlayer = player != null && player["fteFinishTime"] != null && _Global.parseTime(player["fteFinishTime"]) == 0;
		isFinished = skip || saved < 0 || !newPlayer || steps[FTEConstant.Step.FTE_FIRST_STEP] == null;
		if (!isFinished)
		{
			curStep = steps[saved] != null ? (steps[saved] as StepVO).rollStep : FTEConstant.Step.FTE_FIRST_STEP;
			PlayerPrefs.SetInt(key, curStep);
			FTELocalServer.getInstance().setMgr(this);
		}
		GameMain.instance().OnFTEInited();
	}

	/// <summary>
	/// The seed gets what the steps up to the current one have done (all of it local), and the
	/// game opens the scene of that step.
	/// </summary>
	public virtual void firstInitStep()
	{
		if (isFinished)
			return;
		Datas.instance().setScenceLevelWithOutSave(FTELocalServer.getInstance().firstInitSeed());
	}

	/// <summary>
	/// The first scene is up: the current step shows; with no tutorial to play the game goes on as
	/// after one (OnFTEComplete(false)).
	/// </summary>
	public virtual void startFTE()
	{
		if (started)
			return;
		started = true;
		if (isFinished)
			GameMain.instance().OnFTEComplete(false);
		else
			ShowStep(curStep);
	}

	//---------------- steps ----------------//

	/// <summary>
	/// The step after step, -1 after the last (or for an unknown one).
	/// </summary>
	public virtual int getNextStepBy(int step)
	{
		StepVO vo = steps[step] as StepVO;
		return vo == null ? -1 : vo.nextStep;
	}

	protected virtual bool IsNextStep(int step)
	{
		StepVO vo = steps[curStep] as StepVO;
		if (vo == null)
			return false;
		if (vo.nextStep == step)
			return true;
		foreach (object next in vo.nextSteps)
		{
			if (_Global.INT32(next) == step)
				return true;
		}
		return false;
	}

	/// <summary>
	/// The game reached the hook of a step: the tutorial moves on to it when it comes next.
	/// </summary>
	public virtual void checkNextFTE(int step)
	{
		checkNextFTE(new int[] { step });
	}

	public virtual void checkNextFTE(int[] hookSteps)
	{
		if (isFinished)
			return;
		foreach (int step in hookSteps)
		{
			if (IsNextStep(step))
			{
				SetStep(step);
				return;
			}
		}
	}

	/// <summary>
	/// A menu of the step came up: the step shows (again, when it is the current one).
	/// </summary>
	public virtual void showFTENext(int step)
	{
		if (isFinished)
			return;
		if (step == curStep && curView != null)
			curView.SetVisible(true);
		else
			checkNextFTE(step);
	}

	/// <summary>
	/// The step's menu went away: the tutorial falls back to the step's rollStep (or only hides
	/// the step when that is the step itself).
	/// </summary>
	public virtual void hideFTE(int step)
	{
		if (isFinished || step != curStep)
			return;
		int roll = (steps[step] as StepVO).rollStep;
		if (roll != step)
			SetStep(roll);
		else if (curView != null)
			curView.SetVisible(false);
	}

	/// <summary>
	/// What a step's button does: "next" (to the next step); "slot" (taps the step's focusSlotId)
	/// and "menu:Name" (opens the menu): once a menu opened, the next step guides inside it (at
	/// once, unless the menu's own hook moved the tutorial on; a slot tap that opened nothing, as
	/// outside the slot's scene, leaves the step shown); "field" / "city" (go to that scene): the
	/// step hides and waits for the scene's hook.
	/// </summary>
	public virtual void doAction(string action)
	{
		if (isFinished || curView == null || string.IsNullOrEmpty(action))
			return;
		int step = curStep;
		if (action == "next")
		{
			SetStep(getNextStepBy(step));
			return;
		}
		Menu top = MenuMgr.instance.Top();
		curView.SetVisible(false);
		if (action == "slot")
			GameMain.instance().onHitSlot(curView.stepVO.focusSlotId);
		else if (action == "field")
			GameMain.instance().loadLevel(GameMain.FIELD_SCENCE_LEVEL);
		else if (action == "city")
			GameMain.instance().loadLevel(GameMain.CITY_SCENCE_LEVEL);
		else if (action.StartsWith("menu:"))
			MenuMgr.instance.PushMenu(action.Substring(5), null);
		if (curStep == step && !isFinished && MenuMgr.instance.Top() != top)
			SetStep(getNextStepBy(step));
		else if (curStep == step && action == "slot")
			curView.SetVisible(true);
	}

	protected virtual void SetStep(int step)
	{
		if (curView != null)
		{
			curView.Close();
			closingView = curView;
			curView = null;
		}
		if (steps[step] == null)
		{
			finishFTE();
			return;
		}
		curStep = step;
		PlayerPrefs.SetInt(PrefKey(Datas.instance().tvuid(), Datas.instance().worldid()), step);
		// A talk's results (the quest it says is claimed, the level it announces, the gift it
		// uses) come from no tap of the player: the seed gets them as a restart replays them.
		if ((steps[step] as StepVO).touchNext)
			FTELocalServer.getInstance().fillSeedByStep(step);
		if (started)
			ShowStep(step);
	}

	/// <summary>
	/// The step's view, built from its data now (the texts come from the current string table).
	/// </summary>
	protected virtual void ShowStep(int step)
	{
		StepVO vo = NewStepVO((steps[step] as StepVO).rawData);
		curView = StepViewFactory.getInstance().creatStepView(vo);
		curView.Init(vo);
		stepStartTime = Time.time;
		if (vo.biVO != null)
			UnityNet.SendBI(Constant.BIType.FTE, vo.biVO.step, vo.biVO.slice);
	}

	/// <summary>
	/// The last step is over: the server makes the tutorial's results real (fteFinish.php: its
	/// buildings' ids and the city's place come back, FTELocalServer.fillFTEEndData), and the game
	/// goes on as usual.
	/// </summary>
	protected virtual void finishFTE()
	{
		isFinished = true;
		int tvuid = Datas.instance().tvuid();
		PlayerPrefs.SetInt(PrefKey(tvuid, Datas.instance().worldid()), -1);
		HashObject players = GameMain.instance().getSeed()["players"];
		if (players != null && players["u" + tvuid] != null)
			players["u" + tvuid]["fteFinishTime"] = new HashObject(string.Empty + GameMain.unixtime());
		Hashtable fields = new Hashtable();
		fields["cid"] = GameMain.instance().getCurCityId();
		UnityNet.reqWWW("fteFinish.php", fields, new CompilerGenerated.HashObjectHandler(finishOk), new CompilerGenerated.ErrorHandler(finishError));
		GameMain.instance().OnFTEComplete(true);
	}

	private void finishOk(HashObject result)
	{
		FTELocalServer.getInstance().fillFTEEndData(result);
	}

	private void finishError(string msg, string errorCode)
	{
		_Global.Log("[FTE] fteFinish failed: " + msg + " " + errorCode);
	}

	//---------------- frame ----------------//

	/// <summary>
	/// A shown step with a mask keeps the menus and the map from input, but for touches inside
	/// its lights.
	/// </summary>
	public virtual bool isForbiddenMenuMgrEvent
	{
		get
		{
			if (curView == null || !curView.isVisible() || !curView.HasMask())
				return false;
			return curView.LightAt(MousePos(), null) == null;
		}
	}

	// The pointer in screen units.
	protected static Vector2 MousePos()
	{
		Vector3 mouse = Input.mousePosition;
		return new Vector2(mouse.x / KBN.GameMain.horizRatio, (Screen.height - mouse.y) / KBN.GameMain.vertRatio);
	}

	public virtual bool isAllowContentTouch
	{
		get { return !isForbiddenMenuMgrEvent; }
	}

	public virtual void Update()
	{
		if (closingView != null)
			closingView.Update();
		if (curView == null)
			return;
		curView.Update();
		// A tap first shows the texts whole, then moves on.
		if (curView != null && curView.stepVO.touchNext && curView.isVisible() && curView.IsShown && Input.GetMouseButtonDown(0))
		{
			if (curView.IsTextShowing())
				curView.ShowAllText();
			else
				SetStep(getNextStepBy(curStep));
		}
	}

	public virtual void FixedUpdate()
	{
		if (closingView != null && closingView.IsClosed)
			closingView = null;
		if (curView != null && curView.stepVO.time2Next > 0 && curView.IsShown && Time.time - stepStartTime >= curView.stepVO.time2Next)
			SetStep(getNextStepBy(curStep));
	}

	public virtual void Draw()
	{
		// A release inside a light marked "next": the menus, drawn before, gave the control under
		// it the tap; the tutorial moves on.
		if (curView != null && Event.current.type != EventType.Repaint && Input.GetMouseButtonUp(0) && nextLightFrame != Time.frameCount
			&& curView.isVisible() && curView.LightAt(MousePos(), "next") != null)
		{
			nextLightFrame = Time.frameCount;
			SetStep(getNextStepBy(curStep));
		}
		// A step fading out is only seen: its buttons take no more presses.
		if (closingView != null && Event.current.type == EventType.Repaint)
			closingView.Draw();
		if (curView != null)
			curView.Draw();
	}

	//---------------- data ----------------//

	protected static StepVO NewStepVO(Hashtable data)
	{
		StepVO vo = new StepVO();
		vo.mergeDataFrom(data);
		vo.setStep(vo.curStep);
		return vo;
	}

	/// <summary>
	/// A JSON node as the step data's value objects take it: objects and lists as (ordered)
	/// Hashtables, leaves as their values.
	/// </summary>
	public static object ToPlain(HashObject node)
	{
		if (node == null || node.Table == null)
			return node == null ? null : node.Value;
		Hashtable table = new HashObject.OrderedTable();
		foreach (DictionaryEntry entry in node.Table)
			table[entry.Key] = ToPlain(entry.Value as HashObject);
		return table;
	}
}
