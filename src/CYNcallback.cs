/// <summary>
/// A callback with no argument run when a wall request succeeds (WallTrainItem, WallTrainTroop).
/// </summary>
public delegate void CYNcallback();
