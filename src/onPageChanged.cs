/// <summary>
/// The page that a pager (Button4Page) turns to.
/// </summary>
public delegate void onPageChanged(int page);
