/*
 * Account landing page that lists the sign-up benefits, with entries to create an account or log
 * in and, in guest mode, a button to continue without one. Each action reports a BI event under
 * the static BIPosition before or after moving on. CreatId and Login push sibling submenus held by
 * the PlayerSetting parent, DefaultBack returns to the parent, and ContinueAsGuest closes the
 * whole menu.
 */
using System;

[Serializable]
public class PrivetorId : SubMenu
{
	public  Label logo;

	public  Label advertise;

	public  Label post;

	public  SettingItem creat;

	public  SettingItem manageId;

	public  Label backLabel;

	public  SimpleLabel line;

	public  Label privetorDesc;

	public Label bonus1;

	public Label bonus2;

	public Label bonus3;

	public SimpleLabel gem;

	public Button btnContinue;

	/// <summary>
	/// Static, so the same position tags every BI event from this page and from CreatPrivetorId.
	/// </summary>
	public static int BIPosition;

	/// <summary>
	/// True only while Datas holds no account id (0); Update recomputes it every frame, so the
	/// create entry disappears once an account exists.
	/// </summary>
	private bool canCreat;

	public  override  void  Init ( ComposedMenu parent  )
	{
		base.Init(parent);
		this.creat.ManualSized = true;
		this.manageId.ManualSized = true;
		this.creat.Init();
		this.manageId.Init();
		this.creat.SetClickFunc(new CompilerGenerated.ObjectHandler(this.CreatId));
		this.manageId.SetClickFunc(new CompilerGenerated.ObjectHandler(this.Login));
		this.manageId.line.SetVisible(false);
		Datas data = Datas.instance();
		privetorDesc.txt = Datas.getArString("Settings.PrivetorDesc");
		advertise.txt = Datas.getArString("Settings.SigneBenefit");
		creat.title.txt = Datas.getArString("Settings.CreatId");
		manageId.title.txt = Datas.getArString("Settings.IHaveID");
		bonus1.txt = Datas.getArString("Settings.Register_Benefit1");
		bonus2.txt = Datas.getArString("Settings.Register_Benefit2");
		bonus3.txt = Datas.getArString("Settings.Register_Benefit3");
		gem.tile = TextureMgr.instance().BackgroundSpt().GetTile("ad_gems");
		gem.useTile = true;
		btnContinue.txt = Datas.getArString("Settings.ContinueAsGuest");
		btnContinue.OnClick = new CompilerGenerated.NoArgHandler(this.ContinueAsGuest);
	}

	public  override  void  DrawItem (  )
	{
		logo.Draw();
		backLabel.Draw();
		privetorDesc.Draw();
		line.Draw();
		advertise.Draw();
		bonus1.Draw();
		bonus2.Draw();
		bonus3.Draw();
		post.Draw();
		if (canCreat)
		{
			creat.Draw();
		}

		manageId.Draw();
		btnBack.Draw();
		gem.Draw();
		btnContinue.Draw();
    }
    
	public virtual void CreatId(System.Object param)
	{
		// m_parent is expected to be a PlayerSetting, whose creatPrivetorIdMenu is pushed with the
		// same click param.
		PlayerSetting p = m_parent as PlayerSetting;
		m_parent.PushSubMenu(p.creatPrivetorIdMenu, param);
		UnityNet.SendPrivetorBI(BIPosition, 3);
    }

	public virtual void Login(System.Object param)
	{
		PlayerSetting p = m_parent as PlayerSetting;
		long privetorId = Datas.instance().getPrivetorId();
		m_parent.PushSubMenu(p.login, param);
		UnityNet.SendPrivetorBI(BIPosition, 4);
	}

	public  override  void  OnPush ( object param  )
	{
		this.canCreat = 0 == Datas.instance().getPrivetorId();
		// A truthy param opens guest mode, which shows Continue and hides Back; otherwise the
		// reverse happens, so exactly one of the two is visible.
		if (Boo.Lang.Runtime.RuntimeServices.ToBool(param))
		{
			this.btnContinue.SetVisible(true);
			this.btnBack.SetVisible(false);
			}
		else
		{
			this.btnContinue.SetVisible(false);
			this.btnBack.SetVisible(true);
			}
		}

	public  override  void  Update (  )
	{
		this.canCreat = 0 == Datas.instance().getPrivetorId();
		}

	public  override  void  DrawBackground (  )
	{
		}

	public  override  void  DefaultBack ( object   parram  )
	{
		UnityNet.SendPrivetorBI(BIPosition, 5);
		m_parent.PopSubMenu();
		}

	internal void ContinueAsGuest()
	{
		MenuMgr.instance.PopMenu(string.Empty);
		UnityNet.SendPrivetorBI(BIPosition, 1);
	}
}
