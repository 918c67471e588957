using System;

/// <summary>
/// One condition of a tutorial (NewFte) or of one of its steps, read from the data's condition
/// lists: {"Type": "Building" | "Menu" | "TabIndex", ...}. IsReached tells whether the game's
/// state meets it now.
/// </summary>
[Serializable]
public class NewFteCondition
{
	public static NewFteCondition BuildFromJson(HashObject jsonData)
	{
		NewFteCondition condition = null;
		switch (_Global.GetString(jsonData["Type"]))
		{
		case "Building":
			condition = new NewFteConditionBuilding();
			break;
		case "Menu":
			condition = new NewFteConditionMenu();
			break;
		case "TabIndex":
			condition = new NewFteConditionTabIndex();
			break;
		}
		if (condition != null)
			condition.ParseJson(jsonData);
		return condition;
	}

	protected virtual void ParseJson(HashObject jsonData)
	{
	}

	public virtual bool IsReached()
	{
		return false;
	}
}
