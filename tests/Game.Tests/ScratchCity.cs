using System;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class ScratchCity
{
	ITestOutputHelper o;
	public ScratchCity(ITestOutputHelper o) { this.o = o; }
	void Dump(Transform t, string ind) { o.WriteLine(ind + t.name + " " + t.position + (t.gameObject.activeInHierarchy ? "" : " (off)")); foreach (Transform c in t) Dump(c, ind + "  "); }
	void Show(string what, bool all = false) { o.WriteLine("== " + what + ": top " + TopName() + ": " + string.Join(" | ", PlayerLoop.DrawnTexts())); if (all) foreach (var c in PlayerLoop.drawn) o.WriteLine("   " + c.kind + " '" + c.text + "' " + c.rect); }
	string TopName() { var m = MenuMgr.getInstance(); return m.menuStack.length > 0 ? m.menuStack[m.menuStack.length - 1].ToString() : "-"; }
	void Tap(GameRun run, int slot) { Vector2 p = GameMain.instance().getSlotScreenPos(slot); Input.Click(new Vector2(p.x, Screen.height - p.y)); PlayerLoop.RunFrames(60); }

	class W : System.IO.TextWriter { public ITestOutputHelper o; public override System.Text.Encoding Encoding { get { return System.Text.Encoding.UTF8; } } public override void WriteLine(string v) { try { o.WriteLine("ERR " + v); } catch { } } }
	[Fact]
	public void Explore()
	{
		Console.SetError(new W { o = o });
		using (GameRun run = new GameRun())
		{
			Tap(run, 5);
			Show("tap 5");
			run.Click("Villa");
			PlayerLoop.RunFrames(30);
			Show("villa", true);
			run.Click("Build");
			PlayerLoop.RunFrames(60);
			Show("build");
			run.Click("Speed Up");
			PlayerLoop.RunFrames(30);
			Show("speedup");
			run.Click("1 gems: Finish Now");
			PlayerLoop.RunFrames(60);
			Show("finished");
			Tap(run, 5);
			Show("villa menu", true);
			run.Click("Upgrade");
			PlayerLoop.RunFrames(30);
			Show("upgrading");
			o.WriteLine(GameMain.instance().getSeed()["resources"].ToString());
			run.Click("Cancel");
			PlayerLoop.RunFrames(30);
			Show("cancel?", true);
			Show("build");
			o.WriteLine(GameMain.instance().getSeed()["buildings"].ToString());
		}
	}
}
