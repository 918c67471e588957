/// <summary>
/// A click handler that takes the click parameter (PlayerProfile's buttons).
/// </summary>
public delegate void Callback1(object param);
