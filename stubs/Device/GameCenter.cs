// Stands in for GameCenter, the plug-in of the device's game sign-in service (achievements,
// leaderboards, challenges). Nobody is signed in: sign-in brings no player, reports go nowhere and
// its screens do not open.
using Boo.Lang;

public static class GameCenter
{
	public static void Authenticate()
	{
	}

	public static void ReportAchievementProgress(string id, double progress)
	{
	}

	public static void ReportScore(long score, string boardId, ICallable callback)
	{
	}

	public static void ShowAchievementsUI()
	{
	}

	public static void ShowLeaderboardUI(Datas.DeviceInfo deviceInfo)
	{
	}

	public static void ShowGameCenterChallengesUI(Datas.DeviceInfo deviceInfo)
	{
	}
}
