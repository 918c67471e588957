using System;

/// <summary>
/// One city slot of the player, by its sequence (1 = the first city): a living city with its id,
/// name and place, or a slot still to be opened, with what founding it requires.
/// </summary>
[Serializable]
public class City
{
	/// <summary>
	/// One condition for founding a city: a player level, an item (needItem, need = item id) or a
	/// plain to build on.
	/// </summary>
	[Serializable]
	public class BuildRequirement
	{
		public string title;
		public bool isMet;
		public bool needItem;
		public int need;
	}

	public int citySequence;
	public int cityId;
	public string cityName;
	public int x;
	public int y;
	public CityState state;

	// Every requirement is met, so the city can be founded now.
	public bool bCreat;
	public bool bAttacked;
	// The city just became ready to found and the player has not looked at it yet.
	public bool flash;

	// When the server opens the slot (unix seconds), and whether the server set that time.
	public long UnblockedTime;
	public bool isOpenedByServer;

	public BuildRequirement reqLevel = new BuildRequirement();
	public BuildRequirement reqItem = new BuildRequirement();
	public BuildRequirement reqPlain = new BuildRequirement();
}
