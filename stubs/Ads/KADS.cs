// Stands in for KADS (namespace PrivetorLab.ADS), an ad and tracking services library; the game
// calls only its NewRelic start. It reports nothing.
namespace PrivetorLab.ADS
{
	public static class KADS
	{
		public static void StartNewRelic(string appToken)
		{
		}
	}
}
