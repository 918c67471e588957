using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using static Player;

// The settings and profile jobs as a returning player does them from the main chrome, against the game
// server's stand-in: the settings (sound switched off and kept, another language picked, a blocked player
// unblocked), the lord's profile (name, might, cities; a new name) and the account's log-in.
public class SettingsJobsTests
{
	// The chrome's strip of buttons swiped along to its Settings, which is tapped.
	static PlayerSetting OpenSettings(GameRun run)
	{
		Ready(run);
		for (int i = 0; i < 2; i++)
		{
			Input.PressMouse(600, 817);
			for (int x = 560; x >= 40; x -= 40)
				Input.MoveMouse(x, 817);
			Input.ReleaseMouse(40, 817);
			PlayerLoop.RunFrames(60);
		}
		Click(run, "Settings");
		See(run, "Blocked Players");
		return (PlayerSetting)run.TopMenu();
	}

	[Fact]
	public void SoundIsSwitchedOffAndStaysSoAfterALanguagePickRestartsTheGame()
	{
		using (GameRun run = new GameRun())
		{
			PlayerSetting settings = OpenSettings(run);
			Click(run, "Sound");
			See(run, "Sound Effects");
			// The last switch drawn: sound effects.
			Click(run, "On");
			See(run, "Off");
			Assert.Equal(0, PlayerPrefs.GetInt("GAME_SFX", 1));
			Tap(run, settings.soundMenu.btnBack.GetAbsoluteRect().center);

			// Simplified Chinese, the second language: kept, and the game restarts in it.
			Click(run, "Language");
			See(run, "Simplified Chinese");
			Tap(run, PlayerLoop.drawn.FindAll(c => c.kind == "Toggle")[1].rect.center);
			// The restart throws nothing.
			Assert.Equal("", Errors(() => { Click(run, "OK"); run.RunUntil(GameRun.CityUp, 90); }));
			Assert.Equal("zs", Datas.instance().getGameLanguageAb());

			// The new game's settings: sound effects still off.
			OpenSettings(run);
			Click(run, "Sound");
			See(run, "Sound Effects");
			Assert.Equal(new[] { "On", "Off" }, PlayerLoop.DrawnTexts().FindAll(t => t == "On" || t == "Off").ToArray());
		}
	}

	[Fact]
	public void ABlockedPlayerIsUnblockedFromTheSettings()
	{
		using (GameRun run = new GameRun(false, s => { s["blocked"] = new JObject { { "2002", "Grim" } }; }))
		{
			OpenSettings(run);
			Click(run, "Blocked Players");
			See(run, "Grim");
			Click(run, "Remove");
			See(run, "The player is removed from the list.");
			See(run, "No players are on this list.");
			Assert.DoesNotContain("Grim", PlayerLoop.DrawnTexts());
			Assert.Empty((JObject)run.ServerState()["blocked"]);
		}
	}

	[Fact]
	public void TheLordsProfileShowsTheSeedAndTakesANewName()
	{
		using (GameRun run = new GameRun(false, s => { s["seed"]["player"]["might"] = "75"; s["seed"]["items"]["i922"] = "1"; }))
		{
			// The chrome's lord button.
			Tap(run, MenuMgr.getInstance().MainChrom.btnHome.GetAbsoluteRect().center);
			See(run, "Lord1001");
			PlayerInfo info = (PlayerInfo)run.TopMenu();
			Assert.Contains("75", PlayerLoop.DrawnTexts());
			Click(run, "Cities");
			See(run, "New City (100, 100)");

			// A new name, with the rename item the lord owns.
			Click(run, "Details");
			TypeInto(run, info.rect.position + info.detailTab.rect.position + info.txtField.rect.center, "Aldric");
			Click(run, "Use");
			See(run, "Your name is changed.");
			Assert.Contains("Buy & Use", PlayerLoop.DrawnTexts());
			Tap(run, info.menuHead.btn_back.GetAbsoluteRect().center);
			run.RunUntil(GameRun.CityUp);
			See(run, "Aldric");
			Assert.Equal("Aldric", (string)run.ServerState()["seed"]["player"]["name"]);
		}
	}

	[Fact]
	public void TheAccountPageLogsInWithEmailAndPassword()
	{
		using (GameRun run = new GameRun(false, s => { s["account"] = new JObject { { "email", "lord@example.com" }, { "password", "secret1" } }; }))
		{
			PlayerSetting settings = OpenSettings(run);
			Click(run, "Account");
			Click(run, "I have an account");
			See(run, "Log In");
			Vector2 page = settings.rect.position + settings.login.rect.position;
			TypeInto(run, page + settings.login.emailTextField.rect.center, "lord@example.com");
			TypeInto(run, page + settings.login.passwordTextField.rect.center, "secret1");
			Click(run, "Log In");
			// Signed in: the account's ids kept, the settings closed.
			run.RunUntil(GameRun.CityUp);
			Assert.Equal("NA1001", Datas.instance().getNaid());
			Assert.Equal("lord@example.com", Datas.instance().getEmail());
		}
	}
}
