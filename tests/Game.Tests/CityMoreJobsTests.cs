using System;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using static Player;

public class CityMoreJobsTests
{
	static Action<JObject> Villa = s => s["seed"]["buildings"]["city10001"]["pos5"] = new JArray("5", "1", "5", "205");

	static void TapSlot(GameRun run, int slot)
	{
		Ready(run);
		Vector2 p = GameMain.instance().getSlotScreenPos(slot);
		Input.Click(new Vector2(p.x, Screen.height - p.y));
		PlayerLoop.RunFrames(40);
	}

	[Fact]
	public void ABuildingsHelpButtonShowsItsHelp()
	{
		using (GameRun run = new GameRun(false, Villa))
		{
			TapSlot(run, 5);
			StandardBuildingContent content = (StandardBuildingContent)typeof(StandardBuilding).GetField("buildingContent", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(run.TopMenu());
			Tap(run, content.btnHelp.GetAbsoluteRect().center);
			// The villa's topic: its name under the head bar, its sections in the scroll.
			run.RunUntil(() => run.TopMenu() is InGameHelp);
			See(run, "What a Villa does");
			foreach (string text in new[] { "Help", "Villa", "Upgrading" })
				Assert.Contains(text, PlayerLoop.DrawnTexts());
		}
	}
}
