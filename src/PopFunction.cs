/// <summary>
/// NavigatorController's pushed/popped handler: the navigator whose top changed.
/// </summary>
public delegate void PopFunction(NavigatorController nc);
