/// <summary>
/// MenuMgr's state: Show when idle, FadeIn during a push transition, FadeOut during a pop.
/// </summary>
public enum MENUSTATE
{
	Disappear,
	FadeIn,
	FadeOut,
	Show
}
