// Stands in for ADXWrapper, the bridge to the AdX ad-tracking SDK. Its events go nowhere.
// IsEnabled is off until the game sets it from the server; IsColdStart holds until the game clears it.
public static class ADXWrapper
{
	public static bool IsEnabled = false;
	public static bool IsColdStart = true;

	public static void reportAppOpen()
	{
	}

	public static void SendAdXEvent(string name, string data, string currency)
	{
	}
}
