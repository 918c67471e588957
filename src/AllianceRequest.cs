using System;

/// <summary>
/// A request for help to the alliance from one of the player's cities, as it is posted in the
/// alliance chat: Type Constant.AllianceRequestType.RESOURCE (1) asks for the resources in Res
/// (gold, then resources 1-4), any other type for reinforcements.
/// </summary>
public class AllianceRequest
{
	public CityInfo city;
	public int Type;
	public long[] Res = new long[5];

	public long Sum()
	{
		long sum = 0;
		foreach (long amount in Res)
			sum += amount;
		return sum;
	}

	// The amounts, comma separated (the march screen reads them back).
	public string ResValues()
	{
		return string.Join(",", Res);
	}

	// "name amount" of each resource asked for, comma separated.
	public static string ResString(long[] res)
	{
		string text = string.Empty;
		for (int i = 0; i < res.Length; i++)
		{
			if (res[i] <= 0)
				continue;
			text += (text.Length > 0 ? ", " : string.Empty) + Datas.getArString("ResourceName." + _Global.ap + i) + " " + _Global.NumFormat(res[i]);
		}
		return text;
	}

	public override string ToString()
	{
		if (Type == Constant.AllianceRequestType.RESOURCE)
			return string.Format(Datas.getArString("Alliance.ResourceRequestMsg"), city.Name, city.X, city.Y, ResString(Res));
		return string.Format(Datas.getArString("Alliance.ReinforceRequestMsg"), city.Name, city.X, city.Y);
	}
}
