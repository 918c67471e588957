/*
 * Holds one requirement entry: its type, the required and owned values, prestige, and flags.
 */
using System;


[Serializable]
public class Requirement
{
	public string type;
	public int typeId;
	public string required;
	public string own;
	public bool ok;
	public int reqPrestige;
	public int ownPrestige;
	public bool bSale;

	public Requirement()
	{
		// The value -1 marks that no type id has been assigned.
		typeId = -1;
	}

}
