using UnityEngine;

/// <summary>
/// One row of a list: an icon, a title, a description and a select button drawn inside the row's
/// rect. ScrollList makes one row per data entry from a template and binds it with SetRowData;
/// handlerDelegate receives the row's actions.
/// </summary>
[System.Serializable]
public class ListItem : UIObject
{
	public Label title;
	public Label icon;
	public Label description;
	public Button btnSelect;

	protected int ID;
	public string category;

	public IEventHandler handlerDelegate;

	public override int Draw()
	{
		if (!visible)
			return -1;
		GUI.BeginGroup(rect);
		icon.Draw();
		title.Draw();
		description.Draw();
		btnSelect.Draw();
		GUI.EndGroup();
		return -1;
	}

	/// <summary>
	/// InitContent runs only when the ID changes, so setting the same ID again does not refresh the
	/// content.
	/// </summary>
	public virtual void SetID(int newID)
	{
		if (newID != ID)
		{
			ID = newID;
			InitContent();
		}
	}

	public virtual void InitContent() { }

	public virtual void SetRowData(object data) { }

	/// <summary>
	/// Refreshes what the row shows from the data it was bound to.
	/// </summary>
	public virtual void UpdateData() { }

	/// <summary>
	/// Tells the row where its list is scrolled: pos is the scrolled distance from the top and
	/// listHeight the visible height, both in the list's content coordinates.
	/// </summary>
	public virtual void SetScrollPos(int pos, int listHeight) { }

	/// <summary>
	/// A ProgressList drops rows that answer true here.
	/// </summary>
	public virtual bool willBeRemoved()
	{
		return false;
	}
}
