using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Turns the UI's font enums into what a GUIStyle takes: the font of a FontType (loaded once from
/// "Fonts/<name>"), the pixel size of a FontSize and the Color of a FontColor.
/// </summary>
public class FontMgr
{
	private static Hashtable fonts = new Hashtable();

	/// <summary>
	/// Starts with a fresh font cache and loads the default face.
	/// </summary>
	public static void Init()
	{
		fonts.Clear();
		GetFont(FontType.DEFAULT);
	}

	public static Font GetFont(FontType type)
	{
		Font font = fonts[type] as Font;
		if (font == null)
		{
			font = Resources.Load("Fonts/" + type, typeof(Font)) as Font;
			fonts[type] = font;
		}
		return font;
	}

	public static int GetSize(FontSize size)
	{
		return (int)size;
	}

	public static FontStyle GetStyle(FontType type)
	{
		switch (type)
		{
			case FontType.BOLD:
			case FontType.Bold:
			case FontType.FontBold:
			case FontType.TYPE_B:
			case FontType.MYRIADPROBOLD:
			case FontType.HEAD:
			case FontType.Title:
				return FontStyle.Bold;
		}
		return FontStyle.Normal;
	}

	public static void SetStyleFont(GUIStyle style, FontSize size, FontType type)
	{
		style.font = GetFont(type);
		style.fontSize = GetSize(size);
		style.fontStyle = GetStyle(type);
	}

	/// <summary>
	/// The FontSize of that name (the tutorial data names sizes); FontSize.Normal for an unknown one.
	/// </summary>
	public static FontSize GetFontSize(string name)
	{
		if (!string.IsNullOrEmpty(name) && Enum.IsDefined(typeof(FontSize), name))
			return (FontSize)Enum.Parse(typeof(FontSize), name);
		return FontSize.Normal;
	}

	public static Color GetColorFromTextColorEnum(FontColor color)
	{
		switch (color)
		{
			case FontColor.NORMAL_LANDING:
			case FontColor.Light:
				return Rgb(250, 235, 200);
			case FontColor.System:
				return Rgb(60, 60, 60);
			case FontColor.White:
			case FontColor.COLOR_WHITE:
			case FontColor.Font_White:
			case FontColor.White_BM:
				return Color.white;
			case FontColor.COLOR_WHITE_DARK_DARKER:
				return Rgb(170, 170, 170);
			case FontColor.Black_BM:
				return Color.black;
			case FontColor.FC_SHADOW:
				return new Color(0, 0, 0, 0.6f);
			case FontColor.BROWN:
			case FontColor.Brown_1:
				return Rgb(101, 67, 33);
			case FontColor.FrameBrown:
				return Rgb(82, 50, 20);
			case FontColor.RedBrown:
				return Rgb(140, 50, 30);
			case FontColor.Blue:
			case FontColor.BLUE_N:
				return Rgb(40, 90, 200);
			case FontColor.Green:
			case FontColor.FC_GREEN:
				return Rgb(40, 160, 40);
			case FontColor.RED:
			case FontColor.Red:
			case FontColor.FC_RED:
			case FontColor.Font_C_1_R:
				return Rgb(220, 30, 30);
			case FontColor.Red1:
				return Rgb(190, 40, 40);
			case FontColor.ORANGE:
			case FontColor.Orange:
			case FontColor.Orange_BM:
				return Rgb(255, 140, 0);
			case FontColor.Font_C_1_Y:
			case FontColor.Yellow1:
				return Rgb(255, 220, 80);
			case FontColor.YELLOW_LIGHT_TXT:
				return Rgb(255, 240, 150);
			case FontColor.Lavender_L3:
				return Rgb(200, 180, 230);
		}
		// NORMAL: the dark brown of text on the paper background.
		return Rgb(74, 46, 20);
	}

	private static Color Rgb(int r, int g, int b)
	{
		return new Color(r / 255f, g / 255f, b / 255f, 1f);
	}
}
