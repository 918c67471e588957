using System;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class ScratchCity2
{
	ITestOutputHelper o;
	public ScratchCity2(ITestOutputHelper o) { this.o = o; }
	void Show(string what, bool all = false) { o.WriteLine("== " + what + ": top " + TopName() + ": " + string.Join(" | ", PlayerLoop.DrawnTexts().FindAll(t => t != ""))); if (all) foreach (var c in PlayerLoop.drawn) if (c.text != "" || c.kind == "Button") o.WriteLine("   " + c.kind + " '" + c.text + "' " + c.rect); }
	string TopName() { var m = MenuMgr.getInstance(); return m.menuStack.length > 0 ? m.menuStack[m.menuStack.length - 1].ToString() : "-"; }
	static void Wait(int n) { for (int i = 0; i < n; i++) { PlayerLoop.RunFrame(); System.Threading.Thread.Sleep(10); } }
	void Click(GameRun run, string t) { run.Click(t); Wait(20); }
	void Tap(GameRun run, int slot) { Vector2 p = GameMain.instance().getSlotScreenPos(slot); Input.Click(new Vector2(p.x, Screen.height - p.y)); Wait(60); }
	class W : System.IO.TextWriter { public ITestOutputHelper o; public override System.Text.Encoding Encoding { get { return System.Text.Encoding.UTF8; } } public override void WriteLine(string v) { try { o.WriteLine("ERR " + v); } catch { } } }

	[Fact]
	public void Academy()
	{
		Console.SetError(new W { o = o });
		using (GameRun run = new GameRun(false, s => { s["seed"]["buildings"]["city10001"]["pos2"] = new JArray("11", "1", "2", "1002"); }))
		{
			Tap(run, 2);
			Show("academy", true);
			Click(run, "Technologies");
			Show("techs", true);
			Click(run, "Irrigation (Lv.0)");
			Wait(30);
			Show("irrigation");
			Click(run, "Research");
			Wait(40);
			Show("researching");
			o.WriteLine(GameMain.instance().getSeed()["queue_tch"].ToString());
			Tap(run, 2);
			Click(run, "Technologies");
			Click(run, "Irrigation (Lv.0)");
			Wait(30);
			Show("irrigation 2", true);
			Click(run, "Speed Up");
			Wait(30);
			Show("speed up");
			run.Click(run.TopMenu() is SpeedUpMenu ? PlayerLoop.drawn.FindLast(c => c.text.EndsWith("Finish Now")).text : "x");
			Wait(60);
			Show("done");
			o.WriteLine(GameMain.instance().getSeed()["tech"].ToString() + GameMain.instance().getSeed()["queue_tch"].ToString());
		}
	}

	[Fact]
	public void Castle()
	{
		Console.SetError(new W { o = o });
		using (GameRun run = new GameRun())
		{
			Tap(run, 0);
			Show("palace");
			Click(run, "Overview");
			Show("overview", true);
			Click(run, "20");
			Input.TypeText("\b\b35"); Wait(5); o.WriteLine("active " + (InputText.activeTarget != null) + " kb " + (InputText.keyboard != null ? InputText.keyboard.text : "null")); Input.TypeText("\n"); Wait(5);
			Show("typed");
			Click(run, "Change Tax Rate");
			Wait(40);
			Show("changed");
			o.WriteLine(GameMain.instance().getSeed()["citystats"].ToString());
		}
	}

	[Fact]
	public void Fields()
	{
		Console.SetError(new W { o = o });
		using (GameRun run = new GameRun())
		{
			Input.Click(MenuMgr.getInstance().MainChrom.btnSwitchView.GetAbsoluteRect().center);
			run.RunUntil(() => GameMain.instance().getScenceLevel() == GameMain.FIELD_SCENCE_LEVEL && GameMain.instance().getFieldController() != null, 20);
			Wait(30);
			Show("fields");
			Tap(run, 100);
			Show("plot 100");
			Click(run, "Farm");
			Wait(30);
			Click(run, "Build");
			Wait(60);
			Show("farm");
			o.WriteLine(GameMain.instance().getSeed()["buildings"].ToString());
			Tap(run, 1000);
			Show("castle");
		}
	}

	[Fact]
	public void Quests()
	{
		Console.SetError(new W { o = o });
		using (GameRun run = new GameRun(false, s => { s["seed"]["buildings"]["city10001"]["pos5"] = new JArray("5", "1", "5", "1005"); }))
		{
			Click(run, "Quests");
			Wait(30);
			Show("quests", true);
			Click(run, "Claim");
			Wait(40);
			Show("claimed", true);
			o.WriteLine(GameMain.instance().getSeed()["quests"].ToString() + GameMain.instance().getSeed()["resources"].ToString());
		}
	}

	[Fact]
	public void LevelUp()
	{
		Console.SetError(new W { o = o });
		using (GameRun run = new GameRun(false, s => { s["seed"]["player"]["might"] = "150"; }))
		{
			Wait(60);
			Show("levelup", true);
			o.WriteLine(GameMain.instance().getSeed()["quests"].ToString() + GameMain.instance().getSeed()["player"]["title"]);
		}
	}

	[Fact]
	public void Screens()
	{
		Console.SetError(new W { o = o });
		using (GameRun run = new GameRun(false, s => { var c = s["seed"]["buildings"]["city10001"]; c["pos6"] = new JArray("9", "1", "6", "1006"); c["pos7"] = new JArray("14", "1", "7", "1007"); c["pos8"] = new JArray("8", "1", "8", "1008"); c["pos9"] = new JArray("16", "1", "9", "1009"); }))
		{
			Input.Click(MenuMgr.getInstance().MainChrom.btnRes.GetAbsoluteRect().center); Wait(40);
			Show("resources", true);
			MenuMgr.getInstance().PopMenu(""); Wait(30);
			foreach (int slot in new int[] { 6, 7, 8, 9 })
			{
				Tap(run, slot);
				Show("slot " + slot, true);
				MenuMgr.getInstance().PopMenu(""); Wait(30);
			}
		}
	}

	[Fact]
	public void Workshop()
	{
		Console.SetError(new W { o = o });
		using (GameRun run = new GameRun(false, s => { s["seed"]["buildings"]["city10001"]["pos9"] = new JArray("16", "1", "9", "1009"); s["seed"]["items"]["i3101"] = "3"; }))
		{
			Tap(run, 9);
			Click(run, "Crafting");
			Wait(20);
			Show("crafting", true);
			WorkShopMenu ws = (WorkShopMenu)run.TopMenu();
			Input.Click(((CraftItem)ws.rubyList.scroll.newComponent[0]).btn_next.GetAbsoluteRect().center);
			Wait(30);
			Show("ruby", true);
			Click(run, "Craft");
			Wait(40);
			Show("crafted");
			o.WriteLine(GameMain.instance().getSeed()["items"].ToString());
		}
	}

	[Fact]
	public void Cities()
	{
		Console.SetError(new W { o = o });
		using (GameRun run = new GameRun(false, s => {
			JObject seed = (JObject)s["seed"];
			((JArray)seed["cities"]).Add(new JArray("10002", "Second City", "110", "110", "1", "110110", "2"));
			foreach (JProperty p in seed.Properties())
				foreach (string key in new string[] { "city", "c" })
					if (p.Value is JObject && p.Value[key + "10001"] != null) p.Value[key + "10002"] = p.Value[key + "10001"].DeepClone();
			seed["knights"]["city10002"] = new JObject();
		}))
		{
			Input.Click(MenuMgr.getInstance().MainChrom.btnCities.GetAbsoluteRect().center); Wait(40);
			Show("cities", true);
			Cities cities = (Cities)MenuMgr.getInstance().getMenu("Cities");
			o.WriteLine("rows " + cities.cityList.newComponent.Count);
			Input.Click(((NewcityItem)cities.cityList.newComponent[1]).btnSelect.GetAbsoluteRect().center); Wait(60);
			Show("switched");
			o.WriteLine("city " + GameMain.instance().getCurCityId());
		}
	}
}
