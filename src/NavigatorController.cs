using UnityEngine;

/// <summary>
/// A stack of pages inside a menu: the top page is the one updated and drawn. push slides a page in
/// from the right over the current one, pop slides the top page out to the right; pushedFunc or
/// popedFunc (a PopFunction, any delegate or an ICallable, see UIElement.CallHandler) is called with
/// the controller once the slide is over, and a page pushed in gets didShowed (if it has one). The
/// slide runs in u_FixedUpdate.
/// </summary>
[System.Serializable]
public class NavigatorController
{
	private const float SLIDE_TIME = 0.25f;

	public object pushedFunc;
	public object popedFunc;
	public bool soundOn = true;
	public UnityScript.Lang.Array NCStack = new UnityScript.Lang.Array();

	private UIObject m_leaving;
	private float m_slide = 1f;
	private int m_direction;

	public void Init()
	{
		clear();
	}

	public UIObject topUI
	{
		get { return NCStack.length > 0 ? NCStack[NCStack.length - 1] as UIObject : null; }
	}

	public int uiNumbers
	{
		get { return NCStack.length; }
	}

	/// <summary>
	/// Pushing the page already on top does nothing; the first page becomes the root at once.
	/// </summary>
	public void push(UIObject ui)
	{
		if (ui == null || topUI == ui)
			return;
		UIObject leaving = topUI;
		NCStack.Push(ui);
		if (leaving)
			priv_startSlide(leaving, 1);
	}

	/// <summary>
	/// The root page is never popped.
	/// </summary>
	public void pop()
	{
		if (NCStack.length > 1)
			priv_startSlide(NCStack.Pop() as UIObject, -1);
	}

	/// <summary>
	/// Pops ui only when it is the top page.
	/// </summary>
	public void pop(UIObject ui)
	{
		if (ui != null && topUI == ui)
			pop();
	}

	public void pop2Root()
	{
		if (NCStack.length <= 1)
			return;
		UIObject leaving = topUI;
		NCStack.Splice(1, NCStack.length - 1);
		priv_startSlide(leaving, -1);
	}

	/// <summary>
	/// Back to the root at once, without a slide or popedFunc.
	/// </summary>
	public void pop3Root()
	{
		if (NCStack.length > 1)
			NCStack.Splice(1, NCStack.length - 1);
		m_leaving = null;
		m_slide = 1f;
	}

	/// <summary>
	/// Makes ui the only page.
	/// </summary>
	public void switchRootUI(UIObject ui)
	{
		clear();
		NCStack.Push(ui);
	}

	public void clear()
	{
		NCStack.Clear();
		m_leaving = null;
		m_slide = 1f;
	}

	private void priv_startSlide(UIObject leaving, int direction)
	{
		if (m_slide < 1f)
			priv_endSlide();
		m_leaving = leaving;
		m_direction = direction;
		m_slide = 0f;
		if (soundOn)
			SoundMgr.instance().PlayEffect("on_tap", false);
	}

	private void priv_endSlide()
	{
		m_slide = 1f;
		m_leaving = null;
		// A page pushed in is told it shows (RallyMarchInfo.didShowed loads the march it shows).
		if (m_direction > 0 && topUI)
			topUI.gameObject.SendMessage("didShowed", SendMessageOptions.DontRequireReceiver);
		UIElement.CallHandler(m_direction > 0 ? pushedFunc : popedFunc, this);
	}

	public void u_FixedUpdate()
	{
		if (m_slide >= 1f)
			return;
		m_slide += Time.deltaTime / SLIDE_TIME;
		if (m_slide >= 1f)
			priv_endSlide();
	}

	public void u_Update()
	{
		if (topUI)
			topUI.Update();
	}

	public void DrawItems()
	{
		if (!topUI)
			return;
		if (m_slide >= 1f || !m_leaving)
		{
			topUI.Draw();
			return;
		}
		float width = MenuMgr.SCREEN_WIDTH;
		float x = width * m_slide * m_direction;
		GUI.BeginGroup(new Rect(-x, 0, width, MenuMgr.SCREEN_HEIGHT));
		m_leaving.Draw();
		GUI.EndGroup();
		GUI.BeginGroup(new Rect(width * m_direction - x, 0, width, MenuMgr.SCREEN_HEIGHT));
		topUI.Draw();
		GUI.EndGroup();
	}
}
