using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

// The military jobs as a returning player does them, against the game server's stand-in: the barracks
// (train, the queue, speed up, cancel, dismiss), the wall, the rally point, marches, the world map,
// bookmarks, teleport, wilderness, the embassy, scouting. The seed gets the buildings and troops a job
// needs through the server's state file. Building menus open as a tap on their slot does
// (Building.openStandardBuilding, what CityController.hitSlot calls).
public class MilitaryJobsTests
{
	const int CITY = 10001;

	// The returning player's city with a building of this type on this slot (level 1).
	static void Build(JObject state, int type, int slot)
	{
		state["seed"]["buildings"]["city" + CITY]["pos" + slot] = new JArray("" + type, "1", "" + slot, "" + (100 + slot));
	}

	static void Troops(JObject state, int unit, int count)
	{
		state["seed"]["units"]["city" + CITY]["unt" + unit] = "" + count;
	}

	static readonly System.Reflection.FieldInfo menuState = typeof(MenuMgr).GetField("state", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);

	// MenuMgr passes no input on while a menu moves in or out, or while a request blocks the screen.
	static void Ready(GameRun run)
	{
		MenuMgr menus = MenuMgr.getInstance();
		run.RunUntil(() => !menus.netBlock && (MENUSTATE)menuState.GetValue(menus) == MENUSTATE.Show);
	}

	static void Click(GameRun run, string text)
	{
		Ready(run);
		run.Click(text);
	}

	// A tap on a part drawn without a text (an icon button, a field), at a point on the screen.
	static void Tap(GameRun run, Vector2 at)
	{
		Ready(run);
		Input.Click(at);
		PlayerLoop.RunFrames(4);
	}

	// The count field of a train page: tapped, what it shows erased, the count typed.
	static void TypeCount(GameRun run, Menu page, InputText field, string count)
	{
		Tap(run, page.rect.position + field.rect.center);
		Input.TypeText(new string('\b', field.txt.Length) + count);
		PlayerLoop.RunFrames(4);
	}

	// A queue row's Speed Up, then the speed-up menu's instant finish (it waits for the time bar to fill
	// in); the menu closes once the bar has run full.
	static void FinishWithGems(GameRun run, Button speedUpButton)
	{
		Tap(run, speedUpButton.GetAbsoluteRect().center);
		run.RunUntil(() => run.TopMenu() is SpeedUpMenu);
		SpeedUpMenu speedUp = (SpeedUpMenu)run.TopMenu();
		run.RunUntil(() => speedUp.percentBar.getCurBarState() == 0);
		Tap(run, speedUp.instantFinishBtn.GetAbsoluteRect().center);
		run.RunUntil(() => !(run.TopMenu() is SpeedUpMenu));
	}

	// Runs frames until the screen shows this text.
	static void See(GameRun run, string text)
	{
		run.RunUntil(() => PlayerLoop.DrawnTexts().Contains(text));
	}

	static int Units(int unit)
	{
		return _Global.INT32(GameMain.instance().getSeed()["units"]["city" + CITY]["unt" + unit]);
	}

	[Fact]
	public void BarracksTrainSpeedUpCancelAndDismiss()
	{
		using (GameRun run = new GameRun(false, delegate(JObject s) { Build(s, Constant.Building.BARRACKS, 2); Troops(s, 2, 200); }))
		{
			Building.instance().openStandardBuilding(Constant.Building.BARRACKS, 2);
			See(run, "Barracks (Lv.1)");
			BarrackMenu barracks = (BarrackMenu)run.TopMenu();

			// Train 10 militia: the train page's count starts at the most the city can pay for (50).
			Click(run, "Troops");
			Assert.Contains("Owned: 200", PlayerLoop.DrawnTexts());
			Click(run, "Militia");
			Assert.Contains("Speed: 950", PlayerLoop.DrawnTexts());
			Assert.Contains("50", PlayerLoop.DrawnTexts());
			TypeCount(run, barracks.menuTrainTroop, barracks.menuTrainTroop.trainCnt, "10");
			Click(run, "Train");
			See(run, "Train:10");
			Assert.Equal(2, barracks.titleTab.selectedIndex);
			Assert.Equal(1, Barracks.instance().Queue.GetTraiQueue().length);

			// Speed up with gems: the batch joins the city's troops at once.
			FinishWithGems(run, ((TrainItem)barracks.trainningList.GetItem(0)).btnSelect);
			run.RunUntil(() => Units(2) == 210);
			See(run, "No troops are in training.");

			// Train again and cancel: the queue empties, half the cost comes back. (The slot is free
			// once the client's clock, which the test's fast frames push ahead, is set back by the server's.)
			run.RunUntil(() => Barracks.instance().Queue.available());
			Click(run, "Troops");
			Click(run, "Militia");
			TypeCount(run, barracks.menuTrainTroop, barracks.menuTrainTroop.trainCnt, "10");
			Click(run, "Train");
			See(run, "Cancel");
			double lumber = Resource.instance().getCountForType(Constant.ResourceType.LUMBER, CITY);
			Click(run, "Cancel");
			run.RunUntil(() => Barracks.instance().Queue.GetTraiQueue().length == 0);
			Assert.True(Resource.instance().getCountForType(Constant.ResourceType.LUMBER, CITY) > lumber);
			Assert.Equal(210, Units(2));

			// Dismiss 20 militia: the count typed in, confirmed in the dialog.
			Click(run, "Troops");
			Click(run, "Militia");
			Click(run, "Dismiss");
			TypeCount(run, barracks.menuTrainTroop, barracks.menuTrainTroop.trainCnt, "20");
			Click(run, "Dismiss");
			run.RunUntil(() => run.TopMenu() is ConfirmDialog);
			Click(run, "Dismiss");
			run.RunUntil(() => Units(2) == 190);
		}
	}

	[Fact]
	public void WallTrainsDefensesAndFinishesThemWithGems()
	{
		using (GameRun run = new GameRun())
		{
			// The seed's wall stands on slot 1.
			Building.instance().openStandardBuilding(Constant.Building.WALL, 1);
			See(run, "Wall (Lv.1)");
			WallMenu wall = (WallMenu)run.TopMenu();
			Click(run, "Defenses");
			Assert.Contains("Traps and caltrops: 0/1000", PlayerLoop.DrawnTexts());
			Click(run, "Traps");
			// As many as the stock pays for: the scarcest is stone, 5000 at 300 a trap.
			Assert.Contains("Limit:16", PlayerLoop.DrawnTexts());
			TypeCount(run, wall.menuTrainTroop, wall.menuTrainTroop.trainCount, "5");
			Click(run, "Train");
			See(run, "Train:5");

			FinishWithGems(run, ((WallTrainItem)wall.trainningList.GetItem(0)).btnSelect);
			run.RunUntil(() => _Global.INT32(GameMain.instance().getSeed()["fortifications"]["city" + CITY]["fort51"]) == 5);
			Click(run, "Defenses");
			See(run, "Traps and caltrops: 5/1000");
		}
	}
}
