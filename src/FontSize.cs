/// <summary>
/// Text sizes. The value of a member is its size in pixels on the 640x960 UI, so the many names
/// the screens use for one size share a value; 0 (no member) leaves the style's own size.
/// </summary>
public enum FontSize
{
	MIN = 14, F14_Normal = 14,
	F16_Bold = 16, FS_16 = 16, F_Small = 16,
	SMALL = 18, Small = 18, small = 18, FONTSIZE_S = 18, FS_Sm = 18, Normal1 = 18, Size4 = 18,
	NORMAL = 20, Normal = 20, F_Normal = 20, FS_normal = 20, FS_std = 20, FS_In = 20, FONTSIZE_NOTICE = 20,
	Font_20 = 20, SIZE_20 = 20, _20 = 20, de_Content = 20,
	MEDIUM = 22, Medium = 22, Middle = 22, M = 22, FontMedium = 22, FONTSIZE_M = 22, FONTSIZE_MEDIUM = 22,
	FONTSIZE_MIDDLE = 22, FONT_M = 22,
	Font24 = 24, _24 = 24, size24 = 24, Size2 = 24, FS_Lg = 24,
	LARGE = 26, large = 26, F_Large = 26, FONT_LARGE = 26, FONTSIZE_L = 26, FONTSIZE_26 = 26,
	FS_XL = 28,
	FONT_XL = 30, FONTSIZE_LL = 30, BIG_2 = 30,
	FONT_32 = 32
}
