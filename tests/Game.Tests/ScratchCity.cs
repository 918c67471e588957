using System;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class ScratchCity
{
	ITestOutputHelper o;
	public ScratchCity(ITestOutputHelper o) { this.o = o; }
	void Dump(Transform t, string ind) { o.WriteLine(ind + t.name + " " + t.position + (t.gameObject.activeInHierarchy ? "" : " (off)")); foreach (Transform c in t) Dump(c, ind + "  "); }
	void Show(string what) { o.WriteLine(what + ": " + string.Join(" | ", PlayerLoop.DrawnTexts())); foreach (var c in PlayerLoop.drawn) o.WriteLine("   " + c.kind + " '" + c.text + "' " + c.rect); }

	[Fact]
	public void Explore()
	{
		using (GameRun run = new GameRun())
		{
			Show("city");
			Vector2 p = GameMain.instance().getSlotScreenPos(5);
			o.WriteLine("slot5 at " + p);
			Input.Click(new Vector2(p.x, Screen.height - p.y));
			run.RunUntil(() => run.TopMenu() != MenuMgr.getInstance().MainChrom, 10);
			PlayerLoop.RunFrames(10);
			o.WriteLine("top " + run.TopMenu());
			Show("after tap");
			o.WriteLine("cam " + Camera.main.orthographicSize + " " + Camera.main.transform.position + " view " + GameMain.instance().getSeed()["buildings"].ToString());
		}
	}
}
