using UnityEngine;

/// <summary>
/// A pager of two buttons (previous, next) around a field where a page number can be typed, then
/// "/ total"; it calls pageChangedHandler with the page to go to.
/// </summary>
[System.Serializable]
public class Input2Page : UIObject
{
	public Button btnPre;
	public Button btnNext;
	public InputText inputPage;
	public Label labelOF;
	public onPageChanged pageChangedHandler;

	private int m_curPage = 1;
	private int m_totalPage = 1;

	public override void Init()
	{
		btnPre.OnClick = new System.Action<object>(priv_turnPage);
		btnPre.clickParam = -1;
		btnNext.OnClick = new System.Action<object>(priv_turnPage);
		btnNext.clickParam = 1;
		inputPage.type = TouchScreenKeyboardType.NumberPad;
		inputPage.filterInputFunc = InputText.FilterInputForNumber;
		inputPage.inputDoneFunc = priv_inputDone;
	}

	public void setPages(int curPage, int totalPage)
	{
		m_curPage = curPage;
		m_totalPage = totalPage;
		inputPage.txt = curPage + "";
		labelOF.txt = "/ " + totalPage;
	}

	public void setAllComponentVisible(bool show)
	{
		btnPre.SetVisible(show);
		btnNext.SetVisible(show);
		inputPage.SetVisible(show);
		labelOF.SetVisible(show);
	}

	private void priv_turnPage(object step)
	{
		priv_gotoPage(m_curPage + (int)step);
	}

	/// <summary>
	/// A typed page outside 1..total goes to the nearest end.
	/// </summary>
	private string priv_inputDone(string input)
	{
		priv_gotoPage(_Global.INT32(input));
		return m_curPage + "";
	}

	private void priv_gotoPage(int page)
	{
		page = Mathf.Clamp(page, 1, Mathf.Max(1, m_totalPage));
		if (page == m_curPage)
			return;
		setPages(page, m_totalPage);
		if (pageChangedHandler != null)
			pageChangedHandler(page);
	}

	public override int Draw()
	{
		if (!visible)
			return -1;
		btnPre.SetDisabled(m_curPage <= 1);
		btnNext.SetDisabled(m_curPage >= m_totalPage);
		GUI.BeginGroup(rect);
		btnPre.Draw();
		inputPage.Draw();
		labelOF.Draw();
		btnNext.Draw();
		GUI.EndGroup();
		return 0;
	}
}
