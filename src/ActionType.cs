/// <summary>
/// What a leaderboard request is for.
/// </summary>
public enum ActionType
{
	Browse
}
