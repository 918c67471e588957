/// <summary>
/// A screen that list items and sub-parts report their actions to: the action name (most are
/// Constant.Action values) and what it concerns (the item's data, or the item itself).
/// </summary>
public interface IEventHandler
{
	void handleItemAction(string action, object param);
}
