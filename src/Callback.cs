/// <summary>
/// A callback with no argument (BookmarkMenu's delete-done handler).
/// </summary>
public delegate void Callback();
