using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The tutorial: the job (a new player taps what each step shows, through the real menus,
// to the end; the server is told; a restart does not replay it), then its rules in three groups:
// the next step (the bundled step data's chain, the game's hooks, taps and buttons), the conditions
// of the newer tutorials (NewFte), and the local server's answers while a step runs (FTELocalServer,
// a NewFte step's NetServerReturn).
public class TutorialTests
{
	static HashObject Json(string text)
	{
		return JSONParse.defaultInst().Parse(text);
	}

	// The game's GameMain (the singletons register their restart hooks with it), clock at 1000.
	static void StartGame()
	{
		if (GameMain.instance() == null)
			new GameObject("GameMain").AddComponent<GameMain>();
		GameMain.adjustUnixtime(1000);
	}

	// A manager with the bundled steps (Resources/Data/Ftes/FteSteps), running at step.
	static FTEMgr Running(int step)
	{
		FTEMgr mgr = new FTEMgr();
		mgr.PreInit();
		mgr.isFinished = false;
		mgr.curStep = step;
		return mgr;
	}

	static void Tap()
	{
		Input.PressMouse(320, 300);
		PlayerLoop.RunFrame();
	}

	static void Release()
	{
		Input.ReleaseMouse(320, 300);
		PlayerLoop.RunFrame();
	}

	//---------------- the job ----------------//

	// Where the player taps now: the lit menu part, the step's button or Next, anywhere on a talk (a
	// first tap shows a text still typing whole); null while the step waits (a build, a scene, a
	// menu on its way).
	static Vector2? TapPoint(FTEMgr fte)
	{
		FTEStepView view = fte.curView;
		if (view == null || !view.isVisible() || !view.IsShown)
			return null;
		if (!view.IsTextShowing())
			foreach (object element in view.elements)
			{
				UIElement e = element as UIElement;
				if ((e is FTELight || e is FTEActionButton || e is FTEBlueNextButton) && e.isVisible() && e.rect.width > 0)
					return new Vector2(view.rect.x + e.rect.center.x, view.rect.y + e.rect.center.y);
			}
		return view.stepVO.touchNext ? view.rect.center : (Vector2?)null;
	}

	[Fact]
	public void ANewPlayerTapsWhatTheTutorialShowsToItsEndAndStaysInTheCity()
	{
		using (GameRun run = new GameRun(true))
		{
			FTEMgr fte = FTEMgr.getInstance();
			Assert.Equal(FTEConstant.Step.FTE_FIRST_STEP, fte.curStep);
			List<int> steps = new List<int>();
			int taps = 0;
			while (!fte.isFinished)
			{
				Assert.True(taps++ < 300, "step " + fte.curStep + " stays; the screen shows: " + string.Join(" | ", PlayerLoop.DrawnTexts()) + "; menus: " + MenuMgr.getInstance().menuStack.length + " " + run.TopMenu());
				run.RunUntil(delegate() { return fte.isFinished || TapPoint(fte) != null; }, 30);
				if (fte.isFinished)
					break;
				if (steps.Count == 0 || steps[steps.Count - 1] != fte.curStep)
					steps.Add(fte.curStep);
				Input.Click(TapPoint(fte).Value);
				PlayerLoop.RunFrames(15);
			}
			// Every step of the chain was shown and its taps led on: through the build menu, the farm's
			// menu, the quests, the academy and the speed-up to the end panel.
			Assert.Equal(new int[] { 101, 111, 102, 103, 201, 211, 301, 311, 302, 401, 402, 403, 413, 601, 602, 603, 701, 702, 801, 901, 1001, 1002, 1003 }, steps.ToArray());
			HashObject seed = GameMain.instance().getSeed();
			int cid = GameMain.instance().getCurCityId();
			Assert.Equal(Constant.Building.VILLA, _Global.INT32(seed["buildings"]["city" + cid]["pos3"][_Global.ap + 0]));
			Assert.Equal(2, _Global.INT32(seed["buildings"]["city" + cid]["pos100"][_Global.ap + 1]));
			Assert.Equal(1, _Global.INT32(seed["tech"]["tch" + Constant.Research.IRRIGATION]));
			Assert.Equal(2, _Global.INT32(seed["xp"]["lvl"]));
			// Finished on the client, and on the server, whose answer gave the buildings their ids.
			Assert.Equal(-1, PlayerPrefs.GetInt("FTE_STEP_" + Datas.instance().tvuid() + "_" + Datas.instance().worldid()));
			run.RunUntil(delegate() { return _Global.INT32(seed["buildings"]["city" + cid]["pos3"][_Global.ap + 3]) != 0; }, 10);
			HashObject state = Json(run.ServerState().ToString());
			Assert.NotEqual(0, _Global.INT64(state["seed"]["players"]["u" + Datas.instance().tvuid()]["fteFinishTime"]));
			Assert.Equal(_Global.INT32(state["seed"]["buildings"]["city" + cid]["pos3"][_Global.ap + 3]), _Global.INT32(seed["buildings"]["city" + cid]["pos3"][_Global.ap + 3]));

			// A restart does not play it again: the city, no story card.
			GameMain.instance().restartGame();
			run.RunUntil(GameRun.CityUp, 90);
			PlayerLoop.RunFrames(30);
			Assert.True(FTEMgr.getInstance().isFinished);
			Assert.DoesNotContain("Long ago these valleys lay empty and quiet.", PlayerLoop.DrawnTexts());
		}
	}

	//---------------- next step ----------------//

	[Fact]
	public void TheStepsChainFromTheFirstToTheEndThroughEveryHook()
	{
		FTEMgr mgr = Running(FTEConstant.Step.FTE_FIRST_STEP);
		List<int> chain = new List<int>();
		int step = FTEConstant.Step.FTE_FIRST_STEP;
		while (step >= 0 && chain.Count < 100)
		{
			chain.Add(step);
			step = mgr.getNextStepBy(step);
		}
		Assert.Equal(-1, step);
		Assert.Equal(FTEConstant.Step.END_NPC_3, chain[chain.Count - 1]);
		// The steps the game's code names (its hooks and FTELocalServer's seed fills) are on the way.
		foreach (int hook in new int[] { FTEConstant.Step.BUILD_HOUSE_CLICK_BUILD, FTEConstant.Step.BUILD_HOUSE_COMPLETE,
			FTEConstant.Step.TASK_1_CLICK_HOME, FTEConstant.Step.UP_BUILD_CLICK_FARM, FTEConstant.Step.UP_BUILD_COMPLETE,
			FTEConstant.Step.TASK_2_CLICK_QUEST, FTEConstant.Step.TASK_2_CLICK_REWARD, FTEConstant.Step.TASK_2_CLICK_HOME,
			FTEConstant.Step.UP_TECH_CLICK_ACADEMY, FTEConstant.Step.UP_TECH_CLICK_RESEARCH, FTEConstant.Step.UP_TECH_WAIT,
			FTEConstant.Step.SPEED_UP_OPEN, FTEConstant.Step.SPEED_UP_CLICK_INSTANT, FTEConstant.Step.LEVEL_UP_OK,
			FTEConstant.Step.ITEMS_CLICK_USE })
			Assert.Contains(hook, chain);
		Assert.Equal(-1, mgr.getNextStepBy(12345));
	}

	[Fact]
	public void AHookMovesTheTutorialOnlyToTheStepThatComesNext()
	{
		StartGame();
		// The farm's upgrade is under way.
		FTEMgr mgr = Running(311);
		// Entering the city is no step of upgrading the farm.
		mgr.checkNextFTE(FTEConstant.Step.UP_TECH_CLICK_ACADEMY);
		Assert.Equal(311, mgr.curStep);
		// A finished building: the farm's completion comes next.
		mgr.checkNextFTE(new int[] { FTEConstant.Step.BUILD_HOUSE_COMPLETE, FTEConstant.Step.UP_BUILD_COMPLETE, FTEConstant.Step.BUILD_ACADEMY_COMPLETE });
		Assert.Equal(FTEConstant.Step.UP_BUILD_COMPLETE, mgr.curStep);
		mgr.showFTENext(FTEConstant.Step.TASK_2_CLICK_REWARD);
		Assert.Equal(FTEConstant.Step.UP_BUILD_COMPLETE, mgr.curStep);

		mgr.curStep = FTEConstant.Step.TASK_2_CLICK_QUEST;
		mgr.showFTENext(FTEConstant.Step.TASK_2_CLICK_REWARD);
		Assert.Equal(FTEConstant.Step.TASK_2_CLICK_REWARD, mgr.curStep);

		// Closing the speed-up before the instant goes back to opening it; another step's hide is ignored.
		mgr.curStep = FTEConstant.Step.SPEED_UP_CLICK_INSTANT;
		mgr.hideFTE(FTEConstant.Step.SPEED_UP_OPEN);
		Assert.Equal(FTEConstant.Step.SPEED_UP_CLICK_INSTANT, mgr.curStep);
		mgr.hideFTE(FTEConstant.Step.SPEED_UP_CLICK_INSTANT);
		Assert.Equal(FTEConstant.Step.SPEED_UP_OPEN, mgr.curStep);

		// A finished tutorial follows no hook.
		mgr.isFinished = true;
		mgr.checkNextFTE(FTEConstant.Step.SPEED_UP_CLICK_INSTANT);
		Assert.Equal(FTEConstant.Step.SPEED_UP_OPEN, mgr.curStep);
	}

	[Fact]
	public void ATapMovesATalkOnAndAGuideWaitsForItsButton()
	{
		StartGame();
		FTEMgr mgr = Running(FTEConstant.Step.UP_BUILD_COMPLETE);
		mgr.startFTE();
		// A talk has the mask up: the menus and the map take no input.
		Assert.True(mgr.isForbiddenMenuMgrEvent);
		Assert.False(mgr.isAllowContentTouch);
		// A tap shows a text still typing whole; the next one moves on.
		Tap();
		mgr.Update();
		Release();
		if (mgr.curStep == FTEConstant.Step.UP_BUILD_COMPLETE)
		{
			Tap();
			mgr.Update();
			Release();
		}
		Assert.Equal(FTEConstant.Step.TASK_2_CLICK_QUEST, mgr.curStep);

		// The reward guide keeps the menus from input outside its light (none while the quests are
		// not on top) and a tap does not move it on: its light's control does.
		mgr = Running(FTEConstant.Step.TASK_2_CLICK_REWARD);
		mgr.startFTE();
		Assert.True(mgr.isForbiddenMenuMgrEvent);
		Tap();
		mgr.Update();
		Release();
		Assert.Equal(FTEConstant.Step.TASK_2_CLICK_REWARD, mgr.curStep);
		mgr.doAction("next");
		Assert.Equal(FTEConstant.Step.TASK_2_CLICK_HOME, mgr.curStep);
	}

	//---------------- conditions reached ----------------//

	[Fact]
	public void ConditionsComeInTheirKindsAndAllMustHold()
	{
		StartGame();
		NewFteConditions conditions = NewFteConditions.BuildFromJson(Json("[{\"Type\": \"Building\", \"BuildingId\": 11, \"BuildingLevel\": 2}," +
			"{\"Type\": \"Menu\", \"MenuName\": \"GearMenu\"}, {\"Type\": \"TabIndex\", \"ToolbarName\": \"GearMenu.tabControl.toolBar\", \"TabIndex\": 1}, {\"Type\": \"Nothing\"}]"));
		Assert.Equal(3, conditions.AndConditions.Count);
		Assert.IsType<NewFteConditionBuilding>(conditions.AndConditions[0]);
		Assert.Equal("GearMenu", (conditions.AndConditions[1] as NewFteConditionMenu).menuName);
		Assert.IsType<NewFteConditionTabIndex>(conditions.AndConditions[2]);
		Assert.Empty(NewFteConditions.BuildFromJson(null).AndConditions);

		// The academy (type 11) of the current city at level 1, then 2.
		int cid = GameMain.instance().getCurCityId();
		NewFteData data = new NewFteData(Json("{\"Id\": 1203, \"StepsFileName\": \"none\", \"OpenConditions\": [{\"Type\": \"Building\", \"BuildingId\": 11, \"BuildingLevel\": 2}]}"));
		Assert.True(data.HasConditionType(typeof(NewFteConditionBuilding)));
		Assert.False(data.HasConditionType(typeof(NewFteConditionMenu)));
		Building.instance().init(Json("{\"buildings\": {\"city" + cid + "\": {\"pos2\": [\"11\", \"1\", \"2\", \"0\"]}}}"));
		Assert.False(data.IsCanOpened());
		Assert.False(data.IsReachConditions(11, 2));
		Building.instance().init(Json("{\"buildings\": {\"city" + cid + "\": {\"pos2\": [\"11\", \"2\", \"2\", \"0\"]}}}"));
		Assert.True(data.IsCanOpened());
		Assert.True(data.IsReachConditions(11, 2));
		Assert.False(data.IsReachConditions(11, 3));
	}

	[Fact]
	public void AMenuConditionMatchesItsMenuByName()
	{
		NewFteData data = new NewFteData(Json("{\"Id\": 101, \"StepsFileName\": \"none\", \"OpenConditions\": [{\"Type\": \"Menu\", \"MenuName\": \"GearMenu\"}]}"));
		Menu gear = new GameObject("GearMenu").AddComponent<Menu>();
		gear.menuName = "GearMenu";
		Menu other = new GameObject("ArmMenu").AddComponent<Menu>();
		other.menuName = "ArmMenu";
		Assert.True(data.IsEqualCondition(gear));
		Assert.False(data.IsEqualCondition(other));
		// The bundled tutorial opens on the gear menu and has its steps in order.
		HashObject bundled = Json(TextureMgr.instance().LoadText(NewFteMgr.FtesFileName, NewFteMgr.FtesPath).text);
		NewFteData gearFte = new NewFteData(bundled["Datas"][_Global.ap + 0]);
		Assert.True(gearFte.HasConditionType(typeof(NewFteConditionMenu)));
		Assert.True(gearFte.IsEqualCondition(gear));
		Assert.Equal(new int[] { 1, 2, 3 }, gearFte.StepDatas.ConvertAll(delegate(NewFteStepData d) { return d.id; }).ToArray());
		Assert.Equal("GuideButton", gearFte.StepDatas[1].guideAction);
		Assert.Equal("GearMenu.tabControl.toolBar", gearFte.StepDatas[1].displayData.traceObjName);
	}

	//---------------- the local server's answers during a step ----------------//

	[Fact]
	public void TheLocalServerAnswersTheTutorialsRequests()
	{
		StartGame();
		FTEMgr mgr = Running(FTEConstant.Step.BUILD_HOUSE_CLICK_BUILD);
		FTELocalServer server = FTELocalServer.getInstance();
		server.setMgr(mgr);
		string baseUrl = UnityNet.getBaseURL();

		HashObject built = server.doRequest(baseUrl + "construct.php", new WWWForm()) as HashObject;
		Assert.True(_Global.GetBoolean(built["ok"]));
		Assert.Equal(0, _Global.INT32(built["buildingId"]));
		Assert.Equal(FTEConstant.Data.Build_Time, _Global.INT32(built["timeNeeded"]));

		HashObject research = server.doRequest(baseUrl + "research.php", new WWWForm()) as HashObject;
		Assert.Equal(Constant.Research.IRRIGATION, _Global.INT32(research["techId"]));
		Assert.Equal(FTEConstant.Data.Research_Time, _Global.INT32(research["timeNeeded"]));

		// The seed is not refreshed from the server while the tutorial runs.
		HashObject update = server.doRequest(baseUrl + "updateSeed.php", new WWWForm()) as HashObject;
		Assert.False(_Global.GetBoolean(update["ok"]));
		Assert.Equal("0", _Global.GetString(update["error_code"]));

		// Anything else goes to the server.
		Assert.Null(server.doRequest(baseUrl + "getChat.php", new WWWForm()));
	}

	[Fact]
	public void AStepsOwnAnswerIsGivenOnceAndItsSkippedRequestsAreSwallowed()
	{
		StartGame();
		NewFteData data = new NewFteData(Json("{\"Id\": 1901, \"StepsFileName\": \"none\", \"OpenConditions\": [{\"Type\": \"Menu\", \"MenuName\": \"TestMenu\"}]}"));
		data.StepDatas.Add(new NewFteStepData(Json("{\"Id\": 1, \"GuideAction\": \"WaitTime\", \"WaitTime\": 100," +
			"\"NetServerReturn\": {\"gearList.php\": {\"ok\": true, \"arms\": {}}}, \"SkipPhpNames\": [\"gearSave.php\"]}")));
		NewFte fte = NewFteMgr.Instance().CreateFte(data);
		fte.Begin();
		try
		{
			Assert.Equal(1, fte.CurrStepData.id);
			List<HashObject> replies = new List<HashObject>();
			Boo.Lang.ICallable ok = new CompilerGeneratedNamespace.CompilerGenerated.HashObjectHandler(delegate(HashObject r) { replies.Add(r); });
			string url = UnityNet.getBaseURL() + "gearList.php";

			Assert.True(NewFteMgr.Instance().CheckNeedFteLocalServer(url, new WWWForm(), ok, null));
			Assert.Single(replies);
			Assert.NotNull(replies[0]["arms"]);
			// Given once: the next one goes out.
			Assert.False(NewFteMgr.Instance().CheckNeedFteLocalServer(url, new WWWForm(), ok, null));
			// A skipped request gets no answer at all.
			Assert.True(NewFteMgr.Instance().CheckNeedFteLocalServer(UnityNet.getBaseURL() + "gearSave.php", new WWWForm(), ok, null));
			Assert.Single(replies);
			// Without an okFunc the request always goes out.
			Assert.False(NewFteMgr.Instance().CheckNeedFteLocalServer(UnityNet.getBaseURL() + "gearSave.php", new WWWForm(), null, null));
			// An inactive tutorial answers nothing.
			fte.ForceActive(false);
			Assert.False(NewFteMgr.Instance().CheckNeedFteLocalServer(UnityNet.getBaseURL() + "gearSave.php", new WWWForm(), ok, null));
		}
		finally
		{
			fte.ForceActive(false);
		}
	}
}
