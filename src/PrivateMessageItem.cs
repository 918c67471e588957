/// <summary>
/// Kinds of private message rows; the value of TITANS is the most rows a list of them keeps
/// (StrengthenTab's hammer list).
/// </summary>
public class PrivateMessageItem
{
	public enum Type
	{
		TITANS = 20
	}
}
