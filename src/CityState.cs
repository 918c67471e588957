/// <summary>
/// What a city slot of the player is: not opened yet, locked behind the previous city, waiting to
/// be founded, or a living city.
/// </summary>
public enum CityState
{
	INCOMING,
	LOCKED,
	WAITINGBUILD,
	ALIVE
}
