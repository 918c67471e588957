/*
 * Provides first, previous, next and last paging controls for a list. Init wires the four buttons
 * to handlers that move a current page within 1 and a total. Each move that changes the page calls
 * the callback given to setFunction with the new page and the total, so the owner can reload its
 * list. setData sets both numbers without firing the callback. Draw enables or disables the
 * buttons by position and refreshes the page-of-total label.
 */
using UnityEngine;
using System;
using Boo;
using Boo.Lang;
using Boo.Lang.Runtime;

[Serializable]
public class ChangePageObj : UIObject
{
	public Button btnNext;
	public Button btnPre;
	public Button btnLast;
	public Button btnFirst;
	public Label labelOF;
	public Label pageBg;	
	private System.Int32 g_curPage;
	private System.Int32 g_totalPage;
	private System.Int32 g_type;
    private ICallable g_setListFunc;

	public override void Init()
	{
		btnNext.Init();
		btnPre.Init();
		btnLast.Init();
		btnFirst.Init();
		btnNext.OnClick = new Func<int>(handleBtnNext);
		btnPre.OnClick = new Func<int>(handleBtnPre);
		btnLast.OnClick = new Func<int>(handleBtnLast);
		btnFirst.OnClick = new Func<int>(handleBtnFirst);
		pageBg.Init();
		labelOF.Init();
		g_curPage = 1;
		g_totalPage = 1;
	}
	public virtual void setFunction(ICallable _setListFunc){
			g_setListFunc = _setListFunc;
	}
	
	/// <summary>
	/// Returns -1 and skips the callback when already on the last page; otherwise it advances one
	/// page, so 2 of 5 becomes 3 and the callback gets {3, 5}.
	/// </summary>
	Int32 handleBtnNext()
	{
		if (g_curPage < g_totalPage) g_curPage = g_curPage + 1;
		else return -1;
		g_setListFunc.Call(new object[] { g_curPage, g_totalPage });
		
		return 0;
	}
	
	Int32 handleBtnPre()
	{
		if (g_curPage > 1) g_curPage = g_curPage - 1;
		else return -1;
		g_setListFunc.Call(new object[] { g_curPage, g_totalPage });
		
		return 0;
	}
	
	Int32 handleBtnLast()
	{
		if (g_curPage != g_totalPage)
			g_curPage = g_totalPage;
		else return -1;
		g_setListFunc.Call(new object[] { g_curPage, g_totalPage });
		
		return 0;
	}
	
	Int32 handleBtnFirst()
	{
		if (g_curPage != 1)
			g_curPage = 1;
		else return -1;
		g_setListFunc.Call(new object[] { g_curPage, g_totalPage });
		return 0;
	}


	/// <summary>
	/// Does not clamp or notify; a current page above the total matches neither branch in Draw, so
	/// the next and last buttons keep whatever disabled state they last had.
	/// </summary>
	public virtual void setData(System.Int32 _curPage, System.Int32 _totalPage)
	{
		g_curPage = _curPage;
		g_totalPage = _totalPage;
	}

    public override System.Int32 Draw()
    { 
        GUI.BeginGroup(rect);
        btnNext.Draw();
        btnPre.Draw();
        btnLast.Draw();
        btnFirst.Draw();

        if (g_curPage == g_totalPage)
        {
            btnNext.SetDisabled(true);
            btnLast.SetDisabled(true);
        }
        else if (g_curPage < g_totalPage)
        {
            btnNext.SetDisabled(false);
            btnLast.SetDisabled(false);
        }

        if (g_curPage == 1)
        {
            btnPre.SetDisabled(true);
            btnFirst.SetDisabled(true);
        }
        else
        {
            btnPre.SetDisabled(false);
            btnFirst.SetDisabled(false);
        }
        pageBg.Draw();
        labelOF.Draw();
        GUI.EndGroup();
        labelOF.txt = Datas.getArString("Common.PagesOf", new int[]{g_curPage, g_totalPage});

        return 0;
    }
}
