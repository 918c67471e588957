using UnityEngine;

/// <summary>
/// The title bar of a NavigatorController's pages: the title, and a back button that pops the
/// controller, shown only while there is a page to go back to.
/// </summary>
[System.Serializable]
public class NavigatorHead : UIObject
{
	public Label l_title;
	public Button btn_back;
	public NavigatorController controller;

	public string titleTxt
	{
		get { return l_title.txt; }
		set { l_title.txt = value; }
	}

	public override void Init()
	{
		btn_back.OnClick = new System.Action<object>(priv_back);
	}

	public void updateBackButton()
	{
		btn_back.SetVisible(controller != null && controller.uiNumbers > 1);
	}

	private void priv_back(object param)
	{
		controller.pop();
		updateBackButton();
	}

	public override int Draw()
	{
		if (!visible)
			return -1;
		GUI.BeginGroup(rect);
		l_title.Draw();
		btn_back.Draw();
		GUI.EndGroup();
		return 0;
	}
}
