using System;

/// <summary>
/// Reached when the current city has a building of the type buildingId at buildingLevel or above.
/// Data: {"Type": "Building", "BuildingId": 15, "BuildingLevel": 1}.
/// </summary>
[Serializable]
public class NewFteConditionBuilding : NewFteCondition
{
	public int buildingId;
	public int buildingLevel;

	protected override void ParseJson(HashObject jsonData)
	{
		buildingId = _Global.INT32(jsonData["BuildingId"]);
		buildingLevel = _Global.INT32(jsonData["BuildingLevel"]);
	}

	public override bool IsReached()
	{
		return Building.instance().getMaxLevelForType(buildingId, GameMain.instance().getCurCityId()) >= buildingLevel;
	}
}
