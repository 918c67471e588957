/// <summary>
/// A column of rows that grows as rows are added: downward from its top when growDown is set,
/// otherwise upward from its bottom. Rows keep their height even when hidden.
/// </summary>
[System.Serializable]
public class UIList : ComposedUIObj
{
	public bool growDown;

	public void AddItem(UIObject item)
	{
		float oldHeight = rect.height;
		addUIObject(item);
		AutoLayout();
		if (!growDown)
			rect.y -= rect.height - oldHeight;
	}

	/// <summary>
	/// Empties the list; the rows belong to whoever added them and are not destroyed.
	/// </summary>
	public void Clear()
	{
		if (!growDown)
			rect.y += rect.height;
		clearUIObject(false, false);
		rect.height = 0;
	}
}
