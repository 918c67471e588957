using UnityEngine;
using C2DEngine;

/// <summary>
/// The head of a full-screen menu: background, title (a building's with its level and prestige
/// stars), a back button, and the player's gems with a button to buy more. Back calls leftHandler,
/// or pops the menu when none is set.
/// </summary>
[System.Serializable]
public class MenuHead : UIObject
{
	public Tile backTile;
	public Label l_title;
	public Label l_star1;
	public Label l_star2;
	public Label l_star3;
	public Button btn_back;
	public Label l_gem;
	public Button btn_getmore;
	public GemsAnimation gemsAnimation;
	public System.Action leftHandler;

	public override void Init()
	{
		btn_back.OnClick = new System.Action<object>(priv_back);
		btn_getmore.OnClick = new System.Action<object>(priv_getMore);
		priv_setStars(0);
	}

	public void setTitle(string title)
	{
		l_title.txt = title;
		priv_setStars(0);
	}

	public void setTitle(string name, int level, int prestige)
	{
		l_title.txt = name + " (" + Datas.getArString("Common.Lv") + level + ")";
		priv_setStars(prestige);
	}

	private void priv_setStars(int prestige)
	{
		l_star1.SetVisible(prestige >= 1);
		l_star2.SetVisible(prestige >= 2);
		l_star3.SetVisible(prestige >= 3);
	}

	public void setPaymentContentsVisible(bool show)
	{
		l_gem.SetVisible(show);
		btn_getmore.SetVisible(show);
		gemsAnimation.SetVisible(show);
	}

	public void SetGemsAnimationVisible(bool show)
	{
		gemsAnimation.SetVisible(show);
	}

	private void priv_back(object param)
	{
		if (leftHandler != null)
			leftHandler();
		else
			MenuMgr.getInstance().PopMenu(string.Empty);
	}

	private void priv_getMore(object param)
	{
		MenuMgr.getInstance().PushPaymentMenu(Constant.PaymentBI.MenuOpen);
	}

	public override void Update()
	{
		// The gems are read only while the head shows them: the maintenance chat's head hides them,
		// and it may come up before any seed.
		if (!l_gem.visible)
			return;
		l_gem.txt = Payment.instance().DisplayGems + "";
		gemsAnimation.Update();
	}

	public override int Draw()
	{
		if (!visible)
			return -1;
		GUI.BeginGroup(rect);
		if (backTile != null && backTile.IsValid)
			backTile.Draw();
		l_title.Draw();
		l_star1.Draw();
		l_star2.Draw();
		l_star3.Draw();
		btn_back.Draw();
		l_gem.Draw();
		btn_getmore.Draw();
		gemsAnimation.Draw();
		GUI.EndGroup();
		return 0;
	}
}
