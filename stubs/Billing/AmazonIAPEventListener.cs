// Stands in for the listener of the Amazon in-app purchasing plug-in's events. The plug-in's
// stand-in (AmazonIAP) answers the game itself, so there is nothing to listen to.
public class AmazonIAPEventListener
{
	private static AmazonIAPEventListener instance;

	public static AmazonIAPEventListener getInstance()
	{
		if (instance == null)
			instance = new AmazonIAPEventListener();
		return instance;
	}

	public void startListen()
	{
	}
}
