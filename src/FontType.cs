/// <summary>
/// Font faces; FontMgr loads the font "Fonts/<member name>" for each.
/// </summary>
public enum FontType
{
	DEFAULT,
	DEFAULT_FONT,
	NORMAL,
	FONT_REGULAR,
	Arial,
	ENGLISH,
	MYRIADPRO,
	MYRIADPROBOLD,
	BOLD,
	Bold,
	FontBold,
	TYPE_B,
	HEAD,
	Title,
	ANTIQUA,
	ART_TEXT,
	KOCKY,
	TREBUC,
	SIMHEI,
	YaHei,
	OUTLINE,
	STORKE,
	SYSTEM_BORDER,
	ZIHUN
}
