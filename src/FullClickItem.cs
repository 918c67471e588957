using UnityEngine;

/// <summary>
/// A list row that can be clicked anywhere: btnDefault covers the whole row behind its parts, and a
/// divider line runs along its bottom.
/// </summary>
[System.Serializable]
public class FullClickItem : ListItem
{
	public Button btnDefault;
	public Label line;

	public override void Init()
	{
		btnDefault.rect = new Rect(0, 0, rect.width, rect.height);
		line.rect.y = rect.height - line.rect.height;
	}

	/// <summary>
	/// Draws the whole-row button and the divider; subclasses draw their parts over them.
	/// </summary>
	public override int Draw()
	{
		if (!visible)
			return -1;
		GUI.BeginGroup(rect);
		DrawDefaultBtn();
		line.Draw();
		GUI.EndGroup();
		return -1;
	}

	public virtual void DrawDefaultBtn()
	{
		btnDefault.Draw();
	}
}
