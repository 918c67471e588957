using System;
using Boo.Lang;
using UnityEngine;

/// <summary>
/// The settings: a row per page (sound, language, account, Game Center, blocked and ignored players,
/// help, about); a row opens its page (a SubMenu) over the rows, its back button returns. The account
/// page (PrivetorId) leads to creatPrivetorIdMenu and login. CloseCallback runs once when the menu closes.
/// </summary>
[Serializable]
public class PlayerSetting : ComposedMenu
{
	public ComposedUIObj settingList;
	public SettingItem soundItem;
	public SettingItem languageItem;
	public SettingItem accountItem;
	public SettingItem gameCenterItem;
	public SettingItem userSettingItem;
	public SettingItem helpItem;
	public SettingItem aboutItem;

	public SoundSubMenu soundMenu;
	public ChooseLanguage languageMenu;
	public PrivetorId privetorIdMenu;
	public CreatPrivetorId creatPrivetorIdMenu;
	public PasswordChange login;
	public GameCenterId gameCenterMenu;
	public HelpMenu helpMenu;
	public About aboutMenu;

	[NonSerialized]
	public ICallable CloseCallback;

	public override void Init()
	{
		base.Init();
		menuHead.rect = new Rect(0, 0, 640, Constant.UIRect.MENUHEAD_H2);
		menuHead.setTitle(Datas.getArString("Common.Settings_Title"));
		settingList.rect = new Rect(0, Constant.UIRect.MENUHEAD_H2, 640, rect.height - Constant.UIRect.MENUHEAD_H2);
		SettingItem[] rows = new SettingItem[] { soundItem, languageItem, accountItem, gameCenterItem, userSettingItem, helpItem, aboutItem };
		string[] names = new string[] { "Settings.Sound", "Settings.Language", "Settings.PrivetorID", "Settings.GameCenter", "Settings.UserSettings", "Settings.Help", "Settings.About" };
		Menu[] pages = new Menu[] { soundMenu, languageMenu, privetorIdMenu, gameCenterMenu, null, helpMenu, aboutMenu };
		for (int i = 0; i < rows.Length; i++)
		{
			rows[i].rect = new Rect(0, 20 + i * 90, 640, 90);
			rows[i].Init();
			rows[i].title.txt = Datas.getArString(names[i]);
			Menu page = pages[i];
			rows[i].SetClickFunc(new CompilerGenerated.ObjectHandler(delegate(object param)
			{
				if (page != null)
					PushSubMenu(page, false);
				else
					MenuMgr.getInstance().PushMenu("UserSettingMenu", new Hash { { "barIndex", Constant.UserSetting.BLOCK_USER } });
			}));
		}
		settingList.component = rows;
		tabArray = new UIObject[] { settingList };
		SubMenu[] subs = new SubMenu[] { soundMenu, languageMenu, privetorIdMenu, creatPrivetorIdMenu, login, gameCenterMenu, helpMenu, aboutMenu };
		foreach (SubMenu sub in subs)
		{
			sub.rect = settingList.rect;
			sub.Init(this);
		}
	}

	public virtual void SwitchToHelp()
	{
		PushSubMenu(helpMenu, null);
	}

	// The account page as a prompt: it offers to go on as a guest.
	public virtual void SwitchToPrivetorID()
	{
		PushSubMenu(privetorIdMenu, true);
	}

	public override void Update()
	{
		base.Update();
		if (subMenuStack.length > 0)
			(subMenuStack[subMenuStack.length - 1] as Menu).Update();
	}

	public override void OnPop()
	{
		ClearMenuStack();
		if (CloseCallback != null)
		{
			ICallable callback = CloseCallback;
			CloseCallback = null;
			callback.Call(new object[0]);
		}
	}
}
