/// <summary>
/// Text colours; FontMgr.GetColorFromTextColorEnum gives the Color of each.
/// </summary>
public enum FontColor
{
	NORMAL,
	NORMAL_LANDING,
	System,
	Light,
	White,
	COLOR_WHITE,
	Font_White,
	White_BM,
	COLOR_WHITE_DARK_DARKER,
	Black_BM,
	FC_SHADOW,
	BROWN,
	Brown_1,
	FrameBrown,
	RedBrown,
	Blue,
	BLUE_N,
	Green,
	FC_GREEN,
	RED,
	Red,
	Red1,
	FC_RED,
	Font_C_1_R,
	ORANGE,
	Orange,
	Orange_BM,
	Font_C_1_Y,
	Yellow1,
	YELLOW_LIGHT_TXT,
	Lavender_L3
}
