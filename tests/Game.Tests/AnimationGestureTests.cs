/*
 * Steps engine time one frame at a time with PlayerLoop.RunFrame until an animation's finish
 * callback has run, then checks the callback count and the final geometry or values. Animations
 * that the loop does not drive get their Update called from inside the stop condition. Make adds
 * the component under test to a new GameObject, the same way the engine would create it.
 */
using System;
using UnityEngine;
using Xunit;

// Animations and screenplays play over the engine's Time until their end state and
// then call their finish callbacks: the gear screens and the slot machine go on only from there.
public class AnimationGestureTests
{
	static void RunFramesUntil(Func<bool> done)
	{
		// 3000 frames is the cap, so an animation that never finishes fails the asserts below
		// instead of hanging the run.
		for (int i = 0; i < 3000 && !done(); i++)
			PlayerLoop.RunFrame();
	}

	static T Make<T>() where T : Component
	{
		return (T)new GameObject(typeof(T).Name).AddComponent(typeof(T));
	}

	[Fact]
	public void ALineAnimationLandsOnItsTargetThenCallsBack()
	{
		Label label = Make<Label>();
		int calls = 0;
		LineGUIAnimation line = GUIAnimationManager.Instance().CreateLineAnimation(new CallableDelegate(new Action(delegate() { calls++; })),
			new Rect(0, 0, 100, 100), new Rect(300, 400, 10, 10), label);
		GUIAnimationManager.Instance().Start(line, 0, 1.8, -1.45);
		// The manager is not stepped by the player loop here, so each check also calls its Update.
		RunFramesUntil(delegate { GUIAnimationManager.Instance().Update(); return calls > 0; });
		Assert.Equal(1, calls);
		// The label ends exactly on the target rect, not near it.
		Assert.Equal(new Rect(300, 400, 10, 10), label.rect);
	}

	[Fact]
	public void AComposedScreenplayPlaysItsPartsInTurnAndKeepsItsValues()
	{
		IComposedScreenplay composed = new IComposedScreenplay();
		composed.Init();
		string played = "";
		composed.OnBegin = new Action<IScreenplay>(delegate(IScreenplay s) { played += "begin "; });
		// Clear runs in the finish callback, yet the check below shows values set with SetValue
		// survive it.
		composed.OnPlayFinish = new Action<IScreenplay>(delegate(IScreenplay s) { played += "end"; ((IComposedScreenplay)s).Clear(); });
		composed.SetValue("experence", 300);
		for (int i = 0; i < 2; i++)
		{
			ArcOutScreenplay arc = new ArcOutScreenplay();
			arc.SetValue("to", 100 * (i + 1));
			arc.OnPlayFinish = new Action(delegate() { played += "arc "; });
			composed.Add(arc);
		}
		composed.Begin(0, 0, 2 * Mathf.PI);
		// Right after Begin, the composed screenplay reports the first part's "to", which is 100.
		Assert.Equal(100, composed.GetCurrentValue("to"));
		RunFramesUntil(delegate { composed.Update(); return played.EndsWith("end"); });
		// The parts play one after the other, each finishing before the composed end callback.
		Assert.Equal("begin arc arc end", played);
		Assert.Equal(1.0, composed.data.S);
		Assert.Equal(300, composed.GetValue("experence"));
	}

	[Fact]
	public void TheSlotReelsStopOnTheirSymbolsAndReportOnce()
	{
		SDK.SlotScreen screen = Make<SDK.SlotScreen>();
		screen.Init();
		int finished = 0;
		screen.OnScreenFinish = new Action(delegate() { finished++; });
		screen.SetDestination(new double[] { 4, 4, 1 });
		screen.Begin(1, 1);
		RunFramesUntil(delegate { return finished > 0; });
		Assert.Equal(1, finished);
		int[] shown = new int[3];
		for (int i = 0; i < 3; i++)
		{
			SDK.SlotScreen.SlotLabel reel = screen.SlotLabels[i];
			// A reel's negated current position is turned into a screen coordinate, then into the
			// symbol shown there.
			shown[i] = reel.mPositionToIndex[(int)SlotMachineProvider.Instance().GetCoodinates(-reel.mCurrent, SlotMachineConstance.ScreenIconNum)];
		}
		Assert.Equal(new int[] { 4, 4, 1 }, shown);
	}

	[Fact]
	public void TheToastOpensStaysAndHides()
	{
		Label toast = Make<Label>();
		toast.rect = new Rect(0, 420, 640, 80);
		bool hidden = false;
		BothwayExtendAnim.StartAnim(toast, BothwayExtendAnim.ExtendStyle.UpDown, 1.2f, delegate
		{
			TimeStayAnimation.StartAnim(toast, 1f, delegate { hidden = true; });
		});
		// The extend animation starts fully collapsed and opens out from there.
		Assert.Equal(0f, toast.rect.height);
		RunFramesUntil(delegate { return hidden; });
		Assert.True(hidden);
		// After opening and staying, the toast is back at its full rect.
		Assert.Equal(new Rect(0, 420, 640, 80), toast.rect);
	}
}
