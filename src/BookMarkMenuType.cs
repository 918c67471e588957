// The bookmark list's filters.
public enum BookMarkMenuType
{
	All,
	Favorite,
	Friendly,
	Hostile
}
