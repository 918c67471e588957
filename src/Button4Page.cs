/// <summary>
/// The four-button pager (first, previous, next, last, "page x of y") that calls pageChangedHandler
/// with the page a button moves to.
/// </summary>
[System.Serializable]
public class Button4Page : ChangePageObj
{
	public onPageChanged pageChangedHandler;

	public override void Init()
	{
		base.Init();
		setFunction(new CallableDelegate(new System.Action<int, int>(priv_pageChanged)));
	}

	private void priv_pageChanged(int page, int totalPage)
	{
		if (pageChangedHandler != null)
			pageChangedHandler(page);
	}

	public void setPages(int curPage, int totalPage)
	{
		setData(curPage, totalPage);
	}
}
