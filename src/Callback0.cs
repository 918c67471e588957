/// <summary>
/// A click handler with no argument (PlayerProfile's buttons).
/// </summary>
public delegate void Callback0();
