/// <summary>
/// Prize types of the wheel game (the "WheelGamePrizeType" ChestDetail reads: 0-3 the common
/// prizes, 5 the grand prize).
/// </summary>
public class WheelGameEnumType
{
	public const int GrandPrize = 5;
}
