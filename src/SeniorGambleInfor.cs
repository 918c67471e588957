using System;
using Array = UnityScript.Lang.Array;

/// <summary>
/// The advanced gamble's settings: whether an activity runs, the tokens one play costs during it,
/// its title and description and the prizes it shows (GambleReward).
/// </summary>
[Serializable]
public class SeniorGambleInfor
{
	public bool hasActivity;
	public int needToken;
	public string title;
	public string description;
	public Array rewardsArr = new Array();

	public virtual void Parse(HashObject data)
	{
		hasActivity = _Global.GetBoolean(data["hasActivity"]);
		needToken = _Global.INT32(data["needToken"]);
		title = _Global.GetString(data["title"]);
		description = _Global.GetString(data["description"]);
		rewardsArr = new Array();
		foreach (object id in _Global.GetObjectValues(data["rewards"]))
		{
			GambleReward reward = new GambleReward();
			reward.id = _Global.INT32(id);
			rewardsArr.Push(reward);
		}
	}
}
