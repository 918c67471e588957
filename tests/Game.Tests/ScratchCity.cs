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
	static void Wait(int n) { for (int i = 0; i < n; i++) { PlayerLoop.RunFrame(); System.Threading.Thread.Sleep(10); } }
	void Click(GameRun run, string t) { run.Click(t); Wait(20); }
	void Tap(GameRun run, int slot) { Vector2 p = GameMain.instance().getSlotScreenPos(slot); Input.Click(new Vector2(p.x, Screen.height - p.y)); Wait(60); }

	class W : System.IO.TextWriter { public ITestOutputHelper o; public override System.Text.Encoding Encoding { get { return System.Text.Encoding.UTF8; } } public override void WriteLine(string v) { try { o.WriteLine("ERR " + v); } catch { } } }
	[Fact]
	public void Explore()
	{
		Console.SetError(new W { o = o });
		using (GameRun run = new GameRun())
		{
			Tap(run, 5);
			Show("tap 5");
			Click(run, "Villa");
			Wait(30);
			Show("villa", true);
			Click(run, "Build");
			Wait(60);
			Show("build");
			Click(run, "Speed Up");
			Wait(30);
			Show("speedup");
			Click(run, "1 gems: Finish Now");
			Wait(60);
			Show("finished");
			Tap(run, 5);
			Show("villa menu");
			Click(run, "Upgrade");
			Wait(30);
			Show("upgrading");
			o.WriteLine(GameMain.instance().getSeed()["resources"].ToString());
			Tap(run, 5);
			Show("upgrading menu");
			Click(run, "Cancel");
			Wait(30);
			Show("cancel?");
			Click(run, "Confirm");
			Wait(60);
			Show("cancelled");
			o.WriteLine(GameMain.instance().getSeed()["resources"].ToString() + GameMain.instance().getSeed()["buildings"].ToString());
			Tap(run, 5);
			Click(run, "Salvage");
			Show("salvage?");
			Click(run, "Confirm");
			Wait(60);
			Show("salvaged");
			o.WriteLine(GameMain.instance().getSeed()["resources"].ToString() + GameMain.instance().getSeed()["buildings"].ToString());
			Show("build");
			o.WriteLine(GameMain.instance().getSeed()["buildings"].ToString());
		}
	}
}
