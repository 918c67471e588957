// The engine's plain stand-in: engine plug-ins that the game uses (tk2d's system settings, EasyFontTextMesh's font enums).
using UnityEngine;

public static class tk2dSystem
{
	// The sprite collection's resolution suffix ("1x", "2x").
	public static string CurrentPlatform = "1x";
}

public class EasyFontTextMesh : MonoBehaviour
{
	public enum FontSize { FONT_32 }
	public enum FontType { ZIHUN }
}
