using System;
using System.Collections.Generic;

/// <summary>
/// The conditions of a tutorial or a step, all of which must hold (AndConditions). Data: a list of
/// conditions (see NewFteCondition); a missing list gives none.
/// </summary>
[Serializable]
public class NewFteConditions
{
	public List<NewFteCondition> AndConditions = new List<NewFteCondition>();

	public static NewFteConditions BuildFromJson(HashObject jsonData)
	{
		NewFteConditions conditions = new NewFteConditions();
		foreach (object entry in _Global.GetObjectValues(jsonData))
		{
			NewFteCondition condition = NewFteCondition.BuildFromJson(entry as HashObject);
			if (condition != null)
				conditions.AndConditions.Add(condition);
		}
		return conditions;
	}
}
