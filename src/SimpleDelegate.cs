/// <summary>
/// A click handler with no argument (BookmarkItem's buttons).
/// </summary>
public delegate void SimpleDelegate();
