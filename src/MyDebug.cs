/// <summary>
/// Debug trace of the screens; it writes through _Global.Log.
/// </summary>
public class MyDebug
{
	public static void Log(object msg)
	{
		_Global.Log(msg);
	}
}
