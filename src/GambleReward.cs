using System;

/// <summary>
/// A prize the advanced gamble's activity shows (an item id).
/// </summary>
[Serializable]
public class GambleReward
{
	public int id;
}
