/*
 * Wraps the GameCenter layer behind an enabled check, pushes achievements and leaderboard scores
 * from server data up to it, and binds or switches the game-services account. isEnabled depends on
 * platform: the sign-in state on GooglePlay, the static flag on ITunes, and false anywhere else.
 * Reporting and UI calls return silently when it fails, but Authenticate does not check it.
 * Binding calls signup and then either restarts the game or saves the returned server data and
 * re-syncs achievements. The switch methods clear client user data, call back with true, then
 * restart.
 */
using System;
using System.Collections;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

public static class GameCenterHelper
{
	[NonSerialized]
	private static bool gameCenterEnable;

	public static void SetEnable(bool val)
	{
		GameCenterHelper.gameCenterEnable = val;
	}

	public static bool isEnabled()
	{
		var platform = Datas.GetPlatform();
		// On GooglePlay the flag is ignored entirely.
		return (platform != Datas.AppStore.GooglePlay) ? (platform == Datas.AppStore.ITunes && GameCenterHelper.gameCenterEnable) : NativeCaller.IsSignInGameServices();
	}

	public static void Authenticate()
	{
		GameCenter.Authenticate();
	}

	public static void ReportAchievementProgress(string id, double progress)
	{
		if (!GameCenterHelper.isEnabled())
		{
			return;
		}
		GameCenter.ReportAchievementProgress(id, progress);
	}

	public static void ShowAchievementsUI()
	{
		if (!GameCenterHelper.isEnabled())
		{
			return;
		}
		GameCenter.ShowAchievementsUI();
	}

	public static void SyncGameCenterAchievement()
	{
		// Enabling first lets the progress reports below pass isEnabled on ITunes; the flag stays
		// true even when the seed lacks gameCenter data.
		GameCenterHelper.SetEnable(true);
		HashObject hashObject = GameMain.instance().getSeed();
		if (RuntimeServices.EqualityOperator(hashObject, null) || RuntimeServices.EqualityOperator(hashObject["gameCenter"], null))
		{
			return;
		}
		if (!RuntimeServices.EqualityOperator(hashObject["gameCenter"]["unfinishedAchievements"], null))
		{
			Hashtable table = hashObject["gameCenter"]["unfinishedAchievements"].Table;
			// Keys are read as _Global.ap + i for i from 0 to Count-1, so a table of 3 entries
			// reads ap+0, ap+1 and ap+2. Each value is an achievement id reported as 100 percent
			// complete.
			for (int i = 0; i < table.Count; i++)
			{
				HashObject hashObject2 = (HashObject)RuntimeServices.Coerce(table[_Global.ap + i], typeof(HashObject));
				string achievementID = (string)RuntimeServices.Coerce(hashObject2.Value, typeof(string));
				GameCenterHelper.ReportAchievementProgress(achievementID, 100.0);
			}
		}
	}

	public static void ShowLeaderboardUI()
	{
		if (!GameCenterHelper.isEnabled())
		{
			return;
		}
		Datas.DeviceInfo deviceInfo = Datas.instance().getDeviceInfo();
		GameCenter.ShowLeaderboardUI(deviceInfo);
	}

	public static void ReportScore(long score, string boardId, ICallable callback)
	{
		if (!GameCenterHelper.isEnabled())
		{
			return;
		}
		GameCenter.ReportScore(score, boardId, callback);
	}

	public static void SyncGameCenterLeaderBoard()
	{
		if (!GameCenterHelper.isEnabled())
		{
			return;
		}
		// The server request is only made on the iPhone or Android player.
		if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
		{
			UnityNet.reqGameCenterLeaderBoardData(new CompilerGenerated.HashObjectHandler(delegate(HashObject result)
			{
				if (result["ok"] != null)
				{
					UnityScript.Lang.Array objectKeys = _Global.GetObjectKeys(result["gc_leaderboard"]);
					_Global.Log("---------------leaderboard count:" + objectKeys.length);
					int num = 0;
					while (num < objectKeys.length)
					{
						// Each key is turned into a string by concatenation, then used both to
						// look up the score and as the board id.
						string boardId = objectKeys[num] + string.Empty;
						long score = _Global.INT64(result["gc_leaderboard"][boardId]);
						string message = string.Format("-------------score:{0},boardId:{1}", score, boardId);
						_Global.Log(message);
						// ReportScore re-checks isEnabled for each entry when the response
						// arrives.
						GameCenterHelper.ReportScore(score, boardId, null);
						num++;
					}
				}
			}), null);
		}
	}

	public static void showChallengeUI()
	{
		if (!GameCenterHelper.isEnabled())
		{
			return;
		}
		Datas.DeviceInfo deviceInfo = Datas.instance().getDeviceInfo();
		GameCenter.ShowGameCenterChallengesUI(deviceInfo);
	}

	public static void bindGameCenterId(string playerId, string alias, ICallable callback)
	{
		UnityNet.signup(Datas.instance().worldid(), new CompilerGenerated.HashObjectHandler(delegate(HashObject result)
		{
			Datas.instance().SetGameCenterPlayerId_Binded(playerId);
			Datas.instance().SetGameCenterAlias_Binded(alias);
			int num = _Global.INT32(result["tvuid"]);
			// A different tvuid means signup returned another account, so the callback gets true
			// before the game restarts.
			if (num != Datas.instance().tvuid())
			{
				if (!RuntimeServices.EqualityOperator(callback, null))
				{
					callback.Call(new object[] { true });
				}
				GameMain.instance().restartGame();
			}
			else
			{
				// For the same account, the first world id from the result's worldid list is
				// stored along with the tvuid after the server data is saved.
				HashObject hashObject = result["worldid"];
				int num2 = _Global.INT32(hashObject[_Global.ap + 0]);
				int num3 = _Global.INT32(result["race"]);
				Datas datas = Datas.instance();
				datas.SaveServerDataForClient(result);
				datas.setTvuid(num);
				datas.setWorldid(num2);
				// This also sets the enabled flag to true.
				GameCenterHelper.SyncGameCenterAchievement();
				if (!RuntimeServices.EqualityOperator(callback, null))
				{
					callback.Call(new object[] { false });
				}
			}
		}), (ICallable)null, playerId, alias);
	}

	public static void switchGuestAccount(ICallable callback)
	{
		Datas.instance().clearClientUserData();
		if (!RuntimeServices.EqualityOperator(callback, null))
		{
			callback.Call(new object[] { true });
		}
		GameMain.instance().restartGame();
	}

	public static void switchGameCenterAccount(string playerId, string alias, ICallable callback)
	{
		// The user data is cleared first, then the given id and alias are recorded as both the
		// current and the bound values before the callback and restart.
		Datas.instance().clearClientUserData();
		Datas.instance().SetGameCenterPlayerId(playerId);
		Datas.instance().SetGameCenterAlias(alias);
		Datas.instance().SetGameCenterPlayerId_Binded(playerId);
		Datas.instance().SetGameCenterAlias_Binded(alias);
		if (!RuntimeServices.EqualityOperator(callback, null))
		{
			callback.Call(new object[] { true });
		}
		GameMain.instance().restartGame();
	}
}
