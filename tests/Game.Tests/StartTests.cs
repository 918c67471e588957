using UnityEngine;
using Xunit;

// The start: set up through Start's own code against the game server's stand-in, the game
// runs from the loading screen through server time, sign-in and seed to the seed's city with MainChrom
// on top.
public class StartTests
{
	[Fact]
	public void TheGameRunsFromTheLoadingScreenToTheSeedsCityWithMainChromOnTop()
	{
		using (GameRun run = new GameRun(true))
		{
			MenuMgr menus = MenuMgr.getInstance();
			Assert.Same(menus.MainChrom, run.TopMenu());
			Assert.Null(GameObject.Find("LoadingCamera"));
			// The seed's one city: 10001 "New City" at (100, 100).
			Assert.Equal(10001, GameMain.instance().getCurCityId());
			Assert.Equal("New City", GameMain.instance().getCityNameById(10001));
			Assert.NotNull(GameObject.Find("City"));
			Assert.Contains("New City", PlayerLoop.DrawnTexts());
			Assert.Contains("(100, 100)", PlayerLoop.DrawnTexts());
		}
	}
}
