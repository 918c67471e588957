/// <summary>
/// A ComposedUIObj that stacks its objects in a column; reLayout restacks them after they change.
/// </summary>
[System.Serializable]
public class VBox : ComposedUIObj
{
	public void reLayout()
	{
		AutoLayout();
	}
}
