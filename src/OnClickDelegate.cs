/// <summary>
/// A click handler with no argument (InboxObj's buttons).
/// </summary>
public delegate void OnClickDelegate();
