using UnityEngine;

/// <summary>
/// One element of a layout, whatever draws it (a UIObject, a UIElement, a tile or nothing): what the
/// layout needs to place, show and style it.
/// </summary>
public interface IUIElement
{
	object RealObj { get; }
	Rect rect { get; set; }
	void Draw();
	bool IsShow { get; }
	FontSize FontSizeEnum { set; }
	FontType FontTypeEnum { set; }
	FontColor NormalTextColorEnum { set; }
	TextAnchor Alignment { get; set; }
	string Text { get; set; }
}
