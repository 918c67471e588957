/// <summary>
/// Order of two troop kinds for an Array sort (BarrackMenu sorts by Barracks.TroopInfo.CompareByLevelAndType).
/// </summary>
public delegate int Comparer(Barracks.TroopInfo l, Barracks.TroopInfo r);
