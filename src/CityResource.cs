using System;

/// <summary>
/// The population figures, tax rate and resources (indexed by Constant.ResourceType, gold to iron)
/// of one city, as Resource reads them from the seed.
/// </summary>
[Serializable]
public class CityResource
{
	public int population;
	public int populationCap;
	public int populationHappiness;
	public int populationLabor;
	public int populationIdl;
	public int taxRate;
	public ResourceInfo[] resources;
}
